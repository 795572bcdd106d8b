using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The VIP panel: the player's VIP level and experience, and the VIP fairy page it opens.
/// </summary>
public class VipControl : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private GameObject m_View;
    [SerializeField]
    private Text m_VipLevelText;
    [SerializeField]
    private Text m_VipExpText;
    [SerializeField]
    private VipFairyControl m_FairyControl;

    public void InitVipControl()
    {
        m_View.SetActive(false);
        m_FairyControl.gameObject.SetActive(false);
    }

    public void AttachTo(Transform parentTran, bool top = false)
    {
        transform.SetParent(parentTran);
        if (top)
        {
            transform.SetAsLastSibling();
        }
        GlobalFunc.InitialTransform(transform);
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            transform.SetAsLastSibling();
        }
        Refresh();
        SetViewVisible(true);
    }

    public void HideUI()
    {
        SetViewVisible(false);
    }

    public void Free()
    {
        Transform commonRootTran = CommonUI.Instance.GetTransform();
        if (transform.parent != commonRootTran)
        {
            transform.SetParent(commonRootTran);
        }
        SetViewVisible(false);
    }

    public void SetViewVisible(bool flag)
    {
        gameObject.SetActive(flag);
        m_View.SetActive(flag);
        if (!flag)
        {
            m_FairyControl.gameObject.SetActive(false);
        }
    }

    public void OnClickFairy()
    {
        m_FairyControl.SetVisible(true);
    }

    public void OnClickClose()
    {
        HideUI();
    }

    private void Refresh()
    {
        PlayerAttrData attr = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        m_VipLevelText.text = attr.IsVip ? attr.VipLevel.ToString() : "0";
        m_VipExpText.text = attr.VipExp.ToString();
    }
}
