/*
 * Confirmation popup for a points exchange: ShowView fills in the item, its name and point cost
 * and keeps the exchange index, and the confirm button sends an exchange request carrying that
 * index. When the bag already holds the item and its type lies in 1 to 29, a yes/no box asks first
 * and the request goes out only on yes.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class RltExchangeBox : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;

    [SerializeField]
    private Text m_PointsText;

    [SerializeField]
    private RltExgBoxItem m_ItemBrief;

    /// <summary>
    /// Exchange index from ShowView, sent unchanged in the request.
    /// </summary>
    int m_Index;

    /// <summary>
    /// show view
    /// </summary>
    /// <param name="index"></param>
    /// <param name="itemId"></param>
    /// <param name="itemCount"></param>
    /// <param name="itemDuration"></param>
    /// <param name="points"></param>
    public void ShowView(int index, int itemId, int itemCount, int itemDuration, int points)
    {
        m_ItemBrief.InitItem(new CommonItemInfo { ItemId = itemId, Count = itemCount, LeftTime = itemDuration });
        m_Index = index;
        m_NameText.text = m_ItemBrief.ItemStaticData != null ? m_ItemBrief.ItemStaticData.Name : string.Empty;
        m_PointsText.text = points.ToString();
        m_ItemBrief.SetViewVisible(true);

        SetViewVisible(true);
    }

    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }

    public void OnConfirmBtnClick()
    {
        //check if dress
        var item = ItemBagLogic.Instance.GetItem(m_ItemBrief.ItemStaticData.Id);
        // The type range 1 to 29 decides whether the extra confirmation appears; answering no does
        // nothing.
        if (item != null && item.m_ItemInfo.Type > 0 && item.m_ItemInfo.Type < 30)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent("<color=#43f0ff>" + SystemTips.GetTipsContent("Roulette_AlreadyHaveDressTip") + "</color>", string.Empty, null, false), 
                SystemTips.GetTipsContent("Roulette_ConfirmExchange"), () =>
            {
                SendReq();
            }, () => {}, false);
        }
        else
        {
            SendReq();
        }
    }

    /// <summary>
    /// 发送兑换协议
    /// </summary>
    void SendReq()
    {
        PlayerActivityRouletteExchangeReq req = new PlayerActivityRouletteExchangeReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.Roulette);
        req.index = m_Index;
        ClientNet.SendMessage(req);
        // Waiting on the exchange response id starts right after sending, and the popup closes
        // without waiting for the result.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_Exchange_Rsp);

        SetViewVisible(false);
    }

    void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
