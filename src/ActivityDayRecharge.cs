/*
 * Shows the daily recharge activity panel: the description, the time range, one pooled
 * DayRechargeElem row per reward target, and the player's recharge total for the day. InitUI runs
 * the same rebuild as every L2U_PlayerActivityDayRechargeStateNtf event received while the panel
 * is enabled. Each rebuild reads fresh data from ActivityLogic. Rows created once are kept in
 * m_Elems and reused on later rebuilds.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ActivityDayRecharge : ActivityDetailBase
{
    #region Fields

    [SerializeField]
    private RectTransform m_ElemContainer;

    [SerializeField]
    private DayRechargeElem m_ElemPrefab;

    [SerializeField]
    private Text m_ActivityDescription;

    [SerializeField]
    private Text m_TimeRange;

    [SerializeField]
    private Text m_TxtCurRecharge;
    #endregion
    #region Method
    /// <summary>
    /// Pool of rows. This class only appends to it, and each rebuild hides every entry before
    /// reusing them by position.
    /// </summary>
    private List<DayRechargeElem> m_Elems = new List<DayRechargeElem>();
    /// <summary>
    /// The handler is registered only while the panel is enabled, so a hidden panel does not
    /// rebuild. OnDisable removes the same handler.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_PlayerActivityDayRechargeStateNtf", HandleActivityDayRechargeStateNtf);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityDayRechargeStateNtf", HandleActivityDayRechargeStateNtf);
    }

    public override void  InitUI()
    {
        this.HandleActivityDayRechargeStateNtf();
    }

    public void OnRechargeBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    private void HandleActivityDayRechargeStateNtf()
    {
        var activityStaticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(this.m_ActivityId);
        this.m_ActivityDescription.text = activityStaticData.Description;
        this.m_TimeRange.text = activityStaticData.BeginTime + " - " + activityStaticData.EndTime;
        var info = ActivityLogic.Instance.GetActivityData().DayRechargeData;
        // Hiding every row first keeps rows past the new target count hidden. If the data or
        // TargetStatus is null, all rows stay hidden and the recharge text keeps its old value.
        for (int i = 0; i < this.m_Elems.Count; i++)
        {
            this.m_Elems[i].gameObject.SetActive(false);
        }
        if (info!=null)
        {
            if (info.TargetStatus==null)
            {
                return;
            }
            // Copying the keys lets row i map to the i-th key, so rows follow the dictionary's
            // enumeration order.
            var keys = new List<int>(info.TargetStatus.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                if (i < this.m_Elems.Count)
                {
                    this.m_Elems[i].gameObject.SetActive(true);
                    this.m_Elems[i].InitUI(info.GetConfigById(keys[i]), info.TargetStatus[keys[i]]);
                }
                else
                {
                    var gridItem = Instantiate(m_ElemPrefab.gameObject);
                    var control = gridItem.GetComponent<DayRechargeElem>();
                    this.m_Elems.Add(control);
                    control.InitUI(info.GetConfigById(keys[i]), info.TargetStatus[keys[i]]);
                    var itemTransform = gridItem.transform;
                    itemTransform.SetParent(this.m_ElemContainer);
                    itemTransform.localPosition = Vector3.zero;
                    itemTransform.localScale = Vector3.one;
                }
            }
            // Totals above the top target are capped in the text. With a top target of 1000 and
            // 1500 recharged it shows "1000+", while exactly 1000 shows "1000".
            if (info.CurDayRecharge> info.GetMaxLevelRecharge())
            {
                m_TxtCurRecharge.text = info.GetMaxLevelRecharge() + "+";
            }
            else
            {
                m_TxtCurRecharge.text = info.CurDayRecharge.ToString();
            }
            

        }


    }
    #endregion
}
