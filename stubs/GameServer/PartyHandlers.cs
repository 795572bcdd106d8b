// Part of the game server's plain stand-in (see Program.cs): parties: the party lobby and its rooms of each theme (PartySceneEntry); in a room the fireworks, the barbecue and its convention, the star beach, the items to pick, the facilities and the buffs, as the party tables (Res/StaticData/src/party.json) and the server settings' partySetting say.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;
using StaticData;

namespace GameServer
{
    public static class PartyHandlers
    {
        /// <summary>A member's part of a party: its facility seat, activity, star beach picks and buff.</summary>
        public class Guest
        {
            public int Facility, FacilityPos, Activity, Picks, BuffId;
            public DateTime? NextPick;
            public DateTime BuffEnds;
        }

        /// <summary>
        /// A party room's own part. It starts in the fireworks state; the fireworks open when the room's
        /// activity reaches the next PartyFireworksOpenEntry and last their DurationSec, the menu open
        /// meanwhile. Then the barbecue state: once the food bought has cost the convention's
        /// OpenCurrencyCount, the convention opens (its items spawn) for its Duration; then the star
        /// beach state, whose beach opens OpenStarBeachDelaySec later for its DurationSec. Then state 0.
        /// </summary>
        public class PartyRoom
        {
            public PartySceneEntry Entry;
            public DateTime Ends;
            public int StateId, Activity, CurrencyCost, FoodMount, FireworksOpened, NextEntityId = 1;
            public DateTime? FireworksEnds, ConventionEnds, BeachOpens, BeachEnds;
            public bool ConventionOpened;
            public Dictionary<int, SceneEntityInfo> Entities = new Dictionary<int, SceneEntityInfo>();
            public Dictionary<ulong, Guest> Guests = new Dictionary<ulong, Guest>();
        }

        private static StaticDataVisitor s_Data;
        private static SandBeachSetting s_Sand;

        /// <summary>The party tables, from the game's static data folder.</summary>
        public static StaticDataVisitor Data
        {
            get
            {
                return s_Data ?? (s_Data = new StaticDataVisitor()
                    .Load("party.bytes",
                        typeof(PartySceneEntry), typeof(SceneFacilityEntry), typeof(SceneEntitySpawnEntry),
                        typeof(BarbecueMenuEntry), typeof(BarbecueTypeEntry), typeof(SceneActivityLevelEntry),
                        typeof(SceneSocialExpLevelEntry), typeof(PartyFireworksEntry), typeof(PartyFireworksOpenEntry),
                        typeof(PartyStarBeachEntry), typeof(PartyItemEntry), typeof(SceneNPCEntry),
                        typeof(PartyBarbecueConventionEntry), typeof(EmotionAnimationEntry), typeof(PartyBuffEntry)));
            }
        }

        /// <summary>The server settings' party part (stubs/GameServer/Data/SystemSetting.json).</summary>
        public static SandBeachSetting Sand
        {
            get { return s_Sand ?? (s_Sand = WorldHandlers.Settings().partySetting.sandData); }
        }

        private static T First<T>() where T : class
        {
            return Data.GetDataEnumerator<T>().FirstOrDefault();
        }

        [ModuleInitializer]
        internal static void Register()
        {
            SceneHandlers.Kinds[ESceneTypeDef.PartyLobby] = new SceneKind { IsLobby = true };
            SceneHandlers.Kinds[ESceneTypeDef.PartyScene] = new SceneKind
            {
                Lobby = ESceneTypeDef.PartyLobby,
                Creating = Creating,
                Created = Created,
                Seat = Seat,
                Brief = Brief,
                Player = Player,
                Left = Left,
            };
            Handlers.Map[ProtoID.CMD_PARTY_THEME_LIST_REQ] = ThemeList;
            Handlers.Map[ProtoID.CMD_THEME_LIST_UI_CLOSE_REQ] = (server, conn, body) => { };
            Handlers.Map[ProtoID.CMD_CLIENT_SCENE_LOAD_COMPLETED_REQ] = LoadCompleted;
            Handlers.Map[ProtoID.CMD_PARTY_PLAYER_BARBECUE_FOOD_BUY_REQ] = BuyFood;
            Handlers.Map[ProtoID.CMD_PARTY_PLAYER_STAR_BEACH_PICK_REQ] = BeachPick;
            Handlers.Map[ProtoID.CMD_PARTY_PLAYER_PICK_ITEM_REQ] = PickItem;
            Handlers.Map[ProtoID.CMD_PARTY_INTERACTION_REQ] = Interaction;
            Handlers.Map[ProtoID.CMD_PARTY_SCENE_ACTIVITY_RANK_LIST_REQ] = ActivityRank;
            Handlers.Ticks.Add(server =>
            {
                foreach (Scene scene in SceneHandlers.All(server.World).Where(s => s.Type == ESceneTypeDef.PartyScene).ToArray())
                {
                    Advance(scene, DateTime.Now);
                }
            });
        }

