/*
 * Seven-day target detail panel. On the first InitUI it builds one ActivityElem7DaysTarget per
 * configured target, and each refresh copies the server's status list onto those rows by index and
 * stores the activity and reward end times. Update redraws the two countdowns from those stored
 * times against server time. While enabled, the panel listens for the seven-day target state
 * notification, which refreshes the rows and advances the guide. When quest template 148 is
 * accepted, completed or submitted, enabling the panel also scrolls to the first claimable row and
 * marks it with the shared selection highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ActivityDetail7DaysTarget : ActivityDetailBase 
{
    [SerializeField]
    RectTransform m_ElemContainer;
    [SerializeField]
    ActivityElem7DaysTarget m_ElemPrefab;
    [SerializeField]
    private Text m_ActivityTime;
    [SerializeField]
    private Text m_ActivityDesc;
    [SerializeField]
    private Text m_DueTimeTxt;
    [SerializeField]
    private Text m_RewardDueTimeTxt;
    [SerializeField]
    public ScrollRect m_ScrollRect;

    /// <summary>
    /// Rows are kept in creation order, and index i must line up with index i of the server's
    /// targetStatus list.
    /// </summary>
    private List<ActivityElem7DaysTarget> m_Elems = new List<ActivityElem7DaysTarget>();
    public List<ActivityElem7DaysTarget> Elems { get { return m_Elems; } }

    private float m_CurTime = 0f;
    private System.DateTime m_ActDuetime;      //活动剩余时间
    private System.DateTime m_RewDuetime;      //奖励领取剩余时间

    private void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_ActivitySevenDayTargetStateNtf", HandleActivity7DaysTargetStateNtf);

        Protocols.AcceptedQuestStatus questStatus = QuestLogic.Instance.GetStatusByTemplateId(148);//七日目标指引任务
        if (questStatus == Protocols.AcceptedQuestStatus.Completed || questStatus == Protocols.AcceptedQuestStatus.Submitted || questStatus == Protocols.AcceptedQuestStatus.Accepted)
        {
            StartCoroutine(LocateItem());
        }
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_ActivitySevenDayTargetStateNtf", HandleActivity7DaysTargetStateNtf);
        // The selection highlight is shared through CommonUI, so it is hidden here when the panel
        // is disabled.
        CommonUI.Instance.HideActivityItemSelected();
    }

    private void Update()
    {
        // Redraws only when more than a second has passed since the last redraw. Both countdowns
        // are whole seconds, truncated toward zero.
        if (Time.time - m_CurTime > 1f)
        {
            m_CurTime = Time.time;
            SetTimeToShow((int)(m_ActDuetime - ServerTime.Instance.CurServerTime).TotalSeconds, m_DueTimeTxt);
            SetTimeToShow((int)(m_RewDuetime - ServerTime.Instance.CurServerTime).TotalSeconds, m_RewardDueTimeTxt);
        }
    }

    public override void InitUI()
    {
        if (!m_HasInitUI)
        {
            m_HasInitUI = true;
            StaticData.ActivityStaticData data = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
            // The init flag is already set at this point. If static data is missing, this returns
            // without building rows or refreshing, and later calls skip the build and go straight
            // to RefreshUI.
            if (data == null) { return; }
            m_ActivityDesc.text = data.Description;
            Dictionary<int,StaticData.SevenDayTargetConf> dic =  ActivityLogic.Instance.GetActivityData().SevenDayTargetConfDic;
            // Rows follow the dictionary's enumeration order, which is the order RefreshUI assumes
            // when it matches statuses to rows.
            foreach(KeyValuePair<int,StaticData.SevenDayTargetConf> elem in dic)
            {
                GameObject go = Instantiate<GameObject>(m_ElemPrefab.gameObject);
                ActivityElem7DaysTarget comp = go.GetComponent<ActivityElem7DaysTarget>();
                m_Elems.Add(comp);
                comp.RefreshUI(elem.Value);
                Transform trans = go.transform;
                trans.SetParent(m_ElemContainer);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
            }
        }
        RefreshUI();
    }

    private void RefreshUI()
    {
        Protocols.PlayerActivitySevenDayTargetStateNtf stateNtf = ActivityLogic.Instance.GetActivityData().TargetStateNtf;
        if(stateNtf != null)
        {
            List<Protocols.ACTIVITY_TARGET_STATUS_TYPE> typeList = stateNtf.targetStatus;
            // Statuses beyond the number of rows are ignored, and rows without a status keep their
            // last state.
            for(int i = 0; i < typeList.Count; ++i)
            {
                if(i < m_Elems.Count)
                {
                    m_Elems[i].RefreshUI(typeList[i]);
                }
            }
            //时间
            m_ActivityTime.text = stateNtf.beginTime.ToString("yyyy-MM-dd HH:mm:ss") + " - " + stateNtf.endTime.ToString("yyyy-MM-dd HH:mm:ss");
            m_ActDuetime = stateNtf.endTime;
            m_RewDuetime = stateNtf.rewardEndTime;
        }
        else
        {
            GlobalFunc.LogError("ActivityLogic.Instance.GetActivityData().TargetStateNtf is null");
        }
    }

    private void HandleActivity7DaysTargetStateNtf()
    {
        RefreshUI();
        GuideData.Instance.Trigger(EGuideStep.SevenDayTarget_ACClose);
    }

    private void SetTimeToShow(int dueTime, Text UIText)
    {
        string time = string.Empty;
        // Picks a format by size: up to 60 seconds shows seconds; up to an hour, minutes and
        // seconds; up to a day, hours, minutes and seconds; beyond that, days as well. For 3725
        // the hour branch gives 1, 2 and 5, and for 90061 the day branch gives 1, 1, 1 and 1.
        if(dueTime <= 0)
        {
            time = SystemTips.GetTipsContent("All_Over");
        }
        else if (dueTime <= 60)
        {
            time = dueTime + SystemTips.GetTipsContent("All_Second");
        }
        else if (dueTime <= 3600 && dueTime > 60)
        {
            int min = GetMinute(dueTime);
            int second = dueTime % 60;
            time = min + SystemTips.GetTipsContent("All_Minute") + second + SystemTips.GetTipsContent("All_Second");
        }
        else if (dueTime <= 86400 && dueTime > 3600)
        {
            int hour = GetHour(dueTime);
            int min = GetMinute(dueTime % 3600);
            int second = dueTime % 60;
            time = SystemTips.GetTipsContent("All_HHMMSS", new string[]{(hour).ToString(), (min).ToString(), (second).ToString()});
        }
        else if (dueTime > 86400)
        {
            int day = GetDay(dueTime);
            int hour = GetHour(dueTime % 86400);
            int min = GetMinute(dueTime % 3600);
            int second = dueTime % 60;
            time =  SystemTips.GetTipsContent("All_DDHHMMSS", new string[]{(day).ToString(), (hour).ToString(), (min).ToString(), (second).ToString()});
        }

        // The label prefix depends on which of the two fields was passed; any other Text is left
        // unchanged.
        if (UIText == m_DueTimeTxt)
        {
            UIText.text = SystemTips.GetTipsContent("Activity_EndTime") + ":" + time;
        }
        else if (UIText == m_RewardDueTimeTxt)
        {
            UIText.text = SystemTips.GetTipsContent("Activity_EndOfTheAwardTime") + ":" + time;
        }
    }

    int GetMinute(int time)
    {
        // Gets whole minutes by removing the remainder first, e.g. 125 gives (125 - 5) / 60 = 2.
        // The hour and day helpers do the same with 3600 and 86400.
        return (time - time % 60) / 60;
    }
    int GetHour(int time)
    {
        return (time - time % 3600) / 3600;
    }
    int GetDay(int time)
    {
        return (time - time % 86400) / 86400;
    }

    private IEnumerator LocateItem()
    {
        yield return new WaitForSeconds(0.2f);

        RectTransform selfRect = transform as RectTransform;
        RectTransform pRect = m_ScrollContent.transform.parent as RectTransform;
        Vector2 selfSize = selfRect.sizeDelta;
        // halfY is half the panel height plus half the scroll viewport height. Twice that value is
        // subtracted from the content height to get the furthest scroll.
        float halfY = (selfSize.y + pRect.sizeDelta.y) / 2;

        int idx = -1;

        TotalRechargeData data = ActivityLogic.Instance.GetActivityData().TotalRechargeData;

        for (int i = 0; i < m_Elems.Count; i++)
        {
            if (m_Elems[i].CurType == Protocols.ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
            {
                idx = i; break;
            }
        }


        if (idx != -1)  
        {

            Vector3 m_Pos = (m_Elems[idx].transform as RectTransform).anchoredPosition3D;

            RectTransform rect = m_ScrollContent.transform as RectTransform;
            Vector3 pos = rect.anchoredPosition3D;
            // Scrolls toward the row and clamps at the end. With halfY 500, a row at y -900 and
            // content 2000 high, 500 + 900 - 130 = 1270 is cut to 2000 - 1000 = 1000.
            pos.y = halfY + Mathf.Abs(m_Pos.y) - 130;
            float maxY = rect.sizeDelta.y - halfY * 2;

            if (pos.y > maxY)
            {
                pos.y = maxY;
            }


            rect.anchoredPosition3D = pos;
            // The shared highlight is reparented onto the row, given a fixed 512 by 128 size and
            // made the first sibling, so the row's other children draw over it.
            CommonUI.Instance.ActivityItemSelected.SetParent(m_Elems[idx].transform);
            CommonUI.Instance.ActivityItemSelected.localScale = Vector3.one;
            CommonUI.Instance.ActivityItemSelected.localPosition = Vector3.zero;
            (CommonUI.Instance.ActivityItemSelected as RectTransform).sizeDelta = new Vector2(512, 128);
            CommonUI.Instance.ActivityItemSelected.gameObject.SetActive(true);
            CommonUI.Instance.ActivityItemSelected.transform.SetAsFirstSibling();
        }
    }
}
