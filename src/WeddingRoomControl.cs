/*
 * Drives the wedding room screen as a UIWindow. PrepareToShow attaches shared CommonUI widgets and
 * lazily builds sub-views. It then fills them from state cached in WeddingRoomLogic. Between
 * OnDoEnable and OnDoDisable it listens for server and UI events and turns them into view
 * refreshes or tip boxes. Update runs three timers: the room countdown, the ceremony delay, and
 * the fade of the show-UI button. The public methods answer taps by sending password,
 * marriage-apply and marriage-answer requests, or by opening views.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

/// <summary>
/// Of its methods, PrepareToShow, ReadyToShow, AlreadyHide, OnDoEnable, OnDoDisable and OnDoDestroy
/// override UIWindow hooks. Handlers are reached through listeners registered in OnDoEnable. Public
/// methods with no caller in this class are entry points for code outside it.
/// </summary>
public class WeddingRoomControl : UIWindow
{
    [SerializeField]
    private Text m_TxtCoolDownTime;
    [SerializeField]
    private GuestControl m_GuestControl;
    [SerializeField]
    private GuestStatusControl m_GuestStatusControl;
    [SerializeField]
    private GameObject m_ScreenShotPrefab;

    [SerializeField]
    private GameObject m_BtnStartWedding;
    [SerializeField]
    private GameObject m_MarriageOath;
    [SerializeField]
    private InputField m_InputOath;
    [SerializeField]
    private GameObject m_SendOath;
    [SerializeField]
    private GameObject m_AnswerOath;
    [SerializeField]
    private Button m_BtnShowPW;

    [SerializeField]
    private GameObject m_PasswordControl;
    [SerializeField]
    private InputField m_InputPassword;

    [SerializeField]
    private Transform m_MenuBarAttachPoint;
    [SerializeField]
    private Transform m_ChatAttachPoint;
    [SerializeField]
    private Transform m_MsgBoxAttachPoint;
    [SerializeField]
    private Transform m_StarDanceAttachPoint;
    [SerializeField]
    private GameObject m_StarDanceBarPreb; 
    [SerializeField]
    private GameObject m_SystemInfoPreb;
    [SerializeField]
    private Button m_InviteBtn;

    [SerializeField]
    private GameObject m_BtnShowUI;
    /// <summary>
    /// Only element 0 is ever read. HideSceneUI and OnShowUI deactivate it, and OnHideUI activates
    /// it.
    /// </summary>
    [SerializeField]
    private GameObject[] m_GameObjectList;

    [SerializeField]
    private GameObject m_InvitationViewPreb;
    [SerializeField]
    private GameObject m_WeddingCandyPreb;

    [SerializeField]
    private GameObject m_BlessIconPrefab;
    [SerializeField]
    private GameObject m_RedEnvelopePrefab;

    private WeddingCandyControl m_WeddingCandyControl;//喜糖界面
    private InvitationView m_InvitationView;
    private CaptureScreenShotElem m_CaptureScreenShotToShareElem;

    private RedEnvelopePrefab m_RedEnvelopeElem;
    private BlessIconPrefab m_BlessIcon;

    private SystemIntro m_SystemIntro;

    /// <summary>
    /// Seconds left on the room countdown, copied from WeddingRoomLogic in PrepareToShow and
    /// decreased every frame in Update.
    /// </summary>
    private float m_CoolDownTime;
    /// <summary>
    /// Player id of the pending marriage applicant, taken from the apply notification. Zero means
    /// none, and AlreadyHide resets it to zero.
    /// </summary>
    private ulong m_ApplyId;

    /// <summary>
    /// Frame counter that throttles the countdown text refresh. Update decrements it each frame and
    /// refreshes when it drops below zero, so with a start of 30 the text changes once every 31
    /// frames.
    /// </summary>
    private int m_Count = 30;
    private float m_qiuhunTime = 10f;

    /// <summary>
    /// Set by OnHideUI and OnBgClick to start the fade-out of m_BtnShowUI after m_HideBtnDelay
    /// seconds. Cleared when the fade starts or by OnShowUI.
    /// </summary>
    private bool m_ShouldHideBtn;
    private float m_HideBtnDelay = 2f;
    /// <summary>
    /// The running fade on m_BtnShowUI, or null when none runs. ShowBtn cancels it before forcing
    /// full opacity.
    /// </summary>
    private TweenAlpha m_TweenAlpha;

    /// <summary>
    /// Digit sprites indexed by digit value. SetRoomNum reads indices 0 to 9, so the array needs at
    /// least ten entries.
    /// </summary>
    [SerializeField]
    private Sprite[] m_NumSprs;
    /// <summary>
    /// Room number digit images, ones first: index 0 holds ones, 1 tens, 2 hundreds and 3
    /// thousands.
    /// </summary>
    [SerializeField]
    private Image[] m_NumImgs;
    [SerializeField]
    private GameObject m_LockGo;

    [SerializeField]
    private RectTransform m_MusicPlayerPoint;
    [SerializeField]
    private MusicPlayer m_PreMusicPlayer;
    /// <summary>
    /// Per-show copy of m_PreMusicPlayer. AlreadyHide destroys it, and the Unity null check then
    /// lets PrepareToShow instantiate a fresh one.
    /// </summary>
    private MusicPlayer m_MusicPlayer;

    private StarDanceBar m_StarDanceBar;

    /// <summary>
    /// Handle returned by AutoChangeClothControl.StartChangeCloth. Zero means no session was
    /// started, and StopChangeCloth skips the stop call in that case.
    /// </summary>
    private int changeClothHandler = 0;

    /// <summary>
    /// Built on first access from m_SystemInfoPreb. Unlike the other lazy views, it is parented
    /// under this window's own transform, not under UICanvas.
    /// </summary>
    SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                var theTarget = Instantiate<GameObject>(m_SystemInfoPreb);
                theTarget.transform.SetParent(this.transform);
                theTarget.transform.localPosition = Vector3.zero;
                theTarget.transform.localScale = Vector3.one;
                var rt = theTarget.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                // A zero sizeDelta makes the rect exactly as large as its anchor area. With
                // stretched anchors, the view then fills its parent.
                rt.sizeDelta = Vector2.zero;
                m_SystemIntro = theTarget.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Created on first access and parented under UICanvas. Later accesses reuse the same instance
    /// until it is destroyed.
    /// </summary>
    InvitationView InvitationView
    {
        get
        {
            if (m_InvitationView == null)
            {
                var theTarget = Instantiate<GameObject>(m_InvitationViewPreb);
                theTarget.name = "InvitationView";
                theTarget.transform.SetParent(this.UICanvas.transform);
                theTarget.transform.localPosition = Vector3.zero;
                theTarget.transform.localScale = Vector3.one;
                var rt = theTarget.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;
                m_InvitationView = theTarget.GetComponent<InvitationView>();
            }
            return m_InvitationView;
        }
    }

    /// <summary>
    /// Lazy like InvitationView. OnShowWeddingCandyView and the candy draw response both go through
    /// this property, so whichever arrives first creates the view.
    /// </summary>
    WeddingCandyControl WeddingCandyView
    {
        get
        {
            if (m_WeddingCandyControl == null)
            {
                var theTarget = Instantiate<GameObject>(m_WeddingCandyPreb);
                theTarget.name = "WeddingCandyView";
                theTarget.transform.SetParent(this.UICanvas.transform);
                theTarget.transform.localPosition = Vector3.zero;
                theTarget.transform.localScale = Vector3.one;
                var rt = theTarget.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;
                m_WeddingCandyControl = theTarget.GetComponent<WeddingCandyControl>();
            }
            return m_WeddingCandyControl;
        }
    }

    /// <summary>
    /// Also created when the red envelope switch is off, because PrepareToShow reads this property
    /// to deactivate the instance.
    /// </summary>
    RedEnvelopePrefab RedEnvelopePrefab
    {
        get
        {
            if (m_RedEnvelopeElem == null)
            {
                var theTarget = Instantiate<GameObject>(m_RedEnvelopePrefab);
                theTarget.transform.SetParent(this.UICanvas.transform);
                theTarget.transform.localPosition = Vector3.zero;
                theTarget.transform.localScale = Vector3.one;
                var rt = theTarget.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;
                m_RedEnvelopeElem = theTarget.GetComponent<RedEnvelopePrefab>();
            }
            return m_RedEnvelopeElem;
        }
    }

    /// <summary>
    /// PrepareToShow and the blessing and speaker notifications all refresh through this single
    /// lazily created instance.
    /// </summary>
    BlessIconPrefab BlessIconPrefab
    {
        get
        {
            if (m_BlessIcon == null)
            {
                var theTarget = Instantiate<GameObject>(m_BlessIconPrefab);
                theTarget.transform.SetParent(this.UICanvas.transform);
                theTarget.transform.localPosition = Vector3.zero;
                theTarget.transform.localScale = Vector3.one;
                var rt = theTarget.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;
                m_BlessIcon = theTarget.GetComponent<BlessIconPrefab>();
            }
            return m_BlessIcon;
        }
    }

    /// <summary>
    /// Parented under m_StarDanceAttachPoint, not the canvas. Its sizeDelta is left unchanged, so
    /// it keeps the prefab's size.
    /// </summary>
    StarDanceBar StarDanceBar
    {
        get
        {
            if(m_StarDanceBar == null)
            {
                var target = GameObject.Instantiate<GameObject>(m_StarDanceBarPreb);
                target.name = "StarDanceBar";
                target.transform.SetParent(m_StarDanceAttachPoint);
                target.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                target.transform.localScale = Vector3.one;
                m_StarDanceBar = target.GetComponent<StarDanceBar>();
            }
            return m_StarDanceBar;
        }
    }

    /// <summary>
    /// Runs before the window is shown. It borrows shared CommonUI widgets, builds or reuses the
    /// sub-views, and fills them from WeddingRoomLogic fields. Every AttachTo and RegisterAttach
    /// here is paired with a Free or UnRegisterAttach in AlreadyHide.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);

        CommonUI.Instance.MenuBar.AttachTo(m_MenuBarAttachPoint, false);
        CommonUI.Instance.MiniChatControl.AttachTo(m_ChatAttachPoint, false);
        CommonUI.Instance.HalfChatControl.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.EmotionPopupControl.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.MsgBoxBtn.AttachTo(m_MsgBoxAttachPoint, false);
        CommonUI.Instance.MsgBox.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.CommonRecord.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.ItemDetailView.AttachTo(this.UICanvas.transform, true);
        CommonUI.Instance.RoleBrifeInfoUI.AttachTo(this.UICanvas.transform, false);
        CommonUI.Instance.ClothView.AttachTo(this.UICanvas.transform, false);
        CommonUI.Instance.ChangeRemarkName.AttachTo(this.UICanvas.transform, false);

        // The share element is created once and kept across shows. Zero offsets make its rect
        // match its parent's.
        if (m_CaptureScreenShotToShareElem == null)
        {
            m_CaptureScreenShotToShareElem = Instantiate(m_ScreenShotPrefab).GetComponent<CaptureScreenShotElem>();
            var rt = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            rt.SetParent(this.transform);
            rt.localScale = Vector3.one;
            rt.anchoredPosition3D = Vector3.zero;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }

        // Shown only while the Share system switch is on, but InitType runs either way.
        m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.WeddingScene);

        if (SystemOnOffData.IsOn(SystemOnOffType.WeddingRedEnvelope))
        {
            RedEnvelopePrefab.InitView();
        }
        else
        {
            RedEnvelopePrefab.gameObject.SetActive(false);
        }
        // Reads values cached in WeddingRoomLogic, which OnHandleBlessingValueChangedNtf keeps
        // current, so reopening the window shows the latest blessing state.
        BlessIconPrefab.RefreshBlessCount(WeddingRoomLogic.Instance.m_BlessValue, WeddingRoomLogic.Instance.m_BlessLevel);
        BlessIconPrefab.RefreshXinDongSpeakerCount(WeddingRoomLogic.Instance.m_XinDongSpeakerNum);

        // The guest panels and the password panel always start hidden. RefreshGuestInfo relies on
        // m_GuestControl.IsShow to leave the guest list closed.
        m_GuestControl.gameObject.SetActive(false);
        m_GuestStatusControl.gameObject.SetActive(false);
        m_PasswordControl.SetActive(false);

        // Only the groom gets the start button. The password button and the invite button (set
        // below) are usable by both groom and bride.
        m_BtnStartWedding.SetActive(WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Groom);
        m_BtnShowPW.interactable = WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Groom || WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Bride;

        SetRoomNum(WeddingRoomLogic.Instance.m_WeddingRoomIndex);

        // The int cast drops the fractional seconds. For example, 125.7 becomes 125, and the text
        // then reads 2 minutes.
        m_CoolDownTime = (int)WeddingRoomLogic.Instance.m_CountDownTime;
        m_TxtCoolDownTime.text = CalCountDown((int)m_CoolDownTime);

        RefreshGuestInfo();
        RefreshStarDanceBarStatus();

        m_LockGo.SetActive(WeddingRoomLogic.Instance.m_HasPassword);

        m_InviteBtn.interactable = WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Groom || WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Bride;

        // Needed after AlreadyHide destroyed the previous copy. The second check still guards
        // against a prefab that has no MusicPlayer component.
        if(m_MusicPlayer == null)
        {
            m_MusicPlayer = Instantiate<GameObject>(m_PreMusicPlayer.gameObject).GetComponent<MusicPlayer>();
        }
        
        if(m_MusicPlayer != null)
        {
            m_MusicPlayer.InitUI(m_MusicPlayerPoint);
            m_MusicPlayer.RefreshUI();
        }
    }

    /// <summary>
    /// Runs once the window is shown. It makes the attached widgets visible, hides the scene UI
    /// element, and replays any marriage oath that arrived while the window was closed.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {   

        CommonUI.Instance.MenuBar.ShowUI();
        CommonUI.Instance.MiniChatControl.ShowUI();
        CommonUI.Instance.MsgBoxBtn.ShowUI();
        CommonUI.Instance.RoleBrifeInfoUI.ShowUI();

        HideSceneUI();
        CheckMarryOath();

        // The flag is set before the prompt, so the player is asked at most once per stay, even
        // when clothes cannot be changed. OnQuitToWeddingHall clears it again.
        if (!WeddingRoomLogic.Instance.haveShowAutoChangeTip)
        {
            WeddingRoomLogic.Instance.haveShowAutoChangeTip = true;
            SettingAutoChangeCloth();
        }
        else
        {
            // On later shows, no prompt appears. Auto change restarts only if clothes can be
            // changed and the player earlier chose Open.
            if (ItemBagLogic.Instance.CanChangeCloth(EChangeSceneType.scene) && WeddingRoomLogic.Instance.IsAutoChangeCloth)
            {
                StartChangeCloth();
            }
        }
    }

    /// <summary>
    /// Undoes PrepareToShow. It returns each borrowed CommonUI widget, destroys the music player
    /// copy, closes the oath panel, forgets the applicant and stops the auto clothing change.
    /// </summary>
    protected override void AlreadyHide()
    {

        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);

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
        Destroy(m_MusicPlayer.gameObject);
       
        // Closing through SetMarriageOathVisible also broadcasts the guide re-enable event, which
        // a plain SetActive would not.
        SetMarriageOathVisible(false);
        m_ApplyId = 0;

        StopChangeCloth();
    }

    /// <summary>
    /// Each frame, Update ticks the room countdown, the ceremony delay and the button fade. Each
    /// one is independent of the others.
    /// </summary>
    void Update()
    {
        if(m_CoolDownTime > 0)
        {
            m_CoolDownTime -= Time.deltaTime;
            // For example, at 60 frames per second the text and the cached WeddingRoomLogic value
            // update about every half second, not every frame.
            m_Count--;
            if(m_Count < 0)
            {
                m_Count = 30;
                m_TxtCoolDownTime.text = CalCountDown((int)m_CoolDownTime);
                // Writing the value back lets the next PrepareToShow resume from where the
                // countdown stood, at most 31 frames behind.
                WeddingRoomLogic.Instance.m_CountDownTime = m_CoolDownTime;
            }
        }

        // While the ceremony state holds, m_qiuhunTime counts down from 10 seconds, then starts
        // the room switch and restores the interface once. It is reset to 10 seconds whenever
        // the state is not InCeremony, ready for the next ceremony.
        if(WeddingRoomLogic.Instance.m_WeddingSceneState == EWeddingSceneState.InCeremony)
        {
            if(m_qiuhunTime >= 0)
            {
                m_qiuhunTime -= Time.deltaTime;
                if(m_qiuhunTime < 0)
                {
                    // The coroutine is started on GameMain.maingame, not on this window.
                    // Deactivating this window therefore does not stop it.
                    GameMain.maingame.StartCoroutine(WeddingRoomLogic.Instance.OnSwitchWeddingInRoom());
                    OnShowUI();
                }
            }
        }
        else
        {
            m_qiuhunTime = 10f;
        }

        if(m_ShouldHideBtn)
        {
            // Counts down from 2 seconds. When the delay runs out, it resets to 2 for the next use
            // and starts a linear fade of m_BtnShowUI to alpha 0 with duration argument 1.
            m_HideBtnDelay -= Time.deltaTime;
            if (m_HideBtnDelay <= 0)
            {
                m_HideBtnDelay = 2;
                m_TweenAlpha = TweenAlpha.Tween(m_BtnShowUI, 0, EaseType.Linear, LoopType.None, 1, OnTweenAlphaFinish);
                m_ShouldHideBtn = false;
            }
        }
    }

    /// <summary>
    /// Clears the reference so ShowBtn does not try to deactivate a fade that has already finished.
    /// </summary>
    void OnTweenAlphaFinish()
    {
        m_TweenAlpha = null;
    }

    protected override void OnDoDestroy()
    {
        GamePlayer.MainPlayer.DestroyUICamera();
    }

    protected override void OnDoEnable()
    {
        // Registers every listener this window needs while enabled. OnDoDisable removes each one
        // with the same event name and handler, so any listener added here also needs a matching
        // removal there.
        EventManager.AddL2UEventListener<PlayerChangeStatusFailRsp>("L2U_Scene_PlayerChangeStatusFailRsp", OnHandleChangeStatusFailRsp);
        EventManager.AddL2UEventListener<ulong, int>("L2U_Scene_PlayerChangeStatusNtf", OnHandleChangeStatusNTF);
        EventManager.AddL2UEventListener<ScenePlayerDetailInfo>("L2U_Scene_PlayerJoinSceneNtf", OnHandleJoinSceneNTFRsp);
        EventManager.AddL2UEventListener<ulong>("L2U_Scene_PlayerLeaveSceneNtf", OnHandlePlayerLeaveNTF);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerChangeBriefInfoFailRsp", OnHandleChangeSceneInfoFailRSP);
        EventManager.AddL2UEventListener<string, string>("L2U_Scene_PlayerChangeBriefInfoNtf", OnHandleChangeSceneInfoRSP);

        EventManager.AddL2UEventListener<ulong, string>("L2U_Wedding_PlayerApplyForMarryNtf", OnHandleAcceptMarryReqNTF);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_Wedding_PlayerApplyForMarryRsp", OnHandleMarryRSP);
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_Wedding_PlayerAnswerApplyForMarryRsp", OnHandleAgreeMarryRSP);

        EventManager.AddU2UEventListener("U2U_WeddingScene_HideSceneUI", this.HideSceneUI);
        EventManager.AddU2UEventListener("U2U_Move_ShowHideBtnUI", this.OnBgClick);

        EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandleGetActivityStateNtf);

        EventManager.AddL2UEventListener<WeddingSceneBlessingValueChangedNtf>("L2U_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", this.OnHandleBlessingValueChangedNtf);
        EventManager.AddL2UEventListener<WeddingSceneRedEnvelopeChangedNtf>("L2U_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF", this.OnHandleWeddingRedEnvelopeChangedNtf);
        EventManager.AddL2UEventListener<WeddingCandiesDrawRsp>("L2U_Wedding_CandiesDrawRsp", this.OnHandleWeddingCandiesDrawRsp);
        EventManager.AddL2UEventListener<WeddingGrabRedEnvelopeRsp>("L2U_Wedding_GrabRedEnvelopeRsp", this.OnHandleWeddingGrabRedEnvelopeRsp);
        EventManager.AddL2UEventListener<int>("L2U_Wedding_CandiesDrawStart_Ntf", this.OnShowWeddingCandyView);
        EventManager.AddL2UEventListener("L2U_WeddingScene_XinDongLoudSpeakerNumChangedNtf", this.OnHandleWeddingSceneXinDongLoudSpeakerNumChangedNtf);
        EventManager.AddL2UEventListener("L2U_WeddingScene_CreateRedEnvelopeRsp", this.OnHandleCreateRedEncelpoeRsp);
        EventManager.AddL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", this.RefreshStarDanceBarStatus);
    }

    protected override void OnDoDisable()
    {
        // Mirrors OnDoEnable, only in a different order. The order does not matter, because each
        // removal names its own event and handler.
        EventManager.RemoveL2UEventListener<PlayerChangeStatusFailRsp>("L2U_Scene_PlayerChangeStatusFailRsp", OnHandleChangeStatusFailRsp);
        EventManager.RemoveL2UEventListener<ulong, int>("L2U_Scene_PlayerChangeStatusNtf", OnHandleChangeStatusNTF);
        EventManager.RemoveL2UEventListener<ScenePlayerDetailInfo>("L2U_Scene_PlayerJoinSceneNtf", OnHandleJoinSceneNTFRsp);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Scene_PlayerLeaveSceneNtf", OnHandlePlayerLeaveNTF);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_Scene_PlayerChangeBriefInfoFailRsp", OnHandleChangeSceneInfoFailRSP);
        EventManager.RemoveL2UEventListener<string, string>("L2U_Scene_PlayerChangeBriefInfoNtf", OnHandleChangeSceneInfoRSP);

        EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandleGetActivityStateNtf);

        EventManager.RemoveL2UEventListener<ulong, string>("L2U_Wedding_PlayerApplyForMarryNtf", OnHandleAcceptMarryReqNTF);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_Wedding_PlayerApplyForMarryRsp", OnHandleMarryRSP);
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_Wedding_PlayerAnswerApplyForMarryRsp", OnHandleAgreeMarryRSP);

        EventManager.RemoveU2UEventListener("U2U_WeddingScene_HideSceneUI", this.HideSceneUI);
        EventManager.RemoveU2UEventListener("U2U_Move_ShowHideBtnUI", this.OnBgClick);

        EventManager.RemoveL2UEventListener<WeddingSceneBlessingValueChangedNtf>("L2U_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", this.OnHandleBlessingValueChangedNtf);
        EventManager.RemoveL2UEventListener<WeddingSceneRedEnvelopeChangedNtf>("L2U_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF", this.OnHandleWeddingRedEnvelopeChangedNtf);
        EventManager.RemoveL2UEventListener<WeddingCandiesDrawRsp>("L2U_Wedding_CandiesDrawRsp", this.OnHandleWeddingCandiesDrawRsp);
        EventManager.RemoveL2UEventListener<WeddingGrabRedEnvelopeRsp>("L2U_Wedding_GrabRedEnvelopeRsp", this.OnHandleWeddingGrabRedEnvelopeRsp);
        EventManager.RemoveL2UEventListener<int>("L2U_Wedding_CandiesDrawStart_Ntf", this.OnShowWeddingCandyView);
        EventManager.RemoveL2UEventListener("L2U_WeddingScene_XinDongLoudSpeakerNumChangedNtf", this.OnHandleWeddingSceneXinDongLoudSpeakerNumChangedNtf);
        EventManager.RemoveL2UEventListener("L2U_WeddingScene_CreateRedEnvelopeRsp", this.OnHandleCreateRedEncelpoeRsp);
        EventManager.RemoveL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", this.RefreshStarDanceBarStatus);
    }

    private void OnHandleCreateRedEncelpoeRsp()
    {
        this.RedEnvelopePrefab.CreateSuccessAni();
    }

    private void OnHandleWeddingSceneXinDongLoudSpeakerNumChangedNtf()
    {
        this.BlessIconPrefab.RefreshXinDongSpeakerCount(WeddingRoomLogic.Instance.m_XinDongSpeakerNum);
    }

    private void OnHandleWeddingGrabRedEnvelopeRsp(WeddingGrabRedEnvelopeRsp rsp)
    {
        this.RedEnvelopePrefab.OnShowGrabView(rsp);
    }

    private void OnHandleWeddingCandiesDrawRsp(WeddingCandiesDrawRsp rsp)
    {
        this.WeddingCandyView.ReceiveRsp(rsp);
    }

    private void OnHandleWeddingRedEnvelopeChangedNtf(WeddingSceneRedEnvelopeChangedNtf ntf)
    {
        this.RedEnvelopePrefab.RefreshView(ntf);
    }

    /// <summary>
    /// Updates the icon first and then caches the values in WeddingRoomLogic. The personal
    /// contribution is only cached, not displayed here.
    /// </summary>
    private void OnHandleBlessingValueChangedNtf(WeddingSceneBlessingValueChangedNtf ntf)
    {
        this.BlessIconPrefab.RefreshBlessCount(ntf.blessingValue, ntf.blessingLevel);
        WeddingRoomLogic.Instance.m_BlessValue = ntf.blessingValue;
        WeddingRoomLogic.Instance.m_BlessLevel = ntf.blessingLevel;
        WeddingRoomLogic.Instance.m_MyBlessValue = ntf.myBlessingContribution;
    }

    /// <summary>
    /// Success produces no feedback. Only an error shows an OK tip, looked up by the error enum's
    /// name.
    /// </summary>
    private void OnHandleAgreeMarryRSP(Protocols.Error.ErrorID error)
    {
        if (error != Protocols.Error.ErrorID.ERR_SUCCESS)
        {
            string tips = SystemTips.GetTipsContent(error.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tips, string.Empty), null);
        }
    }

    private void OnHandleMarryRSP(Protocols.Error.ErrorID error)
    {
        if (error != Protocols.Error.ErrorID.ERR_SUCCESS)
        {
            string tips = SystemTips.GetTipsContent(error.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tips, string.Empty), null);
        }
    }

    /// <summary>
    /// Puts the oath panel into answer mode. It shows the applicant's oath read-only and swaps the
    /// send controls for the answer controls. It also stores the applicant id that AnswerMarryApply
    /// needs.
    /// </summary>
    private void OnHandleAcceptMarryReqNTF(ulong applyPlayerId, string oath)
    {
        m_ApplyId = applyPlayerId;
        m_InputOath.text = oath;
        m_InputOath.interactable = false;
        WeddingRoomLogic.Instance.m_StrOath = oath;
        m_SendOath.SetActive(false);
        m_AnswerOath.SetActive(true);
        SetMarriageOathVisible(true);
    }

    /// <summary>
    /// The guide is switched off while the oath panel is open and back on when it closes, so guide
    /// prompts do not overlap the panel.
    /// </summary>
    private void SetMarriageOathVisible(bool visible)
    {
        m_MarriageOath.SetActive(visible);
        EventManager.BroadcastU2UEvent("U2U_GuideEnabled", !visible);
    }

    /// <summary>
    /// Fills the four digit images from the room index. For example, 1234 gives thousands 1,
    /// hundreds 2, tens 3 and ones 4. An index of 10000 or more logs an error and keeps only the
    /// last thousands digit: 12345 gives thousands 12, which becomes 2.
    /// </summary>
    private void SetRoomNum(int roomIndex)
    {
        int thousands = roomIndex / 1000;
        if (thousands > 9)
        {
            GlobalFunc.LogError("roomindex is too large:" + roomIndex);
            thousands %= 10;
        }
        m_NumImgs[3].sprite = m_NumSprs[thousands];
        // The thousands sprite is assigned but its image is always hidden, so only three digits
        // are visible.
        m_NumImgs[3].gameObject.SetActive(false);

        int hun = (roomIndex / 100) % 10;
        m_NumImgs[2].sprite = m_NumSprs[hun];

        int shi = (roomIndex / 10) % 10;
        m_NumImgs[1].sprite = m_NumSprs[shi];

        int ge = roomIndex % 10;
        m_NumImgs[0].sprite = m_NumSprs[ge];
    }

    /// <summary>
    /// A successful change closes the panel and shows the lock icon exactly when the new password
    /// is non-empty. An empty password therefore removes the lock.
    /// </summary>
    private void OnHandleChangeSceneInfoRSP(string sceneName, string newPwd)
    {
        m_PasswordControl.gameObject.SetActive(false);
        m_LockGo.SetActive(!string.IsNullOrEmpty(newPwd));
    }

    /// <summary>
    /// The panel closes on any outcome. A tip appears only for an error code other than success.
    /// </summary>
    private void OnHandleChangeSceneInfoFailRSP(Protocols.Error.ErrorID error)
    {
        m_PasswordControl.gameObject.SetActive(false);
        if (error != Protocols.Error.ErrorID.ERR_SUCCESS)
        {
            string tips = SystemTips.GetTipsContent(error.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tips, string.Empty), null);
        }
    }

    /// <summary>
    /// Join, leave and status-change notifications all refresh the guest list the same way,
    /// whatever data they carry.
    /// </summary>
    private void OnHandlePlayerLeaveNTF(ulong leavePlayerId)
    {
        RefreshGuestInfo();
    }

    private void OnHandleJoinSceneNTFRsp(ScenePlayerDetailInfo playerInfo)
    {
        RefreshGuestInfo();
    }

    private void OnHandleChangeStatusNTF(ulong playerId, int oriStatus)
    {
        RefreshGuestInfo();
    }

    /// <summary>
    /// A count-limit error gets a status-specific message. For example, a failed switch to Groom
    /// looks up Wedding_OverMaxStatusCount and passes the Wedding_Groom text as the second
    /// argument. Every other error uses the error name directly.
    /// </summary>
    private void OnHandleChangeStatusFailRsp(PlayerChangeStatusFailRsp rsp)
    {
        if (rsp.error != Protocols.Error.ErrorID.ERR_SUCCESS)
        {
            string strTip = string.Empty;
            if (rsp.error.ToString() == "OverMaxStatusCount")
            {
                EWeddingScenePlayerStatus changeToStatus = (EWeddingScenePlayerStatus)(rsp.req.status);
                strTip = SystemTips.GetTipsContent("Wedding_" + rsp.error.ToString(), SystemTips.GetTipsContent("Wedding_" + changeToStatus.ToString()));
            }
            else
            {
                strTip = SystemTips.GetTipsContent(rsp.error.ToString());
            }
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(strTip, string.Empty), null);
        }
    }

    void OnHandleGetActivityStateNtf()
    {
        RefreshStarDanceBarStatus();
    }

    /// <summary>
    /// Shows the star dance bar when the activity data exists, the StarDance switch is on and the
    /// status is OPENING or CLOSED. Any other case hides it. Both branches create the bar if
    /// needed.
    /// </summary>
    void RefreshStarDanceBarStatus()
    {
        var data = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.StarDance);
        if (data != null && SystemOnOffData.IsOn(SystemOnOffType.StarDance)
            && (data.activityStatus == ACTIVITY_STATUS_TYPE.OPENING || data.activityStatus == ACTIVITY_STATUS_TYPE.CLOSED))
        {
            this.StarDanceBar.ShowView(this.UICanvas.transform);
        }
        else
        {
            this.StarDanceBar.HideView();
        }
    }

    /// <summary>
    /// Refreshes only an already open guest panel, so arrivals, departures and status changes never
    /// open it by themselves.
    /// </summary>
    private void RefreshGuestInfo()
    {
        if (m_GuestControl.IsShow)
        {
            m_GuestControl.ShowGuests();
        }
    }

    /// <summary>
    /// Turns seconds into an hour and minute text followed by the seconds suffix tip. For example,
    /// 3725 gives hour 1 and minute 2, which reads 1 hour, 2 minutes and then the suffix. 7200
    /// gives 2 hours with no minute part.
    /// </summary>
    private string CalCountDown(int time)
    {
        string mes = string.Empty;
        int hour = time / 3600;
        int minute = (time % 3600) / 60;

        // Anything from 1 to 59 seconds is rounded up to 1 minute, so the text never shows 0 while
        // time remains. At 0, only the suffix remains.
        if (hour == 0 && minute == 0 && time > 0)
        {
            mes = 1 + SystemTips.GetTipsContent("All_Minute");
        }
        else
        {
            if (hour > 0)
            {
                mes = hour + SystemTips.GetTipsContent("All_Hour");
            }
            if (minute > 0)
            {
                if (string.IsNullOrEmpty(mes))
                {
                    mes = minute + SystemTips.GetTipsContent("All_Minute");
                }
                else
                {
                    mes += minute + SystemTips.GetTipsContent("All_Minute");
                }
            }
        }
        mes += SystemTips.GetTipsContent("Wedding_CountDownSeconds");
        return mes;
    }

    /// <summary>
    /// Clears the prompt flag so the auto-change question is asked on the next visit. It then
    /// starts the return coroutine, records the new location and requests the wedding lobby.
    /// </summary>
    public void OnQuitToWeddingHall()
    {
        WeddingRoomLogic.Instance.haveShowAutoChangeTip = false;
        GameMain.maingame.StartCoroutine(WeddingRoomLogic.Instance.BackToWorld(EWndID.UI_WeddingHall));
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WEDDINGHALL;
        SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.WeddingLobby, false, 0);
    }

    public void OnClickTipButton()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("WeddingRoom_PlayingTips"));
    }

    public void OnInvitePlayer()
    {
        InvitationView.ShowView();
    }

    /// <summary>
    /// Restores the regular interface. It hides scene element 0, cancels any pending button fade,
    /// makes the button fully opaque and resets the announce tips render mode.
    /// </summary>
    public void OnShowUI()
    {
        EventManager.BroadcastU2UEvent("U2U_Scene_ShowUIHideSceneUI");
        if (m_GameObjectList != null && m_GameObjectList.Length > 0)
        {
            GameObject go = m_GameObjectList[0];
            go.SetActive(false);
            m_ShouldHideBtn = false;
            ShowBtn();
        }
        CommonUI.Instance.AnnounceTips.ResetRenderMode();
    }

    /// <summary>
    /// Switches to scene view. It shows element 0, schedules the show-UI button to fade after the
    /// delay, and puts announce tips in overlay render mode.
    /// </summary>
    public void OnHideUI()
    {
        EventManager.BroadcastU2UEvent("U2U_Scene_HideUIShowSceneUI");
        if (m_GameObjectList != null && m_GameObjectList.Length > 0)
        {
            GameObject go = m_GameObjectList[0];
            go.SetActive(true);
            m_ShouldHideBtn = true;
        }
        CommonUI.Instance.AnnounceTips.ChangeRenderModeToOverlay();
    }

    public void OnShowGuestList()
    {
        m_GuestControl.ShowGuests();
    }

    private void OnShowWeddingCandyView(int time)
    {
        WeddingCandyView.ShowView(time);
    }

    /// <summary>
    /// The password panel opens prefilled with the current password when the room has one, and
    /// empty otherwise.
    /// </summary>
    public void OnShowPasswordControl()
    {
        if (WeddingRoomLogic.Instance.m_HasPassword)
        {
            m_InputPassword.text = WeddingRoomLogic.Instance.m_WeddingRoomPassword;
        }
        else
        {
            m_InputPassword.text = string.Empty;
        }
        m_PasswordControl.gameObject.SetActive(true);
    }

    public void OnClosePasswordControl()
    {
        m_PasswordControl.gameObject.SetActive(false);
    }

    /// <summary>
    /// Empty input is sent straight away as an empty password with no further checks. Non-empty
    /// input must be numeric and at most six characters. Each send waits for either the failure
    /// response or the change notification.
    /// </summary>
    public void OnReqModeifyPassword()
    {
        if (m_InputPassword.text.Length == 0)
        {
            Protocols.PlayerChangeSceneBriefInfoReq req = new Protocols.PlayerChangeSceneBriefInfoReq();
            req.sceneName = WeddingRoomLogic.Instance.m_WeddingRoomName;
            req.newPwd = m_InputPassword.text;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(new Protocols.ProtoID[] { Protocols.ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_FAIL_RSP, Protocols.ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_NTF });
            return;
        }
        if (GlobalFunc.IsNumStr(m_InputPassword.text))
        {
            // For example, 1234567 is numeric but has seven characters, so it shows the too-long
            // tip and sends nothing.
            if (m_InputPassword.text.Length > 6)
            {
                string errorMsg = SystemTips.GetTipsContent("ScenePwdIsTooLong");
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(errorMsg, string.Empty), null);
                return;
            }
            Protocols.PlayerChangeSceneBriefInfoReq req = new Protocols.PlayerChangeSceneBriefInfoReq();
            req.sceneName = WeddingRoomLogic.Instance.m_WeddingRoomName;
            req.newPwd = m_InputPassword.text;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(new Protocols.ProtoID[] { Protocols.ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_FAIL_RSP, Protocols.ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_NTF });
        }
        else
        {
            string errorMsg = SystemTips.GetTipsContent("ScenePwdInvalid");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(errorMsg, string.Empty), null);
        }
    }

    /// <summary>
    /// Opens the oath panel in send mode with an editable field. The field is prefilled with the
    /// draft kept by OnCanelOath, or with the default oath text when no draft exists.
    /// </summary>
    public void OnShowOathUI()
    {
        m_SendOath.SetActive(true);
        m_AnswerOath.SetActive(false);

        if (WeddingRoomLogic.Instance.m_StrOath == string.Empty)
        {
            m_InputOath.text = SystemTips.GetTipsContent("Wedding_DefaultOath");
        }
        else
        {
            m_InputOath.text = WeddingRoomLogic.Instance.m_StrOath;
        }
        m_InputOath.interactable = true;
        SetMarriageOathVisible(true);
    }

    /// <summary>
    /// Oaths longer than 60 characters are ignored silently and the panel stays open. An empty oath
    /// is replaced by the default oath text before sending.
    /// </summary>
    public void OnSendOath()
    {
        if (m_InputOath.text.Length <= 60)
        {
            Protocols.PlayerApplyForMarryReq req = new Protocols.PlayerApplyForMarryReq();
            if (m_InputOath.text == string.Empty)
            {
                req.oath = SystemTips.GetTipsContent("Wedding_DefaultOath");
            }
            else
            {
                req.oath = m_InputOath.text;
            }
            ClientNet.SendMessage(req);
            SetMarriageOathVisible(false);
        }
    }

    /// <summary>
    /// Keeps the typed text in WeddingRoomLogic as a draft, so the next OnShowOathUI restores it.
    /// </summary>
    public void OnCanelOath()
    {
        WeddingRoomLogic.Instance.m_StrOath = m_InputOath.text;
        SetMarriageOathVisible(false);
    }

    public void OnAgreeMarry()
    {
        AnswerMarryApply(true);
    }

    public void OnDisagreeMarry()
    {
        AnswerMarryApply(false);
    }

    /// <summary>
    /// Wraps the answer in the marriage request with the room id. When no applicant id was
    /// recorded, it logs an error but still sends the request without applyPlayerId. The oath comes
    /// from WeddingRoomLogic, where OnHandleAcceptMarryReqNTF stored it.
    /// </summary>
    private void AnswerMarryApply(bool agree)
    {
        Protocols.PlayerAnswerApplyForMarryReq fullReq = new Protocols.PlayerAnswerApplyForMarryReq();
        fullReq.sceneId = WeddingRoomLogic.Instance.m_WeddingRoomID;

        Protocols.PlayerAnswerApplyForCoupleReq req = new Protocols.PlayerAnswerApplyForCoupleReq();
        fullReq.req = req;
        if (agree)
        {
            req.answerType = Protocols.EAnswerType.Agree;
        }
        else
        {
            req.answerType = Protocols.EAnswerType.Refuse;
        }
        if (m_ApplyId > 0)
        {
            req.applyPlayerId = m_ApplyId;
        }
        else
        {
            GlobalFunc.LogError("no apply player");
        }
        req.oath = WeddingRoomLogic.Instance.m_StrOath;
        ClientNet.SendMessage(fullReq);
        SetMarriageOathVisible(false);
    }

    public void OnShowMall()
    {
        UIManager.ShowUISync(EWndID.UI_MomoMall, null);
    }

    /// <summary>
    /// Called from ReadyToShow and by the U2U_WeddingScene_HideSceneUI event. Unlike OnShowUI, it
    /// leaves the button and announce tips untouched.
    /// </summary>
    void HideSceneUI()
    {
        if (m_GameObjectList != null && m_GameObjectList.Length > 0)
        {
            GameObject go = m_GameObjectList[0];
            go.SetActive(false);
        }
    }

    /// <summary>
    /// A background tap brings the button back at full opacity and restarts the 2-second countdown
    /// before the next fade.
    /// </summary>
    public void OnBgClick()
    {
        ShowBtn();
        m_HideBtnDelay = 2;
        m_ShouldHideBtn = true;
    }

    /// <summary>
    /// Any running fade must be stopped first. Otherwise it would keep lowering the alpha that is
    /// set to 1 below.
    /// </summary>
    void ShowBtn()
    {
        if (m_TweenAlpha != null)
        {
            TweenAlpha.Deactive(m_TweenAlpha.gameObject);
            m_TweenAlpha = null;
        }

        Color color = m_BtnShowUI.transform.GetComponent<Image>().color;
        color.a = 1;
        m_BtnShowUI.transform.GetComponent<Image>().color = color;
    }

    /// <summary>
    /// Replays a marriage application cached in WeddingRoomLogic while the window was closed. It
    /// then clears the cache so the application is shown only once.
    /// </summary>
    void CheckMarryOath()
    {
        MarryOath marryOath = WeddingRoomLogic.Instance.m_MarryOath;
        if (marryOath != null)
        {
            OnHandleAcceptMarryReqNTF(marryOath.applyPlayerId, marryOath.oath);
            WeddingRoomLogic.Instance.m_MarryOath = null;
        }
    }

    /// <summary>
    /// Asks only when clothes can currently be changed. Open stores the choice and starts changing
    /// clothes at once, and Close only stores the choice.
    /// </summary>
    void SettingAutoChangeCloth()
    {
        var result = ItemBagLogic.Instance.CanChangeCloth(EChangeSceneType.scene);
        if (result)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("AutoChangeClothInWedding"), string.Empty), SystemTips.GetTipsContent("Open"), () =>
            {
                WeddingRoomLogic.Instance.IsAutoChangeCloth = true;
                StartChangeCloth();
            }, SystemTips.GetTipsContent("Close"), () =>
            {
                WeddingRoomLogic.Instance.IsAutoChangeCloth = false;
            });
        }
    }

    /// <summary>
    /// Does nothing unless auto change is enabled. It passes one-by-one order and 5.0f, and keeps
    /// the returned handle for StopChangeCloth.
    /// </summary>
    void StartChangeCloth()
    {
        if (WeddingRoomLogic.Instance.IsAutoChangeCloth)
        {
            changeClothHandler = AutoChangeClothControl.Instance.StartChangeCloth(GamePlayer.MainPlayer, EChangeOrderType.oneByOne, 5.0f);
        }
    }

    /// <summary>
    /// Runs from AlreadyHide. It relies on a nonzero handle to know that a session was started.
    /// </summary>
    void StopChangeCloth()
    {
        if (changeClothHandler != 0)
        {
            AutoChangeClothControl.Instance.StopChangeCloth(changeClothHandler);
        }
    }
}
