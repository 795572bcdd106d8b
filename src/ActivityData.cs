/*
 * Keeps the client's view of activities: static configuration tables handed in by
 * InitActivityData, the player's activity statuses merged in by SetActivityStatusList, and the ids
 * with claimable rewards set by SetActivityAvailableRewards. Type lookups go from an activity id
 * through m_ActivityTable to its ACTIVITY_TYPE, and from a type through m_ActivityTemplateTable to
 * activity-center settings. Most table properties fall back to a new empty dictionary when their
 * table is null, so callers can enumerate without checks, but anything written into that fallback
 * is lost. Per-activity data objects are created lazily on first access, and ClearData drops some
 * of them so the next access builds fresh ones. InitActivityData should run before status lists
 * arrive, because classifying an incoming status needs m_ActivityTable.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using StaticData;

public class ActivityData
{
    /// <summary>
    /// Runtime statuses, at most one per activityId because SetActivityStatusList merges by id;
    /// auction activities never land here.
    /// </summary>
    private readonly List<PlayerActivityStatus> m_ActivityList;
    //活动中心的礼包奖励的activityId
    private readonly List<int> m_AvailableRewardsActivityIds;
    /// <summary>
    /// Keyed by the integer value of ACTIVITY_TYPE, not by activity id, so every activity of one
    /// type shares one template.
    /// </summary>
    private Dictionary<int, ActivityTemplate> m_ActivityTemplateTable;
    /// <summary>
    /// Keyed by activity id. It starts as an empty dictionary so id lookups made before
    /// InitActivityData find nothing instead of throwing; InitActivityData then replaces it with
    /// whatever the tables object holds.
    /// </summary>
    private Dictionary<int, ActivityStaticData> m_ActivityTable = new Dictionary<int, ActivityStaticData>();
    /// <summary>
    /// This table and those below stay null until InitActivityData assigns them; most are read only
    /// through properties that substitute an empty dictionary.
    /// </summary>
    private Dictionary<int, OnlineRewardStaticData> m_OnlineRewardStaticDataTable;
    private Dictionary<int, DoubleWeekendStaticData> m_DoubleWeekendStaticDataTable;
    private Dictionary<int, SevenDayTargetConf> m_SevenDayTargetConfTable;
    private Dictionary<int, ItemExchangeStaticData> m_ItemExchangeStaticDataTable;
    private Dictionary<int, TotalOnlineConf> m_TotalOnlineConfTable;
    private Dictionary<int, TotalRechargeConf> m_TotalRechargeConfTable;
    private Dictionary<int, TotalConsumptionConf> m_TotalConsumptionConfTable;
    private Dictionary<int, SevenDayCrazyConf> m_SevenDayCrazyConfTable;
    private Dictionary<int, ActivityCoupleDateClothesConf> m_ActivityCoupleDateClothesConfTable;
    private Dictionary<int, DayRechargeConf> m_DayRechargeConfTable;
    private Dictionary<int, DiscountBuyStaticData> m_DiscountBuyStaticDataTable;
    private Dictionary<int, SevenDayCrazyGoods> m_SevenDayCrazyGoodsTable;
    private Dictionary<int, NewMessageConf> m_NewMessageConfsTable;
    private Dictionary<int, SevenDayLoginConf> m_SevenDayLoginConfs;
    private Dictionary<int, HockShopConf> m_HockShopConfs;
    private Dictionary<int, MallRecommendConf> m_MallRecommendConfTable;
    // 在线奖励数据
    private Dictionary<int, EOnlineRewardState> m_OnlineRewardNtfDic;

    /// <summary>
    /// Maps an Indiana entry id to a status number; InitIndianaBuyCodeStatus seeds it with 0 for
    /// each entry the first time it is read while empty.
    /// </summary>
    private Dictionary<int, int> m_IndianaBuyCodeStatus = new Dictionary<int, int>();
    /// <summary>
    /// Starts true and is also exposed through TotalRechargeTipShow; ClearData leaves it as it is.
    /// </summary>
    public bool m_TotalRechargeTipShow = true;

    /// <summary>
    /// The two readonly lists are created here and afterwards only cleared, never replaced, so they
    /// are never null.
    /// </summary>
    public ActivityData()
    {
        m_ActivityList = new List<PlayerActivityStatus>();
        m_AvailableRewardsActivityIds = new List<int>();
    }

    // 兑换数据
    public ExchangeData ExchangeActivityData
    {
        // Created on first access; ClearData clears and nulls it, so the next access after a reset
        // yields a new instance.
        get { return m_ExchangeData ?? (m_ExchangeData = new ExchangeData()); }
    }

    //补偿数据
    public CompensateData CompensateData
    {
        get { return m_CompensateData ?? (m_CompensateData = new CompensateData()); }
    }


    //商场推荐活动
    public MallRecommendCache MallRecommendCache
    {
        // Not lazily created: null until something assigns it, and ClearData does not touch it.
        get { return m_MallRecommendCache; }
        set { m_MallRecommendCache = value; }
    }

    public Dictionary<int, ActivityCoupleDateClothesConf> CoupleDateClothesConfDic
    {
        // When the table is null each call returns a different new dictionary, so adding to the
        // result changes nothing held here.
        get { return m_ActivityCoupleDateClothesConfTable ?? new Dictionary<int, ActivityCoupleDateClothesConf>(); }
    }

    public Dictionary<int, SevenDayTargetConf> SevenDayTargetConfDic
    {
        get { return m_SevenDayTargetConfTable ?? new Dictionary<int, SevenDayTargetConf>(); }
    }

    /// <summary>
    /// 元宵大礼数据
    /// </summary>
    public Dictionary<int, TotalOnlineConf> TotalOnlineDataDic
    {
        get { return m_TotalOnlineConfTable ?? new Dictionary<int, TotalOnlineConf>(); }
    }

    /// <summary>
    /// 狂欢道具兑换数据
    /// </summary>
    public Dictionary<int, ItemExchangeStaticData> ExchangeStaticDataDic
    {
        get { return m_ItemExchangeStaticDataTable ?? new Dictionary<int, ItemExchangeStaticData>(); }
    }

    /// <summary>
    /// 双周末活动数据,客户端控制显示
    /// </summary>
    public Dictionary<int, DoubleWeekendStaticData> DoubleWeekendStaticDataDic
    {
        get { return m_DoubleWeekendStaticDataTable ?? new Dictionary<int, DoubleWeekendStaticData>(); }
    }

    /// <summary>
    /// 在线奖励数据
    /// </summary>
    public Dictionary<int, OnlineRewardStaticData> OnlineRewardStaticDataDic
    {
        get { return m_OnlineRewardStaticDataTable ?? new Dictionary<int, OnlineRewardStaticData>(); }
    }

    /// <summary>
    /// 累计充值数据
    /// </summary>
    public Dictionary<int, TotalRechargeConf> TotalRechargeStaticDataDic
    {
        get { return m_TotalRechargeConfTable ?? new Dictionary<int, TotalRechargeConf>(); }
    }

    /// <summary>
    /// 累计消费数据
    /// </summary>
    public Dictionary<int, TotalConsumptionConf> TotalConsumptionDataDic
    {
        get { return m_TotalConsumptionConfTable ?? new Dictionary<int, TotalConsumptionConf>(); }
    }

    /// <summary>
    /// 七天活动配表
    /// </summary>
    public Dictionary<int, SevenDayCrazyConf> SevenDayCarnivalStaticDataDic
    {
        get { return m_SevenDayCrazyConfTable ?? new Dictionary<int, SevenDayCrazyConf>(); }
    }

    /// <summary>
    /// 每日累计充值数据
    /// </summary>
    public Dictionary<int, DayRechargeConf> DayRechargeStaticDataDic
    {
        get { return m_DayRechargeConfTable ?? new Dictionary<int, DayRechargeConf>(); }
    }

    /// <summary>
    /// 打折购买读表数据,按照Id顺序，货币种类:1.点劵2.优惠劵
    /// </summary>
    public Dictionary<int, DiscountBuyStaticData> DiscountBuyStaticDataDic
    {
        // Rebuilt on every read: entries are split by currency, each group is sorted by price, and
        // tickets are placed before coupons. Entries whose currency is neither Ticket nor Coupon
        // are left out. Example: tickets needing 30 and 10 plus a coupon needing 5 give {0: ticket
        // 10, 1: ticket 30, 2: coupon 5}.
        get
        {
            var resultTabel = new Dictionary<int, DiscountBuyStaticData>();
            var couponTable = new Dictionary<int, DiscountBuyStaticData>();
            var ticketTable = new Dictionary<int, DiscountBuyStaticData>();

            if (m_DiscountBuyStaticDataTable != null)
            {
                // Each group is keyed 0..n-1 in enumeration order, so the index loops below can
                // address any entry by position.
                var couponIndex = 0;
                var ticketIndex = 0;
                foreach (var item in m_DiscountBuyStaticDataTable)
                {
                    if ((ECurrencyType) item.Value.ActivityCurrencyID == ECurrencyType.Coupon)
                    {
                        couponTable.Add(couponIndex, item.Value);
                        couponIndex++;
                    }

                    if ((ECurrencyType) item.Value.ActivityCurrencyID == ECurrencyType.Ticket)
                    {
                        ticketTable.Add(ticketIndex, item.Value);
                        ticketIndex++;
                    }
                }

                //按照 兑换货币 排序
                for (var i = 0; i < couponTable.Count; i++)
                {
                    // Exchange sort: for each i every later entry is compared with slot i and
                    // swapped when smaller, so slot i ends up holding the minimum of the rest.
                    // Trace for prices [30,10,20]: i=0 swaps 30 and 10 giving [10,30,20]; i=1
                    // swaps 30 and 20 giving [10,20,30]. Equal prices are never swapped.
                    for (var j = i; j < couponTable.Count; j++)
                    {
                        if (couponTable[i].NeedActivityCurrency > couponTable[j].NeedActivityCurrency)
                        {
                            DiscountBuyStaticData temp = couponTable[i];
                            couponTable[i] = couponTable[j];
                            couponTable[j] = temp;
                        }
                    }
                }

                // Same ascending sort applied to the ticket group.
                for (var i = 0; i < ticketTable.Count; i++)
                {
                    for (var j = i; j < ticketTable.Count; j++)
                    {
                        if (ticketTable[i].NeedActivityCurrency > ticketTable[j].NeedActivityCurrency)
                        {
                            DiscountBuyStaticData temp = ticketTable[i];
                            ticketTable[i] = ticketTable[j];
                            ticketTable[j] = temp;
                        }
                    }
                }

                //按货币种类重新排序
                var resultIndex = 0;
                // Ticket entries are placed first and Coupon entries follow, continuing the same
                // resultIndex counter so keys stay contiguous.
                foreach (var item in ticketTable)
                {
                    resultTabel.Add(resultIndex, item.Value);
                    resultIndex++;
                }
                foreach (var item in couponTable)
                {
                    resultTabel.Add(resultIndex, item.Value);
                    resultIndex++;
                }
                return resultTabel;
            }

            // A null source table gives an empty result, the same as a table holding no Ticket or
            // Coupon entries.
            return new Dictionary<int, DiscountBuyStaticData>();
        }
    }

    /// <summary>
    /// 新内容通知数据
    /// </summary>
    public Dictionary<int, NewMessageConf> NewMessageConfDic
    {
        get { return m_NewMessageConfsTable ?? new Dictionary<int, NewMessageConf>(); }
    }

    /// <summary>
    /// 典当行数据
    /// </summary>
    public Dictionary<int, HockShopConf> HockShopConfs
    {
        get { return m_HockShopConfs ?? new Dictionary<int, HockShopConf>(); }
    }

    public Dictionary<int, IndianaItemEntry> LuckTreasureConfs
    {
        // Goes through IndianaItemEntries, which loads the static rows on first use.
        get { return IndianaItemEntries ?? new Dictionary<int, IndianaItemEntry>(); }
    }

    public ConsumptionRecommendConf ConsumptionRecommend
    {
        // If no ConsumptionRecommendConf row exists, a new default object is returned and the
        // cached field stays null, so the static data is scanned again on the next call.
        get { return ConsumptionRecommendConf ?? new ConsumptionRecommendConf(); }
    }

    public Dictionary<int, int> GetIndianaStatusDictionary
    {
        get
        {
            // Reading this property seeds the status map on first use, so it should be read before
            // SetIndianaBuyCodeStatus is expected to have any effect.
            return InitIndianaBuyCodeStatus ?? new Dictionary<int, int>();
        }
    }

    /// <summary>
    /// Returns null for an unknown id. LuckTreasureConfs is read twice, but the rows are loaded
    /// only once.
    /// </summary>
    public IndianaItemEntry GetLuckTreasureConfsById(int goodid)
    {
        IndianaItemEntry itemData = null;
        if (LuckTreasureConfs.ContainsKey(goodid))
        {
            itemData = LuckTreasureConfs[goodid];
        }

        return itemData;
    }

    /// <summary>
    /// Unlike the lookups above, this reads the raw table without a fallback, so it needs
    /// InitActivityData to have assigned a non-null SevenDayCrazyGoodsTable; an unknown id returns
    /// null.
    /// </summary>
    public SevenDayCrazyGoods GetSevenDayCrazyGoodsById(int goodid)
    {
        SevenDayCrazyGoods itemData = null;
        if (m_SevenDayCrazyGoodsTable.ContainsKey(goodid))
        {
            itemData = m_SevenDayCrazyGoodsTable[goodid];
        }
        return itemData;
    }

    /// <summary>
    /// 七日登陆配表
    /// </summary>
    public Dictionary<int, SevenDayLoginConf> SevenDayLoginConfs
    {
        get { return m_SevenDayLoginConfs ?? new Dictionary<int, SevenDayLoginConf>(); }
    }

   /// <summary>
   /// 商场推荐活动
   /// </summary>
    public Dictionary<int, MallRecommendConf> MallRecommendConfs
    {
        get
        {
            // Rebuilt on every read, keeping only configs whose BeginTime..EndTime range contains
            // the current server time, with both ends inclusive. Example: begin 10:00, end 12:00
            // and server time exactly 12:00 is included. The times are strings parsed with
            // DateTime.Parse on each read, so a malformed value throws here.
            var curActivityConfs = new Dictionary<int, MallRecommendConf>();
            if (m_MallRecommendConfTable != null)
            {
                List<int> curActivitKeys = new List<int>(m_MallRecommendConfTable.Keys);
                for (int i = 0; i < curActivitKeys.Count; i++)
                {
                    if (DateTime.Parse(m_MallRecommendConfTable[curActivitKeys[i]].BeginTime) <= ServerTime.Instance.CurServerTime
                        && DateTime.Parse(m_MallRecommendConfTable[curActivitKeys[i]].EndTime) >= ServerTime.Instance.CurServerTime)
                    {
                        curActivityConfs.Add(curActivitKeys[i], m_MallRecommendConfTable[curActivitKeys[i]]);
                    }
                }
            } 
            return curActivityConfs;
        }
    }

    // 在线奖励数据
    public Dictionary<int, EOnlineRewardState> OnlineRewardNtfDic
    {
        // The fallback here is a new empty dictionary that is not stored, so the setter is the
        // only way to make this data last.
        get { return m_OnlineRewardNtfDic ?? new Dictionary<int, EOnlineRewardState>(); }
        set { m_OnlineRewardNtfDic = value; }
    }

    /// <summary>
    /// Ids with no notified state count as CanNotGetReward.
    /// </summary>
    public EOnlineRewardState GetOnlineRewardStateById(int id)
    {
        if (OnlineRewardNtfDic.ContainsKey(id))
        {
            return OnlineRewardNtfDic[id];
        }
        return EOnlineRewardState.CanNotGetReward;
    }

    public List<PlayerActivityStatus> GetAllActivityStatus()
    {
        // Returns a copy of the list so callers cannot add or remove entries, but the status
        // objects inside are the same instances that SetActivityStatusList updates.
        return new List<PlayerActivityStatus>(m_ActivityList);
    }

    /// <summary>
    /// Linear scan that returns the first status with this id, or null.
    /// </summary>
    public PlayerActivityStatus GetActivityStatusById(int activityId)
    {
        for (int i = 0; i < m_ActivityList.Count; i++)
        {
            PlayerActivityStatus activity = m_ActivityList[i];
            if (activity.activityId == activityId)
            {
                return activity;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the static activity configs of the requested type and returns the first one the player
    /// also has a status for. When several activities of one type are live, the enumeration order
    /// of m_ActivityTable decides which one is returned.
    /// </summary>
    public PlayerActivityStatus GetActivityStatusByType(ACTIVITY_TYPE activityType)
    {
        PlayerActivityStatus status = null;
        foreach (ActivityStaticData staticData in m_ActivityTable.Values)
        {
            if (staticData != null && staticData.ActivityType == (int)activityType)
            {
                status = GetActivityStatusById(staticData.ActivityId);
                if (status != null)
                {
                    return status;
                }
            }
        }
        return null;
    }

    // 获取活动中心用来展示可以显示大图的活动信息
    public List<PlayerActivityStatus> GetActivitiesHasBigIconInCenter()
    {
        // Unlike GetActivitiesCanShowInCenter, this does not filter by activityStatus or group; it
        // only needs the center flag and a non-empty BigIcon.
        List<PlayerActivityStatus> activitiesCanShow = new List<PlayerActivityStatus>();
        for (int i = 0; i < m_ActivityList.Count; i++)
        {
            PlayerActivityStatus activity = m_ActivityList[i];
            if (activity.isActivityCenter && !string.IsNullOrEmpty(activity.BigIcon))
            {
                activitiesCanShow.Add(activity);
            }
        }
        return activitiesCanShow;
    }

    public ActivityGroupType GetActivityGroupType(int activityId)
    {
        // An unknown id falls back to Limit. Id 0, which GetActivityIdByType returns for "none",
        // is not logged either here or in GetActivityStaticDataById.
        ActivityStaticData staticData = GetActivityStaticDataById(activityId);
        if (staticData != null)
        {
            return (ActivityGroupType)staticData.GroupType;
        }
        else
        {
            if (activityId != 0)
            {
                GlobalFunc.LogWarning("this activity no exist");
            }
            return ActivityGroupType.Limit;
        }
    }

    // 用来展示哪些活动在活动中心
    public List<PlayerActivityStatus> GetActivitiesCanShowInCenter(ActivityGroupType type)
    {
        List<PlayerActivityStatus> activitiesCanShow = new List<PlayerActivityStatus>();
        for (int i = 0; i < m_ActivityList.Count; i++)
        {
            //星舞特殊判断
            if (GetActivityTypeById(m_ActivityList[i].activityId) == ACTIVITY_TYPE.StarDance && !SystemOnOffData.IsOn(SystemOnOffType.StarDance))
            {
                continue;
            }

            PlayerActivityStatus activity = m_ActivityList[i];
            // An entry is shown only when it is flagged for the center, its status is not InValid,
            // and its static group matches the requested tab.
            if (activity.isActivityCenter && activity.activityStatus != ActivityStatus.InValid &&
                GetActivityGroupType(activity.activityId) == type)
            {
                activitiesCanShow.Add(activity);
            }
        }
        return activitiesCanShow;
    }

    /// <summary>
    /// 确认活动中心里的兑换礼包是否有可以领取的 
    /// </summary>
    /// <returns></returns>
    public bool HasAvailableRewardsInCenter()
    {
        // OnlineReward and ItemExchange rewards are worked out on the client from notified states
        // and bag contents, so they are checked first. The server-reported ids are then checked,
        // and each must also be a center activity to count. With no live OnlineReward status the
        // id here is 0, whose type is None.
        int activityId = GetActivityIdByType(ACTIVITY_TYPE.OnlineReward);
        if (IsInActivityCenter(activityId) && HasAvailableRewardsOfActivity(activityId))
        {
            return true;
        }

        activityId = GetActivityIdByType(ACTIVITY_TYPE.ItemExchange);
        if (IsInActivityCenter(activityId) && HasAvailableRewardsOfActivity(activityId))
        {
            return true;
        }

        for (int i = 0; i < m_AvailableRewardsActivityIds.Count; i++)
        {
            if (IsInActivityCenter(m_AvailableRewardsActivityIds[i]))
            {
                return true;
            }
        }

        return false;
    }

    public bool HasAvailableRewardsOfActivity(int activityId)
    {
        // For OnlineReward it is enough that any notified reward is in the CanGetReward state. For
        // ItemExchange an entry qualifies when exchanges remain and the bag holds enough currency.
        // Neither check is limited to the given activity id: it covers every entry in those
        // tables.
        if (GetActivityTypeById(activityId) == ACTIVITY_TYPE.OnlineReward)
        {
            var onlineRewardList = new List<EOnlineRewardState>(OnlineRewardNtfDic.Values);
            for (int i = 0; i < onlineRewardList.Count; i++)
            {
                if (onlineRewardList[i] == EOnlineRewardState.CanGetReward)
                {
                    return true;
                }
            }
        }
        if (GetActivityTypeById(activityId) == ACTIVITY_TYPE.ItemExchange)
        {
            var ExchangeStaticDataList = new List<ItemExchangeStaticData>(ExchangeStaticDataDic.Values);

            for (int i = 0; i < ExchangeStaticDataList.Count; i++)
            {
                // Remaining exchanges are the configured limit minus the times already used.
                // Example: limit 5 with 5 used gives 0, so that entry is skipped even if the
                // currency is available.
                var onceAbleTimes = ExchangeStaticDataList[i].ExchangeCount -
                                    ExchangeActivityData.GetTimesById(ExchangeStaticDataList[i].Id);
                var currencyCount =
                    ItemBagLogic.Instance.GetItemCount(ExchangeStaticDataList[i].ActivityCurrencyID);

                if (onceAbleTimes > 0 &&
                    currencyCount >= ExchangeStaticDataList[i].NeedActivityCurrency)
                {
                    return true;
                }
            }
        }
        // When the client-side checks find nothing, the result comes from the server-reported
        // list.
        return m_AvailableRewardsActivityIds.Contains(activityId);
    }

    public ActivityStaticData GetActivityStaticDataById(int activityId)
    {
        // Id 0 returns null without a warning, so callers can pass the "no activity" value.
        if (m_ActivityTable != null && m_ActivityTable.ContainsKey(activityId))
        {
            return m_ActivityTable[activityId];
        }
        if (activityId != 0)
        {
            GlobalFunc.LogWarning("GetActivityStaticDataById error    activityId:" + activityId);
        }
        return null;
    }

    /// <summary>
    /// 注意：有可能同时有多个进行中的同种活动 为了避免当前配置出现问题，暂时先用这个方法去获取数据
    /// </summary>
    public ActivityStaticData GetActivityStaticDataByType(ACTIVITY_TYPE type)
    {
        // Returns the first config of that type in dictionary enumeration order; see the caution
        // above about several live activities of one type.
        if (m_ActivityTable != null)
        {
            foreach (KeyValuePair<int, ActivityStaticData> item in m_ActivityTable)
            {
                if (item.Value.ActivityType == (int)type)
                {
                    return item.Value;
                }
            }
        }
        if (type != ACTIVITY_TYPE.None)
        {
            GlobalFunc.LogWarning("GetActivityStaticDataByType error    activityType:" + type);
        }
        return null;
    }

    public ACTIVITY_TYPE GetActivityTypeById(int activityId)
    {
        // Unknown ids map to ACTIVITY_TYPE.None.
        ActivityStaticData staticData = GetActivityStaticDataById(activityId);
        if (staticData != null)
        {
            return (ACTIVITY_TYPE)staticData.ActivityType;
        }
        return ACTIVITY_TYPE.None;
    }

    /// <summary>
    /// 注意：只能给那些没有同时多开的活动用了 否则就会出现问题
    /// 例如：多个活动中心的活动，双周末，连续登陆活动，一定不能混用这个方法
    /// </summary>
    public int GetActivityIdByType(ACTIVITY_TYPE type)
    {
        // 0 stands for "no live activity of this type" and is the id that the warning-suppressing
        // paths above expect.
        PlayerActivityStatus status = GetActivityStatusByType(type);
        if (status != null)
        {
            return status.activityId;
        }
        return 0;
    }

    public bool IsInActivityCenter(int activityId)
    {
        // Decided by the activity's type, so every activity of one type gets the same answer.
        return IsInActivityCenter(GetActivityTypeById(activityId));
    }

    public bool IsInActivityCenter(ACTIVITY_TYPE activityType)
    {
        ActivityTemplate template;
        // True only when a template exists for the type and its IsActivityCenter value is
        // non-zero; a missing table or template gives false.
        if (m_ActivityTemplateTable != null &&
            m_ActivityTemplateTable.TryGetValue((int)activityType, out template) &&
            template != null && template.IsActivityCenter != 0)
        {
            return true;
        }
        return false;
    }

    public void InitActivityData(PlayerActivityStaticDataTables tables)
    {
        // A null argument keeps the previously assigned tables. Otherwise every table is replaced,
        // including with nulls, and the auction configuration is passed on to AuctionLogic.
        if (tables != null)
        {
            m_ActivityTable = tables.ActivityTable;
            m_ActivityTemplateTable = tables.ActivityTemplateTable;
            m_OnlineRewardStaticDataTable = tables.OnlineRewardStaticDataTable;
            m_DoubleWeekendStaticDataTable = tables.DoubleWeekendStaticDataTable;
            m_SevenDayTargetConfTable = tables.SevenDayTargetConfTable;
            m_ItemExchangeStaticDataTable = tables.ItemExchangeStaticDataTable;
            m_TotalOnlineConfTable = tables.TotalOnlineConfTable;
            m_TotalRechargeConfTable = tables.TotalRechargeConfTable;
            m_TotalConsumptionConfTable = tables.TotalConsumptionConfTable;
            m_SevenDayCrazyConfTable = tables.SevenDayCrazyConfTable;
            m_ActivityCoupleDateClothesConfTable = tables.ActivityCoupleDateClothesConfTable;
            m_DayRechargeConfTable = tables.DayRechargeConfTable;
            m_DiscountBuyStaticDataTable = tables.DiscountBuyStaticDataTable;
            m_SevenDayCrazyGoodsTable = tables.SevenDayCrazyGoodsTable;
            m_NewMessageConfsTable = tables.NewMessageConfTable;
            m_SevenDayLoginConfs = tables.SevenDayLoginTable;
            m_HockShopConfs = tables.HockShopConfTable;
            m_MallRecommendConfTable = tables.MallRecommendConfTable;
            AuctionLogic.Instance.LoadConfig(tables.AuctionConfTable);
        }
    }

    /// <summary>
    /// Empties the runtime lists and clears and nulls the listed per-activity objects so their
    /// getters rebuild them. Configuration tables, the lazily loaded static dictionaries, the
    /// Indiana status map and the other per-activity objects not named here keep their contents.
    /// </summary>
    public void ClearData()
    {
        m_ActivityList.Clear();
        m_AvailableRewardsActivityIds.Clear();
        if (m_ExchangeData != null)
        {
            m_ExchangeData.Clear();
            m_ExchangeData = null;
        }
        if (m_TotalRechargeData != null)
        {
            m_TotalRechargeData.Clear();
            m_TotalRechargeData = null;
        }
        if (m_DayRechargeData != null)
        {
            m_DayRechargeData.Clear();
            m_DayRechargeData = null;
        }
        if (m_TotalConsumptionData != null)
        {
            m_TotalConsumptionData.Clear();
            m_TotalConsumptionData = null;
        }
        if (m_TotalOnlineData != null)
        {
            m_TotalOnlineData.Clear();
            m_TotalOnlineData = null;
        }
        if (m_CompensateData != null)
        {
            m_CompensateData.Clear();
            m_CompensateData = null;
        }
        if (m_TotalOnlineGiftData != null)
        {
            m_TotalOnlineGiftData.Clear();
            m_TotalOnlineGiftData = null;
        }
        if (m_DiscountBuyData != null)
        {
            m_DiscountBuyData.Clear();
            m_DiscountBuyData = null;
        }
        if (m_DailyActivityData != null)
        {
            m_DailyActivityData.Clear();
            m_DailyActivityData = null;
        }
        if (m_PuzzleActivityData != null)
        {
            m_PuzzleActivityData.Clear();
            m_PuzzleActivityData = null;
        }
        if (m_MonthCardData != null)
        {
            m_MonthCardData.Clear();
            m_MonthCardData = null;
        }
    }

    /// <summary>
    /// Merges an incoming status batch. Auction and dark-auction statuses go to AuctionLogic as one
    /// list, which is passed on even when empty. For any other status that is already known, only
    /// activityStatus is copied onto the existing object, and other fields of the incoming object
    /// are ignored. A new status is appended by reference. Nothing is ever removed, and a null list
    /// throws.
    /// </summary>
    public void SetActivityStatusList(List<PlayerActivityStatus> activities)
    {
        var auctionActivities = new List<PlayerActivityStatus>();
        for (int i = 0; i < activities.Count; i++)
        {
            // This relies on m_ActivityTable; before InitActivityData every type comes back as
            // None, so auction statuses would be stored in m_ActivityList instead.
            ACTIVITY_TYPE activityType = GetActivityTypeById(activities[i].activityId);
            if (activityType == ACTIVITY_TYPE.Auction || activityType == ACTIVITY_TYPE.AuctionDark)
            {
                auctionActivities.Add(activities[i]);
            }
            else
            {
                bool exist = false;
                for (int j = 0; j < m_ActivityList.Count; j++)
                {
                    if (m_ActivityList[j].activityId == activities[i].activityId)
                    {
                        exist = true;
                        m_ActivityList[j].activityStatus = activities[i].activityStatus;
                        break;
                    }
                }
                if (!exist)
                {
                    m_ActivityList.Add(activities[i]);
                }
            }
        }
        AuctionLogic.Instance.HandleActivityStatus(auctionActivities);
    }

    public void SetActivityAvailableRewards(List<int> activityList)
    {
        // Replaces the whole reward list; a null list leaves it empty and does not update the
        // compensation list.
        m_AvailableRewardsActivityIds.Clear();
        if (activityList != null)
        {
            m_AvailableRewardsActivityIds.AddRange(activityList);

            // Ids whose static type is PlayerCompensate are passed on as the compensation list,
            // which may be empty. The lookup goes through
            // ActivityLogic.Instance.GetActivityData().
            var CompenssateList = new List<int>();
            for (int i = 0; i < activityList.Count; i++)
            {
                var activityId = activityList[i];
                var staticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(activityId);
                if (staticData != null && staticData.ActivityType == (int)ACTIVITY_TYPE.PlayerCompensate)
                {
                    CompenssateList.Add(activityId);
                }
            }

            ActivityLogic.Instance.GetActivityData().CompensateData.UpdateCompensateList(CompenssateList);
        }
    }

    /// <summary>
    /// 七日累计消费数据
    /// </summary>
    public PlayerActivitySevenDayTargetStateNtf TargetStateNtf
    {
        get;
        set;
    }

    /// <summary>
    /// 七日狂欢数据
    /// </summary>
    public PlayerActivityCrazyInfoRsp CrazyInfo
    {
        get;
        set;
    }

    /// <summary>
    /// When CrazyInfo arrived; its countdowns count down from then.
    /// </summary>
    public DateTime CrazyInfoTime
    {
        get;
        set;
    }

    /// <summary>
    /// 当前累计充值数据
    /// </summary>
    public TotalRechargeData TotalRechargeData
    {
        // Lazily created; ClearData nulls it, so a reference held across a reset points at the old
        // object.
        get { return m_TotalRechargeData ?? (m_TotalRechargeData = new TotalRechargeData()); }
    }
    /// <summary>
    /// A property view of the public m_TotalRechargeTipShow field; both read and write the same
    /// value.
    /// </summary>
    public bool TotalRechargeTipShow
    {
        get { return m_TotalRechargeTipShow; }
        set { m_TotalRechargeTipShow = value; }
    }
    public DayRechargeData DayRechargeData
    {
        get { return m_DayRechargeData ?? (m_DayRechargeData = new DayRechargeData()); }
    }
    /// <summary>
    /// 当前累计消费数据
    /// </summary>
    public TotalConsumptionData TotalConsumptionData
    {
        get { return m_TotalConsumptionData ?? (m_TotalConsumptionData = new TotalConsumptionData()); }
    }
    public TotalOnlineData TotalOnlineData
    {
        get
        {
            return m_TotalOnlineData ?? (m_TotalOnlineData = new TotalOnlineData());
        }
    }
    public TotalOnlineGiftData TotalOnlineGiftData
    {
        get { return m_TotalOnlineGiftData ?? (m_TotalOnlineGiftData = new TotalOnlineGiftData()); }
    }
    public ShoppingStreetData ShoppingStreetData
    {
        // Lazily created, and ClearData does not reset it.
        get { return m_ShoppingStreetData ?? (m_ShoppingStreetData = new ShoppingStreetData()); }
    }

    /// <summary>
    /// 活动：首次充值
    /// </summary>
    public ActivityFirstChargeData ActivityFirstChargeData
    {
        get
        {
            // Lazily created, and ClearData does not reset it.
            if (m_ActivityFirstChargeData == null)
            {
                m_ActivityFirstChargeData = new ActivityFirstChargeData();
            }
            return m_ActivityFirstChargeData;
        }
    }

    /// <summary>
    /// 活动：星舞
    /// </summary>
    public StarDanceData StarDanceData
    {
        // Lazily created, and ClearData does not reset it.
        get { return m_StarDanceData ?? (m_StarDanceData = new StarDanceData()); }
    }

    /// <summary>
    /// 活动：打折购买
    /// </summary>
    public DiscountBuyData DiscountBuyData
    {
        get
        {
            return m_DiscountBuyData ?? (m_DiscountBuyData = new DiscountBuyData());
        }
    }

    /// <summary>
    /// 每日活动数据
    /// </summary>
    public DailyActivityData DailyActivityData
    {
        get { return m_DailyActivityData ?? (m_DailyActivityData = new DailyActivityData()); }
    }

    /// <summary>
    /// 七夕拼图
    /// </summary>
    public PuzzleActivityData PuzzleActivityData
    {
        get { return m_PuzzleActivityData ?? (m_PuzzleActivityData = new PuzzleActivityData()); }
    }

    /// <summary>
    /// 情人节数据
    /// </summary>
    public CoupleDateData CoupleDateData
    {
        get
        {
            // Lazily created, and ClearData does not reset it.
            return m_CoupleDateData ?? (m_CoupleDateData = new CoupleDateData());
        }
    }

    /// <summary>
    /// 单人情人节数据
    /// </summary>
    public LoverDateActivityStatusNtf LoveDateData
    {
        // Not lazily created: null until assigned. UpdateQuestItem depends on it being set.
        get { return m_LoveDateData; }
        set { m_LoveDateData = value; }
    }

    public PlayerLoverDateListRsp PlayerLoverDateListRsp
    {
        get { return m_PlayerLoverDateListRsp; }
        set { m_PlayerLoverDateListRsp = value; }
    }

    public Dictionary<int, LoverDateSuitConf> LoverDateSuitConfDic
    {
        get
        {
            // Loaded from static data only while the dictionary is empty. If the static data holds
            // no rows, the scan repeats on every read. For duplicate ids the first row is kept and
            // an error is logged.
            if (m_LoverDateSuitConfDic.Count == 0)
            {
                var hashTable = StaticDataVisitor.Instance.GetDataEnumerator<LoverDateSuitConf>();
                var iter = hashTable.GetEnumerator();
                while (iter.MoveNext())
                {
                    var staticData = iter.Current;
                    if (staticData != null)
                    {
                        if (!m_LoverDateSuitConfDic.ContainsKey(staticData.Id))
                        {
                            m_LoverDateSuitConfDic.Add(staticData.Id, staticData);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two LoverDateQuestConf has same id !");
                        }
                    }
                }
            }

            return m_LoverDateSuitConfDic;
        }
    }

    public Dictionary<int, LoverDateExchangeConf> LoverDateExchangeStaticDic
    {
        get
        {
            // Same lazy load as LoverDateSuitConfDic: it runs only while empty, and for duplicate
            // ids the first row is kept.
            if (m_LoverDateExchangeStaticDic.Count == 0)
            {
                var hashTable = StaticDataVisitor.Instance.GetDataEnumerator<LoverDateExchangeConf>();
                var iter = hashTable.GetEnumerator();
                while (iter.MoveNext())
                {
                    var staticData = iter.Current;
                    if (staticData != null)
                    {
                        if (!m_LoverDateExchangeStaticDic.ContainsKey(staticData.Id))
                        {
                            m_LoverDateExchangeStaticDic.Add(staticData.Id, staticData);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two LoverDateQuestConf has same id !");
                        }
                    }
                }
            }

            return m_LoverDateExchangeStaticDic;
        }
    }

    public Dictionary<int, IndianaItemEntry> IndianaItemEntries
    {
        get
        {
            // Same lazy load: it runs only while empty, and for duplicate ids the first row is
            // kept. InitIndianaBuyCodeStatus and LuckTreasureConfs both build on this dictionary.
            if (m_IndianaItemEntryDic.Count == 0)
            {
                var hashTable = StaticDataVisitor.Instance.GetDataEnumerator<IndianaItemEntry>();
                var iter = hashTable.GetEnumerator();
                while (iter.MoveNext())
                {
                    var staticData = iter.Current;
                    if (staticData != null)
                    {
                        if (!m_IndianaItemEntryDic.ContainsKey(staticData.Id))
                        {
                            m_IndianaItemEntryDic.Add(staticData.Id, staticData);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two LoverDateQuestConf has same id !");
                        }
                    }
                }
            }

            return m_IndianaItemEntryDic;
        }
    }

    /// <summary>
    /// Starts true; ClearData does not reset it.
    /// </summary>
    public bool ShowLoverDateInviteBox
    {
        get { return m_ShowLoverDateInviteBox; }
        set { m_ShowLoverDateInviteBox = value; }
    }

    /// <summary>
    /// These three start empty and non-null; their properties above fill them on first use.
    /// </summary>
    private Dictionary<int, LoverDateSuitConf> m_LoverDateSuitConfDic = new Dictionary<int, LoverDateSuitConf>();
    private Dictionary<int, LoverDateExchangeConf> m_LoverDateExchangeStaticDic = new Dictionary<int, LoverDateExchangeConf>();
    private Dictionary<int, IndianaItemEntry> m_IndianaItemEntryDic = new Dictionary<int, IndianaItemEntry>();
    private bool m_ShowLoverDateInviteBox = true;

    /// <summary>
    /// Replaces the quest whose key equals item.id and ignores an item whose id is not present.
    /// m_LoveDateData must already be set. The key list is copied first, so the dictionary is not
    /// written while its own key collection is being enumerated.
    /// </summary>
    public void UpdateQuestItem(QuestItem item)
    {
        var keys = new List<int>(m_LoveDateData.questList.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (keys[i] == item.id)
            {
                m_LoveDateData.questList[keys[i]] = item;
                break;
            }
        }
    }

    /// <summary>
    /// 月卡活动数据
    /// </summary>
    public MonthCardData MonthCardData
    {
        get { return m_MonthCardData ?? (m_MonthCardData = new MonthCardData()); }
    }


    /// <summary>
    /// 七日登陆可领取状态
    /// </summary>
    public SevenDayLoginData SevenDayLoginData
    {
        get { return m_SevenDayLoginData ?? (m_SevenDayLoginData = new SevenDayLoginData()); }
    }

    public ConsumptionRecommendConf ConsumptionRecommendConf
    {
        get
        {
            // Scans every row and keeps the last non-null one. If none exists, the field stays
            // null and the scan runs again on the next read.
            if (m_ConsumptionRecommendConf == null)
            {
                var hashTable = StaticDataVisitor.Instance.GetDataEnumerator<ConsumptionRecommendConf>();
                var iter = hashTable.GetEnumerator();
                while (iter.MoveNext())
                {
                    var staticData = iter.Current;
                    if (staticData != null)
                    {
                        m_ConsumptionRecommendConf = staticData;
                    }
                }
            }

            return m_ConsumptionRecommendConf;
        }
    }

    public Dictionary<int, int> InitIndianaBuyCodeStatus
    {
        get
        {
            // Seeds only while the map is empty, with every known entry at status 0; later reads
            // return the same map, including statuses set since.
            if (m_IndianaBuyCodeStatus.Count == 0)
            {
                foreach (var item in IndianaItemEntries)
                {
                    m_IndianaBuyCodeStatus.Add(item.Value.Id, 0);
                }
            }
            return m_IndianaBuyCodeStatus;
        }
    }

    /// <summary>
    /// Updates only entries that are already present, so an id not seeded by
    /// InitIndianaBuyCodeStatus is silently ignored. The loop breaks right after the write, so
    /// enumeration does not continue over the changed dictionary.
    /// </summary>
    public void SetIndianaBuyCodeStatus (int entryId, int status)
    {
        foreach (KeyValuePair<int, int> item in m_IndianaBuyCodeStatus)
        {
            if (item.Key == entryId)
            {
                m_IndianaBuyCodeStatus[item.Key] = status;
                break;
            }
        }
    }

    /// <summary>
    /// The reward string is split into '|'-separated segments, and the text before each segment's
    /// first ',' is parsed as an item id. Example: "101,2|205,1" with itemId 205 returns true on
    /// the second segment. A segment whose first field is not an integer throws FormatException,
    /// and a null reward throws.
    /// </summary>
    public bool HaveItem(string reward, int itemId)
    {
        foreach (var rewardItem in reward.Split('|'))
        {
            var itemInfo = rewardItem.Split(',');
            if (itemInfo.Length > 0 && int.Parse(itemInfo[0]) == itemId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Cache for the ConsumptionRecommendConf property; it stays null until a static row is found.
    /// </summary>
    ConsumptionRecommendConf m_ConsumptionRecommendConf;
    // 兑换数据
    ExchangeData m_ExchangeData;
    // 补偿数据
    private CompensateData m_CompensateData;
    // 商场推荐数据
    MallRecommendCache m_MallRecommendCache;
    /// <summary>
    /// 当前累计充值活动数据
    /// </summary>
    TotalRechargeData m_TotalRechargeData;
    /// <summary>
    /// Backing field for DayRechargeData; ClearData clears and nulls it.
    /// </summary>
    DayRechargeData m_DayRechargeData;
    /// <summary>
    /// 累计消费活动数据
    /// </summary>
    TotalConsumptionData m_TotalConsumptionData;
    /// <summary>
    /// 元宵大礼数据
    /// </summary>
    TotalOnlineData m_TotalOnlineData;
    /// <summary>
    /// 元宵赠礼数据
    /// </summary>
    TotalOnlineGiftData m_TotalOnlineGiftData;
    /// <summary>
    /// 商业街活动数据
    /// </summary>
    ShoppingStreetData m_ShoppingStreetData;
    /// <summary>
    /// 活动：首次充值
    /// </summary>
    ActivityFirstChargeData m_ActivityFirstChargeData;
    /// <summary>
    /// 活动：星舞
    /// </summary>
    StarDanceData m_StarDanceData;
    // 打折购买
    DiscountBuyData m_DiscountBuyData;
    // 活跃返利数据
    DailyActivityData m_DailyActivityData;
    // 拼图活动
    PuzzleActivityData m_PuzzleActivityData;
    // 第一天情人节数据
    CoupleDateData m_CoupleDateData;
    // 情人节数据
    LoverDateActivityStatusNtf m_LoveDateData;
    /// <summary>
    /// Backing field for PlayerLoverDateListRsp; it is only ever assigned from outside and
    /// ClearData leaves it as it is.
    /// </summary>
    PlayerLoverDateListRsp m_PlayerLoverDateListRsp;
    //月卡数据
    MonthCardData m_MonthCardData;
    // 7天登陆活动
    SevenDayLoginData m_SevenDayLoginData;
}
