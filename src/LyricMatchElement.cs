/*
 * Base behaviour for one pooled lyric ball. It keeps its ball type, swaps between normal and
 * invalid visuals, plays hit effects, grades timing offsets into ranks, and reports a finished
 * beat to whichever track it is attached to. Subclasses supply the press and timeline checks and
 * the reset that runs when the pool reuses the ball.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class LyricMatchElement : MonoBehaviour
{
    [SerializeField]
    private ELyricBallType m_LyricBallType;

    [SerializeField]
    private GameObject m_NormalBall;
    [SerializeField]
    private GameObject m_InvalidBall;
    [SerializeField]
    private ParticleSystem m_BallEffect;
    [SerializeField]
    private ParticleSystem m_LoveEffect;

    /// <summary>
    /// Symmetric grading windows in the units passed to CalculateActRank; the bad window also
    /// bounds InElemCheckRange and is exposed as LyricElemRange.
    /// </summary>
    protected static float s_LyricPerfect = 12;
    protected static float s_LyricGreat = 21;
    protected static float s_LyricGood = 27;
    protected static float s_LyricBad = 30;

    protected bool m_bHasDone = false;
    protected LyricMatchTrack m_LyricTrack;
    protected NoviceTeachLyricTrack m_NoviceTeachTrack;
    protected bool m_IsTrueLove = false;

    public static float LyricElemRange { get { return s_LyricBad; } }
    public ELyricBallType LyricElemType { get { return m_LyricBallType; } }
    public bool HasDone { get { return m_bHasDone; } }
    public static float LyricPerfect { get { return s_LyricPerfect; } }
    public bool IsTrueLove { get { return m_IsTrueLove; } }

    public void SetTrueLoveState(bool visible)
    {
        m_IsTrueLove = visible;
    }

    public void AttachToTrack(LyricMatchTrack lyricTrack)
    {
        m_LyricTrack = lyricTrack;
    }

    public void AttachToTrack(NoviceTeachLyricTrack lyricTrack)
    {
        m_NoviceTeachTrack = lyricTrack;
    }

    /// <summary>
    /// Called by the pool on reuse. It clears both track links, so the ball reports nothing until
    /// AttachToTrack is called again, then runs the subclass reset.
    /// </summary>
    public void ReinitLyricElem()
    {
        m_LyricTrack = null;
        m_NoviceTeachTrack = null;
        OnResetLyricElem();
    }

    /// <summary>
    /// True when the marker, converted into this ball's local space, has x of at least −s_LyricBad
    /// (−30 with the defaults); any position further along positive x also counts.
    /// </summary>
    public bool InElemCheckRange(Vector3 timeWorldPos)
    {
        if (transform.InverseTransformPoint(timeWorldPos).x >= -LyricMatchElement.s_LyricBad)
            return true;
        return false;
    }

    public bool IsMixInputElem()
    {
        if (m_LyricBallType == ELyricBallType.LRMixClick ||
            m_LyricBallType == ELyricBallType.LRMixPress)
        {
            return true;
        }
        return false;
    }

    protected void ChangeBallState(bool bNormal)
    {
        m_NormalBall.SetActive(bNormal);
        m_InvalidBall.SetActive(!bNormal);
    }

    /// <summary>
    /// Stopping always stops the love effect as well, while playing starts the love effect only for
    /// true-love balls.
    /// </summary>
    protected void ChangeBallEffect(bool bPlay)
    {
        if (bPlay)
        {
            m_BallEffect.Play();
            if (IsTrueLove)
            {
                m_LoveEffect.Play();
            }
        }
        else
        {
            m_BallEffect.Stop();
            m_LoveEffect.Stop();
        }
    }

    protected void HideElemBall()
    {
        m_NormalBall.SetActive(false);
        m_InvalidBall.SetActive(false);
    }

    /// <summary>
    /// Picks the tightest window that contains the offset, with inclusive bounds. Example: −15 is
    /// outside ±12 but inside ±21, so Great; 31 lies outside ±30 and stays Miss.
    /// </summary>
    protected EMatchBeatRank CalculateActRank(float fOffset)
    {
        EMatchBeatRank eActRank = EMatchBeatRank.Miss;
        if (fOffset >= -s_LyricPerfect && fOffset <= s_LyricPerfect)
        {
            eActRank = EMatchBeatRank.Perfect;
        }
        else if (fOffset >= -s_LyricGreat && fOffset <= s_LyricGreat)
        {
            eActRank = EMatchBeatRank.Great;
        }
        else if (fOffset >= -s_LyricGood && fOffset <= s_LyricGood)
        {
            eActRank = EMatchBeatRank.Good;
        }
        else if (fOffset >= -s_LyricBad && fOffset <= s_LyricBad)
        {
            eActRank = EMatchBeatRank.Bad;
        }
        return eActRank;
    }

    /// <summary>
    /// The regular track takes precedence; a ball attached to neither track reports nothing.
    /// </summary>
    protected void ElemBeatFinish(EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        if (m_LyricTrack != null)
        {
            m_LyricTrack.LyricElemFinish(m_LyricBallType, eBeatRank, eEndRank, nMidPerfect);
        }
        else if (m_NoviceTeachTrack != null)
        {
            m_NoviceTeachTrack.LyricElemFinish(m_LyricBallType, eBeatRank, eEndRank, nMidPerfect);
        }
    }

    public abstract void OnResetLyricElem();
    public abstract Vector3 RankWorldPosition();

    public abstract bool PressDownValid(ELyricInputType eInputType);
    public abstract bool PressUpValid(ELyricInputType eInputType);
    public abstract EMatchBeatRank PressDownAct(ELyricInputType eInputType, Vector3 timeWorldPos);
    public abstract EMatchBeatRank PressUpAct(ELyricInputType eInputType, Vector3 timeWorldPos);
    public abstract EMatchBeatRank TimeLineCheck(Vector3 timeWorldPos);
}
