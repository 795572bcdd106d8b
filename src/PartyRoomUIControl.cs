/*
 * Drives the party room screen from the shared state in PartyLogic.partyLogic. When the window is
 * prepared it attaches the shared CommonUI widgets to its own canvas or anchor points, spawns a
 * music player, and fills in the room name, level, lock icon, room number digits and the host-only
 * controls. Once visible it polls RefreshInfor every second to update the room close countdown,
 * the current stage countdown and the satiation bar. Listeners added in OnDoEnable and removed in
 * OnDoDisable push later changes into the same widgets: players joining or leaving, status
 * changes, room info edits, beach quest state and rank lists. AlreadyHide frees the shared
 * widgets, stops the polling, destroys the music player and stops the automatic outfit change,
 * while the intro, rank and invitation views are built from prefabs only on first access.
 */
using System;
using Protocols;
using Protocols.Error;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using UnityObject = UnityEngine.Object;

/// <summary>
/// 派对界面控制层
/// </summary>
public class PartyRoomUIControl : UIWindow
{
    [SerializeField] private PlayerCardManager m_PlayerInfoManger;
    [SerializeField] private Text m_RoomCloseTimeText;
    [SerializeField] UIPartyGuestManager m_GuestControl;
    [SerializeField] GameObject m_ScreenShotPrefab;
    [SerializeField] Transform m_MenuBarAttachPoint;
    [SerializeField] GameObject m_ButtonGroup;
    [SerializeField] Transform m_ChatAttachPoint;
    [SerializeField] Transform m_MsgBoxAttachPoint;
    [SerializeField] Button m_InviteBtn;
    [SerializeField] GameObject m_InvitationViewPreb;
    /// <summary>
    /// Backing field for the InvitationView property, which fills it the first time the view is
    /// needed.
    /// </summary>
    InvitationView m_InvitationView;
    /// <summary>
    /// Sprites for the digits, indexed by digit value, so SetRoomNum needs at least ten entries
    /// here.
    /// </summary>
    [SerializeField] private Sprite[] m_NumSprs;
    /// <summary>
    /// Digit images ordered from the lowest place: index 0 holds the ones digit and index 3 the
    /// thousands digit, so four entries are required.
    /// </summary>
    [SerializeField] private Image[] m_NumImgs;
    [SerializeField] GameObject m_LockGo;
    [SerializeField] RectTransform m_MusicPlayerPoint;
    [SerializeField] MusicPlayer m_PreMusicPlayer;
    [SerializeField] RadarsManager m_RadarsManager;
    [SerializeField] Text m_RoomName;
    [SerializeField] Text m_SatiationProgressText;
    [SerializeField] MyProgress m_SatiationProgress;
    [SerializeField] Text m_StageCountDownTime; // 活动倒数时间
    [SerializeField] Text m_CountDownTimeDes; // 倒数时间的描述
    [SerializeField] PopPushBtn m_MenuPopPushBtn;
    [SerializeField] PopPushBtn m_QuestPopBtn; // 沙滩任务
    [SerializeField] PartyRoomLeveUpUI m_RoomLevelUpUI;
    [SerializeField] Text m_RoomLevel;
    /// <summary>
    /// Runtime copy of m_PreMusicPlayer. PrepareToShow creates it and AlreadyHide destroys it, so
    /// each show gets a fresh instance.
    /// </summary>
    MusicPlayer m_MusicPlayer;

    [SerializeField] MenuControl m_MenuControl; // 派对全局点单菜系统
    [SerializeField] PartyActivityDetailView m_AcitivityDetailView;
    [SerializeField] PartyBeachQustView m_BeachQuestView;
    [SerializeField] PartyModifyRoomInfownd m_ModifyRoomInfoWnd;
    [SerializeField] GameObject m_ModifyRoomInfoBtn;

    [SerializeField] PartyEmotionManager m_EmotionManager;
    [SerializeField] GameObject m_SystemInfoPreb;
    [SerializeField] GameObject m_ActivityRankPreb;
    PartyActivityRankView m_RankView;

    int m_UIRoomLevel;
    SystemIntro m_SystemIntro;
    /// <summary>
    /// Holds PartyLogic's m_CountDownSeconds, copied when the window is prepared and again on each
    /// room countdown change event.
    /// </summary>
    double m_CoolDownTime;
    StarDanceBar m_StarDanceBar;

