// Part of the game server's plain stand-in (see Program.cs): the star dance, an activity of the activity tables
// (Data/Activity.json, type StarDance). While it is open a role buys star light bottles (Data/StarDance.json: capacity,
// gravitation, price, how many); each dance match then draws star light into them, as much as their gravitation, up to
// their capacity. Star light buys the exchange's items until it empties, some days after the activity ends. The guilds
// are ranked by the star light their members drew; once the activity ended, a guild's member claims its rank's reward.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>The star dance's data: its bottles, the exchange, the guild ranks' rewards, the days star light lasts after the end.</summary>
    public class StarDanceConfig
    {
        public List<StarLightBottleInfo> Bottles = new List<StarLightBottleInfo>();
        public List<StarDanceExchangeItemConf> Exchange = new List<StarDanceExchangeItemConf>();
        public List<StarDanceRankingConf> RankRewards = new List<StarDanceRankingConf>();
        public int StarLightDays;
    }

    /// <summary>A role's star dance: the bottles it bought (by index), its star light, all it drew, its exchanges and claim.</summary>
    public class StarDanceState
    {
        public Dictionary<int, int> Bottles = new Dictionary<int, int>();
        public int StarLight, Drawn;
        public Dictionary<int, int> Exchanged = new Dictionary<int, int>();
        public bool Claimed;
    }

    public static class StarDanceHandlers
    {
        private static StarDanceConfig s_Config;

        public static StarDanceConfig Config
        {
            get { return s_Config ?? (s_Config = ActivityHandlers.ReadData<StarDanceConfig>(Path.Combine(AppContext.BaseDirectory, "Data", "StarDance.json"))); }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                if (Activity() != null)
                {
                    conn.Send(State(role));
                }
            });
            MatchHandlers.Danced.Add(Draw);
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_StarDance_BuyBottle_REQ] = BuyBottle;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_REQ] = OpenExchange;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_StarDance_Exchange_REQ] = Exchange;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_StarDance_List_REQ] = (server, conn, body) => conn.Send(new PlayerActivityStarDanceListRsp
            {
                rankingList = Ranking(server.World), rewardAvailable = RankReward(server.World, conn.Role) != null,
            });
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_StarDance_List_ClaimReward_REQ] = ClaimReward;
        }

        private static ActivityStaticData Activity()
        {
            return ActivityHandlers.Activity(ACTIVITY_TYPE.StarDance);
        }

        private static DateTime EmptyTime()
        {
            return Activity().GetEndTime().AddDays(Config.StarLightDays);
        }

        private static int Capacity(StarDanceState state)
        {
            return state.Bottles.Sum(b => Config.Bottles[b.Key].capacity * b.Value);
        }

        /// <summary>The role's star light, emptied once its time is over.</summary>
        private static StarDanceState Of(World.Role role)
        {
            StarDanceState state = role.Part<StarDanceState>();
            if (DateTime.Now >= EmptyTime())
            {
                state.StarLight = 0;
            }
            return state;
        }

        private static PlayerActivityStarDanceStateNtf State(World.Role role)
        {
            StarDanceState state = Of(role);
            PlayerActivityStarDanceStateNtf ntf = new PlayerActivityStarDanceStateNtf
            {
                now = DateTime.Now, beginTime = Activity().GetBeginTime(), endTime = Activity().GetEndTime(), starLightEmptyTime = EmptyTime(),
                curStarLight = state.StarLight, maxStarLight = Capacity(state),
                curGravitation = state.Bottles.Sum(b => Config.Bottles[b.Key].gravitation * b.Value),
            };
            for (int i = 0; i < Config.Bottles.Count; i++)
            {
                StarLightBottleInfo bottle = Config.Bottles[i];
                int bought;
                state.Bottles.TryGetValue(i, out bought);
                ntf.bottles.Add(new StarLightBottleInfo
                {
                    itemName = bottle.itemName, capacity = bottle.capacity, gravitation = bottle.gravitation, priceType = bottle.priceType, price = bottle.price,
                    curbottleCount = bought, maxBottleCount = bottle.maxBottleCount, isDanceGroup = bottle.isDanceGroup,
                });
            }
            return ntf;
        }

        /// <summary>A dance of the open activity draws star light into the dancer's bottles, as much as their gravitation.</summary>
        private static void Draw(Server server, MatchHandlers.Dancer dancer, EndStagePlayerInfo info)
        {
            World.Role role = dancer.Role;
            if (Activity() == null || !ActivityHandlers.IsOpen(Activity().ActivityId, role))
            {
                return;
            }
            StarDanceState state = Of(role);
            info.starLight = Math.Min(State(role).curGravitation, Capacity(state) - state.StarLight);
            state.StarLight += info.starLight;
            state.Drawn += info.starLight;
            role.Conn?.Send(State(role));
        }

        /// <summary>
        /// A bottle of the open activity, while the role has fewer than it may: a guild's bottle for guild members only,
        /// paid in its currency (M coins, coupons or gold).
        /// </summary>
        private static void BuyBottle(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityStarDanceBuyBottleReq req = (PlayerActivityStarDanceBuyBottleReq)body;
            PlayerActivityStarDanceBuyBottleRsp rsp = new PlayerActivityStarDanceBuyBottleRsp { activityId = req.activityId, bottleIndex = req.bottleIndex, errCode = ErrorID.StateIsNotValid };
            StarDanceState state = Of(conn.Role);
            int bought;
            state.Bottles.TryGetValue(req.bottleIndex, out bought);
            StarLightBottleInfo bottle = req.bottleIndex >= 0 && req.bottleIndex < Config.Bottles.Count ? Config.Bottles[req.bottleIndex] : null;
            if (bottle != null && ActivityHandlers.IsOpen(req.activityId, conn.Role) && bought < bottle.maxBottleCount)
            {
                EPayType pay = bottle.priceType == (int)GameResourceTypes.CurrencyG ? EPayType.CurrencyG : bottle.priceType == (int)GameResourceTypes.Coupon ? EPayType.CouponOrCurrencyM : EPayType.CurrencyM;
                rsp.errCode = bottle.isDanceGroup && conn.Role.Long("DanceGroupId") == 0 ? ErrorID.PrivIsNotEnough
                    : !ItemBagHandlers.Pay(conn.Role, pay, bottle.price) ? ErrorID.NotEnoughCurrencyM : ErrorID.Success;
            }
            if (rsp.errCode == ErrorID.Success)
            {
                state.Bottles[req.bottleIndex] = bought + 1;
            }
            conn.Send(rsp);
            conn.Send(State(conn.Role));
        }

        private static int Left(StarDanceState state, int index)
        {
            int done;
            state.Exchanged.TryGetValue(index, out done);
            return Config.Exchange[index].MaxTimes - done;
        }

        /// <summary>The exchange's items (of the role's sex), the times each is left and the star light each costs.</summary>
        private static void OpenExchange(Server server, Connection conn, ProtoBody body)
        {
            StarDanceState state = Of(conn.Role);
            PlayerActivityStarDanceOpenExchangeUIRsp rsp = new PlayerActivityStarDanceOpenExchangeUIRsp
            {
                activityId = ((PlayerActivityStarDanceOpenExchangeUIReq)body).activityId, now = DateTime.Now, starLightEmptyTime = EmptyTime(),
            };
            for (int i = 0; i < Config.Exchange.Count; i++)
            {
                StarDanceExchangeItemConf conf = Config.Exchange[i];
                string[] item = (conn.Role.Sex == (byte)ESex.Male ? conf.MaleItem : conf.FemaleItem).Split(',');
                rsp.itemList.Add(new StarDanceExchangeItem
                {
                    itemInfo = new ItemAddInfo { itemId = int.Parse(item[0]), itemCount = int.Parse(item[1]), itemDuration = int.Parse(item[2]) },
                    maxTimes = conf.MaxTimes, leftTimes = Left(state, i),
                });
                rsp.starLightList.Add(conf.Cost);
            }
            conn.Send(rsp);
        }

        /// <summary>An item of the exchange for its star light, while it has times left and the star light lasts.</summary>
        private static void Exchange(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityStarDanceExchangeReq req = (PlayerActivityStarDanceExchangeReq)body;
            StarDanceState state = Of(conn.Role);
            PlayerActivityStarDanceExchangeRsp rsp = new PlayerActivityStarDanceExchangeRsp { activityId = req.activityId, index = req.index, errCode = ErrorID.StateIsNotValid };
            StarDanceExchangeItemConf conf = req.index >= 0 && req.index < Config.Exchange.Count ? Config.Exchange[req.index] : null;
            if (conf != null && DateTime.Now >= Activity().GetBeginTime() && Left(state, req.index) > 0 && state.StarLight >= conf.Cost)
            {
                state.StarLight -= conf.Cost;
                int done;
                state.Exchanged.TryGetValue(req.index, out done);
                state.Exchanged[req.index] = done + 1;
                ActivityHandlers.Give(conn.Role, EItemActionSrc.None, conf.MaleItem, conf.FemaleItem);
                rsp.errCode = ErrorID.Success;
            }
            rsp.currentStar = state.StarLight;
            rsp.leftTimes = conf == null ? 0 : Left(state, req.index);
            conn.Send(rsp);
            conn.Send(State(conn.Role));
        }

        /// <summary>The guilds by the star light their members drew, most first, with each place's reward.</summary>
        private static List<StarLightRankingInfo> Ranking(World world)
        {
            List<StarLightRankingInfo> list = world.Roles.Values.Where(r => r.Long("DanceGroupId") != 0 && r.Part<StarDanceState>().Drawn > 0)
                .GroupBy(r => r.Long("DanceGroupId"))
                .Select(g => new StarLightRankingInfo { danceGroupName = (string)g.First().Attrs["DanceGroupName"], totalStarLight = g.Sum(r => r.Part<StarDanceState>().Drawn) })
                .OrderByDescending(g => g.totalStarLight).ToList();
            for (int i = 0; i < list.Count; i++)
            {
                StarDanceRankingConf reward = Config.RankRewards.Find(r => r.Rank == i + 1);
                if (reward != null)
                {
                    list[i].rewards = RewardItem.CreateAndFill(ActivityHandlers.Join(reward.MaleReward, reward.ResourceReward), string.Empty).GetRewardItems(ESex.Male)
                        .Select(item => item is GameNormalItem n ? new ItemAddInfo { itemId = n.itemId, itemCount = n.quantity, itemDuration = n.duration }
                            : new ItemAddInfo { itemId = (int)((GameResourceItem)item).type, itemCount = ((GameResourceItem)item).amount }).ToList();
                }
            }
            return list;
        }

        /// <summary>The rank's reward the role may claim: once the activity ended, for a ranked guild it drew star light for.</summary>
        private static StarDanceRankingConf RankReward(World world, World.Role role)
        {
            StarDanceState state = role.Part<StarDanceState>();
            if (Activity() == null || state.Claimed || state.Drawn == 0 || role.Long("DanceGroupId") == 0 || DateTime.Now < Activity().GetEndTime())
            {
                return null;
            }
            List<StarLightRankingInfo> ranking = Ranking(world);
            int rank = ranking.FindIndex(g => g.danceGroupName == (string)role.Attrs["DanceGroupName"]) + 1;
            return Config.RankRewards.Find(r => r.Rank == rank);
        }

        private static void ClaimReward(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityStarDanceListClaimRewardReq req = (PlayerActivityStarDanceListClaimRewardReq)body;
            PlayerActivityStarDanceListClaimRewardRsp rsp = new PlayerActivityStarDanceListClaimRewardRsp { activityId = req.activityId, arg = req.arg, errCode = ErrorID.StateIsNotValid };
            StarDanceRankingConf reward = RankReward(server.World, conn.Role);
            if (reward != null)
            {
                conn.Role.Part<StarDanceState>().Claimed = true;
                rsp.rewards = ActivityHandlers.Give(conn.Role, EItemActionSrc.None, ActivityHandlers.Join(reward.MaleReward, reward.ResourceReward), ActivityHandlers.Join(reward.FemaleReward, reward.ResourceReward));
                rsp.rank = reward.Rank;
                rsp.danceGroupName = (string)conn.Role.Attrs["DanceGroupName"];
                rsp.errCode = ErrorID.Success;
            }
            conn.Send(rsp);
        }
    }
}
