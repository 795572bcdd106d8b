/*
 * Holds the simulated-shopping activity's progress and reads its targets from the
 * ShoppingStreetConf static table. ReFresh stores the notification and starts a countdown to the
 * next target. The countdown is the next target's total time minus the time already spent, and the
 * getter counts it down in real time. The lookups rebuild the config map from the static data on
 * every call.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 模拟逛街
/// </summary>
public class ShoppingStreetData
{
    public int ActivityId { get; set; }

    public int TargetId { get; set; }

    public double TotalShoppingTimeMs { get; set; }

    public ShoppingStreetStatus ClaimStatus { get; set; }    

    /// <summary>
    /// Rebuilt on each read, so a method that reads it several times walks the static table several
    /// times. A duplicate id keeps the first config and logs an error.
    /// </summary>
    private Dictionary<int, ShoppingStreetConf> ShoppingStreetDic
    {
        get
        {
            var dic = new Dictionary<int, ShoppingStreetConf>();
            var enumerator = StaticDataVisitor.Instance.GetDataEnumerator<ShoppingStreetConf>();
            foreach (object item in enumerator)
            {
                ShoppingStreetConf conf = item as ShoppingStreetConf;
                if (conf != null)
                {
                    if (!dic.ContainsKey(conf.Id))
                    {
                        dic.Add(conf.Id, conf);
                    }
                    else
                    {
                        GlobalFunc.LogError("Two ShoppingStreetConf has same id !");
                    }

                }
            }

            return dic;
        }
    }

    /// <summary>
    /// Seconds left when the countdown was set; m_StartTime records when, on Unity's
    /// realtimeSinceStartup clock.
    /// </summary>
    private float m_CountDownTime;
    private float m_StartTime;
    public float CountDownTime
    {
        get
        {
            float nowTime = Time.realtimeSinceStartup;
            // Subtracts the real time elapsed since the setter ran, clamped at 0. For example, 600
            // set at 100 s and read at 250 s gives 450.
            float time = m_CountDownTime - (nowTime - m_StartTime);
            if (time <= 0)
            {
                time = 0;
            }
            return time;
        }

        set
        {
            m_CountDownTime = value;
            m_StartTime = Time.realtimeSinceStartup;
        }
    }

    public void ReFresh(PlayerActivityShoppingStreetStateNtf ntf)
    {
        ActivityId = ntf.activityId;
        TargetId = ntf.targetId;
        ClaimStatus = ntf.claimStatus;
        TotalShoppingTimeMs = ntf.totalShoppingTimeMs;
        // The target after the current one sets the goal. If its TotalShoppingTime gives 600 and
        // 150000 ms have been spent, the countdown starts at 600 - 150 = 450. A missing next
        // target gives 0 - 150, which the getter shows as 0.
        CountDownTime = (GetTotalShoppingTime(ntf.targetId + 1) - (float)(TotalShoppingTimeMs / 1000));

    }

    public List<GameItemBase> GetItemList(int targetId, ESex sex)
    {
        if (ShoppingStreetDic.ContainsKey(targetId))
        {
            // Normal rewards are picked by sex from the male/female pair; RewardResource is then
            // appended, passed as both arguments so it is the same for either sex.
            List<GameItemBase> itembaseList = Protocols.RewardItem.CreateAndFill(ShoppingStreetDic[targetId].MaleRewardItem, ShoppingStreetDic[targetId].FemaleRewardItem).GetRewardItems(sex);
            if (ShoppingStreetDic[targetId].RewardResource != null)
            {
                itembaseList.AddRange(Protocols.RewardItem.CreateAndFill(ShoppingStreetDic[targetId].RewardResource, ShoppingStreetDic[targetId].RewardResource).GetRewardItems(sex));

            }

            return itembaseList;
        }

        GlobalFunc.LogError("there is not this id");
        return null;

    }

    public int GetTotalShoppingTime(int targetId)
    {
        if (ShoppingStreetDic.ContainsKey(targetId))
        {
            // The config value is multiplied by 60 so it matches the seconds derived from
            // TotalShoppingTimeMs in ReFresh.
            return ShoppingStreetDic[targetId].TotalShoppingTime * 60;
        }

        return 0;
    }

    public int GetStayTime(int targetId)
    {
        if (ShoppingStreetDic.ContainsKey(targetId))
        {
            return ShoppingStreetDic[targetId].StayTime * 60;
        }

        return 0;
    }

    public int GetTargetCount()
    {
        return ShoppingStreetDic.Count;
    }

    /// <summary>
    /// Position of the id in the rebuilt map's enumeration order, or -1 when the id is absent.
    /// </summary>
    public int GetTargetIndex(int TargetId)
    {
        List<int> listKeys = new List<int>(ShoppingStreetDic.Keys);
        return listKeys.IndexOf(TargetId);
    }
}
