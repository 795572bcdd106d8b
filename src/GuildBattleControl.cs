/*
 * Drives the guild battle main screen: it borrows shared UI, asks the server for the main view,
 * and fills the view from the state notifications that come back. PrepareToShow attaches the
 * common panels, hides the main widgets and sends the OPEN request. The first main UI notification
 * reveals those widgets, fills both groups' challenge info and the stage icons, and shows any
 * pending battle result. The buttons send requests whose answers come back through the listeners
 * registered in OnDoEnable, and each answer opens a sub-view that is built on first use. Update
 * keeps the countdown running until the battle time has passed.
 */
#define LOG_ALL

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Protocols;

public class GuildBattleControl : UIWindow
{
    [SerializeField]
    Transform m_MenuBarAttachPoint;
    [SerializeField]
    Transform m_ChatAttachPoint;
    [SerializeField]
    Text m_ChallengeTimes;                      //挑战次数显示
    [SerializeField]
    Image m_ContributionLevelImg;               //贡献等级图
    [SerializeField]
    Text m_NoteQuantity;                        //星数数值
    [SerializeField]
    Text m_OccupyCount;                         //占领数值
    [SerializeField]
    Text m_CutDownTime;                         //倒计时
    [SerializeField]
    Sprite[] m_ContributionLevelSprites;        //贡献等级图片集

    [SerializeField]
    GBChallengeInfo m_MyInfo;                   //我的舞团挑战信息
    [SerializeField]
    GBChallengeInfo m_TargetInfo;               //目标舞团挑战信息

    [SerializeField]
    GBStageInfoControl[] m_StageInfos;          //关卡信息集合
    [SerializeField]
    GameObject m_CanMoveUpTag;                  //可上移标示
    [SerializeField]
    GameObject m_CanMoceDownTag;                //可下移标示
    [SerializeField]
    GameObject m_RewardPreb;                    //奖励预置
    [SerializeField]
    GameObject m_RankViewPreb;                  //排名预置
    [SerializeField]
    GameObject m_StageInfoViewPreb;             //关卡信息预置
    [SerializeField]
    GameObject m_ResultPreb;                    //战斗结果预置
    [SerializeField]
    GameObject[] m_MainUIs;                     //主场景UI

    [SerializeField]
    GameObject m_SystemInfoPreb;                //系统介绍按钮

    bool m_IsInit;                              //是否初始化
    bool m_BattleEnd;                           //战斗是否结束
    /// <summary>
    /// Result handed in as uiData when the window opens; it is shown once after the first main UI
    /// notification arrives and is then cleared.
    /// </summary>
    private DanceGroupWarChallengeResultNtf m_GuildBattleResult;
	
    GBRewardView m_RewardBox;
    GBStageInfoView m_StageInfoView;
    GBRankRecordView m_RankRecordView;
    private SystemIntro m_SystemIntro;                       //系统介绍

    private GBChallengeResultView m_ResultView;

    /// <summary>
    /// Built on first access from m_SystemInfoPreb under this window and reused afterwards; a zero
    /// sizeDelta makes its rect match its anchor area.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject obj = Instantiate(m_SystemInfoPreb);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;

