/*
 * Stores the server's total-consumption progress and target statuses. It also gives the largest
 * consumption threshold from the static configs held in ActivityLogic.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;

/// <summary>
/// 累计消费
/// </summary>
public class TotalConsumptionData
{
    public TotalConsumptionData()
    {
    }

    public List<ACTIVITY_TARGET_STATUS_TYPE> TargetStatus { get; set; }

    public int CurTotalConsumption { get; set; }

    public void Clear()
    {
        // P.S. 清除仅在离开该活动界面时做，因此，ActivityConf_********.xml 不清除。
    }

    public void RefreshData(PlayerActivityTotalConsumptionStateNtf ntf)
    {
        CurTotalConsumption = ntf.totalConsumption;
        TargetStatus = ntf.targetStatus;
    }

    /// <summary>
    /// Scans every static config, not only the targets in TargetStatus. For example, thresholds
    /// 100, 500 and 2000 give 2000, and an empty table gives 0.
    /// </summary>
    public int GetMaxLevelConsumption()
    {
        int MaxNum = 0;
        foreach (KeyValuePair<int, TotalConsumptionConf> kv in ActivityLogic.Instance.GetActivityData().TotalConsumptionDataDic)
        {
            if (kv.Value.TotalConsumption > MaxNum)
            {
                MaxNum = kv.Value.TotalConsumption;
            }
        }

        return MaxNum;
    }
}
