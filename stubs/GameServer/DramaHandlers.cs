// Part of the game server's plain stand-in (see Program.cs): drama stages. Each role has its progress in the dramas'
// camps (the stage reached, friendship, the friendship rewards' states), each stage's stars and best score, its stamina
// (thew) and the drama quests. A dance stage is fought as a dance match of one dancer in a drama stage scene; its star
// goals are counted from the match's marks. The drama tables are the game's own (Res/StaticData/src/drama.json).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>A role's drama progress.</summary>
    public class DramaState
    {
        public Dictionary<int, StageDataInfo> Stages = new Dictionary<int, StageDataInfo>();
        public Dictionary<int, CampData> Camps = new Dictionary<int, CampData>();
        public Dictionary<int, DramaQuestItem> Quests = new Dictionary<int, DramaQuestItem>();
        /// <summary>Stamina, as it was at ThewTime (it recovers from then on), and the purchases of BuyDay.</summary>
        public int Thew = DramaHandlers.MaxThew, BuyTimes;
        public DateTime ThewTime = DateTime.Now, BuyDay = DateTime.Today;
        /// <summary>The sweep's stage, its times and those left, the rewards it gathered to claim, and when its running time ends.</summary>
        public int RushStage, RushTimes, RushLeft;
        public DateTime RushNext;
        public string RushRewards = string.Empty;
    }

    public static class DramaHandlers
    {
        /// <summary>The stamina a role has at most (buying adds a bar over it), and the seconds one point takes to recover.</summary>
        public const int MaxThew = 10, RecoverySeconds = 360;

        private static StaticDataVisitor s_Data;

        /// <summary>The drama tables, from the game's static data folder.</summary>
        public static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("drama.bytes",
                        typeof(DramaStageEntry), typeof(DramaCampEntry), typeof(DramaEntry), typeof(DramaQuestEntry),
                        typeof(DramaBuyThewTimesEntry), typeof(DramaStarEntry)));
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            SceneHandlers.Kinds[ESceneTypeDef.DramaStageScene] = SceneHandlers.DanceStage();
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                conn.Send(StageInfo(role));
                DramaQuestListRsp quests = new DramaQuestListRsp();
                quests.quest_list.AddRange(State(role).Quests.Values);
                conn.Send(quests);
            });
            Handlers.Map[ProtoID.CMD_PLAYER_STAGE_INFO_REQ] = (server, conn, body) => conn.Send(StageInfo(conn.Role));
            Handlers.Map[ProtoID.CMD_PLAYER_ENTER_STAGE_REQ] = EnterStage;
            Handlers.Map[ProtoID.CMD_DRAMA_BUY_THEW_REQ] = BuyThew;
            Handlers.Map[ProtoID.CMD_DRAMA_CAMP_REWARD_REQ] = CampReward;
            Handlers.Map[ProtoID.CMD_DRAMA_QUEST_REWARD_REQ] = QuestReward;
            Handlers.Map[ProtoID.CMD_PLAYER_STAGE_START_RUSH_REQ] = StartRush;
            Handlers.Map[ProtoID.CMD_PLAYER_STAGE_STOP_RUSH_REQ] = StopRush;
            Handlers.Map[ProtoID.CMD_PLAYER_STAGE_RUSH_REWARD_REQ] = RushReward;
            Handlers.Ticks.Add(server =>
            {
                foreach (World.Role role in server.World.Roles.Values)
                {
                    Advance(role, role.Part<DramaState>(), DateTime.Now);
                }
            });
        }

        /// <summary>
        /// The role's progress, made on first use: every camp of every drama open at its first stage, that stage
        /// reached and its quest taken.
        /// </summary>
        public static DramaState State(World.Role role)
        {
            DramaState state = role.Part<DramaState>();
            if (state.Camps.Count == 0)
            {
                foreach (DramaCampEntry camp in Data.GetDataEnumerator<DramaCampEntry>())
                {
                    List<int> stages = camp.GetStageList();
                    state.Camps[camp.Id] = new CampData { CampId = camp.Id, CurrentStageId = stages.FirstOrDefault() };
                    state.Camps[camp.Id].RewardStates.AddRange(camp.GetFriendshipRewardsList().Select(r => (int)ERewardState.Unreached));
                    Reach(state, stages.FirstOrDefault());
                }
            }
            if (state.BuyDay != DateTime.Today)
            {
                state.BuyDay = DateTime.Today;
                state.BuyTimes = 0;
            }
            return state;
        }

        /// <summary>A stage is reached: it has its progress, and its quest is taken.</summary>
        private static void Reach(DramaState state, int stageId)
        {
            DramaStageEntry stage = Data.GetDataById<DramaStageEntry>(stageId);
            if (stage == null || state.Stages.ContainsKey(stageId))
            {
                return;
            }
            state.Stages[stageId] = new StageDataInfo { StageId = stageId };
            if (Data.GetDataById<DramaQuestEntry>(stage.Quest) != null)
            {
                state.Quests[stage.Quest] = new DramaQuestItem { Id = stage.Quest, flag = EDramaQuestFlag.Not_Completed };
            }
        }

        /// <summary>
        /// The stamina now: below the most, a point more for each RecoverySeconds since it was set; the seconds to the
        /// next point.
        /// </summary>
        private static int Thew(DramaState state, out float countdown)
        {
            countdown = 0;
            if (state.Thew >= MaxThew)
            {
                state.ThewTime = DateTime.Now;
                return state.Thew;
            }
            int points = (int)((DateTime.Now - state.ThewTime).TotalSeconds / RecoverySeconds);
            state.Thew = Math.Min(MaxThew, state.Thew + points);
            state.ThewTime = state.ThewTime.AddSeconds(points * RecoverySeconds);
            countdown = state.Thew >= MaxThew ? 0 : (float)(RecoverySeconds - (DateTime.Now - state.ThewTime).TotalSeconds);
            return state.Thew;
        }

        private static void SetThew(World.Role role, int thew)
        {
            DramaState state = State(role);
            float countdown;
            Thew(state, out countdown);
            state.Thew = thew;
            Thew(state, out countdown);
            role.Conn?.Send(new DramaThewNtf { Thew = state.Thew, MaxThew = MaxThew, BuyTimes = state.BuyTimes });
            role.Conn?.Send(new DramaThewCountdownResetNtf { Thew = state.Thew, ThewRecoveryCountdownSec = countdown });
        }

        private static PlayerStageInfoNtf StageInfo(World.Role role)
        {
            DramaState state = State(role);
            PlayerStageInfoNtf ntf = new PlayerStageInfoNtf { MaxThew = MaxThew, ThewBuyTimes = state.BuyTimes, RushNtf = RushState(state) };
            ntf.Thew = Thew(state, out ntf.ThewRecoveryCountdownSec);
            ntf.StageInfo.AddRange(state.Stages.Values);
            ntf.CampInfo.AddRange(state.Camps.Values);
            return ntf;
        }

        /// <summary>
        /// A reached stage of the role's camps is fought for its stamina: a dance stage as a dance match of the role
        /// alone in a drama stage scene (the stage's song, mode, difficulty and floor), whose end gives its stars; a
        /// quest stage (its story) is passed by being entered.
        /// </summary>
        private static void EnterStage(Server server, Connection conn, ProtoBody body)
        {
            int stageId = ((EnterStageReq)body).StageId;
            World.Role role = conn.Role;
            DramaState state = role == null ? null : State(role);
            DramaStageEntry stage = Data.GetDataById<DramaStageEntry>(stageId);
            float countdown;
            ErrorID error = stage == null || !state.Stages.ContainsKey(stageId) || SceneHandlers.RoomOf(role) != null || Thew(state, out countdown) < stage.ThewCost
                ? ErrorID.StateIsNotValid : ErrorID.Success;
            conn.Send(new EnterStageRsp { Error = error, StageId = stageId });
            if (error != ErrorID.Success)
            {
                return;
            }
            SetThew(role, state.Thew - stage.ThewCost);
            if ((EDramaStageType)stage.Type != EDramaStageType.Dance)
            {
                Pass(role, stage, 1, 0, new List<StarItemData>());
                return;
            }
            SceneHandlers.Leave(server, role);
            role.Part<SceneHandlers.Presence>().Lobby = ESceneTypeDef.None;
            Scene scene = SceneHandlers.Create(server, ESceneTypeDef.DramaStageScene, stage.Name, string.Empty, stageId);
            PrepareStartNtf ntf = new PrepareStartNtf
            {
                musicId = stage.SongId, mode = (EDanceMode)stage.DanceMode, difficulty = (EDifficulty)stage.Difficulty, bgId = stage.SceneId, rand = new Random().Next(),
            };
            scene.Data = new DanceSceneMutableInfo { mode = ntf.mode, difficulty = ntf.difficulty, musicId = ntf.musicId, backgroundId = ntf.bgId };
            SceneHandlers.Join(server, role, scene, (int)EDanceScenePlayerStatus.Dancer, true);
            MatchHandlers.Prepare(server, scene, new[] { role }, ntf).Ended = (srv, room, results) => StageEnded(role, stage, results.listPlayer.First());
        }

        /// <summary>
        /// A dance stage's end: each star goal's count from the dancer's results (type 1: the mark, 2: perfects, 3: the
        /// longest combo, 5: met at once) and whether it reached the goal's number; the first goal met passes the stage.
        /// </summary>
        private static void StageEnded(World.Role role, DramaStageEntry stage, EndStagePlayerInfo dancer)
        {
            List<StarItemData> stars = new List<StarItemData>();
            foreach (int starId in new[] { stage.Star1, stage.Star2, stage.Star3 })
            {
                DramaStarEntry star = Data.GetDataById<DramaStarEntry>(starId);
                if (star != null)
                {
                    int count = star.Type == 1 ? dancer.mark : star.Type == 2 ? dancer.dictRankNum[ERoundRank.Perfect] : star.Type == 3 ? dancer.comboNum : 0;
                    stars.Add(new StarItemData { StarId = starId, count = count, flag = star.Type == 5 || count >= star.Param ? 1 : 0 });
                }
            }
            string rewards = stars.Count > 0 && stars[0].flag != 0 ? Pass(role, stage, stars.Count(s => s.flag != 0), dancer.mark, stars) : string.Empty;
            role.Conn?.Send(new DramaStageEndNtf { StageId = stage.Id, Score = dancer.mark, Stars = stars, Rewards = rewards });
        }

        /// <summary>
        /// The role passed the stage: its stars and best score kept, the stage's quest done, its drop given with
        /// friendship of the camp (between the stage's least and most), the camp at the next stage. Returns the
        /// rewards as the reward string (the friendship as resource 200 + camp id).
        /// </summary>
        private static string Pass(World.Role role, DramaStageEntry stage, int starCount, int score, List<StarItemData> stars)
        {
            DramaState state = State(role);
            StageDataInfo info = state.Stages[stage.Id];
            info.Star = Math.Max(info.Star, starCount);
            info.Score = Math.Max(info.Score, score);
            for (int i = 0; i < stars.Count; i++)
            {
                if (i == info.StarsData.Count)
                {
                    info.StarsData.Add(new StarItemData { StarId = stars[i].StarId });
                }
                info.StarsData[i].flag |= stars[i].flag;
                info.StarsData[i].count = Math.Max(info.StarsData[i].count, stars[i].count);
            }
            DramaQuestItem quest;
            if (state.Quests.TryGetValue(stage.Quest, out quest) && quest.flag == EDramaQuestFlag.Not_Completed)
            {
                quest.flag = EDramaQuestFlag.Completed;
                quest.count = 1;
                role.Conn?.Send(new DramaQuestUpdateNtf { item = quest });
            }
            DramaQuestEntry questEntry = Data.GetDataById<DramaQuestEntry>(stage.Quest);
            string drop = questEntry == null ? string.Empty : questEntry.Drop;
            if (!string.IsNullOrEmpty(drop))
            {
                ActivityHandlers.Give(role, EItemActionSrc.DramaStage, drop, drop);
            }
            CampData camp = state.Camps[stage.CampId];
            int friendship = new Random().Next(stage.FriendshipMin, stage.FriendshipMax + 1);
            AddFriendship(role, camp, friendship);
            if (camp.CurrentStageId == stage.Id)
            {
                List<int> stages = Data.GetDataById<DramaCampEntry>(stage.CampId).GetStageList();
                int next = stage.NextStage > 0 ? stage.NextStage : stages.SkipWhile(s => s != stage.Id).Skip(1).FirstOrDefault();
                camp.CurrentStageId = next;
                Reach(state, next);
                DramaQuestItem nextQuest;
                if (state.Stages.ContainsKey(next))
                {
                    role.Conn?.Send(new StageUpdateNtf { Data = state.Stages[next] });
                }
                if (next > 0 && state.Quests.TryGetValue(Data.GetDataById<DramaStageEntry>(next).Quest, out nextQuest))
                {
                    role.Conn?.Send(new DramaQuestUpdateNtf { item = nextQuest });
                }
            }
            role.Conn?.Send(new StageUpdateNtf { Data = info });
            role.Conn?.Send(new CampUpdateNtf { Data = camp });
            return ActivityHandlers.Join(drop, friendship > 0 ? (200 + stage.CampId) + "," + friendship : string.Empty);
        }

        /// <summary>Friendship of a camp: each reward whose degree it reaches can be claimed.</summary>
        private static void AddFriendship(World.Role role, CampData camp, int friendship)
        {
            camp.FriendshipValue += friendship;
            List<KeyValuePair<int, KeyValuePair<string, string>>> rewards = Data.GetDataById<DramaCampEntry>(camp.CampId).GetFriendshipRewardsList();
            for (int i = 0; i < rewards.Count; i++)
            {
                if (camp.RewardStates[i] == (int)ERewardState.Unreached && camp.FriendshipValue >= rewards[i].Key)
                {
                    camp.RewardStates[i] = (int)ERewardState.Unclaimed;
                }
            }
        }

        /// <summary>
        /// Stamina bought: the day's next purchase (its row's price in its currency) adds a bar; past the last row's
        /// purchases, DramaStage_BuyThew_Exceed_Max_Times.
        /// </summary>
        private static void BuyThew(Server server, Connection conn, ProtoBody body)
        {
            DramaState state = State(conn.Role);
            DramaBuyThewTimesEntry row = Data.GetDataEnumerator<DramaBuyThewTimesEntry>().FirstOrDefault(r => r.BuyTimes == state.BuyTimes + 1);
            ErrorID error = row == null ? ErrorID.DramaStage_BuyThew_Exceed_Max_Times
                : !ItemBagHandlers.Pay(conn.Role, row.CostMoneyType == (int)GameResourceTypes.CurrencyG ? EPayType.CurrencyG : EPayType.CurrencyM, row.CostMoneyNum) ? ErrorID.NotEnoughCurrencyM
                : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                state.BuyTimes++;
                float countdown;
                SetThew(conn.Role, Thew(state, out countdown) + MaxThew);
            }
            conn.Send(new DramaBuyThewRsp { ErrorCode = error });
        }

        /// <summary>A camp's friendship reward of the degree asked, once the friendship reached it.</summary>
        private static void CampReward(Server server, Connection conn, ProtoBody body)
        {
            DramaCampRewardReq req = (DramaCampRewardReq)body;
            CampData camp;
            State(conn.Role).Camps.TryGetValue(req.CampId, out camp);
            List<KeyValuePair<int, KeyValuePair<string, string>>> rewards = camp == null ? null : Data.GetDataById<DramaCampEntry>(camp.CampId).GetFriendshipRewardsList();
            int i = rewards == null ? -1 : rewards.FindIndex(r => r.Key == req.Friendship);
            if (i < 0 || camp.RewardStates[i] != (int)ERewardState.Unclaimed)
            {
                conn.Send(new DramaCampRewardRsp { ErrorCode = ErrorID.StateIsNotValid, Friendship = req.Friendship });
                return;
            }
            camp.RewardStates[i] = (int)ERewardState.Claimed;
            ActivityHandlers.Give(conn.Role, EItemActionSrc.DramaCamp, rewards[i].Value.Key, rewards[i].Value.Value);
            conn.Send(new DramaCampRewardRsp { ErrorCode = ErrorID.Success, Friendship = req.Friendship });
            conn.Send(new CampUpdateNtf { Data = camp });
        }

        /// <summary>A done drama quest's reward (its reward list).</summary>
        private static void QuestReward(Server server, Connection conn, ProtoBody body)
        {
            int questId = ((DramaQuestRewardReq)body).Id;
            DramaQuestItem quest;
            DramaQuestEntry entry = Data.GetDataById<DramaQuestEntry>(questId);
            if (!State(conn.Role).Quests.TryGetValue(questId, out quest) || quest.flag != EDramaQuestFlag.Completed || entry == null)
            {
                conn.Send(new DramaQuestRewardRsp { Id = questId, Error = ErrorID.StateIsNotValid });
                return;
            }
            quest.flag = EDramaQuestFlag.Rewarded;
            ActivityHandlers.Give(conn.Role, EItemActionSrc.DramaQuest, entry.RewardList, entry.RewardList);
            conn.Send(new DramaQuestRewardRsp { Id = questId, Error = ErrorID.Success });
            conn.Send(new DramaQuestUpdateNtf { item = quest });
        }

        /// <summary>The sweep's state: running while times are left (the milliseconds to the running one's end), then its rewards to claim.</summary>
        private static StageRushUpdateNtf RushState(DramaState state)
        {
            DramaStageEntry stage = Data.GetDataById<DramaStageEntry>(state.RushStage);
            return new StageRushUpdateNtf
            {
                StageId = state.RushStage, TotalRushTimes = state.RushTimes, LeftRushTimes = state.RushLeft, Rewards = state.RushRewards,
                RushCountdownMS = state.RushLeft > 0 ? (float)(state.RushNext - DateTime.Now).TotalMilliseconds : 0,
                RushState = state.RushLeft > 0 ? ERushState.Rushing : string.IsNullOrEmpty(state.RushRewards) ? ERushState.None : ERushState.Rewardable,
                RewardTips = stage == null ? string.Empty : stage.Name + " x" + (state.RushTimes - state.RushLeft),
            };
        }

        /// <summary>
        /// The sweep moved on to now: each time whose seconds (dramaSetting: RushOneTimeInSecond) have passed wins the
        /// stage again, its drop (the stage's drop, the camp's friendship) gathered, and is sent as it ends.
        /// </summary>
        private static void Advance(World.Role role, DramaState state, DateTime now)
        {
            while (state.RushLeft > 0 && state.RushNext <= now)
            {
                DramaStageEntry stage = Data.GetDataById<DramaStageEntry>(state.RushStage);
                DramaQuestEntry quest = Data.GetDataById<DramaQuestEntry>(stage.Quest);
                state.RushRewards = ActivityHandlers.Join(state.RushRewards, quest == null ? string.Empty : quest.Drop);
                AddFriendship(role, state.Camps[stage.CampId], new Random().Next(stage.FriendshipMin, stage.FriendshipMax + 1));
                state.RushLeft--;
                state.RushNext = state.RushNext.AddSeconds((WorldHandlers.Settings().dramaSetting ?? new DramaSetting()).RushOneTimeInSecond);
                role.Conn?.Send(new CampUpdateNtf { Data = state.Camps[stage.CampId] });
                role.Conn?.Send(RushState(state));
            }
        }

        /// <summary>
        /// The sweep: a passed stage is won again the times asked, one time each RushOneTimeInSecond (see Advance), for
        /// their stamina and the settings' price of each (dramaSetting: RushCostCurrencyType, RushCostCurrencyMount) at
        /// once.
        /// </summary>
        private static void StartRush(Server server, Connection conn, ProtoBody body)
        {
            StageStartRushReq req = (StageStartRushReq)body;
            DramaState state = State(conn.Role);
            DramaStageEntry stage = Data.GetDataById<DramaStageEntry>(req.StageId);
            StageDataInfo info;
            float countdown;
            DramaSetting price = WorldHandlers.Settings().dramaSetting ?? new DramaSetting();
            ErrorID error = stage == null || !state.Stages.TryGetValue(req.StageId, out info) || info.Star < 1 || req.Times < 1 || !string.IsNullOrEmpty(state.RushRewards) || state.RushLeft > 0
                || Thew(state, out countdown) < stage.ThewCost * req.Times ? ErrorID.StateIsNotValid
                : !ItemBagHandlers.Pay(conn.Role, price.RushCostCurrencyType == (int)GameResourceTypes.CurrencyG ? EPayType.CurrencyG
                    : price.RushCostCurrencyType == (int)GameResourceTypes.Coupon ? EPayType.CouponOrCurrencyM : EPayType.CurrencyM, (long)price.RushCostCurrencyMount * req.Times) ? ErrorID.NotEnoughCurrencyM
                : ErrorID.Success;
            if (error != ErrorID.Success)
            {
                conn.Send(new StageStartRushRsp { Error = error });
                return;
            }
            SetThew(conn.Role, state.Thew - stage.ThewCost * req.Times);
            state.RushStage = stage.Id;
            state.RushTimes = state.RushLeft = req.Times;
            state.RushNext = DateTime.Now.AddSeconds(price.RushOneTimeInSecond);
            conn.Send(new StageStartRushRsp { Error = ErrorID.Success });
            conn.Send(RushState(state));
        }

        /// <summary>The running sweep of the stage stopped: the times left are not run; what the finished ones dropped waits to be claimed.</summary>
        private static void StopRush(Server server, Connection conn, ProtoBody body)
        {
            DramaState state = State(conn.Role);
            Advance(conn.Role, state, DateTime.Now);
            if (state.RushLeft == 0 || ((StageStopRushReq)body).StageId != state.RushStage)
            {
                conn.Send(new StageStopRushRsp { Error = ErrorID.StateIsNotValid });
                return;
            }
            state.RushLeft = 0;
            conn.Send(new StageStopRushRsp { Error = ErrorID.Success });
            conn.Send(RushState(state));
        }

        /// <summary>The sweep's rewards given; the sweep is over.</summary>
        private static void RushReward(Server server, Connection conn, ProtoBody body)
        {
            DramaState state = State(conn.Role);
            if (string.IsNullOrEmpty(state.RushRewards))
            {
                conn.Send(new StageRushRewardRsp { Error = ErrorID.StateIsNotValid });
                return;
            }
            ActivityHandlers.Give(conn.Role, EItemActionSrc.DramaRush, state.RushRewards, state.RushRewards);
            state.RushRewards = string.Empty;
            state.RushStage = state.RushTimes = 0;
            conn.Send(new StageRushRewardRsp { Error = ErrorID.Success });
            conn.Send(RushState(state));
        }
    }
}