        public static PartyRoom Room(Scene scene)
        {
            return (PartyRoom)scene.Data;
        }

        /// <summary>The party room the role is in, its part there, or null.</summary>
        private static Guest GuestOf(Connection conn, out Scene scene)
        {
            scene = conn.Role == null ? null : SceneHandlers.RoomOf(conn.Role);
            if (scene == null || scene.Type != ESceneTypeDef.PartyScene)
            {
                scene = null;
                return null;
            }
            return Room(scene).Guests[conn.Role.RoleId];
        }

        /// <summary>An open theme's room costs its creator the settings' create cost; a party held counts for its achievements.</summary>
        private static ErrorID Creating(Server server, World.Role role, PlayerCreateSceneReq req)
        {
            PartySceneEntry entry = Data.GetDataById<PartySceneEntry>(req.sceneEntryId);
            if (entry == null || entry.IsOpening != 1)
            {
                return ErrorID.SceneIsNotValid;
            }
            if (!ItemBagHandlers.Take(role, Sand.CreateCostItemId, Sand.CreateCostItemCount))
            {
                return ErrorID.ItemNotEnough;
            }
            AchievementHandlers.Act(role, "Party");
            return ErrorID.Success;
        }

        private static void Created(Server server, Scene scene)
        {
            PartySceneEntry entry = Data.GetDataById<PartySceneEntry>(scene.EntryId);
            scene.Data = new PartyRoom { Entry = entry, Ends = DateTime.Now.AddSeconds(entry.Duration), StateId = Sand.FireworksStateId };
        }

        /// <summary>
        /// The creator hosts; a joiner is a guest while the theme has room for players and it pays the
        /// join cost, else (or asked so) it watches while there is room for the audience. A player gets
        /// the theme's output (its beach coins) when it enters.
        /// </summary>
        private static ErrorID Seat(Scene scene, Scene.Member member, int status)
        {
            PartyRoom room = Room(scene);
            int players = scene.Members.Count(m => m.Status != (int)EPartyScenePlayerStatus.Audiance);
            if (!member.Host && (status == (int)EPartyScenePlayerStatus.Audiance || players >= room.Entry.MaxPlayerCount))
            {
                if (scene.Members.Count - players >= room.Entry.MaxAudienceCount || status != (int)EPartyScenePlayerStatus.Audiance)
                {
                    return ErrorID.OverMaxStatusCount;
                }
                member.Status = (int)EPartyScenePlayerStatus.Audiance;
            }
            else if (!member.Host && !ItemBagHandlers.Take(member.Role, Sand.JoinCostItemId, Sand.JoinCostItemCount))
            {
                return ErrorID.ItemNotEnough;
            }
            else
            {
                member.Status = (int)(member.Host ? EPartyScenePlayerStatus.Host : EPartyScenePlayerStatus.Guest);
                string[] output = room.Entry.Output.Split(',');
                if (output.Length == 2)
                {
                    ItemBagHandlers.Give(member.Role, member.Host ? EItemActionSrc.PartyCreate : EItemActionSrc.PartyJoin,
                        new List<ItemAddInfo> { new ItemAddInfo { itemId = int.Parse(output[0]), itemCount = int.Parse(output[1]) } });
                }
            }
            room.Guests[member.Role.RoleId] = new Guest();
            return ErrorID.Success;
        }

