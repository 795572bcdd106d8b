/*
 * Holds the daily-activity state received from the server: chests, target configs, activity points
 * and per-target completion counts. Init stores the notification's lists by reference, and Clear
 * empties those same lists in place.
 */
using Protocols;
using System.Collections.Generic;
using StaticData;

/// <summary>
/// 每日活动
/// </summary>
public class DailyActivityData
{
    /// <summary>
    /// 活动ID
    /// </summary>
    public int ActivityId
    {
        get;
        set;
    }

    /// <summary>
    /// 每日重置时间
    /// </summary>
    public int ResetTimeHour
    {
        get;
        set;
    }

    /// <summary>
    /// 奖励宝箱（索引 0-3）
    /// </summary>
    public List<DailyActivityChest> Chests
    {
        get;
        set;
    }

    /// <summary>
    /// 奖励目标列表界面索引与服务器配置对应关系(0-9）
    /// </summary>
    public List<DailyActivityConf> TargetConfs
    {
        get;
        set;
    }

    /// <summary>
    /// 当前活跃度
    /// </summary>
    public int CurActivityPoints
    {
        get;
        set;
    }

    /// <summary>
    /// 列表界面对应已完成次数列表（索引 0-9）
    /// </summary>
    public List<int> CompletedTargetTimes
    {
        get;
        set;
    }

    /// <summary>
    /// 列表界面对应已完成最大次数列表（索引 0-9）
    /// </summary>
    public List<int> CompletedTargetMaxTimes
    {
        get;
        set;
    }

    public void Init(PlayerActivityDailyActivityStateNtf ntf)
    {
        ActivityId = ntf.activityId;
        // Only the hour of beginTime is kept; for example, a begin time of 05:30 gives 5.
        ResetTimeHour = ntf.beginTime.Hour;
        // The list is stored by reference, not copied, so Clear below also empties the list held
        // by the notification object.
        Chests = ntf.chests;
        TargetConfs = ntf.targetConfs;
        CurActivityPoints = ntf.curActivityPoints;
        CompletedTargetTimes = ntf.completedTargetTimes;
        CompletedTargetMaxTimes = ntf.completedTargetMaxTimes;
    }

    /// <summary>
    /// Only Chests and TargetConfs are emptied. Points and completion counts keep their last values
    /// until the next Init.
    /// </summary>
    public void Clear()
    {
        if (Chests != null)
        {
            Chests.Clear();
        }
        if (TargetConfs != null)
        {
            TargetConfs.Clear();
        }
    }
}
