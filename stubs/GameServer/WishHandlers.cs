// Part of the game server's plain stand-in (see Program.cs): the wishes beyond adding and listing them (MallHandlers):
// removing one, lighting wish stars on it, taking the item of a wish lit in full, the stars' records and ranking, and
// the base info of a role the ranking lists.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    /// <summary>
    /// The wish stars lit on a role's wishes, oldest first.
    /// </summary>
    public class WishStars
    {
        public readonly List<WishStarRecord> Records = new List<WishStarRecord>();
    }

    public static class WishHandlers
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_REMOVE_WISH_REQ] = RemoveWish;
            Handlers.Map[ProtoID.CMD_PLAYER_USE_WISHSTAR_REQ] = UseWishStar;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_WISHITEM_REQ] = GetWishItem;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_WISHSTAR_RECORD_REQ] = (server, conn, body) =>
            {
                World.Role target = Target(server, conn, ((PlayerGetWishStarRecordReq)body).targetId);
                conn.Send(new PlayerGetWishStarRecordRsp
                {
                    targetId = target == null ? 0 : target.RoleId,
                    wishStarRecordList = target == null ? null : new List<WishStarRecord>(target.Part<WishStars>().Records),
                });
            };
            Handlers.Map[ProtoID.CMD_PLAYER_GET_WISHSTAR_RANKINGLIST_REQ] = (server, conn, body) =>
            {
                World.Role target = Target(server, conn, ((PlayerGetWishStarRankingListReq)body).targetId);
                conn.Send(new PlayerGetWishStarRankingListRsp { targetId = target == null ? 0 : target.RoleId, wishStarRankingList = target == null ? null : Ranking(target) });
            };
            Handlers.Map[ProtoID.CMD_PLAYER_GET_BASEINFO_REQ] = BaseInfo;
        }

        /// <summary>The role asked for (0: the asking role); null when there is none.</summary>
        private static World.Role Target(Server server, Connection conn, ulong targetId)
        {
            World.Role target;
            return targetId == 0 ? conn.Role : server.World.Roles.TryGetValue(targetId, out target) ? target : null;
        }

        /// <summary>The items of the role's wishes, as a couple's board lists them.</summary>
        public static List<int> Wished(World.Role role)
        {
            return role.Part<MallWishes>().Wishes.Values.Select(wish => wish.itemId).ToList();
        }

        private static void RemoveWish(Server server, Connection conn, ProtoBody body)
        {
            int wishId = ((PlayerRemoveWishReq)body).wishId;
            conn.Send(new PlayerRemoveWishRsp { wishId = wishId, errorCode = conn.Role.Part<MallWishes>().Wishes.Remove(wishId) ? ErrorID.Success : ErrorID.ItemCannotUse });
        }

        /// <summary>
        /// Lights wish stars on a wish of the role asked for (no more than it still needs), kept in that role's records
        /// with the lighter; the owner, when on line, is told the wish's stars and, when they are all lit, that it can
        /// take the item. A wish lit in full, or none of that id, is refused (ItemCannotUse).
        /// </summary>
        private static void UseWishStar(Server server, Connection conn, ProtoBody body)
        {
            PlayerUseWishStarReq req = (PlayerUseWishStarReq)body;
            World.Role owner = Target(server, conn, req.targetId);
            WishItem wish = null;
            PlayerUseWishStarRsp rsp = new PlayerUseWishStarRsp { errorCode = ErrorID.ItemCannotUse };
            if (owner == null || req.wishStar <= 0 || !owner.Part<MallWishes>().Wishes.TryGetValue(req.wishId, out wish) || wish.wishStar >= wish.needWishStar)
            {
                rsp.wishStar = wish == null ? 0 : wish.wishStar;
                conn.Send(rsp);
                return;
            }
            int stars = Math.Min(req.wishStar, wish.needWishStar - wish.wishStar);
            wish.wishStar += stars;
            bool done = wish.wishStar >= wish.needWishStar;
            if (done)
            {
                wish.completeTime = DateTime.Now;
                wish.completeRoleId = conn.Role.RoleId;
            }
            owner.Part<WishStars>().Records.Add(new WishStarRecord
            {
                itemId = wish.itemId, count = wish.count, duration = wish.duration, wishStar = stars, isGetWish = done, playerInfo = ChatHandlers.BaseInfo(conn.Role),
            });
            rsp.errorCode = ErrorID.Success;
            rsp.wishStar = wish.wishStar;
            conn.Send(rsp);
            if (owner.Conn != null)
            {
                owner.Conn.Send(new PlayerUpdateWishStarNtf { wishId = wish.wishId, wishStar = wish.wishStar });
                if (done)
                {
                    owner.Conn.Send(new PlayerGetWishNtf { wishId = wish.wishId });
                }
            }
        }

        /// <summary>
        /// Takes the item of a wish lit in full into the bag (its count, or for a worn item its hours); the wish goes.
        /// A wish not lit in full is refused (ItemNotEnough), none of that id too (ItemCannotUse).
        /// </summary>
        private static void GetWishItem(Server server, Connection conn, ProtoBody body)
        {
            int wishId = ((PlayerGetWishItemReq)body).wishId;
            Dictionary<int, WishItem> wishes = conn.Role.Part<MallWishes>().Wishes;
            WishItem wish;
            PlayerGetWishItemRsp rsp = new PlayerGetWishItemRsp { wishId = wishId, errorCode = ErrorID.Success };
            if (!wishes.TryGetValue(wishId, out wish))
            {
                rsp.errorCode = ErrorID.ItemCannotUse;
            }
            else if (wish.wishStar < wish.needWishStar)
            {
                rsp.errorCode = ErrorID.ItemNotEnough;
            }
            conn.Send(rsp);
            if (rsp.errorCode == ErrorID.Success)
            {
                wishes.Remove(wishId);
                ItemBagHandlers.Give(conn.Role, EItemActionSrc.Wish, new List<ItemAddInfo>
                {
                    new ItemAddInfo { itemId = wish.itemId, itemCount = wish.count, itemDuration = wish.duration < 0 ? -1 : wish.duration * 3600 },
                });
            }
        }

        /// <summary>
        /// Who lit the role's wishes, most stars first (on equal stars the one who lit first).
        /// </summary>
        private static List<WishStarRanking> Ranking(World.Role owner)
        {
            return owner.Part<WishStars>().Records.GroupBy(record => record.playerInfo.id)
                .Select(lighter => new WishStarRanking { wishStar = lighter.Sum(record => record.wishStar), playerInfo = lighter.Last().playerInfo })
                .OrderByDescending(ranking => ranking.wishStar).ToList();
        }

        private static void BaseInfo(Server server, Connection conn, ProtoBody body)
        {
            GetPlayerBaseInfoReq req = (GetPlayerBaseInfoReq)body;
            World.Role role;
            GetPlayerBaseInfoRsp rsp = new GetPlayerBaseInfoRsp { req = req, errorCode = ErrorID.ItemCannotUse };
            if (server.World.Roles.TryGetValue(req.playerId, out role))
            {
                rsp.errorCode = ErrorID.Success;
                rsp.info = ChatHandlers.BaseInfo(role);
            }
            conn.Send(rsp);
        }
    }
}
