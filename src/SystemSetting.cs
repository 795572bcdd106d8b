/*
 * Reads the client's settings file lazily on first use, caches the parsed table, and exposes typed
 * values with defaults for absent keys. Each property converts the raw JSON value with Convert, so
 * a value of the wrong shape throws where it is read. The server list is built once from the same
 * table, and every entry takes the gate port.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The client's own settings, read once from Config/SystemSetting.json below the app folder: the
/// gate port, the debug switches and the servers listed beside the version service's list.
/// </summary>
public static class SystemSetting
{
    private static Hashtable s_Setting = null;
    private static List<ServerInfo> s_ServerList = null;

    private static Hashtable Setting
    {
        get
        {
            // After a missing file or one whose top level is not a JSON object, an empty table is
            // cached. Every setting then falls back to its default, and the file is not read
            // again.
            if (s_Setting == null)
            {
                string path = GlobalDefine.s_ConfDir + "/SystemSetting.json";
                if (File.Exists(path))
                {
                    s_Setting = MiniJSON.jsonDecode(File.ReadAllText(path)) as Hashtable;
                }
                if (s_Setting == null)
                {
                    GlobalFunc.LogError("system setting missing or invalid: " + path);
                    s_Setting = new Hashtable();
                }
            }
            return s_Setting;
        }
    }

    private static object GetValue(Hashtable table, string key, object defaultValue)
    {
        // A key that is present with a null value counts as absent.
        return (table != null && table.ContainsKey(key) && table[key] != null) ? table[key] : defaultValue;
    }

    public static int GatePort
    {
        // 10000 when GatePort is absent; a JSON number converts directly, while a string that is
        // not an integer makes Convert throw.
        get { return Convert.ToInt32(GetValue(Setting, "GatePort", 10000)); }
    }

    public static bool ShowPanel
    {
        // Convert.ToBoolean accepts a JSON true or false or the strings "true" and "false" in any
        // case; a number other than 0 gives true.
        get { return Convert.ToBoolean(GetValue(Setting, "ShowPanel", false)); }
    }

    public static bool ShowDebug
    {
        get { return Convert.ToBoolean(GetValue(Setting, "ShowDebug", false)); }
    }

    /// <summary>
    /// Each entry takes the keys of the version service's list (serverid, name, ip, state, section,
    /// sectionid, str) and the gate port.
    /// </summary>
    public static List<ServerInfo> ServerList
    {
        get
        {
            // Built once, and the same list object is returned every time, so a change made by one
            // caller is seen by all later callers.
            if (s_ServerList == null)
            {
                s_ServerList = new List<ServerInfo>();
                // An absent or non-array ServerList gives an empty list; entries that are not
                // objects are skipped.
                ArrayList servers = GetValue(Setting, "ServerList", null) as ArrayList;
                if (servers != null)
                {
                    foreach (object item in servers)
                    {
                        Hashtable server = item as Hashtable;
                        if (server == null)
                        {
                            continue;
                        }
                        ServerInfo info = new ServerInfo();
                        info.m_ServerId = Convert.ToInt32(GetValue(server, "serverid", 0));
                        info.m_ServerName = GetValue(server, "name", string.Empty).ToString();
                        // Missing fields take these defaults; "section" and "sectionid" land in
                        // m_ServerRecommend and m_StrServerMMId.
                        info.m_ServerIp = GetValue(server, "ip", "127.0.0.1").ToString();
                        info.m_ServerState = Convert.ToInt32(GetValue(server, "state", 0));
                        info.m_ServerRecommend = Convert.ToInt32(GetValue(server, "section", 0));
                        info.m_StrServerMMId = GetValue(server, "sectionid", string.Empty).ToString();
                        info.m_ServerDes = GetValue(server, "str", string.Empty).ToString();
                        // Every server gets the same port, read from the settings when the list is
                        // first built.
                        info.m_ServerPort = GatePort;
                        s_ServerList.Add(info);
                    }
                }
            }
            return s_ServerList;
        }
    }
}