        private static SceneBriefInfoNtf Brief(Scene scene)
        {
            PartyRoom room = Room(scene);
            return new PartySceneInfoNtf
            {
                sceneEntryId = room.Entry.Id,
                countDownSeconds = Math.Max(0, (int)(room.Ends - DateTime.Now).TotalSeconds),
                level = Level(room),
                audienceCount = scene.Members.Count(m => m.Status == (int)EPartyScenePlayerStatus.Audiance),
                playerSexList = scene.Members.Where(m => m.Status != (int)EPartyScenePlayerStatus.Audiance).Select(m => (ESex)m.Role.Sex).ToList(),
            };
        }

        private static ScenePlayerDetailInfo Player(Scene scene, Scene.Member member)
        {
            Guest guest = Room(scene).Guests[member.Role.RoleId];
            return new PartyScenePlayerDetailInfo
            {
                level = (int)member.Role.Long("Level"),
                vipLevel = (int)member.Role.Long("VIPLevel"),
                isVip = member.Role.Long("IsVIP") != 0,
                facilityId = guest.Facility,
                facilityPos = guest.FacilityPos,
            };
        }

        /// <summary>The leaver's seat is free; a new host (the common part passed the place on) hosts.</summary>
        private static void Left(Server server, Scene scene, Scene.Member member)
        {
            Room(scene).Guests.Remove(member.Role.RoleId);
            Scene.Member host = scene.Host;
            if (host.Status != (int)EPartyScenePlayerStatus.Host)
            {
                host.Status = (int)EPartyScenePlayerStatus.Host;
                scene.Send(SceneHandlers.StatusNtf(host));
            }
        }

        /// <summary>The room's level: the last activity level its activity reaches.</summary>
        private static int Level(PartyRoom room)
        {
            return Data.GetDataEnumerator<SceneActivityLevelEntry>().Where(l => room.Activity >= l.ActivityValue).Select(l => l.Id).DefaultIfEmpty(0).Max();
        }

        private static int Ms(DateTime? end, DateTime now)
        {
            return end.HasValue && end > now ? (int)(end.Value - now).TotalMilliseconds : 0;
        }

        /// <summary>The threshold of activity the next fireworks open at; -1: no more fireworks.</summary>
        private static int NextFireworks(PartyRoom room)
        {
            PartyFireworksOpenEntry next = Data.GetDataById<PartyFireworksOpenEntry>(room.FireworksOpened + 1);
            return next == null ? -1 : next.Firework;
        }

        /// <summary>Every state of the room as the member sees it.</summary>
        private static PartyPlayerStateNtf States(Scene scene, ulong roleId, params PartyComponentType[] types)
        {
            PartyRoom room = Room(scene);
            DateTime now = DateTime.Now;
            PartyBarbecueConventionEntry convention = First<PartyBarbecueConventionEntry>();
            PartyFireworksEntry fireworks = First<PartyFireworksEntry>();
            Guest guest = room.Guests[roleId];
            Dictionary<PartyComponentType, PartyStateNtfBase> all = new Dictionary<PartyComponentType, PartyStateNtfBase>
            {
                [PartyComponentType.Common] = new PartyPlayerCommonStateNtf
                {
                    TotalCurrencyCost = room.CurrencyCost,
                    BarbecueConventionNextOpen = room.ConventionOpened ? -1 : convention.OpenCurrencyCount,
                    CurrentStateId = room.StateId,
                    CountDownSeconds = Math.Max(0, (int)(room.Ends - now).TotalSeconds),
                },
                [PartyComponentType.Activity] = new PartyPlayerActivityStateNtf
                {
                    sceneActivityValue = room.Activity,
                    sceneActivityLevel = Level(room),
                    myActivityValue = guest.Activity,
                    facilitiesDict = new Dictionary<int, PartyFacilitiesData>(),
                },
                [PartyComponentType.PartyBarbecue] = new PartyBarbecueStateNtf { FoodMount = room.FoodMount },
                [PartyComponentType.PartyBarbecueConvention] = new PartyBarbecueConventionStateNtf { CountdownMs = Ms(room.ConventionEnds, now), OpenTimes = room.ConventionOpened ? 1 : 0 },
                [PartyComponentType.Fireworks] = new PartyFireworksStateNtf
                {
                    fireworksOpenTimes = room.FireworksOpened,
                    nextFireworksOpen = NextFireworks(room),
                    enableFirework = Ms(room.FireworksEnds, now) > 0 ? 1 : 0,
                    CountdownMs = Ms(room.FireworksEnds, now),
                    ExpAddModify = Ms(room.FireworksEnds, now) > 0 ? fireworks.ExpAddModify : 0,
                    SceneActivityModify = Ms(room.FireworksEnds, now) > 0 ? fireworks.SceneActivityModify : 0,
                },
                [PartyComponentType.StarBeach] = new PartyStarBeachStateNtf
                {
                    CountdownMs = Ms(room.BeachEnds, now),
                    PickupCountdownMs = Ms(guest.NextPick, now),
                    LeftPickCount = Math.Max(0, Sand.MaxPickTimes - guest.Picks),
                },
            };
            foreach (KeyValuePair<PartyComponentType, PartyStateNtfBase> state in all)
            {
                state.Value.Type = state.Key;
            }
            return new PartyPlayerStateNtf { states = all.Where(s => types.Length == 0 || types.Contains(s.Key)).ToDictionary(s => s.Key, s => s.Value) };
        }

