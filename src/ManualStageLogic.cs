/*
 * Runs the client side of a single-player manual stage. Join, music-change, player-state and
 * prepare-start messages update this singleton's SceneBriefInfo and its ManualStagePlayerInfo,
 * which pairs the server player record with a locally created GamePlayer. A prepare-start
 * notification writes MatchLogic's shared match data and the brief, then starts the LoadScene
 * coroutine, which reads that brief to pick the scene and the window. On leaving, the player is
 * either cleared and the stage requested again, or the client returns to the world map through
 * BackToWorld. LoadScene uses the GamePlayer that the join response creates, so the join must be
 * handled first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protocols;

//---------------------------------------------------------------------------------------------
//region 
public class ManualStagePlayerInfo
{
    /// <summary>
    /// Server record for the player on this stage, set from the first entry of the join response's
    /// player list and dropped by ClearAssertData.
    /// </summary>
    private DanceScenePlayerDetailInfo m_PlayerInfo;

    /// <summary>
    /// Local GamePlayer built from the main player's attribute data; it is owned here and destroyed
    /// through GamePlayer.DestoryPlayer when cleared.
    /// </summary>
    private GamePlayer m_GamePlayer;

	/// <summary>
	/// 服务器数据
	/// </summary>
	public DanceScenePlayerDetailInfo PlayerStageInfo
	{
		get { return m_PlayerInfo; }
		set { m_PlayerInfo = value; }
	}

	/// <summary>
	/// 本地数据
	/// </summary>
	public GamePlayer Player
	{
		get { return m_GamePlayer; }
		set { m_GamePlayer = value; }
	}

	/// <summary>
	/// 清理Logic数据
	/// </summary>
	public void ClearAssertData()
	{
		m_PlayerInfo = null;

		// Player is set to null after the destroy, so the property keeps no reference to the
		// destroyed GamePlayer until the next join assigns a new one.
		if (Player != null)
		{
			GamePlayer.DestoryPlayer(Player);
			Player = null;
		}
	}
}
//endregion 
//--------------------------------------------------------------------------------------
public class ManualStageLogic: LogicModule
{
    // 当前修炼界面选择的修炼项目ID
    public int mCurManualQuestId;
    // 继续修炼返回值
    public bool mContinue;
    // 返回值
    public bool m_Return;
    // AgentId
    public long m_AgentId;

    // 音乐场景信息
    public DanceSceneMutableInfo SceneBriefInfo = new Protocols.DanceSceneMutableInfo();
    // 当前登陆的玩家
    public ManualStagePlayerInfo DancePlayer = new ManualStagePlayerInfo();

    // 单例
    private static ManualStageLogic s_ManualStageLogic;

    /// <summary>
    /// Created lazily on first access, so the same instance holds SceneBriefInfo and DancePlayer
    /// through join, load and leave.
    /// </summary>
    public static ManualStageLogic Instance
    {
        get
        {
            if (s_ManualStageLogic == null)
            {
                s_ManualStageLogic = new ManualStageLogic();
            }
            return s_ManualStageLogic;
        }
    }

    /// <summary>
    /// Nothing is registered here; the public OnHandle methods receive typed protocol objects
    /// directly.
    /// </summary>
    public override void RegistLogicMsg()
    {

    }

    /// <summary>
    /// 进入场景
    /// </summary>
    /// <param name="rsp"></param>
    public void OnHandlePlayerJoinSceneRsp(PlayerJoinSceneRsp rsp)
    {
        // Without scene info nothing is initialised and the player location is left unchanged.
        if (rsp.sceneInfo != null)
        {
            InitStageData(rsp);

            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.MANUALSTAGE;
        }
    }

    /// <summary>
    /// 修改音乐
    /// </summary>
    public void OnHandleChangeMusic(PlayerChangeMusicNtf ntf)
    {
        DanceSceneMutableInfo info = ntf.info;

        // The LanbetecCheatControl mode is switched before the brief is copied, in the same order
        // as in InitStageData.
        LanbetecCheatControl.Instance.ChangeMode(info.mode);

        InitSceneBriefInfo(info);
    }

    /// <summary>
    /// 玩家离开场景
    /// </summary>
    /// <param name="leavePlayerId"></param>
    public void OnHandleLeaveScene(ulong leavePlayerId)
    {
        // mContinue chooses between re-entering manual practice and returning to the world. It is
        // reset first, so one set flag produces only one re-enter request.
        if (mContinue)
        {
            mContinue = false;

            // The old GamePlayer is destroyed before the stage is requested again, so the next
            // join response can create a fresh one.
            ClearLogicData();

            ManualLogic.Instance.EnterStageReq(mCurManualQuestId);
        }
        else
        {
            // m_Return is true only when no agent id is set: m_AgentId 0 gives true, and 12 gives
            // false.
            m_Return = m_AgentId == 0;

            FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD, true);

            // Location becomes WORLD right away, before BackToWorld has loaded the map;
            // BackToWorld sets it again when it finishes.
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;

            GameMain.maingame.StartCoroutine(Instance.BackToWorld(EWndID.UI_Manual, null));
        }
    }

    /// <summary>
    /// 玩家状态变更通知
    /// </summary>
    /// <param name="ntf"></param>
    public void OnHandleChangePlayerStateNtf(PlayerChangeStateInSceneNtf ntf)
    {
        if (DancePlayer != null)
        {
            // PlayerStageInfo may still be null if the join response carried no usable player; the
            // notification is then ignored.
            if (DancePlayer.PlayerStageInfo != null && DancePlayer.PlayerStageInfo.playerId == ntf.playerId)
            {
                DancePlayer.PlayerStageInfo.state = ntf.state;
            }
        }
    }

    /// <summary>
    /// 准备开始通知
    /// </summary>
    /// <param name="ntf"></param>
    public void OnHandlePrepareStartNtf(PrepareStartNtf ntf)
    {
        // The music is looked up first, so the waiting-room UI hears of it only when the id exists
        // in the music table.
        RoomMusicInfo newTargetMusicInfo = MusicData.GetMusicInfoByID(ntf.musicId);

        if (newTargetMusicInfo != null)
        {
            MatchLogic.matchlogic.MatchMusicInfo = newTargetMusicInfo;

            Messenger<PrepareStartNtf>.Broadcast("L2U_WaitingRoom_PrepareStartNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        // 音乐信息释放(释放底层三张图片)
        MusicData.RelaseMusicIcon();

        // Stage bytes, mode and random seed are stored on the shared MatchLogic; the mode enum is
        // kept as its int value.
        MatchLogic.matchlogic.MatchStageData = ntf.stage;
        MatchLogic.matchlogic.DanceMode = (int)ntf.mode;
        MatchLogic.matchlogic.SpecialModeRandomSeed = ntf.rand;

        // The brief must be filled before LoadScene starts, because LoadScene reads backgroundId
        // and mode from SceneBriefInfo.
        InitSceneBriefInfo(ntf);

        // 选择音乐与场景
        MatchLogic.matchlogic.MatchMusicInfo = MusicData.GetMusicInfoByID(ntf.musicId);

        // 加载音乐场景
        if (MatchLogic.matchlogic.MatchMusicInfo != null)
        {
            GameMain.maingame.StartCoroutine(LoadScene());

            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.MANUALSTAGE;
        }
        else
        {
            // With an unknown music id no scene is loaded and the location stays as it was.
            GlobalFunc.LogError("music.bytes have not the musicID:" + ntf.musicId);
        }
    }

    /// <summary>
    /// 开始匹配
    /// </summary>
    public void OnHandleStartStageNtf()
    {
        EventManager.BroadcastU2UEvent("U2U_WaitingRoom_StartMatch", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    //----------------------------------------------------------------------------
	#region private method
	/// <summary>
	/// 初始化流程数据
	/// </summary>
	/// <param name="rsp"></param>
	private void InitStageData(PlayerJoinSceneRsp rsp)
	{
		// The brief is expected to be a DanceSceneBriefInfoNtf; its mutable info sets the mode and
		// the stored brief.
		DanceSceneMutableInfo briefInfo = (rsp.sceneInfo.briefInfo as DanceSceneBriefInfoNtf).info;

		LanbetecCheatControl.Instance.ChangeMode(briefInfo.mode);

		InitSceneBriefInfo(briefInfo);
		//玩家列表信息
		List<ScenePlayerDetailInfo>	playerInfoList = rsp.sceneInfo.listPlayerInfo;
	
		if (playerInfoList != null && playerInfoList.Count > 0)
		{
			// Only the first listed player is used. A GamePlayer is created only when that player
			// casts to DanceScenePlayerDetailInfo and carries the main player's RoleId. On a
			// RoleId mismatch the server record stays set but no GamePlayer is created.
			DancePlayer.PlayerStageInfo = playerInfoList[0] as DanceScenePlayerDetailInfo;

			if (DancePlayer.PlayerStageInfo != null)
			{
				if (DancePlayer.PlayerStageInfo.playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
				{
					DancePlayer.Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
				}
				else
				{
					GlobalFunc.LogError("InitStageData()  dancePlayerinfo error  is not MainPlayer");
				}
			}
			else
			{
				GlobalFunc.LogError("InitStageData() convert ScenePlayerDetailInfo to DanceScenePlayerDetailInfo error");
			}
		}
		else
		{
			GlobalFunc.LogError("InitStageData() have not get playerinfo");
		}

	}


    /// <summary>
    /// 初始化场景信息
    /// </summary>
    /// <param name="info"></param>
    private void InitSceneBriefInfo(DanceSceneMutableInfo info)
    {
        // Copies field by field into the existing SceneBriefInfo object, so anything holding that
        // object sees the new values.
        SceneBriefInfo.backgroundId = info.backgroundId;
        SceneBriefInfo.difficulty = info.difficulty;
        SceneBriefInfo.mode = info.mode;
        SceneBriefInfo.musicId = info.musicId;
        SceneBriefInfo.playCheckCode = info.playCheckCode;
        SceneBriefInfo.playWay = info.playWay;
    }

    /// <summary>
    ///  初始化场景信息
    /// </summary>
    private void InitSceneBriefInfo(PrepareStartNtf ntf)
    {
        // Same copy as the other overload, with the notification's differently named fields mapped
        // onto the brief, such as bgId to backgroundId and checkKey to playCheckCode.
        SceneBriefInfo.backgroundId = ntf.bgId;
        SceneBriefInfo.musicId = ntf.musicId;
        SceneBriefInfo.mode = ntf.mode;
        SceneBriefInfo.difficulty = ntf.difficulty;
        SceneBriefInfo.playWay = ntf.playway;
        SceneBriefInfo.playCheckCode = ntf.checkKey;
    }

    #region 加载场景

    /// <summary>
    /// 加载场景
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadScene()
    {
        // Each step below drains a nested enumerator with one MoveNext per frame. Values the
        // nested enumerator yields are discarded, so each of its steps takes exactly one frame.
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        // All UI is destroyed and the waiting-room animations are released before the stage scene
        // loads.
        UIManager.DestroyAllUI();

        AnimationLoader.ReleaseWaitRoomAni();

        // The scene name comes from the backgroundId copied by InitSceneBriefInfo.
        string sceneName = SceneLogic.Instance.GetDanceSceneName(SceneBriefInfo.backgroundId);

        IEnumerator wator = SceneLoader.LoadStageScene(sceneName);

        while (wator.MoveNext())
        {
            yield return null;
        }

        // 创建给定歌曲的背景和谱面
        wator = MatchLogic.matchlogic.PrepareMatchMusic();

        // PrepareMatchMusic loads the MatchMusicInfo set by the prepare-start handler and finishes
        // once the music asset is ready.
        while (wator.MoveNext())
        {
            yield return null;
        }

        // 创建玩家外形
        wator = DancePlayer.Player.CreateBody(EGameLayer.Player_SceneBody, true);

        while (wator.MoveNext())
        {
            yield return null;
        }

        // Camera masks and the enter animation run only when a scene behaviour is current. The
        // scene-body and title layers are passed with true, and the UI-body and UI layers with
        // false.
        if (MSceneBehaviour.Current != null)
        {
            // 修改相机渲染角色图层
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[]{EGameLayer.Player_SceneBody,EGameLayer.Player_Title},true);
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_UIBody, EGameLayer.UI },false);

            wator = MSceneBehaviour.Current.PlayerEnterManualStage();
            while (wator.MoveNext())
            {
                yield return null;
            }
        }

        // The window shown depends on the dance mode stored in the brief.
        EWndID wndId = SceneLogic.Instance.GetModeWndID(SceneBriefInfo.mode);

        wator = UIManager.ShowUIAsync(wndId, null);

        // ShowUIAsync may return null, and then nothing is awaited.
        while (wator != null && wator.MoveNext())
        {
            yield return null;
        }

        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
    }

    #endregion

    /// <summary>
    /// 回到世界
    /// </summary>
    /// <param name="lobbyFlag">UI标识</param>
    /// <returns></returns>
    private IEnumerator BackToWorld(EWndID lobbyFlag, object data)
    {
        // The loading screen stays up while the player is cleared, all UI is destroyed and the
        // world map loads.
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        ClearLogicData();

        UIManager.DestroyAllUI();

        IEnumerator it = SceneLoader.LoadStageScene("NewWorldMap");

        while (it.MoveNext())
        {
            yield return null;
        }

        // Building status is refreshed only when the loaded scene carries a WorldScene component.
        WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();

        if (worldScene != null)
        {
            worldScene.ReFreshBuildingStaus();
        }

        // EWndID.Null skips opening a window; OnHandleLeaveScene passes UI_Manual here.
        if (lobbyFlag != EWndID.Null)
        {
            it = UIManager.ShowUIAsync(lobbyFlag, data);
            while (it.MoveNext())
            {
                yield return null;
            }
        }

        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);

        // Friend location data and the global location are updated only after the world UI is
        // shown and the loading screen is hidden.
        FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD, true);

        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
    }

	/// <summary>
	/// 清理Logic数据
	/// </summary>
	public override void ClearLogicData()
	{
        // Only the player data is cleared; SceneBriefInfo and the flags keep their values.
        if (DancePlayer != null)
        {
            DancePlayer.ClearAssertData();
        }
	}
	#endregion
}
