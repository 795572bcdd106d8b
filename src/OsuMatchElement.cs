/*
 * Base for one pooled on-screen beat element. The owner binds itself once with RegisterOsuControl,
 * either the match control or the teaching control, the match control taking precedence; each use
 * then runs ReinitOsuElement for placement and OpenOsuElememt to reset timers, start the circle
 * and activate. Update runs the subclass's OnDoUpdate while open. Subclasses grade with
 * CalculateStepRank, show popups through FinishInnerStep, report through HandleElemBeat and call
 * CloseOsuElement, after whose delay CheckToClose hides the element and returns it to its owner's
 * pool.
 */
using UnityEngine;

public abstract class OsuMatchElement : MonoBehaviour
{
    [SerializeField]
    RectTransform m_OpenPart = null;
    [SerializeField]
    OsuTimeCircle m_BasicCircle = null;
    /// <summary>
    /// Added to a step's position, in the parent's local space, to place its rank popup.
    /// </summary>
    [SerializeField]
    Vector3 m_RankOffset;

    [SerializeField]
    RectTransform m_TouchArea = null;
    [SerializeField]
    RectTransform m_BasicBall = null;
    
    protected OsuMatchControl m_OsuControl = null;
    protected NoviceTeachOsu m_NoviceTeachOsu = null;
    
    protected OsuMatchOperator m_OsuOperator = null;
    
    bool m_IsTrueLove = false;
    bool m_bIsOpen = false;
    bool m_bInClose = false;
    float m_fOpenTime = 0;
    float m_fCloseTime = 0;
    float m_fWastedTime = 0;
    /// <summary>
    /// Time since opening plus the lateness passed to OpenOsuElememt; recomputed every frame, open
    /// or closing.
    /// </summary>
    float m_fElapsedTime = 0;


    public EOsuOperator ElemOpType
    {
        get
        {
            return m_OsuOperator.OsuOpType;
        }
    }
    public RectTransform BasicBall
    {
        get
        {
            return m_BasicBall;
        }
    }
    public OsuTimeCircle BasicCircle
    { get { return m_BasicCircle; } }

    protected bool IsOpen
    {
        get
        {
            return m_bIsOpen;
        }
    }
    protected bool InClose
    {
        get
        {
            return m_bInClose;
        }
    }
    protected float CloseTime
    {
        get
        {
            return m_fCloseTime;
        }
    }
    
    protected virtual float ElapsedTime
    {
        get
        {
            return m_fElapsedTime;
        }
    }
    protected float WastedTime
    {
        get
        {
            return m_fWastedTime;
        }
    }
    public bool IsTrueLove
    {
        get
        {
            return m_IsTrueLove;
        }
    }

    #region UnityCallBack
    void Awake()
    {
        OnDoAwake();
    }

    void Update()
    {
        // Opened at Time.time 10.0 with 0.03 of lateness, this reads 0.53 at 10.5.
        m_fElapsedTime = Time.time - m_fOpenTime + m_fWastedTime;
        if (IsOpen)
        {
            OnDoUpdate();
        }

        if (InClose)
        {
            CheckToClose();
        }
    }
    #endregion

    
    public void RegisterOsuControl(OsuMatchControl osuControl)
    {
        m_OsuControl = osuControl;
    }

    public void RegisterOsuControl(NoviceTeachOsu osuControl)
    {
        m_NoviceTeachOsu = osuControl;
    }

    public void SetTrueLoveState(bool isLove)
    {
        m_IsTrueLove = isLove;
    }