                RectTransform rect = obj.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;
                m_SystemIntro = obj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Built on first access from m_RewardPreb under this window; the instance is stored only when
    /// it has a RectTransform, and it is then reused.
    /// </summary>
    private GBRewardView RewarBox
    {
        get
        {
            if (m_RewardBox == null)
            {
                var win = Instantiate(m_RewardPreb);
                win.transform.SetParent(transform);
                if (win.GetComponent<RectTransform>() != null)
                {
                    var rect = win.GetComponent<RectTransform>();
                    GlobalFunc.InitialRectTransform(rect);
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(1, 1);
                    m_RewardBox = win.GetComponent<GBRewardView>();
                }
            }
            return m_RewardBox;
        }
    }
    /// <summary>
    /// Built on first access from m_StageInfoViewPreb and laid out the same way as the reward view.
    /// </summary>
    private GBStageInfoView GBStageInfoView
    {
        get
        {
            if (m_StageInfoView == null)
            {
                var win = Instantiate(m_StageInfoViewPreb);
                win.transform.SetParent(transform);
                if (win.GetComponent<RectTransform>() != null)
                {
                    var rect = win.GetComponent<RectTransform>();
                    GlobalFunc.InitialRectTransform(rect);
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(1, 1);
                    m_StageInfoView = win.GetComponent<GBStageInfoView>();
                }
            }
            return m_StageInfoView;
        }
    }
    /// <summary>
    /// Built on first access from m_RankViewPreb and laid out the same way as the reward view.
    /// </summary>
    private GBRankRecordView GBRankRecordView
    {
        get
        {
            if (m_RankRecordView == null)
            {
                var win = Instantiate(m_RankViewPreb);
                win.transform.SetParent(transform);
                if (win.GetComponent<RectTransform>() != null)
                {
                    var rect = win.GetComponent<RectTransform>();
                    GlobalFunc.InitialRectTransform(rect);
                    rect.offsetMin = new Vector2(0, 0);
                    rect.offsetMax = new Vector2(1, 1);
                    m_RankRecordView = win.GetComponent<GBRankRecordView>();
                }
            }
            return m_RankRecordView;
        }
    }
    /// <summary>
    /// Built on first access from m_ResultPreb; zero anchoredPosition3D and sizeDelta place it on
    /// and fit it to its anchors inside this window.
    /// </summary>
    private GBChallengeResultView ResultView
    {
        get
        {
            if (m_ResultView == null)
            {
                GameObject obj = Instantiate(m_ResultPreb);
                obj.transform.SetParent(transform);
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                obj.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                m_ResultView = obj.GetComponent<GBChallengeResultView>();
            }
            return m_ResultView;
        }
    }