        /// <summary>Tells every member of the room these states.</summary>
        private static void SendStates(Scene scene, params PartyComponentType[] types)
        {
            foreach (Scene.Member member in scene.Members)
            {
                member.Role.Conn?.Send(States(scene, member.Role.RoleId, types));
            }
        }

        /// <summary>
        /// Moves the room on to now: fireworks, the convention and the star beach open and close as
        /// the room's activity, its spending and the time say; buffs run out; a guest whose big shell cool down
        /// has passed is told its star beach (its shell can be picked again).
        /// </summary>
        private static void Advance(Scene scene, DateTime now)
        {
            PartyRoom room = Room(scene);
            PartyBarbecueConventionEntry convention = First<PartyBarbecueConventionEntry>();
            if (room.FireworksEnds <= now)
            {
                room.FireworksEnds = null;
                scene.Send(new PartyComponentCloseNtf { comType = PartyComponentType.Fireworks });
                room.StateId = Sand.BarbecueConventionStateId;
                SendStates(scene, PartyComponentType.Common, PartyComponentType.Fireworks);
            }
            if (room.StateId == Sand.FireworksStateId && room.FireworksEnds == null && NextFireworks(room) >= 0 && room.Activity >= NextFireworks(room))
            {
                room.FireworksOpened++;
                room.FireworksEnds = now.AddSeconds(First<PartyFireworksEntry>().DurationSec);
                SendStates(scene, PartyComponentType.Common, PartyComponentType.Fireworks);
            }
            if (room.StateId == Sand.BarbecueConventionStateId && !room.ConventionOpened && room.CurrencyCost >= convention.OpenCurrencyCount)
            {
                room.ConventionOpened = true;
                room.ConventionEnds = now.AddSeconds(convention.Duration);
                room.Activity += convention.Activity;
                Spawn(scene, convention.SpawnItemId, convention.SpawnItemCount);
                foreach (Scene.Member member in scene.Members.Where(m => m.Status != (int)EPartyScenePlayerStatus.Audiance))
                {
                    AddBuff(scene, member.Role.RoleId, convention.BuffId, now);
                }
                SendStates(scene, PartyComponentType.Common, PartyComponentType.PartyBarbecueConvention, PartyComponentType.Activity);
            }
            if (room.ConventionEnds <= now)
            {
                room.ConventionEnds = null;
                scene.Send(new PartyComponentCloseNtf { comType = PartyComponentType.PartyBarbecueConvention });
                SceneRemoveEntityNtf removed = new SceneRemoveEntityNtf { entities = room.Entities.Values.ToList() };
                room.Entities.Clear();
                scene.Send(removed);
                room.StateId = Sand.StarBeachStateId;
                room.BeachOpens = now.AddSeconds(convention.OpenStarBeachDelaySec);
                SendStates(scene, PartyComponentType.Common);
            }
            if (room.BeachOpens <= now)
            {
                room.BeachOpens = null;
                room.BeachEnds = now.AddSeconds(First<PartyStarBeachEntry>().DurationSec);
                SendStates(scene, PartyComponentType.StarBeach);
            }
            if (room.BeachEnds <= now)
            {
                room.BeachEnds = null;
                scene.Send(new PartyComponentCloseNtf { comType = PartyComponentType.StarBeach });
                room.StateId = 0;
                SendStates(scene, PartyComponentType.Common);
            }
            foreach (KeyValuePair<ulong, Guest> guest in room.Guests.Where(g => g.Value.NextPick <= now).ToArray())
            {
                guest.Value.NextPick = null;
                scene.Find(guest.Key)?.Role.Conn?.Send(States(scene, guest.Key, PartyComponentType.StarBeach));
            }
            foreach (KeyValuePair<ulong, Guest> guest in room.Guests.Where(g => g.Value.BuffId > 0 && g.Value.BuffEnds <= now).ToArray())
            {
                scene.Send(new PartyPlayerRemoveBuffNtf { roleId = guest.Key, listBuffIds = new List<int> { guest.Value.BuffId } });
                guest.Value.BuffId = 0;
            }
        }

