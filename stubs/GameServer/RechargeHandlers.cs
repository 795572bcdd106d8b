// Part of the game server's plain stand-in (see Program.cs): recharge, the first recharge and the month cards. Billing is a
// stand-in that answers unpaid: an order asked for gets its id and is never paid, so no recharge gives anything, no pack
// is ever first-charged and no month card is bought; only a test's own call (CardPaid) may own a card.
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
    /// <summary>
    /// The stand-in's recharge data file: the first recharge's gift and the month cards by their activity's type.
    /// </summary>
    public class RechargeConfig
    {
        public FirstChargeRewardStaticData FirstCharge;
        public Dictionary<ACTIVITY_TYPE, MonthCardConf> MonthCards = new Dictionary<ACTIVITY_TYPE, MonthCardConf>();
    }

    /// <summary>
    /// A role's recharges: the orders it asked for (never paid), the packs it first-charged (recharge ids), and its
    /// month cards by type: the last day a card lasts and the last day its reward was taken.
    /// </summary>
    public class RechargeState
    {
        public List<string> Orders = new List<string>();
        public HashSet<int> FirstCharged = new HashSet<int>();
        public Dictionary<ACTIVITY_TYPE, DateTime> CardUntil = new Dictionary<ACTIVITY_TYPE, DateTime>();
        public Dictionary<ACTIVITY_TYPE, DateTime> CardClaimed = new Dictionary<ACTIVITY_TYPE, DateTime>();
    }

    public static class RechargeHandlers
    {
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data", "Recharge.json");

        private static RechargeConfig s_Config;

        public static RechargeConfig Config
        {
            get
            {
                if (s_Config == null)
                {
                    s_Config = ActivityHandlers.ReadData<RechargeConfig>(DataPath);
                }
                return s_Config;
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                conn.Send(new PlayerActivityFirstChargeStateNtf { canFirstCharge = role.Part<RechargeState>().FirstCharged.Count == 0, reward = Config.FirstCharge });
                SendCards(role);
            });
            Handlers.Map[ProtoID.CMD_PAY_GET_ORDER_ID_REQ] = GetOrderId;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_FIRST_RECHARGE_STATE_REQ] = (server, conn, body) =>
                conn.Send(new PlayerGetFirstRechargeStateRsp { stateSet = conn.Role.Part<RechargeState>().FirstCharged });
            ActivityHandlers.Claims[ACTIVITY_TYPE.MonthCard] = ClaimCard;
            ActivityHandlers.Claims[ACTIVITY_TYPE.BigMonthCard] = ClaimCard;
            ActivityHandlers.RewardsToClaim.Add(role => Config.MonthCards.Keys.Where(type => CardStatus(role, type) == ACTIVITY_TARGET_STATUS_TYPE.COMPLETED && ActivityHandlers.Activity(type) != null)
                .Select(type => ActivityHandlers.Activity(type).ActivityId).ToList());
        }

        /// <summary>
        /// Gives the order its id and keeps it pending: the billing stand-in never reports an order paid.
        /// </summary>
        private static void GetOrderId(Server server, Connection conn, ProtoBody body)
        {
            List<string> orders = conn.Role.Part<RechargeState>().Orders;
            orders.Add(conn.Role.RoleId + "-" + (orders.Count + 1));
            conn.Send(new GetOrderIdRsp { req = (GetOrderIdReq)body, orderId = orders[orders.Count - 1], error = ErrorID.Success });
        }

        /// <summary>
        /// For tests only: the month card of the type is paid for today, as a paid order of the card would make it; no
        /// start, setting or data file calls this.
        /// </summary>
        public static void CardPaid(World.Role role, ACTIVITY_TYPE type)
        {
            role.Part<RechargeState>().CardUntil[type] = DateTime.Today.AddDays(Config.MonthCards[type].ClaimDays - 1);
            SendCards(role);
        }

        /// <summary>A card not owned can be bought; an owned one's reward is to take once a day, till its last day.</summary>
        public static ACTIVITY_TARGET_STATUS_TYPE CardStatus(World.Role role, ACTIVITY_TYPE type)
        {
            RechargeState state = role.Part<RechargeState>();
            DateTime until, claimed;
            if (!state.CardUntil.TryGetValue(type, out until) || until < DateTime.Today)
            {
                return ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED;
            }
            return state.CardClaimed.TryGetValue(type, out claimed) && claimed == DateTime.Today ? ACTIVITY_TARGET_STATUS_TYPE.CLAIMED : ACTIVITY_TARGET_STATUS_TYPE.COMPLETED;
        }

        private static int RemainDays(World.Role role, ACTIVITY_TYPE type)
        {
            DateTime until;
            return role.Part<RechargeState>().CardUntil.TryGetValue(type, out until) ? Math.Max(0, (int)(until - DateTime.Today).TotalDays + 1) : 0;
        }

        /// <summary>Both cards' states, with their prices and rewards.</summary>
        private static void SendCards(World.Role role)
        {
            MonthCardConf month = Config.MonthCards[ACTIVITY_TYPE.MonthCard], big = Config.MonthCards[ACTIVITY_TYPE.BigMonthCard];
            role.Conn.Send(new PlayerActivityMonthCardStateNtf
            {
                activityId = ActivityHandlers.Activity(ACTIVITY_TYPE.MonthCard).ActivityId, cardId = month.CardId, price = month.Price, reward = month.Reward,
                cardStatus = CardStatus(role, ACTIVITY_TYPE.MonthCard), remainDays = RemainDays(role, ACTIVITY_TYPE.MonthCard), productId = month.MoMoProductId, costYuan = month.CostYuan,
            });
            role.Conn.Send(new PlayerActivityBigMonthCardStateNtf
            {
                activityId = ActivityHandlers.Activity(ACTIVITY_TYPE.BigMonthCard).ActivityId, cardId = big.CardId, price = big.Price, reward = big.Reward,
                maleItemReward = big.MaleItemReward, femaleItemReward = big.FemaleItemReward,
                cardStatus = CardStatus(role, ACTIVITY_TYPE.BigMonthCard), remainDays = RemainDays(role, ACTIVITY_TYPE.BigMonthCard), productId = big.MoMoProductId, costYuan = big.CostYuan,
            });
        }

        /// <summary>An owned card's reward of the day: its M coins (and the big card's items); the cards' new states follow.</summary>
        private static ErrorID ClaimCard(World.Role role, PlayerActivityClaimRewardReq req)
        {
            ACTIVITY_TYPE type = (ACTIVITY_TYPE)ActivityHandlers.Tables.ActivityTable[req.activityId].ActivityType;
            if (CardStatus(role, type) != ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
            {
                return ErrorID.StateIsNotValid;
            }
            MonthCardConf card = Config.MonthCards[type];
            role.Part<RechargeState>().CardClaimed[type] = DateTime.Today;
            string coins = (int)GameResourceTypes.CurrencyM + "," + card.Reward;
            ActivityHandlers.Give(role, type == ACTIVITY_TYPE.MonthCard ? EItemActionSrc.MonthCard : EItemActionSrc.BigMonthCard,
                ActivityHandlers.Join(card.MaleItemReward, coins), ActivityHandlers.Join(card.FemaleItemReward, coins));
            SendCards(role);
            return ErrorID.Success;
        }
    }
}
