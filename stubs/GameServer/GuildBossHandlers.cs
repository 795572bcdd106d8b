// Part of the game server's plain stand-in (see Program.cs): the guild boss. Each guild has a boss week of its own, from
// its making and again and again after (Data/GuildBoss.json: each phase's seconds): its leader (or vice leader) selects
// a boss and its dance mode, the members scout it, then fight its stages, each a dance match of one dancer whose mark
// (by the difficulty's factor, the grade and the scout level) is the damage taken from the stage's blood; a stage's
// death opens the next. The boss tables are the game's own (Res/StaticData/src/guildboss*.json, bossmusicbpmconf.json,
// bossmodedifficultyconf.json).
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
    /// <summary>Data/GuildBoss.json: the seconds of each phase of a guild's boss week, the free fights of a week.</summary>
    public class GuildBossSetting
    {
        public int SelectSeconds, ScoutSeconds, StartSeconds, IdleSeconds, FreeFightTimes;
    }

    /// <summary>A guild's boss of its week: the boss, mode and difficulty, its stages' blood, who hit them, the reports.</summary>
    public class GuildBossState
    {
        public DateTime Begin;
        public long Week = -1;
        public bool Selected;
        public BossInfo Boss = new BossInfo();
        public int ScoutExp;
        public Dictionary<int, int> Blood = new Dictionary<int, int>();
        /// <summary>A stage's damagers: role id, damage and fights.</summary>
        public Dictionary<int, Dictionary<ulong, int[]>> Damages = new Dictionary<int, Dictionary<ulong, int[]>>();
        public Dictionary<int, List<BossReport>> Reports = new Dictionary<int, List<BossReport>>();
    }

    /// <summary>A role's part of its guild's boss week: fights, scouting, a stage's mode, upgrade and claimed rewards.</summary>
    public class GuildBossRole
    {
        public uint Guild;
        public long Week = -1;
        public int Used, Bought, ScoutExp;
        public GuildBossPhase Sent = (GuildBossPhase)(-1);
        public bool SentSelected;
        public HashSet<int> ScoutClaimed = new HashSet<int>(), Upgraded = new HashSet<int>(), PassClaimed = new HashSet<int>();
        public Dictionary<int, int> Exchanged = new Dictionary<int, int>(), ChangedMod = new Dictionary<int, int>();
        public Dictionary<int, EDanceMode> Mode = new Dictionary<int, EDanceMode>();
        public Dictionary<int, HashSet<int>> DamageClaimed = new Dictionary<int, HashSet<int>>();
    }

    public static class GuildBossHandlers
    {
        public static string SettingPath = Path.Combine(AppContext.BaseDirectory, "Data", "GuildBoss.json");
        /// <summary>The modes a boss is danced in, in the order a change of mode goes through them.</summary>
        public static readonly EDanceMode[] Modes = { EDanceMode.Audition, EDanceMode.Bubble, EDanceMode.Beatup, EDanceMode.Karaoke };

        private static GuildBossSetting s_Setting;
        private static StaticDataVisitor s_Data;
        private static readonly ConditionalWeakTable<GuildHandlers.Guild, GuildBossState> s_Bosses = new ConditionalWeakTable<GuildHandlers.Guild, GuildBossState>();
        private static DateTime s_LastTick;

        public static GuildBossSetting Setting
        {
            get { return s_Setting ?? (s_Setting = ActivityHandlers.ReadData<GuildBossSetting>(SettingPath)); }
        }

        /// <summary>The boss tables, from the game's static data folder.</summary>
        public static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("guildbossbossrewardconf.bytes", typeof(GuildBossBossRewardConf))
                    .Load("guildbossbuyfighttimesconf.bytes", typeof(GuildBossBuyFightTimesConf))
                    .Load("guildbossfightphaseconf.bytes", typeof(GuildBossFightPhaseConf))
                    .Load("guildbossfragmentexchangedconf.bytes", typeof(GuildBossFragmentExchangedConf))
                    .Load("guildbossgroupscountconf.bytes", typeof(GuildBossGroupScountConf))
                    .Load("guildbossplayerscountlevelconf.bytes", typeof(GuildBossPlayerScountLevelConf))
                    .Load("guildbossplayerscountrewardconf.bytes", typeof(GuildBossPlayerScountRewardConf))
                    .Load("guildbossscountphaseconf.bytes", typeof(GuildBossScountPhaseConf))
                    .Load("guildbossstageconf.bytes", typeof(GuildBossStageConf))
                    .Load("guildbossstagedamagerewardconf.bytes", typeof(GuildBossStageDamageRewardConf))
                    .Load("guildbossselectphaseconf.bytes", typeof(GuildBossSelectPhaseConf))
                    .Load("bossmusicbpmconf.bytes", typeof(BossMusicBpmConf))
                    .Load("bossmodedifficultyconf.bytes", typeof(BossModeDifficultyConf))
                    .Load("music.bytes", typeof(MusicStaticData)));
            }
        }

        private static IEnumerable<T> Rows<T>() where T : class
        {
            return Data.GetDataEnumerator<T>();
        }

        [ModuleInitializer]
        internal static void Register()
        {
            SceneKind stage = SceneHandlers.DanceStage();
            stage.LeaveType = scene => (int)ELeaveSceneTypeDef.GuildBossComplate;
            SceneHandlers.Kinds[ESceneTypeDef.GuildBossScene] = stage;
            Handlers.RoleLogin.Add((server, conn, role) => SendPhase(server, role, true));
            Handlers.Ticks.Add(server =>
            {
                if ((DateTime.Now - s_LastTick).TotalSeconds >= 1)
                {
                    s_LastTick = DateTime.Now;
                    foreach (World.Role role in server.World.OnlineRoles().ToList())
                    {
                        SendPhase(server, role, false);
                    }
                }
            });
            Handlers.Map[ProtoID.CMD_GUILDBOSS_SELECT_BOSS_OPEN_UI_REQ] = SelectOpen;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_SELECT_BOSS_REQ] = Select;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PREPARE_OPEN_UI_REQ] = (server, conn, body) => Answer(server, conn, (g, b, r) =>
                new GuildBossPrepareOpenUiRsp { RoleId = conn.Role.RoleId, Boss = b.Boss, Scount = Scout(g, b, r) });
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_SCOUNT_REQ] = ScoutReq;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_REQ] = (server, conn, body) => Answer(server, conn, (g, b, r) =>
                new GuildBossPlayerOpenBossMapUiRsp
                {
                    FeeFightTimes = Setting.FreeFightTimes, AlreayBuyFightTimes = r.Bought, AlreayUseFightTimes = r.Used,
                    MaxBuyFightTimes = Rows<GuildBossBuyFightTimesConf>().Count(), LeftBloodPerList = BloodPercents(b),
                });
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_BOSS_BLOOD_REQ] = (server, conn, body) => Answer(server, conn, (g, b, r) =>
                new GuildBossPlayerBossBloodRsp { LeftBloodPerList = BloodPercents(b) });
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_REQ] = OpenStage;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_CHANGE_MOD_REQ] = ChangeMod;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_UP_GRADE_REQ] = Upgrade;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_BUY_FIGHT_TIMES_REQ] = BuyFightTimes;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_FIGHT_REQ] = Fight;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_REQ] = (server, conn, body) => Answer(server, conn, (g, b, r) =>
                new GuildBossPlayerOpenRewardUiRsp
                {
                    RoleId = conn.Role.RoleId, TotalScountValue = r.ScoutExp, ExchangeRewardRecord = new Dictionary<int, int>(r.Exchanged),
                    ScountGetRewardRecord = Rows<GuildBossPlayerScountRewardConf>().Where(c => c.BossId == b.Boss.BossId).ToDictionary(c => c.Id, c => r.ScoutClaimed.Contains(c.Id)),
                });
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_GET_SOCUNT_REWARD_REQ] = ScoutReward;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_BOSS_PLAYER_EXCHANGE_REQ] = Exchange;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_STAGE_REWARD_REQ] = StageRewards;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_GET_STAGE_DAMGE_REWARD_REQ] = DamageReward;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_PLAYER_GET_PASS_STAGE_REWARD_REQ] = PassReward;
            Handlers.Map[ProtoID.CMD_GUILDBOSS_OPEN_REPORT_UI_REQ] = ReportUi;
            Handlers.Map[ProtoID.CMD_GUILD_BOSS_REPORT_LIST_REQ] = ReportList;
        }

        #region the week

        /// <summary>
        /// The role's guild, its boss week (a new week starts afresh; a guild that selected no boss by the end of the
        /// selection gets the first) and the role's part of it; false out of a guild.
        /// </summary>
        private static bool Of(Server server, World.Role role, out GuildHandlers.Guild guild, out GuildBossState boss, out GuildBossRole mine)
        {
            guild = role == null ? null : GuildHandlers.GuildOf(server.World, role);
            boss = null;
            mine = null;
            if (guild == null)
            {
                return false;
            }
            boss = s_Bosses.GetValue(guild, g => new GuildBossState { Begin = g.Created });
            long week = (long)((DateTime.Now - boss.Begin).TotalSeconds / WeekSeconds());
            if (boss.Week != week)
            {
                boss.Week = week;
                boss.Selected = false;
                boss.ScoutExp = 0;
                boss.Blood.Clear();
                boss.Damages.Clear();
                boss.Reports.Clear();
            }
            if (!boss.Selected && Phase(boss) != GuildBossPhase.SelectBoss)
            {
                Choose(boss, SelectBossActor.All);
            }
            mine = role.Part<GuildBossRole>();
            if (mine.Guild != guild.Id || mine.Week != week)
            {
                mine.Guild = guild.Id;
                mine.Week = week;
                mine.Used = mine.Bought = mine.ScoutExp = 0;
                mine.ScoutClaimed.Clear();
                mine.Upgraded.Clear();
                mine.PassClaimed.Clear();
                mine.Exchanged.Clear();
                mine.ChangedMod.Clear();
                mine.Mode.Clear();
                mine.DamageClaimed.Clear();
            }
            return true;
        }

        private static int WeekSeconds()
        {
            return Math.Max(1, Setting.SelectSeconds + Setting.ScoutSeconds + Setting.StartSeconds + Setting.IdleSeconds);
        }

        private static DateTime WeekBegin(GuildBossState boss)
        {
            return boss.Begin.AddSeconds((double)boss.Week * WeekSeconds());
        }

        private static GuildBossPhase Phase(GuildBossState boss)
        {
            double at = (DateTime.Now - WeekBegin(boss)).TotalSeconds;
            return at < Setting.SelectSeconds ? GuildBossPhase.SelectBoss : at < Setting.SelectSeconds + Setting.ScoutSeconds ? GuildBossPhase.Scount
                : at < Setting.SelectSeconds + Setting.ScoutSeconds + Setting.StartSeconds ? GuildBossPhase.Start : GuildBossPhase.Idle;
        }

        /// <summary>The phase notice of the role's guild (phase None out of a guild), sent at login and when it changes.</summary>
        private static void SendPhase(Server server, World.Role role, bool always)
        {
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossPhaseNtf ntf = new GuildBossPhaseNtf();
            if (Of(server, role, out guild, out boss, out mine))
            {
                DateTime begin = WeekBegin(boss);
                ntf.Phase = Phase(boss);
                ntf.IsSelectBoss = boss.Selected;
                ntf.SelectBeginTime = begin;
                ntf.PrepareBeginTime = ntf.SelectEndTime = begin.AddSeconds(Setting.SelectSeconds);
                ntf.StartBeginTime = ntf.PrepareEndTime = ntf.SelectEndTime.AddSeconds(Setting.ScoutSeconds);
                ntf.IdleBeginTime = ntf.StartEndTime = ntf.PrepareEndTime.AddSeconds(Setting.StartSeconds);
                ntf.IdleEndTime = ntf.IdleBeginTime.AddSeconds(Setting.IdleSeconds);
            }
            else
            {
                mine = role.Part<GuildBossRole>();
            }
            if (always || mine.Sent != ntf.Phase || mine.SentSelected != ntf.IsSelectBoss)
            {
                mine.Sent = ntf.Phase;
                mine.SentSelected = ntf.IsSelectBoss;
                role.Conn?.Send(ntf);
            }
        }

        /// <summary>Answers a request of a role in a guild with a boss (else StateIsNotValid in an empty answer).</summary>
        private static void Answer<T>(Server server, Connection conn, Func<GuildHandlers.Guild, GuildBossState, GuildBossRole, T> answer) where T : ProtoBody, new()
        {
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            if (!Of(server, conn.Role, out guild, out boss, out mine) || !boss.Selected)
            {
                T refused = new T();
                typeof(T).GetField("ErrorCode").SetValue(refused, ErrorID.StateIsNotValid);
                conn.Send(refused);
                return;
            }
            conn.Send(answer(guild, boss, mine));
        }

        #endregion

        #region selecting and scouting

        /// <summary>A boss chosen: all (the first boss, the first mode, normal), its egg (the next boss) or its mode (the next one).</summary>
        private static void Choose(GuildBossState boss, SelectBossActor what)
        {
            List<int> bosses = Rows<GuildBossBossRewardConf>().Select(c => c.Id).OrderBy(id => id).ToList();
            if (what == SelectBossActor.All)
            {
                boss.Boss = new BossInfo { BossId = bosses.First(), Mod = Modes[0], Difficulty = EDifficulty.Normal };
            }
            else if (what == SelectBossActor.Egg)
            {
                boss.Boss.BossId = bosses[(bosses.IndexOf(boss.Boss.BossId) + 1) % bosses.Count];
            }
            else
            {
                boss.Boss.Mod = Modes[(Array.IndexOf(Modes, boss.Boss.Mod) + 1) % Modes.Length];
            }
            boss.Selected = true;
            boss.Blood = Rows<GuildBossStageConf>().Where(c => c.BossId == boss.Boss.BossId).ToDictionary(c => c.StageIndex, c => c.Blood);
        }

        private static void SelectOpen(Server server, Connection conn, ProtoBody body)
        {
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossSelectPhaseConf costs = Rows<GuildBossSelectPhaseConf>().FirstOrDefault();
            if (!Of(server, conn.Role, out guild, out boss, out mine))
            {
                conn.Send(new GuildBossSelectBossOpenUiRsp { ErrorCode = ErrorID.StateIsNotValid });
                return;
            }
            conn.Send(new GuildBossSelectBossOpenUiRsp
            {
                RoleId = conn.Role.RoleId, IsSelect = boss.Selected, Boss = boss.Boss, job = guild.Find(conn.Role.RoleId).Job, GuildResource = guild.Resource,
                ChangeEggCostResourceNum = costs.SelectBossCostGuildResNum, ChangeModCostResourceNum = costs.SelectModCostGuildResNum,
            });
        }

        /// <summary>
        /// The selection phase's choice, by a member whose job may (the leader, the vice leader): the boss at first, free;
        /// then a new egg or mode for the guild's resource.
        /// </summary>
        private static void Select(Server server, Connection conn, ProtoBody body)
        {
            SelectBossActor what = ((GuildBossSelectBossReq)body).Select;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossSelectPhaseConf costs = Rows<GuildBossSelectPhaseConf>().FirstOrDefault();
            int cost = what == SelectBossActor.Egg ? costs.SelectBossCostGuildResNum : what == SelectBossActor.Mod ? costs.SelectModCostGuildResNum : 0;
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || Phase(boss) != GuildBossPhase.SelectBoss || boss.Selected == (what == SelectBossActor.All)
                ? ErrorID.StateIsNotValid
                : !GuildHandlers.Authorities(guild.Find(conn.Role.RoleId).Job).Contains(EDGJobAuthority.Boss) ? ErrorID.PrivIsNotEnough
                : guild.Resource < cost ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                guild.Resource -= cost;
                Choose(boss, what);
                foreach (GuildHandlers.Member member in guild.Members)
                {
                    SendPhase(server, member.Role, false);
                }
            }
            conn.Send(new GuildBossSelectBossRsp { RoleId = conn.Role.RoleId, Boss = error == ErrorID.Success ? boss.Boss : null, ErrorCode = error });
        }

        /// <summary>A scout level reached by the exp (the level rows: the exp each level needs to the next, 0 at the top).</summary>
        private static int Level<T>(int exp, Func<T, int> need, out int left) where T : class
        {
            int level = 1;
            left = exp;
            for (T row = Data.GetDataById<T>(level); row != null && need(row) > 0 && left >= need(row) && Data.GetDataById<T>(level + 1) != null; row = Data.GetDataById<T>(level))
            {
                left -= need(row);
                level++;
            }
            return level;
        }

        /// <summary>Whether the role's part is of this guild's week (else it is an old one).</summary>
        private static bool Mine(World.Role role, GuildHandlers.Guild guild, GuildBossState boss)
        {
            return role.Part<GuildBossRole>().Guild == guild.Id && role.Part<GuildBossRole>().Week == boss.Week;
        }

        private static ScoutInfo Scout(GuildHandlers.Guild guild, GuildBossState boss, GuildBossRole mine)
        {
            ScoutInfo info = new ScoutInfo { MyTotalScoutsExp = mine.ScoutExp };
            info.GuildScoutsLevel = Level<GuildBossGroupScountConf>(boss.ScoutExp, c => c.NextLevelNeedExp, out info.GuildScoutsExp);
            info.MyScoutsLevel = Level<GuildBossPlayerScountLevelConf>(mine.ScoutExp, c => c.NextLevelNeedExp, out info.MyScoutsExp);
            info.Rank = guild.Members.Select(m => new Scoutser { RoleId = m.Role.RoleId, Name = m.Role.Name, ScoutsExp = Mine(m.Role, guild, boss) ? m.Role.Part<GuildBossRole>().ScoutExp : 0 })
                .Where(s => s.ScoutsExp > 0).OrderByDescending(s => s.ScoutsExp).ToList();
            return info;
        }

        /// <summary>Scouting in the scout phase, the times asked, each for the row's price: its resource and scout points.</summary>
        private static void ScoutReq(Server server, Connection conn, ProtoBody body)
        {
            GuildBossPlayerScountReq req = (GuildBossPlayerScountReq)body;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossScountPhaseConf row = Data.GetDataById<GuildBossScountPhaseConf>(req.ScountType);
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || Phase(boss) != GuildBossPhase.Scount || row == null || req.times < 1 ? ErrorID.StateIsNotValid
                : !ItemBagHandlers.Pay(conn.Role, (EPayType)row.PayType, (long)row.CostMoneyNum * req.times) ? ErrorID.NotEnoughCurrencyM : ErrorID.Success;
            GuildBossPlayerScountRsp rsp = new GuildBossPlayerScountRsp { RoleId = conn.Role.RoleId, ErrorCode = error };
            if (error == ErrorID.Success)
            {
                ItemBagHandlers.Give(conn.Role, EItemActionSrc.GuildBoss, row.GetRewardGameResourceItem().Select(r => new ItemAddInfo { itemId = (int)r.type, itemCount = r.amount * req.times }).ToList());
                mine.ScoutExp += row.AddScountNum * req.times;
                boss.ScoutExp += row.AddScountNum * req.times;
                rsp.Scount = Scout(guild, boss, mine);
            }
            conn.Send(rsp);
        }

        /// <summary>A scout reward of the boss whose scout points the role reached, once.</summary>
        private static void ScoutReward(Server server, Connection conn, ProtoBody body)
        {
            int id = ((GuildBossPlayerGetSCountRewardReq)body).Id;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossPlayerScountRewardConf row = Data.GetDataById<GuildBossPlayerScountRewardConf>(id);
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || row == null || row.BossId != boss.Boss.BossId || mine.ScoutExp < row.ScountValue
                || !mine.ScoutClaimed.Add(id) ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                ActivityHandlers.Give(conn.Role, EItemActionSrc.GuildBoss, row.MaleRewared, row.FemaleRewared);
            }
            conn.Send(new GuildBossPlayerGetSCountRewardRsp { RoleId = conn.Role.RoleId, Id = id, ErrorCode = error });
        }

        /// <summary>An exchange of the boss's egg: its two items for its reward, up to its times.</summary>
        private static void Exchange(Server server, Connection conn, ProtoBody body)
        {
            int id = ((GuildBossPlayeExchangeReq)body).Id;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossFragmentExchangedConf row = Data.GetDataById<GuildBossFragmentExchangedConf>(id);
            int done = 0;
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || row == null || (mine.Exchanged.TryGetValue(id, out done) && done >= row.MaxExchangeTimes)
                ? ErrorID.StateIsNotValid
                : ItemBagHandlers.Count(conn.Role, row.CostItemId1) < row.CostItemNum1 || ItemBagHandlers.Count(conn.Role, row.CostItemId2) < row.CostItemNum2 ? ErrorID.ItemNotEnough
                : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                ItemBagHandlers.Take(conn.Role, row.CostItemId1, row.CostItemNum1);
                ItemBagHandlers.Take(conn.Role, row.CostItemId2, row.CostItemNum2);
                ActivityHandlers.Give(conn.Role, EItemActionSrc.GuildBoss, row.MaleReward, row.FemaleReward);
                mine.Exchanged[id] = done + 1;
            }
            conn.Send(new GuildBossPlayeExchangeRsp { RoleId = conn.Role.RoleId, Id = id, ErrorCode = error });
        }

        #endregion

        #region the stages

        /// <summary>Each stage's blood left, in percent of its whole.</summary>
        private static Dictionary<int, float> BloodPercents(GuildBossState boss)
        {
            return boss.Blood.OrderBy(s => s.Key).ToDictionary(s => s.Key, s => s.Value * 100f / Stage(boss, s.Key).Blood);
        }

        private static GuildBossStageConf Stage(GuildBossState boss, int stageIndex)
        {
            return Rows<GuildBossStageConf>().FirstOrDefault(c => c.BossId == boss.Boss.BossId && c.StageIndex == stageIndex);
        }

        private static Dictionary<ulong, int[]> Damagers(GuildBossState boss, int stageIndex)
        {
            Dictionary<ulong, int[]> damagers;
            if (!boss.Damages.TryGetValue(stageIndex, out damagers))
            {
                boss.Damages[stageIndex] = damagers = new Dictionary<ulong, int[]>();
            }
            return damagers;
        }

        private static List<Damager> Rank(Server server, GuildBossState boss, int stageIndex)
        {
            Dictionary<ulong, int[]> damagers = Damagers(boss, stageIndex);
            int total = Math.Max(1, damagers.Values.Sum(d => d[0]));
            return damagers.OrderByDescending(d => d.Value[0]).Select(d =>
            {
                World.Role role = server.World.Roles[d.Key];
                return new Damager
                {
                    RoleId = d.Key, Name = role.Name, DamageValue = d.Value[0], DamageRate = d.Value[0] * 100f / total, FightTimes = d.Value[1], sex = (ESex)role.Sex,
                    headIcon = string.Empty, ScountLevel = Level<GuildBossPlayerScountLevelConf>(role.Part<GuildBossRole>().ScoutExp, c => c.NextLevelNeedExp, out int left),
                };
            }).ToList();
        }

        /// <summary>The role's mode of a stage (the boss's until changed) and the boss's difficulty.</summary>
        private static BossInfo StageBoss(GuildBossState boss, GuildBossRole mine, int stageIndex)
        {
            EDanceMode mode;
            return new BossInfo { BossId = boss.Boss.BossId, Mod = mine.Mode.TryGetValue(stageIndex, out mode) ? mode : boss.Boss.Mod, Difficulty = boss.Boss.Difficulty };
        }

        private static void OpenStage(Server server, Connection conn, ProtoBody body)
        {
            int stageIndex = ((GuildBossPlayerOpenBossStageUiReq)body).StageId;
            Answer(server, conn, (g, b, r) =>
            {
                int[] mineDamage;
                Damagers(b, stageIndex).TryGetValue(conn.Role.RoleId, out mineDamage);
                int changed;
                r.ChangedMod.TryGetValue(stageIndex, out changed);
                return new GuildBossPlayerOpenBossStageUiRsp
                {
                    StageId = stageIndex, IsUpGrade = r.Upgraded.Contains(stageIndex), Boss = StageBoss(b, r, stageIndex), DamageRank = Rank(server, b, stageIndex),
                    TotalDamgeValue = mineDamage == null ? 0 : mineDamage[0], AlreayUseFeeChangeModTimes = changed,
                    ErrorCode = Stage(b, stageIndex) == null ? ErrorID.StateIsNotValid : ErrorID.Success,
                };
            });
        }

        /// <summary>Pays a price of the tables (a resource type: CurrencyG, CurrencyM or Coupon).</summary>
        private static bool Pay(World.Role role, int resourceType, int price)
        {
            return ItemBagHandlers.Pay(role, resourceType == (int)GameResourceTypes.CurrencyG ? EPayType.CurrencyG
                : resourceType == (int)GameResourceTypes.Coupon ? EPayType.CouponOrCurrencyM : EPayType.CurrencyM, price);
        }

        /// <summary>The role's next mode of a stage in the fight phase: free some times, then for the fight phase's price.</summary>
        private static void ChangeMod(Server server, Connection conn, ProtoBody body)
        {
            int stageIndex = ((GuildBossPlayerChangeModReq)body).StageId;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossFightPhaseConf fight = Rows<GuildBossFightPhaseConf>().First();
            int changed = 0;
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || Phase(boss) != GuildBossPhase.Start || Stage(boss, stageIndex) == null ? ErrorID.StateIsNotValid
                : (mine.ChangedMod.TryGetValue(stageIndex, out changed) && changed >= fight.MaxFeeChangeModTimes && !Pay(conn.Role, fight.ChangeModCostMoneyType, fight.ChangeModCostMoneyNum))
                ? ErrorID.NotEnoughCurrencyM : ErrorID.Success;
            GuildBossPlayerChangeModRsp rsp = new GuildBossPlayerChangeModRsp { RoleId = conn.Role.RoleId, ErrorCode = error };
            if (error == ErrorID.Success)
            {
                mine.ChangedMod[stageIndex] = changed + 1;
                mine.Mode[stageIndex] = Modes[(Array.IndexOf(Modes, StageBoss(boss, mine, stageIndex).Mod) + 1) % Modes.Length];
                rsp.mode = mine.Mode[stageIndex];
                rsp.difficulty = boss.Boss.Difficulty;
            }
            conn.Send(rsp);
        }

        /// <summary>The role's grade raised by one in the fights of the boss's stages (the stage asked last), once, for the fight phase's price.</summary>
        private static void Upgrade(Server server, Connection conn, ProtoBody body)
        {
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossFightPhaseConf fight = Rows<GuildBossFightPhaseConf>().First();
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || Phase(boss) != GuildBossPhase.Start || mine.Upgraded.Count > 0 ? ErrorID.StateIsNotValid
                : !Pay(conn.Role, fight.UpGradeCostMoneyType, fight.UpGradeCostMoneyNum) ? ErrorID.NotEnoughCurrencyM : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                mine.Upgraded.UnionWith(boss.Blood.Keys);
            }
            conn.Send(new GuildBossPlayerUpGradeRsp { RoleId = conn.Role.RoleId, ErrorCode = error });
        }

        /// <summary>A fight more of the week, for the next purchase's row (its price); past the rows, refused.</summary>
        private static void BuyFightTimes(Server server, Connection conn, ProtoBody body)
        {
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            bool known = Of(server, conn.Role, out guild, out boss, out mine);
            GuildBossBuyFightTimesConf row = known ? Data.GetDataById<GuildBossBuyFightTimesConf>(mine.Bought + 1) : null;
            ErrorID error = row == null ? ErrorID.StateIsNotValid : !Pay(conn.Role, row.CostMoneyType, row.CoustMoneyNum) ? ErrorID.NotEnoughCurrencyM : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                mine.Bought++;
            }
            conn.Send(new GuildBossPlayerBuyFightTimesRsp { RoleId = conn.Role.RoleId, ErrorCode = error });
        }

        /// <summary>
        /// A fight of an open stage (the stages before it dead) in the fight phase, for one of the week's fights: a dance
        /// match of the role alone in a guild boss scene, the role's mode of the stage, a song in use of the boss star's BPM.
        /// </summary>
        private static void Fight(Server server, Connection conn, ProtoBody body)
        {
            int stageIndex = ((GuildBossPlayerFightReq)body).StageId;
            World.Role role = conn.Role;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            int blood = 0;
            ErrorID error = !Of(server, role, out guild, out boss, out mine) || Phase(boss) != GuildBossPhase.Start || !boss.Blood.TryGetValue(stageIndex, out blood) || blood <= 0
                || boss.Blood.Any(s => s.Key < stageIndex && s.Value > 0) || mine.Used >= Setting.FreeFightTimes + mine.Bought || SceneHandlers.RoomOf(role) != null
                ? ErrorID.StateIsNotValid : ErrorID.Success;
            conn.Send(new GuildBossPlayerFightRsp { RoleId = role.RoleId, OrgBlood = blood, StageId = stageIndex, ErrorCode = error });
            if (error != ErrorID.Success)
            {
                return;
            }
            mine.Used++;
            GuildBossBossRewardConf bossConf = Data.GetDataById<GuildBossBossRewardConf>(boss.Boss.BossId);
            BossMusicBpmConf bpm = Data.GetDataById<BossMusicBpmConf>(bossConf.Star);
            List<MusicStaticData> inUse = Rows<MusicStaticData>().Where(m => m.Flag == (int)EMusicFlag.MatchInUse).ToList();
            List<MusicStaticData> songs = inUse.Where(m => bpm == null || (m.BPM >= bpm.MinBpm && m.BPM <= bpm.MaxBpm)).ToList();
            MusicStaticData song = songs.Count > 0 ? songs[new Random().Next(songs.Count)] : inUse.First();
            BossInfo fought = StageBoss(boss, mine, stageIndex);
            role.Part<SceneHandlers.Presence>().Lobby = ESceneTypeDef.None;
            Scene scene = SceneHandlers.Create(server, ESceneTypeDef.GuildBossScene, bossConf.Name, string.Empty, stageIndex);
            PrepareStartNtf ntf = new PrepareStartNtf { musicId = song.MusicId, mode = fought.Mod, difficulty = fought.Difficulty, bgId = stageIndex, rand = new Random().Next() };
            scene.Data = new DanceSceneMutableInfo { mode = ntf.mode, difficulty = ntf.difficulty, musicId = ntf.musicId, backgroundId = ntf.bgId };
            SceneHandlers.Join(server, role, scene, (int)EDanceScenePlayerStatus.Dancer, true);
            MatchHandlers.Prepare(server, scene, new[] { role }, ntf).Ended = (srv, room, results) => Fought(srv, guild, boss, role, stageIndex, fought.Difficulty, song.MusicName, results);
        }

        /// <summary>
        /// A fight's end: the damage is the mark by the difficulty's factor, a tenth of it more for each grade (one grade
        /// up when upgraded) and a percent for each point of the scout level's damage; the stage loses as much blood. The
        /// guild's members hear the reports (the first fight, the damage, the stage's death and the next stage or the
        /// boss's end); the dancer gets the result.
        /// </summary>
        private static void Fought(Server server, GuildHandlers.Guild guild, GuildBossState boss, World.Role role, int stageIndex, EDifficulty difficulty, string song, EndStageNtf results)
        {
            EndStagePlayerInfo dancer = results.listPlayer.First();
            GuildBossRole mine = role.Part<GuildBossRole>();
            BossModeDifficultyConf factor = Data.GetDataById<BossModeDifficultyConf>((int)difficulty);
            bool promoted = mine.Upgraded.Contains(stageIndex) && dancer.grade < EDanceGrade.SSS;
            if (promoted)
            {
                dancer.grade++;
            }
            int score = (int)(dancer.mark * (factor == null ? 1 : factor.Coefficient));
            int byGrade = score * (int)dancer.grade / 10;
            GuildBossPlayerScountLevelConf scout = Data.GetDataById<GuildBossPlayerScountLevelConf>(Level<GuildBossPlayerScountLevelConf>(mine.ScoutExp, c => c.NextLevelNeedExp, out int left));
            int byScout = scout == null ? 0 : score * scout.AddDamageValue / 100;
            int damage = score + byGrade + byScout;
            int orgBlood = boss.Blood[stageIndex];
            boss.Blood[stageIndex] = Math.Max(0, orgBlood - damage);
            Dictionary<ulong, int[]> damagers = Damagers(boss, stageIndex);
            List<BossReport> reports = new List<BossReport>();
            Func<ReportType, int, BossReport> report = (type, stage) => new BossReport
            {
                type = type, RoleId = role.RoleId, RoleName = role.Name, StageIndex = stage, Difficult = difficulty, MusicName = song, DamageVaule = damage, dt = DateTime.Now,
            };
            if (!damagers.ContainsKey(role.RoleId))
            {
                damagers[role.RoleId] = new int[2];
                reports.Add(report(ReportType.FirstFight, stageIndex));
            }
            damagers[role.RoleId][0] += damage;
            damagers[role.RoleId][1]++;
            reports.Add(report(ReportType.Damage, stageIndex));
            if (orgBlood > 0 && boss.Blood[stageIndex] == 0)
            {
                reports.Add(report(ReportType.KillBoss, stageIndex));
                reports.Add(report(boss.Blood.ContainsKey(stageIndex + 1) ? ReportType.OpenNewStage : ReportType.PassAllStage, boss.Blood.ContainsKey(stageIndex + 1) ? stageIndex + 1 : stageIndex));
            }
            foreach (IGrouping<int, BossReport> stage in reports.GroupBy(r => r.StageIndex))
            {
                if (!boss.Reports.ContainsKey(stage.Key))
                {
                    boss.Reports[stage.Key] = new List<BossReport>();
                }
                boss.Reports[stage.Key].AddRange(stage);
                foreach (GuildHandlers.Member member in guild.Members)
                {
                    member.Role.Conn?.Send(new GuildBossReportNtf { StageIndex = stage.Key, report = stage.ToList() });
                }
            }
            role.Conn?.Send(new GuildBossChallengeResultNtf
            {
                stageInfo = results, blood = damage, damageScore = score, damageGrade = byGrade, damageScount = byScout, orgBlood = orgBlood, curBlood = boss.Blood[stageIndex],
                totalBlood = Stage(boss, stageIndex).Blood, totalDamageValue = damagers[role.RoleId][0], isPromoteGrade = promoted,
                totalDamageRank = Rank(server, boss, stageIndex).FindIndex(d => d.RoleId == role.RoleId) + 1,
            });
        }

        #endregion

        #region rewards and reports

        private static HashSet<int> DamageClaimed(GuildBossRole mine, int stageIndex)
        {
            HashSet<int> claimed;
            if (!mine.DamageClaimed.TryGetValue(stageIndex, out claimed))
            {
                mine.DamageClaimed[stageIndex] = claimed = new HashSet<int>();
            }
            return claimed;
        }

        private static void StageRewards(Server server, Connection conn, ProtoBody body)
        {
            int stageIndex = ((GuildBossPlayerOpenStageRewardReq)body).StageId;
            Answer(server, conn, (g, b, r) => new GuildBossPlayerOpenStageRewardRsp
            {
                RoleId = conn.Role.RoleId, StageId = stageIndex, IsGetWinRecord = r.PassClaimed.Contains(stageIndex),
                GetDamgeRewardRecord = Rows<GuildBossStageDamageRewardConf>().Where(c => c.BossId == b.Boss.BossId && c.StageIndex == stageIndex)
                    .ToDictionary(c => c.Id, c => DamageClaimed(r, stageIndex).Contains(c.Id)),
            });
        }

        /// <summary>A damage reward of the stage whose damage the role dealt, once.</summary>
        private static void DamageReward(Server server, Connection conn, ProtoBody body)
        {
            GuildBossPlayerGetStageDamgeRewardReq req = (GuildBossPlayerGetStageDamgeRewardReq)body;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            GuildBossStageDamageRewardConf row = Data.GetDataById<GuildBossStageDamageRewardConf>(req.Id);
            int[] dealt = null;
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || row == null || row.BossId != boss.Boss.BossId || row.StageIndex != req.StageId
                || !Damagers(boss, req.StageId).TryGetValue(conn.Role.RoleId, out dealt) || dealt[0] < row.DamgeValue || !DamageClaimed(mine, req.StageId).Add(req.Id)
                ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                ActivityHandlers.Give(conn.Role, EItemActionSrc.GuildBoss, row.MaleReward, row.FemaleReward);
            }
            conn.Send(new GuildBossPlayerGetStageDamgeRewardRsp { RoleId = conn.Role.RoleId, StageId = req.StageId, RewardId = req.Id, ErrorCode = error });
        }

        /// <summary>A dead stage's reward, to a role that fought it, once.</summary>
        private static void PassReward(Server server, Connection conn, ProtoBody body)
        {
            GuildBossPlayerGetPassStageRewardReq req = (GuildBossPlayerGetPassStageRewardReq)body;
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            int blood = 1;
            ErrorID error = !Of(server, conn.Role, out guild, out boss, out mine) || !boss.Blood.TryGetValue(req.StageId, out blood) || blood > 0
                || !Damagers(boss, req.StageId).ContainsKey(conn.Role.RoleId) || !mine.PassClaimed.Add(req.StageId) ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                GuildBossStageConf stage = Stage(boss, req.StageId);
                ActivityHandlers.Give(conn.Role, EItemActionSrc.GuildBoss, stage.MaleRewared, stage.FemaleRewared);
            }
            conn.Send(new GuildBossPlayerGetPassStageRewardRsp { RoleId = conn.Role.RoleId, StageId = req.StageId, ErrorCode = error });
        }

        /// <summary>A stage's damage ranks, the role's damage, its share (percent) and place (-1: none).</summary>
        private static void ReportUi(Server server, Connection conn, ProtoBody body)
        {
            int stageIndex = ((GuildBossOpenReportUiReq)body).StageIndex;
            Answer(server, conn, (g, b, r) =>
            {
                List<Damager> rank = Rank(server, b, stageIndex);
                Damager self = rank.Find(d => d.RoleId == conn.Role.RoleId);
                return new GuildBossOpenReportUiRsp
                {
                    StageIndex = stageIndex, BossId = b.Boss.BossId, rank = rank, MyTotalDamgeValue = self == null ? 0 : self.DamageValue,
                    MyTotalDamgeRate = self == null ? 0 : self.DamageRate, MyRank = self == null ? -1 : rank.IndexOf(self) + 1,
                };
            });
        }

        /// <summary>The week's reports: the answer, then a notice of each stage's (their map doesn't go on the wire as one message).</summary>
        private static void ReportList(Server server, Connection conn, ProtoBody body)
        {
            GuildHandlers.Guild guild;
            GuildBossState boss;
            GuildBossRole mine;
            bool known = Of(server, conn.Role, out guild, out boss, out mine);
            conn.Send(new GuildBossOpenReportListRsp { ErrorCode = known ? ErrorID.Success : ErrorID.StateIsNotValid });
            foreach (KeyValuePair<int, List<BossReport>> stage in known ? boss.Reports : new Dictionary<int, List<BossReport>>())
            {
                conn.Send(new GuildBossReportNtf { StageIndex = stage.Key, report = stage.Value.ToList() });
            }
        }

        #endregion
    }
}
