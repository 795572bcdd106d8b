// Part of the game server's plain stand-in (see Program.cs): dance matches and novice teaching. A match's dancers get its
// stage (PrepareStartNtf: song, mode, floor, the mode's chart from Data/Stage and a check key), start together once each
// has loaded it (ToStart), report their rounds (each checked by its key and synced to the room) and end together (ToEnd)
// with everyone's results (EndStageNtf); a dance room then waits again. The best score of each role a song and mode makes
// the song's rank list.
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
    public static class MatchHandlers
    {
        /// <summary>A dancer's part of a match: its marks and the ranks of the notes it reported.</summary>
        public class Dancer
        {
            public World.Role Role;
            public bool Started, Ended;
            public int Mark, Combo, MaxCombo, Perfects, MaxPerfects;
            public Dictionary<ERoundRank, int> Ranks = new Dictionary<ERoundRank, int>
            {
                { ERoundRank.Miss, 0 }, { ERoundRank.Bad, 0 }, { ERoundRank.Good, 0 }, { ERoundRank.Great, 0 }, { ERoundRank.Perfect, 0 },
            };
        }

        /// <summary>A scene's match: what its reports' check covers, its dancers, and what its kind does with the results.</summary>
        public class Match
        {
            /// <summary>The check key, mode, difficulty, play way and song the players' reports are checked with.</summary>
            public DanceSceneMutableInfo Check;
            public int MusicId;
            public bool Started;
            public List<Dancer> Dancers = new List<Dancer>();
            /// <summary>Sends the results once every dancer ended (a dance room: EndStageNtf, then it waits again).</summary>
            public Action<Server, Scene, EndStageNtf> Ended = (server, scene, ntf) => scene.Send(ntf);
        }

        /// <summary>The best scores of a song and mode: role id, score, in the order they were reached.</summary>
        private class SongScores : Dictionary<(int, EDanceMode), List<KeyValuePair<ulong, int>>>
        {
        }

        /// <summary>What other jobs do with the results after a match's own (the manual: a room's match for the exchange quest).</summary>
        public static readonly List<Action<Server, Scene, Match, EndStageNtf>> MatchEnded = new List<Action<Server, Scene, Match, EndStageNtf>>();
        /// <summary>What other jobs add to each dancer's results at a match's end (the star dance: star light).</summary>
        public static readonly List<Action<Server, Dancer, EndStagePlayerInfo>> Danced = new List<Action<Server, Dancer, EndStagePlayerInfo>>();

        private static readonly ConditionalWeakTable<Scene, Match> s_Matches = new ConditionalWeakTable<Scene, Match>();
        private static readonly ConditionalWeakTable<World, SongScores> s_Scores = new ConditionalWeakTable<World, SongScores>();

        [ModuleInitializer]
        internal static void Register()
        {
            DanceRoomHandlers.StartMatch = StartRoomMatch;
            SceneHandlers.StateChanged.Add(StateChanged);
            Handlers.Map[ProtoID.CMD_DANCESCENE_REPORT_ROUND_INFO_REQ] = ReportRound;
            Handlers.Map[ProtoID.CMD_GET_SONGSCORE_RANK_LIST_REQ] = SongScoreRankList;
            Handlers.Map[ProtoID.CMD_GET_MY_SONGSCORE_RANK_LIST_REQ] = MySongScoreRankList;
            Handlers.Map[ProtoID.CMD_MUSIC_GET_NEWBIE_TEACH_REQ] = NewbieTeach;
            Handlers.Map[ProtoID.CMD_BEGIN_NEWBIE_TEACH_NTF] = (server, conn, body) => { };
        }

        /// <summary>The scene's match while it runs, else null.</summary>
        public static Match Of(Scene scene)
        {
            Match match;
            return s_Matches.TryGetValue(scene, out match) ? match : null;
        }

        /// <summary>The chart of a mode (stubs/GameServer/Data/Stage/&lt;mode&gt;.txt; reverse audition dances the audition chart).</summary>
        public static byte[] Chart(EDanceMode mode)
        {
            string name = mode == EDanceMode.AuditionReverse ? EDanceMode.Audition.ToString() : mode.ToString();
            return File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", "Stage", name + ".txt"));
        }

        /// <summary>
        /// Starts a match of the dancers in the scene: everyone in it is told to prepare the stage (the mode's chart
        /// and a new check key unless the notice has them). The reports are checked with <paramref name="check"/>
        /// (the settings the players' match reads: a dance room's info), else with the notice's own.
        /// </summary>
        public static Match Prepare(Server server, Scene scene, IEnumerable<World.Role> dancers, PrepareStartNtf ntf, DanceSceneMutableInfo check = null)
        {
            ntf.stage = ntf.stage ?? Chart(ntf.mode);
            ntf.checkKey = ntf.checkKey ?? (check == null ? Guid.NewGuid().ToString("N") : check.playCheckCode);
            Match match = new Match
            {
                MusicId = ntf.musicId,
                Check = check ?? new DanceSceneMutableInfo { playCheckCode = ntf.checkKey, mode = ntf.mode, difficulty = ntf.difficulty, playWay = ntf.playway, musicId = ntf.musicId },
            };
            match.Dancers.AddRange(dancers.Select(role => new Dancer { Role = role }));
            s_Matches.AddOrUpdate(scene, match);
            scene.Send(ntf);
            return match;
        }

        /// <summary>
        /// A dance room's start: its dancers dance its song (a random one of the songs in use when none is chosen), mode,
        /// difficulty and floor (a lovers' room: in couples); the room's check key covers their reports. After the results
        /// (a team room's: its teams' too) it waits again.
        /// </summary>
        private static void StartRoomMatch(Server server, Scene scene)
        {
            DanceSceneMutableInfo info = DanceRoomHandlers.Room(scene).Info;
            int musicId = info.musicId;
            if (musicId == 0)
            {
                if (StaticDataVisitor.Instance.GetCount(typeof(MusicStaticData)) == 0)
                {
                    GlobalFunc.LoadStaticBytes("music.bytes", typeof(MusicStaticData));
                }
                List<RoomMusicInfo> songs = MusicData.MatchInUseDatas;
                musicId = songs[new Random().Next(songs.Count)].MusicID;
            }
            scene.State = (int)EDanceSceneState.Preparing;
            IEnumerable<World.Role> dancers = scene.Members.Where(m => m.Status == (int)EDanceScenePlayerStatus.Dancer).Select(m => m.Role);
            PrepareStartNtf ntf = new PrepareStartNtf { musicId = musicId, mode = info.mode, difficulty = info.difficulty, playway = info.playWay, bgId = info.backgroundId, rand = new Random().Next() };
            DanceRoomHandlers.PrepareTeams(scene, ntf);
            Prepare(server, scene, dancers.ToList(), ntf, info).Ended = (srv, room, results) =>
            {
                DanceRoomHandlers.TeamResults(room, results);
                room.Send(results);
                room.State = (int)EDanceSceneState.Waiting;
                foreach (Scene.Member member in room.Members)
                {
                    member.State = (int)EDanceScenePlayerState.Wait;
                    room.Send(new PlayerChangeStateInSceneNtf { playerId = member.Role.RoleId, state = member.State });
                }
            };
        }

        /// <summary>
        /// Once every dancer still in the scene has loaded the stage the match starts; once every one ended, it ends.
        /// </summary>
        private static void StateChanged(Server server, Scene scene, Scene.Member member)
        {
            Match match = Of(scene);
            Dancer dancer = match == null ? null : match.Dancers.Find(d => d.Role == member.Role);
            if (dancer == null)
            {
                return;
            }
            List<Dancer> present = match.Dancers.FindAll(d => scene.Find(d.Role.RoleId) != null);
            if (member.State == (int)EDanceScenePlayerState.ToStart)
            {
                dancer.Started = true;
                if (!match.Started && present.All(d => d.Started))
                {
                    match.Started = true;
                    scene.State = (int)EDanceSceneState.Playing;
                    scene.Send(new StartStageNtf());
                }
            }
            else if (member.State == (int)EDanceScenePlayerState.ToEnd)
            {
                dancer.Ended = true;
                if (present.All(d => d.Ended))
                {
                    End(server, scene, match, present);
                }
            }
        }

        /// <summary>
        /// Everyone's results, best mark first: marks, the notes' ranks, the longest combo and run of perfects, a grade
        /// by the notes' ranks and experience by the mark (added to the role's, which may raise its level). The best score of each role makes the
        /// song's rank list; a dance counts for the dancer's guild.
        /// </summary>
        private static void End(Server server, Scene scene, Match match, List<Dancer> dancers)
        {
            s_Matches.Remove(scene);
            EndStageNtf ntf = new EndStageNtf();
            foreach (Dancer dancer in dancers.OrderByDescending(d => d.Mark))
            {
                int notes = dancer.Ranks.Values.Sum();
                int weighted = dancer.Ranks.Sum(r => (int)r.Key * r.Value);
                int exp = dancer.Mark / 100;
                EndStagePlayerInfo info = new EndStagePlayerInfo
                {
                    id = dancer.Role.RoleId,
                    mark = dancer.Mark,
                    grade = Grade(notes == 0 ? 0 : weighted * 100 / (notes * (int)ERoundRank.Perfect)),
                    exp = exp,
                    comboNum = dancer.MaxCombo,
                    continuePerfectNum = dancer.MaxPerfects,
                    dictRankNum = new Dictionary<ERoundRank, int>(dancer.Ranks),
                };
                Danced.ForEach(danced => danced(server, dancer, info));
                ntf.listPlayer.Add(info);
                LevelHandlers.AddExp(dancer.Role, exp);
                RecordScore(server.World, match.MusicId, match.Check.mode, dancer);
                GuildHandlers.MemberDanced(server.World, dancer.Role);
            }
            match.Ended(server, scene, ntf);
            MatchEnded.ForEach(ended => ended(server, scene, match, ntf));
        }

        /// <summary>The grade of a share (in percent) of the best the notes could rank.</summary>
        private static EDanceGrade Grade(int percent)
        {
            int[] least = { 95, 90, 80, 70, 60, 40 };
            EDanceGrade[] grades = { EDanceGrade.SSS, EDanceGrade.SS, EDanceGrade.S, EDanceGrade.A, EDanceGrade.B, EDanceGrade.C };
            int i = Array.FindIndex(least, l => percent >= l);
            return i < 0 ? EDanceGrade.D : grades[i];
        }

        /// <summary>
        /// A dancer's round: refused (ReportRoundInfoFailRsp) unless its digest matches the match's check key and
        /// settings; else its mark and notes count and the room hears the dancer's marks (and its couple's heart).
        /// </summary>
        private static void ReportRound(Server server, Connection conn, ProtoBody body)
        {
            ReportRoundInfoReq req = (ReportRoundInfoReq)body;
            Scene scene = conn.Role == null ? null : SceneHandlers.RoomOf(conn.Role);
            Match match = scene == null ? null : Of(scene);
            Dancer dancer = match == null ? null : match.Dancers.Find(d => d.Role == conn.Role);
            DanceSceneMutableInfo check = match == null ? null : match.Check;
            if (dancer == null || req.md5Bytes == null
                || !req.md5Bytes.SequenceEqual(req.MD5Encrypt(check.playCheckCode, check.mode, check.difficulty, check.playWay, check.musicId)))
            {
                conn.Send(new ReportRoundInfoFailRsp());
                return;
            }
            dancer.Mark += req.mark;
            foreach (ModeRoundInfo note in req.listInfo)
            {
                dancer.Ranks[note.rank]++;
                dancer.Combo = note.rank >= ERoundRank.Good ? dancer.Combo + 1 : 0;
                dancer.Perfects = note.rank == ERoundRank.Perfect ? dancer.Perfects + 1 : 0;
                dancer.MaxCombo = Math.Max(dancer.MaxCombo, dancer.Combo);
                dancer.MaxPerfects = Math.Max(dancer.MaxPerfects, dancer.Perfects);
            }
            scene.Send(new SyncRoundMarkNtf
            {
                id = conn.Role.RoleId, mark = req.mark, totalMark = dancer.Mark, listInfo = req.listInfo,
                lover_section_mark_info = DanceRoomHandlers.LoverMark(scene, conn.Role, req),
            });
        }

        private static List<KeyValuePair<ulong, int>> Scores(World world, int songId, EDanceMode mode)
        {
            SongScores scores = s_Scores.GetOrCreateValue(world);
            List<KeyValuePair<ulong, int>> list;
            if (!scores.TryGetValue((songId, mode), out list))
            {
                list = new List<KeyValuePair<ulong, int>>();
                scores.Add((songId, mode), list);
            }
            return list;
        }

        /// <summary>A dancer's mark replaces its score of the song and mode when higher; the list stays best first.</summary>
        private static void RecordScore(World world, int songId, EDanceMode mode, Dancer dancer)
        {
            List<KeyValuePair<ulong, int>> list = Scores(world, songId, mode);
            int i = list.FindIndex(s => s.Key == dancer.Role.RoleId);
            if (i >= 0 && list[i].Value >= dancer.Mark)
            {
                return;
            }
            if (i >= 0)
            {
                list.RemoveAt(i);
            }
            int at = list.FindIndex(s => s.Value < dancer.Mark);
            list.Insert(at < 0 ? list.Count : at, new KeyValuePair<ulong, int>(dancer.Role.RoleId, dancer.Mark));
        }

        /// <summary>The best scores of a song and mode, highest first (on equal scores the one reached first).</summary>
        private static void SongScoreRankList(Server server, Connection conn, ProtoBody body)
        {
            GetSongScoreRankListReq req = (GetSongScoreRankListReq)body;
            conn.Send(new GetSongScoreRankListRsp
            {
                req = req,
                rankList = Scores(server.World, req.songId, req.mode)
                    .Select(s => new SongScoreRankInfo { songId = req.songId, score = s.Value, playerInfo = SceneHandlers.BaseInfo(server.World.Roles[s.Key]) }).ToList(),
            });
        }

        /// <summary>The asker's place (from 1) in each song and mode it has a score of.</summary>
        private static void MySongScoreRankList(Server server, Connection conn, ProtoBody body)
        {
            GetMySongScoreRankListRsp rsp = new GetMySongScoreRankListRsp { dictRankList = new Dictionary<EDanceMode, Dictionary<int, int>>() };
            foreach (KeyValuePair<(int, EDanceMode), List<KeyValuePair<ulong, int>>> song in s_Scores.GetOrCreateValue(server.World))
            {
                int place = song.Value.FindIndex(s => s.Key == conn.Role.RoleId) + 1;
                if (place > 0)
                {
                    if (!rsp.dictRankList.ContainsKey(song.Key.Item2))
                    {
                        rsp.dictRankList.Add(song.Key.Item2, new Dictionary<int, int>());
                    }
                    rsp.dictRankList[song.Key.Item2][song.Key.Item1] = place;
                }
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// A lesson of a mode: its teacher (stubs/GameServer/Data/Teacher.json: name, sex, clothes by item type) and the
        /// mode's chart for the practice at its end.
        /// </summary>
        private static void NewbieTeach(Server server, Connection conn, ProtoBody body)
        {
            GetNewbieTeachReq req = (GetNewbieTeachReq)body;
            GetNewbieTeachRsp rsp = new GetNewbieTeachRsp { mode = req.mode, error = ErrorID.StateIsNotValid };
            if (req.mode > EDanceMode.None && req.mode < EDanceMode.Max)
            {
                rsp.info = ActivityHandlers.ReadData<NewbieTeachNtf>(Path.Combine(AppContext.BaseDirectory, "Data", "Teacher.json"));
                rsp.info.stage = Chart(req.mode);
                rsp.error = ErrorID.Success;
            }
            conn.Send(rsp);
        }
    }
}
