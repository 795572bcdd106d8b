/*
 * Builds the list of news tabs and the news detail panel beside it. ShowView keeps only configs
 * whose linked activity is running at the current server time and re-keys them 0, 1, 2 so each key
 * matches a tab index. It then reuses existing tabs or instantiates new ones, hides leftover tabs
 * and selects the first kept entry. Selecting fills the shared ActivityNewMessage panel and marks
 * only the matching visible tab as selected. Showing the group also shows its parent and resets
 * its vertical position; hiding it also hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class ActivityNewsTabGroup : MonoBehaviour {
    [SerializeField]
    private GameObject m_ActivityTabPreb;
    [SerializeField]
    private ActivityContent m_ActivityContent;

    [SerializeField]
    private RectTransform m_RectTransform;
    [SerializeField]
    private ActivityNewMessage m_NewMessage;
    /// <summary>
    /// Created on first use by the ActivityNewMessage property; the serialized m_NewMessage serves
    /// only as the template.
    /// </summary>
    private ActivityNewMessage m_ActivityNewMessage;

    [SerializeField]
    private int m_ActivityTabHeight = 60;
    [SerializeField]
    private int m_ActivityTabInterval = 10;
    private readonly List<ActivityNewsTab> m_ActivityNewsTabs = new List<ActivityNewsTab>();

    private ActivityNewMessage ActivityNewMessage
    {
        get
        {
            if (m_ActivityNewMessage == null)
            {
                // The copy is placed under m_RectTransform at a fixed offset and size, and starts
                // hidden until InitView shows it.
                m_ActivityNewMessage = Instantiate(m_NewMessage.gameObject).GetComponent<ActivityNewMessage>();
                Transform messageTransform = m_ActivityNewMessage.transform;
                messageTransform.SetParent(m_RectTransform.transform);
                messageTransform.localPosition = new Vector3(90, -13, 0);
                messageTransform.localScale = Vector3.one;

                RectTransform rectTransform = m_ActivityNewMessage.GetComponent<RectTransform>();
                rectTransform.sizeDelta = new Vector2(518, 380);
                m_ActivityNewMessage.gameObject.SetActive(false);
            }
            return m_ActivityNewMessage;
        }
    }

    public void ShowView( Dictionary<int, NewMessageConf> activityInfoList)
    {
        SetViewVisible(false);
        if (activityInfoList != null && activityInfoList.Count != 0)
        {
            //过滤掉未开启的活动
            Dictionary<int, NewMessageConf> acctivityInfoList = new Dictionary<int, NewMessageConf>();
            // Keys count kept entries only, so CreateOrReuseActivityNewsTab can read
            // infoList[index] for every index from 0 to Count-1.
            int i = 0;
            foreach (var item in activityInfoList)
            {
                if (item.Value == null) continue;

                ActivityStaticData actData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(item.Value.ActivityId);

                // Both bounds are strict, and a config with no static entry is dropped.
                if (actData != null && System.DateTime.Parse(actData.BeginTime) < ServerTime.Instance.CurServerTime && System.DateTime.Parse(actData.EndTime) > ServerTime.Instance.CurServerTime)
                {
                    acctivityInfoList.Add(i, item.Value);
                    i += 1;
                }
            } 

            int activityCount = acctivityInfoList.Count;
            // Captured before tabs are created, so HideUselessActivityTab hides only tabs beyond
            // the new count; for example, 5 old tabs and 3 entries hide tabs 3 and 4.
            int currentCount = m_ActivityNewsTabs.Count;
            CreateOrReuseActivityNewsTab(acctivityInfoList);
            HideUselessActivityTab(currentCount, activityCount);
            if (acctivityInfoList.Count > 0)
            {
                OnSelectActivity(acctivityInfoList[0].Id);
            }
        }
        else
        {
            HideAllActivityTab();
        }
        SetViewVisible(true);
    }

    /// <summary>
    /// Returns the index of the visible tab with this Id, or 0 when none matches.
    /// </summary>
    public int OnSelectActivity(int id)
    {
        int index = 0;

        // The detail panel is filled even when no visible tab carries this Id.
        ActivityNewMessage.InitView(id);

        if (m_ActivityNewsTabs != null && m_ActivityNewsTabs.Count != 0)
        {
            for (int i = 0; i < m_ActivityNewsTabs.Count; i++)
            {
                var newsTab = m_ActivityNewsTabs[i];
                if (newsTab.IsViewVisible() && newsTab.GetActivityInfo().Id == id)
                {
                    newsTab.IsSelected = true;
                    index = i;
                }
                else
                {
                    newsTab.IsSelected = false;
                }
            }
        }
        return index;
    }

    private void CreateOrReuseActivityNewsTab(Dictionary<int, NewMessageConf> infoList)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        // The height fits all tabs plus gaps: with the defaults 60 and 10, 3 entries give 70 * 3 +
        // 10 = 220.
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x,
            (m_ActivityTabHeight + m_ActivityTabInterval) * infoList.Count + m_ActivityTabInterval);

        int tabCount = m_ActivityNewsTabs.Count;
        int index;
        ActivityNewsTab tab;
        for (index = 0; index < infoList.Count; index++)
        {
            if (index < tabCount)
            {
                tab = m_ActivityNewsTabs[index];
            }
            else
            {
                GameObject obj = Instantiate(m_ActivityTabPreb);
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                tab = obj.GetComponent<ActivityNewsTab>();
                m_ActivityNewsTabs.Add(tab);
            }
            if (tab != null)
            {
                // InitTab may still hide the tab when the config's own times fall outside the
                // window.
                tab.InitTab(infoList[index], this);
            }
        }
    }

    private void HideUselessActivityTab(int tabCount, int activityCount)
    {
        if (activityCount < tabCount)
        {
            for (int index = activityCount; index < tabCount; index++)
            {
                ActivityNewsTab tab = m_ActivityNewsTabs[index];
                tab.SetViewVisible(false);
            }
        }
    }

    private void HideAllActivityTab()
    {
        for (int index = 0; index < m_ActivityNewsTabs.Count; index++)
        {
            m_ActivityNewsTabs[index].SetViewVisible(false);
        }
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        // The parent is toggled too, so it shows and hides along with the tab list.
        gameObject.transform.parent.gameObject.SetActive(visible);

        if (visible)
        {
            // Showing scrolls the list back to its top by zeroing the anchored y.
            Vector3 pos = gameObject.GetComponent<RectTransform>().anchoredPosition3D;       
            pos.y = 0;
            gameObject.GetComponent<RectTransform>().anchoredPosition3D = pos;
        }
        else
        {
           // The panel's own SetViewVisible(false) also releases its icon atlases.
           ActivityNewMessage.SetViewVisible(false);
        }
    }
}
