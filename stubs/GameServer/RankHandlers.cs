// Part of the game server's plain stand-in (see Program.cs): the rank lists, made from the world's roles, and the
// attributes of the roles a rank row shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    /// <summary>
    /// A role's place in the week of each rank type: the week (counted from a Monday), the value it
    /// began with and what the week before gained; and when the role reached its value.
    /// </summary>
    public class RankState
    {
        public Dictionary<RANK_TYPE, long[]> Weeks = new Dictionary<RANK_TYPE, long[]>();
        public Dictionary<RANK_TYPE, KeyValuePair<long, DateTime>> Reached = new Dictionary<RANK_TYPE, KeyValuePair<long, DateTime>>();
    }

    public static class RankHandlers
    {
        /// <summary>
        /// The attribute each rank type ranks the roles by; a couple's is the man's. A type without
        /// one (consumption, horn, red envelopes, blessings) has an empty list.
        /// </summary>
        private static readonly Dictionary<RANK_TYPE, string> s_Attrs = new Dictionary<RANK_TYPE, string>
        {
            { RANK_TYPE.EXP, "Exp" }, { RANK_TYPE.POPULARITY, "Popularity" }, { RANK_TYPE.Gorgeous, "GorgeousValue" },
            { RANK_TYPE.SocialExp, "SocialExp" }, { RANK_TYPE.CONTRIBUTE, "DGContribute" }, { RANK_TYPE.COUPLE, "Intimacy" },
        };

        /// <summary>
        /// The couples of a rank type another job ranks from its own state, given how this file makes a row's role.
        /// </summary>
        public static readonly Dictionary<RANK_TYPE, Func<Server, Func<World.Role, Elem>, List<CoupleElem>>> Couples = new Dictionary<RANK_TYPE, Func<Server, Func<World.Role, Elem>, List<CoupleElem>>>();

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_GET_RANK_REQ] = GetRankList;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_MULTI_ATTR_REQ] = GetMultiPlayerAttr;
        }

        /// <summary>
        /// Every role of the world (of a guild, for contribution) with its value of the type over the
        /// period (the whole value, this week's gain or last week's), highest first, then the one that
        /// reached it first; a couple is a man and a woman of the same CoupleId. The value is the
        /// asker's own.
        /// </summary>
        private static void GetRankList(Server server, Connection conn, ProtoBody body)
        {
            GetRankListReq req = (GetRankListReq)body;
            RANK_TYPE type = (RANK_TYPE)req.type;
            RANK_PERIOD_TYPE period = (RANK_PERIOD_TYPE)req.period;
            GetRankListRsp rsp = new GetRankListRsp();
            rsp.errorCode = ErrorID.Success;
            rsp.req = req;
            rsp.time = DateTime.Now;
            string attr;
            Func<Server, Func<World.Role, Elem>, List<CoupleElem>> couples;
            if (Couples.TryGetValue(type, out couples))
            {
                rsp.coupleList = couples(server, r => ToElem(r, type, string.Empty, period));
            }
            else if (s_Attrs.TryGetValue(type, out attr))
            {
                List<World.Role> roles = server.World.Roles.Values.Where(r => type != RANK_TYPE.CONTRIBUTE || r.Long("DanceGroupId") != 0).ToList();
                if (type == RANK_TYPE.COUPLE)
                {
                    rsp.coupleList = roles.Where(r => r.Sex == (byte)ESex.Male && r.Long("CoupleId") != 0)
                        .Select(man => Couple(man, roles.FirstOrDefault(r => r != man && r.Long("CoupleId") == man.Long("CoupleId")), attr, period))
                        .Where(c => c != null).OrderByDescending(c => c.value).ThenBy(c => c.time).ToList();
                }
                else
                {
                    rsp.list = roles.Select(r => ToElem(r, type, attr, period)).OrderByDescending(e => e.value).ThenBy(e => e.time).ToList();
                }
                if (conn.Role != null)
                {
                    rsp.value = Value(conn.Role, type, attr, period);
                }
            }
            conn.Send(rsp);
        }

        private static CoupleElem Couple(World.Role man, World.Role woman, string attr, RANK_PERIOD_TYPE period)
        {
            if (woman == null)
            {
                return null;
            }
            CoupleElem couple = new CoupleElem();
            couple.id = (ulong)man.Long("CoupleId");
            couple.elemMale = ToElem(man, RANK_TYPE.COUPLE, attr, period);
            couple.elemFemale = ToElem(woman, RANK_TYPE.COUPLE, attr, period);
            couple.value = couple.elemMale.value;
            couple.time = couple.elemMale.time;
            return couple;
        }

        private static Elem ToElem(World.Role role, RANK_TYPE type, string attr, RANK_PERIOD_TYPE period)
        {
            Elem elem = new Elem();
            elem.id = role.RoleId;
            elem.name = role.Name;
            elem.sex = role.Sex;
            elem.level = (int)role.Long("Level");
            elem.vip = (int)role.Long("VIPLevel");
            elem.isVip = (int)role.Long("IsVIP");
            elem.icon = Text(role, "HeadIcon");
            elem.GroupName = Text(role, "DanceGroupName");
            elem.headFrameID = (uint)role.Long("HeadFrameID");
            elem.value = Value(role, type, attr, period);
            elem.time = role.Part<RankState>().Reached[type].Value;
            return elem;
        }

        private static string Text(World.Role role, string attr)
        {
            object value;
            return role.Attrs.TryGetValue(attr, out value) ? (string)value : string.Empty;
        }

        /// <summary>
        /// The role's value of the type over the period. A role's first week counts all it has; when
        /// a new week is first asked for, what the old one gained becomes last week's. The exp's is all the exp gained
        /// (the Exp attribute is what the role has in its level).
        /// </summary>
        private static long Value(World.Role role, RANK_TYPE type, string attr, RANK_PERIOD_TYPE period)
        {
            RankState state = role.Part<RankState>();
            long total = type == RANK_TYPE.EXP ? LevelHandlers.TotalExp(role) : role.Long(attr);
            KeyValuePair<long, DateTime> reached;
            if (!state.Reached.TryGetValue(type, out reached) || reached.Key != total)
            {
                state.Reached[type] = new KeyValuePair<long, DateTime>(total, DateTime.Now);
            }
            long week = (DateTime.Today - new DateTime(2001, 1, 1)).Days / 7;
            long[] record;
            if (!state.Weeks.TryGetValue(type, out record))
            {
                record = new long[] { week, 0, 0 };
                state.Weeks.Add(type, record);
            }
            if (record[0] != week)
            {
                record[2] = record[0] == week - 1 ? total - record[1] : 0;
                record[1] = total;
                record[0] = week;
            }
            switch (period)
            {
                case RANK_PERIOD_TYPE.CURRWEEK:
                    return total - record[1];
                case RANK_PERIOD_TYPE.LASTWEEK:
                    return record[2];
                default:
                    return total;
            }
        }

        /// <summary>
        /// The attributes of each asked role the world holds; the others are left out.
        /// </summary>
        private static void GetMultiPlayerAttr(Server server, Connection conn, ProtoBody body)
        {
            GetMultiPlayerAttrReq req = (GetMultiPlayerAttrReq)body;
            GetMultiPlayerAttrRsp rsp = new GetMultiPlayerAttrRsp();
            rsp.errorCode = ErrorID.Success;
            rsp.req = req;
            rsp.dictPlayerAttr = new Dictionary<ulong, PlayerAttrClientNtf>();
            World.Role role;
            foreach (ulong id in req.listPlayerId ?? new List<ulong>())
            {
                if (server.World.Roles.TryGetValue(id, out role))
                {
                    rsp.dictPlayerAttr[id] = role.AttrNtf();
                }
            }
            conn.Send(rsp);
        }
    }
}
