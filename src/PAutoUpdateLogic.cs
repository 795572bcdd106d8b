/*
 * Queries and drives the extra-package download through methods on the current Unity activity.
 * Each call looks up UnityPlayer.currentActivity, invokes one Java method on it, and disposes the
 * activity reference when the using block ends.
 */
using System;
using UnityEngine;

public class PAutoUpdateLogic{

    public static string GetExtraPackageSize()
    {
        String extraPackageSize = string.Empty;
        using (AndroidJavaObject activity = PAndroidInterface.GetStaticField<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity"))
        {
            extraPackageSize = PAndroidInterface.CallMethod<string>(activity, "getExtraPackageSize");
        }
        return extraPackageSize;
    }

    /// <summary>
    /// Calls the Java method named isBasePackage and returns the result as reported.
    /// </summary>
    public static bool IsBasicPackage()
    {
        bool isBasicPackage = false;
        using (AndroidJavaObject activity = PAndroidInterface.GetStaticField<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity"))
        {
            isBasicPackage = PAndroidInterface.CallMethod<bool>(activity, "isBasePackage");
        }
        return isBasicPackage;
    }

    public static void DownloadPackage()
    {
        using (AndroidJavaObject activity = PAndroidInterface.GetStaticField<AndroidJavaObject>("com.unity3d.player.UnityPlayer", "currentActivity"))
        {
            PAndroidInterface.CallMethod(activity, "showDownloadExtraPackage");
        }
    }
}
