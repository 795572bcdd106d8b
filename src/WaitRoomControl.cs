/*
 * Runs the waiting-room screen of a dance scene. Server notifications about players joining,
 * leaving, or changing status or state drive it: it starts or rebuilds their 3D bodies through
 * coroutines that WaitRoomLogic tracks by player id, and it hangs pooled marker objects over
 * dancers to show their state. Listeners registered in OnDoAwake stay until OnDoDestroy, while
 * those registered in PrepareToShow, together with the shared CommonUI panels attached there, are
 * released in AlreadyHide. Host-only actions are gated on MyInfo.PlayerInfo.bHost. The local
 * player's in-room state is sent to the server whenever another window opens or closes, and
 * m_MyPreState records the Ready or Wait state to return to.
 */
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Besides the room UI, this window owns a single host marker object and three marker pools, which
/// it shares among all player bodies in the scene.
/// </summary>
public class WaitRoomControl : UIWindow
{
    [SerializeField]
    private StateBtnManager m_StateBtnManger;
    [SerializeField]
    private PlayerCardManager m_PlayerInfoManger;
    [SerializeField]
    private ModifyRoomInfoWnd m_ModifyRoomInfoWnd;
    [SerializeField]
    private WaitRoomSeatWnd m_WaitRoomSeatWnd;
    [SerializeField]
    private KickPlayerWnd m_KickPlayerWnd;
    [SerializeField]
    private MusicListWnd m_MusicListWnd;
    [SerializeField]
    private SongRankWnd m_SongRankWnd;
    [SerializeField]
    private GameObject m_ScreenShotPrefab;
    [SerializeField]
    private GameObject m_ReadyPrefab;
    [SerializeField]
    private GameObject m_EquipEffectPrefab;
    [SerializeField]
    private GameObject m_ScanEffectPrefab;
    [SerializeField]
    private GameObject m_HosePrefab;
    [SerializeField]
    private GameObject m_InvitationViewPreb;
    [SerializeField]
    private Transform m_ChatAttachPoint;
    [SerializeField]
    private Transform m_MsgBoxAttachPoint;
    [SerializeField]
    private Transform m_MenuBarAttachPoint;
    [SerializeField]
    private Transform m_StarDanceAttachPoint;
    [SerializeField]
    private GameObject m_StarDanceBarPreb;
    [SerializeField]
    private Button m_InvitationBtn;
    [SerializeField]
    private RectTransform m_StartBtn;
    [SerializeField]
    private RectTransform m_MusicInfoClickArea;
    [SerializeField]
    private RectTransform m_RoomInfoClickArea;
    [SerializeField]
    private Button m_BtnSeat;
    [SerializeField]
    private Button m_BtnCoupleDate;
    [SerializeField]
    private Text m_RoomName;
    [SerializeField]
    private Sprite[] m_NumSprs;
    [SerializeField]
    private Image[] m_NumImgs;
    [SerializeField]
    private Image m_LockImg;
    [SerializeField]
    private Text m_ModeName;
    [SerializeField]
    private Text m_SongName;
    [SerializeField]
    private Image[] m_StarList;
    [SerializeField]
    private WaitRoomPlayerInfoView m_PlayerInfoView;
    [SerializeField]
    private TeamBtnsView m_TeamBtnsView;
    [SerializeField]
    private TeamBtn m_TeamBtn;
    [SerializeField]
    private Sprite[] m_PlayModeSprites;
    [SerializeField]
    private Image m_PlayModeImg;
    [SerializeField]
    private GameObject m_SystemtipPreb;
    /// <summary>
    /// Only one host marker exists, and SetHostWaitTable reparents it under whichever player is
    /// host, so at most one wait table shows it at a time.
    /// </summary>
    private GameObject m_HostGameObject;
    private InvitationView m_InvitationView;
    private CaptureScreenShotElem m_CaptureScreenShotToShareElem;
    /// <summary>
    /// The last Ready or Wait state of the local player. OnHandelUIWindowChanged restores it once
    /// every equip or busy window has closed, and OnHandleChangePlayerStateNtf updates it for every
    /// own state except Busy and Equip.
    /// </summary>
    private EDanceScenePlayerState m_MyPreState;
    /// <summary>
    /// Set from the AutoReady player setting in OnDoAwake and cleared by the first window-change
    /// event, which then sends Wait instead of the remembered state.
    /// </summary>
    private bool m_IsAutoReadyState;
    /// <summary>
    /// Inactive ready markers waiting for reuse. OnDoAwake fills it with four, and
    /// RemoveWaitRoomEffect returns markers here by name.
    /// </summary>
    private List<GameObject> m_ReadyGameObjectsPool = new List<GameObject>();
    /// <summary>
    /// Inactive equip-effect markers. A marker returns here only if its name is exactly
    /// "m_EquipEffectPrefab".
    /// </summary>
    private List<GameObject> m_EquipEffectsPool = new List<GameObject>();
    /// <summary>
    /// Inactive scan-effect markers. A marker returns here only if its name is exactly
    /// "m_ScanEffectPrefab".
    /// </summary>
    private List<GameObject> m_ScanEffectsPool = new List<GameObject>();
    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Lazily created intro panel. The first read instantiates the prefab under this window, and
    /// later reads return the cached component.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (this.m_SystemIntro == null)
            {
                GameObject introObject = UnityEngine.Object.Instantiate(this.m_SystemtipPreb);
                // The panel is parented to this window's own transform, so it is disabled and
                // destroyed together with the window.
                introObject.transform.SetParent(base.transform);
                introObject.transform.localPosition = Vector3.zero;
                introObject.transform.localScale = Vector3.one;
                RectTransform rectTrans = introObject.GetComponent<RectTransform>();
                // Zero anchored position and size delta leave the panel's placement entirely to
                // the prefab's anchors.
                rectTrans.anchoredPosition3D = Vector3.zero;
                rectTrans.sizeDelta = Vector2.zero;
                this.m_SystemIntro = introObject.GetComponent<SystemIntro>();
            }
            return this.m_SystemIntro;
        }
    }
    /// <summary>
    /// Lazily created invitation view. Unlike SystemIntro, it is parented to UICanvas rather than
    /// to this window's transform.
    /// </summary>
    private InvitationView InvitationView
    {
        get
        {
            if (this.m_InvitationView == null)
            {
                GameObject viewObject = UnityEngine.Object.Instantiate(this.m_InvitationViewPreb);
                viewObject.name = "InvitationView";
                viewObject.transform.SetParent(this.UICanvas.transform);
                viewObject.transform.localPosition = Vector3.zero;
                viewObject.transform.localScale = Vector3.one;
                RectTransform rectTrans = viewObject.GetComponent<RectTransform>();
                rectTrans.anchoredPosition3D = Vector3.zero;
                rectTrans.sizeDelta = Vector2.zero;
                this.m_InvitationView = viewObject.GetComponent<InvitationView>();
            }
            return this.m_InvitationView;
        }
    }
    private StarDanceBar m_StarDanceBar;
    /// <summary>
    /// Lazily created star-dance bar under m_StarDanceAttachPoint. RefreshStarDanceBarStatus reads
    /// this property in both branches, so its first call instantiates the bar even when the bar is
    /// only to be hidden.
    /// </summary>
    private StarDanceBar StarDanceBar
    {
        get
        {
            if (this.m_StarDanceBar == null)
            {
                GameObject barObject = UnityEngine.Object.Instantiate(this.m_StarDanceBarPreb);
                barObject.name = "StarDanceBar";
                barObject.transform.SetParent(this.m_StarDanceAttachPoint);
                barObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                barObject.transform.localScale = Vector3.one;
                this.m_StarDanceBar = barObject.GetComponent<StarDanceBar>();
            }
            return this.m_StarDanceBar;
        }
    }
    /// <summary>
    /// Runs once per instance. It registers the listeners that must stay alive while the window is
    /// hidden, builds objects that are reused across shows, and applies the auto-ready setting
    /// before the first show.
    /// </summary>
    protected override void OnDoAwake()
    {
        // These scene notifications arrive while the window is hidden as well. OnDoDestroy removes
        // them with new delegates built from the same method and target, which compare equal to
        // these.
        EventManager.AddL2UEventListener<ulong, int>("L2U_Scene_PlayerChangeStatusNtf", new Callback<ulong, int>(this.OnHandleChangePlayerStatusNtf));
        EventManager.AddL2UEventListener<ulong>("L2U_Scene_PlayerChangeStateInSceneNtf", new Callback<ulong>(this.OnHandleChangePlayerStateNtf));
        EventManager.AddL2UEventListener<Protocols.ScenePlayerDetailInfo>("L2U_Scene_PlayerJoinSceneNtf", new Callback<Protocols.ScenePlayerDetailInfo>(this.OnHandleJoinSceneNTFRsp));
        EventManager.AddL2UEventListener<ulong>("L2U_Scene_PlayerLeaveSceneNtf", new Callback<ulong>(this.OnHandleLeaveScene));
        EventManager.AddL2UEventListener<EWndID, bool>("U2U_UIWindowChanged", new Callback<EWndID, bool>(this.OnHandelUIWindowChanged));
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerChangeBriefInfoFailRsp", new Callback<Protocols.Error.ErrorID>(this.OnHandleChangeSceneInfoFailRSP));
        EventManager.AddL2UEventListener<Protocols.ChangeDancePositionNtf>("L2U_WaitingRoom_ChangeDancePositionNtf", new Callback<Protocols.ChangeDancePositionNtf>(this.OnHandelChangeDancePositionNtf));
        // The host marker starts inactive and only appears once SetHostWaitTable finds a host.
        this.m_HostGameObject = UnityEngine.Object.Instantiate(this.m_HosePrefab);
        this.m_HostGameObject.SetActive(false);
        // Builds the share-screenshot element, parents it to this window, and zeroes its offsets
        // so it covers its anchor area.
        if (this.m_CaptureScreenShotToShareElem == null)
        {
            GameObject shotObject = UnityEngine.Object.Instantiate(this.m_ScreenShotPrefab);
            this.m_CaptureScreenShotToShareElem = shotObject.GetComponent<CaptureScreenShotElem>();
            RectTransform rectTrans = this.m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            rectTrans.SetParent(base.transform);
            rectTrans.localScale = Vector3.one;
            rectTrans.anchoredPosition3D = Vector3.zero;
            rectTrans.offsetMin = Vector2.zero;
            rectTrans.offsetMax = Vector2.zero;
        }
        // The share element is visible only while the Share system switch is on. It is tagged with
        // the WaitRoom share type either way.
        this.m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(Protocols.SystemOnOffType.Share));
        this.m_CaptureScreenShotToShareElem.InitType(Protocols.EPlayerShareType.WaitRoom);
        // With AutoReady on, a Ready request goes out at once. m_MyPreState is set to Ready here,
        // although PrepareToShow later resets it to Wait.
        this.m_IsAutoReadyState = PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(Protocols.EPlayerSettingType.AutoReady);
        if (this.m_IsAutoReadyState)
        {
            this.m_MyPreState = EDanceScenePlayerState.Ready;
            SceneLogic.Instance.PlayerChangeStateInSceneReq(this.m_MyPreState);
        }
        // Pre-creates four inactive ready markers. When more are needed at the same time,
        // SetPlayerStateEffect instantiates extras, and RemoveWaitRoomEffect later adds them to
        // this pool as well.
        for (int i = 0; i < 4; i++)
        {
            GameObject readyMarker = UnityEngine.Object.Instantiate(this.m_ReadyPrefab);
            readyMarker.transform.localScale = Vector3.one;
            this.m_ReadyGameObjectsPool.Add(readyMarker);
            readyMarker.SetActive(false);
        }
    }
    /// <summary>
    /// Runs on every show. It resets the remembered state to Wait, registers the show-time
    /// listeners and CommonUI attachments that AlreadyHide undoes, hides the sub-windows, and
    /// requests the score ranking for the current mode and song.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        this.m_MyPreState = EDanceScenePlayerState.Wait;
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCEWAITROOM;
        EventManager.AddL2UEventListener<PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", new Callback<PlayerJoinSceneReqFailRsp>(this.OnPlayerJoinSceneReqFailRsp));
        EventManager.AddL2UEventListener<PlayerChangeStatusFailRsp>("L2U_Scene_PlayerChangeStatusFailRsp", new Callback<PlayerChangeStatusFailRsp>(this.OnHandleChangePlayerStatusFail));
        EventManager.AddL2UEventListener<string, string>("L2U_Scene_PlayerChangeBriefInfoNtf", new Callback<string, string>(this.OnHandleChangeRoomPassward));
        EventManager.AddL2UEventListener<DanceSceneMutableInfo, SongScoreRankInfo>("L2U_Scene_PlayerChangeMusicNtf", new Callback<DanceSceneMutableInfo, SongScoreRankInfo>(this.OnHandleChangeMusicInfo));
        EventManager.AddU2UEventListener("U2U_GuideStepChange", new Callback(this.ShowGuide));
        EventManager.AddU2UEventListener<bool>("U2U_GuideEnabled", new Callback<bool>(this.HandleGuideEnabled));
        EventManager.AddL2UEventListener("L2U_Music_RefreshCollectedSongList", new Callback(this.OnHandleRefreshCollectedSongList));
        // The rank response goes straight to the rank window's SetChampionInfo, not to a method on
        // this class.
        EventManager.AddL2UEventListener<GetSongScoreRankListRsp>("L2U_WaitingRoom_GetSongScoreRankListRsp", new Callback<GetSongScoreRankListRsp>(this.m_SongRankWnd.SetChampionInfo));
        EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", new Callback(this.OnHandleGetActivityStateNtf));
        EventManager.AddL2UEventListener("L2U_WaitingRoom_GetMySongScoreRankListRsp", new Callback(this.HandleGetMySongScoreRankListRsp));
        EventManager.AddL2UEventListener("L2U_PlayerActivityStarDanceNtf", new Callback(this.HandleRefreshStarDanceStatus));
        EventManager.AddL2UEventListener("L2U_WaitingRoom_RefreshTeamBtnStatus", new Callback(this.HandleRefreshTeamBtnStatus));
        EventManager.AddL2UEventListener("L2U_CoupleDateActivityStatusNtf", new Callback(this.OnHandleCoupleDateStatusNtf));
        // Unlike its neighbours, this listener is removed in OnDoDestroy rather than in
        // AlreadyHide.
        EventManager.AddL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", new Callback(this.RefreshStarDanceBarStatus));
        // Raw network handler for the rank-reset message. It is detached by protocol id in
        // AlreadyHide.
        base.AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_SONGSCORE_RANK_RESET_NTF, new NetMsgProcesser(this.OnHandleSongScoreRankResetNtf));
        CommonUI.Instance.PersonalBoard.RegisterAttach(this.UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(this.UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(this.UICanvas.transform);
        // Each shared panel is attached to a dedicated attach point or to this canvas. AlreadyHide
        // calls Free on every one of them.
        CommonUI.Instance.MiniChatControl.AttachTo(this.m_ChatAttachPoint, false);
        CommonUI.Instance.HalfChatControl.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.EmotionPopupControl.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.MsgBoxBtn.AttachTo(this.m_MsgBoxAttachPoint, false);
        CommonUI.Instance.MsgBox.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.MenuBar.AttachTo(this.m_MenuBarAttachPoint, false);
        CommonUI.Instance.CommonRecord.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.ItemDetailView.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.BuffTips.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.RoleBrifeInfoUI.AttachTo(this.UICanvas.transform, false);
        CommonUI.Instance.ClothView.AttachTo(this.UICanvas.transform, false);
        CommonUI.Instance.ChangeRemarkName.AttachTo(this.UICanvas.transform, false);
        this.m_ModifyRoomInfoWnd.gameObject.SetActive(false);
        this.m_KickPlayerWnd.gameObject.SetActive(false);
        this.m_MusicListWnd.gameObject.SetActive(false);
        this.m_WaitRoomSeatWnd.gameObject.SetActive(false);
        this.m_SongRankWnd.InitSongRankWnd();
        // Asks the server for the ranking of the room's current mode and song. The answer comes
        // back through L2U_WaitingRoom_GetSongScoreRankListRsp.
        GetSongScoreRankListReq getSongScoreRankListReq = new GetSongScoreRankListReq();
        getSongScoreRankListReq.mode = WaitRoomLogic.waitRoomlogic.BriefInfo.info.mode;
        getSongScoreRankListReq.songId = WaitRoomLogic.waitRoomlogic.BriefInfo.info.musicId;
        ClientNet.SendMessage(getSongScoreRankListReq);
        this.RefreshStarDanceBarStatus();
        // Player list, buttons, host rights and room info are refreshed only once the local
        // player's room entry exists.
        if (WaitRoomLogic.waitRoomlogic.MyInfo != null)
        {
            this.m_PlayerInfoManger.InitUI();
            this.m_StateBtnManger.RefreshButton();
            this.RefreshHostAuthority();
            this.RefreshTopRoomInfo();
            this.RefreshRoomMusicInfo();
            MSceneBehaviour.Current.ScreenChangeFuc();
            // As audience, the local body is moved back to its default position instead of a dance
            // spot.
            if (WaitRoomLogic.waitRoomlogic.MyInfo.IsStatus(EDanceScenePlayerStatus.Audiance))
            {
                WaitRoomLogic.waitRoomlogic.MyInfo.PlayerBody.ResetPlayerPosition();
            }
            if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
            {
                this.m_BtnSeat.gameObject.SetActive(true);
            }
            else
            {
                this.m_BtnSeat.gameObject.SetActive(false);
            }
            // DONT_REQUIRE_LISTENER lets the broadcast go out even when nothing is subscribed to
            // it.
            EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        this.RefreshCoupleDateBtn();
    }
    /// <summary>
    /// Puts the window into the Loading state. When uiData is a boxed true, ShowAllPlayers builds
    /// the bodies and switches the window to Ready at its end. A non-null uiData must be a bool,
    /// because the unboxing cast throws otherwise.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        this.ChangeUIState(EUIState.Loading);
        CommonUI.Instance.MiniChatControl.ShowUI(null, null, false);
        CommonUI.Instance.MsgBoxBtn.ShowUI(null, null, false);
        CommonUI.Instance.MenuBar.ShowUI(null, null, false);
        CommonUI.Instance.RoleBrifeInfoUI.ShowUI(null, null, false);
        if (uiData != null && (bool)uiData)
        {
            base.StartCoroutine(this.ShowAllPlayers());
        }
        GuideData.Instance.Trigger(EGuideStep.SetWaitRoom_ClickSelect);
        GuideData.Instance.Trigger(EGuideStep.SetWaitRoom_ClickStart);
        // Hides the intro panel on each show; reading the property creates the panel the first
        // time.
        this.SystemIntro.HideView();
        this.HandleRefreshTeamBtnStatus();
        // Starts automatic outfit changes on the main player and keeps the returned handle for
        // StopChangeCloth in AlreadyHide.
        this.StartChangeCloth();
    }
    /// <summary>
    /// Ties the four waiting-room guide steps to ShowGuide, so a triggered step draws its highlight
    /// on this window.
    /// </summary>
    protected override void OnDoEnable()
    {
        GuideData.Instance.RegisterResponse(EGuideStep.SetWaitRoom_ClickSelect, new GuideData.GuideDelegate(this.ShowGuide));
        GuideData.Instance.RegisterResponse(EGuideStep.SetWaitRoom_SelectDesc, new GuideData.GuideDelegate(this.ShowGuide));
        GuideData.Instance.RegisterResponse(EGuideStep.SetWaitRoom_ConfirmSelect, new GuideData.GuideDelegate(this.ShowGuide));
        GuideData.Instance.RegisterResponse(EGuideStep.SetWaitRoom_ClickStart, new GuideData.GuideDelegate(this.ShowGuide));
    }
    /// <summary>
    /// Undoes the lifetime listeners from OnDoAwake and lets the rank window release its resources.
    /// </summary>
    protected override void OnDoDestroy()
    {
        EventManager.RemoveL2UEventListener<Protocols.ScenePlayerDetailInfo>("L2U_Scene_PlayerJoinSceneNtf", new Callback<Protocols.ScenePlayerDetailInfo>(this.OnHandleJoinSceneNTFRsp));
        EventManager.RemoveL2UEventListener<ulong>("L2U_Scene_PlayerLeaveSceneNtf", new Callback<ulong>(this.OnHandleLeaveScene));
        EventManager.RemoveL2UEventListener<ulong, int>("L2U_Scene_PlayerChangeStatusNtf", new Callback<ulong, int>(this.OnHandleChangePlayerStatusNtf));
        EventManager.RemoveL2UEventListener<ulong>("L2U_Scene_PlayerChangeStateInSceneNtf", new Callback<ulong>(this.OnHandleChangePlayerStateNtf));
        EventManager.RemoveL2UEventListener<EWndID, bool>("U2U_UIWindowChanged", new Callback<EWndID, bool>(this.OnHandelUIWindowChanged));
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerChangeBriefInfoFailRsp", new Callback<Protocols.Error.ErrorID>(this.OnHandleChangeSceneInfoFailRSP));
        EventManager.RemoveL2UEventListener<Protocols.ChangeDancePositionNtf>("L2U_WaitingRoom_ChangeDancePositionNtf", new Callback<Protocols.ChangeDancePositionNtf>(this.OnHandelChangeDancePositionNtf));
        EventManager.RemoveL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", new Callback(this.RefreshStarDanceBarStatus));
        this.m_SongRankWnd.ReleaseRes();
    }
    /// <summary>
    /// Mirrors PrepareToShow: it removes the show-time listeners and the rank-reset handler,
    /// detaches and frees every shared panel, clears this window's guide, and stops outfit changes.
    /// </summary>
    protected override void AlreadyHide()
    {
        EventManager.RemoveL2UEventListener<PlayerJoinSceneReqFailRsp>("L2U_Scene_JoinSceneFailRsp", new Callback<PlayerJoinSceneReqFailRsp>(this.OnPlayerJoinSceneReqFailRsp));
        EventManager.RemoveL2UEventListener<PlayerChangeStatusFailRsp>("L2U_Scene_PlayerChangeStatusFailRsp", new Callback<PlayerChangeStatusFailRsp>(this.OnHandleChangePlayerStatusFail));
        EventManager.RemoveL2UEventListener<string, string>("L2U_Scene_PlayerChangeBriefInfoNtf", new Callback<string, string>(this.OnHandleChangeRoomPassward));
        EventManager.RemoveL2UEventListener<DanceSceneMutableInfo, SongScoreRankInfo>("L2U_Scene_PlayerChangeMusicNtf", new Callback<DanceSceneMutableInfo, SongScoreRankInfo>(this.OnHandleChangeMusicInfo));
        EventManager.RemoveU2UEventListener("U2U_GuideStepChange", new Callback(this.ShowGuide));
        EventManager.RemoveU2UEventListener<bool>("U2U_GuideEnabled", new Callback<bool>(this.HandleGuideEnabled));
        EventManager.RemoveL2UEventListener("L2U_Music_RefreshCollectedSongList", new Callback(this.OnHandleRefreshCollectedSongList));
        EventManager.RemoveL2UEventListener<GetSongScoreRankListRsp>("L2U_WaitingRoom_GetSongScoreRankListRsp", new Callback<GetSongScoreRankListRsp>(this.m_SongRankWnd.SetChampionInfo));
        EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", new Callback(this.OnHandleGetActivityStateNtf));
        EventManager.RemoveL2UEventListener("L2U_WaitingRoom_GetMySongScoreRankListRsp", new Callback(this.HandleGetMySongScoreRankListRsp));
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityStarDanceNtf", new Callback(this.HandleRefreshStarDanceStatus));
        EventManager.RemoveL2UEventListener("L2U_WaitingRoom_RefreshTeamBtnStatus", new Callback(this.HandleRefreshTeamBtnStatus));
        EventManager.RemoveL2UEventListener("L2U_CoupleDateActivityStatusNtf", new Callback(this.OnHandleCoupleDateStatusNtf));
        base.DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_SONGSCORE_RANK_RESET_NTF);
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(this.UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(this.UICanvas.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(this.UICanvas.transform);
        CommonUI.Instance.MiniChatControl.Free();
        CommonUI.Instance.HalfChatControl.Free();
        CommonUI.Instance.EmotionPopupControl.Free();
        CommonUI.Instance.MsgBoxBtn.Free();
        CommonUI.Instance.MsgBox.Free();
        CommonUI.Instance.MenuBar.Free();
        CommonUI.Instance.CommonRecord.Free();
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.BuffTips.Free();
        CommonUI.Instance.RoleBrifeInfoUI.Free();
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();
        this.HideGuide();
        this.StopChangeCloth();
    }
    public void OnClickTrueLoveButton()
    {
        this.SystemIntro.ShowView(SystemTips.GetIntroContent("WaitingRoom_TrueLoveMode"));
    }
    /// <summary>
    /// Leaving is refused only for a non-host player in the Ready state whose status is neither
    /// Judge nor Audiance; any other combination sends the leave request. For example, a non-host
    /// Dancer in Ready gets the "cannot leave" box, while the same Dancer in Wait leaves.
    /// </summary>
    public void OnLeaveWaitRoom()
    {
        bool canLeave = false;
        if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.state == (int)EDanceScenePlayerState.Ready)
        {
            if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost || WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.status == (int)EDanceScenePlayerStatus.Judge || WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.status == (int)EDanceScenePlayerStatus.Audiance)
            {
                canLeave = true;
            }
        }
        else
        {
            canLeave = true;
        }
        if (!canLeave)
        {
            string tipsContent = SystemTips.GetTipsContent("Match_PrepareCannotLeave");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tipsContent, string.Empty, null, false), null, false);
            return;
        }
        SceneLogic.Instance.PlayerLeaveSceneReq(false);
        // After the leave request, the click triggers on dancer and judge bodies are turned off so
        // they stop opening business cards.
        this.DestroyAllColliders();
    }
    public void OnClickTeamBtn()
    {
        this.m_TeamBtnsView.gameObject.SetActive(true);
    }
    public void OnClickInvitationBtn()
    {
        this.InvitationView.ShowView();
    }
    public void OnShowMall()
    {
        // Opens the mall and passes the current scene's window id as the nullable third argument.
        UIManager.ShowUISync<object>(EWndID.UI_MomoMall, null, new EWndID?(GlobalFunc.GetCurSceneWndID()));
    }
    /// <summary>
    /// Only the host may open the music list; others get a bubble tip. While quest template 151 is
    /// not completed, opening the list also moves the guide to the SelectDesc step.
    /// </summary>
    public void OnShowMusicList()
    {
        if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
        {
            this.m_MusicListWnd.PrepareShowMusicWnd();
            if (QuestLogic.Instance.GetStatusByTemplateId(151) != AcceptedQuestStatus.Completed)
            {
                GuideData.Instance.Trigger(EGuideStep.SetWaitRoom_SelectDesc);
            }
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("WaitRoom_LimitedAuthority"), false);
        }
    }
    public void OnShowModifyRoomWnd()
    {
        if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
        {
            this.m_ModifyRoomInfoWnd.OnShow();
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("WaitRoom_LimitedAuthority"), false);
        }
    }
    /// <summary>
    /// The seat window is host-only. A non-host click does nothing and shows no tip.
    /// </summary>
    public void OnShowDancerSeatWnd()
    {
        if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
        {
            this.m_WaitRoomSeatWnd.ShowView();
        }
    }
    /// <summary>
    /// When the server resets the song ranking, the current mode and song ranking is requested
    /// again. The response reaches the rank window through the listener registered in
    /// PrepareToShow.
    /// </summary>
    private void OnHandleSongScoreRankResetNtf(Protocols.Protocol netmsg)
    {
        GetSongScoreRankListReq getSongScoreRankListReq = new GetSongScoreRankListReq();
        getSongScoreRankListReq.mode = WaitRoomLogic.waitRoomlogic.BriefInfo.info.mode;
        getSongScoreRankListReq.songId = WaitRoomLogic.waitRoomlogic.BriefInfo.info.musicId;
        ClientNet.SendMessage(getSongScoreRankListReq);
    }
    /// <summary>
    /// Passes the chosen position id on to the kick window, which handles the rest.
    /// </summary>
    public void OnHandleKickPlayerAndCloseHole(int kickedPostionId)
    {
        this.m_KickPlayerWnd.Show(kickedPostionId);
    }
    /// <summary>
    /// Success is ignored. Any other error id is turned into its enum name, which serves as the key
    /// for the tip text.
    /// </summary>
    private void OnHandleChangeSceneInfoFailRSP(Protocols.Error.ErrorID error)
    {
        if (error != Protocols.Error.ErrorID.Success)
        {
            string tipsContent = SystemTips.GetTipsContent(error.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tipsContent, string.Empty, null, false), null, false);
        }
    }
    /// <summary>
    /// The failure code's enum name is the key used to look up the tip text shown in the OK box.
    /// </summary>
    private void OnPlayerJoinSceneReqFailRsp(PlayerJoinSceneReqFailRsp msg)
    {
        string tipsContent = SystemTips.GetTipsContent(msg.errorCode.ToString());
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tipsContent, string.Empty, null, false), null, false);
    }
    /// <summary>
    /// Looks up the team of the main player by role id and lets the team button show it.
    /// </summary>
    private void HandleRefreshTeamBtnStatus()
    {
        TeamId teamIdById = WaitRoomLogic.waitRoomlogic.GetTeamIdById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        this.m_TeamBtn.RefreshUI(teamIdById);
    }
    /// <summary>
    /// A dance-position change only matters for the host marker, and SetHostWaitTable ignores null
    /// and non-host players.
    /// </summary>
    private void OnHandelChangeDancePositionNtf(Protocols.ChangeDancePositionNtf ntf)
    {
        WaitRoomPlayerInfo waitRoomPlayerInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(ntf.roleId);
        this.SetHostWaitTable(waitRoomPlayerInfo);
    }
    /// <summary>
    /// The user's own rank is refreshed only while the music list is open, so a response that
    /// arrives later does not repaint a hidden list.
    /// </summary>
    private void HandleGetMySongScoreRankListRsp()
    {
        if (this.m_MusicListWnd.gameObject.activeSelf)
        {
            this.m_MusicListWnd.RefreshMyRankInfo();
        }
    }
    /// <summary>
    /// A joiner with Dancer or Judge status gets a body-building coroutine unless one is already
    /// tracked for that id, which keeps two coroutines from building the same body. Audience
    /// joiners only refresh the buttons and the couple-date button.
    /// </summary>
    private void OnHandleJoinSceneNTFRsp(Protocols.ScenePlayerDetailInfo playerInfo)
    {
        WaitRoomPlayerInfo waitRoomPlayerInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(playerInfo.playerId);
        if (waitRoomPlayerInfo != null)
        {
            if (waitRoomPlayerInfo.IsStatus(EDanceScenePlayerStatus.Dancer) || waitRoomPlayerInfo.IsStatus(EDanceScenePlayerStatus.Judge))
            {
                if (!WaitRoomLogic.waitRoomlogic.JudgeCoroutineExist(playerInfo.playerId))
                {
                    // The coroutine runs on GameMain.maingame rather than on this window, so it
                    // keeps running if this window's object is deactivated.
                    Coroutine value = GameMain.maingame.StartCoroutine(this.ShowDancePlayer(waitRoomPlayerInfo));
                    WaitRoomLogic.waitRoomlogic.AddCoroutine(playerInfo.playerId, value);
                }
                if (this.m_PlayerInfoManger.IsOpen)
                {
                    this.m_PlayerInfoManger.RefreshPlayerList();
                }
            }
        }
        this.m_StateBtnManger.RefreshButton();
        this.RefreshCoupleDateBtn();
    }
    /// <summary>
    /// After a music change, the room info and buttons are repainted, the rank window is closed,
    /// and the ranking is requested again for the new song. While quest 151 is not completed, the
    /// guide is sent back to the ClickStart step.
    /// </summary>
    private void OnHandleChangeMusicInfo(DanceSceneMutableInfo info, SongScoreRankInfo championInfo)
    {
        this.RefreshRoomMusicInfo();
        this.m_StateBtnManger.RefreshButton();
        MSceneBehaviour.Current.ScreenChangeFuc();
        this.m_SongRankWnd.EnableSelf(false);
        GetSongScoreRankListReq getSongScoreRankListReq = new GetSongScoreRankListReq();
        getSongScoreRankListReq.mode = WaitRoomLogic.waitRoomlogic.BriefInfo.info.mode;
        getSongScoreRankListReq.songId = WaitRoomLogic.waitRoomlogic.BriefInfo.info.musicId;
        ClientNet.SendMessage(getSongScoreRankListReq);
        if (QuestLogic.Instance.GetStatusByTemplateId(151) != AcceptedQuestStatus.Completed)
        {
            GuideData.Instance.ResetNextStep(EGuideStep.SetWaitRoom_ClickStart);
            GuideData.Instance.Trigger(EGuideStep.SetWaitRoom_ClickStart);
        }
    }
    /// <summary>
    /// Stores the new password and name in WaitRoomLogic before repainting the top bar, because
    /// RefreshTopRoomInfo reads from there.
    /// </summary>
    private void OnHandleChangeRoomPassward(string sceneName, string newPwd)
    {
        WaitRoomLogic.waitRoomlogic.PassWord = newPwd;
        WaitRoomLogic.waitRoomlogic.BriefInfo.sceneName = sceneName;
        this.RefreshTopRoomInfo();
    }
    /// <summary>
    /// Success is ignored. AlreadyHasStatus, matched by its enum name, shows a short bubble; every
    /// other error shows a modal OK box.
    /// </summary>
    private void OnHandleChangePlayerStatusFail(PlayerChangeStatusFailRsp rsp)
    {
        if (rsp.error != Protocols.Error.ErrorID.Success)
        {
            if (rsp.error.ToString() == "AlreadyHasStatus")
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.error.ToString()), false);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false), null, false);
            }
        }
    }
    /// <summary>
    /// Closes the operate panel if it was showing the player who left. If the leaver is the local
    /// player, the player list is cleared instead of refreshed.
    /// </summary>
    private void OnHandleLeaveScene(ulong leavePlayerId)
    {
        if (CommonUI.Instance.OperatePanel.CurPlayerId == leavePlayerId)
        {
            CommonUI.Instance.OperatePanel.SetViewVisible(false);
        }
        if (leavePlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            if (this.m_PlayerInfoManger.IsOpen)
            {
                this.m_PlayerInfoManger.RefreshPlayerList();
            }
        }
        else
        {
            this.m_PlayerInfoManger.ClearPlayerList();
        }
        this.m_StateBtnManger.RefreshButton();
        this.RefreshCoupleDateBtn();
    }
    /// <summary>
    /// Sets the changed player's marker and refreshes the buttons. For the local player it keeps
    /// the new state as m_MyPreState unless the state is Busy or Equip, so that
    /// OnHandelUIWindowChanged can return to Ready or Wait once those windows close.
    /// </summary>
    private void OnHandleChangePlayerStateNtf(ulong playerId)
    {
        WaitRoomPlayerInfo playerById = WaitRoomLogic.waitRoomlogic.GetPlayerById(playerId);
        this.m_StateBtnManger.RefreshButton();
        this.SetPlayerStateEffect(playerById);
        if (playerById != null && playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && playerById.PlayerInfo.state != (int)EDanceScenePlayerState.Busy && playerById.PlayerInfo.state != (int)EDanceScenePlayerState.Equip)
        {
            this.m_MyPreState = (EDanceScenePlayerState)playerById.PlayerInfo.state;
        }
    }
    private void HandleRefreshStarDanceStatus()
    {
        this.RefreshStarDanceBarStatus();
    }
    /// <summary>
    /// Status changes are skipped while the room is being created or when no scene behaviour
    /// exists. The body is rebuilt only if oriStatus differs from the current status. For example,
    /// going from Audiance to Dancer starts a body coroutine, while going from Dancer to Audiance
    /// cancels it and rebuilds or resets the body.
    /// </summary>
    private void OnHandleChangePlayerStatusNtf(ulong playerId, int oriStatus)
    {
        WaitRoomPlayerInfo playerById = WaitRoomLogic.waitRoomlogic.GetPlayerById(playerId);
        if (playerById != null)
        {
            if (!WaitRoomLogic.waitRoomlogic.m_IsCreatingRoom)
            {
                if (MSceneBehaviour.Current != null)
                {
                    if (oriStatus != playerById.PlayerInfo.status)
                    {
                        if (playerById.IsStatus(EDanceScenePlayerStatus.Judge) || playerById.IsStatus(EDanceScenePlayerStatus.Dancer))
                        {
                            if (!WaitRoomLogic.waitRoomlogic.JudgeCoroutineExist(playerId))
                            {
                                Coroutine value = GameMain.maingame.StartCoroutine(this.ShowDancePlayer(playerById));
                                WaitRoomLogic.waitRoomlogic.AddCoroutine(playerId, value);
                            }
                        }
                        else
                        {
                            // Cancels any pending body coroutine first, so it cannot go on placing
                            // the player at a dance spot.
                            WaitRoomLogic.waitRoomlogic.RemoveCoroutine(playerById.PlayerInfo.playerId);
                            if (playerById.PlayerBody.IsMainRole)
                            {
                                playerById.PlayerBody.ResetPlayerPosition();
                            }
                            else
                            {
                                // Another player's body is destroyed and created again from the
                                // data in PlayerInfo. The attribute dictionary is merged first,
                                // then id, name and sex are set from PlayerInfo so those fields
                                // win.
                                GamePlayer.DestoryPlayer(playerById.PlayerBody);
                                playerById.PlayerBody = null;
                                PlayerAttrData playerAttrData = new PlayerAttrData();
                                playerAttrData.Merge(playerById.PlayerInfo.attrs.AttrsDict);
                                playerAttrData.RoleId = playerById.PlayerInfo.playerId;
                                playerAttrData.Name = playerById.PlayerInfo.playerName;
                                playerAttrData.Sex = (ESex)playerById.PlayerInfo.sex;
                                playerById.PlayerBody = GamePlayer.CreatePlayer(playerAttrData, false);
                            }
                        }
                    }
                    // Host rights and the guide are refreshed only for the local player, and only
                    // while this window is active and enabled. The guide is shown to a host and
                    // hidden from a non-host while quest 151 is in progress.
                    if (playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                    {
                        if (base.isActiveAndEnabled)
                        {
                            this.RefreshHostAuthority();
                            if (QuestLogic.Instance.GetStatusByTemplateId(151) == AcceptedQuestStatus.InProgress)
                            {
                                if (playerById.PlayerInfo.bHost)
                                {
                                    this.ShowGuide();
                                }
                                else
                                {
                                    this.HideGuide();
                                }
                            }
                        }
                    }
                    if (this.m_PlayerInfoManger.IsOpen)
                    {
                        this.m_PlayerInfoManger.RefreshPlayerList();
                    }
                    this.SetHostWaitTable(playerById);
                    this.m_StateBtnManger.RefreshButton();
                }
            }
        }
    }
    private void OnHandleGetActivityStateNtf()
    {
        this.RefreshStarDanceBarStatus();
    }
    /// <summary>
    /// The bar is shown while the star-dance activity is OPENING or CLOSED and its system switch is
    /// on. A missing activity status, any other status, or the switch being off hides it.
    /// </summary>
    private void RefreshStarDanceBarStatus()
    {
        PlayerActivityStatus activityStatusByType = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.StarDance);
        if (activityStatusByType != null && (activityStatusByType.activityStatus == ACTIVITY_STATUS_TYPE.OPENING || activityStatusByType.activityStatus == ACTIVITY_STATUS_TYPE.CLOSED) && SystemOnOffData.IsOn(SystemOnOffType.StarDance))
        {
            this.StarDanceBar.ShowView(this.UICanvas.transform);
        }
        else
        {
            this.StarDanceBar.HideView();
        }
    }
    /// <summary>
    /// Rebuilds the song-name scroller on each call: any existing MoveText is deactivated and a new
    /// one is added with the current name. Then the mode text, the play-mode image and the
    /// difficulty stars are updated.
    /// </summary>
    private void RefreshRoomMusicInfo()
    {
        string musicNameByID = MusicData.GetMusicNameByID(WaitRoomLogic.waitRoomlogic.MusicID);
        MoveText moveText = this.m_SongName.transform.parent.gameObject.GetComponent<MoveText>();
        if (moveText != null)
        {
            moveText.Deactive();
        }
        this.m_SongName.transform.parent.gameObject.AddComponent<MoveText>().InitRollInfo(musicNameByID, this.m_SongName, false, false, EMoveType.None);
        this.m_ModeName.text = WaitRoomLogic.waitRoomlogic.GetDanceModeText(WaitRoomLogic.waitRoomlogic.BriefInfo.info.mode);
        // team_mode is used directly as an index, so every value it can take needs a matching
        // entry in m_PlayModeSprites.
        this.m_PlayModeImg.sprite = this.m_PlayModeSprites[(int)WaitRoomLogic.waitRoomlogic.BriefInfo.info.team_mode];
        EDifficulty difficulty = WaitRoomLogic.waitRoomlogic.BriefInfo.info.difficulty;
        // Shows the first `difficulty` stars and hides the rest. With difficulty 3 and five stars,
        // stars 0–2 are shown and stars 3–4 are hidden.
        for (int i = 0; i < this.m_StarList.Length; i++)
        {
            if (i < (int)difficulty)
            {
                this.m_StarList[i].gameObject.SetActive(true);
            }
            else
            {
                this.m_StarList[i].gameObject.SetActive(false);
            }
        }
    }
    private void RefreshTopRoomInfo()
    {
        this.SetRoomNum(WaitRoomLogic.waitRoomlogic.BriefInfo.sceneIndex);
        this.m_RoomName.text = WaitRoomLogic.waitRoomlogic.BriefInfo.sceneName;
        this.m_LockImg.gameObject.SetActive(WaitRoomLogic.waitRoomlogic.BriefInfo.hasPassword);
    }
    /// <summary>
    /// Splits the room index into four decimal digits; m_NumImgs[0] holds the ones and m_NumImgs[3]
    /// the thousands. For 1234 the images show 1, 2, 3, 4. For 12345 the thousands value 12 is
    /// logged and reduced to 2, so 2345 is shown. m_NumSprs must hold one sprite per digit 0–9.
    /// </summary>
    private void SetRoomNum(int roomIndex)
    {
        int thousands = roomIndex / 1000;
        if (thousands > 9)
        {
            GlobalFunc.LogError("roomindex is too large:" + roomIndex);
            thousands %= 10;
        }
        this.m_NumImgs[3].sprite = this.m_NumSprs[thousands];
        int hundreds = roomIndex / 100 % 10;
        this.m_NumImgs[2].sprite = this.m_NumSprs[hundreds];
        int tens = roomIndex / 10 % 10;
        this.m_NumImgs[1].sprite = this.m_NumSprs[tens];
        int ones = roomIndex % 10;
        this.m_NumImgs[0].sprite = this.m_NumSprs[ones];
    }
    /// <summary>
    /// Waits one frame, then builds another player's body by stepping CreateBody one step per
    /// frame; the local player's body is used as it is. It then sets the title, animation, click
    /// trigger, marker, host table and position. Finally it removes its own tracking entry, which
    /// lets ShowAllPlayers finish waiting.
    /// </summary>
    private IEnumerator ShowDancePlayer(WaitRoomPlayerInfo playerData)
    {
        yield return null;
        if (playerData.PlayerInfo.playerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            IEnumerator itor = playerData.PlayerBody.CreateBody(EGameLayer.Player_SceneBody, true);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        WaitRoomLogic.waitRoomlogic.RefreshPlayerTitleByPlayerId(playerData.PlayerInfo.playerId);
        playerData.PlayerBody.RoleAni.PrepareWaitRoomAni();
        // A click on the body opens a business card, except for the local player and while a card
        // is already visible.
        playerData.PlayerBody.RoleTrigger.EnableTrigger(delegate(PlayerAttrData playerAttrData)
        {
            if (playerAttrData.RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && !this.m_PlayerInfoView.IsViewVisible())
            {
                BusinessCardInfo businessCardInfo = new BusinessCardInfo();
                businessCardInfo.RoleId = playerAttrData.RoleId;
                businessCardInfo.RoleName = playerAttrData.Name;
                businessCardInfo.Level = playerAttrData.Level;
                businessCardInfo.Sex = playerAttrData.Sex;
                businessCardInfo.VIPLevel = playerAttrData.VipLevel;
                businessCardInfo.IsVIP = playerAttrData.IsVip;
                businessCardInfo.HeadIcon = playerAttrData.Avatar;
                businessCardInfo.HeadFrameID = playerAttrData.HeadFrameID;
                this.m_PlayerInfoView.ShowView(businessCardInfo);
            }
        });
        this.RefreshPlayerAni(playerData);
        this.SetPlayerStateEffect(playerData);
        this.SetHostWaitTable(playerData);
        MSceneBehaviour.Current.PlayerInWaitRoomMatchPosition(playerData);
        WaitRoomLogic.waitRoomlogic.RemoveCoroutine(playerData.PlayerInfo.playerId);
        yield break;
    }
    /// <summary>
    /// Starts body coroutines for every dancer and judge that has none yet, then rebuilds or resets
    /// every audience body. It then waits until WaitRoomLogic tracks no coroutines, including ones
    /// started by notifications, before the window switches to Ready.
    /// </summary>
    private IEnumerator ShowAllPlayers()
    {
        List<WaitRoomPlayerInfo> bodyList = new List<WaitRoomPlayerInfo>();
        bodyList.AddRange(WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer));
        bodyList.AddRange(WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Judge));
        for (int i = 0; i < bodyList.Count; i++)
        {
            if (!WaitRoomLogic.waitRoomlogic.JudgeCoroutineExist(bodyList[i].PlayerInfo.playerId))
            {
                Coroutine c = GameMain.maingame.StartCoroutine(this.ShowDancePlayer(bodyList[i]));
                WaitRoomLogic.waitRoomlogic.AddCoroutine(bodyList[i].PlayerInfo.playerId, c);
            }
        }
        List<WaitRoomPlayerInfo> audianceList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Audiance);
        if (audianceList != null && audianceList.Count > 0)
        {
            for (int i = 0; i < audianceList.Count; i++)
            {
                // An audience member must not keep a pending dancer coroutine, so its tracking
                // entry is removed before the body is reset or recreated.
                WaitRoomLogic.waitRoomlogic.RemoveCoroutine(audianceList[i].PlayerInfo.playerId);
                if (audianceList[i].PlayerBody.IsMainRole)
                {
                    audianceList[i].PlayerBody.ResetPlayerPosition();
                }
                else
                {
                    GamePlayer.DestoryPlayer(audianceList[i].PlayerBody);
                    audianceList[i].PlayerBody = null;
                    PlayerAttrData playerAttrData = new PlayerAttrData();
                    playerAttrData.Merge(audianceList[i].PlayerInfo.attrs.AttrsDict);
                    playerAttrData.RoleId = audianceList[i].PlayerInfo.playerId;
                    playerAttrData.Name = audianceList[i].PlayerInfo.playerName;
                    playerAttrData.Sex = (ESex)audianceList[i].PlayerInfo.sex;
                    audianceList[i].PlayerBody = GamePlayer.CreatePlayer(playerAttrData, false);
                }
            }
        }
        while (WaitRoomLogic.waitRoomlogic.GetAllCoroutine().Count > 0)
        {
            yield return null;
        }
        this.ChangeUIState(EUIState.Ready);
        yield break;
    }
    /// <summary>
    /// The invitation button, its press-scale effect and the seat button all follow host status, so
    /// losing host rights disables all three together.
    /// </summary>
    private void RefreshHostAuthority()
    {
        bool bHost = WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost;
        this.m_InvitationBtn.interactable = bHost;
        this.m_InvitationBtn.GetComponent<ButtonScale>().enabled = bHost;
        this.m_BtnSeat.gameObject.SetActive(bHost);
    }
    /// <summary>
    /// Only a host player moves the single host marker. That player's state marker is returned to
    /// its pool first, so the host never shows a ready, equip or scan marker.
    /// </summary>
    private void SetHostWaitTable(WaitRoomPlayerInfo playerData)
    {
        if (playerData != null)
        {
            if (playerData.PlayerInfo.bHost)
            {
                this.RemoveWaitRoomEffect(playerData.PlayerBody);
                this.m_HostGameObject.transform.SetParent(MSceneBehaviour.Current.GetWaitTableTrans(playerData.PlayerInfo));
                GlobalFunc.InitialTransform(this.m_HostGameObject.transform);
                this.m_HostGameObject.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Any marker the player already has goes back to its pool first. Then only a non-host Dancer
    /// gets a new marker chosen by state, taken from the front of the matching pool or newly
    /// instantiated.
    /// </summary>
    private void SetPlayerStateEffect(WaitRoomPlayerInfo playerData)
    {
        if (playerData != null)
        {
            this.RemoveWaitRoomEffect(playerData.PlayerBody);
            if (!playerData.PlayerInfo.bHost && playerData.IsStatus(EDanceScenePlayerStatus.Dancer))
            {
                GameObject marker = null;
                // State 3 gets the ready marker, 2 the equip effect and 7 the scan effect. Any
                // other state leaves marker null and no marker is attached.
                if (playerData.PlayerInfo.state == (int)EDanceScenePlayerState.Ready)
                {
                    if (this.m_ReadyGameObjectsPool.Count > 0)
                    {
                        marker = this.m_ReadyGameObjectsPool[0];
                        this.m_ReadyGameObjectsPool.Remove(marker);
                    }
                    else
                    {
                        marker = UnityEngine.Object.Instantiate(this.m_ReadyPrefab);
                        // The name is what RemoveWaitRoomEffect uses to choose the pool. Markers
                        // with any other name, such as the ones created in OnDoAwake, go back to
                        // the ready pool.
                        marker.name = "m_ReadyPrefab";
                        marker.transform.localScale = Vector3.one;
                        marker.SetActive(false);
                    }
                }
                else if (playerData.PlayerInfo.state == (int)EDanceScenePlayerState.Equip)
                {
                    if (this.m_EquipEffectsPool.Count > 0)
                    {
                        marker = this.m_EquipEffectsPool[0];
                        this.m_EquipEffectsPool.Remove(marker);
                    }
                    else
                    {
                        marker = UnityEngine.Object.Instantiate(this.m_EquipEffectPrefab);
                        marker.name = "m_EquipEffectPrefab";
                        marker.transform.localScale = Vector3.one;
                        marker.SetActive(false);
                    }
                }
                else if (playerData.PlayerInfo.state == (int)EDanceScenePlayerState.Busy)
                {
                    if (this.m_ScanEffectsPool.Count > 0)
                    {
                        marker = this.m_ScanEffectsPool[0];
                        this.m_ScanEffectsPool.Remove(marker);
                    }
                    else
                    {
                        marker = UnityEngine.Object.Instantiate(this.m_ScanEffectPrefab);
                        marker.name = "m_ScanEffectPrefab";
                        marker.transform.localScale = Vector3.one;
                        marker.SetActive(false);
                    }
                }
                // The marker is stored on the body so RemoveWaitRoomEffect can find it. It is
                // placed under the PlayerToZ pivot at a local z of 0.1.
                if (marker != null)
                {
                    playerData.PlayerBody.WaitRoomEffect = marker;
                    marker.transform.SetParent(playerData.PlayerBody.RolePivot.PlayerToZ);
                    GlobalFunc.InitialTransform(marker.transform);
                    marker.transform.localPosition = new Vector3(0f, 0f, 0.1f);
                    marker.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Detaches the player's marker, deactivates it and returns it to a pool chosen by name: the
    /// equip and scan names go to their own pools and anything else to the ready pool. Does nothing
    /// if the player has no marker.
    /// </summary>
    private void RemoveWaitRoomEffect(GamePlayer player)
    {
        if (player.WaitRoomEffect != null)
        {
            GameObject waitRoomEffect = player.WaitRoomEffect;
            if (waitRoomEffect != null)
            {
                player.WaitRoomEffect = null;
                waitRoomEffect.transform.SetParent(null);
                waitRoomEffect.SetActive(false);
                if (!(waitRoomEffect.name == "m_EquipEffectPrefab"))
                {
                    if (!(waitRoomEffect.name == "m_ScanEffectPrefab"))
                    {
                        this.m_ReadyGameObjectsPool.Add(waitRoomEffect);
                    }
                    else
                    {
                        this.m_ScanEffectsPool.Add(waitRoomEffect);
                    }
                }
                else
                {
                    this.m_EquipEffectsPool.Add(waitRoomEffect);
                }
            }
        }
    }
    /// <summary>
    /// Does nothing until the body is ready. A Dancer stands up and its capsule collider is centred
    /// at (0, 1, 0); a Judge sits down and the centre moves to (-0.1, 1, -0.5), so the click area
    /// follows the seated pose.
    /// </summary>
    private void RefreshPlayerAni(WaitRoomPlayerInfo playerData)
    {
        if (playerData != null)
        {
            if (playerData.IsStatus(EDanceScenePlayerStatus.Dancer))
            {
                GamePlayer playerBody = playerData.PlayerBody;
                if (playerBody != null && playerBody.BodyReady)
                {
                    playerBody.RoleAni.PlayerStandUp();
                    CapsuleCollider capsule = playerBody.GetComponent<CapsuleCollider>();
                    if (capsule != null)
                    {
                        capsule.center = new Vector3(0f, 1f, 0f);
                    }
                }
            }
            else if (playerData.IsStatus(EDanceScenePlayerStatus.Judge))
            {
                GamePlayer playerBody = playerData.PlayerBody;
                if (playerBody != null && playerBody.BodyReady)
                {
                    playerBody.RoleAni.PlayerSitDown();
                    CapsuleCollider capsule = playerBody.GetComponent<CapsuleCollider>();
                    if (capsule != null)
                    {
                        capsule.center = new Vector3(-0.1f, 1f, -0.5f);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Turns off the click triggers on every dancer and judge body. Bodies are not destroyed here.
    /// </summary>
    private void DestroyAllColliders()
    {
        List<WaitRoomPlayerInfo> playerByStatus = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        playerByStatus.AddRange(WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Judge));
        for (int i = 0; i < playerByStatus.Count; i++)
        {
            playerByStatus[i].PlayerBody.RoleTrigger.DisableTrigger();
        }
    }
    private void OnHandleRefreshCollectedSongList()
    {
        this.m_MusicListWnd.RefreshMusicCollectionInfo();
    }
    /// <summary>
    /// Recomputes the local player's state on every window change, checking in order: Quest or
    /// Friend open gives Busy; bag, mall or cloth manager open gives Equip; a pending auto-ready
    /// gives Wait once and clears the flag; otherwise m_MyPreState decides between Ready and Wait.
    /// For example, opening the mall sends Equip, and closing it sends Ready if Ready was
    /// remembered.
    /// </summary>
    private void OnHandelUIWindowChanged(EWndID wndId, bool isOpen)
    {
        EDanceScenePlayerState oriState;
        if (UIManager.uimanager.IsUIShowing(EWndID.UI_Quest) || UIManager.uimanager.IsUIShowing(EWndID.UI_Friend))
        {
            oriState = EDanceScenePlayerState.Busy;
        }
        else if (UIManager.uimanager.IsUIShowing(EWndID.UI_ItemBag) || UIManager.uimanager.IsUIShowing(EWndID.UI_MomoMall) || UIManager.uimanager.IsUIShowing(EWndID.UI_ClothManager))
        {
            oriState = EDanceScenePlayerState.Equip;
        }
        else if (this.m_IsAutoReadyState)
        {
            this.m_IsAutoReadyState = false;
            oriState = EDanceScenePlayerState.Wait;
        }
        else
        {
            oriState = ((this.m_MyPreState != EDanceScenePlayerState.Ready) ? EDanceScenePlayerState.Wait : EDanceScenePlayerState.Ready);
        }
        this.OnHandleOwnStateChange(oriState);
    }
    /// <summary>
    /// The state request is sent when the local room entry is missing or the local player is not
    /// host. A host never sends a state change from here.
    /// </summary>
    private void OnHandleOwnStateChange(EDanceScenePlayerState curState)
    {
        if (WaitRoomLogic.waitRoomlogic.MyInfo == null)
        {
            SceneLogic.Instance.PlayerChangeStateInSceneReq(curState);
        }
        else if (!WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
        {
            SceneLogic.Instance.PlayerChangeStateInSceneReq(curState);
        }
    }
    /// <summary>
    /// Follows the global guide switch: the current step's highlight is shown when enabled and this
    /// window's guide is freed when disabled.
    /// </summary>
    private void HandleGuideEnabled(bool guideEnabled)
    {
        if (guideEnabled)
        {
            this.ShowGuide();
        }
        else
        {
            this.HideGuide();
        }
    }
    /// <summary>
    /// Highlights a different area for each waiting-room guide step: the music info area, the rank
    /// descriptions in the music list, its confirm button, or the start button. Only the host sees
    /// these highlights; for other steps or players nothing is drawn.
    /// </summary>
    private void ShowGuide()
    {
        if (GuideData.Instance.CurrentStep == EGuideStep.SetWaitRoom_ClickSelect)
        {
            if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
            {
                CommonUI.Instance.CommonGuide.ShowUI(this.UICanvas.transform, new GuidePosData[]
                {
                    new GuidePosData(this.m_MusicInfoClickArea.position, this.m_MusicInfoClickArea.rect)
                }, true);
            }
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SetWaitRoom_SelectDesc)
        {
            if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
            {
                CommonUI.Instance.CommonGuide.ShowUI(this.UICanvas.transform, this.m_MusicListWnd.GetSelectDescRectTransforms(), true);
            }
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SetWaitRoom_ConfirmSelect)
        {
            if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
            {
                CommonUI.Instance.CommonGuide.ShowUI(this.UICanvas.transform, new GuidePosData[]
                {
                    new GuidePosData(this.m_MusicListWnd.ConfirmBtnArea.position, this.m_MusicListWnd.ConfirmBtnArea.rect)
                }, true);
            }
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.SetWaitRoom_ClickStart)
        {
            if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
            {
                CommonUI.Instance.CommonGuide.ShowUI(this.UICanvas.transform, new GuidePosData[]
                {
                    new GuidePosData(this.m_StartBtn.position, this.m_StartBtn.rect)
                }, true);
            }
        }
    }
    /// <summary>
    /// The shared guide is freed only when it is active and parented to this window's canvas, so a
    /// guide another window is showing is left alone.
    /// </summary>
    private void HideGuide()
    {
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf)
        {
            if (CommonUI.Instance.CommonGuide.transform.parent == this.UICanvas.transform)
            {
                CommonUI.Instance.CommonGuide.Free();
            }
        }
    }
    public void OnClickCoupleDateBtn()
    {
        UIManager.ShowUISync<object>(EWndID.UI_CoupleDate, null, new EWndID?(GlobalFunc.GetCurSceneWndID()));
    }
    /// <summary>
    /// The couple-date button starts hidden. It is shown only while the activity is OPENING, the
    /// date data names a lover, that lover is in this room, and the lover's state is not None. A
    /// missing LoveDateData during an open activity is logged.
    /// </summary>
    private void RefreshCoupleDateBtn()
    {
        this.m_BtnCoupleDate.gameObject.SetActive(false);
        PlayerActivityStatus activityStatusByType = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.CoupleDate);
        if (activityStatusByType != null && activityStatusByType.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
        {
            if (ActivityLogic.Instance.GetActivityData().LoveDateData == null)
            {
                GlobalFunc.LogError("Couple acitivy is open but LoveDateData is null");
            }
            else if (ActivityLogic.Instance.GetActivityData().LoveDateData.lover != null)
            {
                WaitRoomPlayerInfo playerById = WaitRoomLogic.waitRoomlogic.GetPlayerById(ActivityLogic.Instance.GetActivityData().LoveDateData.lover.RoleId);
                if (playerById != null)
                {
                    if (playerById.PlayerInfo.state != (int)EDanceScenePlayerState.None)
                    {
                        Debug.LogError(playerById.PlayerInfo.status + " " + playerById.PlayerInfo.state);
                        this.m_BtnCoupleDate.gameObject.SetActive(true);
                    }
                }
            }
        }
    }
    private void OnHandleCoupleDateStatusNtf()
    {
        this.RefreshCoupleDateBtn();
    }
    /// <summary>
    /// Handle returned by AutoChangeClothControl. Zero is treated as "nothing started", and
    /// StopChangeCloth skips the stop call in that case.
    /// </summary>
    private int changeClothHandler;
    private void StartChangeCloth()
    {
        this.changeClothHandler = AutoChangeClothControl.Instance.StartChangeCloth(GamePlayer.MainPlayer, EChangeOrderType.oneByOne, 5f);
    }
    /// <summary>
    /// Stops the automatic outfit changes started in ReadyToShow, using the stored handle, when
    /// that handle is non-zero.
    /// </summary>
    private void StopChangeCloth()
    {
        if (this.changeClothHandler != 0)
        {
            AutoChangeClothControl.Instance.StopChangeCloth(this.changeClothHandler);
        }
    }
}
