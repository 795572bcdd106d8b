/*
 * Drives the bidding panel of a normal auction. It shows the current price, the player's paid
 * price and the winners list, and lets the player bid a chosen amount, buy at the maximum price,
 * or bid on behalf of a friend. Server data arrives through three events registered while enabled.
 * The open-UI response fills all state, the bidding response updates the paid price, and the
 * change notification refreshes the price and winners for the matching activity. The first two end
 * in DoCheckButtonState, which uses the BHelp setter to decide which buttons are shown and
 * clickable.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

public class AuctionView : AuctionViewBase
{
    [SerializeField]
    Text m_CurPrice;
    [SerializeField]
    Text m_OncePrice;
    [SerializeField]
    FigureRegulator m_FigureRegulator;
    [SerializeField]
    AuctionFriendItem m_friendItem;
    [SerializeField]
    Button m_OnePriceBtn;
    [SerializeField]
    Button m_BiddingBtn;
    [SerializeField]
    Button m_HelpBtn;
    [SerializeField]
    Button m_CancelHelpBtn;

    [SerializeField]
    AuctionFriendView m_FriendView;

    [SerializeField]
    GameObject m_OnePriceObjGroup;

    /// <summary>
    /// True while bidding for a friend rather than for oneself.
    /// </summary>
    bool m_bHelp = false;
    /// <summary>
    /// Role id that bids are sent for; 0 means none chosen, and the bid handlers then fill in the
    /// player's own id.
    /// </summary>
    ulong m_TargetPlayerId = 0;
    /// <summary>
    /// Amount the player has already paid in this activity, as reported by the server; a nonzero
    /// value hides the help and cancel buttons.
    /// </summary>
    int m_MyPrice = 0;


    /// <summary>
    /// Setting this rebuilds the help buttons, friend item and bid-button states from m_MyPrice,
    /// m_TargetPlayerId and Config, so those must be current first.
    /// </summary>
    bool BHelp
    {
        set
        {
            m_bHelp = value;
            if (m_bHelp)
            {
                m_CancelHelpBtn.gameObject.SetActive(m_MyPrice == 0);
                m_HelpBtn.gameObject.SetActive(false);
                Dictionary<ulong, WrapFriendInfo> WrapFriends = FriendLogic.Instance.WrapFriends;
                // If the target is not in the friend dictionary, the friend item keeps whatever it
                // showed before.
                if (WrapFriends.ContainsKey(m_TargetPlayerId))
                {
                    WrapFriendInfo friendInfo = WrapFriends[m_TargetPlayerId];
                    if (friendInfo != null)
                    {
                        m_friendItem.InitItem(friendInfo.friendInfo);
                        m_friendItem.SetViewVisible(true);
                    }
                    else
                    {
                        m_friendItem.SetViewVisible(false);
                    }
                }
            }
            else
            {
                m_CancelHelpBtn.gameObject.SetActive(false);
                m_HelpBtn.gameObject.SetActive(m_MyPrice == 0);
                m_friendItem.SetViewVisible(false);
            }
            ESex configSex = (ESex)Config.Sex;
            ESex mainSex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
            // Bidding is allowed when the config has no sex restriction (0), when it equals the
            // player's sex, or when helping a friend; otherwise both bid buttons are disabled.
            if ((Config.Sex == 0) || (configSex == mainSex) || m_bHelp)
            {
                // MaxPrice 0 means no cap. With a cap of 500 and m_MyPrice 500, both buttons are
                // disabled.
                m_OnePriceBtn.interactable = (Config.MaxPrice != 0 && m_MyPrice >= Config.MaxPrice) ? false : true;
                m_BiddingBtn.interactable = (Config.MaxPrice != 0 && m_MyPrice >= Config.MaxPrice) ? false : true;
            }
            else
            {
                m_OnePriceBtn.interactable = false;
                m_BiddingBtn.interactable = false;
            }

        }
    }


    public void OnClickHelpBtn()
    {
        m_FriendView.ShowView((ESex)Config.Sex);
    }

    public void OnClickCancelBtn()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
            SystemTips.GetTipsContent("Auction_WhetherCancelToHelp", m_friendItem.PlayerInfo.name), string.Empty), () =>
        {
            // Cancelling succeeds only when the target is the player themself or nothing has been
            // paid yet; otherwise it is refused with a tip.
            if (m_TargetPlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
                || m_MyPrice <= 0)
            {
                m_TargetPlayerId = 0;
                BHelp = false;
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Auction_CantCancelToHelp"), string.Empty), null);
            }
            
        });
    }
    public void OnClickOncePriceBtn()
    {
        string tips;
        if (m_bHelp)
        {
            tips = SystemTips.GetTipsContent("Auction_WhetherHelpUseMaxPrice", m_friendItem.PlayerInfo.name, Config.ItemName);
        }
        else
        {
            tips = SystemTips.GetTipsContent("Auction_WhetherBiddingUseMaxPrice", Config.ItemName);
        }

        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tips, string.Empty), () =>
        {

            long mCurrM = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
            // The full maximum price must be covered by CurrencyM.
            if (mCurrM < Config.MaxPrice)
            {
                //金币不足，跳转充值面板
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty), new TipsBoxControl.CallBKNoData(()=> {
                        UIManager.ShowUISync(EWndID.UI_Recharge);
                    }));
                return;
            }

            ActivityAuctionBiddingReq req = new ActivityAuctionBiddingReq();
            req.activityId = Config.ActivityId;
            req.IsMaxPrice = true;
            req.price = Config.MaxPrice;
            // Without a chosen friend, the bid targets the player's own role, and that id is kept
            // for later bids.
            m_TargetPlayerId = (m_TargetPlayerId > 0) ? m_TargetPlayerId : GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            req.TargetRoleId = m_TargetPlayerId;

            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_RSP);
        });
    }
    public void OnClickBiddingBtn()
    {
        int biddingPrice = m_FigureRegulator.Quantity;
        // A quantity at or above a nonzero cap becomes a max-price purchase, which asks for its
        // own confirmation instead.
        if(Config.MaxPrice > 0 && biddingPrice >= Config.MaxPrice)
        {
            OnClickOncePriceBtn();
            return;
        }
        string tips;
        if (m_bHelp)
        {
            tips = SystemTips.GetTipsContent("Auction_WhetherHelpFriend",biddingPrice.ToString(),m_friendItem.PlayerInfo.name, Config.ItemName);
        }
        else
        {
            tips = SystemTips.GetTipsContent("Auction_WhetherBidding", Config.ItemName, biddingPrice.ToString());
        }
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tips, string.Empty), () =>
        {

            // The displayed price is re-read after confirmation, so changes during the dialog
            // count. A bid must exceed it, or equal it only while it is still MinPrice with no
            // winners. For example, price 100 equal to MinPrice with no winners allows 100; after
            // the first bid, 100 is rejected.
            if ((biddingPrice > int.Parse(m_CurPrice.text))
                    || ((biddingPrice == int.Parse(m_CurPrice.text))
                    && ((int.Parse(m_CurPrice.text) == Config.MinPrice) && (m_WinnerInforGroup.WinnerInforCount == 0))))
            {
                long mCurrM = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
                if (mCurrM < biddingPrice)
                {
                    //金币不足，跳转充值面板
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty), new TipsBoxControl.CallBKNoData(() => {
                            UIManager.ShowUISync(EWndID.UI_Recharge);
                        }));
                    return;
                }

                ActivityAuctionBiddingReq req = new ActivityAuctionBiddingReq();
                req.activityId = Config.ActivityId;
                req.IsMaxPrice = false;
                req.price = biddingPrice;
                m_TargetPlayerId = (m_TargetPlayerId > 0) ? m_TargetPlayerId : GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
                req.TargetRoleId = m_TargetPlayerId;

                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_RSP);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Auction_BelowCurrentPrice"), string.Empty), null);
            }
        });
    }

    public void SelectPlayerInfo(FriendInfo info)
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
            SystemTips.GetTipsContent("Auction_WhetherConfirmToHelp", info.name, Config.ItemName), string.Empty), () =>
            {
                // The target is stored only after confirmation; declining leaves the previous
                // target and view.
                m_TargetPlayerId = info.id;
                m_friendItem.InitItem(info);
                BHelp = true;
                m_FriendView.HideView();
            });
    }

    /// <summary>
    /// Passed to m_FigureRegulator.Init as its overflow callback; isUp picks the maximum or minimum
    /// message.
    /// </summary>
    void OverFlowTipFunc(bool isUp)
    {
        if (isUp)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Auction_OverflowMax"), string.Empty), null);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Auction_OverflowMin"), string.Empty), null);
        }
    }

    protected override void DoShowView()
    {
        // Controls start locked until the open-UI response runs DoCheckButtonState.
        m_OnePriceBtn.interactable = false;
        m_BiddingBtn.interactable = false;
        m_HelpBtn.gameObject.SetActive(false);
        m_CancelHelpBtn.gameObject.SetActive(false);
    }

    protected override void OnDoEnable()
    {
        // Each listener has a matching removal in OnDoDisable, so a disabled view receives no
        // updates.
        EventManager.AddL2UEventListener<ActivityAuctionOpenUIRsp>("L2U_ActivityAuctionOpenUIRsp", OnHandleOpenUIRsp);
        EventManager.AddL2UEventListener<int>("L2U_ActivityAuctionBiddingRsp", OnHandleBiddingRsp);
        EventManager.AddL2UEventListener<ActivityAuctionChangeNtf>("L2U_ActivityAuctionChangeNtf", OnHandleChangeNtf);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<ActivityAuctionOpenUIRsp>("L2U_ActivityAuctionOpenUIRsp", OnHandleOpenUIRsp);
        EventManager.RemoveL2UEventListener<int>("L2U_ActivityAuctionBiddingRsp", OnHandleBiddingRsp);
        EventManager.RemoveL2UEventListener<ActivityAuctionChangeNtf>("L2U_ActivityAuctionChangeNtf", OnHandleChangeNtf);
    }

    protected override void DoCheckButtonState(ACTIVITY_STATUS_TYPE type)
    {
        if(type == ACTIVITY_STATUS_TYPE.CLOSED)
        {
            // The help state is restored first so a helped friend stays visible, then every button
            // the setter may have enabled is locked again.
            BHelp = (m_TargetPlayerId > 0 && m_TargetPlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId) ? true : false;
            m_OnePriceBtn.interactable = false;
            m_BiddingBtn.interactable = false;
            m_HelpBtn.gameObject.SetActive(false);
            m_CancelHelpBtn.gameObject.SetActive(false);
        }
        else if(type == ACTIVITY_STATUS_TYPE.UNOPENED)
        {
            m_HelpBtn.gameObject.SetActive(false);
            m_CancelHelpBtn.gameObject.SetActive(false);
            m_OnePriceBtn.interactable = false;
            m_BiddingBtn.interactable = false;
            // BHelp is not called here, so the friend item is hidden directly.
            m_friendItem.SetViewVisible(false);
        }
        else if(type == ACTIVITY_STATUS_TYPE.OPENING)
        {
            BHelp = (m_TargetPlayerId > 0 && m_TargetPlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId) ? true : false;
        }
    }

    void OnHandleOpenUIRsp(ActivityAuctionOpenUIRsp rsp)
    {
        SetConfigState();

        m_HasPayPrice.text = rsp.my_price.ToString();
        m_WinnerInforGroup.Refresh(rsp.auction_player_list, false, 0);
        // Remaining slots are MaxCount minus OneTimePriceNum. For example, MaxCount 5 with
        // OneTimePriceNum 2 shows 3.
        m_WinnersNumber.text = (Config.MaxCount - m_WinnerInforGroup.OneTimePriceNum).ToString();

        m_CurPrice.text = rsp.current_price.ToString();
        // The range starts at the current price; with no positive MaxPrice, the upper bound is
        // int.MaxValue.
        m_FigureRegulator.Init(rsp.current_price, rsp.current_price, Config.MaxPrice > 0 ? Config.MaxPrice : int.MaxValue, Config.Step, OverFlowTipFunc);

        // Both must be set before DoCheckButtonState below, which reads them through BHelp.
        m_TargetPlayerId = rsp.target_playerId;
        m_MyPrice = rsp.my_price;

        // The one-price group is hidden when the displayed highest price is 0.
        m_OnePriceObjGroup.SetActive(!(int.Parse(m_HighestPrice.text) == 0));

        DoCheckButtonState(StatusType);
    }

    void OnHandleBiddingRsp(int myprice)
    {
        m_HasPayPrice.text = myprice.ToString();
        m_MyPrice = myprice;
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Auction_BiddingSuccess"), string.Empty), null);
        // Rechecks buttons with the new m_MyPrice, so a paid amount hides help and cancel, and
        // reaching the cap locks bidding.
        DoCheckButtonState(StatusType);
    }

    void OnHandleChangeNtf(ActivityAuctionChangeNtf ntf)
    {
        // Notifications for other activities are ignored; button states are not rechecked here.
        if (ntf.activityId == Config.ActivityId)
        {
            m_CurPrice.text = ntf.current_price.ToString();
            // Moves the regulator to the new current price so the next bid starts from it.
            m_FigureRegulator.Quantity = ntf.current_price;

            m_WinnerInforGroup.Refresh(ntf.auction_player_list, false, 0);
            m_WinnersNumber.text = (Config.MaxCount - m_WinnerInforGroup.OneTimePriceNum).ToString();
        }
    }
}
