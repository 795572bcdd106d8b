/*
 * Shows the love-date menu button in one of its states. The State setter resets the label scale,
 * starts or stops a looping scale pulse on the label or the background, shows or hides the button,
 * and stores the new state last. SetTimeText writes a countdown formatted as
 * hours:minutes:seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoupleDateMenuBtn : MonoBehaviour {
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private Image m_Bg;
    private ECoupleDateMenuBtnState m_State;
    public ECoupleDateMenuBtnState State {
        get {
            return m_State;
        }
        set {
            m_Text.transform.localScale = Vector3.one;
            // OpenSoon pulses the label and stops the background pulse. Opening removes the label
            // pulse and pulses the background only while the player's date status is "invited".
            // None and Closed remove both pulses and hide the button.
            switch (value) {
                case ECoupleDateMenuBtnState.OpenSoon:
                    m_Text.text = SystemTips.GetTipsContent("Activity_OpeningSoon");
                    TweenScale.Tween(m_Text.gameObject, new Vector3(1.2f, 1.2f, 1.2f), EaseType.Linear, LoopType.Pingpong, 0.4f);
                    gameObject.SetActive(true);
                    StopTween();
                    break;
			case ECoupleDateMenuBtnState.Opening:
				Destroy (m_Text.GetComponent<TweenScale> ());
				gameObject.SetActive (true);
                    var data = ActivityLogic.Instance.GetActivityData();
                    if (data.CoupleDateData.Status == Protocols.EDateStatus.DateStatusBeInvited) {
                        StartTween();
                    } else {
                        StopTween();
                    }
				break;
			case ECoupleDateMenuBtnState.None:
			case ECoupleDateMenuBtnState.Closed:
				Destroy (m_Text.GetComponent<TweenScale> ());
				gameObject.SetActive (false);
				StopTween ();
                    break;
            }
            m_State = value;
        }
    }

    public void SetText(string content) {
        m_Text.text = content;
    }

	public void SetTimeText(int time) {
		m_Text.text = FormatTime (time);
	}
	private void StartTween() {
		// m_TweenScale prevents background tweens from stacking. StopTween clears it, so the next
		// StartTween creates a fresh one.
		if (m_TweenScale == null) {
			m_TweenScale = TweenScale.Tween(m_Bg.gameObject, new Vector3(1.15f, 1.15f), EaseType.Linear, LoopType.Pingpong, 0.25f);
            }
	}
	private void StopTween() {
		if (m_TweenScale != null) {
			TweenScale.Deactive(m_Bg.gameObject);
			Destroy(m_TweenScale);
			m_TweenScale = null;
		}
	}
	private TweenScale m_TweenScale;
	private string FormatTime(int time)
	{
		int hour = 0, minute = 0, second = 0;
		// Example: 3725 gives second 5 and minute 62, then hour 1 and minute 2, so the result is
		// 01:02:05. Hours below 10 are padded to two digits.
		if (time >= 60) {			
			second = time % 60;
			minute = time/60;
			if(minute >= 60)
			{
				hour = minute/60;
				minute = minute % 60;
			}
			}else{
			second=time;
		}
		
		return (hour >= 10 ? hour.ToString() : hour.ToString("D2")) + ":" +
			minute.ToString("D2") + ":" +
				second.ToString("D2");
	}
}
