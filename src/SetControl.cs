/*
 * Settings window with three tabs, selected through a toggle group: general settings, match
 * teaching and offset correction. On show it selects the first toggle, refreshes every setting
 * switch, platform-specific buttons and the teach mode entries enabled by server config. Setting
 * replies and notices from the logic layer refresh one switch or all of them. Guide steps for the
 * teaching tab are triggered on show and on tab change, and are drawn one frame later over the
 * target control. m_CurTab starts at -1 so that the first tab selection after each open always
 * applies its panels.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class SetControl : UIWindow
{
    [SerializeField]
    private List<SettingsSwitchItem> m_SwitchItemList;

    [SerializeField]
    private GameObject m_PersonalCenterBtn;

    [SerializeField]
    private GameObject m_GameBbsBtn;

    [SerializeField]
    private GameObject m_FeedbackBtn;

    [SerializeField]
    private List<Toggle> m_Toggles;

    [SerializeField]
    private RectTransform m_Setting;
    [SerializeField]
    private RectTransform m_MatchTeach;

    [SerializeField]
    private RectTransform m_AuditionMatchBtn;

    [SerializeField]
    private CorrectOffsetView m_CorrectOffsetView;

    [SerializeField]
    private List<GameObject> m_TeachModeObjects;
    /// <summary>
    /// Index into m_Toggles of the active tab. -1 means none yet, so any selection differs from it
    /// and is applied.
    /// </summary>
    private int m_CurTab = -1;

    protected override void PrepareToShow(object uiData)
    {
        // Forces the first tab on each time the window opens. OnClickClose resets m_CurTab, so
        // this selection is not skipped as a repeat.
        m_Toggles[0].isOn = true;
        base.PrepareToShow(uiData);
        RefreshSwitches();
        RefreshMomoBtns();
        RefreshTeachModeObjects();
    }

    protected override void ReadyToShow(object uiData)
    {
        // Starts the teach-tab guide step. ShowGuide, registered in OnDoEnable, draws it if the
        // step is active.
        GuideData.Instance.Trigger(EGuideStep.MatchTeach_SelectTeachTab);
    }

    protected override void OnDoEnable()
    {
        GuideData.Instance.RegisterResponse(EGuideStep.MatchTeach_SelectTeachTab, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.MatchTeach_ClickTeachBtn, ShowGuide);

        base.OnDoEnable();
        EventManager.AddL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", HandlePlayerSettingRsp);
        EventManager.AddL2UEventListener("L2U_PlayerSettings_PlayerSettingNtf", HandlePlayerSettingNtf);
    }

    protected override void OnDoDisable()
    {
        base.OnDoDisable();
        EventManager.RemoveL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", HandlePlayerSettingRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerSettings_PlayerSettingNtf", HandlePlayerSettingNtf);
    }

    /// <summary>
    /// idx comes from the button and is cast straight to EDanceMode, so each button's index must
    /// match a mode value. When behaviour reporting is on and the guide is at the teach button
    /// step, behaviour 41 is reported before the teach request is sent.
    /// </summary>
    public void OnClickMatchTeach(int idx)
    {

        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && GuideData.Instance.CurrentStep == EGuideStep.MatchTeach_ClickTeachBtn)
        {
            var req = new PlayerBehaviourReportReq();
            req.behaviourId = 41;
            GlobalFunc.SendPlayerBehavious(req);
        }

        var msg = new GetNewbieTeachReq();
        msg.mode = (EDanceMode)idx;
        ClientNet.SendMessage(msg);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_MUSIC_GET_NEWBIE_TEACH_RSP);
    }


    public void OnClickTab(Toggle toggle)
    {
        // Only the toggle being switched on is handled. The off events caused by the loop below
        // fall through here.
        if (toggle.isOn)
        {
            var tab = m_Toggles.IndexOf(toggle);
            if (m_CurTab != tab)
            {
                // The chosen toggle is made non-interactable so it cannot be clicked off. Any
                // other locked toggle is unlocked and turned off. For example, moving from tab 0
                // to tab 1 locks toggle 1 and unlocks and clears toggle 0.
                toggle.interactable = false;
                for (int i = 0; i < m_Toggles.Count; i++)
                {
                    if (i != tab)
                    {
                        if (m_Toggles[i].interactable == false)
                        {
                            m_Toggles[i].interactable = true;
                            m_Toggles[i].isOn = false;
                        }
                    }
                }
                m_CurTab = tab;
                RefreshTab(m_CurTab);

                GuideData.Instance.Trigger(EGuideStep.MatchTeach_ClickTeachBtn);

                // The PlayerPrefs key is the role id followed by "ClickSet". Behaviour 40 is
                // therefore reported at most once per role on this device while the guide is at
                // the teach button step.
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) &&
                    GuideData.Instance.CurrentStep == EGuideStep.MatchTeach_ClickTeachBtn && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClickSet"))
                {
                    var req = new PlayerBehaviourReportReq();
                    req.behaviourId = 40;
                    GlobalFunc.SendPlayerBehavious(req);
                    PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClickSet",40);
                }
            }
        }
    }

    public void OnClickClose()
    {
        // Resetting to -1 makes the next open reapply tab 0 even if it was the last tab shown.
        m_CurTab = -1;
        UIManager.HideUI(EWndID.UI_GameSetting);
    }

    public void OnClickUserCentre()
    {

    }

    public void OnClickMoMoBar()
    {

    }

    public void OnClickFeedBack()
    {

    }

    /// <summary>
    /// Re-reads every switch's state from PlayerSettingsLogic. An empty list does nothing.
    /// </summary>
    private void RefreshSwitches()
    {
        if (m_SwitchItemList.Count != 0)
        {
            for (int i = 0; i < m_SwitchItemList.Count; i++)
            {
                var item = m_SwitchItemList[i];
                item.RefreshItem();
            }
        }
    }

    private void RefreshTeachModeObjects()
    {
        // Server map from dance mode to enabled flag. Mode value N drives m_TeachModeObjects[N-1],
        // so mode 1 drives index 0. Keys below 1 or beyond the list length are ignored.
        var _modeMap = ServerSetting.SceneSetting.danceModeMap;
        if (m_TeachModeObjects != null && _modeMap != null)
        {
            foreach (var item in _modeMap)
            {
                int _idx = (int)item.Key - 1;

                if (_idx >= 0 && _idx < m_TeachModeObjects.Count)
                {
                    if (m_TeachModeObjects[_idx] != null)
                        m_TeachModeObjects[_idx].SetActive(item.Value);
                    else
                        GlobalFunc.LogError("ListContent Is Null");
                }

            }
        }
    }

    private void RefreshMomoBtns()
    {
        // The personal centre button depends only on the platform being EPID.MOMO. The forum and
        // feedback buttons also need the server's playerSetting switch.
        bool isMOMOPlatform = PCommonLogic.PlatformID == EPID.MOMO;
        m_PersonalCenterBtn.SetActive(isMOMOPlatform);
        m_GameBbsBtn.SetActive(isMOMOPlatform && ServerSetting.SwitchSetting.playerSetting);
        m_FeedbackBtn.SetActive(isMOMOPlatform && ServerSetting.SwitchSetting.playerSetting);
    }

    /// <summary>
    /// A reply about one setting refreshes only the first switch with that setting type and stops
    /// there.
    /// </summary>
    private void HandlePlayerSettingRsp(EPlayerSettingType settingType)
    {
        if (m_SwitchItemList.Count != 0)
        {
            for (int i = 0; i < m_SwitchItemList.Count; i++)
            {
                var item = m_SwitchItemList[i];
                if (item.SettingType == settingType)
                {
                    item.RefreshItem();
                    break;
                }
            }
        }
    }

    private void HandlePlayerSettingNtf()
    {
        RefreshSwitches();
    }

    /// <summary>
    /// Tab 0 shows settings, tab 1 shows match teaching and tab 2 shows the offset correction view.
    /// Each case hides the other two, and any other index changes nothing.
    /// </summary>
    private void RefreshTab(int tab)
    {
        switch (tab)
        {
            case 0:
                m_MatchTeach.gameObject.SetActive(false);
                m_Setting.gameObject.SetActive(true);
                m_CorrectOffsetView.HideView();
                break;
            case 1:
                m_MatchTeach.gameObject.SetActive(true);
                m_Setting.gameObject.SetActive(false);
                m_CorrectOffsetView.HideView();
                break;
            case 2:
                m_CorrectOffsetView.ShowView();
                m_MatchTeach.gameObject.SetActive(false);
                m_Setting.gameObject.SetActive(false);
                break;
        }
    }

    private void ShowGuide()
    {
        // StartCoroutine would fail on an inactive object, so guide responses that arrive while
        // the window is hidden are dropped.
        if (this.isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    private void HideGuide()
    {
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf &&
            CommonUI.Instance.CommonGuide.transform.parent == UICanvas.transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    System.Collections.IEnumerator DrawGuide()
    {
        // Waits one frame, then reads the current guide step and the target RectTransform
        // positions.
        yield return null;
        if (GuideData.Instance.CurrentStep == EGuideStep.MatchTeach_SelectTeachTab)
        {
            // Toggle index 1 is the match teaching tab that the guide highlights.
            var tabTran = m_Toggles[1].gameObject.GetComponent<RectTransform>();

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[] { new GuidePosData(tabTran.position, tabTran.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.MatchTeach_ClickTeachBtn)
        {
            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[] { new GuidePosData(m_AuditionMatchBtn.position, m_AuditionMatchBtn.rect) }, true);
        }
    }
}