        /// <summary>Count items of the PartyItemEntry at its positions, told to every member.</summary>
        private static void Spawn(Scene scene, int itemEntryId, int count)
        {
            PartyRoom room = Room(scene);
            PartyItemEntry item = Data.GetDataById<PartyItemEntry>(itemEntryId);
            SceneEntitiesSpawnNtf ntf = new SceneEntitiesSpawnNtf();
            for (int i = 0; item != null && i < count; i++)
            {
                SceneEntityInfo entity = new SceneEntityInfo
                {
                    entityType = EntityType.Item,
                    entityId = room.NextEntityId++,
                    entryId = item.Id,
                    x = 10000 * (item.UsePosIndex + i % Math.Max(1, item.PosIndexCount)),
                    z = 20000,
                };
                room.Entities[entity.entityId] = entity;
                ntf.entities.Add(entity);
            }
            scene.Send(ntf);
        }

        private static void AddBuff(Scene scene, ulong roleId, int buffId, DateTime now)
        {
            PartyBuffEntry buff = Data.GetDataById<PartyBuffEntry>(buffId);
            if (buff != null)
            {
                Guest guest = Room(scene).Guests[roleId];
                guest.BuffId = buff.Id;
                guest.BuffEnds = now.AddMilliseconds(buff.Duration);
                scene.Send(new PartyPlayerAddBuffNtf { roleId = roleId, listBuffs = new List<PartyBuffData> { new PartyBuffData { Id = buff.Id, Duration = buff.Duration } } });
            }
        }

        /// <summary>Each theme with the activity of its rooms.</summary>
        private static void ThemeList(Server server, Connection conn, ProtoBody body)
        {
            List<Scene> rooms = SceneHandlers.All(server.World).Where(s => s.Type == ESceneTypeDef.PartyScene).ToList();
            conn.Send(new PartyThemeListNtf
            {
                themeList = Data.GetDataEnumerator<PartySceneEntry>().Select(e => new PartyThemeItemInfo
                {
                    entryId = e.Id,
                    totalPopularoty = rooms.Where(s => s.EntryId == e.Id).Sum(s => Room(s).Activity),
                }).ToList(),
            });
        }

        /// <summary>The loaded scene gets the room's states, its items and its members' buffs.</summary>
        private static void LoadCompleted(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            if (GuestOf(conn, out scene) == null)
            {
                return;
            }
            PartyRoom room = Room(scene);
            conn.Send(States(scene, conn.Role.RoleId));
            conn.Send(new SceneEntitiesSpawnNtf { entities = room.Entities.Values.ToList() });
            foreach (KeyValuePair<ulong, Guest> guest in room.Guests.Where(g => g.Value.BuffId > 0))
            {
                conn.Send(new PartyPlayerAddBuffNtf { roleId = guest.Key, listBuffs = new List<PartyBuffData> { new PartyBuffData { Id = guest.Value.BuffId, Duration = Ms(guest.Value.BuffEnds, DateTime.Now) } } });
            }
        }

