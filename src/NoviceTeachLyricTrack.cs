/*
 * Runs one lyric track of the tutorial. ResetLyricTrack lays out elements from an operator list,
 * evenly spaced between m_ElemBegin and m_ElemEnd. OpenLyricTrack starts a time line that
 * UpdateLyricTrack moves at the constant x speed set by InitLyricTrack. Press and release input
 * goes to the one element currently being handled, and ReassignHandlingElem advances through the
 * list. Ranks are sounded and shown through m_LyricMatchControl, which also creates and recycles
 * elements. NoviceTeachLogic steps filter input, force Perfect ranks and advance when the line
 * reaches given elements or the track end. InitLyricTrack must run first, since the timing methods
 * divide by its speed.
 */
using UnityEngine;
using System.Collections.Generic;

// 新手教程歌词曲目
public class NoviceTeachLyricTrack : MonoBehaviour
{
    /// <summary>
    /// Owner of this track: creates and recycles elements and rank popups, plays beat sounds and is
    /// told when the track finishes.
    /// </summary>
    [SerializeField]
    private NoviceTeachLyric m_LyricMatchControl;
    /// <summary>
    /// Shown when the track is chosen; m_DeactiveBG always holds the opposite state.
    /// </summary>
    [SerializeField]
    private GameObject m_ActiveBG;
    [SerializeField]
    private GameObject m_DeactiveBG;
    /// <summary>
    /// The x gaps between TrackBegin, ElemBegin, ElemEnd and TrackEnd set the lead-in span, the
    /// element span and the tail span that the time line crosses.
    /// </summary>
    [SerializeField]
    private Transform m_TrackBegin;
    [SerializeField]
    private Transform m_TrackEnd;
    [SerializeField]
    private Transform m_ElemBegin;
    [SerializeField]
    private Transform m_ElemEnd;
    [SerializeField]
    private Transform m_ElemRoot;
    /// <summary>
    /// Only its local x is moved; its world position is what elements test for ranks and check
    /// ranges.
    /// </summary>
    [SerializeField]
    private Transform m_TimeLine;
    [SerializeField]
    private ParticleSystem m_TimeEffect;

    // 曲目是否打开
    private bool m_bTrackOpen = false;
    // 曲目元素是否有效
    private bool m_bElemValid = false;
    // 曲目打开时间
    private float m_fOpenTime = 0f;
    // 时间线速率X轴分量
    private float m_fTimeLineSpeedX = 0f;
    // 当前处理的曲目元素索引
    private int m_nTrackElemIndex = 0;
    // 当前处理的曲目元素
    private LyricMatchElement m_HandlingTrackElem = null;
    // 歌词曲目元素数组
    private List<LyricMatchElement> m_LyricTrackElems = new List<LyricMatchElement>();

    public bool TrackOpened
    {
        get { return m_bTrackOpen; }
    }

    void Awake()
    {
        // Elements get local positions copied from m_ElemBegin, and the tutorial compares them
        // with the time line's local x, so the root starts at the origin to keep those offsets
        // unshifted.
        m_ElemRoot.localPosition = Vector3.zero;
    }

    // 初始化歌词曲目
    public void InitLyricTrack(float fRoundTime)
    {
        // The line crosses the element span in fRoundTime; e.g. ElemBegin.x -300, ElemEnd.x 300
        // and 4 seconds give 150 units per second.
        float fElemAreaLength = m_ElemEnd.localPosition.x - m_ElemBegin.localPosition.x;
        m_fTimeLineSpeedX = fElemAreaLength / fRoundTime;
    }

    // 曲目准备时间
    public float TrackSmoothTime()
    {
        // Lead-in time before the line reaches the first slot; e.g. 75 units at 150 units per
        // second is 0.5 seconds.
        float fTrackLength = m_ElemBegin.localPosition.x - m_TrackBegin.localPosition.x;
        float fSmoothTime = fTrackLength / m_fTimeLineSpeedX;

        return fSmoothTime;
    }

    // 曲目收尾时间
    public float TrackFadeTime()
    {
        // Tail time from the element span's end to the track end, at the same speed.
        float fTrackLength = m_TrackEnd.localPosition.x - m_ElemEnd.localPosition.x;
        float fFadeTime = fTrackLength / m_fTimeLineSpeedX;

        return fFadeTime;
    }

    // 歌词元素结束
    public void LyricElemFinish(ELyricBallType eLyricElemType, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        m_LyricMatchControl.LyricBeatFinish(eLyricElemType, eBeatRank, eEndRank, nMidPerfect);
    }

