/*
 * Shows the room's red-envelope icon with the number of envelopes left. It also owns the envelope
 * panel, creating it on first use under its own parent. Open requests and grab replies are
 * forwarded to that panel, with the host flag taken from WeddingRoomLogic.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class RedEnvelopePrefab : MonoBehaviour
{
    #region Editor property
    [SerializeField]
    private Text m_LeftText;

    [SerializeField]
    private Text m_GrabText;

    [SerializeField]
    private Image m_TypeImage;

    [SerializeField]
    private Sprite[] m_TypeSprites;

    [SerializeField]
    private GameObject m_RedEnvelopeControlPreb;
    #endregion

    #region fields
    private RedEnvelopeControl m_RedEnvelopeControl;
    #endregion

    #region public
    public void InitView()
    {
        // Uses sprite 0 for the host and sprite 1 for everyone else.
        m_TypeImage.sprite = m_TypeSprites[WeddingRoomLogic.Instance.m_IsHost ? 0 : 1];
        m_TypeImage.SetNativeSize();
        // Reading the property creates the panel on the first call, so the panel already exists,
        // hidden, before any click.
        RedEnvelopeControl.InitView();
        m_LeftText.text = WeddingRoomLogic.Instance.m_leftEnvelope.ToString();
    }

    public void RefreshView(WeddingSceneRedEnvelopeChangedNtf ntf)
    {
        // A rise in the count means an envelope was added; for example, with text "2" and left 5,
        // the wobble plays and then 5 is shown.
        if (ntf.left > int.Parse(m_LeftText.text))
        {
            CreateSuccessAni();
        }
        m_LeftText.text = ntf.left.ToString();
    }

    /// <summary>
    /// 红包界面控件
    /// </summary>
    private RedEnvelopeControl RedEnvelopeControl
    {
        get
        {
            if (m_RedEnvelopeControl == null)
            {
                GameObject obj = Instantiate(m_RedEnvelopeControlPreb);
                obj.transform.SetParent(transform.parent);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rt = obj.GetComponent<RectTransform>();
                // Zeroing the anchored position and size delta makes the copy take its rect from
                // its anchors under the parent.
                rt.anchoredPosition = Vector2.zero;
                rt.sizeDelta = Vector2.zero;
                m_RedEnvelopeControl = obj.GetComponent<RedEnvelopeControl>();
            }
            return m_RedEnvelopeControl;
        }
    }

    public void OnShowRedEnvelopeView()
    {
        RedEnvelopeControl.ShowView(WeddingRoomLogic.Instance.m_IsHost);
    }
    public void CreateSuccessAni()
    {
        // Runs a half-second spring tween toward 10 degrees about Y, then resets the rotation to
        // identity.
        TweenRotation.Tween(gameObject, new Vector3(0, 10, 0), true, EaseType.Spring, LoopType.None, 0.5f, ()=>{ gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0); });
    }

    public void OnShowGrabView(WeddingGrabRedEnvelopeRsp rsp)
    {
        RedEnvelopeControl.GrabRedEnvelopeRsp(rsp);
    }
    #endregion
}