    public void OnClickTipButton()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("GuildBattle_MainUI"));
    }
    //关闭UI按钮事件
    public void OnClickCloseBtn()
    {
        // Tells the server the main UI is closing, then returns to the world window. The coroutine
        // runs on GameMain.maingame rather than on this window, so it keeps running if this window
        // is deactivated during the switch.
        DanceGroupWarMainUIReq req = new DanceGroupWarMainUIReq();
        req.opCode = MainUIOpCode.CLOSE;
        ClientNet.SendMessage(req);

        GameMain.maingame.StartCoroutine(GuildBattleLogic.Instance.BackToWorld(EWndID.UI_World));
    }
    //奖励按钮事件
    public void OnClickRewardBtn()
    {
        // The server's reply arrives as DanceGroupWarOpenRewardUIRsp and is handled by
        // OnHandleOpenRewardUIRsp, which opens the reward box; the wait indicator is keyed to that
        // reply's id.
        DanceGroupWarOpenRewardUIReq req = new DanceGroupWarOpenRewardUIReq();
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarOpenRewardUIRsp);
    }
    //排名战绩按钮事件
    public void OnClickRankBtn()
    {
        // The reply is a ranking list state notification rather than a response, so the wait
        // indicator is keyed to that notification's id; OnHandleWarRankingListUIStateNtff shows
        // it.
        DanceGroupWarOpenRankingListUIReq req = new DanceGroupWarOpenRankingListUIReq();
        req.opCode = RankListUIOpCode.OPEN;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarRankingListUIStateNtf);
    }
    //拖拉视野
    public void OnDrag(BaseEventData eventData)
    {
        // With two or more touches the camera moves by the pinch change: the current distance
        // between the first two fingers minus their distance one frame earlier. For example,
        // fingers 200 apart now and 180 before give 20, and closing them gives a negative value.
        // With one pointer the vertical drag delta is used instead.
        PointerEventData pointerData = eventData as PointerEventData;
        Vector2 delta = pointerData.delta;
        float dis = 0.0f;
        if (Input.touchCount > 1)
        {
            dis = Vector2.Distance(Input.touches[0].position, Input.touches[1].position)
                - Vector2.Distance(Input.touches[0].position - Input.touches[0].deltaPosition, Input.touches[1].position - Input.touches[1].deltaPosition);
        }
        else
        {
            dis = delta.y;
        }
        MoveGVGCamera(dis);
    }
    protected override void PrepareToShow(object uiData)
    {
        // Attaches the shared panels to this window; AlreadyHide detaches and frees the same set,
        // so the two lists must change together.
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.MenuBar.AttachTo(m_MenuBarAttachPoint, false);
        CommonUI.Instance.MiniChatControl.AttachTo(m_ChatAttachPoint, false);
        // The mini chat canvas sorts on its own at order 2 so it draws over this window's canvas
        // content.
        Canvas miniCanvas = CommonUI.Instance.MiniChatControl.gameObject.GetComponent<Canvas>();
        if (miniCanvas != null)
        {
            miniCanvas.overrideSorting = true;
            miniCanvas.sortingOrder = 2;
        }
        CommonUI.Instance.HalfChatControl.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.CommonRecord.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);
        m_GuildBattleResult = uiData as DanceGroupWarChallengeResultNtf;

        // Reset on every open: m_IsInit makes the next main UI notification reveal the widgets,
        // and clearing m_BattleEnd restarts the per-frame countdown.
        m_BattleEnd = false;
        m_IsInit = false;

        // The main widgets stay hidden until the server's first main UI notification fills them.
        SetMainUIActive(false);

        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.GBSCENE; 

        // Asks the server to open the main UI; the data comes back through
        // OnHandleWarMainUIStateNtf.
        DanceGroupWarMainUIReq req = new DanceGroupWarMainUIReq();
        req.opCode = MainUIOpCode.OPEN;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_DANCEGROUP_WarOpenMainUIRsp);
    }

    protected override void ReadyToShow(object uiData)
    {
        // A zero camera move sets the camera to its start, updates the up/down tags, and places
        // the stage icons to match.
        CommonUI.Instance.MenuBar.ShowUI(null, null, false);
        CommonUI.Instance.MiniChatControl.ShowUI(null, null, false);
        //初始化摄像机
        MoveGVGCamera(0);
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.MenuBar.Free();
        CommonUI.Instance.MiniChatControl.Free();
        CommonUI.Instance.HalfChatControl.Free();
        CommonUI.Instance.EmotionPopupControl.Free();
        CommonUI.Instance.CommonRecord.Free();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();
        // Also hides every stage icon so none stays visible after the window closes.
        HideAllStageInfo();
    }

    protected override void OnDoEnable()
    {
        // Each listener here must be removed in OnDoDisable with the same event name and handler,
        // or it stays registered after the window is disabled.
        EventManager.AddL2UEventListener<DanceGroupWarMainUIStateNtf>("L2U_GuildBattle_WarMainUIStateNtf", OnHandleWarMainUIStateNtf);
        EventManager.AddL2UEventListener<DanceGroupWarRankingListUIStateNtf>("L2U_GUildBattle_WarRankingListUIStateNtf", OnHandleWarRankingListUIStateNtff);
        EventManager.AddL2UEventListener<DanceGroupWarOpenRewardUIRsp>("L2U_GuildBattle_DanceGroupWarOpenRewardUIRsp", OnHandleOpenRewardUIRsp);
        EventManager.AddL2UEventListener<DanceGroupWarStageInfoUIStateNtf>("L2U_GuildBattle_WarStageInfoUIStateNtf", OnHandleWarStageInfoUIStateNtf);
        EventManager.AddL2UEventListener("L2U_GuildBattle_WarPhaseNtf", OnHandlePhaseNtf);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<DanceGroupWarMainUIStateNtf>("L2U_GuildBattle_WarMainUIStateNtf", OnHandleWarMainUIStateNtf);
        EventManager.RemoveL2UEventListener<DanceGroupWarRankingListUIStateNtf>("L2U_GUildBattle_WarRankingListUIStateNtf", OnHandleWarRankingListUIStateNtff);
        EventManager.RemoveL2UEventListener<DanceGroupWarOpenRewardUIRsp>("L2U_GuildBattle_DanceGroupWarOpenRewardUIRsp", OnHandleOpenRewardUIRsp);
        EventManager.RemoveL2UEventListener<DanceGroupWarStageInfoUIStateNtf>("L2U_GuildBattle_WarStageInfoUIStateNtf", OnHandleWarStageInfoUIStateNtf);
        EventManager.RemoveL2UEventListener("L2U_GuildBattle_WarPhaseNtf", OnHandlePhaseNtf);
    }

    /// <summary>
    /// The scene reports its scroll state: -1 hides the move-up tag and 1 hides the move-down tag,
    /// and any other value shows both. The stage icons are then repositioned because the camera has
    /// moved.
    /// </summary>
    void MoveGVGCamera(float distance)
    {
        int result = MSceneBehaviour.Current.MoveGVGCamera(distance);
        m_CanMoveUpTag.SetActive(result != -1);
        m_CanMoceDownTag.SetActive(result != 1);
        RefreshStageInfoPosition();
    }

    void RefreshStageInfoPosition()
    {
        // Each stage info is placed by its index in m_StageInfos.
        for (int i = 0; i < m_StageInfos.Length; i++)
        {
            m_StageInfos[i].InitPosition(i);
        }
    }

    void SetMainUIActive(bool isVisible)
    {
        for (int i = 0; i < m_MainUIs.Length; i++)
        {
            m_MainUIs[i].SetActive(isVisible);
        }
    }

    #region 事件处理

    private void OnHandleWarMainUIStateNtf(DanceGroupWarMainUIStateNtf ntf)
    {
        // Only the first notification after opening reveals the main widgets and starts the
        // countdown; later ones just refresh the data.
        if (!m_IsInit)
        {
            m_IsInit = true;

            SetMainUIActive(true);

            RefreshTime();
        }

        List<WarMainUIDGBaseInfo> challengeInfo = ntf.dgBaseInfos;

        // The list must hold one or two groups; any other count only logs an error, but a pending
        // battle result is still shown below.
        if (challengeInfo != null&& challengeInfo.Count >0 && challengeInfo.Count <= 2)
        {
            // One entry is taken as the player's own group, and the target panel is cleared.
            if (challengeInfo.Count == 1)
            {
                m_MyInfo.ShowView(challengeInfo[0]);
                m_TargetInfo.ShowView(null);
            }
            else if (challengeInfo.Count == 2)
            {
                // With two entries, the one whose groupId matches the player's dance group goes to
                // the player's panel. If neither matches, both panels keep what they showed
                // before.
                if (challengeInfo[0] != null && challengeInfo[0].groupId == GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId)//玩家舞团参赛
                {
                    m_MyInfo.ShowView(challengeInfo[0]);
                    m_TargetInfo.ShowView(challengeInfo[1]);
                }
                else if (challengeInfo[1] != null && challengeInfo[1].groupId == GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId)
                {
                    m_MyInfo.ShowView(challengeInfo[1]);
                    m_TargetInfo.ShowView(challengeInfo[0]);
                }
            }
            // Counts come from GuildBattleLogic rather than from this notification, shown as
            // left/total, for example 2/5.
            m_ChallengeTimes.text = GuildBattleLogic.Instance.LeftChallengeTimes + "/" + GuildBattleLogic.Instance.TotalChallengeTimes;
            //贡献等级
            if (ntf.myContributeLevel <= 0)
            {
                m_ContributionLevelImg.gameObject.SetActive(false);
            }
            else if(ntf.myContributeLevel > 0 && ntf.myContributeLevel <= 5)
            {
                m_ContributionLevelImg.gameObject.SetActive(true);
                // Levels 1 to 5 map to sprite indexes 0 to 4, so level 3 uses
                // m_ContributionLevelSprites[2] and the array needs at least five entries. Levels
                // above 5 use the last sprite, and levels of 0 or less hide the image.
                m_ContributionLevelImg.sprite = m_ContributionLevelSprites[ntf.myContributeLevel - 1];
            }
            else
            {
                m_ContributionLevelImg.gameObject.SetActive(true);
                m_ContributionLevelImg.sprite = m_ContributionLevelSprites[m_ContributionLevelSprites.Length - 1];
            }
            //星数
            m_NoteQuantity.text = "X" + ntf.stars.ToString();
            //占领数
            m_OccupyCount.text = "X" + ntf.myStageCount.ToString();

            // Each stage slot reads stages[i] by its own index, so the list needs at least as many
            // entries as m_StageInfos.
            RefreshStageInfo(ntf.stages);
        }
        else
        {
            GlobalFunc.LogError("challenge info is error");
        }
        if (m_GuildBattleResult != null)
        {
            // Shown after the main data is filled, and cleared so later notifications don't show
            // it again.
            ResultView.ShowView(m_GuildBattleResult);
            m_GuildBattleResult = null;
        }
    }

    void Update()
    {
        // Once RefreshTime finds the time has passed, m_BattleEnd stops the per-frame refresh
        // until PrepareToShow resets it.
        if (!m_BattleEnd)
        {
            RefreshTime();
        }
    }

    /// <summary>
    /// Counts down to GuildBattleLogic.StartEndTime using server time. For example, 3725.6 seconds
    /// left is cut to 3725, giving 1 hour, 2 minutes and 5 seconds, shown as "01:02:05". At zero or
    /// below the label is hidden and m_BattleEnd is set.
    /// </summary>
    void RefreshTime()
    {
        TimeSpan timeLeft = GuildBattleLogic.Instance.StartEndTime - ServerTime.Instance.CurServerTime;
        double second = timeLeft.TotalSeconds;
        if (second > 0)
        {
            int hour = ((int)second) / 3600;
            int minutes = ((int)second - hour * 3600) / 60;
            int seconds = ((int)second - hour * 3600 - minutes * 60);
            m_CutDownTime.gameObject.SetActive(true);
            m_CutDownTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minutes, seconds);
            m_BattleEnd = false;
        }
        else
        {
            m_BattleEnd = true;
            m_CutDownTime.gameObject.SetActive(false);
        }
    }

    void RefreshStageInfo(List<StageIconInfo> stages)
    {
        if (stages != null)
        {
            // Each slot gets its data and is then placed by its index.
            for (int i = 0; i < m_StageInfos.Length; i++)
            {
                m_StageInfos[i].Refresh(stages[i]);
                m_StageInfos[i].InitPosition(i);
            }
        }
        else
        {
            GlobalFunc.LogError("stageIconInfo is error");
        }
    }

    void HideAllStageInfo()
    {
        for (int i = 0; i < m_StageInfos.Length; i++)
        {
            m_StageInfos[i].HideView();
        }
    }

    //处理奖励协议
    void OnHandleOpenRewardUIRsp(DanceGroupWarOpenRewardUIRsp rsp)
    {
        RewarBox.ShowView(rsp);
    }

    //处理关卡界面响应
    void OnHandleWarStageInfoUIStateNtf(DanceGroupWarStageInfoUIStateNtf ntf)
    {
        // The stage icon name is looked up by the notification's stageId and shown together with
        // the stage data.
        string name = GuildBattleLogic.Instance.GetStageIconNameByStageId(ntf.stageId);
        GBStageInfoView.ShowView(ntf, name);
    }

    void OnHandlePhaseNtf()
    {
        // When the phase changes back to UnOpened while this window is open, the window closes the
        // same way the close button does and pushes a bubble tip.
        if (GuildBattleLogic.Instance.State == Protocols.DanceGroupWarPhase.UnOpened)
        {
            OnClickCloseBtn();

            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("War_FightClosed"), false);
        }
    }
    //排名响应
    void OnHandleWarRankingListUIStateNtff(DanceGroupWarRankingListUIStateNtf ntf)
    {
        GBRankRecordView.ShowView(ntf);
    }
    #endregion

    // Use this for initialization
    void Start()
    {
        // Gives each stage info this window's canvas before the stage icons are placed.
        for (int i=0; i<m_StageInfos.Length; i++)
        {
            m_StageInfos[i].SetParentCanvas(UICanvas);
        }
    }
}
