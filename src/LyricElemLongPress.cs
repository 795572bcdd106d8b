/*
 * Implements a long-press lyric note: a ball sits at the element's origin, a tail extends along
 * local x to m_TailEnd, and the timeline moves toward larger local x. A press down, judged by its
 * distance from the ball, starts the hold. While holding, TimeLineCheck shrinks the tail mask,
 * moves the press effect, and reports a Perfect each time the timeline crosses another of the
 * m_nTailCount equal tail segments. The note closes in one of three ways: a missed start, an early
 * release, or a hold that reaches the tail end or is released near it. PlaceElemTail must run
 * before judging, because it sets the segment size.
 */
using UnityEngine;

public class LyricElemLongPress : LyricMatchElement
{
    [SerializeField]
    private Transform       m_TailEnd = null;
    [SerializeField]
    private RectTransform   m_TailMask = null;
    [SerializeField]
    private RectTransform   m_TailArea = null;

    [SerializeField]
    private GameObject m_NormalTail = null;       // 长按拖尾

    [SerializeField]
    private GameObject m_InvalidTail = null;

    [SerializeField]
    private GameObject m_NormalEnd   = null;      // 长按尾点

    [SerializeField]
    private GameObject m_InvalidEnd = null;

    [SerializeField]
    private ParticleSystem m_PressEffect = null;  // 长按开始Effect，持续播放

    [SerializeField]
    private ParticleSystem m_TailEffect = null;   // 长按成功播放，松手播放

    [SerializeField]
    private ParticleSystem m_LoveTailEffect = null;


//-------------------------------
    private bool m_bInPress = false;              // 是否正在长按中
    /// <summary>
    /// Rank of the press down, kept so it can be reported together with the end rank when the note
    /// closes.
    /// </summary>
    private EMatchBeatRank m_eDownRank = EMatchBeatRank.Miss;   // 在按下时判的评级
    /// <summary>
    /// Number of equal tail segments; this is also the mid-Perfect count reported for a completed
    /// hold.
    /// </summary>
    private int m_nTailCount = 0;
    /// <summary>
    /// Segments crossed so far during the hold, reported when the release comes early.
    /// </summary>
    private int m_nTailStep = 0;
    /// <summary>
    /// Local x of the next segment boundary that scores a mid-Perfect.
    /// </summary>
    private float m_fTailLocalX = 0;

    public LyricElemLongPress() { }

    /// <summary>
    /// Moves the tail end to the given world x and sizes the mask and tail area to that same local
    /// width, so the tail spans from the origin to the end. For example, an end at local x 400 with
    /// nTailCount 4 puts the first boundary at 100.
    /// </summary>
    public void PlaceElemTail(int nTailCount, Vector3 tailWorldPos)
    {
        m_nTailCount = nTailCount;
        // 删除可能存在于歌词 对齐时产生的位置偏移 在此纠正
        m_PressEffect.transform.localPosition = Vector3.zero;

        Vector3 tailWorldLoc = m_TailEnd.position;
        tailWorldLoc.x = tailWorldPos.x;
        m_TailEnd.position = tailWorldLoc;

        // The mask is positioned at the tail end, and its width is later reduced as the hold
        // progresses.
        Vector3 MaskWorldLoc = m_TailMask.localPosition;

        MaskWorldLoc.x = m_TailEnd.localPosition.x;
        m_TailMask.localPosition = MaskWorldLoc;

        Vector2 maskSize = m_TailMask.sizeDelta;
        maskSize.x = m_TailEnd.localPosition.x;
        m_TailMask.sizeDelta = maskSize;

        Vector2 areaSize = m_TailArea.sizeDelta;
        areaSize.x = m_TailEnd.localPosition.x;
        m_TailArea.sizeDelta = areaSize;

        m_fTailLocalX = m_TailEnd.localPosition.x / m_nTailCount;
    }

    public override void OnResetLyricElem()
    {
        m_bHasDone = false;
        m_bInPress = false;
        m_eDownRank = EMatchBeatRank.Miss;
        m_nTailCount = 0;
        m_nTailStep = 0;
        m_fTailLocalX = 0;
        ChangeBallState(true);
        ChangeBallEffect(false);
        ChangeTailState(true);
    }

