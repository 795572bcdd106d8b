// Part of the game server's plain stand-in (see Program.cs): the guild battle. Its phases (enroll, prepare, prepared,
// battle, closed) follow each other from the stand-in's start as Data/GuildBattle.json times them; every role hears the
// phase at login and when it changes. A guild (GuildHandlers' guilds) is enrolled by its leader or vice leader, who
// appoints its participants; in the battle each participant challenges the stages: a challenge is a dance match of the
// challenger alone (the stage's song, mode and floor), whose mark gives its stars and may occupy the stage for the
// guild. A guild's stars are those of the stages it holds; the guilds rank by them. The windows a role has open are
// sent their changes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    public static class GuildBattleHandlers
    {
        public class Settings
        {
            public int EnrollSeconds, PrepareSeconds, PrepareFinishedSeconds, StartSeconds, MaxParticipants, ChallengeTimes, MaxResource, MaxContribution;
            public List<int> ResourceLevels = new List<int>(), ContributionLevels = new List<int>();
            public List<string> GuildRewards = new List<string>(), PersonRewards = new List<string>();
            public List<StageSetting> Stages = new List<StageSetting>();
        }

        public class StageSetting
        {
            public int Id, Type, SongId, DanceMode, Difficulty, SceneId;
            public string Name, Icon, Rewards;
            public List<int> Stars = new List<int>();
        }

        /// <summary>An enrolled guild: its participants, whether free places are filled with the members who apply on their own, its stars.</summary>
        public class Entry
        {
            public GuildHandlers.Guild Guild;
            public HashSet<ulong> Participants = new HashSet<ulong>();
            public bool AutoFill = true;
            public int Stars;
        }

        /// <summary>A stage: its occupier (its guild and result), the dancer challenging it now, the last challenge's end.</summary>
        public class StageState
        {
            public World.Role Occupier;
            public uint OccupierGuild;
            public string OccupierGuildName;
            public FightResultInfo OccupierResult;
            public World.Role Challenger;
            public StageIconPlayerInfo LastChallenger;
            public ChallengeState LastResult;
        }

        /// <summary>A world's war: when it began, the phase its roles were told, the enrolled guilds, the stages, the challenges.</summary>
        public class War
        {
            public DateTime Begin = DateTime.Now;
            public DanceGroupWarPhase Told = DanceGroupWarPhase.UnOpened;
            public Dictionary<uint, Entry> Entries = new Dictionary<uint, Entry>();
            public Dictionary<int, StageState> Stages = new Dictionary<int, StageState>();
            public List<ChallengeRecord> Records = new List<ChallengeRecord>();
        }

        /// <summary>A role's part: its own settings and results, and the war's windows it has open.</summary>
        public class Player
        {
            public bool AutoApply, EnrollOpen, ListOpen, MainOpen, RankOpen;
            public int StageOpen, Challenges, Stars;
        }

        private static Settings s_Settings;
        private static readonly ConditionalWeakTable<World, War> s_Wars = new ConditionalWeakTable<World, War>();

        public static Settings Config
        {
            get { return s_Settings ?? (s_Settings = ActivityHandlers.ReadData<Settings>(Path.Combine(AppContext.BaseDirectory, "Data", "GuildBattle.json"))); }
        }

        /// <summary>The world's war, begun at its first use (the stand-in's first tick).</summary>
        public static War WarOf(World world)
        {
            War war = s_Wars.GetOrCreateValue(world);
            foreach (StageSetting stage in Config.Stages.Where(s => !war.Stages.ContainsKey(s.Id)))
            {
                war.Stages[stage.Id] = new StageState();
            }
            return war;
        }

        [ModuleInitializer]
        internal static void Register()
        {
            SceneHandlers.Kinds[ESceneTypeDef.Home] = new SceneKind
            {
                Seat = (scene, member, status) =>
                {
                    member.Status = (int)EDanceScenePlayerStatus.Dancer;
                    return ErrorID.Success;
                },
                Brief = scene => new DanceSceneBriefInfoNtf
                {
                    info = (DanceSceneMutableInfo)scene.Data, dictPositionState = scene.Members.ToDictionary(m => m.Position, m => (EPositionState)m.Role.Sex),
                },
                Player = (scene, member) => new DanceScenePlayerDetailInfo { position = member.Position },
            };
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                Player player = role.Part<Player>();
                player.EnrollOpen = player.ListOpen = player.MainOpen = player.RankOpen = false;
                player.StageOpen = 0;
                conn.Send(PhaseNtf(server.World, role));
            });
            Handlers.RoleLogout.Add((server, role) =>
            {
                foreach (StageState stage in WarOf(server.World).Stages.Values.Where(s => s.Challenger == role))
                {
                    stage.Challenger = null;
                }
            });
            Handlers.Ticks.Add(Tick);
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_OPEN_ENROLL_UI_REQ] = OpenEnroll;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_ENROLL_REQ] = Enroll;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_OPEN_PREPARE_UI_REQ] = OpenPrepare;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_PARTICIPATE_MEMBER_LIST_REQ] = MemberList;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_EDIT_PARTICIPATE_MEMBER_REQ] = EditMember;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_SETTING_REQ] = Setting;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_OPEN_REWARD_UI_REQ] = Rewards;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_MAIN_UI_REQ] = MainUI;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_OPEN_STAGE_INFO_UI_REQ] = StageInfo;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_CHALLENGE_REQ] = Challenge;
            Handlers.Map[ProtoID.CMD_DANCE_GROUP_WAR_OPEN_RANKING_LIST_UI_REQ] = Ranking;
        }

        #region phases

        /// <summary>The phase at the time and the times of the phases.</summary>
        public static DanceGroupWarPhase Phase(War war, DateTime now, DanceGroupWarPhaseNtf times = null)
        {
            times = times ?? new DanceGroupWarPhaseNtf();
            times.enrollBeginTime = war.Begin;
            times.enrollEndTime = times.prepareBeginTime = war.Begin.AddSeconds(Config.EnrollSeconds);
            times.prepareEndTime = times.prepareBeginTime.AddSeconds(Config.PrepareSeconds);
            times.startBeginTime = times.prepareEndTime.AddSeconds(Config.PrepareFinishedSeconds);
            times.startEndTime = times.startBeginTime.AddSeconds(Config.StartSeconds);
            return now < times.enrollEndTime ? DanceGroupWarPhase.Enroll : now < times.prepareEndTime ? DanceGroupWarPhase.Prepare
                : now < times.startBeginTime ? DanceGroupWarPhase.PrepareFinished : now < times.startEndTime ? DanceGroupWarPhase.Start : DanceGroupWarPhase.Closed;
        }

        /// <summary>The phase as the role hears it: with its guild's enrollment and its job in the guild.</summary>
        public static DanceGroupWarPhaseNtf PhaseNtf(World world, World.Role role)
        {
            War war = WarOf(world);
            DanceGroupWarPhaseNtf ntf = new DanceGroupWarPhaseNtf { serverTime = DateTime.Now };
            ntf.phase = Phase(war, DateTime.Now, ntf);
            GuildHandlers.Guild guild = GuildHandlers.GuildOf(world, role);
            GuildHandlers.Member member = guild == null ? null : guild.Find(role.RoleId);
            ntf.enroll = guild != null && war.Entries.ContainsKey(guild.Id);
            ntf.enrollExpired = !ntf.enroll && ntf.phase > DanceGroupWarPhase.Enroll;
            ntf.job = member == null ? EDGJob.Member : member.Job;
            return ntf;
        }

        /// <summary>
        /// A new phase is told to every role on line; as the battle begins, a guild filling its free places on its own
        /// takes the members who apply on their own.
        /// </summary>
        private static void Tick(Server server)
        {
            War war = WarOf(server.World);
            DanceGroupWarPhase phase = Phase(war, DateTime.Now);
            if (phase == war.Told)
            {
                return;
            }
            war.Told = phase;
            if (phase == DanceGroupWarPhase.Start)
            {
                foreach (Entry entry in war.Entries.Values.Where(e => e.AutoFill))
                {
                    foreach (GuildHandlers.Member member in entry.Guild.Members.Where(m => m.Role.Part<Player>().AutoApply))
                    {
                        if (entry.Participants.Count < Config.MaxParticipants)
                        {
                            entry.Participants.Add(member.Role.RoleId);
                        }
                    }
                }
            }
            foreach (World.Role role in server.World.OnlineRoles())
            {
                role.Conn.Send(PhaseNtf(server.World, role));
            }
        }

        #endregion

        #region lookups

        private static Entry EntryOf(World world, World.Role role, out GuildHandlers.Guild guild)
        {
            guild = role == null ? null : GuildHandlers.GuildOf(world, role);
            Entry entry;
            return guild != null && WarOf(world).Entries.TryGetValue(guild.Id, out entry) && entry.Guild == guild ? entry : null;
        }

        private static bool Manages(GuildHandlers.Guild guild, World.Role role)
        {
            GuildHandlers.Member member = guild == null ? null : guild.Find(role.RoleId);
            return member != null && (member.Job == EDGJob.Leader || member.Job == EDGJob.ViceLeader);
        }

        /// <summary>The number of levels a value reached.</summary>
        private static int Level(List<int> levels, int value)
        {
            return levels.Count(l => value >= l);
        }

        private static int Contribution(GuildHandlers.Guild guild, World.Role role)
        {
            GuildHandlers.Member member = guild == null ? null : guild.Find(role.RoleId);
            return member == null ? 0 : member.Contribution;
        }

        private static List<ItemAddInfo> Items(string items)
        {
            return string.IsNullOrEmpty(items) ? new List<ItemAddInfo>() : items.Split('|').Select(i => i.Split(','))
                .Select(p => new ItemAddInfo { itemId = int.Parse(p[0]), itemCount = int.Parse(p[1]), itemDuration = p.Length > 2 ? int.Parse(p[2]) : 0 }).ToList();
        }

        #endregion

        #region enroll, prepare and the participants

        /// <summary>The enroll window opened (its answer; closed when enrolling is over) or closed.</summary>
        private static void OpenEnroll(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            Player player = conn.Role.Part<Player>();
            player.EnrollOpen = ((DanceGroupWarOpenEnrollUIReq)body).opCode == 1;
            if (player.EnrollOpen)
            {
                conn.Send(EnrollUI(server.World));
            }
        }

        private static DanceGroupWarOpenEnrollUIRsp EnrollUI(World world)
        {
            bool open = Phase(WarOf(world), DateTime.Now) == DanceGroupWarPhase.Enroll;
            return new DanceGroupWarOpenEnrollUIRsp { advertisement = string.Empty, advertisementPictureName = string.Empty, errCode = open ? ErrorID.Success : ErrorID.War_EnrollClosed };
        }

        /// <summary>
        /// The leader or vice leader enrolls the guild while enrolling is open; the guild's members hear the phase again,
        /// and their open enroll windows their answer.
        /// </summary>
        private static void Enroll(Server server, Connection conn, ProtoBody body)
        {
            War war = WarOf(server.World);
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, conn.Role, out guild);
            ErrorID error = guild == null || entry != null ? ErrorID.StateIsNotValid : !Manages(guild, conn.Role) ? ErrorID.PrivIsNotEnough
                : Phase(war, DateTime.Now) != DanceGroupWarPhase.Enroll ? ErrorID.War_EnrollClosed : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                war.Entries[guild.Id] = new Entry { Guild = guild };
            }
            conn.Send(new DanceGroupWarEnrollRsp { errCode = error });
            if (error != ErrorID.Success)
            {
                return;
            }
            foreach (World.Role role in guild.Members.Select(m => m.Role).Where(r => r.Conn != null))
            {
                role.Conn.Send(PhaseNtf(server.World, role));
                if (role.Part<Player>().EnrollOpen)
                {
                    role.Conn.Send(EnrollUI(server.World));
                }
            }
        }

        /// <summary>The prepare window opened: the guild's resource and the member's contribution against their levels.</summary>
        private static void OpenPrepare(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null || ((DanceGroupWarOpenPrepareUIReq)body).opCode != 1)
            {
                return;
            }
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, conn.Role, out guild);
            if (entry == null)
            {
                conn.Send(new DanceGroupWarPrepareUIStateNtf { errCode = ErrorID.StateIsNotValid });
                return;
            }
            int contribution = Contribution(guild, conn.Role);
            DanceGroupWarPrepareUIStateNtf ntf = new DanceGroupWarPrepareUIStateNtf
            {
                curResource = guild.Resource, maxResource = Config.MaxResource, resourceLevel = Level(Config.ResourceLevels, guild.Resource),
                curContribute = contribution, maxContribute = Config.MaxContribution, contributeLevel = Level(Config.ContributionLevels, contribution),
            };
            ntf.resourceList.AddRange(Config.ResourceLevels);
            ntf.contributionList.AddRange(Config.ContributionLevels);
            conn.Send(ntf);
        }

        /// <summary>The participants' list (the guild's members, appointed or not) opened or closed.</summary>
        private static void MemberList(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            Player player = conn.Role.Part<Player>();
            player.ListOpen = ((DanceGroupWarParticipateMemberListReq)body).opCode == 1;
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, conn.Role, out guild);
            if (player.ListOpen && entry != null)
            {
                conn.Send(MemberListNtf(entry));
            }
        }

        private static DanceGroupWarParticipateMemberListStateNtf MemberListNtf(Entry entry)
        {
            DanceGroupWarParticipateMemberListStateNtf ntf = new DanceGroupWarParticipateMemberListStateNtf { maxParticipateCount = Config.MaxParticipants, WarAutoEnroll = entry.AutoFill };
            foreach (GuildHandlers.Member member in entry.Guild.Members)
            {
                Player player = member.Role.Part<Player>();
                ntf.participateMembers.Add(new ParticipateMemberInfo
                {
                    playerInfo = SceneHandlers.BaseInfo(member.Role), prepareContribution = member.Contribution, totalScore = player.Stars,
                    participate = entry.Participants.Contains(member.Role.RoleId), prepareContributionLevel = Level(Config.ContributionLevels, member.Contribution),
                    WarAutoApplication = player.AutoApply,
                });
            }
            return ntf;
        }

        /// <summary>The guild's open lists hear the participants again.</summary>
        private static void SendMemberLists(Entry entry)
        {
            foreach (World.Role role in entry.Guild.Members.Select(m => m.Role).Where(r => r.Conn != null && r.Part<Player>().ListOpen))
            {
                role.Conn.Send(MemberListNtf(entry));
            }
        }

        /// <summary>
        /// The leader or vice leader appoints a member of the guild (up to the most participants) or takes one off,
        /// before the battle.
        /// </summary>
        private static void EditMember(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupWarEditParticipateMemberReq req = (DanceGroupWarEditParticipateMemberReq)body;
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, conn.Role, out guild);
            ErrorID error = entry == null || guild.Find(req.roleId) == null || Phase(WarOf(server.World), DateTime.Now) >= DanceGroupWarPhase.Start ? ErrorID.StateIsNotValid
                : !Manages(guild, conn.Role) ? ErrorID.PrivIsNotEnough
                : req.participate && !entry.Participants.Contains(req.roleId) && entry.Participants.Count >= Config.MaxParticipants ? ErrorID.OverMaxStatusCount
                : ErrorID.Success;
            if (error == ErrorID.Success)
            {
                if (req.participate)
                {
                    entry.Participants.Add(req.roleId);
                }
                else
                {
                    entry.Participants.Remove(req.roleId);
                }
            }
            conn.Send(new DanceGroupWarEditParticipateMemberRsp { roleId = req.roleId, participate = req.participate, errCode = error });
            if (error == ErrorID.Success)
            {
                SendMemberLists(entry);
            }
        }

        /// <summary>
        /// A member's own setting (applying on its own), or its enrolled guild's (filling free places with those who
        /// apply), which only the leader sets.
        /// </summary>
        private static void Setting(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupWarSettingReq req = (DanceGroupWarSettingReq)body;
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, conn.Role, out guild);
            ErrorID error = guild == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (error == ErrorID.Success && req.settingType == DanceGroupWarSettingType.WarAutoEnroll)
            {
                error = entry == null ? ErrorID.StateIsNotValid : guild.Find(conn.Role.RoleId).Job != EDGJob.Leader ? ErrorID.PrivIsNotEnough : ErrorID.Success;
            }
            if (error == ErrorID.Success)
            {
                if (req.settingType == DanceGroupWarSettingType.WarAutoEnroll)
                {
                    entry.AutoFill = req.settting;
                }
                else
                {
                    conn.Role.Part<Player>().AutoApply = req.settting;
                }
            }
            conn.Send(new DanceGroupWarSettingRsp { settingType = req.settingType, settting = req.settting, errCode = error });
            if (error == ErrorID.Success && entry != null)
            {
                SendMemberLists(entry);
            }
        }

        /// <summary>The rewards of each level, the guild's and the member's, with the levels reached.</summary>
        private static void Rewards(Server server, Connection conn, ProtoBody body)
        {
            GuildHandlers.Guild guild = conn.Role == null ? null : GuildHandlers.GuildOf(server.World, conn.Role);
            DanceGroupWarOpenRewardUIRsp rsp = new DanceGroupWarOpenRewardUIRsp
            {
                resourceLevel = guild == null ? 0 : Level(Config.ResourceLevels, guild.Resource),
                contributeLevel = Level(Config.ContributionLevels, Contribution(guild, conn.Role)),
            };
            rsp.dancegGroupReward.AddRange(Config.GuildRewards.Select(r => new ItemAddInfoList { itemList = Items(r) }));
            rsp.items.AddRange(Config.PersonRewards.Select(r => new ItemAddInfoList { itemList = Items(r) }));
            conn.Send(rsp);
        }

        #endregion

        #region the battle hall

        /// <summary>The battle hall opened (by a member of an enrolled guild, from the battle on) or closed.</summary>
        private static void MainUI(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupWarMainUIReq req = (DanceGroupWarMainUIReq)body;
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, conn.Role, out guild);
            ErrorID error = req.opCode == MainUIOpCode.CLOSE ? ErrorID.Success : entry == null ? ErrorID.PrivIsNotEnough
                : Phase(WarOf(server.World), DateTime.Now) < DanceGroupWarPhase.Start ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (conn.Role != null)
            {
                conn.Role.Part<Player>().MainOpen = req.opCode == MainUIOpCode.OPEN && error == ErrorID.Success;
            }
            conn.Send(new DanceGroupWarMainUIRsp { opCode = req.opCode, errCode = error });
            if (conn.Role != null && conn.Role.Part<Player>().MainOpen)
            {
                conn.Send(MainUINtf(server.World, conn.Role, entry));
            }
        }

        private static WarMainUIDGBaseInfo GuildInfo(War war, Entry entry)
        {
            return new WarMainUIDGBaseInfo
            {
                groupId = entry.Guild.Id, groupName = entry.Guild.Name, badge = entry.Guild.Badge, score = entry.Stars,
                curChallengeTimes = entry.Guild.Members.Sum(m => m.Role.Part<Player>().Challenges), totalChallengeTimes = entry.Participants.Count * Config.ChallengeTimes,
                resourceLevel = Level(Config.ResourceLevels, entry.Guild.Resource), maxScore = Config.Stages.Count * 3,
                occupiedStageCount = war.Stages.Values.Count(s => s.OccupierGuild == entry.Guild.Id),
            };
        }

        private static StageIconPlayerInfo IconInfo(World.Role role, uint groupId, string groupName)
        {
            return new StageIconPlayerInfo { playerInfo = SceneHandlers.BaseInfo(role), groupId = groupId, groupName = groupName };
        }

        /// <summary>
        /// The hall as the role sees it: its guild and the best other enrolled guild, its stars, stages and challenges,
        /// and each stage with its occupier and its challenger (dancing now, or the last one's end).
        /// </summary>
        private static DanceGroupWarMainUIStateNtf MainUINtf(World world, World.Role role, Entry entry)
        {
            War war = WarOf(world);
            Player player = role.Part<Player>();
            bool participant = entry.Participants.Contains(role.RoleId);
            DanceGroupWarMainUIStateNtf ntf = new DanceGroupWarMainUIStateNtf
            {
                stars = player.Stars, myChallengeTimes = player.Challenges, myTotalChallengeTimes = participant ? Config.ChallengeTimes : 0,
                myContributeLevel = Level(Config.ContributionLevels, Contribution(entry.Guild, role)),
                myStageCount = war.Stages.Values.Count(s => s.Occupier == role),
            };
            ntf.dgBaseInfos.Add(GuildInfo(war, entry));
            Entry target = war.Entries.Values.Where(e => e != entry).OrderByDescending(e => e.Stars).FirstOrDefault();
            if (target != null)
            {
                ntf.dgBaseInfos.Add(GuildInfo(war, target));
            }
            foreach (StageSetting stage in Config.Stages)
            {
                StageState state = war.Stages[stage.Id];
                StageIconInfo icon = new StageIconInfo
                {
                    stageId = stage.Id, stageName = stage.Name, stageResourceName = stage.Icon, stageType = stage.Type, songId = stage.SongId, danceMode = stage.DanceMode,
                    stars = state.OccupierResult == null ? 0 : state.OccupierResult.stars, maxStars = stage.Stars.Count,
                };
                if (state.Occupier != null)
                {
                    icon.occupierIconInfo = IconInfo(state.Occupier, state.OccupierGuild, state.OccupierGuildName);
                    icon.occupierIconInfo.challengeStar = icon.stars;
                    icon.occupierIconInfo.challengeMark = state.OccupierResult.mark;
                }
                if (state.Challenger != null)
                {
                    GuildHandlers.Guild guild = GuildHandlers.GuildOf(world, state.Challenger);
                    icon.challengerIconInfo = IconInfo(state.Challenger, guild == null ? 0 : guild.Id, guild == null ? string.Empty : guild.Name);
                    icon.challengeState = ChallengeState.Challenging;
                }
                else if (state.LastChallenger != null)
                {
                    icon.challengerIconInfo = state.LastChallenger;
                    icon.challengeState = state.LastResult;
                }
                ntf.stages.Add(icon);
            }
            return ntf;
        }

        /// <summary>A stage's details opened (its song, star marks, rewards, occupier and challenges) or closed.</summary>
        private static void StageInfo(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupWarOpenStageInfoUIReq req = (DanceGroupWarOpenStageInfoUIReq)body;
            StageSetting stage = Config.Stages.Find(s => s.Id == req.stageId);
            if (conn.Role == null)
            {
                return;
            }
            conn.Role.Part<Player>().StageOpen = req.opCode == 1 && stage != null ? stage.Id : 0;
            if (conn.Role.Part<Player>().StageOpen != 0)
            {
                conn.Send(StageInfoNtf(server.World, stage));
            }
        }

        private static DanceGroupWarStageInfoUIStateNtf StageInfoNtf(World world, StageSetting stage)
        {
            War war = WarOf(world);
            StageState state = war.Stages[stage.Id];
            DanceGroupWarStageInfoUIStateNtf ntf = new DanceGroupWarStageInfoUIStateNtf
            {
                stageId = stage.Id, stageName = stage.Name, songId = stage.SongId, danceMode = stage.DanceMode, stageType = stage.Type, difficuty = stage.Difficulty,
                rewards = Items(stage.Rewards), occupierInfos = new List<FightResultInfo>(),
            };
            for (int i = 0; i < stage.Stars.Count; i++)
            {
                ntf.starBonuses[i + 1] = stage.Stars[i];
            }
            ntf.challengeRecords.AddRange(war.Records.Where(r => r.stageName == stage.Name));
            if (state.Occupier != null)
            {
                ntf.occupierInfos.Add(state.OccupierResult);
                ntf.occupierPlayerAttrClientNtfs.Add(state.Occupier.AttrNtf());
            }
            return ntf;
        }

        /// <summary>
        /// A participant of an enrolled guild with challenges left challenges a stage no one dances now, in the battle:
        /// a dance match of the challenger alone on the stage's song, mode and floor, in a scene of its own that the
        /// client in the hall takes for its wait room (a home scene) and whose check key covers its reports.
        /// </summary>
        private static void Challenge(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupWarChallengeReq req = (DanceGroupWarChallengeReq)body;
            World.Role role = conn.Role;
            War war = WarOf(server.World);
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, role, out guild);
            StageSetting stage = Config.Stages.Find(s => s.Id == req.stageId);
            ErrorID error = entry == null || stage == null || !entry.Participants.Contains(role.RoleId) || role.Part<Player>().Challenges >= Config.ChallengeTimes
                || war.Stages[stage.Id].Challenger != null || SceneHandlers.RoomOf(role) != null
                || Phase(war, DateTime.Now) != DanceGroupWarPhase.Start ? ErrorID.StateIsNotValid : ErrorID.Success;
            conn.Send(new DanceGroupWarChallengeRsp { errCode = error, playerInfo = role == null ? null : SceneHandlers.BaseInfo(role), stageId = req.stageId });
            if (error != ErrorID.Success)
            {
                return;
            }
            war.Stages[stage.Id].Challenger = role;
            role.Part<SceneHandlers.Presence>().Lobby = ESceneTypeDef.None;
            Scene scene = SceneHandlers.Create(server, ESceneTypeDef.Home, stage.Name, string.Empty, stage.Id);
            PrepareStartNtf ntf = new PrepareStartNtf
            {
                musicId = stage.SongId, mode = (EDanceMode)stage.DanceMode, difficulty = (EDifficulty)stage.Difficulty, bgId = stage.SceneId, rand = new Random().Next(),
            };
            DanceSceneMutableInfo info = new DanceSceneMutableInfo
            {
                mode = ntf.mode, difficulty = ntf.difficulty, musicId = ntf.musicId, backgroundId = ntf.bgId, playCheckCode = Guid.NewGuid().ToString("N"),
            };
            scene.Data = info;
            SceneHandlers.Join(server, role, scene, (int)EDanceScenePlayerStatus.Dancer, true);
            MatchHandlers.Prepare(server, scene, new[] { role }, ntf, info).Ended = (srv, room, results) => Challenged(srv, room, role, stage, results);
            SendHalls(server.World);
        }

        /// <summary>
        /// A challenge's end: the stars its mark reached; more stars than the occupier's (or as many and a higher mark)
        /// win and occupy the stage for the guild, its stars counted for the guild (and taken off the guild that held it)
        /// and the dancer, its rewards given.
        /// The dancer gets the result (its results as a guild battle's) and is out of the challenge's scene; the
        /// challenge is recorded, the open halls, stage details and ranks hear it.
        /// </summary>
        private static void Challenged(Server server, Scene scene, World.Role role, StageSetting stage, EndStageNtf results)
        {
            War war = WarOf(server.World);
            StageState state = war.Stages[stage.Id];
            Player player = role.Part<Player>();
            EndStagePlayerInfo dancer = results.listPlayer.First();
            results.stageKind = eStageKind.StageKindGroupWar;
            GuildHandlers.Guild guild;
            Entry entry = EntryOf(server.World, role, out guild);
            int stars = stage.Stars.Count(s => dancer.mark >= s);
            FightResultInfo defender = state.OccupierResult;
            bool win = entry != null && stars > 0 && (defender == null || stars > defender.stars || stars == defender.stars && dancer.mark > defender.mark);
            FightResultInfo attacker = new FightResultInfo
            {
                playerInfo = SceneHandlers.BaseInfo(role), mark = dancer.mark, comboNum = dancer.comboNum, continuePerfectNum = dancer.continuePerfectNum,
                dictRankNum = dancer.dictRankNum, grade = dancer.grade, stars = stars, stageName = stage.Name,
                danceGroupName = guild == null ? string.Empty : guild.Name, groupId = guild == null ? 0 : guild.Id,
            };
            player.Challenges++;
            war.Records.Add(new ChallengeRecord { challengeTime = DateTime.Now, attacker = attacker, defender = defender, winOrLose = win ? 1 : 0, stageName = stage.Name });
            state.Challenger = null;
            state.LastChallenger = IconInfo(role, attacker.groupId, attacker.danceGroupName);
            state.LastChallenger.challengeStar = stars;
            state.LastChallenger.challengeMark = dancer.mark;
            state.LastResult = win ? ChallengeState.ChallengeSucceeded : ChallengeState.ChallengeFailed;
            if (win)
            {
                Entry displaced;
                if (defender != null && war.Entries.TryGetValue(state.OccupierGuild, out displaced))
                {
                    displaced.Stars -= defender.stars;
                }
                state.Occupier = role;
                state.OccupierGuild = guild.Id;
                state.OccupierGuildName = guild.Name;
                state.OccupierResult = attacker;
                entry.Stars += stars;
                player.Stars += stars;
                ItemBagHandlers.Give(role, EItemActionSrc.DanceGroupWar, Items(stage.Rewards));
            }
            role.Conn?.Send(new DanceGroupWarChallengeResultNtf
            {
                playerid = role.RoleId, stageInfo = results, winOrLose = win, isOccupy = win, starCount = stars, guildStarCount = entry == null ? 0 : entry.Stars,
                currentTimes = player.Challenges, StageId = stage.Id,
            });
            scene.Members.Clear();
            role.Part<SceneHandlers.Presence>().Room = null;
            SceneHandlers.All(server.World).Remove(scene);
            SendHalls(server.World);
            foreach (World.Role other in server.World.OnlineRoles())
            {
                if (other.Part<Player>().StageOpen == stage.Id)
                {
                    other.Conn.Send(StageInfoNtf(server.World, stage));
                }
                if (other.Part<Player>().RankOpen)
                {
                    other.Conn.Send(RankingNtf(war));
                }
            }
        }

        /// <summary>The open halls hear the stages again.</summary>
        private static void SendHalls(World world)
        {
            foreach (World.Role role in world.OnlineRoles().Where(r => r.Part<Player>().MainOpen))
            {
                GuildHandlers.Guild guild;
                Entry entry = EntryOf(world, role, out guild);
                if (entry != null)
                {
                    role.Conn.Send(MainUINtf(world, role, entry));
                }
            }
        }

        /// <summary>The ranks (the enrolled guilds by their stars, then their stages) and every challenge, opened or closed.</summary>
        private static void Ranking(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            conn.Role.Part<Player>().RankOpen = ((DanceGroupWarOpenRankingListUIReq)body).opCode == RankListUIOpCode.OPEN;
            if (conn.Role.Part<Player>().RankOpen)
            {
                conn.Send(RankingNtf(WarOf(server.World)));
            }
        }

        private static DanceGroupWarRankingListUIStateNtf RankingNtf(War war)
        {
            DanceGroupWarRankingListUIStateNtf ntf = new DanceGroupWarRankingListUIStateNtf();
            ntf.challengeRecords.AddRange(war.Records);
            foreach (Entry entry in war.Entries.Values)
            {
                ntf.groupRankingList.Add(new DanceGroupWarGroupRankingInfo
                {
                    groupId = entry.Guild.Id, groupName = entry.Guild.Name, presidentName = entry.Guild.Leader.Role.Name, scores = entry.Stars,
                    stages = war.Stages.Values.Count(s => s.OccupierGuild == entry.Guild.Id), totalResource = entry.Guild.Resource, badge = entry.Guild.Badge,
                    totalHonour = entry.Guild.Honor,
                });
            }
            ntf.groupRankingList = ntf.groupRankingList.OrderByDescending(g => g.scores).ThenByDescending(g => g.stages).ToList();
            return ntf;
        }

        #endregion
    }
}
