/*
 * Manages the cumulative-online gift activity. InitData stores the server state: target statuses,
 * the target being counted down, VIP activation and claimed items per target.
 * CurTotalOnlineGiftSeconds counts down in real time from the value sent by the server.
 * TotalOnlineGiftDataDic rebuilds the static config map on each read. On its first read it also
 * fills the three display item lists, so CommonItemBaseList, VipItemBaseList and
 * LuxuryItemBaseList stay null until that map, or GetRewardQualityById, has been read once.
 * CanReceive, IsAllFinish and HasOpen judge the activity from TargetStatus alone.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

/// <summary>
/// 累计在线礼包
/// </summary>
public class TotalOnlineGiftData
{
    public int CountdownTargetId { get; private set; }
    public bool IsActivateVip { get; private set; }
    public int ActivityId { get; private set; }
    public List<ACTIVITY_TARGET_STATUS_TYPE> TargetStatus { get; set; }

    public TotalOnlineGiftData()
    {
    }

    /// <summary>
    /// Claimed items per target id, taken from the notification.
    /// </summary>
    private Dictionary<int, List<ActivityClaimedItem>> m_ClaimedItems;

    /// <summary>
    /// Realtime moment at which the countdown value was last set.
    /// </summary>
    private float m_StartTime;
    private float m_OnlineGiftSeconds;
    public float CurTotalOnlineGiftSeconds
    {
        get
        {
            float nowTime = Time.realtimeSinceStartup;
            // Remaining seconds minus real time elapsed since the set, clamped at 0. For example,
            // 300 set at 20 s and read at 80 s gives 240.
            float time = m_OnlineGiftSeconds - (nowTime - m_StartTime);
            if (time <= 0)
            {
                time = 0;
            }
            return time;
        }
        set
        {
            m_OnlineGiftSeconds = value;
            m_StartTime = Time.realtimeSinceStartup;
        }
    }

    public List<GameItemBase> CommonItemBaseList
    {
        get
        {
            return m_CommonItemBaseList;
        }
    }

    public List<GameItemBase> VipItemBaseList
    {
        get
        {
            return m_VipItemBaseList;
        }
    }

    public List<GameItemBase> LuxuryItemBaseList
    {
        get
        {
            return m_luxuryItemBaseList;
        }
    }

    private List<GameItemBase> m_CommonItemBaseList;
    private List<GameItemBase> m_VipItemBaseList;
    private List<GameItemBase> m_luxuryItemBaseList;

    private List<GameItemBase> m_CommonRewardItemList;
    private List<GameItemBase> m_VipRewardItemList;
    private List<GameItemBase> m_LuxuryRewardItemList;

    /// <summary>
    /// Makes the display lists fill only once per object, from the first config enumerated.
    /// </summary>
    private bool m_HasAddBase = false;
    public Dictionary<int, StaticData.TotalOnlineGiftConf> TotalOnlineGiftDataDic
    {
        get
        {
            var dic = new Dictionary<int, StaticData.TotalOnlineGiftConf>();
            var enumerator = StaticDataVisitor.Instance.GetDataEnumerator<StaticData.TotalOnlineGiftConf>();
            foreach (object item in enumerator)
            {
                StaticData.TotalOnlineGiftConf conf = item as StaticData.TotalOnlineGiftConf;
                // Only the first enumerated config supplies the display lists. Later configs are
                // added to the map but never shown as base items.
                if (!m_HasAddBase)
                {
                    AddBaseItemToList(conf);
                    m_HasAddBase = true;
                }

                if (conf != null)
                {
                    // A duplicate id keeps the first config and logs an error.
                    if (!dic.ContainsKey(conf.Id))
                    {
                        dic.Add(conf.Id, conf);
                    }
                    else
                    {
                        GlobalFunc.LogError("Two TotalOnlineConf has same id !");
                    }

                }
            }

            return dic;
        }
    }

    public int GetRewardQualityById(int id)
    {
        // Each call rebuilds the map twice, once for the check and once for the read. An unknown
        // id gives quality 0.
        if (TotalOnlineGiftDataDic.ContainsKey(id))
        {
            return TotalOnlineGiftDataDic[id].RewardQuality;
        }

        return 0;
    }

    public void Clear()
    {
        // P.S. 清除仅在离开该活动界面时做，因此，ActivityConf_********.xml 不清除。
    }
    public void InitData(PlayerActivityTotalOnlineGiftStateNtf ntf)
    {
        // The setter also records the current realtime, so the countdown starts from this moment.
        CurTotalOnlineGiftSeconds = ntf.countdownSeconds;
        TargetStatus = ntf.targetStatus;
        CountdownTargetId = ntf.countdownTargetId;
        IsActivateVip = ntf.isActivateVip;
        // Taken from a nested object of the notification.
        m_ClaimedItems = ntf.claimedItems.claimedItems;
        ActivityId = ntf.activityId;
    }

    public List<ActivityClaimedItem> GetItemIdListByTargetId(int id)
    {
        if (m_ClaimedItems != null)
        {
            // Linear scan by key; returns the stored list itself, or null if the target has no
            // claimed items or no data has been set.
            foreach (KeyValuePair<int, List<ActivityClaimedItem>> kv in m_ClaimedItems)
            {
                if (kv.Key == id)
                {
                    return kv.Value;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// True as soon as any target is COMPLETED, meaning finished but not yet claimed.
    /// </summary>
    public bool CanReceive()
    {
        if (TargetStatus == null)
        {
            return false;
        }
        for (int i = 0; i < TargetStatus.Count; i++)
        {
            if (TargetStatus[i] == ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only when every target is CLAIMED; a non-null empty list also gives true, while a null
    /// list gives false.
    /// </summary>
    public bool IsAllFinish()
    {
        if (TargetStatus == null)
        {
            return false;
        }
        for (int i = 0; i < TargetStatus.Count; i++)
        {
            if (TargetStatus[i] != ACTIVITY_TARGET_STATUS_TYPE.CLAIMED)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when any target has left NOT_COMPLETED; an empty or null list gives false.
    /// </summary>
    public bool HasOpen()
    {
        if (TargetStatus == null)
        {
            return false;
        }
        for (int i = 0; i < TargetStatus.Count; i++)
        {
            if (TargetStatus[i] != ACTIVITY_TARGET_STATUS_TYPE.NOT_COMPLETED)
            {
                return true;
            }
        }
        return false;
    }


    private void AddBaseItemToList(StaticData.TotalOnlineGiftConf conf)
    {
        // If any list already exists, none is rebuilt.
        if (m_CommonItemBaseList != null || m_VipItemBaseList != null || m_luxuryItemBaseList != null)
        {
            return;
        }

        // Demonstration set 1 becomes the VIP list, set 2 the luxury list and set 3 the common
        // list, each chosen by the main player's sex at the time.
        m_VipItemBaseList = Protocols.RewardItem.CreateAndFill(conf.DemonstrateLibraryMale1, conf.DemonstrateLibraryFemale1)
                                                                   .GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);

        m_luxuryItemBaseList = Protocols.RewardItem.CreateAndFill(conf.DemonstrateLibraryMale2, conf.DemonstrateLibraryFemale2)
                                                                       .GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);

        m_CommonItemBaseList = Protocols.RewardItem.CreateAndFill(conf.DemonstrateLibraryMale3, conf.DemonstrateLibraryFemale3)
                                                                       .GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
    }
}