    // 外部输入按下事件
    public void EnterPressDown(ELyricInputType eInputType)
    {
        // In the listed click steps only the expected input type gets through; in all other steps
        // any input type continues.
        if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickReachPFirst)
        {
            if(eInputType != ELyricInputType.Left)
                return;
        }
        else if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickReachPSecond)
        {
            if(eInputType != ELyricInputType.Right)
                return;
        }
        else if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPFirst
              || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPSecond
              || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPThird)
        {
            if(eInputType != ELyricInputType.LRMix)
                return;
        }

        // Input counts only while the track is open and an element is being handled that accepts
        // this input type.
        if(TrackOpened && m_HandlingTrackElem != null && m_HandlingTrackElem.PressDownValid(eInputType))
        {
            EMatchBeatRank eBeatRank = m_HandlingTrackElem.PressDownAct(eInputType, m_TimeLine.position);

            // In these reach steps the real rank is replaced with Perfect and the tutorial
            // advances; the log shows the step after advancing.
            if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickReachPFirst
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickReachPSecond
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPFirst
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPSecond
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickReachPThird
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressReachPFirst
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressReachPSecond
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixPressReachP)
            {
                eBeatRank = EMatchBeatRank.Perfect;
                NoviceTeachLogic.Instance.NextStep();
                
                GlobalFunc.Log(NoviceTeachLogic.Instance.CurrentStep.ToString());
            }

            m_LyricMatchControl.LyricBeatSound(eBeatRank);
            
            // The rank popup appears at the element's own rank position, not at the time line.
            Vector3 vRankPos = m_HandlingTrackElem.RankWorldPosition();
            LyricRankElement lyricRank = m_LyricMatchControl.CreateLyricRank(eBeatRank);
            lyricRank.EnableLyricRank(vRankPos);

            // Moves on only if the element reports HasDone after this press; otherwise it stays
            // handled and a later release is routed to it.
            ReassignHandlingElem();
        }
    }

    // 外部输入抬起事件
    public void EnterPressUp(ELyricInputType eInputType)
    {
        if(TrackOpened && m_HandlingTrackElem != null && m_HandlingTrackElem.PressUpValid(eInputType))
        {
            EMatchBeatRank eBeatRank = m_HandlingTrackElem.PressUpAct(eInputType, m_TimeLine.position);

            // Max means this release produced no rank, so sound and popup are skipped, but
            // reassignment still runs.
            if(eBeatRank != EMatchBeatRank.Max)
            {
                m_LyricMatchControl.LyricBeatSound(eBeatRank);
            
                Vector3 vRankPos = m_HandlingTrackElem.RankWorldPosition();
                LyricRankElement lyricRank = m_LyricMatchControl.CreateLyricRank(eBeatRank);
                lyricRank.EnableLyricRank(vRankPos);
            }

            ReassignHandlingElem();
        }
    }

    // 更新歌词曲目
    public void UpdateLyricTrack(float fCurrentTime)
    {
        if(TrackOpened)
        {
            float fDeltaTime = fCurrentTime - m_fOpenTime;
            float fDeltaMove = m_fTimeLineSpeedX * fDeltaTime;

            // 更新时间线位置
            Vector3 vLinePos = m_TrackBegin.localPosition;
            vLinePos.x += fDeltaMove;
            m_TimeLine.localPosition = vLinePos;

            // 处理当前元素的输入超时
            if(m_nTrackElemIndex < m_LyricTrackElems.Count)
            {
                if(m_HandlingTrackElem != null)
                {
                    EMatchBeatRank eBeatRank = m_HandlingTrackElem.TimeLineCheck(m_TimeLine.position);
                    if(eBeatRank != EMatchBeatRank.Max)
                    {
                        m_LyricMatchControl.LyricBeatSound(eBeatRank);

                        Vector3 vRankPos = m_HandlingTrackElem.RankWorldPosition();
                        LyricRankElement lyricRank = m_LyricMatchControl.CreateLyricRank(eBeatRank);
                        lyricRank.EnableLyricRank(vRankPos);
                    }
                }

                ReassignHandlingElem();
            }
            else if(m_bElemValid)
            {
                Vector3 vLinePos1 = m_TimeLine.localPosition;
                if(vLinePos1.x >= m_ElemBegin.localPosition.x + LyricMatchElement.LyricElemRange)
                {
                    m_bElemValid = false;
                    m_LyricMatchControl.LyricTrackFinish(this);
                }
            }

            // 新手判断
            if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOneClickFirst
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixClickFirst
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOnePressFirst
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixPress)
            {
                Vector3 vLinePos1 = m_TimeLine.localPosition;
                if(Mathf.Abs(vLinePos1.x - m_LyricTrackElems[0].transform.localPosition.x) <= 5f)
                {
                    m_LyricMatchControl.ResetTmpStartTime();
                    NoviceTeachLogic.Instance.NextStep();
                }
            }
            else if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOneClickSecond
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixClickSecond
               || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOnePressSecond)
            {
                Vector3 vLinePos1 = m_TimeLine.localPosition;
                if(Mathf.Abs(vLinePos1.x - m_LyricTrackElems[1].transform.localPosition.x) <= 5f)
                {
                    m_LyricMatchControl.ResetTmpStartTime();
                    NoviceTeachLogic.Instance.NextStep();
                }
            }
            else if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateMixClickThird)
            {
                Vector3 vLinePos1 = m_TimeLine.localPosition;
                if(Mathf.Abs(vLinePos1.x - m_LyricTrackElems[2].transform.localPosition.x) <= 5f)
                {
                    m_LyricMatchControl.ResetTmpStartTime();
                    NoviceTeachLogic.Instance.NextStep();
                }
            }

            // 检查曲目尾部
            Vector3 vLinePos2 = m_TimeLine.localPosition;
            // At the track end the track closes, recycling elements and hiding the line, before
            // the end steps advance; LyricMixPressEnd jumps straight to a named dialog step.
            if(vLinePos2.x >= m_TrackEnd.localPosition.x)
            {
                CloseLysicTrack();

                if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOneClickEnd
                   || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixClickEnd
                   || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricOnePressEnd)
                {
                    NoviceTeachLogic.Instance.NextStep();
                }
                else if(NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricMixPressEnd)
                {
                    NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.LyricGoodMixPressDialog4);
                }
            }
        }
    }

    // 重置歌词曲目
    public void ResetLyricTrack(LyricMatchOperator lyricOperator)
    {
        // Elements are appended to m_LyricTrackElems, which only CloseLysicTrack empties, so a
        // close is expected between resets.
        m_bElemValid = true;
        m_nTrackElemIndex = 0;
        m_HandlingTrackElem = null;

        for(int i = 0; i < lyricOperator.OperatorBalls.Count; i++)
        {
            ELyricOperatorType eOperatorType = lyricOperator.OperatorBalls[i];
            LyricMatchElement trackElem = CreateTrackBall(eOperatorType);
            // Operator types with no ball, such as PressEnd, create nothing yet still take a slot
            // in the spacing.
            if(trackElem != null)
            {
                m_LyricTrackElems.Add(trackElem);

                float fElemAreaLength = m_ElemEnd.localPosition.x - m_ElemBegin.localPosition.x;
                // Slot i sits at ElemBegin.x plus length*i/count; with 4 operators over 600 units
                // the offsets are 0, 150, 300 and 450, so no slot lands on ElemEnd.
                float fTrackDelta = fElemAreaLength * i / lyricOperator.OperatorBalls.Count;

                Vector3 vTrackPos = m_ElemBegin.localPosition;
                vTrackPos.x += fTrackDelta;

                trackElem.transform.SetParent(m_ElemRoot);
                // Each new element moves to the first sibling slot, so later elements come before
                // earlier ones in hierarchy order.
                trackElem.transform.SetAsFirstSibling();
                trackElem.transform.localPosition = vTrackPos;
                trackElem.transform.localScale = Vector3.one;
                trackElem.transform.localRotation = Quaternion.identity;

                // 按压型元素
                if(LyricMatchOperator.IsLyricPressOp(eOperatorType))
                {
                    int nEndIndex = i + 1;
                    while(nEndIndex < lyricOperator.OperatorBalls.Count)
                    {
                        if(lyricOperator.OperatorBalls[nEndIndex] == ELyricOperatorType.PressEnd)
                            break;

                        nEndIndex++;
                    }

                    int nPressDeltaLen = nEndIndex - i;
                    float fPressLen = fElemAreaLength * nPressDeltaLen / lyricOperator.OperatorBalls.Count;
                    Vector3 vPressEnd = vTrackPos;
                    vPressEnd.x += fPressLen;

                    // The tail end is converted to world space through this track's transform; the
                    // cast needs every press ball type to create a LyricElemLongPress.
                    Vector3 vPressEndPos = transform.TransformPoint(vPressEnd);
                    LyricElemLongPress pressElem = (LyricElemLongPress)trackElem;
                    pressElem.PlaceElemTail(nPressDeltaLen, vPressEndPos);

                    // Jumping to the end index lets the loop's increment step past the PressEnd,
                    // so operators inside the press create no elements.
                    i = nEndIndex;
                }
            }
        }
    }

    // 打开歌词曲目
    public void OpenLyricTrack(float fOpenTime, float fCurrentTime)
    {
        m_bTrackOpen = true;
        // UpdateLyricTrack measures elapsed time from this open time.
        m_fOpenTime = fOpenTime;

        Vector3 vLinePos = m_TrackBegin.localPosition;
        float fDeltaBegin = m_fTimeLineSpeedX * (fOpenTime - fCurrentTime);
        vLinePos.x += fDeltaBegin;
        m_TimeLine.localPosition = vLinePos;
        m_TimeLine.gameObject.SetActive(true);

        m_TimeEffect.Play();
    }

    // 选中歌词曲目
    public void ChooseLyricTrack(bool bChoosed)
    {
        m_ActiveBG.SetActive(bChoosed);
        m_DeactiveBG.SetActive(!bChoosed);
    }

    // 创建曲目点
    LyricMatchElement CreateTrackBall(ELyricOperatorType eOperatorType)
    {
        LyricMatchElement lyricElem = null;
        // Each operator type maps to the ball type of the same name; any other type returns null
        // and is never attached.
        if(eOperatorType == ELyricOperatorType.LeftClick)
        {
            lyricElem = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LeftClick);
        }
        else if(eOperatorType == ELyricOperatorType.RightClick)
        {
            lyricElem = m_LyricMatchControl.CreateLyricElement(ELyricBallType.RightClick);
        }
        else if(eOperatorType == ELyricOperatorType.LRMixClick)
        {
            lyricElem = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LRMixClick);
        }
        else if(eOperatorType == ELyricOperatorType.LeftPress)
        {
            lyricElem = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LeftPress);
        }
        else if(eOperatorType == ELyricOperatorType.RightPress)
        {
            lyricElem = m_LyricMatchControl.CreateLyricElement(ELyricBallType.RightPress);
        }
        else if(eOperatorType == ELyricOperatorType.LRMixPress)
        {
            lyricElem = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LRMixPress);
        }

        if(lyricElem != null)
            lyricElem.AttachToTrack(this);

        return lyricElem;
    }

    // 重分配当前元素
    void ReassignHandlingElem()
    {
        // A finished element is dropped and the index advanced; passing the last one finishes the
        // track once, since the handled element is then null and this branch cannot run again.
        if(m_HandlingTrackElem != null && m_HandlingTrackElem.HasDone)
        {
            m_nTrackElemIndex++;
            m_HandlingTrackElem = null;
            if(m_nTrackElemIndex >= m_LyricTrackElems.Count)
            {
                m_bElemValid = false;
                m_LyricMatchControl.LyricTrackFinish(this);
            }
        }

        // The next element becomes handled only when the line's world position is inside its check
        // range, and the owner is told whether it needs mixed input.
        if(m_HandlingTrackElem == null && m_nTrackElemIndex < m_LyricTrackElems.Count)
        {
            LyricMatchElement checkElem = m_LyricTrackElems[m_nTrackElemIndex];
            if(checkElem.InElemCheckRange(m_TimeLine.position))
            {
                m_HandlingTrackElem = checkElem;
                m_LyricMatchControl.NeedVerifyInput(m_HandlingTrackElem.IsMixInputElem());
            }
        }
    }

    // 关闭歌词曲目
    public void CloseLysicTrack()
    {
        m_bTrackOpen = false;
        m_bElemValid = false;
        m_fOpenTime = 0f;
        m_nTrackElemIndex = 0;
        m_HandlingTrackElem = null;
        // Elements are removed from the front and each is handed back to the owner for recycling.
        while(m_LyricTrackElems.Count > 0)
        {
            LyricMatchElement firstElem = m_LyricTrackElems[0];
            m_LyricTrackElems.RemoveAt(0);

            m_LyricMatchControl.RecycleLyricElement(firstElem);
        }

        m_TimeLine.gameObject.SetActive(false);
        ChooseLyricTrack(false);
    }
}
