// Part of the game server's plain stand-in (see Program.cs): the auctions, open and dark (sealed bids). Each auction
// activity of the activity tables (Data/Activity.json) sells the lot of its AuctionConfTable row; the bids on it are
// the world's AuctionLot.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>A bid: who bid, for whom (the role that gets the lot), how much, when, and whether it bought the lot out.</summary>
    public class AuctionBid
    {
        public World.Role Bidder, Target;
        public int Price;
        public bool Buyout;
        public DateTime Time = DateTime.Now;
    }

    /// <summary>
    /// The bids standing on an auction's lot (an open auction keeps its winners only: a bid pushed out is paid back), the
    /// roles that have it open, and, once the auction has ended, its real price.
    /// </summary>
    public class AuctionLot
    {
        public List<AuctionBid> Bids = new List<AuctionBid>();
        public HashSet<World.Role> Watchers = new HashSet<World.Role>();
        public bool Settled;
        public int RealPrice;
    }

    public static class AuctionHandlers
    {
        private static readonly ConditionalWeakTable<World, Dictionary<int, AuctionLot>> s_Lots = new ConditionalWeakTable<World, Dictionary<int, AuctionLot>>();

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_OPEN_UI_REQ] = (server, conn, body) => conn.Send(AuctionState(server, conn.Role, ((ActivityAuctionOpenUIReq)body).activityId, true));
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_REQ] = Bid;
            Handlers.Map[ProtoID.CMD_ACTIVITY_AUCTION_CLOSE_UI_REQ] = (server, conn, body) => Lot(server, ((ActivityAuctionCloseUIReq)body).activityId).Watchers.Remove(conn.Role);
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_DARK_AUCTION_OPEN_UI_REQ] = (server, conn, body) => conn.Send(DarkState(server, conn.Role, ((ActivityDarkAuctionOpenUIReq)body).activityId, true));
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_DARK_AUCTION_BIDDING_REQ] = DarkBid;
            Handlers.Map[ProtoID.CMD_ACTIVITY_DARK_AUCTION_CLOSE_UI_REQ] = (server, conn, body) => Lot(server, ((ActivityDarkAuctionCloseUIReq)body).activityId).Watchers.Remove(conn.Role);
            Handlers.RoleLogin.Add((server, conn, role) => SettleEnded(server));
        }

        /// <summary>The lot of the auction activity of that id, in this server's world.</summary>
        public static AuctionLot Lot(Server server, int activityId)
        {
            Dictionary<int, AuctionLot> lots = s_Lots.GetOrCreateValue(server.World);
            AuctionLot lot;
            if (!lots.TryGetValue(activityId, out lot))
            {
                lot = new AuctionLot();
                lots.Add(activityId, lot);
            }
            return lot;
        }

        /// <summary>The auction row of the activity when it is an auction of that type; null otherwise.</summary>
        private static AuctionConf Conf(int activityId, ACTIVITY_TYPE type)
        {
            ActivityStaticData activity;
            return ActivityHandlers.Tables.ActivityTable.TryGetValue(activityId, out activity) && activity.ActivityType == (int)type
                ? ActivityHandlers.Tables.AuctionConfTable.Values.FirstOrDefault(c => c.ActivityId == activityId) : null;
        }

        /// <summary>
        /// The auction's lot (settled first if the auction has ended) and the role's standing bid on it; a role that opens
        /// it then gets its changes until it closes it.
        /// </summary>
        private static AuctionLot Open(Server server, World.Role role, int activityId, bool watch, out AuctionBid mine)
        {
            SettleEnded(server);
            AuctionLot lot = Lot(server, activityId);
            mine = lot.Bids.FirstOrDefault(b => b.Bidder == role);
            if (watch)
            {
                lot.Watchers.Add(role);
            }
            return lot;
        }

        private static List<ItemAddInfo> LotItems(AuctionConf conf)
        {
            AuctionItemParse item = new AuctionItemParse();
            item.Parse(conf);
            return new List<ItemAddInfo> { new ItemAddInfo { itemId = item.ItemId, itemCount = item.Count, itemDuration = item.Duration } };
        }

        private static void PayBack(World.Role role, EItemActionSrc src, int price)
        {
            ItemBagHandlers.Give(role, src, new List<ItemAddInfo> { new ItemAddInfo { itemId = (int)GameResourceTypes.CurrencyM, itemCount = price } });
        }

        private static AuctionPlayer Player(AuctionBid bid)
        {
            return new AuctionPlayer
            {
                RoleId = bid.Bidder.RoleId, Sex = (ESex)bid.Bidder.Sex, Name = bid.Bidder.Name, TargetRoleId = bid.Target.RoleId,
                Price = bid.Price, IsBuyoutPrice = bid.Buyout, dt = bid.Time,
            };
        }

        #region Open auction

        /// <summary>
        /// The price a bid must pass: the lowest standing bid once the lot's places left to bid for (its count less the
        /// buyouts) are all taken, else the lowest price.
        /// </summary>
        private static int CurrentPrice(AuctionLot lot, AuctionConf conf)
        {
            List<AuctionBid> bids = lot.Bids.Where(b => !b.Buyout).ToList();
            return bids.Count > 0 && bids.Count >= conf.MaxCount - lot.Bids.Count(b => b.Buyout) ? bids.Min(b => b.Price) : conf.MinPrice;
        }

        /// <summary>The auction's state for the role: the current price, its bid and for whom, the standing bids.</summary>
        public static ActivityAuctionOpenUIRsp AuctionState(Server server, World.Role role, int activityId, bool watch)
        {
            ActivityAuctionOpenUIRsp rsp = new ActivityAuctionOpenUIRsp { activityId = activityId };
            AuctionConf conf = Conf(activityId, ACTIVITY_TYPE.Auction);
            if (conf != null && role != null)
            {
                AuctionBid mine;
                AuctionLot lot = Open(server, role, activityId, watch, out mine);
                rsp.current_price = CurrentPrice(lot, conf);
                rsp.my_price = mine == null ? 0 : mine.Price;
                rsp.target_playerId = mine == null ? 0 : mine.Target.RoleId;
                rsp.auction_player_list = lot.Bids.OrderByDescending(b => b.Price).Select(Player).ToList();
            }
            return rsp;
        }

        /// <summary>
        /// A bid on an open auction while places are left (the lot's count less the buyouts): above the current price (or
        /// at the lowest price on a lot nobody bid for), below the buyout price; or the buyout, which gives the lot at
        /// once. The role pays what its bid adds to its standing bid; the bids it pushes out are paid back and their
        /// bidders told. The roles that have the auction open get its new state.
        /// </summary>
        private static void Bid(Server server, Connection conn, ProtoBody body)
        {
            ActivityAuctionBiddingReq req = (ActivityAuctionBiddingReq)body;
            ActivityAuctionBiddingRsp rsp = new ActivityAuctionBiddingRsp { req = req, error_code = ErrorID.StateIsNotValid };
            World.Role role = conn.Role;
            AuctionConf conf = Conf(req.activityId, ACTIVITY_TYPE.Auction);
            if (conf == null || !ActivityHandlers.IsOpen(req.activityId, role))
            {
                conn.Send(rsp);
                return;
            }
            AuctionLot lot = Lot(server, req.activityId);
            AuctionBid mine = lot.Bids.FirstOrDefault(b => b.Bidder == role);
            int current = CurrentPrice(lot, conf), buyouts = lot.Bids.Count(b => b.Buyout);
            bool valid = buyouts < conf.MaxCount && (req.IsMaxPrice ? conf.MaxPrice > 0 && req.price == conf.MaxPrice
                : (req.price > current || req.price == current && lot.Bids.Count == 0) && (conf.MaxPrice == 0 || req.price < conf.MaxPrice));
            World.Role target;
            if (!server.World.Roles.TryGetValue(req.TargetRoleId, out target))
            {
                target = role;
            }
            if (valid && (mine == null || !mine.Buyout))
            {
                rsp.error_code = ItemBagHandlers.Pay(role, EPayType.CurrencyM, req.price - (mine == null ? 0 : mine.Price)) ? ErrorID.Success : ErrorID.NotEnoughCurrencyM;
            }
            conn.Send(rsp);
            if (rsp.error_code != ErrorID.Success)
            {
                return;
            }
            lot.Bids.Remove(mine);
            lot.Bids.Add(new AuctionBid { Bidder = role, Target = target, Price = req.price, Buyout = req.IsMaxPrice });
            List<ItemAddInfo> items = LotItems(conf);
            if (req.IsMaxPrice)
            {
                ItemBagHandlers.Give(target, EItemActionSrc.Auction, items);
            }
            if (target != role && target.Conn != null)
            {
                target.Conn.Send(new AuctionHelpBiddingNtf { activityId = req.activityId, opName = role.Name, itemList = items, price = req.price });
            }
            List<AuctionBid> standing = lot.Bids.Where(b => !b.Buyout).OrderByDescending(b => b.Price).ThenBy(b => b.Time).ToList();
            foreach (AuctionBid pushed in standing.Skip(Math.Max(0, conf.MaxCount - lot.Bids.Count(b => b.Buyout))))
            {
                lot.Bids.Remove(pushed);
                PayBack(pushed.Bidder, EItemActionSrc.Auction, pushed.Price);
                AuctionBiddingFailedNtf failed = new AuctionBiddingFailedNtf
                {
                    activityId = req.activityId, opRoleId = pushed.Bidder.RoleId, opName = pushed.Bidder.Name, targetId = pushed.Target.RoleId, price = pushed.Price, itemList = items,
                };
                foreach (World.Role told in new[] { pushed.Bidder, pushed.Target }.Distinct().Where(r => r.Conn != null))
                {
                    told.Conn.Send(failed);
                }
            }
            ActivityAuctionOpenUIRsp state = AuctionState(server, role, req.activityId, false);
            foreach (World.Role watcher in lot.Watchers.Where(r => r.Conn != null))
            {
                watcher.Conn.Send(new ActivityAuctionChangeNtf { activityId = req.activityId, current_price = state.current_price, auction_player_list = state.auction_player_list });
            }
        }

        #endregion

        #region Dark auction

        /// <summary>
        /// The dark auction's state for the role: its bid and the number of bids; once the auction has ended, the real
        /// price and the winners too.
        /// </summary>
        public static ActivityDarkAuctionOpenUIRsp DarkState(Server server, World.Role role, int activityId, bool watch)
        {
            ActivityDarkAuctionOpenUIRsp rsp = new ActivityDarkAuctionOpenUIRsp { activityId = activityId };
            if (Conf(activityId, ACTIVITY_TYPE.AuctionDark) != null && role != null)
            {
                AuctionBid mine;
                AuctionLot lot = Open(server, role, activityId, watch, out mine);
                rsp.my_price = mine == null ? 0 : mine.Price;
                rsp.total_num = lot.Bids.Count;
                rsp.real_price = lot.RealPrice;
                rsp.auction_player_list = lot.Settled ? lot.Bids.Select(Player).ToList() : new List<AuctionPlayer>();
            }
            return rsp;
        }

        /// <summary>
        /// A sealed bid between the lowest and the highest price, paid at once: a role's first, or a change of its bid,
        /// which takes one of the lot's re-bidding items and pays or pays back the difference. The roles that have the
        /// auction open get the new number of bids.
        /// </summary>
        private static void DarkBid(Server server, Connection conn, ProtoBody body)
        {
            ActivityDarkAuctionBiddingReq req = (ActivityDarkAuctionBiddingReq)body;
            ActivityDarkAuctionBiddingRsp rsp = new ActivityDarkAuctionBiddingRsp { req = req, error_code = ErrorID.StateIsNotValid };
            World.Role role = conn.Role;
            AuctionConf conf = Conf(req.activityId, ACTIVITY_TYPE.AuctionDark);
            AuctionLot lot = Lot(server, req.activityId);
            AuctionBid mine = lot.Bids.FirstOrDefault(b => b.Bidder == role);
            if (conf != null && ActivityHandlers.IsOpen(req.activityId, role) && req.price >= conf.MinPrice && req.price <= conf.MaxPrice && req.IsReAction == (mine != null))
            {
                int old = mine == null ? 0 : mine.Price;
                rsp.error_code = role.Long("CurrencyM") < req.price - old ? ErrorID.NotEnoughCurrencyM
                    : req.IsReAction && !ItemBagHandlers.Take(role, conf.ReBiddingitemId, 1) ? ErrorID.ItemNotEnough : ErrorID.Success;
                if (rsp.error_code == ErrorID.Success)
                {
                    if (req.price >= old)
                    {
                        ItemBagHandlers.Pay(role, EPayType.CurrencyM, req.price - old);
                    }
                    else
                    {
                        PayBack(role, EItemActionSrc.DarkAuction, old - req.price);
                    }
                    rsp.lastPrice = old;
                    lot.Bids.Remove(mine);
                    lot.Bids.Add(new AuctionBid { Bidder = role, Target = role, Price = req.price });
                }
            }
            conn.Send(rsp);
            if (rsp.error_code == ErrorID.Success)
            {
                foreach (World.Role watcher in lot.Watchers.Where(r => r.Conn != null))
                {
                    watcher.Conn.Send(new ActivityDarkAuctionChangeNtf { activityId = req.activityId, total_num = lot.Bids.Count });
                }
            }
        }

        #endregion

        /// <summary>
        /// Settles the auctions that have ended, once each: an open auction's standing bids get the lot; a dark auction's
        /// real price is the bids' average, its winners the lot's count of bids nearest it (the earlier first), who get the
        /// lot, and the other bids are paid back.
        /// </summary>
        public static void SettleEnded(Server server)
        {
            foreach (ActivityStaticData activity in ActivityHandlers.Tables.ActivityTable.Values)
            {
                bool dark = activity.ActivityType == (int)ACTIVITY_TYPE.AuctionDark;
                AuctionConf conf = Conf(activity.ActivityId, dark ? ACTIVITY_TYPE.AuctionDark : ACTIVITY_TYPE.Auction);
                if (conf == null || ActivityHandlers.Status(activity, null) != ACTIVITY_STATUS_TYPE.CLOSED || Lot(server, activity.ActivityId).Settled)
                {
                    continue;
                }
                AuctionLot lot = Lot(server, activity.ActivityId);
                lot.Settled = true;
                if (dark && lot.Bids.Count > 0)
                {
                    lot.RealPrice = (int)Math.Round(lot.Bids.Average(b => b.Price));
                    List<AuctionBid> losers = lot.Bids.OrderBy(b => Math.Abs(b.Price - lot.RealPrice)).ThenBy(b => b.Time).Skip(conf.MaxCount).ToList();
                    foreach (AuctionBid loser in losers)
                    {
                        lot.Bids.Remove(loser);
                        PayBack(loser.Bidder, EItemActionSrc.DarkAuction, loser.Price);
                    }
                }
                foreach (AuctionBid bid in lot.Bids.Where(b => !b.Buyout))
                {
                    ItemBagHandlers.Give(bid.Target, dark ? EItemActionSrc.DarkAuction : EItemActionSrc.Auction, LotItems(conf));
                }
            }
        }
    }
}