    /// <summary>
    /// During a hold, the rank appears above the tail end instead of the ball; the 40 offset is in
    /// local units.
    /// </summary>
    public override Vector3 RankWorldPosition()
    {
        Vector3 elemLocalPos = m_bInPress ? m_TailEnd.localPosition : Vector3.zero;
        elemLocalPos.y += 40;       // RankMatch 已经调整到中心上方
        Vector3 elemWorldPos = base.transform.TransformPoint(elemLocalPos);
        return elemWorldPos;
    }

    /// <summary>
    /// Any input side passes this check; PressDownAct checks the side and misses on a mismatch.
    /// </summary>
    public override bool PressDownValid(ELyricInputType eInputType)
    {
        return (!m_bHasDone && !m_bInPress);
    }

    /// <summary>
    /// A release counts only during a hold and only from the side the note needs; a mixed note
    /// accepts either single side.
    /// </summary>
    public override bool PressUpValid(ELyricInputType eInputType)
    {
        bool bValidUp = false;
        if ( !m_bHasDone && m_bInPress)
        {
            if (LyricElemType == ELyricBallType.LeftPress)
            {
                if (eInputType == ELyricInputType.Left)
                {
                    bValidUp = true;
                }
            }
            else if (LyricElemType == ELyricBallType.RightPress)
            {
                if (eInputType == ELyricInputType.Right)
                {
                    bValidUp = true;
                }
            }
            else if (LyricElemType == ELyricBallType.LRMixPress)
            {
                if (eInputType == ELyricInputType.Left || eInputType == ELyricInputType.Right)
                {
                    bValidUp = true;
                }
            }
        }

        return bValidUp;
    }

    public override EMatchBeatRank PressDownAct(ELyricInputType eInputType, Vector3 timeWorldPos)
    {
        EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;
        if ( eInputType == PressDownMatchedInput() )
        {
            Vector3 timeLocalPos = base.transform.InverseTransformPoint(timeWorldPos);
            // The sign is flipped so that a timeline still short of the ball gives a positive
            // offset.
            eBeatRank = CalculateActRank(-timeLocalPos.x);
        }

        // A Miss, whether from a wrong side or from the rank, closes the note at once. Any other
        // rank starts the hold and keeps the rank for the close.
        if (eBeatRank == EMatchBeatRank.Miss)
        {
            ClosePressElem1(eBeatRank);
        }
        else
        {
            m_bInPress = true;
            m_eDownRank = eBeatRank;
            HideElemBall();
            ChangeBallEffect(true);
            m_PressEffect.Play();
        }

        return eBeatRank;
    }

    /// <summary>
    /// Relies on PressUpValid to confirm a hold is in progress. A release at or past the tail end
    /// is Perfect; within s_LyricBad before the end, CalculateActRank rates how early it was, so an
    /// end at 400 and a release at 380 rank an offset of 20. Both cases count as a complete hold
    /// with all m_nTailCount segments. Earlier releases report Miss together with the segments
    /// crossed so far.
    /// </summary>
    public override EMatchBeatRank PressUpAct(ELyricInputType eInputType, Vector3 timeWorldPos)
    {
        EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;
        Vector3 timeLocalPos = base.transform.InverseTransformPoint(timeWorldPos);

        if (timeLocalPos.x >= m_TailEnd.localPosition.x - LyricMatchElement.s_LyricBad)
        {
            if (timeLocalPos.x >= m_TailEnd.localPosition.x)
            {
                eBeatRank = EMatchBeatRank.Perfect;
            }
            else
            {
                float fOffsetBack = m_TailEnd.localPosition.x - timeLocalPos.x;
                eBeatRank = CalculateActRank(fOffsetBack);
            }
            ClosePressElem3(m_eDownRank, eBeatRank, m_nTailCount);
        }
        else
        {
            ClosePressElem2(m_eDownRank, eBeatRank, m_nTailStep);
        }

        return eBeatRank;
    }

