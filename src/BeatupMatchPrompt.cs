/*
 * Shows a three-step countdown over a section's move time, stepping each entry of m_CountDown on a
 * repeating timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeatupMatchPrompt : MonoBehaviour
{
    [SerializeField]
    Transform[] m_CountDown;

    private int m_nPromptStep = 0;
    public void ActivePrompt(float fDuration)
    {
        gameObject.SetActive(true);
        // m_CountDown needs at least three entries.
        for (int i = 0; i < 3; i++)
        {
            m_CountDown[i].gameObject.SetActive(false);
            m_CountDown[i].localPosition = Vector3.zero;
        }
        m_nPromptStep = 3;
        // The first step comes after fDuration/3, then one every 0.6*fDuration, and CheckStep is
        // found by its name. With fDuration 1, steps land at about 0.33, 0.93 and 1.53 s, and the
        // prompt hides at 2.13 s.
        InvokeRepeating("CheckStep", fDuration / m_nPromptStep, fDuration * 0.6f);
    }

    private void CheckStep()
    {
        if (m_nPromptStep > 0)
        {
            // 上一步与本步同时施效
            if (m_nPromptStep < 3)
            {
                m_CountDown[m_nPromptStep].gameObject.SetActive(false);
            }
            m_CountDown[m_nPromptStep - 1].gameObject.SetActive(true);
            m_nPromptStep--;
        }
        else
        {
            gameObject.SetActive(false);
            CancelInvoke();
        }
    }
}
