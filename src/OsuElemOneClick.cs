/*
 * Runs a single-tap note: a tap is ranked by ElapsedTime, and no tap by CircleTime + BadTime
 * counts as a miss. Either way the note scores, plays its effects on a hit, and closes after 0.5.
 * When m_OsuControl is null, it reacts only in tutorial steps.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OsuElemOneClick : OsuMatchElement
{
    [SerializeField]
    private ParticleSystem m_ClickEffect;
    [SerializeField]
    private ParticleSystem m_LoveEffect;

    public void OnPressDownBall(BaseEventData eventData)
    {
        if (m_OsuControl != null)
        {
            if (IsOpen)
            {
                EMatchBeatRank rank = CalculateStepRank(ElapsedTime);
                ClickFinish(rank);
            }
        }
        else
        {
            // In practice the tap plays normally; in the one-click tutorial step any tap is
            // Perfect and advances the tutorial.
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
            {
                if (IsOpen)
                {
                    EMatchBeatRank rank = CalculateStepRank(ElapsedTime);
                    ClickFinish(rank);
                }
            }
            else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuOneClickReachP)
            {
                ClickFinish(EMatchBeatRank.Perfect);
                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuGoodOneClickDialog2);
            }
        }        
    }
    protected override void OnDoUpdate()
    {
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            if (ElapsedTime > OsuMatchOperator.CircleTime + OsuMatchOperator.BadTime)
            {
                ClickFinish(EMatchBeatRank.Miss);
            }
        }
    }
    protected override void OnCloseElement()
    {
        m_ClickEffect.Stop();
        m_LoveEffect.Stop();
    }

    private void ClickFinish(EMatchBeatRank eClickRank)
    {
        if (eClickRank != EMatchBeatRank.Miss)
        {
            m_ClickEffect.Stop();
            m_ClickEffect.Play();
            // The love effect plays only on a hit while IsTrueLove is set, and calling Stop before
            // Play restarts it.
            if (IsTrueLove)
            {
                m_LoveEffect.Stop();
                m_LoveEffect.Play();
            }
        }
        BasicCircle.DisableCircle();
        FinishInnerStep(eClickRank, transform.localPosition);
        HandleElemBeat(eClickRank, EMatchBeatRank.Miss, 0);
        CloseOsuElement(0.5f);
    }
}
