/*
 * Keeps the client-side state for normal and dark auctions. LoadConfig splits auction config rows
 * into two tables keyed by activity id, choosing the table from the activity's type.
 * HandleActivityStatus later routes each server status into the matching status table, so config
 * must be loaded first. Queries such as GetInitAuctionId, GetAuctionConfigList and GetStatus read
 * those four tables to tell the UI which auction to show. The registered message handlers turn
 * server replies and notices into UI events, error tip boxes, or pushed notification entries that
 * reopen the auction window.
 */
using System;
using System.Collections.Generic;

public class AuctionLogic : LogicModule
{
    /// <summary>
    /// Created lazily by Instance on first access and reused after that.
    /// </summary>
    private static AuctionLogic s_Instance;

    private bool m_IsSwithOn = false;
    public Protocols.ESex m_ExhibitionHallSex;

    /// <summary>
    /// Normal-auction config rows keyed by activity id. Within one load an id lands here or in the
    /// dark table, never both, because LoadConfig picks the table from the activity's single type.
    /// </summary>
    private Dictionary<int, StaticData.AuctionConf> m_ConfTable = new Dictionary<int, StaticData.AuctionConf>();
    private Dictionary<int, StaticData.AuctionConf> m_DarkConfTable = new Dictionary<int, StaticData.AuctionConf>();
    /// <summary>
    /// Live statuses of normal auctions keyed by activity id, kept up to date by CheckStatus. An
    /// entry is removed once the server reports that auction as over.
    /// </summary>
    private Dictionary<int, Protocols.PlayerActivityStatus> m_AuctionStatus = new Dictionary<int, Protocols.PlayerActivityStatus>();
    private Dictionary<int, Protocols.PlayerActivityStatus> m_DarkAuctionStatus = new Dictionary<int, Protocols.PlayerActivityStatus>();

