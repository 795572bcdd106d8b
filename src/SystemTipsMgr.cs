/*
 * Loads display texts from files into static stores and serves lookups. Each Load method reads its
 * file from the application data directory, or from the backup directory when it is absent there,
 * and appends to its store without clearing it. The stores hold key=value tips, key=value intro
 * texts, one loading tip per line, and a single information text. GetSysTip and GetSysIntroTip
 * check the login error code table first, then their own table, and return the key itself when
 * neither holds it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class SystemTipsMgr
{
    /// <summary>
    /// Tip text by key, filled by LoadSysTip from the file and then from drama tips.
    /// </summary>
    private static Dictionary<string, string> s_SysTipDic = new Dictionary<string, string>();

    public static void LoadSysTip()
    {
        string fileName = "systemtip.txt";
        // The backup directory is used only when the file is missing here; if neither exists, only
        // a warning is logged.
        string fullPath = GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        if (!File.Exists(fullPath))
        {
            fullPath = GlobalDefine.BakDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        }
        if (File.Exists(fullPath))
        {
            using (StreamReader sr = new StreamReader(fullPath, GlobalDefine.DefaultEncoding))
            {
                // Line starts are trimmed of spaces and tabs, and line ends also of CR and LF.
                char[] trimChar = new char[] { ' ', '\t' };
                char[] trimChar2 = new char[] { ' ', '\r', '\n', '\t' };
                string line = null;
                while ((line = sr.ReadLine()) != null)
                {
                    line = line.TrimEnd(trimChar2);
                    line = line.TrimStart(trimChar);
                    if (line.Length > 0)
                    {
                        // The split is at the first '=', so a value may contain '='. For example,
                        // "A = x=y" gives key "A" and value "x=y". Lines with no '=' are skipped.
                        int splitIdx = line.IndexOf("=");
                        if (splitIdx != -1)
                        {
                            string strIdx = line.Substring(0, splitIdx);
                            strIdx = strIdx.TrimEnd(trimChar2);
                            strIdx = strIdx.TrimStart(trimChar);
                            string strTip = line.Substring(splitIdx + 1);
                            strTip = strTip.TrimEnd(trimChar2);
                            strTip = strTip.TrimStart(trimChar);

                            // A duplicate key keeps its first value without a log. Because the
                            // table is never cleared, a second load also keeps earlier values.
                            if (!s_SysTipDic.ContainsKey(strIdx))
                            {
                                // The {#n} marker in file text becomes a real line break.
                                strTip = strTip.Replace("{#n}", "\n");
                                s_SysTipDic.Add(strIdx, strTip);
                            }
                        }
                    }
                }

                sr.Close();
            }
        }
        else
        {
            Debug.LogWarning("File not exist: " + fullPath);
        }

        //添加剧情对白
        {
            // Drama texts are merged after the file, so a key in both keeps the file's text and
            // the clash is logged.
            Dictionary<string, string> dramaTips = TipsCode.GetDramaTips();
            foreach (KeyValuePair<string, string> keyValuePair in dramaTips)
            {
                if (!s_SysTipDic.ContainsKey(keyValuePair.Key))
                {
                    s_SysTipDic.Add(keyValuePair.Key, keyValuePair.Value);
                }
                else
                {
                    GlobalFunc.LogError("double tips key:" + keyValuePair.Key);
                }
            }
        }
    }

    /// <summary>
    /// Login error codes win over tips for the same key. A key found nowhere is returned unchanged,
    /// so missing text shows its id.
    /// </summary>
    public static string GetSysTip(string key)
    {
        if (LoginLogic.loginLogic.m_ErrorCodeDic.ContainsKey(key))
        {
            return LoginLogic.loginLogic.m_ErrorCodeDic[key];
        }
        else if (s_SysTipDic.ContainsKey(key))
        {
            return s_SysTipDic[key];
        }
        return key;
    }

    private static List<string> s_LoadingTipList = new List<string>();

    public static void LoadLoadingTip()
    {
        string fileName = "loadingtip.txt";
        string fullPath = GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        if (!File.Exists(fullPath))
        {
            fullPath = GlobalDefine.BakDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        }
        if (File.Exists(fullPath))
        {
            using (StreamReader sr = new StreamReader(fullPath, GlobalDefine.DefaultEncoding))
            {
                char[] trimChar = new char[] { ' ', '\t' };
                char[] trimChar2 = new char[] { ' ', '\r', '\n', '\t' };
                string line = null;
                while ((line = sr.ReadLine()) != null)
                {
                    line = line.TrimEnd(trimChar2);
                    line = line.TrimStart(trimChar);
                    if (line.Length > 0)
                    {
                        // Each non-blank trimmed line is one tip; loading again appends the lines
                        // a second time.
                        s_LoadingTipList.Add(line);
                    }
                }

                sr.Close();
            }
        }
        else
        {
            Debug.LogWarning("File not exist: " + fullPath);
        }
    }

    public static string GetLoadingTip()
    {
        int count = s_LoadingTipList.Count;
        if (count <= 0)
        {
            GlobalFunc.LogError("Loading.txt is null");
        }

        // The int overload of Random.Range excludes its upper bound, so for 5 tips idx is 0 to 4.
        int idx = UnityEngine.Random.Range(0, count);
        if (idx < count)
        {
            return s_LoadingTipList[idx];
        }
        return s_LoadingTipList[0];
    }

    private static string s_InformationTip;

    public static void LoadInformationTip()
    {
        string fileName = "informationtip.txt";
        string fullPath = GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        if (!File.Exists(fullPath))
        {
            fullPath = GlobalDefine.BakDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        }
        if (File.Exists(fullPath))
        {
            using (StreamReader sr = new StreamReader(fullPath, GlobalDefine.DefaultEncoding))
            {
                // Lines are joined with no separator and no trimming, and blank lines are dropped.
                // A literal backslash followed by n becomes a line break, so the lines Hello\n and
                // World give Hello, a break, then World.
                StringBuilder sb = new StringBuilder();
                string line = null;
                while ((line = sr.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        line = line.Replace("\\n", "\n");
                        sb.Append(line);
                    }
                }

                // Unlike the other stores, this one is replaced on each load; it stays null until
                // a file is read.
                s_InformationTip = sb.ToString();

                sr.Close();
            }
        }
        else
        {
            // Only the file name is logged here, not the full path.
            Debug.LogWarning("File not exist: " + fileName);
        }
    }

    public static string GetInformationTip()
    {
        return s_InformationTip;
    }

    /// <summary>
    /// Intro texts by key, using the same line format and first-value rule as the tip table.
    /// </summary>
    private static Dictionary<string, string> s_SysIntroTipDic = new Dictionary<string, string>();
    public static void LoadSysIntroTip()
    {
        string fileName = "systemintro.txt";
        string fullPath = GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        if (!File.Exists(fullPath))
        {
            fullPath = GlobalDefine.BakDir + GlobalDefine.s_StaDataMidDir + "/" + fileName;
        }
        if (File.Exists(fullPath))
        {
            using (StreamReader sr = new StreamReader(fullPath, GlobalDefine.DefaultEncoding))
            {
                char[] trimChar = new char[] { ' ', '\t' };
                char[] trimChar2 = new char[] { ' ', '\r', '\n', '\t' };
                string line = null;
                while ((line = sr.ReadLine()) != null)
                {
                    line = line.TrimEnd(trimChar2);
                    line = line.TrimStart(trimChar);
                    if (line.Length > 0)
                    {
                        int splitIdx = line.IndexOf("=");
                        if (splitIdx != -1)
                        {
                            string strIdx = line.Substring(0, splitIdx);
                            strIdx = strIdx.TrimEnd(trimChar2);
                            strIdx = strIdx.TrimStart(trimChar);
                            string strTip = line.Substring(splitIdx + 1);
                            strTip = strTip.TrimEnd(trimChar2);
                            strTip = strTip.TrimStart(trimChar);

                            if (!s_SysIntroTipDic.ContainsKey(strIdx))
                            {
                                strTip = strTip.Replace("{#n}", "\n");
                                s_SysIntroTipDic.Add(strIdx, strTip);
                            }
                        }
                    }
                }

                sr.Close();
            }
        }
        else
        {
            Debug.LogWarning("File not exist: " + fullPath);
        }
    }

    /// <summary>
    /// Same lookup order and key fallback as GetSysTip.
    /// </summary>
    public static string GetSysIntroTip(string key)
    {
        if (LoginLogic.loginLogic.m_ErrorCodeDic.ContainsKey(key))
        {
            return LoginLogic.loginLogic.m_ErrorCodeDic[key];
        }
        else if (s_SysIntroTipDic.ContainsKey(key))
        {
            return s_SysIntroTipDic[key];
        }
        return key;
    }
}
