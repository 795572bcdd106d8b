/*
 * Lazily created singleton that caches two static data tables and answers filtered queries on
 * them. Costume and ornament entries are keyed by goods id, and showcase entries by showcase id.
 * Load must run before any query, since both dictionaries start empty and each loader clears and
 * refills its own. Costume queries filter by sex, level, item group and shelf time, then sort by
 * priority. Showcase queries filter by sex and level, then sort ids ascending.
 */
using System;
using System.Collections.Generic;
using StaticData;
using Protocols;

public class ExhibitionData
{
    private static ExhibitionData m_ExhibitionData;
    public static ExhibitionData Instance
    {
        get
        {
            if (m_ExhibitionData == null)
            {
                m_ExhibitionData = new ExhibitionData();
            }
            return m_ExhibitionData;
        }
    }

    /// <summary>
    /// Holds only entries that were on the shelf at load time. GetCtmOrmtList checks the time again
    /// on each query, so entries that went off the shelf since loading drop out.
    /// </summary>
    private Dictionary<int, CostumeOrnament> m_ExhibitionList = new Dictionary<int, CostumeOrnament>();
    private Dictionary<int, Boutique> m_BoutiqueList = new Dictionary<int, Boutique>();


    /// <summary>
    /// Calling this again replaces both tables with fresh data.
    /// </summary>
    public void Load()
    {
        LoadCtmOrmt();
        LoadBoutique();
    }

    public List<CostumeOrnament> GetCtmOrmtList(ESex sex, EExhibitionLevel level,
        EExhibitonGroupType type)
    {
        // A level or type of None returns an empty list instead of matching anything.
        if (level == EExhibitionLevel.None
            || type == EExhibitonGroupType.None)
        {
            GlobalFunc.LogError("param is error");
            return new List<CostumeOrnament>();
        }

        List<CostumeOrnament> allList =
            new List<CostumeOrnament>(m_ExhibitionList.Values);
        List<CostumeOrnament> resList = new List<CostumeOrnament>();
        for (int i = 0; i < allList.Count; i++)
        {
            CostumeOrnament conf = allList[i];
            // An entry with sex None shows for either sex.
            if (conf.Sex == (int)ESex.None || conf.Sex == (int)sex)
            {
                if (conf.ExhibitTypeId == (int)level &&
                    GetGroupType(conf.GoodsId) == type &&
                    CheckTime(conf.OnShelfTime, conf.OffShelfTime))
                {
                    resList.Add(conf);
                }
            }
        }
        // Lower Priority comes first; for example, priorities 3, 1, 2 come out as 1, 2, 3.
        resList.Sort((CostumeOrnament a1, CostumeOrnament a2) =>
        {
            return a1.Priority - a2.Priority;
        });
        return resList;
    }

    public Boutique GetBoutiqueById(int id)
    {
        // The dictionary indexer throws KeyNotFoundException when the id was not loaded.
        return m_BoutiqueList[id];
    }

    public List<int> GetBoutiqueIdList(ESex sex, EExhibitionLevel level)
    {
        List<int> resList = new List<int>();
        foreach (KeyValuePair<int, Boutique> pair in m_BoutiqueList)
        {
            if (pair.Value.Sex == (int)ESex.None || pair.Value.Sex == (int)sex)
            {
                if (pair.Value.ExhibitTypeId == (int)level)
                {
                    resList.Add(pair.Key);
                }
            }
        }
        // Ids come out in ascending order; for example, 30, 10, 20 become 10, 20, 30.
        resList.Sort((int a1, int a2) =>
        {
            return a1 > a2 ? 1 : -1;
        });
        return resList;
    }


    public List<int> ParseEquipString(string equipStr)
    {
        // Null or empty input gives an empty list.
        if (string.IsNullOrEmpty(equipStr))
        {
            return new List<int>();
        }

        List<int> resList = new List<int>();
        // "12,7,30" becomes [12, 7, 30]. int.Parse throws on any part that is not a whole number,
        // including the empty part in "1,,2".
        string[] strArr = equipStr.Split(',');
        for (int i = 0; i < strArr.Length; i++)
        {
            resList.Add(int.Parse(strArr[i]));
        }
        return resList;
    }

    /// <summary>
    /// Maps an item to its showcase group: clothes to Cloth, accessories or jewellery to Ornaments,
    /// and unknown ids or any other kind to None. GetCtmOrmtList rejects None up front, so those
    /// items never match.
    /// </summary>
    private EExhibitonGroupType GetGroupType(int itemId)
    {
        ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
        if (itemData == null)
        {
            return EExhibitonGroupType.None;
        }

        if (itemData.IsCloth())
        {
            return EExhibitonGroupType.Cloth;
        }
        else if (itemData.IsAccessory() || itemData.IsJewelry())
        {
            return EExhibitonGroupType.Ornaments;
        }
        else
        {
            return EExhibitonGroupType.None;
        }
    }

    private void LoadBoutique()
    {
        m_BoutiqueList.Clear();
        System.Collections.IEnumerator iterator = StaticDataVisitor.Instance.GetDataEnumerator
            <StaticData.Boutique>().GetEnumerator();
        while (iterator.MoveNext())
        {
            Boutique conf = iterator.Current as Boutique;
            if (conf == null)
            {
                continue;
            }
            // When an id repeats, the first entry is kept and the later one is only logged.
            if (!m_BoutiqueList.ContainsKey(conf.BoutiqueId))
            {
                m_BoutiqueList.Add(conf.BoutiqueId, conf);
            }
            else
            {
                GlobalFunc.LogError("Two Boutique has same id !");
            }
        }
    }

    private void LoadCtmOrmt()
    {
        m_ExhibitionList.Clear();
        System.Collections.IEnumerator iterator = StaticDataVisitor.Instance.GetDataEnumerator
            <StaticData.CostumeOrnament>().GetEnumerator();
        while (iterator.MoveNext())
        {
            CostumeOrnament conf = iterator.Current as CostumeOrnament;
            if (conf == null)
            {
                continue;
            }
            // An entry that is off the shelf at load time is skipped without claiming its goods
            // id, so a later entry with the same id can still be added.
            if (!m_ExhibitionList.ContainsKey(conf.GoodsId))
            {
                if (CheckTime(conf.OnShelfTime, conf.OffShelfTime))
                {
                    m_ExhibitionList.Add(conf.GoodsId, conf);
                }
            }
            else
            {
                GlobalFunc.LogError("Two CtmOrmt has same id !" + conf.GoodsId);
            }
        }
    }

    public bool CheckTime(string beginTimeStr, string endTimStr)
    {
        // When either bound is missing, the entry counts as always on the shelf.
        if (string.IsNullOrEmpty(beginTimeStr) || string.IsNullOrEmpty(endTimStr))
        {
            return true;
        }

        DateTime curTime = ServerTime.Instance.CurServerTime;
        DateTime beginTime = DateTime.Parse(beginTimeStr);
        DateTime endTime = DateTime.Parse(endTimStr);
        // Both comparisons are strict, so a server time exactly equal to either bound counts as
        // off the shelf. DateTime.Parse throws on text it cannot read.
        if (curTime.CompareTo(beginTime) > 0 && curTime.CompareTo(endTime) < 0)
        {
            return true;
        }
        return false;
    }
}
