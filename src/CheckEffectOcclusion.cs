/*
 * Hides a scene effect while a UI element drawn in front of m_MainObj covers it. Each frame it
 * projects this object's position through the UI camera and raycasts all UI at that screen point.
 * For each hit it compares the hit's ancestor chain with m_MainObj's, starting from the root. At
 * the first level where they part, a hit branch with the higher sibling index draws later and so
 * on top, which turns Show off. If no hit does this, Show is turned on.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// 管理UI层级关系和场景特效的层级关系 (目前只是距离U3D摄像机最近的UI界面屏蔽)
/// </summary>
public class CheckEffectOcclusion : MonoBehaviour
{
    #region Members

    /// <summary>
    /// 主要对象 
    /// </summary>
    [SerializeField]
    private GameObject m_MainObj;

    /// <summary>
    /// 场景特效到屏幕上的映射位置
    /// </summary>
    private Vector3 m_ScreenPosition;

    /// <summary>
    /// 射线碰撞结果
    /// </summary>
    private List<RaycastResult> results = new List<RaycastResult>();

    /// <summary>
    /// 管理场景节点的特效
    /// </summary>
    private List<ParticleSystem> m_Particles = new List<ParticleSystem>();

    /// <summary>
    /// 管理场景节点的所有子MeshRender
    /// </summary>
    private List<MeshRenderer> m_RenderList = new List<MeshRenderer>();

    /// <summary>
    /// Starts as the object's activeSelf when it has particle systems, and false otherwise.
    /// </summary>
    private bool m_Show;

    private bool Show
    {
        set
        {
            // Only a change of value touches the particles and renderers, so setting it every
            // frame does nothing while the state holds.
            if (m_Show != value)
            {
                m_Show = value;

                for (int i = 0; i < m_Particles.Count; i++)
                {
                    if (m_Show)
                    {
                        m_Particles[i].Play();
                    }
                    else
                    {
                        m_Particles[i].Stop();
                    }
                }

                for (int i = 0; i < m_RenderList.Count; i++)
                {
                    if (m_Show)
                    {
                        m_RenderList[i].enabled = true;
                    }
                    else
                    {
                        m_RenderList[i].enabled = false;
                    }
                }
            }
        }
    }

    #endregion Members


    #region MonoBehaviour

    private void Awake()
    {
        // Children are collected once, here. GetComponentsInChildren skips inactive children by
        // default, so those are not managed.
        ParticleSystem[] psArr = gameObject.GetComponentsInChildren<ParticleSystem>();
        if (psArr != null && psArr.Length > 0)
        {
            m_Particles.AddRange(psArr);

            m_Show = gameObject.activeSelf;
        }

        MeshRenderer[] mrArr = gameObject.GetComponentsInChildren<MeshRenderer>();
        if (mrArr != null && mrArr.Length > 0)
        {
            m_RenderList.AddRange(mrArr);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        m_ScreenPosition = UIManager.GetUICamera().WorldToScreenPoint(gameObject.transform.position);

        PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
        pointerEventData.position = m_ScreenPosition;

        // The list is reused and cleared each frame, so hits from earlier frames do not count.
        results.Clear();

        //检测摄像机发出的射线
        EventSystem.current.RaycastAll(pointerEventData, results);
        if (results.Count > 0)
        {
            for (int i = 0; i < results.Count; i++)
            {
                Stack<Transform> stackObj = GetParentNodes(results[i].gameObject.transform);
                // Rebuilt for every hit, because the popping below empties it.
                Stack<Transform> stackMainObj = GetParentNodes(m_MainObj.transform);

                int nSize = (stackMainObj.Count > stackObj.Count ? stackObj.Count : stackMainObj.Count);
                // Example: hit path Canvas/PanelB/Label and main path Canvas/PanelA/Effect. Canvas
                // matches, then PanelB and PanelA differ; if PanelB has the greater sibling index,
                // the effect is hidden. If one path contains the other, the loop ends without a
                // difference and that hit is ignored.
                for (int j = 0; j < nSize; j++)
                {
                    Transform trans = stackObj.Pop();
                    Transform transMain = stackMainObj.Pop();

                    if (trans != transMain)
                    {
                        if (trans.GetSiblingIndex() > transMain.GetSiblingIndex())
                        {
                            Show = false;
                            return;
                        }
                        // Only the first level where the paths differ decides for this hit.
                        break;
                    }
                }
            }
        }

        Show = true;
    }

    #endregion MonoBehaviour


    #region Private Functions

    /// <summary>
    /// 获取parent节点
    /// </summary>
    /// <param name="trans"></param>
    /// <returns></returns>
    private Stack<Transform> GetParentNodes(Transform trans)
    {
        Stack<Transform> transformStack = new Stack<Transform>();

        int nCount = 0;
        Transform parent = trans;
        // The object goes in first and the root last, so popping returns the root first.
        transformStack.Push(trans);
        while (parent.parent != null)
        {
            parent = parent.parent;
            transformStack.Push(parent);
            nCount++;
        }

        return transformStack;
    }

    #endregion Private Functions
}
