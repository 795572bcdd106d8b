// Part of the game server's plain stand-in (see Program.cs): the answers of friends, each role's friends (with its remark names), black list and the applications it got.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    public static class FriendHandlers
    {
        /// <summary>
        /// A role's friends (each with the remark name the role gave it), black list and the
        /// friend applications waiting for its answer (by applicant, with the applicant's call).
        /// </summary>
        public class FriendState
        {
            public Dictionary<ulong, string> Friends = new Dictionary<ulong, string>();
            public HashSet<ulong> Blacks = new HashSet<ulong>();
            public Dictionary<ulong, int> Applies = new Dictionary<ulong, int>();
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_GET_FRIEND_LIST_REQ] = (server, conn, body) => Lists(server, conn, true);
            Handlers.Map[ProtoID.CMD_GET_BLACK_LIST_REQ] = (server, conn, body) => Lists(server, conn, false);
            Handlers.Map[ProtoID.CMD_PLAYER_GET_OP_PANEL_ATTR_REQ] = OpPanelAttr;
            Handlers.Map[ProtoID.CMD_APPLY_ADD_FRIEND_REQ] = ApplyAddFriend;
            Handlers.Map[ProtoID.CMD_ANSWER_APPLY_FRIEND_REQ] = AnswerApplyFriend;
            Handlers.Map[ProtoID.CMD_REMOVE_FRIEND_REQ] = RemoveFriend;
            Handlers.Map[ProtoID.CMD_ADD_BLACK_REQ] = AddBlack;
            Handlers.Map[ProtoID.CMD_REMOVE_BLACK_REQ] = RemoveBlack;
            Handlers.Map[ProtoID.CMD_FRIEND_CHANGE_REMARK_NAME_REQ] = ChangeRemarkName;
            Handlers.RoleLogin.Add(SendApplies);
            Handlers.RoleLogin.Add((server, conn, role) => TellFriends(server, role));
            Handlers.RoleLogout.Add(TellFriends);
        }

        private static FriendState State(World.Role role)
        {
            return role.Part<FriendState>();
        }

        /// <summary>
        /// The other role as the owner sees it: the owner's remark name and relation.
        /// </summary>
        private static FriendInfo Info(Server server, World.Role owner, World.Role other)
        {
            FriendState state = State(owner);
            PlayerBaseInfo baseInfo = ChatHandlers.BaseInfo(other);
            FriendInfo info = new FriendInfo { id = other.RoleId, name = other.Name, sex = baseInfo.sex, headIcon = string.Empty, level = baseInfo.level };
            info.isVIP = baseInfo.isVIP;
            info.vipLevel = baseInfo.vipLevel;
            state.Friends.TryGetValue(other.RoleId, out info.remarksName);
            info.isOnline = other.Conn != null;
            GuildHandlers.Guild guild = GuildHandlers.GuildOf(server.World, owner);
            info.isInSameDanceGroup = guild != null && guild == GuildHandlers.GuildOf(server.World, other);
            info.position = new FriendPosition { lineId = (int)other.Long("LineId") };
            info.curRelation = state.Friends.ContainsKey(other.RoleId) ? ERelationType.Friend : state.Blacks.Contains(other.RoleId) ? ERelationType.Black : ERelationType.Stranger;
            return info;
        }

        private static World.Role Find(Server server, ulong id)
        {
            World.Role role;
            server.World.Roles.TryGetValue(id, out role);
            return role;
        }

        private static void Lists(Server server, Connection conn, bool friends)
        {
            if (conn.Role == null)
            {
                return;
            }
            FriendState state = State(conn.Role);
            IEnumerable<ulong> ids = friends ? state.Friends.Keys : state.Blacks;
            List<FriendInfo> infos = ids.Select(id => Info(server, conn.Role, Find(server, id))).ToList();
            if (friends)
            {
                conn.Send(new GetFriendListRsp { listFriend = infos });
            }
            else
            {
                conn.Send(new GetBlackListRsp { listBlack = infos });
            }
        }

        private static void OpPanelAttr(Server server, Connection conn, ProtoBody body)
        {
            World.Role target = Find(server, ((GetPlayerOpPanelAttrReq)body).playerId);
            GetPlayerOpPanelAttrRsp rsp = new GetPlayerOpPanelAttrRsp { errorCode = ErrorID.StateIsNotValid, guildName = string.Empty };
            if (target != null)
            {
                rsp.errorCode = ErrorID.Success;
                rsp.info = ChatHandlers.BaseInfo(target);
                rsp.guildName = GuildHandlers.GuildOf(server.World, target)?.Name ?? string.Empty;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The application waits with the target, who hears of it at once when on line, else at
        /// its next login. Applying to oneself, an unknown role, a friend or a role that
        /// black-listed the applicant fails.
        /// </summary>
        private static void ApplyAddFriend(Server server, Connection conn, ProtoBody body)
        {
            ApplyAddFriendReq req = (ApplyAddFriendReq)body;
            World.Role role = conn.Role;
            World.Role target = Find(server, req.targetPlayerId);
            if (role == null || target == null || target == role || State(role).Friends.ContainsKey(target.RoleId) || State(target).Blacks.Contains(role.RoleId))
            {
                conn.Send(new ApplyAddFriendFailRsp { req = req, error = ErrorID.StateIsNotValid });
                return;
            }
            State(target).Applies[role.RoleId] = req.call;
            if (target.Conn != null)
            {
                target.Conn.Send(new BeApplyAddFriendNtf { applyPlayerInfo = Info(server, target, role), call = req.call });
            }
        }

        private static void SendApplies(Server server, Connection conn, World.Role role)
        {
            foreach (KeyValuePair<ulong, int> apply in State(role).Applies)
            {
                conn.Send(new BeApplyAddFriendNtf { applyPlayerInfo = Info(server, role, Find(server, apply.Key)), call = apply.Value });
            }
        }

        /// <summary>
        /// The role's friends on line hear that it came or went: its info as each sees it, with its on-line state.
        /// </summary>
        private static void TellFriends(Server server, World.Role role)
        {
            foreach (ulong id in State(role).Friends.Keys)
            {
                World.Role friend = Find(server, id);
                Send(friend, new FriendInfoChangeNtf { info = Info(server, friend, role) });
            }
        }

        /// <summary>
        /// Agreeing makes both friends (out of each other's black list) and tells both; refusing
        /// tells the applicant. An answer with no application waiting fails.
        /// </summary>
        private static void AnswerApplyFriend(Server server, Connection conn, ProtoBody body)
        {
            AnswerApplyFriendReq req = (AnswerApplyFriendReq)body;
            World.Role role = conn.Role;
            World.Role applicant = Find(server, req.applyPlayerId);
            if (role == null || applicant == null || !State(role).Applies.Remove(applicant.RoleId))
            {
                conn.Send(new AnswerApplyFriendFailRsp { req = req, error = ErrorID.StateIsNotValid });
                return;
            }
            if (!req.agree)
            {
                Send(applicant, new RefuseApplyFriendNtf { playerId = role.RoleId, playerName = role.Name });
                return;
            }
            foreach (World.Role[] pair in new[] { new[] { role, applicant }, new[] { applicant, role } })
            {
                State(pair[0]).Friends[pair[1].RoleId] = null;
                State(pair[0]).Blacks.Remove(pair[1].RoleId);
                State(pair[0]).Applies.Remove(pair[1].RoleId);
                Send(pair[0], new AddFriendNtf { friend = Info(server, pair[0], pair[1]) });
                AchievementHandlers.Act(pair[0], "Friend");
            }
        }

        private static void Send(World.Role role, ProtoBody body)
        {
            if (role.Conn != null)
            {
                role.Conn.Send(body);
            }
        }

        /// <summary>
        /// Ends the friendship on both sides; each side that is on line is told.
        /// </summary>
        private static bool Unfriend(Server server, World.Role role, ulong otherId)
        {
            World.Role other = Find(server, otherId);
            if (!State(role).Friends.Remove(otherId))
            {
                return false;
            }
            State(other).Friends.Remove(role.RoleId);
            Send(role, new RemoveFriendNtf { friendId = otherId });
            Send(other, new RemoveFriendNtf { friendId = role.RoleId });
            return true;
        }

        private static void RemoveFriend(Server server, Connection conn, ProtoBody body)
        {
            RemoveFriendReq req = (RemoveFriendReq)body;
            if (conn.Role == null || !Unfriend(server, conn.Role, req.friendId))
            {
                conn.Send(new RemoveFriendFailRsp { req = req, error = ErrorID.StateIsNotValid });
            }
        }

        /// <summary>
        /// A black-listed role is no friend any more; its private lines no longer reach the role.
        /// </summary>
        private static void AddBlack(Server server, Connection conn, ProtoBody body)
        {
            ulong id = ((AddBlackReq)body).playerId;
            World.Role role = conn.Role;
            World.Role target = Find(server, id);
            AddBlackRsp rsp = new AddBlackRsp { playerId = id, error = ErrorID.StateIsNotValid };
            if (role != null && target != null && target != role)
            {
                Unfriend(server, role, id);
                State(role).Blacks.Add(id);
                rsp.error = ErrorID.Success;
                rsp.playerName = target.Name;
                rsp.info = Info(server, role, target);
            }
            conn.Send(rsp);
        }

        private static void RemoveBlack(Server server, Connection conn, ProtoBody body)
        {
            ulong id = ((RemoveBlackReq)body).playerId;
            World.Role target = Find(server, id);
            RemoveBlackRsp rsp = new RemoveBlackRsp { playerId = id, error = ErrorID.StateIsNotValid };
            if (conn.Role != null && State(conn.Role).Blacks.Remove(id))
            {
                rsp.error = ErrorID.Success;
                rsp.playerName = target.Name;
            }
            conn.Send(rsp);
        }

        private static void ChangeRemarkName(Server server, Connection conn, ProtoBody body)
        {
            ChangeRemarkNameReq req = (ChangeRemarkNameReq)body;
            ChangeRemarkNameRsp rsp = new ChangeRemarkNameRsp { req = req, error = ErrorID.StateIsNotValid };
            if (conn.Role != null && State(conn.Role).Friends.ContainsKey(req.playerId) && !string.IsNullOrEmpty(req.remarkName))
            {
                State(conn.Role).Friends[req.playerId] = req.remarkName;
                rsp.error = ErrorID.Success;
            }
            conn.Send(rsp);
        }
    }
}
