/*
 * Turns a protocol achievement record into display data. Progress, completion flag and date come
 * from the record, while text, type, priority, goal count, medal and rewards come from the static
 * achievement table. Rewards are parsed first from the player's sex-specific item string, then
 * from the resource string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementUnit
{
    public int count;
    public int totalCount;
    public Protocols.EAchievementFlag flag;
    public DateTime completeDate = DateTime.MaxValue;
    public int rewardPoint;
    public string desc = string.Empty;
    public List<CommonItemInfo> rewards = new List<CommonItemInfo>();
    public AchievementType achievementType = AchievementType.Max;
    public int priority;
    public string achievementName;
    public int medalId;
    public int achievementId;

    public AchievementUnit(Protocols.AchievementItem item)
    {
        this.flag = item.flag;
        this.count = item.count;
        this.completeDate = item.complete_date;
        // An unknown id is logged and leaves the table fields at their defaults: achievementId
        // stays 0, achievementType stays Max and rewards stays empty. A null entry is handled the
        // same way after its own log.
        if (AchievementLogic.Instance.AchievementStaticDic.ContainsKey(item.Id))
        {
            StaticData.AchievementEntry entry = AchievementLogic.Instance.AchievementStaticDic[item.Id];
            if (null == entry)
            {
                GlobalFunc.LogError("can not find AchievementEntry by id: " + item.Id);
                return;
            }

            this.desc = entry.Desc;
            this.rewardPoint = entry.RewardPoint;
            this.achievementType = (AchievementType)entry.CountType;
            this.priority = entry.Priority;
            this.totalCount = entry.Param;
            this.achievementName = entry.Name;
            this.medalId = entry.Medal;
            this.achievementId = entry.Id;

            string rewardStr = entry.MaleReward;
            // Any sex other than Male reads FemaleReward.
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex != Protocols.ESex.Male)
            {
                rewardStr = entry.FemaleReward;
            }

            if (!string.IsNullOrEmpty(rewardStr))
            {
                // Only spaces are trimmed. Segments are separated by '|', and each holds item id,
                // count and left time: "1001,2,0|1002,1,3600" gives two rewards. A segment without
                // exactly three fields is logged and skipped, while a non-numeric field makes
                // int.Parse throw.
                rewardStr = rewardStr.TrimStart(' ');
                rewardStr = rewardStr.TrimEnd(' ');
                if (!string.IsNullOrEmpty(rewardStr))
                {
                    string[] arrayAwardInfo = rewardStr.Split('|');
                    for (int index = 0; index < arrayAwardInfo.Length; index++)
                    {
                        string[] itemInfo = arrayAwardInfo[index].Split(',');
                        if (itemInfo.Length != 3)
                        {
                            GlobalFunc.LogError("achievement xlsl reward param is error");
                            continue;
                        }

                        CommonItemInfo rewardItem = new CommonItemInfo
                        {
                            ItemId = int.Parse(itemInfo[0]),
                            Count = int.Parse(itemInfo[1]),
                            LeftTime = int.Parse(itemInfo[2])
                        };
                        rewards.Add(rewardItem);
                    }
                }
            }

            // Resource rewards are id,count pairs with no left time, such as "1,500". They are
            // added after the item rewards, whatever the player's sex.
            string rewardResource = entry.RewardResource;
            if (!string.IsNullOrEmpty(rewardResource))
            {
                string[] arrayResourceAward = rewardResource.Split('|');
                for (int index = 0; index < arrayResourceAward.Length; index++)
                {
                    string[] resourceAward = arrayResourceAward[index].Split(',');
                    if (resourceAward.Length != 2)
                    {
                        GlobalFunc.LogError("achievement xlsl reward param is error: " + rewardResource);
                        continue;
                    }

                    CommonItemInfo resourceItem = new CommonItemInfo
                    {
                        ItemId = int.Parse(resourceAward[0]),
                        Count = int.Parse(resourceAward[1])
                    };
                    rewards.Add(resourceItem);
                }
            }
        }
        else
        {
            GlobalFunc.LogError("achievement id is not exist: " + item.Id);
        }
    }
}
