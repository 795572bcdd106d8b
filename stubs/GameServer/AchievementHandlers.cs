// Part of the game server's plain stand-in (see Program.cs): the medals a role wears and its head frames.
using System.Collections.Generic;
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

    public static class AchievementHandlers
    {
        [ModuleInitializer]
        internal static void Register()
        {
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
    }
}
