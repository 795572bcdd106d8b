/*
 * Holds the shared data for one dance match: music info, stage bytes, mode, random seed and
 * section list, written by scene handlers and read by match code. PrepareMatchMusic releases any
 * earlier music loader, starts a new one for the song resource and yields each frame until it is
 * ready. After that, MatchMusicClip returns the clip. ClearLogicData drops the music and the
 * singleton itself, so the next matchlogic access builds a fresh instance.
 */
using System.Collections.Generic;

using UnityEngine;
using Protocols;
using StaticData;
public class MatchLogic : LogicModule
{
    private static MatchLogic s_MatchLogic;

    public static MatchLogic matchlogic
    {
        get
        {
            if (s_MatchLogic == null)
            {
                s_MatchLogic = new MatchLogic();
            }
            return s_MatchLogic;
        }
    }

    RoomMusicInfo m_MatchMusicInfo;

    public RoomMusicInfo MatchMusicInfo
    {
        get { return m_MatchMusicInfo; }
        set { m_MatchMusicInfo = value; }
    }

    byte[] m_szMatchStageData;

    public byte[] MatchStageData
    {
        get { return m_szMatchStageData; }
        set { m_szMatchStageData = value; }
    }

    public int DanceMode
    {
        get;
        set;
    }

    //是否观战
    public bool IsAudience
    {
        get;
        set;
    }
    public int SpecialModeRandomSeed
    {
        get;
        set;
    }

    public List<LoverSection> LoverSectionList  //大抱小 信物 类型播放规则
    {
        get { return m_LoverSectionList; }
        set {m_LoverSectionList = value; }
    }
    List<LoverSection> m_LoverSectionList;

    MusicLoader m_MatchMusicLoader;

    public AudioClip MatchMusicClip
    {
        get
        {
            AudioClip mclip = null;
            // Null until a loader exists and reports its asset ready.
            if (m_MatchMusicLoader != null && m_MatchMusicLoader.AssetReady)
            {
                mclip = m_MatchMusicLoader.GetMusic();
            }

            return mclip;
        }
    }

    public System.Collections.IEnumerator OnPrepareMatch()
    {
        // The score config tables are loaded before the music.
        PrepareMatchConfig();

        var wator = PrepareMatchMusic();
        while (wator.MoveNext())
        {
            yield return null;
        }
    }

    public System.Collections.IEnumerator PrepareMatchMusic()
    {
        ReleaseMatchMusic();
        // With no music info, the previous loader is still released and the coroutine ends at
        // once.
        if (m_MatchMusicInfo != null)
        {
            m_MatchMusicLoader = MusicLoader.LoadMusic(m_MatchMusicInfo.SongResName);
            while (!m_MatchMusicLoader.AssetReady)
            {
                yield return null;
            }
        }
    }
    public void PrepareMatchConfig()
    {
        GlobalFunc.LoadStaticBytes("score.bytes", new System.Type[] { typeof(AuditionModeConfig), typeof(BubbleModeConfig), typeof(KaraokeModeConfig), typeof(BeatupModeConfig) });
    }

    public void ReleaseMatchMusic()
    {
        if (m_MatchMusicLoader != null)
        {
            m_MatchMusicLoader.ReleaseMusic();
            m_MatchMusicLoader = null;
        }
    }

    public override void ClearLogicData()
    {
        m_MatchMusicInfo = null;
        m_szMatchStageData = null;
        ReleaseMatchMusic();
        // Because the singleton is nulled, properties not cleared here, such as DanceMode and
        // IsAudience, start at their defaults on the next instance.
        s_MatchLogic = null;
        m_LoverSectionList = null;
    }
}
