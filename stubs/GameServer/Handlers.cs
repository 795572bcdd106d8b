// Part of the game server's plain stand-in (see Program.cs).
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;

namespace GameServer
{
    /// <summary>
    /// What the stand-in answers: one entry per request id. Each job adds the handlers its
    /// requests need to Map, and what it sends at role login to RoleLogin, from its own file (as
    /// LoginHandlers and WorldHandlers do).
    /// </summary>
    public static class Handlers
    {
        public delegate void Handler(Server server, Connection conn, ProtoBody body);

        public static readonly Dictionary<ProtoID, Handler> Map = new Dictionary<ProtoID, Handler>
        {
            { ProtoID.CMD_GATE_CLIENT_HEART_NTF, Heart },
        };

        /// <summary>
        /// Parts of the role login notice (its infos), filled in before it is sent.
        /// </summary>
        public static readonly List<Action<Server, World.Role, RoleLoginNtf>> RoleLoginInfos = new List<Action<Server, World.Role, RoleLoginNtf>>();

        /// <summary>
        /// What each job pushes to a role that has just entered the world, after the role login notice.
        /// </summary>
        public static readonly List<Action<Server, Connection, World.Role>> RoleLogin = new List<Action<Server, Connection, World.Role>>();

        /// <summary>
        /// What each job does when a role's connection closes; the role is off line by then.
        /// </summary>
        public static readonly List<Action<Server, World.Role>> RoleLogout = new List<Action<Server, World.Role>>();

        /// <summary>
        /// What each job does over time: called again and again on the requests' thread, between requests.
        /// </summary>
        public static readonly List<Action<Server>> Ticks = new List<Action<Server>>();

        private static void Heart(Server server, Connection conn, ProtoBody body)
        {
            conn.LastHeart = DateTime.Now;
        }
    }

    /// <summary>
    /// The game's own tables, read from its static data folder as the client reads them.
    /// </summary>
    public static class GameTables
    {
        /// <summary>Reads the file's rows of the given types into the tables; returns them for the next file.</summary>
        public static StaticDataVisitor Load(this StaticDataVisitor data, string file, params Type[] types)
        {
            data.LoadBytes(file, GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir, new List<Type>(types));
            return data;
        }
    }
}
