/*
 * Forwards voice login, recording and playback requests to the Java class
 * ixlefengotyea.Ixlefengotyea by method name, passing strings straight through. A null argument,
 * such as a null url, is caught by PAndroidInterface.CheckParams, so the Java method is not called
 * and only a log entry is written.
 */
using UnityEngine;

/// <summary>
/// Every method constructs its own Ixlefengotyea instance, so no Java instance is shared between
/// these calls.
/// </summary>
public class PSpeechLogic
{
    public static void BeginRecord(string roleName, string param1, string param2)
    {
        PAndroidInterface.CallMethod("ixlefengotyea.Ixlefengotyea", "GotyeaLogin", roleName, param1, param2);
    }

    public static void PlaySpeech(string url)
    {
        PAndroidInterface.CallMethod("ixlefengotyea.Ixlefengotyea", "startPlay", url);
    }

    public static void StopSpeech()
    {
        PAndroidInterface.CallMethod("ixlefengotyea.Ixlefengotyea", "stopPlay");
    }

    public static void StartRecord()
    {
        PAndroidInterface.CallMethod("ixlefengotyea.Ixlefengotyea", "startTa");
    }

    public static void StopRecord()
    {
        PAndroidInterface.CallMethod("ixlefengotyea.Ixlefengotyea", "stopTo");
    }
    public static void CancleRecord()
    {
        PAndroidInterface.CallMethod("ixlefengotyea.Ixlefengotyea", "quxiaoLuYin");
    }
}
