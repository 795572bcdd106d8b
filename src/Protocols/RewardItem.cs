/*
 * Parses reward definitions into per-sex lists of GameItemBase and answers typed lookups on them.
 * Input is either a string of entries separated by '|', each "id,count" or "id,count,duration", or
 * a list of ICommonGameItem objects. On both paths, GetGameItemCatalog turns ids below 100000 into
 * GameResourceItem and the rest into GameNormalItem. The two lists are private protobuf-net
 * members, and ProtoInclude on GameItemBase lets each entry keep its concrete subtype on the wire.
 * Lookups pick a list by ESex, filter it by catalog and cast to the matching subtype.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using StaticData;


/**
 * 客户端和服务器接受的奖励协议数据格式
 * 解析/XML表（策划配置数据）里面的奖励
 */
namespace Protocols
{
    /// <summary>
    /// 客户端和服务器接受的奖励协议数据格式。
    /// 解析/XML表（策划配置数据）里面的奖励
    /// </summary>
    [ProtoContract]
    public class RewardItem
    {
        #region  Private Fields
        //男性玩家的道具列表
        //女性玩家的道具列表
        [ProtoMember(1)]
        private List<GameItemBase> _listMaleItem;
        [ProtoMember(2)]
        private List<GameItemBase> _listFemaleItem;
        #endregion

        #region Public
        /// <summary>
        /// 这个是用来生成客户端的服务器可以公用的配置数据
        /// 字符串格式参考RewardConfig
        /// </summary>
        public static RewardItem CreateAndFill(string maleStr, string femaleStr)
        {
            RewardItem rewardItem = new RewardItem();
            // Both lists are created before Fill runs, so a null or empty string gives an empty
            // list rather than null.
            rewardItem._listMaleItem = new List<GameItemBase>();
            rewardItem.Fill(maleStr, rewardItem._listMaleItem);
            
            rewardItem._listFemaleItem = new List<GameItemBase>();
            rewardItem.Fill(femaleStr, rewardItem._listFemaleItem);

           

            return rewardItem;
        }
        /// <summary>
        /// 这个是用来生成客户端的服务器可以公用的配置数据
        /// 字符串格式参考RewardConfig
        /// </summary>
        internal static RewardItem CreateAndFill(ICommonGameItemConfig config)
        {
            RewardItem rewardItem = new RewardItem();
            rewardItem._listMaleItem = new List<GameItemBase>();
            if (!string.IsNullOrEmpty(config.MaleItemList))
            {
                rewardItem.Fill(config.MaleItemList, rewardItem._listMaleItem);
            }
            rewardItem._listFemaleItem = new List<GameItemBase>();
            if (!string.IsNullOrEmpty(config.FemaleItemList))
            {
                rewardItem.Fill(config.FemaleItemList, rewardItem._listFemaleItem);
            }


            return rewardItem;
        }
        /// <summary>
        /// 使用通用道具集合创建RewardItem实例
        /// </summary>
        internal static RewardItem CreateAndFill(List<ICommonGameItem> commonGameItems)
        {
            RewardItem rewardItem = new RewardItem();
            rewardItem._listMaleItem = new List<GameItemBase>();
            rewardItem.Fill(commonGameItems, rewardItem._listMaleItem);
            // The female list is the same List instance as the male one, so adding to either shows
            // in both. protobuf-net does not keep that sharing, so after a round trip they are two
            // separate lists.
            rewardItem._listFemaleItem = rewardItem._listMaleItem;

            return rewardItem;
        }
        /// <summary>
        /// 获取相应性别玩家道具奖励集合
        /// </summary>
        public List<GameItemBase> GetRewardItems(ESex sex)
        {
            // Returns the stored list itself, not a copy, so callers that modify it change the
            // reward. A sex other than Male or Female gives null.
            if (sex == ESex.Male)
            {
                return _listMaleItem;
            }
            else if (sex == ESex.Female)
            {
                return _listFemaleItem;
            }
            return null;
        }
        /// <summary>
        /// 获取相应性别玩家资源类道具奖励
        /// </summary>
        public GameResourceItem GetRewardResourceItem(ESex gender, GameResourceTypes resType)
        {
            var temArr = GetRewardResourceItem(gender);
            // The default of an array type is null, so this only checks for a missing list.
            if (temArr == default(GameResourceItem[]))
            {
                return null;
            }
            // The first entry of that type wins if several exist; none gives null.
            return temArr.FirstOrDefault(t => t.type == resType);
        }
        /// <summary>
        /// 获取相应性别玩家所有资源类道具
        /// </summary>
        public GameResourceItem[] GetRewardResourceItem(ESex gender)
        {
            var temList = GetRewardItems(gender);
            if (temList == null)
            {
                return null;
            }
            // The Cast relies on every Resource-catalog entry being a GameResourceItem. This holds
            // for the two subtypes here, since each reports a fixed catalog matching its type.
            var tempItems = temList.Where(t => t.catalog == EItemCatalogues.Resource).Cast<GameResourceItem>();
            if (tempItems == default(IEnumerable<GameResourceItem>))
            {
                return null;
            }
            // With no matching entries this yields an empty array, not null. Null comes only from
            // a sex with no list.
            return tempItems.ToArray<GameResourceItem>();
        }
        /// <summary>
        /// 获取相应性别玩家指定普通道具
        /// </summary>
        public GameNormalItem GetRewardNormalItem(ESex gender, int itemId)
        {
            var temArr = GetRewardNormalItem(gender);
            if (temArr == default(GameNormalItem[]))
            {
                return null;
            }
           
            // Matches on itemId. Duplicates resolve to the first match, and a miss gives null.
            return temArr.FirstOrDefault(t => t.itemId == itemId);
        }
        /// <summary>
        /// 获取相应性别玩家普通道具奖励
        /// </summary>
        public GameNormalItem[] GetRewardNormalItem(ESex gender)
        {
            var temList = GetRewardItems(gender);
            if (temList == null)
            {
                return null;
            }
            var tempItems = temList.Where(t => t.catalog == EItemCatalogues.Normal).Cast<GameNormalItem>();
            if (tempItems == default(IEnumerable<GameNormalItem>))
            {
                return null;
            }
            return tempItems.ToArray<GameNormalItem>();
        }
        #endregion

