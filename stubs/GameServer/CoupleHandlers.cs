// Part of the game server's plain stand-in (see Program.cs): couples. A role proposes to another with the apply item
// (the server settings' coupleSetting), the other agrees, refuses or ignores; a couple's two roles carry the attributes
// "LoverId" (the other's role id), "LoverName" and "CoupleId", and share one Couple (since when, oath, messages). A married
// couple (WeddingHandlers' ceremony) changes its oath for an item, one of it asks to divorce, which ends when its time is
// over unless its asker takes it back, or at once for an item; another role blesses a couple with items. The couple date is
// in CoupleDateHandlers below.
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
    /// A couple: its two roles, since when, the oath of the proposal and its messages (newest first).
    /// </summary>
    public class Couple
    {
        public ulong Id;
        public World.Role Male, Female;
        public DateTime Since = DateTime.Now;
        public string Oath = string.Empty;
        public CoupleState State = CoupleState.InLove;
        /// <summary>When the wedding's ceremony married them (WeddingHandlers).</summary>
        public DateTime Wedded;
        /// <summary>The blessing other roles gave it (one an item).</summary>
        public uint Blessing;
        /// <summary>A divorce asked for: who asked, when it ends, how often its askers took one back.</summary>
        public ulong DivorceAsker;
        public DateTime DivorceEnds;
        public int DivorcesTakenBack;
        public List<Protocols.CoupleMsgItem> Messages = new List<Protocols.CoupleMsgItem>();

        public World.Role Lover(World.Role role)
        {
            return role == Male ? Female : Male;
        }
    }

    /// <summary>
    /// A role's couple (null when single), the last couple it had that ended (broken up or divorced) and the proposals
    /// waiting for its answer, by proposer, with their oaths.
    /// </summary>
    public class CoupleRole
    {
        public Couple Couple, Ended;
        public Dictionary<ulong, string> Proposals = new Dictionary<ulong, string>();
    }

    public static class CoupleHandlers
    {
        private static ulong s_NextCoupleId = 1;
        private static ulong s_NextMsgId = 1;
        /// <summary>How long a divorce asked for waits before it ends, in seconds.</summary>
        public const int DivorceSeconds = 3 * 24 * 3600;
        private static readonly List<Couple> s_Divorcing = new List<Couple>();

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_REQ] = Apply;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_ANSWER_APPLYFOR_COUPLE_REQ] = Answer;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_BREAKUP_COUPLE_REQ] = BreakUp;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_GET_COUPLE_INFO_REQ] = (server, conn, body) => conn.Send(Info(Find(server, ((PlayerGetCoupleInfoReq)body).playerId)));
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_REQ] = SendMessage;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_GET_COUPLE_MESSAGEINFO_REQ] = Messages;
            Handlers.Map[ProtoID.CMD_WEDDING_PLAYER_BREAKUP_MARRY_REQ] = Divorce;
            Handlers.Map[ProtoID.CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_REQ] = TakeDivorceBack;
            Handlers.Map[ProtoID.CMD_PLAYER_BREAK_UP_MARRY_NOW_REQ] = DivorceNow;
            Handlers.Map[ProtoID.CMD_WEDDING_PLAYER_CHANGE_OATH_REQ] = ChangeOath;
            Handlers.Map[ProtoID.CMD_WEDDING_PLAYER_BLESS_FOR_COUPLE_REQ] = Bless;
            Handlers.Ticks.Add(server =>
            {
                foreach (Couple couple in s_Divorcing.Where(c => DateTime.Now >= c.DivorceEnds).ToList())
                {
                    Divorced(couple, couple.Male.RoleId == couple.DivorceAsker ? couple.Male : couple.Female);
                }
            });
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                if (Of(role) != null)
                {
                    conn.Send(new PlayerUpdateCoupleInfoNtf { rsp = Info(role) });
                }
            });
        }

        public static Couple Of(World.Role role)
        {
            return role == null ? null : role.Part<CoupleRole>().Couple;
        }

        public static World.Role Find(Server server, ulong id)
        {
            World.Role role;
            server.World.Roles.TryGetValue(id, out role);
            return role;
        }

        private static void Send(World.Role role, ProtoBody body)
        {
            if (role.Conn != null)
            {
                role.Conn.Send(body);
            }
        }

        private static CoupleSetting Setting()
        {
            return WorldHandlers.Settings().coupleSetting ?? new CoupleSetting();
        }

        /// <summary>
        /// A proposal: both of level, of other sexes and single, the target on line, taking proposals (its setting
        /// ApplyForCouple on) and not asked already; it takes the apply item and waits for the target's answer, who
        /// hears of it at once.
        /// </summary>
        private static void Apply(Server server, Connection conn, ProtoBody body)
        {
            PlayerApplyForCoupleReq req = (PlayerApplyForCoupleReq)body;
            World.Role role = conn.Role;
            World.Role target = Find(server, req.targerPlayerId);
            CoupleSetting setting = Setting();
            PlayerApplyForCoupleRsp rsp = new PlayerApplyForCoupleRsp { targerPlayerId = req.targerPlayerId, targerPlayerName = target == null ? string.Empty : target.Name, oath = req.oath };
            if (role == null || target == null || target == role || target.Conn == null)
            {
                rsp.errorCode = ErrorID.Couple_PlayerOffline;
            }
            else if (role.Sex == target.Sex)
            {
                rsp.errorCode = ErrorID.Couple_SameSex;
            }
            else if (role.Long("Level") < setting.coupleForPlayerLevel)
            {
                rsp.errorCode = ErrorID.Couple_NotReachLevel;
            }
            else if (target.Long("Level") < setting.coupleForPlayerLevel)
            {
                rsp.errorCode = ErrorID.Couple_TargetNotReachLevel;
            }
            else if (Of(role) != null)
            {
                rsp.errorCode = ErrorID.Couple_NotSingle;
            }
            else if (Of(target) != null)
            {
                rsp.errorCode = ErrorID.Couple_TargetNotSingle;
            }
            else if (!target.Part<RoleSettings>().Switches.TryGetValue((byte)EPlayerSettingType.ApplyForCouple, out byte open) || open == 0)
            {
                rsp.errorCode = ErrorID.Couple_PlayerSettingRefuse;
            }
            else if (string.IsNullOrWhiteSpace(req.oath))
            {
                rsp.errorCode = ErrorID.Couple_OathInvalid;
            }
            else if (target.Part<CoupleRole>().Proposals.ContainsKey(role.RoleId))
            {
                rsp.errorCode = ErrorID.Couple_AlreadyApply;
            }
            else if (!ItemBagHandlers.Take(role, setting.applyCoupleItemId, Math.Max(1, setting.applyCoupleItemCount)))
            {
                rsp.errorCode = ErrorID.ItemNotEnough;
            }
            else
            {
                target.Part<CoupleRole>().Proposals[role.RoleId] = req.oath;
                target.Conn.Send(new PlayerApplyForCoupleNtf { applyPlayerId = role.RoleId, applyPlayerName = role.Name, oath = req.oath });
                return;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The answer to a proposal waiting: agreeing makes the two a couple (when both are still single) and tells
        /// both; refusing tells the proposer; ignoring drops it.
        /// </summary>
        private static void Answer(Server server, Connection conn, ProtoBody body)
        {
            PlayerAnswerApplyForCoupleReq req = (PlayerAnswerApplyForCoupleReq)body;
            World.Role role = conn.Role;
            World.Role proposer = Find(server, req.applyPlayerId);
            string oath;
            if (role == null || proposer == null || !role.Part<CoupleRole>().Proposals.TryGetValue(proposer.RoleId, out oath))
            {
                conn.Send(new PlayerAnswerApplyForCoupleRsp { errorCode = ErrorID.StateIsNotValid, applyPlayerName = proposer == null ? string.Empty : proposer.Name });
                return;
            }
            role.Part<CoupleRole>().Proposals.Remove(proposer.RoleId);
            PlayerApplyForCoupleRsp told = new PlayerApplyForCoupleRsp { targerPlayerId = role.RoleId, targerPlayerName = role.Name, oath = oath };
            if (req.answerType == EAnswerType.Ignore)
            {
                return;
            }
            if (req.answerType == EAnswerType.Refuse)
            {
                told.errorCode = ErrorID.Couple_TargetRefuse;
                Send(proposer, told);
                return;
            }
            if (Of(role) != null || Of(proposer) != null)
            {
                conn.Send(new PlayerAnswerApplyForCoupleRsp { errorCode = ErrorID.Couple_NotSingle, applyPlayerName = proposer.Name });
                return;
            }
            Couple couple = new Couple { Id = s_NextCoupleId++, Oath = oath };
            couple.Male = role.Sex == (byte)ESex.Male ? role : proposer;
            couple.Female = couple.Male == role ? proposer : role;
            couple.Messages.Insert(0, Message(proposer, role, oath, CoupleMsgType.StartLove));
            foreach (World.Role one in new[] { role, proposer })
            {
                one.Part<CoupleRole>().Couple = couple;
                one.Attrs["LoverId"] = couple.Lover(one).RoleId;
                one.Attrs["CoupleId"] = couple.Id;
                one.Attrs["LoverName"] = couple.Lover(one).Name;
                one.SendAttrs("LoverId", "CoupleId", "LoverName");
                AchievementHandlers.Act(one, "Couple");
            }
            conn.Send(new PlayerAnswerApplyForCoupleRsp { errorCode = ErrorID.Success, applyPlayerName = proposer.Name });
            Send(proposer, told);
        }

        private static Protocols.CoupleMsgItem Message(World.Role sender, World.Role receiver, string text, CoupleMsgType type)
        {
            return new Protocols.CoupleMsgItem
            {
                MsgId = s_NextMsgId++, SenderId = sender.RoleId, SenderName = sender.Name, Msg = text, SendDate = DateTime.Now,
                MsgType = (byte)type, ReceivePlayerId = receiver.RoleId, ReceivePlayerName = receiver.Name,
            };
        }

        /// <summary>
        /// Ends the role's couple: both are single again (their attributes 0), each told with the break-up message.
        /// </summary>
        private static void BreakUp(Server server, Connection conn, ProtoBody body)
        {
            Couple couple = Of(conn.Role);
            if (couple == null)
            {
                conn.Send(new PlayerBreakUpCoupleRsp { errorCode = ErrorID.StateIsNotValid });
                return;
            }
            World.Role lover = couple.Lover(conn.Role);
            Protocols.CoupleMsgItem msg = Message(conn.Role, lover, string.Empty, CoupleMsgType.BreakUp);
            couple.Messages.Insert(0, msg);
            couple.State = CoupleState.BrokeUp;
            Single(conn.Role);
            Single(lover);
            conn.Send(new PlayerBreakUpCoupleRsp { errorCode = ErrorID.Success, coupleMessage = msg });
            Send(lover, new PlayerBreakUpCoupleNtf { errorCode = ErrorID.Success, coupleMessage = msg });
        }

        /// <summary>The role is single again: no couple (the one that ended kept), its couple attributes 0.</summary>
        private static void Single(World.Role one)
        {
            one.Part<CoupleRole>().Ended = one.Part<CoupleRole>().Couple;
            one.Part<CoupleRole>().Couple = null;
            one.Attrs["LoverId"] = 0UL;
            one.Attrs["CoupleId"] = 0UL;
            one.Attrs["LoverName"] = string.Empty;
            one.SendAttrs("LoverId", "CoupleId", "LoverName");
        }

        /// <summary>
        /// One of a married couple asks to divorce: the couple is divorcing, the asker told how long it waits, the lover
        /// told of it.
        /// </summary>
        private static void Divorce(Server server, Connection conn, ProtoBody body)
        {
            Couple couple = Of(conn.Role);
            PlayerBreakUpMarryRsp rsp = new PlayerBreakUpMarryRsp { rsp = new PlayerBreakUpCoupleRsp { errorCode = ErrorID.StateIsNotValid } };
            if (couple != null && couple.State == CoupleState.Married)
            {
                couple.State = CoupleState.Divorcing;
                couple.DivorceAsker = conn.Role.RoleId;
                couple.DivorceEnds = DateTime.Now.AddSeconds(DivorceSeconds);
                s_Divorcing.Add(couple);
                rsp.rsp.errorCode = ErrorID.Success;
                rsp.breakUpMarryCountDown = DivorceSeconds;
                Send(couple.Lover(conn.Role), new PlayerBreakingUpMarryNtf { countDown = DivorceSeconds });
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The divorce's asker takes it back while it waits, as often as the settings' gobackDivorceTimes: married
        /// again, the lover told.
        /// </summary>
        private static void TakeDivorceBack(Server server, Connection conn, ProtoBody body)
        {
            Couple couple = Of(conn.Role);
            if (couple == null || couple.State != CoupleState.Divorcing || couple.DivorceAsker != conn.Role.RoleId || couple.DivorcesTakenBack >= Setting().gobackDivorceTimes)
            {
                conn.Send(new PlayerGoBackBreakUpMarryRsp { errorCode = ErrorID.StateIsNotValid });
                return;
            }
            couple.State = CoupleState.Married;
            couple.DivorcesTakenBack++;
            s_Divorcing.Remove(couple);
            conn.Send(new PlayerGoBackBreakUpMarryRsp { errorCode = ErrorID.Success });
            Send(couple.Lover(conn.Role), new PlayerGoBackBreakUpMarryNtf { gobackMarrayPlayerId = conn.Role.RoleId, gobackMarrayPlayerName = conn.Role.Name });
        }

        /// <summary>Either of a divorcing couple ends the divorce at once for the settings' breakUpMarry item.</summary>
        private static void DivorceNow(Server server, Connection conn, ProtoBody body)
        {
            Couple couple = Of(conn.Role);
            CoupleSetting setting = Setting();
            ErrorID error = couple == null || couple.State != CoupleState.Divorcing ? ErrorID.StateIsNotValid
                : !ItemBagHandlers.Take(conn.Role, setting.breakUpMarryItemId, Math.Max(1, setting.breakUpMarryItemCount)) ? ErrorID.ItemNotEnough : ErrorID.Success;
            if (error != ErrorID.Success)
            {
                conn.Send(new PlayerBreakUpMarryNowFailRsp { errorCode = error });
                return;
            }
            Divorced(couple, conn.Role);
        }

        /// <summary>
        /// The divorce ends: both are single and no longer married, each told with the divorce's message, which has no
        /// text, as the break-up's (the views write "[asker&lover]").
        /// </summary>
        private static void Divorced(Couple couple, World.Role asker)
        {
            Protocols.CoupleMsgItem msg = Message(asker, couple.Lover(asker), string.Empty, CoupleMsgType.BreakUpMarry);
            couple.Messages.Insert(0, msg);
            couple.State = CoupleState.Divorced;
            s_Divorcing.Remove(couple);
            foreach (World.Role one in new[] { couple.Male, couple.Female })
            {
                Single(one);
                one.Attrs["IsMarried"] = (byte)0;
                one.SendAttrs("IsMarried");
                Send(one, new PlayerBreakUpMarryNtf { ntf = new PlayerBreakUpCoupleNtf { errorCode = ErrorID.Success, coupleMessage = msg } });
            }
        }

        /// <summary>
        /// One of a married couple changes its oath for the settings' changeOath item: the couple's oath for both, the
        /// lover's board updated.
        /// </summary>
        private static void ChangeOath(Server server, Connection conn, ProtoBody body)
        {
            string oath = ((PlayerChangeOathReq)body).oath;
            Couple couple = Of(conn.Role);
            CoupleSetting setting = Setting();
            PlayerChangeOathRsp rsp = new PlayerChangeOathRsp { errorCode = ErrorID.StateIsNotValid, oath = couple == null ? string.Empty : couple.Oath };
            if (couple != null && couple.State == CoupleState.Married)
            {
                rsp.errorCode = string.IsNullOrWhiteSpace(oath) || oath.Length > 60 ? ErrorID.Couple_OathInvalid
                    : !ItemBagHandlers.Take(conn.Role, setting.changeOathItemId, Math.Max(1, setting.changeOathItemCount)) ? ErrorID.ItemNotEnough : ErrorID.Success;
            }
            if (rsp.errorCode == ErrorID.Success)
            {
                couple.Oath = rsp.oath = oath;
                Send(couple.Lover(conn.Role), new PlayerUpdateCoupleInfoNtf { rsp = Info(couple.Lover(conn.Role)) });
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// A role not of the couple blesses it with the settings' addBless items, one blessing each; the couple's boards
        /// are updated.
        /// </summary>
        private static void Bless(Server server, Connection conn, ProtoBody body)
        {
            PlayerBlessForCoupleReq req = (PlayerBlessForCoupleReq)body;
            Couple couple = server.World.Roles.Values.Select(Of).FirstOrDefault(c => c != null && c.Id == req.coupleId);
            PlayerBlessForCoupleRsp rsp = new PlayerBlessForCoupleRsp { coupleId = req.coupleId, errorCode = ErrorID.StateIsNotValid };
            if (couple != null && conn.Role != null && couple.Male != conn.Role && couple.Female != conn.Role && req.itemId == Setting().addBlessItemId && req.itemCount > 0)
            {
                rsp.errorCode = ItemBagHandlers.Take(conn.Role, req.itemId, req.itemCount) ? ErrorID.Success : ErrorID.ItemNotEnough;
            }
            if (rsp.errorCode == ErrorID.Success)
            {
                couple.Blessing += (uint)req.itemCount;
                rsp.blessingValue = couple.Blessing;
                Send(couple.Male, new PlayerUpdateCoupleInfoNtf { rsp = Info(couple.Male) });
                Send(couple.Female, new PlayerUpdateCoupleInfoNtf { rsp = Info(couple.Female) });
            }
            conn.Send(rsp);
        }

        /// <summary>The role's couple, else the last it had that ended; null when it had none (or there is no role).</summary>
        public static Couple Shown(World.Role role)
        {
            return role == null ? null : Of(role) ?? role.Part<CoupleRole>().Ended;
        }

        /// <summary>
        /// The couple of the role as its board shows it: both roles' attributes, since when, the oath, the latest
        /// messages, the blessing, a divorce's asker and time left and the role's wishes; a couple that ended has no id
        /// and its state (broken up, divorced); a role that never had one (or unknown) gets an answer naming no one
        /// (target 0).
        /// </summary>
        public static PlayerGetCoupleInfoRsp Info(World.Role role)
        {
            Couple couple = Shown(role);
            if (couple == null)
            {
                return new PlayerGetCoupleInfoRsp { errorCode = ErrorID.Success, coupleMessage = new List<Protocols.CoupleMsgItem>() };
            }
            return new PlayerGetCoupleInfoRsp
            {
                errorCode = ErrorID.Success, coupleId = couple == Of(role) ? couple.Id : 0, targetPlayerID = role.RoleId,
                maleId = couple.Male.RoleId, maleName = couple.Male.Name, femaleId = couple.Female.RoleId, femaleName = couple.Female.Name,
                coupleMessage = couple.Messages.Take(Math.Max(1, Setting().messageCountForCoupleInfo)).ToList(),
                becomeCoupleTime = couple.Since, coupleState = (byte)couple.State, weddingDate = couple.Wedded, oath = couple.Oath,
                maleAvatar = string.Empty, femaleAvatar = string.Empty,
                maleAttr = couple.Male.AttrNtf(), feMaleAttr = couple.Female.AttrNtf(), wishOfItemIdList = WishHandlers.Wished(role),
                blessingValue = couple.Blessing, BreakUpMarryOriginator = couple.DivorceAsker,
                breakUpMarryCountDown = couple.State == CoupleState.Divorcing ? (uint)Math.Max(0, (couple.DivorceEnds - DateTime.Now).TotalSeconds) : 0,
            };
        }

        /// <summary>
        /// A message of the role to its lover: kept with the couple, sent back to the role, the lover's board updated.
        /// </summary>
        private static void SendMessage(Server server, Connection conn, ProtoBody body)
        {
            string text = ((PlayerSendCoupleMessageInfoReq)body).message;
            Couple couple = Of(conn.Role);
            if (couple == null || string.IsNullOrWhiteSpace(text))
            {
                conn.Send(new PlayerSendCoupleMessageInfoRsp { errorCode = ErrorID.StateIsNotValid });
                return;
            }
            World.Role lover = couple.Lover(conn.Role);
            Protocols.CoupleMsgItem msg = Message(conn.Role, lover, text, CoupleMsgType.Normal);
            couple.Messages.Insert(0, msg);
            conn.Send(new PlayerSendCoupleMessageInfoRsp { errorCode = ErrorID.Success, messageItem = msg });
            Send(lover, new PlayerUpdateCoupleInfoNtf { rsp = Info(lover) });
        }

        /// <summary>
        /// A page (from 1) of the messages of the couple of the target (0: the role's own; a couple that ended keeps
        /// them), the settings' count a page.
        /// </summary>
        private static void Messages(Server server, Connection conn, ProtoBody body)
        {
            PlayerGetCoupleMessageInfoReq req = (PlayerGetCoupleMessageInfoReq)body;
            Couple couple = Shown(req.targetPlayerId == 0 ? conn.Role : Find(server, req.targetPlayerId));
            if (couple == null)
            {
                conn.Send(new PlayerGetCoupleMessageInfoRsp { errorCode = ErrorID.StateIsNotValid });
                return;
            }
            int perPage = Math.Max(1, Setting().messageCountForMessageInfo);
            int pages = Math.Max(1, (couple.Messages.Count + perPage - 1) / perPage);
            int page = Math.Min(Math.Max(1, req.page), pages);
            conn.Send(new PlayerGetCoupleMessageInfoRsp
            {
                errorCode = ErrorID.Success, pageIndex = page, totalPageCount = pages,
                coupleMessage = couple.Messages.Skip((page - 1) * perPage).Take(perPage).ToList(),
            });
        }
    }
}

namespace GameServer
{
    /// <summary>
    /// A role's couple date: its state (invited by, inviting, dating whom), the suit it chose, its quests (the
    /// static data's loverdate rows, each counted to its Param), the gross quest of all of them, the greetings left
    /// and when the next may be sent, the intimacy the date earned.
    /// </summary>
    public class DateRole
    {
        public ELoveDateStatus Status = ELoveDateStatus.Init;
        public World.Role Lover;
        public int Suit;
        public Dictionary<int, QuestItem> Quests = new Dictionary<int, QuestItem>();
        public EQuestFlag Gross;
        public int GreetingsLeft;
        public DateTime NextGreeting;
        public long Intimacy;
        public Dictionary<ulong, string> InvitedBy = new Dictionary<ulong, string>();
    }

    /// <summary>
    /// The couple date (the activity of type CoupleDate in Data/Activity.json, the settings' activitySetting.loverDate):
    /// a role invites its lover (or a single of the other sex from the list), the other accepts; dating, each picks a
    /// suit, greets the other, and claims its quests (greetings, a room's match with the lover, any match) for love
    /// value and intimacy, then the gross quest; love value buys the exchange's items.
    /// </summary>
    public static class CoupleDateHandlers
    {
        private static StaticDataVisitor s_Data;

        private static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("loverdate.bytes", typeof(LoverDateQuestConf), typeof(LoverDateExchangeConf), typeof(LoverDateSuitConf)));
            }
        }

        private static IEnumerable<T> Rows<T>() where T : class
        {
            foreach (object row in Data.GetDataEnumerator<T>())
            {
                yield return (T)row;
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_LOVER_DATE_LIST_REQ] = List;
            Handlers.Map[ProtoID.CMD_PLAYER_INVITE_DATE_REQ] = Invite;
            Handlers.Map[ProtoID.CMD_PLAYER_ACCEPT_DATE_INVITATION_REQ] = Accept;
            Handlers.Map[ProtoID.CMD_PLAYER_DATE_SELECT_CLOTHES_REQ] = SelectClothes;
            Handlers.Map[ProtoID.CMD_PLAYER_LOVE_GREETING_REQ] = Greeting;
            Handlers.Map[ProtoID.CMD_LOVER_DATE_CD_RESET_REQ] = ResetGreeting;
            Handlers.Map[ProtoID.CMD_LOVER_DATE_QUEST_REWARD_REQ] = QuestReward;
            Handlers.Map[ProtoID.CMD_LOVER_DATE_GROSS_QUEST_REWARD_REQ] = GrossReward;
            Handlers.Map[ProtoID.CMD_PLAYER_DATE_LOVE_VALUE_EXCHANGE_REQ] = Exchange;
            Handlers.Map[ProtoID.CMD_LOVER_DATE_BREAK_UP_REQ] = BreakUp;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_REQ] = LoverInfo;
            Handlers.RoleLogin.Add((server, conn, role) => conn.Send(Status(role)));
            MatchHandlers.MatchEnded.Add((server, scene, match, ntf) =>
            {
                List<World.Role> dancers = match.Dancers.Select(d => d.Role).ToList();
                foreach (World.Role role in dancers)
                {
                    Progress(role, 3);
                    if (dancers.Contains(Of(role).Lover))
                    {
                        Progress(role, 2);
                    }
                }
            });
        }

        private static DateRole Of(World.Role role)
        {
            return role.Part<DateRole>();
        }

        private static LoverDateSetting Setting()
        {
            SystemSettingNtf settings = WorldHandlers.Settings();
            return settings.activitySetting == null || settings.activitySetting.loverDate == null ? new LoverDateSetting() : settings.activitySetting.loverDate;
        }

        private static void Send(World.Role role, ProtoBody body)
        {
            if (role != null && role.Conn != null)
            {
                role.Conn.Send(body);
            }
        }

        private static LoverAttr Attr(World.Role role, long intimacy)
        {
            return new LoverAttr
            {
                RoleId = role.RoleId, Name = role.Name, Sex = role.Sex, VIPLevel = (int)role.Long("VIPLevel"), IsVIP = (int)role.Long("IsVIP"),
                HeadIcon = string.Empty, Level = (int)role.Long("Level"), IntimacyValue = intimacy, Birthday = string.Empty,
            };
        }

        /// <summary>
        /// The role's date as its client keeps it; the activity's end is the couple date activity's.
        /// </summary>
        private static LoverDateActivityStatusNtf Status(World.Role role)
        {
            DateRole date = Of(role);
            ActivityStaticData activity = ActivityHandlers.Activity(ACTIVITY_TYPE.CoupleDate);
            DateTime begin, end = DateTime.Now;
            if (activity != null)
            {
                ActivityHandlers.Times(activity, role, out begin, out end);
            }
            return new LoverDateActivityStatusNtf
            {
                status = date.Status, selfSuitId = date.Suit, questList = date.Quests.ToDictionary(q => q.Key, q => new QuestItem { id = q.Value.id, count = q.Value.count, flag = q.Value.flag }),
                lover = date.Status == ELoveDateStatus.Dating ? Attr(date.Lover, date.Intimacy) : null,
                loverSuitId = date.Status == ELoveDateStatus.Dating ? Of(date.Lover).Suit : 0, grossQuestFlag = date.Gross,
                dtActivityEndCountdown = end, dtActivityUIEndCountldown = end, dtNextGreeting = date.NextGreeting, nLeftGreetingTimes = date.GreetingsLeft,
                lastDateRoleId = date.Lover == null ? 0 : date.Lover.RoleId,
            };
        }

        private static bool CanDate(World.Role role, LoverDateSetting setting)
        {
            return role.Conn != null && role.Long("Level") >= setting.activityOpenLevel && Of(role).Status == ELoveDateStatus.Init;
        }

        /// <summary>
        /// A page (from 1) of the singles on line the role may invite: of the other sex, of level and not dating.
        /// </summary>
        private static void List(Server server, Connection conn, ProtoBody body)
        {
            LoverDateSetting setting = Setting();
            World.Role role = conn.Role;
            if (role == null || role.Long("Level") < setting.activityOpenLevel)
            {
                conn.Send(new PlayerLoverDateListRsp { code = ErrorID.CoupleDateLevelNotEnough });
                return;
            }
            List<World.Role> singles = server.World.OnlineRoles().Where(r => r != role && r.Sex != role.Sex && CoupleHandlers.Of(r) == null && CanDate(r, setting)).ToList();
            int perPage = Math.Max(1, setting.loversPerPage);
            int pages = Math.Max(1, (singles.Count + perPage - 1) / perPage);
            int page = Math.Min(Math.Max(1, ((PlayerLoverDateListReq)body).curPage), pages);
            conn.Send(new PlayerLoverDateListRsp
            {
                code = ErrorID.Success, total = singles.Count == 0 ? 0 : pages, curPage = page,
                lovers = singles.Skip((page - 1) * perPage).Take(perPage).Select(r => Attr(r, 0)).ToList(),
            });
        }

        /// <summary>
        /// An invitation to date: both of the activity's level and free to date; the other hears of it at once and
        /// the role waits, inviting.
        /// </summary>
        private static void Invite(Server server, Connection conn, ProtoBody body)
        {
            PlayerInviteDateReq req = (PlayerInviteDateReq)body;
            LoverDateSetting setting = Setting();
            World.Role role = conn.Role;
            World.Role lover = CoupleHandlers.Find(server, req.loverId);
            ErrorID code = ErrorID.Success;
            if (role == null || lover == null || lover == role || lover.Conn == null || Of(role).Status == ELoveDateStatus.Dating || Of(lover).Status != ELoveDateStatus.Init)
            {
                code = ErrorID.StateIsNotValid;
            }
            else if (role.Long("Level") < setting.activityOpenLevel)
            {
                code = ErrorID.CoupleDateLevelNotEnough;
            }
            else if (lover.Long("Level") < setting.activityOpenLevel)
            {
                code = ErrorID.CoupleDateInviteeLevelNotEnough;
            }
            conn.Send(new PlayerInviteDateRsp { code = code, word = req.word });
            if (code != ErrorID.Success)
            {
                return;
            }
            Of(lover).InvitedBy[role.RoleId] = req.word;
            Of(role).Status = ELoveDateStatus.Inviting;
            conn.Send(Status(role));
            lover.Conn.Send(new OtherPlayerInviteDateNtf { roleId = role.RoleId, word = req.word ?? string.Empty, name = role.Name });
        }

        /// <summary>
        /// The answer to an invitation: refused, the inviter is told and free again; accepted (both still free),
        /// both date each other with the quests new.
        /// </summary>
        private static void Accept(Server server, Connection conn, ProtoBody body)
        {
            PlayerAcceptDateInvitationReq req = (PlayerAcceptDateInvitationReq)body;
            World.Role role = conn.Role;
            World.Role inviter = CoupleHandlers.Find(server, req.roleId);
            if (role == null || inviter == null || !Of(role).InvitedBy.Remove(inviter.RoleId) || Of(inviter).Status != ELoveDateStatus.Inviting)
            {
                conn.Send(new PlayerAcceptDateInvitationFailRsp { code = ErrorID.StateIsNotValid, roleId = req.roleId });
                return;
            }
            if (req.isRefused || Of(role).Status != ELoveDateStatus.Init)
            {
                Of(inviter).Status = ELoveDateStatus.Init;
                Send(inviter, Status(inviter));
                Send(inviter, new PlayerInviteRefusedNtf());
                return;
            }
            foreach (World.Role[] pair in new[] { new[] { role, inviter }, new[] { inviter, role } })
            {
                DateRole date = Of(pair[0]);
                date.Status = ELoveDateStatus.Dating;
                date.Lover = pair[1];
                date.Suit = 0;
                date.Gross = EQuestFlag.Not_Completed;
                date.GreetingsLeft = Setting().greetingTimes;
                date.NextGreeting = default(DateTime);
                date.Intimacy = 0;
                date.InvitedBy.Clear();
                date.Quests = Rows<LoverDateQuestConf>().ToDictionary(q => q.Id, q => new QuestItem { id = q.Id });
            }
            Send(inviter, Status(inviter));
            Send(role, Status(role));
        }

        private static void SelectClothes(Server server, Connection conn, ProtoBody body)
        {
            int id = ((PlayerDateSelectClothesReq)body).id;
            DateRole date = conn.Role == null ? new DateRole() : Of(conn.Role);
            if (date.Status != ELoveDateStatus.Dating || date.Suit != 0 || !Rows<LoverDateSuitConf>().Any(s => s.Id == id))
            {
                conn.Send(new PlayerDateSelectClothesRsp { code = ErrorID.StateIsNotValid, id = date.Suit });
                return;
            }
            date.Suit = id;
            conn.Send(new PlayerDateSelectClothesRsp { code = ErrorID.Success, id = id });
            Send(date.Lover, new PlayerDateSuitSelectedNtf { roleId = conn.Role.RoleId, suitId = id });
        }

        /// <summary>
        /// A greeting to the lover: one of the day's greetings, not before the interval since the last is over; a
        /// broadcast one costs M coins and goes to every role on line. It counts for the greeting quests.
        /// </summary>
        private static void Greeting(Server server, Connection conn, ProtoBody body)
        {
            PlayerLoveGreetingReq req = (PlayerLoveGreetingReq)body;
            LoverDateSetting setting = Setting();
            World.Role role = conn.Role;
            DateRole date = role == null ? new DateRole() : Of(role);
            PlayerLoveGreetingRsp rsp = new PlayerLoveGreetingRsp { code = ErrorID.StateIsNotValid, word = req.word, dtNextGreeting = date.NextGreeting, nLeftGreetingTimes = date.GreetingsLeft };
            if (date.Status != ELoveDateStatus.Dating || date.GreetingsLeft <= 0 || DateTime.Now < date.NextGreeting)
            {
                conn.Send(rsp);
                return;
            }
            if (req.IsBroadcast && !ItemBagHandlers.Pay(role, EPayType.CurrencyM, setting.greetingBroadcastCostCurrencyMount))
            {
                rsp.code = ErrorID.NotEnoughCurrencyM;
                conn.Send(rsp);
                return;
            }
            date.GreetingsLeft--;
            date.NextGreeting = DateTime.Now.AddHours(setting.greetingIntervalHours);
            rsp.code = ErrorID.Success;
            rsp.dtNextGreeting = date.NextGreeting;
            rsp.nLeftGreetingTimes = date.GreetingsLeft;
            conn.Send(rsp);
            World.Role lover = date.Lover;
            PlayerLoveGreetingNtf ntf = new PlayerLoveGreetingNtf
            {
                senderRoleId = role.RoleId, senderName = role.Name, recvRoleId = lover.RoleId, recvName = lover.Name, word = req.word, IsBroadcast = req.IsBroadcast,
                senderSex = (ESex)role.Sex, recvSex = (ESex)lover.Sex, senderHeadIcon = string.Empty, recvHeadIcon = string.Empty,
            };
            foreach (World.Role one in req.IsBroadcast ? server.World.OnlineRoles().ToList() : new List<World.Role> { lover })
            {
                Send(one, ntf);
            }
            Progress(role, 1);
        }

        private static void ResetGreeting(Server server, Connection conn, ProtoBody body)
        {
            LoverDateSetting setting = Setting();
            DateRole date = conn.Role == null ? new DateRole() : Of(conn.Role);
            ErrorID code = ErrorID.StateIsNotValid;
            if (date.Status == ELoveDateStatus.Dating && DateTime.Now < date.NextGreeting)
            {
                code = ItemBagHandlers.Pay(conn.Role, setting.resetGreetingCdPayType == 5 ? EPayType.CouponOrCurrencyM : EPayType.CurrencyM, setting.resetGreetingCdCurrencyMount) ? ErrorID.Success : ErrorID.NotEnoughCurrencyM;
            }
            if (code == ErrorID.Success)
            {
                date.NextGreeting = default(DateTime);
            }
            conn.Send(new LoverDateCdResetRsp { code = code });
        }

        /// <summary>
        /// One more of what the role's dating quests of the type count; a quest reaching its Param is done, and all
        /// done make the gross quest done.
        /// </summary>
        private static void Progress(World.Role role, int type)
        {
            DateRole date = Of(role);
            if (date.Status != ELoveDateStatus.Dating)
            {
                return;
            }
            foreach (LoverDateQuestConf conf in Rows<LoverDateQuestConf>().Where(q => q.Type == type))
            {
                QuestItem quest;
                if (date.Quests.TryGetValue(conf.Id, out quest) && quest.flag == EQuestFlag.Not_Completed)
                {
                    quest.count++;
                    if (quest.count >= conf.Param)
                    {
                        quest.flag = EQuestFlag.Completed;
                    }
                    Send(role, new PlayerDateQuestUpdateNtf { item = new QuestItem { id = quest.id, count = quest.count, flag = quest.flag } });
                }
            }
            if (date.Gross == EQuestFlag.Not_Completed && date.Quests.Count > 0 && date.Quests.Values.All(q => q.flag != EQuestFlag.Not_Completed))
            {
                date.Gross = EQuestFlag.Completed;
                Send(role, new PlayerDateGrossQuestUpdateNtf { flag = date.Gross });
            }
        }

        /// <summary>
        /// A done quest's reward: its love value (Reward1), intimacy (Reward2) and items of the role's sex.
        /// </summary>
        private static void QuestReward(Server server, Connection conn, ProtoBody body)
        {
            int id = ((LoverDateQuestRewardReq)body).Id;
            World.Role role = conn.Role;
            QuestItem quest = null;
            LoverDateQuestConf conf = Rows<LoverDateQuestConf>().FirstOrDefault(q => q.Id == id);
            if (role == null || conf == null || !Of(role).Quests.TryGetValue(id, out quest) || quest.flag != EQuestFlag.Completed)
            {
                conn.Send(new LoverDateQuestRewardRsp { Id = id, Error = ErrorID.StateIsNotValid });
                return;
            }
            DateRole date = Of(role);
            quest.flag = EQuestFlag.Rewarded;
            role.Attrs["LoveValue"] = (int)role.Long("LoveValue") + conf.Reward1;
            role.SendAttrs("LoveValue");
            date.Intimacy += conf.Reward2;
            conn.Send(new LoverDateSinglePlayerIntimacyChangedNtf { Total = date.Intimacy, Inc = conf.Reward2 });
            List<ItemAddInfo> items = MailHandlers.Items(conf.MaleReward, conf.FemaleReward, (ESex)role.Sex);
            if (items.Count > 0)
            {
                ItemBagHandlers.Give(role, EItemActionSrc.Hock, items);
            }
            conn.Send(new PlayerDateQuestUpdateNtf { item = new QuestItem { id = quest.id, count = quest.count, flag = quest.flag } });
            conn.Send(new LoverDateQuestRewardRsp { Id = id, Error = ErrorID.Success });
        }

        private static void GrossReward(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = conn.Role;
            if (role == null || Of(role).Gross != EQuestFlag.Completed)
            {
                conn.Send(new LoverDateGrossQuestRewardRsp { Error = ErrorID.StateIsNotValid });
                return;
            }
            LoverDateSetting setting = Setting();
            Of(role).Gross = EQuestFlag.Rewarded;
            ItemBagHandlers.Give(role, EItemActionSrc.Hock, MailHandlers.Items(setting.grossQuestMaleReward ?? string.Empty, setting.grossQuestFemaleReward ?? string.Empty, (ESex)role.Sex));
            conn.Send(new LoverDateGrossQuestRewardRsp { Error = ErrorID.Success });
            conn.Send(new PlayerDateGrossQuestUpdateNtf { flag = EQuestFlag.Rewarded });
        }

        /// <summary>
        /// The exchange: the row's love value buys its items.
        /// </summary>
        private static void Exchange(Server server, Connection conn, ProtoBody body)
        {
            int id = ((PlayerDateLoveValueExchangeReq)body).Id;
            World.Role role = conn.Role;
            LoverDateExchangeConf conf = Rows<LoverDateExchangeConf>().FirstOrDefault(e => e.Id == id);
            if (role == null || conf == null || role.Long("LoveValue") < conf.LoveValue)
            {
                conn.Send(new PlayerDateLoveValueExchangeRsp { errorId = ErrorID.StateIsNotValid, Id = id });
                return;
            }
            role.Attrs["LoveValue"] = (int)(role.Long("LoveValue") - conf.LoveValue);
            role.SendAttrs("LoveValue");
            ItemBagHandlers.Give(role, EItemActionSrc.Hock, MailHandlers.Items(conf.Items, conf.Items, (ESex)role.Sex));
            conn.Send(new PlayerDateLoveValueExchangeRsp { errorId = ErrorID.Success, Id = id });
        }

        /// <summary>
        /// The date of a role as a board's couple tab shows it: the role and its date's lover, a couple for a day;
        /// a role not dating has none.
        /// </summary>
        private static void LoverInfo(Server server, Connection conn, ProtoBody body)
        {
            World.Role role = CoupleHandlers.Find(server, ((PlayerGetLoverDateLoverInfoReq)body).roleId);
            if (role == null || Of(role).Status != ELoveDateStatus.Dating)
            {
                conn.Send(new PlayerGetLoverDateLoverInfoRsp { errorId = ErrorID.StateIsNotValid });
                return;
            }
            World.Role male = role.Sex == (byte)ESex.Male ? role : Of(role).Lover, female = male == role ? Of(role).Lover : role;
            conn.Send(new PlayerGetLoverDateLoverInfoRsp
            {
                errorId = ErrorID.Success,
                coupleInfo = new PlayerGetCoupleInfoRsp
                {
                    errorCode = ErrorID.Success, targetPlayerID = role.RoleId, coupleState = (byte)CoupleState.OneDayLove, becomeCoupleTime = DateTime.Today,
                    maleId = male.RoleId, maleName = male.Name, femaleId = female.RoleId, femaleName = female.Name, maleAttr = male.AttrNtf(), feMaleAttr = female.AttrNtf(),
                    oath = string.Empty, maleAvatar = string.Empty, femaleAvatar = string.Empty, coupleMessage = new List<Protocols.CoupleMsgItem>(), wishOfItemIdList = WishHandlers.Wished(role),
                },
            });
        }

        /// <summary>
        /// Ends the date: both free again, the other told.
        /// </summary>
        private static void BreakUp(Server server, Connection conn, ProtoBody body)
        {
            DateRole date = conn.Role == null ? new DateRole() : Of(conn.Role);
            if (date.Status != ELoveDateStatus.Dating)
            {
                conn.Send(new LoverDateBreakUpRsp { Error = ErrorID.StateIsNotValid });
                return;
            }
            World.Role lover = date.Lover;
            foreach (World.Role one in new[] { conn.Role, lover })
            {
                Of(one).Status = ELoveDateStatus.Init;
                Of(one).Lover = null;
                Of(one).Quests.Clear();
                Send(one, Status(one));
            }
            conn.Send(new LoverDateBreakUpRsp { Error = ErrorID.Success });
            Send(lover, new PlayerLoveDateDismissNtf());
        }
    }
}
