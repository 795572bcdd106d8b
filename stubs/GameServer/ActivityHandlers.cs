// Part of the game server's plain stand-in (see Program.cs): the activities. Their tables and the stand-in's own activity
// data come from Data/Activity.json; what each role did in them (targets claimed, days signed, draws, ...) is its
// ActivityState.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// The stand-in's activity data file: the tables the client gets at role login (Tables) and what only the server
    /// knows (gift codes, ...). Rewards are written as the tables write them: "itemId,count,days|..." for items, and
    /// "resourceId,amount" for currencies (1 gold, 2 M coins, 3 coupons).
    /// </summary>
    public class ActivityConfig
    {
        public PlayerActivityStaticDataTables Tables = new PlayerActivityStaticDataTables();
        /// <summary>The gift codes (10 characters) and the reward each gives once to a role.</summary>
        public Dictionary<string, string> GiftCodes = new Dictionary<string, string>();
        /// <summary>The sign-in's rewards, one a day of a month (SignInHandlers).</summary>
        public List<SignInReward> SignInRewards = new List<SignInReward>();
        public RouletteConfig Roulette = new RouletteConfig();
        /// <summary>The scrape puzzle's pages by page number: pieces, the brush each costs, the reward of the whole page.</summary>
        public Dictionary<int, ScrapePageData> ScrapePages = new Dictionary<int, ScrapePageData>();
        public SecretZoneConfig SecretZone = new SecretZoneConfig();
        public DailyActivityConfig DailyActivity = new DailyActivityConfig();
        /// <summary>The gift packages of the centre's package page, each with its items.</summary>
        public List<DiscountGiftPackageTarget> GiftPackages = new List<DiscountGiftPackageTarget>();
    }

    /// <summary>The daily activity's targets (target 1: signing in) and its chests by the points they need.</summary>
    public class DailyActivityConfig
    {
        public List<DailyActivityConf> Targets = new List<DailyActivityConf>();
        public List<DailyActivityChest> Chests = new List<DailyActivityChest>();
    }

    /// <summary>
    /// What a role did in the activities.
    /// </summary>
    public class ActivityState
    {
        /// <summary>The day the role first entered the world: day 1 of its new-player activities.</summary>
        public DateTime FirstDay = DateTime.Today;
        /// <summary>The targets claimed, by activity id.</summary>
        public Dictionary<int, HashSet<int>> Claimed = new Dictionary<int, HashSet<int>>();
        public HashSet<string> GiftCodes = new HashSet<string>();
        /// <summary>The days the role signed in the seven-day login, and the last day it bought its item.</summary>
        public List<DateTime> LoginDays = new List<DateTime>();
        public DateTime BoughtDay;
        /// <summary>The role's time on line before this login, and this login's start and connection.</summary>
        public double OnlineBefore;
        public DateTime OnlineSince = DateTime.Now;
        public Connection Session;
        /// <summary>The times the role bought each discount, and each gift package, by its id.</summary>
        public Dictionary<int, int> Bought = new Dictionary<int, int>();
        public Dictionary<int, int> Packages = new Dictionary<int, int>();
        /// <summary>The times the role made each item exchange, by exchange id.</summary>
        public Dictionary<int, int> Exchanged = new Dictionary<int, int>();
        /// <summary>The carnival's days the role took the free reward of, by day (1 to 7).</summary>
        public Dictionary<int, CrazyInfo> Carnival = new Dictionary<int, CrazyInfo>();
        /// <summary>What the role claimed today of the daily activities, by activity id, and the times it did each daily target.</summary>
        public Dictionary<int, HashSet<int>> ClaimedToday = new Dictionary<int, HashSet<int>>();
        public Dictionary<int, int> DoneToday = new Dictionary<int, int>();
        public DateTime ClaimedDay = DateTime.Today;
        /// <summary>The M coins the role spent, and the seconds on line that reach its next online gift.</summary>
        public long SpentM;
        public double NextGift = double.MaxValue;

        public HashSet<int> Today(int activityId)
        {
            if (ClaimedDay != DateTime.Today)
            {
                ClaimedDay = DateTime.Today;
                ClaimedToday.Clear();
                DoneToday.Clear();
            }
            HashSet<int> claimed;
            if (!ClaimedToday.TryGetValue(activityId, out claimed))
            {
                claimed = new HashSet<int>();
                ClaimedToday.Add(activityId, claimed);
            }
            return claimed;
        }

        public HashSet<int> ClaimedOf(int activityId)
        {
            HashSet<int> claimed;
            if (!Claimed.TryGetValue(activityId, out claimed))
            {
                claimed = new HashSet<int>();
                Claimed.Add(activityId, claimed);
            }
            return claimed;
        }
    }

    /// <summary>
    /// The activities' answers. Other jobs read the same tables through Tables, Activity(type) and Status(...), and
    /// add their activities' rows to Data/Activity.json.
    /// </summary>
    public static class ActivityHandlers
    {
        /// <summary>The data file beside the stand-in (copied from stubs/GameServer/Data).</summary>
        public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data", "Activity.json");

        private static ActivityConfig s_Config;

        /// <summary>The stand-in's activity data, read once.</summary>
        public static ActivityConfig Config
        {
            get
            {
                if (s_Config == null)
                {
                    s_Config = ReadData<ActivityConfig>(DataPath);
                }
                return s_Config;
            }
        }

        /// <summary>
        /// Reads a data file of the stand-in: fields (the tables' readonly ones too), comments, enums by name.
        /// </summary>
        public static T ReadData<T>(string path)
        {
            JsonSerializerOptions options = new JsonSerializerOptions
            {
                IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true,
                TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { SetReadOnlyFields } },
            };
            options.Converters.Add(new JsonStringEnumConverter());
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
        }

        private static StaticDataVisitor s_GameData;

        /// <summary>
        /// The game's own rows the activities read: the sign-in moods' buffs, the make-up costs, the buffs, the lucky
        /// treasures, the online gifts.
        /// </summary>
        public static StaticDataVisitor GameData
        {
            get
            {
                return s_GameData ?? (s_GameData = new StaticDataVisitor()
                    .Load("signin.bytes", typeof(SignInMoodBuffStaticData))
                    .Load("replenishsigncostconf.bytes", typeof(ReplenishSignCostConf))
                    .Load("buff.bytes", typeof(BuffStaticData))
                    .Load("indiana.bytes", typeof(IndianaItemEntry))
                    .Load("totalonlinegift.bytes", typeof(TotalOnlineGiftConf)));
            }
        }

        /// <summary>The activity tables the client gets at role login.</summary>
        public static PlayerActivityStaticDataTables Tables
        {
            get { return Config.Tables; }
        }

        // The tables' rows keep their fields readonly, as the game reads them; the file fills them all the same.
        private static void SetReadOnlyFields(JsonTypeInfo info)
        {
            foreach (JsonPropertyInfo property in info.Properties)
            {
                FieldInfo field = property.AttributeProvider as FieldInfo;
                if (property.Set == null && field != null)
                {
                    property.Set = field.SetValue;
                }
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLogin.Add(SendActivities);
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_GET_LIST_REQ] = (server, conn, body) => conn.Send(StatusList(conn.Role));
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_REQ] = ClaimReward;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_ONLINE_REWARD_REQ] = GetOnlineReward;
            Handlers.Map[ProtoID.CMD_PLAYER_GIFT_REWARD_REQ] = GiftReward;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_BUY_REQ] = SevenDayLoginBuy;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_ACTIVITY_ITEMEXCHANGE_REQ] = (server, conn, body) => conn.Send(ExchangeState(conn.Role, ((PlayerGetActivityItemExchangeReq)body).activityID));
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_CRAZY_REWARD_REQ] = CarnivalReward;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_TOTAL_ONLINE_OPEN_UI_REQ] = (server, conn, body) => conn.Send(OnlineState(conn.Role, ((PlayerActivityTotalOnlineOpenUIReq)body).activityId));
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_DISCOUNT_BUY_REQ] = (server, conn, body) => conn.Send(DiscountState(conn.Role, ((PlayerGetActivityDiscountBuyReq)body).activityID));
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_DISCOUNT_GIFT_PACKAGE_OPEN_UI_REQ] = (server, conn, body) => conn.Send(PackageState(conn.Role));
            Handlers.Ticks.Add(server =>
            {
                foreach (World.Role role in server.World.OnlineRoles().Where(r => OnlineSeconds(r) >= r.Part<ActivityState>().NextGift))
                {
                    SendOnlineGift(role);
                }
            });
            MatchHandlers.Danced.Add((server, dancer, info) => DailyDone(dancer.Role, 3));
        }

        /// <summary>
        /// The first activity of the type in the tables; null when there is none.
        /// </summary>
        public static ActivityStaticData Activity(ACTIVITY_TYPE type)
        {
            return Tables.ActivityTable.Values.FirstOrDefault(a => a.ActivityType == (int)type);
        }

        /// <summary>
        /// When the activity runs for the role: a new-player activity from the role's first day for its days, the
        /// others as their times say.
        /// </summary>
        public static void Times(ActivityStaticData activity, World.Role role, out DateTime begin, out DateTime end)
        {
            if (activity.NewPlayerActivity != 0 && role != null)
            {
                begin = role.Part<ActivityState>().FirstDay;
                end = begin.AddDays(activity.NewPlayerActivityDays);
            }
            else
            {
                begin = activity.GetBeginTime();
                end = activity.GetEndTime();
            }
        }

        /// <summary>
        /// Whether the activity is unopened, opening or closed for the role now.
        /// </summary>
        public static ACTIVITY_STATUS_TYPE Status(ActivityStaticData activity, World.Role role)
        {
            DateTime begin, end;
            Times(activity, role, out begin, out end);
            DateTime now = DateTime.Now;
            return now < begin ? ACTIVITY_STATUS_TYPE.UNOPENED : now < end ? ACTIVITY_STATUS_TYPE.OPENING : ACTIVITY_STATUS_TYPE.CLOSED;
        }

        /// <summary>
        /// Whether the activity of that id is open for the role now.
        /// </summary>
        public static bool IsOpen(int activityId, World.Role role)
        {
            ActivityStaticData activity;
            return role != null && Tables.ActivityTable.TryGetValue(activityId, out activity) && Status(activity, role) == ACTIVITY_STATUS_TYPE.OPENING;
        }

        /// <summary>
        /// Every activity of the tables with its state for the role; the activity centre shows those its type's
        /// template puts there.
        /// </summary>
        public static PlayerActivityListStateNtf StatusList(World.Role role)
        {
            PlayerActivityListStateNtf ntf = new PlayerActivityListStateNtf();
            foreach (ActivityStaticData activity in Tables.ActivityTable.Values)
            {
                ActivityTemplate template;
                Tables.ActivityTemplateTable.TryGetValue(activity.ActivityType, out template);
                ntf.activityList.Add(new PlayerActivityStatus
                {
                    activityId = activity.ActivityId, activityStatus = Status(activity, role),
                    isActivityCenter = template != null && template.IsActivityCenter != 0,
                    BigIcon = activity.BigIcon, SmallIconPath = activity.SmallIconPath, SmallIconName = activity.SmallIconName,
                });
            }
            return ntf;
        }

        /// <summary>
        /// At role login: the tables, the activities' states, and the role's state in each activity.
        /// </summary>
        private static void SendActivities(Server server, Connection conn, World.Role role)
        {
            ActivityState state = role.Part<ActivityState>();
            state.OnlineBefore += state.Session == null ? 0 : Math.Max(0, (state.Session.LastHeart - state.OnlineSince).TotalSeconds);
            state.Session = conn;
            state.OnlineSince = DateTime.Now;
            conn.Send(Tables);
            conn.Send(StatusList(role));
            conn.Send(OnlineRewardState(role));
            TargetsChanged(role);
            SendRecharge(role);
            SendOnlineGift(role);
            ActivityStaticData carnival = Activity(ACTIVITY_TYPE.SevenDayCrazy);
            if (carnival != null)
            {
                conn.Send(CarnivalState(carnival, role));
            }
        }

        /// <summary>
        /// What other jobs' activities have for the role to claim (their activity ids), told with the centre's.
        /// </summary>
        public static readonly List<Func<World.Role, List<int>>> RewardsToClaim = new List<Func<World.Role, List<int>>>();

        /// <summary>
        /// The activities where the role has a reward to claim: the centre's, and the other jobs'.
        /// </summary>
        public static PlayerActivityAvailableRewardsNtf AvailableRewards(World.Role role)
        {
            PlayerActivityAvailableRewardsNtf ntf = new PlayerActivityAvailableRewardsNtf();
            foreach (Func<World.Role, List<int>> rewards in RewardsToClaim)
            {
                ntf.AvailableRewardsActivityIds.AddRange(rewards(role));
            }
            ActivityStaticData target = Activity(ACTIVITY_TYPE.SevenDayTarget);
            if (target != null && SevenDayTargetState(target, role).targetStatus.Contains(ACTIVITY_TARGET_STATUS_TYPE.COMPLETED))
            {
                ntf.AvailableRewardsActivityIds.Add(target.ActivityId);
            }
            return ntf;
        }

        /// <summary>
        /// Gives the role a reward written as the tables write it ("id,count,days|..."), of its sex's string.
        /// </summary>
        public static List<ItemAddInfo> Give(World.Role role, EItemActionSrc src, string male, string female)
        {
            List<GameItemBase> items = RewardItem.CreateAndFill(male, female).GetRewardItems(role.Sex == (byte)ESex.Male ? ESex.Male : ESex.Female);
            List<ItemAddInfo> added = items.Select(i => i is GameNormalItem n ? new ItemAddInfo { itemId = n.itemId, itemCount = n.quantity, itemDuration = n.duration }
                : new ItemAddInfo { itemId = (int)((GameResourceItem)i).type, itemCount = ((GameResourceItem)i).amount }).ToList();
            ItemBagHandlers.Give(role, src, added);
            return added;
        }

        #region Seven-day target

        /// <summary>
        /// A seven-day target's state: unopened before its day, then completed once the role meets it (target type 1:
        /// the role's level reaches the value; 2: the role has signed in that many days this month), claimed once
        /// claimed.
        /// </summary>
        private static ACTIVITY_TARGET_STATUS_TYPE TargetStatus(SevenDayTargetConf conf, World.Role role)
        {
            ActivityState state = role.Part<ActivityState>();
            if (state.ClaimedOf(conf.ActivityId).Contains(conf.Id))
            {
                return ACTIVITY_TARGET_STATUS_TYPE.CLAIMED;
            }
            if ((DateTime.Today - state.FirstDay).TotalDays + 1 < conf.UnlockDay)
            {
                return ACTIVITY_TARGET_STATUS_TYPE.UNOPENED;
            }
            long value = conf.TargetType == 1 ? role.Long("Level") : conf.TargetType == 2 ? role.Part<SignInState>().Records.Count : 0;
            return value >= conf.TargetValue ? ACTIVITY_TARGET_STATUS_TYPE.COMPLETED : ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED;
        }

        public static PlayerActivitySevenDayTargetStateNtf SevenDayTargetState(ActivityStaticData activity, World.Role role)
        {
            PlayerActivitySevenDayTargetStateNtf ntf = new PlayerActivitySevenDayTargetStateNtf { activityId = activity.ActivityId };
            Times(activity, role, out ntf.beginTime, out ntf.endTime);
            ntf.rewardEndTime = ntf.endTime.AddDays(1);
            foreach (SevenDayTargetConf conf in Tables.SevenDayTargetConfTable.Values.Where(c => c.ActivityId == activity.ActivityId))
            {
                ntf.targetStatus.Add(TargetStatus(conf, role));
            }
            return ntf;
        }

        /// <summary>
        /// A target's claim of each type of activity: Success when the role got its reward, else why not. Other jobs add
        /// the claims of their types.
        /// </summary>
        public static readonly Dictionary<ACTIVITY_TYPE, Func<World.Role, PlayerActivityClaimRewardReq, ErrorID>> Claims = new Dictionary<ACTIVITY_TYPE, Func<World.Role, PlayerActivityClaimRewardReq, ErrorID>>
        {
            { ACTIVITY_TYPE.SevenDayTarget, ClaimTarget }, { ACTIVITY_TYPE.DailyActivity, ClaimChest }, { ACTIVITY_TYPE.SevenLogin, ClaimLogin },
            { ACTIVITY_TYPE.ItemExchange, ClaimExchange },
            { ACTIVITY_TYPE.TotalOnline, ClaimOnline }, { ACTIVITY_TYPE.DiscountBuy, ClaimDiscount }, { ACTIVITY_TYPE.DiscountGiftPackage, ClaimPackage },
            { ACTIVITY_TYPE.TotalConsumption, ClaimConsumption },
        };

        /// <summary>
        /// Claims a target of an open activity by its type's claim; the answer and the activities' new states follow.
        /// </summary>
        private static void ClaimReward(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityClaimRewardReq req = (PlayerActivityClaimRewardReq)body;
            PlayerActivityClaimRewardRsp rsp = new PlayerActivityClaimRewardRsp { activityId = req.activityId, targetId = req.targetId, errorId = ErrorID.StateIsNotValid };
            World.Role role = conn.Role;
            ActivityStaticData activity;
            Func<World.Role, PlayerActivityClaimRewardReq, ErrorID> claim;
            if (IsOpen(req.activityId, role) && Tables.ActivityTable.TryGetValue(req.activityId, out activity)
                && Claims.TryGetValue((ACTIVITY_TYPE)activity.ActivityType, out claim))
            {
                rsp.errorId = claim(role, req);
            }
            if (rsp.errorId == ErrorID.Success)
            {
                role.Part<ActivityState>().ClaimedOf(req.activityId).Add(req.targetId);
            }
            if (role != null)
            {
                TargetsChanged(role);
            }
            conn.Send(rsp);
        }

        /// <summary>A completed seven-day target gives its reward.</summary>
        private static ErrorID ClaimTarget(World.Role role, PlayerActivityClaimRewardReq req)
        {
            SevenDayTargetConf target;
            if (!Tables.SevenDayTargetConfTable.TryGetValue(req.targetId, out target) || target.ActivityId != req.activityId || TargetStatus(target, role) != ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
            {
                return ErrorID.StateIsNotValid;
            }
            Give(role, EItemActionSrc.SevenDayTarget, Join(target.MaleRewardItem, target.RewardResource), Join(target.FemaleRewardItem, target.RewardResource));
            return ErrorID.Success;
        }

        /// <summary>
        /// Tells the role its targets' new states, after it claimed one or did what a target counts.
        /// </summary>
        public static void TargetsChanged(World.Role role)
        {
            ActivityStaticData target = Activity(ACTIVITY_TYPE.SevenDayTarget);
            if (role.Conn != null && target != null)
            {
                role.Conn.Send(SevenDayTargetState(target, role));
            }
            ActivityStaticData daily = Activity(ACTIVITY_TYPE.DailyActivity);
            if (role.Conn != null && daily != null)
            {
                role.Conn.Send(DailyState(daily, role));
            }
            ActivityStaticData login = Activity(ACTIVITY_TYPE.SevenLogin);
            if (role.Conn != null && login != null)
            {
                role.Conn.Send(SevenDayLoginState(login, role));
            }
            if (role.Conn != null)
            {
                role.Conn.Send(AvailableRewards(role));
            }
        }

        /// <summary>A reward of items and one of currencies as one reward string.</summary>
        public static string Join(string items, string resources)
        {
            return string.IsNullOrEmpty(resources) ? items : string.IsNullOrEmpty(items) ? resources : items + "|" + resources;
        }

        #endregion

        #region Daily activity

        /// <summary>
        /// The daily activity's state today: each target's times (signing in counts for target 1, the others as DailyDone
        /// counts them), the points they make, and the chests with their states (1: the points reach it, 2: claimed).
        /// </summary>
        public static PlayerActivityDailyActivityStateNtf DailyState(ActivityStaticData activity, World.Role role)
        {
            DailyActivityConfig daily = Config.DailyActivity;
            PlayerActivityDailyActivityStateNtf ntf = new PlayerActivityDailyActivityStateNtf
            {
                activityId = activity.ActivityId, beginTime = DateTime.Today, endTime = DateTime.Today.AddDays(1), targetConfs = daily.Targets,
            };
            HashSet<int> claimed = role.Part<ActivityState>().Today(activity.ActivityId);
            bool signed = SignInHandlers.State(role).Records.Any(r => !r.isReplenishSign && r.time.Date == DateTime.Today);
            foreach (DailyActivityConf target in daily.Targets)
            {
                int done;
                role.Part<ActivityState>().DoneToday.TryGetValue(target.TargetId, out done);
                int times = target.TargetId == 1 ? (signed ? 1 : 0) : done;
                ntf.completedTargetTimes.Add(Math.Min(times, target.TargetMaxCompletedTimes));
                ntf.completedTargetMaxTimes.Add(target.TargetMaxCompletedTimes);
                ntf.curActivityPoints += Math.Min(times, target.TargetMaxCompletedTimes) * target.ActivityPoints;
            }
            for (int i = 0; i < daily.Chests.Count; i++)
            {
                DailyActivityChest chest = daily.Chests[i];
                ntf.chests.Add(new DailyActivityChest
                {
                    activityPoints = chest.activityPoints, rewards = chest.rewards, vipRewards = chest.vipRewards,
                    status = claimed.Contains(i) ? 2 : ntf.curActivityPoints >= chest.activityPoints ? 1 : 0,
                });
            }
            return ntf;
        }

        /// <summary>A chest the day's points reach gives its rewards, and a VIP its VIP rewards too, once a day.</summary>
        private static ErrorID ClaimChest(World.Role role, PlayerActivityClaimRewardReq req)
        {
            List<DailyActivityChest> chests = DailyState(Tables.ActivityTable[req.activityId], role).chests;
            if (req.targetId < 0 || req.targetId >= chests.Count || chests[req.targetId].status != 1)
            {
                return ErrorID.StateIsNotValid;
            }
            List<ItemAddInfo> items = chests[req.targetId].rewards.Concat(role.Long("IsVIP") != 0 ? chests[req.targetId].vipRewards : new List<ItemAddInfo>())
                .Select(i => new ItemAddInfo { itemId = i.itemId, itemCount = i.itemCount, itemDuration = i.itemDuration }).ToList();
            ItemBagHandlers.Give(role, EItemActionSrc.DailyActivity, items);
            role.Part<ActivityState>().Today(req.activityId).Add(req.targetId);
            return ErrorID.Success;
        }

        /// <summary>
        /// The role did a daily target's act once more (2: a quest submitted, 3: a match danced, 4: the mall opened or a
        /// purchase): it counts up to the target's times a day, and the role hears of the daily activity's new state.
        /// </summary>
        public static void DailyDone(World.Role role, int targetId)
        {
            ActivityStaticData activity = Activity(ACTIVITY_TYPE.DailyActivity);
            DailyActivityConf target = Config.DailyActivity.Targets.FirstOrDefault(t => t.TargetId == targetId);
            if (activity == null || target == null || !IsOpen(activity.ActivityId, role))
            {
                return;
            }
            ActivityState state = role.Part<ActivityState>();
            state.Today(activity.ActivityId);
            int done;
            state.DoneToday.TryGetValue(targetId, out done);
            if (done < target.TargetMaxCompletedTimes)
            {
                state.DoneToday[targetId] = done + 1;
                role.Conn?.Send(DailyState(activity, role));
            }
        }

        #endregion

        #region Seven-day login and carnival

        private static List<SevenDayLoginConf> LoginDays(ActivityStaticData activity)
        {
            return Tables.SevenDayLoginTable.Values.Where(c => c.ActivityId == activity.ActivityId).OrderBy(c => c.Id).ToList();
        }

        /// <summary>
        /// The seven-day login's days (1: signed, in order), whether the role signed today and bought today's item.
        /// </summary>
        public static PlayerActivitySevenDayLoginNtf SevenDayLoginState(ActivityStaticData activity, World.Role role)
        {
            ActivityState state = role.Part<ActivityState>();
            PlayerActivitySevenDayLoginNtf ntf = new PlayerActivitySevenDayLoginNtf
            {
                activityId = activity.ActivityId, todayIsSign = state.LoginDays.Contains(DateTime.Today), canBuy = state.BoughtDay == DateTime.Today ? 1 : 0,
            };
            List<SevenDayLoginConf> days = LoginDays(activity);
            for (int i = 0; i < days.Count; i++)
            {
                ntf.dicSignInfo[days[i].Id] = i < state.LoginDays.Count ? 1 : 0;
            }
            return ntf;
        }

        /// <summary>The next day of the seven-day login gives its reward, one day a day.</summary>
        private static ErrorID ClaimLogin(World.Role role, PlayerActivityClaimRewardReq req)
        {
            ActivityState state = role.Part<ActivityState>();
            List<SevenDayLoginConf> days = LoginDays(Tables.ActivityTable[req.activityId]);
            if (state.LoginDays.Contains(DateTime.Today) || req.targetId != state.LoginDays.Count + 1 || state.LoginDays.Count >= days.Count)
            {
                return ErrorID.StateIsNotValid;
            }
            SevenDayLoginConf day = days[state.LoginDays.Count];
            Give(role, EItemActionSrc.Reward, Join(day.MaleReward, day.RewardResource), Join(day.FemaleReward, day.RewardResource));
            state.LoginDays.Add(DateTime.Today);
            return ErrorID.Success;
        }

        /// <summary>
        /// Buys a signed day's item at its discount price, once a day.
        /// </summary>
        private static void SevenDayLoginBuy(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivitySevenDayLoginBuyReq req = (PlayerActivitySevenDayLoginBuyReq)body;
            PlayerActivitySevenDayLoginBuyRsp rsp = new PlayerActivitySevenDayLoginBuyRsp { errorCode = ErrorID.StateIsNotValid };
            World.Role role = conn.Role;
            if (IsOpen(req.activityId, role))
            {
                ActivityState state = role.Part<ActivityState>();
                List<SevenDayLoginConf> days = LoginDays(Tables.ActivityTable[req.activityId]);
                if (req.targetId < 1 || req.targetId > state.LoginDays.Count || state.BoughtDay == DateTime.Today)
                {
                    rsp.errorCode = ErrorID.StateIsNotValid;
                }
                else if (!ItemBagHandlers.Pay(role, (EPayType)days[req.targetId - 1].PayType, days[req.targetId - 1].PriceDiscount))
                {
                    rsp.errorCode = ErrorID.NotEnoughCurrencyM;
                }
                else
                {
                    SevenDayLoginConf day = days[req.targetId - 1];
                    string item = role.Sex == (byte)ESex.Male ? day.MaleItemInfo : day.FemaleItemInfo;
                    Give(role, EItemActionSrc.Reward, item, item);
                    state.BoughtDay = DateTime.Today;
                    rsp.errorCode = ErrorID.Success;
                }
                conn.Send(SevenDayLoginState(Tables.ActivityTable[req.activityId], role));
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The carnival for the role: the day of it (from its first day, at most 7), the seconds until its rewards close
        /// (four days after it ends) and the days' records.
        /// </summary>
        public static PlayerActivityCrazyInfoRsp CarnivalState(ActivityStaticData activity, World.Role role)
        {
            ActivityState state = role.Part<ActivityState>();
            DateTime begin, end;
            Times(activity, role, out begin, out end);
            return new PlayerActivityCrazyInfoRsp
            {
                createTime = begin.ToString("yyyy-MM-dd HH:mm:ss"), days = Math.Min(7, (int)(DateTime.Today - begin.Date).TotalDays + 1),
                rewardCloseCountdownSeconds = (int)(end.AddDays(4) - DateTime.Now).TotalSeconds, records = state.Carnival,
            };
        }

        /// <summary>
        /// A carnival day come gives its free reward once; the answer and the carnival's new records follow. (Its
        /// half-price goods go through the bag's quick buy.)
        /// </summary>
        private static void CarnivalReward(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityCrazyRewardReq req = (PlayerActivityCrazyRewardReq)body;
            PlayerActivityCrazyRewardRsp rsp = new PlayerActivityCrazyRewardRsp { errorCode = ErrorID.StateIsNotValid, req = req };
            World.Role role = conn.Role;
            ActivityStaticData activity;
            SevenDayCrazyConf day;
            if (IsOpen(req.activityId, role) && Tables.ActivityTable.TryGetValue(req.activityId, out activity) && activity.ActivityType == (int)ACTIVITY_TYPE.SevenDayCrazy
                && req.isFree == 1 && Tables.SevenDayCrazyConfTable.TryGetValue(req.id, out day) && req.id <= CarnivalState(activity, role).days)
            {
                CrazyInfo info;
                if (!role.Part<ActivityState>().Carnival.TryGetValue(req.id, out info))
                {
                    info = new CrazyInfo();
                    role.Part<ActivityState>().Carnival.Add(req.id, info);
                }
                if (!info.isGetFree)
                {
                    info.isGetFree = true;
                    Give(role, EItemActionSrc.SevenDayCrazy, Join(day.MaleFree, day.ResourceFree), Join(day.FemaleFree, day.ResourceFree));
                    rsp.errorCode = ErrorID.Success;
                }
                conn.Send(CarnivalState(activity, role));
            }
            conn.Send(rsp);
        }

        #endregion

        #region Item exchange

        /// <summary>
        /// Each exchange of the activity: the times the role made it, and how much of its currency item the role has.
        /// </summary>
        public static PlayerGetActivityItemExchangeRsp ExchangeState(World.Role role, int activityId)
        {
            PlayerGetActivityItemExchangeRsp rsp = new PlayerGetActivityItemExchangeRsp { goodsExchangeMap = new Dictionary<int, int>(), currencyExchangeCountMap = new Dictionary<int, int>() };
            Dictionary<int, int> made = role.Part<ActivityState>().Exchanged;
            foreach (ItemExchangeStaticData conf in Tables.ItemExchangeStaticDataTable.Values.Where(c => c.ActivityId == activityId))
            {
                int times;
                made.TryGetValue(conf.Id, out times);
                rsp.goodsExchangeMap[conf.Id] = times;
                rsp.currencyExchangeCountMap[conf.Id] = ItemBagHandlers.Count(role, conf.ActivityCurrencyID);
            }
            return rsp;
        }

        /// <summary>An exchange made fewer times than it allows takes its currency and gives its reward.</summary>
        private static ErrorID ClaimExchange(World.Role role, PlayerActivityClaimRewardReq req)
        {
            ItemExchangeStaticData conf;
            Dictionary<int, int> made = role.Part<ActivityState>().Exchanged;
            int times;
            made.TryGetValue(req.targetId, out times);
            if (!Tables.ItemExchangeStaticDataTable.TryGetValue(req.targetId, out conf) || conf.ActivityId != req.activityId || times >= conf.ExchangeCount
                || !ItemBagHandlers.Take(role, conf.ActivityCurrencyID, conf.NeedActivityCurrency))
            {
                return ErrorID.StateIsNotValid;
            }
            made[conf.Id] = times + 1;
            Give(role, EItemActionSrc.ItemExchange, Join(conf.MaleReward, conf.RewardResource), Join(conf.FemaleReward, conf.RewardResource));
            role.Conn.Send(new PlayerActivityItemExchangeRsp { errorCode = ErrorID.Success, rsp = ExchangeState(role, req.activityId) });
            return ErrorID.Success;
        }

        #endregion

        #region The centre's other pages

        /// <summary>The seconds the role has been on line, over its logins (a login ended at its last heartbeat).</summary>
        public static double OnlineSeconds(World.Role role)
        {
            ActivityState state = role.Part<ActivityState>();
            return state.OnlineBefore + (role.Conn != null ? (DateTime.Now - state.OnlineSince).TotalSeconds : 0);
        }

        private static ACTIVITY_TARGET_STATUS_TYPE Reached(World.Role role, int activityId, int id, double have, double need)
        {
            return role.Part<ActivityState>().ClaimedOf(activityId).Contains(id) ? ACTIVITY_TARGET_STATUS_TYPE.CLAIMED
                : have >= need ? ACTIVITY_TARGET_STATUS_TYPE.COMPLETED : ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED;
        }

        /// <summary>The total online page: the role's seconds on line and each target's state (its minutes reached).</summary>
        public static PlayerActivityTotalOnlineStateNtf OnlineState(World.Role role, int activityId)
        {
            double seconds = OnlineSeconds(role);
            PlayerActivityTotalOnlineStateNtf ntf = new PlayerActivityTotalOnlineStateNtf { activityId = activityId, totalOnlineSeconds = (int)seconds, isOpening = IsOpen(activityId, role) };
            foreach (TotalOnlineConf conf in Tables.TotalOnlineConfTable.Values.Where(c => c.ActivityId == activityId))
            {
                ntf.targetStatus.Add(Reached(role, activityId, conf.Id, seconds, conf.TotalOnlineTime * 60));
            }
            return ntf;
        }

        /// <summary>A total online target reached gives its reward; the page's new state follows.</summary>
        private static ErrorID ClaimOnline(World.Role role, PlayerActivityClaimRewardReq req)
        {
            TotalOnlineConf conf;
            if (!Tables.TotalOnlineConfTable.TryGetValue(req.targetId, out conf) || conf.ActivityId != req.activityId
                || Reached(role, req.activityId, conf.Id, OnlineSeconds(role), conf.TotalOnlineTime * 60) != ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
            {
                return ErrorID.StateIsNotValid;
            }
            Give(role, EItemActionSrc.TotalOnline, Join(conf.MaleRewardItem, conf.RewardResource), Join(conf.FemaleRewardItem, conf.RewardResource));
            role.Part<ActivityState>().ClaimedOf(req.activityId).Add(req.targetId);
            role.Conn.Send(OnlineState(role, req.activityId));
            SendOnlineGift(role);
            return ErrorID.Success;
        }

        /// <summary>
        /// The online gifts (the game's totalonlinegift rows) by the role's minutes on line: the gifts reached, and the
        /// seconds to the next one. The rows name the centre's total online activity, whose page (the world's online gift
        /// button opens it) claims them: a gift is its target of the same id.
        /// </summary>
        public static PlayerActivityTotalOnlineGiftStateNtf OnlineGiftState(World.Role role)
        {
            double seconds = OnlineSeconds(role);
            PlayerActivityTotalOnlineGiftStateNtf ntf = new PlayerActivityTotalOnlineGiftStateNtf
            {
                isActivateVip = role.Long("IsVIP") != 0, claimedItems = new ActivityClaimedItems { claimedItems = new Dictionary<int, List<ActivityClaimedItem>>() },
            };
            foreach (TotalOnlineGiftConf conf in GameData.GetDataEnumerator<TotalOnlineGiftConf>())
            {
                ntf.activityId = conf.ActivityId;
                ACTIVITY_TARGET_STATUS_TYPE status = Reached(role, conf.ActivityId, conf.Id, seconds, conf.TotalOnlineTime * 60);
                ntf.targetStatus.Add(status);
                if (status == ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED && ntf.countdownTargetId == 0)
                {
                    ntf.countdownTargetId = conf.Id;
                    ntf.countdownSeconds = (int)Math.Ceiling(conf.TotalOnlineTime * 60 - seconds);
                }
            }
            return ntf;
        }

        /// <summary>
        /// Tells the role its online gifts while the online gift runs (at login, when the next gift is reached, after a
        /// claim), and keeps when the next one is reached.
        /// </summary>
        private static void SendOnlineGift(World.Role role)
        {
            ActivityStaticData gift = Activity(ACTIVITY_TYPE.TotalOnlineGift);
            PlayerActivityTotalOnlineGiftStateNtf ntf = OnlineGiftState(role);
            role.Part<ActivityState>().NextGift = gift != null && ntf.countdownTargetId != 0 ? OnlineSeconds(role) + ntf.countdownSeconds : double.MaxValue;
            if (gift != null && role.Conn != null)
            {
                role.Conn.Send(ntf);
            }
        }

        /// <summary>
        /// The recharge and consumption pages' states at role login: the stand-in's billing answers unpaid, so the
        /// recharge totals are 0 and none of their targets is reached; the consumption counts the M coins spent.
        /// </summary>
        private static void SendRecharge(World.Role role)
        {
            foreach (ActivityStaticData activity in Tables.ActivityTable.Values)
            {
                if (activity.ActivityType == (int)ACTIVITY_TYPE.TotalRecharge)
                {
                    PlayerActivityTotalRechargeStateNtf ntf = new PlayerActivityTotalRechargeStateNtf { activityId = activity.ActivityId };
                    ntf.targetStatus.AddRange(Tables.TotalRechargeConfTable.Values.Where(c => c.ActivityId == activity.ActivityId).Select(c => Reached(role, activity.ActivityId, c.Id, 0, c.TotalRecharge)));
                    role.Conn.Send(ntf);
                }
                else if (activity.ActivityType == (int)ACTIVITY_TYPE.TotalConsumption)
                {
                    role.Conn.Send(ConsumptionState(role, activity.ActivityId));
                }
                else if (activity.ActivityType == (int)ACTIVITY_TYPE.DayRecharge)
                {
                    PlayerActivityDayRechargeStateNtf ntf = new PlayerActivityDayRechargeStateNtf { activityId = activity.ActivityId };
                    foreach (DayRechargeConf conf in Tables.DayRechargeConfTable.Values.Where(c => c.ActivityId == activity.ActivityId))
                    {
                        ntf.targetStatus[conf.Id] = Reached(role, activity.ActivityId, conf.Id, 0, conf.TotalRecharge);
                    }
                    role.Conn.Send(ntf);
                }
            }
        }

        /// <summary>The spending page: the M coins the role spent and each target's state.</summary>
        public static PlayerActivityTotalConsumptionStateNtf ConsumptionState(World.Role role, int activityId)
        {
            long spent = role.Part<ActivityState>().SpentM;
            PlayerActivityTotalConsumptionStateNtf ntf = new PlayerActivityTotalConsumptionStateNtf { activityId = activityId, totalConsumption = (int)spent };
            ntf.targetStatus.AddRange(Tables.TotalConsumptionConfTable.Values.Where(c => c.ActivityId == activityId).Select(c => Reached(role, activityId, c.Id, spent, c.TotalConsumption)));
            return ntf;
        }

        /// <summary>The role spent M coins: the spending activities count them, and the role hears of their new states.</summary>
        public static void Spent(World.Role role, long coins)
        {
            if (coins <= 0)
            {
                return;
            }
            role.Part<ActivityState>().SpentM += coins;
            foreach (ActivityStaticData activity in Tables.ActivityTable.Values.Where(a => a.ActivityType == (int)ACTIVITY_TYPE.TotalConsumption))
            {
                role.Conn?.Send(ConsumptionState(role, activity.ActivityId));
            }
        }

        /// <summary>A spending target reached gives its reward; the page's new state follows.</summary>
        private static ErrorID ClaimConsumption(World.Role role, PlayerActivityClaimRewardReq req)
        {
            TotalConsumptionConf conf;
            if (!Tables.TotalConsumptionConfTable.TryGetValue(req.targetId, out conf) || conf.ActivityId != req.activityId
                || Reached(role, req.activityId, conf.Id, role.Part<ActivityState>().SpentM, conf.TotalConsumption) != ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
            {
                return ErrorID.StateIsNotValid;
            }
            Give(role, EItemActionSrc.TotalConsum, Join(conf.MaleRewardItem, conf.RewardResource), Join(conf.FemaleRewardItem, conf.RewardResource));
            role.Part<ActivityState>().ClaimedOf(req.activityId).Add(req.targetId);
            role.Conn.Send(ConsumptionState(role, req.activityId));
            return ErrorID.Success;
        }

        /// <summary>The discount page: the times the role bought each discount it bought, and the times each may be bought.</summary>
        public static PlayerGetActivityDiscountBuyRsp DiscountState(World.Role role, int activityId)
        {
            PlayerGetActivityDiscountBuyRsp rsp = new PlayerGetActivityDiscountBuyRsp { discountBuyMap = new Dictionary<int, int>(), discountMaxBuyMap = new Dictionary<int, int>() };
            foreach (DiscountBuyStaticData conf in Tables.DiscountBuyStaticDataTable.Values.Where(c => c.ActivityId == activityId))
            {
                int times;
                if (role.Part<ActivityState>().Bought.TryGetValue(conf.Id, out times))
                {
                    rsp.discountBuyMap[conf.Id] = times;
                }
                rsp.discountMaxBuyMap[conf.Id] = conf.ExchangeCount;
            }
            return rsp;
        }

        /// <summary>Takes a price in coupons alone; false, taking nothing, when the role has fewer.</summary>
        private static bool PayCoupons(World.Role role, long price)
        {
            if (role.Long("Coupon") < price)
            {
                return false;
            }
            role.Attrs["Coupon"] = role.Long("Coupon") - price;
            role.SendAttrs("Coupon");
            return true;
        }

        /// <summary>Takes a price in the resource of the id (1 gold, 2 M coins, 3 coupons); false, taking nothing, when the role has less.</summary>
        private static bool PayResource(World.Role role, int resource, long price)
        {
            return resource == (int)GameResourceTypes.Coupon ? PayCoupons(role, price)
                : ItemBagHandlers.Pay(role, resource == (int)GameResourceTypes.CurrencyG ? EPayType.CurrencyG : EPayType.CurrencyM, price);
        }

        /// <summary>A discount bought fewer times than it allows, for its price in the resource of its ActivityCurrencyID.</summary>
        private static ErrorID ClaimDiscount(World.Role role, PlayerActivityClaimRewardReq req)
        {
            DiscountBuyStaticData conf;
            int times;
            role.Part<ActivityState>().Bought.TryGetValue(req.targetId, out times);
            if (!Tables.DiscountBuyStaticDataTable.TryGetValue(req.targetId, out conf) || conf.ActivityId != req.activityId || times >= conf.ExchangeCount)
            {
                return ErrorID.StateIsNotValid;
            }
            if (!PayResource(role, conf.ActivityCurrencyID, conf.NeedActivityCurrency))
            {
                return ErrorID.NotEnoughCurrencyM;
            }
            role.Part<ActivityState>().Bought[conf.Id] = times + 1;
            Give(role, EItemActionSrc.DiscountBuy, conf.MaleReward, conf.FemaleReward);
            role.Conn.Send(DiscountState(role, req.activityId));
            return ErrorID.Success;
        }

        /// <summary>The gift packages with the times the role bought each.</summary>
        public static PlayerActivityDiscountGiftPackageStateNtf PackageState(World.Role role)
        {
            PlayerActivityDiscountGiftPackageStateNtf ntf = new PlayerActivityDiscountGiftPackageStateNtf();
            foreach (DiscountGiftPackageTarget package in Config.GiftPackages)
            {
                int times;
                role.Part<ActivityState>().Packages.TryGetValue(package.conf.TargetId, out times);
                ntf.targets.Add(new DiscountGiftPackageTarget { conf = package.conf, items = package.items, curBuyTimes = times });
            }
            return ntf;
        }

        /// <summary>
        /// A gift package bought fewer times than it allows, for its price ("resource id,amount": 1 gold, 2 M coins, 3
        /// coupons), gives its items.
        /// </summary>
        private static ErrorID ClaimPackage(World.Role role, PlayerActivityClaimRewardReq req)
        {
            DiscountGiftPackageTarget package = Config.GiftPackages.FirstOrDefault(p => p.conf.TargetId == req.targetId);
            int times;
            role.Part<ActivityState>().Packages.TryGetValue(req.targetId, out times);
            string[] price = package == null ? null : package.conf.Price.Split(',');
            if (package == null || times >= package.conf.MaxBuyTimes || price.Length != 2)
            {
                return ErrorID.StateIsNotValid;
            }
            if (!PayResource(role, int.Parse(price[0]), int.Parse(price[1])))
            {
                return ErrorID.NotEnoughCurrencyM;
            }
            role.Part<ActivityState>().Packages[req.targetId] = times + 1;
            ItemBagHandlers.Give(role, EItemActionSrc.GiftPackage, package.items.Select(i => new ItemAddInfo { itemId = i.itemId, itemCount = i.itemCount, itemDuration = i.itemDuration }).ToList());
            role.Conn.Send(PackageState(role));
            return ErrorID.Success;
        }

        #endregion

        #region Online reward

        /// <summary>
        /// Each online reward can be claimed while its time runs, once.
        /// </summary>
        public static OnlineRewardNtf OnlineRewardState(World.Role role)
        {
            OnlineRewardNtf ntf = new OnlineRewardNtf { dictGetOnlineRewardStatus = new Dictionary<int, EOnlineRewardState>() };
            DateTime now = DateTime.Now;
            foreach (OnlineRewardStaticData conf in Tables.OnlineRewardStaticDataTable.Values)
            {
                ntf.dictGetOnlineRewardStatus[conf.Id] = role.Part<ActivityState>().ClaimedOf(conf.ActivityId).Contains(conf.Id) ? EOnlineRewardState.AlreadyGetGetReward
                    : IsOpen(conf.ActivityId, role) && DateTime.Parse(conf.BeginTime) <= now && now < DateTime.Parse(conf.EndTime) ? EOnlineRewardState.CanGetReward
                    : EOnlineRewardState.CanNotGetReward;
            }
            return ntf;
        }

        private static void GetOnlineReward(Server server, Connection conn, ProtoBody body)
        {
            PlayerGetOnlineRewardReq req = (PlayerGetOnlineRewardReq)body;
            PlayerGetOnlineRewardRsp rsp = new PlayerGetOnlineRewardRsp { error_code = ErrorID.StateIsNotValid };
            OnlineRewardStaticData conf;
            if (conn.Role != null && Tables.OnlineRewardStaticDataTable.TryGetValue(req.Id, out conf)
                && OnlineRewardState(conn.Role).dictGetOnlineRewardStatus[conf.Id] == EOnlineRewardState.CanGetReward)
            {
                conn.Role.Part<ActivityState>().ClaimedOf(conf.ActivityId).Add(conf.Id);
                Give(conn.Role, EItemActionSrc.Reward, Join(conf.MaleRewardItem, conf.RewardResource), Join(conf.FemaleRewardItem, conf.RewardResource));
                rsp.error_code = ErrorID.Success;
                rsp.dictGetOnlineRewardStatus = OnlineRewardState(conn.Role).dictGetOnlineRewardStatus;
            }
            conn.Send(rsp);
        }

        #endregion

        #region Gift codes

        /// <summary>
        /// A gift code of the data file gives its reward once to a role; the answer names its first item.
        /// </summary>
        private static void GiftReward(Server server, Connection conn, ProtoBody body)
        {
            PlayerGiftRewardReq req = (PlayerGiftRewardReq)body;
            PlayerGiftRewardRsp rsp = new PlayerGiftRewardRsp { errorCode = ErrorID.ItemCannotUse };
            string reward;
            if (conn.Role != null && req.giftCode != null && Config.GiftCodes.TryGetValue(req.giftCode, out reward) && conn.Role.Part<ActivityState>().GiftCodes.Add(req.giftCode))
            {
                List<ItemAddInfo> items = Give(conn.Role, EItemActionSrc.GiftCodeExchange, reward, reward);
                rsp.errorCode = ErrorID.Success;
                rsp.itemId = items[0].itemId;
                rsp.itemCount = items[0].itemCount;
            }
            conn.Send(rsp);
        }

        #endregion
    }
}
