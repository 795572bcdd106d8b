/*
 * Handles the client side of in-game activities, wiring server messages to handlers and keeping
 * the client's copy of activity state. RegistLogicMsg binds each activity-related protocol ID to a
 * handler. Most handlers cast the message body, write state into the single ActivityData store or
 * into public fields here, and then either broadcast an L2U event for the UI or show a tip box.
 * Requests go out through the Send methods, which build a protocol object and hand it to
 * ClientNet, and the server's answer comes back through a registered handler. Error text is looked
 * up by passing the error's name to SystemTips, and NotEnoughCurrencyM usually gets a box that can
 * open the recharge window. Everything is reached through the lazily created Instance, and
 * ClearLogicData resets only the ActivityData store.
 */
using System;
using System.Collections.Generic;
using Protocols;
using Protocols.Error;
using StaticData;
using UnityEngine;


/// <summary>
/// 
/// 登录---》收到所有活动数据包----》活动表背景图---》客户端逻辑保存最新数据。-----》
/// 入口--》分页----》查询活动----》入口查询到活动---》
/// 如果是1.直接登录界面列表     2.主界面小图标入口 打开相应界面（假期记忆 冲刺通知）
///     
/// 
/// </summary>
/// 
public class ActivityLogic : LogicModule
{
    /// <summary>
    /// Backing field for Instance. It stays null until the first read of Instance creates the one
    /// shared object.
    /// </summary>
    private static ActivityLogic s_Instance;

    public bool m_HasFirstOpen;

    public bool m_ConsumptionTip = true;

    public bool m_PawnFistInit;

    /// <summary>
    /// Only a successful compensate open-UI response sets this to true, and nothing in this class
    /// sets it back to false.
    /// </summary>
    public bool m_CompensateHasOpen = false;  //补偿活动在该次登录期间是否打开过

    /// <summary>
    /// The one activity store, built in the constructor and readonly, so it is never replaced.
    /// Handlers write into it, GetActivityData hands it to other code, and ClearLogicData empties
    /// it in place rather than swapping in a new one.
    /// </summary>
    private readonly ActivityData m_ActivityData;  
    public bool m_TreasureHasInit = false;

    /// <summary>
    /// The rewardable notice raises this flag, and it is lowered again only when the player checks
    /// the message box that notice pushes.
    /// </summary>
    public bool m_IndianaRewardable = false;

    /// <summary>
    /// Server time of the most recent code-buy notice. It starts at DateTime.MinValue, so before
    /// any notice arrives it is earlier than every real time.
    /// </summary>
    public DateTime m_IndianaMsgTime = DateTime.MinValue;
    /// <summary>
    /// The constructor is private, so the only instance is the one Instance creates. It only
    /// allocates the activity store.
    /// </summary>
    private ActivityLogic()
    {
        m_ActivityData = new ActivityData();
    }

