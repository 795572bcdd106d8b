/*
 * Controls a collapsible background-music panel that mirrors and changes the state held by
 * BgMusicManager. Showing widens the background to 277 and reveals the song info; hiding narrows
 * it to 100. The expanded flag lives on BgMusicManager, so it is shared with other code. While
 * expanded, Update counts down an idle timer and collapses the panel when it runs out; each button
 * press restarts it at 10 seconds. RefreshUI, called on the refresh event, rebuilds the play/pause
 * state, scrolling song text and loop toggle.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 音乐播放器.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    // 暂停、播放时候显示的效果  
    [SerializeField]
    private GameObject m_GOPause;
    [SerializeField]
    private GameObject m_GOPlay;

    // 收缩放大时候改变的父对象  
    [SerializeField]
    private RectTransform m_BGRectt;
    [SerializeField]
    private GameObject m_GOMusicInfo;
    [SerializeField]
    private Text m_TxtSongInfo;
    [SerializeField]
    private Button m_BtnShow;
    [SerializeField]
    private Button m_BtnHide;

    // 切换下一首
    [SerializeField]
    private GameObject m_BtnNext;

    // 上一首
    [SerializeField]
    private GameObject m_BtnPre;

    // 是否单曲循环
    [SerializeField]
    private Toggle m_ToggleCircle;

    // 到达多少秒  
    private float m_HideTime = 10;

    /// <summary>
    /// Listens only while enabled, so a disabled player is not refreshed.
    /// </summary>
    private void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_Refresh_MusicVideo", RefreshUI);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_Refresh_MusicVideo", RefreshUI);
    }

    /// <summary>
    /// Example: after OnClickShow sets 10, about ten seconds of frames bring the timer below 0 and
    /// the panel collapses; collapsing clears the flag, so the countdown stops.
    /// </summary>
    void Update()
    {
        // 同步音乐播放器的大小状态.  
        if (BgMusicManager.Instance.MsicPlayerIsExpended)
        {
            // 不要显示了.  
            m_HideTime -= Time.deltaTime;
            if (m_HideTime < 0)
            {
                OnClickHide();
            }
        }
    }

    /// <summary>
    /// 处理背景音乐、音效的设置.
    /// </summary>
    private void HandleMusicVideoSetting()
    {
        BgMusicManager.Instance.MsicPlayerIsExpended = false;
        OnClickHide();
    }
    /// <summary>
    /// Reparents under parentTran, resets the rect through GlobalFunc, and starts collapsed.
    /// </summary>
    public void InitUI(Transform parentTran)
    {
        RectTransform rect = GetComponent<RectTransform>();
        rect.SetParent(parentTran);
        GlobalFunc.InitialRectTransform(rect);
        OnClickHide();
    }
    public void RefreshUI()
    {
        // The pause control shows while music is playing and the play control while it is not.
        bool IsPlaying = BgMusicManager.Instance.IsBGMusicPlay;
        m_GOPause.SetActive(IsPlaying);
        m_GOPlay.SetActive(!IsPlaying);

        // 先初始化滚动歌词.  
        foreach (MoveText move in m_TxtSongInfo.transform.parent.gameObject.GetComponents<MoveText>())
        {
            // Every old roller is deactivated, which also removes it, before a new MoveText
            // component is added.
            move.Deactive();
        }

        var music = BgMusicManager.Instance.GetMucicBody(EBgMusicType.World);
        // With no world music the roller gets an empty string; otherwise a leading space, the song
        // name, three spaces and the singer.
        string lyric = string.Empty;
        if (music != null)
        {
            lyric = " " + music.MusicName + "   " + music.SongerName;
        }

        m_TxtSongInfo.transform.parent.gameObject.AddComponent<MoveText>().InitRollInfo(lyric, m_TxtSongInfo, true, false, EMoveType.None);

        // The toggle is hidden around setting isOn and shown again afterwards.
        m_ToggleCircle.gameObject.SetActive(false);
        m_ToggleCircle.isOn = BgMusicManager.Instance.IsLoop;
        m_ToggleCircle.gameObject.SetActive(true);
    }
    public void OnClickNext()
    {
        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World, 0, true);
        m_HideTime = 10;
    }

    public void OnToggleChanged(bool isSelected)
    {
        BgMusicManager.Instance.IsLoop = isSelected;
        m_HideTime = 10;
    }

    /// <summary>
    /// Widening to 277 and swapping the show/hide buttons; the timer restarts at 10.
    /// </summary>
    public void OnClickShow()
    {
        var size = m_BGRectt.sizeDelta;
        size.x = 277;
        m_BGRectt.sizeDelta = size;
        m_GOMusicInfo.SetActive(true);
        m_BtnShow.gameObject.SetActive(false);
        m_BtnHide.gameObject.SetActive(true);
        BgMusicManager.Instance.MsicPlayerIsExpended = true;
        m_HideTime = 10;
    }

    /// <summary>
    /// Narrowing to 100 and clearing the shared flag; the idle timer keeps its value until
    /// OnClickShow resets it.
    /// </summary>
    public void OnClickHide()
    {
        var size = m_BGRectt.sizeDelta;
        size.x = 100;
        m_BGRectt.sizeDelta = size;
        m_GOMusicInfo.SetActive(false);
        m_BtnShow.gameObject.SetActive(true);
        m_BtnHide.gameObject.SetActive(false);
        BgMusicManager.Instance.MsicPlayerIsExpended = false;
    }

    public void OnClickPause()
    {
        BgMusicManager.Instance.PauseCurMusic();
        m_HideTime = 10;
    }

    /// <summary>
    /// When music cannot be played, a tip is shown instead of resuming; the idle timer is restarted
    /// either way.
    /// </summary>
    public void OnClickPlay()
    {
        if (BgMusicManager.Instance.CanPlayMusic())
        {
            BgMusicManager.Instance.ResumeCurMusic();
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Music_BgHasClosed"), false);
        }
        m_HideTime = 10;
    }

}
