// Part of the game server's plain stand-in (see Program.cs): the world's own part of role login (the server settings) and the reports that need no answer.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using Protocols;

namespace GameServer
{
    public static class WorldHandlers
    {
        /// <summary>The settings file beside the stand-in (copied from stubs/GameServer/Data).</summary>
        public static string SettingsPath = Path.Combine(AppContext.BaseDirectory, "Data", "SystemSetting.json");

        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Register()
        {
            Handlers.RoleLoginInfos.Add(SystemSettings);
            Handlers.Map[ProtoID.CMD_PLAYER_BEHAVIOUR_REPORT_REQ] = (server, conn, body) => { };
            Handlers.Map[ProtoID.CMD_PLAYER_CHANGE_LOCATION_REQ] = ChangeLocation;
        }

        /// <summary>
        /// The server settings, read from the settings file at each role login.
        /// </summary>
        private static void SystemSettings(Server server, World.Role role, RoleLoginNtf ntf)
        {
            ntf.infos[EPlayerInfoType.SystemSetting] = Settings();
        }

        /// <summary>
        /// The server settings as the settings file holds them now.
        /// </summary>
        public static SystemSettingNtf Settings()
        {
            JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip };
            options.Converters.Add(new JsonStringEnumConverter());
            return JsonSerializer.Deserialize<SystemSettingNtf>(File.ReadAllText(SettingsPath), options);
        }

        /// <summary>
        /// Where the role is (world, lobby, room, ...), kept in its Whereabouts (its Location attribute is its home area).
        /// </summary>
        private static void ChangeLocation(Server server, Connection conn, ProtoBody body)
        {
            if (conn.Role != null)
            {
                conn.Role.Part<Whereabouts>().Location = ((PlayerChangeLocationReq)body).location;
            }
        }
    }

    public class Whereabouts
    {
        public EPlayerMapLocation Location;
    }
}
