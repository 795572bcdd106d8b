/*
 * Drives a four-track rhythm match. From the stage's BPM, beat count, offset, and its round, pulse
 * and section tables, it computes times and queues timed events on the base match class. Those
 * events slide the operator area in and out, start countdown prompts, restore tracks, hand notes
 * to the matching track and switch show-time effects. Each frame it feeds the D, C, K and M keys
 * to the tracks, advances them to CurrentTime and, once a round's worth of time has built up, has
 * the mark object close the round. Tracks report judged notes back through BeatupBeatFinish and
 * BeatupBeatRank. OnPrepareOperator uses the round, pulse, fade and cost times that OnPrepareMatch
 * sets.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BeatupMatchControl : MatchControlBase
{
    #region UnitySerializeField
    [SerializeField]
    private Transform m_OperatorArea;
    [SerializeField]
    private Transform m_WorkPos;
    [SerializeField]
    private Image m_ShowTime;
    [SerializeField]
    private BeatupMatchTrack m_BeatupMatchTrackLT;
    [SerializeField]
    private BeatupMatchTrack m_BeatupMatchTrackLB;
    [SerializeField]
    private BeatupMatchTrack m_BeatupMatchTrackRT;
    [SerializeField]
    private BeatupMatchTrack m_BeatupMatchTrackRB;

    [SerializeField]
    private BeatupMatchSound m_BeatupMatchSound;
    [SerializeField]
    private BeatupMatchRank m_BeatupMatchRankLeft;
    [SerializeField]
    private BeatupMatchRank m_BeatupMatchRankRight;
    [SerializeField]
    private ParticleSystem m_WillShowTimeSfx;

    [SerializeField]
    private BeatupMatchPrompt m_BeatupMatchPrompt;
    #endregion

    #region PrivateMember
    /// <summary>
    /// Anchored position the operator area slides back to at each section end; captured in
    /// OnInitDance.
    /// </summary>
    private Vector3 m_OpAreaOriPos = Vector3.zero;
    private BeatupMatchStage m_BeatupMatchStage = new BeatupMatchStage();
    private BeatupMatchMark m_BeatupMatchMark = new BeatupMatchMark();
    private List<BeatupMatchElement>[] m_BeatupMatchElems = new List<BeatupMatchElement>[9];
    /// <summary>
    /// Seconds per round, 60 * BeatD / BPM; most event times below are counted in this unit.
    /// </summary>
    private float m_fBeatupRoundTime;
    /// <summary>
    /// Time built up toward the next round close in OnDoUpdate; the remainder carries over after
    /// each close.
    /// </summary>
    private float m_fBeatupMarkTime;
    /// <summary>
    /// Seconds per pulse: the round time split into BeatupRoundPulse equal steps.
    /// </summary>
    private float m_fBeatupPulseTime;
    /// <summary>
    /// Largest fade time of the four tracks; added to show-time-begin and section-end times.
    /// </summary>
    private float m_fBeatupFadeTime;
    /// <summary>
    /// Time of pulse zero of round one, which is Offset minus one round, so round r, pulse p falls
    /// ((r-1)*RoundPulse+p) pulses after it.
    /// </summary>
    private float m_fRoundStartTime;
    // 识别开始相关参数
    private float m_fBeginCostTime;
    /// <summary>
    /// Half a round; the length of the operator-area slide and of the countdown prompt.
    /// </summary>
    private float m_fMoveCostTime;
    // 当前轮次
    private int m_nCurrentSectionNum;
	#endregion

	#region PropertyNDelegate
    public float PulseInterval
    {
        get { return m_fBeatupPulseTime; }
    }
    protected override MatchStageBase MatchStageDetail
    {
        get
        {
            return m_BeatupMatchStage;
        }
    }
    protected override MatchMarkBase MatchMarkData
    {
        get
        {
            return m_BeatupMatchMark;
        }
    }
    #endregion

    #region PublicMethod
    public void BeatupBeatSound(EMatchBeatRank eBeatRank)
    {
        m_BeatupMatchSound.BeatRankSound(eBeatRank);
    }

    /// <summary>
    /// Routes the rank popup by track side: the two L tracks use the left panel and the two R
    /// tracks the right; any other track shows nothing.
    /// </summary>
    public void BeatupBeatRank(BeatupMatchTrack beatupTrack, EMatchBeatRank eBeatRank)
    {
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
    /// Scores one finished note through the mark object, hands that single round entry to the main
    /// player's auto-emoji if one exists, then refreshes the shown mark.
    /// </summary>
    public void BeatupBeatFinish(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank,int nMidPerfect)
    {
		Protocols.BeatupModeRoundInfo _roundInfo = m_BeatupMatchMark.HandleBeatupBeat(eBeatupElem, eBeatRank, eEndRank,nMidPerfect);
        MatchAutoEmoji autoEmoji = GetAutoExpression(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (autoEmoji != null)
        {
            autoEmoji.CollectBeatRank(new List<Protocols.ModeRoundInfo>() { _roundInfo }, GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        }
        UpdateMarkInfo();
    }

    /// <summary>
    /// “即将开启超级舞局”
    /// </summary>
    /// <returns></returns>
    public bool IsGoingToShowTime()
    {
        // True only when the next show-time start round falls after the current section's first
        // round and the current section is the last or the next section starts later. Example:
        // sections at rounds 1, 9, 17 and show time at 12. In section 2 (round 9) the first later
        // show time is 12 and 17 > 12, so true. In section 1, 12 is found but 9 is not above 12,
        // so false.
        int nNextSectionRound = 0;
        if (m_nCurrentSectionNum < 1)
        {
            return false;
        }
        // 获得下个超级舞局开始的节奏圈数
        for (int i = 0; i < m_BeatupMatchStage.BeatupShowTimeBegin.Count; i++)
        {
            // The first entry in list order that is greater than the current section's start round
            // is taken as the next show time.
            if (m_BeatupMatchStage.BeatupSectionBegin[m_nCurrentSectionNum - 1] < m_BeatupMatchStage.BeatupShowTimeBegin[i])
            {
                nNextSectionRound = m_BeatupMatchStage.BeatupShowTimeBegin[i];
                break;
            }
        }
        if (m_BeatupMatchStage.BeatupSectionBegin[m_nCurrentSectionNum - 1] < nNextSectionRound && nNextSectionRound > 0)
        {
            // Read as a 0-based index, m_nCurrentSectionNum points at the following section; the
            // Count test comes first so the last section never reads past the list.
            if (m_nCurrentSectionNum == m_BeatupMatchStage.BeatupSectionBegin.Count 
                || m_BeatupMatchStage.BeatupSectionBegin[m_nCurrentSectionNum] > nNextSectionRound)
            {
                return true;
            }
        }
        return false;
    }
    #endregion


    #region OverrideMethod
    protected override void OnInitDance()
    {
        // Kept so OnBeatupSectionEnd can tween the area back to where it was laid out.
        m_OpAreaOriPos = m_OperatorArea.gameObject.GetComponent<RectTransform>().anchoredPosition;
        for (int i = 0; i < m_BeatupMatchElems.Length; i++)
        {
            m_BeatupMatchElems[i] = new List<BeatupMatchElement>();
        }
    }

    protected override void OnPrepareMatch()
    {
        // Example: BPM 120 and BeatD 4 give a 2 s round; with BeatupRoundPulse 8 a pulse is 0.25
        // s, and Offset 1 puts the round start at -1 s.
        m_fBeatupRoundTime = 60 * m_BeatupMatchStage.BeatD / m_BeatupMatchStage.BPM;
        m_fBeatupPulseTime = m_fBeatupRoundTime / m_BeatupMatchStage.BeatupRoundPulse;
        float fPulseTime = m_fBeatupRoundTime;
        m_fRoundStartTime = m_BeatupMatchStage.Offset - fPulseTime;

        // Each track is set up with a full round as its time value, not the pulse time.
        m_BeatupMatchTrackLT.InitBeatupTrack(fPulseTime);
        m_BeatupMatchTrackLB.InitBeatupTrack(fPulseTime);
        m_BeatupMatchTrackRT.InitBeatupTrack(fPulseTime);
        m_BeatupMatchTrackRB.InitBeatupTrack(fPulseTime);

        m_fBeatupFadeTime = CalculateFadeTime();
        m_fBeginCostTime = m_fBeatupRoundTime;
        m_fMoveCostTime = m_fBeatupRoundTime / 2f;

        // Using the example above with a fade of 0.5: a show time beginning at round 12 fires at
        // 11*2 + 1 + 0.5 + 1 = 24.5 s, and one ending at round 16 fires at 16*2 - 1 - 2 = 29 s.
        for (int i = 0; i < m_BeatupMatchStage.BeatupShowTimeBegin.Count; i++)
        {
            float fTime = (m_BeatupMatchStage.BeatupShowTimeBegin[i] - 1) * m_fBeatupRoundTime 
                + m_BeatupMatchStage.Offset + m_fBeatupFadeTime + m_fMoveCostTime;
            AddBeatupShowTimeBegin(fTime);
        }
        for (int i = 0; i < m_BeatupMatchStage.BeatupShowTimeEnd.Count; i++)
        {
            float fTime = m_BeatupMatchStage.BeatupShowTimeEnd[i] * m_fBeatupRoundTime + m_fRoundStartTime - m_fBeginCostTime;
            AddBeatupShowTimeEnd(fTime);
        }
    }

    protected override void OnPrepareOperator()
    {
        // Three events are queued per section: track restore one pulse before the section's first
        // round, the begin event one round earlier, and the prompt half a round after begin. With
        // 2 s rounds, 0.25 s pulses and a round start of -1, a section at round 5 restores at 4*2
        // - 1 - 0.25 = 6.75 s, begins at 4.75 s and prompts at 5.75 s.
        for (int i = 0; i < m_BeatupMatchStage.BeatupSectionBegin.Count; i++)
        {
            float fSectionRestoreTime = (m_BeatupMatchStage.BeatupSectionBegin[i] - 1) * m_fBeatupRoundTime
                + m_fRoundStartTime - PulseInterval;
            AddBeatupSectionRestore(fSectionRestoreTime);

            float fSectionBeginTime = fSectionRestoreTime - m_fBeginCostTime;
            // Section numbers go out 1-based together with the total count; IsGoingToShowTime
            // depends on that numbering.
            AddBeatupSectionBegin(fSectionBeginTime, i + 1,
                m_BeatupMatchStage.BeatupSectionBegin.Count, m_fMoveCostTime);

            float fPromptTime = fSectionBeginTime + m_fMoveCostTime;
            AddBeatupSectionPrompt(fPromptTime);
        }

        for (int i = 0; i < m_BeatupMatchStage.BeatupOperator.Count; i++)
        {
            BeatupMatchOperator _operator = m_BeatupMatchStage.BeatupOperator[i];
            // Example: round 3, pulse 2 with 8 pulses per round is 16 + 2 = 18 pulses, so 18 *
            // 0.25 - 1 = 3.5 s.
            int roundTime = (_operator.OperatorRound - 1) * m_BeatupMatchStage.BeatupRoundPulse;
            int totalPulseCount = roundTime + _operator.OperatorPulse;
            float fTime = totalPulseCount * m_fBeatupPulseTime + m_fRoundStartTime;
            AddBeatupOperator(fTime, _operator);
        }

        for (int i = 0; i < m_BeatupMatchStage.BeatupSectionEnd.Count; i++)
        {
            // At section end the area slides back over half a round, starting at End * round +
            // Offset + fade, for example 8 * 2 + 1 + 0.5 = 17.5 s.
            float fTime = m_BeatupMatchStage.BeatupSectionEnd[i] * m_fBeatupRoundTime 
                + m_BeatupMatchStage.Offset + m_fBeatupFadeTime;
            AddBeatupSectionEnd(fTime, m_fMoveCostTime);
        }
    }

    protected override void OnDoUpdate()
    {
        // Key presses reach the tracks before the tracks advance to CurrentTime in the same frame.
        CheckBeatupKeyboard();
        m_BeatupMatchTrackLT.UpdateBeatupTrack(CurrentTime);
        m_BeatupMatchTrackLB.UpdateBeatupTrack(CurrentTime);
        m_BeatupMatchTrackRT.UpdateBeatupTrack(CurrentTime);
        m_BeatupMatchTrackRB.UpdateBeatupTrack(CurrentTime);

        // Round close runs on accumulated DeltaTime, not on CurrentTime. Subtracting instead of
        // zeroing keeps the overshoot, so 2.03 s built against a 2 s round leaves 0.03 s toward
        // the next round.
        if (m_fBeatupMarkTime >= m_fBeatupRoundTime)
        {
            m_fBeatupMarkTime -= m_fBeatupRoundTime;
            // The returned rank chooses the dance animation for the round.
            EMatchBeatRank eBestRank = m_BeatupMatchMark.HandleBeatupRound();
            UpdateDanceAni(eBestRank);
        }
        else
        {
            m_fBeatupMarkTime += DeltaTime;
        }
    }
    #endregion

    #region PrivateMethod

    private void CheckBeatupKeyboard()
    {
        // Audience clients take no input. Keys map D to LT, C to LB, K to RT and M to RB. All
        // downs are sent before all ups, so a key pressed and released in one frame reaches its
        // track as down, then up.
        if (MatchLogic.matchlogic.IsAudience)
        {
            return;
        }
        // 使用原生Input

        #region Down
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
        #endregion
        #region UP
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
        #endregion
    }

    private float CalculateFadeTime()
    {
        // Returns the largest of the four tracks' fade times, kept as a running maximum.
        float fLT = m_BeatupMatchTrackLT.TrackFadeTime();
        float fLB = m_BeatupMatchTrackLB.TrackFadeTime();
        float fRT = m_BeatupMatchTrackRT.TrackFadeTime();
	    float fRB = m_BeatupMatchTrackRB.TrackFadeTime();
        float fTemp = fLT;
        if (fTemp < fLB)
        {
            fTemp = fLB;
        }
        if (fTemp < fRT)
        {
            fTemp = fRT;
        }
        if (fTemp < fRB)
        {
            fTemp = fRB;
        }
        return fTemp;
    }

    private BeatupMatchTrack ChooseOperatorTrack(BeatupMatchOperator beatupOperator)
    {
        // Each Click/Press pair maps to one track; any other operator type leaves null, which
        // OnBeatupOperator then ignores.
        BeatupMatchTrack _matchTrack = null;
        if (beatupOperator.BeatupOpType == EBeatupOperator.LTClick
            || beatupOperator.BeatupOpType == EBeatupOperator.LTPress)
        {
            _matchTrack = m_BeatupMatchTrackLT;
        }
        else if (beatupOperator.BeatupOpType == EBeatupOperator.LBClick
            || beatupOperator.BeatupOpType == EBeatupOperator.LBPress)
        {
            _matchTrack = m_BeatupMatchTrackLB;
        }
        else if (beatupOperator.BeatupOpType == EBeatupOperator.RTClick
            || beatupOperator.BeatupOpType == EBeatupOperator.RTPress)
        {
            _matchTrack = m_BeatupMatchTrackRT;
        }
        else if (beatupOperator.BeatupOpType == EBeatupOperator.RBClick
            || beatupOperator.BeatupOpType == EBeatupOperator.RBPress)
        {
            _matchTrack = m_BeatupMatchTrackRB;
        }
        return _matchTrack;
    }

    private void AddBeatupOperator(float fTime, BeatupMatchOperator beatupOperator)
    {
        // The operator rides on the event as parameter 0 and is read back in OnBeatupOperator.
        TimeEventElement beatupOpEvent = new TimeEventElement(fTime, OnBeatupOperator);
        beatupOpEvent.PushParam(beatupOperator);
        AddMatchEvent(beatupOpEvent);
    }

    /// <summary>
    /// 舞局开始要Tween 20170217
    /// </summary>
    /// <param name="fTime"></param>
    private void AddBeatupSectionBegin(float fTime,int nSectionNum, 
        int nSectionCount, float fGapTime)
    {
        // Parameters are pushed in the order OnBeatupSectionBegin reads them: section number at
        // index 0, count at 1, gap time at 2. The unboxing casts there throw if this order or the
        // boxed types change.
        TimeEventElement beatupSectionEvent = new TimeEventElement(fTime, OnBeatupSectionBegin);
        beatupSectionEvent.PushParam(nSectionNum);
        beatupSectionEvent.PushParam(nSectionCount);
        beatupSectionEvent.PushParam(fGapTime);
        AddMatchEvent(beatupSectionEvent);
    }

    private void AddBeatupSectionPrompt(float fTime)
    {
        TimeEventElement beatupSectionEvent = new TimeEventElement(fTime, OnBeatupSectionPrompt);
        AddMatchEvent(beatupSectionEvent);
    }

    private void AddBeatupSectionEnd(float fTime, float fGapTime)
    {
        TimeEventElement beatupSectionEvent = new TimeEventElement(fTime, OnBeatupSectionEnd);
        // Read back as a float from index 0 in OnBeatupSectionEnd.
        beatupSectionEvent.PushParam(fGapTime);
        AddMatchEvent(beatupSectionEvent);
    }

    private void AddBeatupSectionRestore(float fTime)
    {
        TimeEventElement beatupSectionEvent = new TimeEventElement(fTime, OnBeatupSectionRestore);
        AddMatchEvent(beatupSectionEvent);
    }

	private void AddBeatupShowTimeBegin(float fTime)
    {
        TimeEventElement beatupShowTimeEvent = new TimeEventElement(fTime, OnBeatupShowTimeBegin);
        AddMatchEvent(beatupShowTimeEvent);
    }

	private void AddBeatupShowTimeEnd(float fTime)
    {
        TimeEventElement beatupShowTimeEvent = new TimeEventElement(fTime, OnBeatupShowTimeEnd);
        AddMatchEvent(beatupShowTimeEvent);
    }

    private void OnBeatupOperator(TimeEventElement timeEventElem)
    {
        BeatupMatchOperator matchOp = (BeatupMatchOperator)timeEventElem.EventParam[0];
        BeatupMatchTrack beatupTrack = ChooseOperatorTrack(matchOp);
        if (beatupTrack != null)
        {
            // The track gets the scheduled event time, not the current frame time.
            beatupTrack.HandleBeatupOperator(timeEventElem.EventTime, matchOp);
        }
    }

    private void OnBeatupSectionBegin(TimeEventElement timeEventElem)
    {
        int nSectionNum = (int)timeEventElem.EventParam[0];
        // Stored first so that IsGoingToShowTime below sees this section.
        m_nCurrentSectionNum = nSectionNum;
        int nSectionCount = (int)timeEventElem.EventParam[1];
        UpdateSectionInfo(nSectionNum,nSectionCount);
        float fGapTime = (float)timeEventElem.EventParam[2];
        m_BeatupMatchPrompt.ActivePrompt(fGapTime);

        if (!MatchLogic.matchlogic.IsAudience)
        {
            // Only players slide the operator area in; it moves to the work position over the same
            // gap the countdown prompt uses.
            TweenAnchoredPosition.Tween(m_OperatorArea.gameObject,
                m_WorkPos.gameObject.GetComponent<RectTransform>().anchoredPosition,
                EaseType.Linear, LoopType.None, fGapTime, null);
        }

        // The show-time warning effect stays on for a section only when a show time starts before
        // the next section does.
        bool ifGoingST = IsGoingToShowTime();
        if (ifGoingST)
        {
            m_WillShowTimeSfx.gameObject.SetActive(true);
            m_WillShowTimeSfx.Play();
        }
        else
        {
            m_WillShowTimeSfx.gameObject.SetActive(false);
            m_WillShowTimeSfx.Stop();
        }

        LanbetecCheatControl.Instance.ChangeSection(nSectionNum);
		EventManager.BroadcastU2UEvent<string>("U2U_LanbetecCheat_BallAreaPositionChange", "BallAreaPositionOffset", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnBeatupSectionPrompt(TimeEventElement timeEventElem)
    {
        
    }

    private void OnBeatupSectionEnd(TimeEventElement timeEventElem)
    {
        float fGapTime = (float)timeEventElem.EventParam[0];
        if (!MatchLogic.matchlogic.IsAudience)
        {
            TweenAnchoredPosition.Tween(m_OperatorArea.gameObject, m_OpAreaOriPos, EaseType.Linear, LoopType.None, fGapTime, null);
        }
    }

    private void OnBeatupSectionRestore(TimeEventElement timeEventElem)
    {
        // All four tracks are restored with the time the event was scheduled for and the actual
        // current time, which can be later.
        m_BeatupMatchTrackLT.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
        m_BeatupMatchTrackLB.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
        m_BeatupMatchTrackRT.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
        m_BeatupMatchTrackRB.RestoreBeatupTrack(timeEventElem.EventTime, CurrentTime);
    }

    private void OnBeatupShowTimeBegin(TimeEventElement timeEventElem)
    {
		// ShowTimeIndex is advanced before ShowTimeClipPlay runs.
		++ShowTimeIndex;
        m_ShowTime.gameObject.SetActive(true);

        MSceneBehaviour.Current.OnBeginShowTime();

		ShowTimeClipPlay();

        // The banner fades to alpha 0 over 3 s, and the callback then hides it.
        TweenAlpha.Tween(m_ShowTime.gameObject, 0, EaseType.Linear, LoopType.None, 3, OnBeatupShowTimeFade);
    }

    private void OnBeatupShowTimeFade()
    {
        m_ShowTime.gameObject.SetActive(false);
        // Alpha returns to 1 after hiding, so the next show time starts with the banner fully
        // opaque.
        Color color = m_ShowTime.color;
        color.a = 1f;
        m_ShowTime.color = color;
    }

    private void OnBeatupShowTimeEnd(TimeEventElement timeEventElem)
    {
        MSceneBehaviour.Current.OnEndShowTime();
    }
    #endregion
}
