// Part of the game server's plain stand-in (see Program.cs): VIP. A role opens VIP with a VIP card from its bag (the card's
// ScriptParam: "days,vip exp"); its VIP level follows its VIP exp by the game's vip table, its daily and level-up rewards
// are the table's, and a VIP has one special fairy that a refresh for the server settings' price changes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// What a role did of VIP: the day it last took the daily reward, the levels whose level-up reward it took, its
    /// special fairy (Max: none) and the day it turned the refresh's confirmation off.
    /// </summary>
    public class VipState
    {
        public DateTime DailyDay;
        public HashSet<int> UpgradeClaimed = new HashSet<int>();
        public EVipSpecialFairy Fairy = EVipSpecialFairy.Max;
        public DateTime TipClosedDay;
        /// <summary>Whether the role's VIP ran out since it was last on line.</summary>
        public bool OverDue;
    }

    public static class VipHandlers
    {
        public const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        // seeded: a run of the same lines draws the same fairies
        private static readonly Random s_Random = new Random(1);
        private static StaticDataVisitor s_Data;

        /// <summary>The game's VIP tables: the levels (vip.bytes) and their privileges (privilege.bytes).</summary>
        public static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("vip.bytes", typeof(VIPStaticData))
                    .Load("privilege.bytes", typeof(VipPrivilegeConf)));
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLoginInfos.Add(CheckDue);
            Handlers.RoleLogin.Add((server, conn, role) => conn.Send(new ServerVipDueTimeNtf { serverTime = DateTime.Now, dueState = DueState(role) }));
            ItemBagHandlers.Uses[EItemType.Props_VIP] = UseCard;
            Handlers.Map[ProtoID.CMD_PLAYER_CHECK_GET_REWARD_REQ] = CheckReward;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_VIPEVERYDAY_REWARD_REQ] = DailyReward;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_VIP_UP_GRADE_REWARD_REQ] = UpgradeReward;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_SPECIALFAIRY_REQ] = (server, conn, body) => conn.Send(FairyState(conn.Role));
            Handlers.Map[ProtoID.CMD_PLAYER_FRESHEN_VIP_FAIRY_REQ] = FreshenFairy;
            Handlers.Map[ProtoID.CMD_PLAYER_CLOSE_FRESHEN_FAIRY_TIPS_REQ] = (server, conn, body) =>
            {
                conn.Role.Part<VipState>().TipClosedDay = DateTime.Today;
                conn.Send(new PlayerCloseFreshenFairyTipsRsp());
            };
        }

        public static bool IsVip(World.Role role)
        {
            return role.Long("IsVIP") != 0;
        }

        public static DateTime DueDate(World.Role role)
        {
            object due;
            return role.Attrs.TryGetValue("VipDueDate", out due) ? DateTime.Parse((string)due) : DateTime.MinValue;
        }

        /// <summary>A VIP whose time ran out is one no more when it logs in; its fairy goes with it.</summary>
        private static void CheckDue(Server server, World.Role role, RoleLoginNtf ntf)
        {
            if (IsVip(role) && DueDate(role) <= DateTime.Now)
            {
                role.Attrs["IsVIP"] = (byte)0;
                role.Part<VipState>().Fairy = EVipSpecialFairy.Max;
                role.Part<VipState>().OverDue = true;
                ntf.infos[EPlayerInfoType.Attr] = role.AttrNtf();
            }
        }

        private static EVipDueTimeState DueState(World.Role role)
        {
            VipState state = role.Part<VipState>();
            if (state.OverDue)
            {
                state.OverDue = false;
                return EVipDueTimeState.OverDue;
            }
            double days = IsVip(role) ? (DueDate(role) - DateTime.Now).TotalDays : 3;
            return days < 1 ? EVipDueTimeState.LessThanOneDay : days < 3 ? EVipDueTimeState.LessThanThreeDay : EVipDueTimeState.None;
        }

        /// <summary>
        /// A VIP card makes the role VIP for its days more and adds its VIP exp; the level follows the exp. A new VIP gets
        /// a special fairy until its VIP ends.
        /// </summary>
        private static ErrorID UseCard(World.Role role, ItemStaticData card, int count)
        {
            string[] param = (card.ScriptParam ?? string.Empty).Split(',');
            int days, exp;
            if (param.Length != 2 || !int.TryParse(param[0], out days) || !int.TryParse(param[1], out exp))
            {
                return ErrorID.ItemCannotUse;
            }
            DateTime from = IsVip(role) ? DueDate(role) : DateTime.Now;
            role.Attrs["IsVIP"] = (byte)1;
            role.Attrs["VipDueDate"] = from.AddDays(days * count).ToString(DateFormat);
            role.Attrs["VIPExp"] = role.Long("VIPExp") + exp * count;
            role.Attrs["VIPLevel"] = Data.GetDataEnumerator<VIPStaticData>().Where(v => v.VipExp <= role.Long("VIPExp")).Max(v => v.VipLevel);
            role.SendAttrs("IsVIP", "VipDueDate", "VIPExp", "VIPLevel");
            VipState state = role.Part<VipState>();
            if (state.Fairy == EVipSpecialFairy.Max)
            {
                state.Fairy = (EVipSpecialFairy)s_Random.Next((int)EVipSpecialFairy.Secretary, (int)EVipSpecialFairy.Max);
            }
            role.Conn.Send(new ServerOpenOrCloseSpecialFairyNtf { roleId = role.RoleId, isOpen = true, specialFairyType = state.Fairy, date = DueDate(role) });
            return ErrorID.Success;
        }

        private static VIPStaticData Level(int level)
        {
            return Data.GetDataById<VIPStaticData>(level);
        }

        /// <summary>The privileges of the role's VIP level; null when the table has none.</summary>
        private static VipPrivilegeConf Privilege(World.Role role)
        {
            return Data.GetDataEnumerator<VipPrivilegeConf>().FirstOrDefault(p => p.VipLevel == role.Long("VIPLevel"));
        }

        /// <summary>Whether the role took today's daily reward, or the level-up reward of the level asked.</summary>
        private static bool Claimed(World.Role role, PlayerCheckGetRewardReq req)
        {
            VipState state = role.Part<VipState>();
            return req.rewardType == EVipRewardType.EveryDay ? state.DailyDay == DateTime.Today : state.UpgradeClaimed.Contains(req.vipLevel);
        }

        private static void CheckReward(Server server, Connection conn, ProtoBody body)
        {
            PlayerCheckGetRewardReq req = (PlayerCheckGetRewardReq)body;
            conn.Send(new PlayerCheckGetRewardRsp { req = req, isReward = Claimed(conn.Role, req) });
        }

        /// <summary>A VIP takes its level's daily reward once a day.</summary>
        private static void DailyReward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            PlayerGetVipEveryDayRewardRsp rsp = new PlayerGetVipEveryDayRewardRsp { errorCode = ErrorID.PrivIsNotEnough };
            VIPStaticData level = Level((int)role.Long("VIPLevel"));
            if (IsVip(role) && level != null)
            {
                rsp.errorCode = Claimed(role, new PlayerCheckGetRewardReq { rewardType = EVipRewardType.EveryDay }) ? ErrorID.StateIsNotValid : ErrorID.Success;
            }
            if (rsp.errorCode == ErrorID.Success)
            {
                role.Part<VipState>().DailyDay = DateTime.Today;
                ActivityHandlers.Give(role, EItemActionSrc.VIP, level.VipDailyRewardMale, level.VipDailyRewardFemale);
            }
            conn.Send(rsp);
        }

        /// <summary>The level-up reward of a VIP level the role has reached, once.</summary>
        private static void UpgradeReward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            PlayerGetVipUpGradeRewardReq req = (PlayerGetVipUpGradeRewardReq)body;
            PlayerGetVipUpGradeRewardRsp rsp = new PlayerGetVipUpGradeRewardRsp { req = req, errorCode = ErrorID.PrivIsNotEnough };
            VIPStaticData level = Level(req.vipLevel);
            if (level != null && req.vipLevel > 0 && req.vipLevel <= role.Long("VIPLevel"))
            {
                rsp.errorCode = role.Part<VipState>().UpgradeClaimed.Add(req.vipLevel) ? ErrorID.Success : ErrorID.StateIsNotValid;
            }
            if (rsp.errorCode == ErrorID.Success)
            {
                ActivityHandlers.Give(role, EItemActionSrc.VIP, level.VipLevelupRewardMale, level.VipLevelupRewardFemale);
            }
            conn.Send(rsp);
        }

        /// <summary>The role's special fairy till its VIP ends, and its level's chest and secretary times this week.</summary>
        private static PlayerGetSpecialFairyRsp FairyState(World.Role role)
        {
            VipState state = role.Part<VipState>();
            VipPrivilegeConf privilege = Privilege(role);
            PlayerGetSpecialFairyRsp rsp = new PlayerGetSpecialFairyRsp { dict = new Dictionary<EVipSpecialFairy, DateTime>(), is_close_tip_today = state.TipClosedDay == DateTime.Today };
            if (IsVip(role) && state.Fairy != EVipSpecialFairy.Max)
            {
                rsp.dict[state.Fairy] = DueDate(role);
            }
            if (privilege != null)
            {
                rsp.left_chest_crit_times = privilege.ChestCritTimes;
                rsp.m_left_add_discount_times = privilege.SecretaryAddVipDiscountTimes;
            }
            return rsp;
        }

        /// <summary>
        /// A VIP with a fairy pays the settings' price (money type 1: gold, else M coins) for another fairy, drawn at
        /// random from the others.
        /// </summary>
        private static void FreshenFairy(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            VipState state = role.Part<VipState>();
            VipItemSetting setting = WorldHandlers.Settings().vipItemSetting;
            PlayerFreshenVipFairyRsp rsp = new PlayerFreshenVipFairyRsp { error_code = ErrorID.PrivIsNotEnough };
            if (IsVip(role) && state.Fairy != EVipSpecialFairy.Max)
            {
                rsp.error_code = ItemBagHandlers.Pay(role, setting.freshen_fairy_cost_money_type == 1 ? EPayType.CurrencyG : EPayType.CurrencyM, setting.freshen_fairy_cost_money_num)
                    ? ErrorID.Success : ErrorID.NotEnoughCurrencyM;
            }
            if (rsp.error_code == ErrorID.Success)
            {
                int other = s_Random.Next((int)EVipSpecialFairy.Secretary, (int)EVipSpecialFairy.Max - 1);
                state.Fairy = (EVipSpecialFairy)(other >= (int)state.Fairy ? other + 1 : other);
                PlayerGetSpecialFairyRsp now = FairyState(role);
                rsp.new_fairy = state.Fairy;
                rsp.left_chest_crit_times = now.left_chest_crit_times;
                rsp.m_left_add_discount_times = now.m_left_add_discount_times;
                rsp.m_discount_value = Privilege(role) == null ? 0 : Privilege(role).SecretaryAddVipDiscount;
            }
            conn.Send(rsp);
        }
    }
}
