/*
 * Runs the client side of a guild-boss dance stage: it records the scene and the local dancer when
 * the join response arrives, loads the stage scene with a boss player and the main player, and
 * forwards the challenge result to the UI. GBossStagePlayerInfo pairs the server's record of the
 * stage's one dancer with the GamePlayer that shows it. GBossStageLogic is a lazily created
 * singleton. Only the result notification is registered in RegistLogicMsg; the join, prepare,
 * start, state, music and leave handlers are public methods that other code calls. SceneBriefInfo
 * is filled by the join, prepare and music-change paths, and LoadScene reads its backgroundId and
 * mode.
 */
using Protocols;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the stage's single dancer; GBossStageLogic.DancePlayer is the instance that InitStageData
/// fills.
/// </summary>
public class GBossStagePlayerInfo
{
    private DanceScenePlayerDetailInfo m_PlayerInfo;
    private GamePlayer m_GamePlayer;

    public DanceScenePlayerDetailInfo PlayerStageInfo
    {
        get { return m_PlayerInfo; }
        set { m_PlayerInfo = value; }
    }

    public GamePlayer Player
    {
        get { return m_GamePlayer; }
        set { m_GamePlayer = value; }
    }

    /// <summary>
    /// InitStageData sets Player to GamePlayer.MainPlayer, so calling this after a join passes the
    /// main player to DestoryPlayer.
    /// </summary>
    public void ClearAssertData()
    {
        m_PlayerInfo = null;
        GamePlayer.DestoryPlayer(Player);
    }
}

public class GBossStageLogic : LogicModule
{
    private static GBossStageLogic s_GBossStageLogic = null;
    public DanceSceneMutableInfo SceneBriefInfo = new DanceSceneMutableInfo();
    public GBossStagePlayerInfo DancePlayer = new GBossStagePlayerInfo();

    public StaticData.BossModeDifficultyConf GetBossModeDiffConf
    {
        get { return null; }
    }

    public GamePlayer BossPlayer;
    public int GBossBloodValue { get; set; }
    public int StageId { get; set; }

    /// <summary>
    /// Created on first access and then reused. Its state lasts between stages except for what
    /// ClearLogicData releases.
    /// </summary>
    public static GBossStageLogic Instance
    {
        get
        {
            if (s_GBossStageLogic == null)
            {
                s_GBossStageLogic = new GBossStageLogic();
            }
            return s_GBossStageLogic;
        }
    }

