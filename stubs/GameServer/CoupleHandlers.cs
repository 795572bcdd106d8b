// Part of the game server's plain stand-in (see Program.cs): couples. A role proposes to another with the apply item
// (the server settings' coupleSetting), the other agrees, refuses or ignores; a couple's two roles carry the attributes
// "LoverId" (the other's role id) and "CoupleId", and share one Couple (since when, oath, messages). The couple date is
// in CoupleDateHandlers below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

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
        public List<Protocols.CoupleMsgItem> Messages = new List<Protocols.CoupleMsgItem>();

        public World.Role Lover(World.Role role)
        {
            return role == Male ? Female : Male;
        }
    }

    /// <summary>
    /// A role's couple (null when single) and the proposals waiting for its answer, by proposer, with their oaths.
    /// </summary>
    public class CoupleRole
    {
        public Couple Couple;
        public Dictionary<ulong, string> Proposals = new Dictionary<ulong, string>();
    }

    public static class CoupleHandlers
    {
        private static ulong s_NextCoupleId = 1;
        private static ulong s_NextMsgId = 1;

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_REQ] = Apply;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_ANSWER_APPLYFOR_COUPLE_REQ] = Answer;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_BREAKUP_COUPLE_REQ] = BreakUp;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_GET_COUPLE_INFO_REQ] = (server, conn, body) => conn.Send(Info(Find(server, ((PlayerGetCoupleInfoReq)body).playerId)));
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_REQ] = SendMessage;
            Handlers.Map[ProtoID.CMD_COUPLE_PLAYER_GET_COUPLE_MESSAGEINFO_REQ] = Messages;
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
        /// A proposal: both of level, of other sexes and single, the target on line and not asked already; it takes
        /// the apply item and waits for the target's answer, who hears of it at once.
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
                one.SendAttrs("LoverId", "CoupleId");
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
            foreach (World.Role one in new[] { conn.Role, lover })
            {
                one.Part<CoupleRole>().Couple = null;
                one.Attrs["LoverId"] = 0UL;
                one.Attrs["CoupleId"] = 0UL;
                one.SendAttrs("LoverId", "CoupleId");
            }
            conn.Send(new PlayerBreakUpCoupleRsp { errorCode = ErrorID.Success, coupleMessage = msg });
            Send(lover, new PlayerBreakUpCoupleNtf { errorCode = ErrorID.Success, coupleMessage = msg });
        }

        /// <summary>
        /// The couple of the role as its board shows it: both roles' attributes, since when, the oath and the latest
        /// messages; a single (or unknown) role's answer names no one (target 0).
        /// </summary>
        public static PlayerGetCoupleInfoRsp Info(World.Role role)
        {
            Couple couple = Of(role);
            if (couple == null)
            {
                return new PlayerGetCoupleInfoRsp { errorCode = ErrorID.Success, coupleMessage = new List<Protocols.CoupleMsgItem>() };
            }
            return new PlayerGetCoupleInfoRsp
            {
                errorCode = ErrorID.Success, coupleId = couple.Id, targetPlayerID = role.RoleId,
                maleId = couple.Male.RoleId, maleName = couple.Male.Name, femaleId = couple.Female.RoleId, femaleName = couple.Female.Name,
                coupleMessage = couple.Messages.Take(Math.Max(1, Setting().messageCountForCoupleInfo)).ToList(),
                becomeCoupleTime = couple.Since, coupleState = (byte)couple.State, oath = couple.Oath,
                maleAvatar = string.Empty, femaleAvatar = string.Empty,
                maleAttr = couple.Male.AttrNtf(), feMaleAttr = couple.Female.AttrNtf(), wishOfItemIdList = new List<int>(),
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
        /// A page (from 1) of the messages of the couple of the target (0: the role's own), the settings' count a page.
        /// </summary>
        private static void Messages(Server server, Connection conn, ProtoBody body)
        {
            PlayerGetCoupleMessageInfoReq req = (PlayerGetCoupleMessageInfoReq)body;
            Couple couple = Of(req.targetPlayerId == 0 ? conn.Role : Find(server, req.targetPlayerId));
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
