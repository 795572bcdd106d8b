// Part of the game server's plain stand-in (see Program.cs): weddings: the wedding lobby and the wedding rooms a couple (the
// roles' LoverId and CoupleId attributes) makes for a ring; in a room the proposal and its answer that start the ceremony,
// the fireworks that bless the couple, the candy draws the blessing levels open, the couple's red envelopes the guests
// grab, and the couples' blessing rank, as the wedding tables (Res/StaticData/src/wedding.json) and the server settings'
// coupleSetting say.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    public static class WeddingHandlers
    {
        /// <summary>A role's weddings: the blessing its couple's best ceremony had, and when that ceremony was.</summary>
        public class Record
        {
            public int Blessing;
            public DateTime Ceremony;
        }

        /// <summary>
        /// A wedding room's own part: the couple, the blessing its fireworks gave (each member's share), the candy draw
        /// that is on (its candies left, the places turned) and the red envelopes the couple put out.
        /// </summary>
        public class WeddingRoom
        {
            public World.Role Groom, Bride;
            public ulong CoupleId;
            public DateTime Ends;
            public int Blessing, Level, CandiesLeft, Envelopes, EnvelopesLeft, EnvelopeType;
            public DateTime CandyEnds;
            public HashSet<int> Turned = new HashSet<int>();
            public Dictionary<ulong, int> Shares = new Dictionary<ulong, int>();
            public HashSet<ulong> Grabbed = new HashSet<ulong>();
        }

        /// <summary>How long a wedding room lasts, in seconds.</summary>
        public const int Duration = 3600;
        public const int MaxGuests = 8, MaxAudience = 20, Places = 30;

        private static StaticDataVisitor s_Data;
        /// <summary>The room a creation that Creating let through makes (Created follows it on the same thread).</summary>
        [ThreadStatic]
        private static WeddingRoom s_Creating;

        /// <summary>The wedding tables, from the game's static data folder.</summary>
        public static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("wedding.bytes",
                        typeof(WeddingRedEnvelopeStaticData), typeof(WeddingBlessingStaticData),
                        typeof(XinDongLoudSpeakerStaticData), typeof(WeddingCandyStaticData)));
            }
        }

        private static CoupleSetting Setting
        {
            get { return WorldHandlers.Settings().coupleSetting; }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            SceneHandlers.Kinds[ESceneTypeDef.WeddingLobby] = new SceneKind { IsLobby = true };
            SceneHandlers.Kinds[ESceneTypeDef.WeddingScene] = new SceneKind
            {
                Lobby = ESceneTypeDef.WeddingLobby,
                Creating = Creating,
                Created = Created,
                Seat = Seat,
                Brief = Brief,
                Player = Player,
            };
            Handlers.Map[ProtoID.CMD_PLAYER_JOIN_MY_WEDDING_SCENE_REQ] = JoinMine;
            Handlers.Map[ProtoID.CMD_PLAYER_APPLY_FOR_MARRY_REQ] = ApplyForMarry;
            Handlers.Map[ProtoID.CMD_PLAYER_ANSWER_APPLY_FOR_MARRY_REQ] = AnswerMarry;
            Handlers.Map[ProtoID.CMD_FIREWORKS_REQ] = Fireworks;
            Handlers.Map[ProtoID.CMD_WEDDINGSCENE_CANDIES_DRAW_REQ] = DrawCandy;
            Handlers.Map[ProtoID.CMD_WEDDINGSCENE_CREATE_RED_ENVELOPE_REQ] = CreateEnvelopes;
            Handlers.Map[ProtoID.CMD_WEDDINGSCENE_GRAB_RED_ENVELOPE_REQ] = GrabEnvelope;
            RankHandlers.Couples[RANK_TYPE.WeddingCeremonyBlessingValue] = BlessRank;
        }

        public static WeddingRoom Room(Scene scene)
        {
            return (WeddingRoom)scene.Data;
        }

        /// <summary>The wedding room the role is in, or null.</summary>
        private static Scene SceneOf(World.Role role)
        {
            Scene scene = role == null ? null : SceneHandlers.RoomOf(role);
            return scene != null && scene.Type == ESceneTypeDef.WeddingScene ? scene : null;
        }

        /// <summary>The role's lover, when the role is in a couple and the world holds its lover.</summary>
        public static World.Role Lover(Server server, World.Role role)
        {
            World.Role lover;
            return role.Long("CoupleId") != 0 && server.World.Roles.TryGetValue((ulong)role.Long("LoverId"), out lover) ? lover : null;
        }

        private static bool IsCouple(WeddingRoom room, ulong roleId)
        {
            return roleId == room.Groom.RoleId || roleId == room.Bride.RoleId;
        }

        /// <summary>
        /// Only a couple makes a wedding room, one at a time: for a Heart Ring, or an Anniversary Ring once married.
        /// </summary>
        private static ErrorID Creating(Server server, World.Role role, PlayerCreateSceneReq req)
        {
            if (Lover(server, role) == null)
            {
                return ErrorID.PrivIsNotEnough;
            }
            if (SceneHandlers.All(server.World).Any(s => s.Type == ESceneTypeDef.WeddingScene && Room(s).CoupleId == (ulong)role.Long("CoupleId")))
            {
                return ErrorID.StateIsNotValid;
            }
            CoupleSetting setting = Setting;
            bool married = role.Long("IsMarried") != 0;
            World.Role lover = Lover(server, role);
            bool groom = role.Sex == (byte)ESex.Male || lover.Sex != (byte)ESex.Male;
            s_Creating = new WeddingRoom { CoupleId = (ulong)role.Long("CoupleId"), Groom = groom ? role : lover, Bride = groom ? lover : role };
            return ItemBagHandlers.Take(role, married ? setting.createWeddingCeremonyItemId : setting.createWeddingSceneItemId,
                married ? setting.createWeddingCeremonyItemCount : setting.createWeddingSceneItemCount) ? ErrorID.Success : ErrorID.ItemNotEnough;
        }

        /// <summary>The creator's couple weds: the man is the groom (the creator, when both or neither are).</summary>
        private static void Created(Server server, Scene scene)
        {
            scene.State = (int)EWeddingSceneState.Idle;
            scene.Data = s_Creating;
            s_Creating.Ends = DateTime.Now.AddSeconds(Duration);
        }

        /// <summary>
        /// The couple enter as groom and bride; another enters as a guest while there is room (else, or asked so, in the
        /// audience); in the ceremony only the audience comes in.
        /// </summary>
        private static ErrorID Seat(Scene scene, Scene.Member member, int status)
        {
            WeddingRoom room = Room(scene);
            World.Role role = member.Role;
            if (IsCouple(room, role.RoleId))
            {
                member.Status = (int)(role.RoleId == room.Groom.RoleId ? EWeddingScenePlayerStatus.Groom : EWeddingScenePlayerStatus.Bride);
            }
            else if (status != (int)EWeddingScenePlayerStatus.Audiance && scene.State == (int)EWeddingSceneState.Idle
                && scene.Members.Count(m => m.Status == (int)EWeddingScenePlayerStatus.Guest) < MaxGuests)
            {
                member.Status = (int)EWeddingScenePlayerStatus.Guest;
            }
            else if (scene.Members.Count(m => m.Status == (int)EWeddingScenePlayerStatus.Audiance) < MaxAudience && (status == (int)EWeddingScenePlayerStatus.Audiance || scene.State != (int)EWeddingSceneState.Idle))
            {
                member.Status = (int)EWeddingScenePlayerStatus.Audiance;
            }
            else
            {
                return ErrorID.OverMaxStatusCount;
            }
            return ErrorID.Success;
        }

        private static SceneBriefInfoNtf Brief(Scene scene)
        {
            WeddingRoom room = Room(scene);
            World.Role groom = room.Groom, bride = room.Bride;
            return new WeddingSceneInfoNtf
            {
                weddingSceneType = (int)EWeddingSceneType.Normal,
                groomId = room.Groom.RoleId,
                groomName = groom.Name,
                GroomSex = (ESex)groom.Sex,
                maleAvatar = string.Empty,
                maleVipLevel = (int)groom.Long("VIPLevel"),
                brideId = room.Bride.RoleId,
                brideName = bride.Name,
                BrideSex = (ESex)bride.Sex,
                femaleAvatar = string.Empty,
                femaleVipLevel = (int)bride.Long("VIPLevel"),
                guestCount = scene.Members.Count(m => m.Status != (int)EWeddingScenePlayerStatus.Audiance),
                maxGuestCount = MaxGuests,
                audianceCount = scene.Members.Count(m => m.Status == (int)EWeddingScenePlayerStatus.Audiance),
                maxAudianceCount = MaxAudience,
                countDownSeconds = Math.Max(0, (room.Ends - DateTime.Now).TotalSeconds),
                blessingLevel = room.Level,
                blessingValue = room.Blessing,
            };
        }

        private static ScenePlayerDetailInfo Player(Scene scene, Scene.Member member)
        {
            WeddingRoom room = Room(scene);
            int share;
            room.Shares.TryGetValue(member.Role.RoleId, out share);
            return new WeddingScenePlayerDetailInfo
            {
                level = (int)member.Role.Long("Level"),
                vipLevel = (int)member.Role.Long("VIPLevel"),
                isVip = member.Role.Long("IsVIP") != 0,
                fPosX = 1, fPosZ = 1,
                myBlessingValue = share,
                totalRedEnvelope = room.Envelopes,
                leftRedEnvelope = room.EnvelopesLeft,
                myGrabableRedEnvelopeNum = Grabbable(room, member.Role.RoleId),
                totalGrabableRedEnvelopeNum = room.EnvelopesLeft,
                isHost = IsCouple(room, member.Role.RoleId),
                headIcon = string.Empty,
            };
        }

        /// <summary>A guest grabs one of the couple's envelopes while any is left; the couple none.</summary>
        private static int Grabbable(WeddingRoom room, ulong roleId)
        {
            return IsCouple(room, roleId) || room.Grabbed.Contains(roleId) || room.EnvelopesLeft == 0 ? 0 : 1;
        }

        /// <summary>The room the role's couple made.</summary>
        private static void JoinMine(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            Scene scene = SceneHandlers.All(server.World).Find(s => s.Type == ESceneTypeDef.WeddingScene && conn.Role.Long("CoupleId") != 0 && Room(s).CoupleId == (ulong)conn.Role.Long("CoupleId"));
            ErrorID error = scene == null ? ErrorID.SceneIsNotValid : SceneHandlers.Join(server, conn.Role, scene, 0);
            if (error != ErrorID.Success)
            {
                conn.Send(new PlayerJoinSceneReqFailRsp { req = new PlayerJoinSceneReq { sceneType = (int)ESceneTypeDef.WeddingScene, sceneId = scene?.Id ?? 0 }, errorCode = error });
            }
        }

        /// <summary>One of the couple proposes in its room before the ceremony, to its lover there, with its oath.</summary>
        private static void ApplyForMarry(Server server, Connection conn, ProtoBody body)
        {
            PlayerApplyForMarryReq req = (PlayerApplyForMarryReq)body;
            Scene scene = SceneOf(conn.Role);
            World.Role lover = conn.Role == null ? null : Lover(server, conn.Role);
            PlayerApplyForCoupleRsp rsp = new PlayerApplyForCoupleRsp { oath = req.oath };
            if (scene == null || !IsCouple(Room(scene), conn.Role.RoleId) || scene.State != (int)EWeddingSceneState.Idle)
            {
                rsp.errorCode = ErrorID.StateIsNotValid;
            }
            else if (lover == null || lover.Conn == null || SceneHandlers.RoomOf(lover) != scene)
            {
                rsp.errorCode = ErrorID.Couple_PlayerOffline;
            }
            else if (string.IsNullOrEmpty(req.oath) || req.oath.Length > 60)
            {
                rsp.errorCode = ErrorID.Couple_OathInvalid;
            }
            else
            {
                rsp.targerPlayerId = lover.RoleId;
                rsp.targerPlayerName = lover.Name;
                lover.Conn.Send(new PlayerApplyForMarryNtf { ntf = new PlayerApplyForCoupleNtf { applyPlayerId = conn.Role.RoleId, applyPlayerName = conn.Role.Name, oath = req.oath } });
            }
            conn.Send(new PlayerApplyForMarryRsp { rsp = rsp });
        }

        /// <summary>
        /// The lover's yes marries the couple and starts the ceremony for everyone in the room; a no goes back to the
        /// one who proposed.
        /// </summary>
        private static void AnswerMarry(Server server, Connection conn, ProtoBody body)
        {
            PlayerAnswerApplyForMarryReq req = (PlayerAnswerApplyForMarryReq)body;
            Scene scene = SceneOf(conn.Role);
            World.Role applicant = null;
            if (scene == null || scene.Id != req.sceneId || scene.State != (int)EWeddingSceneState.Idle || req.req == null
                || (applicant = Lover(server, conn.Role)) == null || applicant.RoleId != req.req.applyPlayerId || SceneHandlers.RoomOf(applicant) != scene)
            {
                conn.Send(new PlayerAnswerApplyForMarryRsp { errorCode = ErrorID.StateIsNotValid });
                return;
            }
            conn.Send(new PlayerAnswerApplyForMarryRsp { errorCode = ErrorID.Success });
            if (req.req.answerType != EAnswerType.Agree)
            {
                applicant.Conn?.Send(new PlayerApplyForMarryRsp { rsp = new PlayerApplyForCoupleRsp { errorCode = ErrorID.Couple_TargetRefuse, targerPlayerId = conn.Role.RoleId, targerPlayerName = conn.Role.Name } });
                return;
            }
            WeddingRoom room = Room(scene);
            scene.State = (int)EWeddingSceneState.InCeremony;
            Couple couple = CoupleHandlers.Of(conn.Role);
            if (couple != null)
            {
                couple.State = CoupleState.Married;
                couple.Wedded = DateTime.Now;
            }
            foreach (World.Role role in new[] { conn.Role, applicant })
            {
                role.Attrs["IsMarried"] = (byte)1;
                role.SendAttrs("IsMarried");
                scene.Send(new SceneAttrChangeNtf { playerId = role.RoleId, attrs = { ["IsMarried"] = "1" } });
                role.Part<Record>().Ceremony = DateTime.Now;
                role.Part<Record>().Blessing = Math.Max(role.Part<Record>().Blessing, room.Blessing);
            }
            scene.Send(new WeddingSceneStartCeremonyNtf { sceneId = scene.Id, coupleId = room.CoupleId });
        }

        /// <summary>
        /// A firework for the couple: the free one costs nothing, the others their item. It blesses the couple by its
        /// value; each blessing level reached opens that level's candy draw.
        /// </summary>
        private static void Fireworks(Server server, Connection conn, ProtoBody body)
        {
            FireworksReq req = (FireworksReq)body;
            Scene scene = SceneOf(conn.Role);
            CoupleSetting setting = Setting;
            int value = req.level == EFireWorkLevel.Free ? setting.freeFireworkBlessingValue
                : req.level == EFireWorkLevel.Normal ? setting.normalFireworkBlessingValue : setting.advanceFireworkBlessingValue;
            ErrorID error = scene == null || req.level == EFireWorkLevel.Max ? ErrorID.SceneIsNotValid
                : req.level == EFireWorkLevel.Normal && !ItemBagHandlers.Take(conn.Role, setting.normalFireworkCostItemId, setting.normalFireworkCostItemCount) ? ErrorID.ItemNotEnough
                : req.level == EFireWorkLevel.Advance && !ItemBagHandlers.Take(conn.Role, setting.advanceFireworkCostItemId, setting.advanceFireworkCostItemCount) ? ErrorID.ItemNotEnough
                : ErrorID.Success;
            if (error != ErrorID.Success)
            {
                conn.Send(new FireworksFailRsp { req = req, error = error });
                return;
            }
            scene.Send(new FireworksNtf { req = req, playerId = conn.Role.RoleId });
            Bless(scene, conn.Role, value);
        }

        /// <summary>Adds to the couple's blessing and the blesser's share, and tells each member its own.</summary>
        public static void Bless(Scene scene, World.Role blesser, int value)
        {
            WeddingRoom room = Room(scene);
            room.Blessing += value;
            room.Shares[blesser.RoleId] = (room.Shares.ContainsKey(blesser.RoleId) ? room.Shares[blesser.RoleId] : 0) + value;
            int level = Data.GetDataEnumerator<WeddingBlessingStaticData>().Where(l => room.Blessing >= l.BlessingValue).Select(l => l.Id).DefaultIfEmpty(0).Max();
            foreach (World.Role role in scene.Members.Select(m => m.Role).Where(r => IsCouple(room, r.RoleId)))
            {
                role.Part<Record>().Blessing = Math.Max(role.Part<Record>().Blessing, room.Blessing);
            }
            foreach (Scene.Member member in scene.Members)
            {
                int share;
                room.Shares.TryGetValue(member.Role.RoleId, out share);
                member.Role.Conn?.Send(new WeddingSceneBlessingValueChangedNtf { blessingLevel = level, blessingValue = room.Blessing, myBlessingContribution = share });
            }
            WeddingCandyStaticData candies = level > room.Level ? Data.GetDataById<WeddingCandyStaticData>(level) : null;
            room.Level = level;
            if (candies != null)
            {
                room.CandiesLeft = candies.Count;
                room.Turned.Clear();
                room.CandyEnds = DateTime.Now.AddSeconds(candies.Duration);
                scene.Send(new WeddingCandiesDrawStartNtf { duration_sec = candies.Duration, total_candy_num = candies.Count });
            }
        }

        /// <summary>
        /// A place of the draw that is on, not turned yet, gives a candy of the level's draw while candies are left.
        /// </summary>
        private static void DrawCandy(Server server, Connection conn, ProtoBody body)
        {
            WeddingCandiesDrawReq req = (WeddingCandiesDrawReq)body;
            Scene scene = SceneOf(conn.Role);
            WeddingCandiesDrawRsp rsp = new WeddingCandiesDrawRsp { position = req.position, errCode = ErrorID.StateIsNotValid };
            WeddingRoom room = scene == null ? null : Room(scene);
            if (room != null && DateTime.Now < room.CandyEnds && room.CandiesLeft > 0 && req.position >= 0 && req.position < Places && room.Turned.Add(req.position))
            {
                WeddingCandyStaticData candies = Data.GetDataById<WeddingCandyStaticData>(room.Level);
                room.CandiesLeft--;
                rsp.errCode = ErrorID.Success;
                rsp.rewardItem = new ItemAddInfo { itemId = candies.Item, itemCount = 1 };
                ItemBagHandlers.Give(conn.Role, EItemActionSrc.WeddingCandy, new List<ItemAddInfo> { rsp.rewardItem });
            }
            conn.Send(rsp);
        }

        /// <summary>Each member hears of the envelopes left and how many it may grab.</summary>
        private static void SendEnvelopes(Scene scene)
        {
            WeddingRoom room = Room(scene);
            foreach (Scene.Member member in scene.Members)
            {
                member.Role.Conn?.Send(new WeddingSceneRedEnvelopeChangedNtf
                {
                    total = room.Envelopes, left = room.EnvelopesLeft, myGrabableNum = Grabbable(room, member.Role.RoleId),
                    isHost = IsCouple(room, member.Role.RoleId), totalGrableNum = room.EnvelopesLeft,
                });
            }
        }

        /// <summary>The couple puts out envelopes of a kind before the ceremony, paying each one's money.</summary>
        private static void CreateEnvelopes(Server server, Connection conn, ProtoBody body)
        {
            WeddingCreateRedEnvelopeReq req = (WeddingCreateRedEnvelopeReq)body;
            Scene scene = SceneOf(conn.Role);
            WeddingRedEnvelopeStaticData kind = Data.GetDataById<WeddingRedEnvelopeStaticData>((int)req.envelopeType);
            WeddingCreateRedEnvelopeRsp rsp = new WeddingCreateRedEnvelopeRsp { envelopeType = req.envelopeType, count = req.count, errCode = ErrorID.StateIsNotValid };
            if (scene != null && kind != null && IsCouple(Room(scene), conn.Role.RoleId) && scene.State == (int)EWeddingSceneState.Idle && req.count >= 1 && req.count <= 99)
            {
                rsp.errCode = ItemBagHandlers.Pay(conn.Role, kind.CurrencyType == (int)GameResourceTypes.CurrencyG ? EPayType.CurrencyG : EPayType.CurrencyM, (long)kind.Count * req.count)
                    ? ErrorID.Success : ErrorID.NotEnoughCurrencyM;
            }
            conn.Send(rsp);
            if (rsp.errCode == ErrorID.Success)
            {
                WeddingRoom room = Room(scene);
                room.Envelopes += req.count;
                room.EnvelopesLeft += req.count;
                room.EnvelopeType = kind.Id;
                SendEnvelopes(scene);
            }
        }

        /// <summary>A guest grabs one envelope: its money is the guest's.</summary>
        private static void GrabEnvelope(Server server, Connection conn, ProtoBody body)
        {
            Scene scene = SceneOf(conn.Role);
            WeddingRoom room = scene == null ? null : Room(scene);
            if (room == null || Grabbable(room, conn.Role.RoleId) == 0)
            {
                conn.Send(new WeddingGrabRedEnvelopeRsp { errCode = ErrorID.StateIsNotValid, message = "Wedding_NoRedEnvelope" });
                return;
            }
            WeddingRedEnvelopeStaticData kind = Data.GetDataById<WeddingRedEnvelopeStaticData>(room.EnvelopeType);
            room.EnvelopesLeft--;
            room.Grabbed.Add(conn.Role.RoleId);
            ItemBagHandlers.Give(conn.Role, EItemActionSrc.None, new List<ItemAddInfo> { new ItemAddInfo { itemId = kind.CurrencyType, itemCount = kind.Count } });
            conn.Send(new WeddingGrabRedEnvelopeRsp { errCode = ErrorID.Success, message = "You grabbed a red envelope", currency_type = kind.CurrencyType, count = kind.Count });
            SendEnvelopes(scene);
        }

        /// <summary>The couples whose ceremony was held (the man first, else the lower id), by the blessing it had, the earlier first.</summary>
        private static List<CoupleElem> BlessRank(Server server, Func<World.Role, Elem> elem)
        {
            return server.World.Roles.Values.Where(r => r.Part<Record>().Ceremony != default(DateTime) && r.Long("CoupleId") != 0)
                .GroupBy(r => r.Long("CoupleId")).Where(g => g.Count() == 2)
                .Select(g => g.OrderBy(r => r.Sex == (byte)ESex.Male ? 0 : 1).ThenBy(r => r.RoleId).ToArray())
                .Select(c => new CoupleElem
                {
                    id = (ulong)c[0].Long("CoupleId"), elemMale = elem(c[0]), elemFemale = elem(c[1]),
                    value = c[0].Part<Record>().Blessing, time = c[0].Part<Record>().Ceremony, ceremonyDateTime = c[0].Part<Record>().Ceremony,
                })
                .OrderByDescending(c => c.value).ThenBy(c => c.time).ToList();
        }
    }
}
