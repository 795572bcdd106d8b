// Part of the game server's plain stand-in (see Program.cs): the picture server's address the login answer gives, and the
// share rewards (a done share, the reward state of a share type).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    public static class ShareHandlers
    {
        /// <summary>
        /// The picture server stand-in's address (stubs/PictureServer, its port from Data/PictureServer.json).
        /// </summary>
        public static string PictureServerUrl = "http://127.0.0.1:" + Setting("PictureServer.json").GetProperty("Port").GetInt32() + "/";

        /// <summary>
        /// The day each share type was last rewarded on.
        /// </summary>
        public class ShareState
        {
            public Dictionary<EPlayerShareType, DateTime> Rewarded = new Dictionary<EPlayerShareType, DateTime>();

            public bool CanReward(EPlayerShareType shareType)
            {
                DateTime day;
                return !Rewarded.TryGetValue(shareType, out day) || day != DateTime.Today;
            }
        }

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_SHARE_REQ] = Share;
            Handlers.Map[ProtoID.CMD_PLAYER_GET_SHARETYPE_STATE_REQ] = ShareTypeState;
        }

        /// <summary>
        /// A done share: its type's first share of the day earns the reward of the share level the role has reached.
        /// </summary>
        private static void Share(Server server, Connection conn, ProtoBody body)
        {
            PlayerShareReq req = (PlayerShareReq)body;
            PlayerShareRsp rsp = new PlayerShareRsp();
            rsp.req = req;
            rsp.errorCode = ErrorID.Success;
            if (conn.Role == null)
            {
                rsp.errorCode = ErrorID.StateIsNotValid;
            }
            else if (conn.Role.Part<ShareState>().CanReward(req.shareType))
            {
                conn.Role.Part<ShareState>().Rewarded[req.shareType] = DateTime.Today;
                JsonElement row = Setting("Share.json").GetProperty("rows").EnumerateArray()
                    .LastOrDefault(r => r.GetProperty("Level").GetInt32() <= req.Level);
                if (row.ValueKind == JsonValueKind.Object)
                {
                    string[] reward = row.GetProperty("RewardResource").GetString().Split(',');
                    string attr = ((GameResourceTypes)int.Parse(reward[0])).ToString();
                    conn.Role.Attrs[attr] = conn.Role.Long(attr) + long.Parse(reward[1]);
                    conn.Role.SendAttrs(attr);
                }
            }
            conn.Send(rsp);
        }

        private static void ShareTypeState(Server server, Connection conn, ProtoBody body)
        {
            PlayerGetShareTypeStateRsp rsp = new PlayerGetShareTypeStateRsp();
            rsp.canReward = conn.Role != null && conn.Role.Part<ShareState>().CanReward(((PlayerGetShareTypeStateReq)body).shareType);
            conn.Send(rsp);
        }

        private static JsonElement Setting(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", file))))
            {
                return doc.RootElement.Clone();
            }
        }
    }
}