    /// <summary>
    /// Instantiates the intro prefab on first use under this window's own transform rather than the
    /// canvas. Zero position and a zero sizeDelta make its rect match the span of its anchors.
    /// </summary>
    SystemIntro SystemIntro
    {
        get
        {
            // Unity's overloaded null check is also true for a destroyed object, so a destroyed
            // view is rebuilt on the next access.
            if (m_SystemIntro == null)
            {
                GameObject go = Instantiate(m_SystemInfoPreb);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RectTransform tf = go.GetComponent<RectTransform>();
                tf.anchoredPosition3D = Vector3.zero;
                tf.sizeDelta = Vector2.zero;
                m_SystemIntro = go.GetComponent<SystemIntro>();
            }

            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Same lazy pattern as SystemIntro, but the view is parented to the window's canvas and
    /// renamed, and it is built only when the first rank list response arrives.
    /// </summary>
    PartyActivityRankView RankView
    {
        get
        {
            if (m_RankView == null)
            {
                GameObject go = Instantiate(m_ActivityRankPreb);
                go.name = "RankView";

                go.transform.SetParent(UICanvas.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RectTransform tf = go.GetComponent<RectTransform>();
                tf.anchoredPosition3D = Vector3.zero;
                tf.sizeDelta = Vector2.zero;
                m_RankView = go.GetComponent<PartyActivityRankView>();
            }

            return m_RankView;
        }
    }

    /// <summary>
    /// Lazily builds the invitation view under the canvas the first time OnInvitePlayer needs it,
    /// then reuses that instance.
    /// </summary>
    InvitationView InvitationView
    {
        get
        {
            if (m_InvitationView == null)
            {
                GameObject go = Instantiate(m_InvitationViewPreb);
                go.name = "InvitationView";

                go.transform.SetParent(UICanvas.transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RectTransform tf = go.GetComponent<RectTransform>();
                tf.anchoredPosition3D = Vector3.zero;
                tf.sizeDelta = Vector2.zero;
                m_InvitationView = go.GetComponent<InvitationView>();
            }
            return m_InvitationView;
        }
    }

    int m_Count = 30;    

    protected override void PrepareToShow(object uiData)
    {
        // Registers this window's canvas with three shared panels. AlreadyHide unregisters the
        // same three, so both lists must be kept in step.
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);

        // Each shared widget attached below is released with Free in AlreadyHide, so a widget
        // added here also needs a matching Free there.
        CommonUI.Instance.MenuBar.AttachTo(m_MenuBarAttachPoint);

        CommonUI.Instance.MiniChatControl.AttachTo(m_ChatAttachPoint);
        CommonUI.Instance.HalfChatControl.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.MsgBoxBtn.AttachTo(m_MsgBoxAttachPoint);
        CommonUI.Instance.MsgBox.AttachTo(UICanvas.transform, true);

        CommonUI.Instance.CommonRecord.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.RoleBrifeInfoUI.AttachTo(UICanvas.transform);
       
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform);
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform);

        // The player was destroyed on the previous hide, so Unity's null check makes this create a
        // new one on every show.
        if (m_MusicPlayer == null)
        {
            GameObject go =
                Instantiate(m_PreMusicPlayer.gameObject);
            m_MusicPlayer = go.GetComponent<MusicPlayer>();
        }

        // Skips setup if the cloned prefab has no MusicPlayer component.
        if (m_MusicPlayer != null)
        {
            m_MusicPlayer.InitUI(m_MusicPlayerPoint);
            m_MusicPlayer.RefreshUI();
        }

        //NOTE 点击分享按钮时，截屏发送消息
        m_CaptureScreenShotToShareElem.gameObject.SetActive(ServerSetting.SwitchSetting.shareSetting);
        // The share element is always typed as a party share, even while the setting keeps it
        // inactive.
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.Party);

        // Guests start hidden. RefreshGuestInfo only redraws them while the guest panel is shown.
        m_GuestControl.gameObject.SetActive(false);
        SetRoomNum(PartyLogic.partyLogic.m_RoomIndex);

        // Only a local player whose status is Host can edit the room info. OnHandleChangeStatusNTF
        // repeats this check when statuses change.
        PartyPlayerInfor hostInfor = PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (hostInfor != null && hostInfor.m_PlayerStatus == EPartyScenePlayerStatus.Host)
            m_ModifyRoomInfoBtn.SetActive(true);
        else
            m_ModifyRoomInfoBtn.SetActive(false);

        // 初始化倒数计时时间
        m_StageCountDownTime.transform.parent.gameObject.SetActive(false);

        m_RoomName.text = PartyLogic.partyLogic.m_RoomName;
        m_RoomLevel.text = PartyLogic.partyLogic.RoomLevel.ToString();
        RefreshGuestInfo();
        m_RadarsManager.InitRadars();
        m_LockGo.SetActive(PartyLogic.partyLogic.m_HasPassword);
        m_BeachQuestView.HideView();
        m_InviteBtn.interactable = true;
        m_CoolDownTime = PartyLogic.partyLogic.m_CountDownSeconds;
        m_PlayerInfoManger.InitUI();
        // Starts in the closed state. A true value shows the menu bar anchor and hides the button
        // group, and false does the reverse.
        m_MenuPopPushBtn.InitUI(false, (bool value) =>
        {
            m_MenuBarAttachPoint.gameObject.SetActive(value);
            m_ButtonGroup.SetActive(!value);
        });
        // The beach quest button stays hidden until OnHandleBeachStateNtf reports an active
        // countdown with quests.
        m_QuestPopBtn.gameObject.SetActive(false);

        // Keeps a handle to the outfit rotation so StopChangeCloth can end it when the window
        // hides.
        StartChangeCloth();
    }

