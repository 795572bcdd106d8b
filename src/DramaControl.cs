/*
 * Drives the drama screen: it builds one item per drama once, rebuilds pooled camp buttons
 * whenever a drama is picked, and switches between map, reward and rank subviews by tab. It also
 * shows the thew count and its regeneration countdown, plus a badge for daily quests.
 * PrepareToShow settles the starting drama id, then ReadyToShow attaches shared panels, refreshes
 * the items and opens the map tab. Selection flows SelectDrama, then RefreshCampBtn, then
 * SelectCamp, then ShowView(). Thew and countdown state live on the DramaLogic singleton and are
 * read and written here each frame. Network and event handlers are attached in OnDoEnable and
 * detached in OnDoDisable.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class DramaControl : UIWindow
{
    [SerializeField]
    private RectTransform m_ViewContainer;

    [SerializeField]
    private DramaMapView DMapView;

    [SerializeField]
    private CampRewardView m_CRewardView;
    [SerializeField]
    private DramaRankView m_DRankView;

    [SerializeField]
    private Toggle[] m_TabToggleList;

    [SerializeField]
    private DramaItem m_PreDramaItem;
    [SerializeField]
    private Transform m_DramaItemPTF;

    [SerializeField]
    private CampBtnItem m_PreCampBtnItem;
    [SerializeField]
    private Transform m_CampBtnPTF;

    [SerializeField]
    private Text m_TxtThewValue;

    [SerializeField]
    private SystemIntro m_SystemDescriptionPre;
    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Built lazily on first use from m_SystemDescriptionPre, parented to this window with zero
    /// position and zero sizeDelta, so its rect matches its anchors inside the window.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                var go = GameObject.Instantiate(m_SystemDescriptionPre.gameObject);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                var goRT = go.GetComponent<RectTransform>();
                goRT.anchoredPosition3D = Vector3.zero;
                goRT.sizeDelta = Vector2.zero;
                m_SystemIntro = go.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    [SerializeField]
    private Text m_TxtTips;

    [SerializeField]
    private Button m_BtnQuest;
    [SerializeField]
    private GameObject m_QuestTip;    // 未领取数量
    [SerializeField]
    private Text m_QuestCountTxt;     // 未领取数目文字

    [SerializeField]
    private DramaModelView m_OwnModel;
    [SerializeField]
    private DramaModelView m_BossModel;
    
    [SerializeField]
    private GameObject m_RedPoint;
    [SerializeField]
    private Image m_AddStrenghBtnImg;

    /// <summary>
    /// Keyed by drama id and filled only once by InitDramaList, so the items survive the window
    /// being hidden and shown again.
    /// </summary>
    private Dictionary<int, DramaItem> m_DicDramaItemManager = new Dictionary<int, DramaItem>();
    /// <summary>
    /// Holds only the camp buttons of the current drama, keyed by camp id; RefreshCampBtn empties
    /// it into mCampBtnPool and refills it.
    /// </summary>
    private Dictionary<int, CampBtnItem> m_DicCampBtnManager = new Dictionary<int, CampBtnItem>();

    /// <summary>
    /// -1 means nothing is chosen; ShowView() does nothing until both ids are above zero.
    /// </summary>
    private int mCurDramaId = -1;
    private int mCurCampId = -1;
    private EDramaTabs mCurDramaTab = EDramaTabs.None;

    /// <summary>
    /// Hidden camp buttons waiting for reuse, taken from the front so existing objects are reused
    /// before any new one is instantiated.
    /// </summary>
    private List<CampBtnItem> mCampBtnPool = new List<CampBtnItem>();
    private bool mInitedDramaList = false;
    private float m_CurTime = 0.0f;

    /// <summary>
    /// Kept so that AlreadyHide can release every dialogue animation loaded by LoadExhibitionAni.
    /// </summary>
    private List<AnimationLoader> mDramaDialogueAniList = new List<AnimationLoader>();

    /// <summary>
    /// uiData, when given, must be a boxed int stage id; the stage's camp and then that camp's
    /// drama become the current selection.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        // 检查是否有传参，有传参要直接进默认章节的关卡
        if (uiData != null)
        {
            int stage_id = (int)uiData;

            DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(stage_id);
            if (stageEntry != null)
            {
                mCurCampId = stageEntry.CampId;

                DramaCampEntry campEntry = DramaLogic.Instance.GetDramaCampEntryByCampId(mCurCampId);
                if (campEntry != null)
                {
                    mCurDramaId = campEntry.DramaId;
                }
            }
        }

        // Keeps a drama id above zero and otherwise falls back to the first drama; for example, a
        // stage in drama 3 keeps 3, while no argument with -1 gives the first key.
        mCurDramaId = InitDramaList();
    }

    /// <summary>
    /// RefreshThew(true) leaves the used/max text alone and only starts the countdown and the
    /// tween; ShowView then opens the map tab for mCurDramaId.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        CommonUI.Instance.OperatePanel.RegisterAttach(this.transform);
        CommonUI.Instance.PersonalBoard.RegisterAttach(this.transform);
        CommonUI.Instance.WishView.RegisterAttach(this.transform);
        RefreshThew(true);

        RefreshDramaStatus();
        ShowView(EDramaTabs.DramaMap, mCurDramaId);
        StartCoroutine(LoadExhibitionAni());
        RefreshQuestStatus();

        // A nonzero m_ShowStageId asks for one stage to be opened right after the window appears;
        // OpenStage clears it afterwards.
        if (DramaLogic.Instance.m_ShowStageId != 0)
        {
            StartCoroutine(OpenStage());
        }
        
        SetSystemOnOff();
    }

    /// <summary>
    /// Passes true to SetImgMaterial when DramaStrength is off, and hides the second tab toggle
    /// when DramaPrestige is off, so m_TabToggleList needs at least two entries.
    /// </summary>
    private void SetSystemOnOff()
    {
        GlobalFunc.SetImgMaterial(m_AddStrenghBtnImg, !SystemOnOffData.IsOn(SystemOnOffType.DramaStrength));
        m_TabToggleList[1].gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.DramaPrestige));
    }

    /// <summary>
    /// Releases every loaded dialogue animation and clears the models' mAniLoaded flags, so the
    /// next LoadExhibitionAni run sets them again only once fresh loads are ready.
    /// </summary>
    protected override void AlreadyHide()
    {
        CommonUI.Instance.OperatePanel.UnRegisterAttach(this.transform);   
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(this.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(this.transform);

        //停止故事对话的动画
        for (int i = 0; i < mDramaDialogueAniList.Count; i++)
        {
            if (mDramaDialogueAniList[i] != null)
            {
                mDramaDialogueAniList[i].ReleaseAnimation();
            }
        }

        mDramaDialogueAniList.Clear();
        m_OwnModel.mAniLoaded = false;
        m_BossModel.mAniLoaded = false;
        m_BossModel.RemoveModels();
        m_OwnModel.RemoveModels();
    }

    /// <summary>
    /// While thew is below max, the remaining time is the countdown minus the seconds since
    /// m_SiceLastTime; for example countdown 300, last 1000 and now 1120 gives 180, shown as
    /// "03:00". At zero or below, the previous text stays.
    /// </summary>
    private void Update()
    {
        if (DramaLogic.Instance.m_MaxThew > DramaLogic.Instance.m_Thew)
        {
            m_CurTime = Time.deltaTime;
            DramaLogic.Instance.m_DueTime = DramaLogic.Instance.m_ThewCountDownS - (Time.realtimeSinceStartup - DramaLogic.Instance.m_SiceLastTime);
            if (DramaLogic.Instance.m_DueTime > 0.0f)
            {
                m_TxtTips.text = SystemTips.GetTipsContent(ETipsCode.Drama_ThewTips) + CalOnlineTime(DramaLogic.Instance.m_DueTime);
            }
            m_TxtTips.gameObject.SetActive(true);
        }
        else
        {
            // When full, the due time is zeroed so the next RefreshThew restarts the countdown
            // from m_ThewCountDownS.
            m_TxtTips.text = SystemTips.GetTipsContent(ETipsCode.Drama_Tips);
            m_CurTime = 0;
            DramaLogic.Instance.m_DueTime = 0;
        }
    }

    /// <summary>
    /// Returns mCurDramaId when it is above zero, otherwise the first key the dictionary
    /// enumerates; with no dramas it returns mCurDramaId unchanged.
    /// </summary>
    private int InitDramaList()
    {
        int ret_drama_id = mCurDramaId;
        if (!mInitedDramaList)
        {
            List<DramaEntry> dramaList = DramaLogic.Instance.GetDramaEntrys();
            for (int i = 0; i < dramaList.Count; i++)
            {
                DramaItem dramaItem = GameObject.Instantiate(m_PreDramaItem.gameObject).GetComponent<DramaItem>();
                dramaItem.IntiDramaItem(dramaList[i], this, m_DramaItemPTF);
                // Add throws if two entries share a drama id.
                m_DicDramaItemManager.Add(dramaList[i].Id, dramaItem);
            }
            mInitedDramaList = true;
        }
        if(mCurDramaId <= 0)
        {
            foreach (var item in m_DicDramaItemManager)
            {
                ret_drama_id = item.Key;
                break;
            }
        }
        return ret_drama_id;
    }

    private void RefreshDramaStatus()
    {
        foreach (var item in m_DicDramaItemManager)
        {
            item.Value.RefreshDramaStatus();
        }
    }

    /// <summary>
    /// Restarts the countdown from now whenever the due time has run out, then pulses the value
    /// label once. The used/max text set first is replaced with thew/max when the one-second tween
    /// ends.
    /// </summary>
    private void RefreshThew(bool openUI = false)
    {
        
        if(DramaLogic.Instance.m_DueTime <= 0)
        {
            DramaLogic.Instance.m_DueTime = DramaLogic.Instance.m_ThewCountDownS;
            DramaLogic.Instance.m_SiceLastTime = Time.realtimeSinceStartup;
        }

        
        if(!openUI)
        {
            m_TxtThewValue.text = DramaLogic.Instance.m_UsedThew + "/" + DramaLogic.Instance.m_MaxThew;
        }
        
        TweenScale.Tween(m_TxtThewValue.gameObject, new Vector3(1.3f, 1.3f, 1.3f), EaseType.Linear, LoopType.None, 1.0f, delegate ()
        {
            m_TxtThewValue.gameObject.transform.localScale = new Vector3(1, 1, 1);
            m_TxtThewValue.text = (DramaLogic.Instance.m_Thew).ToString() + "/" + DramaLogic.Instance.m_MaxThew.ToString();
        });

        // At or above max, the thew/max text is set at once and the label pulses back and forth.
        if (DramaLogic.Instance.m_MaxThew <= DramaLogic.Instance.m_Thew)
        {
            m_TxtThewValue.text = (DramaLogic.Instance.m_Thew).ToString() + "/" + DramaLogic.Instance.m_MaxThew.ToString();
            m_TxtThewValue.gameObject.transform.localScale = new Vector3(1, 1, 1);
            TweenScale.Tween(m_TxtThewValue.gameObject, new Vector3(1.3f, 1.3f, 1.3f), EaseType.Linear, LoopType.Pingpong, 1.0f);
        }
    }

    /// <summary>
    /// Fractions are dropped and hours are shown only when above zero; for example 3725.6 gives 1
    /// h, 2 m, 5 s, shown as "01:02:05", and 125 gives "02:05".
    /// </summary>
    private string CalOnlineTime(float seconds)
    {
        int h = (int)seconds / 3600;
        int m = ((int)seconds - h * 3600) / 60;
        int s = (int)seconds - h*3600 - m*60;

        if (h > 0)
        {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", h, m, s);
        }
        else
        {
            return string.Format("{0:D2}:{1:D2}", m, s);
        }
    }
    /// <summary>
    /// 刷新每日任务是否有红点
    /// </summary>
    private void RefreshQuestStatus()
    {
        // The badge follows the finished total across all quests, while the count is the daily
        // quests minus the daily ones already rewarded; for example 5 daily with 2 rewarded shows
        // "(3)".
        m_QuestTip.SetActive(DramaQuestLogic.Instance.FinishedQuestTotalCount > 0);
        m_QuestCountTxt.text = "(" + (DramaQuestLogic.Instance.GetDramaQuestByType(EDramaQuestCatalog.Daily).Count - DramaQuestLogic.Instance.GetRewardedQuestCount(EDramaQuestCatalog.Daily)) + ")";
    }

    /// <summary>
    /// Hides every current button into the pool, then builds one button per camp of dramaId in list
    /// order. It returns mCurCampId if that camp belongs to this drama, otherwise the first camp;
    /// with no camps it returns mCurCampId unchanged.
    /// </summary>
    private int RefreshCampBtn(int dramaId)
    {
        int ret_camp_id = mCurCampId;

        mCampBtnPool.AddRange(m_DicCampBtnManager.Values);
        for (int i = 0; i < mCampBtnPool.Count; i++)
        {
            mCampBtnPool[i].gameObject.SetActive(false);
        }
        m_DicCampBtnManager.Clear();

        List<int> CampList = DramaLogic.Instance.GetCampListByDramaId(dramaId);

        for (int i = 0; i < CampList.Count; i++)
        {
            // Checked only once, at the first camp, so the fallback is always the first camp in
            // the list.
            if (i == 0 && !CampList.Contains(mCurCampId))
            {
                ret_camp_id = CampList[i];
            }
            CampBtnItem campBtnItem = null;
            if (mCampBtnPool.Count > 0)
            {
                campBtnItem = mCampBtnPool[0];
                mCampBtnPool.RemoveAt(0);
            }
            else
            {
                campBtnItem = GameObject.Instantiate(m_PreCampBtnItem.gameObject).GetComponent<CampBtnItem>();
                campBtnItem.InitCampBtn(this, m_CampBtnPTF);
            }
            // Moving each button to the end keeps the sibling order equal to CampList order, even
            // when the buttons come from the pool.
            campBtnItem.transform.SetAsLastSibling();
            DramaCampEntry campEntry = DramaLogic.Instance.GetDramaCampEntryByCampId(CampList[i]);
            // The colour comes from the list index, so camp positions map in order onto ECampColor
            // values.
            campBtnItem.RefreshBtn((ECampColor)i, CampList[i], campEntry.Name);

            m_DicCampBtnManager.Add(CampList[i], campBtnItem);
        }
        return ret_camp_id;
    }

    /// <summary>
    /// Highlights only the item whose key equals dramaIndex and rebuilds the camp buttons. With
    /// selectCamp false, mCurCampId is left as is and no button is highlighted or shown.
    /// </summary>
    public void SelectDrama(int dramaIndex, bool selectCamp)
    {
        mCurDramaId = dramaIndex;

        foreach (var item in m_DicDramaItemManager)
        {
            item.Value.ChangeDramaItemStatus(dramaIndex == item.Key);
        }
        int camp_id = RefreshCampBtn(mCurDramaId);
        if(selectCamp)
            SelectCamp(camp_id);
    }

    /// <summary>
    /// Highlights the matching button, then redraws the active subview through ShowView().
    /// </summary>
    public void SelectCamp(int campIndex)
    {
        mCurCampId = campIndex;

        foreach (var item in m_DicCampBtnManager)
        {
            item.Value.ChangeBtnStatus(campIndex == item.Key);
        }

        ShowView();
    }

    public void ShowRankImgTips(bool show)
    {
        m_BtnQuest.gameObject.SetActive(show);
    }

    /// <summary>
    /// Deselect events are ignored, and the tab is read from the toggle's GameObject name, so each
    /// toggle must be named exactly after an EDramaTabs member.
    /// </summary>
    public void OnToggleSelectDramaTab(Toggle toggle)
    {
        if (!toggle.isOn)
        {
            return;
        }
        if (System.Enum.IsDefined(typeof(EDramaTabs), toggle.gameObject.name))
        {
            mCurDramaTab = (EDramaTabs)System.Enum.Parse(typeof(EDramaTabs), toggle.gameObject.name);
            ShowView();
        }
    }

    public void OnShowDramaQuestWindow()
    {
        UIManager.ShowUISync(EWndID.UI_DramaQuest, null);
    }

    /// <summary>
    /// Moves to the map tab first if another tab is shown, then lets the map view carry on.
    /// </summary>
    public void OnClickDramaContinue()
    {
        if (mCurDramaTab != EDramaTabs.DramaMap)
        {
            ToggleDramaTabs(EDramaTabs.DramaMap);
        }
        DMapView.DramaContinue();
    }

    /// <summary>
    /// Both branches hide the window; when it is not registered in UIRelation, the world camera is
    /// also reset if the current scene has a WorldScene.
    /// </summary>
    public void OnClickClose()
    {       
        if (UIManager.uimanager.UIRelation.ContainsKey(EWndID.UI_Drama))
        {
            UIManager.HideUI(EWndID.UI_Drama);
        }
        else
        {
            UIManager.HideUI(EWndID.UI_Drama);
            WorldScene scene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (scene != null)
                scene.ResetCamera(EWndID.UI_World, true);
        }
    }

    public void OnClickTips()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Drama_DetailInfo"));
    }

    /// <summary>
    /// Checks in order the DramaPrestige switch, then the buy limit, then the cost entry for the
    /// next purchase (times + 1). The confirmation shows cost number plus resource and the number
    /// of buys left.
    /// </summary>
    public void OnClickAddThew()
    {
        if (!SystemOnOffData.IsOn(SystemOnOffType.DramaPrestige))
        {
            SystemOnOffData.NotAvailableTip();
            return;
        }

        if (DramaLogic.Instance.m_ThewBuyTimes >= DramaLogic.Instance.MaxBuyThewTimes)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(Error.ErrorID.DramaStage_BuyThew_Exceed_Max_Times.ToString()), false);
            return;
        }
        else
        {
            DramaBuyThewTimesEntry entry = DramaLogic.Instance.GetBuyThewTimesEntry(DramaLogic.Instance.m_ThewBuyTimes + 1);
            if(entry != null)
            {
                SpecialItemResStaticData resData = StaticDataVisitor.Instance.GetDataById<SpecialItemResStaticData>(entry.CostMoneyType);
                if(resData != null)
                {
                    string TxtContent = SystemTips.GetTipsContent("GuildBoss_CheckBuyTimes", new string[] { entry.CostMoneyNum + resData.Res, (DramaLogic.Instance.MaxBuyThewTimes - DramaLogic.Instance.m_ThewBuyTimes).ToString() });

                    TipsBoxContent content = new TipsBoxContent(TxtContent);
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(content, AddThewTimesYes, null);
                }
            }
        }
    }

    /// <summary>
    /// Only sends the request and waits for CMD_DRAMA_BUY_THEW_RSP; the response is not handled in
    /// this class.
    /// </summary>
    void AddThewTimesYes()
    {
        // 发送协议
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DRAMA_BUY_THEW_RSP);
        DramaBuyThewReq buyThewMsg = new DramaBuyThewReq();
        ClientNet.SendMessage(buyThewMsg);
    }


    /// <summary>
    /// Resets tab and drama id before toggling, so the earlier selection does not carry over. The
    /// red point then follows the current camp's reward states: [0,0,1] shows it and [0,0] hides
    /// it. An empty list or missing camp data leaves it unchanged.
    /// </summary>
    private void ShowView(EDramaTabs dramaTab, int dramaId)
    {
        mCurDramaTab = EDramaTabs.None;
        mCurDramaId = -1;

        ToggleDramaTabs(dramaTab);

        if (m_DicDramaItemManager.ContainsKey(dramaId))
        {
            m_DicDramaItemManager[dramaId].OnSelectDrama(true);
        }

        CampData campData = DramaLogic.Instance.GetCampStatusByCampId(mCurCampId);
        if (campData != null)
        {
            for (int i = 0; i < campData.RewardStates.Count; i++)
            {
                if (campData.RewardStates[i] == 1)
                {
                    m_RedPoint.SetActive(true);
                    break;
                }
                else
                {
                    m_RedPoint.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Acts only once a tab, a drama and a camp are all set. The default branch covers DramaMap and
    /// any other tab, and it also shows the quest button again.
    /// </summary>
    private void ShowView()
    {
        if (mCurDramaTab != EDramaTabs.None && mCurDramaId > 0 && mCurCampId > 0)
        {
            switch (mCurDramaTab)
            {
                case EDramaTabs.DramaReward:
                    DMapView.HideMapView();
                    m_CRewardView.ShowRewardView(mCurDramaId, mCurCampId);
                    m_DRankView.HideRankView();
                    break;
                case EDramaTabs.DramaRank:
                    DMapView.HideMapView();
                    m_CRewardView.HideRewardView();
                    m_DRankView.ShowRankView(mCurDramaId, mCurCampId, this);
                    break;
                default:
                    DMapView.ShowMapView(mCurDramaId, mCurCampId);
                    m_CRewardView.HideRewardView();
                    m_DRankView.HideRankView();
                    ShowRankImgTips(true);
                    break;
            }

        }
    }

    /// <summary>
    /// Turns every toggle off first, then turns on only the one whose name equals dramaTab; if no
    /// name matches, all stay off.
    /// </summary>
    private void ToggleDramaTabs(EDramaTabs dramaTab)
    {
        for (int i = 0; i < m_TabToggleList.Length; i++)
        {
            m_TabToggleList[i].gameObject.SetActive(false);
            m_TabToggleList[i].isOn = false;
            m_TabToggleList[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < m_TabToggleList.Length; i++)
        {
            if (dramaTab.ToString() == m_TabToggleList[i].gameObject.name)
            {
                m_TabToggleList[i].isOn = true;
                break;
            }
        }
    }

    /// <summary>
    /// The reward view uses the states in the message, while the red point uses DramaLogic's stored
    /// data for mCurCampId, with the same rule as ShowView.
    /// </summary>
    private void OnHandleCampUpdateNtf(Protocol netmsg)
    {
        CampUpdateNtf msg = netmsg.GetBody() as CampUpdateNtf;
        RefreshDramaStatus();
        m_CRewardView.RefreshBtnStatus(msg.Data.RewardStates);

        CampData campData = DramaLogic.Instance.GetCampStatusByCampId(mCurCampId);
        if (campData != null)
        {
            for (int i = 0; i < campData.RewardStates.Count; i++)
            {
                if (campData.RewardStates[i] == 1)
                {
                    m_RedPoint.SetActive(true);
                    break;
                }
                else
                {
                    m_RedPoint.SetActive(false);
                }
            }
        }
    }

    void OnHandleRushContinue(int stageId)
    {
        DMapView.RushContinue(stageId);
    }

    void OnHandleSystemOnOff()
    {
        SetSystemOnOff();
    }

    void OnHandleThewNtf(Protocol netMsg)
    {
        RefreshThew();
    }

    void OnHandleDramaQuestUpdateNtf(Protocol netmsg)
    {
        RefreshQuestStatus();
    }

    /// <summary>
    /// When used thew is below thew, the due time is set back to a full countdown after the
    /// refresh.
    /// </summary>
    void OnHandleThewResetNtf(Protocol netmsg)
    {
        RefreshThew();
        if (DramaLogic.Instance.m_UsedThew < DramaLogic.Instance.m_Thew)
        {
            m_CurTime = 0;
            DramaLogic.Instance.m_DueTime = DramaLogic.Instance.m_ThewCountDownS;
        }
    }

    /// <summary>
    /// Every handler attached here is removed in OnDoDisable, so the window reacts to these
    /// messages only while enabled.
    /// </summary>
    protected override void OnDoEnable()
    {
        AttachUIMsgProcessor((ushort)ProtoID.CMD_CAMP_UPDATE_NTF, OnHandleCampUpdateNtf);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_THEW_NTF, OnHandleThewNtf);
        EventManager.AddU2UEventListener<int>("U2U_Drama_ClickRushContinue", OnHandleRushContinue);
        EventManager.AddL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", OnHandleSystemOnOff);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_QUEST_UPDATE_NTF, OnHandleDramaQuestUpdateNtf);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_THEW_COUNTDOWN_RESET_NTF, OnHandleThewResetNtf);
    }

    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_CAMP_UPDATE_NTF);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_THEW_NTF);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_QUEST_UPDATE_NTF);
        EventManager.RemoveU2UEventListener<int>("U2U_Drama_ClickRushContinue", OnHandleRushContinue);
        EventManager.RemoveL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", OnHandleSystemOnOff);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_THEW_COUNTDOWN_RESET_NTF);
    }

    /// <summary>
    /// Loads a "_boy" and a "_girl" variant for each dialogue name, then polls once per frame until
    /// every non-null loader reports AssetReady. With no names it finishes after one frame.
    /// </summary>
    private IEnumerator LoadExhibitionAni()
    {
        List<string> aniList = DramaLogic.Instance.m_DialogueAniList;
        for (int i = 0; i < aniList.Count; i++)
        {
            mDramaDialogueAniList.Add(AnimationLoader.LoadAnimation(aniList[i] + "_boy"));
            mDramaDialogueAniList.Add(AnimationLoader.LoadAnimation(aniList[i] + "_girl"));
        }

        bool bEnd = false;
        while (!bEnd)
        {
            yield return null;
            bEnd = true;
            foreach (AnimationLoader aniLoader in mDramaDialogueAniList)
            {
                if (aniLoader != null && !aniLoader.AssetReady)
                {
                    bEnd = false;
                    break;
                }

                bEnd = true;
            }
        }

        m_OwnModel.mAniLoaded = true;
        m_BossModel.mAniLoaded = true;
    }

    /// <summary>
    /// Waits one second, makes the pending stage current and broadcasts a stage click that needs no
    /// listener, then clears the id so the stage opens only once.
    /// </summary>
    private IEnumerator OpenStage()
    {
        yield return new WaitForSeconds(1f);
        DramaLogic.Instance.m_CurStageId = DramaLogic.Instance.m_ShowStageId;
        EventManager.BroadcastU2UEvent<int>("U2U_Drama_ClickStage", DramaLogic.Instance.m_ShowStageId, MessengerMode.DONT_REQUIRE_LISTENER);
        DramaLogic.Instance.m_ShowStageId = 0;
    }
}
