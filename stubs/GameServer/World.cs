// Part of the game server's plain stand-in (see Program.cs).
using System;
using System.Collections.Generic;
using Protocols;

namespace GameServer
{
    /// <summary>
    /// The stand-in's whole state, in memory only: accounts and their roles. A job keeps its own
    /// per-role state in a class of its own file, reached by Role.Part&lt;T&gt;().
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
            /// <summary>The connection the role plays on; null while it is off line.</summary>
            public Connection Conn;

            /// <summary>
            /// The attributes the client reads by name (PlayerAttrData.Merge), each of the type it
            /// goes on the wire as: int, long, uint, ulong, byte or string.
            /// </summary>
            public Dictionary<string, object> Attrs = new Dictionary<string, object>
            {
                { "Level", 1 }, { "Exp", 0L }, { "CurrencyM", 500L }, { "CurrencyG", 0L }, { "Coupon", 0L },
                { "VIPLevel", 0 }, { "VIPExp", 0L }, { "IsVIP", (byte)0 }, { "DanceGroupId", 0u },
                { "LineId", 1 }, { "LineName", "Line 1" }, { "Sign", string.Empty }, { "Popularity", 0 },
            };

            private readonly Dictionary<Type, object> m_Parts = new Dictionary<Type, object>();

            /// <summary>
            /// A job's own state of this role, made on first use.
            /// </summary>
            public T Part<T>() where T : class, new()
            {
                lock (m_Parts)
                {
                    object part;
                    if (!m_Parts.TryGetValue(typeof(T), out part))
                    {
                        part = new T();
                        m_Parts.Add(typeof(T), part);
                    }
                    return (T)part;
                }
            }

            public long Long(string attr)
            {
                object value;
                return Attrs.TryGetValue(attr, out value) ? Convert.ToInt64(value) : 0;
            }

            /// <summary>
            /// The attribute notice with the named attributes, or with all of them when none is named.
            /// </summary>
            public PlayerAttrClientNtf AttrNtf(params string[] names)
            {
                PlayerAttrClientNtf ntf = new PlayerAttrClientNtf();
                if (names.Length == 0)
                {
                    ntf.SetAttr("Name", Name);
                    ntf.SetAttr("Sex", (int)Sex);
                }
                foreach (KeyValuePair<string, object> attr in Attrs)
                {
                    if (names.Length == 0 || Array.IndexOf(names, attr.Key) >= 0)
                    {
                        ntf.SetAttr(attr.Key, attr.Value);
                    }
                }
                ntf.Encode();
                return ntf;
            }

            /// <summary>
            /// Sends the named attributes to the role, when it is on line.
            /// </summary>
            public void SendAttrs(params string[] names)
            {
                if (Conn != null)
                {
                    Conn.Send(AttrNtf(names));
                }
            }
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

        public IEnumerable<Role> OnlineRoles()
        {
            foreach (Role role in Roles.Values)
            {
                if (role.Conn != null)
                {
                    yield return role;
                }
            }
        }
    }
}
