/*
 * Abstract base for a note on a track. It holds the judgement window sizes, the normal and invalid
 * arrow visuals, and the callback a track attaches to learn the result. Subclasses implement the
 * press, release and exam-point checks; they use CalculateActRank to turn a local x offset into a
 * rank and ElemBeatFinish to report it. IsNegativeX flips which side of the exam point each range
 * test looks at.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BeatupMatchElement : MonoBehaviour
{
    #region AboutRank
    [SerializeField]
    private EBeatupElemType m_BeatupElemType;
    [SerializeField]
    private bool m_NegativeX;
    [SerializeField]
    private GameObject m_NormalArrow;
    [SerializeField]
    private GameObject m_InvalidArrow;

    protected float m_fBeatupPerfect;
    protected float m_fBeatupGreat;
    protected float m_fBeatupGood;
    protected float m_fBeatupBad;
    protected bool m_bHasDone;

    protected abstract Vector3 FinishWorldPos { get; }

    public EBeatupElemType BeatupElemType
    {
        get
        {
            return m_BeatupElemType;
        }
    }
    public bool IsNegativeX
    {
        get
        {
            return m_NegativeX;
        }
    }
    public bool HasDone
    {
        get
        {
            return m_bHasDone;
        }
    }

    /// <summary>
    /// 在轨道里对不同类型的舞点，需要用轨道执行对元素特殊化处理平的委托
    /// </summary>
    public delegate void OnBeatupElemFinish(EBeatupElemType eBeatupElem, 
		EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank,int nMidPerfect);
    /// <summary>
    /// Set through AttachToTrack; ElemBeatFinish does nothing while it is null.
    /// </summary>
    public OnBeatupElemFinish onBeatupElemFinish;
    #endregion

    #region AboutInit

    public abstract void ReinitBeatupElem();

    // 因Trans的获取受Unity影响，原则为FindTransform不得在方法内执行
    public void AttachToTrack(OnBeatupElemFinish onBeatupElemFinish)
    {
        this.onBeatupElemFinish = onBeatupElemFinish;
    }

    private bool m_bInitRange = false;
    public void ReinitExamRange(Vector3 examWorldPos, Vector3 rangeWorldPos)
    {
        // Only the first call sets the windows, and later calls are ignored. Both points are taken
        // into local space and only the absolute x gap is used: a gap of 100 gives Perfect ±40,
        // Great ±70, Good ±90 and Bad ±100.
        if (!m_bInitRange)
        {
            m_bInitRange = true;
            Vector3 tempRange = transform.InverseTransformPoint(rangeWorldPos)
            - transform.InverseTransformPoint(examWorldPos);
            float fRange = tempRange.x > 0 ? tempRange.x : -tempRange.x;
            m_fBeatupPerfect = fRange * 0.4f;
            m_fBeatupGreat = fRange * 0.7f;
            m_fBeatupGood = fRange * 0.9f;
            m_fBeatupBad = fRange * 1f;
        }
    }
    #endregion

    #region AboutAct
    public abstract EMatchBeatRank PressDownAct(Vector3 examWorldPos);
    public abstract EMatchBeatRank PressUpAct(Vector3 examWorldPos);
    public abstract EMatchBeatRank ExamPointCheck(Vector3 examWorldPos);
    /// <summary>
    /// 每个元素是否在结束
    /// </summary>
    public bool InElemRecycleRange(Vector3 recyleWorldPos)
    {
        // A negative-x element is finished once its finish point is at or left of the recycle
        // point; any other element once it is at or right of it.
        if (IsNegativeX)
        {
            Vector3 finishPos = FinishWorldPos;
            return finishPos.x <= recyleWorldPos.x;
        }
        else
        {
            return FinishWorldPos.x >= recyleWorldPos.x;
        }
    }
    protected bool InElemExamRange(Vector3 examLocalPos)
    {
        // Only the far Bad limit is tested, on the side chosen by IsNegativeX, so the range is
        // open on the other side.
        if (IsNegativeX)
        {
            return examLocalPos.x >= -m_fBeatupBad;
        }
        else
        {
            return examLocalPos.x <= m_fBeatupBad;
        }
    }
    protected bool InElemInvalidRange(Vector3 examLocalPos)
    {
        // Invalid means past the Bad limit on the side opposite to the one InElemExamRange tests.
        if (IsNegativeX)
        {
            return examLocalPos.x > m_fBeatupBad; ;
        }
        else
        {
            return examLocalPos.x < -m_fBeatupBad; ;
        }
    }
    #endregion

    #region CommonAct

    protected void ChangeArrowState(bool bNormal)
    {
        // The two arrows are always shown one at a time.
        m_NormalArrow.SetActive(bNormal);
        m_InvalidArrow.SetActive(!bNormal);
    }
    protected void HideElemArrow()
    {
        m_NormalArrow.SetActive(false);
        m_InvalidArrow.SetActive(false);
    }
    protected EMatchBeatRank CalculateActRank(float fOffset)
    {
        // Windows are tested narrowest first, so with a gap of 100 an offset of -55 is Great, 95
        // is Bad and 120 stays Miss.
        EMatchBeatRank eBeatRank = EMatchBeatRank.Miss;
        if (fOffset >= -m_fBeatupPerfect && fOffset <= m_fBeatupPerfect)
        {
            eBeatRank = EMatchBeatRank.Perfect;
        }
        else if (fOffset >= -m_fBeatupGreat && fOffset <= m_fBeatupGreat)
        {
            eBeatRank = EMatchBeatRank.Great;
        }
        else if (fOffset >= -m_fBeatupGood && fOffset <= m_fBeatupGood)
        {
            eBeatRank = EMatchBeatRank.Good;
        }
        else if (fOffset >= -m_fBeatupBad && fOffset <= m_fBeatupBad)
        {
            eBeatRank = EMatchBeatRank.Bad;
        }
        return eBeatRank;
    }

    protected void ElemBeatFinish(EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        if (onBeatupElemFinish != null)
        {
            onBeatupElemFinish(m_BeatupElemType, eBeatRank, eEndRank, nMidPerfect);
        }
    }
    #endregion
}
