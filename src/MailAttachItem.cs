/*
 * Attachment cell for MailDetailView that shows the item through CommonItemBrief plus drawn, VIP
 * and time-limited markers; SetItemDrawn turns the drawn marker on without rebinding the item.
 */
using UnityEngine;

public class MailAttachItem : CommonItemBrief {

    [SerializeField]
    private GameObject m_Drawn;

    [SerializeField]
    private GameObject m_VipLabel;

    [SerializeField]
    private GameObject m_TimeLimited;

    public void InitItem (CommonItemInfo itemInfo, bool isDrawn = false) {
        base.InitItem (itemInfo, true, true);
        m_Drawn.SetActive (isDrawn);
        m_VipLabel.SetActive (ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
        m_TimeLimited.SetActive (ItemStaticData != null && !GlobalFunc.IsMaxDateTime (ItemStaticData.Timeout));
    }

    public void SetItemDrawn () {
        m_Drawn.SetActive (true);
    }
}