    public void ReinitOsuElement(OsuMatchOperator osuOperator)
    {
        m_OsuOperator = osuOperator;
        SetBasicPattern();
        OnReinitElement();
    }
    /// <summary>
    /// 开始播放Osu元素动画
    /// </summary>
    /// <param name="fWastedTime">fWastedTime为实际等待的时间（包括帧频导致的误差）。
    /// 单次唱跳的ElapsedTime（已经执行的时间）为fWastedTime+打开后经过的时间</param>
    public void OpenOsuElememt(float fWastedTime)
    {
        ResetOsuElement(fWastedTime);

        bool bGoingToShowTime = false;
        if (m_OsuControl != null)
        {
            bGoingToShowTime = m_OsuControl.IsGoingToShowTime();
        }
        // The circle gets CircleTime, the lateness and BadTime, plus 1 when a show time is coming;
        // without a match control it gets 0.
        BasicCircle.EnableCircle(OsuMatchOperator.CircleTime, fWastedTime, OsuMatchOperator.BadTime, bGoingToShowTime ? 1 : 0);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears any closing state left from the last use.
    /// </summary>
    public void ResetOsuElement(float fWastedTime)
    {
        m_bIsOpen = true;
        m_fOpenTime = Time.time;
        
        m_OpenPart.gameObject.SetActive(true);
        m_bInClose = false;
        m_fCloseTime = 0;
        m_fWastedTime = fWastedTime;
        
        m_fElapsedTime = fWastedTime;
    }
    
    /// <summary>
    /// Hides the open part at once and sets the close deadline fDelayTime past the current
    /// ElapsedTime. The immediate check only closes for a negative delay; with 0 the deadline
    /// equals ElapsedTime and the strict test waits for a later frame.
    /// </summary>
    protected void CloseOsuElement(float fDelayTime)
    {
        m_bIsOpen = false;
        m_OpenPart.gameObject.SetActive(false);
        m_bInClose = true;
        m_fCloseTime = ElapsedTime + fDelayTime;
        CheckToClose();
    }
    
    /// <summary>
    /// Grades by distance from CircleTime, early or late alike, against widening windows. At level
    /// 0 (circle 0.82, windows 0.08, 0.14, 0.20, 0.30) a step at 0.95 is 0.13 off and rates Great;
    /// anything beyond 0.30 is Miss.
    /// </summary>
    protected EMatchBeatRank CalculateStepRank(float fStepTime)
    {
        EMatchBeatRank eStepRank = EMatchBeatRank.Miss;
        fStepTime = Mathf.Abs(OsuMatchOperator.CircleTime - fStepTime);
        if (fStepTime <= OsuMatchOperator.PerfectTime)
        {
            eStepRank = EMatchBeatRank.Perfect;
        }
        else if (fStepTime <= OsuMatchOperator.GreatTime)
        {
            eStepRank = EMatchBeatRank.Great;
        }
        else if (fStepTime <= OsuMatchOperator.GoodTime)
        {
            eStepRank = EMatchBeatRank.Good;
        }
        else if (fStepTime <= OsuMatchOperator.BadTime)
        {
            eStepRank = EMatchBeatRank.Bad;
        }
        else
        {
            eStepRank = EMatchBeatRank.Miss;
        }
        return eStepRank;
    }
    
    protected void FinishInnerStep(EMatchBeatRank eStepRank, Vector3 stepLocalPos)
    {
        // Despite the name, this sum is still in the parent's local space; TransformPoint turns it
        // into a world point.
        Vector3 stepWorldPos = stepLocalPos + m_RankOffset;
        Vector3 ballWorldPos = transform.parent.TransformPoint(stepWorldPos);

        OsuRankElem rankElem = null;
        // Match control first, otherwise the teaching control; with neither, no sound or popup.
        if (m_OsuControl != null)
        {
            m_OsuControl.OsuBeatSound(eStepRank);
            rankElem = m_OsuControl.CreateOsuRank(eStepRank);
            rankElem.EnableOsuRank(ballWorldPos);
        }
        else if(m_NoviceTeachOsu != null)
        {
            m_NoviceTeachOsu.OsuBeatSound(eStepRank);
            rankElem = m_NoviceTeachOsu.CreateOsuRank(eStepRank);
            rankElem.EnableOsuRank(ballWorldPos);
        }
    }

    /// <summary>
    /// Forwards the whole beat, end rank and mid count included, to the same owner chosen as in
    /// FinishInnerStep.
    /// </summary>
    protected void HandleElemBeat(EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidCount)
    {
        if (m_OsuControl != null)
        {
            m_OsuControl.OsuBeatFinish(ElemOpType, eBeatRank, eEndRank, nMidCount);
        }
        else if(m_NoviceTeachOsu != null)
        {
            m_NoviceTeachOsu.OsuBeatFinish(ElemOpType, eBeatRank, eEndRank, nMidCount);
        }
    }

    #region BasicPattern
    void SetBasicPattern()
    {
        transform.localScale = Vector3.one;
        transform.localPosition = new Vector3(m_OsuOperator.OperatorPos.x, m_OsuOperator.OperatorPos.y, 0);
        transform.localRotation = Quaternion.identity;
        
        // The touch area is moved out to this transform while the open part turns and then put
        // back, keeping its world rotation, so it does not take on the Z rotation when it sits
        // under the open part; it is then recentred on its parent.
        Transform parTrans = m_TouchArea.parent;
        m_TouchArea.SetParent(transform);
        Vector3 v3Rotation = new Vector3(0, 0, m_OsuOperator.OperatorRotZ);
        m_OpenPart.localRotation = Quaternion.Euler(v3Rotation);
        m_TouchArea.SetParent(parTrans);
        
        m_TouchArea.anchoredPosition3D = Vector3.zero;
    }
    #endregion
	
    void CheckToClose()
    {
        // Strictly after the deadline: the subclass hook runs, the element hides, then it goes
        // back to its owner's pool.
        if(ElapsedTime > CloseTime)
        {
            m_bInClose = false;
            OnCloseElement();

            gameObject.SetActive(false);
            if (m_OsuControl != null)
            {
                m_OsuControl.RecycleOsuElement(this);
            }
            else if(m_NoviceTeachOsu != null)
            {
                m_NoviceTeachOsu.RecycleOsuElement(this);
            }
        }
    }
    #region VirtualFunc
    protected virtual void OnDoAwake()
    { }

    protected abstract void OnDoUpdate();
    
    protected virtual void OnReinitElement()
    { }
    
    protected virtual void OnCloseElement()
    { }

    #endregion
}
