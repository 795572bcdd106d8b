// Part of the game server's plain stand-in (see Program.cs): the answers of chat, a player's line to the roles its channel reaches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    public static class ChatHandlers
    {
        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_CHAT_PLAYER_REQ] = PlayerChat;
        }

        /// <summary>
        /// The line goes to every on-line role the channel reaches, the sender included: the
        /// current scene's roles (where the role is now, its Whereabouts, and the same line), the city's (same line), the dance
        /// group's, everyone for a loudspeaker, the two parties of a private line. A loudspeaker
        /// without its item and a dance group line without a group are refused with ItemNotEnough,
        /// which the client explains by the channel.
        /// </summary>
        private static void PlayerChat(Server server, Connection conn, ProtoBody body)
        {
            PlayerChatReq req = (PlayerChatReq)body;
            World.Role role = conn.Role;
            if (role == null)
            {
                return;
            }
            PlayerChatRsp rsp = new PlayerChatRsp { errCode = ErrorID.Success, channel = req.channel, message = req.message, targetID = req.targetID };
            ChatSetting setting = WorldHandlers.Settings().chatSetting;
            IEnumerable<World.Role> to;
            switch (req.channel)
            {
                case EChatChannel.Current:
                case EChatChannel.GuildWar:
                case EChatChannel.GuildBoss:
                    to = server.World.OnlineRoles().Where(r => r.Part<Whereabouts>().Location == role.Part<Whereabouts>().Location && r.Long("LineId") == role.Long("LineId"));
                    break;
                case EChatChannel.City:
                    to = server.World.OnlineRoles().Where(r => r.Long("LineId") == role.Long("LineId"));
                    break;
                case EChatChannel.DanceGroup:
                    to = server.World.OnlineRoles().Where(r => r.Long("DanceGroupId") == role.Long("DanceGroupId"));
                    if (role.Long("DanceGroupId") == 0)
                    {
                        rsp.errCode = ErrorID.ItemNotEnough;
                    }
                    break;
                case EChatChannel.SmallLoudSpeaker:
                case EChatChannel.BigLoudSpeaker:
                case EChatChannel.XinDongSpeaker:
                case EChatChannel.ColorfulLoudSpeaker:
                    to = server.World.OnlineRoles();
                    int[] item = HornItem(setting, req.channel);
                    if (!ItemBagHandlers.Take(role, item[0], Math.Max(1, item[1])))
                    {
                        rsp.errCode = ErrorID.ItemNotEnough;
                    }
                    break;
                case EChatChannel.Private:
                    World.Role target;
                    server.World.Roles.TryGetValue(req.targetID, out target);
                    to = new[] { role, target }.Where(r => r != null && r.Conn != null).Distinct();
                    if (target == null || target.Part<FriendHandlers.FriendState>().Blacks.Contains(role.RoleId))
                    {
                        to = new[] { role };
                    }
                    break;
                default:
                    to = new World.Role[0];
                    rsp.errCode = ErrorID.StateIsNotValid;
                    break;
            }
            if (rsp.errCode == ErrorID.Success)
            {
                PlayerChatNtf ntf = new PlayerChatNtf { req = req, info = BaseInfo(role), time = DateTime.Now };
                foreach (World.Role r in to.ToList())
                {
                    r.Conn.Send(ntf);
                }
            }
            conn.Send(rsp);
        }

        private static int[] HornItem(ChatSetting setting, EChatChannel channel)
        {
            switch (channel)
            {
                case EChatChannel.SmallLoudSpeaker:
                    return new[] { setting.smallLoudSpeakerItemId, setting.smallLoudSpeakerItemCount };
                case EChatChannel.BigLoudSpeaker:
                    return new[] { setting.bigLoudSpeakerItemId, setting.bigLoudSpeakerItemCount };
                case EChatChannel.XinDongSpeaker:
                    return new[] { setting.xinDongLoudSpeakerItemId, setting.xinDongLoudSpeakerItemCount };
                default:
                    return new[] { setting.ColorfulLoudSpeakerItemId, setting.ColorfulSpeakerItemCount };
            }
        }

        /// <summary>
        /// What other players see of a role: in chat lines, its operate panel, ...
        /// </summary>
        public static PlayerBaseInfo BaseInfo(World.Role role)
        {
            PlayerBaseInfo info = new PlayerBaseInfo();
            info.id = role.RoleId;
            info.name = role.Name;
            info.sex = (ESex)role.Sex;
            info.headIcon = string.Empty;
            info.level = (int)role.Long("Level");
            info.vipLevel = (int)role.Long("VIPLevel");
            info.isVIP = role.Long("IsVIP") != 0;
            info.location = (int)role.Long("Location");
            return info;
        }
    }
}
