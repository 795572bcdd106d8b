/*
 * Runs the four-track rhythm tutorial stage. OnPrepareMatch turns the stage's round, pulse and
 * section numbers into seconds and queues timed events through AddMatchEvent, and the On* handlers
 * act on the tracks, the operator area and the show-time image when those events fire. Each frame,
 * OnDoUpdate (or OnTemporaryUpdate during the listed tutorial steps) advances the four tracks.
 * Once per round length it also asks NoviceTeachBeatupMark for a round rank to animate the player.
 * BeatupBeatRank, BeatupBeatSound and BeatupBeatFinish are public entry points that send a hit to
 * the rank display, sound and scoring. OnlyShowBeatupOperator sets up the tracks with fixed timing
 * and no stage data, so scripted notes can be placed on them.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class NoviceTeachBeatup : NoviceTeachMatchBase
{
    #region 物体
    // Operator区域
    [SerializeField]
    private Transform m_OperatorArea = null;

    // 工作区位置
    [SerializeField]
    private Transform m_WorkPos = null;

    // ShowTime
    [SerializeField]
    private Image m_ShowTime = null;

    // BeatupTrackLT
    [SerializeField]
    private NoviceTeachBeatupTrack m_BeatupMatchTrackLT = null;

    // BeatupTrackLB
    [SerializeField]
    private NoviceTeachBeatupTrack m_BeatupMatchTrackLB = null;

    // BeatupTrackRT
    [SerializeField]
    private NoviceTeachBeatupTrack m_BeatupMatchTrackRT = null;

    // BeatupTrackRB
    [SerializeField]
    private NoviceTeachBeatupTrack m_BeatupMatchTrackRB = null;

    // Beatup声音
    [SerializeField]
    private BeatupMatchSound m_BeatupMatchSound = null;

    // 左边BeatupRank
    [SerializeField]
    private BeatupMatchRank m_BeatupMatchRankLeft = null;

    // 右边BeatupRank
    [SerializeField]
    private BeatupMatchRank m_BeatupMatchRankRight = null;

    /// <summary>
    /// Screen rectangles of the four track buttons, read through the LTBtn, LBBtn, RTBtn and RBBtn
    /// properties below.
    /// </summary>
    [SerializeField]
    private RectTransform m_LTBtn = null;

    [SerializeField]
    private RectTransform m_LBBtn = null;

    [SerializeField]
    private RectTransform m_RTBtn = null;

    [SerializeField]
    private RectTransform m_RBBtn = null;

    /// <summary>
    /// Seconds per pulse. It stays zero until OnPrepareMatch or the first OnlyShowBeatupOperator
    /// call sets it.
    /// </summary>
    public float PulseInterval
    {
        get { return m_fBeatupPulseTime; }
    }
    #endregion

    #region 设置
    protected override MatchStageBase MatchStageDetail
    {
        get { return m_BeatupMatchStage; }
    }

    protected override MatchMarkBase MatchMarkData
    {
        get { return m_BeatupMatchMark; }
    }

    public int ElementClickNeed { get; set; }
    #endregion

    #region 数据
    /// <summary>
    /// 节奏回合长
    /// </summary>
    private float m_fBeatupRoundTime = 0.0f;

    /// <summary>
    /// 节奏回合标记
    /// </summary>
    private float m_fBeatupMarkTime = 0.0f;

    /// <summary>
    /// 节奏脉冲长
    /// </summary>
    private float m_fBeatupPulseTime = 0.0f;

    /// <summary>
    /// Operator区域原始位置
    /// </summary>
    private Vector3 m_OpAreaOriPos = Vector3.zero;

    //用来记录临时变量们的时间
    private float m_TmpStartTime;

    /// <summary>
    /// Set by the first OnlyShowBeatupOperator call, so the fixed two-second setup and the track
    /// restore run once; later calls only add operators.
    /// </summary>
    private bool m_InitNoviceTeachBeatupTrack = false;
    public RectTransform LTBtn { get { return m_LTBtn; } }
    public RectTransform LBBtn { get { return m_LBBtn; } }
    public RectTransform RTBtn { get { return m_RTBtn; } }
    public RectTransform RBBtn { get { return m_RBBtn; } }
    #endregion

    #region 数据
    /// <summary>
    /// 章节数据
    /// </summary>
    private BeatupMatchStage m_BeatupMatchStage = new BeatupMatchStage();

    /// <summary>
    /// 游戏数据
    /// </summary>
    private NoviceTeachBeatupMark m_BeatupMatchMark = new NoviceTeachBeatupMark();

    /// <summary>
    /// Nine slots, each given an empty list in OnInitDance.
    /// </summary>
    private List<BeatupMatchElement>[] m_BeatupMatchElems = new List<BeatupMatchElement>[9];

    /// <summary>
    /// Restarts the local clock that OnTemporaryUpdate feeds to the tracks in place of CurrentTime.
    /// </summary>
    public void ResetTmpStartTime()
    {
        m_TmpStartTime = 0;
    }

    //声音
    public void BeatupBeatSound(EMatchBeatRank eBeatRank)
    {
        m_BeatupMatchSound.BeatRankSound(eBeatRank);
    }

    /// <summary>
    /// 处理BeatRank
    /// </summary>
    public void BeatupBeatRank(NoviceTeachBeatupTrack beatupTrack, EMatchBeatRank eBeatRank)
    {
        // LT and LB hits show on the left rank display, RT and RB hits on the right; any other
        // track reference shows nothing.
        if (beatupTrack == m_BeatupMatchTrackLT || beatupTrack == m_BeatupMatchTrackLB)
        {
            m_BeatupMatchRankLeft.EnableBeatupRank(eBeatRank);
        }
        else if (beatupTrack == m_BeatupMatchTrackRT || beatupTrack == m_BeatupMatchTrackRB)
        {
            m_BeatupMatchRankRight.EnableBeatupRank(eBeatRank);
        }
    }

    /// <summary>
    /// 处理Beatup数据
    /// </summary>
    public void BeatupBeatFinish(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        // The mark records the hit before UpdateMarkInfo is called, so that call already includes
        // this hit.
        m_BeatupMatchMark.HandleBeatupBeat(eBeatupElem, eBeatRank, eEndRank, nMidPerfect);
        UpdateMarkInfo();
    }
    #endregion
    #region 生命周期
    /// <summary>
    /// 初始化Dance
    /// </summary>
    protected override void OnInitDance()
    {
        // Captured before any section tween moves the area. OnBeatupSectionEnd tweens back to this
        // value, so this must run before the first section ends.
        m_OpAreaOriPos = m_OperatorArea.localPosition;
        for (int i = 0; i < m_BeatupMatchElems.Length; i++)
        {
            m_BeatupMatchElems[i] = new List<BeatupMatchElement>();
        }
    }

    /// <summary>
    /// Dance准备完毕
    /// </summary>
    protected override void OnPrepareMatch()
    {
        // 计算需要的基础数据
        m_fBeatupRoundTime = 60 * m_BeatupMatchStage.BeatD / m_BeatupMatchStage.BPM;
        // A round lasts 60·BeatD/BPM seconds, and a pulse is that round split into
        // BeatupRoundPulse parts. For example, BPM 120 and BeatD 4 give a 2 s round, and 16 pulses
        // give 0.125 s per pulse.
        m_fBeatupPulseTime = m_fBeatupRoundTime / m_BeatupMatchStage.BeatupRoundPulse;

        // 计算偏移时长
        float fWorkTime = m_fBeatupRoundTime;
        // Most event times below use Offset minus one round, the same length each track receives
        // in InitBeatupTrack. For example, Offset 3 s with a 2 s round gives 1 s.
        float fOffsetTime = m_BeatupMatchStage.Offset - fWorkTime;
        m_BeatupMatchTrackLT.InitBeatupTrack(fWorkTime);
        m_BeatupMatchTrackLB.InitBeatupTrack(fWorkTime);
        m_BeatupMatchTrackRT.InitBeatupTrack(fWorkTime);
        m_BeatupMatchTrackRB.InitBeatupTrack(fWorkTime);

        // The longest fade of the four tracks, added to the section-end and show-time-begin times.
        float fFadeTime = CalculateFadeTime();

        // 计算Section时间
        float fPartOrigTime = m_fBeatupRoundTime;
        // Half a round. It is both the tween length for moving the operator area and the delay
        // from section begin to prompt.
        float fGapTime = m_fBeatupRoundTime / 2.0f;
        for (int i = 0; i < m_BeatupMatchStage.BeatupSectionBegin.Count; i++)
        {
            // Section numbers are 1-based. With the numbers above, section 2 restores at (2−1)·2 +
            // 1 − 0.125 = 2.875 s, begins one round earlier at 0.875 s, and prompts half a round
            // after that at 1.875 s.
            float fSectionRestoreTime = (m_BeatupMatchStage.BeatupSectionBegin[i] - 1) * m_fBeatupRoundTime + fOffsetTime - m_fBeatupPulseTime;
            AddBeatupSectionRestore(fSectionRestoreTime);
            float fSectionBeginTime = fSectionRestoreTime - fPartOrigTime;
            // The 1-based index and the section count travel with the event and are passed to
            // UpdateSectionInfo when it fires.
            AddBeatupSectionBegin(fSectionBeginTime, i + 1, m_BeatupMatchStage.BeatupSectionBegin.Count, fGapTime);
            float fSectionPromptTime = fSectionBeginTime + fGapTime;
            AddBeatupSectionPrompt(fSectionPromptTime);
        }

        // 计算Operator时间
        for (int i = 0; i < m_BeatupMatchStage.BeatupOperator.Count; i++)
        {
            BeatupMatchOperator matchOperator = m_BeatupMatchStage.BeatupOperator[i];
            // Counts pulses from the start of the stage. Round 2, pulse 4 with 16 pulses per round
            // gives 1·16 + 4 = 20 pulses, so 20·0.125 + 1 = 3.5 s.
            float fPulseCountTime = (matchOperator.OperatorRound - 1) * m_BeatupMatchStage.BeatupRoundPulse + matchOperator.OperatorPulse;
            float fOperatorTime = fPulseCountTime * m_fBeatupPulseTime + fOffsetTime;
            AddBeatupOperator(fOperatorTime, matchOperator);
        }

        // 计算Section结束时间
        for (int i = 0; i < m_BeatupMatchStage.BeatupSectionEnd.Count; i++)
        {
            // Section ends use the full Offset plus the fade rather than the shifted offset.
            // Section end 5 with a 0.5 s fade gives 5·2 + 3 + 0.5 = 13.5 s.
            float fSectionEndTime = m_BeatupMatchStage.BeatupSectionEnd[i] * m_fBeatupRoundTime + m_BeatupMatchStage.Offset + fFadeTime;
            AddBeatupSectionEnd(fSectionEndTime, fGapTime);
        }

        // 计算ShowTime开始开始时间
        for (int i = 0; i < m_BeatupMatchStage.BeatupShowTimeBegin.Count; i++)
        {
            // Adds the full Offset, the fade and half a round. Show-time begin 3 gives (3−1)·2 + 3
            // + 0.5 + 1 = 8.5 s.
            float fShowTimeBeginTime = (m_BeatupMatchStage.BeatupShowTimeBegin[i] - 1) * m_fBeatupRoundTime + m_BeatupMatchStage.Offset + fFadeTime + fGapTime;
            AddBeatupShowTimeBegin(fShowTimeBeginTime);
        }


        // 计算ShowTime开始结束时间
        for (int i = 0; i < m_BeatupMatchStage.BeatupShowTimeEnd.Count; i++)
        {
            // Uses the shifted offset minus one more round. Show-time end 4 gives 4·2 + 1 − 2 = 7
            // s.
            float fShowTimeEndTime = m_BeatupMatchStage.BeatupShowTimeEnd[i] * m_fBeatupRoundTime + fOffsetTime - fPartOrigTime;
            AddBeatupShowTimeEnd(fShowTimeEndTime);
        }
    }

    /// <summary>
    /// 更新Dance(回合节奏更新)
    /// </summary>
    protected override void OnDoUpdate()
    {
        // Key presses reach the tracks before the tracks are advanced to CurrentTime in the same
        // frame.
        CheckBeatupKeyboard();
        // 刷新Beatup轨道
        m_BeatupMatchTrackLT.UpdateBeatupTrack(CurrentTime);
        m_BeatupMatchTrackLB.UpdateBeatupTrack(CurrentTime);
        m_BeatupMatchTrackRT.UpdateBeatupTrack(CurrentTime);
        m_BeatupMatchTrackRB.UpdateBeatupTrack(CurrentTime);

        // 结算回合数据
        if (m_fBeatupMarkTime >= m_fBeatupRoundTime)
        {
            m_fBeatupMarkTime -= m_fBeatupRoundTime;
            EMatchBeatRank eBeatRank = m_BeatupMatchMark.HandleBeatupRound();
            // The round rank from the mark chooses the player animation.
            UpdatePlayerAni(eBeatRank);
        }
        else
        {
            m_fBeatupMarkTime += DeltaTime;
        }
    }

    //由于每次引导刷新完之后才进入下一步,导致引导出现时会出现点击次数归零的情况
    //使用OnTemporaryUpdate来代替原OnDoUpdate中的判定
    protected override void OnTemporaryUpdate()
    {
        //根据不同的状态判断是否进行更新
        //按照策划需求，刷新需要在提示阶段就开始，因此在这里添加多个判断状态

        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickFirst ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickSecond ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickFirst ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickSecond ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdatePress ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupPressEnd)
        {
            // During these steps the tracks run on m_TmpStartTime, a clock advanced by
            // Time.deltaTime and zeroed by ResetTmpStartTime, rather than on CurrentTime.
            m_TmpStartTime += Time.deltaTime;
            // 刷新Beatup轨道
            m_BeatupMatchTrackLT.UpdateBeatupTrack(m_TmpStartTime);
            m_BeatupMatchTrackLB.UpdateBeatupTrack(m_TmpStartTime);
            m_BeatupMatchTrackRT.UpdateBeatupTrack(m_TmpStartTime);
            m_BeatupMatchTrackRB.UpdateBeatupTrack(m_TmpStartTime);

            // 结算回合数据
            if (m_fBeatupMarkTime >= m_fBeatupRoundTime)
            {
                // Settles a round the same way as OnDoUpdate, carrying the overshoot.
                m_fBeatupMarkTime -= m_fBeatupRoundTime;
                EMatchBeatRank eBeatRank = m_BeatupMatchMark.HandleBeatupRound();
                UpdatePlayerAni(eBeatRank);
            }
            else
            {
                m_fBeatupMarkTime += DeltaTime;
            }
        }
    }
    /// <summary>
    /// D, C, K and M map to LT, LB, RT and RB. Key-down and key-up are checked separately, so a
    /// held key can span frames, and both can fire in one frame for a very short tap.
    /// </summary>
    private void CheckBeatupKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.D))
        {
            m_BeatupMatchTrackLT.OnTrackPressDown();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            m_BeatupMatchTrackLB.OnTrackPressDown();
        }
        if (Input.GetKeyDown(KeyCode.K))
        {
            m_BeatupMatchTrackRT.OnTrackPressDown();
        }
        if (Input.GetKeyDown(KeyCode.M))
        {
            m_BeatupMatchTrackRB.OnTrackPressDown();
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            m_BeatupMatchTrackLT.OnTrackPressUp();
        }
        if (Input.GetKeyUp(KeyCode.C))
        {
            m_BeatupMatchTrackLB.OnTrackPressUp();
        }
        if (Input.GetKeyUp(KeyCode.K))
        {
            m_BeatupMatchTrackRT.OnTrackPressUp();
        }
        if (Input.GetKeyUp(KeyCode.M))
        {
            m_BeatupMatchTrackRB.OnTrackPressUp();
        }
    }
    #endregion


    #region 内部逻辑
    /// <summary>
    /// 计算Fade的最长时间
    /// </summary>
    private float CalculateFadeTime()
    {
        float fTrackFadeTimeLT = m_BeatupMatchTrackLT.TrackFadeTime();
        float fTrackFadeTimeLB = m_BeatupMatchTrackLB.TrackFadeTime();
        float fTrackFadeTimeRT = m_BeatupMatchTrackRT.TrackFadeTime();
        float fTrackFadeTimeRB = m_BeatupMatchTrackRB.TrackFadeTime();
        // Starts from the LT fade and replaces it with any larger one, so the result is the
        // largest of the four.
        float fFadeTime = fTrackFadeTimeLT;
        if (fFadeTime < fTrackFadeTimeLB)
        {
            fFadeTime = fTrackFadeTimeLB;
        }

        if (fFadeTime < fTrackFadeTimeRT)
        {
            fFadeTime = fTrackFadeTimeRT;
        }

        if (fFadeTime < fTrackFadeTimeRB)
        {
            fFadeTime = fTrackFadeTimeRB;
        }

        return fFadeTime;
    }

    /// <summary>
    /// 选择轨道
    /// </summary>
    private NoviceTeachBeatupTrack ChooseOperatorTrack(BeatupMatchOperator beatupOperator)
    {
        NoviceTeachBeatupTrack beatupTrack = null;
        // Click and Press of the same corner pick the same track. Any other operator type leaves
        // the result null, and callers skip it.
        if (beatupOperator.BeatupOpType == EBeatupOperator.LTClick || beatupOperator.BeatupOpType == EBeatupOperator.LTPress)
        {
            beatupTrack = m_BeatupMatchTrackLT;
        }
        else if (beatupOperator.BeatupOpType == EBeatupOperator.LBClick || beatupOperator.BeatupOpType == EBeatupOperator.LBPress)
        {
            beatupTrack = m_BeatupMatchTrackLB;
        }
        else if (beatupOperator.BeatupOpType == EBeatupOperator.RTClick || beatupOperator.BeatupOpType == EBeatupOperator.RTPress)
        {
            beatupTrack = m_BeatupMatchTrackRT;
        }
        else if (beatupOperator.BeatupOpType == EBeatupOperator.RBClick || beatupOperator.BeatupOpType == EBeatupOperator.RBPress)
        {
            beatupTrack = m_BeatupMatchTrackRB;
        }
        return beatupTrack;
    }
    #endregion

    #region 事件
    /// <summary>
    /// 节奏操作
    /// </summary>
    private void AddBeatupOperator(float fTime, BeatupMatchOperator beatupOperator)
    {
        // The operator is carried as the event's first parameter and read back in
        // OnBeatupOperator.
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnBeatupOperator);
        timeEventElem.PushParam(beatupOperator);
        AddMatchEvent(timeEventElem);
    }

    /// <summary>
    /// 节奏表演块开始
    /// </summary>
    private void AddBeatupSectionBegin(float fTime, int nSectionNum, int nSectionCount, float fGapTime)
    {
        // Parameter order (section number, count, gap) must match the indexes read back in
        // OnBeatupSectionBegin.
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnBeatupSectionBegin);
        timeEventElem.PushParam(nSectionNum);
        timeEventElem.PushParam(nSectionCount);
        timeEventElem.PushParam(fGapTime);
        AddMatchEvent(timeEventElem);
    }



    /// <summary>
    /// 节奏表演快提示
    /// </summary>
    private void AddBeatupSectionPrompt(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnBeatupSectionPrompt);
        AddMatchEvent(timeEventElem);
    }

    /// <summary>
    /// 节奏表演块结束
    /// </summary>
    private void AddBeatupSectionEnd(float fTime, float fGapTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnBeatupSectionEnd);
        // The gap is read back as EventParam[0] in OnBeatupSectionEnd.
        timeEventElem.PushParam(fGapTime);
        AddMatchEvent(timeEventElem);
    }

    /// <summary>
    ///节奏表演恢复均衡
    /// </summary>  
    private void AddBeatupSectionRestore(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnBeatupSectionRestore);
        AddMatchEvent(timeEventElem);
    }

    /// <summary>
    /// 节奏表演开始
    /// </summary>
    private void AddBeatupShowTimeBegin(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnBeatupShowTimeBegin);
        AddMatchEvent(timeEventElem);
    }

    /// <summary>
    /// 节奏表演结束
    /// </summary>
    private void AddBeatupShowTimeEnd(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnBeatupShowTimeEnd);
        AddMatchEvent(timeEventElem);
    }

    /// <summary>
    /// 当节奏操作开始
    /// </summary>
    private void OnBeatupOperator(TimeEventElement timeEventElem)
    {
        // The track receives the event's scheduled EventTime, not the clock value at which it
        // fired.
        BeatupMatchOperator beatupOperator = (BeatupMatchOperator)timeEventElem.EventParam[0];
        NoviceTeachBeatupTrack beatupTrack = ChooseOperatorTrack(beatupOperator);
        if (beatupTrack != null)
        {
            beatupTrack.HandleBeatupOperator(timeEventElem.EventTime, beatupOperator);
        }
    }

    /// <summary>
    /// 当节奏表演块开始
    /// </summary>
    private void OnBeatupSectionBegin(TimeEventElement timeEventElem)
    {
        int nSectionNum = (int)timeEventElem.EventParam[0];
        int nSectionCount = (int)timeEventElem.EventParam[1];
        UpdateSectionInfo(nSectionNum, nSectionCount);
        float fGapTime = (float)timeEventElem.EventParam[2];

        // Slides the operator area to the work position's anchored position over half a round,
        // linearly.
        TweenAnchoredPosition.Tween(m_OperatorArea.gameObject, m_WorkPos.gameObject.GetComponent<RectTransform>().anchoredPosition, EaseType.Linear, LoopType.None, fGapTime, null);
    }

    /// <summary>
    /// 当节奏Prompt
    /// </summary>
    private void OnBeatupSectionPrompt(TimeEventElement timeEventElem)
    {

    }

    /// <summary>
    /// 当节奏表演块结束
    /// </summary>
    private void OnBeatupSectionEnd(TimeEventElement timeEventElem)
    {
        float fGapTime = (float)timeEventElem.EventParam[0];
        // Moves the area back over the same half-round gap, to the position captured in
        // OnInitDance.
        TweenAnchoredPosition.Tween(m_OperatorArea.gameObject, m_OpAreaOriPos, EaseType.Linear, LoopType.None, fGapTime, null);
    }

    /// <summary>
    /// 恢复平稳
    /// </summary>
    private void OnBeatupSectionRestore(TimeEventElement timeEventElem)
    {
        // Each track receives the scheduled restore time together with the current match clock.
        m_BeatupMatchTrackLT.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
        m_BeatupMatchTrackLB.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
        m_BeatupMatchTrackRT.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
        m_BeatupMatchTrackRB.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
    }

    /// <summary>
    /// 节奏表演块开始
    /// </summary>
    private void OnBeatupShowTimeBegin(TimeEventElement timeEventElem)
    {
        m_ShowTime.gameObject.SetActive(true);
        MSceneBehaviour.Current.OnBeginShowTime();
        PlayShowTimeClip();
        // Alpha fades to 0 over 3 s, then OnBeatupShowTimeFade runs.
        TweenAlpha.Tween(m_ShowTime.gameObject, 0.0f, EaseType.Linear, LoopType.None, 3.0f, OnBeatupShowTimeFade);
    }

    private void OnBeatupShowTimeFade()
    {
        m_ShowTime.gameObject.SetActive(false);
        Color tmpColor = m_ShowTime.color;
        // Alpha is set back to 1 after hiding, so the next show-time starts fully visible.
        tmpColor.a = 1.0f;
        m_ShowTime.color = tmpColor;
    }


    /// <summary>
    /// 节奏表演块结束
    /// </summary>
    private void OnBeatupShowTimeEnd(TimeEventElement timeEventElem)
    {
        MSceneBehaviour.Current.OnEndShowTime();
    }

    public void OnlyShowBeatupOperator(List<string> strOperatorDataList)
    {

        if (!m_InitNoviceTeachBeatupTrack)
        {
            ResetTmpStartTime();

            // 计算需要的基础数据
            m_fBeatupRoundTime = 2f;
            // Fixed timing with no stage data: a 2 s round split into 16 pulses gives 0.125 s per
            // pulse.
            m_fBeatupPulseTime = m_fBeatupRoundTime / 16;

            m_BeatupMatchTrackLT.InitBeatupTrack(m_fBeatupRoundTime);
            m_BeatupMatchTrackLB.InitBeatupTrack(m_fBeatupRoundTime);
            m_BeatupMatchTrackRT.InitBeatupTrack(m_fBeatupRoundTime);
            m_BeatupMatchTrackRB.InitBeatupTrack(m_fBeatupRoundTime);

            m_InitNoviceTeachBeatupTrack = true;

            m_BeatupMatchTrackLT.RestoreBeatupTrack(0.1f, 0);
            m_BeatupMatchTrackLB.RestoreBeatupTrack(0.1f, 0);
            m_BeatupMatchTrackRT.RestoreBeatupTrack(0.1f, 0);
            m_BeatupMatchTrackRB.RestoreBeatupTrack(0.1f, 0);
        }

        for (int i = 0; i < strOperatorDataList.Count; ++i)
        {
            // Each string is one comma-separated operator record, parsed by the stage. It is
            // placed on its track at time 0, and types that ChooseOperatorTrack does not map are
            // dropped.
            BeatupMatchOperator beatupOperator =
                m_BeatupMatchStage.BuildBeatupOpetator(strOperatorDataList[i].Split(','));
            NoviceTeachBeatupTrack beatupTrack = ChooseOperatorTrack(beatupOperator);
            if (beatupTrack != null)
            {
                beatupTrack.HandleBeatupOperator(0, beatupOperator);
            }
        }
    }
    #endregion

}
