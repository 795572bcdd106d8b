/*
 * MusicData is a static cache over the MusicStaticData table: each query re-reads every row, turns
 * it into a new RoomMusicInfo through SerializeInfo and keeps the rows whose flag matches. A set
 * of collected song ids is filled by RefreshMusicCollectInfo and then changed by
 * AddMusicCollectInfo and RemoveMusicCollectInfo. The filtered lists join songs in match use with
 * sold-out songs the player has collected. Icon atlases are loaded by the LoadMusicIcons coroutine
 * into a dictionary keyed by music id, read through GetMusicIconLoader and released by
 * RelaseMusicIcon or ClearData. GenerateMusicRankdomList shuffles the songs in match use into
 * m_MusicRandomList.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class MusicData
{
    /// <summary>
    /// Collected song ids. RefreshMusicCollectInfo replaces the whole list, and AddMusicCollectInfo
    /// checks Contains first, so an id added there is not stored twice.
    /// </summary>
    private static List<int> s_CollectSongIds = new List<int>();
    /// <summary>
    /// Loaded icon atlases keyed by music id, filled by LoadMusicIcons and emptied by
    /// RelaseMusicIcon.
    /// </summary>
    private static Dictionary<int, AtlasLoader> s_MusicAtalasLoaderDic = new Dictionary<int, AtlasLoader>();
    /// <summary>
    /// Set to true by RefreshMusicCollectInfo, even when it gets a null list; nothing in this class
    /// sets it back to false.
    /// </summary>
    public static bool s_HasGetCollectedMusic = false;
    /// <summary>
    /// Songs in match use in a random order, cleared and rebuilt by GenerateMusicRankdomList.
    /// </summary>
    public static List<RoomMusicInfo> m_MusicRandomList = new List<RoomMusicInfo>();

    /// <summary>
    /// Returns a new object for the first row in enumerator order whose flag is NoviceTeach, or
    /// null when no row has that flag.
    /// </summary>
    public static RoomMusicInfo NoviceMatchData
    {
        get
        {
            foreach (MusicStaticData musicStaticInfo in StaticDataVisitor.Instance.GetDataEnumerator<MusicStaticData>())
            {
                RoomMusicInfo tempInfo = new RoomMusicInfo();
                tempInfo.SerializeInfo(musicStaticInfo);
                if(tempInfo.m_MusicFlag == EMusicFlag.NoviceTeach)
                {
                    return tempInfo;
                }
            }
            return null;
        }
    }

    public static List<RoomMusicInfo> MatchInUseDatas
    {
        get
        {
            // A new list is built on every access, so code that reads this property inside a loop
            // condition and body scans the whole table on each read.
            List<RoomMusicInfo> listInfo = new List<RoomMusicInfo>();
            foreach (MusicStaticData musicStaticInfo in StaticDataVisitor.Instance.GetDataEnumerator<MusicStaticData>())
            {
                RoomMusicInfo tempInfo = new RoomMusicInfo();
                tempInfo.SerializeInfo(musicStaticInfo);
                if (tempInfo.m_MusicFlag == EMusicFlag.MatchInUse)
                {
                    listInfo.Add(tempInfo);
                }
            }
            return listInfo;
        }
    }

    /// <summary>
    /// A sold-out song is kept only when its id is in the collected set, so players who collected
    /// it before it sold out can still see it.
    /// </summary>
    private static List<RoomMusicInfo> SoldOutCollectDatas
    {
        get
        {
            List<RoomMusicInfo> listInfo = new List<RoomMusicInfo>();
            foreach (MusicStaticData musicStaticInfo in StaticDataVisitor.Instance.GetDataEnumerator<MusicStaticData>())
            {
                RoomMusicInfo tempInfo = new RoomMusicInfo();
                tempInfo.SerializeInfo(musicStaticInfo);
                if (tempInfo.m_MusicFlag == EMusicFlag.SoldOut && s_CollectSongIds.Contains(tempInfo.MusicID))
                {
                    listInfo.Add(tempInfo);
                }
            }
            return listInfo;
        }
    }

    public static bool GetIsCollectById(int musicId)
    {
        return s_CollectSongIds.Contains(musicId);
    }

    public static string GetMusicNameByID(int musicID)
    {
        // When no song in match use has this id, for example 0, the result is the "All_Random" tip
        // text. The loop has no break, so if two rows share an id, the later one's name wins.
        string sName = SystemTips.GetTipsContent("All_Random");
        foreach (RoomMusicInfo musicInfo in MatchInUseDatas)
        {
            if(musicInfo.MusicID == musicID)
            {
                sName = musicInfo.MusicName;
            }
        }
        return sName;
    }

    public static List<RoomMusicInfo> GetMusicItemListByFilter(EFilterMusicType filterType)
    {
        List<RoomMusicInfo> listItem = new List<RoomMusicInfo>();
        List<RoomMusicInfo> tempMusicList = new List<RoomMusicInfo>();
        // Songs in match use come first, then the collected sold-out songs. A sold-out song the
        // player has not collected is left out under every filter.
        tempMusicList.AddRange(MatchInUseDatas);
        tempMusicList.AddRange(SoldOutCollectDatas);
        bool IsOk = false;
        for (int i = 0; i < tempMusicList.Count; i++)
        {
            switch (filterType)
            {
                case EFilterMusicType.AllArea:
                    {
                        IsOk = true;
                    }
                    break;
                case EFilterMusicType.CollectArea:
                    {
                        // For CollectArea the result keeps the collected songs in match use and
                        // all rows from SoldOutCollectDatas, since those rows are collected by
                        // definition.
                        IsOk = GetIsCollectById(tempMusicList[i].MusicID);
                    }
                    break;
                case EFilterMusicType.SpecialArea:
                    {
                        IsOk = tempMusicList[i].IsSpecialFocus;
                    }
                    break;
                case EFilterMusicType.ChinaLandArea:
                    {
                        IsOk = (tempMusicList[i].MusicLocation == EMusicLocation.Chinese_Mainland);
                    }
                    break;
                case EFilterMusicType.JASKArea:
                    {
                        IsOk = (tempMusicList[i].MusicLocation == EMusicLocation.Japan_And_South_Korea);
                    }
                    break;
                case EFilterMusicType.WesternArea:
                    {
                        IsOk = (tempMusicList[i].MusicLocation == EMusicLocation.Western);
                    }
                    break;
            }
            if (IsOk)
            {
                // Clearing the flag means each item is added only when its own pass through the
                // switch set IsOk to true.
                IsOk = false;
                listItem.Add(tempMusicList[i]);
            }
        }
        return listItem;
    }

    public static RoomMusicInfo GetMusicInfoByID(int musicId)
    {
        RoomMusicInfo musicInfo = null;
        // Only songs in match use are searched, so a collected sold-out song from the filtered
        // lists gives null here and logs an error.
        for (int i = 0; i < MatchInUseDatas.Count; i++)
        {
            if (MatchInUseDatas[i].MusicID == musicId)
            {
                musicInfo = MatchInUseDatas[i];
                break;
            }
        }
        if (musicInfo == null)
        {
            GlobalFunc.LogError("music.bytes have not the musicid :" + musicId);
        }
        return musicInfo;
    }

    public static void ClearData()
    {
        RelaseMusicIcon();
    }

    /// <summary>
    /// Coroutine that starts one atlas load per song in match use and yields a frame at a time
    /// until that atlas is ready, so the loads run one after another. When two songs share an id,
    /// only the first loader is stored.
    /// </summary>
    public static IEnumerator LoadMusicIcons()
    {
        for (int i = 0; i < MatchInUseDatas.Count; i++)
        {
            AtlasLoader loader = AtlasLoader.LoadAtlas(MatchInUseDatas[i].IconPath);
            while (!loader.AssetReady)
                yield return null;

            if (!s_MusicAtalasLoaderDic.ContainsKey(MatchInUseDatas[i].MusicID))
            {
                s_MusicAtalasLoaderDic.Add(MatchInUseDatas[i].MusicID, loader);
            }
        }
    }

    public static AtlasLoader GetMusicIconLoader(int musicId)
    {
        AtlasLoader loader = null;
        // Gives null and logs an error when the id has no stored loader, for example before
        // LoadMusicIcons has reached it or after RelaseMusicIcon.
        if(s_MusicAtalasLoaderDic.ContainsKey(musicId))
        {
            loader = s_MusicAtalasLoaderDic[musicId];
        }
        else
        {
            GlobalFunc.LogError("have the same musicId:" + musicId);
        }
        return loader;
    }

    public static void RelaseMusicIcon()
    {
        // Each stored atlas is released before the dictionary is cleared, so a second call finds
        // nothing to do.
        foreach (KeyValuePair<int,AtlasLoader> data in s_MusicAtalasLoaderDic)
        {
            data.Value.ReleaseAtlas();
        }
        s_MusicAtalasLoaderDic.Clear();
    }


    public static void RefreshMusicCollectInfo(List<int> list)
    {
        if (list != null)
        {
            // Copies the incoming list, so later changes to the caller's list do not reach the
            // collected set. A null list empties the set.
            s_CollectSongIds = new List<int>(list);
        }
        else
        {
            s_CollectSongIds.Clear();
        }
        s_HasGetCollectedMusic = true;
    }

    public static void AddMusicCollectInfo(int musicId)
    {
        if (!s_CollectSongIds.Contains(musicId))
        {
            s_CollectSongIds.Add(musicId);
        }
    }

    public static void RemoveMusicCollectInfo(int musicId)
    {
        if (s_CollectSongIds.Contains(musicId))
        {
            // List.Remove deletes the first match, which is the only match, since
            // AddMusicCollectInfo never stores an id twice.
            s_CollectSongIds.Remove(musicId);
        }
    }

    /// <summary>
    /// 生成正在使用的比赛随机表
    /// </summary>
    public static void GenerateMusicRankdomList()
    {
        m_MusicRandomList.Clear();
        List<RoomMusicInfo> tempMusicList = new List<RoomMusicInfo>();
        foreach (MusicStaticData musicStaticInfo in StaticDataVisitor.Instance.GetDataEnumerator<MusicStaticData>())
        {
            RoomMusicInfo tempInfo = new RoomMusicInfo();
            tempInfo.SerializeInfo(musicStaticInfo);
            if (tempInfo.m_MusicFlag == EMusicFlag.MatchInUse)
            {
                tempMusicList.Add(tempInfo);
            }
        }
        // Each pass takes a random index from the songs left, moves that song to the end of the
        // output and shrinks the pool. With A, B and C, Range(0, 3) giving 1 moves B first, then
        // Range(0, 2) chooses between A and C. Every order is equally likely.
        while (tempMusicList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, tempMusicList.Count);
            RoomMusicInfo music = tempMusicList[index];
            tempMusicList.RemoveAt(index);
            m_MusicRandomList.Add(music);    
        }
    }
}

/// <summary>
/// One song's display and playback data, filled from a static table row or copied from another
/// instance through the SerializeInfo overloads.
/// </summary>
public class RoomMusicInfo
{
    public int MusicID { get; set; }

    public string MusicName { get; set; }

    public string SongerName { get; set; }

    public EMusicLocation MusicLocation { get; set; }

    /// <summary>
    /// 是否属于特色选歌
    /// </summary>
    public bool IsSpecialFocus { get; set; }

    public EMusicLable MusicLable { get; set; }

    /// <summary>
    /// 时间长度
    /// </summary>
    public float MusicTime { get; set; }

    /// <summary>
    /// 音乐BPM
    /// </summary>
    public float MusicBpm { get; set; }

    /// <summary>
    /// 伴奏资源名字
    /// </summary>
    public string SongResName { get; set; }

    /// <summary>
    /// 图片资源名字
    /// </summary>
    public string MusicIcon { get; set; }

    /// <summary>
    /// 配置图片路径
    /// </summary>
    public string IconPath { get; set; }

    public EMusicFlag m_MusicFlag { get; set; }
    public bool IsPasDeDeux { get; set; }

    /// <summary>
    /// Integer columns are cast straight into the enums. MusicZone and PasDeDeuxNum count as true
    /// only when they equal 1; any other value gives false.
    /// </summary>
    public void SerializeInfo(MusicStaticData musicInfo)
    {
        MusicID = musicInfo.MusicId;
        MusicBpm = musicInfo.BPM;
        MusicLable = (EMusicLable)musicInfo.Lable;
        MusicLocation = (EMusicLocation)musicInfo.MusicType;
        MusicName = musicInfo.MusicName;
        SongerName = musicInfo.SongerName;
        MusicTime = musicInfo.Time;
        SongResName = musicInfo.MusicResource;
        MusicIcon = musicInfo.Cover;
        IsSpecialFocus = musicInfo.MusicZone == 1;
        IconPath = musicInfo.IconPath;
        m_MusicFlag = (EMusicFlag)musicInfo.Flag;
        IsPasDeDeux = musicInfo.PasDeDeuxNum == 1;
    }

    /// <summary>
    /// Copies every property from another instance one field at a time, so the copy does not share
    /// this object's references, though both copies point to the same strings.
    /// </summary>
    public void SerializeInfo(RoomMusicInfo info)
    {
        MusicID = info.MusicID;
        MusicBpm = info.MusicBpm;
        MusicLable = info.MusicLable;
        MusicLocation = info.MusicLocation;
        MusicName = info.MusicName;
        SongerName = info.SongerName;
        MusicTime = info.MusicTime;
        SongResName = info.SongResName;
        MusicIcon = info.MusicIcon;
        IsSpecialFocus = info.IsSpecialFocus;
        IconPath = info.IconPath;
        m_MusicFlag = info.m_MusicFlag;
        IsPasDeDeux = info.IsPasDeDeux;
    }
}
