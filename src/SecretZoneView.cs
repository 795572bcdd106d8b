/*
 * Drives a card-flip draw screen. ShowView loads card states and item ids from a server
 * notification. The player draws one card by clicking it, or several with the draw button, and
 * OnDrawRsp applies the server's results and animations. Each draw consumes a draw item, and with
 * none in the bag CheckDrawItemCount offers a mall purchase instead of sending the draw. A refresh
 * button requests a reset, a coroutine counts down to the next reset, and draw records and big
 * rewards fill reused or preset slots, while the IsDrawing flag locks the buttons during card
 * animations.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Protocols;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// 神秘区
/// </summary>
public class SecretZoneView : MonoBehaviour
{
    [SerializeField]
    private SecretZoneCardItem[] m_ItemList;
    [SerializeField]
    private Button m_RefreshBtn;
    [SerializeField]
    private Button m_DrawBtn;
    [SerializeField]
    private Button m_CloseBtn;
    [SerializeField]
    private Text m_ItemCountText;
    [SerializeField]
    private CommonItemBase m_ItemIcon;
    [SerializeField]
    private GameObject m_RecordPreb;
    [SerializeField]
    private Transform m_RecordParent;
    [SerializeField]
    private SecretZoneRewardItem[] m_BigRewardList;
    [SerializeField]
    private Text m_TipText;
    [SerializeField]
    private Text m_RefreshTimeText;
    [SerializeField]
    private Text m_DrawAllText;
    [SerializeField]
    private Text m_RefreshText;

    /// <summary>
    /// Item consumed per card drawn; it is set from the notification in ShowView and used for the
    /// bag count, the tip text and the purchase flow.
    /// </summary>
    private int m_DrawItemId;
    /// <summary>
    /// Item id and amount shown as the cost in the paid refresh confirmation.
    /// </summary>
    private int m_RefreshItemId;
    private int m_RefreshItemCount;

    private SecretZoneControl m_SecretZoneCtrl;
    private List<SecretZoneRecordItem> m_RecordList;

    private int m_UnOpenCount;//未抽开的卡片数量
    private int m_HaveItemCount;//持有道具数量

    public bool IsDrawing 
    {
        get
        {
            return m_IsDrawing;
        }
        set
        {
            m_IsDrawing = value;
            // Draw-all stays disabled while drawing, and also whenever fewer than two cards are
            // unopened, matching the rule in RefreshDrawBtnState.
            m_DrawBtn.interactable = GetUnopenedItemsCount() >= 2 && !value;
            m_RefreshBtn.interactable = !value;
            m_CloseBtn.interactable = !value;
        }
    }

    private bool m_IsDrawing = false;

    /// <summary>
    /// 显示界面
    /// </summary>
    /// <param name="ntf"></param>
    public void ShowView(PlayerActivitySecretZoneStateNtf ntf, SecretZoneControl ctrl)
    {
        m_DrawItemId = ntf.SecretZoneItemId;
        m_RefreshItemId = ntf.ResetMoneyType;
        m_RefreshItemCount = ntf.ResetMoneyCount;
        m_SecretZoneCtrl = ctrl;

        m_DrawAllText.text = SystemTips.GetTipsContent("SecretZone_DrawAll");
        m_RefreshText.text = SystemTips.GetTipsContent("SecretZone_Refresh");

        // A card count that differs from the slot count is only logged. The cards, count text and
        // button state are then left as they were, while the tip, icon and visibility below are
        // still updated.
        if(ntf.cards.Count != m_ItemList.Length)
        {
            GlobalFunc.LogError("Secret zone : Invalid card count !");
        }
        else
        {
            for(ushort index = 0; index < m_ItemList.Length; index++)
            {
                m_ItemList[index].InitItem(index, ntf.cards[index], this);           
            }
            RefreshItemCountText();
            RefreshDrawBtnState();
        }

        StaticData.ItemStaticData itemSt = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_DrawItemId);
        // With no static data for the draw item, the tip is left empty rather than formatted.
        m_TipText.text = itemSt == null ? string.Empty : SystemTips.GetTipsContent("SecretZoneDrawTip", itemSt.Name);
        m_ItemIcon.InitItem(ntf.SecretZoneItemId, true, true);
        m_ItemIcon.SetViewVisible(true);
        SetViewVisible(true);
    }

    /// <summary>
    /// 显示抽奖记录
    /// </summary>
    /// <param name="records"></param>
    public void ShowRecords(List<RouletteDrawRecord> records)
    {
        if (m_RecordList == null)
        {
            m_RecordList = new List<SecretZoneRecordItem>();
        }
        // All pooled rows are hidden first, so rows beyond the new record count stay hidden.
        for(int index = 0; index < m_RecordList.Count; index++)
        {
            m_RecordList[index].SetViewVisible(false);
        }
        // Sorts the caller's list in place with the newest createTime first, since List.Sort
        // mutates the list it is called on.
        records.Sort((RouletteDrawRecord record1, RouletteDrawRecord record2) =>
        {
            return record2.createTime.CompareTo(record1.createTime); 
        });
        for (int index = 0; index < records.Count; index++)
        {
            // At most 30 rows are shown; extra records are logged and dropped.
            if(index >= 30)
            {
                GlobalFunc.LogError("too much:" + records.Count);
                break;
            }
            SecretZoneRecordItem item = null;
            // Existing rows are reused by position, and new ones are instantiated only when the
            // pool is too short, so the pool only grows.
            if (index < m_RecordList.Count)
            {
                item = m_RecordList[index];
            }
            else
            {
                GameObject go = GameObject.Instantiate(m_RecordPreb);
                go.transform.SetParent(m_RecordParent);
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.transform.localScale = Vector3.one;
                item = go.GetComponent<SecretZoneRecordItem>();
                m_RecordList.Add(item);
            }
            // Moving each row to last place in turn makes the sibling order follow the sorted
            // order.
            item.transform.SetAsLastSibling();
            item.InitItem(records[index].roleName, records[index].itemId, records[index].itemCount, records[index].itemDuration);
        }
    }

    /// <summary>
    /// 显示大奖记录
    /// </summary>
    /// <param name="rewards"></param>
    public void ShowBigRewards(List<SecretZoneReward> rewards)
    {
        for (int index = 0; index < m_BigRewardList.Length; index++)
        {
            m_BigRewardList[index].SetViewVisible(false);
        }
        if(rewards == null)
        {
            GlobalFunc.LogError("Secret zone : Invalid big reward count!");
            return;
        }
        // Reward i fills slot i, so rewards is expected to have no more entries than
        // m_BigRewardList; slots left unfilled stay hidden from the loop above.
        for(int index = 0; index < rewards.Count; index++)
        {
            m_BigRewardList[index].InitItem(new CommonItemInfo() { ItemId = rewards[index].ItemId, Count = rewards[index].ItemCount, LeftTime = rewards[index].ItemDuration }, rewards[index].quality);
            m_BigRewardList[index].SetViewVisible(true);
        }
    }
    /// <summary>
    /// 刷新重置时间
    /// </summary>
    /// <param name="resetTime"></param>
    public void ResetTime(DateTime resetTime)
    {
        // Stopping every coroutine first keeps a single countdown running when reset times arrive
        // repeatedly.
        StopAllCoroutines();
        StartCoroutine(RefreshTime(resetTime));
    }

    public void OnRefreshBtnClick()
    {

        // With unopened cards left, the reset is confirmed with its cost item; with all cards
        // open, the free-refresh tip is shown. Both confirmations send the same reset request and
        // wait for its response.
        if (GetUnopenedItemsCount() != 0)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                new TipsBoxContent(SystemTips.GetTipsContent("SecretZonePayRefreshConfirmTip"), string.Empty, new List<CommonItemInfo>() { new CommonItemInfo() { ItemId = m_RefreshItemId, Count = m_RefreshItemCount } }),
                () =>
                {
                    var req = new PlayerActivitySecretZoneResetReq();
                    req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.SecretZone);
                    ClientNet.SendMessage(req);
                    CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Reset_Rsp);
                });
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SecretZoneFreeRefreshConfirmTip"), string.Empty),
                () =>
                {
                    var req = new PlayerActivitySecretZoneResetReq();
                    req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.SecretZone);
                    ClientNet.SendMessage(req);
                    CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Reset_Rsp);
                });
        }
        }

    public void OnDrawBtnClick()
    {
        StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_DrawItemId);//找到道具的数据
        // The bag count is read here and reused by the confirm callback as the number of cards to
        // mark.
        m_HaveItemCount = ItemBagLogic.Instance.GetItemCount((StaticData.EItemType)itemData.Type, itemData.Id);
        int itemCount = 0;//进行开卡片为所需的数量
        string tipString = null;
        if (m_HaveItemCount > 0)//开卡所需数量跟玩家的数量进行判断
        {
            // Shows the smaller of held items and unopened cards: holding 3 with 5 unopened shows
            // 3, and holding 7 shows 5. With none held, the tip covers all unopened cards.
            itemCount = m_HaveItemCount <= GetUnopenedItemsCount() ? m_HaveItemCount : GetUnopenedItemsCount();
            tipString = SystemTips.GetTipsContent("SecretZoneOpenConfirmTip", itemCount.ToString());
        }
        else
        {
            itemCount = GetUnopenedItemsCount();
            tipString = SystemTips.GetTipsContent("SecretZoneOpenAllConfirmTip");
        }
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                new TipsBoxContent(tipString, string.Empty, new List<CommonItemInfo>() { new CommonItemInfo() { ItemId = m_DrawItemId, Count = itemCount } }),
                () =>
                {
                    // Re-checks the bag on confirmation; with no items held it opens the purchase
                    // flow and no draw is sent.
                    if (CheckDrawItemCount(GetUnopenedItemsCount()))
                    {
                        int drawCount = 0;
                        int openCount = m_HaveItemCount;
                        // Marks unopened cards in array order until the held count runs out:
                        // holding 3 with 5 unopened marks the first 3 unopened cards and sends
                        // drawType 3.
                        for (int index = 0; index < m_ItemList.Length; index++)
                        {

                            if (!m_ItemList[index].IsOpen && openCount != 0)
                            {
                                m_ItemList[index].IsDrawing = !m_ItemList[index].IsOpen;
                                openCount--;
                                drawCount++;
                            }
                        }
                        var req = new PlayerActivitySecretZoneDrawReq();
                        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.SecretZone);
                        req.drawType = drawCount;
                        ClientNet.SendMessage(req);
                        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Draw_Rsp);
                    }

                });

    }

    public void OnCardItemClick(SecretZoneCardItem cardItem)
    {
        // A single-card draw needs one item. drawType 1 plus cardIndex tells the server which card
        // to draw, and WaitForRsp marks the card as pending until OnDrawRsp.
        if (CheckDrawItemCount(1))
        {
            cardItem.WaitForRsp = true;
            var req = new PlayerActivitySecretZoneDrawReq();
            req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.SecretZone);
            req.drawType = 1;
            req.cardIndex = cardItem.Index;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Draw_Rsp);
        }
    }

    public void RefreshDrawingStatus()
    {
        // IsDrawing stays true while any card is still drawing; only once none are does it unlock
        // the buttons and ask the controller to refresh the view.
        for(int index = 0; index < m_ItemList.Length; index++)
        {
            if(m_ItemList[index].IsDrawing)
            {
                IsDrawing = true;
                return;
            }
        }
        IsDrawing = false;
        m_SecretZoneCtrl.RefreshView();
    }

    public void OnDrawRsp(List<int> cardList, int drawType, List<SecretZoneCard> cards)
    {
        // drawType 1 matches the card by its Index against the first returned index and plays its
        // animation with no delay, while drawType above 1 plays a staggered flip. Any other case,
        // such as an empty list, clears the pending and drawing flags on every card.
        if(drawType == 1 && cardList != null && cardList.Count > 0)
        {
            for(int index = 0; index < m_ItemList.Length; index++)
            {
                if(m_ItemList[index].Index == cardList[0])
                {
                    m_ItemList[index].WaitForRsp = false;
                    m_ItemList[index].RefreshItem(cards[0]);
                    m_ItemList[index].PlayAnim(0f);
                }
            }
        }
        else if (drawType > 1)
        {
            PlayDrawAllAnim(cardList, cards, drawType);
        }
        else
        {
            for (int index = 0; index < m_ItemList.Length; index++)
            {
                m_ItemList[index].WaitForRsp = false;
                m_ItemList[index].IsDrawing = false;
            }
        }
        // Runs for every response, so the draw-all button tracks the new unopened count.
        RefreshDrawBtnState();
    }

    /// <summary>
    /// +1 点击事件
    /// </summary>
    public void AddItemBtn()
    {
        ShoppingCartLogic.Instance.OnQuickBuyItem(m_DrawItemId);
    }
    public void RefreshItemCountText()
    {
        m_ItemCountText.text = ItemBagLogic.Instance.GetItemCount(m_DrawItemId).ToString();
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    private void RefreshDrawBtnState()
    {
        int unOpenCount = GetUnopenedItemsCount();
        // The label is reset and the image resized to its sprite's native size each time the state
        // changes.
        m_DrawBtn.GetComponentInChildren<Text>().text = SystemTips.GetTipsContent("SecretZone_DrawAll");
        m_DrawBtn.interactable = unOpenCount >= 2;
        m_DrawBtn.GetComponent<Image>().SetNativeSize();
    }

    private int GetUnopenedItemsCount()
    {
        int count = 0;
        for (int index = 0; index < m_ItemList.Length; index++)
        {
            if (!m_ItemList[index].IsOpen)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns true only when the draw item's static data exists and at least one is held.
    /// Otherwise it returns false, and when the bag holds none it first offers to buy count items
    /// from the mall.
    /// </summary>
    private bool CheckDrawItemCount(int count)//0能商城购买
    {
        StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_DrawItemId);//找到道具的数据
        Protocols.MomoGoods good = MomoMallData.Instance.GetMomoGoodByItemId(m_DrawItemId);

        if (itemData != null)
        {
           m_HaveItemCount = ItemBagLogic.Instance.GetItemCount((StaticData.EItemType)itemData.Type, itemData.Id);
            bool enough = m_HaveItemCount > 0;
            if (enough)//道具足够
            {
                return true;
            }
            else if (m_HaveItemCount == 0)//数量为0 去商城进行购买
            {
                // Uses the first price entry of the mall good, and the total is price times count;
                // for example, price 10 for 5 cards shows 50.
                int itemPrice = good.listTimerOrCountData[0].price;
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                         new TipsBoxContent(SystemTips.GetTipsContent(ETipsCode.SecretZone_NeedBuyItem, itemData.Name, count.ToString(), (itemPrice * count).ToString()), string.Empty),
                         SystemTips.GetTipsContent("Item_BuyNowTip"),
                         () =>
                         {
                             // When the coupon balance is at or below the total, an extra
                             // confirmation with the not-enough-coupon tip is shown before the
                             // same purchase request is sent.
                             if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon <= itemPrice * count)
                             {
                                 CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                        new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"), string.Empty),
                        () =>
                        {
                            PlayerBuyMerchandiseReq req = new PlayerBuyMerchandiseReq();
                            List<BuyGoodsItem> list = new List<BuyGoodsItem>();
                            BuyGoodsItem buyGoodData = new BuyGoodsItem();
                            buyGoodData.id = good.Id;
                            buyGoodData.count = count;
                            list.Add(buyGoodData);
                            req.items = list;
                            ClientNet.SendMessage(req);
                            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP);

                        });
                             }
                             else
                             {
                                 PlayerBuyMerchandiseReq req = new PlayerBuyMerchandiseReq();
                                 List<BuyGoodsItem> list = new List<BuyGoodsItem>();
                                 BuyGoodsItem buyGoodData = new BuyGoodsItem();
                                 buyGoodData.id = good.Id;
                                 buyGoodData.count = count;
                                 list.Add(buyGoodData);
                                 req.items = list;
                                 ClientNet.SendMessage(req);
                                 CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP);
                             }
                         });
            }
        }
        return false;
    }

    /// <summary>
    /// 播放翻牌动画
    /// </summary>
    /// <param name="cardList">卡片序号</param>
    /// <param name="cards">卡片信息</param>
    /// <param name="drawType">开启数量</param>
    private void PlayDrawAllAnim(List<int> cardList, List<SecretZoneCard> cards, int drawType = 0)
    {
        if(cardList != null && drawType != 0)
        {
            for (int index = 0; index < cardList.Count; index++)
            {
                // cardList values index m_ItemList directly, and cards[i] pairs with cardList[i].
                // drawType acts as a remaining budget: cards already open are skipped without
                // using it, and each flip is delayed by 0.08 s per list position, so position 3
                // starts after 0.24 s.
                if (!m_ItemList[cardList[index]].IsOpen && drawType > 0)
                {
                    m_ItemList[cardList[index]].WaitForRsp = false;
                    m_ItemList[cardList[index]].RefreshItem(cards[index]);
                    m_ItemList[cardList[index]].PlayAnim(index * 0.08f);
                    drawType--;
                }
            }
        }
    }

    /// <summary>
    /// Releases the atlases held by each card and by the draw item icon whenever the view is
    /// hidden.
    /// </summary>
    void OnDisable()
    {
        for(int index = 0; index < m_ItemList.Length; index++)
        {
            m_ItemList[index].ReleaseAtlas();
        }
        m_ItemIcon.ReleaseAtlas();
    }

    private IEnumerator RefreshTime(DateTime resetTime)
    {
        while(true)
        {
            // Recomputes the remaining time from server time every second; once the reset time
            // passes, the loop ends and the text keeps its last value.
            TimeSpan ts = resetTime.Subtract(ServerTime.Instance.CurServerTime);
            if(ts.TotalSeconds < 0)
            {
                yield break;
            }
            m_RefreshTimeText.text = FormatTime((int)ts.TotalSeconds);
            yield return new WaitForSeconds(1);
        }
    }
    private string FormatTime(int seconds)
    {
        // Negative input is shown as 00:00:00.
        if(seconds < 0)
        {
            seconds = 0;
        }
        // Splits seconds into hours, minutes and seconds with two-digit padding, and hours are not
        // wrapped at 24: 3725 gives 01:02:05, and 90000 gives 25:00:00.
        int second = seconds % 60;

        int totalMinute = seconds / 60;
        int hour = totalMinute / 60;
        int minute = totalMinute % 60;
        StringBuilder sb = new StringBuilder();
        sb.Append(hour.ToString("D2")).Append(":").Append(minute.ToString("D2")).Append(":").Append(second.ToString("D2"));

        return sb.ToString();
    }
}
