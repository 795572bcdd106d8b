using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receiver of the platform's callbacks. The platform sends "callbackName|data" to the object
/// named PT_ThirdNoticer; the callback registered under that name (PCommonLogic registers each
/// handler under its method name) gets the data.
/// </summary>
public class PT_ThirdNoticer : MonoBehaviour
{
    private static PT_ThirdNoticer s_Noticer = null;
    private static Dictionary<string, PCallback<string>> s_MessageCallbacks = new Dictionary<string, PCallback<string>>();

    public static void InitThirdNoticer()
    {
        if (s_Noticer == null)
        {
            GameObject go = new GameObject("PT_ThirdNoticer");
            DontDestroyOnLoad(go);
            s_Noticer = go.AddComponent<PT_ThirdNoticer>();
        }
    }

    /// <summary>
    /// A later callback under the same name replaces the earlier one.
    /// </summary>
    public static void RegisterMessageCallback(string funcName, PCallback<string> cb)
    {
        s_MessageCallbacks[funcName] = cb;
    }

    public static void RemoveAllMessageCallback()
    {
        s_MessageCallbacks.Clear();
    }

    private void OnThirdNotice(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        int split = message.IndexOf('|');
        string funcName = split < 0 ? message : message.Substring(0, split);
        string data = split < 0 ? string.Empty : message.Substring(split + 1);
        PCallback<string> cb;
        if (s_MessageCallbacks.TryGetValue(funcName, out cb))
        {
            cb(data);
        }
        else
        {
            GlobalFunc.LogError("no third callback: " + funcName);
        }
    }
}
