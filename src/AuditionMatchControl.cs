/*
 * Runs an audition-style rhythm round loop. A check ball slides along a track at constant speed,
 * the player keys in arrows for the round, and then presses space to be scored by how far the ball
 * is from the check center. OnPrepareMatch derives round timing from the stage's BPM, BeatD and
 * Offset, and OnPrepareMatch and OnPrepareOperator queue timed events on the base class's match
 * timeline. When an operator event fires it opens the round, places the ball and hands the balls
 * to the round component. OnDoUpdate then moves the ball each frame from CurrentTime and scores a
 * Miss once it passes the check end. AuRoundOver is the one path that closes a round: it scores
 * through the mark object, then drives sound, rank display, round UI and dance animation.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AuditionMatchControl : MatchControlBase
{
    [SerializeField]
    private Transform m_OperatorArea = null;        //操作员区域
    [SerializeField]
    private Transform m_WorkPos = null;
    [SerializeField]
    private Transform m_TrackBegin = null;          //轨道起点
    [SerializeField]
    private Transform m_TrackEnd = null;            //轨道终点
    [SerializeField]
    private Transform m_CheckCenter = null;         //检测中央
    [SerializeField]
    private Transform m_CheckEnd = null;            //检测终点
    [SerializeField]
    private Transform m_CheckValid = null;          //检测起点
    [SerializeField]
    private Transform m_CheckBall = null;           //检测球（动）
    [SerializeField]
    private Transform m_CheckTrace = null;          //检测球（不动）
    [SerializeField]
    private Image m_ShowTime = null;                //show time动画
    [SerializeField]
    private AuditionMatchRound m_AuMatchRound = null;
    [SerializeField]
    private AuditionMatchRank m_AuMatchRank = null;
    [SerializeField]
    private AuditionMatchSound m_AuMatchSound = null;
    [SerializeField]
    private AuditionMatchPrompt m_AuMatchPrompt = null;
    /// <summary>
    /// Stage data for this mode, also exposed as MatchStageDetail; its round-number lists
    /// (sections, show times, operators) are 1-based and are turned into times on the match
    /// timeline.
    /// </summary>
    private AuditionMatchStage m_AuMatchStage = new AuditionMatchStage();
    private AuditionMatchMark m_AuMatchMark = new AuditionMatchMark();

    /// <summary>
    /// Every round-based time below is m_fRoundStartTime + (round - 1) * m_fRoundLogicTime, so
    /// round 1 starts at m_fRoundStartTime.
    /// </summary>
    private float m_fRoundLogicTime = 0.0f;         //一轮的时间
    private float m_fRoundFadeTime = 0.0f;          //一轮的消失时间
    private float m_fRoundStartTime = 0.0f;         //一轮的开始时间

    private float m_fBeginCostTime = 0.0f;          //演出开始耗费的时间
    private float m_fMoveCostTime = 0.0f;           //舞台开始移动时间
    private float m_fCheckBallSpeedX = 0.0f;        //检测块球的速度

    //当前轮数以及球的种类
    private bool m_bRoundOpen = false;
    /// <summary>
    /// Round number of the last operator event; OnDoUpdate uses it to find how far into its round
    /// the ball is. m_bRoundOpen is true only while a round with balls is waiting for its space
    /// press.
    /// </summary>
    private int m_nRoundNum = 0;
    /// <summary>
    /// 1-based index of the section set by OnAuSectionBegin; 0 before the first section, which
    /// IsGoingToShowTime treats as no show time.
    /// </summary>
    private int m_nCurrentSectionNum = 0;
    //操作员区域
    private Vector3 m_OpAreaOriPos = Vector3.zero;
    //检测块宽度乘以0.1、0.3、0.6、1 得出的值用于Perfect、Great、Good、Bad
    private float m_fAuPerfect = 0.0f;
    private float m_fAuGreat = 0.0f;
    private float m_fAuGood = 0.0f;
    private float m_fAuBad = 0.0f;

    protected override MatchStageBase MatchStageDetail
    {
        get { return m_AuMatchStage; }
    }

    protected override MatchMarkBase MatchMarkData
    {
        get { return m_AuMatchMark; }
    }

    #region "Operator Control"
    public void OnLeftPressed()
    {
        ArrowPressed(EAuditionInputType.Left);
    }

    public void OnRightPressed()
    {
        ArrowPressed(EAuditionInputType.Right);
    }

    public void OnUpPressed()
    {
        ArrowPressed(EAuditionInputType.Up);
    }

    public void OnDownPressed()
    {
        ArrowPressed(EAuditionInputType.Down);
    }

    public void OnSpacePressed()
    {
        // Space is ignored until the ball has passed m_CheckValid, so an early press leaves the
        // round open.
        if (m_bRoundOpen)
        {
            EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;
            if (m_CheckBall.localPosition.x > m_CheckValid.localPosition.x)
            {
                //超出
                m_CheckBall.gameObject.SetActive(false);
                eBeatRank = EMatchBeatRank.Miss;
                // Unless the round component reports RoundFinish, the round is a Miss wherever the
                // ball is.
                if (m_AuMatchRound.RoundFinish)
                {
                    // Negative when the ball is before the center and positive after it;
                    // CalBeatRank treats both sides alike.
                    float fOffset = m_CheckBall.localPosition.x - m_CheckCenter.localPosition.x;
                    eBeatRank = CalBeatRank(fOffset);
                }
                AuRoundOver(eBeatRank);
            }
        }
    }
    #endregion

    #region "System"
    protected override void OnInitDance()
    {
        // Resting position of the operator area, which OnAuSectionEnd tweens back to.
        m_OpAreaOriPos = m_OperatorArea.localPosition;
    }

    protected override void OnPrepareMatch()
    {
        // 一轮的逻辑执行时间
        float fTrackWidth = m_TrackEnd.localPosition.x - m_TrackBegin.localPosition.x;
        // Worked example used below: track 1000 wide with the center 600 from its begin leaves 400
        // to the end. Subtracting 600 * 4 / 1000 = 2.4 s from an Offset of 5 s gives a round start
        // of 2.6 s, so the ball reaches the center exactly at Offset.
        float fCheckWidth = m_CheckCenter.localPosition.x - m_TrackBegin.localPosition.x;
        float fRemainWith = m_TrackEnd.localPosition.x - m_CheckCenter.localPosition.x;
        // With BeatD 4 and BPM 120 a round takes 120 * 4 / 120 = 4 s, which is the time the ball
        // needs to cross the whole track.
        m_fRoundLogicTime = 120 * m_AuMatchStage.BeatD / m_AuMatchStage.BPM;
        // Share of the round the ball spends between the center and the track end: 400 * 4 / 1000
        // = 1.6 s.
        m_fRoundFadeTime = fRemainWith * m_fRoundLogicTime / fTrackWidth;
        // 一轮开始时间考虑第二次进入逻辑，第一次进入轨道全部滚动
        // P(轨道宽)/Pc(检测宽)=T(轮逻辑时间)/Tb(中央到边界的时间) 
        // Tb(中央到边界的时间) = Pc(检测宽)*T(轮逻辑时间) / P(轨道宽)
        m_fRoundStartTime = m_AuMatchStage.Offset - fCheckWidth * m_fRoundLogicTime / fTrackWidth;

        // 演出衔接时间
        m_fBeginCostTime = 4.0f * m_fRoundFadeTime;
        // In the example the section lead-in is 4 * 1.6 = 6.4 s and the move time is 3.2 s; the
        // ball speed works out to 1000 / 4 = 250 units per second.
        m_fMoveCostTime = m_fBeginCostTime * 0.5f;
        // 检测球速度
        m_fCheckBallSpeedX = fTrackWidth / m_fRoundLogicTime;

        // Distance from the center to m_CheckEnd is the full Bad band; past it an open round
        // becomes a Miss.
        float fBeatWidth = m_CheckEnd.localPosition.x - m_CheckCenter.localPosition.x;
        InitBeatRange(fBeatWidth);

        for (int i = 0; i < m_AuMatchStage.AuShowTimeBegin.Count; ++i)
        {
            // Show time begins a move time after the listed round starts.
            float fTime = m_fRoundStartTime + (m_AuMatchStage.AuShowTimeBegin[i] - 1) * m_fRoundLogicTime + m_fMoveCostTime;
            AddAuShowTimeBegin(fTime);
        }

        for (int i = 0; i < m_AuMatchStage.AuShowTimeEnd.Count; ++i)
        {
            // Show time ends a lead-in time before the listed round finishes.
            float fTime = m_fRoundStartTime + m_AuMatchStage.AuShowTimeEnd[i] * m_fRoundLogicTime - m_fBeginCostTime;
            AddAuShowTimeEnd(fTime);
        }
    }

    protected override void OnPrepareOperator()
    {
        for (int index = 0; index < m_AuMatchStage.AuSectionBegin.Count; ++index)
        {
            // A section begins a full lead-in before its first round. The operator area slides in
            // during the first half (move time), and the prompt bar fills during the rest (6.4 -
            // 3.2 = 3.2 s in the example).
            float fTime = m_fRoundStartTime + (m_AuMatchStage.AuSectionBegin[index] - 1) * m_fRoundLogicTime - m_fBeginCostTime;
            AddAuSectionBegin(fTime, index + 1, m_AuMatchStage.AuSectionBegin.Count, m_fMoveCostTime);
            AddAuSectionPrompt(fTime + m_fMoveCostTime, m_fBeginCostTime - m_fMoveCostTime);
        }

        for (int i = 0; i < m_AuMatchStage.AuOperator.Count; ++i)
        {
            AuditionMatchOperator auOperator = m_AuMatchStage.AuOperator[i];
            // Operator events fire exactly at their round's start, when the ball is at the track
            // begin.
            float fTime = m_fRoundStartTime + (auOperator.OperatorRound - 1) * m_fRoundLogicTime;
            AddAuOperator(fTime, auOperator);
        }

        for (int index = 0; index < m_AuMatchStage.AuSectionEnd.Count; ++index)
        {
            // Section end fires at the end of the listed round, which is the same moment the next
            // round starts.
            float fTime = m_fRoundStartTime + m_AuMatchStage.AuSectionEnd[index] * m_fRoundLogicTime;
            AddAuSectionEnd(fTime, m_fMoveCostTime);
        }
    }

    protected override void OnDoUpdate()
    {
        CheckAuKeyboard();
        if (m_CheckBall.gameObject.activeSelf)
        {
            if (m_CheckBall.localPosition.x <= m_TrackEnd.localPosition.x)
            {
                //具体的变化逻辑
                float subTime = CurrentTime - m_fRoundStartTime - (m_nRoundNum - 1) * m_fRoundLogicTime;
                // The position comes from absolute time each frame rather than being added up, so
                // dropped frames do not make the ball drift.
                float offsetXPos = m_fCheckBallSpeedX * subTime;
                Vector3 m_pos = m_TrackBegin.localPosition;
                m_pos.x += offsetXPos;
                m_CheckBall.localPosition = m_pos;


                //丢失操作
                if (m_bRoundOpen)
                {
                    // A round still open after the ball passes the check end is closed as a Miss;
                    // AuRoundOver clears m_bRoundOpen so it is not counted twice.
                    if (m_CheckBall.localPosition.x > m_CheckEnd.transform.localPosition.x)
                    {
                        AuRoundOver(EMatchBeatRank.Miss);
                    }
                }
            }
            else
            {
                // Past the track end the ball and its trace stay hidden until the next operator
                // event shows them again.
                m_CheckBall.gameObject.SetActive(false);
                m_CheckTrace.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    //操作入口
    private void CheckAuKeyboard()
    {
        // Audience clients take no keyboard input, but the ball still moves on the timeline.
        if (MatchLogic.matchlogic.IsAudience == true)
        {
            return;
        }
        // input
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            OnLeftPressed();
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            OnRightPressed();
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            OnUpPressed();
        }

        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            OnDownPressed();
        }

        if (Input.GetKeyDown(KeyCode.Space))
        {
            OnSpacePressed();
        }
    }

    //操作
    private void ArrowPressed(EAuditionInputType eInputKey)
    {
        // Arrows reach the round component only while a round is open, so arrows pressed between
        // rounds are dropped.
        if (eInputKey != EAuditionInputType.None && m_bRoundOpen)
        {
            m_AuMatchRound.HandleInput(eInputKey);
        }
    }

    /// <summary>
    /// For a width of 100 the bands are Perfect ±10, Great ±30, Good ±60 and Bad ±100; anything
    /// beyond that is a Miss.
    /// </summary>
    public void InitBeatRange(float fBeatRange)
    {
        m_fAuPerfect = fBeatRange * 0.1f;
        m_fAuGreat = fBeatRange * 0.3f;
        m_fAuGood = fBeatRange * 0.6f;
        m_fAuBad = fBeatRange;
    }

    /// <summary>
    /// Bands are tested narrowest first and are inclusive, so an offset of exactly -30 with width
    /// 100 is Great, and -25 is Great as well.
    /// </summary>
    public EMatchBeatRank CalBeatRank(float fOffset)
    {
        EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;

        if (fOffset >= -m_fAuPerfect && fOffset <= m_fAuPerfect)
        {
            eBeatRank = EMatchBeatRank.Perfect;
        }
        else if (fOffset >= -m_fAuGreat && fOffset <= m_fAuGreat)
        {
            eBeatRank = EMatchBeatRank.Great;
        }
        else if (fOffset >= -m_fAuGood && fOffset <= m_fAuGood)
        {
            eBeatRank = EMatchBeatRank.Good;
        }
        else if (fOffset >= -m_fAuBad && fOffset <= m_fAuBad)
        {
            eBeatRank = EMatchBeatRank.Bad;
        }
        return eBeatRank;
    }

    /// <summary>
    /// True only on the last round of the current section, and only when the first show time begin
    /// after this section's start (in list order) comes before the next section's start, or when
    /// there is no next section. Example: sections start at rounds 1 and 20, show time at 10, and
    /// section 1 ends at round 8, so the result is true during round 8. AuSectionEnd is read with
    /// the same section index as AuSectionBegin.
    /// </summary>
    public bool IsGoingToShowTime()
    {
        int iShowTimeSection = 0; //找到是哪个Show Time
        if (m_nCurrentSectionNum < 1)
        {
            return false;
        }
        for (int i = 0; i < m_AuMatchStage.AuShowTimeBegin.Count; i++)
        {
            if (m_AuMatchStage.AuSectionBegin[m_nCurrentSectionNum - 1] < m_AuMatchStage.AuShowTimeBegin[i])
            {
                iShowTimeSection = m_AuMatchStage.AuShowTimeBegin[i];
                break;
            }
        }
        if (m_AuMatchStage.AuSectionBegin[m_nCurrentSectionNum - 1] < iShowTimeSection && iShowTimeSection > 0)
        {
            if ((m_nCurrentSectionNum == m_AuMatchStage.AuSectionBegin.Count || m_AuMatchStage.AuSectionBegin[m_nCurrentSectionNum] > iShowTimeSection))
            {
                if (m_AuMatchStage.AuSectionEnd[m_nCurrentSectionNum - 1] == m_nRoundNum)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// A continuous-perfect count maps to a bonus level: 1→Lv1, 2→Lv2, 3–4→Lv3, 5–7→Lv4, 8 or
    /// more→Lv5; 0 or less gives None.
    /// </summary>
    EMatchBeatBonus CalPerfectBonus(int nPerfectCount)
    {
        EMatchBeatBonus eBeatBonus = EMatchBeatBonus.None;
        if (nPerfectCount >= 8)
        {
            eBeatBonus = EMatchBeatBonus.Lv5;
        }
        else if (nPerfectCount >= 5)
        {
            eBeatBonus = EMatchBeatBonus.Lv4;
        }
        else if (nPerfectCount >= 3)
        {
            eBeatBonus = EMatchBeatBonus.Lv3;
        }
        else if (nPerfectCount >= 2)
        {
            eBeatBonus = EMatchBeatBonus.Lv2;
        }
        else if (nPerfectCount >= 1)
        {
            eBeatBonus = EMatchBeatBonus.Lv1;
        }
        return eBeatBonus;
    }

    //一轮结束
    private void AuRoundOver(EMatchBeatRank eBeatRank)
    {
        // Closing the round first stops a later space press or an OnDoUpdate Miss from scoring the
        // same round again.
        m_bRoundOpen = false;

        EMatchBeatRank eRealRank = eBeatRank;
        // eRealRank goes by ref into HandleAuRound and only drives the dance animation; sound,
        // rank display and round UI use eBeatRank.
        AuditionModeRoundInfo roundInfo = m_AuMatchMark.HandleAuRound(ref eRealRank, m_AuMatchRound.BallCount);
        // GetAutoExpression may return null, in which case no auto emoji is collected; the single
        // round is wrapped in a list for CollectBeatRank.
        MatchAutoEmoji autoEmoji = GetAutoExpression(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (autoEmoji != null)
        {
            List<ModeRoundInfo> roundList = new List<ModeRoundInfo>();
            roundList.Add(roundInfo);
            autoEmoji.CollectBeatRank(roundList, GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        }
        // The fixed trace marks where the ball was when hit; it is not shown for a Miss.
        if (eBeatRank != EMatchBeatRank.Miss)
        {
            m_CheckTrace.localPosition = m_CheckBall.localPosition;
            m_CheckTrace.gameObject.SetActive(true);
        }

        if (eBeatRank == EMatchBeatRank.Perfect)
        {
            // ContinuousPCount is read after HandleAuRound has processed this round.
            EMatchBeatBonus eBeatBonus = CalPerfectBonus(m_AuMatchMark.ContinuousPCount);
            m_AuMatchSound.PerfectBonusSound(eBeatBonus);
            m_AuMatchRank.RoundFinishRank(eBeatRank, m_AuMatchMark.ContinuousPCount, IsLoveSection);
        }
        else
        {
            m_AuMatchSound.RoundFinishSound(eBeatRank);
            m_AuMatchRank.RoundFinishRank(eBeatRank, 0, IsLoveSection);
        }

        UpdateMarkInfo();
        m_AuMatchRound.FinishRound(eBeatRank);
        UpdateDanceAni(eRealRank);
    }

    //统一本地时间轴维护
    #region "Time Event Handler"
    private void AddAuSectionBegin(float fTime, int nSectionNum, int nSectionCount, float fGapTime)
    {
        // Each Add method pushes its parameters in the order, and with the types, that its handler
        // reads back from EventParam by index and cast, so both sides must change together.
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnAuSectionBegin);
        timeEventElem.PushParam(nSectionNum);
        timeEventElem.PushParam(nSectionCount);
        timeEventElem.PushParam(fGapTime);
        AddMatchEvent(timeEventElem);
    }

    private void AddAuSectionPrompt(float fTime, float fLevelTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnAuSectionPrompt);
        timeEventElem.PushParam(fLevelTime);
        AddMatchEvent(timeEventElem);
    }

    private void AddAuSectionEnd(float fTime, float fGapTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnAuSectionEnd);
        timeEventElem.PushParam(fGapTime);
        AddMatchEvent(timeEventElem);
    }

    private void AddAuShowTimeBegin(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnAuShowTimeBegin);
        AddMatchEvent(timeEventElem);
    }

    private void AddAuShowTimeEnd(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnAuShowTimeEnd);
        AddMatchEvent(timeEventElem);
    }

    private void AddAuOperator(float fTime, AuditionMatchOperator auOperator)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnAuOperator);
        timeEventElem.PushParam(auOperator);
        AddMatchEvent(timeEventElem);
    }
    #endregion

    private void OnAuSectionBegin(TimeEventElement timeEventElem)
    {
        // Section numbers are 1-based and come from OnPrepareOperator as index + 1.
        int nCurSectionNum = (int)timeEventElem.EventParam[0];
        m_nCurrentSectionNum = nCurSectionNum;
        int nTotalSectionNum = (int)timeEventElem.EventParam[1];
        UpdateSectionInfo(nCurSectionNum, nTotalSectionNum);

        // The scale is reset to one before the tween, so the center pulses its x between 1 and 0.1
        // ping-pong, each leg taking a tenth of a round.
        m_CheckCenter.localScale = Vector3.one;
        Vector3 vecCenterScale = m_CheckCenter.localScale;
        vecCenterScale.x = 0.1f;
        // Audience clients skip both tweens, but section numbers and state still update.
        if (!MatchLogic.matchlogic.IsAudience)
            TweenScale.Tween(m_CheckCenter.gameObject, vecCenterScale, EaseType.Linear, LoopType.Pingpong, m_fRoundLogicTime / 10f);

        float fGapTime = (float)timeEventElem.EventParam[2];
        if (!MatchLogic.matchlogic.IsAudience)
            TweenPosition.Tween(m_OperatorArea.gameObject, m_WorkPos.localPosition, true, EaseType.Linear, LoopType.None, fGapTime);

        //解决section begin时，立刻播放show timeclip
        m_AuMatchRound.SetWillShowTimeSfx(false);
        // Passes the new section number to a singleton and broadcasts two U2U events for ball-area
        // and point-area offsets; DONT_REQUIRE_LISTENER lets them go out with no subscriber.
        LanbetecCheatControl.Instance.ChangeSection(nCurSectionNum);
        EventManager.BroadcastU2UEvent("U2U_LanbetecCheat_BallAreaPositionChange", "BallAreaPositionOffset", MessengerMode.DONT_REQUIRE_LISTENER);
        EventManager.BroadcastU2UEvent("U2U_LanbetecCheat_BallAreaPositionChange", "PointAreaPositionOffset", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnAuSectionPrompt(TimeEventElement timeEventElem)
    {
        // Time in which the prompt bar grows to full width, which is the lead-in minus the move
        // time.
        float fTime = (float)timeEventElem.EventParam[0];
        m_AuMatchPrompt.PromptLevel(fTime);
    }

    private void OnAuSectionEnd(TimeEventElement timeEventElem)
    {
        m_AuMatchPrompt.DeactivePrompt();
        m_CheckTrace.gameObject.SetActive(false);
        float fGapTime = (float)timeEventElem.EventParam[0];
        // Slides the operator area back to the position saved in OnInitDance.
        if (!MatchLogic.matchlogic.IsAudience)
            TweenPosition.Tween(m_OperatorArea.gameObject, m_OpAreaOriPos, true, EaseType.Linear, LoopType.None, fGapTime);
        m_AuMatchRound.SetWillShowTimeSfx(false);
    }

    private void OnAuShowTimeBegin(TimeEventElement timeEventElem)
    {
        ShowTimeIndex += 1;
        // ShowTimeIndex counts show times begun so far in this match.
        m_ShowTime.gameObject.SetActive(true);
        MSceneBehaviour.Current.OnBeginShowTime();
        ShowTimeClipPlay();
        // The banner fades to alpha 0 over 3 s, then OnAuShowTimeFade hides it.
        TweenAlpha.Tween(m_ShowTime.gameObject, 0.0f, EaseType.Linear, LoopType.None, 3.0f, OnAuShowTimeFade);
    }

    private void OnAuShowTimeFade()
    {
        // Alpha is set back to 1 after hiding, so the next show time starts fully visible.
        m_ShowTime.gameObject.SetActive(false);
        Color textCor = m_ShowTime.color;
        textCor.a = 1.0f;
        m_ShowTime.color = textCor;
    }

    private void OnAuShowTimeEnd(TimeEventElement timeEventElem)
    {
        MSceneBehaviour.Current.OnEndShowTime();
    }

    private void OnAuOperator(TimeEventElement timeEventElem)
    {
        AuditionMatchOperator auOperator = (AuditionMatchOperator)timeEventElem.EventParam[0];
        // The round number must be set before the ball is placed and before IsGoingToShowTime,
        // which both read it.
        m_nRoundNum = auOperator.OperatorRound;
        m_AuMatchRound.SetWillShowTimeSfx(IsGoingToShowTime());
        // A round with no balls still runs the ball but never opens, so it takes no input and
        // scores no Miss.
        m_bRoundOpen = auOperator.OperatorBalls.Count  > 0 ? true : false;

        //设置球的位置
        float subTime = CurrentTime - m_fRoundStartTime - (m_nRoundNum - 1) * m_fRoundLogicTime;
        // Placed from the actual current time, so an event that fires late does not start the ball
        // behind schedule.
        float offsetXPos = m_fCheckBallSpeedX * subTime;
        Vector3 m_pos = m_TrackBegin.localPosition;
        m_pos.x += offsetXPos;
        m_CheckBall.localPosition = m_pos;
        m_CheckBall.gameObject.SetActive(true);
        m_CheckTrace.gameObject.SetActive(false);

        if (m_bRoundOpen)
        {
            m_AuMatchPrompt.ChangeLevel(auOperator.OperatorBalls.Count);
            m_AuMatchRound.InitRound(auOperator);
        }
    }
}
