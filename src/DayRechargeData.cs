/*
 * Stores daily recharge progress (total recharged and each target's status) from the server. It
 * also finds the highest recharge threshold among the targets by looking up each one in the static
 * DayRecharge configs.
 */
using Protocols;
using System.Collections.Generic;

/// <summary>
/// 每日充值
/// </summary>
public class DayRechargeData
{
    public Dictionary<int, ACTIVITY_TARGET_STATUS_TYPE> TargetStatus { get; set; }

    public int CurDayRecharge { get; set; }

    /// <summary>
    /// Kept empty on purpose, as the comment inside it notes.
    /// </summary>
    public void Clear()
    {
        // P.S. 清除仅在离开该活动界面时做，因此，ActivityConf_********.xml 不清除。
    }

    public void RefreshData(PlayerActivityDayRechargeStateNtf ntf)
    {
        CurDayRecharge = ntf.totalRecharge;
        TargetStatus = ntf.targetStatus;
    }

    /// <summary>
    /// Needs RefreshData to have run, since TargetStatus is only set there. Only targets present in
    /// TargetStatus count; for example, thresholds 60, 300 and 980 give 980. An empty map gives 0.
    /// </summary>
    public int GetMaxLevelRecharge()
    {
        int MaxNum = 0;
        foreach (KeyValuePair<int, ACTIVITY_TARGET_STATUS_TYPE> kv in TargetStatus)
        {
            StaticData.DayRechargeConf conf = GetConfigById(kv.Key);
            if (conf.TotalRecharge > MaxNum)
            {
                MaxNum = conf.TotalRecharge;
            }
        }

        return MaxNum;
    }

    /// <summary>
    /// Linear scan of the static config map by key; returns null when no entry has that id.
    /// </summary>
    public StaticData.DayRechargeConf GetConfigById(int id)
    {
        foreach (KeyValuePair<int, StaticData.DayRechargeConf> kv in ActivityLogic.Instance.GetActivityData().DayRechargeStaticDataDic)
        {
            if (kv.Key == id)
            {
                return kv.Value;
            }
        }

        return null;
    }


}