    protected override void ReadyToShow(object uiData)
    {
        CommonUI.Instance.MenuBar.ShowUI();
        CommonUI.Instance.MiniChatControl.ShowUI();
        CommonUI.Instance.MsgBoxBtn.ShowUI();
        CommonUI.Instance.RoleBrifeInfoUI.ShowUI();

        // A zero delay runs the first refresh at once and then every second. Because it is invoked
        // by name, renaming RefreshInfor would silently stop the updates.
        InvokeRepeating("RefreshInfor", 0, 1);
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);

        // Releases each widget attached in PrepareToShow.
        CommonUI.Instance.MenuBar.Free();
        CommonUI.Instance.MiniChatControl.Free();
        CommonUI.Instance.HalfChatControl.Free();
        CommonUI.Instance.EmotionPopupControl.Free();
        CommonUI.Instance.MsgBoxBtn.Free();
        CommonUI.Instance.MsgBox.Free();

        CommonUI.Instance.CommonRecord.Free();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.RoleBrifeInfoUI.Free();

        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();

        // Cancels every pending Invoke on this component, which includes the RefreshInfor repeat.
        CancelInvoke();

        // Destroying the object makes m_MusicPlayer compare equal to null, which triggers the
        // rebuild on the next show.
        UnityObject.Destroy(m_MusicPlayer.gameObject);

        // Uses the field instead of the RankView property, so hiding never creates a view that was
        // never opened.
        if (m_RankView != null)
        {
            m_RankView.HideView();
        }