    /// <summary>
    /// Lazy singleton: the first read constructs the object and every later read returns that same
    /// object.
    /// </summary>
    public static ActivityLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new ActivityLogic();
            }
            return s_Instance;
        }
    }

    public Dictionary<int, bool> m_PawnChoosedTypeList = new Dictionary<int, bool>();
    /// <summary>
    /// Binds each protocol ID to its handler through the base class. A handler that is not listed
    /// here is never called for incoming messages.
    /// </summary>
    public override void RegistLogicMsg()
    {    
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_StaticDataTables), OnHandleGetActivityStaticDataTables);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_LIST_STATE_NTF), OnHandlePlayerActivityStatusListNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_Available_Rewards_NTF), OnHandlePlayerActivityAvailableRewardsNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_ITEMEXCHANGE_RSP), OnHandlePlayerActivityGoodsExchangeRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_GET_ACTIVITY_ITEMEXCHANGE_RSP), OnHandlePlayerGetActivityGoodsExchangeRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SevenDayTarget_STATE_NTF), HandleActivity7DaysTargetStateNtf);

        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_TotalRecharge_STATE_NTF), OnHandelPlayerActivityTotalRechargeStateNtf);
		AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_TotalConsumption_STATE_NTF), OnHandelPlayerActivityTotalConsumptionStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_TotalOnline_STATE_NTF), OnHandelPlayerActivityTotalOnlineStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_CRAZY_INFO_RSP), OnHandlePlayerActivitySevenDayCarvinalInfoRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_CRAZY_REWARD_RSP), OnHandlePlayerActivitySevenDayCarvinalGetRewardRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_Compensate_OpenUI_RSP), OnHandelPLAYERACTIVITYCompensateOpenUIRSP);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_TotalOnlineGift_STATE_NTF), OnHandleOnlineGiftStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP), OnHandleClaimRewardRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_ShoppingStreet_STATE_NTF), OnHandleShoppingStreetStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_FIRST_CHARGE_STATE_NTF), OnHandlePlayerActivityFirstChargeStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_Draw_Rsp), OnHandleRouletteDrawRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_Rsp), OnHandleRouletteOpenExchangeRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_Exchange_Rsp), OnHandleRouletteExchangeRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_State_Ntf), OnHandleRouletteStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_DAY_RECHARGE_STATE_NTF), OnHandelPlayerActivityDayRechargeStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_DISCOUNT_BUY_RSP), OnHandelPlayerActivityDiscountBuyRsp);


        // Star dance messages. The state notice writes into StarDanceData; the other handlers
        // forward the response to the UI or show an error.
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_List_Rsp), OnHandleGetStarDanceRankListRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_State_Ntf), OnHandleGetStarDanceStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_Rsp), OnHandleStarDanceOpenExgRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_BuyBottle_Rsp), OnHandleStarDanceBuyBottleRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_Exchange_Rsp), OnHandleStarDanceExgRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_List_ClaimReward_Rsp), OnHandleStarDanceClaimRewardRsp);

        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_DailyActivity_State_Ntf), OnHandlePlayerActivityDailyActivityStateNtf);

        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_State_Ntf), OnHandleGetSecretZoneNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_State1_Ntf), OnHandleGetSecretZone1Ntf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Draw_Rsp), OnHandleGetSecretZoneDrawRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Reset_Rsp), OnHandleGetSecretZoneResetRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SCRAPE_OPEN_UI_RSP), OnHandleScrapeOpenUIRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SCRAPE_ACTION_RSP), OnHandleScrapeActionRsp);
        // Date messages. Answers to this player's own requests and notices caused by the other
        // player are registered together here.
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_DATE_SELECT_CLOTHES_RSP), OnHandleSelectClothes2DateRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INVITE_DATE_RSP), OnHandlePlayerInviteDateRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_OTHER_PLAYER_INVITE_DATE_REQ), OnHandleOtherPlayerInviteDateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACCEPT_DATE_INVITATION_FAIL_RSP), OnHandleAcceptInvitationRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_LOVER_DATE_LIST_RSP), OnHandlePlayerLoverDateListRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_LOVE_GREETING_NTF), OnHandlePlayerLoveGreetingNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_LOVER_DATE_ACTIVITY_STATUS_NTF), OnHandleLoverDateActivityStatusNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_DATE_QUEST_UPDATE_NTF), OnHandlePlayerDateQuestUpdateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_LOVER_DATE_BREAK_UP_RSP), OnHandleLoverDateBreakUpRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_DATE_SUIT_SELECTED_NTF), OnHandlePlayerDateSuitSelect);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_LOVER_DATE_SINGLE_PLAYER_INTIMACY_CHANGED_NTF), OnHandleLoverDateSinglePlayerIntimacyChangedNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_LOVER_QUEST_REWARD_RSP), OnHandleLoverQuestRewardRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_LOVER_DATE_GROSS_QUEST_REWARD_RSP), OnHandleLoverDateGrossQuestRewardRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_DATE_LOVE_VALUE_EXCHANGE_RSP), OnHandlePlayerDateLoveValueExchangeRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_LOVE_GREETING_RSP), OnHandlePlayerLoveGreetingRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_LOVE_DATE_DISMISS_NTF), OnHandlePlayerLoveDateDismissNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INVITE_REFUSED_NTF), OnHandlePlayerInviteRefusedNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_DATE_GROSS_QUEST_UPDATE_NTF), OnHandlePlayerDateGrossQuestUpdateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_LOVER_DATE_CD_RESET_RSP), OnHandleLoverDateCdResetRsp);
        // The monthly card and the big monthly card each have a state notice and a check response.
        // Both state notices feed the same MonthCardData.
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_MonthCard_State_Ntf), OnHandleMonthCardStateNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_MonthCard_Check_Rsp), OnHandleMonthCardCheckRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_BigMonthCard_State_Ntf), OnHandleBigMonthCardNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_BigMonthCard_Check_Rsp), OnHandleBigMondyCardRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_DiscountGiftPackage_State_Ntf), OnHandleDiscountGiftPackageNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_INFO_NTF), OnHandleSevenDayLoginInfoNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_BUY_RSP), OnHandleSevenDayLoginBuyRsp);

        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ACTIVITY_ITEM_HOCK_RSP), OnHandlePlayerActivityItemHockRsp);        

        // Lucky Treasure messages. Between them these handlers read or write m_IndianaItems,
        // m_CodeBuyNtf, m_LuckTreasureRewardList and the rewardable flag.
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_LIST_NTF), OnHandleIndianaItemUpdate);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_RESULT_QUERY_RSP), OnHandleIndianaResultQueryRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_RESULT_RECORD_RSP), OnHandleIndianaResultRecordRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_OPEN_REWARD_NTF), OnHandleOpenRewardNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_RSP), OnHandleIndianaRsp);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_ITEM_UPDATE), OnHandleIndianaUpdate);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_REWARDABLE_NTF), OnHandleRewardableNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_INDIANA_CODE_BUY_NTF), OnHandleIndianaCodeBuyNtf);

        // The online reward notice and the successful claim response both replace the same status
        // dictionary.
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_ONLINE_REWARD_NTF), OnHandleOnlineRewardNtf);
        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_PLAYER_GET_ONLINE_REWARD_RSP), OnHandlePlayerGetOnlineRewardRsp);

        AttachLogicMsgProcesser((ushort)(ProtoID.CMD_GET_LOTTERY_REWARD_ITEM_LIST_RSP), OnHandleGetLotteryRewardItemListRsp);


    }

    /// <summary>
    /// Code-buy notices grouped by entry ID, each keyed by the server time it arrived. Only
    /// OnHandleIndianaCodeBuyNtf fills this map, and this class never clears it.
    /// </summary>
    public Dictionary<int, Dictionary<DateTime, IndianaCodeBuyNtf>> m_CodeBuyNtf = new Dictionary<int, Dictionary<DateTime, IndianaCodeBuyNtf>>();
    /// <summary>
    /// Files a purchase notice under its EntryId. The notice is first wrapped in a one-item
    /// dictionary keyed by the current server time, so the loop body runs once. If the entry
    /// already has a history, the pair is added to it; otherwise the wrapper becomes that entry's
    /// history. Example: notices for entry 5 arriving at server times t1 and then t2 leave
    /// m_CodeBuyNtf[5] holding keys t1 and t2.
    /// </summary>
    void OnHandleIndianaCodeBuyNtf(Protocol netmsg)
    {
        IndianaCodeBuyNtf ntf = netmsg.GetBody() as IndianaCodeBuyNtf;
        if (ntf != null)
        {
            var tempNtf = new Dictionary<DateTime, IndianaCodeBuyNtf>();
            tempNtf.Add(ServerTime.Instance.CurServerTime, ntf);
            // This reads the same server time used as the key above, so m_IndianaMsgTime matches
            // the newest key filed.
            m_IndianaMsgTime = ServerTime.Instance.CurServerTime;
            foreach (var item in tempNtf)
            {
                if (m_CodeBuyNtf.ContainsKey(item.Value.EntryId))
                {
                    m_CodeBuyNtf[item.Value.EntryId].Add(item.Key, item.Value);
                }
                else
                {
                    // The first time an entry is seen, the one-item wrapper is stored directly.
                    // Later notices for that entry are then added into this same dictionary
                    // object.
                    m_CodeBuyNtf.Add(ntf.EntryId, tempNtf);
                }
            }
        }
    }

    /// <summary>
    /// The body is not read. The notice alone marks rewards as claimable and queues a message box
    /// for the player.
    /// </summary>
    void OnHandleRewardableNtf(Protocol netmsg)
    {
        m_IndianaRewardable = true;

            // The same localized text is passed both as the key for Push and as the box's MsgText.
            string strTips = SystemTips.GetTipsContent("LuckTreasure_RewardMsgBox");
            CommonUI.Instance.TieshiTips.Push<MsgBoxItemModel>(strTips, new MsgBoxItemModel()
            {
                MsgText = strTips,
                IconType = EMsgBoxItemIconType.Default,
                MsgType = EMsgBoxItemMsgType.Record,
                OnCheckAction = () => {
                    // Checking the box requests the Lucky Treasure list; the list notice is
                    // handled by OnHandleIndianaItemUpdate, which opens the window. The rewardable
                    // flag is lowered right after the request is sent.
                    PlayerIndianaListReq req = new PlayerIndianaListReq();
                    ClientNet.SendMessage(req);
                    m_IndianaRewardable = false;
                },
                OnIgnoreAction = null,
                ReceivedTime = ServerTime.Instance.CurServerTime,
            });
    }

    /// <summary>
    /// Replaces one cached item in place. The keys are copied to a list first because changing a
    /// Dictionary value while a foreach runs over that Dictionary can invalidate the enumeration.
    /// An update whose entryId is not already a key is dropped, so new items enter the cache only
    /// through a full list notice.
    /// </summary>
    void OnHandleIndianaUpdate(Protocol netmsg)
    {
        IndianaItemUpdate rsp = netmsg.GetBody() as IndianaItemUpdate;
        if (rsp != null)
        {

            List<int> keys = new List<int>(m_IndianaItems.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                // Matching is done on the dictionary key, which this path treats as the entry ID.
                // GetIndianaItemByEntryId compares each item's own entryId instead.
                if (keys[i] == rsp.item.entryId)
                {
                    m_IndianaItems[keys[i]] = rsp.item;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Result of a code purchase. On success a bubble shows realBuyCount inside the success text.
    /// NotEnoughCurrencyM gets a yes/no box whose yes opens recharge, and every other error gets an
    /// OK box keyed by the error's name.
    /// </summary>
    void OnHandleIndianaRsp(Protocol netmsg)
    {
        PlayerIndianaRsp rsp = netmsg.GetBody() as PlayerIndianaRsp;
        if (rsp != null)
        {
            if (rsp.errorId != ErrorID.Success)
            {
                if (rsp.errorId == ErrorID.NotEnoughCurrencyM)
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent(rsp.errorId.ToString()),
                        string.Empty,
                        null,
                        false), OpenRechargeUI, null, false);
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                        SystemTips.GetTipsContent(rsp.errorId.ToString()),
                        string.Empty,
                        null,
                        false), null, false);
                }
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(ETipsCode.LuckTreasure_CodeBuySuccess,
                    rsp.realBuyCount.ToString()));
            }
        }
    }

    /// <summary>
    /// Reward items from draw results. Every open-reward notice appends to this list, and this
    /// class never removes anything from it.
    /// </summary>
    public List<ItemAddInfo> m_LuckTreasureRewardList = new List<ItemAddInfo>();
    /// <summary>
    /// Appends the notice's items to the running list, so repeated notices add up rather than
    /// replace one another.
    /// </summary>
    void OnHandleOpenRewardNtf(Protocol netmsg)
    {
        IndianaOpenRewardNtf ntf = netmsg.GetBody() as IndianaOpenRewardNtf;
        m_LuckTreasureRewardList.AddRange(ntf.itemList);
    }

    /// <summary>
    /// Only failures are shown. A successful record response produces nothing here.
    /// </summary>
    void OnHandleIndianaResultRecordRsp(Protocol netmsg)
    {
        PlayerMyIndianaRecordRsp rsp = netmsg.GetBody() as PlayerMyIndianaRecordRsp;
        if (rsp != null)
        {
            if (rsp.errorId != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorId.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
        }
    }

    /// <summary>
    /// Only failures are shown. A successful query produces nothing here.
    /// </summary>
    void OnHandleIndianaResultQueryRsp(Protocol netmsg)
    {
        PlayerIndianaResultQueryRsp rsp = netmsg.GetBody() as PlayerIndianaResultQueryRsp;
        if (rsp != null)
        {
            if (rsp.errorId != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorId.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
        }
    }

    public int m_LocateItemId = -1;
    /// <summary>
    /// Lucky Treasure items keyed by entry ID. Each list notice replaces the whole map, and item
    /// updates patch one entry at a time.
    /// </summary>
    public Dictionary<int, IndianaItem> m_IndianaItems = new Dictionary<int, IndianaItem>();
    /// <summary>
    /// Each list notice swaps in the message's own dictionary as the cache; it is a reference
    /// assignment, not a copy. The Lucky Treasure window is then opened synchronously with the
    /// notice as its data, and UI_World is passed as the third argument.
    /// </summary>
    void OnHandleIndianaItemUpdate(Protocol netmsg)
    {
        PlayerIndianaListNtf rsp = netmsg.GetBody() as PlayerIndianaListNtf;
        if (rsp != null)
        {
            m_IndianaItems = rsp.IndianaList;

            UIManager.ShowUISync(EWndID.UI_LuckyTreasure, rsp, EWndID.UI_World);
        }
    }

    /// <summary>
    /// 活动物品兑换返回
    /// </summary>
    void OnHandlePlayerActivityItemHockRsp(Protocol netmsg)
    {
        // Only failures are reported. The request echoed back in rsp.req gives the hock conf ID,
        // which is looked up in HockShopConfs to find the cost item, and that item's Name is
        // inserted into the error text. If no conf matches, or the cost item has no static data,
        // the failure is silent.
        PlayerItemHockRsp rsp = netmsg.GetBody() as PlayerItemHockRsp;
        if (rsp != null)
        {
            //code != 0的错误，要查找兑付员物品信息
            foreach (var item in Instance.GetActivityData().HockShopConfs)
            {
                // The loop does not stop at the first match, so every conf with this ID gets its
                // own check.
                if (item.Value.Id == rsp.req.hockConfId)
                {
                    StaticData.ItemStaticData usedItem = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(item.Value.CostItemId);
                    if (usedItem != null && rsp.error != ErrorID.Success)//!=0的情况【兑付失败】
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                            SystemTips.GetTipsContent(rsp.error.ToString(), usedItem.Name),
                            string.Empty,
                            null,
                            false), null, false);
                    }
                }
            }
        }
    }

    #region 活动数据初始化请求
    /// <summary>
    /// Hands all activity tables to ActivityData in one call. A body of any other type is ignored.
    /// </summary>
    void OnHandleGetActivityStaticDataTables(Protocol netMsg)
    {
        PlayerActivityStaticDataTables dataTable = netMsg.GetBody() as PlayerActivityStaticDataTables;
        if (dataTable != null)
        {
            //接受到所有活动数据 
            GetActivityData().InitActivityData(dataTable);
        }
    }
    /// <summary>
    /// Both the bought counts and the maximum counts are stored before the broadcast, so a listener
    /// that reads either map sees this response's values.
    /// </summary>
    void OnHandelPlayerActivityDiscountBuyRsp(Protocol netMsg)
    {
        PlayerGetActivityDiscountBuyRsp _PlayerGetActivityDiscountBuyRsp = netMsg.GetBody() as PlayerGetActivityDiscountBuyRsp;
        if (_PlayerGetActivityDiscountBuyRsp != null)
        {
            m_ActivityData.DiscountBuyData.SetBuyTimesList(_PlayerGetActivityDiscountBuyRsp.discountBuyMap);
            m_ActivityData.DiscountBuyData.SetMaxBuyTimesList(_PlayerGetActivityDiscountBuyRsp.discountMaxBuyMap);
            EventManager.BroadcastL2UEvent("L2U_PlayerGetActivityDiscountBuyRsp");
        }
    }

 
    /// <summary>
    /// 角色挥霍优惠活动信息
    /// </summary>
    /// <param name="protocol"></param>
    void OnHandlePlayerActivitySevenDayCarvinalInfoRsp(Protocol protocol)
    {
        // Caches the whole response together with the device's local time from DateTime.Now, not
        // the server time. The event below is broadcast even when the body is not the expected
        // type; in that case the old cache stays.
        PlayerActivityCrazyInfoRsp playerActivityCrazyInfoRsp = protocol.GetBody() as PlayerActivityCrazyInfoRsp;
        if (playerActivityCrazyInfoRsp != null)
        {
            m_ActivityData.CrazyInfo = playerActivityCrazyInfoRsp;
            m_ActivityData.CrazyInfoTime = DateTime.Now;
        }
        EventManager.BroadcastL2UEvent("L2U_Activity_PlayerCrazyInfoRsp");
    }

    /// <summary>
    /// 角色七日狂欢优惠活动奖励
    /// </summary>
    /// <param name="protocol"></param>
    void OnHandlePlayerActivitySevenDayCarvinalGetRewardRsp(Protocol protocol)
    {
        PlayerActivityCrazyRewardRsp playerCrazyRewardRsp = protocol.GetBody() as PlayerActivityCrazyRewardRsp;
        if (playerCrazyRewardRsp != null)
        {
            // The error is matched by its enum name, so this branch runs only for
            // NotEnoughCurrencyM. Other errors show no box here but still reach listeners through
            // the broadcast below.
            if (playerCrazyRewardRsp.errorCode.ToString() == "NotEnoughCurrencyM")
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(playerCrazyRewardRsp.errorCode.ToString()),
                    string.Empty,
                    null,
                    false), OpenRechargeUI, null, false);            
            }
        }
        // Sent on success and on failure alike. It carries the error code so the UI can tell the
        // two apart.
        EventManager.BroadcastL2UEvent("L2U_Activity_PlayerCrazyRewardRsp", playerCrazyRewardRsp.errorCode);
    }


    /// <summary>
    /// Shared yes-callback for the not-enough-currency boxes; it opens the recharge window.
    /// </summary>
    void OpenRechargeUI()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

   

    #endregion

    #region  请求发送方法

    public void SendPlayerActivityGetListReq()
    {
        // An empty request. Nothing on the client changes until a server message arrives.
        PlayerActivityGetListReq playerActivityGetListReq = new PlayerActivityGetListReq();
        ClientNet.SendMessage(playerActivityGetListReq);
    }

    /// <summary>
    /// Linear search on each item's own entryId. It returns null when nothing matches, which
    /// includes an empty cache before any list notice has arrived.
    /// </summary>
    public IndianaItem GetIndianaItemByEntryId(int entryId)
    {
        foreach (var item in m_IndianaItems)
        {
            if (item.Value.entryId == entryId)
                return item.Value;
        }
        return null;
    }

    public void SendPlayerLoverDateListReq(int page)
    {
        // page goes straight into curPage. The list response handler caches whichever page the
        // server sends back.
        PlayerLoverDateListReq req = new PlayerLoverDateListReq()
        {
            curPage = page,
        };
        ClientNet.SendMessage(req);
    }

    public void SendPlayerInviteDateReq(ulong playerId, string word)
    {
        // playerId is sent as loverId, together with the invitation text.
        PlayerInviteDateReq req = new PlayerInviteDateReq()
        {
            loverId = playerId,
            word = word,
        };
        ClientNet.SendMessage(req);
    }

    public void SendPlayerAcceptInvitationReq(ulong roleId, bool isRefused)
    {
        // One request covers both accepting and refusing, chosen by isRefused. The registered
        // accept-fail response only shows errors.
        PlayerAcceptDateInvitationReq reqMsg = new PlayerAcceptDateInvitationReq();
        reqMsg.roleId = roleId;
        reqMsg.isRefused = isRefused;
        ClientNet.SendMessage(reqMsg);
    }

    public void SendPlayerLoveGreetingReq(string word, bool isBroadcast)
    {
        PlayerLoveGreetingReq req = new PlayerLoveGreetingReq();
        req.word = word;        //标语
        req.IsBroadcast = isBroadcast;     //广播
        ClientNet.SendMessage(req);
    }

    public void SendLoverDateBreakUpReq()
    {
        LoverDateBreakUpReq req = new LoverDateBreakUpReq();
        ClientNet.SendMessage(req);
    }

    public void SendLoverDateQuestRewardReq(int id)
    {
        // id picks the single quest whose reward is claimed.
        LoverDateQuestRewardReq req = new LoverDateQuestRewardReq();
        req.Id = id;
        ClientNet.SendMessage(req);
    }

    public void SendLoverDateGrossQuestRewardReq()
    {
        // Carries no parameters. Its response broadcasts only on success and only when the player
        // has no couple.
        LoverDateGrossQuestRewardReq req = new LoverDateGrossQuestRewardReq();
        ClientNet.SendMessage(req);
    }

    public void SendPlayerDateLoveValueExchangeReq(int id)
    {
        // id picks the exchange entry; the response shows one of two fixed texts.
        PlayerDateLoveValueExchangeReq req = new PlayerDateLoveValueExchangeReq();
        req.Id = id;
        ClientNet.SendMessage(req);
    }

    public void SendLoverDateCdResetReq()
    {
        // Carries no parameters. On success the response resets the next-greeting time so the
        // cooldown no longer applies.
        LoverDateCdResetReq req = new LoverDateCdResetReq();
        ClientNet.SendMessage(req);
    }

    #endregion

    /// <summary>
    /// Base data is cleared first, then the activity store. The public fields of this class, such
    /// as m_IndianaItems, m_CodeBuyNtf and the flags, keep their values because the singleton
    /// outlives this call.
    /// </summary>
    public override void ClearLogicData()
    {
        base.ClearLogicData();

        m_ActivityData.ClearData();
    }

    /// <summary>
    /// Returns the same store every time, so every caller shares, and can change, one object.
    /// </summary>
    public ActivityData GetActivityData()
    {
        return m_ActivityData;
    }

    void OnHandlePlayerActivityFirstChargeStateNtf(Protocol netMsg)
    {
        PlayerActivityFirstChargeStateNtf ntf = netMsg.GetBody() as PlayerActivityFirstChargeStateNtf;
        if (ntf != null)
        {
            // First-charge data is initialized from the notice before the UI event is sent.
            GetActivityData().ActivityFirstChargeData.InitData(ntf);
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityFirstChargeStateNtf");
        }
    }
    /// <summary>
    /// errCode 0 means success. In that case m_CompensateHasOpen is set and the compensate data is
    /// added before the event carries activityId. On failure the number is cast through uint to
    /// ErrorID so that its name can key the tip text. A value with no named member turns into its
    /// digits through ToString.
    /// </summary>
    void OnHandelPLAYERACTIVITYCompensateOpenUIRSP(Protocol netMsg)
    {
        PlayerActivityCompensateOpenUIRsp _rseult = netMsg.GetBody() as PlayerActivityCompensateOpenUIRsp;
        if (_rseult.errCode == 0)
        {
            m_CompensateHasOpen = true;
            Instance.GetActivityData().CompensateData.AddCompensateData(_rseult);
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityCompensateOpenUIRsp", _rseult.activityId);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                SystemTips.GetTipsContent(((ErrorID)((uint)_rseult.errCode)).ToString()),
                string.Empty,
                null,
                false), null, false);
        }

    }

    // 活动状态
    void OnHandlePlayerActivityStatusListNtf(Protocol protocol)
    {
        // The whole status list is handed over in one call before the UI event.
        PlayerActivityListStateNtf playerActivityListStateNtf = protocol.GetBody() as PlayerActivityListStateNtf;
        if (playerActivityListStateNtf != null)
        {
            m_ActivityData.SetActivityStatusList(playerActivityListStateNtf.activityList);

            EventManager.BroadcastL2UEvent("L2U_Activity_PlayerActivityListStateNtf");
        }
    }
    // 活动可领取奖励的通知
    void OnHandlePlayerActivityAvailableRewardsNtf(Protocol protocol)
    {
        // Two events go out from the same stored reward IDs: the general reward refresh and a
        // compensate-tips refresh.
        PlayerActivityAvailableRewardsNtf rsp = protocol.GetBody() as PlayerActivityAvailableRewardsNtf;
        if (rsp != null)
        {
            m_ActivityData.SetActivityAvailableRewards(rsp.AvailableRewardsActivityIds);

            EventManager.BroadcastL2UEvent("L2U_Activity_PlayerActivityAvailableRewardsNtf");
            EventManager.BroadcastL2UEvent("L2U_Activity_RefreshCompensateTips ");
        }
    }

    // 活动 物品兑付
    void OnHandlePlayerActivityGoodsExchangeRsp(Protocol protocol)
    {
        // Nothing happens on an error or when the nested rsp is missing. On success the per-item
        // exchange counts and the currency exchange counts are both stored before the event.
        PlayerActivityItemExchangeRsp playerActivityItemExchangeRsp = protocol.GetBody() as PlayerActivityItemExchangeRsp;
        if (playerActivityItemExchangeRsp.errorCode == ErrorID.Success)
        {
            if (playerActivityItemExchangeRsp.rsp != null)
            {
                m_ActivityData.ExchangeActivityData.SetExchangeTimesList(playerActivityItemExchangeRsp.rsp.goodsExchangeMap);
                m_ActivityData.ExchangeActivityData.CurrencyExchangeCountMap = playerActivityItemExchangeRsp.rsp.currencyExchangeCountMap;
                EventManager.BroadcastL2UEvent("L2U _Activity_PlayerGetActivityGoodsExchangeRsp");
            }
        }
    }

    void OnHandlePlayerGetActivityGoodsExchangeRsp(Protocol protocol)
    {
        PlayerGetActivityItemExchangeRsp rsp = protocol.GetBody() as PlayerGetActivityItemExchangeRsp;
        // Same store-then-broadcast steps as the exchange response, under the same event name, so
        // one listener covers both the query and the exchange.
        m_ActivityData.ExchangeActivityData.SetExchangeTimesList(rsp.goodsExchangeMap);
        m_ActivityData.ExchangeActivityData.CurrencyExchangeCountMap = rsp.currencyExchangeCountMap;
        EventManager.BroadcastL2UEvent("L2U _Activity_PlayerGetActivityGoodsExchangeRsp");
    }

    void HandleActivity7DaysTargetStateNtf(Protocol protocol)
    {
        // The network wait indicator is stopped first, before the body is read or stored.
        CommonUI.Instance.NetWaitControl.StopWaiting();
        PlayerActivitySevenDayTargetStateNtf info = protocol.GetBody() as PlayerActivitySevenDayTargetStateNtf;
        m_ActivityData.TargetStateNtf = info;
        EventManager.BroadcastL2UEvent("L2U_ActivitySevenDayTargetStateNtf");
    }
   

    void OnHandelPlayerActivityTotalOnlineStateNtf(Protocol netMsg)
    {
        // Total online data is refreshed from the notice before the broadcast, the same pattern as
        // the consumption, recharge and daily-recharge handlers below.
        PlayerActivityTotalOnlineStateNtf state = netMsg.GetBody() as PlayerActivityTotalOnlineStateNtf;

        m_ActivityData.TotalOnlineData.RefreshData(state);

        EventManager.BroadcastL2UEvent("L2U_PlayerActivityTotalOnlineStateNtf ");
    }
    void OnHandelPlayerActivityTotalConsumptionStateNtf(Protocol netMsg)
    {
        PlayerActivityTotalConsumptionStateNtf state = netMsg.GetBody() as PlayerActivityTotalConsumptionStateNtf;

        // The consumption totals are refreshed before listeners are told.
        m_ActivityData.TotalConsumptionData.RefreshData(state);

        EventManager.BroadcastL2UEvent("L2U_PlayerActivityTotalConsumptionStateNtf");
    }

    void OnHandelPlayerActivityTotalRechargeStateNtf(Protocol netMsg)
    {
        PlayerActivityTotalRechargeStateNtf status = netMsg.GetBody() as PlayerActivityTotalRechargeStateNtf;

        // The recharge totals are refreshed before listeners are told.
        m_ActivityData.TotalRechargeData.RefreshData(status);

        EventManager.BroadcastL2UEvent("L2U_PlayerActivityTotalRechargeStateNtf");
    }
    void OnHandelPlayerActivityDayRechargeStateNtf(Protocol netMsg)
    {
        PlayerActivityDayRechargeStateNtf status = netMsg.GetBody() as PlayerActivityDayRechargeStateNtf;

        // The daily-recharge totals are refreshed before listeners are told.
        m_ActivityData.DayRechargeData.RefreshData(status);

        EventManager.BroadcastL2UEvent("L2U_PlayerActivityDayRechargeStateNtf");
    }

    void OnHandleOnlineGiftStateNtf(Protocol protocol)
    {
        PlayerActivityTotalOnlineGiftStateNtf rsp = protocol.GetBody() as PlayerActivityTotalOnlineGiftStateNtf;
        if (rsp != null)
        {
            // Uses InitData rather than RefreshData, and only when the cast succeeds.
            m_ActivityData.TotalOnlineGiftData.InitData(rsp);

            EventManager.BroadcastL2UEvent("L2U_PlayerActivityTotalOnlineGiftStateNtf");
        }
    }

    /// <summary>
    /// On failure, NotEnoughCurrencyM offers the recharge window and other errors get an OK box. On
    /// success, a claim for the compensate activity also removes the claimed target from the
    /// compensate list, and this happens before the broadcast so listeners see the shortened list.
    /// </summary>
    void OnHandleClaimRewardRsp(Protocol protocol)
    {
        PlayerActivityClaimRewardRsp rsp = protocol.GetBody() as PlayerActivityClaimRewardRsp;
        if (rsp.errorId != ErrorID.Success)
        {
            if (rsp.errorId.ToString() == "NotEnoughCurrencyM")
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorId.ToString()),
                    string.Empty,
                    null,
                    false), OpenRechargeUI, null, false);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorId.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
        }
        else
        {
            // The compensate activity's ID is looked up by type on every call rather than stored.
            if (rsp.activityId == Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.Compensate))
            {
                Instance.GetActivityData().CompensateData.DeleteCompensatrList(rsp.targetId);
            }
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityClaimRewardRsp", rsp);
        }
    }

    void OnHandleShoppingStreetStateNtf(Protocol protocol)
    {
        PlayerActivityShoppingStreetStateNtf rsp = protocol.GetBody() as PlayerActivityShoppingStreetStateNtf;
        if (rsp != null)
        {
            // Shopping street data is refreshed from the whole notice before the event.
            m_ActivityData.ShoppingStreetData.ReFresh(rsp);
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityShoppingStreetStateNtf");
        }
    }

    void OnHandleRouletteDrawRsp(Protocol protocol)
    {
        PlayerActivityRouletteDrawRsp rsp = protocol.GetBody() as PlayerActivityRouletteDrawRsp;
        if (rsp != null)
        {
            // The draw result is forwarded whole, and its errors are left to the listener.
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityRouletteDrawRsp", rsp);
        }
    }
    void OnHandleRouletteOpenExchangeRsp(Protocol protocol)
    {
        PlayerActivityRouletteOpenExchangeUIRsp rsp = protocol.GetBody() as PlayerActivityRouletteOpenExchangeUIRsp;
        if (rsp != null)
        {
            // The open-exchange response is split into three event arguments: points, item list
            // and point list.
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityRouletteOpenExchangeUIRsp", rsp.roulettePoints, rsp.itemList, rsp.roulettePointList);
        }
    }
    void OnHandleRouletteExchangeRsp(Protocol protocol)
    {
        PlayerActivityRouletteExchangeRsp rsp = protocol.GetBody() as PlayerActivityRouletteExchangeRsp;
        // Only failures are handled. A successful exchange produces no event here.
        if (rsp != null && rsp.errCode != ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                SystemTips.GetTipsContent(rsp.errCode.ToString()),
                string.Empty,
                null,
                false), null, false);
        }
    }
    void OnHandleRouletteStateNtf(Protocol protocol)
    {
        PlayerActivityRouletteStateNtf rsp = protocol.GetBody() as PlayerActivityRouletteStateNtf;
        if (rsp != null)
        {
            // The roulette state is forwarded whole and not cached.
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityRouletteStateNtf", rsp);
        }

    }

    void OnHandleGetStarDanceRankListRsp(Protocol protocol)
    {
        PlayerActivityStarDanceListRsp rsp = protocol.GetBody() as PlayerActivityStarDanceListRsp;

        if (rsp != null)
        {
            // The ranking list and the reward-available flag go to the UI as two arguments, and
            // nothing is cached.
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityStarDanceListRsp", rsp.rankingList, rsp.rewardAvailable);
        }
    }


    void OnHandleGetStarDanceStateNtf(Protocol protocol)
    {
        PlayerActivityStarDanceStateNtf ntf = protocol.GetBody() as PlayerActivityStarDanceStateNtf;

        if (ntf != null)
        {
            // Seven fields are copied into StarDanceData before the broadcast, so listeners read
            // them from the store rather than from the event. Note that starLightEmptyTime lands
            // in StarEmptyTime.
            m_ActivityData.StarDanceData.BeginTime = ntf.beginTime;
            m_ActivityData.StarDanceData.EndTime = ntf.endTime;
            m_ActivityData.StarDanceData.Bottles = ntf.bottles;
            m_ActivityData.StarDanceData.CurStarLight = ntf.curStarLight;
            m_ActivityData.StarDanceData.MaxStarLight = ntf.maxStarLight;
            m_ActivityData.StarDanceData.CurGravitation = ntf.curGravitation;
            m_ActivityData.StarDanceData.StarEmptyTime = ntf.starLightEmptyTime;
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityStarDanceNtf");
        }
    }

    void OnHandleStarDanceOpenExgRsp(Protocol protocol)
    {
        PlayerActivityStarDanceOpenExchangeUIRsp rsp = protocol.GetBody() as PlayerActivityStarDanceOpenExchangeUIRsp;

        if (rsp != null)
        {
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityStarDanceOpenExgUIRsp", rsp);
        }
    }
    /// <summary>
    /// Both outcomes show an OK box: the error text on failure, or the mall's purchase-success text
    /// on success.
    /// </summary>
    void OnHandleStarDanceBuyBottleRsp(Protocol protocol)
    {
        PlayerActivityStarDanceBuyBottleRsp rsp = protocol.GetBody() as PlayerActivityStarDanceBuyBottleRsp;
        if (rsp != null)
        {
            if (rsp.errCode != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
            else {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Mall_BuySuccess"),
                    string.Empty,
                    null,
                    false), null, false);
            }
        }
    }

    /// <summary>
    /// A failure shows the error; a success forwards the whole response to the UI.
    /// </summary>
    void OnHandleStarDanceExgRsp(Protocol protocol)
    {
        PlayerActivityStarDanceExchangeRsp rsp = protocol.GetBody() as PlayerActivityStarDanceExchangeRsp;
        if (rsp != null)
        {
            if (rsp.errCode != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
            else
            {
                EventManager.BroadcastL2UEvent("L2U_PlayerActivityStarDanceExchangeRsp", rsp);
            }

        }
    }

    /// <summary>
    /// A success forwards the response; a failure shows its error in an OK box.
    /// </summary>
    void OnHandleStarDanceClaimRewardRsp(Protocol protocol)
    {
        PlayerActivityStarDanceListClaimRewardRsp rsp = protocol.GetBody() as PlayerActivityStarDanceListClaimRewardRsp;
        if (rsp != null)
        {
            if (rsp.errCode == ErrorID.Success)
                EventManager.BroadcastL2UEvent("L2U_PlayerActivityStarDanceClaimRewardRsp", rsp);
            else
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
        }
    }

    void OnHandlePlayerActivityDailyActivityStateNtf(Protocol protocol)
    {
        PlayerActivityDailyActivityStateNtf Ntf = protocol.GetBody() as PlayerActivityDailyActivityStateNtf;
        if (Ntf != null)
        {
            // Daily activity data is initialized from the notice before the event.
            Instance.GetActivityData().DailyActivityData.Init(Ntf);
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityDailyActivityStateNtf");
        }
    }
    void OnHandleGetSecretZoneNtf(Protocol protocol)
    {
        PlayerActivitySecretZoneStateNtf rsp = protocol.GetBody() as PlayerActivitySecretZoneStateNtf;
        if (rsp != null)
        {

            // The two secret zone notices are forwarded unchanged under separate event names, and
            // nothing is cached.
            EventManager.BroadcastL2UEvent("L2U_PlayerActivitySecretZoneStateNtf", rsp);
        }
    }

    void OnHandleGetSecretZone1Ntf(Protocol protocol)
    {
        PlayerActivitySecretZoneState1Ntf rsp = protocol.GetBody() as PlayerActivitySecretZoneState1Ntf;
        if (rsp != null)
        {

            EventManager.BroadcastL2UEvent("L2U_PlayerActivitySecretZoneState1Ntf", rsp);

        }
    }
    /// <summary>
    /// On success, the card indices, the draw type and the cards go out as three arguments; on
    /// failure the error is shown.
    /// </summary>
    void OnHandleGetSecretZoneDrawRsp(Protocol protocol)
    {
        PlayerActivitySecretZoneDrawRsp rsp = protocol.GetBody() as PlayerActivitySecretZoneDrawRsp;

        if (rsp != null)
        {
            if (rsp.errCode != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
            else
            {

                EventManager.BroadcastL2UEvent("L2U_PlayerActivitySecretZoneDrawRsp", rsp.cardIndexList, rsp.drawType, rsp.cards);

            }
        }
    }

    /// <summary>
    /// Only a failed reset is reported.
    /// </summary>
    void OnHandleGetSecretZoneResetRsp(Protocol protocol)
    {
        PlayerActivitySecretZoneResetRsp rsp = protocol.GetBody() as PlayerActivitySecretZoneResetRsp;
        if (rsp != null)
        {
            if (rsp.errCode != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
        }
    }

    void OnHandleScrapeOpenUIRsp(Protocol protocol)
    {
        PlayerActivityScrapeOpenUIRsp rsp = protocol.GetBody() as PlayerActivityScrapeOpenUIRsp;

        if (rsp != null)
        {
            // Puzzle data is rebuilt from the open-UI response before the event.
            m_ActivityData.PuzzleActivityData.ReFreshData(rsp);
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityScrapeOpenUIRsp");
        }
    }
    void OnHandleScrapeActionRsp(Protocol protocol)
    {
        PlayerActivityScrapeActionRsp rsp = protocol.GetBody() as PlayerActivityScrapeActionRsp;
        if (rsp != null)
        {
            // Only the code ActiveScrapeLotteryRespCodeSeccussed updates the page. Any other code
            // is dropped without a tip.
            if (rsp.opCodeRsp == ErrorID.ActiveScrapeLotteryRespCodeSeccussed)
            {
                m_ActivityData.PuzzleActivityData.ChangeData(rsp.pageIndex, rsp.pageData);

                // The event carries the page index and that page's complate flag.
                EventManager.BroadcastL2UEvent("L2U_PlayerActivityScrapeActionRsp", rsp.pageIndex, rsp.pageData.complate);
            }


        }
    }
    void OnHandleCoupleDateStatusNtf(Protocol protocol)
    {
        CoupleDateActivityStatusNtf rsp = protocol.GetBody() as CoupleDateActivityStatusNtf;

        if (rsp != null)
        {
            m_ActivityData.CoupleDateData.BeginTime = rsp.beginTime;
            m_ActivityData.CoupleDateData.EndTime = rsp.endTime;
            m_ActivityData.CoupleDateData.InviteWord = rsp.word;
            m_ActivityData.CoupleDateData.Status = rsp.status;
            m_ActivityData.CoupleDateData.SelectClothesId = rsp.selectClothesId;
        }
    }

    /// <summary>
    /// The old status is kept before the replacement because the success screen depends on the
    /// transition. Going from Inviting to Dating sets the flag, but reaching Dating with no earlier
    /// status does not. The flag is set after the broadcast, so listeners of this event still see
    /// its old value.
    /// </summary>
    void OnHandleLoverDateActivityStatusNtf(Protocol protocol)
    {
        LoverDateActivityStatusNtf rsp = protocol.GetBody() as LoverDateActivityStatusNtf;
        if (rsp != null)
        {
            LoverDateActivityStatusNtf beforeData = m_ActivityData.LoveDateData;
            m_ActivityData.LoveDateData = rsp;

            EventManager.BroadcastL2UEvent("L2U_CoupleDateActivityStatusNtf");
            if (beforeData != null && beforeData.status == ELoveDateStatus.Inviting && rsp.status == ELoveDateStatus.Dating)
            {
                //发布关系，两人同意默许，则在新的状态后显示成功的界面
                CommonUI.Instance.LoveInviteControl.m_ShowDateSuccess = true;
            }
        }
    }

    void OnHandlePlayerDateQuestUpdateNtf(Protocol protocol)
    {
        PlayerDateQuestUpdateNtf rsp = protocol.GetBody() as PlayerDateQuestUpdateNtf;
        if (rsp != null)
        {
            // The quest item is updated in the store first, and then its id goes out with the
            // event.
            m_ActivityData.UpdateQuestItem(rsp.item);
            EventManager.BroadcastL2UEvent("L2U_PlayerDateQuestUpdateNtf", rsp.item.id);
        }
    }

    void OnHandleLoverDateBreakUpRsp(Protocol protocol)
    {
        LoverDateBreakUpRsp rsp = protocol.GetBody() as LoverDateBreakUpRsp;
        if (rsp != null)
        {
            // Success shows an OK box; a failure shows the error as a bubble.
            if (rsp.Error == ErrorID.Succeed)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Couple_BreakUpSuccess"),
                    string.Empty,
                    null,
                    false), null, false);
            }
            else
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.Error.ToString()), false);
        }
    }

    /// <summary>
    /// On failure the method returns before touching LoveDateData, so the previous suit stays. On
    /// success the chosen suit ID is stored before the event.
    /// </summary>
    void OnHandleSelectClothes2DateRsp(Protocol protocol)
    {
        PlayerDateSelectClothesRsp rsp = protocol.GetBody() as PlayerDateSelectClothesRsp;
        if (rsp != null)
        {
            if (rsp.code != ErrorID.Success)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.code.ToString()), false);
                return;
            }

            m_ActivityData.LoveDateData.selfSuitId = rsp.id;
            EventManager.BroadcastL2UEvent("L2U_PlayerSelectClothes2DateRsp");
        }
    }

    /// <summary>
    /// The notice can name either member of the couple. If it names the lover, the lover's suit is
    /// stored and the UI is told. If it names this player, selfSuitId is updated without an event.
    /// With no lover set, the method does nothing. The lover check runs first.
    /// </summary>
    void OnHandlePlayerDateSuitSelect(Protocol protocol)
    {
        PlayerDateSuitSelectedNtf rsp = protocol.GetBody() as PlayerDateSuitSelectedNtf;
        if (rsp != null)
        {
            if (m_ActivityData.LoveDateData.lover == null)
                return;

            if (m_ActivityData.LoveDateData.lover.RoleId == rsp.roleId)
            {
                m_ActivityData.LoveDateData.loverSuitId = rsp.suitId;
                EventManager.BroadcastL2UEvent("L2U_LoverSelectedSuitNtf");
            }
            else if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == rsp.roleId)
            {
                m_ActivityData.LoveDateData.selfSuitId = rsp.suitId;
                return;
            }
        }
    }

    /// <summary>
    /// The outcome picks one of two fixed texts, and the error code itself is not shown.
    /// </summary>
    void OnHandlePlayerDateLoveValueExchangeRsp(Protocol protocol)
    {
        PlayerDateLoveValueExchangeRsp rsp = protocol.GetBody() as PlayerDateLoveValueExchangeRsp;
        if (rsp != null)
        {
            if (rsp.errorId == ErrorID.Succeed)
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_ExchangeSuccess"), true);
            else
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_ExchangeFail"), true);
        }
    }

    /// <summary>
    /// Only increases are shown; a zero or negative Inc is silent. The text fills
    /// Item_ReceiveItems1 with the localized intimacy label and Inc. For example, Inc 20 supplies
    /// that label and "20".
    /// </summary>
    void OnHandleLoverDateSinglePlayerIntimacyChangedNtf(Protocol protocol)
    {
        LoverDateSinglePlayerIntimacyChangedNtf rsp = protocol.GetBody() as LoverDateSinglePlayerIntimacyChangedNtf;
        if (rsp != null)
        {
            if (rsp.Inc > 0)
            {
                string loverName = SystemTips.GetTipsContent("Couple_Intimacy");
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems1", loverName, rsp.Inc.ToString()), false);
            }
        }
    }

    void OnHandleLoverQuestRewardRsp(Protocol protocol)
    {
    }

    /// <summary>
    /// The event is broadcast only when the reward succeeded and CoupleDateLogic reports no couple.
    /// If there is a couple, a success produces no event here.
    /// </summary>
    void OnHandleLoverDateGrossQuestRewardRsp(Protocol protocol)
    {
        LoverDateGrossQuestRewardRsp rsp = protocol.GetBody() as LoverDateGrossQuestRewardRsp;
        if (rsp != null)
        {
            if (rsp.Error == ErrorID.Succeed)
            {
                bool HasLover = CoupleDateLogic.Instance.HasCouple();
                if (!HasLover)
                {
                    EventManager.BroadcastL2UEvent("L2U_GetLoverDateQuestRewardSuccess");
                }
            }
        }
    }

    void OnHandlePlayerDateGrossQuestUpdateNtf(Protocol protocol)
    {
        PlayerDateGrossQuestUpdateNtf rsp = protocol.GetBody() as PlayerDateGrossQuestUpdateNtf;
        if (rsp != null)
        {
            // The gross quest flag is stored before the event, so listeners read the new value.
            GetActivityData().LoveDateData.grossQuestFlag = rsp.flag;
            EventManager.BroadcastL2UEvent("L2U_PlayerDateGrossQuestUpdateNtf");
        }
    }

    /// <summary>
    /// new DateTime() equals DateTime.MinValue, which is earlier than any real next-greeting time.
    /// </summary>
    void OnHandleLoverDateCdResetRsp(Protocol protocol)
    {
        LoverDateCdResetRsp rsp = protocol.GetBody() as LoverDateCdResetRsp;
        if (rsp != null)
        {
            if (rsp.code == ErrorID.Succeed)
            {
                //把期望交友时间设为0，以便打开界面时及时刷新界面
                Instance.GetActivityData().LoveDateData.dtNextGreeting = new DateTime();
                EventManager.BroadcastL2UEvent("L2U_LoverDateCdResetRsp");
            }
            else
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.code.ToString()), false);
        }
    }

    /// <summary>
    /// Only failures arrive here, shown as a bubble with the error text.
    /// </summary>
    void OnHandleAcceptInvitationRsp(Protocol protocol)
    {
        PlayerAcceptDateInvitationFailRsp rsp = protocol.GetBody() as PlayerAcceptDateInvitationFailRsp;
        if (rsp != null)
        {
            if (rsp.code != ErrorID.Success)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.code.ToString()), false);
            }
        }
    }

    /// <summary>
    /// Each response replaces the cached one, so the cache holds the latest page only.
    /// </summary>
    void OnHandlePlayerLoverDateListRsp(Protocol protocol)
    {
        PlayerLoverDateListRsp rsp = protocol.GetBody() as PlayerLoverDateListRsp;
        if (rsp != null)
        {
            //缓存
            GetActivityData().PlayerLoverDateListRsp = rsp;
            EventManager.BroadcastL2UEvent("L2U_PlayerLoverDateListRsp", rsp);
        }
    }

    void OnHandlePlayerAcceptInvitationRsp(Protocol protocol)
    {
    }

    /// <summary>
    /// The next greeting time and the remaining count both come from the server. They are stored
    /// before the event and the success bubble.
    /// </summary>
    void OnHandlePlayerLoveGreetingRsp(Protocol protocol)
    {
        PlayerLoveGreetingRsp rsp = protocol.GetBody() as PlayerLoveGreetingRsp;
        if (rsp != null)
        {
            if (rsp.code == ErrorID.Succeed)
            {
                //本地t期望交友时间
                GetActivityData().LoveDateData.dtNextGreeting = rsp.dtNextGreeting;
                GetActivityData().LoveDateData.nLeftGreetingTimes = rsp.nLeftGreetingTimes;
                EventManager.BroadcastL2UEvent("L2U_PlayerLoveGreetingRsp");
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_GreetingReqSendSuccess"), false);
            }
            else
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.code.ToString()), false);
        }
    }

    /// <summary>
    /// The body is not read; every dismiss notice shows the same box.
    /// </summary>
    void OnHandlePlayerLoveDateDismissNtf(Protocol protocol)
    {
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
            SystemTips.GetTipsContent("Couple_OtherBreakUpRelation"),
            string.Empty,
            null,
            false), null, false);
    }

    void OnHandlePlayerInviteRefusedNtf(Protocol protocol)
    {
        PlayerInviteRefusedNtf ntf = protocol.GetBody() as PlayerInviteRefusedNtf;
        if (ntf != null)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                SystemTips.GetTipsContent("Couple_OtherRefusedInvite"),
                string.Empty,
                null,
                false), null, false);
        }
    }

    /// <summary>
    /// The greeting is only cached on LoveInviteControl, and no event is sent from here.
    /// </summary>
    void OnHandlePlayerLoveGreetingNtf(Protocol protocol)
    {
        PlayerLoveGreetingNtf ntf = protocol.GetBody() as PlayerLoveGreetingNtf;
        if (ntf != null)
        {
            CommonUI.Instance.LoveInviteControl.PlayerLoveGreetingNtfCache = ntf;
        }
    }
    void OnHandleMonthCardStateNtf(Protocol protocol)
    {
        PlayerActivityMonthCardStateNtf Ntf = protocol.GetBody() as PlayerActivityMonthCardStateNtf;
        if (Ntf != null)
        {
            // The monthly card state goes into MonthCardData through Init.
            Instance.GetActivityData().MonthCardData.Init(Ntf);
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityMonthCardStateNtf");
        }
    }
    void OnHandleMonthCardCheckRsp(Protocol protocol)
    {
        PlayerActivityMonthCardCheckRsp rsp = protocol.GetBody() as PlayerActivityMonthCardCheckRsp;

        if (rsp != null)
        {
            if (rsp.errCode == ErrorID.Success)
                EventManager.BroadcastL2UEvent("L2U_PlayerActivityMonthCardCheckRsp");
            else
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
        }
    }
    void OnHandleBigMonthCardNtf(Protocol protocol)
    {
        PlayerActivityBigMonthCardStateNtf rsp = protocol.GetBody() as PlayerActivityBigMonthCardStateNtf;

        if (rsp != null)
        {
            // The big monthly card state also goes into MonthCardData through Init, but under its
            // own event name.
            Instance.GetActivityData().MonthCardData.Init(rsp);

            EventManager.BroadcastL2UEvent("L2U_PlyaerActivityBigMonthCardStateNtf");
        }
    }
    /// <summary>
    /// Only failures are reported.
    /// </summary>
    void OnHandleBigMondyCardRsp(Protocol protocol)
    {
        PlayerActivityBigMonthCardCheckRsp rsp = protocol.GetBody() as PlayerActivityBigMonthCardCheckRsp;
        if (rsp != null)
        {
            if (rsp.errorCode != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
        }
    }
    void OnHandleDiscountGiftPackageNtf(Protocol protocol)
    {
        PlayerActivityDiscountGiftPackageStateNtf rsp = protocol.GetBody() as PlayerActivityDiscountGiftPackageStateNtf;
        if (rsp != null)
        {
            // Forwarded whole and not cached.
            EventManager.BroadcastL2UEvent("L2U_PlayerActivityDiscountGiftPackageStateNtf", rsp);
        }
    }

    #region 请求活动约会

    /// <summary>
    /// A level shortfall fills the tip with the required level from
    /// ServerSetting.LoverDateSetting.activityOpenLevel. Other errors show only their own text.
    /// </summary>
    void OnHandlePlayerInviteDateRsp(Protocol protocol)
    {
        PlayerInviteDateRsp rsp = protocol.GetBody() as PlayerInviteDateRsp;
        if (rsp != null)
        {
            if (rsp.code == ErrorID.Succeed)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_LoveDateReqSendSuccess"), false);
            }
            else if (rsp.code == ErrorID.CoupleDateInviteeLevelNotEnough)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.code.ToString(),
                    ServerSetting.LoverDateSetting.activityOpenLevel.ToString()));
            }
            else
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.code.ToString()), false);

        }
    }

    void OnHandleOtherPlayerInviteDateNtf(Protocol protocol)
    {
        OtherPlayerInviteDateNtf ntf = protocol.GetBody() as OtherPlayerInviteDateNtf;
        if (ntf != null)
        {
            // The invitation is only cached on LoveInviteControl, and no event is sent from here.
            CommonUI.Instance.LoveInviteControl.m_OtherPlayerInviteDateNtfCache = ntf;
        }
    }

    #endregion
    /// <summary>
    /// A failure shows an OK box; a success sends an event with no arguments.
    /// </summary>
    void OnHandleSevenDayLoginBuyRsp(Protocol protocol)
    {
        PlayerActivitySevenDayLoginBuyRsp rsp = protocol.GetBody() as PlayerActivitySevenDayLoginBuyRsp;
        if (rsp != null)
        {
            if (rsp.errorCode != ErrorID.Success)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errorCode.ToString()),
                    string.Empty,
                    null,
                    false), null, false);
            }
            else
            {
                EventManager.BroadcastL2UEvent("L2U_PlayerActivitySevenDayLoginBuyRsp");
            }
        }
    }

    void OnHandleSevenDayLoginInfoNtf(Protocol protocol)
    {
        PlayerActivitySevenDayLoginNtf ntf = protocol.GetBody() as PlayerActivitySevenDayLoginNtf;
        if (ntf != null)
        {
            // The notice sets the seven-day login status before the event.
            m_ActivityData.SevenDayLoginData.SetActivityStatus(ntf);
            EventManager.BroadcastL2UEvent("L2U_PlayerActivitySevenDayLoginNtf");
        }
    }

    /// <summary>
    /// The status dictionary is replaced with the message's own dictionary, not merged.
    /// </summary>
    void OnHandleOnlineRewardNtf(Protocol protocol)
    {
        OnlineRewardNtf ntf = protocol.GetBody() as OnlineRewardNtf;
        if (ntf != null)
        {
            m_ActivityData.OnlineRewardNtfDic = ntf.dictGetOnlineRewardStatus;
            EventManager.BroadcastL2UEvent("L2U_PlayerOnlineRewardRefresh");
        }
    }

    /// <summary>
    /// A successful claim replaces the statuses and sends the same refresh event as the notice. A
    /// failure leaves the old dictionary and shows a bubble.
    /// </summary>
    void OnHandlePlayerGetOnlineRewardRsp(Protocol protocol)
    {
        PlayerGetOnlineRewardRsp rsp = protocol.GetBody() as PlayerGetOnlineRewardRsp;
        if (rsp != null)
        {
            if (rsp.error_code == ErrorID.Succeed)
            {
                m_ActivityData.OnlineRewardNtfDic = rsp.dictGetOnlineRewardStatus;
                EventManager.BroadcastL2UEvent("L2U_PlayerOnlineRewardRefresh");
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.error_code.ToString()), false);
            }
        }
    }

    #region● 幸运转盘

    void OnHandleGetLotteryRewardItemListRsp(Protocol protocol)
    {
        GetLotteryRewardItemListRsp rsp = protocol.GetBody() as GetLotteryRewardItemListRsp;
        if (rsp != null)
        {
            // On success the whole response is forwarded; on failure a bubble shows the error.
            if (rsp.error == ErrorID.Succeed)
            {
                EventManager.BroadcastL2UEvent("L2U_GetLotteryRewardItemListRsp", rsp);
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.error.ToString()), false);
            }
        }
    }

    #endregion

    #region 在线奖励

    /// <summary>
    /// Sends the activity ID and the reward entry ID. The response refreshes the shared status
    /// dictionary.
    /// </summary>
    public void SendPlayerGetOnlineRewardReq(int activityId, int id)
    {
        PlayerGetOnlineRewardReq req = new PlayerGetOnlineRewardReq();
        req.activityId = activityId;
        req.Id = id;
        ClientNet.SendMessage(req);
    }
    #endregion

    /// <summary>
    /// 判断活动是否关闭，true是关闭，false是开放
    /// </summary>
    /// <param name="status"></param>
    /// <returns></returns>
    public bool IsActivityClose(PlayerActivityStatus status)
    {
        // A missing status counts as closed.
        if (status == null)
        {
            return true;
        }
        // An OPENING activity is always treated as open, whatever the display times say.
        if (status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
        {
            return false;
        }
        // For every other status, the static data's display window decides.
        ActivityStaticData asd = m_ActivityData.GetActivityStaticDataById(status.activityId);
        DateTime targetTime;
        // A CLOSED activity stays visible until UIShowEndTime. Example: the activity closed at
        // server time T and its display end is T plus two days; at T plus one day the comparison
        // is negative, so the method returns false.
        if (status.activityStatus == ACTIVITY_STATUS_TYPE.CLOSED &&
            DateTime.TryParse(asd.UIShowEndTime, out targetTime) &&
            DateTime.Compare(ServerTime.Instance.CurServerTime, targetTime) < 0)
        {
            return false;
        }
        // An UNOPENED activity is shown once UIShowBeginTime has passed, even though it has not
        // started. Before that time, or exactly at it, it counts as closed.
        if (status.activityStatus == ACTIVITY_STATUS_TYPE.UNOPENED &&
            DateTime.TryParse(asd.UIShowBeginTime, out targetTime) &&
            DateTime.Compare(ServerTime.Instance.CurServerTime, targetTime) > 0)
        {
            return false;
        }
        // Any other case counts as closed, including a display time that fails to parse.
        return true;
    }
}
