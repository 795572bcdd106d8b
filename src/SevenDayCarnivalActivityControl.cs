/*
 * Drives the seven-day carnival panel. PrepareShowView calls ShowView, which rebuilds one
 * free-reward element per configured day and the half-price elements grouped by configuration key.
 * ShowView then applies the stored server info through HandleActivityGetInfoListRsp, and that
 * handler also runs whenever the crazy-info response event fires while the panel is enabled. The
 * handler refreshes the reminder icons, selects a day toggle, and updates every daily and
 * half-price button from the shared records. Update redraws two countdowns roughly once per
 * second, using the received remaining seconds and the local time they were stored. A day toggle
 * shows only the elements whose position matches that toggle's index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class SevenDayCarnivalActivityControl : MonoBehaviour
{
    [SerializeField]
    private Toggle[] m_DayToggle;
    [SerializeField]
    private RectTransform m_ItemContainer;
    [SerializeField]
    private GameObject m_DailyRewardItemPrefab;
    [SerializeField]
    private Text m_ActivityDueTimeText;
    [SerializeField]
    private Text m_AchieveRewardDueTimeText;
    [SerializeField]
    private Image[] m_IsDrawn;

    [SerializeField]
    private GameObject m_HalfRewardItemPrefab;
    [SerializeField]
    private RectTransform m_HalfItemContainer;
    [SerializeField]
    private Text m_DaySevenText;

    /// <summary>
    /// Holds one element per configuration entry, in the dictionary's enumeration order; both the
    /// refresh loop and OnSelectDayToggle treat list index i as day i+1.
    /// </summary>
    List<SevenDayCarnivalDailyElem> m_SevenDayCarDailyRewardItems = new List<SevenDayCarnivalDailyElem>();
    /// <summary>
    /// Keyed by configuration key; this class only adds to these lists, hiding surplus elements
    /// rather than removing them.
    /// </summary>
    Dictionary<int, List<HalfDiscountElement>> m_SevenDayCarHalfRewardItems = new Dictionary<int, List<HalfDiscountElement>>();

    /// <summary>
    /// Time.time of the last countdown redraw; it starts at 0, so the first redraw happens once a
    /// second has passed.
    /// </summary>
    private float m_CurTime;
    /// <summary>
    /// The current activity day reported by the server; days up to this number count as open.
    /// </summary>
    private int m_CurShowTime;
    /// <summary>
    /// Local clock reading stored with the info; the seconds elapsed since it are subtracted from
    /// both countdowns.
    /// </summary>
    private DateTime m_CreateDateTime;
    /// <summary>
    /// Derived value that ends four days (345600 seconds) before the reward window closes.
    /// </summary>
    private int m_ActDuetime;
    /// <summary>
    /// Remaining reward seconds as received; while this is 0, Update skips the countdown redraw.
    /// </summary>
    private int m_RewDuetime;
    /// <summary>
    /// Set to true by UpdateRewardStatus when any day shows a reminder icon.
    /// </summary>
    public bool m_HasRecord = false;

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps the handler active only while the
        // panel is shown.
        EventManager.AddL2UEventListener("L2U_Activity_PlayerCrazyInfoRsp", HandleActivityGetInfoListRsp);
        // Sent as true here and as false on disable, so the flag lasts exactly as long as the
        // panel is open.
        EventManager.BroadcastU2UEvent("U2U_HideCamera", true);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_Activity_PlayerCrazyInfoRsp", HandleActivityGetInfoListRsp);
        EventManager.BroadcastU2UEvent("U2U_HideCamera", false);
    }

    private void HandleActivityGetInfoListRsp()
    {
        PlayerActivityCrazyInfoRsp crazyInfo = ActivityLogic.Instance.GetActivityData().CrazyInfo;
        m_CreateDateTime = ActivityLogic.Instance.GetActivityData().CrazyInfoTime;
        m_RewDuetime = crazyInfo.rewardCloseCountdownSeconds;
        // For example, a rewardCloseCountdownSeconds of 518400 (6 days) gives an activity
        // countdown of 172800 (2 days).
        m_ActDuetime = m_RewDuetime - 3600*24*4;
        m_CurShowTime = crazyInfo.days;
        UpdateRewardStatus(m_CurShowTime, crazyInfo.records);
        // Clearing every toggle first means the later loop ends with at most one toggle on.
        for (int i = 0; i < m_DayToggle.Length; i++)
        {
            m_DayToggle[i].isOn = false;
        }

        for (int i = 0; i < m_CurShowTime; i++)
        {
            if (i >= m_DayToggle.Length) break;
            if (m_DayToggle[i].isOn)
            {
                OnSelectDayToggle(m_DayToggle[i]);
                UpdateRewardStatus(m_CurShowTime, crazyInfo.records);
                break;
            }

            // 初始化第一次进入活动的时候默认选中当前剩余倒计时对应的奖励天数
            if (i >= m_CurShowTime - 1)
            {
                m_DayToggle[i].isOn = true;
                OnSelectDayToggle(m_DayToggle[i]);
                UpdateRewardStatus(m_CurShowTime, crazyInfo.records);
            }
        }
        //更新每日按钮的状态
        for (int i = 0; i < m_SevenDayCarDailyRewardItems.Count; i++)
        {
            // Daily element i receives day number i+1, which relies on the order in which
            // FreeRefreshUI created them.
            m_SevenDayCarDailyRewardItems[i].RefreshRewardBtn(i + 1, m_CurShowTime, crazyInfo.records);
        }
        //更新每日产品的状态
        foreach(var item in m_SevenDayCarHalfRewardItems)
        {
            for (int i = 0; i < item.Value.Count; i ++ )
            {
                // Each half-price group receives its own key as the day, plus that day's
                // bought-goods dictionary when a record exists; otherwise it receives null, which
                // leaves the goods buyable subject to the day check.
                if (null != crazyInfo.records && crazyInfo.records.ContainsKey(item.Key))
                {
                    item.Value[i].RefreshRewardBtn(item.Key, m_CurShowTime, crazyInfo.records[item.Key].dicHalfBuyGoods);
                }
                else
                {
                    item.Value[i].RefreshRewardBtn(item.Key, m_CurShowTime, null);
                }
            }
        }

    }

    void Start()
    {
        UIManager.ShowUISync(EWndID.UI_World);
    }
    private void ShowView()
    {
        m_HasRecord = false;
        m_DaySevenText.text = SystemTips.GetTipsContent("Activity_SevenDayCarnivalText");
        // The elements must exist before HandleActivityGetInfoListRsp selects a toggle and
        // refreshes their buttons.
        FreeRefreshUI();
        HalfRefreshUI();
        HandleActivityGetInfoListRsp();

    }
    void Update()
    {
        // Countdowns are measured from the moment the remaining seconds were received.
        float nowTime = Time.time;
        // Throttles the redraw to once per second rather than once per frame.
        if (nowTime - m_CurTime > 1)
        {
            m_CurTime = nowTime;
            if (m_RewDuetime != 0)
            {
                // For example, with m_RewDuetime 518400 and 90 seconds elapsed, the reward label
                // shows 518310 seconds formatted by SetTimeToShow.
                int elapsed = (int)(DateTime.Now - m_CreateDateTime).TotalSeconds;
                SetTimeToShow(m_ActDuetime - elapsed, m_ActivityDueTimeText);
                SetTimeToShow(m_RewDuetime - elapsed, m_AchieveRewardDueTimeText);
            }
            
        }
    }

    private void HalfRefreshUI()
    {
        Dictionary<int, StaticData.SevenDayCrazyConf> itemList = ActivityLogic.Instance.GetActivityData().SevenDayCarnivalStaticDataDic;
        // HalfInitUI runs only for a non-empty configuration. Every half element is then hidden,
        // including ones it just showed, and the toggle selection later reveals one day's group.
        if(null != itemList && itemList.Count > 0)
            HalfInitUI(itemList);
        foreach( var item in m_SevenDayCarHalfRewardItems)
        {
            for(int i = 0; i < item.Value.Count; i ++)
            {
                item.Value[i].gameObject.SetActive(false);
            }
        }

    }
    /// <summary>
    /// Each call destroys the earlier daily elements and instantiates a new set into the list.
    /// </summary>
    private void FreeRefreshUI()
    {
        Dictionary<int, StaticData.SevenDayCrazyConf> itemList = ActivityLogic.Instance.GetActivityData().SevenDayCarnivalStaticDataDic;
        for (int i = 0; i < m_SevenDayCarDailyRewardItems.Count; i++)
        {
            // Unity destroys the objects at the end of the frame, but the list is cleared at once
            // so that only the new set is referenced.
            Destroy(m_SevenDayCarDailyRewardItems[i].gameObject);
        }
        m_SevenDayCarDailyRewardItems.Clear();
        
        foreach (var item in itemList)
        {
            GameObject newItem = Instantiate(m_DailyRewardItemPrefab);
            SevenDayCarnivalDailyElem dailyItem = newItem.GetComponent<SevenDayCarnivalDailyElem>();
            m_SevenDayCarDailyRewardItems.Add(dailyItem);
            Transform itemTransform = newItem.transform;
            itemTransform.SetParent(m_ItemContainer);
            itemTransform.localPosition = Vector3.zero;
            itemTransform.localScale = Vector3.one;
            dailyItem.RefreshFreeUI(item.Value);
           
  
        }
        // All daily elements start hidden; OnSelectDayToggle shows the chosen one.
        for (int i = 0; i < m_SevenDayCarDailyRewardItems.Count; i++)
        {
            m_SevenDayCarDailyRewardItems[i].gameObject.SetActive(false);
        }
    }

    private void HalfInitUI(Dictionary<int, StaticData.SevenDayCrazyConf> itemList)
    {
        foreach(var item in m_SevenDayCarHalfRewardItems)
        {
            for(int i = 0; i < item.Value.Count; i ++)
            {
                item.Value[i].gameObject.SetActive(false);
            }
        }
        // The keys are copied so that groups can be addressed both by position i and by key.
        List<int> keys = new List<int>(itemList.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            StaticData.SevenDayCrazyConf index;
            itemList.TryGetValue(keys[i], out index);
            if (index != null)
            {
                string[] halfitems;
                string halfgroup;
                // The group is chosen by the player's sex and holds comma-separated item ids;
                // entries that fail int.TryParse, such as an empty piece after a trailing comma,
                // are skipped.
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy())
                {
                    halfgroup = index.MaleHalf;
                }
                else
                {
                    halfgroup = index.FemaleHalf;
                }
                halfitems = halfgroup.Split(',');
                // Existing elements at position j under this key are re-initialized, and any
                // further ids get new elements appended to the key's list.
                if (i < m_SevenDayCarHalfRewardItems.Count)
                {
                    for (int j = 0; j < halfitems.Length; j++)
                    {
                        int itemid;
                        bool tmp = int.TryParse(halfitems[j], out itemid);
                        if (tmp)
                        {
                            if (j < m_SevenDayCarHalfRewardItems[keys[i]].Count)
                            {
                                HalfDiscountElement tmpConOne = m_SevenDayCarHalfRewardItems[keys[i]][j];
                                tmpConOne.gameObject.SetActive(true);
                                // The configuration Id is passed as the days value that
                                // HalfDiscountElement later sends to the quick-buy panel.
                                tmpConOne.InitUI(itemid, index.Id);
                            }
                            else
                            {
                                GameObject getOne = Instantiate(m_HalfRewardItemPrefab);
                                getOne.transform.SetParent(m_HalfItemContainer.transform);
                                getOne.transform.localPosition = Vector3.zero;
                                getOne.transform.localRotation = Quaternion.identity;
                                getOne.transform.localScale = Vector3.one;

                                HalfDiscountElement tmpConNeo = getOne.GetComponent<HalfDiscountElement>();
                                if (m_SevenDayCarHalfRewardItems.ContainsKey(keys[i]))
                                {
                                    m_SevenDayCarHalfRewardItems[keys[i]].Add(tmpConNeo);
                                }
                                else
                                {
                                    m_SevenDayCarHalfRewardItems.Add(keys[i], new List<HalfDiscountElement>() { tmpConNeo });
                                }
                                tmpConNeo.gameObject.SetActive(true);
                                tmpConNeo.InitUI(itemid, index.Id);
                            }
                        }
                    }
                }
                else
                {
                    // Every parsed id gets a freshly instantiated element, and the key's list is
                    // created the first time it is needed.
                    for (int j = 0; j < halfitems.Length; j++)
                    {
                        int itemid;
                        bool tmp = int.TryParse(halfitems[j], out itemid);
                        if (tmp)
                        {
                            GameObject getOne = Instantiate(m_HalfRewardItemPrefab);
                            getOne.transform.SetParent(m_HalfItemContainer.transform);
                            getOne.transform.localPosition = Vector3.zero;
                            getOne.transform.localRotation = Quaternion.identity;
                            getOne.transform.localScale = Vector3.one;


                            HalfDiscountElement tmpConNeo = getOne.GetComponent<HalfDiscountElement>();
                            if (m_SevenDayCarHalfRewardItems.ContainsKey(keys[i]))
                            {
                                m_SevenDayCarHalfRewardItems[keys[i]].Add(tmpConNeo);
                            }
                            else
                            {
                                m_SevenDayCarHalfRewardItems.Add(keys[i], new List<HalfDiscountElement>() { tmpConNeo });
                            }
                            tmpConNeo.gameObject.SetActive(true);
                            tmpConNeo.InitUI(itemid, index.Id);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the toggle turns on. It finds the toggle's index i, then shows daily element
    /// i and the half-price group at position i in the key order, hiding all others. Days up to
    /// m_CurShowTime are shown directly; later days also push a not-open-yet tip, but show the same
    /// data.
    /// </summary>
    public void OnSelectDayToggle(Toggle toggle)
    {
        if (toggle.isOn)
        {
            for (int i = 0; i < m_DayToggle.Length; i++)
            {
                if (toggle == m_DayToggle[i] && i <= m_CurShowTime - 1)
                {
                    for (int index = 0; index < m_SevenDayCarDailyRewardItems.Count; index++)
                    {
                        if (index != i) 
                        {
                            m_SevenDayCarDailyRewardItems[index].gameObject.SetActive(false);
                        }
                        else 
                        {
                            m_SevenDayCarDailyRewardItems[index].gameObject.SetActive(true);
                        }
                    }
                    // The group is picked by its position in the key order, not by its key value.
                    List<int> mkeys = new List<int>(m_SevenDayCarHalfRewardItems.Keys);
                    for (int index = 0; index < m_SevenDayCarHalfRewardItems.Count; index ++)
                    {
                        if (index != i)
                        {
                            for (int j = 0; j < m_SevenDayCarHalfRewardItems[mkeys[index]].Count; j ++)
                            {
                                m_SevenDayCarHalfRewardItems[mkeys[index]][j].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < m_SevenDayCarHalfRewardItems[mkeys[index]].Count; j ++)
                            {
                                m_SevenDayCarHalfRewardItems[mkeys[index]][j].gameObject.SetActive(true);
                            }
                        }
                    }
                    break;
                }
                else if (toggle == m_DayToggle[i])  //如果点的是超出当前活动天数的日子，提示尚未开启并显示该天的数据
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Activity_SevenDayCarnivalNotOpenYet"));
                    for (int index = 0; index < m_SevenDayCarDailyRewardItems.Count; index++)
                    {
                        if (index != i)
                        {
                            m_SevenDayCarDailyRewardItems[index].gameObject.SetActive(false);
                        }
                        else
                        {
                            m_SevenDayCarDailyRewardItems[index].gameObject.SetActive(true);
                        }
                    }
                    List<int> mkeys = new List<int>(m_SevenDayCarHalfRewardItems.Keys);
                    for (int index = 0; index < m_SevenDayCarHalfRewardItems.Count; index++)
                    {
                        if (index != i)
                        {
                            for (int j = 0; j < m_SevenDayCarHalfRewardItems[mkeys[index]].Count; j++)
                            {
                                m_SevenDayCarHalfRewardItems[mkeys[index]][j].gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            for (int j = 0; j < m_SevenDayCarHalfRewardItems[mkeys[index]].Count; j++)
                            {
                                m_SevenDayCarHalfRewardItems[mkeys[index]][j].gameObject.SetActive(true);
                            }
                        }
                    }
                    break;
                }
            }
        }

    }

    /// <summary>
    /// The format is chosen by range: 1–60 shows seconds; 61–3600 shows minutes and seconds, so
    /// exactly 3600 reads as 60 minutes 0 seconds; up to 86400 adds hours; anything larger adds
    /// days; 0 or below shows the finished text.
    /// </summary>
    private void SetTimeToShow(int dueTime, Text UIText)
    {
        if (dueTime > 0 && dueTime <= 60)
        {
            UIText.text = dueTime + SystemTips.GetTipsContent("All_Second");
        }
        else if (dueTime <= 3600.0f && dueTime > 60.0f)
        {
            int minute = GetMinute(dueTime);
            int second = dueTime % 60;
            UIText.text = minute + SystemTips.GetTipsContent("All_MinuteSimple") + second + SystemTips.GetTipsContent("All_Second");
        }
        else if (dueTime <= 3600.0f * 24 && dueTime > 3600.0f)
        {
            int hour = GetHour(dueTime);
            int minute = GetMinute(dueTime % 3600);
            int second = dueTime % 60;
            UIText.text = hour + SystemTips.GetTipsContent("All_Hour") + minute + SystemTips.GetTipsContent("All_MinuteSimple") + second + SystemTips.GetTipsContent("All_Second");
        }
        else if (dueTime > 3600.0f * 24.0f)
        {
            // For example, 90061 gives day 1, hour GetHour(3661) = 1, minute GetMinute(61) = 1 and
            // second 1.
            int day = GetDay(dueTime);
            int hour = GetHour(dueTime % (3600 * 24));
            int minute = GetMinute(dueTime % 3600);
            int second = dueTime % 60;
            UIText.text = day + SystemTips.GetTipsContent("All_Day") + hour + SystemTips.GetTipsContent("All_Hour") + minute + SystemTips.GetTipsContent("All_MinuteSimple") + second + SystemTips.GetTipsContent("All_Second");
        }
        else
        {
            UIText.text = SystemTips.GetTipsContent("All_Over");
        }
    }

    /// <summary>
    /// Floor division by 60 for non-negative inputs; for example, 125 gives 2.
    /// </summary>
    private int GetMinute(int time)
    {
        int min = (time - time % 60) / 60;
        return min;
    }

    private int GetHour(int time)
    {
        int hour = (time - time % 3600) / 3600;
        return hour;
    }

    private int GetDay(int time)
    {
        int day = (time - time % 86400) / 86400;
        return day;
    }

    #region 更新活动状态
    /// <summary>
    ///  更新每天的提醒图标：未领取免费奖励或仍有未购买的半价商品时显示
    /// </summary>
    public void UpdateRewardStatus(int day, Dictionary<int, CrazyInfo> records)
    {
        // Days 1 to 7 map to m_IsDrawn[0..6], so that array needs at least seven entries.
        int min = day;
        m_HasRecord = false;
        for (int i = 1; i < 8; i++)
        {
            bool hasRemind = false;
            if (records.Count != 0)
            {
                // A day with a record shows a reminder while its free reward is unclaimed or any
                // of its half-price goods is unbought; a day without a record shows one only if it
                // is no later than the current day.
                if (records.ContainsKey(i))
                {
                    if (!records[i].isGetFree)
                    {
                        hasRemind = true;
                    }
                    else
                    {
                        // The configuration is indexed by the day number i as its key.
                        Dictionary<int, StaticData.SevenDayCrazyConf> itemList = ActivityLogic.Instance.GetActivityData().SevenDayCarnivalStaticDataDic;
                        string halfgroup;
                        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy())
                        {
                            halfgroup = itemList[i].MaleHalf;
                        }
                        else
                        {
                            halfgroup = itemList[i].FemaleHalf;
                        }
                        string[] halfitems = halfgroup.Split(',');
                        for (int j = 0; j < halfitems.Length; j++)
                        {
                            int itemid;
                            bool tmp = int.TryParse(halfitems[j], out itemid);
                            if (tmp)
                            {
                                // A missing entry and a false entry both count as unbought.
                                if (!records[i].dicHalfBuyGoods.ContainsKey(itemid) || (records[i].dicHalfBuyGoods.ContainsKey(itemid) && !records[i].dicHalfBuyGoods[itemid]))
                                {
                                    hasRemind = true;
                                    break;
                                }
                            }
                        }


                    }
                   
                }
                else if (i <= min)
                {
                    hasRemind = true;
                }
            }
            else if (i <= min)
            {
                // With no records at all, for example on day 3, the icons for days 1 to 3 light
                // up.
                hasRemind = true;
            }
            if (hasRemind)
            {
                m_HasRecord = true;
            }
            m_IsDrawn[i - 1].gameObject.SetActive(hasRemind);
        }

    }

    #endregion
    public void OnExitBtn()
    {
        this.gameObject.SetActive(false);
        // Hiding the panel triggers OnDisable, which unsubscribes the handler; guidance is then
        // turned back on.
        EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", true);
    }

    public void PrepareShowView()
    {
        // The view is built before activation, so OnEnable subscribes only after the content
        // exists.
        ShowView();
        this.gameObject.SetActive(true);
        EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", false);

    }

}