        StopChangeCloth();
        CancelInvoke("RefreshInfor");
    }

    /// <summary>
    /// Runs each second while the window is visible. It shows at most one stage countdown, in
    /// priority order: fireworks, then barbecue, then beach opening.
    /// </summary>
    void RefreshInfor()
    {
        m_RoomCloseTimeText.text = GlobalFunc.GetCountDownTime((int)PartyLogic.partyLogic.m_CountDownSeconds);
        int countDown = 0;
        var strTime = string.Empty;
        if (PartyLogic.partyLogic.FireworlCountDownTime > 0)//烟火倒计时
        {
            m_CountDownTimeDes.gameObject.SetActive(true);
            m_CountDownTimeDes.text = SystemTips.GetTipsContent("Party_FireWorkCountDown");//烟花倒计时
            countDown = PartyLogic.partyLogic.FireworlCountDownTime;
        }
        else if (PartyLogic.partyLogic.BBQCountDownTime > 0)//烧烤倒计时
        {
            m_CountDownTimeDes.gameObject.SetActive(true);
            m_CountDownTimeDes.text = SystemTips.GetTipsContent("Party_BBQCountDown");//烧烤倒计时
            countDown = PartyLogic.partyLogic.BBQCountDownTime;
        }
        else if (PartyLogic.partyLogic.StartBeatchCountDownTime > 0) {//沙滩开启倒计时
            m_CountDownTimeDes.gameObject.SetActive(true);
            m_CountDownTimeDes.text = SystemTips.GetTipsContent("Party_StartBeatchCountDown");
            // The beach value is divided by 1000, so it is treated as milliseconds, while the
            // firework and barbecue values are used directly as seconds.
            countDown = PartyLogic.partyLogic.StartBeatchCountDownTime / 1000;
        }
        else {
            m_CountDownTimeDes.gameObject.SetActive(false);
        }

        // The countdown block's parent is shown only when one of the three countdowns is active.
        m_StageCountDownTime.transform.parent.gameObject.SetActive(m_CountDownTimeDes.gameObject.activeSelf);
        if (m_CountDownTimeDes.gameObject.activeSelf) {
            // Splits the seconds into hours, minutes and seconds, for example 3725 gives 1 hour,
            // 125 / 60 = 2 minutes and 3725 % 60 = 5 seconds.
            int hour = countDown / 3600;
            int minute = countDown % 3600 / 60;
            int second = countDown % 60;
            // The unit labels come from localized tips and are placed between the three numbers.
            strTime = string.Format("{0}" + SystemTips.GetTipsContent("All_Hour") + "{1}" + SystemTips.GetTipsContent("All_MinuteSimple") + "{2}" + SystemTips.GetTipsContent("All_Second"), hour, minute, second);
            m_StageCountDownTime.text = strTime;
        }
        // The satiation bar is refreshed on the same one-second tick.
        RefreshFoodMount();
    }

    protected override void OnDoDestroy()
    {
        GamePlayer.MainPlayer.DestroyUICamera();
    }

    /// <summary>
    /// Writes the room number into the digit images, for example 1234 sets images 3, 2, 1 and 0 to
    /// digits 1, 2, 3 and 4.
    /// </summary>
    void SetRoomNum(int roomIndex)
    {
        int tempThousand = roomIndex / 1000;
        // For indexes of 10000 or more, an error is logged and only the last digit of the
        // thousands part is kept, for example 12345 gives 12, which becomes 2, so the sprite index
        // stays between 0 and 9.
        if (tempThousand > 9)
        {
            GlobalFunc.LogError("roomindex is too large:" + roomIndex);
            tempThousand %= 10;
        }
        m_NumImgs[3].sprite = m_NumSprs[tempThousand];
        // The thousands image gets its sprite but is then deactivated, so only the lower three
        // digits are displayed.
        m_NumImgs[3].gameObject.SetActive(false);
        int tempHundred = roomIndex / 100 % 10;
        m_NumImgs[2].sprite = m_NumSprs[tempHundred];
        int tempTen = roomIndex / 10 % 10;
        m_NumImgs[1].sprite = m_NumSprs[tempTen];
        int tempSingle = roomIndex % 10;
        m_NumImgs[0].sprite = m_NumSprs[tempSingle];
    }

    void OnHandleChangeSceneInfoRSP(string sceneName, string newPwd)
    {
        // The lock icon follows whether the new password is non-empty. The name is read back from
        // PartyLogic rather than from sceneName.
        m_LockGo.SetActive(!string.IsNullOrEmpty(newPwd));
        m_RoomName.text = PartyLogic.partyLogic.m_RoomName;
    }

    void OnHandleRoomActivityLevelChange()
    {
        m_RoomLevel.text = PartyLogic.partyLogic.RoomLevel.ToString();
        // Plays the level-up display for the new level after updating the label.
        m_RoomLevelUpUI.Show(PartyLogic.partyLogic.RoomLevel);
    }

    void OnHandleClickNpc()
    {
        // The menu opens only in the barbecue state, or in the fireworks state while its countdown
        // is still running. RefreshFoodMount uses the same condition to show the satiation bar.
        if (PartyLogic.partyLogic.CurrentStateId == ServerSetting.PartySetting.sandData.BarbecueConventionStateId
            || (PartyLogic.partyLogic.CurrentStateId == ServerSetting.PartySetting.sandData.FireworksStateId && PartyLogic.partyLogic.FireworlCountDownTime > 0))
        {
            m_MenuControl.ShowView();
        }
        else
        {
            TipsBoxContent content = new TipsBoxContent(SystemTips.GetTipsContent("Party_MenuNotOpen"));
            CommonUI.Instance.TipsBox.ShowOKTipsBox(content);
        }
    }

    void OnHandleBeachStateNtf(PartyStarBeachStateNtf ntf)
    {
        // The quest button is shown only while the beach countdown is positive and at least one
        // beach quest entry exists. Otherwise an active button is hidden.
        if (ntf.CountdownMs > 0 && PartyLogic.partyLogic.GetBeatchQuestEntryList().Count > 0)
        {
            m_BeachQuestView.RefreshView(ntf);

            // The toggle is set up only when the button goes from hidden to shown. Later
            // notifications just refresh the view content.
            if (!m_QuestPopBtn.gameObject.activeSelf)
            {
                m_QuestPopBtn.gameObject.SetActive(true);
                m_QuestPopBtn.InitUI(true, (bool value) =>
                {
                    m_BeachQuestView.gameObject.SetActive(value);
                });
            }
        }
        else if (m_QuestPopBtn.gameObject.activeSelf)
        {
            m_QuestPopBtn.gameObject.SetActive(false);
        }
    }

    void RefreshFoodMount()
    {
        // Stops early while the party settings or sand data are not loaded, because the state ids
        // come from them.
        if (ServerSetting.PartySetting == null || ServerSetting.PartySetting.sandData == null)
        {
            return;
        }

        if (PartyLogic.partyLogic.CurrentStateId == ServerSetting.PartySetting.sandData.BarbecueConventionStateId
            || (PartyLogic.partyLogic.CurrentStateId == ServerSetting.PartySetting.sandData.FireworksStateId && PartyLogic.partyLogic.FireworlCountDownTime > 0 ))
        {
            m_SatiationProgress.gameObject.SetActive(true);
            StaticData.PartySceneEntry sceneEntry = PartyLogic.partyLogic.PartyData.GetSceneDataById(PartyLogic.partyLogic.m_SceneEntryId);
            // If no scene entry matches, the bar is still shown but its text and progress keep
            // their previous values.
            if (sceneEntry != null)
            {
                m_SatiationProgressText.text = PartyLogic.partyLogic.FoodMount + "/" + sceneEntry.FullFoodMount;
                m_SatiationProgress.Init(PartyLogic.partyLogic.FoodMount, sceneEntry.FullFoodMount, null);
            }
        }
        else
        {
            m_SatiationProgress.gameObject.SetActive(false);
        }
    }

    void OnHandleIsOponFireworkChange()
    {
    }

    void OnHandleRoomCoundDownTimeChange()
    {
        // Copies the new room countdown, the same value PrepareToShow reads.
        m_CoolDownTime = PartyLogic.partyLogic.m_CountDownSeconds;
    }

    void OnHandlePartySceneActivityRankListRsp(PartySceneActivityRankListRsp rsp)
    {
        // The first response creates the rank view through the lazy property.
        RankView.ShowView(rsp);
    }

    void OnHandleCommonCloseNtf(PartyComponentType type)
    {
        // Closing the StarBeach component hides the quest button. The quest view itself is not
        // hidden here.
        if (type == PartyComponentType.StarBeach)
        {
            m_QuestPopBtn.gameObject.SetActive(false);
        }
    }

    void OnHandleChangeSceneInfoFailRSP(ErrorID error)
    {
        if (error != ErrorID.SUCCESS)
        {
            // The error enum's name is used directly as the tip key.
            string str = SystemTips.GetTipsContent(error.ToString());
            TipsBoxContent _content = new TipsBoxContent(str);
            CommonUI.Instance.TipsBox.ShowOKTipsBox(_content);
        }
    }

    void OnHandlePlayerLeaveNTF(ulong leavePlayerId)
    {
        // The guest panel is refreshed whoever left.
        RefreshGuestInfo();
        // When another player leaves, the player list is rebuilt only if it is open. When the
        // local player leaves, the list is cleared.
        if (leavePlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            if (m_PlayerInfoManger.IsOpen)
            {
                m_PlayerInfoManger.RefreshPlayerList();
            }
        }
        else
        {
            m_PlayerInfoManger.ClearPlayerList();
        }
    }

    void OnHandleJoinSceneNTFRsp(ScenePlayerDetailInfo playerInfo)
    {
        RefreshGuestInfo();
        if (m_PlayerInfoManger.IsOpen)
        {
            m_PlayerInfoManger.RefreshPlayerList();
        }
    }

    void OnHandleChangeStatusNTF(ulong playerId, int oriStatus)
    {
        // A status change can grant or remove host rights from the local player, so the edit
        // button is rechecked before refreshing the lists.
        PartyPlayerInfor hostInfor = PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (hostInfor != null && hostInfor.m_PlayerStatus == EPartyScenePlayerStatus.Host)
            m_ModifyRoomInfoBtn.SetActive(true);
        else
            m_ModifyRoomInfoBtn.SetActive(false);

        RefreshGuestInfo();
        if (m_PlayerInfoManger.IsOpen)
        {
            m_PlayerInfoManger.RefreshPlayerList();
        }
    }

    void OnHandleChangeStatusFailRsp(PlayerChangeStatusFailRsp rsp)
    {
        if (rsp.error != ErrorID.SUCCESS)
        {
            string str = string.Empty;
            // For OverMaxStatusCount the tip key is "Wedding_" plus the error name, with the
            // localized name of the requested status passed in as an argument. Other errors use
            // the error name alone as the key.
            if (rsp.error.ToString() == "OverMaxStatusCount")
            {
                EPartyScenePlayerStatus statusId = (EPartyScenePlayerStatus)rsp.req.status;
                str = SystemTips.GetTipsContent("Wedding_" + rsp.error, new string[] { SystemTips.GetTipsContent("Wedding_" + statusId) });
            }
            else
            {
                str = SystemTips.GetTipsContent(rsp.error.ToString());
            }
            TipsBoxContent _content = new TipsBoxContent(str);
            CommonUI.Instance.TipsBox.ShowOKTipsBox(_content);
        }
    }

    void RefreshGuestInfo()
    {
        if (m_GuestControl.IsShow)
        {
            m_GuestControl.ShowGuests();
        }
    }

    /// <summary>
    /// 主角退出
    /// </summary>
    public void OnClickReturnAni()
    {
        GamePlayer.MainPlayer.GetComponent<AnimatorMoveController>().ChangeWalk(2);
    }

    public void OnClickClosedBtn()
    {
        // Started on GameMain.maingame rather than on this window, so the coroutine does not
        // depend on this window staying active.
        GameMain.maingame.StartCoroutine(PartyLogic.partyLogic.BackToSelect());     
    }

    public void OnClickQuickBuy()
    {
        // Does nothing until the party settings and sand data are loaded, because they supply the
        // beach currency item id.
        if (ServerSetting.PartySetting != null && ServerSetting.PartySetting.sandData != null)
        {
            ShoppingCartLogic.Instance.OnQuickBuyItem(ServerSetting.PartySetting.sandData.SandBeachCurrencyItemId);
        } 
    }

    /// <summary>
    /// 邀请派对玩家
    /// </summary>
    public void OnInvitePlayer()
    {
        InvitationView.ShowView();
    }
    public void OnClickRankingBtn()
    {

    }

    public void OnClickAcitivityBtn()
    {
        m_AcitivityDetailView.ShowView();
    }

    public void OnClickAniBtn()
    {
		m_EmotionManager.ShowView();
    }

    public void OnShowGuestList()
    {
        m_GuestControl.ShowGuests();
    }

    public void OnShowPasswordControl()
    {
        m_ModifyRoomInfoWnd.OnShow();
    }

    public void OnShowMall()
    {
        UIManager.ShowUISync(EWndID.UI_MomoMall);
    }

    void ShowTip(string str)
    {
        // Handles the Party_ShowTip UI event and creates the intro view on first use.
        SystemIntro.ShowView(str);
    }

    /// <summary>
    /// A value of 0 means no outfit rotation has been started, and StopChangeCloth skips the stop
    /// call in that case.
    /// </summary>
    private int changeClothHandler;

    private void StartChangeCloth()
    {
        //开始自动换装
        changeClothHandler = AutoChangeClothControl.Instance.StartChangeCloth(GamePlayer.MainPlayer, EChangeOrderType.oneByOne, 5f);
    }

    private void StopChangeCloth()
    {
        if (changeClothHandler != 0)
            AutoChangeClothControl.Instance.StopChangeCloth(changeClothHandler);
    }

    /// <summary>
    /// Every listener added here must be removed in OnDoDisable with the same event name, type
    /// arguments and handler, or it would keep firing after the window is disabled.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<PlayerChangeStatusFailRsp>("L2U_Scene_PlayerChangeStatusFailRsp", OnHandleChangeStatusFailRsp);
        EventManager.AddL2UEventListener<ulong, int>("L2U_Scene_PlayerChangeStatusNtf", OnHandleChangeStatusNTF);
        EventManager.AddL2UEventListener<ScenePlayerDetailInfo>("L2U_Scene_PlayerJoinSceneNtf", OnHandleJoinSceneNTFRsp);
        EventManager.AddL2UEventListener<ulong>("L2U_Scene_PlayerLeaveSceneNtf", OnHandlePlayerLeaveNTF);
        EventManager.AddL2UEventListener<ErrorID>("L2U_Scene_PlayerChangeBriefInfoFailRsp", OnHandleChangeSceneInfoFailRSP);
        EventManager.AddL2UEventListener<string, string>("L2U_Scene_PlayerChangeBriefInfoNtf", OnHandleChangeSceneInfoRSP);
        EventManager.AddL2UEventListener("Party_RoomLevelChange", OnHandleRoomActivityLevelChange);
        EventManager.AddL2UEventListener("Party_IsOponFireworksChange", OnHandleIsOponFireworkChange);
        EventManager.AddL2UEventListener("Party_ClickNpc", OnHandleClickNpc);
        EventManager.AddL2UEventListener<PartyStarBeachStateNtf>("Party_StarBeachStateNtf", OnHandleBeachStateNtf);
        EventManager.AddL2UEventListener("Party_RoomCountDownTimeChange", OnHandleRoomCoundDownTimeChange);
        EventManager.AddL2UEventListener<PartySceneActivityRankListRsp>("Party_PartySceneActivityRankListRsp", OnHandlePartySceneActivityRankListRsp);
        EventManager.AddL2UEventListener<PartyComponentType>("Party_CommonCloseNtf", OnHandleCommonCloseNtf);        
        EventManager.AddU2UEventListener<string>("Party_ShowTip", ShowTip);
    }

    [SerializeField] CaptureScreenShotElem m_CaptureScreenShotToShareElem;

    /// <summary>
    /// Mirrors OnDoEnable one-for-one. Add and remove new events as a pair.
    /// </summary>
    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerChangeStatusFailRsp>("L2U_Scene_PlayerChangeStatusFailRsp", OnHandleChangeStatusFailRsp);
        EventManager.RemoveL2UEventListener<ulong, int>("L2U_Scene_PlayerChangeStatusNtf", OnHandleChangeStatusNTF);
        EventManager.RemoveL2UEventListener<ScenePlayerDetailInfo>("L2U_Scene_PlayerJoinSceneNtf", OnHandleJoinSceneNTFRsp);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Scene_PlayerLeaveSceneNtf", OnHandlePlayerLeaveNTF);
        EventManager.RemoveL2UEventListener<ErrorID>("L2U_Scene_PlayerChangeBriefInfoFailRsp", OnHandleChangeSceneInfoFailRSP);
        EventManager.RemoveL2UEventListener<string, string>("L2U_Scene_PlayerChangeBriefInfoNtf", OnHandleChangeSceneInfoRSP);
        EventManager.RemoveL2UEventListener("Party_RoomLevelChange", OnHandleRoomActivityLevelChange);
        EventManager.RemoveL2UEventListener("Party_IsOponFireworksChange", OnHandleIsOponFireworkChange);
        EventManager.RemoveL2UEventListener("Party_ClickNpc", OnHandleClickNpc);
        EventManager.RemoveL2UEventListener<PartyStarBeachStateNtf>("Party_StarBeachStateNtf", OnHandleBeachStateNtf);
        EventManager.RemoveL2UEventListener("Party_RoomCountDownTimeChange", OnHandleRoomCoundDownTimeChange);
        EventManager.RemoveL2UEventListener<PartySceneActivityRankListRsp>("Party_PartySceneActivityRankListRsp", OnHandlePartySceneActivityRankListRsp);
        EventManager.RemoveL2UEventListener<PartyComponentType>("Party_CommonCloseNtf", OnHandleCommonCloseNtf);        
        EventManager.RemoveU2UEventListener<string>("Party_ShowTip", ShowTip);
    }
}

/// <summary>
/// NPC信息
/// </summary>
[Serializable]
public class CNpcInfo
{
    /// <summary>
    /// NPC摆放位置
    /// </summary>
    public Transform Pos;
    /// <summary>
    /// NPC的ID(傻瓜拆分表格)
    /// </summary>
    public int Id;
}