    public bool IsSwithOn
    {
        get
        {
            return m_IsSwithOn;
        }
        // The setter broadcasts the switch event on every assignment, even when the value does not
        // change, so HandleActivityStatus notifies listeners on each call.
        set
        {
            m_IsSwithOn = value;
            EventManager.BroadcastL2UEvent("L2U_ActivitySwitchNtf", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    
    public static AuctionLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new AuctionLogic();
            }
            return s_Instance;
        }
    }

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_OPEN_UI_RSP, OnHandleAuctionOpenRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_RSP, OnHandleBiddingRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_CHANGE_NTF_RSP, OnHandleAuctionChangeNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_DARK_AUCTION_OPEN_UI_RSP, OnHandleDarkAuctionOpenRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_DARK_AUCTION_BIDDING_RSP, OnHandleDarkBiddingRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_DARK_AUCTION_CHANGE_NTF_RSP, OnHandleDarkChangeNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_HELP_BIDDING_NTF, OnHandleHelpBiddingNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PLAYER_ACTIVITY_BIDDING_FAILED_NTF, OnHandleBiddingFailedNtf);
    }

    public override void ClearLogicData()
    {
        base.ClearLogicData();
    }

    /// <summary>
    /// Each status goes to the status table whose config table knows its id, and ids found in
    /// neither config table are logged and dropped. Afterwards the switch is on while at least one
    /// normal or dark status remains. For example, one normal entry and no dark ones turns it on.
    /// </summary>
    public void HandleActivityStatus(List<Protocols.PlayerActivityStatus> auctionActivityList)
    {
        for (int i = 0; i < auctionActivityList.Count; ++i)
        {
            Protocols.PlayerActivityStatus activity = auctionActivityList[i];
            if (m_ConfTable.ContainsKey(activity.activityId))
            {
                CheckStatus(m_AuctionStatus, activity);
            }
            else if (m_DarkConfTable.ContainsKey(activity.activityId))
            {
                CheckStatus(m_DarkAuctionStatus, activity);
            }
            else
            {
                GlobalFunc.LogError("auction table not exist this id: " + activity.activityId);
            }
        }
        if (m_AuctionStatus.Count <= 0 && m_DarkAuctionStatus.Count <= 0)
        {
            IsSwithOn = false;
        }
        else
        {
            IsSwithOn = true;
        }
    }

    /// <summary>
    /// Rebuilds both config tables from scratch. Null rows are skipped, and rows whose activity
    /// type is neither Auction nor AuctionDark are ignored. When two rows share an activity id,
    /// only the first one met in the dictionary's enumeration is kept. Activity data in
    /// ActivityLogic must already be loaded for the type lookup.
    /// </summary>
    public void LoadConfig(Dictionary<int, StaticData.AuctionConf> confDic)
    {
        m_ConfTable.Clear();
        m_DarkConfTable.Clear();
        List<StaticData.AuctionConf> list = new List<StaticData.AuctionConf>(confDic.Values);
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i] == null)
            {
                continue;
            }
            StaticData.AuctionConf config = list[i];
            StaticData.ACTIVITY_TYPE type = ActivityLogic.Instance.GetActivityData().GetActivityTypeById(config.ActivityId);
            if (type == StaticData.ACTIVITY_TYPE.Auction)
            {
                if (!m_ConfTable.ContainsKey(config.ActivityId))
                {
                    m_ConfTable.Add(config.ActivityId, config);
                }
            }
            else if (type == StaticData.ACTIVITY_TYPE.AuctionDark)
            {
                if (!m_DarkConfTable.ContainsKey(config.ActivityId))
                {
                    m_DarkConfTable.Add(config.ActivityId, config);
                }
            }
        }
    }

    /// <summary>
    /// Fills the ref outputs from whichever config table holds the id. When neither does, type
    /// becomes INVALID and sex None, while config keeps whatever value the caller passed in.
    /// </summary>
    public void GetShowInfoById(int activityId, ref StaticData.AuctionConf config, ref StaticData.AUCTION_TYPE type, ref Protocols.ESex sex)
    {
        if (m_ConfTable.ContainsKey(activityId))
        {
            config = m_ConfTable[activityId];
            type = StaticData.AUCTION_TYPE.AUCTION;
            sex = (Protocols.ESex)config.Sex;
        }
        else if (m_DarkConfTable.ContainsKey(activityId))
        {
            config = m_DarkConfTable[activityId];
            type = StaticData.AUCTION_TYPE.AUCTION_DARK;
            sex = (Protocols.ESex)config.Sex;
        }
        else 
        {
            type = StaticData.AUCTION_TYPE.INVALID;
            sex = Protocols.ESex.None;
        }
    }

    /// <summary>
    /// Picks the auction to open first. Each list is sorted with AuctionActivityStatusCompare and
    /// its head is taken. When both lists have a head, the two heads are compared once more and a
    /// tie goes to the normal auction. Returns -1 when there are no statuses at all.
    /// </summary>
    public int GetInitAuctionId()
    {
        List<Protocols.PlayerActivityStatus> auctionList = new List<Protocols.PlayerActivityStatus>(m_AuctionStatus.Values);
        auctionList.Sort(new AuctionActivityStatusCompare());
        List<Protocols.PlayerActivityStatus> darkList = new List<Protocols.PlayerActivityStatus>(m_DarkAuctionStatus.Values);
        darkList.Sort(new AuctionActivityStatusCompare());
        if (auctionList.Count > 0 && darkList.Count == 0)
        {
            return auctionList[0].activityId;
        }
        else if (auctionList.Count == 0 && darkList.Count > 0)
        {
            return darkList[0].activityId;
        }
        else if (auctionList.Count > 0 && darkList.Count > 0)
        {
            AuctionActivityStatusCompare compare = new AuctionActivityStatusCompare();
            int result = compare.Compare(auctionList[0], darkList[0]);
            if (result <= 0)
            {
                return auctionList[0].activityId;
            }
            else
            {
                return darkList[0].activityId;
            }
        }
        return -1;
    }
    /// <summary>
    /// Returns null for an id that is in neither config table. AuctionActivityStatusCompare reads
    /// Sex and Id from what this returns.
    /// </summary>
    public StaticData.AuctionConf GetAuctionConfig(int activityId)
    {
        if (m_ConfTable.ContainsKey(activityId))
        {
            return m_ConfTable[activityId];
        }
        else if (m_DarkConfTable.ContainsKey(activityId))
        {
            return m_DarkConfTable[activityId];
        }
        return null;
    }
    
    /// <summary>
    /// Collects config rows for the statuses that pass the type and sex filter of GetStatusDic,
    /// then sorts them by config Id ascending. Any type other than AUCTION reads the dark table
    /// here. An INVALID type already yields an empty status list, so the result is empty too.
    /// </summary>
    public List<StaticData.AuctionConf> GetAuctionConfigList(StaticData.AUCTION_TYPE type, Protocols.ESex sex)
    {
        List<StaticData.AuctionConf> list = new List<StaticData.AuctionConf>();
        List<Protocols.PlayerActivityStatus> dic = GetStatusDic(type, sex);
        Dictionary<int, StaticData.AuctionConf> confDic = type == StaticData.AUCTION_TYPE.AUCTION ? m_ConfTable : m_DarkConfTable;
        for (int i = 0; i < dic.Count; ++i)
        {
            int activityId = dic[i].activityId;
            if (confDic.ContainsKey(activityId))
            {
                list.Add(confDic[activityId]);
            }
        }
        list.Sort((StaticData.AuctionConf a1, StaticData.AuctionConf a2) => { return a1.Id - a2.Id; });
        return list;
    }

    /// <summary>
    /// Parses the config row with a fresh AuctionItemParse and returns its ItemId, or -1 when the
    /// activity id has no config.
    /// </summary>
    public int GetAuctionItemId(int activityId)
    {
        AuctionItemParse itemParse = new AuctionItemParse();
        if (m_ConfTable.ContainsKey(activityId))
        {
            itemParse.Parse(m_ConfTable[activityId]);
            return itemParse.ItemId;
        }
        else if (m_DarkConfTable.ContainsKey(activityId))
        {
            itemParse.Parse(m_DarkConfTable[activityId]);
            return itemParse.ItemId;
        }
        return -1;
    }

    /// <summary>
    /// Returns the current status from either status table, or null when the activity is not
    /// tracked or has already been removed as over.
    /// </summary>
    public Protocols.PlayerActivityStatus GetStatus(int activityId)
    {
        if (m_AuctionStatus.ContainsKey(activityId))
        {
            return m_AuctionStatus[activityId];
        }
        else if (m_DarkAuctionStatus.ContainsKey(activityId))
        {
            return m_DarkAuctionStatus[activityId];
        }
        return null;
    }

    /// <summary>
    /// Filters one status table into a new list. A status is kept when its config exists and its
    /// Sex equals the requested sex or is 0, which passes for any sex. For example, asking for sex
    /// 2 keeps configs with Sex 2 and 0 and drops Sex 1. Order follows dictionary enumeration, and
    /// callers sort afterwards.
    /// </summary>
    private List<Protocols.PlayerActivityStatus> GetStatusDic(StaticData.AUCTION_TYPE type, Protocols.ESex sex)
    {
        List<Protocols.PlayerActivityStatus> list = new List<Protocols.PlayerActivityStatus>();
        if (type == StaticData.AUCTION_TYPE.AUCTION)
        {
            foreach (var kvp in m_AuctionStatus)
            {
                if (m_ConfTable.ContainsKey(kvp.Key))
                {
                    if (m_ConfTable[kvp.Key].Sex == (int)sex || m_ConfTable[kvp.Key].Sex == 0)
                    {
                        list.Add(kvp.Value);
                    }
                }
            }
        }
        else if (type == StaticData.AUCTION_TYPE.AUCTION_DARK)
        {
            foreach (var kvp in m_DarkAuctionStatus)
            {
                if (m_DarkConfTable.ContainsKey(kvp.Key))
                {
                    if (m_DarkConfTable[kvp.Key].Sex == (int)sex || m_DarkConfTable[kvp.Key].Sex == 0)
                    {
                        list.Add(kvp.Value);
                    }
                }
            }
        }
        else
        {
            GlobalFunc.LogError(string.Format("type is {0},sex is {1}", type.ToString(), sex.ToString()));
        }
        return list;
    }
    /// <summary>
    /// For a tracked id, an over status removes the entry and broadcasts a delete event carrying
    /// the id, and any other status replaces the entry and broadcasts a change event. An untracked
    /// id is added as given, whatever its status, and no event is sent.
    /// </summary>
    private void CheckStatus(Dictionary<int, Protocols.PlayerActivityStatus> dic, Protocols.PlayerActivityStatus status)
    {
        if (dic.ContainsKey(status.activityId))
        {
            if (status.activityStatus == Protocols.ActivityStatus.ASTATUS_OVER)
            {
                dic.Remove(status.activityId);
                EventManager.BroadcastU2UEvent("U2U_AuctionActivityDelete", status.activityId, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                dic[status.activityId] = status;
                EventManager.BroadcastU2UEvent("U2U_AuctionActivityStatusChange", status, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
        else
        {
            dic.Add(status.activityId, status);
        }
    }

    /// <summary>
    /// A body of any other type fails the as-cast and is ignored without a message; the same holds
    /// for every handler below.
    /// </summary>
    private void OnHandleAuctionOpenRsp(Protocols.Protocol protocol)
    {
        Protocols.ActivityAuctionOpenUIRsp rsp = protocol.GetBody() as Protocols.ActivityAuctionOpenUIRsp;
        if (rsp != null)
        {
            EventManager.BroadcastL2UEvent("L2U_ActivityAuctionOpenUIRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    /// <summary>
    /// On success only the price from the echoed request is sent to the UI. On failure a tip box
    /// shows the text looked up by the error code's enum name.
    /// </summary>
    private void OnHandleBiddingRsp(Protocols.Protocol protocol)
    {
        Protocols.ActivityAuctionBiddingRsp rsp = protocol.GetBody() as Protocols.ActivityAuctionBiddingRsp;
        if (rsp != null)
        {
            if (rsp.error_code == Protocols.ErrorCode.ERR_SUCCESS)
            {
                EventManager.BroadcastL2UEvent("L2U_ActivityAuctionBiddingRsp", rsp.req.price, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error_code.ToString()), string.Empty, null, false));
            }
        }
    }
    private void OnHandleAuctionChangeNtf(Protocols.Protocol protocol)
    {
        Protocols.ActivityAuctionChangeNtf rsp = protocol.GetBody() as Protocols.ActivityAuctionChangeNtf;
        if (rsp != null)
        {
            EventManager.BroadcastL2UEvent("L2U_ActivityAuctionChangeNtf", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandleDarkAuctionOpenRsp(Protocols.Protocol protocol)
    {
        Protocols.ActivityDarkAuctionOpenUIRsp rsp = protocol.GetBody() as Protocols.ActivityDarkAuctionOpenUIRsp;
        if (rsp != null)
        {
            EventManager.BroadcastL2UEvent("L2U_ActivityDarkAuctionOpenUIRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Unlike the normal bidding reply, a successful dark bid forwards the whole response to the
    /// UI.
    /// </summary>
    private void OnHandleDarkBiddingRsp(Protocols.Protocol protocol)
    {
        Protocols.ActivityDarkAuctionBiddingRsp rsp = protocol.GetBody() as Protocols.ActivityDarkAuctionBiddingRsp;
        if (rsp != null)
        {
            if (rsp.error_code == Protocols.ErrorCode.ERR_SUCCESS)
            {
                EventManager.BroadcastL2UEvent("L2U_ActivityDarkAuctionBiddingRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error_code.ToString()), string.Empty, null, false));
            }
        }
    }

    private void OnHandleDarkChangeNtf(Protocols.Protocol protocol)
    {
        Protocols.ActivityDarkAuctionChangeNtf rsp = protocol.GetBody() as Protocols.ActivityDarkAuctionChangeNtf;
        if (rsp != null)
        {
            EventManager.BroadcastL2UEvent("L2U_ActivityDarkAuctionChangeNtf", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Only the first item in the list is used, for its name in the tip. The pushed notification
    /// shows the operator name and the price. Checking it opens the auction window on this notice's
    /// activity with the main player's sex. The delegate captures the notice, so it still holds
    /// those values when clicked later.
    /// </summary>
    private void OnHandleHelpBiddingNtf(Protocols.Protocol protocol)
    {
        Protocols.AuctionHelpBiddingNtf ntf = protocol.GetBody() as Protocols.AuctionHelpBiddingNtf;
        if (ntf != null && ntf.itemList != null && ntf.itemList.Count > 0)
        {
            StaticData.ItemStaticData data = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ntf.itemList[0].itemId);
            if (data != null)
            {
                string systemTips = SystemTips.GetTipsContent("Auction_HelpTip", ntf.opName, ntf.price.ToString(), data.Name);
                MsgBoxItemModel model = new MsgBoxItemModel();
                model.MsgText = systemTips;
                model.IconType = EMsgBoxItemIconType.Friend;
                model.MsgType = EMsgBoxItemMsgType.Record;
                model.OnCheckAction = delegate ()
                {
                    AuctionShowInfo info = new AuctionShowInfo();
                    info.toShowActivityId = ntf.activityId;
                    info.toShowSex = LoginLogic.loginLogic.m_MainPlayerAttr.Sex;
                    UIManager.ShowUISync(EWndID.UI_Auction, info, GlobalFunc.GetCurSceneWndID());
                };
                model.OnIgnoreAction = null;
                model.ReceivedTime = ServerTime.Instance.CurServerTime;
                CommonUI.Instance.TieshiTips.Push(systemTips, model);
            }
        }
    }

    private void OnHandleBiddingFailedNtf(Protocols.Protocol protocol)
    {
        Protocols.AuctionBiddingFailedNtf ntf = protocol.GetBody() as Protocols.AuctionBiddingFailedNtf;
        if (ntf != null && ntf.itemList != null && ntf.itemList.Count > 0)
        {
            StaticData.ItemStaticData data = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ntf.itemList[0].itemId);
            if (data != null)
            {
                string systemTips;
                // When the operating role and the target role have the same id, the plain failure
                // text is used; otherwise the help-bidding failure text is used.
                if (ntf.opRoleId == ntf.targetId)
                {
                    systemTips = SystemTips.GetTipsContent("Auction_AuctionFail", data.Name);
                }
                else
                {
                    systemTips = SystemTips.GetTipsContent("Auction_HelpAuctionFail", data.Name);
                }
                // Built the same way as the help-bidding notice: a friend-icon record entry
                // stamped with the current server time, whose check action opens the auction
                // window on the notice's activity.
                MsgBoxItemModel model = new MsgBoxItemModel();
                model.MsgText = systemTips;
                model.IconType = EMsgBoxItemIconType.Friend;
                model.MsgType = EMsgBoxItemMsgType.Record;
                model.OnCheckAction = delegate ()
                {
                    AuctionShowInfo info = new AuctionShowInfo();
                    info.toShowActivityId = ntf.activityId;
                    info.toShowSex = LoginLogic.loginLogic.m_MainPlayerAttr.Sex;
                    UIManager.ShowUISync(EWndID.UI_Auction, info, GlobalFunc.GetCurSceneWndID());
                };
                model.OnIgnoreAction = null;
                model.ReceivedTime = ServerTime.Instance.CurServerTime;
                CommonUI.Instance.TieshiTips.Push(systemTips, model);
            }
        }
    }
 
}
