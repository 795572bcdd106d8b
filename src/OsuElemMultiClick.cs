/*
 * Runs a multi-tap note: the ball must be tapped once at each time in the operator's MultiTime
 * list. The basic circle marks the first tap, and one pooled extra circle marks each later tap,
 * each started by OnDoUpdate CircleTime before its tap. Two counters advance separately:
 * m_nClickCurStep for taps scored and m_nCircleCurStep for circles started. A counter text shows
 * how many taps are left. When m_OsuControl is null and the tutorial is not in practice, only two
 * tutorial steps react, and they score any tap as Perfect.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OsuElemMultiClick : OsuMatchElement
{
    [SerializeField]
    private RectTransform m_ExtraCircleRoot;
    [SerializeField]
    private GameObject m_ExtraCirclePreb;
    [SerializeField]
    private Text m_CountText;

    [SerializeField]
    private ParticleSystem m_ClickEffect;
    [SerializeField]
    private ParticleSystem m_LoveEffect;

    private int m_nClickCurStep;
    private int m_nCircleCurStep;
    /// <summary>
    /// These are the indexes of the last tap and the last extra circle. There is one fewer circle
    /// than taps because the first tap uses the basic circle. Example: a MultiTime list of three
    /// entries gives 2 and 1.
    /// </summary>
    private int m_nClickFinishStep;
    private int m_nCircleFinishStep;

    private ArrayList m_arExtraCircle = new ArrayList();

    public void OnPressDownBall(BaseEventData eventData)
    {
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            if (IsOpen)
            {
                OsuOperatorMultiClick multiClickOp = (OsuOperatorMultiClick)m_OsuOperator;
                // Taps before the current tap's circle starts are ignored. Ranking uses the time
                // since that start, so CircleTime means on time.
                float realTime = multiClickOp.MultiTime[m_nClickCurStep] - OsuMatchOperator.CircleTime;
                if (ElapsedTime >= realTime)
                {
                    EMatchBeatRank rank = CalculateStepRank(ElapsedTime - realTime);
                    ClickStepFinish(rank);
                }
            }
        }
        else
        {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuMultiClickReachPFirst)
            {
                ClickStepFinish(EMatchBeatRank.Perfect);
                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuUpdateMultiClickSecond);
            }
            else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuMultiClickReachPSecond)
            {
                ClickStepFinish(EMatchBeatRank.Perfect);
                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuGoodMultiClickDialog4);
            }
        }
    }

    protected override void OnDoUpdate()
    {
        if (m_OsuControl != null || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
        {
            OsuOperatorMultiClick multiClickOp = (OsuOperatorMultiClick)m_OsuOperator;
            // Extra circle i belongs to tap i+1, so its start is read from
            // MultiTime[m_nCircleCurStep + 1]. The wasted time keeps a late frame in step.
            if (m_nCircleCurStep <= m_nCircleFinishStep)
            {
                float circleTime = multiClickOp.MultiTime[m_nCircleCurStep + 1] - OsuMatchOperator.CircleTime;
                if (ElapsedTime > circleTime)
                {
                    float wastedTime = ElapsedTime - circleTime;
                    CircleStepBegin(wastedTime);
                }
            }
            if (m_nClickCurStep <= m_nClickFinishStep)
            {
                // A tap still not made BadTime after its time is scored a miss, and the next tap
                // becomes current.
                if (ElapsedTime > multiClickOp.MultiTime[m_nClickCurStep] + OsuMatchOperator.BadTime)
                {
                    ClickStepFinish(EMatchBeatRank.Miss);
                }
            }
        }
    }

    protected override void OnReinitElement()
    {
        m_nClickCurStep = 0;
        m_nCircleCurStep = 0;
        OsuOperatorMultiClick multiClickOp = (OsuOperatorMultiClick)m_OsuOperator;
        m_nClickFinishStep = multiClickOp.MultiTime.Length - 1;
        m_nCircleFinishStep = m_nClickFinishStep - 1;
        RefreshClickCount();

        // The pool only grows. A single-tap note has a circle finish step of -1 and needs no extra
        // circles.
        for (int i = m_arExtraCircle.Count; i <= m_nCircleFinishStep; i++)
        {
            GameObject circleObj = GameObject.Instantiate(m_ExtraCirclePreb);
            circleObj.name = "Circle_" + i;
            circleObj.transform.SetParent(m_ExtraCircleRoot);
            circleObj.transform.SetAsFirstSibling();
            circleObj.transform.localPosition = Vector3.zero;
            circleObj.transform.localScale = Vector3.one;
            circleObj.transform.localRotation = Quaternion.identity;
            circleObj.SetActive(false);
            OsuTimeCircle timeCircle = circleObj.GetComponent<OsuTimeCircle>();
            m_arExtraCircle.Add(timeCircle);
        }
        for (int i = 0; i < m_arExtraCircle.Count; i++)
        {
            OsuTimeCircle curCircle = (OsuTimeCircle)m_arExtraCircle[i];
            curCircle.DisableCircle();
        }
    }
    protected override void OnCloseElement()
    {
        m_ClickEffect.Stop();
        m_LoveEffect.Stop();
    }

    /// <summary>
    /// The circle counter advances even past the last circle, and the guard then stops any further
    /// starts.
    /// </summary>
    private void CircleStepBegin(float fWastedTime)
    {
        if (m_nCircleCurStep <= m_nCircleFinishStep)
        {
            OsuTimeCircle multiCircle = (OsuTimeCircle)m_arExtraCircle[m_nCircleCurStep];
            multiCircle.EnableCircle(OsuMatchOperator.CircleTime, fWastedTime, OsuMatchOperator.BadTime, -1);
        }
        m_nCircleCurStep++;
    }
    /// <summary>
    /// Starts the next extra circle at full size, with no wasted time.
    /// </summary>
    public void EnableExtraCircle()
    {
        CircleStepBegin(0.0f);
    }
    /// <summary>
    /// Each tap closes its own circle (the basic circle for the first tap, extra circle i-1 for tap
    /// i) and reports to HandleElemBeat separately. Only the last tap closes the element. The
    /// counter keeps advancing past the last tap, but nothing more is scored.
    /// </summary>
    private void ClickStepFinish(EMatchBeatRank eClickRank)
    {
        if (m_nClickCurStep <= m_nClickFinishStep)
        {
            int curStage = m_nClickCurStep - 1;
            if (curStage < 0)
            {
                BasicCircle.DisableCircle();
            }
            else
            {
                OsuTimeCircle multiCircle = (OsuTimeCircle)m_arExtraCircle[curStage];
                multiCircle.DisableCircle();
            }
            if (eClickRank != EMatchBeatRank.Miss)
            {
                m_ClickEffect.Stop();
                m_ClickEffect.Play();
                if (IsTrueLove)
                {
                    m_LoveEffect.Stop();
                    m_LoveEffect.Play();
                }
            }
            FinishInnerStep(eClickRank, transform.localPosition);
            HandleElemBeat(eClickRank, EMatchBeatRank.Miss, 0);
            if (m_nClickCurStep == m_nClickFinishStep)
            {
                CloseOsuElement(0.5f);
            }
        }
        m_nClickCurStep++;
        RefreshClickCount();
    }
    private void RefreshClickCount()
    {
        // Example: three taps with none done shows x3. The text is hidden once one or no taps
        // remain.
        int clickCount = m_nClickFinishStep - m_nClickCurStep + 1;
        m_CountText.text = "x" + clickCount.ToString();
        if (clickCount > 1)
        {
            m_CountText.gameObject.SetActive(true);
        }
        else
        {
            m_CountText.gameObject.SetActive(false);
        }
    }
}