        /// <summary>
        /// A player buys a dish while the menu is open (the fireworks running, or the barbecue state):
        /// it pays its currency, the room gets its food and activity, the buyer its buff.
        /// </summary>
        private static void BuyFood(Server server, Connection conn, ProtoBody body)
        {
            PlayerBarbecueFoodBuyReq req = (PlayerBarbecueFoodBuyReq)body;
            Scene scene;
            Guest guest = GuestOf(conn, out scene);
            BarbecueTypeEntry food = Data.GetDataById<BarbecueTypeEntry>(req.entryId);
            PlayerBarbecueFoodBuyRsp rsp = new PlayerBarbecueFoodBuyRsp { entryId = req.entryId, errorCode = ErrorID.Success };
            if (guest == null || food == null || scene.Find(conn.Role.RoleId).Status == (int)EPartyScenePlayerStatus.Audiance)
            {
                rsp.errorCode = ErrorID.StateIsNotValid;
            }
            else if (Room(scene).StateId != Sand.BarbecueConventionStateId && (Room(scene).StateId != Sand.FireworksStateId || Room(scene).FireworksEnds == null))
            {
                rsp.errorCode = ErrorID.StateIsNotValid;
            }
            else if (!ItemBagHandlers.Take(conn.Role, food.CurrencyId, food.ConsumeQuantity))
            {
                rsp.errorCode = ErrorID.ItemNotEnough;
            }
            conn.Send(rsp);
            if (rsp.errorCode != ErrorID.Success)
            {
                return;
            }
            PartyRoom room = Room(scene);
            room.CurrencyCost += food.ConsumeQuantity;
            room.FoodMount = Math.Min(room.Entry.FullFoodMount, room.FoodMount + food.FoodMount);
            room.Activity += food.Activity;
            guest.Activity += food.Activity;
            AddBuff(scene, conn.Role.RoleId, food.BuffId, DateTime.Now);
            SendStates(scene, PartyComponentType.Common, PartyComponentType.PartyBarbecue, PartyComponentType.Activity);
        }

        /// <summary>A player picks the star beach's big shell: its shell item, then a cool down.</summary>
        private static void BeachPick(Server server, Connection conn, ProtoBody body)
        {
            Scene scene;
            Guest guest = GuestOf(conn, out scene);
            PlayerStarBeachPickRsp rsp = new PlayerStarBeachPickRsp { errorCode = ErrorID.Success };
            PartyItemEntry shell = Data.GetDataEnumerator<PartyItemEntry>().FirstOrDefault(i => i.Type == (int)PartyItemType.Shell);
            if (guest == null || Room(scene).BeachEnds == null || guest.Picks >= Sand.MaxPickTimes
                || scene.Find(conn.Role.RoleId).Status == (int)EPartyScenePlayerStatus.Audiance)
            {
                rsp.errorCode = ErrorID.StateIsNotValid;
            }
            else if (guest.NextPick > DateTime.Now)
            {
                rsp.errorCode = ErrorID.Party_StarBeach_Pickup_In_Cd;
            }
            else
            {
                guest.Picks++;
                guest.NextPick = DateTime.Now.AddSeconds(First<PartyStarBeachEntry>().PickCdSec);
                ItemBagHandlers.Give(conn.Role, EItemActionSrc.PartyPickItem, new List<ItemAddInfo> { new ItemAddInfo { itemId = shell.ItemId } });
                rsp.itemName = ItemBagHandlers.Data.GetDataById<ItemStaticData>(shell.ItemId).Name;
            }
            conn.Send(rsp);
            if (rsp.errorCode == ErrorID.Success)
            {
                conn.Send(States(scene, conn.Role.RoleId, PartyComponentType.StarBeach));
            }
        }

        /// <summary>A player picks an item lying in the room: it gets its item, everyone sees it go.</summary>
        private static void PickItem(Server server, Connection conn, ProtoBody body)
        {
            PlayerPickItemReq req = (PlayerPickItemReq)body;
            Scene scene;
            Guest guest = GuestOf(conn, out scene);
            SceneEntityInfo entity = null;
            if (guest == null || !Room(scene).Entities.TryGetValue(req.entityId, out entity))
            {
                conn.Send(new PlayerPickItemRsp { entityId = req.entityId, errorCode = ErrorID.StateIsNotValid });
                return;
            }
            Room(scene).Entities.Remove(req.entityId);
            ItemBagHandlers.Give(conn.Role, EItemActionSrc.PartyPickItem, new List<ItemAddInfo> { new ItemAddInfo { itemId = Data.GetDataById<PartyItemEntry>(entity.entryId).ItemId } });
            conn.Send(new PlayerPickItemRsp { entityId = req.entityId, errorCode = ErrorID.Success });
            SceneRemoveEntityNtf removed = new SceneRemoveEntityNtf();
            removed.entities.Add(entity);
            scene.Send(removed);
        }

