/*
 * Base class for a tutorial match: a MonoBehaviour that plays the match music and runs a clock
 * against it. It also fires queued timed events, and it moves the tutorial to a mode-specific step
 * when the music ends. PrepareData must be called to begin: it parses the stage text from
 * MatchLogic, fills the info panels, lets the subclass prepare, and then starts the audio and the
 * clock. From then on Update advances the time every frame, calls the subclass hooks, fires due
 * events and ends the match once the clip length has passed. Subclasses supply the stage and score
 * data and override the On* hooks.
 */
using UnityEngine;

using StaticData;
using Protocols;

/// <summary>
/// 新手教学赛段基类
/// </summary>
public abstract class NoviceTeachMatchBase : MonoBehaviour
{
    #region 赛段资源成员

    //ShowTime轨音源
    [SerializeField] private AudioClip m_ShowTimeClip;

    #endregion

    #region 赛段静态成员
    /// <summary>
    /// Points at the most recently awakened match and is cleared in OnDestroy.
    /// </summary>
    private static NoviceTeachMatchBase s_MatchControl = null;
    public static NoviceTeachMatchBase matchacontrol { get { return s_MatchControl; } }

    #endregion

    #region 赛段数据成员

    #region 基础流程数据

    //本赛段开始与结束的标记
    private bool m_bHasStart = false;
    /// <summary>
    /// Update only advances the clock while the match has started and not ended, and it sets this
    /// flag before EndMatch so that EndMatch runs once.
    /// </summary>
    private bool m_bHasEnd = false;

    //关卡开始时间
    private float m_fStartTime = 0f;
    /// <summary>
    /// Set to the music clip length in StartMatch; the match ends when the elapsed time passes it.
    /// </summary>
    private float m_fMatchTime = 0f;//赛段时间总长
    private float m_fCurrentTime = 0f;//当前时间
    private float m_fDeltaTime = 0f;//帧间隔

    //比赛基本信息
    private MatchBasicInfo m_MatchBasic = null;
    private MarkPanelBasic m_MarkBasic = null;
    private MarkPanelExtra m_MarkExtera = null;

    #endregion

    private AudioSource m_MatchAudio = null;

    /// <summary>
    /// Timed events that UpdateMatchEvent fires once the clock reaches each event's time.
    /// </summary>
    private TimeEventQueue m_MatchEvent = new TimeEventQueue();
    #endregion

    #region 赛段通用方法
    protected float CurrentTime { get { return m_fCurrentTime; } }
    protected float DeltaTime { get { return m_fDeltaTime; } }

    //构造时将赛段指针赋值，赛段赛果信息初始化
    private void Awake()
    {
        s_MatchControl = this;

        // Subclass initialization runs in Awake, before any PrepareData call.
        OnInitDance();
    }

    /// <summary>
    /// 准备赛段数据
    /// </summary>
    public void PrepareData()
    {
        // Order matters: the stage must be parsed and prepared before StartMatch reads the BPM and
        // dance time from it.
        PrepareMatch();
        StartMatch();

        GamePlayer.MainPlayer.ShowEffectTrail(true);
    }

    //销毁时将赛段指针赋给空
    private void OnDestroy()
    {
        s_MatchControl = null;
    }

    //节奏时机评价系统
    protected void UpdatePlayerAni(EMatchBeatRank rank)
    {
        bool bMiss = rank == EMatchBeatRank.Miss;
        GamePlayer.MainPlayer.RoleAni.UpdateDanceAni(bMiss);
    }

