/*
 * Pushes one-off tips as the star dance activity nears its star-light empty time, checking once a
 * second. The once-a-second check does nothing until the star dance notification first arrives;
 * each notification with a new begin time re-arms all tips. Bit flags make each warning window
 * fire at most once per round, and the object survives scene loads so the countdown continues
 * across them.
 */
using System;
using UnityEngine;

public class StarDanceTimer : MonoBehaviour {

    /// <summary>
    /// Bit 1, 2 and 4 mark the tips already pushed for the 15-10, 10-5 and 5-0 minute windows
    /// before StarEmptyTime; bit 8 marks reaching the last 10 minutes before BeginTime.
    /// </summary>
    short m_Flags;
    /// <summary>
    /// Starts as DateTime's default, so the first notification normally differs and resets the
    /// flags.
    /// </summary>
    DateTime m_BeginTime;
    bool m_Start;

    void Awake() {
        DontDestroyOnLoad(this);
        m_Flags = 0;
        m_Start = false;
    }

    void Start() {
        // Ticks every second from the first frame; ticks before the notification return at once
        // because m_Start is still false.
        InvokeRepeating("CountDown", 0f, 1f);
    }

    void OnEnable() {
        // Subscribed only while enabled; OnDisable removes the same handler so no stale callback
        // stays registered.
        EventManager.AddL2UEventListener("L2U_PlayerActivityStarDanceNtf", OnHanldeGetStarDanceNtf);
    }

    void OnDisable() {
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityStarDanceNtf", OnHanldeGetStarDanceNtf);
    }

    void CountDown() {
        if (!m_Start) { return; }
        if (ActivityLogic.Instance.GetActivityData() != null) {
            var status = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.StarDance);
            if (status != null) {
                StarDanceData dancdData = ActivityLogic.Instance.GetActivityData().StarDanceData;
                if (status.activityStatus == Protocols.ACTIVITY_STATUS_TYPE.UNOPENED) {
                    var timeSpan = dancdData.BeginTime.Subtract(ServerTime.Instance.CurServerTime);
                    // Sets bit 8 once when BeginTime is between 0 and 10 minutes away; no tip is
                    // pushed in this state.
                    if ((m_Flags & 8) == 0 && timeSpan.TotalMinutes >= 0 && timeSpan.TotalMinutes <= 10) {
                        m_Flags |= 8;
                    }
                } else if (status.activityStatus == Protocols.ACTIVITY_STATUS_TYPE.CLOSED) {
                    var timeSpan = dancdData.StarEmptyTime.Subtract(ServerTime.Instance.CurServerTime);
                    // The else-if chain lets at most one window fire per tick. With 12 minutes
                    // left, only the bit-1 branch can match; it pushes the tip and sets bit 1, so
                    // later ticks in that window do nothing. If the first tick comes at 3 minutes,
                    // only bit 4 fires.
                    if ((m_Flags & 1) == 0 && timeSpan.TotalMinutes > 10 && timeSpan.TotalMinutes <= 15) {
                        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("StarDance_StarLightEmptyTip"));
                        m_Flags |= 1;
                    } else if ((m_Flags & 2) == 0 && timeSpan.TotalMinutes > 5 && timeSpan.TotalMinutes <= 10) {
                        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("StarDance_StarLightEmptyTip"));
                        m_Flags |= 2;
                    } else if ((m_Flags & 4) == 0 && timeSpan.TotalMinutes > 0 && timeSpan.TotalMinutes <= 5) {
                        CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("StarDance_StarLightEmptyTip"));
                        m_Flags |= 4;
                    }
                }
            }
        }
    }

    void OnHanldeGetStarDanceNtf() {
        m_Start = true;
        // A repeated notification for the same round keeps the flags, so tips already shown are
        // not repeated; a new BeginTime clears them for the new round.
        if (m_BeginTime != ActivityLogic.Instance.GetActivityData().StarDanceData.BeginTime) {
            m_Flags = 0;
            m_BeginTime = ActivityLogic.Instance.GetActivityData().StarDanceData.BeginTime;
        }
    }

}
