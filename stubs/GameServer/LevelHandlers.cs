// Part of the game server's plain stand-in (see Program.cs): the role's level and its level-up rewards. Exp gained
// (a match's) raises the level by the game's level table as the client reads it: the role's Exp is what it has in its
// level, and the next level takes that level's Exp. A level with a LevelUpRewardConf row gives its reward once, when the
// client's award box asks for it (the lowest such level above the role's LevelUpRewardLevel).
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    public static class LevelHandlers
    {
        private static StaticDataVisitor s_Data;

        /// <summary>The game's level table and level-up rewards (level.bytes).</summary>
        public static StaticDataVisitor Data
        {
            get { return s_Data ?? (s_Data = new StaticDataVisitor().Load("level.bytes", typeof(LevelStaticData), typeof(LevelUpRewardConf))); }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_ATTR_LEVEL_UP_REWARD_REQ] = Reward;
            // the award box closed: the reward was given when asked for, nothing is left to do
            Handlers.Map[ProtoID.CMD_PLAYER_ATTR_LEVEL_UP_REWARD_CLOSE_UI_REQ] = (server, conn, body) => { };
        }

        /// <summary>
        /// Adds the exp to the role's and takes it up the levels it reaches (the last level of the table keeps what it
        /// gains); the role hears its Exp, and its Level when it rose; a new level counts for the achievements and
        /// seven-day targets of the level reached.
        /// </summary>
        public static void AddExp(World.Role role, int exp)
        {
            int level = (int)role.Long("Level");
            long have = role.Long("Exp") + exp;
            LevelStaticData next;
            while ((next = Data.GetDataById<LevelStaticData>(level + 1)) != null && have >= next.Exp)
            {
                have -= next.Exp;
                level++;
            }
            bool up = level != role.Long("Level");
            role.Attrs["Exp"] = have;
            role.Attrs["Level"] = level;
            role.SendAttrs(up ? new[] { "Exp", "Level" } : new[] { "Exp" });
            if (up)
            {
                AchievementHandlers.Act(role, "Level", level);
                ActivityHandlers.TargetsChanged(role);
            }
        }

        /// <summary>All the exp the role has gained: its level's and what it has in it (what the Level rank ranks by).</summary>
        public static long TotalExp(World.Role role)
        {
            return Data.GetDataEnumerator<LevelStaticData>().Where(l => l.Id > 1 && l.Id <= role.Long("Level")).Sum(l => (long)l.Exp) + role.Long("Exp");
        }

        /// <summary>
        /// The lowest level above the role's LevelUpRewardLevel, up to its level, that has a reward row gives its reward
        /// (and the VIP's to a VIP) and becomes the role's LevelUpRewardLevel; refused when there is none.
        /// </summary>
        private static void Reward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            if (role == null)
            {
                return;
            }
            LevelUpRewardConf row = Data.GetDataEnumerator<LevelUpRewardConf>().Where(r => r.Level > role.Long("LevelUpRewardLevel") && r.Level <= role.Long("Level"))
                .OrderBy(r => r.Level).FirstOrDefault();
            PlayerAttrLevelUpRewardRsp rsp = new PlayerAttrLevelUpRewardRsp { errCode = (int)ErrorID.StateIsNotValid, levelUpRewardLevel = (int)role.Long("LevelUpRewardLevel") };
            if (row != null)
            {
                ActivityHandlers.Give(role, EItemActionSrc.LevelUpReward, ActivityHandlers.Join(row.MaleRewardItem, row.ResourceReward), ActivityHandlers.Join(row.FemaleRewardItem, row.ResourceReward));
                string vipMale = ActivityHandlers.Join(row.VipMaleRewardItem, row.VipResourceReward), vipFemale = ActivityHandlers.Join(row.VipFemaleRewardItem, row.VipResourceReward);
                if (role.Long("IsVIP") != 0 && !string.IsNullOrEmpty(role.Sex == (byte)ESex.Male ? vipMale : vipFemale))
                {
                    ActivityHandlers.Give(role, EItemActionSrc.LevelUpReward, vipMale, vipFemale);
                }
                role.Attrs["LevelUpRewardLevel"] = rsp.levelUpRewardLevel = row.Level;
                role.SendAttrs("LevelUpRewardLevel");
                rsp.errCode = (int)ErrorID.Success;
            }
            conn.Send(rsp);
        }
    }
}
