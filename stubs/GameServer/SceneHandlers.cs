// Part of the game server's plain stand-in (see Program.cs): scenes, the lobbies and rooms roles join together. Create, list, join (by id, by number, quickly, by invitation), leave, kick, status, state, moves and room info are the same for every kind of scene; what a kind does more is in SceneHandlers.Kinds, filled by each job from its own file (DanceRoomHandlers: the dance lobby and rooms).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    /// <summary>
    /// A room of some kind (Type) with its members; its kind keeps what else it needs in Data.
    /// </summary>
    public class Scene
    {
        public class Member
        {
            public World.Role Role;
            /// <summary>The kind's player status (EDanceScenePlayerStatus, ...).</summary>
            public int Status;
            /// <summary>The player's state in the scene (EDanceScenePlayerState, ...).</summary>
            public int State;
            public int Position;
            public bool Host;
        }

        public int Id;
        /// <summary>The room's number in its lobby, the one players type to join it.</summary>
        public int Index;
        public ESceneTypeDef Type;
        /// <summary>The entry (theme) of its kind the room was made of, as its creator asked.</summary>
        public int EntryId;
        public string Name;
        public string Password;
        /// <summary>The room's state its brief info shows (EDanceSceneState, ...).</summary>
        public int State;
        public List<Member> Members = new List<Member>();
        public object Data;

        public Member Find(ulong roleId)
        {
            return Members.Find(m => m.Role.RoleId == roleId);
        }

        public Member Host
        {
            get { return Members.Find(m => m.Host); }
        }

        /// <summary>Sends to every member on line.</summary>
        public void Send(ProtoBody body)
        {
            foreach (Member member in Members.ToArray())
            {
                if (member.Role.Conn != null)
                {
                    member.Role.Conn.Send(body);
                }
            }
        }
    }

    /// <summary>
    /// What a kind of scene does beyond the common part. A lobby kind only lists the rooms whose
    /// kind names it as their Lobby.
    /// </summary>
    public class SceneKind
    {
        public bool IsLobby;
        /// <summary>The lobby whose room list shows rooms of this kind.</summary>
        public ESceneTypeDef Lobby;
        public int PageSize = 6;
        /// <summary>Checks a creation the role asks for and takes what it costs; an error refuses it.</summary>
        public Func<Server, World.Role, PlayerCreateSceneReq, ErrorID> Creating = (server, role, req) => ErrorID.Success;
        /// <summary>Sets up a new room (its Data).</summary>
        public Action<Server, Scene> Created = (server, scene) => { };
        /// <summary>Places a joining member (Status, Position) for the status asked; an error refuses the join.</summary>
        public Func<Scene, Scene.Member, int, ErrorID> Seat = (scene, member, status) => ErrorID.Success;
        /// <summary>The room's brief info of its kind; the common fields are filled in after.</summary>
        public Func<Scene, SceneBriefInfoNtf> Brief = scene => new SceneBriefInfoNtf();
        /// <summary>A member's info of its kind; the common fields are filled in after.</summary>
        public Func<Scene, Scene.Member, ScenePlayerDetailInfo> Player = (scene, member) => new ScenePlayerDetailInfo();
        /// <summary>Whether the room passes one filter of a room list request.</summary>
        public Func<Scene, SceneListFilterCond, bool> Filter = (scene, cond) => true;
        /// <summary>The leave type its leave notice gives (the room's type unless the kind names another).</summary>
        public Func<Scene, int> LeaveType = scene => (int)scene.Type;
        /// <summary>After a member joined a room (its joiner has the room).</summary>
        public Action<Server, Scene, Scene.Member> Joined = (server, scene, member) => { };
        /// <summary>After a member left a room that still has members.</summary>
        public Action<Server, Scene, Scene.Member> Left = (server, scene, member) => { };
        /// <summary>A status change the member asks for itself or another member; null: the kind has none.</summary>
        public Func<Server, Scene, Scene.Member, Scene.Member, int, ErrorID> ChangeStatus;
        /// <summary>Fills what the kind adds to an invitation to its room.</summary>
        public Action<Scene, PlayerInvitePlayerJoinSceneReqNtf> Invitation = (scene, ntf) => { };
    }

    public static class SceneHandlers
    {
        /// <summary>What each kind of scene does; each job registers its kinds from its own file.</summary>
        public static readonly Dictionary<ESceneTypeDef, SceneKind> Kinds = new Dictionary<ESceneTypeDef, SceneKind>();

        /// <summary>
        /// A stage danced alone (a drama stage, a guild boss stage): each member a dancer, its data the dance
        /// room's mutable info.
        /// </summary>
        public static SceneKind DanceStage()
        {
            return new SceneKind
            {
                Seat = (scene, member, status) =>
                {
                    member.Status = (int)EDanceScenePlayerStatus.Dancer;
                    return ErrorID.Success;
                },
                Brief = scene => new DanceSceneBriefInfoNtf { info = (DanceSceneMutableInfo)scene.Data },
                Player = (scene, member) => new DanceScenePlayerDetailInfo(),
            };
        }

        /// <summary>Where a role is: its lobby and its room.</summary>
        public class Presence
        {
            public ESceneTypeDef Lobby;
            public Scene Room;
        }

        private class Rooms
        {
            public List<Scene> List = new List<Scene>();
            public int NextId = 1;
        }

        private static readonly ConditionalWeakTable<World, Rooms> s_Rooms = new ConditionalWeakTable<World, Rooms>();

        /// <summary>What a job does after a member's state in a scene changed (the matches: ready to start, ended).</summary>
        public static readonly List<Action<Server, Scene, Scene.Member>> StateChanged = new List<Action<Server, Scene, Scene.Member>>();

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_SCENE_PLAYER_JOIN_SCENE_REQ] = JoinScene;
            Handlers.Map[ProtoID.CMD_SCENE_CREATESCENE_REQ] = CreateScene;
            Handlers.Map[ProtoID.CMD_SCENE_TRY_JOIN_SCENE_REQ] = TryJoinScene;
            Handlers.Map[ProtoID.CMD_SCENE_PLAYER_QUICK_JOIN_SCENE_REQ] = QuickJoinScene;
            Handlers.Map[ProtoID.CMD_SCENE_BRIEF_INFO_LIST_REQ] = BriefInfoList;
            Handlers.Map[ProtoID.CMD_PLAYER_LEAVE_SCENE_REQ] = LeaveScene;
            Handlers.Map[ProtoID.CMD_SCENE_KICKPLAYER_INSCENE_REQ] = KickPlayer;
            Handlers.Map[ProtoID.CMD_SCENE_PLAYER_CHANGE_STATUS_REQ] = ChangeStatus;
            Handlers.Map[ProtoID.CMD_PLAYER_CHANGE_STATE_IN_SCENE_REQ] = ChangeState;
            Handlers.Map[ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_REQ] = ChangeBriefInfo;
            Handlers.Map[ProtoID.CMD_SCENE_PLAYER_MOVE_REQ] = Move;
            Handlers.Map[ProtoID.CMD_SCENE_GET_INVITEE_LIST_REQ] = InviteeList;
            Handlers.Map[ProtoID.CMD_PLAYER_INVITE_PLAYER_JOIN_SCENE_REQ] = Invite;
            Handlers.Map[ProtoID.CMD_PLAYER_IS_INVITED_JOIN_SCENE_REQ_NTF_RSP] = AnswerInvitation;
            Handlers.RoleLogout.Add((server, role) =>
            {
                role.Part<Presence>().Lobby = ESceneTypeDef.None;
                Leave(server, role);
            });
        }

        /// <summary>The rooms of every kind in the world.</summary>
        public static List<Scene> All(World world)
        {
            return s_Rooms.GetOrCreateValue(world).List;
        }

        public static Scene Find(World world, int sceneId)
        {
            return All(world).Find(s => s.Id == sceneId);
        }

        public static Scene RoomOf(World.Role role)
        {
            return role.Part<Presence>().Room;
        }

        /// <summary>
        /// A room of the kind, made by nobody yet; the next free number of its lobby is its index.
        /// </summary>
        public static Scene Create(Server server, ESceneTypeDef type, string name, string password, int entryId = 0)
        {
            Rooms rooms = s_Rooms.GetOrCreateValue(server.World);
            SceneKind kind = Kinds[type];
            Scene scene = new Scene { Id = rooms.NextId++, Type = type, EntryId = entryId, Name = name ?? string.Empty, Password = password ?? string.Empty };
            for (scene.Index = 1; rooms.List.Exists(s => Kinds[s.Type].Lobby == kind.Lobby && s.Index == scene.Index); scene.Index++)
            {
            }
            rooms.List.Add(scene);
            kind.Created(server, scene);
            return scene;
        }

        /// <summary>
        /// The role joins the room with the status asked (leaving its room before): its joiner gets
        /// the room with everyone in it, the others the joiner. A refused seat answers the error.
        /// </summary>
        public static ErrorID Join(Server server, World.Role role, Scene scene, int status, bool host = false)
        {
            if (RoomOf(role) == scene)
            {
                return ErrorID.StateIsNotValid;
            }
            Scene.Member member = new Scene.Member { Role = role, Host = host, State = (int)EDanceScenePlayerState.Wait };
            ErrorID error = Kinds[scene.Type].Seat(scene, member, status);
            if (error != ErrorID.Success)
            {
                return error;
            }
            if (RoomOf(role) != null)
            {
                Leave(server, role);
            }
            scene.Send(new PlayerJoinSceneNtf { sceneId = scene.Id, playerInfo = PlayerInfo(scene, member) });
            scene.Members.Add(member);
            role.Part<Presence>().Room = scene;
            PlayerJoinSceneRsp rsp = new PlayerJoinSceneRsp { sceneType = (int)scene.Type, status = member.Status };
            rsp.sceneInfo = new SceneDetailInfo { briefInfo = BriefInfo(scene) };
            foreach (Scene.Member other in scene.Members)
            {
                rsp.sceneInfo.listPlayerInfo.Add(PlayerInfo(scene, other));
            }
            role.Conn?.Send(rsp);
            Kinds[scene.Type].Joined(server, scene, member);
            return ErrorID.Success;
        }

        /// <summary>
        /// The role leaves its room: every member hears of it, the leaver too. The host's place
        /// passes to the first member left; an empty room is gone.
        /// </summary>
        public static void Leave(Server server, World.Role role)
        {
            Scene scene = RoomOf(role);
            if (scene == null)
            {
                return;
            }
            Scene.Member member = scene.Find(role.RoleId);
            scene.Send(new PlayerLeaveSceneNtf { sceneId = scene.Id, leavePlayerId = role.RoleId, leaveSceneType = Kinds[scene.Type].LeaveType(scene) });
            scene.Members.Remove(member);
            role.Part<Presence>().Room = null;
            if (scene.Members.Count == 0)
            {
                All(server.World).Remove(scene);
                return;
            }
            if (member.Host)
            {
                Scene.Member next = scene.Members[0];
                next.Host = true;
                scene.Send(StatusNtf(next));
            }
            Kinds[scene.Type].Left(server, scene, member);
        }

        public static PlayerChangeStatusNtf StatusNtf(Scene.Member member)
        {
            return new PlayerChangeStatusNtf { playerId = member.Role.RoleId, status = member.Status, position = member.Position, bHost = member.Host };
        }

        public static SceneBriefInfoNtf BriefInfo(Scene scene)
        {
            SceneBriefInfoNtf info = Kinds[scene.Type].Brief(scene);
            info.sceneId = scene.Id;
            info.sceneIndex = scene.Index;
            info.sceneName = scene.Name;
            info.hasPassword = !string.IsNullOrEmpty(scene.Password);
            info.state = scene.State;
            return info;
        }

        public static ScenePlayerDetailInfo PlayerInfo(Scene scene, Scene.Member member)
        {
            ScenePlayerDetailInfo info = Kinds[scene.Type].Player(scene, member);
            info.playerId = member.Role.RoleId;
            info.playerName = member.Role.Name;
            info.sex = member.Role.Sex;
            info.bHost = member.Host;
            info.state = member.State;
            info.status = member.Status;
            info.attrs = member.Role.AttrNtf();
            return info;
        }

        /// <summary>The role as lists of players show it, with where it is.</summary>
        public static PlayerBaseInfo BaseInfo(World.Role role)
        {
            Scene room = RoomOf(role);
            return new PlayerBaseInfo
            {
                id = role.RoleId,
                name = role.Name,
                sex = (ESex)role.Sex,
                headIcon = string.Empty,
                isVIP = role.Long("IsVIP") != 0,
                vipLevel = (int)role.Long("VIPLevel"),
                level = (int)role.Long("Level"),
                position = new FriendPosition { sceneType = room == null ? 0 : (int)room.Type, sceneIndex = room == null ? 0 : room.Index, inSceneState = room == null ? 0 : room.State },
            };
        }

        private static bool IsLobby(ESceneTypeDef type)
        {
            SceneKind kind;
            return Kinds.TryGetValue(type, out kind) && kind.IsLobby;
        }

        /// <summary>
        /// A join with no scene id enters a lobby (leaving the room); with one, that room, its
        /// password asked.
        /// </summary>
        private static void JoinScene(Server server, Connection conn, ProtoBody body)
        {
            PlayerJoinSceneReq req = (PlayerJoinSceneReq)body;
            if (conn.Role == null)
            {
                return;
            }
            if (req.sceneId == 0 && IsLobby((ESceneTypeDef)req.sceneType))
            {
                Leave(server, conn.Role);
                conn.Role.Part<Presence>().Lobby = (ESceneTypeDef)req.sceneType;
                conn.Send(new PlayerJoinSceneRsp { sceneType = req.sceneType });
                return;
            }
            Scene scene = Find(server.World, req.sceneId);
            ErrorID error = scene == null ? ErrorID.SceneIsNotValid
                : scene.Password != string.Empty && scene.Password != req.password ? ErrorID.AccountOrPasswordError
                : Join(server, conn.Role, scene, req.status);
            if (error != ErrorID.Success)
            {
                conn.Send(new PlayerJoinSceneReqFailRsp { req = req, errorCode = error });
            }
        }

        /// <summary>The creator enters its new room as its host.</summary>
        private static void CreateScene(Server server, Connection conn, ProtoBody body)
        {
            PlayerCreateSceneReq req = (PlayerCreateSceneReq)body;
            PlayerCreateSceneRsp rsp = new PlayerCreateSceneRsp { req = req, errorCode = ErrorID.SceneIsNotValid };
            if (conn.Role != null && Kinds.ContainsKey((ESceneTypeDef)req.sceneType) && !IsLobby((ESceneTypeDef)req.sceneType)
                && (rsp.errorCode = Kinds[(ESceneTypeDef)req.sceneType].Creating(server, conn.Role, req)) == ErrorID.Success)
            {
                Leave(server, conn.Role);
                Scene scene = Create(server, (ESceneTypeDef)req.sceneType, req.sceneName, req.password, req.sceneEntryId);
                rsp.sceneId = scene.Id;
                rsp.errorCode = ErrorID.Success;
                conn.Send(rsp);
                Join(server, conn.Role, scene, 0, true);
                return;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// A room by its number in the role's lobby: one with a password asks for it first.
        /// </summary>
        private static void TryJoinScene(Server server, Connection conn, ProtoBody body)
        {
            PlayerTryJoinSceneReq req = (PlayerTryJoinSceneReq)body;
            if (conn.Role == null)
            {
                return;
            }
            ESceneTypeDef lobby = conn.Role.Part<Presence>().Lobby;
            Scene scene = All(server.World).Find(s => s.Index == req.sceneIndex && Kinds[s.Type].Lobby == lobby);
            ErrorID error = ErrorID.SceneIsNotValid;
            if (scene != null && scene.Password != string.Empty)
            {
                conn.Send(new RequirePwdNtf { sceneId = scene.Id, status = req.status });
                return;
            }
            if (scene != null)
            {
                error = Join(server, conn.Role, scene, req.status);
            }
            if (error != ErrorID.Success)
            {
                conn.Send(new PlayerTryJoinSceneRsp { req = req, error = error });
            }
        }

        /// <summary>The first room of the role's lobby that has no password and takes the role.</summary>
        private static void QuickJoinScene(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            ESceneTypeDef lobby = conn.Role.Part<Presence>().Lobby;
            foreach (Scene scene in All(server.World).ToArray())
            {
                if (Kinds[scene.Type].Lobby == lobby && scene.Password == string.Empty && Join(server, conn.Role, scene, 0) == ErrorID.Success)
                {
                    return;
                }
            }
            conn.Send(new PlayerQuickJoinSceneFailRsp { error = ErrorID.SceneIsNotValid });
        }

        /// <summary>
        /// One page of the rooms the role's lobby lists that pass every filter, by number.
        /// </summary>
        private static void BriefInfoList(Server server, Connection conn, ProtoBody body)
        {
            SceneBriefInfoListReq req = (SceneBriefInfoListReq)body;
            if (conn.Role == null)
            {
                return;
            }
            ESceneTypeDef lobby = conn.Role.Part<Presence>().Lobby;
            List<Scene> listed = All(server.World)
                .Where(s => Kinds[s.Type].Lobby == lobby && req.listConds.All(c => Kinds[s.Type].Filter(s, c)))
                .OrderBy(s => s.Index).ToList();
            int pageSize = Kinds.ContainsKey(lobby) ? Kinds[lobby].PageSize : 6;
            SceneBriefInfoListRsp rsp = new SceneBriefInfoListRsp { lobbySceneType = (int)lobby };
            rsp.totalPageCount = Math.Max(1, (listed.Count + pageSize - 1) / pageSize);
            rsp.curPageIndex = Math.Min(Math.Max(1, req.page), rsp.totalPageCount);
            foreach (Scene scene in listed.Skip((rsp.curPageIndex - 1) * pageSize).Take(pageSize))
            {
                rsp.listSceneInfo.Add(BriefInfo(scene));
            }
            conn.Send(rsp);
        }

        private static void LeaveScene(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role != null)
            {
                if (RoomOf(conn.Role) == null)
                {
                    conn.Role.Part<Presence>().Lobby = ESceneTypeDef.None;
                }
                Leave(server, conn.Role);
            }
        }

        /// <summary>
        /// The room's host puts a member out: everyone in the room hears who, then the leave.
        /// </summary>
        public static ErrorID Kick(Server server, World.Role host, ulong kickedId)
        {
            Scene scene = host == null ? null : RoomOf(host);
            Scene.Member kicked = scene == null ? null : scene.Find(kickedId);
            if (scene == null || !scene.Find(host.RoleId).Host)
            {
                return ErrorID.PrivIsNotEnough;
            }
            if (kicked == null || kicked.Role == host)
            {
                return ErrorID.StateIsNotValid;
            }
            scene.Send(new PlayerIsKickedInSceneNtf { kickedPlayerId = kickedId });
            Leave(server, kicked.Role);
            return ErrorID.Success;
        }

        private static void KickPlayer(Server server, Connection conn, ProtoBody body)
        {
            ErrorID error = Kick(server, conn.Role, ((PlayerKickPlayerInSceneReq)body).kickedPlayerId);
            if (error != ErrorID.Success)
            {
                conn.Send(new PlayerKickPlayerInSceneFailRsp { errorCode = error });
            }
        }

        private static void ChangeStatus(Server server, Connection conn, ProtoBody body)
        {
            PlayerChangeStatusReq req = (PlayerChangeStatusReq)body;
            Scene scene = conn.Role == null ? null : RoomOf(conn.Role);
            Scene.Member target = scene == null ? null : scene.Find(req.targetPlayerId);
            ErrorID error = ErrorID.SceneIsNotValid;
            if (target != null && Kinds[scene.Type].ChangeStatus != null)
            {
                error = Kinds[scene.Type].ChangeStatus(server, scene, scene.Find(conn.Role.RoleId), target, req.status);
            }
            if (error != ErrorID.Success)
            {
                conn.Send(new PlayerChangeStatusFailRsp { error = error, req = req });
            }
        }

        private static void ChangeState(Server server, Connection conn, ProtoBody body)
        {
            PlayerChangeStateInSceneReq req = (PlayerChangeStateInSceneReq)body;
            Scene scene = conn.Role == null ? null : RoomOf(conn.Role);
            if (scene == null)
            {
                conn.Send(new PlayerChangeStateInSceneFailRsp { error = ErrorID.SceneIsNotValid });
                return;
            }
            Scene.Member member = scene.Find(conn.Role.RoleId);
            member.State = req.state;
            scene.Send(new PlayerChangeStateInSceneNtf { playerId = conn.Role.RoleId, state = req.state });
            StateChanged.ForEach(changed => changed(server, scene, member));
        }

        /// <summary>The host renames the room or sets its password (none when empty).</summary>
        private static void ChangeBriefInfo(Server server, Connection conn, ProtoBody body)
        {
            PlayerChangeSceneBriefInfoReq req = (PlayerChangeSceneBriefInfoReq)body;
            Scene scene = conn.Role == null ? null : RoomOf(conn.Role);
            if (scene == null || !scene.Find(conn.Role.RoleId).Host)
            {
                conn.Send(new PlayerChangeSceneBriefInfoFailRsp { req = req, error = ErrorID.PrivIsNotEnough });
                return;
            }
            scene.Name = req.sceneName ?? string.Empty;
            scene.Password = req.newPwd ?? string.Empty;
            scene.Send(new PlayerChangeSceneBriefInfoNtf { req = req });
        }

        private static void Move(Server server, Connection conn, ProtoBody body)
        {
            Scene scene = conn.Role == null ? null : RoomOf(conn.Role);
            if (scene != null)
            {
                scene.Send(new ScenePlayerMoveNtf { movePlayerId = conn.Role.RoleId, req = (ScenePlayerMoveReq)body });
            }
        }

        /// <summary>One page of the roles on line, but the asker and those in its room.</summary>
        private static void InviteeList(Server server, Connection conn, ProtoBody body)
        {
            GetInviteeListOfRandomReq req = (GetInviteeListOfRandomReq)body;
            if (conn.Role == null)
            {
                return;
            }
            GetInviteeListOfRandomRsp rsp = new GetInviteeListOfRandomRsp { req = req };
            rsp.listInvitee.AddRange(Invitees(conn.Role, server.World.OnlineRoles(), req.pageIndex, out rsp.totalPageCount));
            conn.Send(rsp);
        }

        /// <summary>
        /// One page (six, pages from 1) of the roles given that are on line, but the asker and those in its room; the
        /// count of pages.
        /// </summary>
        public static List<PlayerBaseInfo> Invitees(World.Role asker, IEnumerable<World.Role> roles, int pageIndex, out int pages)
        {
            Scene room = RoomOf(asker);
            List<World.Role> invitees = roles.Where(r => r != asker && r.Conn != null && (room == null || RoomOf(r) != room)).ToList();
            const int pageSize = 6;
            pages = (invitees.Count + pageSize - 1) / pageSize;
            return invitees.Skip((Math.Max(1, pageIndex) - 1) * pageSize).Take(pageSize).Select(BaseInfo).ToList();
        }

        private static void Invite(Server server, Connection conn, ProtoBody body)
        {
            PlayerInvitePlayerJoinSceneReq req = (PlayerInvitePlayerJoinSceneReq)body;
            Scene scene = conn.Role == null ? null : RoomOf(conn.Role);
            World.Role invitee;
            if (scene == null || !server.World.Roles.TryGetValue(req.inviteePlayerId, out invitee) || invitee.Conn == null || RoomOf(invitee) == scene)
            {
                return;
            }
            PlayerInvitePlayerJoinSceneReqNtf ntf = new PlayerInvitePlayerJoinSceneReqNtf
            {
                inviterInfo = BaseInfo(conn.Role),
                targetSceneId = scene.Id,
                targetSceneName = scene.Name,
                targetSceneIndex = scene.Index,
                targetSceneType = (int)scene.Type,
            };
            Kinds[scene.Type].Invitation(scene, ntf);
            invitee.Conn.Send(ntf);
        }

        /// <summary>
        /// An invitee who agrees joins the room with no password asked; a refusal reaches the
        /// inviter.
        /// </summary>
        private static void AnswerInvitation(Server server, Connection conn, ProtoBody body)
        {
            PlayerIsInvitedJoinSceneReqNtfRsp rsp = (PlayerIsInvitedJoinSceneReqNtfRsp)body;
            World.Role inviter;
            server.World.Roles.TryGetValue(rsp.inviterPlayerId, out inviter);
            if (conn.Role == null)
            {
                return;
            }
            if (!rsp.agreed)
            {
                inviter?.Conn?.Send(new PlayerRefuseInvitedJoinSceneReqRsp());
                return;
            }
            Scene scene = Find(server.World, rsp.sceneId);
            ErrorID error = scene == null ? ErrorID.SceneIsNotValid : Join(server, conn.Role, scene, rsp.status);
            if (error != ErrorID.Success)
            {
                conn.Send(new PlayerAgreeInvitedJoinSceneFailRsp { errorCode = error, inviterPlayerId = rsp.inviterPlayerId });
            }
        }
    }
}
