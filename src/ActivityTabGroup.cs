/*
 * Builds and drives the activity tab list. ShowView runs as a coroutine that reuses or
 * instantiates tabs for each activity status and hides surplus tabs. It then selects the requested
 * activity and scrolls so the selected tab is centered. Selection goes through OnSelectActivity,
 * which tells ActivityContent to show that activity and marks only the matching visible tab. Each
 * tab's index in m_ActivityList is also the index used for centering.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class ActivityTabGroup : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ActivityTabPreb;
    [SerializeField]
    private ActivityContent m_ActivityContent;

    [SerializeField]
    private int m_ActivityTabHeight = 60;
    [SerializeField]
    private int m_ActivityTabInterval = 10;
    private readonly List<ActivityTab> m_ActivityList = new List<ActivityTab>();

    /// <summary>
    /// When the list has entries no yield is reached, so the whole body runs on the first MoveNext;
    /// only the empty case waits one frame before showing.
    /// </summary>
    public IEnumerator ShowView(int selectedActivity, List<PlayerActivityStatus> activityInfoList)
    {
        SetViewVisible(false);
        if (activityInfoList != null && activityInfoList.Count != 0)
        {
            var activityCount = activityInfoList.Count;
            var currentCount = m_ActivityList.Count;
            CreateOrReuseActivityTab(activityInfoList);
            HideUselessActivityTab(currentCount, activityCount);
            // Selection happens after all tabs are built and the surplus ones hidden, so the
            // returned index refers to a visible tab.
            // Showing resets y to 0, so it happens before the centering done by SetTabToCenter.
            SetViewVisible(true);
            SetTabToCenter(OnSelectActivity(selectedActivity));
        }
        else
        {
            HideAllActivityTab();
            yield return null;
            SetViewVisible(true);
        }
    }

    /// <summary>
    /// Selects the first activity in the list and yields once for each yield of the inner ShowView,
    /// so it also completes at once for a non-empty list.
    /// </summary>
    public IEnumerator ShowView(List<PlayerActivityStatus> activityInfoList)
    {
        if (activityInfoList != null && activityInfoList.Count != 0)
        {
            var itor= ShowView(activityInfoList[0].activityId, activityInfoList);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        else
        {
            HideAllActivityTab();
            yield return null;
        } 
    }

    /// <summary>
    /// Returns the index of the visible tab with this id, or 0 when none matches, in which case the
    /// first tab gets centered.
    /// </summary>
    public int OnSelectActivity(int activityId)
    {
        int index = 0;

        ACTIVITY_TYPE activityType = ActivityLogic.Instance.GetActivityData().GetActivityTypeById(activityId);
        m_ActivityContent.OnSelectActivity(activityId, activityType);

        if (m_ActivityList != null && m_ActivityList.Count != 0)
        {
            for (int i = 0; i < m_ActivityList.Count; i++)
            {
                ActivityTab tab = m_ActivityList[i];
                if (tab.IsViewVisible() && tab.GetActivityInfo().activityId == activityId)
                {
                    tab.IsSelected = true;
                    index = i;
                }
                else
                {
                    tab.IsSelected = false;
                }
            }
        }
        return index ;
    }

    public void RefreshAvailableRewardStatus()
    {
        for (int i = 0; i < m_ActivityList.Count; i++)
        {
            ActivityTab tab = m_ActivityList[i];
            if (tab.IsViewVisible())
            {
                tab.RefreshAvailableRewardStatus();
            }   
        }
    }

    private void CreateOrReuseActivityTab(List<PlayerActivityStatus> activityInfoList)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, 
            (m_ActivityTabHeight + m_ActivityTabInterval) * activityInfoList.Count + m_ActivityTabInterval);

        int tabCount = m_ActivityList.Count;
        int index;
        ActivityTab tab;
        for (index = 0; index < activityInfoList.Count; index++)
        {
            if (index < tabCount)
            {
                tab = m_ActivityList[index];
            }
            else
            {
                GameObject obj = Instantiate(m_ActivityTabPreb);
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                tab = obj.GetComponent<ActivityTab>();
                m_ActivityList.Add(tab);
            }
            if (tab != null)
            {
                tab.InitTab(activityInfoList[index], this);
                // InitTab shows the tab only when static data exists, but this call shows it
                // either way.
                tab.SetViewVisible(true);
            }
        }
    }

	private void HideUselessActivityTab(int tabCount, int activityCount) 
	{
		if (activityCount < tabCount) 
		{
			for (int index = activityCount; index < tabCount; index++) 
			{
                ActivityTab tab = m_ActivityList [index];
				tab.SetViewVisible (false);
			}
		}
	}

	private void HideAllActivityTab() 
	{
		for (int index = 0; index < m_ActivityList.Count; index++) 
		{
            m_ActivityList[index].SetViewVisible(false);
		}
	}

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);

        if (visible)
        {
            Vector3 pos = gameObject.GetComponent<RectTransform>().anchoredPosition3D;
            pos.y = 0;
            gameObject.GetComponent<RectTransform>().anchoredPosition3D = pos;
        }
    }

    /// <summary>
    /// Shifts the list so the tab at index sits mid-view; with the defaults 60 and 10, overHeight
    /// is 215, so index 0 gives 40 - 215 = -175 and index 5 gives 390 - 215 = 175.
    /// </summary>
    private void SetTabToCenter(int index)
    {
        float overHeight = 3 * m_ActivityTabHeight + 3.5f * m_ActivityTabInterval; 
        float movedHeight = (index + 0.5f) * m_ActivityTabHeight + (index + 1) * m_ActivityTabInterval;
        float tmpY = movedHeight - overHeight;
        RectTransform rect = GetComponent<RectTransform>();
        rect.anchoredPosition3D =new Vector3(rect.anchoredPosition3D.x, tmpY, 0);
    }
}
