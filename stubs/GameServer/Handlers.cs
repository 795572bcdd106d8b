// Part of the game server's plain stand-in (see Program.cs).
using System;
using System.Collections.Generic;
using Protocols;

namespace GameServer
{
    /// <summary>
    /// What the stand-in answers: one entry per request id. Each job adds the handlers its
    /// requests need to Map, from its own file (as LoginHandlers does).
    /// </summary>
    public static class Handlers
    {
        public delegate void Handler(Server server, Connection conn, ProtoBody body);

        public static readonly Dictionary<ProtoID, Handler> Map = new Dictionary<ProtoID, Handler>
        {
            { ProtoID.CMD_GATE_CLIENT_HEART_NTF, Heart },
        };

        private static void Heart(Server server, Connection conn, ProtoBody body)
        {
            conn.LastHeart = DateTime.Now;
        }
    }
}
