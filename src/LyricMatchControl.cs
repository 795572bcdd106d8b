/*
 * Drives the two-track lyric (karaoke) mode. At prepare time it turns the stage's rounds, section
 * markers and show-time markers into timed events queued through AddMatchEvent. When those events
 * fire, they load, open and switch between track A and track B, slide the operator area in and
 * out, and toggle the show-time visuals. On each update it polls F and J, lets LyricMatchInput
 * pair or release presses, and forwards them to the track that m_bInTrackA selects. Tracks report
 * finished balls and rounds back here, and LyricMatchMark scores them; the ball and rank pools are
 * created in OnInitDance, which must run before any create or recycle call.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class LyricMatchControl : MatchControlBase
{
    [SerializeField] private Transform m_OperatorArea;
    [SerializeField] private Transform m_WorkPos;
    [SerializeField] private Image m_ShowTime;

    [SerializeField] private LyricMatchTrack m_LyricMatchTrackA;
    [SerializeField] private LyricMatchTrack m_LyricMatchTrackB;
    [SerializeField] private LyricMatchSound m_LyricMatchSound;
    [SerializeField] private LyricMatchPrompt m_LyricMatchPrompt;
    [SerializeField] private Transform m_LyricElemCache;
    [SerializeField] private Transform m_LyricRankRoot;
    [SerializeField] private Transform m_LyricRankCache;
    [SerializeField] private GameObject[] m_LyricElemPreb;
    [SerializeField] private GameObject[] m_LyricRankPreb;
    [SerializeField] private ParticleSystem[] m_WillShowTimeSfx;

    /// <summary>
    /// Local position of the operator area, recorded in OnInitDance; OnLyricSectionEnd tweens the
    /// area back to it.
    /// </summary>
    private Vector3 m_OpAreaOriPos = Vector3.zero;
    /// <summary>
    /// Selects which track receives forwarded presses; section begin events set it, and
    /// LyricTrackFinish flips it to the track that did not just finish.
    /// </summary>
    private bool m_bInTrackA = false;
    /// <summary>
    /// Length of one round in seconds, computed in OnPrepareMatch; the section lead-in and the
    /// slide time are both derived from it.
    /// </summary>
    private float m_fLyricRoundTime = 0.0f;
    private float m_fBeginCostTime = 0.0f;
    private float m_fMoveCostTime = 0.0f;

    private LyricMatchInput m_LyricMatchInput = new LyricMatchInput();
    private LyricMatchStage m_LyricMatchStage = new LyricMatchStage();
    private LyricMatchMark m_LyricMatchMark = new LyricMatchMark();
    /// <summary>
    /// One pool per ball type, indexed by the enum's integer value; the six slots match the bound
    /// checked in CreateLyricElement, and the queues exist only after OnInitDance.
    /// </summary>
    private Queue<LyricMatchElement>[] m_LyricMatchElems = new Queue<LyricMatchElement>[6];
    /// <summary>
    /// One pool per rank, indexed by the rank's integer value; the five slots match the bound
    /// checked in CreateLyricRank.
    /// </summary>
    private Queue<LyricRankElement>[] m_LyricRankElems = new Queue<LyricRankElement>[5];

    /// <summary>
    /// 1-based number of the section most recently begun; 0 before any section, which
    /// IsGoingToShowTime treats as never about to show time.
    /// </summary>
    private int m_nCurrentSectionNum = 0;

    protected override MatchStageBase MatchStageDetail { get { return m_LyricMatchStage; } }
    protected override MatchMarkBase MatchMarkData { get { return m_LyricMatchMark; } }

    /// <summary>
    /// Press-down entries pass the current match time so LyricMatchInput can time how long a key is
    /// held in mix mode; press-up entries need no time.
    /// </summary>
    public void OnLeftPressDown()
    {
        m_LyricMatchInput.HandlePressDown(ELyricInputType.Left, CurrentTime);
    }
    public void OnLeftPressUp()
    {
        m_LyricMatchInput.HandlePressUp(ELyricInputType.Left);
    }

    public void OnRightPressDown()
    {
        m_LyricMatchInput.HandlePressDown(ELyricInputType.Right, CurrentTime);
    }
    public void OnRightPressUp()
    {
        m_LyricMatchInput.HandlePressUp(ELyricInputType.Right);
    }

    /// <summary>
    /// Switches LyricMatchInput between passing presses straight through and waiting to pair left
    /// with right, and drops any key it was holding.
    /// </summary>
    public void NeedVerifyInput(bool bMixInput)
    {
        m_LyricMatchInput.ResetLyricInput(bMixInput);
    }

    /// <summary>
    /// Reuses a queued ball of the requested type and reinitialises it so it is detached from its
    /// old track; otherwise it instantiates the prefab at the same index. Types whose integer value
    /// is 6 or more return null.
    /// </summary>
    public LyricMatchElement CreateLyricElement(ELyricBallType eLyricBallType)
    {
        LyricMatchElement lyricBallElem = null;
        if ((int)eLyricBallType < 6)
        {
            Queue<LyricMatchElement> lyricElems = m_LyricMatchElems[(int)eLyricBallType];
            if (lyricElems.Count > 0)
            {
                lyricBallElem = lyricElems.Dequeue();
                lyricBallElem.ReinitLyricElem();
            }
            else
            {
                GameObject lyricBallObj = GameObject.Instantiate(m_LyricElemPreb[(int)eLyricBallType]);
                lyricBallElem = lyricBallObj.GetComponent<LyricMatchElement>();
            }
        }
        return lyricBallElem;
    }

    /// <summary>
    /// Parks the ball under the cache at zero offset and queues it under its own LyricElemType, so
    /// the next CreateLyricElement of that type picks it up.
    /// </summary>
    public void RecycleLyricElement(LyricMatchElement lyricBallElem)
    {
        lyricBallElem.transform.SetParent(m_LyricElemCache);
        lyricBallElem.transform.localPosition = Vector3.zero;
        lyricBallElem.transform.localRotation = Quaternion.identity;

        Queue<LyricMatchElement> lyricElems = m_LyricMatchElems[(int)lyricBallElem.LyricElemType];
        lyricElems.Enqueue(lyricBallElem);
    }

    /// <summary>
    /// Works like CreateLyricElement but for rank labels. A newly instantiated label is named after
    /// its rank and registered with this control once; a pooled one keeps its earlier registration.
    /// In both cases the label is moved to the end of the rank root, reset to zero position, unit
    /// scale and identity rotation, and returned inactive so the caller decides when to show it.
    /// Ranks of value 5 or more return null.
    /// </summary>
    public LyricRankElement CreateLyricRank(EMatchBeatRank eBeatRank)
    {
        LyricRankElement newRankElement = null;
        if ((int)eBeatRank < 5)
        {
            Queue<LyricRankElement> lyricRanks = m_LyricRankElems[(int)eBeatRank];
            if (lyricRanks.Count > 0)
            {
                newRankElement = lyricRanks.Dequeue();
            }
            else
            {
                GameObject rankObj = GameObject.Instantiate(m_LyricRankPreb[(int)eBeatRank]);
                rankObj.name = eBeatRank.ToString();
                newRankElement = rankObj.GetComponent<LyricRankElement>();
                newRankElement.RegisterLyricControl(this);
            }
            newRankElement.transform.SetParent(m_LyricRankRoot);
            newRankElement.transform.SetAsLastSibling();
            newRankElement.transform.localPosition = Vector3.zero;
            newRankElement.transform.localScale = Vector3.one;
            newRankElement.transform.localRotation = Quaternion.identity;
            newRankElement.gameObject.SetActive(false);
        }
        return newRankElement;
    }

    /// <summary>
    /// Returns a rank label to the cache and to its per-rank queue; scale is not reset here because
    /// CreateLyricRank resets it on reuse.
    /// </summary>
    public void RecyleLyricRank(LyricRankElement rankElement)
    {
        rankElement.transform.SetParent(m_LyricRankCache);
        rankElement.transform.localPosition = Vector3.zero;
        rankElement.transform.localRotation = Quaternion.identity;

        int nRankIndex = (int)rankElement.LyricRankType;
        Queue<LyricRankElement> lyricRanks = m_LyricRankElems[nRankIndex];
        lyricRanks.Enqueue(rankElement);
    }

    /// <summary>
    /// Finishing track A makes B the input target, and finishing any other track makes A the
    /// target. The mark then closes out the round's buffered balls, and the rank it returns drives
    /// the dance animation.
    /// </summary>
    public void LyricTrackFinish(LyricMatchTrack lyricMatchTrack)
    {
        m_bInTrackA = (lyricMatchTrack == m_LyricMatchTrackA) ? false : true;

        EMatchBeatRank eBeatRank = m_LyricMatchMark.HandleLyricRound();
        UpdateDanceAni(eBeatRank);
    }

    public void LyricBeatSound(EMatchBeatRank eBeatRank)
    {
        m_LyricMatchSound.BeatRankSound(eBeatRank);
    }

    /// <summary>
    /// Scores one finished ball through the mark. If the main player has an auto-expression
    /// handler, the resulting round info is passed to it, and the displayed mark is then refreshed.
    /// </summary>
    public void LyricBeatFinish(ELyricBallType eLyricBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        Protocols.KaraokeModeRoundInfo karaokeModeInfo = m_LyricMatchMark.HandleLyricBeat(eLyricBall, eBeatRank, eEndRank, nMidPerfect);

        // emoji
        var autoEmoji = GetAutoExpression(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (autoEmoji != null) autoEmoji.CollectBeatRank(new List<Protocols.ModeRoundInfo>() { karaokeModeInfo }, GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);

        UpdateMarkInfo();
    }

    /// <summary>
    /// Finds the first show-time start round greater than the current section's start round. It
    /// returns true when that round exists and either this is the last section or the next section
    /// starts later. Example: sections begin at rounds 1, 9 and 17, and show time begins at 12. In
    /// section 2 the found round is 12 and 17 &gt; 12, so the result is true. In section 3 nothing
    /// is found and the result is false.
    /// </summary>
    public bool IsGoingToShowTime()
    {
        int section = 0;
        // Section numbers are 1-based, so 0 means no section has begun yet.
        if (m_nCurrentSectionNum < 1)
        {
            return false;
        }
        for (int i = 0; i < m_LyricMatchStage.LyricShowTimeBegin.Count; ++i)
        {
            if (m_LyricMatchStage.LyricSectionBegin[m_nCurrentSectionNum - 1] < m_LyricMatchStage.LyricShowTimeBegin[i])
            {
                section = m_LyricMatchStage.LyricShowTimeBegin[i];
                break;
            }
        }
        if (m_LyricMatchStage.LyricSectionBegin[m_nCurrentSectionNum - 1] < section && section > 0)
        {
            if (m_nCurrentSectionNum == m_LyricMatchStage.LyricSectionBegin.Count || m_LyricMatchStage.LyricSectionBegin[m_nCurrentSectionNum] > section)
            {
                return true;
            }
        }
        return false;
    }

    #region Control Flow

    /// <summary>
    /// Records the operator area's home position, routes LyricMatchInput's resolved presses into
    /// ArrowPressDown and ArrowPressUp, and creates every pool queue.
    /// </summary>
    protected override void OnInitDance()
    {
        m_OpAreaOriPos = m_OperatorArea.localPosition;
        m_LyricMatchInput.RegistLyricInput(ArrowPressDown, ArrowPressUp);
        for (int i = 0; i < m_LyricMatchElems.Length; ++i)
        {
            m_LyricMatchElems[i] = new Queue<LyricMatchElement>();
        }
        for (int i = 0; i < m_LyricRankElems.Length; ++i)
        {
            m_LyricRankElems[i] = new Queue<LyricRankElement>();
        }
    }

    protected override void OnPrepareMatch()
    {
        // Round length is 60 / BPM seconds per beat times BeatD beats. Example: BPM 120 and BeatD
        // 4 give a 2 s round, a 4 s section lead-in and a slide of 2 × 2 / 3 ≈ 1.33 s.
        m_fLyricRoundTime = 60 * m_LyricMatchStage.BeatD / m_LyricMatchStage.BPM;
        m_fBeginCostTime = 2 * m_fLyricRoundTime;
        m_fMoveCostTime = m_fLyricRoundTime * 2 / 3;

        m_LyricMatchTrackA.InitLyricTrack(m_fLyricRoundTime);
        m_LyricMatchTrackB.InitLyricTrack(m_fLyricRoundTime);

        for (int i = 0; i < m_LyricMatchStage.LyricShowTimeBegin.Count; ++i)
        {
            // Show time begins one slide time into its starting round; rounds are 1-based, hence
            // the minus one.
            float eventTime = m_LyricMatchStage.Offset + (m_LyricMatchStage.LyricShowTimeBegin[i] - 1) * m_fLyricRoundTime + m_fMoveCostTime;
            AddLyricShowTimeBegin(eventTime);
        }
        for (int i = 0; i < m_LyricMatchStage.LyricShowTimeEnd.Count; ++i)
        {
            // Show time ends two rounds before the end of the listed round, the same lead-in that
            // sections use.
            float eventTime = m_LyricMatchStage.Offset + m_LyricMatchStage.LyricShowTimeEnd[i] * m_fLyricRoundTime - m_fBeginCostTime;
            AddLyricShowTimeEnd(eventTime);
        }
    }

    /// <summary>
    /// Schedules every timed event for the stage's operators in list order. bInGoing alternates the
    /// operators between the tracks, and a section-opening operator forces it to true (track A), so
    /// each section starts on A. For each operator it may add a section begin with its prompt
    /// ticks. It then adds an advance event half a round early to load the operator into its track,
    /// and possibly a section end after the round plus that track's fade time. Last come a smooth
    /// event and the track switch.
    /// </summary>
    protected override void OnPrepareOperator()
    {
        bool bInGoing = false;
        float fSmoothTimeA = m_LyricMatchTrackA.TrackSmoothTime();
        float fSmoothTimeB = m_LyricMatchTrackB.TrackSmoothTime();
        float fFadeTimeA = m_LyricMatchTrackA.TrackFadeTime();
        float fFadeTimeB = m_LyricMatchTrackB.TrackFadeTime();

        //做一些节奏的处理
        int nPromptCount = m_LyricMatchPrompt.TokenCount + 1;
        // Using one more gap than the prompt token count makes the last tick land a full round
        // after the slide ends. Example: 3 tokens and a 2 s round give 4 ticks 0.5 s apart.
        float fPromptGap = m_fLyricRoundTime / nPromptCount;

        for (int i = 0; i < m_LyricMatchStage.LyricOperator.Count; ++i)
        {
            LyricMatchOperator lyricOperator = m_LyricMatchStage.LyricOperator[i];
            // Start time of the operator's round; OperatorRound is 1-based.
            float fBeatTime = m_LyricMatchStage.Offset + (lyricOperator.OperatorRound - 1) * m_fLyricRoundTime;
            float fTrackTime = fBeatTime;//当前的出场时间
            //段落开始之前的设置
            for (int j = 0; j < m_LyricMatchStage.LyricSectionBegin.Count; ++j)
            {
                // A section-opening round schedules the slide-in two rounds before its beat and
                // the prompt ticks after the slide. It also moves this operator's track switch to
                // the last tick, which falls a third of a round before the beat (−2R + 2R/3 + R).
                if (lyricOperator.OperatorRound == m_LyricMatchStage.LyricSectionBegin[j])
                {
                    bInGoing = true;
                    float fBeginTime = fBeatTime - m_fBeginCostTime;
                    AddLyricSectionBegin(fBeginTime, j + 1, m_LyricMatchStage.LyricSectionBegin.Count, m_fMoveCostTime, bInGoing);//开始段落
                    float fPromptTime = fBeginTime + m_fMoveCostTime;
                    fTrackTime = fPromptTime + m_fLyricRoundTime;
                    for (int k = 0; k < nPromptCount; ++k)
                    {
                        fPromptTime += fPromptGap;
                        AddLyricSectionPrompt(fPromptTime, k);//段落提示间隔
                    }
                }
            }

            //预告歌词的设置
            float fAdvanceTime = fBeatTime - m_fLyricRoundTime / 2;
            AddLyricAdvance(fAdvanceTime, lyricOperator, bInGoing);//预告过渡

            //段落结束之后的设置
            for (int j = 0; j < m_LyricMatchStage.LyricSectionEnd.Count; ++j)
            {
                if (lyricOperator.OperatorRound == m_LyricMatchStage.LyricSectionEnd[j])
                {
                    // The section end waits for the fade time of the track this operator runs on.
                    float fFadeTime = !bInGoing ? fFadeTimeB : fFadeTimeA;
                    float fEndTime = fBeatTime + m_fLyricRoundTime + fFadeTime;
                    AddLyricSectionEnd(fEndTime, m_fMoveCostTime);
                    break;
                }
            }

            //运行时间的设置
            float fSmoothTime = !bInGoing ? fBeatTime - fSmoothTimeB : fBeatTime - fSmoothTimeA;
            // The smooth event fires ahead of the beat by the chosen track's smooth time.
            AddLyricSmooth(fSmoothTime, bInGoing);//时间线过渡
            AddLyricTrack(fTrackTime, bInGoing);

            //交替时间线
            bInGoing = !bInGoing;
        }
    }

    /// <summary>
    /// Both tracks advance on every update, whichever one currently takes input.
    /// </summary>
    protected override void OnDoUpdate()
    {
        CheckLyricKeyboard();
        m_LyricMatchInput.UpdateLyricInput(CurrentTime);
        m_LyricMatchTrackA.UpdateLyricTrack(CurrentTime);
        m_LyricMatchTrackB.UpdateLyricTrack(CurrentTime);
    }

    /// <summary>
    /// Audience clients get no keyboard input. F acts as left and J as right, and key-downs are
    /// checked before key-ups, so a tap within one update reaches LyricMatchInput as a down
    /// followed by an up.
    /// </summary>
    private void CheckLyricKeyboard()
    {
        if (MatchLogic.matchlogic.IsAudience)
            return;
        //check left arrow
        if (Input.GetKeyDown(KeyCode.F))
        {
            OnLeftPressDown();
        }
        //check right arrow
        if (Input.GetKeyDown(KeyCode.J))
        {
            OnRightPressDown();
        }

        if (Input.GetKeyUp(KeyCode.F))
        {
            OnLeftPressUp();
        }

        if (Input.GetKeyUp(KeyCode.J))
        {
            OnRightPressUp();
        }
    }

    /// <summary>
    /// Resolved presses go only to the active track; None is dropped on press down but still passed
    /// through on press up.
    /// </summary>
    private void ArrowPressDown(ELyricInputType eInputKey)
    {
        if (eInputKey != ELyricInputType.None)
        {
            if (m_bInTrackA)
            {
                m_LyricMatchTrackA.EnterPressDown(eInputKey);
            }
            else
            {
                m_LyricMatchTrackB.EnterPressDown(eInputKey);
            }
        }
    }

    private void ArrowPressUp(ELyricInputType eInputKey)
    {
        if (m_bInTrackA)
        {
            m_LyricMatchTrackA.EnterPressUp(eInputKey);
        }
        else
        {
            m_LyricMatchTrackB.EnterPressUp(eInputKey);
        }
    }

    #endregion

    #region Event Add

    /// <summary>
    /// Each Add method wraps its handler in a TimeEventElement at the given time. The PushParam
    /// order fixes the EventParam indices the handler reads back, so both sides must change
    /// together.
    /// </summary>
    private void AddLyricSectionBegin(float fTime, int nSectionNum, int nSectionCount, float fGapTime, bool bInTrackA)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricSectionBegin);
        lyricMatchElement.PushParam(nSectionNum);
        lyricMatchElement.PushParam(nSectionCount);
        lyricMatchElement.PushParam(fGapTime);
        lyricMatchElement.PushParam(bInTrackA);
        AddMatchEvent(lyricMatchElement);
    }

    private void AddLyricSectionPrompt(float fTime, int nFadeCount)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricSectionPrompt);
        lyricMatchElement.PushParam(nFadeCount);
        AddMatchEvent(lyricMatchElement);
    }

    private void AddLyricSectionEnd(float fTime, float fGapTime)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricSectionEnd);
        lyricMatchElement.PushParam(fGapTime);
        AddMatchEvent(lyricMatchElement);
    }

    private void AddLyricShowTimeBegin(float fTime)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricShowTimeBegin);
        AddMatchEvent(lyricMatchElement);
    }

    private void AddLyricShowTimeEnd(float fTime)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricShowTimeEnd);
        AddMatchEvent(lyricMatchElement);
    }

    private void AddLyricSmooth(float fTime, bool bInTrackA)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricSmooth);
        lyricMatchElement.PushParam(bInTrackA);
        AddMatchEvent(lyricMatchElement);
    }

    private void AddLyricAdvance(float fTime, LyricMatchOperator lyricOperator, bool bInTrackA)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricAdvance);
        lyricMatchElement.PushParam(lyricOperator);
        lyricMatchElement.PushParam(bInTrackA);
        AddMatchEvent(lyricMatchElement);
    }

    private void AddLyricTrack(float fTime, bool bInTrackA)
    {
        TimeEventElement lyricMatchElement = new TimeEventElement(fTime, OnLyricTrack);
        lyricMatchElement.PushParam(bInTrackA);
        AddMatchEvent(lyricMatchElement);
    }

    #endregion

    #region Event Method

    /// <summary>
    /// Records the section number, updates the section display and, for players only, slides the
    /// operator area to the work position over the slide time. It then selects the track chosen at
    /// scheduling. The pending-show-time effects play or stop according to IsGoingToShowTime, which
    /// depends on m_nCurrentSectionNum being set above. Finally it tells LanbetecCheatControl and
    /// U2U listeners about the new section.
    /// </summary>
    private void OnLyricSectionBegin(TimeEventElement timeEventElem)
    {
        int nSectionNum = (int)timeEventElem.EventParam[0];
        m_nCurrentSectionNum = nSectionNum;
        int nSectionCount = (int)timeEventElem.EventParam[1];
        UpdateSectionInfo(nSectionNum, nSectionCount);
        float fGapTime = (float)timeEventElem.EventParam[2];
        if (!MatchLogic.matchlogic.IsAudience)
            TweenPosition.Tween(m_OperatorArea.gameObject, m_WorkPos.localPosition, true, EaseType.Linear, LoopType.None, fGapTime);
        m_bInTrackA = (bool)timeEventElem.EventParam[3];

        bool shouldShow = IsGoingToShowTime();
        for (int i = 0; m_WillShowTimeSfx != null && i < m_WillShowTimeSfx.Length; ++i)
        {
            if (shouldShow)
            {
                m_WillShowTimeSfx[i].gameObject.SetActive(true);
                m_WillShowTimeSfx[i].Play();
            }
            else
            {
                m_WillShowTimeSfx[i].gameObject.SetActive(false);
                m_WillShowTimeSfx[i].Stop();
            }
        }
        LanbetecCheatControl.Instance.ChangeSection(nSectionNum);
        EventManager.BroadcastU2UEvent("U2U_LanbetecCheat_BallAreaPositionChange", "BallAreaPositionOffset");
    }

    private void OnLyricSectionPrompt(TimeEventElement timeEventElem)
    {
        int nFadeCount = (int)timeEventElem.EventParam[0];
        m_LyricMatchPrompt.ActivePrompt(nFadeCount);
    }

    /// <summary>
    /// Slides the operator area back to its recorded home position; audience clients never moved
    /// it, so they skip this.
    /// </summary>
    private void OnLyricSectionEnd(TimeEventElement timeEventElem)
    {
        if (!MatchLogic.matchlogic.IsAudience)
        {
            float fGapTime = (float)timeEventElem.EventParam[0];
            TweenPosition.Tween(m_OperatorArea.gameObject, m_OpAreaOriPos, true, EaseType.Linear, LoopType.None, fGapTime);
        }
    }

    /// <summary>
    /// Counts the show time, shows the banner and fades its alpha to zero over 3 s.
    /// OnLyricShowTimeFade then hides the banner and restores full alpha, so the next show time
    /// starts opaque.
    /// </summary>
    private void OnLyricShowTimeBegin(TimeEventElement timeEventElem)
    {
        ShowTimeIndex++;
        m_ShowTime.gameObject.SetActive(true);
        MSceneBehaviour.Current.OnBeginShowTime();
        ShowTimeClipPlay();
        TweenAlpha.Tween(m_ShowTime.gameObject, 0.0f, EaseType.Linear, LoopType.None, 3.0f, OnLyricShowTimeFade);
    }
    private void OnLyricShowTimeFade()
    {
        m_ShowTime.gameObject.SetActive(false);
        Color color = m_ShowTime.color;
        color.a = 1.0f;
        m_ShowTime.color = color;
    }

    private void OnLyricShowTimeEnd(TimeEventElement timeEventElem)
    {
        MSceneBehaviour.Current.OnEndShowTime();
    }

    /// <summary>
    /// Loads the operator into the track chosen at scheduling, half a round before its beat.
    /// </summary>
    private void OnLyricAdvance(TimeEventElement timeEventElem)
    {
        LyricMatchOperator lyricOperator = (LyricMatchOperator)timeEventElem.EventParam[0];
        bool bInTrackA = (bool)timeEventElem.EventParam[1];

        if (bInTrackA)
        {
            m_LyricMatchTrackA.ResetLyricTrack(lyricOperator);
        }
        else
        {
            m_LyricMatchTrackB.ResetLyricTrack(lyricOperator);
        }
    }

    /// <summary>
    /// Opens the chosen track and gives it both the event's scheduled time and the current match
    /// time.
    /// </summary>
    private void OnLyricSmooth(TimeEventElement timeEventElem)
    {
        bool bInTrackA = (bool)timeEventElem.EventParam[0];

        if (bInTrackA)
        {
            m_LyricMatchTrackA.OpenLyricTrack(timeEventElem.EventTime, CurrentTime);
        }
        else
        {
            m_LyricMatchTrackB.OpenLyricTrack(timeEventElem.EventTime, CurrentTime);
        }
    }

    /// <summary>
    /// Exactly one track is chosen: the selected one receives true and the other false.
    /// </summary>
    private void OnLyricTrack(TimeEventElement timeEventElem)
    {
        bool bInTrackA = (bool)timeEventElem.EventParam[0];

        m_LyricMatchTrackA.ChooseLyricTrack(bInTrackA);
        m_LyricMatchTrackB.ChooseLyricTrack(!bInTrackA);
    }

    #endregion
}
