// Part of the game server's plain stand-in (see Program.cs): the bag, using items and boxes, equipping, gemstone synthesis and quick buy.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// A role's bag: one grid a kind of item, by item id. A new role starts with a few clothes,
    /// props and gemstones.
    /// </summary>
    public class ItemBag
    {
        public readonly Dictionary<int, GridItem> Items = new Dictionary<int, GridItem>();

        public ItemBag()
        {
            foreach (int[] item in ItemBagHandlers.StartItems)
            {
                Items.Add(item[0], ItemBagHandlers.NewGrid(item[0], item[1], item[2]));
            }
        }
    }

    /// <summary>
    /// The bag's answers, and what other jobs call to give and take items (Give, Take, Count) and
    /// to pay in a currency (Pay). The bag is sent at role login; every change is pushed with
    /// ItemUpdateNtf, and what a role receives also with ItemAddNtf of its source.
    /// </summary>
    public static class ItemBagHandlers
    {
        /// <summary>The bag's column in the messages.</summary>
        public const int Col = 1;

        /// <summary>Item id, count, seconds left (-1 for ever, 0 expired) of a new role's items.</summary>
        public static readonly int[][] StartItems =
        {
            new[] { 100301, 1, -1 }, new[] { 100401, 1, -1 }, new[] { 100601, 1, -1 }, new[] { 102201, 1, -1 },
            new[] { 102701, 1, -1 }, new[] { 100501, 1, 0 }, new[] { 200001, 2, -1 }, new[] { 200002, 3, -1 },
            new[] { 200005, 5, -1 }, new[] { 6120001, 10, -1 }, new[] { 200201, 1, -1 }, new[] { WardrobeHandlers.ShowOffItemId, 4, -1 },
        };

        /// <summary>The currency attribute of each game resource id below 10000 the bag gives.</summary>
        private static readonly Dictionary<int, string> s_Currencies = new Dictionary<int, string>
        {
            { (int)GameResourceTypes.CurrencyG, "CurrencyG" }, { (int)GameResourceTypes.CurrencyM, "CurrencyM" }, { (int)GameResourceTypes.Coupon, "Coupon" },
        };

        private static readonly Random s_Random = new Random();

        /// <summary>
        /// What using count of an item of a kind does, for the kinds other jobs' items are of (the VIP cards:
        /// VipHandlers); the items used are taken on Success.
        /// </summary>
        public static readonly Dictionary<EItemType, Func<World.Role, ItemStaticData, int, ErrorID>> Uses = new Dictionary<EItemType, Func<World.Role, ItemStaticData, int, ErrorID>>();

        private static StaticDataVisitor s_Data;

        /// <summary>
        /// The game's own tables the bag reads (items, gemstones, quick-buy goods), from the game's
        /// static data folder.
        /// </summary>
        public static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("item.bytes", typeof(ItemStaticData))
                    .Load("jewelconf.bytes", typeof(JewelConf))
                    .Load("quickbuygoods.bytes", typeof(QuickGoods)));
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLogin.Add(SendBag);
            Handlers.Map[ProtoID.CMD_ITEM_USE_REQ] = UseItem;
            Handlers.Map[ProtoID.CMD_ITEM_EQUIP_MULTI_REQ] = EquipMulti;
            Handlers.Map[ProtoID.CMD_SYNTHRSIZE_JEWEL_REQ] = SynthesizeJewel;
            Handlers.Map[ProtoID.CMD_MALL_PLAYER_QUICK_BUY_GOODS_REQ] = QuickBuy;
        }

        /// <summary>
        /// How many of the item the role has.
        /// </summary>
        public static int Count(World.Role role, int itemId)
        {
            GridItem grid;
            return role.Part<ItemBag>().Items.TryGetValue(itemId, out grid) ? grid.Count : 0;
        }

        /// <summary>
        /// Gives the role the items: game resources (ids below 10000) to its currencies, a head frame's
        /// item to its frames, the others to its bag, then tells the client (the bag's update, the add
        /// notice of the source, the currencies changed).
        /// </summary>
        public static void Give(World.Role role, EItemActionSrc src, List<ItemAddInfo> items)
        {
            ItemUpdateNtf update = new ItemUpdateNtf { col = Col };
            List<string> attrs = new List<string>();
            foreach (ItemAddInfo item in items)
            {
                string attr;
                if (AchievementHandlers.AddFrame(role, item.itemId))
                {
                    continue;
                }
                if (!item.IsGameRes())
                {
                    update.updateData.Add(Put(role.Part<ItemBag>(), item.itemId, item.itemCount, item.itemDuration));
                }
                else if (s_Currencies.TryGetValue(item.itemId, out attr))
                {
                    role.Attrs[attr] = role.Long(attr) + item.itemCount;
                    attrs.Add(attr);
                }
            }
            if (role.Conn != null)
            {
                if (update.updateData.Count > 0)
                {
                    role.Conn.Send(update);
                }
                role.Conn.Send(new ItemAddNtf { listItems = items, actionSrc = src });
            }
            if (attrs.Count > 0)
            {
                role.SendAttrs(attrs.ToArray());
            }
        }

        /// <summary>
        /// Takes count of the item from the role's bag and tells the client; false, taking nothing,
        /// when the role has fewer.
        /// </summary>
        public static bool Take(World.Role role, int itemId, int count)
        {
            GridItem grid;
            if (count <= 0 || !role.Part<ItemBag>().Items.TryGetValue(itemId, out grid) || grid.Count < count)
            {
                return false;
            }
            grid.Count -= count;
            if (grid.Count == 0)
            {
                role.Part<ItemBag>().Items.Remove(itemId);
                grid.LeftLiveTime = 0;
            }
            if (role.Conn != null)
            {
                ItemUpdateNtf update = new ItemUpdateNtf { col = Col };
                update.updateData.Add(grid);
                role.Conn.Send(update);
            }
            return true;
        }

        /// <summary>
        /// Takes the price from the role's currency of the pay type (coupons first, then M coins,
        /// for CouponOrCurrencyM) and sends the change; false, taking nothing, when it has too little.
        /// </summary>
        public static bool Pay(World.Role role, EPayType payType, long price)
        {
            string attr = payType == EPayType.CurrencyG ? "CurrencyG" : "CurrencyM";
            long coupon = payType == EPayType.CouponOrCurrencyM ? Math.Min(role.Long("Coupon"), price) : 0;
            if (role.Long(attr) < price - coupon)
            {
                return false;
            }
            role.Attrs["Coupon"] = role.Long("Coupon") - coupon;
            role.Attrs[attr] = role.Long(attr) - (price - coupon);
            role.SendAttrs("Coupon", attr);
            ActivityHandlers.Spent(role, payType == EPayType.CurrencyG ? 0 : price - coupon);
            return true;
        }

        internal static GridItem NewGrid(int itemId, int count, int secondsLeft)
        {
            return new GridItem
            {
                ItemId = itemId, Count = count, CreateTime = DateTime.Now, TimeoutLimit = DateTime.MaxValue, TimeoutRenew = DateTime.MaxValue,
                LeftLiveTime = secondsLeft, isExpired = secondsLeft == 0, TradEquipLevel = 1,
            };
        }

        /// <summary>
        /// Adds to the bag's grid of the item: a prop's count; a worn item (one of a kind) lasts the
        /// seconds more, for ever when they are 0 or less. Returns the grid.
        /// </summary>
        private static GridItem Put(ItemBag bag, int itemId, int count, int seconds)
        {
            GridItem grid;
            if (!bag.Items.TryGetValue(itemId, out grid))
            {
                grid = NewGrid(itemId, 0, 0);
                bag.Items.Add(itemId, grid);
            }
            if (ItemTypeFilter.IsEquip(ItemType(itemId)))
            {
                grid.Count = 1;
                grid.LeftLiveTime = seconds <= 0 || grid.LeftLiveTime < 0 ? -1 : grid.LeftLiveTime + seconds;
            }
            else
            {
                grid.Count += count;
                grid.LeftLiveTime = -1;
            }
            grid.isExpired = false;
            return grid;
        }

        private static EItemType ItemType(int itemId)
        {
            ItemStaticData item = Data.GetDataById<ItemStaticData>(itemId);
            return item == null ? EItemType.None : (EItemType)item.Type;
        }

        /// <summary>
        /// The role's bag, once it has entered the world.
        /// </summary>
        private static void SendBag(Server server, Connection conn, World.Role role)
        {
            ItemListRsp rsp = new ItemListRsp { errCode = ErrorID.Success };
            rsp.itemDatas = new Dictionary<int, List<GridItem>> { { Col, new List<GridItem>(role.Part<ItemBag>().Items.Values) } };
            WardrobeHandlers.PutShowOff(role, rsp);
            conn.Send(rsp);
        }

        /// <summary>
        /// Uses count of a usable item the role has. A box (gift or lucky box) opens into what its
        /// ScriptParam lists ("itemId,count,seconds|..."): a gift box gives all of it, a lucky box
        /// one of it at random; the chest window shows what came out. A kind of Uses does what its job says; other
        /// items can't be used here.
        /// </summary>
        private static void UseItem(Server server, Connection conn, ProtoBody body)
        {
            ItemUseReq req = (ItemUseReq)body;
            World.Role role = conn.Role;
            ItemStaticData item = Data.GetDataById<ItemStaticData>(req.itemId);
            ItemUseRsp rsp = new ItemUseRsp { itemId = req.itemId };
            List<ItemAddInfo> contents = new List<ItemAddInfo>();
            if (role == null || item == null || req.count <= 0 || Count(role, req.itemId) < req.count)
            {
                rsp.errCode = ErrorID.ItemNotEnough;
            }
            else if (item.CanUse != 0 && Uses.ContainsKey((EItemType)item.Type))
            {
                rsp.errCode = Uses[(EItemType)item.Type](role, item, req.count);
                if (rsp.errCode == ErrorID.Success)
                {
                    Take(role, req.itemId, req.count);
                }
            }
            else if (item.CanUse == 0 || string.IsNullOrEmpty(item.ScriptParam) || (item.Type != (int)EItemType.Props_Gift && item.Type != (int)EItemType.Props_Box))
            {
                rsp.errCode = ErrorID.ItemCannotUse;
            }
            else
            {
                string[] parts = item.ScriptParam.Split('|');
                for (int i = 0; i < req.count; i++)
                {
                    if (item.Type == (int)EItemType.Props_Box)
                    {
                        contents.Add(Content(parts[s_Random.Next(parts.Length)]));
                    }
                    else
                    {
                        foreach (string part in parts)
                        {
                            contents.Add(Content(part));
                        }
                    }
                }
                Take(role, req.itemId, req.count);
                rsp.errCode = ErrorID.Success;
            }
            conn.Send(rsp);
            if (contents.Count > 0)
            {
                Give(role, item.Type == (int)EItemType.Props_Box ? EItemActionSrc.Chest : EItemActionSrc.GiftPackage, contents);
            }
        }

        private static ItemAddInfo Content(string part)
        {
            string[] values = part.Split(',');
            return new ItemAddInfo { itemId = int.Parse(values[0]), itemCount = int.Parse(values[1]), itemDuration = int.Parse(values[2]) };
        }

        /// <summary>
        /// Puts on the items of the changed slots (item id 0 takes the slot off): each must be in
        /// the bag, unexpired and of the slot's kind. The answer lists only the slots that failed
        /// (none: null); the worn items are the role's attributes named after the slots.
        /// </summary>
        private static void EquipMulti(Server server, Connection conn, ProtoBody body)
        {
            ItemEquipMultiReq req = (ItemEquipMultiReq)body;
            World.Role role = conn.Role;
            ItemEquipMultiRsp rsp = new ItemEquipMultiRsp { req = req };
            List<string> changed = new List<string>();
            foreach (KeyValuePair<int, int> slot in req.dictChangedEquipment ?? new Dictionary<int, int>())
            {
                GridItem grid;
                if (role == null || !Enum.IsDefined(typeof(EItemType), slot.Key)
                    || slot.Value != 0 && (!role.Part<ItemBag>().Items.TryGetValue(slot.Value, out grid) || grid.isExpired || (int)ItemType(slot.Value) != slot.Key))
                {
                    rsp.dictErrorID = rsp.dictErrorID ?? new Dictionary<int, ErrorID>();
                    rsp.dictErrorID[slot.Key] = ErrorID.ItemNotEnough;
                    continue;
                }
                string attr = ((EItemType)slot.Key).ToString();
                role.Attrs[attr] = slot.Value;
                changed.Add(attr);
            }
            conn.Send(rsp);
            if (changed.Count > 0)
            {
                role.SendAttrs(changed.ToArray());
            }
        }

        /// <summary>
        /// Makes gemstones: for each chosen gem (jewel conf id) the count asked, each costing the
        /// lower gems and money of its conf. Nothing is made unless the role has all of it.
        /// </summary>
        private static void SynthesizeJewel(Server server, Connection conn, ProtoBody body)
        {
            SynthesizeJewelReq req = (SynthesizeJewelReq)body;
            World.Role role = conn.Role;
            SynthesizeJewelRsp rsp = new SynthesizeJewelRsp { error_code = ErrorID.Success };
            Dictionary<int, int> cost = new Dictionary<int, int>();
            Dictionary<int, long> money = new Dictionary<int, long>();
            List<ItemAddInfo> made = new List<ItemAddInfo>();
            foreach (KeyValuePair<int, int> pair in req.id_dict ?? new Dictionary<int, int>())
            {
                JewelConf conf = Data.GetDataById<JewelConf>(pair.Key);
                if (conf == null || pair.Value <= 0 || conf.JewelLevel <= 0)
                {
                    rsp.error_code = ErrorID.ItemCannotUse;
                    continue;
                }
                foreach (KeyValuePair<int, int> need in conf.GetCosteItem())
                {
                    cost[need.Key] = (cost.ContainsKey(need.Key) ? cost[need.Key] : 0) + need.Value * pair.Value;
                }
                money[conf.CostdMoneyType] = (money.ContainsKey(conf.CostdMoneyType) ? money[conf.CostdMoneyType] : 0) + (long)conf.CostdMoneyNum * pair.Value;
                made.Add(new ItemAddInfo { itemId = conf.ItemId, itemCount = pair.Value });
            }
            foreach (KeyValuePair<int, int> need in cost)
            {
                if (role == null || Count(role, need.Key) < need.Value)
                {
                    rsp.error_code = ErrorID.ItemNotEnough;
                }
            }
            foreach (KeyValuePair<int, long> need in money)
            {
                string attr;
                if (rsp.error_code == ErrorID.Success && need.Value > 0 && (!s_Currencies.TryGetValue(need.Key, out attr) || role.Long(attr) < need.Value))
                {
                    rsp.error_code = ErrorID.NotEnoughCurrencyM;
                }
            }
            if (rsp.error_code == ErrorID.Success && made.Count > 0)
            {
                foreach (KeyValuePair<int, int> need in cost)
                {
                    Take(role, need.Key, need.Value);
                }
                foreach (KeyValuePair<int, long> need in money)
                {
                    if (need.Value > 0)
                    {
                        role.Attrs[s_Currencies[need.Key]] = role.Long(s_Currencies[need.Key]) - need.Value;
                        role.SendAttrs(s_Currencies[need.Key]);
                    }
                }
                Give(role, EItemActionSrc.Produce, made);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Buys one quick-buy good (quickbuygoods): its price, the discount one when it has one, in
        /// its pay type; the item (a count, or for a worn item seconds) goes to the bag.
        /// </summary>
        private static void QuickBuy(Server server, Connection conn, ProtoBody body)
        {
            PlayerQuickBuyGoodsReq req = (PlayerQuickBuyGoodsReq)body;
            World.Role role = conn.Role;
            QuickGoods goods = Data.GetDataById<QuickGoods>(req.id);
            PlayerQuickBuyGoodsRsp rsp = new PlayerQuickBuyGoodsRsp { req = req, error = ErrorID.Success };
            if (role == null || goods == null || !goods.IsOnSell)
            {
                rsp.error = ErrorID.ItemNotEnough;
            }
            else if (!Pay(role, (EPayType)goods.PayType, goods.timerOrCountData.price))
            {
                rsp.error = ErrorID.NotEnoughCurrencyM;
            }
            conn.Send(rsp);
            if (rsp.error == ErrorID.Success)
            {
                bool worn = ItemTypeFilter.IsEquip(ItemType(goods.ItemId));
                Give(role, EItemActionSrc.Mall, new List<ItemAddInfo> { new ItemAddInfo { itemId = goods.ItemId, itemCount = worn ? 1 : goods.TimeOrCount, itemDuration = worn ? goods.TimeOrCount : 0 } });
            }
        }
    }
}
