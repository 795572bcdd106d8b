/*
 * Runs one player's drama stage session. Handler calls build the stage player, load the stage
 * scene with an optional boss, and on leaving either restart the same stage or return to the world
 * map. RegistLogicMsg registers nothing, so the public handlers are called directly from outside.
 * OnHandlePlayerJoinSceneRsp must create DancePlayer.Player before OnHandlePrepareStartNtf starts
 * LoadScene, which builds that player's body. mCurDramaStageId is not set here, yet cloth data,
 * the boss lookup, the restart request and the world window parameter all read it.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

public class DramaStageLogic : LogicModule
{
    #region singletone

    private static DramaStageLogic s_DramaStageLogic;

    public static DramaStageLogic Instance
    {
        get
        {
            if (s_DramaStageLogic == null)
                s_DramaStageLogic = new DramaStageLogic();
            return s_DramaStageLogic;
        }
    }

    #endregion

    /// <summary>
    /// Filled field by field by both InitSceneBriefInfo overloads. LoadScene reads backgroundId for
    /// the scene name and mode for the window.
    /// </summary>
    public DanceSceneMutableInfo SceneBriefInfo = new DanceSceneMutableInfo();
    public DramaStagePlayerInfo DancePlayer = new DramaStagePlayerInfo();
	public GamePlayer DramaBossPlayer;
	public int mCurDramaStageId = 0;
	/// <summary>
	/// When true, the next leave requests the same stage again instead of returning to the world.
	/// It resets after one use.
	/// </summary>
	public bool mContinue = false;

    public override void RegistLogicMsg()
    {
    }

    public void OnHandlePlayerJoinSceneRsp(PlayerJoinSceneRsp rsp)
    {
        // A response without sceneInfo is ignored, and the player location is left unchanged.
        if (rsp.sceneInfo != null)
        {
            InitStageData(rsp);
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DRAMASTAGE;
        }
    }

    public void OnHandleChangeMusic(PlayerChangeMusicNtf ntf)
    {
        DanceSceneMutableInfo info = ntf.info;
        LanbetecCheatControl.Instance.ChangeMode(info.mode);
        InitSceneBriefInfo(info);
    }

    public void OnHandleLeaveScene(ulong leavePlayerId)
    {
		if(mContinue)
		{
			// The flag is cleared before the re-entry request, so the following leave goes back to
			// the world unless it is set again.
			mContinue = false;

			ClearLogicData();

			DramaLogic.Instance.EnterStageReq(mCurDramaStageId);
		}
		else
		{
			// The stage id becomes the data passed to the UI_Drama window once the world map is
			// loaded.
			GameMain.maingame.StartCoroutine(Instance.BackToWorld(EWndID.UI_Drama, mCurDramaStageId));
		}
    }

    public void OnHandleChangePlayerStateNtf(PlayerChangeStateInSceneNtf ntf)
    {
        if (DancePlayer != null)
        {
            // Only a notification for the player on stage updates the state; notifications for
            // other ids are ignored.
            if (DancePlayer.PlayerStageInfo.playerId == ntf.playerId)
            {
                DancePlayer.PlayerStageInfo.state = ntf.state;
            }
        }

    }

    public void OnHandlePrepareStartNtf(PrepareStartNtf ntf)
    {
        var musicInfo = MusicData.GetMusicInfoByID(ntf.musicId);
        if (musicInfo != null)
        {
            MatchLogic.matchlogic.MatchMusicInfo = musicInfo;
            // The broadcast happens only when the music id resolves.
            Messenger<PrepareStartNtf>.Broadcast("L2U_WaitingRoom_PrepareStartNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        MusicData.RelaseMusicIcon();
        MatchLogic.matchlogic.MatchStageData = ntf.stage;
        MatchLogic.matchlogic.DanceMode = (int)ntf.mode;
        MatchLogic.matchlogic.SpecialModeRandomSeed = ntf.rand;
        InitSceneBriefInfo(ntf);
        // MatchMusicInfo is assigned again after the icon release, and this second lookup decides
        // whether the scene loads. An unknown music id is only logged.
        MatchLogic.matchlogic.MatchMusicInfo = MusicData.GetMusicInfoByID(ntf.musicId);
        if (MatchLogic.matchlogic.MatchMusicInfo != null)
        {
            GameMain.maingame.StartCoroutine(LoadScene());
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DRAMASTAGE;
        }
        else
        {
            GlobalFunc.LogError("music.bytes have not the musicID:" + ntf.musicId);
        }

    }

    public void OnHandleStartStageNtf()
    {
        EventManager.BroadcastU2UEvent("U2U_WaitingRoom_StartMatch", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void InitStageData(PlayerJoinSceneRsp rsp)
    {
        // briefInfo must be a DanceSceneBriefInfoNtf; with any other type the as cast yields null.
        DanceSceneMutableInfo info = (rsp.sceneInfo.briefInfo as DanceSceneBriefInfoNtf).info;
        LanbetecCheatControl.Instance.ChangeMode(info.mode);
        InitSceneBriefInfo(info);

        List<ScenePlayerDetailInfo> scenePlayerList = rsp.sceneInfo.listPlayerInfo;
        if (scenePlayerList != null && scenePlayerList.Count > 0)
        {
            // Only the first player entry is used, as the stage holds a single player.
            DancePlayer.PlayerStageInfo = scenePlayerList[0] as DanceScenePlayerDetailInfo;
            if (DancePlayer.PlayerStageInfo != null)
            {
                if (DancePlayer.PlayerStageInfo.playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    ESex roleSex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
					// Stage clothing for the role's sex is combined with the main player's
					// non-cloth attributes and role id to build the stage player.
					PlayerAttrData playerExtraAttr = DramaLogic.Instance.GetPlayerClothDataByStageId(mCurDramaStageId, roleSex);

                    Dictionary<string, object> data = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDicWithoutCloth();
                    playerExtraAttr.Merge(data);
                    playerExtraAttr.SetRoleId(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
                    DancePlayer.Player = GamePlayer.CreatePlayer(playerExtraAttr, false);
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
    /// Both overloads write the same six fields, so SceneBriefInfo always reflects the latest join,
    /// music change or prepare message.
    /// </summary>
    private void InitSceneBriefInfo(DanceSceneMutableInfo info)
    {
        SceneBriefInfo.backgroundId = info.backgroundId;
        SceneBriefInfo.difficulty = info.difficulty;
        SceneBriefInfo.mode = info.mode;
        SceneBriefInfo.musicId = info.musicId;
        SceneBriefInfo.playCheckCode = info.playCheckCode;
        SceneBriefInfo.playWay = info.playWay;
    }

    private void InitSceneBriefInfo(PrepareStartNtf ntf)
    {
        SceneBriefInfo.backgroundId = ntf.bgId;
        SceneBriefInfo.musicId = ntf.musicId;
        SceneBriefInfo.mode = ntf.mode;
        SceneBriefInfo.difficulty = ntf.difficulty;
        SceneBriefInfo.playWay = ntf.playway;
        SceneBriefInfo.playCheckCode = ntf.checkKey;
    }

    /// <summary>
    /// Each step is pumped with MoveNext and yields one frame at a time, so the steps run strictly
    /// in order: scene, music, optional boss, player body, cameras, then the mode window. The
    /// loading screen stays up for the whole sequence.
    /// </summary>
    IEnumerator LoadScene()
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        UIManager.DestroyAllUI();
        AnimationLoader.ReleaseWaitRoomAni();

        string sceneName = SceneLogic.Instance.GetDanceSceneName(SceneBriefInfo.backgroundId);
        IEnumerator itor = SceneLoader.LoadStageScene(sceneName);
        while (itor.MoveNext()) yield return null;

        itor = MatchLogic.matchlogic.PrepareMatchMusic();
        while (itor.MoveNext()) yield return null;

		StaticData.DramaStageEntry entry = DramaLogic.Instance.GetStageEntryByStageId(mCurDramaStageId);
		// The boss is skipped when the stage has no entry or the entry's boss has no config.
		if(entry != null)
		{
			StaticData.DramaBossConf conf = DramaLogic.Instance.GetDramaBossConfByBossId(entry.BossID);
			if(conf != null)
			{
				PlayerAttrData data = new PlayerAttrData();
				data.Merge(conf.BossAttr);
				data.Name = conf.BossName;
				DramaBossPlayer = GamePlayer.CreatePlayer(data, false);

				itor = DramaBossPlayer.CreateBody(EGameLayer.Player_SceneBody, true);
				while (itor.MoveNext()) yield return null;
			}
		}

        // DancePlayer.Player must already exist, having been created in InitStageData.
        itor = DancePlayer.Player.CreateBody(EGameLayer.Player_SceneBody, true);
        while (itor.MoveNext()) yield return null;

        if (MSceneBehaviour.Current != null)
        {
            // Cameras show the scene bodies and titles and hide the UI body and UI layers.
            MSceneBehaviour.Current.ChangeCameraMask(
                new EGameLayer[] { EGameLayer.Player_SceneBody, EGameLayer.Player_Title }, true);
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_UIBody, EGameLayer.UI },
                false);

            itor = MSceneBehaviour.Current.PlayerEnterDramaStage();
            while (itor.MoveNext()) yield return null;
        }

        EWndID wndId = SceneLogic.Instance.GetModeWndID(SceneBriefInfo.mode);
        itor = UIManager.ShowUIAsync(wndId);
        // ShowUIAsync may return null, so the loops check before pumping.
        while (itor != null && itor.MoveNext())
        {
            yield return null;
        }
        while (itor != null && itor.MoveNext()) yield return null;
        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
    }

    /// <summary>
    /// UI_NONE skips opening a window; otherwise data is handed to that window.
    /// </summary>
    IEnumerator BackToWorld(EWndID lobbyFlag, object data)
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        // Stage players are destroyed before the world map replaces the scene.
        ClearLogicData();

        UIManager.DestroyAllUI();

        IEnumerator itor = SceneLoader.LoadStageScene("NewWorldMap");
        while (itor.MoveNext()) yield return null;

        WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
        // Buildings refresh only if the loaded scene carries a WorldScene component.
        if (worldScene != null)
        {
            worldScene.ReFreshBuildingStaus();
        }

        if (lobbyFlag != EWndID.UI_NONE)
        {
            itor = UIManager.ShowUIAsync(lobbyFlag, data);
            while (itor.MoveNext()) yield return null;
        }

        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
        // The friend location check runs before the location switches to WORLD.
        FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD,true);
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
    }

    public override void ClearLogicData()
    {
		// The boss is destroyed only if one was created; the stage player's info and body are then
		// released through ClearAssertData.
		if(DramaBossPlayer != null)
		{
			GamePlayer.DestoryPlayer(DramaBossPlayer);
		}
        if (DancePlayer != null)
            DancePlayer.ClearAssertData();
    }
}
