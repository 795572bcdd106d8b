/*
 * Plain holder for cumulative online time, the status of each target and whether the activity is
 * open, all replaced together by RefreshData.
 */
using Protocols;
using System.Collections.Generic;

/// <summary>
/// 累计在线
/// </summary>
public class TotalOnlineData
{
    public TotalOnlineData()
    {
    }

    public List<ACTIVITY_TARGET_STATUS_TYPE> TargetStatus { get; set; }

    public int CurTotalOnlineSeconds { get; set; }

    public bool IsOpening { get; set; }

    public void Clear()
    {
        // P.S. 清除仅在离开该活动界面时做，因此，ActivityConf_********.xml 不清除。
    }

    public void RefreshData(Protocols.PlayerActivityTotalOnlineStateNtf ntf)
    {
        CurTotalOnlineSeconds = ntf.totalOnlineSeconds;
        TargetStatus = ntf.targetStatus;
        IsOpening = ntf.isOpening;
    }
}
