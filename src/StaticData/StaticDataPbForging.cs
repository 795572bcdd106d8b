/*
 * Declares protobuf-net row types for forging data. ProduceItemConf and JewelConf each turn a
 * packed cost string into a dictionary on the first request and cache it in a public field. Every
 * call then returns a fresh copy, so a caller can change its result without altering the cache.
 * JewelDropConf and ProduceTypeConf only carry values.
 */
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;


namespace StaticData
{
    /// <summary>
    /// One parsed cost entry from a NeedJewelList segment: the item id and how many of it.
    /// </summary>
    public class CostItem
    {
        public int item_id;
        public int item_num;
    }

    [ProtoContract]
    public class ProduceItemConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ItemId;

        [ProtoMember(3)]
        public readonly int TagType;

        [ProtoMember(4)]
        public readonly int GoodsType;

        [ProtoMember(5)]
        public readonly int GoodsLevel;

        [ProtoMember(6)]
        public readonly int NeedPreGoodsId;

        [ProtoMember(7)]
        public readonly string NeedJewelList;

        /// <summary>
        /// Parsed cache filled by GetCosteItem and null until the first call; being public,
        /// anything assigned here before that call is used instead of parsing.
        /// </summary>
        public Dictionary<int, CostItem> cost_list;

        public Dictionary<int, CostItem> GetCosteItem()
        {
            if (cost_list == null)
            {
                cost_list = new Dictionary<int, CostItem>();
                if (!string.IsNullOrEmpty(NeedJewelList))
                {
                    // Segments are split on '|' and each must hold three comma-separated integers:
                    // key, item id, count. "1,101,2|2,102,5" gives {1: item 101 x2, 2: item 102
                    // x5}.
                    var infos = NeedJewelList.Split('|').ToArray();
                    foreach (var info in infos)
                    {
                        // int.Parse throws FormatException on any non-numeric or empty token, such
                        // as the empty segment left by a trailing '|'.
                        int[] ii = info.Split(',').Select(token => int.Parse(token)).ToArray();
                        // A segment with other than three numbers is skipped, and a repeated key
                        // keeps the last segment's values.
                        if (ii.Length == 3)
                        {
                            int key = ii[0];
                            cost_list[key] = new CostItem { item_id = ii[1], item_num = ii[2] };
                        }
                    }
                }
            }

            // A copy, so edits by the caller never reach cost_list.
            return new Dictionary<int, CostItem>(cost_list);
        }

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class JewelConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ItemId;

        [ProtoMember(3)]
        public readonly int JewelLevel;

        [ProtoMember(5)]
        public readonly string NeedItem;

        [ProtoMember(6)]
        public readonly int CostdMoneyType;

        [ProtoMember(7)]
        public readonly int CostdMoneyNum;

        public Dictionary<int, int> cost_item_dict;

        public Dictionary<int, int> GetCosteItem()
        {
            if(cost_item_dict == null)
            {
                cost_item_dict = new Dictionary<int, int>();
                if (!string.IsNullOrEmpty(NeedItem))
                {
                    // Same scheme with two numbers per segment, key then count: "5,3|6,1" gives
                    // {5: 3, 6: 1}. Other lengths are skipped, and a repeated key keeps the last
                    // value.
                    var infos = NeedItem.Split('|').ToArray();
                    foreach (var info in infos)
                    {
                        int[] ii = info.Split(',').Select(token => int.Parse(token)).ToArray();
                        if (ii.Length == 2)
                        {
                            cost_item_dict[ii[0]] = ii[1];
                        }
                    }
                }
            }

            // A copy, so the cached cost_item_dict stays unchanged by callers.
            return new Dictionary<int, int>(cost_item_dict);
        }

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class JewelDropConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ItemId;

        [ProtoMember(3)]
        public readonly string Name;

        [ProtoMember(4)]
        public readonly int Type;

        [ProtoMember(5)]
        public readonly string TypeName;

        [ProtoMember(6)]
        public readonly int StageId;

        [ProtoMember(7)]
        public readonly int MallItemId;
    }

    [ProtoContract]
    public class ProduceTypeConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ResType;

        [ProtoMember(3)]
        public readonly int TagType;

        [ProtoMember(4)]
        public readonly int OnOff;
    }
}
