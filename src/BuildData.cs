/*
 * Loads and indexes the production and jewel tables from StaticDataVisitor and answers lookups on
 * them. LoadHalosData clears and refills every dictionary, so lookups return null or 0 until it
 * has run and reflect only the latest load. It builds three views: enabled produce types grouped
 * by resource type and tag type; produce items by id and as ordered id lists per tag type and
 * goods type; and jewels by id, with StoneNode links that tie each jewel to the item it needs and
 * back.
 */
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BuildData
{
    private static BuildData s_BuildData;

    public readonly int s_MaxHalosLevel = 3;

    private Dictionary<int, ProduceItemConf> m_ProduceItemConfDic = new Dictionary<int, ProduceItemConf>();

    /// <summary>
    /// Tag type to goods type to item ids in table order; list position plus one is the level used
    /// by GetItemIdByHalosTypeAndLevel.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<int>>> m_TagToGoodsTypeDic = new Dictionary<int, Dictionary<int, List<int>>>();

    private Dictionary<int, JewelConf> m_JewelConfDic = new Dictionary<int, JewelConf>();

    /// <summary>
    /// Keyed by item id; a node may exist only as a parent link, created when another jewel names
    /// this id as its requirement.
    /// </summary>
    private Dictionary<int, StoneNode> m_IdToRelationDic = new Dictionary<int, StoneNode>();

    /// <summary>
    /// Resource type to tag type to the enabled produce type config.
    /// </summary>
    private Dictionary<int, Dictionary<int, ProduceTypeConf>> m_TagDic = new Dictionary<int, Dictionary<int, ProduceTypeConf>>();

    public static BuildData Instance
    {
        get
        {
            if (BuildData.s_BuildData == null)
            {
                BuildData.s_BuildData = new BuildData();
            }
            return BuildData.s_BuildData;
        }
    }

    /// <summary>
    /// These properties return the live dictionaries themselves, so changes made by callers alter
    /// the loaded data.
    /// </summary>
    public Dictionary<int, ProduceItemConf> HalosConfDic
    {
        get
        {
            return this.m_ProduceItemConfDic;
        }
    }

    public Dictionary<int, Dictionary<int, ProduceTypeConf>> ResToTagDic
    {
        get
        {
            return this.m_TagDic;
        }
    }

    public Dictionary<int, Dictionary<int, List<int>>> TagToGoodsTypeDic
    {
        get
        {
            return this.m_TagToGoodsTypeDic;
        }
    }

    public ProduceItemConf GetHalosConfById(int itemId)
    {
        if (this.m_ProduceItemConfDic.ContainsKey(itemId))
        {
            return this.m_ProduceItemConfDic[itemId];
        }
        return null;
    }

    /// <summary>
    /// Level is 1-based into the goods type's id list: for a list of three ids, level 2 returns the
    /// second id and level 0 or 4 returns 0. A missing tag type or goods type also returns 0.
    /// </summary>
    public int GetItemIdByHalosTypeAndLevel(int tagType, int halosType, int level)
    {
        if (this.m_TagToGoodsTypeDic.ContainsKey(tagType))
        {
            Dictionary<int, List<int>> goodsTypeDic = this.m_TagToGoodsTypeDic[tagType];
            if (goodsTypeDic.ContainsKey(halosType))
            {
                if (level >= 1 && goodsTypeDic[halosType].Count >= level)
                {
                    return goodsTypeDic[halosType][level - 1];
                }
                return 0;
            }
            else
            {
                return 0;
            }
        }
        else
        {
            return 0;
        }
    }

    public JewelConf GetJewelConfByItemId(int itemId)
    {
        if (this.m_JewelConfDic.ContainsKey(itemId))
        {
            return this.m_JewelConfDic[itemId];
        }
        return null;
    }

    /// <summary>
    /// Scans every jewel on each call; a level with no match gives an empty list.
    /// </summary>
    public List<JewelConf> GetJewelConfListByLevel(int level)
    {
        List<JewelConf> result = new List<JewelConf>();
        List<JewelConf> allJewels = new List<JewelConf>(this.m_JewelConfDic.Values);
        for (int i = 0; i < allJewels.Count; i++)
        {
            if (allJewels[i].JewelLevel == level)
            {
                result.Add(allJewels[i]);
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a new list, so callers may sort or trim it without touching the dictionary; its
    /// order follows the dictionary's enumeration.
    /// </summary>
    public List<JewelConf> GetJewelList()
    {
        List<JewelConf> result = new List<JewelConf>();
        List<JewelConf> allJewels = new List<JewelConf>(this.m_JewelConfDic.Values);
        result.AddRange(allJewels);
        return result;
    }

    public StoneNode GetNodeByItemId(int itemId)
    {
        if (this.m_IdToRelationDic.ContainsKey(itemId))
        {
            return this.m_IdToRelationDic[itemId];
        }
        return null;
    }

    public void LoadHalosData()
    {
        // Every index is cleared first, so a reload does not mix old and new rows.
        this.m_ProduceItemConfDic.Clear();
        this.m_JewelConfDic.Clear();
        this.m_TagToGoodsTypeDic.Clear();
        this.m_TagDic.Clear();
        this.m_IdToRelationDic.Clear();
        IEnumerable dataEnumerator = StaticDataVisitor.Instance.GetDataEnumerator<ProduceTypeConf>();
        IEnumerator enumerator = dataEnumerator.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ProduceTypeConf produceTypeConf = enumerator.Current as ProduceTypeConf;
            if (produceTypeConf != null)
            {
                // Rows with OnOff of zero or below are skipped entirely.
                if (produceTypeConf.OnOff > 0)
                {
                    // For a resource type already seen, the first row with each tag type wins and
                    // later duplicates are only logged.
                    if (this.m_TagDic.ContainsKey(produceTypeConf.ResType))
                    {
                        Dictionary<int, ProduceTypeConf> tagConfDic = this.m_TagDic[produceTypeConf.ResType];
                        if (!tagConfDic.ContainsKey(produceTypeConf.TagType))
                        {
                            tagConfDic.Add(produceTypeConf.TagType, produceTypeConf);
                        }
                        else
                        {
                            GlobalFunc.LogError("ProduceTypeConf has same tagType " + produceTypeConf.TagType);
                        }
                    }
                    else
                    {
                        Dictionary<int, ProduceTypeConf> newTagConfDic = new Dictionary<int, ProduceTypeConf>();
                        newTagConfDic.Add(produceTypeConf.TagType, produceTypeConf);
                        this.m_TagDic.Add(produceTypeConf.ResType, newTagConfDic);
                    }
                }
            }
        }
        dataEnumerator = StaticDataVisitor.Instance.GetDataEnumerator<ProduceItemConf>();
        enumerator = dataEnumerator.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ProduceItemConf produceItemConf = enumerator.Current as ProduceItemConf;
            if (produceItemConf != null)
            {
                // A duplicate item id keeps the first config and logs, yet the id still reaches
                // its tag and goods type list below.
                if (!this.m_ProduceItemConfDic.ContainsKey(produceItemConf.ItemId))
                {
                    this.m_ProduceItemConfDic.Add(produceItemConf.ItemId, produceItemConf);
                }
                else
                {
                    GlobalFunc.LogError("Two HalosConf has same id !" + produceItemConf.ItemId);
                }
                if (this.m_TagToGoodsTypeDic.ContainsKey(produceItemConf.TagType))
                {
                    Dictionary<int, List<int>> goodsTypeDic = this.m_TagToGoodsTypeDic[produceItemConf.TagType];
                    if (goodsTypeDic.ContainsKey(produceItemConf.GoodsType))
                    {
                        // Contains keeps each id once per list, so level order is the order in
                        // which ids first appear in the table.
                        if (!goodsTypeDic[produceItemConf.GoodsType].Contains(produceItemConf.ItemId))
                        {
                            goodsTypeDic[produceItemConf.GoodsType].Add(produceItemConf.ItemId);
                        }
                    }
                    else
                    {
                        List<int> itemIdList = new List<int>();
                        itemIdList.Add(produceItemConf.ItemId);
                        goodsTypeDic.Add(produceItemConf.GoodsType, itemIdList);
                    }
                }
                else
                {
                    Dictionary<int, List<int>> newGoodsTypeDic = new Dictionary<int, List<int>>();
                    List<int> newItemIdList = new List<int>();
                    newItemIdList.Add(produceItemConf.ItemId);
                    newGoodsTypeDic.Add(produceItemConf.GoodsType, newItemIdList);
                    this.m_TagToGoodsTypeDic.Add(produceItemConf.TagType, newGoodsTypeDic);
                }
            }
        }
        dataEnumerator = StaticDataVisitor.Instance.GetDataEnumerator<JewelConf>();
        enumerator = dataEnumerator.GetEnumerator();
        while (enumerator.MoveNext())
        {
            JewelConf jewelConf = enumerator.Current as JewelConf;
            if (jewelConf != null)
            {
                if (!this.m_JewelConfDic.ContainsKey(jewelConf.ItemId))
                {
                    this.m_JewelConfDic.Add(jewelConf.ItemId, jewelConf);
                }
                else
                {
                    GlobalFunc.LogError("Two JewelConf has same id !" + jewelConf.ItemId);
                }
            }
            // Only jewels above level zero take part in the upgrade links.
            if (jewelConf.JewelLevel > 0)
            {
                int itemId = jewelConf.ItemId;
                if (!this.m_IdToRelationDic.ContainsKey(itemId))
                {
                    StoneNode stoneNode = new StoneNode();
                    // NeedItem holds two comma-separated integers, the required item id and then
                    // the count; for "501,3" the node gets needId 501 and needCount 3. int.Parse
                    // throws FormatException on a non-numeric token, which aborts the rest of the
                    // load.
                    if (!string.IsNullOrEmpty(jewelConf.NeedItem))
                    {
                        string[] tokens = jewelConf.NeedItem.Split(new char[]
                        {
                            ','
                        });
                        int[] values = tokens.Select(delegate(string token)
                        {
                            return int.Parse(token);
                        }).ToArray<int>();
                        if (values.Length == 2)
                        {
                            stoneNode.needCount = values[1];
                            stoneNode.needId = values[0];
                            this.m_IdToRelationDic.Add(itemId, stoneNode);
                        }
                        // The required item's node is created if absent and given ParentId set to
                        // this jewel, so links can be walked down by needId and up by ParentId.
                        if (!this.m_IdToRelationDic.ContainsKey(stoneNode.needId))
                        {
                            StoneNode childNode = new StoneNode();
                            childNode.ParentId = itemId;
                            this.m_IdToRelationDic.Add(stoneNode.needId, childNode);
                        }
                        else
                        {
                            StoneNode childNode = this.m_IdToRelationDic[stoneNode.needId];
                            childNode.ParentId = itemId;
                        }
                    }
                }
                else
                {
                    // The node already exists when an earlier jewel named this id as its
                    // requirement. Its need fields are filled only if not yet set, and the node of
                    // its own requirement is linked back the same way.
                    StoneNode existingNode = this.m_IdToRelationDic[itemId];
                    if (!existingNode.HasNeedItem && !string.IsNullOrEmpty(jewelConf.NeedItem))
                    {
                        string[] needTokens = jewelConf.NeedItem.Split(new char[]
                        {
                            ','
                        });
                        int[] needValues = needTokens.Select(delegate(string token)
                        {
                            return int.Parse(token);
                        }).ToArray<int>();
                        if (needValues.Length == 2)
                        {
                            existingNode.needCount = needValues[1];
                            existingNode.needId = needValues[0];
                            if (!this.m_IdToRelationDic.ContainsKey(existingNode.needId))
                            {
                                StoneNode childNode = new StoneNode();
                                childNode.ParentId = itemId;
                                this.m_IdToRelationDic.Add(existingNode.needId, childNode);
                            }
                            else
                            {
                                this.m_IdToRelationDic[existingNode.needId].ParentId = itemId;
                            }
                        }
                    }
                }
            }
        }
    }
}
