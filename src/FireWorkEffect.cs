/*
 * Shows one pooled spray effect at the position from its FireWorkInfo for that info's continueTime
 * seconds. InitTemplate parents and hides it and must come first, because StopEffect reports back
 * to the stored FireWorksControl. RefreshData places and starts the effect, and Update counts the
 * time down. StopEffect then hides it, hands it back with its info and clears the info.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 喷涌特效
/// </summary>
public class FireWorkEffect : MonoBehaviour
{
    public EFireWorkLevel FireWorkLevl
    {
        get { return m_FireWorkLevl; }
        set { m_FireWorkLevl = value; }
    }

    [SerializeField]
    private EFireWorkLevel m_FireWorkLevl;      //当前的级别

    private FireWorksControl m_FireworksControl;
    private FireWorkInfo m_FireWorkInfo;
    private bool m_IsStartPlayEffect;
    private float m_ContinueTime;
    void Update()
    {
        if (m_IsStartPlayEffect)
        {
            m_ContinueTime -= Time.deltaTime;
            if (m_ContinueTime < 0)
            {
                StopEffect();
            }
        }
    }

    //控制特效的静止与显示
    public void InitTemplate(Transform trans, FireWorksControl fireworkcontrol)
    {
        RectTransform rect = transform.GetComponent<RectTransform>();
        rect.SetParent(trans);
        rect.localPosition = Vector3.zero;
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;
        gameObject.SetActive(false);
        m_IsStartPlayEffect = false;

        m_FireworksControl = fireworkcontrol;
    }

    public void RefreshData(FireWorkInfo info)
    {
        m_FireWorkInfo = info;
        RectTransform rect = transform.GetComponent<RectTransform>();
        // Only x and y are replaced; the z of the anchored position is kept.
        Vector3 v = rect.anchoredPosition3D;
        v.x = info.x;
        v.y = info.y;
        rect.anchoredPosition3D = v;

        gameObject.SetActive(true);
        m_ContinueTime = info.continueTime;
        m_IsStartPlayEffect = true;
    }

    public void StopEffect()
    {
        gameObject.SetActive(false);
        m_IsStartPlayEffect = false;
        m_ContinueTime = 0;

        // The info is passed on before it is cleared, so the control still receives it.
        m_FireworksControl.StopEffect(this, m_FireWorkInfo);
        m_FireWorkInfo = null;
    }
}
