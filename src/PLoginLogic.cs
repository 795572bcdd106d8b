/*
 * Reads login-time data from the current Unity activity: a server list as raw text, and device
 * details parsed into PPhoneInfo.
 */
using UnityEngine;

public class PLoginLogic
{

    public static string GetServerInfo()
    {
        string serverInfo = string.Empty;
        using (AndroidJavaObject activity = PAndroidInterface.GetStaticField<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity"))
        {
            serverInfo = PAndroidInterface.CallMethod<string>(activity, "getServers");
        }
        return serverInfo;
    }

    /// <summary>
    /// Logs the raw text, then parses it. Fields whose keys are missing stay null, and fields that
    /// are present but not strings become empty.
    /// </summary>
    public static PPhoneInfo GetPhotoInfo()
    {
        PPhoneInfo phoneInfo = new PPhoneInfo();
        string phoneInfostr = string.Empty;
        using (AndroidJavaObject activity = PAndroidInterface.GetStaticField<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity"))
        {
            phoneInfostr = PAndroidInterface.CallMethod<string>(activity, "getPhoneInfo");
        }
        GlobalFunc.Log("========GetPhotoInfo:" + phoneInfostr);
        phoneInfo.Serialize(phoneInfostr);
        return phoneInfo;
    }

}
