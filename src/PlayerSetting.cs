/*
 * Wraps PlayerPrefs keys for what the login screen remembers. Every setter writes the value and
 * calls PlayerPrefs.Save at once, so nothing waits for a later flush.
 */
using UnityEngine;

/// <summary>
/// What the client remembers on this device between runs, kept with PlayerPrefs: the last two
/// servers, the account and password with their remember switches, and per-section strings.
/// </summary>
public static class PlayerSetting
{
    public static int LastServerIdFirst
    {
        // Returns -1 when no server id has been stored yet.
        get { return PlayerPrefs.GetInt("LastServerIdFirst", -1); }
        set { PlayerPrefs.SetInt("LastServerIdFirst", value); PlayerPrefs.Save(); }
    }

    public static int LastServerIdSecond
    {
        get { return PlayerPrefs.GetInt("LastServerIdSecond", -1); }
        set { PlayerPrefs.SetInt("LastServerIdSecond", value); PlayerPrefs.Save(); }
    }

    public static bool RemeberAccount
    {
        // Remembering the account defaults to on (1) and remembering the password defaults to off
        // (0); any stored nonzero int reads as true.
        get { return PlayerPrefs.GetInt("RemeberAccount", 1) != 0; }
        set { PlayerPrefs.SetInt("RemeberAccount", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static bool RemeberPwd
    {
        get { return PlayerPrefs.GetInt("RemeberPwd", 0) != 0; }
        set { PlayerPrefs.SetInt("RemeberPwd", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static string Account
    {
        get { return PlayerPrefs.GetString("Account", string.Empty); }
        set { PlayerPrefs.SetString("Account", value); PlayerPrefs.Save(); }
    }

    public static string AccountPwd
    {
        get { return PlayerPrefs.GetString("AccountPwd", string.Empty); }
        set { PlayerPrefs.SetString("AccountPwd", value); PlayerPrefs.Save(); }
    }

    public static string GetString(string section, string key, string defaultValue)
    {
        // The key is section and key joined by a dot, so ("Audio","Vol") reads "Audio.Vol", and a
        // dot inside either part can make two pairs share one key.
        return PlayerPrefs.GetString(section + "." + key, defaultValue);
    }

    public static void SetString(string section, string key, string value)
    {
        PlayerPrefs.SetString(section + "." + key, value);
        PlayerPrefs.Save();
    }
}
