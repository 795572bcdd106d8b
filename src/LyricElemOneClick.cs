/*
 * Implements a single-tap lyric note that is judged once. The judgement comes either from a press
 * down, rated only when it comes from the matching side, or, if no press comes, from the timeline
 * passing s_LyricBad beyond the note, which counts as a Miss. Releases are never valid, and
 * PressUpAct reports Max. Every close goes through CloseClickElem with a Miss end rank and no
 * mid-Perfects.
 */
using UnityEngine;

public class LyricElemOneClick : LyricMatchElement
{
    public LyricElemOneClick() { }

    public override void OnResetLyricElem()
    {
        m_bHasDone = false;
        ChangeBallState(true);
        ChangeBallEffect(false);
    }

    public override UnityEngine.Vector3 RankWorldPosition()
    {
        Vector3 elemLocalPos = Vector3.zero;
        elemLocalPos.y += 40;       // RankMatch 已经调整到中心上方
        Vector3 elemWorldPos = base.transform.TransformPoint(elemLocalPos);
        return elemWorldPos;
    }

    public override bool PressDownValid(ELyricInputType eInputType)
    {
        return !m_bHasDone;
    }

    public override bool PressUpValid(ELyricInputType eInputType)
    {
        return false;
    }

    /// <summary>
    /// A press from the wrong side still closes the note as a Miss, so the note cannot be retried.
    /// </summary>
    public override EMatchBeatRank PressDownAct(ELyricInputType eInputType, Vector3 timeWorldPos)
    {
        EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;
        if (eInputType == PressDownMatchedInput())
        {
            Vector3 timeLocalPos = base.transform.InverseTransformPoint(timeWorldPos);
            eBeatRank = CalculateActRank(-timeLocalPos.x);
        }
        
        CloseClickElem(eBeatRank);

        return eBeatRank;
    }

    public override EMatchBeatRank PressUpAct(ELyricInputType eInputType, Vector3 timeWorldPos)
    {
        return EMatchBeatRank.Max;
    }

    public override EMatchBeatRank TimeLineCheck(Vector3 timeWorldPos)
    {
        EMatchBeatRank eBeatRank = EMatchBeatRank.Max;
        if (!m_bHasDone)
        {
            Vector3 timeLocalPos = base.transform.InverseTransformPoint(timeWorldPos);
            // Local x grows as the timeline passes the note; this is the same offset that
            // PressDownAct negates.
            if (timeLocalPos.x > LyricMatchElement.s_LyricBad)
            {
                eBeatRank = EMatchBeatRank.Miss;
                CloseClickElem(eBeatRank);
            }
        }

        return eBeatRank;
    }

    /// <summary>
    /// LRMixClick needs the combined LRMix input rather than a single side, and any other type maps
    /// to None.
    /// </summary>
    private ELyricInputType PressDownMatchedInput()
    {
        ELyricInputType eLyricInput = ELyricInputType.None;
        if (LyricElemType == ELyricBallType.LeftClick)
        {
            eLyricInput = ELyricInputType.Left;
        }
        else if (LyricElemType == ELyricBallType.RightClick)
        {
            eLyricInput = ELyricInputType.Right;
        }
        else if (LyricElemType == ELyricBallType.LRMixClick)
        {
            eLyricInput = ELyricInputType.LRMix;
        }

        return eLyricInput;
    }

    /// <summary>
    /// A Miss switches the ball to its invalid look, while a hit hides the ball and plays the ball
    /// effect.
    /// </summary>
    private void CloseClickElem(EMatchBeatRank eBeatRank)
    {
        m_bHasDone = true;
        if ( eBeatRank == EMatchBeatRank.Miss)
        {
            ChangeBallState(false);
        }
        else
        {
            HideElemBall();
            ChangeBallEffect(true);
        }
        ElemBeatFinish(eBeatRank, EMatchBeatRank.Miss, 0);
    }
}
