/*
 * Star Dance menu button whose State setter picks its text, pulsing animation and visibility,
 * while SetTimeText writes a countdown as hh:mm:ss.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarDanceMenuButton : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;

    private EStarDanceMenuButtonState m_State;

    public EStarDanceMenuButtonState State
    {
        get
        {
            return m_State;
        }
        set
        {
            // Reset first, so text left enlarged by the OpenSoon pulse starts from normal size in
            // the next state.
            m_Text.transform.localScale = Vector3.one;

            switch (value)
            {
                case EStarDanceMenuButtonState.OpenSoon:
                    m_Text.text = SystemTips.GetTipsContent("Activity_OpeningSoon");
                    float toScale = 1.2f;
                    Vector3 toScaleEnd = new Vector3(toScale, toScale, toScale);
                    // Ping-pong loop between the current scale and 1.2, with 0.25 as the tween
                    // duration.
                    TweenScale.Tween(m_Text.gameObject, toScaleEnd, EaseType.Linear, LoopType.Pingpong, 0.25f, null);
                    gameObject.SetActive(true);
                    break;
                // Opening removes the pulse but sets no text, so the text stays whatever was last
                // written, for example by SetTimeText.
                case EStarDanceMenuButtonState.Opening:
                    Destroy(m_Text.GetComponent<TweenScale>());
                    gameObject.SetActive(true);
                    break;
                case EStarDanceMenuButtonState.Closed:
                    Destroy(m_Text.GetComponent<TweenScale>());
                    m_Text.text = SystemTips.GetTipsContent("StarDance_TimeToExchange");
                    gameObject.SetActive(true);
                    break;
                // None hides the button; the stored state is still updated below.
                case EStarDanceMenuButtonState.None:
                    gameObject.SetActive(false);
                    break;
            }

            m_State = value;
        }
    }

    public void SetTimeText(int time)
    {
        m_Text.text = FormatTime(time);
    }

    /// <summary>
    /// Same hh:mm:ss rules as the exchange panel's countdown: 59 gives 00:00:59 and 3600 gives
    /// 01:00:00.
    /// </summary>
    private string FormatTime(int time)
    {
        int hour = 0;
        int minute = 0;
        int second = 0;

        if (time >= 60)
        {
            second = time % 60;
            minute = time / 60;
            if (minute >= 60)
            {
                hour = minute / 60;
                minute %= 60;
            }
        }
        else
        {
            second = time;
        }

        return (hour >= 10 ? hour.ToString() : hour.ToString("D2")) +
                            ":" + minute.ToString("D2") + ":" + second.ToString("D2");
    }
}
