/*
 * Drives a novice-tutorial version of a timed arrow-and-Space rhythm round. OnPrepareMatch turns
 * stage data into one shared round period, a ball speed and timed events for operators, sections
 * and show time, and queues each event through AddMatchEvent. Each operator event puts the ball on
 * the track and may open a round. Arrow input goes to the round object while a round is open, and
 * Space judges the ball's offset from the check centre. Every input handler first checks
 * NoviceTeachLogic's current tutorial step, so each guided step accepts only its own keys and some
 * steps advance the tutorial.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class NoviceTeachAudition : NoviceTeachMatchBase
{
    //////////////////////////////////////////////////////////////////////////
    // Editable Area
    //

    [SerializeField]
    private RectTransform m_OperatorArea;               // 操作区域
    [SerializeField]
    private Transform m_WorkPos;                        // 工作位置
    [SerializeField]
    private Transform m_TrackBegin;                     // 轨道开始
    [SerializeField]
    private Transform m_TrackEnd;                       // 轨道结尾
    [SerializeField]
    private Transform m_CheckCenter;                    // 轨判中
    [SerializeField]
    private Transform m_CheckEnd;                       // 轨判终
    [SerializeField]
    private Transform m_CheckValid;                     // 轨判有效
    [SerializeField]
    private Transform m_CheckBall;                      // 轨判球
    [SerializeField]
    private Transform m_CheckTrace;                     // 轨判痕

    [SerializeField]
    private Image m_ShowTime;                           // 情景剧文字

    [SerializeField]
    private RectTransform m_LeftBtn;
    [SerializeField]
    private RectTransform m_UpBtn;
    [SerializeField]
    private RectTransform m_SpaceBtn;

    [SerializeField]
    private AuditionMatchRound m_AuMatchRound;          // 轮次动画管理类
    [SerializeField]
    private AuditionMatchRank m_AuMatchRank;            // 评分管理类
    [SerializeField]
    private AuditionMatchSound m_AuMatchSound;          // 声效管理类
    [SerializeField]
    private AuditionMatchPrompt m_AuMatchPrompt;        // 难度提示管理类

    //
    // Editable Area
    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////
    // Private Member
    //

    private Vector3 m_OpAreaOriPos = Vector3.zero;

    /// <summary>
    /// Returned through MatchStageDetail; its BeatD, BPM, Offset and operator and section lists
    /// feed every timing value computed in OnPrepareMatch.
    /// </summary>
    private AuditionMatchStage m_AuMatchStage = new AuditionMatchStage();
    /// <summary>
    /// Returned through MatchMarkData; AuRoundOver passes each round result to it and then reads
    /// its perfect streak for the bonus.
    /// </summary>
    private NoviceTeachAuditionMark m_AuMatchMark = new NoviceTeachAuditionMark();

    /// <summary>
    /// Derived in OnPrepareMatch as 120 * BeatD / BPM; for example BeatD 4 and BPM 120 give 4,
    /// which is also the time the ball needs to cross the whole track.
    /// </summary>
    private float m_fRoundLogicTime = 0.0f;             // 轮次逻辑时间(轮次0~下一轮次0的时间间隔)
    private float m_fRoundFadeTime = 0.0f;              // 轮次渐显时间(轨判球显示到轨判球消失时间)
    /// <summary>
    /// Can be negative when Offset is smaller than the time the ball needs to travel from the track
    /// start to the check centre.
    /// </summary>
    private float m_fRoundStartTime = 0.0f;             // 轮次开始时间(小结开始~轮次0触发时间)
    private float m_fCheckBallSpeedX = 0.0f;            // 轨判球横向速度
    /// <summary>
    /// Set by OnAuOperator or ShowImmobileBall and cleared only by AuRoundOver, so one round is
    /// judged at most once; while false, arrows are ignored and no Miss is raised.
    /// </summary>
    private bool m_bRoundOpen = false;                  // 是否轮次开启
    /// <summary>
    /// One-based round number taken from the current operator; position formulas subtract one from
    /// it, so round 1 starts at m_fRoundStartTime.
    /// </summary>
    private int m_nRoundNum = 0;                        // 轮次指针

    /// <summary>
    /// The four ranges are distances along x from the check centre, filled by InitBeatRange and
    /// compared in CalBeatRank from narrowest to widest.
    /// </summary>
    private float m_fPerfectRange = 0.0f;               // 轨判温和判定范围
    private float m_fGreatRange = 0.0f;                 // 轨判完美判定范围
    private float m_fGoodRange = 0.0f;                  // 轨判优秀判定范围
    private float m_fBadRange = 0.0f;                   // 轨判一般判定范围

    //
    // Private Member
    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////
    // Yeild Return Area
    //

    protected override MatchStageBase MatchStageDetail
    {
        get { return m_AuMatchStage; }
    }

    protected override MatchMarkBase MatchMarkData
    {
        get { return m_AuMatchMark; }
    }

    /// <summary>
    /// Expose the button rects without letting callers replace them.
    /// </summary>
    public RectTransform LeftBtn { get { return m_LeftBtn; } }
    public RectTransform UpBtn { get { return m_UpBtn; } }
    public RectTransform SpaceBtn { get { return m_SpaceBtn; } }

    public void OnLeftPressed()
    {
        // Left is accepted in Round0_ImmobileBall, in Round1_ImmobileBall only when the guide is
        // on its ClickLeft step, and in Round2_Start.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_ImmobileBall 
            || (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ImmobileBall && GuideData.Instance.CurrentStep == EGuideStep.NoviceTeach_ClickLeft)
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start)
        {
            ArrowPressed(EAuditionInputType.Left);
            // In Round0 the tutorial advances on the first Left press; the behaviour report goes
            // out at most once per role, because a PlayerPrefs key built from the role id and the
            // step name is stored after it.
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_ImmobileBall)
            {
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round0_ImmobileBall"))
                {
                    PlayerBehaviourReportReq msg = new PlayerBehaviourReportReq();
                    msg.behaviourId = 44;//教学关Round0_ImmobileBall
                    GlobalFunc.SendPlayerBehavious(msg);
                    PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round0_ImmobileBall", 44);
                }
                NoviceTeachLogic.Instance.NextStep();
            }
            else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ImmobileBall)
            {
                // In Round1 Left does not advance the tutorial step; it moves the guide on to
                // ClickUp, so the step ends only after the following Up press.
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round1_ImmobileBall"))
                {
                    PlayerBehaviourReportReq msg = new PlayerBehaviourReportReq();
                    msg.behaviourId = 48;//教学关Round1_ImmobileBall
                    GlobalFunc.SendPlayerBehavious(msg);
                    PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round1_ImmobileBall", 48);
                }
                GuideData.Instance.NextStep(EGuideStep.NoviceTeach_ClickUp);
                NoviceTeachControl control = FindObjectOfType<NoviceTeachControl>();
                if (control != null)
                {
                    control.ShowGuide();
                }
            }
            // Read after the branches above, so the step may already have changed because of
            // NextStep in the Round0 branch.
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start)
            {
                NoviceTeachLogic.Instance.m_ClickNum++;
            }
        }
    }

    public void OnRightPressed()
    {
        // Right is used only in the free round, where every press is counted before being passed
        // to the round.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start)
        {
            NoviceTeachLogic.Instance.m_ClickNum++;
            ArrowPressed(EAuditionInputType.Right);
        }
    }

    public void OnUpPressed()
    {
        // The && binds tighter than ||, so this reads (Round1_ImmobileBall and guide on ClickUp)
        // or Round2_Start.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ImmobileBall && GuideData.Instance.CurrentStep == EGuideStep.NoviceTeach_ClickUp
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start
            )
        {
            ArrowPressed(EAuditionInputType.Up);
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ImmobileBall)
            {
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round1_ImmobileBall2"))
                {
                    PlayerBehaviourReportReq msg = new PlayerBehaviourReportReq();
                    msg.behaviourId = 49;//教学关Round1_ImmobileBall2
                    GlobalFunc.SendPlayerBehavious(msg);
                    PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round1_ImmobileBall2", 49);
                }
                NoviceTeachLogic.Instance.NextStep();
            }
        }
        // This sits outside the first block, but it is reached only in Round2_Start, which that
        // block also accepts, so each press there is counted once.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start)
        {
            NoviceTeachLogic.Instance.m_ClickNum++;
        }
    }

    public void OnDownPressed()
    {
        // Down is used only in the free round; the press is forwarded and counted.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start)
        {
            ArrowPressed(EAuditionInputType.Down);
        }
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start)
        {
            NoviceTeachLogic.Instance.m_ClickNum++;
        }
    }

    public void OnSpacePressed()
    {
        // Reporting happens before judging and depends only on the behaviour switch and the
        // per-role PlayerPrefs keys, not on whether a round is open.
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
        {
            if (!PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round0_ClickSpace"))
            {
                if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_ClickSpace)
                {
                    PlayerBehaviourReportReq msg = new PlayerBehaviourReportReq();
                    msg.behaviourId = 45;//45=教学关SPACE
                    GlobalFunc.SendPlayerBehavious(msg);
                }
                PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round0_ClickSpace", 45);
            }
            // The Round1 Space report is sent and its key written only while the tutorial is on
            // that step.
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ClickSpace)
            {
                if (!PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round1_ClickSpace"))
                {
                    PlayerBehaviourReportReq msg = new PlayerBehaviourReportReq();
                    msg.behaviourId = 50;//50=教学关Round1_ClickSpace
                    GlobalFunc.SendPlayerBehavious(msg);
                    PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Round1_ClickSpace", 50);
                }
            }
        }
        // Space judges the ball only in the two ClickSpace steps and in the free round.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_ClickSpace
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ClickSpace
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start
            )
        {
            // Space while no round is open, or before the ball passes m_CheckValid, does nothing,
            // so an early press neither scores nor closes the round.
            if (m_bRoundOpen)
            {
                if (m_CheckBall.localPosition.x > m_CheckValid.localPosition.x)
                {
                    m_CheckBall.gameObject.SetActive(false);
                    EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;
                    // The ball's offset is graded only after the round object reports RoundFinish;
                    // otherwise the press closes the round as a Miss.
                    if (m_AuMatchRound.RoundFinish)
                    {
                        // Positive offsets are right of the check centre and negative offsets are
                        // left of it; CalBeatRank treats both sides the same.
                        float fBallOffset = m_CheckBall.localPosition.x - m_CheckCenter.localPosition.x;
                        eBeatRank = CalBeatRank(fBallOffset);
                    }
                    AuRoundOver(eBeatRank);
                }
            }
        }

    }

    //
    // Yeild Return Area
    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////
    // Virtual Public Function Area
    //

    //
    // Virtual Public Function Area
    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////
    // Virtual Private Function Area
    //

    protected override void OnInitDance()
    {
        // Taken once before any tween moves the area; OnAuSectionEnd slides the area back to this
        // point.
        m_OpAreaOriPos = m_OperatorArea.localPosition;
    }

    /// <summary>
    /// All times here share the clock of CurrentTime and the event queue. Example: track begin x 0,
    /// centre 300, end 400, BeatD 4, BPM 120 give logic time 4, fade time 100*4/400 = 1, start time
    /// Offset - 3 and speed 100, so the ball reaches the centre exactly at Offset plus whole
    /// rounds.
    /// </summary>
    protected override void OnPrepareMatch()
    {
        // 轨道距离
        float fDisTrack = m_TrackEnd.localPosition.x - m_TrackBegin.localPosition.x;
        // 轨判中距离
        float fDisToCheck = m_CheckCenter.localPosition.x - m_TrackBegin.localPosition.x;
        // 轨判终距离
        float fDisCheck = m_TrackEnd.localPosition.x - m_CheckCenter.localPosition.x;

        // 轮次逻辑时间(轮次0~下一轮次0的时间间隔)
        m_fRoundLogicTime = 120 * m_AuMatchStage.BeatD / m_AuMatchStage.BPM;
        // 轮次渐显时间(轨判球显示到轨判球消失时间)
        m_fRoundFadeTime = fDisCheck * m_fRoundLogicTime / fDisTrack;
        // 轮次开始时间(小结开始~轮次0触发时间)
        m_fRoundStartTime = m_AuMatchStage.Offset - fDisToCheck * m_fRoundLogicTime / fDisTrack;
        // 轨判球横向速度
        m_fCheckBallSpeedX = fDisTrack / m_fRoundLogicTime;

        // 计算判定范围
        float fDisRange = m_CheckEnd.localPosition.x - m_CheckCenter.localPosition.x;
        // The judge zone reaches from the check centre to m_CheckEnd; a ball beyond that distance
        // on either side always grades as Miss.
        InitBeatRange(fDisRange);

        // 过程量——偏移时间
        float fSectionOffsetTime = 2f * m_fRoundFadeTime;
        // 过程量——中间时间
        float fCenterTime = 2f * fSectionOffsetTime;

        // Each operator is scheduled at the start of its round; with the example values, round 3
        // starts at start time + 2 * 4 = Offset + 5.
        for (int i = 0; i < m_AuMatchStage.AuOperator.Count; i++)
        {
            AuditionMatchOperator auOperator = m_AuMatchStage.AuOperator[i];
            // Operator
            float fContentTime = m_fRoundStartTime + (auOperator.OperatorRound - 1) * m_fRoundLogicTime;
            // The event fires at the moment the ball leaves the track start for this round.
            AddAuOperator(fContentTime, auOperator);

            // SectionBegin
            for (int j = 0; j < m_AuMatchStage.AuSectionBegin.Count; j++)
            {
                // A section begins four fade times before its first operator: the area slides in
                // over two fade times, then the level prompt runs for the last two. With fade 1
                // and operator time T, that is a slide at T-4 and a prompt at T-2 lasting 2.
                if (auOperator.OperatorRound == m_AuMatchStage.AuSectionBegin[j])
                {
                    float firSectiionBeginTime = fContentTime - fCenterTime;
                    AddAuSectionBegin(firSectiionBeginTime, j + 1, m_AuMatchStage.AuSectionBegin.Count, fSectionOffsetTime);
                    float firPromptTime = firSectiionBeginTime + fSectionOffsetTime;
                    // Always equals fSectionOffsetTime, because the prompt starts exactly that
                    // long before fContentTime.
                    float secPromptTime = fContentTime - firPromptTime;
                    AddAuSectionPrompt(firPromptTime, secPromptTime);
                    break;
                }
            }

            // SectionEnd
            for (int j = 0; j < m_AuMatchStage.AuSectionEnd.Count; j++)
            {
                // A section ends one whole round after its last operator starts, so the area
                // begins sliding away only once that ball has crossed the track.
                if (auOperator.OperatorRound == m_AuMatchStage.AuSectionEnd[j])
                {
                    // Section end slide reuses the same gap time as the slide in.
                    float fSectionEndTime = fContentTime + m_fRoundLogicTime;
                    AddAuSectionEnd(fSectionEndTime, fSectionOffsetTime);
                    break;
                }
            }
        }

        // Show time opens two fade times after the listed round starts; with fade 1 and round n,
        // that is start + (n-1)*logic + 2.
        for (int i = 0; i < m_AuMatchStage.AuShowTimeBegin.Count; i++)
        {
            // 情景剧开始
            float fShowOnTime = m_fRoundStartTime + (m_AuMatchStage.AuShowTimeBegin[i] - 1) * m_fRoundLogicTime + fSectionOffsetTime;
            AddAuShowTimeBegin(fShowOnTime);
        }

        // Show time closes four fade times before the end of the listed round, using n rather than
        // n-1 as the round count.
        for (int i = 0; i < m_AuMatchStage.AuShowTimeEnd.Count; i++)
        {
            // 情景剧结束
            float fShowOffTime = m_fRoundStartTime + m_AuMatchStage.AuShowTimeEnd[i] * m_fRoundLogicTime - fCenterTime;
            AddAuShowTimeEnd(fShowOffTime);
        }
    }

    /// <summary>
    /// Keyboard polling runs every update, before ball movement; the ball itself moves only in the
    /// free round and only while it is visible.
    /// </summary>
    protected override void OnDoUpdate()
    {
        CheckAuKeyboard();
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start 
            && m_CheckBall.gameObject.activeSelf)
        {
            // The position is recomputed from the clock each frame instead of adding deltas, so
            // frame drops do not make the ball drift from the beat.
            if (m_CheckBall.localPosition.x <= m_TrackEnd.localPosition.x)
            {
                // 摆动每一轮，以毫秒 -> 秒 为单位
                float fRunTime = CurrentTime - m_fRoundStartTime - (m_nRoundNum - 1) * m_fRoundLogicTime;
                // 检验区域——球横坐标
                float fCheckBallPosX = m_fCheckBallSpeedX * fRunTime;
                // Ball x = track begin x + speed * time since this round started; y and z always
                // follow the track start.
                m_CheckBall.localPosition = new Vector3(m_TrackBegin.localPosition.x + fCheckBallPosX, m_TrackBegin.localPosition.y, m_TrackBegin.localPosition.z);

                // Round逻辑
                if (m_bRoundOpen)
                {
                    // Passing m_CheckEnd with the round still open means Space was never pressed
                    // in time, so the round closes as a Miss and is not judged again.
                    if (m_CheckBall.localPosition.x > m_CheckEnd.transform.localPosition.x)
                    {
                        AuRoundOver(EMatchBeatRank.Miss);
                    }
                }

            }
            else
            {
                // Once the ball passes the track end, both it and its trace stay hidden until the
                // next operator event shows the ball again.
                m_CheckBall.gameObject.SetActive(false);//m_CheckBall停住后隐藏
                m_CheckTrace.gameObject.SetActive(false);//m_CheckTrace停住后隐藏
            }
        }
    }

    /// <summary>
    /// Covers the scripted MoveBall steps, where the ball moves at a fixed 100 units per second
    /// instead of following the beat clock.
    /// </summary>
    protected override void OnTemporaryUpdate()
    {
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_MoveBall
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_MoveBall)
        {
            // Example: from x 0 to a centre at 300, the ball needs about 3 seconds of frames
            // before the step advances.
            if (m_CheckBall.localPosition.x < m_CheckCenter.localPosition.x)
            {
                m_CheckBall.localPosition = new Vector3(m_CheckBall.localPosition.x + Time.deltaTime * 100, m_CheckBall.localPosition.y, m_CheckBall.localPosition.z);

            }
            else
            {
                // The ball is snapped to the centre, because the last frame's step can overshoot
                // it by up to one frame's movement.
                NoviceTeachLogic.Instance.NextStep();
                m_CheckBall.localPosition = m_CheckCenter.localPosition;
            }
        }

    }
    //
    // Virtual Private Function Area
    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////
    // Private Function Area
    //

    // TEST CODE
    private void CheckAuKeyboard()
    {
        // Keys are routed through the same handlers as the on-screen buttons, so step gating and
        // click counting match for both inputs.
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

    // Arrow逻辑
    private void ArrowPressed(EAuditionInputType eInputKey)
    {
        // Space never reaches the round object here; it is judged only in OnSpacePressed.
        if (eInputKey != EAuditionInputType.Space && m_bRoundOpen)
        {
            m_AuMatchRound.HandleInput(eInputKey);
        }
    }

    // 节拍判定范围
    public void InitBeatRange(float fBeatRange)
    {
        // Example: range 50 gives ±10 Perfect, ±25 Great, ±40 Good and ±50 Bad.
        m_fPerfectRange = fBeatRange * 0.20f;            // 温和判定范围
        m_fGreatRange = fBeatRange * 0.50f;              // 完美判定范围
        m_fGoodRange = fBeatRange * 0.80f;               // 优秀判定范围
        m_fBadRange = fBeatRange;                        // 一般判定范围
    }

    // 节拍评级
    public EMatchBeatRank CalBeatRank(float fOffset)
    {
        // Bands are checked from the narrowest outward and inclusive at their edges; with range
        // 50, offset 30 gives Good, 10 gives Perfect and -55 gives Miss.
        EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;
        if (fOffset >= -m_fPerfectRange && fOffset <= m_fPerfectRange) { eBeatRank = EMatchBeatRank.Perfect; }
        else if (fOffset >= -m_fGreatRange && fOffset <= m_fGreatRange) { eBeatRank = EMatchBeatRank.Great; }
        else if (fOffset >= -m_fGoodRange && fOffset <= m_fGoodRange) { eBeatRank = EMatchBeatRank.Good; }
        else if (fOffset >= -m_fBadRange && fOffset <= m_fBadRange) { eBeatRank = EMatchBeatRank.Bad; }
        return eBeatRank;
    }

    // 连击：完美+特效
    private EMatchBeatBonus CalPerfectBonus(int nPerfectCount)
    {
        // 连击奖励
        EMatchBeatBonus eBeatBonus = EMatchBeatBonus.None;
        // Example: a streak of 1 gives Lv1, 4 gives Lv3, 7 gives Lv4 and anything from 8 up gives
        // Lv5; 0 or less gives None.
        if (nPerfectCount >= 8) { eBeatBonus = EMatchBeatBonus.Lv5; }
        else if (nPerfectCount >= 5) { eBeatBonus = EMatchBeatBonus.Lv4; }
        else if (nPerfectCount >= 3) { eBeatBonus = EMatchBeatBonus.Lv3; }
        else if (nPerfectCount >= 2) { eBeatBonus = EMatchBeatBonus.Lv2; }
        else if (nPerfectCount >= 1) { eBeatBonus = EMatchBeatBonus.Lv1; }
        return eBeatBonus;
    }

    // 轮次判定
    private void AuRoundOver(EMatchBeatRank eBeatRank)
    {
        // Cleared first, so a later Space press or the ball passing m_CheckEnd in the same round
        // cannot judge it again.
        m_bRoundOpen = false;
        // The mark data takes this rank before ContinuousPCount is read below, so the bonus and
        // rank display use the count after this hit.
        m_AuMatchMark.HandleAuRound(eBeatRank);

        // The trace marks where the ball was stopped; a Miss leaves no trace.
        if (eBeatRank != EMatchBeatRank.Miss)
        {
            m_CheckTrace.localPosition = m_CheckBall.localPosition;
            m_CheckTrace.gameObject.SetActive(true);
        }

        // Only Perfect gets a bonus sound and passes the streak count to the rank display; every
        // other rank passes 0.
        if (eBeatRank == EMatchBeatRank.Perfect)
        {
            EMatchBeatBonus eMatchBonus = CalPerfectBonus(m_AuMatchMark.ContinuousPCount);
            m_AuMatchSound.PerfectBonusSound(eMatchBonus);
            m_AuMatchRank.RoundFinishRank(eBeatRank, m_AuMatchMark.ContinuousPCount);
        }
        else
        {
            m_AuMatchSound.RoundFinishSound(eBeatRank);
            m_AuMatchRank.RoundFinishRank(eBeatRank, 0);
        }
        UpdateMarkInfo();

        // After sound, rank and score are updated, the round object is told the result.
        m_AuMatchRound.FinishRound(eBeatRank);

        // In the free round the player animation reacts to the rank; in the two ClickSpace steps
        // the judged press advances the tutorial.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Start)
            UpdatePlayerAni(eBeatRank);
        else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_ClickSpace ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_ClickSpace)
        {
            NoviceTeachLogic.Instance.NextStep();
        }
    }

    // 情景剧运行
    private void AddAuSectionBegin(float fTime, int nSectionNum, int nSectionCount, float fGapTime)
    {
        // Parameters are pushed in the order OnAuSectionBegin reads them by index: section number,
        // section count, slide time.
        TimeEventElement elemEvent = new TimeEventElement(fTime, new TimeEventHandler(OnAuSectionBegin));
        elemEvent.PushParam(nSectionNum);
        elemEvent.PushParam(nSectionCount);
        elemEvent.PushParam(fGapTime);
        AddMatchEvent(elemEvent);
    }

    // 情景剧提示
    private void AddAuSectionPrompt(float fTime, float fLevelTime)
    {
        TimeEventElement elemEvent = new TimeEventElement(fTime, new TimeEventHandler(OnAuSectionPrompt));
        elemEvent.PushParam(fLevelTime);
        AddMatchEvent(elemEvent);
    }

    // 情景剧结束
    private void AddAuSectionEnd(float fTime, float fGapTime)
    {
        TimeEventElement elemEvent = new TimeEventElement(fTime, new TimeEventHandler(OnAuSectionEnd));
        elemEvent.PushParam(fGapTime);
        AddMatchEvent(elemEvent);
    }

    // 情景剧时间开始
    private void AddAuShowTimeBegin(float fTime)
    {
        TimeEventElement elemEvent = new TimeEventElement(fTime, new TimeEventHandler(OnAuShowTimeBegin));
        AddMatchEvent(elemEvent);
    }

    // 情景剧时间结束
    private void AddAuShowTimeEnd(float fTime)
    {
        TimeEventElement elemEvent = new TimeEventElement(fTime, new TimeEventHandler(OnAuShowTimeEnd));
        AddMatchEvent(elemEvent);
    }

    // 节拍逻辑
    private void AddAuOperator(float fTime, AuditionMatchOperator auOperator)
    {
        TimeEventElement elemEvent = new TimeEventElement(fTime, new TimeEventHandler(OnAuOperator));
        elemEvent.PushParam(auOperator);
        AddMatchEvent(elemEvent);
    }

    // Itween_情景剧运行
    private void OnAuSectionBegin(TimeEventElement timeEventElem)
    {
        // Casts must match the pushed types; the section number counts from 1 because
        // OnPrepareMatch passes j + 1.
        int nSectionNum = (int)timeEventElem.EventParam[0];
        int nSectionCount = (int)timeEventElem.EventParam[1];
        UpdateSectionInfo(nSectionNum, nSectionCount);

        // Scale is reset before tweening, so each section's ping-pong always runs between 1 and
        // 0.1 on x, with each leg one tenth of a round.
        m_CheckCenter.localScale = Vector3.one;
        Vector3 vScale = m_CheckCenter.localScale;
        vScale.x = 0.1f;
        TweenScale.Tween(m_CheckCenter.gameObject, vScale, EaseType.Linear, LoopType.Pingpong, m_fRoundLogicTime / 10, null);

        float fOverTime = (float)timeEventElem.EventParam[2];
        // The slide lasts two fade times and ends as the level prompt is scheduled to start.
        TweenPosition.Tween(m_OperatorArea.gameObject, m_WorkPos.localPosition, true, EaseType.Linear, LoopType.None, fOverTime, null);
    }

    // Itween_情景剧提升
    private void OnAuSectionPrompt(TimeEventElement timeEventElem)
    {
        float fLevelTime = (float)timeEventElem.EventParam[0];
        m_AuMatchPrompt.PromptLevel(fLevelTime);
    }

    // Itween_情景剧结束
    private void OnAuSectionEnd(TimeEventElement timeEventElem)
    {
        // The prompt and the last trace are cleared before the area slides back to the position
        // taken at start or set by SetOperatorAreaPos.
        m_AuMatchPrompt.DeactivePrompt();

        m_CheckTrace.gameObject.SetActive(false);
        float fhideTime = (float)timeEventElem.EventParam[0];
        TweenPosition.Tween(m_OperatorArea.gameObject, m_OpAreaOriPos, true, EaseType.Linear, LoopType.None, fhideTime, null);
    }

    // 情景剧时间开始
    private void OnAuShowTimeBegin(TimeEventElement timeEventElem)
    {
        m_ShowTime.gameObject.SetActive(true);
        MSceneBehaviour.Current.OnBeginShowTime();
        PlayShowTimeClip();
        // The text fades to alpha 0 over 3, and then OnAuShowTimeFade hides it and restores alpha
        // 1, so the next show time starts opaque.
        TweenAlpha.Tween(m_ShowTime.gameObject, 0f, EaseType.Linear, LoopType.None, 3, OnAuShowTimeFade);
    }

    private void OnAuShowTimeFade()
    {
        m_ShowTime.gameObject.SetActive(false);
        // Color is a struct, so the copy is edited and written back to apply the alpha.
        Color color = m_ShowTime.color;
        color.a = 1f;
        m_ShowTime.color = color;
    }

    // 情景剧时间结束
    private void OnAuShowTimeEnd(TimeEventElement timeEventElem)
    {
        MSceneBehaviour.Current.OnEndShowTime();
    }

    // 节拍逻辑
    private void OnAuOperator(TimeEventElement timeEventElem)
    {
        AuditionMatchOperator auOperator = (AuditionMatchOperator)timeEventElem.EventParam[0];

        // Round number is set before fRunTime is computed, because the formula below depends on
        // it.
        m_nRoundNum = auOperator.OperatorRound;                                           // 当前轮次号
        // An operator with no balls still shows the moving ball but opens no round, so nothing is
        // judged and no Miss is raised for it.
        m_bRoundOpen = (auOperator.OperatorBalls.Count > 0) ? true : false;               // 是否开启轮次
        // If the event fires a little late, fRunTime is slightly above 0 and the ball appears
        // where it should be by now, not at the track start.
        float fRunTime = CurrentTime - m_fRoundStartTime - (m_nRoundNum - 1) * m_fRoundLogicTime;
        float fCheckBallPosX = m_fCheckBallSpeedX * fRunTime;

        m_CheckBall.localPosition = new Vector3(m_TrackBegin.localPosition.x + fCheckBallPosX, m_TrackBegin.localPosition.y, m_TrackBegin.localPosition.z);
        m_CheckBall.gameObject.SetActive(true);
        m_CheckTrace.gameObject.SetActive(false);

        if (m_bRoundOpen)
        {
            // The prompt level and the round object are set up only for operators that open a
            // round.
            m_AuMatchPrompt.ChangeLevel(auOperator.OperatorBalls.Count);
            m_AuMatchRound.InitRound(auOperator);
        }
    }

    //不可移动的球
    public void ShowImmobileBall(AuditionMatchOperator auOperator)
    {
        // Opens a round without any timed event; the ranges are set here as well, so CalBeatRank
        // has them when Space is judged.
        m_bRoundOpen = true;
        float fDisRange = m_CheckEnd.localPosition.x - m_CheckCenter.localPosition.x;  // 节拍判定范围
        InitBeatRange(fDisRange);
        // The ball starts at the track start; OnTemporaryUpdate later moves it to the centre in
        // the MoveBall steps.
        m_CheckBall.localPosition = m_TrackBegin.localPosition;
        m_CheckBall.gameObject.SetActive(true);
        m_CheckTrace.gameObject.SetActive(false);
        m_AuMatchRound.InitRound(auOperator);
    }

    //
    // Private Function Area
    //////////////////////////////////////////////////////////////////////////

    //////////////////////////////////////////////////////////////////////////
    // GM Command
    //
    // GM指令
    public void SetOperatorAreaPos(Vector2 pos)
    {
        // The new local position is taken again as the origin, so later section-end slides return
        // the area to this place rather than to the one saved in OnInitDance.
        m_OperatorArea.anchoredPosition = pos;
        m_OpAreaOriPos = m_OperatorArea.localPosition;
    }

    //
    // GM Command
    //////////////////////////////////////////////////////////////////////////
}
