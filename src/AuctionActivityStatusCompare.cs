/*
 * Orders auction activity statuses for List.Sort. Activities that end earlier come first. When two
 * end at the same time, a config whose Sex equals the main player's comes first, then the lower
 * config Id. End times come from the static activity data and config rows from AuctionLogic, so
 * both must be loaded before sorting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AuctionActivityStatusCompare : IComparer<Protocols.PlayerActivityStatus>
{
    public int Compare(Protocols.PlayerActivityStatus status1, Protocols.PlayerActivityStatus status2)
    {
        StaticData.ActivityStaticData data1 = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(status1.activityId);
        StaticData.ActivityStaticData data2 = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(status2.activityId);
        // If the first activity has no static data it sorts first, even when the second is also
        // missing. The second is only checked after that.
        if (data1 == null)
        {
            GlobalFunc.LogError("this activity is not exist: " + status1.activityId);
            return -1;
        }
        else if (data2 == null)
        {
            GlobalFunc.LogError("this activity is not exist: " + status2.activityId);
            return 1;
        }
        DateTime dt1 = DateTime.Parse(data1.EndTime);
        DateTime dt2 = DateTime.Parse(data2.EndTime);
        if (dt1.CompareTo(dt2) == -1)
        {
            return -1;
        }
        else if (dt1.CompareTo(dt2) == 0)
        {
            // The player's sex enum is cast to int so it can be compared with the integer Sex
            // column of each config.
            Protocols.ESex sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
            int curServerSex = (int)sex;
            StaticData.AuctionConf config1 = AuctionLogic.Instance.GetAuctionConfig(data1.ActivityId);
            StaticData.AuctionConf config2 = AuctionLogic.Instance.GetAuctionConfig(data2.ActivityId);
            // Two matching entries fall back to config Id order, and so do two entries where
            // neither matches.
            if (config1.Sex == curServerSex && config2.Sex == curServerSex)
            {
                return config1.Id - config2.Id;
            }
            else if (config1.Sex == curServerSex)
            {
                return -1;
            }
            else if (config2.Sex == curServerSex)
            {
                return 1;
            }
            else
            {
                return config1.Id - config2.Id;
            }
        }
        // Reached only when the first end time is later, so an 20:00 end against an 18:00 end puts
        // the first entry after the second.
        return 1;
    }
}  
