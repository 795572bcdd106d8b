/*
 * Answers level-up reward questions from the LevelUpRewardConf table. It says whether a level is
 * configured, gives the common and VIP rewards for a level or for the next configured level, gives
 * the next level number, and parses a level's description lines. Every query goes through
 * StaticDataDic, which builds a new level-keyed dictionary on each access, so methods that read it
 * several times build it several times. The "next" queries sort the configured levels in ascending
 * order and take the entry one past the given level, so configured levels need not be consecutive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;

public class UpgradeAwardsData
{
    private static UpgradeAwardsData m_data;

    public UpgradeAwardsData()
    {
        ForceDisplay = false;
        NetError = false;
    }

    public bool ForceDisplay { get; set; }

    public bool NetError { get; set; }

    public static UpgradeAwardsData Instance
    {
        // Created on first access and kept afterwards. Nothing in this class resets it.
        get { return m_data ?? (m_data = new UpgradeAwardsData()); }
    }

    /// <summary>
    ///     所有配置表查询接口
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, LevelUpRewardConf> StaticDataDic
    {
        get
        {
            // A new dictionary is built on every get. If two rows share a Level, the first is kept
            // and an error is logged.
            Dictionary<int, LevelUpRewardConf> dic = new Dictionary<int, LevelUpRewardConf>();
            IEnumerable arrayEnum = StaticDataVisitor.Instance.GetDataEnumerator<LevelUpRewardConf>();
            IEnumerator enumerator = arrayEnum.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Entries that are not LevelUpRewardConf are skipped.
                LevelUpRewardConf vo = enumerator.Current as LevelUpRewardConf;
                if (vo != null)
                {
                    if (!dic.ContainsKey(vo.Level))
                    {
                        dic.Add(vo.Level, vo);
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

    public bool IsExistLevel(int level)
    {
        // A linear scan over a freshly built dictionary, with the same result as ContainsKey.
        foreach (var keyValuePair in StaticDataDic)
        {
            if (keyValuePair.Key == level)
            {
                return true;
            }
        }
        return false;
    }

    public List<GameItemBase> GetCommonRewards(int level, ESex sex)
    {
        List<GameItemBase> award = null;
        foreach (KeyValuePair<int, LevelUpRewardConf> keyValuePair in StaticDataDic)
        {
            if (keyValuePair.Key == level)
            {
                // The male and female reward fields go in as the two arguments, and sex is passed
                // on to GetRewardItems.
                award = RewardItem.CreateAndFill(keyValuePair.Value.MaleRewardItem,
                                                         keyValuePair.Value.FemaleRewardItem).GetRewardItems(sex);
                // When present, the resource reward is appended after the item rewards, and it
                // fills both argument slots. A level with no row gives null.
                if (keyValuePair.Value.ResourceReward != null)
                {
                    award.AddRange(RewardItem.CreateAndFill(keyValuePair.Value.ResourceReward, keyValuePair.Value.ResourceReward).GetRewardItems(sex));
                }
                return award;
            }
        }
        return null;
    }
    public List<GameItemBase> GetVipRewards(int level, ESex sex)
    {
        List<GameItemBase> award = null;
        foreach (KeyValuePair<int, LevelUpRewardConf> keyValuePair in StaticDataDic)
        {
            if (keyValuePair.Key == level)
            {
                award = RewardItem.CreateAndFill(keyValuePair.Value.VipMaleRewardItem,
                                                         keyValuePair.Value.VipFemaleRewardItem).GetRewardItems(sex);
                if (keyValuePair.Value.VipResourceReward != null)
                {
                    award.AddRange(RewardItem.CreateAndFill(keyValuePair.Value.VipResourceReward, keyValuePair.Value.VipResourceReward).GetRewardItems(sex));
                }
                return award;
            }
        }
        return null;
    }
    public List<GameItemBase> GetNextVipRewards(int level, ESex sex)
    {
        List<GameItemBase> award = null;
        // Each StaticDataDic access in this method builds the dictionary again, including four
        // times when the next level is found.
        List<int> levelList = new List<int>(StaticDataDic.Keys);
        levelList.Sort(SortLevel);
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i] == level)
            {
                // Example with levels 10, 20 and 30: level 20 gives the VIP rewards of 30, while
                // level 30 or an unconfigured level 25 gives null.
                if (i + 1 < levelList.Count)
                {
                    award = RewardItem.CreateAndFill(StaticDataDic[levelList[i + 1]].VipMaleRewardItem, StaticDataDic[levelList[i + 1]].VipFemaleRewardItem).GetRewardItems(sex);
                    if (StaticDataDic[levelList[i + 1]].VipResourceReward != null)
                    {
                        award.AddRange(RewardItem.CreateAndFill(StaticDataDic[levelList[i + 1]].VipResourceReward, StaticDataDic[levelList[i + 1]].VipResourceReward).GetRewardItems(sex));
                    }
                    return award;
                }
                else
                {
                    return null;
                }
            }
        }
        return null;
    }

    public List<GameItemBase> GetNextCommonRewards(int level, ESex sex)
    {
        List<int> levelList = new List<int>(StaticDataDic.Keys);
        levelList.Sort(SortLevel);
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i] == level)
            {
                if (i + 1 < levelList.Count)
                {
                    // Same lookup as the VIP version, but with the common reward fields of the
                    // next configured level.
                    var award = RewardItem.CreateAndFill(StaticDataDic[levelList[i + 1]].MaleRewardItem, StaticDataDic[levelList[i + 1]].FemaleRewardItem).GetRewardItems(sex);
                    if (StaticDataDic[levelList[i + 1]].ResourceReward != null)
                    {
                        award.AddRange(RewardItem.CreateAndFill(StaticDataDic[levelList[i + 1]].ResourceReward, StaticDataDic[levelList[i + 1]].ResourceReward).GetRewardItems(sex));
                    }
                    return award;
                }
                else
                {
                    return null;
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Example with levels 5, 10 and 20: 10 gives 20, 20 gives -1 because it is the highest, and 7
    /// gives -1 because it is not configured.
    /// </summary>
    public int GetNextLevel(int level)
    {
        List<int> levelList = new List<int>(StaticDataDic.Keys);
        levelList.Sort(SortLevel);
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i] == level)
            {
                if (i + 1 < levelList.Count)
                {
                    return levelList[i + 1];
                }
                else
                {
                    return -1;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Ascending comparison used to sort level lists.
    /// </summary>
    public int SortLevel(int level1, int level2)
    {
        if (level1 < level2)
        {
            return -1;
        }
        if (level1 == level2)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// 根据等级查询升级描述信息
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public List<UpgradeLevelDescInfo> GetDescInfoListByLevel(int level)
    {
        // Always returns a list. It is empty when the level has no row or its description is
        // empty.
        List<UpgradeLevelDescInfo> result = new List<UpgradeLevelDescInfo>();

        if (StaticDataDic.ContainsKey(level))
        {
            string descStr = StaticDataDic[level].LevelDesc;
            if (!string.IsNullOrEmpty(descStr))
            {
                // Entries are separated by '|' and each has three ',' fields: a type number, a
                // title and the content. For example "1,A,B|2,C,D" gives two entries, and empty
                // segments from a trailing '|' are skipped.
                string[] strArray = descStr.Split(new char[] { '|' });

                for (int i = 0; i < strArray.Length; i++)
                {
                    if (!string.IsNullOrEmpty(strArray[i]))
                    {
                        string[] strItemArray = strArray[i].Split(new char[] { ',' });
                        // Entries with any other field count are logged and skipped, so a comma
                        // inside the title or content drops that entry.
                        if (strItemArray.Length != 3)
                        {
                            GlobalFunc.LogError("UpgradeLevelDescInfo Error !:" + strArray[i] + "  level:" + level);
                        }
                        else
                        {
                            UpgradeLevelDescInfo vo = new UpgradeLevelDescInfo();
                            // int.Parse throws on a non-numeric type field, which ends the whole
                            // call with no list returned.
                            vo.DescType = (EUpgradeDescType)int.Parse(strItemArray[0]);
                            vo.Title = strItemArray[1];
                            vo.Content = strItemArray[2];
                            result.Add(vo);
                        }
                    }
                }
            }
        }
        
        return result;
    }
}
