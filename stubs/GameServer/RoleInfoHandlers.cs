// Part of the game server's plain stand-in (see Program.cs): a role's attributes as the personal board shows them, their
// changes (name, signature, birthday and area, popularity), the role's settings and offset, and the server lines.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    /// <summary>
    /// A role's own settings (setting type to 0 or 1) and its music offset. A new role has music and sound on.
    /// </summary>
    public class RoleSettings
    {
        public Dictionary<byte, byte> Switches = new Dictionary<byte, byte>
        {
            { (byte)EPlayerSettingType.BackgroundMusic, 1 }, { (byte)EPlayerSettingType.GameSound, 1 },
        };
        public int Offset;
    }

    public static class RoleInfoHandlers
    {
        /// <summary>The server's lines, by id; a role plays on one of them (its LineId attribute).</summary>
        public static readonly SortedDictionary<int, string> Lines = new SortedDictionary<int, string>
        {
            { 1, "Line 1" }, { 2, "Line 2" }, { 3, "Line 3" },
        };

        /// <summary>On line roles a line holds; a line is idle below a fifth of it.</summary>
        public static int LineCapacity = 50;

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_PLAYER_GET_ATTR_REQ] = GetAttr;
            Handlers.Map[ProtoID.CMD_PLAYER_CHANGE_ATTR_REQ] = ChangeAttr;
            Handlers.Map[ProtoID.CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_REQ] = AddPopularity;
            Handlers.Map[ProtoID.CMD_PLAYER_SETTING_REQ] = Setting;
            Handlers.Map[ProtoID.CMD_PLAYER_SET_OFFSET_REQ] = SetOffset;
            Handlers.Map[ProtoID.CMD_SCENE_PLAYER_GET_LINE_LIST_REQ] = LineList;
            Handlers.Map[ProtoID.CMD_SCENE_PLAYER_SWITCH_LINE_REQ] = SwitchLine;
            Handlers.RoleLogin.Add((server, conn, role) =>
            {
                RoleSettings settings = role.Part<RoleSettings>();
                conn.Send(new PlayerSettingNtf { settingMap = new Dictionary<byte, byte>(settings.Switches) });
                conn.Send(new PlayerOffsetNtf { offsetValue = settings.Offset });
            });
        }

        /// <summary>
        /// Any role of the world, on line or not: all its attributes and its wishes, with the request echoed.
        /// </summary>
        private static void GetAttr(Server server, Connection conn, ProtoBody body)
        {
            GetPlayerAttrReq req = (GetPlayerAttrReq)body;
            GetPlayerAttrRsp rsp = new GetPlayerAttrRsp();
            rsp.req = req;
            World.Role role;
            if (server.World.Roles.TryGetValue(req.playerId, out role))
            {
                rsp.errorCode = ErrorID.Success;
                rsp.ntf = role.AttrNtf();
                rsp.wishMap = new Dictionary<int, WishItem>(role.Part<MallWishes>().Wishes);
            }
            else
            {
                rsp.errorCode = ErrorID.PrivIsNotEnough;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The role's own attributes as the client names them: a name must be new in the world and not empty and
        /// takes the rename item; the birthday and area take the profile item (once for both); the area is a number;
        /// the others (signature, head icon, ...) are kept as given. Refused keys go back in dictErrors.
        /// </summary>
        private static void ChangeAttr(Server server, Connection conn, ProtoBody body)
        {
            PlayerChangeAttrReq req = (PlayerChangeAttrReq)body;
            PlayerChangeAttrRsp rsp = new PlayerChangeAttrRsp();
            rsp.req = req;
            World.Role role = conn.Role;
            ItemSetting items = WorldHandlers.Settings().itemSetting;
            bool profilePaid = false;
            foreach (KeyValuePair<string, string> attr in req.dictAttrs)
            {
                int number;
                if (role == null)
                {
                    rsp.dictErrors[attr.Key] = ErrorID.StateIsNotValid;
                }
                else if ((attr.Key == "Birthday" || attr.Key == "Location") && !profilePaid
                    && !(profilePaid = ItemBagHandlers.Take(role, items.changeAttrItemId, Math.Max(1, items.changeAttrItemCount))))
                {
                    rsp.dictErrors[attr.Key] = ErrorID.ItemNotEnough;
                }
                else if (attr.Key == "Name")
                {
                    if (string.IsNullOrEmpty(attr.Value) || server.World.Roles.Values.Any(r => r.Name == attr.Value))
                    {
                        rsp.dictErrors[attr.Key] = ErrorID.RoleNameExist;
                    }
                    else if (!ItemBagHandlers.Take(role, items.renameItemId, Math.Max(1, items.renameItemCount)))
                    {
                        rsp.dictErrors[attr.Key] = ErrorID.ItemNotEnough;
                    }
                    else
                    {
                        role.Name = attr.Value;
                    }
                }
                else if (attr.Key == "Location")
                {
                    if (int.TryParse(attr.Value, out number))
                    {
                        role.Attrs[attr.Key] = number;
                    }
                    else
                    {
                        rsp.dictErrors[attr.Key] = ErrorID.StateIsNotValid;
                    }
                }
                else
                {
                    role.Attrs[attr.Key] = attr.Value ?? string.Empty;
                }
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Adds the items' count to another role's popularity, taking the popularity items from the giver's bag; the
        /// answer carries the new value, and the target, when on line, hears of it.
        /// </summary>
        private static void AddPopularity(Server server, Connection conn, ProtoBody body)
        {
            PlayerAddPopularityForSomeoneReq req = (PlayerAddPopularityForSomeoneReq)body;
            PlayerAddPopularityForSomeoneRsp rsp = new PlayerAddPopularityForSomeoneRsp();
            rsp.targetPlayerId = req.targetPlayerId;
            World.Role target;
            if (!server.World.Roles.TryGetValue(req.targetPlayerId, out target))
            {
                rsp.errorCode = ErrorID.PrivIsNotEnough;
            }
            else if (req.itemCount <= 0 || target == conn.Role)
            {
                rsp.errorCode = ErrorID.ItemCannotUse;
            }
            else if (!ItemBagHandlers.Take(conn.Role, WorldHandlers.Settings().itemSetting.popularityItemId, req.itemCount))
            {
                rsp.errorCode = ErrorID.ItemNotEnough;
            }
            else
            {
                target.Attrs["Popularity"] = (int)target.Long("Popularity") + req.itemCount;
                rsp.errorCode = ErrorID.Success;
                rsp.popularityValue = (uint)target.Long("Popularity");
                target.SendAttrs("Popularity");
            }
            conn.Send(rsp);
        }

        private static void Setting(Server server, Connection conn, ProtoBody body)
        {
            PlayerSettingReq req = (PlayerSettingReq)body;
            PlayerSettingRsp rsp = new PlayerSettingRsp();
            rsp.req = req;
            if (conn.Role == null || req.settingType == EPlayerSettingType.None)
            {
                rsp.errorCode = ErrorID.StateIsNotValid;
            }
            else
            {
                conn.Role.Part<RoleSettings>().Switches[(byte)req.settingType] = req.isOpen != 0 ? (byte)1 : (byte)0;
                rsp.errorCode = ErrorID.Success;
            }
            conn.Send(rsp);
        }

        private static void SetOffset(Server server, Connection conn, ProtoBody body)
        {
            PlayerOffsetReq req = (PlayerOffsetReq)body;
            if (conn.Role == null)
            {
                conn.Send(new PlayerOffsetRsp { error = ErrorID.StateIsNotValid });
                return;
            }
            conn.Role.Part<RoleSettings>().Offset = req.offsetValue;
            conn.Send(new PlayerOffsetRsp { error = ErrorID.Success });
            conn.Send(new PlayerOffsetNtf { offsetValue = req.offsetValue });
        }

        /// <summary>
        /// The lines, each full, normal or idle by the on line roles on it.
        /// </summary>
        private static void LineList(Server server, Connection conn, ProtoBody body)
        {
            PlayerGetLineListRsp rsp = new PlayerGetLineListRsp();
            foreach (KeyValuePair<int, string> line in Lines)
            {
                int count = server.World.OnlineRoles().Count(r => r.Long("LineId") == line.Key);
                EGameLineState state = count >= LineCapacity ? EGameLineState.Full : count * 5 >= LineCapacity ? EGameLineState.Normal : EGameLineState.Idle;
                rsp.listLine.Add(new GameLineInfo { Id = line.Key, Name = line.Value, State = state });
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Moves the role to another line that isn't full; its line attributes follow.
        /// </summary>
        private static void SwitchLine(Server server, Connection conn, ProtoBody body)
        {
            PlayerSwitchLineReq req = (PlayerSwitchLineReq)body;
            PlayerSwitchLineRsp rsp = new PlayerSwitchLineRsp();
            rsp.req = req;
            string name;
            if (conn.Role == null || !Lines.TryGetValue(req.lineId, out name))
            {
                rsp.error = ErrorID.SceneIsNotValid;
            }
            else if (server.World.OnlineRoles().Count(r => r.Long("LineId") == req.lineId) >= LineCapacity)
            {
                rsp.error = ErrorID.SceneIsFullOfStatus;
            }
            else
            {
                conn.Role.Attrs["LineId"] = req.lineId;
                conn.Role.Attrs["LineName"] = name;
                rsp.error = ErrorID.Success;
            }
            conn.Send(rsp);
            if (rsp.error == ErrorID.Success)
            {
                conn.Role.SendAttrs("LineId", "LineName");
            }
        }
    }
}
