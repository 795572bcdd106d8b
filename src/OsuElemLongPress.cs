/*
 * Runs a hold note: the player presses the ball on time and holds it while a row of tail segments
 * scrolls past, with one segment consumed at each tail time, then releases at the end. The press
 * and release handlers, OnDoUpdate and RefreshTailEffect share m_nPressStep, m_nTailStep and
 * m_bPressEnabled, and any miss clears the enabled flag. OnReinitElement must run first to read
 * PressUpTime and TailTime from the operator and to size the pooled tails. When m_OsuControl is
 * null, the note acts only in tutorial steps. In practice it plays normally, and in the long-press
 * step its clock is anchored to the player's press.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class OsuElemLongPress : OsuMatchElement
{
    [SerializeField]
    private GameObject m_DeactiveBall;
    [SerializeField]
    private OsuTimeCircle m_ExtraCircle;
    [SerializeField]
    private RectTransform m_TailMask;
    [SerializeField]
    private RectTransform m_TailRoot;
    [SerializeField]
    private GameObject m_TailPreb;
    /// <summary>
    /// The x value sets the spacing between tails and the mask width; the y value sets the mask
    /// height.
    /// </summary>
    [SerializeField]
    private Vector2 m_TailSize;

    [SerializeField]
    private ParticleSystem m_PressDownEffect;
    [SerializeField]
    private ParticleSystem m_PressUpEffect;
    [SerializeField]
    private ParticleSystem m_TailStepEffect;
    [SerializeField]
    private ParticleSystem m_LoveEffect;
    
    private bool m_bPressEnabled = true;
    private bool m_bExtraEnabled;

    private EMatchBeatRank m_eDownRank;
    private int m_nPressStep;
    /// <summary>
    /// Number of tail times reached so far, passed to HandleElemBeat together with the press and
    /// release ranks.
    /// </summary>
    private int m_nTailStep;

    private float m_fPressUpCircleTime;
    /// <summary>
    /// Time from the first tail time to PressUpTime, over which the tail row scrolls by
    /// m_fTailOffset.
    /// </summary>
    private float m_fTailDuration;
    /// <summary>
    /// Total scroll distance: all tail widths plus 10. Example: four tails 50 wide give 210, which
    /// is also used as the mask width.
    /// </summary>
    private float m_fTailOffset;

    private Vector3 m_OriTailPos = Vector3.zero;
    /// <summary>
    /// Pool of OsuPressTail components reused across reinits; it grows only when a note has more
    /// tails than any earlier one.
    /// </summary>
    private ArrayList m_arPressTail = new ArrayList();

    private float m_PressDownTime;

    /// <summary>
    /// In the tutorial long-press step, the clock reads CircleTime at the moment of the press. The
    /// press therefore ranks as on time, and all later timings are measured from it.
    /// </summary>
    protected override float ElapsedTime
    {
        get
        {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuLongPressReachP)
            {
                return (Time.time - m_PressDownTime) + OsuMatchOperator.CircleTime;
            }
            return base.ElapsedTime;
        }
    }

    public void OnPressDownBall(BaseEventData eventData)
    {
        // A null m_OsuControl outside practice means a tutorial step. Only the long-press step
        // reacts, and any press counts as Perfect. m_PressDownTime is set before PressDownFinish
        // so the overridden clock starts at this press.
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            if (IsOpen && m_bPressEnabled && m_nPressStep == 0)
            {
                EMatchBeatRank rank = CalculateStepRank(ElapsedTime);
                PressDownFinish(rank);
            }
        }
        else
        {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuLongPressReachP)
            {
                m_PressDownTime = Time.time;
                PressDownFinish(EMatchBeatRank.Perfect);
            }
        }
    }
    public void OnPressUpBall(BaseEventData eventData)
    {
        if (IsOpen && m_bPressEnabled && m_nPressStep == 1)
        {
            HandlePressUp();
        }
    }
    public void OnPressExitBall(BaseEventData eventData)
    {
        if (IsOpen && m_bPressEnabled && m_nPressStep == 1)
        {
            HandlePressUp();
        }
    }

    protected override void OnDoAwake()
    {
        m_OriTailPos = m_TailRoot.localPosition;
    }
    protected override void OnDoUpdate()
    {
        // In the tutorial long-press step, timing runs only after the press, because the clock has
        // no anchor before it.
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice ||
            (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuLongPressReachP && m_nPressStep != 0))
        {
            if (!m_bExtraEnabled && ElapsedTime >= m_fPressUpCircleTime)
            {
                m_bExtraEnabled = true;
                float wastedTime = ElapsedTime - m_fPressUpCircleTime;
                m_ExtraCircle.EnableCircle(OsuMatchOperator.CircleTime, wastedTime, OsuMatchOperator.BadTime, -1);
            }
            // A missed press is reported at once as a full miss, but the element stays open until
            // the release target closes it.
            if (m_nPressStep == 0 && ElapsedTime > OsuMatchOperator.CircleTime + OsuMatchOperator.BadTime)
            {
                PressDownFinish(EMatchBeatRank.Miss);
                HandleElemBeat(EMatchBeatRank.Miss, EMatchBeatRank.Miss, m_nTailStep);
            }
            // Holding through the release target counts as a Perfect release. The element closes
            // here whether or not the hold is still enabled.
            if (ElapsedTime >= m_fPressUpCircleTime + OsuMatchOperator.CircleTime)
            {
                if (m_bPressEnabled)
                {
                    PressUpFinish(EMatchBeatRank.Perfect);
                    HandleElemBeat(m_eDownRank, EMatchBeatRank.Perfect, m_nTailStep);
                }
                CloseOsuElement(0.5f);
            }
            RefreshTailEffect();
        }
    }

    protected override void OnReinitElement()
    {
        m_bPressEnabled = true;
        m_bExtraEnabled = false;
        m_ExtraCircle.DisableCircle();
        m_eDownRank = EMatchBeatRank.Miss;
        m_nPressStep = 0;
        m_nTailStep = 0;
        BasicBall.gameObject.SetActive(true);
        m_DeactiveBall.gameObject.SetActive(false);

        OsuOperatorLongPress longPressOp = (OsuOperatorLongPress)m_OsuOperator;
        m_fPressUpCircleTime = longPressOp.PressUpTime - OsuMatchOperator.CircleTime;
        // TailTime must have at least one entry, since index 0 is read here and in
        // RefreshTailEffect.
        m_fTailDuration = longPressOp.PressUpTime - longPressOp.TailTime[0];
        m_fTailOffset = longPressOp.TailTime.Length * m_TailSize.x + 10.0f;
    
        // Pooled tails beyond this note's count are hidden rather than destroyed.
        for (int i = 0; i < m_arPressTail.Count; i++)
        {
            OsuPressTail curTail = (OsuPressTail)m_arPressTail[i];
            if (i < longPressOp.TailTime.Length)
            {
                curTail.ActiveTail(true);
                curTail.gameObject.SetActive(true);
            }
            else
            {
                curTail.ActiveTail(false);
                curTail.gameObject.SetActive(false);
            } 
        }

        // New tails are placed one tail width apart. SetAsFirstSibling puts each new tail before
        // the earlier ones in draw order, so it renders beneath them.
        for (int i = m_arPressTail.Count; i < longPressOp.TailTime.Length; i++)
        {
            GameObject tailObj = GameObject.Instantiate(m_TailPreb);
            tailObj.name = "Tail_" + i;
            tailObj.transform.SetParent(m_TailRoot);
            tailObj.transform.SetAsFirstSibling();
            tailObj.transform.localPosition = new Vector3(i * m_TailSize.x, 0, 0);
            tailObj.transform.localScale = Vector3.one;
            tailObj.transform.localRotation = Quaternion.identity;
            OsuPressTail pressTail = tailObj.GetComponent<OsuPressTail>();
            m_arPressTail.Add(pressTail);
        }
        m_TailMask.sizeDelta = new Vector2(m_fTailOffset, m_TailSize.y);
        m_TailRoot.localPosition = m_OriTailPos;
    }
    protected override void OnCloseElement()
    {
        m_PressDownEffect.Stop();
        m_PressUpEffect.Stop();
        m_TailStepEffect.Stop();
        m_LoveEffect.Stop();
    }

    private void HandlePressUp()
    {
        // A release after the end circle has started is ranked by the time since that start, so
        // CircleTime means on time. An earlier release is a miss that greys out the ball and tails
        // without closing, and OnDoUpdate closes the element at the target.
        if (ElapsedTime >= m_fPressUpCircleTime)
        {
            EMatchBeatRank rank = CalculateStepRank(ElapsedTime - m_fPressUpCircleTime);
            PressUpFinish(rank);
            HandleElemBeat(m_eDownRank, rank, m_nTailStep);
            CloseOsuElement(0.5f);
        }
        else
        {
            PressUpFinish(EMatchBeatRank.Miss);
            HandleElemBeat(m_eDownRank, EMatchBeatRank.Miss, m_nTailStep);
            DisableLongPress();
        }
    }

    /// <summary>
    /// On a miss the release circle is suppressed and the hold disabled. In every case the step
    /// advances to 1, so release handlers act only if the hold is still enabled.
    /// </summary>
    private void PressDownFinish(EMatchBeatRank ePressRank)
    {
        BasicCircle.DisableCircle();
        if (ePressRank == EMatchBeatRank.Miss)
        {
            DisablePressUpCircle();
            DisableLongPress();
        }
        else
        {
            m_PressDownEffect.Play();
        }
        FinishInnerStep(ePressRank, transform.localPosition);
        m_eDownRank = ePressRank;
        m_nPressStep++;
    }
    private void PressUpFinish(EMatchBeatRank ePressRank)
    {
        DisablePressUpCircle();
        m_PressDownEffect.Stop();
        if (m_bPressEnabled && ePressRank != EMatchBeatRank.Miss)
        {
            m_PressUpEffect.Play();
            if (IsTrueLove)
            {
                m_LoveEffect.Stop();
                m_LoveEffect.Play();
            }
        }
        FinishInnerStep(ePressRank, transform.localPosition);
        m_nPressStep++;
        // In the tutorial long-press step, the release result picks the next tutorial step: any
        // non-miss leads to the success dialog, and a miss to the failure dialog.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuLongPressReachP)
        {
            if (ePressRank != EMatchBeatRank.Miss)
            {
                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuGoodLongPressDialog9);
            }
            else
            {
                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuFailLongPressDialog8);
            }
        }
    }
    /// <summary>
    /// Scrolls the tail row left from the first tail time. Example: offset 210 and duration 2.0
    /// give 105 after one second. At each tail time the tail counter advances. From the second tail
    /// time on, if the hold is live, the previous tail is hidden, the step effect restarts and a
    /// Perfect inner step is scored. At most one tail time is handled per frame.
    /// </summary>
    private void RefreshTailEffect()
    {
        OsuOperatorLongPress longPressOp = (OsuOperatorLongPress)m_OsuOperator;
        float neededTime = ElapsedTime - longPressOp.TailTime[0];
        if (neededTime >= 0.0f)
        {
            float offsetX = (m_fTailOffset * neededTime) / m_fTailDuration;
            m_TailRoot.localPosition = new Vector3(m_OriTailPos.x - offsetX, m_OriTailPos.y, m_OriTailPos.z);

            if (m_nTailStep < longPressOp.TailTime.Length &&
                ElapsedTime >= longPressOp.TailTime[m_nTailStep])
            {
                if (m_nTailStep > 0 && m_bPressEnabled && m_nPressStep != 0)
                {
                    m_TailStepEffect.Stop();
                    m_TailStepEffect.Play();
                    OsuPressTail curTail = (OsuPressTail)m_arPressTail[m_nTailStep - 1];
                    curTail.ActiveTail(false);
                    curTail.gameObject.SetActive(false);
                    FinishInnerStep(EMatchBeatRank.Perfect, transform.localPosition);
                }
                m_nTailStep++;
            }
        }
    }
    private void DisableLongPress()
    {
        m_bPressEnabled = false;
        BasicBall.gameObject.SetActive(false);
        m_DeactiveBall.gameObject.SetActive(true);

        for (int i = 0; i < m_arPressTail.Count; i++)
        {
            OsuPressTail pressTail = (OsuPressTail)m_arPressTail[i];
            pressTail.ActiveTail(false);
        }
    }
    /// <summary>
    /// If the release circle has not started yet, marking it enabled stops OnDoUpdate from ever
    /// starting it; otherwise the circle is hidden.
    /// </summary>
    private void DisablePressUpCircle()
    {
        if (m_bExtraEnabled)
        {
            m_ExtraCircle.DisableCircle();
        }
        else
        {
            m_bExtraEnabled = true;
        }
    }
}
