// Part of the game server's plain stand-in (see Program.cs): the dance lobby and its rooms (the wait room): four dancer seats the host opens and closes, song and mode, ready, start; a team room's teams and a lovers' room's couples; and the songs each role keeps as favourites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    public static class DanceRoomHandlers
    {
        public const int Seats = 4;

        /// <summary>
        /// A dance room's own part: its song, mode and floor, its closed seats, the team each dancer chose (a normal
        /// team room; a dancer in none is left out) and the couples of its match (a lovers' room).
        /// </summary>
        public class DanceRoom
        {
            public DanceSceneMutableInfo Info = new DanceSceneMutableInfo();
            public HashSet<int> Closed = new HashSet<int>();
            public Dictionary<ulong, TeamId> Teams = new Dictionary<ulong, TeamId>();
            public List<Lovers> Couples = new List<Lovers>();
        }

        /// <summary>A couple of a lovers' match: its two dancers and, by lovers' section, its notes and their ranks' sum.</summary>
        public class Lovers
        {
            public List<ulong> Ids = new List<ulong>();
            public int[] Ranks = new int[LoverSections.Length], Notes = new int[LoverSections.Length];
        }

        /// <summary>The rounds of every chart a lovers' match's couples dance their section in (their hearts fill).</summary>
        public static readonly LoverSection[] LoverSections = { new LoverSection { begin_index = 2, end_index = 3 } };

        /// <summary>The songs a role keeps as favourites.</summary>
        public class Favourites
        {
            public List<int> Songs = new List<int>();
        }

        /// <summary>
        /// What starts a room's match once its host starts it and every dancer is ready: the
        /// matches job sets it from its own file. Until then it is PrepareStart.
        /// </summary>
        public static Action<Server, Scene> StartMatch = PrepareStart;

        [ModuleInitializer]
        internal static void Register()
        {
            SceneHandlers.Kinds[ESceneTypeDef.DanceLobby] = new SceneKind { IsLobby = true };
            SceneHandlers.Kinds[ESceneTypeDef.DanceScene] = new SceneKind
            {
                Lobby = ESceneTypeDef.DanceLobby,
                Created = Created,
                Seat = Seat,
                Brief = scene => new DanceSceneBriefInfoNtf { info = Room(scene).Info, dictPositionState = Positions(scene) },
                Player = (scene, member) => new DanceScenePlayerDetailInfo { position = member.Position },
                Filter = Filter,
                ChangeStatus = ChangeStatus,
                Joined = (server, scene, member) => SendTeams(scene, false),
                Left = (server, scene, member) => SendTeams(scene, false),
                Invitation = (scene, ntf) => ntf.targetSceneMode = Room(scene).Info.mode,
            };
            Handlers.Map[ProtoID.CMD_DANCESCENE_CHANGE_MUSIC_REQ] = ChangeMusic;
            Handlers.Map[ProtoID.CMD_DANCESCENE_OPEN_DANCE_POSITION_REQ] = OpenPosition;
            Handlers.Map[ProtoID.CMD_DANCESCENE_CLOSE_DANCE_POSITION_REQ] = ClosePosition;
            Handlers.Map[ProtoID.CMD_DANCESCENE_START_REQ] = Start;
            Handlers.Map[ProtoID.CMD_HASTEN_TO_READY_REQ] = HastenToReady;
            Handlers.Map[ProtoID.CMD_DANCESCENE_TeamOperationReq] = TeamOperation;
            Handlers.Map[ProtoID.CMD_MUSIC_GET_COLLECTED_SONG_LIST_REQ] = (server, conn, body) =>
                conn.Send(new GetCollectedSongListRsp { listSong = conn.Role.Part<Favourites>().Songs });
            Handlers.Map[ProtoID.CMD_MUSIC_COLLECT_SONG_REQ] = CollectSong;
            Handlers.Map[ProtoID.CMD_MUSIC_UN_COLLECT_SONG_REQ] = UnCollectSong;
        }

        public static DanceRoom Room(Scene scene)
        {
            return (DanceRoom)scene.Data;
        }

        /// <summary>The dance room the role is in and its member there, or null.</summary>
        private static Scene.Member MemberOf(Connection conn, out Scene scene)
        {
            scene = conn.Role == null ? null : SceneHandlers.RoomOf(conn.Role);
            if (scene == null || scene.Type != ESceneTypeDef.DanceScene)
            {
                scene = null;
                return null;
            }
            return scene.Find(conn.Role.RoleId);
        }

        /// <summary>
        /// A new room waits with the settings' default mode and floor (stubs/GameServer/Data/SystemSetting.json),
        /// a random song, easy, every seat open, and the check key of its matches' reports.
        /// </summary>
        private static void Created(Server server, Scene scene)
        {
            JsonElement setting = JsonDocument.Parse(File.ReadAllText(WorldHandlers.SettingsPath), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip })
                .RootElement.GetProperty("sceneSetting");
            DanceRoom room = new DanceRoom();
            room.Info.mode = Enum.Parse<EDanceMode>(setting.GetProperty("defaultMode").GetString());
            room.Info.backgroundId = setting.GetProperty("defaultScene").GetInt32();
            room.Info.difficulty = EDifficulty.Easy;
            room.Info.playWay = EPlayWay.Normal;
            room.Info.team_mode = EDanceTeamMode.FREE;
            room.Info.playCheckCode = Guid.NewGuid().ToString("N");
            scene.Data = room;
            scene.State = (int)EDanceSceneState.Waiting;
        }

        private static int FreeSeat(Scene scene)
        {
            for (int pos = 0; pos < Seats; pos++)
            {
                if (!Room(scene).Closed.Contains(pos) && !scene.Members.Exists(m => m.Status == (int)EDanceScenePlayerStatus.Dancer && m.Position == pos))
                {
                    return pos;
                }
            }
            return -1;
        }

        /// <summary>
        /// A joiner dances on the first free seat; asked for audience, or with no seat free and not
        /// asked to dance, it watches.
        /// </summary>
        private static ErrorID Seat(Scene scene, Scene.Member member, int status)
        {
            int seat = FreeSeat(scene);
            if (status == (int)EDanceScenePlayerStatus.Audiance || (seat < 0 && status != (int)EDanceScenePlayerStatus.Dancer))
            {
                member.Status = (int)EDanceScenePlayerStatus.Audiance;
                return ErrorID.Success;
            }
            if (seat < 0)
            {
                return ErrorID.SceneIsFullOfStatus;
            }
            member.Status = (int)EDanceScenePlayerStatus.Dancer;
            member.Position = seat;
            return ErrorID.Success;
        }

        /// <summary>Each seat: closed, the sex of its dancer, or open.</summary>
        private static Dictionary<int, EPositionState> Positions(Scene scene)
        {
            Dictionary<int, EPositionState> positions = new Dictionary<int, EPositionState>();
            for (int pos = 0; pos < Seats; pos++)
            {
                Scene.Member dancer = scene.Members.Find(m => m.Status == (int)EDanceScenePlayerStatus.Dancer && m.Position == pos);
                positions[pos] = Room(scene).Closed.Contains(pos) ? EPositionState.Closed
                    : dancer == null ? EPositionState.None : (EPositionState)dancer.Role.Sex;
            }
            return positions;
        }

        /// <summary>The lobby's filters: rooms still waiting, rooms of one mode (0: any).</summary>
        private static bool Filter(Scene scene, SceneListFilterCond cond)
        {
            switch ((EDanceSceneListFilterCond)cond.conditon)
            {
                case EDanceSceneListFilterCond.State:
                    return cond.param != (int)EDanceSceneState.Waiting || scene.State == cond.param;
                case EDanceSceneListFilterCond.Mode:
                    return cond.param == 0 || (int)Room(scene).Info.mode == cond.param;
            }
            return true;
        }

        /// <summary>
        /// A member dances (on a free seat), judges (the host only) or watches; the host may set
        /// others' status and hand its place to a member who doesn't watch.
        /// </summary>
        private static ErrorID ChangeStatus(Server server, Scene scene, Scene.Member asker, Scene.Member target, int status)
        {
            if (asker != target && !asker.Host)
            {
                return ErrorID.PrivIsNotEnough;
            }
            if (status == (int)EDanceScenePlayerStatus.Host)
            {
                if (target.Status == (int)EDanceScenePlayerStatus.Audiance || target.Host)
                {
                    return ErrorID.StateIsNotValid;
                }
                asker.Host = false;
                target.Host = true;
                scene.Send(SceneHandlers.StatusNtf(asker));
                scene.Send(SceneHandlers.StatusNtf(target));
                return ErrorID.Success;
            }
            if (target.Status == status || (status == (int)EDanceScenePlayerStatus.Judge && !target.Host)
                || (status == (int)EDanceScenePlayerStatus.Audiance && target.Host))
            {
                return ErrorID.StateIsNotValid;
            }
            if (status == (int)EDanceScenePlayerStatus.Dancer)
            {
                int seat = FreeSeat(scene);
                if (seat < 0)
                {
                    return ErrorID.SceneIsFullOfStatus;
                }
                target.Position = seat;
            }
            else if (status == (int)EDanceScenePlayerStatus.Judge || status == (int)EDanceScenePlayerStatus.Audiance)
            {
                target.Position = 0;
            }
            else
            {
                return ErrorID.StateIsNotValid;
            }
            target.Status = status;
            target.State = (int)EDanceScenePlayerState.Wait;
            scene.Send(SceneHandlers.StatusNtf(target));
            SendTeams(scene, false);
            return ErrorID.Success;
        }

        /// <summary>
        /// The host sets the song (0: random), mode, difficulty, floor and team mode; a new team mode starts with no teams.
        /// </summary>
        private static void ChangeMusic(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            Scene.Member member = MemberOf(conn, out scene);
            PlayerChangeMusicReq req = (PlayerChangeMusicReq)body;
            if (member == null || !member.Host || req.info == null)
            {
                conn.Send(new PlayerChangeMusicFailRsp());
                return;
            }
            req.info.playCheckCode = Room(scene).Info.playCheckCode;
            EDanceTeamMode was = Room(scene).Info.team_mode;
            Room(scene).Info = req.info;
            scene.Send(new PlayerChangeMusicNtf { info = req.info });
            if (was != req.info.team_mode)
            {
                Room(scene).Teams.Clear();
                SendTeams(scene, was == EDanceTeamMode.NORMAL_TEAM);
            }
        }

        private static TeamId TeamOf(DanceRoom room, Scene.Member member)
        {
            TeamId team;
            return room.Teams.TryGetValue(member.Role.RoleId, out team) ? team : TeamId.None;
        }

        /// <summary>
        /// A normal team room's teams (its dancers by seat: those of no team, Team1's, Team2's) to everyone in it; a
        /// member no longer dancing is in no team. <paramref name="cleared"/>: the room was one, its teams are gone.
        /// </summary>
        private static void SendTeams(Scene scene, bool cleared)
        {
            DanceRoom room = Room(scene);
            if (room.Info.team_mode != EDanceTeamMode.NORMAL_TEAM && !cleared)
            {
                return;
            }
            List<Scene.Member> dancers = scene.Members.Where(m => m.Status == (int)EDanceScenePlayerStatus.Dancer).OrderBy(m => m.Position).ToList();
            foreach (ulong gone in room.Teams.Keys.Where(id => !dancers.Exists(m => m.Role.RoleId == id)).ToList())
            {
                room.Teams.Remove(gone);
            }
            foreach (TeamId team in new[] { TeamId.None, TeamId.Team1, TeamId.Team2 })
            {
                scene.Send(new TeamStateNtf { teamId = team, roleIds = dancers.Where(m => !cleared && TeamOf(room, m) == team).Select(m => m.Role.RoleId).ToList() });
            }
        }

        /// <summary>
        /// A dancer of a waiting normal team room joins a team (of half the seats at most) or leaves its own (None);
        /// the room hears the teams.
        /// </summary>
        private static void TeamOperation(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            Scene.Member member = MemberOf(conn, out scene);
            TeamId team = ((TeamOperationReq)body).teamId;
            ErrorID error = member == null || member.Status != (int)EDanceScenePlayerStatus.Dancer || Room(scene).Info.team_mode != EDanceTeamMode.NORMAL_TEAM
                || scene.State != (int)EDanceSceneState.Waiting || team < TeamId.None || team >= TeamId.Count ? ErrorID.StateIsNotValid
                : team != TeamId.None && TeamOf(Room(scene), member) != team
                    && scene.Members.Count(m => m.Status == (int)EDanceScenePlayerStatus.Dancer && TeamOf(Room(scene), m) == team) >= Seats / 2 ? ErrorID.SceneIsFullOfStatus
                : ErrorID.Success;
            conn.Send(new TeamOperationRsp { errCode = error });
            if (error == ErrorID.Success)
            {
                Room(scene).Teams.Remove(member.Role.RoleId);
                if (team != TeamId.None)
                {
                    Room(scene).Teams.Add(member.Role.RoleId, team);
                }
                SendTeams(scene, false);
            }
        }

        /// <summary>
        /// A lovers' room's match: its dancers by seat make couples (a couple of the couple job's first, when both
        /// dance), the first its angel team, the second its demon team; the lovers' sections come with them.
        /// </summary>
        public static void PrepareTeams(Scene scene, PrepareStartNtf ntf)
        {
            DanceRoom room = Room(scene);
            room.Couples.Clear();
            if (room.Info.team_mode != EDanceTeamMode.LOVER_TEAM)
            {
                return;
            }
            List<World.Role> left = scene.Members.Where(m => m.Status == (int)EDanceScenePlayerStatus.Dancer).OrderBy(m => m.Position).Select(m => m.Role).ToList();
            while (left.Count > 0)
            {
                Couple couple = CoupleHandlers.Of(left[0]);
                World.Role partner = couple != null && left.Contains(couple.Lover(left[0])) ? couple.Lover(left[0]) : left.ElementAtOrDefault(1);
                Lovers lovers = new Lovers();
                lovers.Ids.Add(left[0].RoleId);
                left.RemoveAt(0);
                if (partner != null)
                {
                    lovers.Ids.Add(partner.RoleId);
                    left.Remove(partner);
                }
                room.Couples.Add(lovers);
            }
            ntf.match_lover_team1 = room.Couples.ElementAtOrDefault(0)?.Ids;
            ntf.match_lover_team2 = room.Couples.ElementAtOrDefault(1)?.Ids;
            ntf.lover_section_list = LoverSections.ToList();
        }

        /// <summary>
        /// A round a lovers' match's dancer reports in a lovers' section fills its couple's heart of the section: the
        /// share, in percent, of the best its notes so far could rank (all perfect: full). Null outside.
        /// </summary>
        public static LoverSectionMarkInfo LoverMark(Scene scene, World.Role role, ReportRoundInfoReq req)
        {
            DanceRoom room = scene.Data as DanceRoom;
            Lovers lovers = room == null ? null : room.Couples.Find(l => l.Ids.Contains(role.RoleId));
            int section = Array.FindIndex(LoverSections, s => req.curRound >= s.begin_index && req.curRound <= s.end_index);
            if (lovers == null || section < 0)
            {
                return null;
            }
            lovers.Ranks[section] += req.listInfo.Sum(note => (int)note.rank);
            lovers.Notes[section] += req.listInfo.Count;
            return new LoverSectionMarkInfo { cur_score_per = Heart(lovers, section) };
        }

        private static int Heart(Lovers lovers, int section)
        {
            return lovers.Notes[section] == 0 ? 0 : lovers.Ranks[section] * 100 / (lovers.Notes[section] * (int)ERoundRank.Perfect);
        }

        /// <summary>
        /// The teams' results of a team room's match from its dancers': a normal team room's two teams with their summed
        /// marks and experience, best first; a lovers' room's couples (angel, demon) with theirs and the hearts they
        /// filled of their sections.
        /// </summary>
        public static void TeamResults(Scene scene, EndStageNtf ntf)
        {
            DanceRoom room = Room(scene);
            if (room.Info.team_mode == EDanceTeamMode.NORMAL_TEAM)
            {
                ntf.listTeam = new[] { TeamId.Team1, TeamId.Team2 }.Select(team =>
                {
                    List<EndStagePlayerInfo> members = ntf.listPlayer.FindAll(p => room.Teams.TryGetValue(p.id, out TeamId t) && t == team);
                    return new EndStageTeamInfo { teamId = team, score = members.Sum(p => p.mark), exp = members.Sum(p => p.exp) };
                }).OrderByDescending(t => t.score).ToList();
            }
            else if (room.Info.team_mode == EDanceTeamMode.LOVER_TEAM)
            {
                EndStageLoverTeamInfo[] couples = room.Couples.Select(lovers =>
                {
                    List<EndStagePlayerInfo> members = ntf.listPlayer.FindAll(p => lovers.Ids.Contains(p.id));
                    return new EndStageLoverTeamInfo
                    {
                        total_score = members.Sum(p => p.mark),
                        exp = members.Sum(p => p.exp),
                        max_star = LoverSections.Length,
                        star = Enumerable.Range(0, LoverSections.Length).Count(section => Heart(lovers, section) == 100),
                    };
                }).ToArray();
                ntf.lover_team1 = couples.ElementAtOrDefault(0);
                ntf.lover_team2 = couples.ElementAtOrDefault(1);
            }
        }

        private static void OpenPosition(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            Scene.Member member = MemberOf(conn, out scene);
            int pos = ((OpenDancePositionReq)body).pos;
            ErrorID error = member == null || !member.Host ? ErrorID.PrivIsNotEnough
                : Room(scene).Closed.Remove(pos) ? ErrorID.Success : ErrorID.StateIsNotValid;
            conn.Send(new OpenDancePositionRsp { error = error });
            if (error == ErrorID.Success)
            {
                scene.Send(new OpenDancePositionNtf { pos = pos });
            }
        }

        /// <summary>
        /// The host closes a seat; its dancer, if any, is put out of the room.
        /// </summary>
        private static void ClosePosition(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            Scene.Member member = MemberOf(conn, out scene);
            int pos = ((CloseDancePositionReq)body).pos;
            Scene.Member dancer = scene == null ? null : scene.Members.Find(m => m.Status == (int)EDanceScenePlayerStatus.Dancer && m.Position == pos);
            ErrorID error = member == null || !member.Host ? ErrorID.PrivIsNotEnough
                : pos < 0 || pos >= Seats || dancer == member || Room(scene).Closed.Contains(pos) ? ErrorID.StateIsNotValid
                : ErrorID.Success;
            if (error == ErrorID.Success && dancer != null)
            {
                error = SceneHandlers.Kick(server, conn.Role, dancer.Role.RoleId);
            }
            conn.Send(new CloseDancePositionRsp { error = error });
            if (error == ErrorID.Success)
            {
                Room(scene).Closed.Add(pos);
                scene.Send(new CloseDancePositionNtf { pos = pos });
            }
        }

        /// <summary>
        /// The host starts once some member dances and every other dancer is ready.
        /// </summary>
        private static void Start(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            Scene.Member member = MemberOf(conn, out scene);
            if (member == null || !member.Host)
            {
                conn.Send(new PlayerStartFailRsp { error = ErrorID.PrivIsNotEnough });
                return;
            }
            List<Scene.Member> dancers = scene.Members.FindAll(m => m.Status == (int)EDanceScenePlayerStatus.Dancer);
            if (dancers.Count == 0 || dancers.Exists(m => !m.Host && m.State != (int)EDanceScenePlayerState.Ready))
            {
                conn.Send(new PlayerStartFailRsp { error = ErrorID.NotAllReady });
                return;
            }
            StartMatch(server, scene);
        }

        /// <summary>
        /// Tells the room's players to prepare the match: its song (a random one of the music
        /// table when none is chosen), mode, difficulty and floor; the room is then preparing.
        /// </summary>
        public static void PrepareStart(Server server, Scene scene)
        {
            DanceSceneMutableInfo info = Room(scene).Info;
            Random random = new Random();
            int musicId = info.musicId;
            if (musicId == 0)
            {
                if (StaticDataVisitor.Instance.GetCount(typeof(MusicStaticData)) == 0)
                {
                    GlobalFunc.LoadStaticBytes("music.bytes", typeof(MusicStaticData));
                }
                int[] songs = StaticDataVisitor.Instance.GetDataEnumerator<MusicStaticData>().Select(m => m.MusicId).ToArray();
                musicId = songs.Length > 0 ? songs[random.Next(songs.Length)] : 0;
            }
            scene.State = (int)EDanceSceneState.Preparing;
            scene.Send(new PrepareStartNtf
            {
                musicId = musicId,
                mode = info.mode,
                difficulty = info.difficulty,
                playway = info.playWay,
                bgId = info.backgroundId,
                rand = random.Next(),
            });
        }

        /// <summary>The host urges the dancers who aren't ready.</summary>
        private static void HastenToReady(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            Scene.Member member = MemberOf(conn, out scene);
            if (member == null || !member.Host)
            {
                return;
            }
            foreach (Scene.Member dancer in scene.Members.Where(m => m.Status == (int)EDanceScenePlayerStatus.Dancer && !m.Host && m.State != (int)EDanceScenePlayerState.Ready))
            {
                dancer.Role.Conn?.Send(new HastenToReadyNtf());
            }
        }

        private static void CollectSong(Server server, Connection conn, ProtoBody body)
        {
            CollectSongReq req = (CollectSongReq)body;
            List<int> songs = conn.Role.Part<Favourites>().Songs;
            if (!songs.Contains(req.songId))
            {
                songs.Add(req.songId);
            }
            conn.Send(new CollectSongRsp { req = req, error = ErrorID.Success });
        }

        private static void UnCollectSong(Server server, Connection conn, ProtoBody body)
        {
            UnCollectSongReq req = (UnCollectSongReq)body;
            conn.Role.Part<Favourites>().Songs.Remove(req.songId);
            conn.Send(new UnCollectSongRsp { req = req, error = ErrorID.Success });
        }
    }
}
