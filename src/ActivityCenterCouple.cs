/*
 * Fills the couple activity panel once, setting the description and a time range built from the
 * static activity data.
 */
using UnityEngine;
using UnityEngine.UI;

using Protocols;
using StaticData;

public class ActivityCenterCouple : ActivityDetailBase
{
    [SerializeField]
    private Text m_ActivityDescription;
    [SerializeField]
    private Text m_TimeRange;

  
    public override void InitUI()
    {
        ActivityStaticData activityStaticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
        if (!m_HasInitUI)
        {
            m_HasInitUI = true;
            //更新活动简介
            m_ActivityDescription.text = activityStaticData.Description;
            
            //更新活动时间
            string[] weekTimeEn = { "Sun.", "Mon.", "Tue.", "Wed.", "Thu.", "Fri.", "Sat."};
            // WeeklyActivity is read as two comma-separated day indices, in either order, into the
            // Sunday-first array. For "5,1" the text is "Mon." + BeginTime + " - " + "Fri." +
            // EndTime. Anything else, such as one value or non-numbers, shows only the two times.
            string[] temp = activityStaticData.WeeklyActivity.Split(',');
            int weekBegin = 0, weekEnd = 0;
            if (temp.Length == 2 && int.TryParse(temp[0], out weekBegin) && int.TryParse(temp[1], out weekEnd))
            {
                string beginWeek = weekTimeEn[Mathf.Min(weekBegin, weekEnd) ];
                string endWeek = weekTimeEn[Mathf.Max(weekBegin, weekEnd) ];
                m_TimeRange.text = beginWeek + activityStaticData.BeginTime + " - " + endWeek + activityStaticData.EndTime; 
            }
            else
            {
                m_TimeRange.text = activityStaticData.BeginTime + " - " + activityStaticData.EndTime;
            }
        }


    }

  

}
