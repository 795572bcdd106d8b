// Part of the game server's plain stand-in (see Program.cs): the activities that draw: the lucky roulette and its points
// exchange, the scrape puzzle, the secret zone's cards, the lucky treasure's codes, and the prizes of the roulette and
// the secret zone that the mall recommendation shows. What each draws from is in
// Data/Activity.json (ActivityConfig); what the role has drawn, in its LotteryState.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    /// <summary>The roulette's slots (16, the first is slot 1), coin, points and points exchange.</summary>
    public class RouletteConfig
    {
        public int ItemId;
        public int Version;
        /// <summary>Points a draw gives, and luck: at 100 the next draw is among the special and VIP slots only.</summary>
        public int PointsPerDraw;
        public int LuckPerDraw;
        /// <summary>Draws a day.</summary>
        public int MaxTimes;
        public List<ItemAddInfo> Slots = new List<ItemAddInfo>();
        public List<ItemAddInfo> Exchange = new List<ItemAddInfo>();
        public List<int> ExchangePoints = new List<int>();
    }

    /// <summary>The secret zone's key item, the reset's price (a game resource id and count) and its cards.</summary>
    public class SecretZoneConfig
    {
        public int ItemId;
        public int ResetItemId;
        public int ResetCount;
        /// <summary>Draws a day.</summary>
        public int MaxTimes;
        public List<SecretZoneReward> Cards = new List<SecretZoneReward>();
    }

    /// <summary>
    /// What a role drew today and in this round of each activity.
    /// </summary>
    public class LotteryState
    {
        public DateTime Day = DateTime.Today;
        public int RouletteTimes, RoulettePoints, Luck;
        public int SecretZoneTimes;
        /// <summary>The secret zone's cards in this round, shuffled at the first open and at each reset.</summary>
        public List<SecretZoneCard> Cards = new List<SecretZoneCard>();
        /// <summary>The puzzle's pieces scraped, by page, and the pages whose reward was given.</summary>
        public Dictionary<int, HashSet<int>> Scraped = new Dictionary<int, HashSet<int>>();
        public HashSet<int> PagesDone = new HashSet<int>();
    }

    /// <summary>A lucky treasure's round: the codes sold, each with its buyer.</summary>
    public class IndianaRound
    {
        public int Turn = 1;
        public List<KeyValuePair<string, World.Role>> Codes = new List<KeyValuePair<string, World.Role>>();
    }

    public static class LotteryHandlers
    {
        private static readonly Random s_Random = new Random();

        /// <summary>The last draws of the roulette and of the secret zone, every role's, newest last.</summary>
        public static readonly List<RouletteDrawRecord> RouletteRecords = new List<RouletteDrawRecord>();
        public static readonly List<RouletteDrawRecord> SecretZoneRecords = new List<RouletteDrawRecord>();

        /// <summary>The lucky treasures' rounds by entry id, and the announcements of the rounds drawn.</summary>
        public static readonly Dictionary<int, IndianaRound> IndianaRounds = new Dictionary<int, IndianaRound>();
        public static readonly List<IndianaAnnouncementItem> IndianaAnnouncements = new List<IndianaAnnouncementItem>();
        private static int s_NextCode = 10000001;

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_ROULETTE_OPEN_UI_REQ] = (server, conn, body) =>
            {
                if (((PlayerActivityRouletteOpenUIReq)body).OpCode == 1)
                {
                    conn.Send(RouletteState(conn.Role));
                }
            };
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_Roulette_Draw_REQ] = RouletteDraw;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_REQ] = (server, conn, body) =>
            {
                RouletteConfig roulette = ActivityHandlers.Config.Roulette;
                conn.Send(new PlayerActivityRouletteOpenExchangeUIRsp
                {
                    activityId = ((PlayerActivityRouletteOpenExchangeUIReq)body).activityId, roulettePoints = State(conn.Role).RoulettePoints,
                    itemList = roulette.Exchange, roulettePointList = roulette.ExchangePoints,
                });
            };
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_Roulette_Exchange_REQ] = RouletteExchange;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_SCRAPE_OPEN_UI_REQ] = (server, conn, body) =>
            {
                PlayerActivityScrapeOpenUIRsp rsp = new PlayerActivityScrapeOpenUIRsp { activityId = ((PlayerActivityScrapeOpenUIReq)body).activityId };
                foreach (int page in ActivityHandlers.Config.ScrapePages.Keys)
                {
                    rsp.scrapeData[page] = Page(conn.Role, page);
                }
                conn.Send(rsp);
            };
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_SCRAPE_ACTION_REQ] = Scrape;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_SECRET_ZONE_OPEN_UI_REQ] = (server, conn, body) =>
            {
                if (((PlayerActivitySecretZoneOpenUIReq)body).OpCode == 1)
                {
                    SendSecretZone(conn.Role, true);
                }
            };
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Draw_REQ] = SecretZoneDraw;
            Handlers.Map[ProtoID.CMD_PLAYER_ACTIVITY_SecretZone_Reset_REQ] = SecretZoneReset;
            Handlers.Map[ProtoID.CMD_PLAYER_INDIANA_LIST_REQ] = (server, conn, body) => conn.Send(IndianaList(conn.Role));
            Handlers.Map[ProtoID.CMD_PLAYER_INDIANA_REQ] = IndianaBuy;
            Handlers.Map[ProtoID.CMD_PLAYER_INDIANA_RESULT_QUERY_REQ] = IndianaResult;
            Handlers.Map[ProtoID.CMD_PLAYER_INDIANA_RESULT_RECORD_REQ] = (server, conn, body) => conn.Send(IndianaRecords(conn.Role));
            Handlers.Map[ProtoID.CMD_GET_LOTTERY_REWARD_ITEM_LIST_REQ] = LotteryPrizes;
            // the treasure's window closed: nothing the stand-in keeps depends on it
            Handlers.Map[ProtoID.CMD_PLAYER_INDIANA_CLIENT_CLOSE_UI] = (server, conn, body) => { };
        }

        /// <summary>The role's draws, begun anew each day.</summary>
        public static LotteryState State(World.Role role)
        {
            LotteryState state = role.Part<LotteryState>();
            if (state.Day != DateTime.Today)
            {
                state.Day = DateTime.Today;
                state.RouletteTimes = 0;
                state.SecretZoneTimes = 0;
            }
            return state;
        }

        private static void Record(List<RouletteDrawRecord> records, World.Role role, ItemAddInfo item)
        {
            records.Add(new RouletteDrawRecord
            {
                roleId = role.RoleId, roleName = role.Name, createTime = DateTime.Now, itemId = item.itemId, itemCount = item.itemCount,
                itemDuration = item.itemDuration, recordId = (ulong)records.Count + 1,
            });
            if (records.Count > 30)
            {
                records.RemoveAt(0);
            }
        }

        #region Roulette

        public static PlayerActivityRouletteStateNtf RouletteState(World.Role role)
        {
            RouletteConfig roulette = ActivityHandlers.Config.Roulette;
            LotteryState state = State(role);
            ActivityStaticData activity = ActivityHandlers.Activity(ACTIVITY_TYPE.Roulette);
            PlayerActivityRouletteStateNtf ntf = new PlayerActivityRouletteStateNtf
            {
                activityId = activity != null ? activity.ActivityId : 0, state = 1, version = roulette.Version, serverTime = DateTime.Now,
                resetTime = DateTime.Today.AddDays(1), rouletteCoinNumber = ItemBagHandlers.Count(role, roulette.ItemId),
                roulettePoints = state.RoulettePoints, luckyPoints = Math.Min(state.Luck, 100), drawRecords = new List<RouletteDrawRecord>(RouletteRecords),
                rouletteItemId = roulette.ItemId, roulettePointsBonus = roulette.PointsPerDraw, rouletteTimes = state.RouletteTimes,
                enabled1 = 1, enabled10 = 1, rouletteMaxTimes = roulette.MaxTimes,
            };
            for (int i = 0; i < roulette.Slots.Count; i++)
            {
                ntf.lootSlots[i + 1] = roulette.Slots[i];
            }
            return ntf;
        }

        /// <summary>
        /// The big prizes the mall recommendation shows: the items (game resources aside) of the roulette's special slots
        /// and of the secret zone's quality 1 cards, each once, the same for both sexes, with the two activities' ids.
        /// </summary>
        private static void LotteryPrizes(Server server, Connection conn, ProtoBody body)
        {
            List<Protocols.ActivityRewardItem> roulette = Prizes(ActivityHandlers.Config.Roulette.Slots.Where((item, i) => Special(i + 1)));
            List<Protocols.ActivityRewardItem> secretZone = Prizes(ActivityHandlers.Config.SecretZone.Cards.Where(card => card.quality == 1));
            ActivityStaticData rouletteActivity = ActivityHandlers.Activity(ACTIVITY_TYPE.Roulette);
            ActivityStaticData secretZoneActivity = ActivityHandlers.Activity(ACTIVITY_TYPE.SecretZone);
            conn.Send(new GetLotteryRewardItemListRsp
            {
                error = ErrorID.Success, RouletteMaleRewardItemList = roulette, RouletteFemaleRewardItemList = roulette,
                SecretZoneMaleRewardItemList = secretZone, SecretZoneFemaleRewardItemList = secretZone,
                activityRouletteID = rouletteActivity == null ? 0 : rouletteActivity.ActivityId,
                activitySecretZoneID = secretZoneActivity == null ? 0 : secretZoneActivity.ActivityId,
            });
        }

        private static List<Protocols.ActivityRewardItem> Prizes(IEnumerable<ItemAddInfo> items)
        {
            return items.Where(item => !item.IsGameRes()).Select(item => item.itemId).Distinct()
                .Select(itemId => new Protocols.ActivityRewardItem { itemID = itemId }).ToList();
        }

        /// <summary>
        /// The slots a draw may stop at, as the window turns (1-based): the special ones (4, 8, 13, 16) always, the VIP
        /// ones (6, 14 from VIP 1; 3, 11 from VIP 3) for a VIP of that level, the others until the luck is full.
        /// </summary>
        private static List<int> Slots(World.Role role, int luck)
        {
            bool vip = role.Long("IsVIP") != 0;
            long level = role.Long("VIPLevel");
            List<int> slots = new List<int>();
            for (int slot = 1; slot <= 16; slot++)
            {
                bool special = Special(slot);
                bool vip1 = slot == 6 || slot == 14, vip3 = slot == 3 || slot == 11;
                if (special || (vip1 && vip) || (vip3 && vip && level >= 3) || (!vip1 && !vip3 && luck < 100))
                {
                    slots.Add(slot);
                }
            }
            return slots;
        }

        /// <summary>Whether the roulette's slot (1-based) is a special one (4, 8, 13, 16).</summary>
        private static bool Special(int slot)
        {
            return slot == 4 || slot == 8 || slot == 13 || slot == 16;
        }

        /// <summary>
        /// Draws once or ten times, a coin each, while the activity is open and the day's draws last; each draw gives
        /// its slot's item, points and luck (full luck draws among the special slots, then starts again).
        /// </summary>
        private static void RouletteDraw(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityRouletteDrawReq req = (PlayerActivityRouletteDrawReq)body;
            RouletteConfig roulette = ActivityHandlers.Config.Roulette;
            World.Role role = conn.Role;
            PlayerActivityRouletteDrawRsp rsp = new PlayerActivityRouletteDrawRsp { activityId = req.activityId, drawType = req.drawType };
            LotteryState state = role == null ? null : State(role);
            if (role == null || !ActivityHandlers.IsOpen(req.activityId, role) || req.version != roulette.Version || (req.drawType != 1 && req.drawType != 10)
                || state.RouletteTimes + req.drawType > roulette.MaxTimes || roulette.Slots.Count != 16)
            {
                rsp.errCode = ErrorID.StateIsNotValid;
            }
            else if (!ItemBagHandlers.Take(role, roulette.ItemId, req.drawType))
            {
                rsp.errCode = ErrorID.ItemNotEnough;
            }
            else
            {
                for (int i = 0; i < req.drawType; i++)
                {
                    List<int> slots = Slots(role, state.Luck);
                    int slot = slots[s_Random.Next(slots.Count)];
                    state.Luck = state.Luck >= 100 ? 0 : state.Luck + roulette.LuckPerDraw;
                    ItemAddInfo item = roulette.Slots[slot - 1];
                    rsp.reward_slots.Add(slot);
                    rsp.rewards.Add(new ItemAddInfo { itemId = item.itemId, itemCount = item.itemCount, itemDuration = item.itemDuration });
                    Record(RouletteRecords, role, item);
                }
                state.RouletteTimes += req.drawType;
                state.RoulettePoints += roulette.PointsPerDraw * req.drawType;
                ItemBagHandlers.Give(role, EItemActionSrc.Roulette, rsp.rewards);
                rsp.errCode = ErrorID.Success;
            }
            conn.Send(rsp);
            if (role != null)
            {
                conn.Send(RouletteState(role));
            }
        }

        /// <summary>
        /// Exchanges points for the exchange's item of that index.
        /// </summary>
        private static void RouletteExchange(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityRouletteExchangeReq req = (PlayerActivityRouletteExchangeReq)body;
            RouletteConfig roulette = ActivityHandlers.Config.Roulette;
            PlayerActivityRouletteExchangeRsp rsp = new PlayerActivityRouletteExchangeRsp { activityId = req.activityId, index = req.index, errCode = ErrorID.StateIsNotValid };
            World.Role role = conn.Role;
            if (role != null && ActivityHandlers.IsOpen(req.activityId, role) && req.index >= 0 && req.index < roulette.Exchange.Count
                && State(role).RoulettePoints >= roulette.ExchangePoints[req.index])
            {
                State(role).RoulettePoints -= roulette.ExchangePoints[req.index];
                ItemAddInfo item = roulette.Exchange[req.index];
                ItemBagHandlers.Give(role, EItemActionSrc.RouletteExchange, new List<ItemAddInfo> { new ItemAddInfo { itemId = item.itemId, itemCount = item.itemCount, itemDuration = item.itemDuration } });
                rsp.errCode = ErrorID.Success;
            }
            conn.Send(rsp);
            if (role != null)
            {
                conn.Send(RouletteState(role));
            }
        }

        #endregion

        #region Scrape puzzle

        /// <summary>A page of the puzzle as the role has scraped it.</summary>
        private static ScrapePageData Page(World.Role role, int page)
        {
            ScrapePageData conf = ActivityHandlers.Config.ScrapePages[page];
            LotteryState state = State(role);
            HashSet<int> scraped;
            if (!state.Scraped.TryGetValue(page, out scraped))
            {
                scraped = new HashSet<int>();
                state.Scraped.Add(page, scraped);
            }
            return new ScrapePageData
            {
                reward = conf.reward, RankNum = conf.RankNum, CostItemId = conf.CostItemId, CostItemNum = conf.CostItemNum,
                complate = scraped.Count >= conf.RankNum, alreadyScrapeRankeIndex = new HashSet<int>(scraped),
                BigIconName = conf.BigIconName, BigIconPath = conf.BigIconPath,
            };
        }

        /// <summary>
        /// Scrapes one piece of a page, or as many as the role's brushes pay for; the page's reward comes with its last
        /// piece.
        /// </summary>
        private static void Scrape(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivityScrapeActionReq req = (PlayerActivityScrapeActionReq)body;
            World.Role role = conn.Role;
            PlayerActivityScrapeActionRsp rsp = new PlayerActivityScrapeActionRsp { activityId = req.activityId, pageIndex = req.pageIndex, opKind = req.opKind, opCodeRsp = ErrorID.StateIsNotValid };
            ScrapePageData conf;
            if (role != null && ActivityHandlers.IsOpen(req.activityId, role) && ActivityHandlers.Config.ScrapePages.TryGetValue(req.pageIndex, out conf))
            {
                HashSet<int> scraped = State(role).Scraped[req.pageIndex];
                List<int> left = Enumerable.Range(0, conf.RankNum).Where(i => !scraped.Contains(i)).ToList();
                List<int> pieces = req.opKind == EScrapeOp.SCRAPE_OP_ONE ? left.Where(i => i == req.opPos).ToList()
                    : left.Take(conf.CostItemNum > 0 ? ItemBagHandlers.Count(role, conf.CostItemId) / conf.CostItemNum : left.Count).ToList();
                if (pieces.Count == 0)
                {
                    rsp.opCodeRsp = ErrorID.StateIsNotValid;
                }
                else if (!ItemBagHandlers.Take(role, conf.CostItemId, conf.CostItemNum * pieces.Count))
                {
                    rsp.opCodeRsp = ErrorID.ItemNotEnough;
                }
                else
                {
                    scraped.UnionWith(pieces);
                    if (scraped.Count >= conf.RankNum && State(role).PagesDone.Add(req.pageIndex))
                    {
                        ItemBagHandlers.Give(role, EItemActionSrc.Reward, conf.reward.Select(i => new ItemAddInfo { itemId = i.itemId, itemCount = i.itemCount, itemDuration = i.itemDuration }).ToList());
                    }
                    rsp.opCodeRsp = ErrorID.ActiveScrapeLotteryRespCodeSeccussed;
                }
                rsp.pageData = Page(role, req.pageIndex);
            }
            conn.Send(rsp);
        }

        #endregion

        #region Secret zone

        /// <summary>The role's cards of this round, dealt anew in shuffled order when it has none.</summary>
        private static List<SecretZoneCard> Cards(World.Role role)
        {
            LotteryState state = State(role);
            if (state.Cards.Count == 0)
            {
                state.Cards = ActivityHandlers.Config.SecretZone.Cards.OrderBy(c => s_Random.Next())
                    .Select(c => new SecretZoneCard { cardItem = new ItemAddInfo { itemId = c.itemId, itemCount = c.itemCount, itemDuration = c.itemDuration }, quality = c.quality })
                    .ToList();
            }
            return state.Cards;
        }

        /// <summary>
        /// The cards (when the window opens or they are dealt anew: the window turns the cards it opens itself), the big
        /// rewards and the records.
        /// </summary>
        private static void SendSecretZone(World.Role role, bool cards)
        {
            SecretZoneConfig zone = ActivityHandlers.Config.SecretZone;
            ActivityStaticData activity = ActivityHandlers.Activity(ACTIVITY_TYPE.SecretZone);
            int activityId = activity != null ? activity.ActivityId : 0;
            if (cards)
            {
                role.Conn.Send(new PlayerActivitySecretZoneStateNtf
                {
                    activityId = activityId, state = 1, cards = Cards(role), leftDrawTimes = zone.MaxTimes - State(role).SecretZoneTimes,
                    SecretZoneItemId = zone.ItemId, ResetMoneyType = zone.ResetItemId, ResetMoneyCount = zone.ResetCount,
                    secretZoneTimes = State(role).SecretZoneTimes, secretZoneMaxTimes = zone.MaxTimes,
                });
            }
            role.Conn.Send(new PlayerActivitySecretZoneState1Ntf
            {
                activityId = activityId, rewardsPreview = zone.Cards.Where(c => c.quality == 1).ToList(), serverTime = DateTime.Now,
                resetTime = DateTime.Today.AddDays(1), drawRecords = new List<RouletteDrawRecord>(SecretZoneRecords),
            });
        }

        /// <summary>
        /// Opens the card of that index (draw type 1; the first unopened one when that card is open, as "Draw all" with
        /// one key names card 0), or as many unopened cards as the draw type says, a key each: each gives its item.
        /// </summary>
        private static void SecretZoneDraw(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivitySecretZoneDrawReq req = (PlayerActivitySecretZoneDrawReq)body;
            SecretZoneConfig zone = ActivityHandlers.Config.SecretZone;
            World.Role role = conn.Role;
            PlayerActivitySecretZoneDrawRsp rsp = new PlayerActivitySecretZoneDrawRsp { activityId = req.activityId, drawType = req.drawType, errCode = ErrorID.StateIsNotValid };
            if (role != null && ActivityHandlers.IsOpen(req.activityId, role))
            {
                List<SecretZoneCard> cards = Cards(role);
                List<int> unopened = Enumerable.Range(0, cards.Count).Where(i => cards[i].opened == 0).ToList();
                List<int> indexes = req.drawType != 1 ? unopened.Take(req.drawType).ToList()
                    : req.cardIndex < 0 || req.cardIndex >= cards.Count ? new List<int>()
                    : unopened.Contains(req.cardIndex) ? new List<int> { req.cardIndex } : unopened.Take(1).ToList();
                if (indexes.Count == 0 || State(role).SecretZoneTimes + indexes.Count > zone.MaxTimes)
                {
                    rsp.errCode = ErrorID.StateIsNotValid;
                }
                else if (!ItemBagHandlers.Take(role, zone.ItemId, indexes.Count))
                {
                    rsp.errCode = ErrorID.ItemNotEnough;
                }
                else
                {
                    State(role).SecretZoneTimes += indexes.Count;
                    rsp.cardIndexList = indexes;
                    foreach (int i in indexes)
                    {
                        cards[i].opened = 1;
                        rsp.cards.Add(cards[i]);
                        Record(SecretZoneRecords, role, cards[i].cardItem);
                    }
                    ItemBagHandlers.Give(role, EItemActionSrc.Reward, rsp.cards.Select(c => c.cardItem).ToList());
                    rsp.errCode = ErrorID.Success;
                }
                rsp.leftDrawTimes = zone.MaxTimes - State(role).SecretZoneTimes;
            }
            conn.Send(rsp);
            if (role != null && rsp.errCode == ErrorID.Success)
            {
                SendSecretZone(role, false);
            }
        }

        /// <summary>
        /// Deals the cards anew: free when all are open, else for the reset's price.
        /// </summary>
        private static void SecretZoneReset(Server server, Connection conn, ProtoBody body)
        {
            PlayerActivitySecretZoneResetReq req = (PlayerActivitySecretZoneResetReq)body;
            SecretZoneConfig zone = ActivityHandlers.Config.SecretZone;
            World.Role role = conn.Role;
            PlayerActivitySecretZoneResetRsp rsp = new PlayerActivitySecretZoneResetRsp { activityId = req.activityId, errCode = ErrorID.StateIsNotValid };
            if (role != null && ActivityHandlers.IsOpen(req.activityId, role))
            {
                bool free = Cards(role).All(c => c.opened != 0);
                if (free || ItemBagHandlers.Pay(role, zone.ResetItemId == (int)GameResourceTypes.CurrencyG ? EPayType.CurrencyG : EPayType.CurrencyM, zone.ResetCount))
                {
                    State(role).Cards.Clear();
                    rsp.errCode = ErrorID.Success;
                }
                else
                {
                    rsp.errCode = ErrorID.NotEnoughCurrencyM;
                }
            }
            conn.Send(rsp);
            if (rsp.errCode == ErrorID.Success)
            {
                SendSecretZone(role, true);
            }
        }

        #endregion

        #region Lucky treasure

        /// <summary>The treasures (indiana rows of the game's static data), each with its round and the role's codes in it.</summary>
        public static PlayerIndianaListNtf IndianaList(World.Role role)
        {
            PlayerIndianaListNtf ntf = new PlayerIndianaListNtf { IsClosed = !ActivityHandlers.IsOpen((ActivityHandlers.Activity(ACTIVITY_TYPE.Indiana) ?? new ActivityStaticData()).ActivityId, role) };
            foreach (IndianaItemEntry entry in ActivityHandlers.GameData.GetDataEnumerator<IndianaItemEntry>())
            {
                ntf.IndianaList[entry.Id] = IndianaItem(entry, role);
            }
            return ntf;
        }

        private static IndianaRound Round(int entryId)
        {
            IndianaRound round;
            if (!IndianaRounds.TryGetValue(entryId, out round))
            {
                round = new IndianaRound();
                IndianaRounds.Add(entryId, round);
            }
            return round;
        }

        private static IndianaItem IndianaItem(IndianaItemEntry entry, World.Role role)
        {
            IndianaRound round = Round(entry.Id);
            return new IndianaItem
            {
                entryId = entry.Id, turn = round.Turn, count = round.Codes.Count, myCodeNum = round.Codes.Count(c => c.Value == role),
                state = round.Turn > entry.TurnNum ? EIndianaState.Completed : EIndianaState.NotCompleted,
            };
        }

        /// <summary>
        /// Sells codes of a treasure's round in M coins (the server settings' price a code of its kind), at most those
        /// left; every role on line hears of it. The round's last code draws the winning code: its buyer gets the
        /// treasure, and the next round begins.
        /// </summary>
        private static void IndianaBuy(Server server, Connection conn, ProtoBody body)
        {
            PlayerIndianaReq req = (PlayerIndianaReq)body;
            World.Role role = conn.Role;
            PlayerIndianaRsp rsp = new PlayerIndianaRsp { errorId = ErrorID.StateIsNotValid };
            IndianaItemEntry entry = ActivityHandlers.GameData.GetDataById<IndianaItemEntry>(req.entryId);
            IndianaSetting setting = WorldHandlers.Settings().activitySetting.indiana ?? new IndianaSetting();
            if (role == null || entry == null || IndianaList(role).IsClosed || Round(entry.Id).Turn > entry.TurnNum)
            {
                conn.Send(rsp);
                return;
            }
            IndianaRound round = Round(entry.Id);
            int count = Math.Min(req.isBuyAllLeft ? entry.CodeNum : req.count, entry.CodeNum - round.Codes.Count);
            if (count <= 0)
            {
                conn.Send(rsp);
                return;
            }
            if (!ItemBagHandlers.Pay(role, EPayType.CurrencyM, (long)count * (entry.Type == (int)EIndianaType.OneIndiana ? setting.OneIndianaCurrencyCount : setting.TenIndianaCurrencyCount)))
            {
                rsp.errorId = ErrorID.NotEnoughCurrencyM;
                conn.Send(rsp);
                return;
            }
            IndianaCodeBuyNtf bought = new IndianaCodeBuyNtf { EntryId = entry.Id, RoleName = role.Name, Sex = (ESex)role.Sex };
            for (int i = 0; i < count; i++)
            {
                string code = (s_NextCode++).ToString();
                round.Codes.Add(new KeyValuePair<string, World.Role>(code, role));
                bought.CodeList.Add(code);
            }
            rsp.errorId = ErrorID.Success;
            rsp.realBuyCount = count;
            conn.Send(rsp);
            foreach (World.Role other in server.World.OnlineRoles())
            {
                other.Conn.Send(bought);
            }
            if (round.Codes.Count >= entry.CodeNum)
            {
                KeyValuePair<string, World.Role> winner = round.Codes[s_Random.Next(round.Codes.Count)];
                World.Role lucky = winner.Value;
                string prize = lucky.Sex == (byte)ESex.Male ? entry.MaleItem : entry.FemaleItem;
                IndianaAnnouncements.Add(new IndianaAnnouncementItem
                {
                    dtPhase = DateTime.Now, turn = round.Turn, entryId = entry.Id, rewardRoleId = lucky.RoleId, rewardRoleName = lucky.Name, rewardItem = prize,
                });
                IndianaResults[entry.Id * 1000 + round.Turn] = new KeyValuePair<string, List<KeyValuePair<string, World.Role>>>(winner.Key, round.Codes);
                round.Codes = new List<KeyValuePair<string, World.Role>>();
                round.Turn++;
                List<ItemAddInfo> items = ActivityHandlers.Give(lucky, EItemActionSrc.Reward, prize, prize);
                if (lucky.Conn != null)
                {
                    lucky.Conn.Send(new IndianaOpenRewardNtf { itemList = items });
                    lucky.Conn.Send(new IndianaRewardableNtf());
                }
            }
            conn.Send(new IndianaItemUpdate { item = IndianaItem(entry, role) });
        }

        /// <summary>The drawn rounds by entry id * 1000 + turn: the winning code and every code with its buyer.</summary>
        public static readonly Dictionary<int, KeyValuePair<string, List<KeyValuePair<string, World.Role>>>> IndianaResults = new Dictionary<int, KeyValuePair<string, List<KeyValuePair<string, World.Role>>>>();

        /// <summary>A round's codes with their buyers (a drawn one's, else the running round's) and its winning code once drawn.</summary>
        private static List<KeyValuePair<string, World.Role>> RoundCodes(int entryId, int turn, out string winner)
        {
            KeyValuePair<string, List<KeyValuePair<string, World.Role>>> result;
            bool drawn = IndianaResults.TryGetValue(entryId * 1000 + turn, out result);
            winner = drawn ? result.Key : null;
            return drawn ? result.Value : Round(entryId).Codes;
        }

        /// <summary>
        /// The buyers of a round (the one running or one drawn) with their codes, and its winner once drawn.
        /// </summary>
        private static void IndianaResult(Server server, Connection conn, ProtoBody body)
        {
            PlayerIndianaResultQueryReq req = (PlayerIndianaResultQueryReq)body;
            PlayerIndianaResultQueryRsp rsp = new PlayerIndianaResultQueryRsp { errorId = ErrorID.Success, entryId = req.entryId, Turn = req.turn };
            string winner;
            List<KeyValuePair<string, World.Role>> codes = RoundCodes(req.entryId, req.turn, out winner);
            if (winner != null)
            {
                rsp.RewardCode = winner;
                rsp.RewardRoleId = codes.First(c => c.Key == winner).Value.RoleId;
            }
            foreach (IGrouping<World.Role, KeyValuePair<string, World.Role>> buyer in codes.GroupBy(c => c.Value))
            {
                rsp.playerList[buyer.Key.RoleId] = new IndianaPlayer
                {
                    roleId = buyer.Key.RoleId, name = buyer.Key.Name, Sex = (ESex)buyer.Key.Sex, level = (int)buyer.Key.Long("Level"),
                    vipLevel = (int)buyer.Key.Long("VIPLevel"), codeNum = buyer.Count(),
                };
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The records: the role's codes in each round it bought in (the running rounds' and the drawn ones', the winning
        /// code marked 1) with the round's treasure, and the announcements of the rounds drawn.
        /// </summary>
        private static PlayerMyIndianaRecordRsp IndianaRecords(World.Role role)
        {
            PlayerMyIndianaRecordRsp rsp = new PlayerMyIndianaRecordRsp { errorId = ErrorID.Success, announcementList = IndianaAnnouncements };
            foreach (IndianaItemEntry entry in ActivityHandlers.GameData.GetDataEnumerator<IndianaItemEntry>())
            {
                for (int turn = 1; turn <= Round(entry.Id).Turn; turn++)
                {
                    string winner;
                    List<KeyValuePair<string, int>> mine = RoundCodes(entry.Id, turn, out winner).Where(c => c.Value == role)
                        .Select(c => new KeyValuePair<string, int>(c.Key, c.Key == winner ? 1 : 0)).ToList();
                    if (mine.Count > 0)
                    {
                        IndianaAnnouncementItem drawn = IndianaAnnouncements.FirstOrDefault(a => a.entryId == entry.Id && a.turn == turn);
                        rsp.recordList.Add(new MyIndianaRecordItem
                        {
                            dtPhase = drawn != null ? drawn.dtPhase : DateTime.Now, turn = turn, records = mine,
                            item = role.Sex == (byte)ESex.Male ? entry.MaleItem : entry.FemaleItem,
                        });
                    }
                }
            }
            return rsp;
        }

        #endregion
    }
}
