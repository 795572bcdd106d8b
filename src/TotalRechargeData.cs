/*
 * Stores total-recharge progress and target statuses from the server, and gives the highest
 * recharge threshold among the static TotalRecharge configs.
 */
using Protocols;
using System.Collections.Generic;

/// <summary>
/// 累计充值
/// </summary>
public class TotalRechargeData
{
    public TotalRechargeData()
    {

    }

    public List<ACTIVITY_TARGET_STATUS_TYPE> TargetStatus { get; set; }

    public int CurTotalRecharge { get; set; }

    public void Clear()
    {
        // P.S. 清除仅在离开该活动界面时做，因此，ActivityConf_********.xml 不清除。
    }

    public void RefreshData(Protocols.PlayerActivityTotalRechargeStateNtf ntf)
    {
        CurTotalRecharge = ntf.totalRecharge;
        TargetStatus = ntf.targetStatus;
    }

    /// <summary>
    /// Considers every static config, whatever TotalRecharge values are in it. For example, 60, 680
    /// and 1980 give 1980, and an empty table gives 0.
    /// </summary>
    public int GetMaxLevelRecharge()
    {
        int MaxNum = 0;
        foreach (KeyValuePair<int,StaticData.TotalRechargeConf> kv in ActivityLogic.Instance.GetActivityData().TotalRechargeStaticDataDic)
        {
            if (kv.Value.TotalRecharge > MaxNum)
            {
                MaxNum = kv.Value.TotalRecharge;
            }
        }

        return MaxNum;
    }
}
