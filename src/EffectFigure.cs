/*
 * Loads one effect resource on construction and manages the scene copies of it. CreateFigure
 * clones the loaded asset into effect nodes on the Player_Effect layer and gathers their renderers
 * so lighting and layer can be changed later. DestroyFigure removes the clones while keeping the
 * loader, and ReleaseFigure also frees the loader. The bone lookups read the loader's attach
 * tables, keyed by the accessory node's name.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectFigure
{
    #region Variant

    /// <summary>
    /// Guards CreateFigure and DestroyFigure so that clones are made once and destroyed once per
    /// create.
    /// </summary>
    private bool m_bHasCreated = false;
    private EffectLoader m_EffectLoader = null;

    private string m_strEffectID = string.Empty;
    private string m_strEffectRes = string.Empty;

    private List<GameObject> m_EffectNodes = new List<GameObject>();    
    /// <summary>
    /// Filled by CreateFigure and read by ChangeLight and ChangeEffectLayer; DestroyFigure does not
    /// empty it.
    /// </summary>
    private List<Renderer> m_EffectRenderers = new List<Renderer>();

    #endregion

    #region Properties

    public string EffectID
    {
        get { return m_strEffectID; }
    }

    public string EffectRes
    {
        get { return m_strEffectRes; }
    }

    public bool EffectReady
    {
        get
        {
            // False once ReleaseFigure has nulled the loader, as well as while the asset is still
            // loading.
            return m_EffectLoader != null && m_EffectLoader.AssetReady;
        }
    }

    public List<GameObject> EffectNodes
    {
        get { return m_EffectNodes; }
    }

    #endregion

    #region Method

    public EffectFigure(string strEffectID, string strEffectRes)
    {
        m_strEffectID = strEffectID;
        m_strEffectRes = strEffectRes;
        // Loading starts here, so a figure exists before its asset is ready; check EffectReady
        // before CreateFigure, which clones from this loader.
        m_EffectLoader = EffectLoader.LoadEffect(strEffectRes);
    }

    public static EffectFigure LoadFigure(string strEffectID, string strEffectRes)
    {
        return new EffectFigure(strEffectID, strEffectRes);
    }

    public void CreateFigure(bool bUseLightProb)
    {
        if (!m_bHasCreated)
        {
            m_bHasCreated = true;
            // Replaces the node list with fresh clones, so the nodes and renderers belong to this
            // figure.
            m_EffectNodes = m_EffectLoader.CloneEffect();
            m_EffectRenderers.Clear();
            for (int tIdx = 0; tIdx < m_EffectNodes.Count; ++tIdx)
            {
                GameObject tEffectNode = m_EffectNodes[tIdx];
                GlobalFunc.SetLayer(tEffectNode, EGameLayer.Player_Effect, true);

                // Passing true also collects renderers on inactive children, so hidden parts pick
                // up the light-probe and layer settings too.
                Renderer[] tRendererArray = tEffectNode.GetComponentsInChildren<Renderer>(true);
                for (int rIdx = 0; rIdx < tRendererArray.Length; ++rIdx)
                {
                    Renderer render = tRendererArray[rIdx];
                    render.useLightProbes = bUseLightProb;
                    m_EffectRenderers.Add(tRendererArray[rIdx]);
                }
            }
        }
    }

    public void DestroyFigure()
    {
        if (m_bHasCreated)
        {
            while (m_EffectNodes.Count > 0)
            {
                GameObject effectNode = m_EffectNodes[0];
                // Removing each node before destroying it leaves the list empty when the loop
                // ends, ready for the next CreateFigure.
                m_EffectNodes.RemoveAt(0);
                GameObject.Destroy(effectNode);
            }
            m_bHasCreated = false;
        }
    }

    public void ReleaseFigure()
    {
        DestroyFigure();
        // After this the loader is null, so CreateFigure and the bone lookups cannot run on this
        // figure again.
        m_EffectLoader.ReleaseEffect();
        m_EffectLoader = null;
    }

    public void ChangeLight(bool bUseLightProb)
    {
        for (int idx = 0; idx < m_EffectRenderers.Count; ++idx)
        {
            m_EffectRenderers[idx].useLightProbes = bUseLightProb;
        }
    }

    public string GetAssignBoneName(GameObject accessoryBodyNode)
    {
        // An accessory node whose name is not in the attach table gets an empty bone name; the
        // position and rotation lookups below return Vector3.zero in the same case.
        string ret = string.Empty;
        if (m_EffectLoader.AttachBones.ContainsKey(accessoryBodyNode.name))
        {
            ret = m_EffectLoader.AttachBones[accessoryBodyNode.name];
        }
        return ret;
    }

    public Vector3 GetAssignBonePosition(GameObject accessoryBodyNode)
    {
        Vector3 ret = Vector3.zero;
        if (m_EffectLoader.AttachPosition.ContainsKey(accessoryBodyNode.name))
        {
            ret = m_EffectLoader.AttachPosition[accessoryBodyNode.name];
        }
        return ret;
    }

    public Vector3 GetAssignBoneRotation(GameObject accessoryBodyNode)
    {
        Vector3 ret = Vector3.zero;
        if (m_EffectLoader.AttachRotation.ContainsKey(accessoryBodyNode.name))
        {
            ret = m_EffectLoader.AttachRotation[accessoryBodyNode.name];
        }
        return ret;
    }

    public void ChangeEffectLayer(EGameLayer eEffectLayer)
    {
        for (int idx = 0; idx < m_EffectRenderers.Count; ++idx)
        {
            GlobalFunc.SetLayer(m_EffectRenderers[idx].gameObject, eEffectLayer, true);
        }
    }

    #endregion
}
