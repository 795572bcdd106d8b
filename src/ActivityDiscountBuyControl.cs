/*
 * Lists an activity's discount-buy goods as pooled ActivityDiscountBuyRewardElem rows under
 * m_LayOutGroup. InitUI and Refresh set the name, description and time texts from the activity's
 * static data. They then pass the goods dictionary to InitUi, which reuses rows by position and
 * instantiates the rest from m_ActivityItemPre.
 */
using Protocols;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ActivityDiscountBuyControl : ActivityDetailBase
{
    #region Fields

    [SerializeField]
    private GameObject m_LayOutGroup;

    [SerializeField]
    private GameObject m_ActivityItemPre;

    [SerializeField]
    private Text m_ActivityDescription;

    [SerializeField]
    private Text m_Time;

    [SerializeField]
    private Text m_NameText;
    #endregion
    #region Method
    /// <summary>
    /// Pool of rows. InitUi only appends to it and hides the rows it does not need.
    /// </summary>
    private readonly List<ActivityDiscountBuyRewardElem> m_DiscountBuyRewardElems = new List<ActivityDiscountBuyRewardElem>();

    public override void InitUI()
    {
        this.Refresh();
    }

    /// <summary>
    /// Rows beyond the current entry count are hidden, so a shrinking list leaves no earlier
    /// rows visible with old data.
    /// </summary>
    public void InitUi(Dictionary<int, StaticData.DiscountBuyStaticData> itemList)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            ActivityDiscountBuyRewardElem control;
            // The key list is rebuilt on every pass. Row i shows the entry at the i-th key in the
            // dictionary's enumeration order.
            var itemIds = new List<int>(itemList.Keys);
            StaticData.DiscountBuyStaticData info;
            itemList.TryGetValue(itemIds[i], out info);
            if (i < this.m_DiscountBuyRewardElems.Count)
            {
                control = this.m_DiscountBuyRewardElems[i];
                control.gameObject.SetActive(true);
                control.InitUI(info);
            }
            else
            {
                var gridItem = Instantiate(m_ActivityItemPre);
                // When instantiation yields null, this entry gets no row and the pool is not
                // extended.
                if (gridItem != null)
                {
                    gridItem.transform.SetParent(this.m_LayOutGroup.transform);
                    gridItem.transform.localPosition = Vector3.zero;
                    gridItem.transform.localRotation = Quaternion.identity;
                    gridItem.transform.localScale = Vector3.one;
                    this.m_DiscountBuyRewardElems.Add(gridItem.GetComponent<ActivityDiscountBuyRewardElem>());
                    control = gridItem.GetComponent<ActivityDiscountBuyRewardElem>();
                    control.gameObject.SetActive(true);
                    control.InitUI(info);
                }

            }
        }

        for (int i = itemList.Count; i < this.m_DiscountBuyRewardElems.Count; i++)
        {
            this.m_DiscountBuyRewardElems[i].gameObject.SetActive(false);
        }
    }

    public void Refresh()
    {
        // Refresh activates the panel itself before filling it, so calling it also makes the panel
        // visible.
        this.gameObject.SetActive(true);
        var activityStaticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(this.m_ActivityId);
        this.m_ActivityDescription.text = activityStaticData.Description;
        this.m_Time.text = activityStaticData.BeginTime + " - " + activityStaticData.EndTime;
        this.m_NameText.text = activityStaticData.ActivityName;
        var itemList = ActivityLogic.Instance.GetActivityData().DiscountBuyStaticDataDic;
        // A null or empty goods dictionary skips InitUi, so rows from an earlier fill stay as they
        // were.
        if (itemList != null && itemList.Count > 0)
        {
            this.InitUi(itemList);
        }
    }
    #endregion
}
