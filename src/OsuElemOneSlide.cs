/*
 * Runs a flick note: the player presses the ball and drags it in the direction given by the
 * operator's rotation. The press only stores the pointer position. The first drag event while the
 * note is open then decides the result: within m_EffectAngle of that direction it is ranked by
 * time, otherwise it is a miss. Releasing without dragging, or not flicking by CircleTime +
 * BadTime, is also a miss.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OsuElemOneSlide : OsuMatchElement
{
    [SerializeField]
    private ParticleSystem m_SlideEffect;
    /// <summary>
    /// Half-width in degrees of the accepted cone around the flick direction.
    /// </summary>
    [SerializeField]
    private float m_EffectAngle;
    [SerializeField]
    private ParticleSystem m_LoveEffect;

    private Vector2 m_PressPosition = Vector2.zero;

    /// <summary>
    /// A release while open ends the note as a miss; a successful drag has already closed it.
    /// </summary>
    public void OnPressUpBall(BaseEventData eventData)
    {
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            if (IsOpen)
            {
                SlideFinish(EMatchBeatRank.Miss);
            }
        }
    }
    public void OnPressDownBall(BaseEventData eventData)
    {
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            if (IsOpen)
            {
                PointerEventData curPointer = eventData as PointerEventData;
                m_PressPosition = curPointer.position;
            }
        }
        else
        {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuOneSlideReachP)
            {
                PointerEventData curPointer = eventData as PointerEventData;
                m_PressPosition = curPointer.position;
            }
        }
    }
    /// <summary>
    /// The drag direction is measured from the position stored at press time, not from the ball.
    /// </summary>
    public void OnDragBall(BaseEventData eventData)
    {
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            if (IsOpen)
            {
                PointerEventData curPointer = eventData as PointerEventData;
                Vector2 pressDir = curPointer.position - m_PressPosition;
                EMatchBeatRank rank = EMatchBeatRank.Miss;
                if (CheckDirection(pressDir))
                {
                    rank = CalculateStepRank(ElapsedTime);
                }
                SlideFinish(rank);
            }
        }
        else
        {
            // In the tutorial flick step a wrong direction is ignored, so the player can try
            // again; a correct one scores Perfect and advances the tutorial.
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuOneSlideReachP)
            {
                PointerEventData curPointer = eventData as PointerEventData;
                Vector2 pressDir = curPointer.position - m_PressPosition;
                if (CheckDirection(pressDir))
                {
                    SlideFinish(EMatchBeatRank.Perfect);
                    NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuGoodOneSlideDialog6);
                }
            }
        }
    }
    protected override void OnDoUpdate()
    {
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            if (ElapsedTime > OsuMatchOperator.CircleTime + OsuMatchOperator.BadTime)
            {
                SlideFinish(EMatchBeatRank.Miss);
            }
        }
    }
    protected override void OnCloseElement()
    {
        m_SlideEffect.Stop();
        m_LoveEffect.Stop();
    }

    private bool CheckDirection(Vector2 curDirection)
    {
        bool bFlag = false;
        // Example: OperatorRotZ 90 gives the direction (0, 1). A drag 30 degrees off vertical
        // passes when m_EffectAngle is 45. Vector2.Angle is unsigned, so a deviation to either
        // side counts the same.
        float curOperatorRotation = m_OsuOperator.OperatorRotZ * Mathf.Deg2Rad;
        Vector2 operatorDirection = new Vector2(Mathf.Cos(curOperatorRotation), Mathf.Sin(curOperatorRotation));
        float angle = Vector2.Angle(curDirection, operatorDirection);
        if (angle < m_EffectAngle)
        {
            bFlag = true;
        }
        return bFlag;
    }
    private void SlideFinish(EMatchBeatRank eSlideRank)
    {
        // Effects play only on a hit; in every case the circle is hidden, the step scored and the
        // element closed after 0.5.
        if (eSlideRank != EMatchBeatRank.Miss)
        {
            m_SlideEffect.Stop();
            m_SlideEffect.Play();
            if (IsTrueLove)
            {
                m_LoveEffect.Stop();
                m_LoveEffect.Play();
            }
        }
        BasicCircle.DisableCircle();
        FinishInnerStep(eSlideRank, transform.localPosition);
        HandleElemBeat(eSlideRank, EMatchBeatRank.Miss, 0);
        CloseOsuElement(0.5f);
    }
}
