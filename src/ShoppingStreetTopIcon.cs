/*
 * Shows the shopping street activity's current stage icon and a countdown read from the shared
 * activity data. Show activates the object and calls ResetShoppingStreetStatus, which picks the
 * stage sprite and decides whether the countdown runs. While it runs, Update refreshes the timer
 * text each frame, and once every target is reached a fixed completion message replaces it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShoppingStreetTopIcon : MonoBehaviour
{
    [SerializeField]
    Image                           m_StageIcon;
    [SerializeField]
    Sprite[]                        m_StageSprites;

    [SerializeField]
    GameObject                      m_TimeObj;
    [SerializeField]
    Text                            m_TimeText;

    /// <summary>
    /// Holds the last remaining time read from the activity data; Update overwrites it each frame
    /// rather than counting it down locally.
    /// </summary>
    private float                   m_CurOnlineSeconds = 0;
    private bool                    m_StartCountDown = false;

    public void Show()
    {
        this.gameObject.SetActive(true);
        ResetShoppingStreetStatus();
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    void ResetShoppingStreetStatus()
    {
        ShoppingStreetData data = ActivityLogic.Instance.GetActivityData().ShoppingStreetData;
        int count = data.TargetId;
        if( count > 0)
        {
            m_StageIcon.gameObject.SetActive(true);
            // TargetId indexes the sprites directly, so the array needs an element at that index,
            // and slot 0 is never shown.
            m_StageIcon.sprite= m_StageSprites[count];
        }
        else
        {
            m_StageIcon.gameObject.SetActive(false);
        }

        m_CurOnlineSeconds = data.CountDownTime;

        // The countdown stops once TargetId reaches the target count, so Update no longer
        // overwrites the completion text.
        if (count < data.GetTargetCount())
        {
            m_StartCountDown = true;
            m_TimeText.text = CalOnlineTime((int)m_CurOnlineSeconds);
        }
        else
        {
            m_StartCountDown = false;
            m_TimeText.text = SystemTips.GetTipsContent("All_Get") + SystemTips.GetTipsContent("All_Reward") + "！";
        }
	}

    void Update()
    {
	    if(m_StartCountDown)
        {
            ShoppingStreetData data = ActivityLogic.Instance.GetActivityData().ShoppingStreetData;
            m_CurOnlineSeconds = data.CountDownTime;
            
            if (m_CurOnlineSeconds <= 0)
            {
                m_CurOnlineSeconds = 0;
            }

            m_TimeText.text = CalOnlineTime(m_CurOnlineSeconds);
        }
    }

    /// <summary>
    /// Truncates to whole seconds and drops the hour field under an hour, e.g. 3725 gives
    /// "01:02:05" and 125 gives "02:05".
    /// </summary>
    string CalOnlineTime(float seconds)
    {
        int hour = (int)seconds / 3600;
        int minute = ((int)seconds - hour * 3600) / 60;
        int second = (int)seconds - hour * 3600 - minute * 60;

        if (hour <= 0)
        {
            return string.Format("{0:D2}:{1:D2}", minute, second);
        }
        else
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
    }
}
