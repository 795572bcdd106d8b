/*
 * Drives the dance stage scene: it places dancers on authored stand transforms when they enter,
 * moves them again by rank or team score when score events arrive, switches show-time effects,
 * animators and camera states, and swaps the big-screen texture and the dance-mode atlas. Awake
 * publishes the instance through Current and puts effects in their idle state. OnEnable subscribes
 * the score and UI events and loads the mode atlas; OnDisable undoes both, so the two must stay
 * paired. Entry coroutines write team slot lists and love-team transforms that the score handlers
 * read later. Much of the logic reads live state from WaitRoomLogic, the stage logic singletons
 * and player settings rather than from parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protocols;
 
using UnityEngine;

/// <summary>
/// Scene component holding the stand-position tables, cameras and effect objects set in the
/// inspector. Its public coroutines and methods are called from outside; the private handlers run
/// from EventManager events.
/// </summary>
public class MSceneBehaviour : MonoBehaviour
{
    #region UILevelPathFindSupport 
    /*TRUE_LOVE      为特殊位置，主要用于真爱组中站位使用
     * STAND_PLAYER  为站立时的位置，不同于setup的值
     * TEAM_STAND    为站立时队伍模式的位置
     * LOVE_STAND    为站立时真爱模式的位置
    */
    [SerializeField] private StandPlayerPosition[] m_TrueLovePosition;
    /// <summary>
    /// Rows are chosen by context. Rank layouts use index dancerCount - 1, waiting-room spots use
    /// row 0, and single-dancer stages and the wait table use row 1.
    /// </summary>
    [SerializeField] private StandPlayerPosition[] m_StandPlayerPosition;
    /// <summary>
    /// Rows are picked by dancer count divided by 3. Each row is split into four equal quarters:
    /// blue start, red start, blue win, red win.
    /// </summary>
    [SerializeField] private StandPlayerPosition[] m_TeamStandPosition;
    /// <summary>
    /// Row 0 holds the two angel slots when there is no demon team. Rows 1 and 2 hold four slots
    /// each: angel left, angel right, demon left, demon right. Row 2 is the forward row for the
    /// leading team.
    /// </summary>
    [SerializeField] private StandPlayerPosition[] m_LoveStandPosition;
    [SerializeField] private Transform m_CameraRotationPointTran;
    [SerializeField] private GameObject[] m_ShowTimeEffectList;
    [SerializeField] private Camera m_CurSceneCamera;
    [SerializeField] private MSceneCamera m_SceneCamera;
    [SerializeField] private GVGCamera m_GVGCamera;
    [SerializeField] private SpringCameraControl m_SpringCameraControl;
    [SerializeField] private AniEventDispatcher m_AniEventDisPatcher;
    [SerializeField] private GameObject m_Effect;
    [SerializeField] private Animator m_Animator;
    [SerializeField] private Animation[] m_AnimationList;
    [SerializeField] private MeshRenderer m_ScreenChange;
    [SerializeField] private GameObject[] m_GVGStages;
    [SerializeField] private GameObject[] m_GVGSuccessEffect;
    [SerializeField] private GameObject[] m_GVGBattleEffect;
    [SerializeField] private GameObject[] m_ShowTimeStopEffect;
    /// <summary>
    /// Taken from the same GameObject in Awake. It may be null, which is why every heart wrapper
    /// checks it first.
    /// </summary>
    TitleHeartManager m_TitleHeartManger = null;
    /// <summary>
    /// Engel/Demon Trans and the four Left/Right fields are written by TrueLoveTeamEnter and
    /// rewritten by LoveTeamSoreChanged whenever love-team scores change.
    /// </summary>
    private Transform m_EngelTrans = null;
    private Transform m_DemonTrans = null;
    private Transform m_EngelLeft = null;
    private Transform m_EngelRight = null;
    private Transform m_DemonLeft = null;
    private Transform m_DemonRight = null;

    /// <summary>
    /// Filled by TeamEnterDanceRoomScene from the team stand row and read by TeamScoreChanged to
    /// place players at start or win spots. The code here only appends to these lists.
    /// </summary>
    private List<Transform> m_BlueTeamOriTrans = new List<Transform>();
    private List<Transform> m_RedTeamOriTrans = new List<Transform>();
    private List<Transform> m_BlueTeamWinTrans = new List<Transform>();
    private List<Transform> m_RedTeamWinTrans = new List<Transform>();

    /// <summary>
    /// Loader for the big-screen atlas started by LoadScreen. It is released when a new load
    /// cancels a pending one and in OnDestroy.
    /// </summary>
    private AtlasLoader mScreenLoader = null;
    private AtlasLoader mCurScreenLoader = null;
    /// <summary>
    /// Handle of the running LoadScreen coroutine, so ScreenChangeFuc can stop it before starting
    /// another.
    /// </summary>
    private Coroutine mCoroutine = null;

    /// <summary>
    /// Background id of the texture now on the screen. -1 means none. It is set only after an atlas
    /// has finished loading.
    /// </summary>
    private int m_BackgroundId = -1;

    /// <summary>
    /// The last instance to run Awake. OnDestroy clears it without checking which instance is
    /// stored.
    /// </summary>
    static private MSceneBehaviour s_Current = null;

    public static MSceneBehaviour Current
    {
        get { return s_Current; }
    }

    public Camera CurSceneCamera
    {
        get { return m_CurSceneCamera; }
    }

    public Transform CameraRotationPointTran
    {
        get { return m_CameraRotationPointTran; }
    }

    public StandPlayerPosition[] StandPlayerPosition
    {
        get { return m_StandPlayerPosition; }
    }

    public GameObject[] GVGStages
    {
        get { return m_GVGStages; }
    }

    public SpringCameraControl SpringCameraControl
    {
        get { return m_SpringCameraControl; }
    }

    public GameObject Effect
    {
        get { return m_Effect; }
        set { m_Effect = value; }
    }

    public AniEventDispatcher AniEventDisPatcher
    {
        get { return m_AniEventDisPatcher; }
    }

    public MSceneCamera SceneCameraCtrl
    {
        get { return m_SceneCamera; }
        set { m_SceneCamera = value; }
    }

    public GVGCamera GVGCamera
    {
        get { return m_GVGCamera; }
        set { m_GVGCamera = value; }
    }

    #endregion

    /// <summary>
    /// Registers the singleton, applies the cloth-effect setting to the camera mask, and puts
    /// effects in their pre-show-time state. Stop effects are on, show effects, the intro effect
    /// and animators are off. OnEndShowTime restores this same state.
    /// </summary>
    void Awake()
    {
        s_Current = this;

        m_TitleHeartManger = gameObject.GetComponent<TitleHeartManager>();

        // The cloth special-effects setting decides whether the Player_Effect layer is rendered.
        // The Player_Title layer is always turned on next.
        bool bShowClothEffect = PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.ClothSpecialEffects);

        ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_Effect }, bShowClothEffect);

        ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_Title }, true);

        #region Show Time
        if (m_ShowTimeEffectList != null)
        {
            for (int i = 0; i < m_ShowTimeEffectList.Length; i++)
            {
                if (null != m_ShowTimeEffectList[i])
                {
                    m_ShowTimeEffectList[i].gameObject.SetActive(false);
                }
            }
        }

        if (m_ShowTimeStopEffect != null)
        {
            for (int i = 0; i < m_ShowTimeStopEffect.Length; i++)
            {
                if (null != m_ShowTimeStopEffect[i])
                {
                    m_ShowTimeStopEffect[i].gameObject.SetActive(true);
                }
            }
        }
        #endregion

        #region Intro
        if (null != m_Effect)
        {
            m_Effect.SetActive(false);
        }
        if (null != m_Animator)
        {
            m_Animator.enabled = false;
        }
        if (m_AnimationList != null)
        {
            for (int i = 0; i < m_AnimationList.Length; i++)
            {
                if (null != m_AnimationList[i])
                {
                    m_AnimationList[i].enabled = false;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Clears the singleton and releases the screen atlases. In the dance scene it also moves
    /// m_Effect back under the first stand slot, because PlayerScoreChanged may have parented it to
    /// a player's pivot.
    /// </summary>
    void OnDestroy()
    {
        s_Current = null;

        if (mScreenLoader != null)
        {
            m_BackgroundId = -1;
            mScreenLoader.ReleaseAtlas();
        }

        if (mCurScreenLoader != null)
        {
            mCurScreenLoader.ReleaseAtlas();
        }

        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE && m_Effect != null)
        {
            m_Effect.transform.SetParent(m_StandPlayerPosition[0].m_PlayerPosition[0]);
        }
    }

    void OnEnable()
    {
        // These subscriptions must match the removals in OnDisable exactly, in both name and
        // generic signature. Otherwise a disabled scene would keep receiving callbacks.
        EventManager.AddL2UEventListener<List<SyncRoundMarkNtf>>("L2U_MatchMark_ScoreChanged", PlayerScoreChanged);
        EventManager.AddL2UEventListener<Dictionary<TeamId, int>, List<SyncRoundMarkNtf>>("L2U_MatchMark_TeamScoreChanged", TeamScoreChanged);
        EventManager.AddL2UEventListener<Dictionary<ELoveTeamType, int>>("L2U_MatchMark_LoveTeamScoreChanged", LoveTeamSoreChanged);
        EventManager.AddU2UEventListener("U2U_Scene_HideUIShowSceneUI", HideUIShowSceneUI);
        EventManager.AddU2UEventListener("U2U_Scene_ShowUIHideSceneUI", ShowUIHideSceneUI);
        EventManager.AddU2UEventListener<ulong>("U2U_DanceScene_PlayerLeave", OnHandlePlayerLeave);
        EventManager.AddU2UEventListener("L2U_WaitingRoom_HostDanceSceneInfoNtf", OnHandleHostDanceSceneInfoNtf);
        EventManager.AddU2UEventListener<bool, EWndID>("U2U_UIWindowHideCamera", HandleHideCamera);
        EventManager.AddU2UEventListener<bool>("U2U_HideCamera", HandleHideCamera);
        // Loads the dance-mode icon atlas on each enable. ReleaseImageAltas in OnDisable balances
        // it.
        LoadImageAltas();
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<List<SyncRoundMarkNtf>>("L2U_MatchMark_ScoreChanged", PlayerScoreChanged);
        EventManager.RemoveL2UEventListener<Dictionary<TeamId, int>, List<SyncRoundMarkNtf>>("L2U_MatchMark_TeamScoreChanged", TeamScoreChanged);
        EventManager.RemoveL2UEventListener<Dictionary<ELoveTeamType, int>>("L2U_MatchMark_LoveTeamScoreChanged", LoveTeamSoreChanged);
        EventManager.RemoveU2UEventListener("U2U_Scene_HideUIShowSceneUI", HideUIShowSceneUI);
        EventManager.RemoveU2UEventListener("U2U_Scene_ShowUIHideSceneUI", ShowUIHideSceneUI);
        EventManager.RemoveU2UEventListener<ulong>("U2U_DanceScene_PlayerLeave", OnHandlePlayerLeave);
        EventManager.RemoveU2UEventListener("L2U_WaitingRoom_HostDanceSceneInfoNtf", OnHandleHostDanceSceneInfoNtf);
        EventManager.RemoveU2UEventListener<bool, EWndID>("U2U_UIWindowHideCamera", HandleHideCamera);
        EventManager.RemoveU2UEventListener<bool>("U2U_HideCamera", HandleHideCamera);
        ReleaseImageAltas();
    }

    /// <summary>
    /// Adapter for the window-based event. The window id is ignored and the bool-only overload
    /// decides.
    /// </summary>
    void HandleHideCamera(bool hideCamera, EWndID wndId)
    {
        HandleHideCamera(hideCamera);
    }

    /// <summary>
    /// Hides the scene camera when asked to, or while any hide-camera UI is open. A false request
    /// therefore shows the camera only if no such window is showing.
    /// </summary>
    void HandleHideCamera(bool hideCamera)
    {
        if (hideCamera || UIManager.uimanager.IsHideCameraUIShowing())
        {
            m_CurSceneCamera.gameObject.SetActive(false);
        }
        else
        {
            m_CurSceneCamera.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// When a player leaves the dance scene, m_Effect goes back under the first stand slot so it
    /// does not stay attached to the departing player's body.
    /// </summary>
    private void OnHandlePlayerLeave(ulong playerId)
    {
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE && m_Effect != null)
        {
            m_Effect.transform.SetParent(m_StandPlayerPosition[0].m_PlayerPosition[0]);
        }
    }

    #region 改变当前相机的的显示层
    /// <summary>
    /// 设置当前相机的掩码
    /// </summary>
    /// <param name="szLayer">层名称</param>
    public void SetCameraMask(EGameLayer[] szLayer)
    {
        GlobalFunc.SetMask(CurSceneCamera, szLayer);
    }
    /// <summary>
    /// 改变当前相机的掩码
    /// </summary>
    /// <param name="szLayer">层名称</param>
    /// <param name="bEnable">是否显示</param>
    public void ChangeCameraMask(EGameLayer[] szLayer, bool bEnable)
    {
        GlobalFunc.ChangeMask(CurSceneCamera, szLayer, bEnable);
    }
    #endregion

    #region 开始Show时间
    /// <summary>
    /// on = true starts show-time animations for every current dancer; on = false only clears their
    /// InShowTime flag. Building the dictionary with Add throws if two dancers share a player id.
    /// </summary>
    private void HandleWaitRoomBeginShowTime(bool on)
    {
        //get the Dancers
        Dictionary<ulong, GamePlayer> dictDancer = new Dictionary<ulong, GamePlayer>();
        List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        for (int i = 0; i < dancerList.Count; i++)
        {
            dictDancer.Add(dancerList[i].PlayerInfo.playerId, dancerList[i].PlayerBody);
        }

        if (on)
        {
            // In lover mode each dancer plays a love show-time animation. isLoveActiveOk is false
            // when the dancer's pair is incomplete or the dancer is in neither team. bTrueShow is
            // true once that team's heart percent reaches 100. bLeftPlayer tells the animation
            // which side of the pair the dancer stands on.
            if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
            {
                // Set here and cleared again in OnEndShowTime.
                WaitRoomLogic.waitRoomlogic.PlayingLoveStep = true;
                if (WaitRoomLogic.waitRoomlogic.AngelTeam != null || WaitRoomLogic.waitRoomlogic.DemonTeam != null)
                {
                    bool bTrueShow = false;
                    // With int arguments Random.Range excludes the upper bound, so this yields 1.
                    // All dancers in one show time share this index.
                    int nIndex = UnityEngine.Random.Range(1, 2);

                    foreach (var pair in dictDancer)
                    {
                        GamePlayer player = pair.Value;
                        ulong current_playerId = pair.Key;
                        bool bLeftPlayer = false;
                        bool isLoveActiveOk = true;

                        if (WaitRoomLogic.waitRoomlogic.AngelTeam != null && WaitRoomLogic.waitRoomlogic.AngelTeam.Contains(current_playerId))
                        {
                            bTrueShow = m_TitleHeartManger.AngelPercent >= 100;
                            bLeftPlayer = current_playerId == WaitRoomLogic.waitRoomlogic.AngelTeam.Left;
                            if (!WaitRoomLogic.waitRoomlogic.AngelTeam.IsComplete())
                            {
                                isLoveActiveOk = false;
                                EDanceScenePlayerStatus state = WaitRoomLogic.waitRoomlogic.GetPlayerStateById(current_playerId);
                                GlobalFunc.LogError("isLoveShowTime = false (WaitRoomLogic.waitRoomlogic.AngelTeam.Is not Complete) " + current_playerId + " status is " + state.ToString());
                            }
                        }
                        else if (WaitRoomLogic.waitRoomlogic.DemonTeam != null && WaitRoomLogic.waitRoomlogic.DemonTeam.Contains(current_playerId))
                        {
                            bTrueShow = m_TitleHeartManger.DemonPercent >= 100;
                            bLeftPlayer = current_playerId == WaitRoomLogic.waitRoomlogic.DemonTeam.Left;
                            if (!WaitRoomLogic.waitRoomlogic.DemonTeam.IsComplete())
                            {
                                isLoveActiveOk = false;
                                EDanceScenePlayerStatus state = WaitRoomLogic.waitRoomlogic.GetPlayerStateById(current_playerId);
                                GlobalFunc.LogError("isLoveShowTime = false (WaitRoomLogic.waitRoomlogic.DemonTeam.Is not Complete) " + current_playerId + " status is " + state.ToString());
                            }
                        }
                        else
                        {
                            isLoveActiveOk = false;
                            EDanceScenePlayerStatus state = WaitRoomLogic.waitRoomlogic.GetPlayerStateById(current_playerId);
                            GlobalFunc.LogError("this player is neither angelTeam nor demonTeam " + current_playerId + " status is " + state.ToString());
                        }

                        player.RoleAni.PlayShowTimeAni(isLoveActiveOk, bTrueShow, nIndex, bLeftPlayer);
                    }
                }
                else
                {
                    GlobalFunc.LogError("angel team and demonteam are all null....");
                }
            }
            else
            {
                // Outside lover mode every dancer plays the plain show-time animation with fixed
                // arguments (false, false, 1, false).
                foreach (var pair in dictDancer)
                {
                    GamePlayer player = pair.Value;
                    player.RoleAni.PlayShowTimeAni(false, false, 1, false);
                }
            }
        }
        else
        {
            foreach (var pair in dictDancer)
            {
                GamePlayer player = pair.Value;
                player.RoleAni.InShowTime = false;
            }
        }
    }
    /// <summary>
    /// Guild boss stage: both the dancer and the boss must exist, or nothing happens. Both get the
    /// plain show-time animation, or have InShowTime cleared when on is false.
    /// </summary>
    private void HandleGUILDBOSSSTAGEBeginShowTime(bool on)
    {
        if (GBossStageLogic.Instance.DancePlayer == null || GBossStageLogic.Instance.BossPlayer == null)
        {
            return;
        }

        if (on)
        {
            GBossStageLogic.Instance.DancePlayer.Player.RoleAni.PlayShowTimeAni(false, false, 1, false);
            GBossStageLogic.Instance.BossPlayer.RoleAni.PlayShowTimeAni(false, false, 1, false);
        }
        else
        {
            GBossStageLogic.Instance.DancePlayer.Player.RoleAni.InShowTime = false;
            GBossStageLogic.Instance.BossPlayer.RoleAni.InShowTime = false;
        }
    }

    /// <summary>
    /// Drama stage version of the guild boss handler. It needs both the dancer and the drama boss
    /// before it acts.
    /// </summary>
    private void HandleDramaStateBeginShowTime(bool on)
    {
        if (DramaStageLogic.Instance.DancePlayer == null || DramaStageLogic.Instance.DramaBossPlayer == null)
        {
            return;
        }

        if (on)
        {
            DramaStageLogic.Instance.DancePlayer.Player.RoleAni.PlayShowTimeAni(false, false, 1, false);
            DramaStageLogic.Instance.DramaBossPlayer.RoleAni.PlayShowTimeAni(false, false, 1, false);
        }
        else
        {
            DramaStageLogic.Instance.DancePlayer.Player.RoleAni.InShowTime = false;
            DramaStageLogic.Instance.DramaBossPlayer.RoleAni.InShowTime = false;
        }
    }

    /// <summary>
    /// Manual stage has only the dancer. Nothing happens when DancePlayer is null.
    /// </summary>
    private void HandleManualStateBeginShowTime(bool on)
    {
        if (ManualStageLogic.Instance.DancePlayer != null)
        {
            if (on)
            {
                ManualStageLogic.Instance.DancePlayer.Player.RoleAni.PlayShowTimeAni(false, false, 1, false);
            }
            else
            {
                ManualStageLogic.Instance.DancePlayer.Player.RoleAni.InShowTime = false;
            }
        }
    }

    /// <summary>
    /// Chooses the per-location character handler, with the waiting room as the fallback for every
    /// other location. Then it turns on show-time effects, the intro effect and animators, turns
    /// off stop effects, and switches the scene camera.
    /// </summary>
    public void OnBeginShowTime()
    {
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            HandleGUILDBOSSSTAGEBeginShowTime(true);
        }
        else if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            HandleDramaStateBeginShowTime(true);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            HandleManualStateBeginShowTime(true);
        }
        else
        {
            HandleWaitRoomBeginShowTime(true);
        }

        if (m_ShowTimeEffectList != null)
        {
            for (int i = 0; i < m_ShowTimeEffectList.Length; i++)
            {
                if (null != m_ShowTimeEffectList[i])
                {
                    m_ShowTimeEffectList[i].gameObject.SetActive(true);
                }
            }
        }

        if (m_ShowTimeStopEffect != null)
        {
            for (int i = 0; i < m_ShowTimeStopEffect.Length; i++)
            {
                if (null != m_ShowTimeStopEffect[i])
                {
                    m_ShowTimeStopEffect[i].gameObject.SetActive(false);
                }
            }
        }

        if (m_Effect != null)
        {
            m_Effect.SetActive(true);
        }

        if (m_SceneCamera != null)
        {
            // The camera state depends only on WaitRoomLogic's team mode, even on boss, drama and
            // manual stages. Lover mode gives TrueLoveShowTime; everything else gives ShowTime.
            ESceneCameraState statedis = WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM ?
                ESceneCameraState.TrueLoveShowTime : ESceneCameraState.ShowTime;
            m_SceneCamera.ChangeState(statedis, m_SceneCamera.PlayerCount);
        }
        if (null != m_Animator)
        {
            m_Animator.enabled = true;
        }
        if (m_AnimationList != null)
        {
            for (int i = 0; i < m_AnimationList.Length; i++)
            {
                if (null != m_AnimationList[i])
                {
                    m_AnimationList[i].enabled = true;
                }
            }
        }
    }
    #endregion

    #region 结束show时间
    /// <summary>
    /// Mirror of OnBeginShowTime. It ends character show time for the current location, clears
    /// PlayingLoveStep in lover mode, and puts effects and animators back in their Awake state. The
    /// camera returns to the state chosen by the player settings.
    /// </summary>
    public void OnEndShowTime()
    {
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            HandleGUILDBOSSSTAGEBeginShowTime(false);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            HandleDramaStateBeginShowTime(false);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            HandleManualStateBeginShowTime(false);
        }
        else
        {
            HandleWaitRoomBeginShowTime(false);
        }

        if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
        {
            WaitRoomLogic.waitRoomlogic.PlayingLoveStep = false;
        }

        if (m_ShowTimeEffectList != null)
        {
            for (int i = 0; i < m_ShowTimeEffectList.Length; i++)
            {
                if (null != m_ShowTimeEffectList[i])
                {
                    m_ShowTimeEffectList[i].gameObject.SetActive(false);
                }
            }
        }

        if (m_ShowTimeStopEffect != null)
        {
            for (int i = 0; i < m_ShowTimeStopEffect.Length; i++)
            {
                if (null != m_ShowTimeStopEffect[i])
                {
                    m_ShowTimeStopEffect[i].gameObject.SetActive(true);
                }
            }
        }

        if (m_Effect != null)
        {
            m_Effect.SetActive(false);
        }

        if (m_SceneCamera != null)
        {
            m_SceneCamera.ChangeState(GetCameraStateBySettingsData(), m_SceneCamera.PlayerCount);
        }
        if (null != m_Animator)
        {
            m_Animator.enabled = false;
        }
        if (m_AnimationList != null)
        {
            for (int i = 0; i < m_AnimationList.Length; i++)
            {
                if (null != m_AnimationList[i])
                {
                    m_AnimationList[i].enabled = false;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Puts a waiting-room player on row 0 of the stand table. Judges are offset by 4, so a judge
    /// at position 1 uses slot 5 and a dancer at position 1 uses slot 1. Nothing happens if the
    /// body or info is missing.
    /// </summary>
    public void PlayerInWaitRoomMatchPosition(WaitRoomPlayerInfo playerData)
    {
        if (playerData.PlayerBody != null && playerData.PlayerInfo != null)
        {
            int nPositionIndex = 0;
            if (playerData.IsStatus(EDanceScenePlayerStatus.Judge))
            {
                nPositionIndex = 4;
            }
            nPositionIndex += playerData.PlayerInfo.position;
            Transform tTransform = StandPlayerPosition[0].m_PlayerPosition[nPositionIndex];
            playerData.PlayerBody.transform.position = tTransform.position;
            playerData.PlayerBody.transform.rotation = tTransform.rotation;
        }
    }

    /// <summary>
    /// Same index rule as PlayerInWaitRoomMatchPosition, but on row 1. If the computed slot is past
    /// the end of the row, slot 0 is returned and an error is logged. For example, a judge at
    /// position 3 on a six-slot row asks for slot 7 and gets slot 0.
    /// </summary>
    public Transform GetWaitTableTrans(DanceScenePlayerDetailInfo dancerInfo)
    {
        int postion = dancerInfo.position;
        if (dancerInfo.status == (int)EDanceScenePlayerStatus.Judge)
            postion += 4;
        
        Transform trans = null;
        if (StandPlayerPosition[1].m_PlayerPosition.Length > postion)
        {
            trans = StandPlayerPosition[1].m_PlayerPosition[postion];
        }
        else
        {
            trans = StandPlayerPosition[1].m_PlayerPosition[0];
            GlobalFunc.LogError("postion error:" + postion);
        }
        return trans;
    }

    /// <summary>
    /// Starts loading the big-screen image for the room's current background. It does nothing when
    /// there is no screen renderer or the id is already shown. A pending load is stopped and its
    /// loader released first, so only one load runs at a time.
    /// </summary>
    public void ScreenChangeFuc()
    {
        if (m_ScreenChange == null)
            return;
        DanceSceneBriefInfoNtf briefInfo = WaitRoomLogic.waitRoomlogic.BriefInfo;

        if (m_BackgroundId == briefInfo.info.backgroundId)
            return;

        if (mCoroutine != null)
        {
            StopCoroutine(mCoroutine);
            mCoroutine = null;

            if (mScreenLoader != null)
            {
                mScreenLoader.ReleaseAtlas();
                mScreenLoader = null;
            }
        }
        mCoroutine = StartCoroutine(LoadScreen(briefInfo.info.backgroundId));
    }
    /// <summary>
    /// Hides the screen until the atlas is ready, then applies the sprite's texture as the screen
    /// material's main texture. If there is no scene data for the id, the screen is shown again
    /// with its previous texture and m_BackgroundId is left unchanged.
    /// </summary>
    IEnumerator LoadScreen(int sceneType)
    {
        m_ScreenChange.gameObject.SetActive(false);
        var sceneData = SceneLogic.Instance.GetSceneStaticDataByBackgoundId(sceneType);
        if (sceneData != null)
        {
            mScreenLoader = AtlasLoader.LoadAtlas(sceneData.ScreenAtlas);
            // Polls once per frame until the asynchronous atlas load reports it is ready.
            while (mScreenLoader.AssetReady == false)
                yield return null;

            m_BackgroundId = sceneType;
            m_ScreenChange.material.mainTexture = mScreenLoader.GetSprite(sceneData.ScreenIcon).texture;
        }

        m_ScreenChange.gameObject.SetActive(true);
    }

    /// <summary>
    /// Coroutine for lover mode entry. Pairs go to love stand slots and their true-love heart
    /// positions are recorded. If the dancer count is over DancerMaxCount, or there is no angel
    /// team, it only logs "too much players".
    /// </summary>
    public IEnumerator TrueLoveTeamEnter()
    {
        // get the players
        int numberLimit = WaitRoomLogic.waitRoomlogic.DancerMaxCount;
        Dictionary<ulong, GamePlayer> dictDancer = new Dictionary<ulong, GamePlayer>();
        List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        for (int i = 0; i < dancerList.Count; i++)
        {
            dictDancer.Add(dancerList[i].PlayerInfo.playerId,dancerList[i].PlayerBody);
        }

        if (dictDancer.Count <= numberLimit)
        {
            if (WaitRoomLogic.waitRoomlogic.AngelTeam != null)
            {
                m_EngelTrans = null;
                m_DemonTrans = null;

                // Angel team only: love stand row 0 and true-love row 0 are used, and all demon
                // transforms are cleared.
                if (WaitRoomLogic.waitRoomlogic.DemonTeam == null)
                {
                    m_EngelTrans = m_TrueLovePosition[0].m_PlayerPosition[0];
                    m_DemonTrans = null;
                    m_EngelLeft = this.m_LoveStandPosition[0].m_PlayerPosition[0];
                    m_EngelRight = this.m_LoveStandPosition[0].m_PlayerPosition[1];
                    m_DemonLeft = null;
                    m_DemonRight = null;
                }
                else
                {
                    m_EngelLeft = this.m_LoveStandPosition[1].m_PlayerPosition[0];
                    m_EngelRight = this.m_LoveStandPosition[1].m_PlayerPosition[1];
                    m_DemonLeft = this.m_LoveStandPosition[1].m_PlayerPosition[2];
                    m_DemonRight = this.m_LoveStandPosition[1].m_PlayerPosition[3];

                    // The true-love heart spot is assigned only to a complete pair. For an
                    // incomplete team, Engel/Demon Trans stays null from the reset above.
                    if (WaitRoomLogic.waitRoomlogic.AngelTeam.IsComplete())
                    {
                        m_EngelTrans = m_TrueLovePosition[1].m_PlayerPosition[0];
                    }

                    if (WaitRoomLogic.waitRoomlogic.DemonTeam.IsComplete())
                    {
                        m_DemonTrans = m_TrueLovePosition[1].m_PlayerPosition[1];
                    }
                }

                // Slot layout is the same as the Left/Right fields: 0 and 1 are angel left and
                // right, 2 and 3 are demon left and right.
                Transform[] loveTranss = (WaitRoomLogic.waitRoomlogic.DemonTeam != null) 
                    ? this.m_LoveStandPosition[1].m_PlayerPosition :  this.m_LoveStandPosition[0].m_PlayerPosition;
                foreach (var pair in dictDancer)
                {
                    GamePlayer player = pair.Value;
                    Transform desTransform = null;
                    if (WaitRoomLogic.waitRoomlogic.AngelTeam.Contains(pair.Key))
                    {
                        desTransform = pair.Key == WaitRoomLogic.waitRoomlogic.AngelTeam.Left ? loveTranss[0] : loveTranss[1];
                    }
                    else if (WaitRoomLogic.waitRoomlogic.DemonTeam != null && WaitRoomLogic.waitRoomlogic.DemonTeam.Contains(pair.Key))
                    {
                        desTransform = pair.Key == WaitRoomLogic.waitRoomlogic.DemonTeam.Left ? loveTranss[2] : loveTranss[3];
                    }
                    if (desTransform != null)
                    {
                        player.transform.position = desTransform.position;
                        player.transform.rotation = desTransform.rotation;

                        // Runs the trail/body-effect enumerator by hand and yields one frame per
                        // step, so dancers appear one after another.
                        IEnumerator itor = player.AddTrailAndBodyEffect(null, null);
                        while (itor.MoveNext())
                            yield return null;
                    }
                    else
                    {
                        // A dancer in neither team is sent back by ResetPlayerPosition and logged
                        // instead of being placed.
                        player.ResetPlayerPosition();
						GlobalFunc.LogError("error teadId, hide player " + pair.Key);
                    }
                }
                // Applies the close-scene setting only after every dancer is placed.
                EmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
                yield break;
            }
        }
        GlobalFunc.Log("too much players");
    }

    /// <summary>
    /// Coroutine for team mode entry. It chooses a team stand row by dancer count, splits it into
    /// start and win slot lists, and places each dancer on the next free start slot of their team.
    /// </summary>
    public IEnumerator TeamEnterDanceRoomScene()
    {
        // get the players
        Dictionary<ulong, GamePlayer> dictDancer = new Dictionary<ulong, GamePlayer>();
        List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        for (int i = 0; i < dancerList.Count; i++)
        {
            dictDancer.Add(dancerList[i].PlayerInfo.playerId,dancerList[i].PlayerBody);
        }

        if (dictDancer.Count <= WaitRoomLogic.waitRoomlogic.DancerMaxCount)
        {
            // Row index is dancer count divided by 3 using integer division. For example, 4
            // dancers use row 1 and 6 dancers use row 2.
            Transform[] teamTranss = this.m_TeamStandPosition[dancerList.Count/3].m_PlayerPosition;

            // Splits the row into quarters by index. With 8 transforms, 0-1 are blue start, 2-3
            // red start, 4-5 blue win and 6-7 red win.
            for (int i = 0; i < teamTranss.Length; i++)
            {
                if (i < teamTranss.Length / 4)
                {
                    m_BlueTeamOriTrans.Add(teamTranss[i]);
                }
                else if (i < teamTranss.Length * 2 / 4)
                {
                    m_RedTeamOriTrans.Add(teamTranss[i]);
                }
                else if (i < teamTranss.Length * 3 / 4)
                {
                    m_BlueTeamWinTrans.Add(teamTranss[i]);
                }
                else
                {
                    m_RedTeamWinTrans.Add(teamTranss[i]);
                }
            }

            int redIndex =  0;
            int blueIndex = 0;
            foreach (var pair in dictDancer)
            {
                GamePlayer player = pair.Value;
                Transform desTransform = null;
                // Team1 is blue and Team2 is red. A dancer whose team has no free start slot left,
                // or who has no team, gets a null destination and is reset below.
                if (WaitRoomLogic.waitRoomlogic.GetTeamIdById(pair.Key) == TeamId.Team1 && blueIndex < m_BlueTeamOriTrans.Count)
                {
                    desTransform = m_BlueTeamOriTrans[blueIndex];
                    blueIndex++;
                }
                else if (WaitRoomLogic.waitRoomlogic.GetTeamIdById(pair.Key) == TeamId.Team2 && redIndex < m_RedTeamOriTrans.Count)
                {
                    desTransform = m_RedTeamOriTrans[redIndex];
                    redIndex++;
                }
                if (desTransform != null)
                {
                    player.transform.position = desTransform.position;
                    player.transform.rotation = desTransform.rotation;

                    IEnumerator itor = player.AddTrailAndBodyEffect(null, null);
                    while (itor.MoveNext())
                        yield return null;
                }
                else
                {
                    player.ResetPlayerPosition();
					GlobalFunc.LogError("error teadId, hide player " + pair.Key);
                }
            }
            EmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
            yield break;
        }
        GlobalFunc.Log("too much players");
    }

    /// <summary>
    /// Coroutine for solo mode entry. Dancers are placed in dictionary enumeration order on the
    /// layout row for the dancer count. For example, 3 dancers use StandPlayerPosition[2], slots 0
    /// to 2. The camera is then set for that many players.
    /// </summary>
    public IEnumerator PlayerEnterDanceRoomScene()
    {
        Dictionary<ulong, GamePlayer> dictDancer = new Dictionary<ulong, GamePlayer>();
        List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        for (int i = 0; i < dancerList.Count; i++)
        {
            dictDancer.Add(dancerList[i].PlayerInfo.playerId, dancerList[i].PlayerBody);
        }

        if (dictDancer.Count <= WaitRoomLogic.waitRoomlogic.DancerMaxCount)
        {
            int index = 0;
            foreach (var pair in dictDancer)
            {
                GamePlayer player = pair.Value;
                Transform desTransform = this.StandPlayerPosition[dictDancer.Count - 1].m_PlayerPosition[index];
                player.transform.position = desTransform.position;
                player.transform.rotation = desTransform.rotation;
                index++;

                IEnumerator itor = player.AddTrailAndBodyEffect(null, null);
                while (itor.MoveNext())
                    yield return null;
            }

            m_SceneCamera.ChangeState(GetCameraStateBySettingsData(), dictDancer.Count);
            EmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
            yield break;
        }
        GlobalFunc.Log("too much players");
    }

    /// <summary>
    /// Guild boss entry: the dancer goes to row 1 slot 0 with its trail/body effect, and the boss
    /// goes to row 1 slot 1 with no effect. The camera is always set for two players.
    /// </summary>
    public IEnumerator PlayerEnterGuildBossStage()
    {
        GamePlayer dancePlayer = GBossStageLogic.Instance.DancePlayer.Player;
        if (dancePlayer != null)
        {
            Transform desTransform = this.StandPlayerPosition[1].m_PlayerPosition[0];
            dancePlayer.transform.position = desTransform.position;
            dancePlayer.transform.rotation = desTransform.rotation;

            IEnumerator itor = dancePlayer.AddTrailAndBodyEffect(null, null);
            while (itor.MoveNext())
                yield return null;
        }
        else
        {
            GlobalFunc.LogError("GBossStageLogic.Instance.DancePlayer.Player is null");
        }

        GamePlayer bossPlayer = GBossStageLogic.Instance.BossPlayer;
        if (bossPlayer != null)
        {
            Transform desTransform = this.StandPlayerPosition[1].m_PlayerPosition[1];
            bossPlayer.transform.position = desTransform.position;
            bossPlayer.transform.rotation = desTransform.rotation;
        }
        else
        {
            GlobalFunc.LogError("GBossStageLogic.Instance.BossPlayer is null");
        }

        m_SceneCamera.ChangeState(GetCameraStateBySettingsData(), 2);
        EmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
    }

    /// <summary>
    /// Drama stage entry. Same layout as the guild boss stage, but the drama boss also runs its
    /// trail/body effect before the camera is set for two players.
    /// </summary>
    public IEnumerator PlayerEnterDramaStage()
    {
        GamePlayer dancePlayer = DramaStageLogic.Instance.DancePlayer.Player;
        if (dancePlayer != null)
        {
            Transform desTransform = this.StandPlayerPosition[1].m_PlayerPosition[0];
            dancePlayer.transform.position = desTransform.position;
            dancePlayer.transform.rotation = desTransform.rotation;

            IEnumerator itor = dancePlayer.AddTrailAndBodyEffect(null, null);
            while (itor.MoveNext())
                yield return null;
        }
        else
        {
            GlobalFunc.LogError("DramaStageLogic.Instance.DancePlayer.Player is null");
        }

        GamePlayer bossPlayer = DramaStageLogic.Instance.DramaBossPlayer;
        if (bossPlayer != null)
        {
            Transform desTransform = this.StandPlayerPosition[1].m_PlayerPosition[1];
            bossPlayer.transform.position = desTransform.position;
            bossPlayer.transform.rotation = desTransform.rotation;

            IEnumerator itor = bossPlayer.AddTrailAndBodyEffect(null, null);
            while (itor.MoveNext())
                yield return null;
        }
        else
        {
            GlobalFunc.LogError("DramaStageLogic.Instance.DramaBossPlayer is null");
        }

        m_SceneCamera.ChangeState(GetCameraStateBySettingsData(), 2);
        EmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
    }

    /// <summary>
    /// Manual stage entry: only the dancer is placed, at row 1 slot 0, and the camera is set for
    /// one player.
    /// </summary>
    public IEnumerator PlayerEnterManualStage()
    {
        GamePlayer dancePlayer = ManualStageLogic.Instance.DancePlayer.Player;
        if (dancePlayer != null)
        {
            Transform desTransform = StandPlayerPosition[1].m_PlayerPosition[0];
            dancePlayer.transform.position = desTransform.position;
            dancePlayer.transform.rotation = desTransform.rotation;

            IEnumerator itor = dancePlayer.AddTrailAndBodyEffect(null, null);
            while (itor.MoveNext())
                yield return null;
        }
        else
        {
            GlobalFunc.LogError("ManualStageLogic.Instance.DancePlayer.Player is null");
        }

        m_SceneCamera.ChangeState(GetCameraStateBySettingsData(), 1);
        EmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
    }

    /// <summary>
    /// true removes the Scene layer from the scene camera's target camera, leaving only characters
    /// visible; false shows it again. Without a scene camera this does nothing.
    /// </summary>
    public void EmptyScene(bool bEmpty)
    {
        if (m_SceneCamera != null)
        {
            GlobalFunc.ChangeMask(m_SceneCamera.TargetCamera, new EGameLayer[] { EGameLayer.Scene }, !bEmpty);
        }
    }

    /// <summary>
    /// Passes the offset to the GVG camera and returns its result unchanged.
    /// </summary>
    public int MoveGVGCamera(float moveValue)
    {
        return m_GVGCamera.Move(moveValue);
    }

    /// <summary>
    /// SetActive is called only when the state actually changes. The index must be valid for
    /// m_GVGSuccessEffect.
    /// </summary>
    public void SetGVGSuccessEffect(int index, bool isPlay)
    {
        if(m_GVGSuccessEffect[index].activeSelf != isPlay)
        {
             m_GVGSuccessEffect[index].SetActive(isPlay);
        }
    }

    public void SetGVGBattleEffect(int index, bool isPlay)
    {
        if(m_GVGBattleEffect[index].activeSelf != isPlay)
        {
            m_GVGBattleEffect[index].SetActive(isPlay);
        }
    }

    /// <summary>
    /// isFix forces FixedPerspective. The player count still comes from the unfixed state: the love
    /// team count in lover mode, the number of dancers otherwise.
    /// </summary>
    public void FixCamera(bool isFix)
    {
        if (m_SceneCamera != null)
        {
            ESceneCameraState camState = WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM ?
                ESceneCameraState.TrueLove : ESceneCameraState.Perspective;
            int playerCount = camState == ESceneCameraState.TrueLove ?
                WaitRoomLogic.waitRoomlogic.LoveTeamCount : WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer).Count;
            camState = isFix ? ESceneCameraState.FixedPerspective : camState;
            m_SceneCamera.ChangeState(camState, playerCount);
        }
    }

    /************************************************************************/
    /*                      牵手模式中的心形状排列                            */
    /*                                                                      */
    /************************************************************************/
    public bool HeartVisible()
    {
        // No heart manager means no hearts, so this reports false.
        if (null == m_TitleHeartManger)
            return false;

        return m_TitleHeartManger.HeartVisible();
    }

    /// <summary>
    /// Each heart wrapper passes the call on to TitleHeartManager and does nothing when the
    /// component is missing.
    /// </summary>
    public void SetLoveHearPesent(int pesent, ulong playerId)
    {
        if(null != m_TitleHeartManger)
            m_TitleHeartManger.SetLoveHearPesent(pesent, playerId);
    }

    public void InitHeart()
    {
        if(null != m_TitleHeartManger)
            m_TitleHeartManger.InitHeart();
    }

    public void HideAllHeart()
    {
        if (null != m_TitleHeartManger)
            m_TitleHeartManger.HideAllHeart();
    }

    public void HideHeart(ELoveTeamType type)
    {
        if (null != m_TitleHeartManger)
            m_TitleHeartManger.HideHeart(type);
    }

    void SetHearSpecial(ELoveTeamType type)
    {
        if (null != m_TitleHeartManger)
            m_TitleHeartManger.SetHearSpecial(type);
    }

    /// <summary>
    /// Runs only when both love teams exist. The leading team moves to the forward row 2, and a tie
    /// counts as an angel lead. For example, angel 300 against demon 250 puts the angel pair on row
    /// 2 slots 0 and 1, and the demons on row 1 slots 2 and 3. The dictionary must contain both
    /// Angel and Demon keys.
    /// </summary>
    void LoveTeamSoreChanged(Dictionary<ELoveTeamType, int> teamMarks)
    {
        if (WaitRoomLogic.waitRoomlogic.AngelTeam != null && WaitRoomLogic.waitRoomlogic.DemonTeam != null)
        {
            if (teamMarks[ELoveTeamType.Angel] >= teamMarks[ELoveTeamType.Demon])
            {
                this.m_EngelLeft = this.m_LoveStandPosition[2].m_PlayerPosition[0];
                this.m_EngelRight = this.m_LoveStandPosition[2].m_PlayerPosition[1];
                this.m_DemonLeft = this.m_LoveStandPosition[1].m_PlayerPosition[2];
                this.m_DemonRight = this.m_LoveStandPosition[1].m_PlayerPosition[3];

                m_EngelTrans = m_TrueLovePosition[2].m_PlayerPosition[0];
                m_DemonTrans = m_TrueLovePosition[1].m_PlayerPosition[1];
            }
            else
            {
                this.m_EngelLeft = this.m_LoveStandPosition[1].m_PlayerPosition[0];
                this.m_EngelRight = this.m_LoveStandPosition[1].m_PlayerPosition[1];
                this.m_DemonLeft = this.m_LoveStandPosition[2].m_PlayerPosition[2];
                this.m_DemonRight = this.m_LoveStandPosition[2].m_PlayerPosition[3];

                m_EngelTrans = m_TrueLovePosition[1].m_PlayerPosition[0];
                m_DemonTrans = m_TrueLovePosition[2].m_PlayerPosition[1];
            }

            Dictionary<ulong, GamePlayer> dictDancer = new Dictionary<ulong, GamePlayer>();
            List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            for (int i = 0; i < dancerList.Count; i++)
            {
                dictDancer.Add(dancerList[i].PlayerInfo.playerId, dancerList[i].PlayerBody);
            }

            foreach (var pair in dictDancer)
            {
                GamePlayer player = pair.Value;
                ulong playerId = pair.Key;

                Transform tran = null;
                if (WaitRoomLogic.waitRoomlogic.AngelTeam.Contains(playerId))
                {
                    if (playerId == WaitRoomLogic.waitRoomlogic.AngelTeam.Left)
                    {
                        tran = m_EngelLeft;
                    }
                    else
                    {
                        tran = m_EngelRight;
                    }
                }
                else if (WaitRoomLogic.waitRoomlogic.DemonTeam.Contains(playerId))
                {
                    if (playerId == WaitRoomLogic.waitRoomlogic.DemonTeam.Left)
                    {
                        tran = m_DemonLeft;
                    }
                    else
                    {
                        tran = m_DemonRight;
                    }
                }

                // Only players who actually change spot are tweened. Running tweens are stopped
                // first, and the trail is hidden until the 0.8 s spring move finishes.
                if (null != tran && player.transform.position != tran.position)
                {
                    player.ShowEffectTrail(false);
                    TweenPosition.Deactive(player.gameObject);
                    TweenRotation.Deactive(player.gameObject);

                    TweenPosition.Tween(player.gameObject, tran.position, false, EaseType.Spring, LoopType.None, 0.8f, () =>
                    {
                        player.ShowEffectTrail(true);
                    });
                    TweenRotation.Tween(player.gameObject, tran.rotation.eulerAngles, false, EaseType.Linear, LoopType.None, 0.8f);

                    player.transform.position = tran.position;
                    player.transform.rotation = tran.rotation;
                }
            }
        }
    }

    /// <summary>
    /// Places team dancers by result. On a tie winTeam stays None, so every dancer uses their start
    /// slot. teamMarks must contain Team1 and Team2, and playerMarks entries for ids that are not
    /// dancers are skipped.
    /// </summary>
    void TeamScoreChanged(Dictionary<TeamId, int> teamMarks, List<SyncRoundMarkNtf> playerMarks)
    {
        // get the players
        Dictionary<ulong, GamePlayer> dictDancer = new Dictionary<ulong, GamePlayer>();
        List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        for (int i = 0; i < dancerList.Count; i++)
        {
            dictDancer.Add(dancerList[i].PlayerInfo.playerId,dancerList[i].PlayerBody);
        }

        TeamId winTeam = TeamId.None;
        if (teamMarks[TeamId.Team1] != teamMarks[TeamId.Team2])
        {
            winTeam = teamMarks[TeamId.Team1] > teamMarks[TeamId.Team2] ? TeamId.Team1 : TeamId.Team2;
        }

        int blueWinIndex = 0;
        int blueOriIndex = 0;
        int redOriIndex = 0;
        for (int i = 0; i < playerMarks.Count;i++ )
        {
            if (!dictDancer.ContainsKey(playerMarks[i].id))
                continue;

            TeamId teamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(playerMarks[i].id);
            GamePlayer player = dictDancer[playerMarks[i].id];
            Transform desTransform = null;

            // Dancers of the winning team take win slots in playerMarks order. All others take
            // their team's start slots, using separate counters per team.
            if (teamId == winTeam)
            {
                if (teamId == TeamId.Team1 && blueWinIndex < m_BlueTeamWinTrans.Count)
                {
                    desTransform = m_BlueTeamWinTrans[blueWinIndex];
                    blueWinIndex++;
                }
                else if (teamId == TeamId.Team2 && blueWinIndex < m_RedTeamWinTrans.Count)
                {
                    desTransform = m_RedTeamWinTrans[blueWinIndex];
                    blueWinIndex++;
                }
            }
            else
            {
                if (teamId == TeamId.Team1 && blueOriIndex < m_BlueTeamOriTrans.Count)
                {
                    desTransform = m_BlueTeamOriTrans[blueOriIndex];
                    blueOriIndex++;
                }
                else if (teamId == TeamId.Team2 && redOriIndex < m_RedTeamOriTrans.Count)
                {
                    desTransform = m_RedTeamOriTrans[redOriIndex];
                    redOriIndex++;
                }
            }

            if (null != desTransform && player.transform.position != desTransform.position)
            {
                player.ShowEffectTrail(false);
                TweenPosition.Deactive(player.gameObject);
                TweenRotation.Deactive(player.gameObject);

                TweenPosition.Tween(player.gameObject, desTransform.position, false, EaseType.Spring, LoopType.None, 0.8f, () =>
                {
                    player.ShowEffectTrail(true);
                });
                TweenRotation.Tween(player.gameObject, desTransform.rotation.eulerAngles, false, EaseType.Linear, LoopType.None, 0.8f);

                player.transform.position = desTransform.position;
                player.transform.rotation = desTransform.rotation;
            }
        }

        m_SceneCamera.ChangeState(GetCameraStateBySettingsData(), dictDancer.Count);
    }

    /// <summary>
    /// Re-ranks solo dancers. The order of ntfList is the rank, and only ids that are current
    /// dancers take slots, so rankIndex counts placed dancers, not list entries. With 3 dancers the
    /// layout row is StandPlayerPosition[2], and the first dancer listed takes slot 0.
    /// </summary>
    void PlayerScoreChanged(List<SyncRoundMarkNtf> ntfList)
    {
        if (null == ntfList) 
        {
            GlobalFunc.LogError("player score changed param (ntfList) is null");
            return;
        }
        // get the players
        Dictionary<ulong, GamePlayer> dictDancer = new Dictionary<ulong, GamePlayer>();
        List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        if (null == dancerList || dancerList.Count <= 0)
        {
            GlobalFunc.LogError("there is no dancer in room");
            return;
        }

        for (int i = 0; i < dancerList.Count; i++)
        {
            dictDancer.Add(dancerList[i].PlayerInfo.playerId,dancerList[i].PlayerBody);
        }

        int rankIndex = 0;
        for (int i = 0; i < ntfList.Count; i++)
        {
            if (dictDancer.ContainsKey(ntfList[i].id))
            {
                GamePlayer player = dictDancer[ntfList[i].id];

                if (null == player)
                {
                    GlobalFunc.LogError("dictDancer[ntfList[i].id] is null");
                    return;
                }

                if (m_Effect != null)
                {
                    // m_Effect follows the player in the first notification entry, but only when
                    // that entry is a current dancer. It is parented to the player's PlayerToZ
                    // pivot at local zero.
                    if (i == 0 && m_Effect.transform.parent != player.RolePivot.PlayerToZ)
                    {
                        m_Effect.transform.SetParent(player.RolePivot.PlayerToZ);
                        m_Effect.transform.localPosition = Vector3.zero;
                    }
                }

                // Stops with an error if there is no layout row for this dancer count, or the row
                // has too few slots. Players handled before this point keep their new spots.
                if (dictDancer.Count-1 >= StandPlayerPosition.Length || dictDancer.Count-1 < 0 || rankIndex >= StandPlayerPosition[dictDancer.Count-1].m_PlayerPosition.Length)
                {
                    GlobalFunc.LogError(string.Format("StandPlayerPosition[{0} - 1].m_PlayerPosition[{1}]", dictDancer.Count, rankIndex));
                    return;
                }

                Transform desTransform = this.StandPlayerPosition[dictDancer.Count-1].m_PlayerPosition[rankIndex];

                if (player.transform.position != desTransform.position)
                {
                    player.ShowEffectTrail(false);
                    TweenPosition.Deactive(player.gameObject);
                    TweenRotation.Deactive(player.gameObject);

                    TweenPosition.Tween(player.gameObject, desTransform.position, false, EaseType.Spring, LoopType.None, 0.8f, () =>
                    {
                        player.ShowEffectTrail(true);
                    });
                    TweenRotation.Tween(player.gameObject, desTransform.rotation.eulerAngles, false, EaseType.Linear, LoopType.None, 0.8f);

                    player.transform.position = desTransform.position;
                    player.transform.rotation = desTransform.rotation;
                }

                rankIndex++;
            }
        }

        m_SceneCamera.ChangeState(GetCameraStateBySettingsData(), dictDancer.Count);
    }

    /// <summary>
    /// Depth -1 draws the scene camera before the UI camera, so the UI shows on top.
    /// </summary>
    void ShowUIHideSceneUI()
    {
        if (m_CurSceneCamera != null)
        {
            m_CurSceneCamera.depth = -1;
        }
        else
        {
            GlobalFunc.LogError("current scene camera is missing");
        }
    }

    /// <summary>
    /// Unity draws cameras with higher depth later. One above the UI camera puts the scene camera
    /// on top: a UI depth of 5 gives 6.
    /// </summary>
    void HideUIShowSceneUI()
    {
        if (m_CurSceneCamera != null && UIManager.GetUICamera() != null)
        {
            float _NewDepth = UIManager.GetUICamera().depth + 1;
            m_CurSceneCamera.depth = _NewDepth;
        }
        else
        {
            GlobalFunc.LogError("current scenecamera or uicamera is missing");
        }


    }

    /// <summary>
    /// A host scene-info notice can change the background, so the screen image is checked again.
    /// </summary>
    void OnHandleHostDanceSceneInfoNtf()
    {
        ScreenChangeFuc();
    }

    /// <summary>
    /// The fixed-perspective setting takes priority. Without it, lover mode gives TrueLove and
    /// every other mode gives Perspective.
    /// </summary>
    private ESceneCameraState GetCameraStateBySettingsData()
    {
        ESceneCameraState state = WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM ?
            ESceneCameraState.TrueLove : ESceneCameraState.Perspective;
        state = PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.DancePerspective) ?
            ESceneCameraState.FixedPerspective : state;

        return state;
    }

    /***********************配置文件相关配置***************************/
    private AtlasLoader m_AtlasLoader = null;

    /// <summary>
    /// Null until LoadImageAltas finds a config for the current mode, and null again after
    /// OnDisable.
    /// </summary>
    public AtlasLoader AtlasLoader
    {
        get
        {
            return this.m_AtlasLoader;
        }
    }

    /// <summary>
    /// Always returns true.
    /// </summary>
    public bool IsChangeImage()
    {
        return true;
    }
    
    /// <summary>
    /// Finds the current dance mode from the location's own logic singleton. It then looks up the
    /// main player's icon config for that mode and loads the atlas named in the config's value.
    /// Locations without a mode, and modes without a case below, load nothing.
    /// </summary>
    private void LoadImageAltas()
    {
        EDanceMode danceMode = EDanceMode.None;
        switch (GlobalDefine.s_CurPlayerLocation)
        {
            case EPlayerLocation.DANCESCENE:
                {
                    danceMode = WaitRoomLogic.waitRoomlogic.BriefInfo.info.mode;
                }
                break;
            case EPlayerLocation.DRAMASTAGE:
                {
                    StaticData.DramaStageEntry entry = DramaLogic.Instance.GetStageEntryByStageId(DramaStageLogic.Instance.mCurDramaStageId);
                    if (entry != null)
                    {
                        danceMode = (EDanceMode)entry.DanceMode;
                    }
                }
                break;
            case EPlayerLocation.GBSCENE:
                {
                    danceMode = GuildBattleLogic.Instance.CurrentDanceMode;
                }
                break;
            case EPlayerLocation.GUILDBOSSSTAGE:
                {
                    danceMode = GBossStageLogic.Instance.SceneBriefInfo.mode;
                }
                break;
            case EPlayerLocation.MANUALSTAGE:
                {
                    danceMode = ManualStageLogic.Instance.SceneBriefInfo.mode;
                }
                break;
            default:
                {
                   
                }
                break;
        }

		//not in dancescence, return.
		if (danceMode == EDanceMode.None)
			return;

        StaticData.TradEquipModifyConf cfg = null;
        // Each case pairs the modify type for the mode's icon with the main player's stored choice
        // for that same mode.
        switch (danceMode)
		{
            case EDanceMode.Audition:
                {
                    cfg = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType((int)StaticData.ETradEquipModifyType.Audition_Dance_Mode_Icon, GamePlayer.MainPlayer.PlayerAttr.AttrData.ModifyAuditionDanceModeIcon);
                }
                break;

            case EDanceMode.AuditionReverse:
                {
                    cfg = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType((int)StaticData.ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon, GamePlayer.MainPlayer.PlayerAttr.AttrData.ModifyAuditionReverseDanceModeIcon);
                }
                break;

            case EDanceMode.Beatup:
                {
                    cfg = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType((int)StaticData.ETradEquipModifyType.Beatup_Dance_Mode_Icon, GamePlayer.MainPlayer.PlayerAttr.AttrData.ModifyBeatupDanceModeIcon);
                }
                break;

            case EDanceMode.Bubble:
                {
                    cfg = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType((int)StaticData.ETradEquipModifyType.Bubble_Dance_Mode_Icon, GamePlayer.MainPlayer.PlayerAttr.AttrData.ModifyBubbleDanceModeIcon);
                }
                break;

            case EDanceMode.Karaoke:
                {
                    cfg = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType((int)StaticData.ETradEquipModifyType.Karaoke_Dance_Mode_Icon, GamePlayer.MainPlayer.PlayerAttr.AttrData.ModifyKaraokeDanceModeIcon);
                }
                break;
        }

        if (cfg != null && !string.IsNullOrEmpty(cfg.ResValue))
        {
            // ResValue is a comma-separated list and its third field is the atlas name. For a
            // value "a,b,c" the atlas "c" is loaded; with fewer than three fields nothing is
            // loaded.
            string[] strValue = cfg.ResValue.Split(',');
            if (strValue.Length >= 3)
            {
                m_AtlasLoader = AtlasLoader.LoadAtlas(strValue[2]);
            }
        }
    }

    /// <summary>
    /// Releases the atlas and clears the field, so a second call or a later reload starts from
    /// null.
    /// </summary>
    private void ReleaseImageAltas()
    {
        if (this.m_AtlasLoader != null)
        {
            this.m_AtlasLoader.ReleaseAtlas();
            this.m_AtlasLoader = null;
        }
    }

    /***********************END OF AREA********************************/
}