    /// <summary>
    /// A Max result means nothing to report this update.
    /// </summary>
    public override EMatchBeatRank TimeLineCheck(Vector3 timeWorldPos)
    {
        EMatchBeatRank eBeatRank = EMatchBeatRank.Max;
        if (!m_bHasDone)
        {
            Vector3 timeLocalPos = base.transform.InverseTransformPoint(timeWorldPos);
            if ( m_bInPress )
            {
                if (timeLocalPos.x >= m_TailEnd.localPosition.x)
                {
                    eBeatRank = EMatchBeatRank.Perfect;
                    ClosePressElem3(m_eDownRank, eBeatRank, m_nTailCount);
                }
                else
                {
                    // The mask width becomes the distance still left to the end, so the visible
                    // tail shrinks toward the end as the timeline advances.
                    Vector2 maskSize = m_TailMask.sizeDelta;
                    maskSize.x = m_TailEnd.localPosition.x - timeLocalPos.x;
                    m_TailMask.sizeDelta = maskSize;

                    Vector3 effectLocalPos = m_PressEffect.transform.localPosition;
                    effectLocalPos.x = timeLocalPos.x;
                    m_PressEffect.transform.localPosition = effectLocalPos;

                    // Crosses at most one boundary per call. With an end at 400 and 4 segments,
                    // the boundaries are 100, 200 and 300, and reaching 400 takes the completion
                    // branch instead.
                    if (timeLocalPos.x >= m_fTailLocalX)
                    {
                        eBeatRank = EMatchBeatRank.Perfect;
                        ++m_nTailStep;
                        m_fTailLocalX = (m_nTailStep + 1) * m_TailEnd.localPosition.x / m_nTailCount;
                    }
                }

            }
            else if (timeLocalPos.x > LyricMatchElement.s_LyricBad)
            {
                // Without a hold, a timeline more than s_LyricBad past the ball misses the note.
                eBeatRank = EMatchBeatRank.Miss;
                ClosePressElem1(eBeatRank);
            }
        }

        return eBeatRank;
    }

    /// <summary>
    /// Also stops all three effects, so a reset leaves none of them running.
    /// </summary>
    private void ChangeTailState(bool bNormal)
    {
        m_NormalTail.SetActive(bNormal);
        m_InvalidTail.SetActive(!bNormal);
        m_NormalEnd.SetActive(bNormal);
        m_InvalidEnd.SetActive(!bNormal);
        m_PressEffect.Stop();
        m_TailEffect.Stop();
        m_LoveTailEffect.Stop();
    }

    private void HideElemTail()
    {
        m_NormalTail.SetActive(false);
        m_InvalidTail.SetActive(false);
        m_NormalEnd.SetActive(false);
        m_InvalidEnd.SetActive(false);
    }

    private ELyricInputType PressDownMatchedInput()
    {
        ELyricInputType eLyricInput = ELyricInputType.None;
        if (LyricElemType == ELyricBallType.LeftPress)
        {
            eLyricInput = ELyricInputType.Left;
        }
        else if (LyricElemType == ELyricBallType.RightPress)
        {
            eLyricInput = ELyricInputType.Right;
        }
        else if (LyricElemType == ELyricBallType.LRMixPress)
        {
            eLyricInput = ELyricInputType.LRMix;
        }

        return eLyricInput;
    }

    /// <summary>
    /// Missed start: the ball and tail switch to their invalid look, and the close reports a Miss
    /// end rank with no mid-Perfects.
    /// </summary>
    private void ClosePressElem1(EMatchBeatRank eBeatRank)
    {
        m_bHasDone = true;
        ChangeBallState(false);
        ChangeTailState(false);

        ElemBeatFinish(eBeatRank, EMatchBeatRank.Miss, 0);

        JudgeNoviceTeachLyric(false);
    }

    /// <summary>
    /// Early release: the ball was already hidden at press down, so only the tail switches to its
    /// invalid look.
    /// </summary>
    private void ClosePressElem2(EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        m_bHasDone = true;
        ChangeTailState(false);
        m_PressEffect.Stop();

        ElemBeatFinish(eBeatRank, eEndRank, nMidPerfect);

        JudgeNoviceTeachLyric(false);
    }

    /// <summary>
    /// Completed hold: the ball and tail are hidden and the tail effect plays; the love effect
    /// plays only when IsTrueLove is set.
    /// </summary>
    private void ClosePressElem3(EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        m_bHasDone = true;
        HideElemBall();
        HideElemTail();
        m_PressEffect.Stop();
        m_TailEffect.Play();
        if (IsTrueLove)
        {
            m_LoveTailEffect.Play();
        }

        ElemBeatFinish(eBeatRank, eEndRank, nMidPerfect);

        JudgeNoviceTeachLyric(true);
    }

    /// <summary>
    /// Only failures have an effect here: during the LyricUpdateOnePressSecond tutorial step, a
    /// failure moves the tutorial to the fail dialog step.
    /// </summary>
    private void JudgeNoviceTeachLyric(bool isGood)
    {
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricUpdateOnePressSecond && !isGood)
        {
            NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.LyricFailOnePressDialog3);
        }
    }
}