    //赛段信息逻辑Update
    private void Update()
    {
        if(m_bHasStart && !m_bHasEnd)
        {
            float fLastTime = m_fCurrentTime;
            // Time is measured from the moment the music started; for example, a start at 5.0 s
            // and a Time.time of 5.5 give 0.5, and a previous value of 0.48 gives a delta of 0.02.
            m_fCurrentTime = Time.time - m_fStartTime;

            m_fDeltaTime = m_fCurrentTime - fLastTime;

            OnDoUpdate();

            UpdateTimeInfo();

            UpdateMatchEvent();

            // The test is strict, so the match ends on the first frame after the elapsed time
            // exceeds the clip length.
            if(m_fMatchTime < m_fCurrentTime)
            {
                m_bHasEnd = true;
                EndMatch();
            }
        }

        // Runs every frame, including before the start and after the end.
        OnTemporaryUpdate();
    }

    #endregion

    #region 赛段准备流程

    protected abstract MatchStageBase MatchStageDetail { get; }
    protected abstract MatchMarkBase MatchMarkData { get; }

    //赛段基础准备方式
    private void PrepareMatch()
    {
        //解析赛段数据
        MatchStageDetail.DanceMode = (int)(NoviceTeachLogic.Instance.CurNoviceTeachType);
        // The dance mode is written onto the stage detail before the stage text from MatchLogic is
        // parsed.
        MatchStageDetail.ParseStageData(MatchLogic.matchlogic.MatchStageData);

        //BasicInfo
        if(m_MatchBasic != null)
        {
            m_MatchBasic.SetBasicInfo(MatchLogic.matchlogic.MatchMusicInfo.MusicName, MatchLogic.matchlogic.MatchMusicInfo.SongerName, MatchStageDetail.BPM);
        }

        //BasicMark
        if(m_MarkBasic != null)
        {
            m_MarkBasic.RefreshBasicMark(MatchMarkData.RoundMarks);
        }

        //准备赛段自身的数据
        OnPrepareMatch();
    }
    protected abstract void OnPrepareMatch();

    //启动动作通知，准备音乐剧情
    private void StartMatch()
    {
        //AudioSource自身的设置
        m_MatchAudio = this.gameObject.GetComponent<AudioSource>();
        // Reuses an existing AudioSource on this object, or adds one.
        if(m_MatchAudio == null)
        {
            m_MatchAudio = this.gameObject.AddComponent<AudioSource>();
        }
        //编辑时不显示控制面板
        m_MatchAudio.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
        m_MatchAudio.volume = 1f;
        m_MatchAudio.pitch = 1f;

        //剧情交由剧情类处理
        m_MatchAudio.clip = MatchLogic.matchlogic.MatchMusicClip;
        m_MatchAudio.Play();

        m_bHasStart = true;
        m_bHasEnd = false;

        // The clock origin is taken right after Play, so elapsed time follows the music from its
        // start.
        m_fStartTime = Time.time;
        m_fMatchTime = m_MatchAudio.clip.length;

        UpdateTimeInfo();

        // The dance animation is queued here as a timed event, so the timing fields must already
        // be set.
        AddPlayDanceAnimation();
        

        //赛段摄像机拉近拉远
        if(MSceneBehaviour.Current != null && MSceneBehaviour.Current.SceneCameraCtrl != null)
        {
            MSceneBehaviour.Current.SceneCameraCtrl.ChangeState(ESceneCameraState.Random, MSceneBehaviour.Current.SceneCameraCtrl.PlayerCount);
        }

        OnStartMatch();
    }
    protected virtual void OnStartMatch()
    {
        //Do nothing
    }

    #endregion

    #region 赛段结束

