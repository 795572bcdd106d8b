/*
 * Holds the pages of a scratch-puzzle activity keyed by page number, taken from the open-UI
 * response. Page navigation follows the dictionary's enumeration order and wraps at both ends, so
 * the UI can cycle through pages. ReFreshData must run before Clear, ChangeData, FirstPage,
 * NextData, PreData or GetDataByPage, since those read ScrapeData without a null check.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

/// <summary>
/// 拼图活动的数据
/// </summary>
public class PuzzleActivityData
{
    public PuzzleActivityData()
    {

    }

    /// <summary>
    /// 活动的id
    /// </summary>
    public int ActivityId{ get; set;} 

    /// <summary>
    /// The response's dictionary is stored by reference, so ChangeData and Clear change that
    /// object.
    /// </summary>
    public Dictionary<int, ScrapePageData> ScrapeData{ get; set;}


    public void Clear()
    {
        ScrapeData.Clear();
    }

    public void ReFreshData(PlayerActivityScrapeOpenUIRsp rsp)
    {
        ActivityId = rsp.activityId;
        ScrapeData = rsp.scrapeData;
    }

    public void ChangeData(int page, ScrapePageData data)
    {
        // Only pages that already exist are replaced; an unknown page number is ignored, not
        // added.
        List<int> keys = new List<int>(ScrapeData.Keys);

        if (keys.Contains(page))
        {
            ScrapeData[page] = data;
        }
    }

    public int GetCount()
    {
        if (ScrapeData != null)
        {
            return ScrapeData.Count;
        }
        return 0;
    }

    public int FirstPage
    {
        get
        {
            List<int> keys = new List<int>(ScrapeData.Keys);
            if (keys.Count > 0)
            {
                return keys[0];
            }
            GlobalFunc.LogError("puzzle pages count is 0");
            return 0;
        }
    }

    /// <summary>
    /// Returns the page after the given one, wrapping to the first. With keys 3, 5, 8, page 5 gives
    /// 8, page 8 gives 3, and an unknown page 4 gives 3.
    /// </summary>
    public int NextData(int page)
    {
        List<int> keys = new List<int>(ScrapeData.Keys);
        for (int i = 0; i < keys.Count; ++i)
        {
            if (keys[i] == page)
            {
                if (i + 1 < keys.Count)
                {
                    return keys[i + 1];
                }
                else
                {
                    return keys[0];
                }

            }
        }
        return keys[0];
    }

    /// <summary>
    /// Returns the page before the given one, wrapping to the last. With keys 3, 5, 8, page 3 gives
    /// 8 and page 8 gives 5. An unknown page gives the first key, 3, not the last.
    /// </summary>
    public int PreData(int page)
    {
        List<int> keys = new List<int>(ScrapeData.Keys);
        for (int i = 0; i < keys.Count; ++i)
        {
            if (keys[i] == page)
            {
                if ((i - 1) >= 0)
                {
                    return keys[i - 1];
                }
                else
                {
                    return keys[keys.Count - 1];
                }

            }
        }
        return keys[0];
    }

    public ScrapePageData GetDataByPage(int page)
    {
        if (ScrapeData.ContainsKey(page))
        {
            return ScrapeData[page];
        }
        GlobalFunc.LogError("the page is not exsit: " + page);
        return null;
    }
}