        #region Private
        /// <summary>
        /// 解析奖励字符串
        /// 字符串格式参考RewardConfig
        /// </summary>
        public void Fill(string str, List<GameItemBase> listItem)
        {
            if (string.IsNullOrEmpty(str))
            {
                return;
            }
            // Example: "1,500|200001,2,7" splits into two entries. "1,500" has id 1, below 100000,
            // so it becomes a resource of type 1 with amount 500. "200001,2,7" becomes a normal
            // item with quantity 2 and duration 7.
            string[] temItemStrArr = str.Split('|');

            for (int i = 0; i < temItemStrArr.Length; i++)
            {
                // Each entry has its own try, so a bad entry is logged and skipped while the rest
                // still load.
                try
                {
                    string[] temMaleStr = temItemStrArr[i].Split(',');
                    int temMaleId = int.Parse(temMaleStr[0]);
                    EItemCatalogues temCatalog = GetGameItemCatalog(temMaleId);

                    if (temCatalog == EItemCatalogues.Resource)
                    {
                        // A resource entry needs at least id and amount. Fields after the second
                        // are ignored, and a shorter entry is dropped without a log.
                        if (temMaleStr.Length > 1)
                        {
                            GameResourceItem temMaleItem = new GameResourceItem();
                            // The id goes through Int16 before the enum cast, so ItemId reads it
                            // back unchanged only for ids between -32768 and 32767.
                            temMaleItem.type = (GameResourceTypes)(Int16)temMaleId;
                            temMaleItem.amount = int.Parse(temMaleStr[1]);

                            listItem.Add(temMaleItem);
                        }
                    }
                    else if (temCatalog == EItemCatalogues.Normal)
                    {
                        // A normal item needs all three fields: id, quantity and duration.
                        if (temMaleStr.Length > 2)
                        {
                            GameNormalItem temMaleItem = new GameNormalItem();
                            temMaleItem.itemId = temMaleId;
                            temMaleItem.quantity = int.Parse(temMaleStr[1]);
                            temMaleItem.duration = int.Parse(temMaleStr[2]);
                            listItem.Add(temMaleItem);
                        }
                    }

                }
                catch (Exception e)
                {
                    // The whole source string is logged with the exception, so the failing row can
                    // be found.
                    GlobalFunc.LogError(e.ToString() + "  str:" + str);
                }

            }


        }
        /// <summary>
        /// 解析道具字符串
        /// </summary>
        private void Fill(List<ICommonGameItem> commonGameItems, List<GameItemBase> listItem)
        {
            // Entries for which GetGameItemBase returns null are skipped, and the input order is
            // kept.
            for (int i = 0; i < commonGameItems.Count; i++)
            {
                var gameItem = GetGameItemBase(commonGameItems[i]);
                if (gameItem != default(GameItemBase))
                {
                    listItem.Add(gameItem);
                }
            }
           
        }
        /// <summary>
        /// 判断通用道具Id所属的道具分类
        /// </summary>
        public static EItemCatalogues GetGameItemCatalog(int id)
        {
            // The split is at 100000: 99999 is a resource and 100000 a normal item. Any id below
            // the bound, negatives included, counts as a resource.
            if (id < 100000)
            {
                return EItemCatalogues.Resource;
            }
            else
            {
                return EItemCatalogues.Normal;
            }
        }
        /// <summary>
        /// 由ICommonGameItem实例化游戏奖励道具实例
        /// </summary>
        public static GameItemBase GetGameItemBase(ICommonGameItem commonGameItem)
        {
            // Follows the same catalog rule as the string parser; a resource ignores ItemDuration.
            var catalog = GetGameItemCatalog(commonGameItem.ItemId);
            if (catalog == EItemCatalogues.Resource)
            {
                GameResourceItem item = new GameResourceItem();
                item.type = (GameResourceTypes)(Int16)commonGameItem.ItemId;
                item.amount = commonGameItem.ItemCount;
                return item;
            }
            else if (catalog == EItemCatalogues.Normal)
            {
                GameNormalItem item = new GameNormalItem();
                item.itemId = commonGameItem.ItemId;
                item.quantity = commonGameItem.ItemCount;
                item.duration = commonGameItem.ItemDuration;
                return item;
            }
            return null;
        }
        #endregion
    }

