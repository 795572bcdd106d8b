// Part of the game server's plain stand-in (see Program.cs): the medals a role wears, its head frames and its achievements'
// progress (the acts that count for each in Data/Achievement.json, their targets in the game's achievement table).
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
    /// <summary>
    /// A role's head frames: every new role owns the plain frame (row 1 of the head frame table) and
    /// wears none. The frame worn is the role's HeadFrameID attribute; the medals worn its Medal
    /// attribute, their ids joined by '|'.
    /// </summary>
    public class HeadFrameState
    {
        public const uint PlainFrame = 1;

        public List<HeadFrameRecord> Frames = new List<HeadFrameRecord>
        {
            new HeadFrameRecord { headFrameID = PlainFrame, isDefaule = true },
        };
    }

    /// <summary>
    /// A role's achievements that have progress, by id (one without a record has none).
    /// </summary>
    public class AchievementState
    {
        public Dictionary<int, AchievementItem> Items = new Dictionary<int, AchievementItem>();
    }

    public static class AchievementHandlers
    {
        public static string ActsPath = Path.Combine(AppContext.BaseDirectory, "Data", "Achievement.json");

        private static Dictionary<string, int[]> s_Acts;
        private static StaticDataVisitor s_Table;

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_OTHER_PLAYER_ACHIEVEMENT_LIST_REQ] = OtherPlayerAchievementList;
            Handlers.RoleLogin.Add((server, conn, role) => conn.Send(new AchievementUpdateNtf { list = role.Part<AchievementState>().Items.Values.ToList() }));
            MatchHandlers.MatchEnded.Add((server, scene, match, ntf) => ntf.listPlayer.ForEach(danced => Act(server.World.Roles[danced.id], "Dance")));
            Handlers.Map[ProtoID.CMD_PLAYER_UPDATE_MEDAL_REQ] = UpdateMedal;
            Handlers.Map[ProtoID.CMD_HEAD_FRAME_LIST_REQ] = HeadFrameList;
            Handlers.Map[ProtoID.CMD_HEAD_FRAME_SELECT_REQ] = HeadFrameSelect;
        }

        /// <summary>
        /// The medals worn, in the order given; the attribute change tells the client.
        /// </summary>
        private static void UpdateMedal(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            conn.Role.Attrs["Medal"] = string.Join("|", ((PlayerUpdateMedalReq)body).medal_list);
            conn.Role.SendAttrs("Medal");
        }

        private static void HeadFrameList(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            HeadFrameListRsp rsp = new HeadFrameListRsp();
            rsp.roleID = conn.Role.RoleId;
            rsp.list = conn.Role.Part<HeadFrameState>().Frames;
            conn.Send(rsp);
        }

        /// <summary>
        /// Gives the role the head frame an item stands for (ItemUseScript HeadFrame, the frame's id its ScriptParam),
        /// told with HeadFrameAddNtf unless owned already; false for another item.
        /// </summary>
        public static bool AddFrame(World.Role role, int itemId)
        {
            ItemStaticData item = ItemBagHandlers.Data.GetDataById<ItemStaticData>(itemId);
            if (item == null || item.ItemUseScript != "HeadFrame")
            {
                return false;
            }
            uint frame = uint.Parse(item.ScriptParam);
            List<HeadFrameRecord> frames = role.Part<HeadFrameState>().Frames;
            if (!frames.Exists(f => f.headFrameID == frame))
            {
                frames.Add(new HeadFrameRecord { headFrameID = frame });
                role.Conn?.Send(new HeadFrameAddNtf { roleID = role.RoleId, headFrameID = frame });
            }
            return true;
        }

        /// <summary>
        /// Wears the frame (0 takes the worn one off).
        /// </summary>
        private static void HeadFrameSelect(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role == null)
            {
                return;
            }
            HeadFrameSelectReq req = (HeadFrameSelectReq)body;
            conn.Role.Attrs["HeadFrameID"] = req.headFrameID;
            HeadFrameSelectRsp rsp = new HeadFrameSelectRsp();
            rsp.roleID = conn.Role.RoleId;
            rsp.req = req;
            rsp.errorCode = ErrorID.Success;
            conn.Send(rsp);
        }

        private static StaticDataVisitor Table
        {
            get { return s_Table ?? (s_Table = new StaticDataVisitor().Load("achievemententry.bytes", typeof(AchievementEntry))); }
        }

        /// <summary>
        /// An act of the role the stand-in sees ("Dance", "Friend", "Guild", "Couple", "Party", "Level": Data/Achievement.json
        /// names the achievements whose conditions count it): each of them not yet completed counts it (or, given the value
        /// reached, such as the level, takes it as its count), and is completed once its count reaches the table's Param.
        /// The role hears of each change, of a completion by its own notice.
        /// </summary>
        public static void Act(World.Role role, string act, int reached = 0)
        {
            int[] ids;
            if (!(s_Acts ?? (s_Acts = ActivityHandlers.ReadData<Dictionary<string, int[]>>(ActsPath))).TryGetValue(act, out ids))
            {
                return;
            }
            AchievementState state = role.Part<AchievementState>();
            foreach (int id in ids)
            {
                AchievementItem item;
                if (!state.Items.TryGetValue(id, out item))
                {
                    state.Items[id] = item = new AchievementItem { Id = id };
                }
                if (item.flag == EAchievementFlag.Completed)
                {
                    continue;
                }
                item.count = reached > 0 ? reached : item.count + 1;
                if (item.count >= Table.GetDataById<AchievementEntry>(id).Param)
                {
                    item.flag = EAchievementFlag.Completed;
                    item.complete_date = DateTime.Now;
                    role.Conn?.Send(new AchievementCompletedNtf { item = item });
                }
                else
                {
                    role.Conn?.Send(new AchievementUpdateNtf { list = new List<AchievementItem> { item } });
                }
            }
        }

        /// <summary>
        /// The personal board's achievement tab: every achievement of the table with the role's progress (one's own or
        /// another role's).
        /// </summary>
        private static void OtherPlayerAchievementList(Server server, Connection conn, ProtoBody body)
        {
            ulong id = ((OtherPlayerAchievementListReq)body).OtherPlayerId;
            World.Role role;
            if (conn.Role == null || !server.World.Roles.TryGetValue(id, out role))
            {
                return;
            }
            OtherPlayerAchievementListRsp rsp = new OtherPlayerAchievementListRsp { OtherPlayerId = id };
            foreach (AchievementEntry entry in Table.GetDataEnumerator<AchievementEntry>())
            {
                AchievementItem item;
                rsp.list.Add(role.Part<AchievementState>().Items.TryGetValue(entry.Id, out item) ? item : new AchievementItem { Id = entry.Id });
            }
            conn.Send(rsp);
        }
    }
}