        /// <summary>
        /// An emotion, or taking (iArg 1, paying the facility's cost item) or leaving (iArg 0) a seat
        /// (iArg2) of a facility (targetId, its spawn entry): every member sees it; a seat taken adds
        /// the facility's activity to the room.
        /// </summary>
        private static void Interaction(Server server, Connection conn, ProtoBody body)
        {
            PlayerInteractionReq req = (PlayerInteractionReq)body;
            Scene scene;
            Guest guest = GuestOf(conn, out scene);
            PlayerInteractionRsp rsp = new PlayerInteractionRsp { req = req, errorCode = ErrorID.Success };
            SceneEntitySpawnEntry spawn = Data.GetDataById<SceneEntitySpawnEntry>((int)req.targetId);
            SceneFacilityEntry facility = spawn == null ? null : Data.GetDataById<SceneFacilityEntry>(spawn.EntryId);
            if (guest == null || (req.cmd == EInteractionCmd.Seat && (facility == null || (req.iArg == 0 && guest.Facility != (int)req.targetId))))
            {
                rsp.errorCode = ErrorID.StateIsNotValid;
            }
            else if (req.cmd == EInteractionCmd.Seat && req.iArg == 1)
            {
                if (guest.Facility > 0 || req.iArg2 < 1 || req.iArg2 > facility.MaxUsePlayerNum)
                {
                    rsp.errorCode = ErrorID.StateIsNotValid;
                }
                else if (Room(scene).Guests.Values.Any(g => g.Facility == (int)req.targetId && g.FacilityPos == req.iArg2))
                {
                    rsp.errorCode = ErrorID.Party_Facility_Position_Already_Seat;
                }
                else if (!ItemBagHandlers.Take(conn.Role, facility.CostItemId, Sand.CreateCostItemCount))
                {
                    rsp.errorCode = ErrorID.ItemNotEnough;
                }
                else
                {
                    guest.Facility = (int)req.targetId;
                    guest.FacilityPos = req.iArg2;
                    guest.Activity += facility.PlayerActivity;
                    Room(scene).Activity += facility.FacilityActivityAdd;
                }
            }
            else if (req.cmd == EInteractionCmd.Seat)
            {
                guest.Facility = 0;
                guest.FacilityPos = 0;
            }
            conn.Send(rsp);
            if (rsp.errorCode == ErrorID.Success)
            {
                scene.Send(new PlayerInteractionNtf { roleId = conn.Role.RoleId, req = req });
                if (req.cmd == EInteractionCmd.Seat && req.iArg == 1)
                {
                    SendStates(scene, PartyComponentType.Activity);
                }
            }
        }

        /// <summary>The party rooms by activity, and the asker's own.</summary>
        private static void ActivityRank(Server server, Connection conn, ProtoBody body)
        {
            Func<Scene, PartySceneElem> elem = s => new PartySceneElem
            {
                sceneInfo = (PartySceneInfoNtf)SceneHandlers.BriefInfo(s),
                hostPlayerInfo = new Elem
                {
                    id = s.Host.Role.RoleId, name = s.Host.Role.Name, value = Room(s).Activity, level = (int)s.Host.Role.Long("Level"),
                    sex = s.Host.Role.Sex, vip = (int)s.Host.Role.Long("VIPLevel"), isVip = (int)s.Host.Role.Long("IsVIP"), icon = string.Empty,
                },
                value = Room(s).Activity,
            };
            Scene mine = conn.Role == null ? null : SceneHandlers.RoomOf(conn.Role);
            conn.Send(new PartySceneActivityRankListRsp
            {
                errorCode = ErrorID.Success,
                list = SceneHandlers.All(server.World).Where(s => s.Type == ESceneTypeDef.PartyScene).OrderByDescending(s => Room(s).Activity).Take(10).Select(elem).ToList(),
                mySceneInfo = mine != null && mine.Type == ESceneTypeDef.PartyScene ? elem(mine) : null,
            });
        }
    }
}
