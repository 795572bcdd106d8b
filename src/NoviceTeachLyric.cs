/*
 * Runs the lyric part of the novice tutorial on two tracks that take turns. Presses from the
 * on-screen buttons or the F and J keys go into a LyricMatchInput, which calls back ArrowPressDown
 * and ArrowPressUp; those forward each press to the track that m_bInTrackA selects. OnPrepareMatch
 * turns the stage's operator rounds into timed events, and their handlers later fire as match time
 * passes: they move the operator area, show prompts, load, open and select tracks, and toggle the
 * show-time effect. Outside free practice, OnTemporaryUpdate drives the tracks and the input from
 * private clocks rather than from match time. Ball and rank objects are pooled in queues, one per
 * type.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NoviceTeachLyric : NoviceTeachMatchBase
{
    [SerializeField]
    private RectTransform m_OperatorArea;
    [SerializeField]
    private Transform m_WorkPos;
    [SerializeField]
    private UnityEngine.UI.Image m_ShowTime;
    [SerializeField]
    private NoviceTeachLyricTrack m_LyricMatchTrackA;
    [SerializeField]
    private NoviceTeachLyricTrack m_LyricMatchTrackB;
    [SerializeField]
    private LyricMatchSound m_LyricMatchSound;
    [SerializeField]
    private LyricMatchPrompt m_LyricMatchPrompt;

    [SerializeField]
    private Transform m_LyricElemCache;
    [SerializeField]
    private Transform m_LyricRankRoot;
    [SerializeField]
    private Transform m_LyricRankCache;

    [SerializeField]
    private GameObject[] m_LyricElemPreb;
    [SerializeField]
    private GameObject[] m_LyricRankPreb;

    [SerializeField]
    private RectTransform m_LeftBtn;

    [SerializeField]
    private RectTransform m_RightBtn;

    protected override MatchStageBase MatchStageDetail
    {
        get { return m_LyricMatchStage; }
    }
    protected override MatchMarkBase MatchMarkData
    {
        get { return m_LyricMatchMark; }
    }
    public RectTransform LeftBtn
    {
        get { return m_LeftBtn; }
    }
    public RectTransform RightBtn
    {
        get { return m_RightBtn; }
    }

    /// <summary>
    /// Rest position of the operator area, captured in OnInitDance and SetOperatorAreaPos;
    /// section-end tweens move the area back to this spot.
    /// </summary>
    private Vector3 m_OpAreaOriPos = Vector3.zero;
    /// <summary>
    /// Selects the track that receives input. Section-begin events, track finishes in practice and
    /// OnlyShowLyricOperator set it.
    /// </summary>
    private bool m_bInTrackA;
    private float m_fLyricRoundTime;
    /// <summary>
    /// Track clock for the guided steps. OnTemporaryUpdate advances it and OnlyShowLyricOperator
    /// sets it back to 0.
    /// </summary>
    private float m_TmpElapsedTime;
    /// <summary>
    /// Input clock for the guided steps. OnTemporaryUpdate advances it and only ResetTmpStartTime
    /// sets it back to 0.
    /// </summary>
    private float m_TmpStartTime;
    private LyricMatchInput m_LyricMatchInput = new LyricMatchInput();
    private LyricMatchStage m_LyricMatchStage = new LyricMatchStage();
    private NoviceTeachLyricMark m_LyricMatchMark = new NoviceTeachLyricMark();
    /// <summary>
    /// One pool per ball type, indexed by the enum's integer value. The queues are created in
    /// OnInitDance, so the pooling methods must not run before it.
    /// </summary>
    private Queue<LyricMatchElement>[] m_LyricMatchElems = new Queue<LyricMatchElement>[6];
    /// <summary>
    /// One pool per beat rank, indexed the same way; it is also filled in OnInitDance.
    /// </summary>
    private Queue<LyricRankElement>[] m_LyricRankElems = new Queue<LyricRankElement>[5];
    public void ResetTmpStartTime()
    {
        m_TmpStartTime = 0.0f;
    }

    //用于按钮调用的接口
    public void OnLeftPressDown()
    {
        // Free practice times a press on the match clock. The listed guided steps time it on
        // m_TmpStartTime, and any other step ignores a left press. The left button counts in the
        // first one-click and one-press steps, the right button in the second ones, and both
        // buttons in the mix steps.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricPractice)
        {
            //进入处于练习状态
            m_LyricMatchInput.HandlePressDown(ELyricInputType.Left, CurrentTime);
        }
        else
        {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickReachPFirst ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPFirst ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPSecond ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPThird ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressReachPFirst ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixPressReachP)
            {
                //用于进度条
                m_LyricMatchInput.HandlePressDown(ELyricInputType.Left, m_TmpStartTime);
            }
        }
    }
    /// <summary>
    /// The release is forwarded in every step, whether or not the press was accepted.
    /// </summary>
    public void OnLeftPressUp()
    {
        m_LyricMatchInput.HandlePressUp(ELyricInputType.Left);
    }
    public void OnRightPressDown()
    {
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricPractice)
        {
            //进入处于练习状态
            m_LyricMatchInput.HandlePressDown(ELyricInputType.Right, CurrentTime);
        }
        else
        {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickReachPSecond ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPFirst ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPSecond ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPThird ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressReachPSecond ||
                NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixPressReachP)
            {
                //用于进度条
                m_LyricMatchInput.HandlePressDown(ELyricInputType.Right, m_TmpStartTime);
            }
        }
    }
    public void OnRightPressUp()
    {
        m_LyricMatchInput.HandlePressUp(ELyricInputType.Right);
    }
    //供外部调用
    public void NeedVerifyInput(bool bMixInput)
    {
        m_LyricMatchInput.ResetLyricInput(bMixInput);
    }

    /// <summary>
    /// Returns a pooled ball of the given type or instantiates a new one; types with a value of 6
    /// or more give null. Only a reused ball goes through ReinitLyricElem, because a new instance
    /// starts from its prefab.
    /// </summary>
    public LyricMatchElement CreateLyricElement(ELyricBallType eLyricBallType)
    {
        LyricMatchElement lyricBallElem = null;
        if ((int)eLyricBallType < 6)
        {
            Queue<LyricMatchElement> lyricEleQua = m_LyricMatchElems[(int)eLyricBallType];
            if (lyricEleQua.Count > 0)
            {
                lyricBallElem = lyricEleQua.Dequeue();
                lyricBallElem.ReinitLyricElem();
            }
            else
            {
                GameObject lyricElemObj = GameObject.Instantiate(m_LyricElemPreb[(int)eLyricBallType]);
                lyricBallElem = lyricElemObj.GetComponent<LyricMatchElement>();
            }
        }
        return lyricBallElem;
    }
    /// <summary>
    /// Parks the ball under the cache with zeroed local position and rotation, then queues it by
    /// its own type. That type must be below 6, or the index falls out of range.
    /// </summary>
    public void RecycleLyricElement(LyricMatchElement lyricBallElem)
    {
        lyricBallElem.transform.SetParent(m_LyricElemCache);
        lyricBallElem.transform.localPosition = Vector3.zero;
        lyricBallElem.transform.localRotation = Quaternion.identity;
        Queue<LyricMatchElement> lyricEleQue = m_LyricMatchElems[(int)lyricBallElem.LyricElemType];
        lyricEleQue.Enqueue(lyricBallElem);
    }
    /// <summary>
    /// Reused and new rank labels are both moved under the rank root as its last child, so they
    /// draw above earlier siblings. They get an identity transform and come back inactive, so the
    /// caller must activate them. Ranks of 5 or more give null.
    /// </summary>
    public LyricRankElement CreateLyricRank(EMatchBeatRank eBeatRank)
    {
        LyricRankElement rankElement = null;
        if ((int)eBeatRank < 5)
        {
            Queue<LyricRankElement> lyricRankQue = m_LyricRankElems[(int)eBeatRank];
            if (lyricRankQue.Count > 0)
            {
                rankElement = lyricRankQue.Dequeue();
            }
            else
            {
                // Only new instances are named after the rank and registered with this controller;
                // pooled ones keep both from when they were first created.
                GameObject rankElemObj = GameObject.Instantiate(m_LyricRankPreb[(int)eBeatRank]);
                rankElemObj.name = eBeatRank.ToString();
                rankElement = rankElemObj.GetComponent<LyricRankElement>();
                //把控制器给注册进去
                rankElement.RegisterLyricControl(this);
            }
            rankElement.transform.SetParent(m_LyricRankRoot);
            rankElement.transform.SetAsLastSibling();
            rankElement.transform.localPosition = Vector3.zero;
            rankElement.transform.localScale = Vector3.one;
            rankElement.transform.localRotation = Quaternion.identity;
            rankElement.gameObject.SetActive(false);
        }
        return rankElement;
    }
    /// <summary>
    /// Queued by the element's own LyricRankType, which must be below 5.
    /// </summary>
    public void RecyleLyricRank(LyricRankElement rankElement)
    {
        rankElement.transform.SetParent(m_LyricRankCache);
        rankElement.transform.localPosition = Vector3.zero;
        rankElement.transform.localRotation = Quaternion.identity;
        int nRankElemType = (int)rankElement.LyricRankType;
        Queue<LyricRankElement> lyricRankQue = m_LyricRankElems[nRankElemType];
        lyricRankQue.Enqueue(rankElement);
    }

    /// <summary>
    /// Acts only in free practice. HandleLyricRound gives the rank of the round just played, and
    /// that rank drives the player animation.
    /// </summary>
    public void LyricTrackFinish(NoviceTeachLyricTrack lyricMatchTrack)
    {
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricPractice)
        {
            // Routes later presses to the other track, which plays the next round.
            m_bInTrackA = m_LyricMatchTrackA == lyricMatchTrack ? false : true;
            EMatchBeatRank eBeatRank = m_LyricMatchMark.HandleLyricRound();
            UpdatePlayerAni(eBeatRank);
        }
    }

    public void LyricBeatSound(EMatchBeatRank eBeatRank)
    {
        //这个地方通过Major节奏判定进行调用
        m_LyricMatchSound.BeatRankSound(eBeatRank);
    }
    /// <summary>
    /// Scoring runs before UpdateMarkInfo so that the display already includes this beat.
    /// </summary>
    public void LyricBeatFinish(ELyricBallType eLyricBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        //这个地方通过Major节奏判定结束进行调用
        m_LyricMatchMark.HandleLyricBeat(eLyricBall, eBeatRank, eEndRank, nMidPerfect); //判定分数
        //显示评判信息
        UpdateMarkInfo();
    }

    //------------------------------------------Update-------------------------------------
    protected override void OnInitDance()
    {
        // Captured before any tween runs, so that section-end events have a position to return to.
        m_OpAreaOriPos = m_OperatorArea.localPosition;
        m_LyricMatchInput.RegistLyricInput(new LyricPressDown(ArrowPressDown), new LyricPressUp(ArrowPressUp));
        for (int i = 0; i < m_LyricMatchElems.Length; i++ )
        {
            m_LyricMatchElems[i] = new Queue<LyricMatchElement>();
        }
        for (int i = 0; i < m_LyricRankElems.Length; i++ )
        {
            m_LyricRankElems[i] = new Queue<LyricRankElement>();
        }
    }
    protected override void OnPrepareMatch()
    {
        // Round length in seconds, from the beats per round and the tempo. For example, BeatD 4 at
        // BPM 120 gives 60 * 4 / 120 = 2 s.
        m_fLyricRoundTime = 60 * m_LyricMatchStage.BeatD / m_LyricMatchStage.BPM;  //一轮节拍所耗费的时间
        m_LyricMatchTrackA.InitLyricTrack(m_fLyricRoundTime);
        m_LyricMatchTrackB.InitLyricTrack(m_fLyricRoundTime);
        // Track parity. It starts false, is set true at each section begin and flips after each
        // operator. Rounds therefore alternate B, A before any section and A, B, A from a
        // section's first round on.
        bool bInTrackA = false;
        float fTrackASmoothTime = m_LyricMatchTrackA.TrackSmoothTime();
        float fTrackBSmoothTime = m_LyricMatchTrackB.TrackSmoothTime();
        float fTrackAFadeTime = m_LyricMatchTrackA.TrackFadeTime();
        float fTrackBFadeTime = m_LyricMatchTrackB.TrackFadeTime();

        // With a 2 s round, the area starts moving 4 s before the section's first round and takes
        // 2 * 2 / 3 ≈ 1.33 s to arrive. The same 1.33 s is used for the move back at section end.
        float fStageSectionBeginGapTime = 2 * m_fLyricRoundTime;    //软键盘移动提前量
        float fStageSectionEndGapTime = m_fLyricRoundTime * 2 / 3;    //假面放下操作软键盘的时间

        // Prompts are TokenCount + 1 evenly spaced steps across one round. With 3 tokens and a 2 s
        // round, that is 4 prompts 0.5 s apart.
        int nPromptCount = m_LyricMatchPrompt.TokenCount + 1;
        float fPromptInter = m_fLyricRoundTime / nPromptCount;
        for (int i = 0; i < m_LyricMatchStage.LyricOperator.Count; i++) //在这个轮数进行特效提示
        {
            LyricMatchOperator lyricOperator = m_LyricMatchStage.LyricOperator[i];
            //这个LoopTime为每轮的起始时间
            float fLoopOriTime = m_LyricMatchStage.Offset + (lyricOperator.OperatorRound - 1) * m_fLyricRoundTime;
            // The track is normally chosen at the round start; a section's first round moves that
            // choice to after its prompts.
            float fOperatorTime = fLoopOriTime;
            // Every matching entry schedules a section start, so a round listed twice gets two of
            // them. j + 1 gives the section number counted from 1.
            for (int j = 0; j < m_LyricMatchStage.LyricSectionBegin.Count; j++) //对于需要下移操作软键盘的情况
            {
                if (lyricOperator.OperatorRound == m_LyricMatchStage.LyricSectionBegin[j])
                {
                    bInTrackA = true;
                    float fAddSecBeginPosTime = fLoopOriTime - fStageSectionBeginGapTime;
                    AddLyricSectionBegin(fAddSecBeginPosTime, j + 1, m_LyricMatchStage.LyricSectionBegin.Count, fStageSectionEndGapTime, bInTrackA);
                    // Example with offset 0, round 3 and a 2 s round: the round starts at 4 s and
                    // the move begins at 0 s. Prompts fire at about 1.83, 2.33, 2.83 and 3.33 s,
                    // and the track is chosen at 3.33 s, together with the last prompt.
                    float fAddLyricPromtTime = fAddSecBeginPosTime + fStageSectionEndGapTime;
                    fOperatorTime = fAddLyricPromtTime + m_fLyricRoundTime;
                    for (int nPromtEvent = 0; nPromtEvent < nPromptCount; nPromtEvent++)
                    {
                        fAddLyricPromtTime = fAddLyricPromtTime + fPromptInter;
                        AddLyricSectionPrompt(fAddLyricPromtTime, nPromtEvent);
                    }
                }
            }

            //新加的中Advance时间
            float fAdvanceTime = fLoopOriTime - m_fLyricRoundTime / 2;
            // The operator is loaded half a round before its round starts, at 3 s in the example
            // above, on the track of the current parity.
            AddLyricAdvance(fAdvanceTime, lyricOperator, bInTrackA);

            // The break means only the first matching end entry is scheduled. The return tween
            // starts one round after this round's start plus a track fade time, for example 4 + 2
            // + 0.5 = 6.5 s with a 0.5 s fade.
            for (int j = 0; j < m_LyricMatchStage.LyricSectionEnd.Count; j++)//对于需要蒙面操作软键盘的情况
            {
                if (lyricOperator.OperatorRound == m_LyricMatchStage.LyricSectionEnd[j])
                {
                    float fTrackFadeTime = bInTrackA ? fTrackBFadeTime : fTrackAFadeTime;
                    float fAddFadeTime = fLoopOriTime + m_fLyricRoundTime + fTrackFadeTime;
                    AddLyricSectionEnd(fAddFadeTime, fStageSectionEndGapTime);
                    break;
                }
            }
            // Opening is scheduled ahead of the round start by the smooth time of the track of the
            // current parity.
            float fSmoothTime = (bInTrackA == false) ? fLoopOriTime - fTrackBSmoothTime : fLoopOriTime - fTrackASmoothTime;
            AddLyricSmooth(fSmoothTime, bInTrackA);
            AddLyricTrack(fOperatorTime, bInTrackA);
            bInTrackA = !bInTrackA;
        }
        for (int i = 0; i < m_LyricMatchStage.LyricShowTimeBegin.Count; i++)
        {
            // Show time starts at the listed round's start plus the operator-area move time. For
            // round 5 with a 2 s round, that is 8 + 1.33 ≈ 9.33 s.
            float fShowTimeBegin = m_LyricMatchStage.Offset + (m_LyricMatchStage.LyricShowTimeBegin[i] - 1) * m_fLyricRoundTime + fStageSectionEndGapTime;
            AddLyricShowTimeBegin(fShowTimeBegin);
        }
        for (int i = 0; i < m_LyricMatchStage.LyricShowTimeEnd.Count; i++)
        {
            // Show time ends two rounds before the end of the listed round. For round 10 with a 2
            // s round, that is 20 - 4 = 16 s.
            float fShowTimeEnd = m_LyricMatchStage.Offset + m_LyricMatchStage.LyricShowTimeEnd[i] * m_fLyricRoundTime - fStageSectionBeginGapTime;
            AddLyricShowTimeEnd(fShowTimeEnd);
        }
    }
    protected override void OnDoUpdate()
    {
        // Keys are polled first, so presses from this frame reach the input before the input and
        // the tracks advance to CurrentTime.
        CheckLyricKeyboard();
        m_LyricMatchInput.UpdateLyricInput(CurrentTime);
        m_LyricMatchTrackA.UpdateLyricTrack(CurrentTime);
        m_LyricMatchTrackB.UpdateLyricTrack(CurrentTime);
    }

    /// <summary>
    /// F maps to the left button and J to the right. Press and release are checked separately, so
    /// both can fire in one frame.
    /// </summary>
    private void CheckLyricKeyboard()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            OnLeftPressDown();
        }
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
    private void ArrowPressDown(ELyricInputType eInputKey)
    {
        // Any press but None is forwarded on press down (a combined left-right one too); release
        // is always forwarded.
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

    //------------------------Add Event-------------------
    private void AddLyricSectionBegin(float fTime, int nSectionNum, int nSectionCount, float fGapTime, bool bInTrackA)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricSectionBegin);
        timeEventElem.PushParam(nSectionNum);
        timeEventElem.PushParam(nSectionCount);
        timeEventElem.PushParam(fGapTime);
        timeEventElem.PushParam(bInTrackA);
        AddMatchEvent(timeEventElem);
    }
    private void AddLyricSectionPrompt(float fTime, int nFadeCount)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricSectionPrompt);
        timeEventElem.PushParam(nFadeCount);
        AddMatchEvent(timeEventElem);
    }
    private void AddLyricSectionEnd(float fTime, float fGapTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricSectionEnd);
        timeEventElem.PushParam(fGapTime);
        AddMatchEvent(timeEventElem);
    }

    private void AddLyricShowTimeBegin(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricShowTimeBegin);
        AddMatchEvent(timeEventElem);
    }
    private void AddLyricShowTimeEnd(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricShowTimeEnd);
        AddMatchEvent(timeEventElem);
    }
    private void AddLyricSmooth(float fTime, bool bInTrackA)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricSmooth);
        timeEventElem.PushParam(bInTrackA);
        AddMatchEvent(timeEventElem);
    }

    private void AddLyricAdvance(float fTime, LyricMatchOperator lyricOperator, bool bInTrackA)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricAdvance);
        timeEventElem.PushParam(lyricOperator);
        timeEventElem.PushParam(bInTrackA);
        AddMatchEvent(timeEventElem);
    }
    private void AddLyricTrack(float fTime, bool bInTrackA)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnLyricTrack);
        timeEventElem.PushParam(bInTrackA);
        AddMatchEvent(timeEventElem);
    }
    //-----------------Event Handler------------------
    private void OnLyricSectionBegin(TimeEventElement timeEventElem)    //轮次软键盘开始整体移动
    {
        int nSectionNum = (int)timeEventElem.EventParam[0];
        int nSectionCount = (int)timeEventElem.EventParam[1];
        UpdateSectionInfo(nSectionNum, nSectionCount);
        float fGapTime = (float)timeEventElem.EventParam[2];
        // Moves the operator area to the work position over the gap time. From this point on,
        // presses go to the track given for the section's first round.
        TweenPosition.Tween(m_OperatorArea.gameObject, m_WorkPos.localPosition, true, EaseType.Linear, LoopType.None, fGapTime);
        m_bInTrackA = (bool)timeEventElem.EventParam[3];
    }
    private void OnLyricSectionPrompt(TimeEventElement timeEventElem)    //轮次软键盘按钮提示
    {
        int nFadeCount = (int)timeEventElem.EventParam[0];
        m_LyricMatchPrompt.ActivePrompt(nFadeCount);
    }
    private void OnLyricSectionEnd(TimeEventElement timeEventElem)    //轮次软键盘开始整体移动
    {
        float fGapTime = (float)timeEventElem.EventParam[0];
        TweenPosition.Tween(m_OperatorArea.gameObject, m_OpAreaOriPos, true, EaseType.Linear, LoopType.None, fGapTime);
    }
    private void OnLyricShowTimeBegin(TimeEventElement timeEventElem)
    {
        //开始ShowTime特效
        m_ShowTime.gameObject.SetActive(true);
        MSceneBehaviour.Current.OnBeginShowTime();
        PlayShowTimeClip();
        // Fades the banner to transparent over a duration of 3. OnLyricShowTimeFade then hides it
        // and restores full alpha, so the next show time starts opaque.
        TweenAlpha.Tween(m_ShowTime.gameObject, 0.0f, EaseType.Linear, LoopType.None, 3, OnLyricShowTimeFade);
    }
    private void OnLyricShowTimeFade()
    {
        m_ShowTime.gameObject.SetActive(false);
        Color thisTemp = m_ShowTime.color;
        thisTemp.a = 1.0f;
        m_ShowTime.color = thisTemp;
    }
    private void OnLyricShowTimeEnd(TimeEventElement timeEventElem)
    {
        //结束ShowTime特效
        MSceneBehaviour.Current.OnEndShowTime();
    }
    /// <summary>
    /// Uses the parity stored with the event rather than the current m_bInTrackA.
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
    /// Exactly one of the two tracks is selected at any time.
    /// </summary>
    private void OnLyricTrack(TimeEventElement timeEventElem)
    {
        bool bInTrackA = (bool)timeEventElem.EventParam[0];
        m_LyricMatchTrackA.ChooseLyricTrack(bInTrackA);
        m_LyricMatchTrackB.ChooseLyricTrack(!bInTrackA);
    }
    /// <summary>
    /// Re-captures the rest position after the move, so section-end tweens return the area to the
    /// new spot.
    /// </summary>
    public void SetOperatorAreaPos(Vector2 pos)
    {
        m_OperatorArea.anchoredPosition = pos;
        m_OpAreaOriPos = m_OperatorArea.localPosition;
    }
    /// <summary>
    /// Guided steps run on private clocks instead of match time. In the update and end steps, both
    /// clocks advance and both tracks and the input update. In most reach steps only the input
    /// clock and the input run, so the tracks hold still. LyricOneClickReachPFirst and
    /// LyricOneClickReachPSecond are in neither list, so during them the input clock stays frozen.
    /// </summary>
    protected override void OnTemporaryUpdate()
    {
		if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOneClickFirst ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOneClickSecond ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickEnd ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixClickFirst ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixClickSecond ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixClickThird ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickEnd ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOnePressFirst ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOnePressSecond ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressEnd ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixPress ||
            NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixPressEnd)
        {
            m_TmpElapsedTime += Time.deltaTime;
            m_LyricMatchTrackA.UpdateLyricTrack(m_TmpElapsedTime);
            m_LyricMatchTrackB.UpdateLyricTrack(m_TmpElapsedTime);

            m_TmpStartTime += Time.deltaTime;
            m_LyricMatchInput.UpdateLyricInput(m_TmpStartTime);
        }
        else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPFirst ||
           NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPSecond ||
           NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPThird ||
           NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressReachPFirst ||
           NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressReachPSecond ||
           NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixPressReachP)
        {
            m_TmpStartTime += Time.deltaTime;
            m_LyricMatchInput.UpdateLyricInput(m_TmpStartTime);
        }
        
    }
    /// <summary>
    /// Shows a single operator, built from strOperatorData, on the chosen track with a fixed 2 s
    /// round. Both tracks are closed first, the track clock restarts at 0 and the chosen track
    /// opens at time 0. m_TmpStartTime is left as it is; ResetTmpStartTime clears it.
    /// </summary>
    public void OnlyShowLyricOperator(string strOperatorData, bool bInTrackA)
    {
        m_TmpElapsedTime = 0.0f;
        m_fLyricRoundTime = 2.0f;
        m_LyricMatchTrackA.InitLyricTrack(m_fLyricRoundTime);
        m_LyricMatchTrackB.InitLyricTrack(m_fLyricRoundTime);
        m_LyricMatchTrackA.CloseLysicTrack();
        m_LyricMatchTrackB.CloseLysicTrack();

        m_bInTrackA = bInTrackA;
        m_LyricMatchTrackA.ChooseLyricTrack(bInTrackA);
        m_LyricMatchTrackB.ChooseLyricTrack(!bInTrackA);
        LyricMatchOperator lyricOperator = m_LyricMatchStage.BuildLyricOperator(0, strOperatorData);

        if (bInTrackA)
        {
            m_LyricMatchTrackA.ResetLyricTrack(lyricOperator);
            m_LyricMatchTrackA.OpenLyricTrack(m_TmpElapsedTime, m_TmpElapsedTime);
        } 
        else
        {
            m_LyricMatchTrackB.ResetLyricTrack(lyricOperator);
            m_LyricMatchTrackB.OpenLyricTrack(m_TmpElapsedTime, m_TmpElapsedTime);
        }
    }
}
