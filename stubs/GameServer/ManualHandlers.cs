// Part of the game server's plain stand-in (see Program.cs): the manual (comic). Its level and exp, activation and
// exp bought with money, the level rewards, the points (bought, spent in the exchange, and their rewards while the
// manual is inactive), the exchange quest, the quest chains with their stars and rewards, published (agent) tasks,
// the manual rank and the tips and exp notices. A quest's stage (the role's own, or another role's published task it
// helps) is a dance match alone in a manual stage scene, scored against the quest's star thresholds; a dance room's
// match counts for the exchange quest. The tables are the client's own (Res/StaticData/manul*.bytes).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using ProtoBuf;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// A role's manual; level 0 while it is not activated.
    /// </summary>
    public class ManualState
    {
        public int Level;
        public int Exp;
        public bool Honour;
        public int Points;
        public int BoughtPoints;
        /// <summary>Level rewards taken (level table ids).</summary>
        public List<int> LevelRewards = new List<int>();
        public List<int> PointsRewards = new List<int>();
        public List<int> StarRewards = new List<int>();
        public Dictionary<int, int> ExchangeTimes = new Dictionary<int, int>();
        public int ExchangeQuest = 1;
        public EExchangeQuestState ExchangeQuestState = EExchangeQuestState.Accepted;
        /// <summary>The day an Unopen (tomorrow's) exchange quest was given; it opens the next day.</summary>
        public DateTime ExchangeQuestDay = DateTime.Today;
        public bool ExchangeQuestsDone;
        /// <summary>Each quest of the chains the role has seen: its stars, the stars rewarded and whether it is published.</summary>
        public Dictionary<int, QuestChainInfo> Quests = new Dictionary<int, QuestChainInfo>();
        /// <summary>Whether the main view is open (it is answered once; the window asks again while it shows).</summary>
        public bool MainOpen;
        /// <summary>The other roles' tasks completed on AgentDay.</summary>
        public int AgentTimes;
        public DateTime AgentDay;
    }

    public static class ManualHandlers
    {
        /// <summary>What the manual keeps for the whole world: published tasks and the limited level rewards given.</summary>
        private class Shared
        {
            public List<PublishQuest> Tasks = new List<PublishQuest>();
            public long NextTaskId = 1;
            public Dictionary<int, int> LimitedSent = new Dictionary<int, int>();
        }

        /// <summary>A manual stage: its song, mode, difficulty and floor, its quest and the task it helps (0: the dancer's own quest).</summary>
        private class Stage
        {
            public DanceSceneMutableInfo Info;
            public ManulQuestChainTemplate Quest;
            public long Task;
        }

        private static readonly ConditionalWeakTable<World, Shared> s_Shared = new ConditionalWeakTable<World, Shared>();
        private static Handlers.Handler s_Leaving;
        private static readonly ConcurrentDictionary<Type, object> s_Tables = new ConcurrentDictionary<Type, object>();

        private static ManulConf Conf { get { return Rows<ManulConf>("manulconf.bytes")[0]; } }
        private static List<ManulLevelConf> Levels { get { return Rows<ManulLevelConf>("manullevelconf.bytes"); } }
        private static List<ManulQuestChainConf> Chains { get { return Rows<ManulQuestChainConf>("manulquestchainconf.bytes"); } }
        private static List<ManulQuestChainTemplate> ChainQuests { get { return Rows<ManulQuestChainTemplate>("manulquestchaintemplate.bytes"); } }
        private static List<ManulQuestChainSartReward> StarRewards { get { return Rows<ManulQuestChainSartReward>("manulquestchainsartreward.bytes"); } }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_MANUAL_OPEN_MAIN_UI_REQ] = OpenMain;
            Handlers.Map[ProtoID.CMD_FRIEND_GET_MANUAL_FRIEND_REQ] = FriendRank;
            Handlers.Map[ProtoID.CMD_GET_MANUAL_RANK_REQ] = Rank;
            Handlers.Map[ProtoID.CMD_ACTIVATED_MANUAL_BY_MONEY_REQ] = Activate;
            Handlers.Map[ProtoID.CMD_ADD_MANUAL_EXP_BY_MONEY_REQ] = BuyExp;
            Handlers.Map[ProtoID.CMD_GET_MANUAL_LEVEL_REWARD_REQ] = LevelReward;
            Handlers.Map[ProtoID.CMD_OPEN_MANUAL_EXCHANGE_UI_REQ] = OpenExchange;
            Handlers.Map[ProtoID.CMD_OPEN_POINTS_REWARD_UI_REQ] = OpenPointsReward;
            Handlers.Map[ProtoID.CMD_GET_POINTS_REWARD_REQ] = PointsReward;
            Handlers.Map[ProtoID.CMD_BUY_MANUAL_POINTS_REQ] = BuyPoints;
            Handlers.Map[ProtoID.CMD_MANUAL_EXCHANGE_REQ] = Exchange;
            Handlers.Map[ProtoID.CMD_EXCHANGE_QUEST_REWARD_REQ] = ExchangeQuestReward;
            Handlers.Map[ProtoID.CMD_OPEN_QUEST_CHAIN_MAIN_UI_REQ] = OpenChains;
            Handlers.Map[ProtoID.CMD_OPEN_QUEST_CHAIN_BRANCH_UI_REQ] = OpenChain;
            Handlers.Map[ProtoID.CMD_GET_QUEST_CHAIN_STAR_REWARD_REQ] = StarReward;
            Handlers.Map[ProtoID.CMD_GET_QUEST_LEVEL_REWARD_REQ] = QuestReward;
            Handlers.Map[ProtoID.CMD_ENTER_QUEST_CHAIN_STAGE_REQ] = EnterStage;
            Handlers.Map[ProtoID.CMD_OPEN_AGENT_TASK_UI_REQ] = OpenAgentTasks;
            Handlers.Map[ProtoID.CMD_PUBLISH_TASK_REQ] = Publish;
            Handlers.Map[ProtoID.CMD_CANCEL_PUBLISH_TASK_REQ] = CancelPublish;
            Handlers.Map[ProtoID.CMD_ENTER_PROXY_QUEST_CHAIN_STAGE_REQ] = EnterProxyStage;
            SceneHandlers.Kinds[ESceneTypeDef.ManualScene] = new SceneKind
            {
                Seat = SeatDancer,
                Brief = scene => new DanceSceneBriefInfoNtf { info = ((Stage)scene.Data).Info },
                Player = (scene, member) => new DanceScenePlayerDetailInfo(),
            };
            MatchHandlers.MatchEnded.Add(RoomMatchEnded);
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                role.Part<ManualState>().MainOpen = false;
                conn.Send(TipsNtf(server, role));
            });
        }

        /// <summary>
        /// The rows of one of the manual's tables, in id order, read once from the file the client reads.
        /// </summary>
        private static List<T> Rows<T>(string file)
        {
            return (List<T>)s_Tables.GetOrAdd(typeof(T), type =>
            {
                using (FileStream fs = File.OpenRead(GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir + "/" + file))
                {
                    StaticDataTableProto table = Serializer.Deserialize<StaticDataMultiTableProto>(fs).tables[type.Name];
                    return table.datas.OrderBy(row => row.Key).Select(row => (T)row.Value.obj).ToList();
                }
            });
        }

        private static ManulLevelConf LevelConf(int level)
        {
            return Levels.FirstOrDefault(l => l.ManualLevel == level);
        }

        private static ManulQuestChainTemplate ChainQuest(int id)
        {
            return ChainQuests.FirstOrDefault(q => q.Id == id);
        }

        private static QuestChainInfo Quest(ManualState state, ManulQuestChainTemplate quest)
        {
            QuestChainInfo info;
            if (!state.Quests.TryGetValue(quest.Id, out info))
            {
                info = new QuestChainInfo { QuestChainTypeID = quest.QuestTypeID };
                state.Quests.Add(quest.Id, info);
            }
            return info;
        }

        private static int ChainStars(ManualState state, int chain)
        {
            return ChainQuests.Where(q => q.QuestTypeID == chain).Sum(q => Quest(state, q).star);
        }

        private static bool ChainOpen(ManualState state, int chain)
        {
            ManulQuestChainConf conf = Chains.FirstOrDefault(c => c.Id == chain);
            return conf != null && state.Level > 0 && state.Level >= conf.UnlockLevel;
        }

        /// <summary>
        /// A level gives a reward when it has items, a resource or a chain it unlocks (as the client counts it).
        /// </summary>
        private static EManualRewardStatus LevelRewardStatus(Server server, ManualState state, ManulLevelConf level)
        {
            int sent;
            s_Shared.GetOrCreateValue(server.World).LimitedSent.TryGetValue(level.Id, out sent);
            if (!(level.MaleReward != null && level.FemaleReward != null || level.ResourceReward != null || level.UnlockTaskType != 0))
            {
                return EManualRewardStatus.None;
            }
            return state.Level < level.ManualLevel ? EManualRewardStatus.UnLock
                : state.LevelRewards.Contains(level.Id) ? EManualRewardStatus.Rewarded
                : level.RewardNum > 0 && sent >= level.RewardNum ? EManualRewardStatus.RewardOut
                : EManualRewardStatus.ReadyForReward;
        }

        private static EManualRewardStatus StarRewardStatus(ManualState state, ManulQuestChainSartReward reward)
        {
            return state.StarRewards.Contains(reward.Id) ? EManualRewardStatus.Rewarded
                : ChainStars(state, reward.QuestTypeID) >= reward.Star ? EManualRewardStatus.ReadyForReward
                : EManualRewardStatus.UnLock;
        }

        private static ManualTipsInfo Tips(Server server, World.Role role)
        {
            ManualState state = role.Part<ManualState>();
            OpenExchangeQuest(state);
            ManualTipsInfo tips = new ManualTipsInfo();
            tips.EndTime = Conf.EndTime;
            tips.IconCloseTime = Conf.CloseIconTime;
            tips.canGetLevelReward = Levels.Any(l => LevelRewardStatus(server, state, l) == EManualRewardStatus.ReadyForReward);
            tips.canGetRewardChainTypeList = Chains.Where(c => ChainOpen(state, c.Id)
                && (StarRewards.Any(r => r.QuestTypeID == c.Id && StarRewardStatus(state, r) == EManualRewardStatus.ReadyForReward)
                    || ChainQuests.Any(q => q.QuestTypeID == c.Id && Quest(state, q).star > Quest(state, q).getRewardID)))
                .Select(c => c.Id).ToList();
            tips.exchangeQuestChanged = state.ExchangeQuestState == EExchangeQuestState.Accepted || state.ExchangeQuestState == EExchangeQuestState.Complated;
            return tips;
        }

        /// <summary>
        /// The manual's activity runs until the table's end time; its icon closes at the icon close time.
        /// </summary>
        private static ManualTipsInfoNtf TipsNtf(Server server, World.Role role)
        {
            ManualTipsInfoNtf ntf = new ManualTipsInfoNtf();
            ntf.info = Tips(server, role);
            ntf.activityStatus = DateTime.Now < DateTime.Parse(Conf.EndTime);
            ntf.isActivityIconClose = DateTime.Now >= DateTime.Parse(Conf.CloseIconTime);
            return ntf;
        }

        /// <summary>
        /// Takes the price from the role: the tables' money kinds are gold (coin), gems (gold) and coupons (the rest).
        /// </summary>
        private static ErrorID Pay(World.Role role, int payType, int num)
        {
            string attr = payType == (int)EMoneyType.coin ? "CurrencyG" : payType == (int)EMoneyType.gold ? "CurrencyM" : "Coupon";
            if (role.Long(attr) < num)
            {
                return attr == "CurrencyM" ? ErrorID.NotEnoughCurrencyM : ErrorID.StateIsNotValid;
            }
            role.Attrs[attr] = role.Long(attr) - num;
            role.SendAttrs(attr);
            return ErrorID.Success;
        }

        /// <summary>
        /// Gives a reward text "id,count[,time]|...": manual exp here, currencies and items through the bag.
        /// Returns the manual exp given.
        /// </summary>
        private static int Give(World.Role role, string reward)
        {
            int exp = 0;
            List<ItemAddInfo> items = new List<ItemAddInfo>();
            foreach (string part in (reward ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = part.Split(',');
                int id = int.Parse(fields[0]);
                int count = int.Parse(fields[1]);
                if (id == (int)GameResourceTypes.ManualExp)
                {
                    exp += AddExp(role, count);
                }
                else
                {
                    items.Add(new ItemAddInfo { itemId = id, itemCount = count, itemDuration = fields.Length > 2 ? int.Parse(fields[2]) : 0 });
                }
            }
            if (items.Count > 0)
            {
                ItemBagHandlers.Give(role, EItemActionSrc.Quest, items);
            }
            return exp;
        }

        private static string BySex(World.Role role, string male, string female)
        {
            return (ESex)role.Sex == ESex.Male ? male : female;
        }

        /// <summary>
        /// Exp fills each level up to the next (the last level keeps at most its own need); level 0 takes none.
        /// </summary>
        private static int AddExp(World.Role role, int exp)
        {
            ManualState state = role.Part<ManualState>();
            if (state.Level == 0)
            {
                return 0;
            }
            state.Exp += exp;
            ManulLevelConf level = LevelConf(state.Level);
            while (LevelConf(state.Level + 1) != null && state.Exp >= level.LevleUpNeedExp)
            {
                state.Exp -= level.LevleUpNeedExp;
                state.Level++;
                level = LevelConf(state.Level);
            }
            state.Exp = LevelConf(state.Level + 1) == null ? Math.Min(state.Exp, level.LevleUpNeedExp) : state.Exp;
            SetLevel(role, state.Level);
            return exp;
        }

        private static void SetLevel(World.Role role, int level)
        {
            role.Attrs["ManualLevel"] = level;
            role.SendAttrs("ManualLevel");
        }

        /// <summary>
        /// The exp notice and the tips notice, after what changed them without a reply that carries them.
        /// </summary>
        private static void Notify(Server server, Connection conn, World.Role role, int exp)
        {
            ManualState state = role.Part<ManualState>();
            if (exp > 0)
            {
                conn.Send(new AddManulExpNtf { addExp = exp, curManualLevel = state.Level, curManulExp = state.Exp });
            }
            conn.Send(TipsNtf(server, role));
        }

        /// <summary>
        /// The main view's answer goes once while it is open: the window asks again each time it shows it. The
        /// role leaves it when it asks for another view or reports another location (ManualControl.OnClose reports
        /// the world); the world's location handler is wrapped on first use, once every handler file has registered.
        /// </summary>
        private static void OpenMain(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            Handlers.Handler world = Handlers.Map[ProtoID.CMD_PLAYER_CHANGE_LOCATION_REQ];
            if (world != s_Leaving)
            {
                s_Leaving = (s, c, b) =>
                {
                    world(s, c, b);
                    if (c.Role != null)
                    {
                        c.Role.Part<ManualState>().MainOpen = false;
                    }
                };
                Handlers.Map[ProtoID.CMD_PLAYER_CHANGE_LOCATION_REQ] = s_Leaving;
            }
            if (!((ManualOpenMainUIReq)body).isOpen || state.MainOpen)
            {
                state.MainOpen = ((ManualOpenMainUIReq)body).isOpen;
                return;
            }
            state.MainOpen = true;
            ManualOpenMainUIRsp rsp = new ManualOpenMainUIRsp();
            rsp.manualLevel = state.Level;
            rsp.manualCurExp = state.Exp;
            rsp.is_honour = state.Honour;
            FillLevelRewards(server, state, out rsp.getRewardLevelList, out rsp.totalSendLimitLevelRewardNum, out rsp.nextSendRewardTime, out rsp.alreadySendLimitLevelRewardNum);
            rsp.tipsInfo = Tips(server, role);
            conn.Send(rsp);
        }

        private static void FillLevelRewards(Server server, ManualState state, out List<int> taken, out Dictionary<int, int> limits, out Dictionary<int, DateTime> times, out Dictionary<int, int> sent)
        {
            taken = new List<int>(state.LevelRewards);
            limits = Levels.Where(l => l.RewardNum > 0).ToDictionary(l => l.Id, l => l.RewardNum);
            times = Levels.Where(l => l.RewardNum > 0 && !string.IsNullOrEmpty(l.RewardTime)).ToDictionary(l => l.Id, l => l.GetNextRewardTime());
            sent = new Dictionary<int, int>(s_Shared.GetOrCreateValue(server.World).LimitedSent);
        }

        /// <summary>
        /// The role's friends (the friends' part) with their manual's level and total exp (the level's TotalExp and the
        /// exp in the level), ranked as the client's FriendInfo.Compare ranks them. With no friends the answer is empty,
        /// and the client asks for the manual rank of all roles instead.
        /// </summary>
        private static void FriendRank(Server server, Connection conn, ProtoBody body)
        {
            List<FriendInfo> friends = conn.Role.Part<FriendHandlers.FriendState>().Friends.Keys.Select(id => server.World.Roles[id]).Select(friend => new FriendInfo
            {
                id = friend.RoleId, name = friend.Name, sex = (ESex)friend.Sex, headIcon = string.Empty, isVIP = friend.Long("IsVIP") != 0,
                vipLevel = (int)friend.Long("VIPLevel"), manualLevel = friend.Part<ManualState>().Level,
                manualTotalExp = (LevelConf(friend.Part<ManualState>().Level)?.TotalExp ?? 0) + friend.Part<ManualState>().Exp,
            }).ToList();
            friends.Sort(FriendInfo.Compare);
            conn.Send(new GetFriendManualRankRsp { listFriend = friends });
        }

        private static void Rank(Server server, Connection conn, ProtoBody body)
        {
            GetManualRankRsp rsp = new GetManualRankRsp();
            foreach (World.Role role in server.World.Roles.Values.Where(r => r.Part<ManualState>().Level > 0)
                .OrderByDescending(r => r.Part<ManualState>().Level).ThenByDescending(r => r.Part<ManualState>().Exp).Take(10))
            {
                rsp.rankList.Add(new ManualRankBaseInfo
                {
                    id = rsp.rankList.Count + 1, roleID = role.RoleId, roleName = role.Name, sex = (ESex)role.Sex,
                    isVIP = Convert.ToInt32(role.Attrs["IsVIP"]), vipLevel = (int)role.Long("VIPLevel"), manualLevel = role.Part<ManualState>().Level,
                });
            }
            conn.Send(rsp);
        }

        private static void Activate(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            ActivatedManualByMoneyRsp rsp = new ActivatedManualByMoneyRsp();
            rsp.error_code = state.Level > 0 ? ErrorID.StateIsNotValid : Pay(role, Conf.ActivatedManualPayType, Conf.ActivatedManualPayNum);
            if (rsp.error_code == ErrorID.Success)
            {
                Activate(role, state);
            }
            rsp.curLevel = state.Level;
            rsp.is_honour = state.Honour;
            rsp.tipsInfo = Tips(server, role);
            conn.Send(rsp);
        }

        /// <summary>
        /// Activated before the honour time, the manual is an honour one.
        /// </summary>
        private static void Activate(World.Role role, ManualState state)
        {
            state.Level = 1;
            state.Exp = 0;
            state.Honour = DateTime.Now < DateTime.Parse(Conf.HonourTime);
            SetLevel(role, 1);
        }

        private static void BuyExp(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            int num = ((AddManualExpByMoneyReq)body).num;
            AddManualExpByMoneyRsp rsp = new AddManualExpByMoneyRsp();
            rsp.error_code = state.Level == 0 || num <= 0 ? ErrorID.StateIsNotValid : Pay(role, Conf.BuyManualExpPayType, num * Conf.BuyManualExpPayNum);
            if (rsp.error_code == ErrorID.Success)
            {
                AddExp(role, num * Conf.BuyManualExpNum);
            }
            rsp.cur_level = state.Level;
            rsp.cur_exp = state.Exp;
            rsp.tipsInfo = Tips(server, role);
            conn.Send(rsp);
        }

        /// <summary>
        /// A level's reward once, when reached; a level with a reward number gives that many in the whole world.
        /// </summary>
        private static void LevelReward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            ManulLevelConf level = LevelConf(((GetManualLevelRewardReq)body).manualLevel);
            GetManualLevelRewardRsp rsp = new GetManualLevelRewardRsp();
            rsp.level = ((GetManualLevelRewardReq)body).manualLevel;
            rsp.error_code = level == null || LevelRewardStatus(server, state, level) != EManualRewardStatus.ReadyForReward ? ErrorID.StateIsNotValid : ErrorID.Success;
            int exp = 0;
            if (rsp.error_code == ErrorID.Success)
            {
                state.LevelRewards.Add(level.Id);
                if (level.RewardNum > 0)
                {
                    Dictionary<int, int> sent = s_Shared.GetOrCreateValue(server.World).LimitedSent;
                    sent[level.Id] = sent.ContainsKey(level.Id) ? sent[level.Id] + 1 : 1;
                }
                exp = Give(role, BySex(role, level.MaleReward, level.FemaleReward)) + Give(role, level.ResourceReward);
            }
            FillLevelRewards(server, state, out rsp.getRewardLevelList, out rsp.totalSendLimitLevelRewardNum, out rsp.nextSendRewardTime, out rsp.alreadySendLimitLevelRewardNum);
            rsp.tipsInfo = Tips(server, role);
            conn.Send(rsp);
            if (exp > 0)
            {
                Notify(server, conn, role, exp);
            }
        }

        /// <summary>
        /// A quest given for tomorrow (Unopen) is open from the next day.
        /// </summary>
        private static void OpenExchangeQuest(ManualState state)
        {
            if (state.ExchangeQuestState == EExchangeQuestState.Unopen && DateTime.Today > state.ExchangeQuestDay)
            {
                state.ExchangeQuestState = EExchangeQuestState.Accepted;
            }
        }

        private static ExchangeQuestTemplate ExchangeQuestOf(ManualState state)
        {
            ManulExchangeQuestTemplate row = Rows<ManulExchangeQuestTemplate>("manulexchangequesttemplate.bytes").FirstOrDefault(t => t.Id == state.ExchangeQuest);
            return row == null || state.ExchangeQuestsDone ? null : new ExchangeQuestTemplate
            {
                Id = row.Id, MusicId = row.MusicId, Mode = row.Mode, Difficulty = row.Difficulty, PlayerNum = row.PlayerNum,
                Relationship = row.Relationship, ComboNum = row.ComboNum, PerfectNum = row.PerfectNum,
                ContinuePerfectNum = row.ContinuePerfectNum, Score = row.Score, Description = row.Description, RewardPoints = row.RewardPoints,
            };
        }

        /// <summary>
        /// Opening the exchange shows the role today's quest: a new one is then seen (Checked).
        /// </summary>
        private static void SeeExchangeQuest(ManualState state)
        {
            OpenExchangeQuest(state);
            if (state.ExchangeQuestState == EExchangeQuestState.Accepted)
            {
                state.ExchangeQuestState = EExchangeQuestState.Checked;
            }
        }

        private static void OpenExchange(Server server, Connection conn, ProtoBody body)
        {
            ManualState state = conn.Role.Part<ManualState>();
            SeeExchangeQuest(state);
            OpenManualExchangeUIRsp rsp = new OpenManualExchangeUIRsp();
            rsp.ExchangeTimesDict = new Dictionary<int, int>(state.ExchangeTimes);
            rsp.curPoints = state.Points;
            rsp.curExchangeQuestId = state.ExchangeQuest;
            rsp.curExchangeQuestState = state.ExchangeQuestState;
            rsp.template = ExchangeQuestOf(state);
            rsp.exchangeQuestComplated = state.ExchangeQuestsDone;
            rsp.tipsInfo = Tips(server, conn.Role);
            conn.Send(rsp);
        }

        private static void OpenPointsReward(Server server, Connection conn, ProtoBody body)
        {
            ManualState state = conn.Role.Part<ManualState>();
            SeeExchangeQuest(state);
            OpenPointsRewardUIRsp rsp = new OpenPointsRewardUIRsp();
            rsp.curExchangeQuestId = state.ExchangeQuest;
            rsp.curExchangeQuestState = state.ExchangeQuestState;
            rsp.alreadyGetRewardIdSet = new List<int>(state.PointsRewards);
            rsp.cur_points = state.Points;
            rsp.template = ExchangeQuestOf(state);
            rsp.exchangeQuestComplated = state.ExchangeQuestsDone;
            rsp.alreadyBuyPointsNum = state.BoughtPoints;
            conn.Send(rsp);
        }

        /// <summary>
        /// The points rewards of the inactive manual follow the points reached (they spend none); the reward of
        /// type 1 activates the manual.
        /// </summary>
        private static void PointsReward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            ManulPointsRewardConf reward = Rows<ManulPointsRewardConf>("manulpointsrewardconf.bytes").FirstOrDefault(r => r.Id == ((GetPointsRewardReq)body).id);
            GetPointsRewardRsp rsp = new GetPointsRewardRsp();
            rsp.error_code = reward == null || state.PointsRewards.Contains(reward.Id) || state.Points < reward.NeedPoints ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.error_code == ErrorID.Success)
            {
                state.PointsRewards.Add(reward.Id);
                if (reward.RewardType == 1 && state.Level == 0)
                {
                    Activate(role, state);
                }
                Give(role, BySex(role, reward.MaleReward, reward.FemaleReward));
                Give(role, reward.ResourceReward);
            }
            rsp.alreadyGetRewardIdSet = new List<int>(state.PointsRewards);
            rsp.cur_level = state.Level;
            rsp.cur_exp = state.Exp;
            conn.Send(rsp);
            if (rsp.error_code == ErrorID.Success && reward.RewardType == 1)
            {
                Notify(server, conn, role, 0);
            }
        }

        private static void BuyPoints(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            int num = ((BuyManualPointsReq)body).num;
            BuyManualPointsRsp rsp = new BuyManualPointsRsp();
            rsp.error_code = num <= 0 || state.BoughtPoints + num > Conf.MaxBuyPointsNum ? ErrorID.StateIsNotValid : Pay(role, Conf.BuyManualPointsPayType, num * Conf.BuyManualPointsPayNum);
            if (rsp.error_code == ErrorID.Success)
            {
                state.Points += num;
                state.BoughtPoints += num;
            }
            rsp.cur_points = state.Points;
            rsp.areadyBuyPoints = state.BoughtPoints;
            conn.Send(rsp);
        }

        /// <summary>
        /// Spends the row's points for its reward, up to its number of exchanges (-1: no limit).
        /// </summary>
        private static void Exchange(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            ManulExchangeConf row = Rows<ManulExchangeConf>("manulexchangeconf.bytes").FirstOrDefault(r => r.Id == ((ManualExchangeReq)body).id);
            int times = row == null ? 0 : state.ExchangeTimes.ContainsKey(row.Id) ? state.ExchangeTimes[row.Id] : 0;
            ManualExchangeRsp rsp = new ManualExchangeRsp();
            rsp.id = ((ManualExchangeReq)body).id;
            rsp.error_code = row == null || state.Level == 0 || state.Points < row.CostItemNum || row.MaxExchangeNum != -1 && times >= row.MaxExchangeNum
                ? ErrorID.StateIsNotValid : ErrorID.Success;
            int exp = 0;
            if (rsp.error_code == ErrorID.Success)
            {
                state.Points -= row.CostItemNum;
                state.ExchangeTimes[row.Id] = times + 1;
                exp = Give(role, row.ResourceReward ?? BySex(role, row.MaleReward, row.FemaleReward));
            }
            rsp.curPoints = state.Points;
            rsp.ExchangeTimesDict = new Dictionary<int, int>(state.ExchangeTimes);
            conn.Send(rsp);
            if (exp > 0)
            {
                Notify(server, conn, role, exp);
            }
        }

        /// <summary>
        /// A completed exchange quest gives its points; the next quest is tomorrow's, or none is left.
        /// </summary>
        private static void ExchangeQuestReward(Server server, Connection conn, ProtoBody body)
        {
            ManualState state = conn.Role.Part<ManualState>();
            ExchangeQuestTemplate quest = ExchangeQuestOf(state);
            GetExchangeQuestRewardRsp rsp = new GetExchangeQuestRewardRsp();
            rsp.error_code = quest != null && state.ExchangeQuestState == EExchangeQuestState.Complated ? ErrorID.Success : ErrorID.StateIsNotValid;
            if (rsp.error_code == ErrorID.Success)
            {
                state.Points += quest.RewardPoints;
                rsp.add_points = quest.RewardPoints;
                state.ExchangeQuest++;
                state.ExchangeQuestsDone = ExchangeQuestOf(state) == null;
                state.ExchangeQuestState = EExchangeQuestState.Unopen;
                state.ExchangeQuestDay = DateTime.Today;
            }
            rsp.curExchangeQuestId = state.ExchangeQuest;
            rsp.curExchangeQuestState = state.ExchangeQuestState;
            rsp.cur_points = state.Points;
            rsp.template = ExchangeQuestOf(state);
            rsp.exchangeQuestComplated = state.ExchangeQuestsDone;
            rsp.tipsInfo = Tips(server, conn.Role);
            conn.Send(rsp);
        }

        /// <summary>
        /// Each chain's stars: three a quest, and those the role has.
        /// </summary>
        private static void OpenChains(Server server, Connection conn, ProtoBody body)
        {
            ManualState state = conn.Role.Part<ManualState>();
            OpenQuestChainMainUIRsp rsp = new OpenQuestChainMainUIRsp();
            rsp.dictTotalStar = Chains.ToDictionary(c => c.Id, c => 3 * ChainQuests.Count(q => q.QuestTypeID == c.Id));
            rsp.dictCurStar = Chains.ToDictionary(c => c.Id, c => ChainStars(state, c.Id));
            rsp.tipsInfo = Tips(server, conn.Role);
            conn.Send(rsp);
        }

        /// <summary>
        /// A chain the role's level has opened: its quests, its stars and the state of each star reward.
        /// </summary>
        private static void OpenChain(Server server, Connection conn, ProtoBody body)
        {
            ManualState state = conn.Role.Part<ManualState>();
            int chain = ((OpenQuestChainBranchUIReq)body).questChainTypeID;
            OpenQuestChainBranchUIRsp rsp = new OpenQuestChainBranchUIRsp();
            rsp.questChainTypeID = chain;
            rsp.error_code = ChainOpen(state, chain) ? ErrorID.Success : ErrorID.StateIsNotValid;
            if (rsp.error_code == ErrorID.Success)
            {
                rsp.dictQuestInfo = ChainQuests.Where(q => q.QuestTypeID == chain).ToDictionary(q => q.Id, q => Quest(state, q));
                rsp.totalStar = ChainStars(state, chain);
                rsp.getRewardSate = StarRewardStates(state, chain);
            }
            rsp.tipsInfo = Tips(server, conn.Role);
            conn.Send(rsp);
        }

        private static List<int> StarRewardStates(ManualState state, int chain)
        {
            return StarRewards.Where(r => r.QuestTypeID == chain).Select(r => (int)StarRewardStatus(state, r)).ToList();
        }

        private static void StarReward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            GetQuestChainStarRewardReq req = (GetQuestChainStarRewardReq)body;
            ManulQuestChainSartReward reward = StarRewards.FirstOrDefault(r => r.Id == req.id && r.QuestTypeID == req.chainQuestType);
            GetQuestChainStarRewardRsp rsp = new GetQuestChainStarRewardRsp();
            rsp.questChainType = req.chainQuestType;
            rsp.error_code = reward == null || StarRewardStatus(state, reward) != EManualRewardStatus.ReadyForReward ? ErrorID.StateIsNotValid : ErrorID.Success;
            int exp = 0;
            if (rsp.error_code == ErrorID.Success)
            {
                state.StarRewards.Add(reward.Id);
                exp = Give(role, BySex(role, reward.MaleRewardItem, reward.FemaleRewardItem));
            }
            rsp.getRewardSate = StarRewardStates(state, req.chainQuestType);
            rsp.tipsInfo = Tips(server, role);
            conn.Send(rsp);
            if (exp > 0)
            {
                conn.Send(new AddManulExpNtf { addExp = exp, curManualLevel = state.Level, curManulExp = state.Exp });
            }
        }

        /// <summary>
        /// A quest's reward is the manual exp of each star won since the last reward (the template's Reward, one a star).
        /// </summary>
        private static void QuestReward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            GetQuestLevelRewardReq req = (GetQuestLevelRewardReq)body;
            ManulQuestChainTemplate quest = ChainQuest(req.questID);
            GetQuestLevelRewardRsp rsp = new GetQuestLevelRewardRsp();
            rsp.questID = req.questID;
            rsp.error_code = quest == null || quest.QuestTypeID != req.chainQuestType || Quest(state, quest).star <= Quest(state, quest).getRewardID ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.error_code == ErrorID.Success)
            {
                QuestChainInfo info = Quest(state, quest);
                int[] rewards = quest.Reward.Split(',').Select(int.Parse).ToArray();
                rsp.addExp = AddExp(role, rewards.Skip(info.getRewardID).Take(info.star - info.getRewardID).Sum());
                info.getRewardID = info.star;
                rsp.questInfo = info;
            }
            rsp.tipsInfo = Tips(server, role);
            conn.Send(rsp);
            if (rsp.addExp > 0)
            {
                conn.Send(new AddManulExpNtf { addExp = rsp.addExp, curManualLevel = state.Level, curManulExp = state.Exp });
            }
        }

        /// <summary>
        /// A quest of an open chain, whose quest before it has a star: its stage is played at once.
        /// </summary>
        private static void EnterStage(Server server, Connection conn, ProtoBody body)
        {
            ManualState state = conn.Role.Part<ManualState>();
            ManulQuestChainTemplate quest = ChainQuest(((EnterQuestChainStageReq)body).questID);
            EnterQuestChainStageRsp rsp = new EnterQuestChainStageRsp();
            rsp.questID = ((EnterQuestChainStageReq)body).questID;
            rsp.error_code = quest == null || !ChainOpen(state, quest.QuestTypeID)
                || quest.UnlockQuestID != 0 && (ChainQuest(quest.UnlockQuestID) == null || Quest(state, ChainQuest(quest.UnlockQuestID)).star == 0)
                ? ErrorID.StateIsNotValid : ErrorID.Success;
            conn.Send(rsp);
            if (rsp.error_code == ErrorID.Success)
            {
                PlayStage(server, conn.Role, quest, 0);
            }
        }

        /// <summary>
        /// Another role's published task, while the helper has helps left today: the task's quest is played as the helper's stage.
        /// </summary>
        private static void EnterProxyStage(Server server, Connection conn, ProtoBody body)
        {
            long id = ((EnterProxyQuestChainStageReq)body).proxyQuestID;
            PublishQuest task = s_Shared.GetOrCreateValue(server.World).Tasks.FirstOrDefault(t => t.id == id);
            EnterProxyQuestChainStageRsp rsp = new EnterProxyQuestChainStageRsp { proxyQuestID = id, questID = task == null ? 0 : task.questID };
            rsp.error_code = task == null || task.publisher == conn.Role.RoleId || LeftAgentTimes(conn.Role.Part<ManualState>()) <= 0
                ? ErrorID.StateIsNotValid : ErrorID.Success;
            conn.Send(rsp);
            if (rsp.error_code == ErrorID.Success)
            {
                PlayStage(server, conn.Role, ChainQuest(task.questID), task.id);
            }
        }

        /// <summary>A manual stage holds its one dancer.</summary>
        private static ErrorID SeatDancer(Scene scene, Scene.Member member, int status)
        {
            member.Status = (int)EDanceScenePlayerStatus.Dancer;
            return scene.Members.Count > 0 ? ErrorID.SceneIsFullOfStatus : ErrorID.Success;
        }

        /// <summary>
        /// The role enters a new manual stage of the quest (on the settings' default floor) and dances its match there alone.
        /// </summary>
        private static void PlayStage(Server server, World.Role role, ManulQuestChainTemplate quest, long task)
        {
            Scene scene = SceneHandlers.Create(server, ESceneTypeDef.ManualScene, quest.QuestName, null);
            DanceSceneMutableInfo info = new DanceSceneMutableInfo
            {
                musicId = quest.MusicID, mode = (EDanceMode)quest.Mode, difficulty = (EDifficulty)quest.Difficulty, playWay = EPlayWay.Normal,
                backgroundId = WorldHandlers.Settings().sceneSetting.defaultScene,
            };
            scene.Data = new Stage { Info = info, Quest = quest, Task = task };
            SceneHandlers.Join(server, role, scene, (int)EDanceScenePlayerStatus.Dancer, true);
            PrepareStartNtf ntf = new PrepareStartNtf { musicId = info.musicId, mode = info.mode, difficulty = info.difficulty, playway = info.playWay, bgId = info.backgroundId, rand = new Random().Next() };
            MatchHandlers.Prepare(server, scene, new[] { role }, ntf).Ended = (srv, stage, results) => Scored(srv, (Stage)stage.Data, results.listPlayer[0]);
        }

        /// <summary>
        /// The dancer's stars: one for each of the quest's thresholds (ConditionVaule) its value of the quest's condition reached.
        /// The own quest keeps its best stars; a task helped is completed by three.
        /// </summary>
        private static void Scored(Server server, Stage stage, EndStagePlayerInfo result)
        {
            World.Role role = server.World.Roles[result.id];
            ManualState state = role.Part<ManualState>();
            int perfects = result.dictRankNum[ERoundRank.Perfect];
            int value = new[] { 0, result.comboNum, perfects, result.continuePerfectNum, result.mark }[stage.Quest.ConditionType];
            ManualScoreNtf ntf = new ManualScoreNtf
            {
                roleID = role.RoleId, socre = result.mark, ComboNum = result.comboNum, PerfectNum = perfects, ContinuePerfectNum = result.continuePerfectNum,
                questID = stage.Quest.Id, star = stage.Quest.ConditionVaule.Split(',').Count(least => value >= int.Parse(least)), proxyQuestID = stage.Task,
            };
            if (stage.Task == 0)
            {
                Quest(state, stage.Quest).star = Math.Max(Quest(state, stage.Quest).star, ntf.star);
            }
            else
            {
                Helped(server, role, stage, ntf);
            }
            if (role.Conn != null)
            {
                role.Conn.Send(ntf);
                Notify(server, role.Conn, role, ntf.AddManualExp);
            }
        }

        /// <summary>
        /// A helper's three stars complete the task (unless another helper was first): the publisher's quest has three stars and
        /// is no longer published, the helper gets the quest's rewards and has one help less today.
        /// </summary>
        private static void Helped(Server server, World.Role role, Stage stage, ManualScoreNtf ntf)
        {
            Shared shared = s_Shared.GetOrCreateValue(server.World);
            PublishQuest task = shared.Tasks.FirstOrDefault(t => t.id == stage.Task);
            ntf.isOtherComplated = task == null;
            if (task == null || ntf.star < 3)
            {
                return;
            }
            shared.Tasks.Remove(task);
            World.Role publisher = server.World.Roles[task.publisher];
            QuestChainInfo info = Quest(publisher.Part<ManualState>(), stage.Quest);
            info.star = 3;
            info.isPublicTask = false;
            ntf.proxyQuestStar = 3;
            ManualState state = role.Part<ManualState>();
            state.AgentTimes = (state.AgentDay == DateTime.Today ? state.AgentTimes : 0) + 1;
            state.AgentDay = DateTime.Today;
            ntf.AddManualExp = Give(role, BySex(role, stage.Quest.MaleReward, stage.Quest.FemaleReward)) + Give(role, stage.Quest.ResourceReward);
            TellTasks(server, role);
            publisher.Conn?.Send(TipsNtf(server, publisher));
        }

        private static int LeftAgentTimes(ManualState state)
        {
            return Conf.MaxComplateQuestForOtherOneDay - (state.AgentDay == DateTime.Today ? state.AgentTimes : 0);
        }

        /// <summary>
        /// A dance room's match completes the exchange quest of each dancer whose quest it fits: the quest's song, mode and
        /// difficulty, at least its number of dancers, each other dancer of its relationship (friend, guild), and the dancer's
        /// combo, perfects, run of perfects and score.
        /// </summary>
        private static void RoomMatchEnded(Server server, Scene scene, MatchHandlers.Match match, EndStageNtf results)
        {
            foreach (EndStagePlayerInfo result in scene.Type == ESceneTypeDef.DanceScene ? results.listPlayer : new List<EndStagePlayerInfo>())
            {
                World.Role role = server.World.Roles[result.id];
                ManualState state = role.Part<ManualState>();
                OpenExchangeQuest(state);
                ExchangeQuestTemplate quest = ExchangeQuestOf(state);
                if (quest != null && (state.ExchangeQuestState == EExchangeQuestState.Accepted || state.ExchangeQuestState == EExchangeQuestState.Checked)
                    && quest.MusicId == match.MusicId && (EDanceMode)quest.Mode == match.Check.mode && (EDifficulty)quest.Difficulty == match.Check.difficulty
                    && results.listPlayer.Count >= quest.PlayerNum && results.listPlayer.All(other => other.id == role.RoleId || Related(server, role, other.id, quest.Relationship))
                    && result.comboNum >= quest.ComboNum && result.dictRankNum[ERoundRank.Perfect] >= quest.PerfectNum
                    && result.continuePerfectNum >= quest.ContinuePerfectNum && result.mark >= quest.Score)
                {
                    state.ExchangeQuestState = EExchangeQuestState.Complated;
                    role.Conn?.Send(TipsNtf(server, role));
                }
            }
        }

        /// <summary>Whether the other role is of the relationship to the role (none: any role; a couple isn't kept here).</summary>
        private static bool Related(Server server, World.Role role, ulong other, int relationship)
        {
            return (EQuestRelationShip)relationship == EQuestRelationShip.None
                || (EQuestRelationShip)relationship == EQuestRelationShip.Friend && role.Part<FriendHandlers.FriendState>().Friends.ContainsKey(other)
                || (EQuestRelationShip)relationship == EQuestRelationShip.Guild && GuildHandlers.GuildMates(server.World, role).Any(mate => mate.RoleId == other);
        }

        /// <summary>
        /// The tasks all roles have published; a role helps others as many times a day as the table says.
        /// </summary>
        private static void OpenAgentTasks(Server server, Connection conn, ProtoBody body)
        {
            OpenAgentTaskUIRsp rsp = new OpenAgentTaskUIRsp();
            rsp.publishTaskList = new List<PublishQuest>(s_Shared.GetOrCreateValue(server.World).Tasks);
            rsp.leftAgentTimes = LeftAgentTimes(conn.Role.Part<ManualState>());
            conn.Send(rsp);
        }

        /// <summary>
        /// Publishes a quest the role can enter and hasn't three stars of, for its price; the others are told.
        /// </summary>
        private static void Publish(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            ManualState state = role.Part<ManualState>();
            Shared shared = s_Shared.GetOrCreateValue(server.World);
            ManulQuestChainTemplate quest = ChainQuest(((PublishTaskReq)body).questID);
            PublishTaskRsp rsp = new PublishTaskRsp();
            rsp.error_code = quest == null || !ChainOpen(state, quest.QuestTypeID) || Quest(state, quest).isPublicTask || Quest(state, quest).star >= 3
                ? ErrorID.StateIsNotValid : Pay(role, quest.PublishPayType, quest.PublishPayValue);
            if (rsp.error_code == ErrorID.Success)
            {
                Quest(state, quest).isPublicTask = true;
                shared.Tasks.Add(new PublishQuest
                {
                    id = shared.NextTaskId++, publisher = role.RoleId, publisherName = role.Name, questID = quest.Id,
                    star = Quest(state, quest).star, publishTime = DateTime.Now,
                });
                TellTasks(server, role);
            }
            rsp.publishTaskList = new List<PublishQuest>(shared.Tasks);
            conn.Send(rsp);
        }

        private static void CancelPublish(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            Shared shared = s_Shared.GetOrCreateValue(server.World);
            PublishQuest task = shared.Tasks.FirstOrDefault(t => t.id == ((CancelPublishTaskReq)body).id && t.publisher == role.RoleId);
            CancelPublishTaskRsp rsp = new CancelPublishTaskRsp();
            rsp.error_code = task == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (task != null)
            {
                shared.Tasks.Remove(task);
                Quest(role.Part<ManualState>(), ChainQuest(task.questID)).isPublicTask = false;
                TellTasks(server, null);
            }
            rsp.publishTaskList = new List<PublishQuest>(shared.Tasks);
            conn.Send(rsp);
        }

        /// <summary>
        /// The published tasks to every role on line but the one left out.
        /// </summary>
        private static void TellTasks(Server server, World.Role but)
        {
            foreach (World.Role other in server.World.OnlineRoles().Where(r => r != but))
            {
                other.Conn.Send(new PublishTaskChaneNtf { publishTaskList = new List<PublishQuest>(s_Shared.GetOrCreateValue(server.World).Tasks) });
            }
        }
    }
}
