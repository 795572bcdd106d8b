/*
 * Drives the month card purchase window, which shows a small card and a big card, each with a
 * price, a status button and the remaining days. On show it asks the server for the first recharge
 * state to set the double signs, then redraws both cards from the MonthCardData held by
 * ActivityLogic. A purchase runs in steps. A buy click sends product details to the platform
 * through monthPay. The matching check response locks that card's button and requests an order id,
 * and the order id response starts beginpay. NotedRechageResult, called by MonthCardRecharge,
 * unlocks the button again.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MonthCardView : UIWindow
{
    /// <summary>
    /// Index 0 is used for the buy state and index 1 for the claim and claimed states, so at least
    /// two sprites are needed.
    /// </summary>
    [SerializeField]
    private Sprite[] m_ButtonSprites;

    /// <summary>
    /// Active only while the window is shown: ReadyToShow turns it on and AlreadyHide turns it off.
    /// </summary>
    [SerializeField]
    private GameObject m_MonthCardRecharge;

    [SerializeField]
    private Text m_Description1;

    [SerializeField]
    private Text m_Description2;

    [SerializeField]
    private Text m_Description3;

    [SerializeField]
    private GBArtTextGroup m_ArtTextGroup;

    [SerializeField]
    private GameObject m_MbObj;

    [SerializeField]
    private Text m_CountDownTime;

    [SerializeField]
    private Text m_Price;

    [SerializeField]
    private Image m_ButtonImg;

    [SerializeField]
    private Button m_OperateBtn;

    [SerializeField]
    private GameObject m_PriceObj;

    [SerializeField]
    private GameObject m_DoubleSign;

    /// <summary>
    /// The product id, diamond count and card type below are cached from the last small card
    /// notification and reused by the buy click and the order id request.
    /// </summary>
    private string m_ProductId = string.Empty;

    private int m_Diamond;

    /// <summary>
    /// Status of the small card as last notified; it decides whether the operate button claims,
    /// buys or does nothing.
    /// </summary>
    private ACTIVITY_TARGET_STATUS_TYPE m_GetRewardType;

    private ECardType m_CardType = ECardType.Month;

    /// <summary>
    /// True from the small card check response until NotedRechageResult; while it is set, redraws
    /// keep the buy button disabled.
    /// </summary>
    private bool m_HasBuy = false;

    /// <summary>
    /// This and the m_Big fields below mirror the small card fields for the big card.
    /// </summary>
    private int m_DiamondBig;

    [SerializeField]
    private Text m_BigCountDownTime;

    [SerializeField]
    private Text m_BigPrice;

    [SerializeField]
    private Image m_BigButtonImg;

    [SerializeField]
    private Button m_BigOperateBtn;

    [SerializeField]
    private GameObject m_BigPriceObj;

    [SerializeField]
    private GameObject m_BigDoubleSign;

    /// <summary>
    /// Filled by reward index from the big card notification, using the first three entries only.
    /// </summary>
    [SerializeField]
    MonthCardRewardItem m_RewardOne;
    [SerializeField]
    MonthCardRewardItem m_RewardTwo;
    [SerializeField]
    MonthCardRewardItem m_RewardThree;

    private ACTIVITY_TARGET_STATUS_TYPE m_GetBigRewardType;

    private string m_BigProductId = string.Empty;

    private ECardType m_BigCardType = ECardType.Month;

    private bool m_HasBigBuy = false;

    protected override void PrepareToShow(object uiData)
    {
        base.PrepareToShow(uiData);
        // Attaches the shared item detail view here; AlreadyHide frees it.
        CommonUI.Instance.ItemDetailView.AttachTo(transform);
        var activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.FirstRechargeDouble);

        // The reply is heard as L2U_PlayerGetFirstRechargeStateRsp and handled by
        // HandlePlayerGetFirstRechargeStateRsp.
        var request = new PlayerGetFirstRechargeStateReq();
        request.activityId = activityId;

        ClientNet.SendMessage(request);
    }

    private void HandlePlayerGetFirstRechargeStateRsp()
    {
        // Each double sign stays visible until RechargeData's state set holds the value checked
        // for that card: 8 for the small card and 9 for the big one.
        var isBuyPayFirst = RechargeData.Instance.stateSet.Contains(8);
        var isBuyBigPayFirst = RechargeData.Instance.stateSet.Contains(9);

        m_DoubleSign.gameObject.SetActive(!isBuyPayFirst);
        m_BigDoubleSign.gameObject.SetActive(!isBuyBigPayFirst);
    }



    protected override void ReadyToShow(object uiData)
    {
        base.ReadyToShow(uiData);
        // Redraws both cards from data already stored; the big card handler takes null because it
        // does not read its message.
        OnHandlePlayerActivityMonthCardStateNtf();
        OnHandleBigMonthCardNtf(null);
        m_MonthCardRecharge.SetActive(true);
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        CommonUI.Instance.ItemDetailView.Free();
        m_MonthCardRecharge.SetActive(false);
        // Hidden on close; the next redraw calls RefreshItem only on slots that have a matching
        // reward entry.
        m_RewardOne.SetViewVisible(false);
        m_RewardTwo.SetViewVisible(false);
        m_RewardThree.SetViewVisible(false);
    }

    protected override void OnDoEnable()
    {
        // Small card events come through EventManager, while big card messages are attached by
        // protocol id; both check responses lead into the same order id request.
        EventManager.AddL2UEventListener("L2U_PlayerActivityMonthCardStateNtf", OnHandlePlayerActivityMonthCardStateNtf);
        EventManager.AddL2UEventListener<string, string>("L2U_Pay_GetOrderIdRsp", GetOrderIdRsp);
        EventManager.AddL2UEventListener("L2U_PlayerActivityMonthCardCheckRsp", OnHandlMonthCardCheckRsp);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_ACTIVITY_BigMonthCard_State_Ntf, OnHandleBigMonthCardNtf);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_ACTIVITY_BigMonthCard_Check_Rsp, OnHandleBigMonthCardRsp);
        EventManager.AddL2UEventListener("L2U_PlayerGetFirstRechargeStateRsp", HandlePlayerGetFirstRechargeStateRsp);
    }

    protected override void OnDoDisable()
    {
        // Every listener added in OnDoEnable is removed here, so a disabled window reacts to none
        // of them.
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityMonthCardStateNtf", OnHandlePlayerActivityMonthCardStateNtf);
        EventManager.RemoveL2UEventListener<string, string>("L2U_Pay_GetOrderIdRsp", GetOrderIdRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityMonthCardCheckRsp", OnHandlMonthCardCheckRsp);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_ACTIVITY_BigMonthCard_State_Ntf);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_ACTIVITY_BigMonthCard_Check_Rsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerGetFirstRechargeStateRsp", HandlePlayerGetFirstRechargeStateRsp);
    }

    public void OnCloseBtnClick()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_MonthCard);
    }

    public void NotedRechageResult(int result)
    {
        // The result value is not read. Any result unlocks each button that has a pending purchase
        // and clears its flag, so one call can unlock both.
        if (m_HasBuy)
        {
            m_OperateBtn.interactable = true;
            m_OperateBtn.GetComponent<ButtonScale>().enabled = true;
            m_HasBuy = false;
        }

        if (m_HasBigBuy)
        {
            m_BigOperateBtn.interactable = true;
            m_BigOperateBtn.GetComponent<ButtonScale>().enabled = true;
            m_HasBigBuy = false;
        }
    }

    public void OnClickOperateBtn()
    {
        // COMPLETED claims the reward for the MonthCard activity, NOTCOMPLETED starts a purchase,
        // and any other status does nothing.
        if (m_GetRewardType == ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
        {
            PlayerActivityClaimRewardReq req = new PlayerActivityClaimRewardReq();
            req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.MonthCard);
            ClientNet.SendMessage(req);
        }
        else if (m_GetRewardType == ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED)
        {
            // On the Internal platform no payment call is made; only an error is logged.
            if (PCommonLogic.PlatformID != EPID.Internal)
            {
                // price is the displayed text, so a costYuan of 3000 sends "30"; type is the enum
                // name, such as "Month".
                Dictionary<string, string> tmpMsg = new Dictionary<string, string>();
                tmpMsg.Add("productId", m_ProductId);
                tmpMsg.Add("price", m_Price.text);
                tmpMsg.Add("diamond", Convert.ToString(m_Diamond));
                tmpMsg.Add("type", m_CardType.ToString());

                string sendMsg = MiniJSON.jsonEncode(tmpMsg);
                Debug.Log("=====month card msg: " + sendMsg);
                PCommonLogic.CallPlatformMethod("monthPay", new String[] { sendMsg });
            }
            else
            {
                Debug.LogError("Internal cannot pay");
            }
        }
    }
    
    public void OnClickBigOperateBtn()
    {
        // Same flow as OnClickOperateBtn, but with the big card fields and the BigMonthCard
        // activity id; both buy paths call the same monthPay method.
        if (m_GetBigRewardType == ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
        {
            PlayerActivityClaimRewardReq req = new PlayerActivityClaimRewardReq();
            req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.BigMonthCard);
            ClientNet.SendMessage(req);
        }
        else if (m_GetBigRewardType == ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED)
        {
            if (PCommonLogic.PlatformID != EPID.Internal)
            {
                Dictionary<string, string> tmpMsg = new Dictionary<string, string>();
                tmpMsg.Add("productId", m_BigProductId);
                tmpMsg.Add("price", m_BigPrice.text);
                tmpMsg.Add("diamond", Convert.ToString(m_DiamondBig));
                tmpMsg.Add("type", m_BigCardType.ToString());

                string sendMsg = MiniJSON.jsonEncode(tmpMsg);
                Debug.Log("=====Big month card msg: " + sendMsg);
                PCommonLogic.CallPlatformMethod("monthPay", new String[] { sendMsg });
            }
            else
            {
                Debug.LogError("Internal cannot pay");
            }
        }
    }

    /// <summary>
    /// Runs for either card, since both check responses request an order whose reply has the same
    /// id; the productId from the reply is passed on as it came.
    /// </summary>
    private void GetOrderIdRsp(string productId, string orderId)
    {
        // MOMO gets only the product id and the order number. Other non-Internal platforms also
        // get server and role details, with the order id sent as extenalString. Internal gets
        // nothing.
        if (PCommonLogic.PlatformID == EPID.MOMO)
        {
            Dictionary<string, string> tmpMsg = new Dictionary<string, string>();
            tmpMsg.Add("productId", productId);
            tmpMsg.Add("number", orderId);

            PCommonLogic.CallPlatformMethod("beginpay", new String[] { MiniJSON.jsonEncode(tmpMsg) });
        }
        else if (PCommonLogic.PlatformID != EPID.Internal)
        {
            Dictionary<string, string> tmpMsg = new Dictionary<string, string>();
            tmpMsg.Add("serverId", PlayerSetting.LastServerIdFirst.ToString());
            tmpMsg.Add("roleId", GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId.ToString());
            tmpMsg.Add("roleLevel", GamePlayer.MainPlayer.PlayerAttr.AttrData.Level.ToString());
            tmpMsg.Add("roleName", GamePlayer.MainPlayer.PlayerAttr.AttrData.Name);
            tmpMsg.Add("guildName", GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupName);
            tmpMsg.Add("vipLevel", GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel.ToString());
            tmpMsg.Add("balance", GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString());
            tmpMsg.Add("productId", productId);
            tmpMsg.Add("extenalString", orderId);
            PCommonLogic.CallPlatformMethod("beginpay", new String[] { MiniJSON.jsonEncode(tmpMsg) });
        }
    }
    
    private void OnHandlMonthCardCheckRsp()
    {
        // The button is locked before the order request goes out, so another click cannot start a
        // second purchase; NotedRechageResult unlocks it.
        m_HasBuy = true;
        m_OperateBtn.interactable = false;
        m_OperateBtn.GetComponent<ButtonScale>().enabled = false;

        if (PCommonLogic.PlatformID != EPID.Internal)
        {
            GetOrderIdReq getOrderReq = new GetOrderIdReq();
            getOrderReq.productId = m_ProductId;
            ClientNet.SendMessage(getOrderReq);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PAY_GET_ORDER_ID_RSP);
        }
        else
        {
            GlobalFunc.LogError("Internal cannot pay");
        }
    }

    /// <summary>
    /// Big card counterpart of OnHandlMonthCardCheckRsp, reached through the protocol message
    /// processor; netMsg is not read.
    /// </summary>
    private void OnHandleBigMonthCardRsp(Protocol netMsg)
    {
        m_HasBigBuy = true;
        m_BigOperateBtn.interactable = false;
        m_BigOperateBtn.GetComponent<ButtonScale>().enabled = false;

        if (PCommonLogic.PlatformID != EPID.Internal)
        {
            GetOrderIdReq getOrderReq = new GetOrderIdReq();
            getOrderReq.productId = m_BigProductId;
            ClientNet.SendMessage(getOrderReq);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PAY_GET_ORDER_ID_RSP);
        }
        else
        {
            GlobalFunc.LogError("Internal cannot pay");
        }
    }

    private void OnHandlePlayerActivityMonthCardStateNtf()
    {
        MonthCardData curData = ActivityLogic.Instance.GetActivityData().MonthCardData;
        if (curData != null)
        {
            // costYuan is divided by 100 for display, so 3000 shows as 30.
            float charge = curData.SmallMonthCardInfo.costYuan / 100.0f;
            m_CardType = (ECardType)curData.SmallMonthCardInfo.cardId;
            m_GetRewardType = curData.SmallMonthCardInfo.cardStatus;
            m_ProductId = curData.SmallMonthCardInfo.productId;
            m_Price.text = charge.ToString();
            m_Diamond = curData.SmallMonthCardInfo.reward;
            Debug.Log("=====OnHandlePlayerActivityMonthCardStateNtf: " + m_CardType.ToString() + "==productID:" + m_ProductId + "==m_Price:" + m_Price.text + "==diamond:" + m_Diamond);

            // Days per card type: Month 30, Season 90, Week 7, and any other type 365.
            int totalDay = 30;
            if (m_CardType == ECardType.Month)
            {
                totalDay = 30;
            }
            else if (m_CardType == ECardType.Season)
            {
                totalDay = 90;
            }
            else if (m_CardType == ECardType.Week)
            {
                totalDay = 7;
            }
            else
            {
                totalDay = 365;
            }

            // Total diamonds over the card's term; for example, a reward of 100 on a Month card
            // shows 3000.
            m_ArtTextGroup.Init(curData.SmallMonthCardInfo.reward * totalDay);
            // Moved to the last sibling so it draws above the other children of its parent.
            m_MbObj.transform.SetAsLastSibling();

            // Des1 uses the price field, not the costYuan value shown on the button.
            m_Description1.text = SystemTips.GetTipsContent("Activity_MonthCardDes1", curData.SmallMonthCardInfo.price.ToString());

            int diamond = curData.SmallMonthCardInfo.reward;
            m_Description2.text = SystemTips.GetTipsContent("Activity_MonthCardDes2", diamond.ToString(), totalDay.ToString());
            m_Description3.text = SystemTips.GetTipsContent("Activity_MonthCardDes3");

            // Passing m_HasBuy keeps the buy button disabled if this notification arrives while a
            // purchase is pending.
            RefreshCardStatus(m_OperateBtn, m_ButtonImg, m_PriceObj, m_HasBuy, m_CountDownTime, m_GetRewardType, curData.SmallMonthCardInfo.remainDays);
        }
    }

    private void OnHandleBigMonthCardNtf(Protocol netMsg)
    {
        MonthCardData curData = ActivityLogic.Instance.GetActivityData().MonthCardData;
        if (curData != null)
        {
            PlayerActivityBigMonthCardStateNtf tmpCardInfo = curData.BigMonthCardInfo;
          
            // Rewards are chosen by the main player's sex. Only the first three entries reach the
            // slots, and slots past the end of the list are left as they were.
            List<GameItemBase> items = RewardItem.CreateAndFill(tmpCardInfo.maleItemReward, tmpCardInfo.femaleItemReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            if (null != items)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (i == 0)
                    {
                        m_RewardOne.RefreshItem(items[i]);
                    }
                    else if (i == 1)
                    {
                        m_RewardTwo.RefreshItem(items[i]);
                    }
                    else if (i == 2)
                    {
                        m_RewardThree.RefreshItem(items[i]);
                    }
                }
            }

            // Price is derived the same way as for the small card; the big card does not update
            // the art text or the descriptions.
            float charge = curData.BigMonthCardInfo.costYuan / 100.0f;
            m_BigCardType = (ECardType)curData.BigMonthCardInfo.cardId;
            m_GetBigRewardType = curData.BigMonthCardInfo.cardStatus;
            m_BigProductId = curData.BigMonthCardInfo.productId;
            m_BigPrice.text = charge.ToString();
            m_DiamondBig = curData.BigMonthCardInfo.reward;
            Debug.Log("=====OnHandleBigMonthCardNtf: " + m_BigCardType.ToString() + "==productID:" + m_BigProductId + "==m_Price:" + m_BigPrice.text + "==diamond:" + m_DiamondBig);

            RefreshCardStatus(m_BigOperateBtn, m_BigButtonImg, m_BigPriceObj, m_HasBigBuy, m_BigCountDownTime, m_GetBigRewardType, curData.BigMonthCardInfo.remainDays);
        }
    }

    private void RefreshCardStatus(Button btn, Image btnImg, GameObject priceObj, bool hasBuy, Text countDonwTime, ACTIVITY_TARGET_STATUS_TYPE statusType, int remainDays)
    {
        // The button's own Image and btnImg both get their material set on every path, so a gray
        // material from an earlier state is cleared when the card becomes claimable or buyable.
        Image imag = btn.GetComponent<Image>();
        if (statusType != ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED)
        {
            priceObj.SetActive(false);
            // COMPLETED shows an active claim button. Any other status that is not NOTCOMPLETED,
            // such as CLAIMED or UNOPENED, shows the same sprite grayed out and disabled. Both
            // show the remaining days and hide the price.
            if (statusType == ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
            {
                btnImg.sprite = m_ButtonSprites[1];
                btnImg.material = null;
                imag.material = null;
                btn.interactable = true;
                btn.GetComponent<ButtonScale>().enabled = true;
            }
            else
            {
                btnImg.sprite = m_ButtonSprites[1];
                btnImg.material = CommonUI.Instance.UIGrayMat;
                imag.material = CommonUI.Instance.UIGrayMat;
                btn.interactable = false;
                btn.GetComponent<ButtonScale>().enabled = false;
            }

            countDonwTime.gameObject.SetActive(true);
            countDonwTime.text = remainDays.ToString();
        }
        else
        {
            priceObj.SetActive(true);
            btnImg.sprite = m_ButtonSprites[0];
            btnImg.material = null;
            imag.material = null;
            // In the buy state the button is usable unless a purchase for this card is pending;
            // ButtonScale follows interactable on every path.
            btn.interactable = !hasBuy;
            btn.GetComponent<ButtonScale>().enabled = !hasBuy;

            countDonwTime.gameObject.SetActive(false);
        }
    }
}
