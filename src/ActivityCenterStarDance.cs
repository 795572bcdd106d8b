/*
 * Shows the Star Dance activity panel: the description and date range are written once, then the
 * enter-button sprite and a countdown to the begin time follow the activity status. While the
 * component is enabled, status notifications re-run the button refresh, and Update ticks the
 * countdown every frame against server time. Clicking enter while the activity is unopened shows a
 * tip, with a separate message in the last ten minutes before start. Otherwise, in the world
 * location, the click closes the activity center, switches the world camera to the Star Dance view
 * and hides this panel.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using StaticData;

public class ActivityCenterStarDance : ActivityDetailBase
{
    [SerializeField]
    private Text m_ActivityDescription = null;
    [SerializeField]
    private Text m_TimeRange = null;


    [SerializeField]
    private Text m_CountDownTime = null;
    
    [SerializeField]
    private Image m_IntoButtonImg = null;

    [SerializeField]
    private Sprite[] m_Sprites = null;

    public void OnClickIntoStarDance()
    {
        // Positive while the start is ahead, negative once the begin time has passed.
        TimeSpan timeToStart = ActivityLogic.Instance.GetActivityData().StarDanceData.BeginTime.Subtract(ServerTime.Instance.CurServerTime);

        if (ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(ActivityType).activityStatus == Protocols.ACTIVITY_STATUS_TYPE.UNOPENED)
        {
            // E.g. 7.5 minutes before start gives the opening-soon tip; 25 minutes, or a begin
            // time already past while still unopened, gives the generic not-open tip.
            if (timeToStart.TotalMinutes >= 0 && timeToStart.TotalMinutes <= 10)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("StarDance_OpeningSoon"));
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Activity_StarDanceNotOpen"));
            }
        }
        else
        {
            // Outside the world location, a click on an opened activity does nothing.
            if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
            {
                UIManager.HideUI(EWndID.UI_ActivityCenter);
                WorldScene ws = MSceneBehaviour.Current.GetComponent<WorldScene>();
                if(ws != null)
                {
                    ws.ResetCamera(EWndID.UI_StarDance);
                }
                    
                SetViewVisible(false);
            }
        }
    }

    public override void InitUI()
    {
        ActivityStaticData tempActivityStaticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);

        // Only the static text is guarded; the button and countdown refresh on every InitUI call.
        if (!m_HasInitUI)
        {
            m_HasInitUI = true;

            m_ActivityDescription.text = tempActivityStaticData.Description;

            m_TimeRange.text = tempActivityStaticData.BeginTime + " - " + tempActivityStaticData.EndTime;

        }

        RefreshButtonAndTime();
    }

    void OnEnable()
    {
        // Paired with the removal in OnDisable, so status refreshes only reach an active panel.
        EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", RefreshButtonAndTime);

    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", RefreshButtonAndTime);
    }

    void RefreshButtonAndTime()
    {
        // Index 1 is used for unopened and index 0 otherwise, so m_Sprites needs at least two
        // entries.
        if (ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(ActivityType).activityStatus == Protocols.ACTIVITY_STATUS_TYPE.UNOPENED)
        {
            m_IntoButtonImg.sprite = m_Sprites[1];
            m_CountDownTime.gameObject.SetActive(true);
            RefreshTime();
        }
        else
        {
            m_IntoButtonImg.sprite = m_Sprites[0];
            m_CountDownTime.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// Runs even after opening; RefreshTime then keeps the countdown hidden once the begin time has
    /// passed.
    /// </summary>
    void Update()
    {
        RefreshTime();
    }

    void RefreshTime()
    {
        TimeSpan timeToStart = ActivityLogic.Instance.GetActivityData().StarDanceData.BeginTime.Subtract(ServerTime.Instance.CurServerTime);

        double Second = timeToStart.TotalSeconds;

        if (Second > 0)
        {
            // The cast truncates fractional seconds before dividing, e.g. 3725.8 s becomes 3725,
            // which shows 1 h 2 min 5 s; hours are not capped, so 90000 s shows 25 h.
            int hour = (int)Second / 3600;
            int minute = ((int)Second - hour * 3600) / 60;
            int second = ((int)Second - hour * 3600 - minute * 60);
            m_CountDownTime.text = SystemTips.GetTipsContent("All_HHMMSS", hour.ToString(), minute.ToString(), second.ToString());
        }
        else
        {
            // Hides the countdown at or after the begin time, even while the status still reads
            // unopened.
            m_CountDownTime.gameObject.SetActive(false);
        }
    }

}