    #region  奖励道具分类

    /// <summary>
    /// 奖励道具分类基类
    /// </summary>
    [ProtoContract]
    [ProtoInclude(1, typeof(GameNormalItem))]
    [ProtoInclude(2, typeof(GameResourceItem))]
    public abstract class GameItemBase : ICommonGameItem
    {
        # region 
        /// <summary>
        /// ItemId, ItemCount and ItemDuration here are plain auto-properties with no ProtoMember,
        /// so they are not serialized. Each subclass keeps its data in its own tagged members.
        /// </summary>
        public abstract EItemCatalogues catalog { get; }

        public int ItemId { get; set; }

        public int ItemCount { get; set; }

        public int ItemDuration { get; set; }
        #endregion
    }
    /// <summary>
    /// 普通游戏道具
    /// </summary>
    [ProtoContract]
    public class GameNormalItem : GameItemBase, ICommonGameItem
    {
        public override EItemCatalogues catalog
        {
            get
            {
                return EItemCatalogues.Normal;
            }
        }

        [ProtoMember(1)]
        public int itemId { get; set; }
        [ProtoMember(2)]
        public int quantity { get; set; }
        [ProtoMember(3)]
        public int duration { get; set; }

        /// <summary>
        /// Declared without override, this hides the base ItemId. Through a GameItemBase reference
        /// the unserialized base property is used. Through ICommonGameItem, which the class lists
        /// again, this property maps to itemId.
        /// </summary>
        public int ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                itemId = value;
            }
        }

        public int ItemCount
        {
            get
            {
                return quantity;
            }
            set
            {
                quantity = value;
            }
        }

        public int ItemDuration
        {
            get
            {
                return duration;
            }
            set
            {
                duration = value;
            }
        }
    }
    /// <summary>
    /// 资源类游戏道具
    /// </summary>
    [ProtoContract]
    public class GameResourceItem : GameItemBase, ICommonGameItem
    {
        public override EItemCatalogues catalog
        {
            get
            {
                return EItemCatalogues.Resource;
            }
        }
        [ProtoMember(1)]
        public GameResourceTypes type { get; set; }
        [ProtoMember(2)]
        public int amount { get; set; }

        /// <summary>
        /// Hides the base members the same way as in GameNormalItem. With no ItemDuration of its
        /// own, the class uses the base auto-property for that interface member.
        /// </summary>
        public int ItemId
        {
            get
            {
                // Reads the enum through Int16, so the returned id is always in Int16 range.
                return (Int16)type;
            }
            set
            {
                type = (GameResourceTypes)(Int16)value;
            }
        }

        public int ItemCount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
            }
        }
    }
    #endregion

}
