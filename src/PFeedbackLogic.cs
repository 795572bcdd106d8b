/*
 * Opens the activity's feedback dialog with the account and server ids; a null id makes the call
 * skip with a log.
 */
using UnityEngine;

public class PFeedbackLogic
{
    public static void ShowFeedback(string accountId, string serverId)
    {
        using (AndroidJavaObject activity = PAndroidInterface.GetStaticField<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity"))
        {
            PAndroidInterface.CallMethod(activity, "showFeedBackDialog", accountId, serverId);
        }
    }

}
