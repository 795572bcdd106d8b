/*
 * Drives the main love-date screen. A countdown to the activity end is written into every time
 * label about once per second, and a two-toggle strip switches between the cloth selection view
 * (tab 0) and the couple task view (tab 1). RefreshView picks the starting tab from the player's
 * selected suit. OnClickTab records the chosen tab in m_CurTab, and RefreshTab shows the matching
 * child view. The greeting-response listener is registered only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CoupleDateMainView : MonoBehaviour {
    [SerializeField]
    private List<Toggle> m_Toggles;
    [SerializeField]
    private SelectClothView m_SelectClothView;
    [SerializeField]
    private CoupleTaskView m_CoupleTaskView;
    [SerializeField]
    private GameObject m_SystemInfoPreb;

    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Builds the intro panel from the prefab on first use and places it beside this view with zero
    /// offset and zero size delta. Unity's null check also treats a destroyed panel as null, so a
    /// destroyed panel is rebuilt on the next access.
    /// </summary>
    private SystemIntro SystemIntro {
        get {
            if (m_SystemIntro == null) {
                var introObj = Instantiate(m_SystemInfoPreb);
                introObj.transform.SetParent(transform.parent);
                introObj.transform.localPosition = Vector3.zero;
                introObj.transform.localScale = Vector3.one;
                var tran = introObj.GetComponent<RectTransform>();
                tran.anchoredPosition3D = Vector3.zero;
                tran.sizeDelta = Vector2.zero;
                m_SystemIntro = introObj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    [SerializeField]
    private Text[] m_TimeTexts;
    private float m_CurTime = 0.0f;

    void OnEnable() {
        EventManager.AddL2UEventListener("L2U_PlayerLoveGreetingRsp", OnHandlePlayerLoveGreetingRsp);
    }

    void OnDisable() {
        EventManager.RemoveL2UEventListener("L2U_PlayerLoveGreetingRsp", OnHandlePlayerLoveGreetingRsp);
    }

    void Update() {
        // Limits the label refresh to about once per second of game time. The remaining time is
        // clamped at zero, so an ended activity shows 00:00:00. Hours are not wrapped: 3725 s
        // gives 01:02:05, and 360000 s gives 100:00:00.
        if ((Time.time - m_CurTime) > 1.0f) {
            m_CurTime = Time.time;
            var ts = ActivityLogic.Instance.GetActivityData().LoveDateData.dtActivityEndCountdown - ServerTime.Instance.CurServerTime;
            if (ts.TotalSeconds <= 0) {
                ts = TimeSpan.Zero;
            }
            var second = ts.TotalSeconds;
            var time = string.Format("{0:00}:{1:00}:{2:00}", (int)(second / 3600), (int)((second % 3600) / 60), (int)((second % 60)));
            for (int i = 0; i < m_TimeTexts.Length; ++i) {
                m_TimeTexts[i].text = time;
            }
        }
    }

    public void OnClickQuitBtn() {
        CoupleDateControl.Instance.Quit();
    }

    public void OnClickTipButton() {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Couple_LoveDateRule"));
    }

    private void OnHandlePlayerLoveGreetingRsp() {
        // Difference between the configured greeting count and the stored nLeftGreetingTimes. For
        // example, 3 and 2 give 1, which switches to the first tab.
        int leftTimes = ServerSetting.LoverDateSetting.greetingTimes - ActivityLogic.Instance.GetActivityData().LoveDateData.nLeftGreetingTimes;
        if (leftTimes == 1) {
            m_Toggles[0].isOn = true;
        }
    }

    public void RefreshView() {
        // Suit id 0 opens the cloth tab and any other id opens the task tab. RefreshTab then runs
        // with m_CurTab and does nothing while it is still -1.
        if (ActivityLogic.Instance.GetActivityData().LoveDateData.selfSuitId == 0) {
            m_Toggles[0].isOn = true;
        } else {
            m_Toggles[1].isOn = true;
        }
        RefreshTab(m_CurTab);
    }

    private int m_CurTab = -1;
    public void OnClickTab(Toggle toggle) {
        // Only the toggle being turned on acts, and only when the tab changes. The chosen toggle
        // is made non-interactable so it cannot be clicked again, and the others are re-enabled. A
        // toggle not in m_Toggles gives index -1, which RefreshTab ignores.
        if (toggle.isOn) {
            var index = m_Toggles.IndexOf(toggle);
            if (m_CurTab != index) {
                toggle.interactable = false;
                for (int i = 0; i < m_Toggles.Count; ++i) {
                    if (i != index ) {
                        if (!m_Toggles[i].interactable) {
                            m_Toggles[i].interactable = true;
                        }
                    }
                }
                m_CurTab = index;
                RefreshTab(m_CurTab);
            }
        }
    }

    private void RefreshTab(int tab) {
        switch (tab) {
            case 0:
                m_CoupleTaskView.gameObject.SetActive(false);
                m_SelectClothView.gameObject.SetActive(true);
                break;
            case 1:
                m_CoupleTaskView.gameObject.SetActive(true);
                m_SelectClothView.gameObject.SetActive(false);
                // 刷新界面
                m_CoupleTaskView.RefreshView();
                break;
        }
    }
}
