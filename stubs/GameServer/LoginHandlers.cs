// Part of the game server's plain stand-in (see Program.cs): the answers of the first job, register, log in, roles, enter the world.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Protocols;
using Protocols.Error;

namespace GameServer
{
    /// <summary>
    /// Accounts log in by name and password; a connection then works for the account it logged in.
    /// Role names are unique in the world.
    /// </summary>
    public static class LoginHandlers
    {
        private static readonly ConditionalWeakTable<Connection, World.Account> s_LoggedIn = new ConditionalWeakTable<Connection, World.Account>();
        private static ulong s_NextRoleId = 10001;

        [ModuleInitializer]
        internal static void Register()
        {
            Handlers.Map[ProtoID.CMD_LOGIN_CREATE_ACCOUNT_REQ] = CreateAccount;
            Handlers.Map[ProtoID.CMD_LOGIN_USERLOGIN_REQ] = UserLogin;
            Handlers.Map[ProtoID.CMD_LOGIN_CREATE_ROLE_REQ] = CreateRole;
            Handlers.Map[ProtoID.CMD_GUEST_LOGIN_REQ] = GuestLogin;
            Handlers.Map[ProtoID.CMD_ROLE_LIST_REQ] = RoleList;
            Handlers.Map[ProtoID.CMD_SELECT_ROLE_REQ] = SelectRole;
        }

        private static void CreateAccount(Server server, Connection conn, ProtoBody body)
        {
            CreateAccountReq req = (CreateAccountReq)body;
            CreateAccountRsp rsp = new CreateAccountRsp();
            rsp.req = req;
            if (string.IsNullOrEmpty(req.account) || server.World.Accounts.ContainsKey(req.account))
            {
                rsp.errorCode = ErrorID.AccountExist;
            }
            else
            {
                rsp.errorCode = ErrorID.Success;
                rsp.accountID = server.World.AddAccount(req.account, req.password, req.platformType).AccountId;
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// The answer names the account's role (0 when it has none yet, so the client creates one).
        /// </summary>
        private static void UserLogin(Server server, Connection conn, ProtoBody body)
        {
            UserLoginReq req = (UserLoginReq)body;
            UserLoginRsp rsp = new UserLoginRsp();
            rsp.platformType = req.platformType;
            rsp.account = req.account;
            World.Account account;
            if (req.account == null || !server.World.Accounts.TryGetValue(req.account, out account) || account.Password != req.password)
            {
                rsp.errorCode = ErrorID.AccountOrPasswordError;
                conn.Send(rsp);
                return;
            }
            LogIn(conn, account, rsp);
        }

        /// <summary>
        /// A guest gets a new account of its own, logged in at once.
        /// </summary>
        private static void GuestLogin(Server server, Connection conn, ProtoBody body)
        {
            string name = "guest" + (server.World.Accounts.Count + 1);
            while (server.World.Accounts.ContainsKey(name))
            {
                name += "_";
            }
            World.Account account = server.World.AddAccount(name, Guid.NewGuid().ToString("N"), 56);
            UserLoginRsp rsp = new UserLoginRsp();
            rsp.platformType = account.PlatformType;
            rsp.account = account.Name;
            LogIn(conn, account, rsp);
        }

        private static void LogIn(Connection conn, World.Account account, UserLoginRsp rsp)
        {
            s_LoggedIn.AddOrUpdate(conn, account);
            rsp.errorCode = ErrorID.Success;
            rsp.roleID = account.Roles.Count > 0 ? account.Roles[0].RoleId : 0;
            rsp.dictMaleDefaultCloth = new Dictionary<int, int>();
            rsp.dictFemaleDefaultCloth = new Dictionary<int, int>();
            rsp.zoneID = 1;
            rsp.pictureServerHostUrl = ShareHandlers.PictureServerUrl;
            rsp.serverTime = DateTime.Now;
            conn.Send(rsp);
        }

        private static void RoleList(Server server, Connection conn, ProtoBody body)
        {
            RoleListRsp rsp = new RoleListRsp();
            World.Account account;
            List<RoleInfo4ClientChosen> roles = new List<RoleInfo4ClientChosen>();
            if (s_LoggedIn.TryGetValue(conn, out account))
            {
                foreach (World.Role role in account.Roles)
                {
                    roles.Add(ToInfo(role));
                }
            }
            rsp.roleList = roles.ToArray();
            conn.Send(rsp);
        }

        /// <summary>
        /// A name another role has is refused; a new role is created for the logged-in account.
        /// </summary>
        private static void CreateRole(Server server, Connection conn, ProtoBody body)
        {
            CreateRoleReq req = (CreateRoleReq)body;
            CreateRoleRsp rsp = new CreateRoleRsp();
            World.Account account;
            if (!s_LoggedIn.TryGetValue(conn, out account))
            {
                rsp.errorCode = ErrorID.AccountOrPasswordError;
            }
            else if (string.IsNullOrEmpty(req.roleName) || FindRole(server, req.roleName) != null)
            {
                rsp.errorCode = ErrorID.RoleNameExist;
            }
            else
            {
                World.Role role = new World.Role();
                role.RoleId = s_NextRoleId++;
                role.Name = req.roleName;
                role.Sex = (byte)req.sex;
                role.Owner = account;
                role.Attrs["Birthday"] = req.birthday ?? string.Empty;
                role.Attrs["Location"] = req.location;
                role.Attrs["Sign"] = req.sign ?? string.Empty;
                account.Roles.Add(role);
                server.World.Roles.Add(role.RoleId, role);
                rsp.errorCode = ErrorID.Success;
                rsp.roleInfo = ToInfo(role);
            }
            conn.Send(rsp);
        }

        /// <summary>
        /// Enters the world with one of the account's roles: the role login notice carries the
        /// server settings and the role's attributes.
        /// </summary>
        private static void SelectRole(Server server, Connection conn, ProtoBody body)
        {
            SelectRoleReq req = (SelectRoleReq)body;
            RoleLoginNtf ntf = new RoleLoginNtf();
            World.Account account;
            World.Role role;
            if (!s_LoggedIn.TryGetValue(conn, out account) || !server.World.Roles.TryGetValue(req.roleID, out role) || role.Owner != account)
            {
                ntf.errorCode = ErrorID.AccountOrPasswordError;
                conn.Send(ntf);
                return;
            }
            ntf.errorCode = ErrorID.Success;
            ntf.roleId = role.RoleId;
            ntf.infos[EPlayerInfoType.Attr] = role.AttrNtf();
            foreach (Action<Server, World.Role, RoleLoginNtf> info in Handlers.RoleLoginInfos)
            {
                info(server, role, ntf);
            }
            if (role.Conn != null && role.Conn != conn)
            {
                role.Conn.Role = null;
            }
            conn.Role = role;
            role.Conn = conn;
            conn.Send(ntf);
            foreach (Action<Server, Connection, World.Role> push in Handlers.RoleLogin)
            {
                push(server, conn, role);
            }
        }

        private static World.Role FindRole(Server server, string name)
        {
            foreach (World.Role role in server.World.Roles.Values)
            {
                if (role.Name == name)
                {
                    return role;
                }
            }
            return null;
        }

        private static RoleInfo4ClientChosen ToInfo(World.Role role)
        {
            RoleInfo4ClientChosen info = new RoleInfo4ClientChosen();
            info.roleID = role.RoleId;
            return info;
        }
    }
}
