/*
 * Confirmation popup for one exchange: ShowView fills it with an item preview, name and point cost
 * and keeps the slot index, and confirming sends the exchange request for that index and hides the
 * popup. StarDanceExgBoxItem is the preview item, which adds a VIP label.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarDanceExgBox : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_CostText;
    [SerializeField]
    private StarDanceExgBoxItem m_ItemBrief;

    private int m_Index;

    /// <summary>
    /// index is the exchange slot that OnConfirmBtnClick later sends to the server.
    /// </summary>
    public void ShowView(int index, int itemId, int itemCount, int itemDuration, int points)
    {
        m_ItemBrief.InitItem(new CommonItemInfo()
        {
            ItemId = itemId,
            Count = itemCount,
            LeftTime = itemDuration
        });
        m_Index = index;

        m_NameText.text = m_ItemBrief.ItemStaticData != null ? m_ItemBrief.ItemStaticData.Name : string.Empty;
        m_NameText.text = m_ItemBrief.ItemStaticData == null ? string.Empty : m_ItemBrief.ItemStaticData.Name;
        m_ItemBrief.SetViewVisible(true);
        m_CostText.text = points.ToString();

        SetViewVisible(true);
    }

    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }

    /// <summary>
    /// The popup hides right after sending; the result arrives as an event handled by
    /// StarDanceExgView.OnHandleExgRsp.
    /// </summary>
    public void OnConfirmBtnClick()
    {
        Protocols.PlayerActivityStarDanceExchangeReq req = new Protocols.PlayerActivityStarDanceExchangeReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.StarDance);
        req.index = m_Index;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_ACTIVITY_StarDance_Exchange_Rsp);

        SetViewVisible(false);
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// The preview's atlas is released whenever the popup deactivates, after both confirm and
    /// close.
    /// </summary>
    private void OnDisable()
    {
        m_ItemBrief.ReleaseAtlas();
    }
}

public class StarDanceExgBoxItem : CommonItemBrief
{
    [SerializeField]
    private GameObject m_VipLabel;

    public void InitItem(CommonItemInfo itemInfo)
    {
        base.InitItem(itemInfo, true, true);
        // The label shows only when static data exists and requires a VIP level above zero.
        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
    }
}
