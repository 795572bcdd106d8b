/*
 * Plain holder for star-dance activity state: time window, light bottles, star light amounts,
 * gravitation and the time the star light runs out. Other code fills all of it, since the class
 * has no refresh method.
 */
using Protocols;
using System.Collections.Generic;
using System;
using StaticData;

/// <summary>
/// 星光之舞
/// </summary>
public class StarDanceData
{
    public StarDanceData()
    {
    }

    public System.DateTime BeginTime { get; set; }

    public System.DateTime EndTime { get; set; }

    public List<StarLightBottleInfo> Bottles { get; set; }

    public int CurStarLight { get; set; }

    public int MaxStarLight { get; set; }

    public int CurGravitation { get; set; }

    public DateTime StarEmptyTime { get; set; }

    /// <summary>
    /// Empty by design, as its inner comment explains.
    /// </summary>
    public void Clear()
    {
        // P.S. 清除仅在离开该活动界面时做，因此，ActivityConf_********.xml 不清除。
    }


}
