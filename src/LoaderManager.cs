/*
 * Limits how many WWW downloads are tracked at once, using a shared static list capped at 20
 * entries. HaveSeat first drops finished or null entries, then reports whether the list is under
 * the cap. AddWWW refuses duplicates and logs an error.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 资源下载数量控制
/// </summary>
public class LoaderManager
{
    public static List<WWW> s_WWWList = new List<WWW>();
    public static int s_WWWMaxNum = 20;
    public static Dictionary<string, AssetLoader> s_RemoveLoaderList = new Dictionary<string, AssetLoader>();

    public static bool HaveSeat()
    {
        bool bHaveSeat = false;
        for (int i = 0; i < s_WWWList.Count; i++)
        {
            // Decrementing i after RemoveAt stops the loop from skipping the element that moved
            // into slot i.
            if (s_WWWList[i] == null || s_WWWList[i].isDone)
            {
                s_WWWList.RemoveAt(i);
                i--;
            }
        }

        if (s_WWWList.Count < s_WWWMaxNum)
        {
            bHaveSeat = true;
        }
        return bHaveSeat;
    }

    public static void AddWWW(WWW www)
    {
        if (!s_WWWList.Contains(www))
        {
            s_WWWList.Add(www);
        }
        else
        {
            GlobalFunc.LogError("double add www");
        }
    }

    public static void RemoveWWW(WWW www)
    {
        if (www != null)
        {
            s_WWWList.Remove(www);
        }
    }
}