    //赛段结束
    public void EndMatch()
    {
		if(NoviceTeachLogic.Instance.CurNoviceTeachType == EDanceMode.Audition)
		{
			// Each mode jumps to its own end step; any other mode changes no step and only runs
			// OnEndMatch.
			NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.Round2_Over);
		}
		else if(NoviceTeachLogic.Instance.CurNoviceTeachType == EDanceMode.Bubble)
		{
			NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuEndDialog10);
		}
		else if(NoviceTeachLogic.Instance.CurNoviceTeachType == EDanceMode.Karaoke)
		{
			NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.LyricEndDialog5);
		}
		else if(NoviceTeachLogic.Instance.CurNoviceTeachType == EDanceMode.Beatup)
		{
			NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.BeatupEndDialog5);
		}

        OnEndMatch();
    }

    //赛段结束触发回调
    protected virtual void OnEndMatch()
    {
        //Do nothing
    }

    #endregion

    #region 赛段内辅助方法组

    protected void AddMatchEvent(TimeEventElement matchEvent)
    {
        m_MatchEvent.Enqueue(matchEvent);
    }

    protected void ClearMatchEvent()
    {
        m_MatchEvent.Clear();
    }

    protected void PlayShowTimeClip()
    {
        // Overlays the ShowTime sound on the music source without replacing the playing clip; it
        // needs StartMatch to have set m_MatchAudio.
        m_MatchAudio.PlayOneShot(m_ShowTimeClip);
    }

    private void UpdateMatchEvent()
    {
        // A next time of -1 marks an empty queue; otherwise every event whose time has been
        // reached is fired, so a long frame can fire several events.
        while(m_MatchEvent.NextEventTime() != -1 &&
                m_fCurrentTime >= m_MatchEvent.NextEventTime())
        {
            TimeEventElement tee = m_MatchEvent.Dequeue();
            if(tee != null)
            {
                tee.EventHandler.Invoke(tee);
            }
        }
    }

    #endregion

    #region 赛段动作逻辑

    //赛段动作播放
    protected void AddPlayDanceAnimation()
    {
		bool bIsBoy = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male ? true : false;

        // Animation speed is the stage BPM divided by PlayerAni.s_AniBpm, so the dance keeps pace
        // with the song.
        float fSpeed = MatchStageDetail.BPM / PlayerAni.s_AniBpm;
        GamePlayer.MainPlayer.RoleAni.AddAnimatorCtrl(MatchLogic.matchlogic.MatchMusicInfo.SongResName, fSpeed);

        float fDanceBegin = MatchStageDetail.Dance;

        TimeEventElement tee = new TimeEventElement(fDanceBegin, PlayDanceAni);
        // Parameters are pushed in the order that PlayDanceAni reads them: index 0 is the sex flag
        // and index 1 is the player.
        tee.PushParam(bIsBoy);
        tee.PushParam(GamePlayer.MainPlayer);

        this.AddMatchEvent(tee);
    }

    protected void PlayDanceAni(TimeEventElement eventEle)
    {
        bool bEnd = true;
        bool bIsBoy = (bool)eventEle.EventParam[0];
        GamePlayer player = (GamePlayer)eventEle.EventParam[1];
        player.RoleAni.PlayDanceAni(bEnd, bIsBoy);
    }

    #endregion

    #region 赛段内表格信息动作

    protected void UpdateTimeInfo()
    {
        if(m_MatchBasic != null)
        {
            m_MatchBasic.UpdateTime(m_fCurrentTime, m_fMatchTime);
        }
    }
    protected void UpdateSectionInfo(int nCurSection, int nMatchSection)
    {
        if(m_MatchBasic != null)
        {
            m_MatchBasic.UpdateSection(nCurSection, nMatchSection);
        }
    }

    protected void UpdateMarkInfo()
    {
        if(m_MarkBasic != null)
        {
            // Refreshes the round marks and the combo and continuous counts from the subclass's
            // score data.
            m_MarkBasic.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
        if(m_MarkExtera != null)
        {
            m_MarkExtera.RefreshMarkExtra(MatchMarkData.ComboCount, MatchMarkData.ContinuousPCount);
        }
    }
    #endregion

    #region 赛段可重载方法
    //赛段逻辑每帧更新时的动作
    protected virtual void OnDoUpdate()
    {
        //Do nothing
    }
    //赛段指针构造时执行
    protected virtual void OnInitDance()
    {
        //Do nothing
    }
    //赛段临时Update
    protected virtual void OnTemporaryUpdate()
    {
        //Do nothing
    }

    #endregion

}
