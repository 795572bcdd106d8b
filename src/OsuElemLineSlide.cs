/*
 * Runs a press-and-slide note: the player presses the ball, holds it while the slide area moves
 * along a horizontal path, and releases at the path's end. The input handlers and the per-frame
 * update share m_nSlideStep and m_bSlideEnabled. The step is 0 while waiting for the press and 1
 * while holding. A missed press or an early release clears the enabled flag. OnReinitElement must
 * run before updates, because it reads the operator's SlideUpTime and SlideOffestX to set the
 * timing fields and stretch the path. OnDoUpdate then starts the end circle, forces misses when
 * their windows pass and moves the slide area each frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OsuElemLineSlide : OsuMatchElement
{
    [SerializeField]
    private RectTransform m_DeactiveBall;
    [SerializeField]
    private RectTransform m_SlideAreaRoot;
    [SerializeField]
    private RectTransform m_SlideEndRoot;
    [SerializeField]
    private RectTransform m_SlidePathRoot;
    [SerializeField]
    private OsuTimeCircle m_ExtraCircle;

    [SerializeField]
    private ParticleSystem m_SlideDownEffect;
    [SerializeField]
    private ParticleSystem m_SlideUpEffect;
    [SerializeField]
    private ParticleSystem m_SlidePathEffect;

    private bool m_bSlideEnabled = true;
    private bool m_bExtraEnabled;

    /// <summary>
    /// Rank of the press, kept so the final beat report can combine it with the release rank.
    /// </summary>
    private EMatchBeatRank m_ePressRank;
    private int m_nSlideStep;

    /// <summary>
    /// Time on the ElapsedTime clock at which the end-point circle starts shrinking; its release
    /// target is this value plus CircleTime. Example: SlideUpTime 3.0 and CircleTime 1.0 give 2.0,
    /// so the release target is 3.0.
    /// </summary>
    private float m_fSlideUpCircleTime;
    /// <summary>
    /// Set by the same formula as m_fSlideUpCircleTime and used as the span over which
    /// RefreshSlidePath moves the slide area across the full offset.
    /// </summary>
    private float m_fSlideDuration;

    /// <summary>
    /// Layout values are captured once in OnDoAwake, so each reinit offsets from the prefab layout
    /// rather than from the previous note's layout.
    /// </summary>
    private Vector3 m_SlideAreaOriPos = Vector3.zero;
    private Vector3 m_SlideEndOriPos = Vector3.zero;
    private Vector3 m_SlidePathOriPos = Vector3.zero;
    private Vector2 m_SlidePathOriSize = Vector2.zero;

    public void OnPressDownBall(BaseEventData eventData)
    {
        if (IsOpen && m_bSlideEnabled && m_nSlideStep == 0)
        {
            EMatchBeatRank rank = CalculateStepRank(ElapsedTime);
            SlideDownFinish(rank);
        }
    }
    public void OnPressUpBall(BaseEventData eventData)
    {
        if (IsOpen && m_bSlideEnabled && m_nSlideStep == 1)
        {
            HandleSlideUp();
        }
    }
    /// <summary>
    /// Moving the pointer off the ball while holding is handled exactly like a release.
    /// </summary>
    public void OnPressExitBall(BaseEventData eventData)
    {
        if (IsOpen && m_bSlideEnabled && m_nSlideStep == 1)
        {
            HandleSlideUp();
        }
    }

    protected override void OnDoAwake()
    {
        m_SlideAreaOriPos = m_SlideAreaRoot.localPosition;
        m_SlideEndOriPos = m_SlideEndRoot.localPosition;
        m_SlidePathOriPos = m_SlidePathRoot.localPosition;
        m_SlidePathOriSize = m_SlidePathRoot.rect.size;
    }
    protected override void OnDoUpdate()
    {
        // Starts the end circle only once, passing the time already elapsed since its start so
        // that a late frame still shows the correct shrink stage.
        if (!m_bExtraEnabled && ElapsedTime >= m_fSlideUpCircleTime)
        {
            m_bExtraEnabled = true;
            float wastedTime = ElapsedTime - m_fSlideUpCircleTime;
            m_ExtraCircle.EnableCircle(OsuMatchOperator.CircleTime, wastedTime, OsuMatchOperator.BadTime, -1);
        }
        // No press by CircleTime + BadTime counts as a missed press, which also greys out the
        // slide.
        if (m_nSlideStep == 0 && ElapsedTime > OsuMatchOperator.CircleTime + OsuMatchOperator.BadTime)
        {
            SlideDownFinish(EMatchBeatRank.Miss);
        }
        // Once the release target is reached, a slide still held fails only after BadTime has also
        // passed. A disabled slide (missed press or early release) closes right at the target.
        if (ElapsedTime >= m_fSlideUpCircleTime + OsuMatchOperator.CircleTime)
        {
            if (m_bSlideEnabled)
            {
                if (ElapsedTime >= m_fSlideUpCircleTime + OsuMatchOperator.CircleTime + OsuMatchOperator.BadTime)
                {
                    SlideUpFinish(EMatchBeatRank.Miss, true);
                }
            }
            else
            {
                SlideUpFinish(EMatchBeatRank.Miss, true);
            }
        }
        RefreshSlidePath();
    }

    protected override void OnReinitElement()
    {
        EnableLineSlide(true);
        m_bExtraEnabled = false;
        m_ExtraCircle.DisableCircle();
        m_ePressRank = EMatchBeatRank.Miss;
        m_nSlideStep = 0;

        OsuOperatorLineSlide lineSlideOp = (OsuOperatorLineSlide)m_OsuOperator;
        m_fSlideUpCircleTime = lineSlideOp.SlideUpTime - OsuMatchOperator.CircleTime;
        // With the example above, the duration is also 2.0: the slide area moves from the press
        // target at 1.0 to the release target at 3.0.
        m_fSlideDuration = lineSlideOp.SlideUpTime - OsuMatchOperator.CircleTime;

        m_SlideAreaRoot.localPosition = m_SlideAreaOriPos;
        m_SlideDownEffect.transform.position = m_SlideAreaRoot.position;
        // The end point and the path are shifted right by SlideOffestX, and the path is widened by
        // the same amount, so the path spans from start to end.
        Vector3 endPos = new Vector3(m_SlideEndOriPos.x + lineSlideOp.SlideOffestX, m_SlideEndOriPos.y, m_SlideEndOriPos.z);
        m_SlideEndRoot.localPosition = endPos;
        m_SlideUpEffect.transform.position = m_SlideEndRoot.position;
        Vector3 slidePathPos = new Vector3(m_SlidePathOriPos.x + lineSlideOp.SlideOffestX, m_SlidePathOriPos.y, m_SlidePathOriPos.z);
        m_SlidePathRoot.localPosition = slidePathPos;
        m_SlidePathRoot.sizeDelta = new Vector2(lineSlideOp.SlideOffestX + m_SlidePathOriSize.x, m_SlidePathOriSize.y);
    }
    
    protected override void OnCloseElement()
    {
        m_SlideDownEffect.Stop();
        m_SlideUpEffect.Stop();
        m_SlidePathEffect.Stop();
    }

    private void HandleSlideUp()
    {
        // A release no earlier than BadTime before the target is ranked against the target. The
        // rank input is the time since the end circle started, so CircleTime means on time. An
        // earlier release is a miss that disables the slide without closing it, and OnDoUpdate
        // closes the element at the target.
        if (ElapsedTime >= m_fSlideUpCircleTime + OsuMatchOperator.CircleTime - OsuMatchOperator.BadTime)
        {
            EMatchBeatRank rank = CalculateStepRank(ElapsedTime - m_fSlideUpCircleTime);
            SlideUpFinish(rank, true);
        }
        else
        {
            SlideUpFinish(EMatchBeatRank.Miss, false);
        }
    }
    private void SlideDownFinish(EMatchBeatRank ePressRank)
    {
        // On a missed press the end circle is suppressed and the ball greyed out. The inner step
        // is placed at the slide area's current point, converted into the parent's space.
        BasicCircle.DisableCircle();
        if (ePressRank == EMatchBeatRank.Miss)
        {
            DisableSlideUpCircle();
            EnableLineSlide(false);
        }
        else
        {
            m_SlideDownEffect.Play();
            m_SlidePathEffect.Play();
        }
        Vector3 pos = transform.parent.InverseTransformPoint(m_SlideAreaRoot.position);
        FinishInnerStep(ePressRank, pos);
        m_ePressRank = ePressRank;
        m_nSlideStep++;
    }
    /// <summary>
    /// When bClose is true, the release and the whole note are scored and the element closes after
    /// 0.5. When it is false, only the slide is disabled and the step advances.
    /// </summary>
    private void SlideUpFinish(EMatchBeatRank eSlideRank, bool bClose)
    {
        DisableSlideUpCircle();
        m_SlidePathEffect.Stop();
        if (bClose)
        {
            if (m_bSlideEnabled && eSlideRank != EMatchBeatRank.Miss)
            {
                m_SlideUpEffect.Play();
            }
            Vector3 pos = transform.parent.InverseTransformPoint(m_SlideEndRoot.position);
            FinishInnerStep(eSlideRank, pos);
            HandleElemBeat(m_ePressRank, eSlideRank, 0);
            CloseOsuElement(0.5f);
        }
        else
        {
            EnableLineSlide(false);
        }
        m_nSlideStep++;
    }
    private void RefreshSlidePath()
    {
        // The slide area starts moving at the press target CircleTime and stops at CircleTime +
        // m_fSlideDuration. Example: SlideOffestX 200, duration 2.0 and ElapsedTime 2.0 with
        // CircleTime 1.0 give neededTime 1.0 and offsetX 100, which is halfway along.
        float neededTime = ElapsedTime - OsuMatchOperator.CircleTime;
        if (neededTime > 0.0f)
        {
            if (neededTime > m_fSlideDuration)
            {
                neededTime = m_fSlideDuration;
            }
            OsuOperatorLineSlide lineSlideOp = (OsuOperatorLineSlide)m_OsuOperator;
            float offsetX = (lineSlideOp.SlideOffestX * neededTime) / m_fSlideDuration;
            m_SlideAreaRoot.localPosition = new Vector3(m_SlideAreaOriPos.x + offsetX, m_SlideAreaOriPos.y, m_SlideAreaOriPos.z);
        }
    }
    private void EnableLineSlide(bool bEnable)
    {
        m_bSlideEnabled = bEnable;
        BasicBall.gameObject.SetActive(bEnable);
        m_DeactiveBall.gameObject.SetActive(!bEnable);
    }
    /// <summary>
    /// If the end circle has not started yet, marking it enabled stops OnDoUpdate from ever
    /// starting it; otherwise the circle is hidden.
    /// </summary>
    private void DisableSlideUpCircle()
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
