// Part of the game server's plain stand-in (see Program.cs): the mall's goods and recommended outfits, buying the
// shopping cart, and each role's wish list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// A role's wishes (goods it asks others to give it), by wish id.
    /// </summary>
    public class MallWishes
    {
        public readonly Dictionary<int, WishItem> Wishes = new Dictionary<int, WishItem>();
        public int NextId = 1;
    }

    public static class MallHandlers
    {
        /// <summary>The mall's data file beside the stand-in (copied from stubs/GameServer/Data).</summary>
        public static string MallPath = Path.Combine(AppContext.BaseDirectory, "Data", "Mall.json");

        /// <summary>The goods' version: the goods never change while the stand-in runs.</summary>
        public const int Version = 1;

        private static List<MomoGoods> s_Goods;
        private static List<RecommendClothStaticData> s_Outfits;

        /// <summary>The goods on sale (MomoGoods rows of the data file; their items are rows of item.json).</summary>
        public static List<MomoGoods> Goods
        {
            get
            {
                if (s_Goods == null)
                {
                    s_Goods = Load<MomoGoods>("MomoGoods");
                    s_Goods.ForEach(goods => goods.OnInit());
                }
                return s_Goods;
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_MALL_GET_ALL_GOODS_LIST_REQ] = AllGoods;
            Handlers.Map[ProtoID.CMD_MALL_GET_RECOMMENDCLOTH_LIST_REQ] = RecommendOutfits;
            Handlers.Map[ProtoID.CMD_MALL_BROADCAST_UPDATE_GOODS_REQ] = UpdateGoods;
            Handlers.Map[ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_REQ] = Buy;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_WISH_REQ] = GetWishes;
            Handlers.Map[ProtoID.CMD_PLAYER_ADD_WISH_REQ] = AddWish;
        }

        /// <summary>
        /// The rows of one table of the data file ({ "Table": [ { "Field": value, ... } ] }), each field set by name.
        /// </summary>
        private static List<T> Load<T>(string table) where T : new()
        {
            List<T> rows = new List<T>();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(MallPath)))
            {
                foreach (JsonElement row in doc.RootElement.GetProperty(table).EnumerateArray())
                {
                    T record = new T();
                    foreach (JsonProperty cell in row.EnumerateObject())
                    {
                        FieldInfo field = typeof(T).GetField(cell.Name, BindingFlags.Public | BindingFlags.Instance);
                        field.SetValue(record, cell.Value.Deserialize(field.FieldType));
                    }
                    rows.Add(record);
                }
            }
            return rows;
        }

        private static MomoGoods Find(int goodsId)
        {
            return Goods.Find(goods => goods.Id == goodsId);
        }

        private static void AllGoods(Server server, Connection conn, ProtoBody body)
        {
            conn.Send(new GetAllGoodsListRsp { listGoods = new List<Goods>(Goods), error = ErrorID.Success, version = Version });
        }

        private static void RecommendOutfits(Server server, Connection conn, ProtoBody body)
        {
            s_Outfits = s_Outfits ?? Load<RecommendClothStaticData>("RecommendClothStaticData");
            conn.Send(new GetRecommendClothListRsp { listRandomGoods = new List<RecommendClothStaticData>(s_Outfits), error = ErrorID.Success });
        }

        /// <summary>
        /// The goods that went on sale since the client's version: all of them for a client of another version, none for
        /// a client of this one.
        /// </summary>
        private static void UpdateGoods(Server server, Connection conn, ProtoBody body)
        {
            GetUpdateGoodsListRsp rsp = new GetUpdateGoodsListRsp { error = ErrorID.Success, version = Version };
            ActivityHandlers.DailyDone(conn.Role, 4);
            if (((GetUpdateGoodsListReq)body).version != Version)
            {
                rsp.listUpGoods.AddRange(Goods);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Buys the cart's goods: each at the price of its chosen option (index, from 1), or count times the first
        /// option's, the discount taken off in its discount time. Goods paid in coupons (or M coins where the coupons
        /// don't reach) and goods paid in M coins are paid together; nothing is bought when the role can't pay all.
        /// The items go to the bag: worn items for the option's seconds (-1 for ever), others the option's count.
        /// </summary>
        private static void Buy(Server server, Connection conn, ProtoBody body)
        {
            PlayerBuyMerchandiseReq req = (PlayerBuyMerchandiseReq)body;
            World.Role role = conn.Role;
            PlayerBuyMerchandiseRsp rsp = new PlayerBuyMerchandiseRsp { req = req, error = ErrorID.Success };
            long couponOrM = 0, onlyM = 0;
            List<ItemAddInfo> items = new List<ItemAddInfo>();
            foreach (BuyGoodsItem buy in req.items ?? new List<BuyGoodsItem>())
            {
                MomoGoods goods = Find(buy.id);
                int slot = buy.count > 0 ? 0 : buy.index - 1;
                if (role == null || goods == null || goods.IsNoSell || slot < 0 || slot >= goods.listTimerOrCountData.Count
                    || goods.listTimerOrCountData[slot].timeOrCount == 0)
                {
                    rsp.error = ErrorID.ItemNotEnough;
                    break;
                }
                TimeOrCountData option = goods.listTimerOrCountData[slot];
                long price = buy.count > 0 ? (long)option.price * buy.count : option.price;
                if (goods.DiscountBeginTime < DateTime.Now && DateTime.Now < goods.DiscountEndTime && goods.Discount < 100)
                {
                    price = (long)Math.Ceiling(price * goods.Discount / 100m);
                }
                if (goods.PayType == (int)EPayType.CouponOrCurrencyM)
                {
                    couponOrM += price;
                }
                else
                {
                    onlyM += price;
                }
                bool worn = ItemTypeFilter.IsEquip((EItemType)ItemBagHandlers.Data.GetDataById<ItemStaticData>(goods.ItemId).Type);
                items.Add(new ItemAddInfo
                {
                    itemId = goods.ItemId, itemCount = worn ? 1 : option.timeOrCount * Math.Max(buy.count, 1), itemDuration = worn ? option.timeOrCount : 0,
                });
            }
            if (rsp.error == ErrorID.Success && (items.Count == 0 || role.Long("CurrencyM") < onlyM
                || role.Long("Coupon") + role.Long("CurrencyM") - onlyM < couponOrM))
            {
                rsp.error = items.Count == 0 ? ErrorID.ItemNotEnough : ErrorID.NotEnoughCurrencyM;
            }
            if (rsp.error == ErrorID.Success)
            {
                ItemBagHandlers.Pay(role, EPayType.CurrencyM, onlyM);
                ItemBagHandlers.Pay(role, EPayType.CouponOrCurrencyM, couponOrM);
                ItemBagHandlers.Give(role, EItemActionSrc.Mall, items);
                ActivityHandlers.DailyDone(role, 4);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The wishes of the role asked for (0: the asking role's own).
        /// </summary>
        private static void GetWishes(Server server, Connection conn, ProtoBody body)
        {
            ulong targetId = ((PlayerGetWishReq)body).targetId;
            World.Role target;
            if (targetId == 0 && conn.Role != null)
            {
                targetId = conn.Role.RoleId;
            }
            PlayerGetWishRsp rsp = new PlayerGetWishRsp { targetId = targetId };
            if (server.World.Roles.TryGetValue(targetId, out target))
            {
                rsp.wishMap = new Dictionary<int, WishItem>(target.Part<MallWishes>().Wishes);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Wishes for a good the mall lets one wish for, with its chosen option (index, from 1): the item, its count or
        /// hours (-1 for ever), and the wish stars it needs.
        /// </summary>
        private static void AddWish(Server server, Connection conn, ProtoBody body)
        {
            PlayerAddWishReq req = (PlayerAddWishReq)body;
            MomoGoods goods = Find(req.goodsId);
            PlayerAddWishRsp rsp = new PlayerAddWishRsp { errorCode = ErrorID.Success };
            if (conn.Role == null || goods == null || !goods.IsWish || req.index < 1 || req.index > goods.listTimerOrCountData.Count
                || goods.listTimerOrCountData[req.index - 1].timeOrCount == 0)
            {
                rsp.errorCode = ErrorID.ItemNotEnough;
            }
            else
            {
                MallWishes wishes = conn.Role.Part<MallWishes>();
                TimeOrCountData option = goods.listTimerOrCountData[req.index - 1];
                bool worn = ItemTypeFilter.IsEquip((EItemType)ItemBagHandlers.Data.GetDataById<ItemStaticData>(goods.ItemId).Type);
                rsp.item = new WishItem
                {
                    wishId = wishes.NextId++, itemId = goods.ItemId, count = worn ? 1 : option.timeOrCount,
                    duration = worn ? (option.timeOrCount < 0 ? -1 : option.timeOrCount / 3600) : 0, needWishStar = option.wishStar, startTime = DateTime.Now,
                };
                wishes.Wishes.Add(rsp.item.wishId, rsp.item);
            }
            conn.Send(rsp);
        }
    }
}
