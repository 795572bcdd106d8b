// Part of the game server's plain stand-in (see Program.cs): the guilds (dance groups), kept in memory: the lobby's list and search, create, apply and approve, the members and their jobs, the guild's info, records, donations, mall, activities (sign-in, weekly boom, mission, doodle) and red envelopes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    /// <summary>
    /// The guilds of the world. A role is in at most one guild (its DanceGroupId attribute); it may
    /// apply to a few others meanwhile. What a guild's members see of it goes to them as notices
    /// whenever it changes.
    /// </summary>
    public static class GuildHandlers
    {
        public class Member
        {
            public World.Role Role;
            public EDGJob Job;
            public int Contribution;
            public int Merits;
            public DateTime SignedIn;
            public DateTime MissionDrawn;
            public int DoodleDrawn;
        }

        public class Envelope
        {
            public RedEnvelopeInfo Info;
            public List<int> Shares = new List<int>();
        }

        public class Guild
        {
            public uint Id;
            public string Name;
            public int Badge;
            public int Level = 1;
            public int Resource;
            public int Honor;
            public int Etiquette;
            public int WeekBoom;
            public string Summary = string.Empty;
            public string Announcement = string.Empty;
            public DateTime Created = DateTime.Now;
            public DateTime DismissAt;
            public DanceGroupStatus Status = DanceGroupStatus.Normal;
            public Dictionary<EDGJob, string> JobNames = new Dictionary<EDGJob, string>
            {
                { EDGJob.Leader, "Leader" }, { EDGJob.ViceLeader, "Vice Leader" }, { EDGJob.Manager, "Manager" },
                { EDGJob.Elite, "Elite" }, { EDGJob.Member, "Member" },
            };
            public List<Member> Members = new List<Member>();
            public List<World.Role> Applicants = new List<World.Role>();
            public List<DanceGroupRecordBody> Records = new List<DanceGroupRecordBody>();
            public List<Envelope> Envelopes = new List<Envelope>();
            public List<int> BoomDrawn = new List<int>();
            public int DoodlePercent;
            public List<string> Doodlers = new List<string>();
            public int DoodleFinished;
            public int MissionDances;

            public Member Leader { get { return Members.First(m => m.Job == EDGJob.Leader); } }

            public Member Find(ulong roleId)
            {
                return Members.FirstOrDefault(m => m.Role.RoleId == roleId);
            }
        }

        /// <summary>What a role has applied to (at most MaxApplications guilds) and when.</summary>
        public class Applications
        {
            public Dictionary<uint, DateTime> Guilds = new Dictionary<uint, DateTime>();
        }

        public const int MaxMembers = 50;
        public const int MaxApplications = 5;
        public const int ListPageSize = 5;
        public const int MemberPageSize = 8;
        public const int ApplicationHours = 72;
        public const int DismissSeconds = 3 * 24 * 3600;
        public const int BadgeChangeCost = 500;
        public const int JobRenameCost = 1000;
        public const int HonorPerLevel = 1000;

        /// <summary>The guilds of one world.</summary>
        private class State
        {
            public World World;
            public Dictionary<uint, Guild> Guilds = new Dictionary<uint, Guild>();
            public uint NextGuildId = 1001;
            public int NextEnvelopeId = 1;
        }

        private static readonly ConditionalWeakTable<World, State> s_States = new ConditionalWeakTable<World, State>();
        /// <summary>The state of the world whose request is being answered (each server answers on a thread of its own).</summary>
        [ThreadStatic]
        private static State s_State;
        private static readonly Random s_Random = new Random();

        private static Dictionary<uint, Guild> Guilds
        {
            get { return s_State.Guilds; }
        }

        private static void On(ProtoID id, Handlers.Handler handler)
        {
            Handlers.Map[id] = (server, conn, body) =>
            {
                s_State = s_States.GetOrCreateValue(server.World);
                s_State.World = server.World;
                handler(server, conn, body);
            };
        }

        #region settings the client is told of

        /// <summary>Item -> guild resource (and honour), member contribution and merits a donated piece gives.</summary>
        private static readonly int[][] s_DonateItems = { new[] { 200001, 50, 10, 5 }, new[] { 200002, 100, 20, 10 } };
        /// <summary>Item -> etiquette a donated piece gives.</summary>
        private static readonly int[][] s_EtiquetteItems = { new[] { 200006, 20 } };
        /// <summary>Mall: item, guild level it needs, merits and days or count of its three offers.</summary>
        private static readonly int[][] s_StoreItems =
        {
            new[] { 100301, 1, 10, 7, 25, 30, 60, 0 },
            new[] { 100302, 1, 10, 7, 25, 30, 60, 0 },
            new[] { 200001, 1, 5, 1, 20, 5, 35, 10 },
            new[] { 200003, 2, 30, 1, 80, 3, 120, 5 },
        };
        /// <summary>Red envelopes by type (advanced, normal, small): CurrencyM the sender pays, shares, the item its sender gets.</summary>
        private static readonly int[][] s_EnvelopeTypes = { new[] { 100, 10, 200002 }, new[] { 50, 5, 200001 }, new[] { 10, 2, 200001 } };
        /// <summary>What a day's sign-in gives the member.</summary>
        private static readonly KeyValuePair<GameResourceTypes, int>[] s_SignInReward =
        {
            new KeyValuePair<GameResourceTypes, int>(GameResourceTypes.CurrencyM, 20),
            new KeyValuePair<GameResourceTypes, int>(GameResourceTypes.DanceGroupMemberContribution, 10),
            new KeyValuePair<GameResourceTypes, int>(GameResourceTypes.DanceGroupExploit, 10),
        };
        /// <summary>Weekly boom stages: points reached, guild resource given to the member's guild, merits, and the gift boxes (item 200001) to the member.</summary>
        private static readonly int[][] s_BoomStages = { new[] { 10, 100, 10, 1 }, new[] { 30, 200, 20, 2 }, new[] { 60, 300, 30, 3 } };
        private const int BoomItemId = 200001;
        private const int MissionDanceCount = 10;
        private const int MissionMerits = 20;
        private const int DoodleStep = 25;
        /// <summary>The doodle's brushes (Pink, Green, Purple): the quick-buy good whose item a stroke takes, how many, the member's contribution, merits and the guild's boom it gives.</summary>
        private static readonly int[][] s_Brushes = { new[] { 502, 1, 5, 5, 5 }, new[] { 502, 2, 10, 10, 10 }, new[] { 502, 3, 15, 15, 15 } };
        /// <summary>The guild certificate creating a guild takes (item.json, sold in the mall).</summary>
        private const int CertificateItemId = 200501;

        #endregion

        [ModuleInitializer]
        internal static void Register()
        {
            On(ProtoID.CMD_DANCEGROUP_GETGROUPLISTPAGINGINFO_REQ, (server, conn, body) => SendList(conn, ((GetDanceGroupListPagingInfoReq)body).CurPageIndex, 0));
            On(ProtoID.CMD_FIND_DANCE_GROUP_REQ, Find);
            On(ProtoID.CMD_DANCEGROUP_CREATEDANCEGROUP_REQ, Create);
            On(ProtoID.CMD_DANCEGROUP_APPLYJOINDANCEGROUP_REQ, Apply);
            On(ProtoID.CMD_DANCEGROUP_CANCELAPPLYJOINDANCEGROUP_REQ, CancelApply);
            On(ProtoID.CMD_DANCEGROUP_GETDANCEGROUPINFOAPPLIEDLIST_REQ, AppliedList);
            On(ProtoID.CMD_DANCEGROUP_ENTERROLEDANCEGROUP_REQ, Enter);
            On(ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_REQ, RoleGuildInfo);
            On(ProtoID.CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_REQ, MemberPage);
            On(ProtoID.CMD_DANCEGROUP_GETJOINDANCEGROUPAPPLICANTLIST_REQ, ApplicantPage);
            On(ProtoID.CMD_DANCEGROUP_APPROVEJOINDANCEGROUPAPPLY_REQ, Approve);
            On(ProtoID.CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_REQ, Reject);
            On(ProtoID.CMD_DANCEGROUP_PLAYER_CHANGE_DG_MEMBER_JOB_REQ, ChangeJob);
            On(ProtoID.CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_REQ, Kick);
            On(ProtoID.CMD_DANCEGROUP_PLAYER_LEAVE_DG_REQ, Leave);
            On(ProtoID.CMD_DANCEGROUP_DISMISSDANCEGROUP_REQ, Dismiss);
            On(ProtoID.CMD_DANCEGROUP_CANCELDISMISSDANCEGROUP_REQ, CancelDismiss);
            On(ProtoID.CMD_RENAME_GUILD_REQ, Rename);
            On(ProtoID.CMD_DANCEGROUP_EDITSUMMARY_REQ, EditSummary);
            On(ProtoID.CMD_DANCEGROUP_EDITANNOUNCEMENT_REQ, EditAnnouncement);
            On(ProtoID.CMD_DANCEGROUP_PLAYER_CHANGE_DG_BADGE_REQ, ChangeBadge);
            On(ProtoID.CMD_DANCEGROUP_PLAYER_RENAME_DG_JOB_NAME_REQ, RenameJobs);
            On(ProtoID.CMD_DANCEGROUP_PLAYER_GET_DG_RECORD_LIST_REQ, RecordList);
            On(ProtoID.CMD_DANCEGROUP_PLAYER_DONATE_DG_RES_REQ, Donate);
            On(ProtoID.CMD_DANCE_GROUP_DONATE_ETIQUETTE_REQ, DonateEtiquette);
            On(ProtoID.CMD_DANCEGROUP_GETSTOREINFO_REQ, StoreInfo);
            On(ProtoID.CMD_DANCEGROUP_SUBMITSTOREPURCHASE_REQ, Purchase);
            On(ProtoID.CMD_DANCEGROUP_GETACTIVITYINFO_REQ, ActivityInfo);
            On(ProtoID.CMD_DANCEGROUP_GETACTIVITYSIGNININFO_REQ, SignInInfo);
            On(ProtoID.CMD_DANCEGROUP_SIGNINACTIVITYSIGNIN_REQ, SignIn);
            On(ProtoID.CMD_DANCEGROUP_GETACTIVITYBOOMINFO_REQ, BoomInfo);
            On(ProtoID.CMD_DANCEGROUP_DRAWACTIVITYBOOMREWARD_REQ, DrawBoom);
            On(ProtoID.CMD_DANCEGROUP_GETACTIVITYMISSIONINFO_REQ, MissionInfo);
            On(ProtoID.CMD_DANCEGROUP_DRAWACTIVITYMISSIONREWARD_REQ, DrawMission);
            On(ProtoID.CMD_GET_DG_ACTIVITY_DOODLE_INFO_REQ, DoodleInfo);
            On(ProtoID.CMD_DANCEGROUP_DOODLEACTIVITYDOODLE_REQ, Doodle);
            On(ProtoID.CMD_DANCEGROUP_DRAWACTIVITYDOODLEFINISHREWARD_REQ, DrawDoodle);
            On(ProtoID.CMD_DANCE_GROUP_CREATE_RED_ENVELOPE_REQ, CreateEnvelope);
            On(ProtoID.CMD_DANCE_GROUP_OPEN_RED_ENVELOPE_REQ, OpenEnvelope);
            On(ProtoID.CMD_DANCEGROUP_INVITEFRIENDJOIN_REQ, Invite);
            On(ProtoID.CMD_DANCEGROUP_CONFIRMFRIENDJOIN_REQ, ConfirmInvite);
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                s_State = s_States.GetOrCreateValue(server.World);
                Guild guild = GuildOf(role);
                if (guild != null)
                {
                    SendJoined(guild, role);
                }
            });
        }

        #region the bag (ItemBagHandlers)

        private static int ItemCount(World.Role role, int itemId)
        {
            return ItemBagHandlers.Count(role, itemId);
        }

        private static void TakeItem(World.Role role, int itemId, int count)
        {
            ItemBagHandlers.Take(role, itemId, count);
        }

        private static void GiveItem(World.Role role, int itemId, int count)
        {
            ItemBagHandlers.Give(role, EItemActionSrc.DanceGroup, new List<ItemAddInfo> { new ItemAddInfo { itemId = itemId, itemCount = count } });
        }

        #endregion

        #region lookups

        /// <summary>The guild the role is a member of; a dismissal whose time has come is carried out first.</summary>
        private static Guild GuildOf(World.Role role)
        {
            Guild guild;
            if (!Guilds.TryGetValue((uint)role.Long("DanceGroupId"), out guild))
            {
                return null;
            }
            if (guild.Status == DanceGroupStatus.Dismissing && DateTime.Now >= guild.DismissAt)
            {
                Remove(guild);
                return null;
            }
            return guild;
        }

        /// <summary>The role's guild in its world (what the guild battle and boss read); null out of a guild.</summary>
        public static Guild GuildOf(World world, World.Role role)
        {
            s_State = s_States.GetOrCreateValue(world);
            return GuildOf(role);
        }

        /// <summary>The other roles of the role's guild (the guild chat's listeners); none out of a guild.</summary>
        public static IEnumerable<World.Role> GuildMates(World world, World.Role role)
        {
            s_State = s_States.GetOrCreateValue(world);
            Guild guild = GuildOf(role);
            return guild == null ? Enumerable.Empty<World.Role>() : guild.Members.Select(m => m.Role).Where(r => r != role);
        }

        /// <summary>The requester's guild and membership when it is the guild named (0 names the role's own).</summary>
        private static Member MemberOf(Connection conn, uint groupId, out Guild guild)
        {
            guild = conn.Role == null ? null : GuildOf(conn.Role);
            if (guild == null || (groupId != 0 && groupId != guild.Id))
            {
                guild = null;
                return null;
            }
            return guild.Find(conn.Role.RoleId);
        }

        /// <summary>What each job may do; the leader everything but leave.</summary>
        public static List<EDGJobAuthority> Authorities(EDGJob job)
        {
            List<EDGJobAuthority> list = new List<EDGJobAuthority> { EDGJobAuthority.CanInvite };
            if (job <= EDGJob.Manager)
            {
                list.AddRange(new[] { EDGJobAuthority.MangerApply, EDGJobAuthority.ModifyAnnouncement, EDGJobAuthority.KickMember });
            }
            if (job <= EDGJob.ViceLeader)
            {
                list.AddRange(new[] { EDGJobAuthority.ModifyBadge, EDGJobAuthority.ModifySummary, EDGJobAuthority.WarEnroll, EDGJobAuthority.Boss });
            }
            if (job == EDGJob.Leader)
            {
                list.AddRange(new[] { EDGJobAuthority.MangerJobName, EDGJobAuthority.DismissDanceGroup, EDGJobAuthority.Reanme });
            }
            else
            {
                list.Add(EDGJobAuthority.QuitDanceGroup);
            }
            list.Add(EDGJobAuthority.WarParticipate);
            return list;
        }

        private static bool May(Member member, EDGJobAuthority authority)
        {
            return member != null && Authorities(member.Job).Contains(authority);
        }

        /// <summary>Guilds by level, then honour, then age: a guild's rank is its place here.</summary>
        private static List<Guild> Ranked()
        {
            return Guilds.Values.OrderByDescending(g => g.Level).ThenByDescending(g => g.Honor).ThenBy(g => g.Id).ToList();
        }

        private static int MaxHonor(Guild guild)
        {
            return guild.Level * HonorPerLevel;
        }

        #endregion

        #region what is sent

        private static DanceGroupBaseInfo BaseInfo(Guild guild)
        {
            World.Role leader = guild.Leader.Role;
            DanceGroupBaseInfo info = new DanceGroupBaseInfo();
            info.id = guild.Id;
            info.name = guild.Name;
            info.leaderId = leader.RoleId;
            info.leaderName = leader.Name;
            info.leaderSex = leader.Sex;
            info.leaderIsVip = leader.Long("IsVIP") != 0;
            info.leaderVipLevel = (int)leader.Long("VIPLevel");
            info.level = guild.Level;
            info.memberCount = guild.Members.Count;
            info.MaxMemberCount = MaxMembers;
            info.rank = Ranked().IndexOf(guild) + 1;
            info.resource = guild.Resource;
            info.curHonor = guild.Honor;
            info.maxHonor = MaxHonor(guild);
            info.totalHonor = (guild.Level - 1) * HonorPerLevel * guild.Level / 2 + guild.Honor;
            info.lastWeekBoom = guild.WeekBoom;
            info.curWeekBoom = guild.WeekBoom;
            info.summary = guild.Summary;
            info.announcement = guild.Announcement;
            info.createTime = guild.Created;
            info.badgeIndex = guild.Badge;
            info.GroupStatus = guild.Status;
            info.etiquette = guild.Etiquette;
            info.etiquetteLevel = 1 + guild.Etiquette / 100;
            return info;
        }

        private static DanceGroupOverallInfoBody OverallInfo(Guild guild)
        {
            DanceGroupOverallInfoBody info = new DanceGroupOverallInfoBody();
            info.GroupBaseInfo = BaseInfo(guild);
            info.JobNameSet = new Dictionary<EDGJob, string>(guild.JobNames);
            return info;
        }

        public static DGMemberInfo MemberInfo(Member member)
        {
            World.Role role = member.Role;
            DGMemberInfo info = new DGMemberInfo();
            info.id = role.RoleId;
            info.name = role.Name;
            info.level = (int)role.Long("Level");
            info.job = member.Job;
            info.status = (short)Math.Min(1 + member.Contribution / 100, (int)EDGStatus.King);
            info.statusName = ((EDGStatus)info.status).ToString();
            info.contribution = member.Contribution;
            info.merits = member.Merits;
            info.isOnline = role.Conn != null;
            info.isMale = role.Sex == (byte)ESex.Male;
            info.isVIP = role.Long("IsVIP") != 0;
            info.vipLevel = (int)role.Long("VIPLevel");
            info.headIcon = string.Empty;
            return info;
        }

        private static void Send(World.Role role, ProtoBody body)
        {
            if (role.Conn != null)
            {
                role.Conn.Send(body);
            }
        }

        private static void SendToMembers(Guild guild, ProtoBody body)
        {
            foreach (Member member in guild.Members)
            {
                Send(member.Role, body);
            }
        }

        /// <summary>The guild's info, changed, to every member.</summary>
        private static void Update(Guild guild)
        {
            UpdateDanceGroupInfoNtf ntf = new UpdateDanceGroupInfoNtf();
            ntf.OverallInfo = OverallInfo(guild);
            SendToMembers(guild, ntf);
        }

        /// <summary>A member's own entry and what it may do, to that member.</summary>
        private static void SendMember(Member member)
        {
            RoleMemberChangedNtf changed = new RoleMemberChangedNtf();
            changed.MemberInfo = MemberInfo(member);
            Send(member.Role, changed);
            MemberAuthorityChangedNtf authority = new MemberAuthorityChangedNtf();
            authority.AuthorityList = Authorities(member.Job);
            Send(member.Role, authority);
        }

        /// <summary>The guild attributes of the role (none when guild is null), kept and sent.</summary>
        private static void SetAttrs(World.Role role, Guild guild)
        {
            Member member = guild == null ? null : guild.Find(role.RoleId);
            role.Attrs["DanceGroupId"] = guild == null ? 0u : guild.Id;
            role.Attrs["DanceGroupName"] = guild == null ? string.Empty : guild.Name;
            role.Attrs["DanceGroupBadgeIndex"] = guild == null ? 0 : guild.Badge;
            role.Attrs["DanceGroupJobPosition"] = member == null ? 0 : (int)member.Job;
            role.SendAttrs("DanceGroupId", "DanceGroupName", "DanceGroupBadgeIndex", "DanceGroupJobPosition");
        }

        /// <summary>What a member is told on joining and at each login: the guild's settings and its red envelopes.</summary>
        private static void SendJoined(Guild guild, World.Role role)
        {
            DanceGroupCommonConfigInfoNtf common = new DanceGroupCommonConfigInfoNtf();
            common.DanceGroupBadgeChangeResourceAmount = BadgeChangeCost;
            Send(role, common);
            Send(role, ActivityConfig(guild));
            DanceGroupRedEnvelopListNtf envelopes = EnvelopeNtf(EnvelopeOpType.Init, guild.Envelopes);
            envelopes.redenvelope_advanced = new List<int>(s_EnvelopeTypes[0].Take(2));
            envelopes.redenvelope_normal = new List<int>(s_EnvelopeTypes[1].Take(2));
            envelopes.redenvelope_small = new List<int>(s_EnvelopeTypes[2].Take(2));
            Send(role, envelopes);
            if (guild.Status == DanceGroupStatus.Dismissing)
            {
                DismissDanceGroupCountDownNtf countDown = new DismissDanceGroupCountDownNtf();
                countDown.leftTime = LeftSeconds(guild);
                Send(role, countDown);
            }
        }

        private static DanceGroupActivityConfigNtf ActivityConfig(Guild guild)
        {
            DanceGroupActivityConfigNtf ntf = new DanceGroupActivityConfigNtf();
            ntf.GroupAnnouncement = guild.Announcement;
            DanceGroupActivityConfigSignInBody signIn = new DanceGroupActivityConfigSignInBody();
            signIn.SignInCountRewards = new List<KeyValuePair<short, short>> { new KeyValuePair<short, short>(5, 100), new KeyValuePair<short, short>(10, 200) };
            DanceGroupActivityConfigBoomBody boom = new DanceGroupActivityConfigBoomBody();
            boom.ActivityBoomStageRewardItemSet = s_BoomStages.Select(s => new DGActivityBoomStageRewardItemConfigBody
            {
                ReachPoints = s[0],
                ResourceSet = new List<KeyValuePair<GameResourceTypes, int>> { new KeyValuePair<GameResourceTypes, int>(GameResourceTypes.DanceGroupResource, s[1]), new KeyValuePair<GameResourceTypes, int>(GameResourceTypes.DanceGroupExploit, s[2]) },
                GameItemSet = new List<KeyValuePair<int, ushort>> { new KeyValuePair<int, ushort>(BoomItemId, (ushort)s[3]) },
            }).ToList();
            DanceGroupActivityConfigDoodleBody doodle = new DanceGroupActivityConfigDoodleBody();
            doodle.DoodleBrushRequiredConditionSet = s_Brushes.Select((b, i) => new DGActivityDoodleBrushItemConfigBody
            {
                PaintBrushType = (EDGActivityDoodleBrushTypes)(i + 1), IsConsumingItem = true, ConsumingGameItemSet = new KeyValuePair<int, ushort>(b[0], (ushort)b[1]),
                GivenContributionAmount = b[2], GivenExploitAmount = (short)b[3], GivenBoomAmount = b[4],
            }).ToList();
            DanceGroupActivityConfigIntroBody intro = new DanceGroupActivityConfigIntroBody();
            intro.DonateResourceExchangeItemSet = s_DonateItems.Select(d => new DanceGroupDonateResourceExchangeItemBody
            {
                ItemTemplateId = d[0], ExchangeGroupResourceAmount = d[1], ExchangeGroupHonourAmount = d[1], ExchangeRoleContributionAmount = d[2], ExchangeRoleExploitAmount = d[3],
            }).ToList();
            intro.DanceGroupEtiquetteItems = s_EtiquetteItems.Select(e => EtiquetteItem(e[0], e[1])).ToList();
            ntf.ActivityConfigSet = new List<DanceGroupActivityConfigBaseBody> { signIn, boom, new DanceGroupActivityConfigMissionBody(), doodle, intro };
            return ntf;
        }

        // The etiquette item's fields are readonly on the client's side: set as the wire sets them.
        private static DanceGroupEtiquetteItem EtiquetteItem(int id, int etiquette)
        {
            DanceGroupEtiquetteItem item = new DanceGroupEtiquetteItem();
            typeof(DanceGroupEtiquetteItem).GetField("Id").SetValue(item, id);
            typeof(DanceGroupEtiquetteItem).GetField("Name").SetValue(item, "Etiquette " + id);
            typeof(DanceGroupEtiquetteItem).GetField("Etiquette").SetValue(item, etiquette);
            return item;
        }

        private static void Record(Guild guild, EDGRecordType type, string message)
        {
            guild.Records.Insert(0, new DanceGroupRecordBody { type = type, Message = DateTime.Now.ToString("MM-dd HH:mm") + " " + message });
        }

        private static int LeftSeconds(Guild guild)
        {
            return Math.Max(1, (int)(guild.DismissAt - DateTime.Now).TotalSeconds);
        }

        #endregion

        #region the lobby

        /// <summary>A page of the guilds by rank (pages from 1), marking those the role applied to.</summary>
        private static void SendList(Connection conn, int page, uint highlight)
        {
            if (conn.Role == null)
            {
                return;
            }
            List<Guild> ranked = Ranked();
            Applications applications = conn.Role.Part<Applications>();
            GetDanceGroupListPagingInfoRsp rsp = new GetDanceGroupListPagingInfoRsp();
            int pages = Math.Max(1, (ranked.Count + ListPageSize - 1) / ListPageSize);
            page = Math.Min(Math.Max(page, 1), pages);
            rsp.CurPageIndex = (short)page;
            rsp.PageIndexCount = (short)pages;
            rsp.AppliedGroupCount = (byte)AppliedGuilds(conn.Role).Count;
            rsp.ApplyingGroupAvailableCount = MaxApplications;
            rsp.HighlightGroupId = highlight;
            rsp.DanceGroupSet = ranked.Skip((page - 1) * ListPageSize).Take(ListPageSize)
                .Select(g => new DanceGroupDisplayInfoBody { GroupBaseInfo = BaseInfo(g), IsApplied = applications.Guilds.ContainsKey(g.Id) }).ToList();
            conn.Send(rsp);
        }

        /// <summary>The page that holds the guild of that id, with it highlighted; an unknown id answers StateIsNotValid.</summary>
        private static void Find(Server server, Connection conn, ProtoBody body)
        {
            uint id = ((FindDanceGroupReq)body).GroupId;
            int index = Ranked().FindIndex(g => g.Id == id);
            if (index < 0)
            {
                GetDanceGroupListPagingInfoRsp rsp = new GetDanceGroupListPagingInfoRsp();
                rsp.Error = ErrorID.StateIsNotValid;
                conn.Send(rsp);
                return;
            }
            SendList(conn, index / ListPageSize + 1, id);
        }

        /// <summary>The guilds the role applied to whose applications have not lapsed (older ones are dropped).</summary>
        private static List<Guild> AppliedGuilds(World.Role role)
        {
            Applications applications = role.Part<Applications>();
            foreach (uint id in applications.Guilds.Keys.ToList())
            {
                Guild guild;
                if (!Guilds.TryGetValue(id, out guild) || (DateTime.Now - applications.Guilds[id]).TotalHours >= ApplicationHours)
                {
                    Withdraw(role, id);
                }
            }
            return applications.Guilds.Keys.Select(id => Guilds[id]).ToList();
        }

        private static void Withdraw(World.Role role, uint guildId)
        {
            role.Part<Applications>().Guilds.Remove(guildId);
            Guild guild;
            if (Guilds.TryGetValue(guildId, out guild))
            {
                guild.Applicants.Remove(role);
            }
        }

        /// <summary>
        /// A role out of any guild creates one with a name no other guild has and becomes its
        /// leader, for a guild certificate (without one it is refused, the answer naming the item);
        /// its applications elsewhere are withdrawn.
        /// </summary>
        private static void Create(Server server, Connection conn, ProtoBody body)
        {
            PlayerCreateDanceGroupReq req = (PlayerCreateDanceGroupReq)body;
            PlayerCreateDanceGroupRsp rsp = new PlayerCreateDanceGroupRsp { RequiredItemId = CertificateItemId, RequiredItemCount = 1 };
            string name = (req.name ?? string.Empty).Trim();
            if (conn.Role == null || GuildOf(conn.Role) != null || name.Length == 0 || name.Length > 17 || req.badge < 1
                || Guilds.Values.Any(g => g.Name == name))
            {
                rsp.error = ErrorID.StateIsNotValid;
                conn.Send(rsp);
                return;
            }
            World.Role role = conn.Role;
            if (ItemCount(role, CertificateItemId) < 1)
            {
                rsp.error = ErrorID.DG_CreatingGroupNotEnoughItem;
                conn.Send(rsp);
                return;
            }
            TakeItem(role, CertificateItemId, 1);
            Guild guild = new Guild { Id = s_State.NextGuildId++, Name = name, Badge = req.badge };
            guild.Members.Add(new Member { Role = role, Job = EDGJob.Leader });
            Guilds.Add(guild.Id, guild);
            foreach (uint id in role.Part<Applications>().Guilds.Keys.ToList())
            {
                Withdraw(role, id);
            }
            Record(guild, EDGRecordType.Create, role.Name + " created the guild");
            rsp.error = ErrorID.Success;
            rsp.GroupId = guild.Id;
            conn.Send(rsp);
            Joined(guild, role);
        }

        /// <summary>The role has become a member: its attributes, the guild's info and settings, the guild battle's phase.</summary>
        private static void Joined(Guild guild, World.Role role)
        {
            SetAttrs(role, guild);
            SendJoined(guild, role);
            role.Conn?.Send(GuildBattleHandlers.PhaseNtf(s_State.World, role));
            Update(guild);
            AchievementHandlers.Act(role, "Guild");
        }

        private static void Apply(Server server, Connection conn, ProtoBody body)
        {
            uint id = ((PlayerApplyJoinDanceGroupReq)body).id;
            PlayerApplyJoinDanceGroupRsp rsp = new PlayerApplyJoinDanceGroupRsp();
            rsp.id = id;
            Guild guild;
            if (conn.Role == null || GuildOf(conn.Role) != null || !Guilds.TryGetValue(id, out guild) || guild.Status != DanceGroupStatus.Normal
                || conn.Role.Part<Applications>().Guilds.ContainsKey(id))
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else if (guild.Members.Count >= MaxMembers)
            {
                rsp.error = ErrorID.SceneIsFullOfStatus;
            }
            else if (AppliedGuilds(conn.Role).Count >= MaxApplications)
            {
                rsp.error = ErrorID.OverMaxStatusCount;
            }
            else
            {
                rsp.error = ErrorID.Success;
                conn.Role.Part<Applications>().Guilds[id] = DateTime.Now;
                guild.Applicants.Add(conn.Role);
                PlayerApplyJoinDanceGroupNtf ntf = new PlayerApplyJoinDanceGroupNtf();
                ntf.roleName = conn.Role.Name;
                foreach (Member member in guild.Members.Where(m => May(m, EDGJobAuthority.MangerApply)))
                {
                    Send(member.Role, ntf);
                }
            }
            conn.Send(rsp);
        }

        private static void CancelApply(Server server, Connection conn, ProtoBody body)
        {
            uint id = ((PlayerCancelApplyJoinDanceGroupReq)body).id;
            PlayerCancelApplyJoinDanceGroupRsp rsp = new PlayerCancelApplyJoinDanceGroupRsp();
            rsp.id = id;
            rsp.error = conn.Role != null && conn.Role.Part<Applications>().Guilds.ContainsKey(id) ? ErrorID.Success : ErrorID.StateIsNotValid;
            if (rsp.error == ErrorID.Success)
            {
                Withdraw(conn.Role, id);
            }
            conn.Send(rsp);
        }

        private static void AppliedList(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            PlayerGetDanceGroupInfoAppliedListRsp rsp = new PlayerGetDanceGroupInfoAppliedListRsp();
            Applications applications = conn.Role.Part<Applications>();
            rsp.listDGApplied = AppliedGuilds(conn.Role).Select(g => new DanceGroupInfoApplied
            {
                danceGroupInfo = BaseInfo(g),
                leftTime = (int)(applications.Guilds[g.Id].AddHours(ApplicationHours) - DateTime.Now).TotalSeconds,
            }).ToList();
            rsp.AppliedGroupCount = (byte)rsp.listDGApplied.Count;
            rsp.ApplyingGroupAvailableCount = MaxApplications;
            conn.Send(rsp);
        }

        #endregion

        #region the role's guild: info, members, applicants

        private static void Enter(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            EnterRoleDanceGroupRsp rsp = new EnterRoleDanceGroupRsp();
            rsp.ErrorCode = MemberOf(conn, ((EnterRoleDanceGroupReq)body).GroupId, out guild) == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            conn.Send(rsp);
        }

        private static void RoleGuildInfo(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member member = MemberOf(conn, ((GetRoleDanceGroupInfoReq)body).GroupId, out guild);
            GetRoleDanceGroupInfoRsp rsp = new GetRoleDanceGroupInfoRsp();
            if (member == null)
            {
                rsp.ErrorCode = ErrorID.StateIsNotValid;
            }
            else
            {
                rsp.ErrorCode = ErrorID.Success;
                rsp.GroupInfo = OverallInfo(guild);
                rsp.AuthorityList = Authorities(member.Job);
                rsp.RoleMemberInfo = MemberInfo(member);
            }
            conn.Send(rsp);
        }

        /// <summary>Members by job, then contribution; pages from 1.</summary>
        private static void MemberPage(Server server, Connection conn, ProtoBody body)
        {
            GetRoleDanceGroupMemberPagingInfoReq req = (GetRoleDanceGroupMemberPagingInfoReq)body;
            Guild guild;
            GetRoleDanceGroupMemberPagingInfoRsp rsp = new GetRoleDanceGroupMemberPagingInfoRsp();
            if (MemberOf(conn, req.GroupId, out guild) == null)
            {
                rsp.error = ErrorID.StateIsNotValid;
                conn.Send(rsp);
                return;
            }
            List<Member> members = guild.Members.OrderBy(m => m.Job).ThenByDescending(m => m.Contribution).ToList();
            rsp.totalPageCount = Math.Max(1, (members.Count + MemberPageSize - 1) / MemberPageSize);
            rsp.page = Math.Min(Math.Max(req.page, 1), rsp.totalPageCount);
            rsp.listMembers = members.Skip((rsp.page - 1) * MemberPageSize).Take(MemberPageSize).Select(MemberInfo).ToList();
            conn.Send(rsp);
        }

        private static void ApplicantPage(Server server, Connection conn, ProtoBody body)
        {
            GetJoinDanceGroupApplicantListReq req = (GetJoinDanceGroupApplicantListReq)body;
            Guild guild;
            GetJoinDanceGroupApplicantListRsp rsp = new GetJoinDanceGroupApplicantListRsp();
            if (!May(MemberOf(conn, req.GroupId, out guild), EDGJobAuthority.MangerApply))
            {
                rsp.error = ErrorID.PrivIsNotEnough;
                conn.Send(rsp);
                return;
            }
            foreach (World.Role role in guild.Applicants.ToList())
            {
                AppliedGuilds(role);
            }
            rsp.totalPageCount = Math.Max(1, (guild.Applicants.Count + MemberPageSize - 1) / MemberPageSize);
            rsp.page = Math.Min(Math.Max(req.page, 1), rsp.totalPageCount);
            rsp.listBeApplyInfo = guild.Applicants.Skip((rsp.page - 1) * MemberPageSize).Take(MemberPageSize).Select(role => new JoinDanceGroupApplicantBody
            {
                roleId = role.RoleId,
                name = role.Name,
                level = (int)role.Long("Level"),
                leftTime = (int)(role.Part<Applications>().Guilds[guild.Id].AddHours(ApplicationHours) - DateTime.Now).TotalSeconds,
                isMale = role.Sex == (byte)ESex.Male,
                isOnline = role.Conn != null,
                isVip = role.Long("IsVIP") != 0,
                vipLevel = (int)role.Long("VIPLevel"),
                headIcon = string.Empty,
            }).ToList();
            conn.Send(rsp);
        }

        /// <summary>
        /// A manager takes an applicant in: the applicant's other applications are withdrawn and it
        /// is told it has joined (its attributes and the guild's info).
        /// </summary>
        private static void Approve(Server server, Connection conn, ProtoBody body)
        {
            ApproveJoinDanceGroupApplyReq req = (ApproveJoinDanceGroupApplyReq)body;
            ApproveJoinDanceGroupApplyRsp rsp = new ApproveJoinDanceGroupApplyRsp();
            rsp.RoleId = req.RoleId;
            Guild guild;
            Member manager = MemberOf(conn, req.GroupId, out guild);
            World.Role applicant = guild == null ? null : guild.Applicants.FirstOrDefault(r => r.RoleId == req.RoleId);
            if (!May(manager, EDGJobAuthority.MangerApply))
            {
                rsp.error = ErrorID.PrivIsNotEnough;
            }
            else if (applicant == null || GuildOf(applicant) != null)
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else if (guild.Members.Count >= MaxMembers)
            {
                rsp.error = ErrorID.SceneIsFullOfStatus;
            }
            else
            {
                rsp.error = ErrorID.Success;
                AddMember(guild, applicant, conn.Role.Name + " approved " + applicant.Name);
            }
            conn.Send(rsp);
        }

        private static void AddMember(Guild guild, World.Role role, string record)
        {
            foreach (uint id in role.Part<Applications>().Guilds.Keys.ToList())
            {
                Withdraw(role, id);
            }
            guild.Members.Add(new Member { Role = role, Job = EDGJob.Member });
            Record(guild, EDGRecordType.Join, record);
            Joined(guild, role);
        }

        private static void Reject(Server server, Connection conn, ProtoBody body)
        {
            RejectJoinDanceGroupApplyReq req = (RejectJoinDanceGroupApplyReq)body;
            RejectJoinDanceGroupApplyRsp rsp = new RejectJoinDanceGroupApplyRsp();
            rsp.RoleId = req.RoleId;
            Guild guild;
            Member manager = MemberOf(conn, req.GroupId, out guild);
            World.Role applicant = guild == null ? null : guild.Applicants.FirstOrDefault(r => r.RoleId == req.RoleId);
            rsp.error = !May(manager, EDGJobAuthority.MangerApply) ? ErrorID.PrivIsNotEnough : applicant == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.error == ErrorID.Success)
            {
                Withdraw(applicant, guild.Id);
                Send(applicant, new RejectJoinDanceGroupApplyNtf { GroupId = guild.Id });
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The leader appoints jobs below its own; naming another leader hands the guild over, the
        /// old leader becoming a member.
        /// </summary>
        private static void ChangeJob(Server server, Connection conn, ProtoBody body)
        {
            PlayerChangeMemberJobReq req = (PlayerChangeMemberJobReq)body;
            PlayerChangeMemberJobRsp rsp = new PlayerChangeMemberJobRsp();
            rsp.req = req;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            Member target = guild == null ? null : guild.Find(req.id);
            if (!May(self, EDGJobAuthority.MangerJobName))
            {
                rsp.error = ErrorID.PrivIsNotEnough;
            }
            else if (target == null || target == self || req.job < EDGJob.Leader || req.job > EDGJob.Member)
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else
            {
                rsp.error = ErrorID.Success;
                target.Job = req.job;
                Record(guild, EDGRecordType.SetPosition, target.Role.Name + " is now " + guild.JobNames[req.job]);
                if (req.job == EDGJob.Leader)
                {
                    self.Job = EDGJob.Member;
                    SendMember(self);
                    SetAttrs(self.Role, guild);
                }
                SendMember(target);
                SetAttrs(target.Role, guild);
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void Kick(Server server, Connection conn, ProtoBody body)
        {
            PlayerKickDanceGroupMemberReq req = (PlayerKickDanceGroupMemberReq)body;
            PlayerKickDanceGroupMemberRsp rsp = new PlayerKickDanceGroupMemberRsp();
            rsp.req = req;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            Member target = guild == null ? null : guild.Find(req.id);
            if (!May(self, EDGJobAuthority.KickMember) || (target != null && target.Job <= self.Job))
            {
                rsp.error = ErrorID.PrivIsNotEnough;
            }
            else if (target == null)
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else
            {
                rsp.error = ErrorID.Success;
                guild.Members.Remove(target);
                Record(guild, EDGRecordType.KickOutOf, self.Role.Name + " removed " + target.Role.Name);
                SetAttrs(target.Role, null);
                Send(target.Role, new PlayerKickDanceGroupMemberNtf());
                Update(guild);
            }
            conn.Send(rsp);
        }

        /// <summary>A member other than the leader leaves.</summary>
        private static void Leave(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((PlayerLeaveDanceGroupReq)body).GroupId, out guild);
            PlayerLeaveDanceGroupRsp rsp = new PlayerLeaveDanceGroupRsp();
            rsp.error = self == null ? ErrorID.StateIsNotValid : !May(self, EDGJobAuthority.QuitDanceGroup) ? ErrorID.PrivIsNotEnough : ErrorID.Success;
            if (rsp.error == ErrorID.Success)
            {
                guild.Members.Remove(self);
                Record(guild, EDGRecordType.Leave, self.Role.Name + " left");
                SetAttrs(self.Role, null);
                Update(guild);
            }
            conn.Send(rsp);
        }

        /// <summary>The leader starts the guild's dismissal: it is gone once the countdown ends, unless cancelled.</summary>
        private static void Dismiss(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((PlayerDismissDanceGroupReq)body).GroupId, out guild);
            PlayerDismissDanceGroupRsp rsp = new PlayerDismissDanceGroupRsp();
            rsp.error = !May(self, EDGJobAuthority.DismissDanceGroup) ? ErrorID.PrivIsNotEnough : guild.Status != DanceGroupStatus.Normal ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.error == ErrorID.Success)
            {
                guild.Status = DanceGroupStatus.Dismissing;
                guild.DismissAt = DateTime.Now.AddSeconds(DismissSeconds);
                rsp.leftTime = LeftSeconds(guild);
                DismissDanceGroupCountDownNtf ntf = new DismissDanceGroupCountDownNtf();
                ntf.leftTime = rsp.leftTime;
                foreach (Member member in guild.Members.Where(m => m != self))
                {
                    Send(member.Role, ntf);
                }
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void CancelDismiss(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((PlayerCancelDismissDanceGroupReq)body).GroupId, out guild);
            PlayerCancelDismissDanceGroupRsp rsp = new PlayerCancelDismissDanceGroupRsp();
            rsp.error = !May(self, EDGJobAuthority.DismissDanceGroup) ? ErrorID.PrivIsNotEnough : guild.Status != DanceGroupStatus.Dismissing ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.error == ErrorID.Success)
            {
                guild.Status = DanceGroupStatus.Normal;
                foreach (Member member in guild.Members.Where(m => m != self))
                {
                    Send(member.Role, new CancelDismissDanceGroupCountDownNtf());
                }
                Update(guild);
            }
            conn.Send(rsp);
        }

        /// <summary>The guild is gone: its members are out of it and told; applications to it lapse.</summary>
        private static void Remove(Guild guild)
        {
            Guilds.Remove(guild.Id);
            foreach (Member member in guild.Members)
            {
                SetAttrs(member.Role, null);
                Send(member.Role, new DanceGroupDismissedNtf());
            }
            foreach (World.Role role in guild.Applicants.ToList())
            {
                Withdraw(role, guild.Id);
            }
        }

        #endregion

        #region the guild's own info

        /// <summary>A free name for the guild, for the settings' guild rename item (itemSetting: renameGroupItemId, renameGroupItemCount).</summary>
        private static void Rename(Server server, Connection conn, ProtoBody body)
        {
            RenameGuildReq req = (RenameGuildReq)body;
            RenameGuildRsp rsp = new RenameGuildRsp();
            rsp.req = req;
            Guild guild;
            Member self = MemberOf(conn, req.guild_id, out guild);
            string name = (req.name ?? string.Empty).Trim();
            ItemSetting items = WorldHandlers.Settings().itemSetting;
            rsp.error_code = !May(self, EDGJobAuthority.Reanme) ? ErrorID.PrivIsNotEnough
                : name.Length == 0 || Guilds.Values.Any(g => g.Name == name) ? ErrorID.StateIsNotValid
                : !ItemBagHandlers.Take(conn.Role, items.renameGroupItemId, Math.Max(1, items.renameGroupItemCount)) ? ErrorID.ItemNotEnough : ErrorID.Success;
            if (rsp.error_code == ErrorID.Success)
            {
                guild.Name = name;
                foreach (Member member in guild.Members)
                {
                    SetAttrs(member.Role, guild);
                }
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void EditSummary(Server server, Connection conn, ProtoBody body)
        {
            EditDanceGroupSummaryReq req = (EditDanceGroupSummaryReq)body;
            Guild guild;
            EditDanceGroupSummaryRsp rsp = new EditDanceGroupSummaryRsp();
            rsp.Req = req;
            rsp.Error = May(MemberOf(conn, req.GroupId, out guild), EDGJobAuthority.ModifySummary) ? ErrorID.Success : ErrorID.PrivIsNotEnough;
            if (rsp.Error == ErrorID.Success)
            {
                guild.Summary = req.NewContents ?? string.Empty;
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void EditAnnouncement(Server server, Connection conn, ProtoBody body)
        {
            EditDanceGroupAnnouncementReq req = (EditDanceGroupAnnouncementReq)body;
            Guild guild;
            EditDanceGroupAnnouncementRsp rsp = new EditDanceGroupAnnouncementRsp();
            rsp.Req = req;
            rsp.Error = May(MemberOf(conn, req.GroupId, out guild), EDGJobAuthority.ModifyAnnouncement) ? ErrorID.Success : ErrorID.PrivIsNotEnough;
            if (rsp.Error == ErrorID.Success)
            {
                guild.Announcement = req.NewContents ?? string.Empty;
                Update(guild);
                SendToMembers(guild, ActivityConfig(guild));
            }
            conn.Send(rsp);
        }

        /// <summary>A new badge costs the guild BadgeChangeCost of its resource.</summary>
        private static void ChangeBadge(Server server, Connection conn, ProtoBody body)
        {
            PlayerChangeDGBadgeReq req = (PlayerChangeDGBadgeReq)body;
            PlayerChangeDGBadgeRsp rsp = new PlayerChangeDGBadgeRsp();
            rsp.req = req;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            rsp.error = !May(self, EDGJobAuthority.ModifyBadge) ? ErrorID.PrivIsNotEnough
                : req.newBadge < 1 ? ErrorID.StateIsNotValid : guild.Resource < BadgeChangeCost ? ErrorID.ItemNotEnough : ErrorID.Success;
            if (rsp.error == ErrorID.Success)
            {
                guild.Resource -= BadgeChangeCost;
                guild.Badge = req.newBadge;
                foreach (Member member in guild.Members)
                {
                    SetAttrs(member.Role, guild);
                }
                Update(guild);
            }
            conn.Send(rsp);
        }

        /// <summary>New job names cost the guild JobRenameCost of its resource.</summary>
        private static void RenameJobs(Server server, Connection conn, ProtoBody body)
        {
            PlayerRenameDGJobNameReq req = (PlayerRenameDGJobNameReq)body;
            PlayerRenameDGJobNameRsp rsp = new PlayerRenameDGJobNameRsp();
            rsp.req = req;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            rsp.error = !May(self, EDGJobAuthority.MangerJobName) ? ErrorID.PrivIsNotEnough
                : req.dictJobName == null || req.dictJobName.Any(j => !guild.JobNames.ContainsKey(j.Key) || string.IsNullOrWhiteSpace(j.Value)) ? ErrorID.StateIsNotValid
                : guild.Resource < JobRenameCost ? ErrorID.ItemNotEnough : ErrorID.Success;
            if (rsp.error == ErrorID.Success)
            {
                guild.Resource -= JobRenameCost;
                foreach (KeyValuePair<EDGJob, string> job in req.dictJobName)
                {
                    guild.JobNames[job.Key] = job.Value;
                }
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void RecordList(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            PlayerGetDanceGroupRecordListRsp rsp = new PlayerGetDanceGroupRecordListRsp();
            rsp.error = MemberOf(conn, ((PlayerGetDanceGroupRecordListReq)body).GroupId, out guild) == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            rsp.listRecords = guild == null ? null : guild.Records.ToList();
            conn.Send(rsp);
        }

        /// <summary>The guild's honour over a level's worth raises its level.</summary>
        private static void AddHonor(Guild guild, int honor)
        {
            guild.Honor += honor;
            while (guild.Honor >= MaxHonor(guild))
            {
                guild.Honor -= MaxHonor(guild);
                guild.Level++;
            }
        }

        #endregion

        #region donations and the mall

        /// <summary>
        /// Donated items (taken from the bag) give the guild resource and honour, the member
        /// contribution and merits.
        /// </summary>
        private static void Donate(Server server, Connection conn, ProtoBody body)
        {
            PlayerDonateDGResourceReq req = (PlayerDonateDGResourceReq)body;
            PlayerDonateDGResourceRsp rsp = new PlayerDonateDGResourceRsp();
            rsp.req = req;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            Dictionary<int, int> items = req.dictItemCount == null ? new Dictionary<int, int>() : req.dictItemCount.Where(i => i.Value > 0).ToDictionary(i => i.Key, i => i.Value);
            if (self == null || items.Count == 0 || items.Keys.Any(id => !s_DonateItems.Any(d => d[0] == id)))
            {
                rsp.error = ErrorID.StateIsNotValid;
            }
            else if (items.Any(i => ItemCount(self.Role, i.Key) < i.Value))
            {
                rsp.error = ErrorID.ItemNotEnough;
            }
            else
            {
                rsp.error = ErrorID.Success;
                int resource = 0;
                foreach (KeyValuePair<int, int> item in items)
                {
                    int[] rate = s_DonateItems.First(d => d[0] == item.Key);
                    TakeItem(self.Role, item.Key, item.Value);
                    resource += rate[1] * item.Value;
                    self.Contribution += rate[2] * item.Value;
                    self.Merits += rate[3] * item.Value;
                }
                guild.Resource += resource;
                AddHonor(guild, resource);
                guild.WeekBoom += items.Values.Sum();
                rsp.addedResources = new Dictionary<GameResourceTypes, int> { { GameResourceTypes.DanceGroupResource, resource } };
                Record(guild, EDGRecordType.Donate, self.Role.Name + " donated " + resource + " resource");
                SendMember(self);
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void DonateEtiquette(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupDonateEtiquetteReq req = (DanceGroupDonateEtiquetteReq)body;
            DanceGroupDonateEtiquetteRsp rsp = new DanceGroupDonateEtiquetteRsp();
            rsp.groupId = req.groupId;
            rsp.items = req.items;
            Guild guild;
            Member self = MemberOf(conn, req.groupId, out guild);
            Dictionary<int, int> items = req.items.Where(i => i.Value > 0).ToDictionary(i => i.Key, i => i.Value);
            rsp.errCode = self == null || items.Count == 0 || items.Keys.Any(id => !s_EtiquetteItems.Any(e => e[0] == id)) ? ErrorID.StateIsNotValid
                : items.Any(i => ItemCount(self.Role, i.Key) < i.Value) ? ErrorID.ItemNotEnough : ErrorID.Success;
            if (rsp.errCode == ErrorID.Success)
            {
                foreach (KeyValuePair<int, int> item in items)
                {
                    TakeItem(self.Role, item.Key, item.Value);
                    rsp.etiquetteChanged += s_EtiquetteItems.First(e => e[0] == item.Key)[1] * item.Value;
                }
                guild.Etiquette += rsp.etiquetteChanged;
                Record(guild, EDGRecordType.Donate, self.Role.Name + " donated " + rsp.etiquetteChanged + " etiquette");
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static DanceGroupStoreItemBody StoreItem(int[] s)
        {
            return new DanceGroupStoreItemBody
            {
                GameItemTemplateId = s[0],
                RequiredGroupLevel = (short)s[1],
                RequiredResourceLevel1 = new KeyValuePair<int, short>(s[2], (short)s[3]),
                RequiredResourceLevel2 = new KeyValuePair<int, short>(s[4], (short)s[5]),
                RequiredResourceLevel3 = new KeyValuePair<int, short>(s[6], (short)s[7]),
                DiscountRatio = 100,
            };
        }

        private static void StoreInfo(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            GetDanceGroupStoreInfoRsp rsp = new GetDanceGroupStoreInfoRsp();
            rsp.Error = MemberOf(conn, ((GetDanceGroupStoreInfoReq)body).GroupId, out guild) == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            rsp.ItemSet = s_StoreItems.Select(StoreItem).ToList();
            rsp.VIPDiscount = 100;
            conn.Send(rsp);
        }

        /// <summary>
        /// One of an item's three offers, paid with the member's merits at the offer's price (the
        /// client's price must match); the guild must have the item's level. The item goes to the bag.
        /// </summary>
        private static void Purchase(Server server, Connection conn, ProtoBody body)
        {
            SubmitDanceGroupStorePurchaseReq req = (SubmitDanceGroupStorePurchaseReq)body;
            SubmitDanceGroupStorePurchaseRsp rsp = new SubmitDanceGroupStorePurchaseRsp();
            rsp.GameItemTemplateId = req.GameItemTemplateId;
            rsp.Quantity = req.FixedQuantity;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            int[] item = s_StoreItems.FirstOrDefault(s => s[0] == req.GameItemTemplateId);
            int offer = item == null ? -1 : Array.FindIndex(new[] { item[3], item[5], item[7] }, q => q == req.FixedQuantity);
            if (self == null || offer < 0 || guild.Level < item[1] || req.FinalTotalPrice.Value != item[2 + offer * 2])
            {
                rsp.Error = ErrorID.StateIsNotValid;
            }
            else if (self.Merits < req.FinalTotalPrice.Value)
            {
                rsp.Error = ErrorID.ItemNotEnough;
            }
            else
            {
                rsp.Error = ErrorID.Success;
                self.Merits -= req.FinalTotalPrice.Value;
                GiveItem(self.Role, req.GameItemTemplateId, req.FixedQuantity);
                Record(guild, EDGRecordType.Consumption, self.Role.Name + " bought item " + req.GameItemTemplateId);
                SendMember(self);
            }
            conn.Send(rsp);
        }

        #endregion

        #region activities

        private static void ActivityInfo(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((GetDanceGroupActivityInfoReq)body).GroupId, out guild);
            GetDanceGroupActivityInfoRsp rsp = new GetDanceGroupActivityInfoRsp();
            if (self == null)
            {
                rsp.Error = ErrorID.StateIsNotValid;
                conn.Send(rsp);
                return;
            }
            rsp.Error = ErrorID.Success;
            rsp.ActivitySet = new List<DanceGroupActivityBriefBaseBody>
            {
                new DanceGroupActivityBriefSignInBody { IsRoleSignIn = self.SignedIn == DateTime.Today },
                new DanceGroupActivityBriefBoomBody { WeeklyBoomPoints = guild.WeekBoom, totalWeeklyBoomPoints = guild.WeekBoom, maxWeeklyBoomPoints = s_BoomStages.Last()[0] },
                new DanceGroupActivityBriefMissionBody { CompletedCount = Math.Min(guild.MissionDances, MissionDanceCount), TotalCount = MissionDanceCount },
                new DanceGroupActivityBriefDoodleBody { CompletedPercent = (short)guild.DoodlePercent },
                new DanceGroupActivityBriefQuestBody { CompletedCount = 0, TotalCount = 0 },
            };
            rsp.DailyExploit = self.SignedIn == DateTime.Today ? s_SignInReward.First(r => r.Key == GameResourceTypes.DanceGroupExploit).Value : 0;
            rsp.RoleMemberInfo = MemberInfo(self);
            conn.Send(rsp);
        }

        /// <summary>A page (from 1) of the members, each with whether it signed in today.</summary>
        private static void SignInInfo(Server server, Connection conn, ProtoBody body)
        {
            GetDGActivitySignInInfoReq req = (GetDGActivitySignInInfoReq)body;
            Guild guild;
            GetDGActivitySignInInfoRsp rsp = new GetDGActivitySignInInfoRsp();
            if (MemberOf(conn, req.GroupId, out guild) == null)
            {
                rsp.Error = ErrorID.StateIsNotValid;
                conn.Send(rsp);
                return;
            }
            rsp.TotalPageCount = Math.Max(1, (guild.Members.Count + MemberPageSize - 1) / MemberPageSize);
            rsp.PageIndex = Math.Min(Math.Max(req.PageIndex, 1), rsp.TotalPageCount);
            rsp.TotalMemberCount = (short)guild.Members.Count;
            rsp.SignedInMemberCount = (short)guild.Members.Count(m => m.SignedIn == DateTime.Today);
            rsp.SignInMemberSet = guild.Members.OrderByDescending(m => m.SignedIn == DateTime.Today).Skip((rsp.PageIndex - 1) * MemberPageSize).Take(MemberPageSize)
                .Select(m => new DGActivitySignInMemberBody { IsSignedIn = m.SignedIn == DateTime.Today, MemberInfo = MemberInfo(m) }).ToList();
            rsp.SignedInMemberCounts = new List<int> { rsp.SignedInMemberCount };
            rsp.WeeklySignInTimes = rsp.SignedInMemberCount;
            conn.Send(rsp);
        }

        /// <summary>Once a day: CurrencyM to the role, contribution and merits to the member, boom to the guild.</summary>
        private static void SignIn(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((SignInDGActivityReq)body).GroupId, out guild);
            SignInDGActivityRsp rsp = new SignInDGActivityRsp();
            rsp.Error = self == null ? ErrorID.StateIsNotValid : self.SignedIn == DateTime.Today ? ErrorID.SignIn_AlreadySignIn : ErrorID.Success;
            if (rsp.Error == ErrorID.Success)
            {
                self.SignedIn = DateTime.Today;
                rsp.ResourceSet = s_SignInReward.ToList();
                foreach (KeyValuePair<GameResourceTypes, int> reward in s_SignInReward)
                {
                    Give(self, reward.Key, reward.Value);
                }
                guild.WeekBoom++;
                SendMember(self);
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void Give(Member member, GameResourceTypes type, int amount)
        {
            if (type == GameResourceTypes.DanceGroupMemberContribution)
            {
                member.Contribution += amount;
            }
            else if (type == GameResourceTypes.DanceGroupExploit)
            {
                member.Merits += amount;
            }
            else
            {
                string attr = type.ToString();
                member.Role.Attrs[attr] = member.Role.Long(attr) + amount;
                member.Role.SendAttrs(attr);
            }
        }

        private static void BoomInfo(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            GetDGActivityBoomInfoRsp rsp = new GetDGActivityBoomInfoRsp();
            rsp.Error = MemberOf(conn, ((GetDGActivityBoomInfoReq)body).GroupId, out guild) == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            rsp.StageRewardItemSet = guild == null ? null : s_BoomStages.Select(s => new DGActivityBoomStageRewardItemBody { ReachPoints = s[0], IsDrawn = guild.BoomDrawn.Contains(s[0]) }).ToList();
            conn.Send(rsp);
        }

        /// <summary>A stage the guild's weekly boom has reached gives its reward once (to the guild and the member drawing it).</summary>
        private static void DrawBoom(Server server, Connection conn, ProtoBody body)
        {
            DrawDGActivityBoomRewardReq req = (DrawDGActivityBoomRewardReq)body;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            int[] stage = s_BoomStages.FirstOrDefault(s => s[0] == req.ReachPoints);
            DrawDGActivityBoomRewardRsp rsp = new DrawDGActivityBoomRewardRsp();
            rsp.Error = self == null || stage == null || guild.BoomDrawn.Contains(stage[0]) || guild.WeekBoom < stage[0] ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.Error == ErrorID.Success)
            {
                guild.BoomDrawn.Add(stage[0]);
                guild.Resource += stage[1];
                self.Merits += stage[2];
                GiveItem(self.Role, BoomItemId, stage[3]);
                SendMember(self);
                Update(guild);
            }
            conn.Send(rsp);
        }

        private static void MissionInfo(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((GetDGActivityMissionInfoReq)body).GroupId, out guild);
            GetDGActivityMissionInfoRsp rsp = new GetDGActivityMissionInfoRsp();
            rsp.Error = self == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (self != null)
            {
                rsp.MissionItem = new DGActivityMissionItemBody
                {
                    MissionDescription = "Members dance " + MissionDanceCount + " times today",
                    ReachCount = (short)Math.Min(guild.MissionDances, MissionDanceCount),
                    RequiredCount = MissionDanceCount,
                    RewardResourceSet = new List<KeyValuePair<GameResourceTypes, int>> { new KeyValuePair<GameResourceTypes, int>(GameResourceTypes.DanceGroupExploit, MissionMerits) },
                    RewardGameItemSet = new List<KeyValuePair<int, ushort>>(),
                };
                rsp.RewardIsDrawn = self.MissionDrawn == DateTime.Today;
            }
            conn.Send(rsp);
        }

        /// <summary>The mission's merits, once a day, when the guild's members have danced enough.</summary>
        private static void DrawMission(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((DrawDGActivityMissionRewardReq)body).GroupId, out guild);
            DrawDGActivityMissionRewardRsp rsp = new DrawDGActivityMissionRewardRsp();
            rsp.Error = self == null || self.MissionDrawn == DateTime.Today || guild.MissionDances < MissionDanceCount ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.Error == ErrorID.Success)
            {
                self.MissionDrawn = DateTime.Today;
                self.Merits += MissionMerits;
                SendMember(self);
            }
            conn.Send(rsp);
        }

        /// <summary>A dance finished by a member counts for the guild's daily mission (the dance job calls this).</summary>
        public static void MemberDanced(World world, World.Role role)
        {
            s_State = s_States.GetOrCreateValue(world);
            Guild guild = GuildOf(role);
            if (guild != null)
            {
                guild.MissionDances++;
            }
        }

        private static DGActivityDoodleInfoBody DoodleBody(Guild guild, Member self)
        {
            return new DGActivityDoodleInfoBody
            {
                DoodleImageId = 1 + guild.DoodleFinished,
                DoodleImageName = "Doodle " + (1 + guild.DoodleFinished),
                DoodleCompletedPercent = (byte)guild.DoodlePercent,
                StageDoodler = guild.Doodlers.Concat(Enumerable.Repeat(string.Empty, 3)).Take(3).ToList(),
                DrawCompletedRewardAvailableCount = (byte)Math.Max(0, guild.DoodleFinished - self.DoodleDrawn),
                ImageDoodleAvailableCount = 100 / DoodleStep,
                ImageDoodledCount = (short)(guild.DoodlePercent / DoodleStep),
                DailyDoodleCompleteTimes = guild.DoodleFinished,
                MaxDailyDoodleCompleteTimes = 3,
            };
        }

        private static void DoodleInfo(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((GetDGActivityDoodleInfoReq)body).GroupId, out guild);
            GetDGActivityDoodlenInfoRsp rsp = new GetDGActivityDoodlenInfoRsp();
            rsp.Error = self == null ? ErrorID.StateIsNotValid : ErrorID.Success;
            rsp.DoodleInfo = self == null ? null : DoodleBody(guild, self);
            conn.Send(rsp);
        }

        /// <summary>
        /// Each stroke paints a quarter of the guild's picture with a brush, taking the brush's items and giving what it
        /// gives; a finished picture starts the next one and can be drawn once by each member.
        /// </summary>
        private static void Doodle(Server server, Connection conn, ProtoBody body)
        {
            DoodleDGActivityDoodleReq req = (DoodleDGActivityDoodleReq)body;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            DoodleDGActivityDoodleRsp rsp = new DoodleDGActivityDoodleRsp();
            rsp.PaintBrushType = req.PaintBrushType;
            int[] brush = s_Brushes.ElementAtOrDefault(req.PaintBrushType - EDGActivityDoodleBrushTypes.Pink);
            int brushItem = brush == null ? 0 : ItemBagHandlers.Data.GetDataById<QuickGoods>(brush[0]).ItemId;
            rsp.Error = self == null || brush == null || req.DoodleImageId != 1 + guild.DoodleFinished ? ErrorID.StateIsNotValid
                : ItemCount(self.Role, brushItem) < brush[1] ? ErrorID.ItemNotEnough : ErrorID.Success;
            if (rsp.Error == ErrorID.Success)
            {
                TakeItem(self.Role, brushItem, brush[1]);
                guild.DoodlePercent += DoodleStep;
                guild.Doodlers.Add(self.Role.Name);
                self.Contribution += brush[2];
                self.Merits += brush[3];
                guild.WeekBoom += brush[4];
                if (guild.DoodlePercent >= 100)
                {
                    guild.DoodlePercent = 0;
                    guild.Doodlers.Clear();
                    guild.DoodleFinished++;
                }
                SendMember(self);
            }
            rsp.DoodleInfo = self == null ? null : DoodleBody(guild, self);
            conn.Send(rsp);
        }

        private static void DrawDoodle(Server server, Connection conn, ProtoBody body)
        {
            Guild guild;
            Member self = MemberOf(conn, ((DrawDGActivityDoodleFinishRewardReq)body).GroupId, out guild);
            DrawDGActivityDoodleFinishRewardRsp rsp = new DrawDGActivityDoodleFinishRewardRsp();
            rsp.Error = self == null || self.DoodleDrawn >= guild.DoodleFinished ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.Error == ErrorID.Success)
            {
                self.DoodleDrawn++;
                self.Merits += 10;
                SendMember(self);
            }
            conn.Send(rsp);
        }

        #endregion

        #region red envelopes

        private static DanceGroupRedEnvelopListNtf EnvelopeNtf(EnvelopeOpType op, IEnumerable<Envelope> envelopes)
        {
            DanceGroupRedEnvelopListNtf ntf = new DanceGroupRedEnvelopListNtf();
            ntf.opType = op;
            ntf.redEnvelopeList = envelopes.Select(e => e.Info).ToList();
            return ntf;
        }

        /// <summary>
        /// A member pays the type's CurrencyM, split at random into its shares for the other members
        /// to open; the sender gets the type's item.
        /// </summary>
        private static void CreateEnvelope(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupCreateRedEnvelopeReq req = (DanceGroupCreateRedEnvelopeReq)body;
            DanceGroupCreateRedEnvelopeRsp rsp = new DanceGroupCreateRedEnvelopeRsp();
            rsp.envelopeType = req.envelopeType;
            Guild guild;
            Member self = MemberOf(conn, 0, out guild);
            int[] type = req.envelopeType >= EnvelopeType.Advanced && req.envelopeType < EnvelopeType.Count ? s_EnvelopeTypes[(int)req.envelopeType] : null;
            rsp.errCode = self == null || type == null ? ErrorID.StateIsNotValid : self.Role.Long("CurrencyM") < type[0] ? ErrorID.NotEnoughCurrencyM : ErrorID.Success;
            conn.Send(rsp);
            if (rsp.errCode != ErrorID.Success)
            {
                return;
            }
            World.Role role = self.Role;
            role.Attrs["CurrencyM"] = role.Long("CurrencyM") - type[0];
            role.SendAttrs("CurrencyM");
            GiveItem(role, type[2], 1);
            Envelope envelope = new Envelope();
            for (int left = type[0], i = type[1]; i > 0; i--)
            {
                int share = i == 1 ? left : s_Random.Next(1, Math.Max(2, left - i + 2));
                envelope.Shares.Add(share);
                left -= share;
            }
            RedEnvelopeInfo info = new RedEnvelopeInfo();
            info.redEnvelopeId = s_State.NextEnvelopeId++;
            info.senderId = role.RoleId;
            info.senderName = role.Name;
            info.senderSex = role.Sex;
            info.senderjob = self.Job;
            info.sendTime = DateTime.Now;
            info.message = req.message ?? string.Empty;
            info.envelopeType = req.envelopeType;
            info.rewardItem = new ItemAddInfo { itemId = type[2], itemCount = 1 };
            info.baseInfo = new PlayerBaseInfo { id = role.RoleId, name = role.Name, sex = (ESex)role.Sex, headIcon = string.Empty, level = (int)role.Long("Level") };
            info.redEnvelopes = envelope.Shares.Select(s => new RedEnvelopeState()).ToList();
            envelope.Info = info;
            guild.Envelopes.Insert(0, envelope);
            SendToMembers(guild, EnvelopeNtf(EnvelopeOpType.Set, new[] { envelope }));
        }

        /// <summary>A member opens an envelope once, while it has shares left: the next share's CurrencyM is the member's.</summary>
        private static void OpenEnvelope(Server server, Connection conn, ProtoBody body)
        {
            DanceGroupOpenRedEnvelopeReq req = (DanceGroupOpenRedEnvelopeReq)body;
            DanceGroupOpenRedEnvelopeRsp rsp = new DanceGroupOpenRedEnvelopeRsp();
            rsp.redEnvelopeId = req.redEnvelopeId;
            Guild guild;
            Member self = MemberOf(conn, 0, out guild);
            Envelope envelope = guild == null ? null : guild.Envelopes.FirstOrDefault(e => e.Info.redEnvelopeId == req.redEnvelopeId);
            int slot = envelope == null ? -1 : envelope.Info.redEnvelopes.FindIndex(s => s.openerId == 0);
            rsp.errCode = slot < 0 || envelope.Info.redEnvelopes.Any(s => s.openerId == self.Role.RoleId) ? ErrorID.StateIsNotValid : ErrorID.Success;
            if (rsp.errCode == ErrorID.Success)
            {
                World.Role role = self.Role;
                envelope.Info.redEnvelopes[slot] = new RedEnvelopeState { openerId = role.RoleId, openerName = role.Name, amount = envelope.Shares[slot], sex = role.Sex, openerHeadIcon = string.Empty };
                Give(self, GameResourceTypes.CurrencyM, envelope.Shares[slot]);
            }
            conn.Send(rsp);
            if (rsp.errCode == ErrorID.Success)
            {
                SendToMembers(guild, EnvelopeNtf(EnvelopeOpType.Set, new[] { envelope }));
            }
        }

        #endregion

        #region invitations

        /// <summary>A member invites a role out of any guild; the role is asked and answers with ConfirmFriendJoin.</summary>
        private static void Invite(Server server, Connection conn, ProtoBody body)
        {
            InviteFriendJoinDanceGroupReq req = (InviteFriendJoinDanceGroupReq)body;
            InviteFriendJoinDanceGroupRsp rsp = new InviteFriendJoinDanceGroupRsp();
            rsp.FriendRoleId = req.FriendRoleId;
            Guild guild;
            Member self = MemberOf(conn, req.GroupId, out guild);
            World.Role invitee;
            server.World.Roles.TryGetValue(req.FriendRoleId, out invitee);
            rsp.Error = !May(self, EDGJobAuthority.CanInvite) ? ErrorID.PrivIsNotEnough
                : invitee == null || GuildOf(invitee) != null ? ErrorID.StateIsNotValid
                : invitee.Conn == null ? ErrorID.Couple_PlayerOffline : ErrorID.Success;
            if (rsp.Error == ErrorID.Success)
            {
                Send(invitee, new ConfirmFriendJoinDanceGroupInvitingNtf
                {
                    InvitorName = self.Role.Name, InviterId = self.Role.RoleId, JoiningDanceGroupId = guild.Id,
                    JoiningDanceGroupName = guild.Name, DanceGroupLevel = guild.Level, DanceGrpupBadge = guild.Badge,
                });
            }
            conn.Send(rsp);
        }

        private static void ConfirmInvite(Server server, Connection conn, ProtoBody body)
        {
            ConfirmFriendJoinDanceGroupInvitingReq req = (ConfirmFriendJoinDanceGroupInvitingReq)body;
            ConfirmFriendJoinDanceGroupInvitingRsp rsp = new ConfirmFriendJoinDanceGroupInvitingRsp();
            Guild guild;
            Guilds.TryGetValue(req.JoiningDanceGroupId, out guild);
            rsp.JoiningDanceGroupName = guild == null ? string.Empty : guild.Name;
            rsp.Error = conn.Role == null || guild == null || guild.Find(req.InviterId) == null || GuildOf(conn.Role) != null ? ErrorID.StateIsNotValid
                : guild.Members.Count >= MaxMembers ? ErrorID.SceneIsFullOfStatus : ErrorID.Success;
            conn.Send(rsp);
            if (rsp.Error == ErrorID.Success && req.Accepted)
            {
                AddMember(guild, conn.Role, conn.Role.Name + " joined on " + guild.Find(req.InviterId).Role.Name + "'s invitation");
            }
        }

        #endregion
    }
}
