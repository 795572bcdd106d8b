/*
 * Runs a three-step countdown. ActivePrompt shows the last digit and starts a looping fill tween
 * on the time circle, with StepOver as its callback. Each StepOver hides the current digit and
 * steps down. At zero, CheckStep stops the tween and hides the circle.
 */
using UnityEngine;
using UnityEngine.UI;

public class OsuMatchPrompt : MonoBehaviour
{
    [SerializeField]
    private Image m_TimeCircle;
    [SerializeField]
    private Transform[] m_CountDown;

    private int m_nPromptStep = 0;

    public void ActivePrompt(float fDuration)
    {
        m_nPromptStep = 3;
        CheckStep();

        m_TimeCircle.fillAmount = 0f;
        m_TimeCircle.gameObject.SetActive(true);

        // Each fill segment is a third of fDuration, so a 3-second prompt gives 1-second segments.
        TweenFill.Tween(m_TimeCircle.gameObject, 1.0f, EaseType.Linear,
            LoopType.Loop, fDuration / m_nPromptStep, StepOver);
    }

    private void CheckStep()
    {
        if (m_nPromptStep > 0)
        {
            m_CountDown[m_nPromptStep - 1].gameObject.SetActive(true);
        }
        else
        {
            TweenFill.Deactive(m_TimeCircle.gameObject);
            m_TimeCircle.gameObject.SetActive(false);
        }
    }

    private void StepOver()
    {
        m_CountDown[m_nPromptStep - 1].gameObject.SetActive(false);
        --m_nPromptStep;
        CheckStep();
    }
}
