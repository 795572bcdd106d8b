/*
 * Draws the star dance activity panel: open or closed status, a countdown to the next start or
 * end, star-light totals, four bottle counters and a pooled row of bottle items. RefreshView pulls
 * everything from the activity data and restarts a one-second CountDown aimed at BeginTime while
 * unopened, or EndTime otherwise. Bottle items are kept in m_BottomList and reused by index across
 * refreshes; entries beyond the current bottle count are hidden, not destroyed.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class StarDanceView : MonoBehaviour {

    [SerializeField]
    private Sprite m_IsOpenLabel = null;

    [SerializeField]
    private Sprite m_NotOpenLabel = null;

    [SerializeField]
    private Sprite m_OpenTimeLabel = null;

    [SerializeField]
    private Sprite m_CloseTimeLabel = null;

    [SerializeField]
    private Image m_OpenStatusImg = null;

    [SerializeField]
    private Image m_TimeImg = null;

    [SerializeField]
    private Text m_TimeText = null;

    [SerializeField]
    private Button m_JoinGuildBtn = null;

    [SerializeField]
    private GameObject m_BottomItemPreb = null;

    [SerializeField]
    private Transform m_Layout = null;

    [SerializeField]
    private Text m_TotalCapText = null;

    [SerializeField]
    private Text m_TotalAttractText = null;

    [SerializeField]
    private Text m_GreenBottleText = null;

    [SerializeField]
    private Text m_BlueBottleText = null;

    [SerializeField]
    private Text m_PurpleBottleText = null;

    [SerializeField]
    private Text m_GoldBottleText = null;

    DateTime m_TargetTime;
    /// <summary>
    /// Grows only; CreateOrReuseItem appends new instances and HideUselessItem or HideAllItems
    /// hides surplus ones.
    /// </summary>
    readonly List<StarBottleItem> m_BottomList = new List<StarBottleItem>();

    public void RefreshView() {
        PlayerActivityStatus statusData = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.StarDance);
        // Without a status for this activity type nothing is touched and any running countdown
        // keeps its old target.
        if (statusData == null) {
            return;
        }
        m_OpenStatusImg.sprite = statusData.activityStatus == ACTIVITY_STATUS_TYPE.OPENING ? m_IsOpenLabel : m_NotOpenLabel;
        m_TimeImg.sprite = statusData.activityStatus == ACTIVITY_STATUS_TYPE.UNOPENED ? m_OpenTimeLabel : m_CloseTimeLabel;
        RefreshGuildBtnStatus();
        StarDanceData dancdData = ActivityLogic.Instance.GetActivityData().StarDanceData;
        if (statusData.activityStatus == ACTIVITY_STATUS_TYPE.UNOPENED) {
            m_TimeImg.sprite = m_OpenTimeLabel;
            m_TargetTime = dancdData.BeginTime;
        } else {
            m_TimeImg.sprite = m_CloseTimeLabel;
            m_TargetTime = dancdData.EndTime;
        }
        // Cancelling first keeps repeated refreshes from stacking several CountDown repeats on one
        // object.
        CancelInvoke("CountDown");
        InvokeRepeating("CountDown", 0f, 1f);
        m_TotalCapText.text = dancdData.MaxStarLight.ToString();
        m_TotalAttractText.text = dancdData.CurGravitation.ToString();
        // Counters are reset to "0/0" so bottle slots missing from the data do not keep earlier
        // values.
        m_GreenBottleText.text = "0/0";
        m_BlueBottleText.text = "0/0";
        m_PurpleBottleText.text = "0/0";
        m_GoldBottleText.text = "0/0";
        if (dancdData.Bottles != null && dancdData.Bottles.Count > 0) {
            // Captured before CreateOrReuseItem, which appends to m_BottomList, so the hide step
            // knows how many items existed before. With 5 items before and 3 bottles now, items 3
            // and 4 are hidden.
            int lastCount = m_BottomList.Count;
            CreateOrReuseItem(dancdData.Bottles, statusData.activityStatus);
            HideUselessItem(lastCount, dancdData.Bottles.Count);
            // Bottles are mapped by position: index 0 is green, 1 blue, 2 purple and 3 gold;
            // entries past index 3 only get list items, not a counter.
            m_GreenBottleText.text = dancdData.Bottles[0].curbottleCount + "/" + dancdData.Bottles[0].maxBottleCount;
            if (dancdData.Bottles.Count > 1) {
                m_BlueBottleText.text = dancdData.Bottles[1].curbottleCount + "/" + dancdData.Bottles[1].maxBottleCount;
                if (dancdData.Bottles.Count > 2) {
                    m_PurpleBottleText.text = dancdData.Bottles[2].curbottleCount + "/" + dancdData.Bottles[2].maxBottleCount;
                    if (dancdData.Bottles.Count > 3) {
                        m_GoldBottleText.text = dancdData.Bottles[3].curbottleCount + "/" + dancdData.Bottles[3].maxBottleCount;
                    }
                }
            }
        } else {
            HideAllItems();
        }
    }

    public void RefreshGuildBtnStatus() {
        // The join-guild button shows only while the main player has no dance group.
        m_JoinGuildBtn.gameObject.SetActive(!GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup());
    }

    void CreateOrReuseItem(List<StarLightBottleInfo> bottleInfoList, ACTIVITY_STATUS_TYPE type) {
        int lastCount = m_BottomList.Count;
        for (int i = 0; i < bottleInfoList.Count; i++) {
            StarBottleItem bottleItem;
            // Existing entries are reused by index; new ones are instantiated under m_Layout with
            // scale and position reset so the layout places them.
            if (i < lastCount) {
                bottleItem = m_BottomList[i];
            } else {
                GameObject itemObject = GameObject.Instantiate(m_BottomItemPreb);
                itemObject.transform.SetParent(m_Layout);
                itemObject.transform.localScale = Vector3.one;
                itemObject.transform.localPosition = Vector3.zero;
                bottleItem = itemObject.GetComponent<StarBottleItem>();
                m_BottomList.Add(bottleItem);
            }
            // InitItem and visibility are applied only when the instance has a StarBottleItem
            // component.
            if (bottleItem != null) {
                bottleItem.InitItem(i, bottleInfoList[i], type);
                bottleItem.SetViewVisible(true);
            }
        }
    }

    void HideAllItems() {
        for (int i = 0; i < m_BottomList.Count; i++) {
            m_BottomList[i].SetViewVisible(false);
        }
    }

    void HideUselessItem(int currentCount, int itemCount) {
        if (itemCount < currentCount) {
            for (int i = itemCount; i < currentCount; i++) {
                m_BottomList[i].SetViewVisible(false);
            }
        }
    }

    /// <summary>
    /// Splits the count with two rounds of 60 into the day, hour and minute fields named here. For
    /// 3725: minute = 3725 % 60 = 5, hour = 62, which is 60 or more, so day = 1 and hour = 2,
    /// giving "01:02:05". Values under 60 go straight into minute.
    /// </summary>
    string FormatTime(int time) {
        //给定的秒数
        int day = 0;
        int hour = 0;
        int minute = 0;
        if (time >= 60) {
            minute = time % 60;
            hour = time / 60;
            if (hour >= 60) {
                day = hour / 60;
                hour = hour % 60;
            }
        } else {
            minute = time;
        }
        // Every field is padded to two digits; day is printed unpadded from 10 upward.
        return ((day >= 10) ? day.ToString() : day.ToString("D2")) + ":" + hour.ToString("D2") + ":" + minute.ToString("D2");
    }

    void CountDown() {
        // Measured against server time, not the local clock; the cast to int drops the fractional
        // second.
        double totalSeconds = m_TargetTime.Subtract(ServerTime.Instance.CurServerTime).TotalSeconds;
        // Once the target is passed the text is fixed at "00:00:00" and the repeat stops until the
        // next RefreshView restarts it.
        if (totalSeconds < 0) {
            m_TimeText.text = FormatTime(0);
            CancelInvoke("CountDown");
        } else {
            m_TimeText.text = FormatTime((int)totalSeconds);
        }
    }
}
