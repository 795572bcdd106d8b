// Part of the game server's plain stand-in (see Program.cs).
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>
    /// The stand-in's whole state, in memory only: accounts and their roles.
    /// </summary>
    public class World
    {
        public class Account
        {
            public ulong AccountId;
            public string Name;
            public string Password;
            public ushort PlatformType;
            public List<Role> Roles = new List<Role>();
        }

        public class Role
        {
            public ulong RoleId;
            public string Name;
            public byte Sex;
            public Account Owner;
        }

        public Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public Dictionary<ulong, Role> Roles = new Dictionary<ulong, Role>();

        private ulong m_NextAccountId = 1;

        public Account AddAccount(string name, string password, ushort platformType)
        {
            Account account = new Account();
            account.AccountId = m_NextAccountId++;
            account.Name = name;
            account.Password = password;
            account.PlatformType = platformType;
            Accounts.Add(name, account);
            return account;
        }
    }
}