    /// <summary>
    /// Join, prepare, start, state-change, music-change and leave messages do not come through
    /// here; they reach this class through its public OnHandle methods.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_CHALLENGE_RESULT_NTF, OnHandleEndBossStageNtf);
    }

    /// <summary>
    /// Destroys the boss created in LoadScene, and removes the animator controller from the main
    /// player if the main player exists and has a RoleAni.
    /// </summary>
    public override void ClearLogicData()
    {
        if (BossPlayer != null)
        {
            GamePlayer.DestoryPlayer(BossPlayer);
        }

        if (GamePlayer.MainPlayer != null && GamePlayer.MainPlayer.RoleAni != null)
        {
            GamePlayer.MainPlayer.RoleAni.RemoveAnimatorCtrl();
        }
    }

    /// <summary>
    /// A response without sceneInfo is ignored, and in that case the player location is left
    /// unchanged.
    /// </summary>
    public void OnHandlePlayerJoinSceneRsp(PlayerJoinSceneRsp rsp)
    {
        if (rsp.sceneInfo != null)
        {
            InitStageData(rsp);
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.GUILDBOSSSTAGE;
        }
    }

    /// <summary>
    /// The body is cast with "as", so msg may be null if the body has another type. It is broadcast
    /// anyway, and DONT_REQUIRE_LISTENER lets the broadcast go out with no UI listening.
    /// </summary>
    private void OnHandleEndBossStageNtf(Protocol netMsg)
    {
        GuildBossChallengeResultNtf msg = (netMsg.GetBody()) as GuildBossChallengeResultNtf;
        EventManager.BroadcastU2UEvent("L2U_GuildBossChallengeResultNTF", msg, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void InitStageData(PlayerJoinSceneRsp rsp)
    {
        // The brief info must be a DanceSceneBriefInfoNtf; the mode from it is applied before
        // SceneBriefInfo is copied.
        DanceSceneMutableInfo info = (rsp.sceneInfo.briefInfo as DanceSceneBriefInfoNtf).info;

        LanbetecCheatControl.Instance.ChangeMode(info.mode);

        InitSceneBriefInfo(info);

        List<ScenePlayerDetailInfo> list = rsp.sceneInfo.listPlayerInfo;
        // Only the first entry is read, because this stage has one dancer. An empty or null list,
        // a wrong record type, or a dancer who is not the main player is logged, and Player keeps
        // its earlier value.
        if (list != null && list.Count > 0)
        {
            DancePlayer.PlayerStageInfo = list[0] as DanceScenePlayerDetailInfo;
            if (DancePlayer.PlayerStageInfo != null)
            {
                if (DancePlayer.PlayerStageInfo.playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    DancePlayer.Player = GamePlayer.MainPlayer;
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
    /// This overload and the PrepareStartNtf overload copy the same six fields into the existing
    /// SceneBriefInfo object, each from a different message.
    /// </summary>
    private void InitSceneBriefInfo(DanceSceneMutableInfo info)
    {
        this.SceneBriefInfo.backgroundId = info.backgroundId;
        this.SceneBriefInfo.difficulty = info.difficulty;
        this.SceneBriefInfo.mode = info.mode;
        this.SceneBriefInfo.musicId = info.musicId;
        this.SceneBriefInfo.playCheckCode = info.playCheckCode;
        this.SceneBriefInfo.playWay = info.playWay;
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
    /// Relies on the join response having set PlayerStageInfo. The new state is kept only when the
    /// notification is about this stage's dancer.
    /// </summary>
    public void OnHandleChangePlayerStateNtf(PlayerChangeStateInSceneNtf ntf)
    {
        if (DancePlayer.PlayerStageInfo.playerId == ntf.playerId)
        {
            DancePlayer.PlayerStageInfo.state = ntf.state;
        }
    }

    /// <summary>
    /// The first music lookup only decides whether the waiting-room UI receives the notification.
    /// The match stage, mode and random seed are then stored, and SceneBriefInfo is refilled. A
    /// second lookup decides whether the scene loads; if the music id is unknown, only an error is
    /// logged and the location is not changed.
    /// </summary>
    public void OnHandlePrepareStartNtf(PrepareStartNtf ntf)
    {
        RoomMusicInfo info = MusicData.GetMusicInfoByID(ntf.musicId);
        if (info != null)
        {
            MatchLogic.matchlogic.MatchMusicInfo = info;
            Messenger<PrepareStartNtf>.Broadcast("L2U_WaitingRoom_PrepareStartNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        MusicData.RelaseMusicIcon();

        MatchLogic.matchlogic.MatchStageData = ntf.stage;
        MatchLogic.matchlogic.DanceMode = (int)ntf.mode;
        MatchLogic.matchlogic.SpecialModeRandomSeed = ntf.rand;

        InitSceneBriefInfo(ntf);

        MatchLogic.matchlogic.MatchMusicInfo = MusicData.GetMusicInfoByID(ntf.musicId);
        if (MatchLogic.matchlogic.MatchMusicInfo != null)
        {
            GameMain.maingame.StartCoroutine(LoadScene());
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.GUILDBOSSSTAGE;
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

    /// <summary>
    /// Each nested enumerator is advanced one step per frame by MoveNext, then yield return null.
    /// Whatever the inner enumerator yields is thrown away, so this waits on frames and not on the
    /// yielded object.
    /// </summary>
    IEnumerator LoadScene()
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        UIManager.DestroyAllUI();
        AnimationLoader.ReleaseWaitRoomAni();

        string sceneName = SceneLogic.Instance.GetDanceSceneName(SceneBriefInfo.backgroundId);
        IEnumerator itor = SceneLoader.LoadStageScene(sceneName);
        while (itor.MoveNext())
        {
            yield return null;
        }

        itor = MatchLogic.matchlogic.PrepareMatchMusic();
        while (itor.MoveNext())
        {
            yield return null;
        }

        //先创建Boss
        PlayerAttrData attrData = GuildBossLogic.Instance.BossAttrData;
        // The boss is given ulong.MaxValue as its role id, a fixed value that sets it apart from
        // the role id of the main player.
        attrData.SetRoleId(ulong.MaxValue);
        Instance.BossPlayer = GamePlayer.CreatePlayer(attrData, false);
        itor = Instance.BossPlayer.CreateBody(EGameLayer.Player_SceneBody);
        while (itor.MoveNext())
        {
            yield return null;
        }
        //注意后创建主角 因为主角是相机渲染对象
        if (MSceneBehaviour.Current != null)
        {
            // The boss body was created on Player_SceneBody, one of the layers passed with true in
            // the first call. UI-body and UI layers are passed with false.
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_SceneBody, EGameLayer.Player_Title, }, true);
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_UIBody, EGameLayer.UI, }, false);

            itor = MSceneBehaviour.Current.PlayerEnterGuildBossStage();
            while (itor.MoveNext())
            {
                yield return null;
            }
        }

        // The mode window comes from SceneBriefInfo.mode. A null enumerator from ShowUIAsync skips
        // the wait, and the loading screen is still hidden.
        EWndID wndId = SceneLogic.Instance.GetModeWndID(SceneBriefInfo.mode);
        itor = UIManager.ShowUIAsync(wndId);
        while (itor != null && itor.MoveNext())
        {
            yield return null;
        }

        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
    }

    public void OnHandleChangeMusic(PlayerChangeMusicNtf ntf)
    {
        DanceSceneMutableInfo info = ntf.info;

        LanbetecCheatControl.Instance.ChangeMode(info.mode);
        InitSceneBriefInfo(info);
    }

    /// <summary>
    /// Leave notices for any other player are ignored.
    /// </summary>
    public void OnHandleLeaveScene(ulong leavePlayerId)
    {
        if (leavePlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            // Members with a positive DanceGroupId have their stage cleared and request the boss
            // map UI, with a net wait set on its response. Everyone else is sent back to the world
            // scene.
            if (GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId > 0)
            {
                ClearLogicData();

                //请求回到公会副本选择界面
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_RSP);

                GuildBossPlayerOpenBossMapUiReq reg = new GuildBossPlayerOpenBossMapUiReq();
                reg.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
                ClientNet.SendMessage(reg);
            }
            else
            {
                GameMain.maingame.StartCoroutine(GuildBossLogic.Instance.BackToWorld(EWndID.UI_World));
            }
        }
    }
}
