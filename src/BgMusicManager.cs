/*
 * Plays background music on a single AudioSource taken from the main game object. It keeps one
 * reusable BgMusicBody per EBgMusicType, holding the resource name, song details and saved
 * playback position. PlayBgMusic and PlayNextSong fill in a body and pass it to LoadBgMusicSync,
 * which starts the LoadBgMusic coroutine. That coroutine swaps in the new clip, seeks to the saved
 * time, plays if allowed and only then records the current type. Update must be polled to catch
 * the end of a track. While MatchAudioSource is set, pausing, resuming and end-of-track handling
 * leave the background source alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
//游戏世界的背景音乐
public class BgMusicBody {
    public int MusicId;
    public string SongerName;
    public string MusicName;
    public string SongResName;
    public float Time;
}
public class BgMusicManager {
    private static BgMusicManager s_BgMusicManager;
    public static BgMusicManager Instance {
        get {
            if (s_BgMusicManager == null) {
                s_BgMusicManager = new BgMusicManager();
            }

            return s_BgMusicManager;
        }
    }

    public bool MsicPlayerIsExpended { get; set; }//音乐播放是否过期，配合待机事件使用
    public bool IsLoop { get; set; }//是否循环播放

    /// <summary>
    /// When this is non-null, PauseCurMusic, ResumeCurMusic and Update's end-of-track check do
    /// nothing to the background source; only this source's volume is changed, by PauseMatchMusic
    /// and ResumeMatchMusic.
    /// </summary>
    public AudioSource MatchAudioSource { private get; set; }//比赛音乐播放器

    private AudioSource m_CurAudioSource;//当前音乐播放器

    /// <summary>
    /// Loader of the clip now on the source; it is released only after a newer clip has been
    /// assigned.
    /// </summary>
    MusicLoader m_BgMusicLoader;
    /// <summary>
    /// Loader of a load still in progress, kept so that a cancelled load can release it.
    /// </summary>
    MusicLoader m_PendingLoader;
    /// <summary>
    /// isPlaying as seen on the previous Update, used to tell a natural stop from a source that was
    /// never playing.
    /// </summary>
    bool m_WasPlaying;

    /// <summary>
    /// Bodies are created on a type's first PlayBgMusic and then reused and overwritten; Time holds
    /// the position saved by PauseCurMusic.
    /// </summary>
    Dictionary<EBgMusicType, BgMusicBody> m_BgMusics = new Dictionary<EBgMusicType, BgMusicBody>();
    EBgMusicType m_CurBgMusicType;

    private bool m_EnableBgMusic = true;
    public bool EnableBgMusic {
        get {
            return m_EnableBgMusic;
        }
        // Setting the flag takes effect at once: true resumes the current music, false pauses it.
        set {
            m_EnableBgMusic = value;
            if (m_EnableBgMusic) {
                ResumeCurMusic();
            } else {
                PauseCurMusic();
            }
        }
    }

    public bool IsBGMusicPlay {
        get {
            if (m_CurAudioSource != null && m_CurAudioSource.isPlaying) {
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Reuses the main game object's AudioSource, adding one first if none exists.
    /// </summary>
    public BgMusicManager() {
        if (GameMain.maingame.audio == null) {
            GameMain.maingame.gameObject.AddComponent<AudioSource>();
        }
        m_CurAudioSource = GameMain.maingame.audio;

        MsicPlayerIsExpended = true;
        IsLoop = false;
    }
    public void PauseCurMusic()
    {
        if (m_CurAudioSource != null && MatchAudioSource==null) {
            m_CurAudioSource.Pause();

            // The saved position lets a later non-forced, non-looping World PlayBgMusic reload
            // resume where it paused.
            if (m_BgMusics.ContainsKey(m_CurBgMusicType)) {
                m_BgMusics[m_CurBgMusicType].Time = m_CurAudioSource.time;
            }

            if (m_CurBgMusicType == EBgMusicType.World) {
                EventManager.BroadcastL2UEvent("L2U_Refresh_MusicVideo", MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    public void ResumeCurMusic()
    {
        if (m_CurAudioSource != null && MatchAudioSource == null) {
            // When music is disabled, only Wedding, Audition and BeforeNoviceTeach resume, which
            // matches CanPlayMusic and the play check in LoadBgMusic.
            if (EnableBgMusic) {
                m_CurAudioSource.Play();

                if (m_CurBgMusicType == EBgMusicType.World) {
                    EventManager.BroadcastL2UEvent("L2U_Refresh_MusicVideo", MessengerMode.DONT_REQUIRE_LISTENER);
                }
            } else {
                //婚礼音乐不受影响
                if ( m_CurBgMusicType == EBgMusicType.Wedding
                        || m_CurBgMusicType == EBgMusicType.Audition
                        || m_CurBgMusicType == EBgMusicType.BeforeNoviceTeach) {
                    m_CurAudioSource.Play();
                }
            }
        }
    }

    public bool CanPlayMusic()
    {
        return EnableBgMusic
            || m_CurBgMusicType == EBgMusicType.Wedding
            || m_CurBgMusicType == EBgMusicType.Audition
            || m_CurBgMusicType == EBgMusicType.BeforeNoviceTeach;
    }

    /// <summary>
    /// Match music is ducked to 0.1 volume rather than stopped, and ResumeMatchMusic restores full
    /// volume.
    /// </summary>
    public void PauseMatchMusic() {
        if (MatchAudioSource != null) {
            MatchAudioSource.volume = 0.1f;
        }
    }

    public void ResumeMatchMusic() {
        if (MatchAudioSource != null) {
            MatchAudioSource.volume = 1.0f;
        }
    }

    #region private method
    /// <summary>
    /// An ID of 0 means a random pick from the shared list, and any other ID is a direct lookup.
    /// </summary>
    private RoomMusicInfo GetMusicInfo(int musicID) {
        if (musicID == 0) {
            RoomMusicInfo minfo = null;
            var randomList = MusicData.m_MusicRandomList;
            // The integer Range excludes its max, so the last entry, where earlier picks are
            // moved, is never chosen. A single-entry list gives Range(0, 0), which is 0.
            var randomId = UnityEngine.Random.Range(0, randomList.Count - 1);

            minfo = randomList[randomId];

            // The chosen track moves to the end; with [A,B,C] and B picked, the list becomes
            // [A,C,B].
            randomList.RemoveAt(randomId);
            randomList.Add(minfo);

            return minfo;
        } else {
            return MusicData.GetMusicInfoByID(musicID);
        }
    }
    #endregion

    /// <summary>
    /// Returns null for a type that has never been played.
    /// </summary>
    public BgMusicBody GetMucicBody(EBgMusicType musicType) {
        BgMusicBody body = null;
        if (m_BgMusics.ContainsKey(musicType)) {
            body = m_BgMusics[musicType];
        }

        return body;
    }

    /// <summary>
    /// Rotates the shared list. With [A,B,C], next plays A and leaves [B,C,A]; previous moves C to
    /// the front, giving [C,A,B], and plays the new last entry, B. Without a World body, body stays
    /// null and nothing loads.
    /// </summary>
    public void PlayNextSong(bool isNext)
    {
        //实物播放音乐只读取循环列表
        BgMusicBody body = null;
        if (m_BgMusics.ContainsKey(EBgMusicType.World)) {
            var randomList = MusicData.m_MusicRandomList;
            RoomMusicInfo nextMusic = null;
            if ( isNext ) {
                nextMusic = randomList[0];
                randomList.RemoveAt(0);
                randomList.Add(nextMusic);
            } else {
                var lastMusic = randomList[randomList.Count-1];
                randomList.Remove(lastMusic);
                randomList.Insert(0, lastMusic);
                nextMusic = randomList[randomList.Count - 1];
            }

            body = m_BgMusics[EBgMusicType.World];
            body.SongResName = nextMusic.SongResName;
            body.MusicId = nextMusic.MusicID;
            body.SongerName = nextMusic.SongerName;
            body.MusicName = nextMusic.MusicName;
            body.Time = 0;
        }


        LoadBgMusicSync(EBgMusicType.World, body);
    }

    public void Update() {
        // The end of a track is found when the source stops by itself and resets its time. World
        // then moves on or restarts, and other types replay the same clip.
        bool wasPlaying = m_WasPlaying;
        // The flag is refreshed before the check, so a stop triggers handling only on the first
        // frame after playback ends. The time == 0 test excludes Pause, which keeps the position.
        m_WasPlaying = m_CurAudioSource != null && m_CurAudioSource.isPlaying;
        if (m_CurAudioSource != null
                && wasPlaying
                && !m_CurAudioSource.isPlaying
                && MatchAudioSource==null
                && m_CurAudioSource.time == 0
                && CanPlayMusic()) {
            m_CurAudioSource.Stop();

            if (m_CurBgMusicType == EBgMusicType.World) {
                // When looping, World replays its current track from 0, because a non-forced
                // PlayBgMusic with IsLoop resets Time. Otherwise a forced call with ID 0 picks a
                // random next track.
                if (IsLoop) {
                    PlayBgMusic(m_CurBgMusicType);
                } else {
                    PlayBgMusic(m_CurBgMusicType, 0, true);
                }
            } else {
                // Other types replay the clip already loaded.
                m_CurAudioSource.Play();
            }
        }
    }

    /// <summary>
    /// An existing World body changes track only when forced; otherwise it keeps its track and
    /// resumes from the saved Time unless IsLoop resets it. Existing bodies of other types restart
    /// at 0, and all but Wedding and BeforeNoviceTeach re-pick their track. New Wedding and
    /// BeforeNoviceTeach bodies use fixed resource names.
    /// </summary>
    public void PlayBgMusic(EBgMusicType type, int musicID = 0, bool force = false)
    {
        BgMusicBody body = null;
        if (m_BgMusics.ContainsKey(type)) {
            body = m_BgMusics[type];

            if (type == EBgMusicType.World) {
                if (force) {
                    RoomMusicInfo minfo = GetMusicInfo(musicID);

                    body.SongResName = minfo.SongResName;
                    // Stores the requested ID, which is 0 when the track was picked at random.
                    body.MusicId = musicID;
                    body.SongerName = minfo.SongerName;
                    body.MusicName = minfo.MusicName;
                    body.Time = 0;
                } else {
                    if (IsLoop) {
                        body.Time = 0;
                    }
                }
            } else {
                if (type != EBgMusicType.BeforeNoviceTeach
                        && type != EBgMusicType.Wedding) {
                    RoomMusicInfo minfo = GetMusicInfo(musicID);

                    body.SongResName = minfo.SongResName;
                    body.MusicId = musicID;
                    body.SongerName = minfo.SongerName;
                    body.MusicName = minfo.MusicName;
                }
                body.Time = 0;
            }
        } else {
            body = new BgMusicBody();
            if (type == EBgMusicType.Wedding) {
                body.SongResName = "song_wedding";
            } else if (type == EBgMusicType.BeforeNoviceTeach) {
                body.SongResName = "song_giu";
            } else {
                RoomMusicInfo minfo = GetMusicInfo(musicID);

                body.SongResName = minfo.SongResName;
                body.MusicId = musicID;
                body.SongerName = minfo.SongerName;
                body.MusicName = minfo.MusicName;
            }
            m_BgMusics.Add(type, body);
        }

        LoadBgMusicSync(type, body);
    }

    Coroutine m_Coroutine;
    /// <summary>
    /// Starts the load as a coroutine. A request made while another is still loading stops the
    /// earlier coroutine and releases its pending loader, so only the latest request takes effect.
    /// A null body is ignored.
    /// </summary>
    void LoadBgMusicSync(EBgMusicType type, BgMusicBody body)
    {
        if (body != null) {
            if (m_Coroutine != null) {
                GameMain.maingame.StopCoroutine(m_Coroutine);
                m_Coroutine = null;
                if (m_PendingLoader != null) {
                    m_PendingLoader.ReleaseMusic();
                    m_PendingLoader = null;
                }
            }

            m_Coroutine = GameMain.maingame.StartCoroutine(LoadBgMusic(type, body));
        }
    }

    IEnumerator LoadBgMusic(EBgMusicType type, BgMusicBody body) {
        var loader = MusicLoader.LoadMusic(body.SongResName);
        m_PendingLoader = loader;
        // Polls once per frame; m_PendingLoader stays set during the wait so that a cancel can
        // release it.
        while (!loader.AssetReady) {
            yield return null;
        }
        m_PendingLoader = null;

        m_CurAudioSource.clip = loader.GetMusic();
        m_CurAudioSource.time = body.Time;

        if ( EnableBgMusic
                || type == EBgMusicType.Wedding
                || type == EBgMusicType.Audition
                || type == EBgMusicType.BeforeNoviceTeach) {
            m_CurAudioSource.Play();
        }

        // The type changes only once loading finishes, so pause and resume calls made during a
        // load act on the previous type.
        m_CurBgMusicType = type;

        if (m_CurBgMusicType == EBgMusicType.World) {
            EventManager.BroadcastL2UEvent("L2U_Refresh_MusicVideo", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        // The old loader is released only after the new clip has replaced it on the source.
        ReleaseBgMusic();
        m_BgMusicLoader = loader;
    }


    void ReleaseBgMusic()
    {
        if (m_BgMusicLoader != null) {
            m_BgMusicLoader.ReleaseMusic();
            m_BgMusicLoader = null;
        }
    }

    public void ClearData()
    {
        if (m_CurAudioSource != null) {
            m_CurAudioSource.Stop();
        }
        // Clearing the flag stops the next Update from reading this Stop, which also zeroes time,
        // as a natural end and restarting the track.
        m_WasPlaying = false;

        ReleaseBgMusic();
    }

}
