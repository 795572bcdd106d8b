/*
 * LoadIni fills a map from section to key to value, and GetString and GetInt read from it. A
 * section header that appears again merges into the same dictionary, and a later duplicate key
 * overwrites the earlier one. Lines that come before any header are dropped. ignoreCase applies
 * only to keys; section names always compare ordinally.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads an ini-style text file: [SECTION] lines, then key=value lines; ';' and '#' start comments.
/// </summary>
public class IniFileHandler
{
    private Dictionary<string, Dictionary<string, string>> m_Sections = new Dictionary<string, Dictionary<string, string>>();

    /// <summary>
    /// A missing file leaves the handler empty, so every Get returns its default.
    /// </summary>
    public bool LoadIni(string path, bool ignoreCase, bool logMissing)
    {
        // Cleared first, so a failed load leaves nothing from an earlier file.
        m_Sections.Clear();
        if (!File.Exists(path))
        {
            if (logMissing)
                GlobalFunc.LogError("IniFileHandler: no file " + path);
            return false;
        }
        Dictionary<string, string> section = null;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                continue;
            if (line[0] == '[' && line[line.Length - 1] == ']')
            {
                string name = line.Substring(1, line.Length - 2).Trim();
                if (!m_Sections.TryGetValue(name, out section))
                {
                    section = new Dictionary<string, string>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
                    m_Sections.Add(name, section);
                }
                continue;
            }
            int eq = line.IndexOf('=');
            // eq > 0 skips lines with no '=' or an empty key, such as "=5". The line "a = b=c"
            // gives key "a" and value "b=c".
            if (section != null && eq > 0)
                section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
        return true;
    }

    private string GetString(string section, string key, string defaultValue)
    {
        Dictionary<string, string> keys;
        string value;
        if (m_Sections.TryGetValue(section, out keys) && keys.TryGetValue(key, out value))
            return value;
        return defaultValue;
    }

    public int GetInt(string section, string key, int defaultValue)
    {
        int value;
        // A missing key gives null, TryParse then fails and the default comes back; "12" gives 12
        // and "12abc" gives the default.
        return int.TryParse(GetString(section, key, null), out value) ? value : defaultValue;
    }
}
