/*
 * Drives the activity center panel. Four group toggles choose a group, the tab group lists that
 * group's activities, and choosing one activity either sends a fetch request (ItemExchange,
 * DiscountBuy) or shows the matching view from m_ActivityDetailList. Tab-list coroutines run on
 * GameMain.maingame, and their handle is kept in m_Mycoroutine so that a new selection stops the
 * previous one. m_SelectedActivityId is the shared state: the list-state and response handlers
 * skip redrawing while it is -1. Listeners are added on enable and removed on disable, and the
 * seven-day target guide overlay is drawn one frame after a guide response.
 */
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ActivityContent : MonoBehaviour
{
    /// <summary>
    /// One detail view per activity type, matched by ActivityType in ShowActivityDetailView. If two
    /// entries share a type, the later one ends up shown, because each match first hides all views.
    /// </summary>
    [SerializeField]
    ActivityDetailBase[] m_ActivityDetailList;

    [SerializeField]
    ActivityTabGroup m_TabGroup;

    [SerializeField]
    ActivityNewsTabGroup m_NewsTabGroup;

    [SerializeField]
    GameObject m_BG;

    [SerializeField]
    RectTransform m_CloseBtn;

    [SerializeField]
    GameObject m_SystemInfoPreb;

    /// <summary>
    /// Used by position: 0 Limit, 1 Daily, 2 News, 3 MallRecommend, as set in ChangeToggleState.
    /// RefreshTabState and OnCloseBtnClick use index 3 directly, so the array needs at least four
    /// entries.
    /// </summary>
    [SerializeField]
    Toggle[] m_ActivityGroupToggles;

    [SerializeField]
    GameObject m_ClothPackagePreb;

    /// <summary>
    /// -1 means no activity is selected. OnSelectActivity sets it, and turning on the News or
    /// MallRecommend toggle clears it. RefreshView replays ShowView with this id.
    /// </summary>
    int m_SelectedActivityId = -1;

    /// <summary>
    /// Makes RegisterEvents and UnRegisterEvents idempotent. RegisterEvents runs from OnEnable and
    /// again from each ShowView and SelectGroupType, so repeated calls add each listener only once
    /// per enable cycle.
    /// </summary>
    private bool m_IsEventsRegistered;

    /// <summary>
    /// Handle of the last coroutine started on GameMain.maingame. It is stopped before a new
    /// tab-list load starts and when the panel is hidden, so two loads are not run at once.
    /// </summary>
    Coroutine m_Mycoroutine = null;

    /// <summary>
    /// Detail view shown most recently. OnClickTipButton reads its type for the intro key, and the
    /// guide code casts it to ActivityDetail7DaysTarget. It stays null until ShowActivityDetailView
    /// finds a match.
    /// </summary>
    private ActivityDetailBase m_CurDetailBase;

    /// <summary>
    /// Instantiates the intro panel from m_SystemInfoPreb on first access, parents it at zero
    /// offset, unit scale and zero sizeDelta, and caches it. SetViewVisible(false) reads this
    /// property, so hiding the panel also creates the intro if it did not exist yet.
    /// </summary>
    SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject go = GameObject.Instantiate(m_SystemInfoPreb);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RectTransform rectTransform = go.GetComponent<RectTransform>();
                rectTransform.anchoredPosition3D = Vector3.zero;
                rectTransform.sizeDelta = Vector2.zero;

                m_SystemIntro = go.GetComponent<SystemIntro>();
            }

            return m_SystemIntro;
        }
    }

    SystemIntro m_SystemIntro;

    public void ShowClothPackageView(List<int> ClothIdList)
    {
        ClothPackageView.ShowView(ClothIdList);
    }

    /// <summary>
    /// Lazily instantiated like SystemIntro. offsetMin (0,0) and offsetMax (1,1) are assigned after
    /// GlobalFunc.InitialRectTransform, so these are the offsets left in place.
    /// </summary>
    ClothPackageView ClothPackageView
    {
        get
        {
            if (m_ClothPackageView == null)
            {
                GameObject go = GameObject.Instantiate(m_ClothPackagePreb);
                go.transform.SetParent(transform);

                RectTransform rectTransform = go.GetComponent<RectTransform>();
                GlobalFunc.InitialRectTransform(rectTransform);
                rectTransform.offsetMin = new Vector2(0, 0);
                rectTransform.offsetMax = new Vector2(1, 1);

                m_ClothPackageView = go.GetComponent<ClothPackageView>();
            }

            return m_ClothPackageView;
        }
    }

    ClothPackageView m_ClothPackageView;

    /// <summary>
    /// Builds the intro key from the current detail type; for example, type SevenDayTarget gives
    /// "Activity_SevenDayTarget". m_CurDetailBase must already be set.
    /// </summary>
    public void OnClickTipButton()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Activity_" + m_CurDetailBase.ActivityType.ToString()));
    }

    /// <summary>
    /// Shows the MallRecommend toggle (index 3) only while that activity is not closed. If it is
    /// about to be hidden while on, selection moves to News first, so no hidden toggle stays
    /// selected.
    /// </summary>
    public void RefreshTabState()
    {
        bool bMallActivityOpen = false;
        PlayerActivityStatus mallActivityStatus = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.MallRecommend);
        bMallActivityOpen = !ActivityLogic.Instance.IsActivityClose(mallActivityStatus);
        if (!bMallActivityOpen)
        {
            if(m_ActivityGroupToggles[3].isOn)
                ChangeToggleState(ActivityGroupType.News);

            m_ActivityGroupToggles[3].gameObject.SetActive(false);
        }
        else
            m_ActivityGroupToggles[3].gameObject.SetActive(true);
    }

    /// <summary>
    /// Resolves the requested activity's group, switches the toggles to it and fills the tab group.
    /// When the id is among the group's center-visible activities, the tab group is asked to select
    /// it; otherwise it gets only the list. The inner iterator is stepped by hand with one frame
    /// per MoveNext, so any value it yields counts as a single frame. Finally it shows the panel
    /// and fires the SevenDayTarget_TitleDesc guide trigger.
    /// </summary>
    public IEnumerator ShowView(int selectedActivity)
    {
        RegisterEvents();

        m_NewsTabGroup.SetViewVisible(false);

        ActivityGroupType curType = ActivityLogic.Instance.GetActivityData().GetActivityGroupType(selectedActivity);
        List<PlayerActivityStatus> activityInfoList = ActivityLogic.Instance.GetActivityData().GetActivitiesCanShowInCenter(curType);

        // Linear search for the id. For example, id 5 in a list of ids [3,5,8] sets isListed at
        // the second entry and stops.
        bool isListed = false;
        for (int i = 0; i < activityInfoList.Count; ++i)
        {
            if (activityInfoList[i].activityId == selectedActivity)
            {
                isListed = true;
                break;
            }
        }

        if (isListed)
        {
            ChangeToggleState(curType);

            if (m_Mycoroutine != null)
            {
                GameMain.maingame.StopCoroutine(m_Mycoroutine);
            }

            IEnumerator itor = m_TabGroup.ShowView(selectedActivity, activityInfoList);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        else
        {
            ChangeToggleState(curType);
            IEnumerator itor = m_TabGroup.ShowView(activityInfoList);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }

        SetViewVisible(true);
        GuideData.Instance.Trigger(EGuideStep.SevenDayTarget_TitleDesc);
    }

    /// <summary>
    /// Selects a group directly, fills the tab list and shows the panel. Unlike the private
    /// ShowView(ActivityGroupType), it neither hides the news group nor sends the behaviour report.
    /// An empty or null list hides all detail views but is still passed to the tab group.
    /// </summary>
    public IEnumerator SelectGroupType(ActivityGroupType type)    
    {
        ChangeToggleState(type);
        RegisterEvents();

        List<PlayerActivityStatus> activityInfoList = ActivityLogic.Instance.GetActivityData().GetActivitiesCanShowInCenter(type);
        if (activityInfoList == null || activityInfoList.Count <= 0)
        {
            HideAllActivityDetailView();
        }
       
        IEnumerator itor = m_TabGroup.ShowView(activityInfoList);
        while (itor.MoveNext())
        {
            yield return null;
        }

        SetViewVisible(true);
        
    }

    /// <summary>
    /// Reruns ShowView with the remembered id on GameMain.maingame, so the routine does not depend
    /// on this GameObject's own coroutine runner.
    /// </summary>
    public void RefreshView()
    {
        if (m_Mycoroutine != null)
        {
            GameMain.maingame.StopCoroutine(m_Mycoroutine);
        }

        m_Mycoroutine = GameMain.maingame.StartCoroutine(ShowView(m_SelectedActivityId));
    }

    /// <summary>
    /// ItemExchange and DiscountBuy only send a request here. Their detail views appear when the
    /// matching response events reach the handlers below, which read the id stored first.
    /// </summary>
    public void OnSelectActivity(int activityId, StaticData.ACTIVITY_TYPE activityType)
    {
        m_SelectedActivityId = activityId;

        switch (activityType)
        {
            case StaticData.ACTIVITY_TYPE.ItemExchange:
                {
                    PlayerGetActivityItemExchangeReq getExchangeReq = new PlayerGetActivityItemExchangeReq();
                    getExchangeReq.activityID = activityId;
                    ClientNet.SendMessage(getExchangeReq);
                }
                break;
            case StaticData.ACTIVITY_TYPE.DiscountBuy:
                {
                    PlayerGetActivityDiscountBuyReq getDiscountBuyReq = new PlayerGetActivityDiscountBuyReq();
                    getDiscountBuyReq.activityID = activityId;
                    ClientNet.SendMessage(getDiscountBuyReq);
                }
                break;
            default:
                ShowActivityDetailView(activityType, activityId);
                break;
        }
    }

    /// <summary>
    /// Hiding also stops the stored coroutine, hides the intro panel and releases the guide.
    /// Showing only activates the object.
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        if(!visible)
        {
            if (m_Mycoroutine != null)
            {
                GameMain.maingame.StopCoroutine(m_Mycoroutine);
            }

            SystemIntro.HideView();
            HideGuide();
        }
    }

    /// <summary>
    /// While a MallRecommend cache exists, closing switches to the mall recommend toggle and the
    /// panel stays open. Otherwise it sends first-time behaviour reports, picks the next guide step
    /// from the quest status, resets the world camera when the player is in the world, hides the
    /// panel and shows the current scene's window.
    /// </summary>
    public void OnCloseBtnClick()
    {
        if (GuideData.Instance.CurrentStep == EGuideStep.SevenDayTarget_ACClose)
        {
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 19; ;
                GlobalFunc.SendPlayerBehavious(req);
            }
        }

        if (ActivityLogic.Instance.GetActivityData().MallRecommendCache != null)
        {
            // Returning here skips every closing step below. ResetMallRecommendCache drops the
            // cache once its count reaches 2, after which closing works normally.
            m_ActivityGroupToggles[3].isOn = true;
            return;
        }


        // The role-id prefix makes this once per role on this device, because the key exists after
        // the first report. ShowView(ActivityGroupType) writes the same key with param1 1, so only
        // whichever path runs first reports.
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "LookForward"))
        {
            PlayerBehaviourReportReq getBehaviourReq = new PlayerBehaviourReportReq();
            getBehaviourReq.behaviourId = 2;
            getBehaviourReq.param1 = 0;
            GlobalFunc.SendPlayerBehavious(getBehaviourReq);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "LookForward", 2);
        }

        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "CloseActivity"))
        {
            PlayerBehaviourReportReq getBehaviourReq = new PlayerBehaviourReportReq();
            getBehaviourReq.behaviourId = 3;
            GlobalFunc.SendPlayerBehavious(getBehaviourReq);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "CloseActivity", 3);
        }


        // Chooses the guide step to resume after closing from whether this quest is completed.
        if (QuestLogic.Instance.GetStatusByTemplateId(148) == AcceptedQuestStatus.Completed)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.Quest_CompleteTaskMenu);
        }
        else
        {
            GuideData.Instance.ResetNextStep(EGuideStep.SevenDayTarget_ClickAC);
        }

        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (worldScene != null)
            {
                worldScene.ResetCamera(EWndID.UI_World, true);
            }
        }

        SetViewVisible(false);
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_ActivityCenter);
    }

    /// <summary>
    /// The isOn check ignores the toggle turning off, and the activeSelf check ignores changes made
    /// while the panel is hidden.
    /// </summary>
    public void OnClickLimitActivityToggle(Toggle toggle)
    {
        if(toggle.isOn && gameObject.activeSelf)
        {
            if (m_Mycoroutine != null)
            {
                GameMain.maingame.StopCoroutine(m_Mycoroutine);
            }

            m_Mycoroutine = GameMain.maingame.StartCoroutine(ShowView(ActivityGroupType.Limit));
        }
    }

    public void OnClickDailyActivityToggle(Toggle toggle)
    {
        if(toggle.isOn && gameObject.activeSelf)
        {
            if (m_Mycoroutine != null)
            {
                GameMain.maingame.StopCoroutine(m_Mycoroutine);
            }

            m_Mycoroutine = GameMain.maingame.StartCoroutine(ShowView(ActivityGroupType.Daily));
        }
    }

    /// <summary>
    /// Clears the selection so the response handlers stop redrawing a detail view, then shows the
    /// news list instead of the tab group.
    /// </summary>
    public void OnClickNewMessageActivityToggle(Toggle toggle)
    {
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_SelectedActivityId = -1;
            ShowNewMessageView(ActivityGroupType.News);
        }
    }

    public void OnClickMallRecommendActivityToggle(Toggle toggle)
    {
        if(toggle.isOn && gameObject.activeSelf)
        {
            m_SelectedActivityId = -1;
            ShowMallRecommendView(ActivityGroupType.MallRecommend);
        }
    }

    /// <summary>
    /// Hides the tab group and every detail view, fills the news tab group from NewMessageConfDic
    /// and counts one display against the mall recommend cache.
    /// </summary>
    public void ShowNewMessageView(ActivityGroupType type)
    {
        SetViewVisible(true);
        ChangeToggleState(type);

        m_TabGroup.gameObject.SetActive(false);
        HideAllActivityDetailView();

        Dictionary<int, StaticData.NewMessageConf> dic = ActivityLogic.Instance.GetActivityData().NewMessageConfDic;
        m_NewsTabGroup.ShowView(dic);

        ResetMallRecommendCache();
    }

    /// <summary>
    /// Shows only the detail view for the first key of MallRecommendConfs in the dictionary's
    /// enumeration order. With no entries, the panel is left showing no detail and the cache count
    /// is not advanced. Unlike ShowNewMessageView, it does not call ChangeToggleState.
    /// </summary>
    public void ShowMallRecommendView(ActivityGroupType type)
    {
        SetViewVisible(true);

        m_TabGroup.gameObject.SetActive(false);
        HideAllActivityDetailView();

        Dictionary<int, StaticData.MallRecommendConf> dic = ActivityLogic.Instance.GetActivityData().MallRecommendConfs;
        List<int> tempList = new List<int>(dic.Keys);
        if (tempList.Count == 0)
            return;

        StaticData.MallRecommendConf conf = dic[tempList[0]];
        ShowActivityDetailView(StaticData.ACTIVITY_TYPE.MallRecommend, conf.ActivityId);
    }



    /// <summary>
    /// Coroutine behind the Limit and Daily toggles. It hides the news list, then hides every
    /// detail view when the group is empty, or only the MallRecommend view otherwise. It sends the
    /// once-per-role report with param1 1 and steps the tab group's iterator one frame per step. It
    /// neither sets toggles nor calls SetViewVisible; its callers require the panel to be active
    /// already.
    /// </summary>
    IEnumerator ShowView(ActivityGroupType type)
    {
        RegisterEvents();

        m_NewsTabGroup.SetViewVisible(false);

        List<PlayerActivityStatus> activityInfoList = ActivityLogic.Instance.GetActivityData().GetActivitiesCanShowInCenter(type);
        if (activityInfoList == null || activityInfoList.Count <= 0)
        {
            HideAllActivityDetailView();
        }
        else if (type != ActivityGroupType.MallRecommend)
        {
            HideActivityDetailView(StaticData.ACTIVITY_TYPE.MallRecommend);
        }

        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "LookForward"))
        {
            PlayerBehaviourReportReq getBehaviourReq = new PlayerBehaviourReportReq();
            getBehaviourReq.behaviourId = 2;
            getBehaviourReq.param1 = 1;
            GlobalFunc.SendPlayerBehavious(getBehaviourReq);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "LookForward", 2);
        }
        IEnumerator itor = m_TabGroup.ShowView(activityInfoList);
        while (itor.MoveNext())
        {
            yield return null;
        }

    }

    /// <summary>
    /// Every toggle is set explicitly, so only the one matching type is on; a type outside these
    /// four turns all of them off.
    /// </summary>
    public void ChangeToggleState(ActivityGroupType type)
    {
        m_ActivityGroupToggles[0].isOn = type == ActivityGroupType.Limit;
        m_ActivityGroupToggles[1].isOn = type == ActivityGroupType.Daily;
        m_ActivityGroupToggles[2].isOn = type == ActivityGroupType.News;
        m_ActivityGroupToggles[3].isOn = type == ActivityGroupType.MallRecommend;
    }

    /// <summary>
    /// A matching view hides all views, shows itself with the id and becomes m_CurDetailBase;
    /// non-matching views are hidden. BackToTop runs only when the view is still not active and
    /// enabled after ShowView, such as when a parent is inactive. With no match, every view ends
    /// hidden and m_CurDetailBase keeps its old value. The cache is counted even when the list is
    /// null.
    /// </summary>
    void ShowActivityDetailView(StaticData.ACTIVITY_TYPE activityType, int activityId)
    {
        if (m_ActivityDetailList != null)
        {
            for(int i = 0;i< m_ActivityDetailList.Length;++i)
            {
                ActivityDetailBase item = m_ActivityDetailList[i];
                if (activityType == item.ActivityType)
                {
                    HideAllActivityDetailView();
                    item.ShowView(activityId);
                    if (!item.isActiveAndEnabled)
                    {
                        item.BackToTop();
                    }

                    m_CurDetailBase = item;

                    m_NewsTabGroup.SetViewVisible(false);
                }
                else
                {
                    item.SetViewVisible(false);
                }

            }
        }

        ResetMallRecommendCache();
    }

    /// <summary>
    /// Hides only the views of the given type and leaves the others as they are.
    /// </summary>
    void HideActivityDetailView(StaticData.ACTIVITY_TYPE aType)
    {
        if(m_ActivityDetailList != null)
        {
            for(int i = 0;i< m_ActivityDetailList.Length;++i)
            {
                if(aType == (m_ActivityDetailList[i].ActivityType))
                {
                    m_ActivityDetailList[i].SetViewVisible(false);
                }
            }   
        }
    }

    void HideAllActivityDetailView()
    {
        if(m_ActivityDetailList != null)
        {
            for (int i = 0; i < m_ActivityDetailList.Length; ++i)
            {
                m_ActivityDetailList[i].SetViewVisible(false);
            }
        }
    }

    #region Events
    /// <summary>
    /// Each time the panel becomes active, registers ShowGuide for the three seven-day guide steps
    /// and adds both listener sets. OnDisable removes the event and network listeners.
    /// </summary>
    void OnEnable()
    {
        GuideData.Instance.RegisterResponse(EGuideStep.SevenDayTarget_TitleDesc, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.SevenDayTarget_ClickRewardBtn, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.SevenDayTarget_ACClose, ShowGuide);

        RegisterEvents();
        RegistLogicMsg();
    }

    void OnDisable()
    {
        UnRegisterEvents();
        UnRegisterLogicMsg();
    }

    /// <summary>
    /// The goods-exchange response string gets two handlers: one refreshes reward badges and one
    /// redraws an ItemExchange detail. The badge handler is also attached to the available-rewards
    /// and online-reward refresh events.
    /// </summary>
    void RegisterEvents()
    {
        if(!m_IsEventsRegistered)
        {
            m_IsEventsRegistered = true;
            EventManager.AddL2UEventListener(EventStrings.L2U_Activity_PlayerActivityListStateNtf, OnHandlePlayerActivityListStateNtf);
            EventManager.AddL2UEventListener(EventStrings.L2U_Activity_PlayerActivityAvailableRewardsNtf, OnHandlePlayerActivityAvailableRewardsNtf);
            EventManager.AddL2UEventListener(EventStrings.L2U_PlayerOnlineRewardRefresh, OnHandlePlayerActivityAvailableRewardsNtf);
            EventManager.AddL2UEventListener("L2U _Activity_PlayerGetActivityGoodsExchangeRsp", OnHandlePlayerActivityAvailableRewardsNtf);

            EventManager.AddL2UEventListener("L2U _Activity_PlayerGetActivityGoodsExchangeRsp", OnHandlePlayerGetActivityGoodsExchangeRsp);
            EventManager.AddL2UEventListener(EventStrings.L2U_PlayerGetActivityDiscountBuyRsp, OnHandlePlayerGetActivityDiscountBuyRsp);
        }
    }

    void UnRegisterEvents()
    {
        if(m_IsEventsRegistered)
        {
            m_IsEventsRegistered = false;
            EventManager.RemoveL2UEventListener(EventStrings.L2U_Activity_PlayerActivityListStateNtf, OnHandlePlayerActivityListStateNtf);
            EventManager.RemoveL2UEventListener(EventStrings.L2U_Activity_PlayerActivityAvailableRewardsNtf, OnHandlePlayerActivityAvailableRewardsNtf);
            EventManager.RemoveL2UEventListener(EventStrings.L2U_PlayerOnlineRewardRefresh, OnHandlePlayerActivityAvailableRewardsNtf);
            EventManager.RemoveL2UEventListener("L2U _Activity_PlayerGetActivityGoodsExchangeRsp", OnHandlePlayerActivityAvailableRewardsNtf);
            EventManager.RemoveL2UEventListener("L2U _Activity_PlayerGetActivityGoodsExchangeRsp", OnHandlePlayerGetActivityGoodsExchangeRsp);
            EventManager.RemoveL2UEventListener(EventStrings.L2U_PlayerGetActivityDiscountBuyRsp, OnHandlePlayerGetActivityDiscountBuyRsp);
        }
    }

    /// <summary>
    /// Routes CMD_PLAYER_ATTR_CLIENT_NTF to OnRefreshData, so a shown DiscountBuy detail is redrawn
    /// when that message arrives.
    /// </summary>
    void RegistLogicMsg()
    {
        NetMsgDispatcher.RegistMsgProcesser((ushort)ProtoID.CMD_PLAYER_ATTR_CLIENT_NTF, OnRefreshData);
    }

    void UnRegisterLogicMsg()
    {
        NetMsgDispatcher.UnregistMsgProcesser((ushort)ProtoID.CMD_PLAYER_ATTR_CLIENT_NTF, OnRefreshData);
    }

    /// <summary>
    /// The message content is not read; the handler redraws only when the selected activity is a
    /// DiscountBuy.
    /// </summary>
    void OnRefreshData(Protocol netMsg)
    {
        if (m_SelectedActivityId == -1)
        {
            return;
        }

        StaticData.ACTIVITY_TYPE actType = ActivityLogic.Instance.GetActivityData().GetActivityTypeById(m_SelectedActivityId);
        if (actType == StaticData.ACTIVITY_TYPE.DiscountBuy)
        {
            ShowActivityDetailView(StaticData.ACTIVITY_TYPE.DiscountBuy, m_SelectedActivityId);
        }
    }

    void OnHandlePlayerGetActivityDiscountBuyRsp()
    {
        if (m_SelectedActivityId == -1)
        {
            return;
        }

        StaticData.ACTIVITY_TYPE actType = ActivityLogic.Instance.GetActivityData().GetActivityTypeById(m_SelectedActivityId);
        if (actType == StaticData.ACTIVITY_TYPE.DiscountBuy)
        {
            ShowActivityDetailView(StaticData.ACTIVITY_TYPE.DiscountBuy, m_SelectedActivityId);
        }
    }

    /// <summary>
    /// Same check as the DiscountBuy handler, but for ItemExchange.
    /// </summary>
    void OnHandlePlayerGetActivityGoodsExchangeRsp()
    {
        if (m_SelectedActivityId == -1)
        {
            return;
        }

        StaticData.ACTIVITY_TYPE actType = ActivityLogic.Instance.GetActivityData().GetActivityTypeById(m_SelectedActivityId);
        if (actType == StaticData.ACTIVITY_TYPE.ItemExchange)
        {
            ShowActivityDetailView(StaticData.ACTIVITY_TYPE.ItemExchange, m_SelectedActivityId);
        }
    }

    /// <summary>
    /// Tab visibility is refreshed on every list-state change. The full ShowView rerun happens only
    /// when an activity is selected.
    /// </summary>
    void OnHandlePlayerActivityListStateNtf()
    {
        RefreshTabState();

        if (m_SelectedActivityId == -1)
        {
            return;
        }

        RefreshView();
        
    }

    /// <summary>
    /// Updates only the reward indicators in the tab group and leaves the detail views untouched.
    /// </summary>
    void OnHandlePlayerActivityAvailableRewardsNtf()
    {
        m_TabGroup.RefreshAvailableRewardStatus();        
    }
    #endregion

    /// <summary>
    /// Only the seven-day target detail has its scroll rect toggled; for other types the as cast
    /// yields null and nothing happens. The guide disables scrolling so its highlight stays over a
    /// fixed position.
    /// </summary>
    void SetScrollRectEnabled(bool scrollEnabled)
    {
        if (m_CurDetailBase != null)
        {
            var sevenDaysTarget = (m_CurDetailBase as ActivityDetail7DaysTarget);
            if (sevenDaysTarget != null)
            {
                sevenDaysTarget.m_ScrollRect.enabled = scrollEnabled;
            }
        }
    }

    /// <summary>
    /// Ignored while the panel is inactive. DrawGuide runs on this component, so deactivating the
    /// panel stops it.
    /// </summary>
    void ShowGuide()
    {
        if (isActiveAndEnabled)
        {
            SetScrollRectEnabled(false);
            StartCoroutine(DrawGuide());
        }
    }

    /// <summary>
    /// Frees the shared guide only when it is showing and parented to this panel, so a guide under
    /// another window is left alone.
    /// </summary>
    void HideGuide()
    {
        SetScrollRectEnabled(true);

        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf
            && CommonUI.Instance.CommonGuide.transform.parent == transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    /// <summary>
    /// After one frame, highlights according to the current step: the first seven-day element's
    /// title description, its receive button if interactable (otherwise it logs the element type
    /// and releases the guide), or the close button. Any other step draws nothing.
    /// </summary>
    IEnumerator DrawGuide()
    {
        // 等待7日活动页面加载一个奖励表格
        yield return null;
        
        if (GuideData.Instance.CurrentStep == EGuideStep.SevenDayTarget_TitleDesc
            && m_CurDetailBase != null && m_CurDetailBase.ActivityType == StaticData.ACTIVITY_TYPE.SevenDayTarget)
        {
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 17; ;
                GlobalFunc.SendPlayerBehavious(req);
            }

            // 开始指引
            var firstElem = (m_CurDetailBase as ActivityDetail7DaysTarget).Elems[0]; 
            var titleDescTransform = firstElem.GetDesc();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(titleDescTransform.position, titleDescTransform.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SevenDayTarget_ClickRewardBtn
            && m_CurDetailBase != null && m_CurDetailBase.ActivityType == StaticData.ACTIVITY_TYPE.SevenDayTarget)
        {
            // Elems[0] is read without a count check, so the seven-day view must hold at least one
            // element when the one-frame wait ends.
            var btn = (m_CurDetailBase as ActivityDetail7DaysTarget).Elems[0].GetReceiveBtn();
            var btnTransform = btn.gameObject.GetComponent<RectTransform>();
            if (btn.interactable)
            {
                CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(btnTransform.position, btnTransform.rect) }, true);
            }
            else
            {
                // 同一个系统，出现了两个不同的界面，这种情况很少出现，所以日志定为error
                var targetType = (m_CurDetailBase as ActivityDetail7DaysTarget).Elems[0].CurType;
                GlobalFunc.LogError("current sevenTarget type = " + targetType);
                HideGuide();
            }
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SevenDayTarget_ACClose)
        {
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_CloseBtn.position, m_CloseBtn.rect) }, true);
        }
    }

    /// <summary>
    /// Each detail or news display counts once, and the cache is dropped at count 2. For example,
    /// starting at 0, the first display makes 1 and the second makes 2 and clears it.
    /// </summary>
    void ResetMallRecommendCache()
    {
        if (ActivityLogic.Instance.GetActivityData().MallRecommendCache != null)
        {
            ActivityLogic.Instance.GetActivityData().MallRecommendCache.count++;
            if (ActivityLogic.Instance.GetActivityData().MallRecommendCache.count >= 2)
            {
                ActivityLogic.Instance.GetActivityData().MallRecommendCache = null;
            }
        }
    }
}
