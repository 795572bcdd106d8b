/*
 * Shows an activity page whose description and begin-to-end time text come from the activity's
 * static data.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class ActivityCenterShoppingStreet : ActivityDetailBase
{
    [SerializeField]
    private Text m_ActivityDescription = null;
    [SerializeField]
    private Text m_TimeRange = null;

    public override void InitUI()
    {
        ActivityStaticData activityData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);

        // The guard makes later InitUI calls leave the text as it is.
        if (!m_HasInitUI)
        {
            m_HasInitUI = true;
            m_ActivityDescription.text = activityData.Description;
            m_TimeRange.text = activityData.BeginTime + " - " + activityData.EndTime;
        }
    }
}
