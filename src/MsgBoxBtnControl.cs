using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message box button kept across scenes and moved between windows; a looping scale pulse shows
/// unread messages.
/// </summary>
public class MsgBoxBtnControl : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private MsgBoxControl m_MsgBoxControl;
    [SerializeField]
    private MsgBoxView m_MsgBoxView;
    [SerializeField]
    private Image m_Image;

    private Transform m_Transform;
    private RectTransform m_RectTransform;

    private TweenScale m_MsgBoxBtnTween;

    public void AttachTo(Transform parentTran, bool top = false)
    {
        // Resets position, size and scale after reparenting so the button fits the new parent's
        // layout.
        m_Transform.SetParent(parentTran);

        if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        // The icon is refreshed from the current shake status on every show.
        NoticeMsgBox(m_MsgBoxControl.GetMsgBoxShakeStatus());
        SetViewVisible(true);
    }

    public void HideUI()
    {
        SetViewVisible(false);
    }

    /// <summary>
    /// Returns the button under the common UI root so it survives when the window it was attached
    /// to is destroyed.
    /// </summary>
    public void Free()
    {
        Transform CommonTran = CommonUI.Instance.GetTransform();

        if (m_Transform.parent != CommonTran)
        {
            m_Transform.SetParent(CommonTran);
        }

        SetViewVisible(false);
    }

    public void NoticeMsgBox(EMsgBoxItemIconType iconType)
    {
        if (iconType == EMsgBoxItemIconType.Default)
        {
            // The default icon stops the pulse; the tween object is kept so a later notice can
            // enable it again.
            if (m_MsgBoxBtnTween != null)
                m_MsgBoxBtnTween.enabled = false;

            m_Image.sprite = m_MsgBoxView.GetIconByType(EMsgBoxItemIconType.Default);
            m_Image.SetNativeSize();
        }
        else
        {
            m_Image.sprite = m_MsgBoxView.GetIconByType(iconType);
            m_Image.SetNativeSize();

            if (m_MsgBoxBtnTween != null)
                m_MsgBoxBtnTween.enabled = true;
            // Scale is reset before a new ping-pong tween so it starts at 1 and moves to 0.8.
            m_Image.gameObject.transform.localScale = Vector3.one;
            m_MsgBoxBtnTween = TweenScale.Tween(m_Image.gameObject, new Vector3(0.8f, 0.8f, 1f), EaseType.Linear, LoopType.Pingpong, 0.3f, delegate() { });
        }
    }

    public void OnMsgBoxBtnClick()
    {
        m_MsgBoxControl.ShowUI(null, null, true);
    }

    private void SetViewVisible(bool visible)
    {
        m_Image.gameObject.SetActive(visible);
    }

    void Awake()
    {
        // Kept across scene loads; Free puts it back under the common UI root.
        DontDestroyOnLoad(gameObject);
        m_Transform = base.transform;
        m_RectTransform = GetComponent<RectTransform>();
        SetViewVisible(false);
    }
}
