/*
 * Routes scene-related logic events and server messages to the logic object for the player's
 * current place, and sends the matching scene requests. Most handlers cast the protocol body, read
 * the shared global GlobalDefine.s_CurPlayerLocation, and hand the data to WaitRoomLogic,
 * WeddingRoomLogic, PartyLogic or a stage logic, then broadcast a UI event. Request methods fill a
 * protocol object, send it through ClientNet.SendMessage, and often start NetWaitControl waiting
 * on the reply IDs the handlers here consume. InitSceneData must run before the scene lookup
 * methods, because they read only the dictionary it fills from static data.
 */
using UnityEngine;
using Protocols;
using Protocols.Error;
using StaticData;
using System.Collections.Generic;

public class SceneLogic : LogicModule
{
    /// <summary>
    /// Backing field for Instance; it stays null until Instance is first read, and that one object
    /// is returned on every later read.
    /// </summary>
    private static SceneLogic s_Instance;

    /// <summary>
    /// Scene static data keyed by SceneStaticData.Id, filled only by InitSceneData and read by
    /// GetSceneStaticDataByBackgoundId. It is empty until InitSceneData runs, so a lookup made
    /// earlier logs an error and returns null.
    /// </summary>
    private Dictionary<int, SceneStaticData> mDicSceneData = new Dictionary<int, SceneStaticData>();

    public bool m_ChangeRoomName = false;
    public bool m_ChangePassword = false;

    /// <summary>
    /// Private so that the only way to get an instance is the Instance property.
    /// </summary>
    private SceneLogic()
    {
    }

    public static SceneLogic Instance
    {
        get
        {
            // The instance is created on the first read of Instance, not when the type loads.
            if (null == s_Instance)
            {
                s_Instance = new SceneLogic();
            }

            return s_Instance;
        }
    }

    #region override

    /// <summary>
    /// Binds logic-event names to handlers. The event payload is the Protocol object, and each
    /// handler casts its body with "as", so a body of another type arrives as null.
    /// </summary>
    public override void RegisterLogicEvent()
    {
        //注册U3DLogicEvent消息处理函数
        AttachLogicEventProcesser("N2L_PlayerJoinSceneRsp", OnHandlePlayerJoinSceneRsp);
        // Both this event and the player-join reply reach WeddingRoomLogic first; see the handlers
        // for the order of the calls that follow.
        AttachLogicEventProcesser("N2L_PlayerJoinSceneNtf", OnHandleJoinSceneNTFRsp);
        AttachLogicEventProcesser("N2L_PlayerLeaveSceneNtf", OnHandlePlayerLeaveNTF);
        AttachLogicEventProcesser("N2L_PlayerChangeStatusNtf", OnHandleChangeStatusNTF);
        AttachLogicEventProcesser("N2L_ScenePlayerMoveNtf", OnHandlePlayerMoveNTF);
        AttachLogicEventProcesser("N2L_PlayerChangeStateInSceneNtf", OnHandleChangeStateInSceneNtf);
        AttachLogicEventProcesser("N2L_PlayerCreateSceneRsp", OnHandleCreateSceneRsp);
        AttachLogicEventProcesser("N2L_SceneBriefInfoListRsp",OnHandleSceneBriefInfoListRsp);
        AttachLogicEventProcesser("N2L_RequirePwdNtf", OnHandleRequirePwdNtf);
        AttachLogicEventProcesser("N2L_PlayerChangeStatusFailRsp", OnHandlePlayerChangeStatusFailRsp);
        AttachLogicEventProcesser("N2L_PlayerChangeSceneBriefInfoFailRsp", OnHandleChangeSceneBriefInfoFailRsp);
        AttachLogicEventProcesser("N2L_PlayerSwitchLineRsp", OnHandlePlayerSwitchLineRsp);
        AttachLogicEventProcesser("N2L_PlayerStartFailRsp", OnHandlePlayerStartFailRsp);
        AttachLogicEventProcesser("N2L_PlayerChangeStateInSceneFailRsp", OnHandlePlayerChangeStateInSceneFailRsp);
        AttachLogicEventProcesser("N2L_PlayerJoinSceneReqFailRsp", OnHandlePlayerJoinSceneReqFailRsp);
    }

    /// <summary>
    /// Binds server protocol IDs, cast to ushort, to handlers. Unlike the events above, these come
    /// straight from the network message IDs.
    /// </summary>
    public override void RegistLogicMsg()
    {
        //注册服务器消息处理函数
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_INVITE_PLAYER_JOINSCENE_REQ_NTF, OnHandleBeInvitedJoinSceneNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_AGREE_INVITED_JOINSCENE_FAIL_RSP, OnHandleAgreeInvitedJoinSceneFailRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_KICKPLAYER_INSCENE_FAIL_RSP, OnHandleSceneKickPlyayerInsceneFailRSP);

        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_TRY_JOIN_SCENE_RSP, OnHandlePlayerTryJoinSceneRsp);

        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_NTF, OnHandleChangeSceneInfoRSP);

        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_PLAYER_ISKICKED_INSCENE_NTF, OnHandleIsKickedInSceneNTF);

        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_ATTR_CHANGE_NTF, OnHandleSceneAttrChangeNTF);

        // The three music-collection replies are handled here too; they update MusicData whatever
        // the player's location is.
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_MUSIC_GET_COLLECTED_SONG_LIST_RSP, OnHandleGetCollectedSongListRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_MUSIC_COLLECT_SONG_RSP, OnHandleCollectSongRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_MUSIC_UN_COLLECT_SONG_RSP, OnHandleUnCollectSongRsp);

        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SCENE_REFUSE_INVITED_JOINSCENE_REQ_RSP, OnHandleRefuseInvitedJoinSceneReqRsp);

        // Prepare-start, start-stage and change-music notifications use the same routing by
        // location: wait-room places first, then the three stage kinds.
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCESCENE_PREPARE_START_NTF, OnHandlePrepareStartNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCESTAGE_START_STAGE_NTF, OnHandleStartStageNtf);

        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCESCENE_CHANGE_MUSIC_NTF, OnHandleChangeMusic);
    }
    #endregion

    /// <summary>
    /// Rebuilds the lookup from the static data enumerator. Clearing first lets repeated calls
    /// start fresh instead of logging every id as a duplicate.
    /// </summary>
    public void InitSceneData()
    {
        mDicSceneData.Clear();
        foreach (var sceneData in StaticDataVisitor.Instance.GetDataEnumerator<SceneStaticData>())
        {
            // On a duplicate id the first entry is kept. For example, two records with Id 5 store
            // the first one, and the second only logs "double scenetypeId:5".
            if (true == mDicSceneData.ContainsKey(sceneData.Id))
            {
                GlobalFunc.LogError("double scenetypeId:" + sceneData.Id);
                continue;
            }
            mDicSceneData.Add(sceneData.Id, sceneData);
        }
    }

    /// <summary>
    /// DANCESCENE, DANCEWAITROOM and GBSCENE all go to the wait-room logic, and each stage location
    /// goes to its own logic. Any other location drops the notification with no log.
    /// </summary>
    private void OnHandleChangeMusic(Protocol protocol)
    {
        PlayerChangeMusicNtf ntf = protocol.GetBody() as PlayerChangeMusicNtf;
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GBSCENE)
        {
            WaitRoomLogic.waitRoomlogic.OnHandleChangeMusic(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            GBossStageLogic.Instance.OnHandleChangeMusic(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            DramaStageLogic.Instance.OnHandleChangeMusic(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            ManualStageLogic.Instance.OnHandleChangeMusic(ntf);
        }
    }

    //比赛 - 跳入，通知节目准备开始
    private void OnHandlePrepareStartNtf(Protocol protocol)
    {
        // Routed by the same four-way location check as OnHandleChangeMusic, so a location added
        // there must also be added here to get the notification.
        PrepareStartNtf ntf = protocol.GetBody() as PrepareStartNtf;
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GBSCENE)
        {
            WaitRoomLogic.waitRoomlogic.OnHandlePrepareStartNtf(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            GBossStageLogic.Instance.OnHandlePrepareStartNtf(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            DramaStageLogic.Instance.OnHandlePrepareStartNtf(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            ManualStageLogic.Instance.OnHandlePrepareStartNtf(ntf);
        }
    }

    //比赛 - 跳入，离开等待室，直接开始，进入跳舞场景
    private void OnHandleStartStageNtf(Protocol protocol)
    {
        // The body is not read; only the current location decides which logic starts the stage.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GBSCENE)
        {
            WaitRoomLogic.waitRoomlogic.OnHandleStartStageNtf();
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            GBossStageLogic.Instance.OnHandleStartStageNtf();
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            DramaStageLogic.Instance.OnHandleStartStageNtf();
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            ManualStageLogic.Instance.OnHandleStartStageNtf();
        }
    }

    /// <summary>
    /// This location set differs from the music handlers. GBSCENE and the stage locations get
    /// nothing here, while the wedding room, wedding scene and party scene do.
    /// </summary>
    private void OnHandleSceneAttrChangeNTF(Protocol protocol)
    {
        SceneAttrChangeNtf ntf = protocol.GetBody() as SceneAttrChangeNtf;
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
        {
            WaitRoomLogic.waitRoomlogic.OnHandleSceneAttrChangeNTF(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM
            || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGSCENE)
        {
            WeddingRoomLogic.Instance.OnHandleSceneAttrChangeNTF(ntf);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
        {
            PartyLogic.partyLogic.OnHandleSceneAttrChangeNTF(ntf);
        }
    }

    /// <summary>
    /// The full list from the reply replaces the collection info, then the same UI refresh event
    /// used by the collect and uncollect replies is sent. No error code is checked here.
    /// </summary>
    void OnHandleGetCollectedSongListRsp(Protocol protocol)
    {
        GetCollectedSongListRsp rsp = protocol.GetBody() as GetCollectedSongListRsp;

        MusicData.RefreshMusicCollectInfo(rsp.listSong);
        EventManager.BroadcastL2UEvent("L2U_Music_RefreshCollectedSongList", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnHandleCollectSongRsp(Protocol protocol)
    {
        CollectSongRsp rsp = protocol.GetBody() as CollectSongRsp;
        // On success the song id comes from the request echoed in the reply (rsp.req), not from
        // local state. The local collection is changed only after the server confirms.
        if (rsp.error == ErrorID.SUCCESS)
        {
            MusicData.AddMusicCollectInfo(rsp.req.songId);
            EventManager.BroadcastL2UEvent("L2U_Music_RefreshCollectedSongList", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            // The tip text is looked up by the error's enum name, so each ErrorID name needs a
            // matching tips entry.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false));
        }
    }

    void OnHandleUnCollectSongRsp(Protocol protocol)
    {
        UnCollectSongRsp rsp = protocol.GetBody() as UnCollectSongRsp;
        if (rsp.error == ErrorID.SUCCESS)
        {
            MusicData.RemoveMusicCollectInfo(rsp.req.songId);
            EventManager.BroadcastL2UEvent("L2U_Music_RefreshCollectedSongList", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            // Same failure path as the collect reply: the collection is left unchanged and only a
            // tip is shown.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false));
        }
    }

    void OnHandleRefuseInvitedJoinSceneReqRsp(Protocol protocol)
    {
        // The refusal tip appears in every location except DANCESCENE, where the refusal gives no
        // feedback at all.
        if (GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DANCESCENE)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("RefuseJoinScene"), string.Empty, null, false));
        }
    }

    void OnHandleSceneKickPlyayerInsceneFailRSP(Protocol protocol)
    {
        PlayerKickPlayerInSceneFailRsp rsp = protocol.GetBody() as PlayerKickPlayerInSceneFailRsp;
        // A success code in this failure reply shows nothing; only a real error pushes a bubble
        // tip, which does not block the screen the way the OK tips box does.
        if (rsp.errorCode != ErrorID.SUCCESS)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errorCode.ToString()));
        }
    }

    #region  NTF与RSP消息处理
        
    /// <summary>
    /// Routes by the scene type in the reply, not by the current location, since the player may
    /// still be somewhere else when the join result arrives.
    /// </summary>
    void OnHandlePlayerJoinSceneRsp(Protocol protocol)
    {
        PlayerJoinSceneRsp rsp = protocol.GetBody() as PlayerJoinSceneRsp;
        if (null != rsp)
        {
            if (rsp.sceneType == (int)ESceneTypeDef.GuildBossStage)
            {
                GBossStageLogic.Instance.OnHandlePlayerJoinSceneRsp(rsp);
            }
            else if (rsp.sceneType == (int)ESceneTypeDef.DramaStage)
            {
                DramaStageLogic.Instance.OnHandlePlayerJoinSceneRsp(rsp);
            }
            else if (rsp.sceneType == (int)ESceneTypeDef.ManualStage)
            {
                ManualStageLogic.Instance.OnHandlePlayerJoinSceneRsp(rsp);
            }
            else if (rsp.sceneType == (int)ESceneTypeDef.WeddingReception|| rsp.sceneType == (int)ESceneTypeDef.PartyScene)
            {
                PartyLogic.partyLogic.OnHandlePlayerJoinSceneRsp(rsp);
            }
            else
            {
                // Every other scene type, dance rooms included, is passed to both the wedding-room
                // and the wait-room logic, in that order.
                WeddingRoomLogic.Instance.OnHandlePlayerJoinSceneRsp(rsp);
                WaitRoomLogic.waitRoomlogic.OnHandleJoinSceneRsp(rsp);
            }
            // Whatever branch ran, all pending invitation views are closed once a join reply
            // arrives.
            CommonUI.Instance.BeInvitedSceneView.HideAll();
        }
    }

    void OnHandleJoinSceneNTFRsp(Protocol protocol)
    {
        PlayerJoinSceneNtf ntf = protocol.GetBody() as PlayerJoinSceneNtf;
        if (null != ntf)
        {
            // The wedding-room logic gets every join notification, with the scene id, before the
            // location check; the wait-room or party logic is then told depending on the location.
            WeddingRoomLogic.Instance.OnHandleJoinSceneNTFRsp(ntf.sceneId, ntf.playerInfo);
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
            {

                WaitRoomLogic.waitRoomlogic.OnHandleJoinSceneNTFRsp(ntf.playerInfo);
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
            {
                PartyLogic.partyLogic.OnHandleJoinSceneNTFRsp(ntf.sceneId, ntf.playerInfo);
            }
            // The UI broadcast carries the joining player's detail info and is sent in every
            // location, including those with no branch above.
            Messenger<ScenePlayerDetailInfo>.Broadcast("L2U_Scene_PlayerJoinSceneNtf", ntf.playerInfo, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnHandlePlayerLeaveNTF(Protocol protocol)
    {
        PlayerLeaveSceneNtf leaveNtf = protocol.GetBody() as PlayerLeaveSceneNtf;
        // When the main player is the one leaving, the team status title is always hidden. The
        // wedding status title is kept while the wedding-start window is open.
        if(leaveNtf.leavePlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            if (!UIManager.uimanager.IsUIShowing(EWndID.UI_WeddingStart))
            {
                GamePlayer.MainPlayer.RoleTitle.HideWeddingStatusTitle();
            }
            GamePlayer.MainPlayer.RoleTitle.HideTeamStatusTitle();
        }
        
        // 如果正在位置联动，这里让Scene逻辑不处理，等World逻辑处理成功之后进行跳转等操作
        if (null != leaveNtf && !FriendLogic.Instance.LocationLinkData.IsLocationLinking)
        {
            // This branch runs only when no location link is in progress (see the comment above).
            // A guild-boss-stage leave re-enters the guild-battle scene, and a BucketPlus leave
            // does no scene work but still reaches the UI broadcast below.
            if (leaveNtf.leaveSceneType == (int)ESceneTypeDef.GuildBossStage)
            {
                GuildBattleLogic.Instance.EnterGBScene(null);
            }
            else if (leaveNtf.leaveSceneType == (int)ESceneTypeDef.BucketPlus)
            {
            }
            else
            {
                // As with join, the wedding-room logic hears every other leave first with the
                // scene id; the per-location logic runs after it.
                WeddingRoomLogic.Instance.OnHandlePlayerLeaveNTF(leaveNtf.sceneId, leaveNtf.leavePlayerId);
                if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
                {
					// In the dance scene the leave is first sent as a U2U event, whoever left.
					EventManager.BroadcastU2UEvent<ulong>("U2U_DanceScene_PlayerLeave", leaveNtf.leavePlayerId, MessengerMode.DONT_REQUIRE_LISTENER);
                    if (leaveNtf.leaveSceneType == (int)ESceneTypeDef.DanceRoom
                        && GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE 
                        && leaveNtf.leavePlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId 
                        && WaitRoomLogic.waitRoomlogic.MyInfo.IsStatus(EDanceScenePlayerStatus.Dancer))
                    {
                        // This path runs only when the main player leaves a dance room while
                        // marked as a dancer; the wait-room kicked routine handles it instead of
                        // the plain leave. StartCoroutine is a MonoBehaviour method, so
                        // GameMain.maingame hosts it.
                        GameMain.maingame.StartCoroutine(WaitRoomLogic.waitRoomlogic.OnHandlePlayerIsKickedInSceneNtf(leaveNtf.leavePlayerId));
                    }
                    else
                    {
                        // Any other leave in the dance scene, including another player's, only
                        // updates the wait room's player data.
                        WaitRoomLogic.waitRoomlogic.OnHandleLeaveScene(leaveNtf.leavePlayerId);
                    }
                }
                else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
                {
                        WaitRoomLogic.waitRoomlogic.OnHandleLeaveScene(leaveNtf.leavePlayerId);
                }
                else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
                {
                    GBossStageLogic.Instance.OnHandleLeaveScene(leaveNtf.leavePlayerId);
                }
                else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
                {
                    DramaStageLogic.Instance.OnHandleLeaveScene(leaveNtf.leavePlayerId);
                }
                else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
                {
                    ManualStageLogic.Instance.OnHandleLeaveScene(leaveNtf.leavePlayerId);
                }
                else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GBSCENE)
                {
                    // Wait-room assets and data are cleared before re-entering the guild-battle
                    // scene, so the next scene starts without wait-room leftovers. The
                    // GUILDBOSSLOBBY branch below does the same before entering the boss scene.
                    WaitRoomLogic.waitRoomlogic.ClearWaitroomAssetAndData();
                    GuildBattleLogic.Instance.EnterGBScene(null);
                }
                else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSLOBBY)
                {
                    WaitRoomLogic.waitRoomlogic.ClearWaitroomAssetAndData();
                    GuildBossLogic.Instance.StartEnterGBossScene();
                }
                else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
                {
                    PartyLogic.partyLogic.OnHandlePlayerLeaveNTF(leaveNtf.sceneId, leaveNtf.leavePlayerId);
                }
            }
            // The UI leave event is sent on every non-linking path, including BucketPlus and
            // locations with no branch.
            Messenger<ulong>.Broadcast("L2U_Scene_PlayerLeaveSceneNtf", leaveNtf.leavePlayerId, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else if (null != leaveNtf && FriendLogic.Instance.LocationLinkData.IsLocationLinking)
        {
            // While linking, the scene handlers above are skipped and the current location's logic
            // moves the player toward the world. Locations not listed, such as DANCESCENE, do
            // nothing, and no UI leave event is broadcast on this path.
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM)
            {
                WeddingRoomLogic.Instance.LocationLinkToWorld();
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GBSCENE)
            {
                GuildBattleLogic.Instance.LocationLinkToWorld();
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
            {
                WaitRoomLogic.waitRoomlogic.LocationLinkToWorld();
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
            {
                GuildBossLogic.Instance.LocationLinkToWorld();
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
            {
                PartyLogic.partyLogic.LocationLinkToWorld();
            }
        }
    }

    void OnHandleIsKickedInSceneNTF(Protocol protocol)
    {
        PlayerIsKickedInSceneNtf req = protocol.GetBody() as PlayerIsKickedInSceneNtf;
        // Only the main player's own kick matters, and a tip appears only in the wedding scene or
        // dance wait room. Kicks elsewhere, or of other players, change nothing here.
        if(req.kickedPlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGSCENE
                || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("HasBeenOutOfRoom"), string.Empty, null, false));
            }
        }
    }

    private void OnHandleChangeStatusNTF(Protocol protocol)
    {
        PlayerChangeStatusNtf rsp = protocol.GetBody() as PlayerChangeStatusNtf;
        if (null != rsp)
        {
            // Stays 0 when the location is not the wedding room, dance scene, dance wait room or
            // party scene. Otherwise it takes the previous status returned by the location's
            // handler, which goes to the UI with the player id.
            int playerOldStatus = 0;
            if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM)
            {
                playerOldStatus = WeddingRoomLogic.Instance.OnHandleChangeStatusNTF(rsp);
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE
                || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
            {
                playerOldStatus = WaitRoomLogic.waitRoomlogic.OnHandleChangePlayerStatusNtf(rsp);
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
            {
                playerOldStatus = PartyLogic.partyLogic.OnHandleChangeStatusNTF(rsp);
            }
            Messenger<ulong, int>.Broadcast("L2U_Scene_PlayerChangeStatusNtf", rsp.playerId,  playerOldStatus, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnHandleChangeSceneInfoRSP(Protocol protocol)
    {
        PlayerChangeSceneBriefInfoNtf ntf = protocol.GetBody() as PlayerChangeSceneBriefInfoNtf;
        if (null != ntf)
        {
            // In the dance wait room a new name triggers the tip; the name, password and
            // hasPassword flag are then stored on every change.
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
            {
                // The comparison runs before the assignment below; after the assignment the names
                // would always match and the tip would never show.
                if (WaitRoomLogic.waitRoomlogic.BriefInfo.sceneName != ntf.req.sceneName)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("SceneNameChanged", ntf.req.sceneName));
                }
                WaitRoomLogic.waitRoomlogic.BriefInfo.sceneName = ntf.req.sceneName;
                WaitRoomLogic.waitRoomlogic.PassWord = ntf.req.newPwd;
                // hasPassword follows newPwd: null or "" clears it, and any other text, such as
                // "1234", sets it.
                if (string.IsNullOrEmpty(ntf.req.newPwd))
                {
                    WaitRoomLogic.waitRoomlogic.BriefInfo.hasPassword = false;
                }
                else
                {
                    WaitRoomLogic.waitRoomlogic.BriefInfo.hasPassword = true;
                }
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM)
            {
                // In the wedding room the new name is compared for the tip, and the password and
                // flag are stored as in the other branches.
                if (WeddingRoomLogic.Instance.m_WeddingRoomName != ntf.req.sceneName)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("SceneNameChanged", ntf.req.sceneName));
                }
                WeddingRoomLogic.Instance.m_WeddingRoomPassword = ntf.req.newPwd;
                if (string.IsNullOrEmpty(ntf.req.newPwd))
                {
                    WeddingRoomLogic.Instance.m_HasPassword = false;
                }
                else
                {
                    WeddingRoomLogic.Instance.m_HasPassword = true;
                }
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
            {
                // Party scene follows the same compare-then-assign order as the wait room, for the
                // name and the password fields.
                if (PartyLogic.partyLogic.m_RoomName != ntf.req.sceneName)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("SceneNameChanged", ntf.req.sceneName));
                }
                PartyLogic.partyLogic.m_RoomName = ntf.req.sceneName;
                PartyLogic.partyLogic.m_RoomPassword = ntf.req.newPwd;
                if (string.IsNullOrEmpty(ntf.req.newPwd))
                {
                    PartyLogic.partyLogic.m_HasPassword = false;
                }
                else
                {
                    PartyLogic.partyLogic.m_HasPassword = true;
                }
            }
            // The UI receives the new name and password in every location, even where no local
            // state was updated.
            Messenger<string, string>.Broadcast("L2U_Scene_PlayerChangeBriefInfoNtf", ntf.req.sceneName, ntf.req.newPwd, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnHandlePlayerMoveNTF(Protocol protocol)
    {
        ScenePlayerMoveNtf rsp = protocol.GetBody() as ScenePlayerMoveNtf;
        if (null != rsp)
        {
            // Move notifications apply only in the wedding room, wedding scene and party scene;
            // everywhere else they are ignored, with no UI broadcast.
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM
                || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGSCENE)
            {
                WeddingRoomLogic.Instance.OnHandlePlayerMoveNTF(rsp.req, rsp.movePlayerId);
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
            {
                PartyLogic.partyLogic.OnHandlePlayerMoveNTF(rsp.req, rsp.movePlayerId);
            }
        }
    }

    void OnHandleChangeStateInSceneNtf(Protocol protocol)
    {
        PlayerChangeStateInSceneNtf rsp = protocol.GetBody() as PlayerChangeStateInSceneNtf;
        if (null != rsp)
        {
            // State changes go to the wait-room logic in the dance scene or wait room, or to the
            // matching stage logic. The UI broadcast after the routing is sent in every location.
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE
                || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
            {
                WaitRoomLogic.waitRoomlogic.OnHandleChangePlayerStateNtf(rsp);
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
            {
                GBossStageLogic.Instance.OnHandleChangePlayerStateNtf(rsp);
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
            {
                DramaStageLogic.Instance.OnHandleChangePlayerStateNtf(rsp);
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
            {
                ManualStageLogic.Instance.OnHandleChangePlayerStateNtf(rsp);
            }
            Messenger<ulong>.Broadcast("L2U_Scene_PlayerChangeStateInSceneNtf", rsp.playerId, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnHandleCreateSceneRsp(Protocol protocol)
    {
        PlayerCreateSceneRsp rsp = protocol.GetBody() as PlayerCreateSceneRsp;
        if (null != rsp)
        {
            // Only the error code is forwarded; UI listeners decide what success or failure shows.
            Messenger<ErrorID>.Broadcast("L2U_Scene_PlayerCreateRsp", rsp.errorCode, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnHandleSceneBriefInfoListRsp(Protocol protocol)
    {
        SceneBriefInfoListRsp rsp = protocol.GetBody() as SceneBriefInfoListRsp;
        if (null != rsp)
        {
            // The whole reply is forwarded so the UI can read the list and paging itself.
            Messenger<SceneBriefInfoListRsp>.Broadcast("L2U_Scene_BriefInfoListRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnHandlePlayerTryJoinSceneRsp(Protocol protocol)
    {
        PlayerTryJoinSceneRsp rsp = protocol.GetBody() as PlayerTryJoinSceneRsp;
        if (null != rsp)
        {
            // The UI gets the error code first, on success and failure alike.
            Messenger<ErrorID>.Broadcast("L2U_Scene_PlayerTryJoinSceneRsp", rsp.error, MessengerMode.DONT_REQUIRE_LISTENER);

            // A failure shows a tip in every location except the wedding hall.
            if(GlobalDefine.s_CurPlayerLocation != EPlayerLocation.WEDDINGHALL &&
                rsp.error != ErrorID.SUCCESS)
            {
                // 参加Scene失败
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false));
            }

            // A failed try-join from the dance lobby during a location link marks the link's
            // wait-room entry as failed.
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCELOBBY && rsp.error != ErrorID.SUCCESS &&
                FriendLogic.Instance.LocationLinkData.IsLocationLinking)
            {
                FriendLogic.Instance.LocationLinkData.FailEnterWaitRoom();
            }
        }
    }

    void OnHandleRequirePwdNtf(Protocol protocol)
    {
        RequirePwdNtf ntf = protocol.GetBody() as RequirePwdNtf;
        if (null != ntf)
        {
            // The UI gets the notification so it can ask for a password. An active location link
            // is then marked as failed in any location.
            Messenger<RequirePwdNtf>.Broadcast("L2U_Scene_RequirePwdNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
            if (FriendLogic.Instance.LocationLinkData.IsLocationLinking)
            {
                FriendLogic.Instance.LocationLinkData.FailEnterWaitRoom();
            }
        }
    }

    void OnHandlePlayerChangeStatusFailRsp(Protocol protocol)
    {
        PlayerChangeStatusFailRsp rsp = protocol.GetBody() as PlayerChangeStatusFailRsp;
        if (null != rsp&&rsp.error != ErrorID.SUCCESS)
        {
            // These two errors are matched by enum name and only logged; every other error is
            // broadcast to the UI, and a success code does nothing.
            if (ErrorID.StateIsNotValid.ToString() == rsp.error.ToString())
            {
                GlobalFunc.LogError("StateIsNotValid=状态不合法，不能转换");
            }
            else if (ErrorID.SceneIsNotValid.ToString() == rsp.error.ToString())
            {
                GlobalFunc.LogError(SystemTips.GetTipsContent(rsp.error.ToString()));
            }
            else
            {
                Messenger<PlayerChangeStatusFailRsp>.Broadcast("L2U_Scene_PlayerChangeStatusFailRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    void OnHandleChangeSceneBriefInfoFailRsp(Protocol protocol)
    {
        PlayerChangeSceneBriefInfoFailRsp rsp = protocol.GetBody() as PlayerChangeSceneBriefInfoFailRsp;
        if (null != rsp)
        {
            // Forwards only the error; OnHandleChangeSceneBriefInfoFailRsp and the change
            // notification are the two replies PlayerChangeSceneBriefInfoReq waits on.
            Messenger<ErrorID>.Broadcast("L2U_Scene_PlayerChangeBriefInfoFailRsp", rsp.error, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    void OnHandlePlayerSwitchLineRsp(Protocol protocol)
    {
        PlayerSwitchLineRsp rsp = protocol.GetBody() as PlayerSwitchLineRsp;
        if (null != rsp)
        {
            if (rsp.error != ErrorID.SUCCESS)
            {
                // PrivIsNotEnough is shown with the "FriendIsNotOnline" text rather than a tip
                // keyed by its own name; any other error uses its name.
                if (rsp.error == ErrorID.PrivIsNotEnough)
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("FriendIsNotOnline"), string.Empty, null, false));
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false));
                }
                
            }
            else
            {
                // On success the line id comes from the request echoed in the reply.
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(SystemTips.GetTipsContent("Line_Changed", rsp.req.lineId.ToString())));
            }
        }
    }

    void OnHandlePlayerStartFailRsp(Protocol protocol)
    {
        PlayerStartFailRsp rsp = protocol.GetBody() as PlayerStartFailRsp;
        if (null != rsp&&rsp.error != ErrorID.SUCCESS)
        {

            // A start failure is reported as a behaviour event only when that system switch is on
            // and the main player is the wait-room host.
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
            {
                if (WaitRoomLogic.waitRoomlogic.GetHostPlayer().PlayerBody.PlayerAttr.AttrData.RoleId 
                    == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    PlayerBehaviourReportReq tempReq = new PlayerBehaviourReportReq();
                    tempReq.behaviourId = (int)EPlayerBehaviourID.BID_START_GAME_FAIL;
                    tempReq.errorCode = (int)rsp.error;
                    GlobalFunc.SendPlayerBehavious(tempReq);
                }
            }

            // NotAllReady picks its tip from the local dancer count. Zero dancers shows
            // "NotHaveDancer" instead of the server's error.
            if (rsp.error == ErrorID.NotAllReady)
            {
                //不是所有跳手都准备好

                List<WaitRoomPlayerInfo> dancers =  WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
                //房主迁到后转跳手的人没有收到更改广播,这里判断一下是否有跳手玩家
                if (dancers.Count>0)
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ErrorID.NotAllReady.ToString()), string.Empty, null, false));
                    // Both NotAllReady branches return so the general tip at the end is not shown
                    // a second time.
                    return;
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotHaveDancer"), string.Empty, null, false));
                    return;
                }
            }

            // Every other error shows a tip keyed by its enum name.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false));
        }
    }

    void OnHandlePlayerChangeStateInSceneFailRsp(Protocol protocol)
    {
        PlayerChangeStateInSceneFailRsp rsp = protocol.GetBody() as PlayerChangeStateInSceneFailRsp;
        if (null != rsp&&rsp.error != ErrorID.SUCCESS)
        {
            // Same name-based split as the status-change failure, except that other errors here
            // become an OK tips box instead of a UI broadcast.
            if (ErrorID.StateIsNotValid.ToString() == rsp.error.ToString())
            {
                GlobalFunc.LogError("StateIsNotValid=状态不合法，不能转换");
            }
            else if (ErrorID.SceneIsNotValid.ToString() == rsp.error.ToString())
            {
                GlobalFunc.LogError(SystemTips.GetTipsContent(rsp.error.ToString()));
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false));
            }
        }
    }

    private void OnHandlePlayerJoinSceneReqFailRsp(Protocol protocol)
    {
        PlayerJoinSceneReqFailRsp rsp = protocol.GetBody() as PlayerJoinSceneReqFailRsp;
        if (null != rsp)
        {
            // Party-scene join failures go entirely to PartyLogic; the log, the UI broadcast and
            // the link handling below apply only to other scene types.
            if (rsp.req.sceneType == (int)ESceneTypeDef.PartyScene)
            {
                PartyLogic.partyLogic.OnHandlePlayerJoinSceneReqFailRsp(rsp);
            }
            else
            {
                GlobalFunc.LogError("OnHandlePlayerJoinSceneReqFailRsp:" + rsp.errorCode);
                Messenger<PlayerJoinSceneReqFailRsp>.Broadcast("L2U_Scene_JoinSceneFailRsp", rsp, MessengerMode.DONT_REQUIRE_LISTENER);
                // As in the try-join reply, a failure in the dance lobby during a location link
                // ends the link's wait-room entry as failed.
                if (rsp.errorCode != ErrorID.SUCCESS && GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCELOBBY &&
                    FriendLogic.Instance.LocationLinkData.IsLocationLinking)
                {
                    FriendLogic.Instance.LocationLinkData.FailEnterWaitRoom();
                }
            }
        }
    }

    private void OnHandleBeInvitedJoinSceneNtf(Protocol protocol)
    {
        PlayerInvitePlayerJoinSceneReqNtf ntf = protocol.GetBody() as PlayerInvitePlayerJoinSceneReqNtf;
        if (null != ntf)
        {
            // The countdown comes from the server's scene setting, and the raw scene type int is
            // cast to ESceneTypeDef. The pushed view stays until it is dismissed or all are hidden
            // when a join reply arrives.
            BeInvitedViewModel viewmodel = new BeInvitedViewModel()
            {
                InvitorInfo = ntf.inviterInfo,
                SceneId = ntf.targetSceneId,
                SceneName = ntf.targetSceneName,
                SceneNo = ntf.targetSceneIndex,
                SecondsLeft = ServerSetting.SceneSetting.inviteCountDownSeconds,
                SceneType = (ESceneTypeDef)ntf.targetSceneType,
                DanceMode = ntf.targetSceneMode
            };
            CommonUI.Instance.BeInvitedSceneView.Push(viewmodel);
        }
    }

    private void OnHandleAgreeInvitedJoinSceneFailRsp(Protocol protocol)
    {
        PlayerAgreeInvitedJoinSceneFailRsp rsp = protocol.GetBody() as PlayerAgreeInvitedJoinSceneFailRsp;
        if (null != rsp)
        {
            if (rsp.errorCode != ErrorID.SUCCESS)
            {
                // Missing party tickets open the purchase flow for the party creation cost item,
                // and every other error shows a tip. In both cases the UI gets the inviter's id.
                if (rsp.errorCode == ErrorID.Party_Item_Tickts_NotEnough)
                {
                    ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.PartySetting.sandData.CreateCostItemId, null);
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString()), string.Empty, null, false));
                }
                
                EventManager.BroadcastL2UEvent<ulong>("L2U_Scene_PlayerAgreeInvitedJoinSceneFailRsp", rsp.inviterPlayerId, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }
    #endregion

    #region  Request 请求消息

    /// <summary>
    /// abstractType is sent as sceneEntryId and defaults to 0. The wait indicator runs until the
    /// create reply ID arrives.
    /// </summary>
    public void PlayerCreateSceneReq(ESceneTypeDef sceneType, string sceneName, string password, int abstractType = 0)
    {
        PlayerCreateSceneReq req = new PlayerCreateSceneReq();
        req.sceneType = (int)sceneType;
        req.sceneName = sceneName;
        req.password = password;
        req.sceneEntryId = abstractType;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_SCENE_CREATESCENE_RSP);
    }

    /// <summary>
    /// Unlike JoinLobbyReq, this sends a password and a player status, and starts no wait
    /// indicator.
    /// </summary>
    public void PlayerJoinSceneReq(ESceneTypeDef type, int sceneId, string password, int playerStatus)
    {
        PlayerJoinSceneReq req = new PlayerJoinSceneReq();
        req.sceneType = (int)type;
        req.sceneId = sceneId;
        req.password = password;
        req.os = PCommonLogic.CurDeviceOS;
        req.status = playerStatus;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// Leaves password and status at their defaults. With bNeedWait, waiting ends on either the
    /// join reply or the join-fail reply, the two outcomes handled above.
    /// </summary>
    public void JoinLobbyReq(ESceneTypeDef sceneType, bool bNeedWait = false, int sceneId = 0)
    {
        PlayerJoinSceneReq req = new PlayerJoinSceneReq();
        req.sceneType = (int)sceneType;
        req.os = PCommonLogic.CurDeviceOS;
        req.sceneId = sceneId;
        ClientNet.SendMessage(req);

        if (bNeedWait)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SCENE_PLAYER_JOIN_SCENE_RSP, ProtoID.CMD_SCENE_JOINSCENE_REQ_FAIL_RSP }, false);
        }
    }

    /// <summary>
    /// Sends a stage-info request, not a join request. With bNeedWait, it waits on the stage-info
    /// notification.
    /// </summary>
    public void JoinDrama(bool bNeedWait = false)
    {
        PlayerStageInfoReq req = new PlayerStageInfoReq();
        ClientNet.SendMessage(req);

        if (bNeedWait)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_PLAYER_STAGE_INFO_NTF }, false);
        }
    }

    /// <summary>
    /// Starts waiting on four reply IDs, covering success, the password prompt, the try-join result
    /// and join failure, so any of those outcomes can end the wait.
    /// </summary>
    public void PlayerTryJoinSceneReq(int sceneIndex, int status = 0)
    {
        PlayerTryJoinSceneReq req = new PlayerTryJoinSceneReq();
        req.sceneIndex = sceneIndex;
        req.os = PCommonLogic.CurDeviceOS;
        req.status = status;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] {
            ProtoID.CMD_SCENE_TRY_JOIN_SCENE_RSP, ProtoID.CMD_SCENE_PLAYER_JOIN_SCENE_RSP,
            ProtoID.CMD_SCENE_REQUIRE_PWD_NTF, ProtoID.CMD_SCENE_JOINSCENE_REQ_FAIL_RSP}, false);
    }

    /// <summary>
    /// Only the device OS is sent; the server picks the scene, and no wait indicator starts.
    /// </summary>
    public void PlayerQuickJoinSceneReq()
    {
        PlayerQuickJoinSceneReq req = new PlayerQuickJoinSceneReq();
        req.os = PCommonLogic.CurDeviceOS;
        ClientNet.SendMessage(req);
    }

    public void SceneBriefInfoListReq(int curPage, List<SceneListFilterCond> conditionlist)
    {
        SceneBriefInfoListReq req = new SceneBriefInfoListReq();
        req.page = curPage;
        // A null condition list sends the page with no filters instead of failing.
        if (null != conditionlist)
        {
            req.listConds.AddRange(conditionlist);
        }
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// 离开场景请求
    /// </summary>
    public void PlayerLeaveSceneReq(bool leaveLobby)
    {
        PlayerLeaveSceneReq req = new PlayerLeaveSceneReq();
        ClientNet.SendMessage(req);
        // Leaving the lobby sets the location to WORLD at once, without waiting. Otherwise the
        // location is left as is and the client waits for the leave notification that
        // OnHandlePlayerLeaveNTF processes.
        if (leaveLobby)
        {
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
        }
        else
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_SCENE_PLAYER_LEAVESCENE_NTF);
        }
    }

    /// <summary>
    /// The name and password are not stored locally here; OnHandleChangeSceneInfoRSP applies them
    /// when the change notification arrives.
    /// </summary>
    public void PlayerChangeSceneBriefInfoReq(string sceneName, string newPwd)
    {
        PlayerChangeSceneBriefInfoReq req = new PlayerChangeSceneBriefInfoReq();
        req.newPwd = newPwd;
        req.sceneName = sceneName;

        ClientNet.SendMessage(req);

        CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_NTF, ProtoID.CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_FAIL_RSP }, false);
    }

    /// <summary>
    /// The target id may be another player's, so one request can change another player's status.
    /// With needWait, it waits on either the status notification or the fail reply.
    /// </summary>
    public void PlayerChangeStatusReq(ulong roleId, int playerStatus, bool needWait = true)
    {
        PlayerChangeStatusReq req = new PlayerChangeStatusReq();
        req.targetPlayerId = roleId;
        req.status = playerStatus;
        ClientNet.SendMessage(req);
        if (needWait)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SCENE_PLAYER_CHANGE_STATUS_FAIL_RSP, ProtoID.CMD_SCENE_CHANGE_STATUS_NTF }, false);
        }
    }
    // 改变舞场中的状态
    public void PlayerChangeStateInSceneReq(EDanceScenePlayerState playerState)
    {
        // Sends the dance-scene state as its int value with no wait indicator; the result arrives
        // through the state-change notification or its fail reply.
        PlayerChangeStateInSceneReq req = new PlayerChangeStateInSceneReq();
        req.state = (int)playerState;
        ClientNet.SendMessage(req);
    }
    #endregion

    /// <summary>
    /// The id is used directly as the key matching SceneStaticData.Id. A missing key, or any lookup
    /// before InitSceneData, logs the id and returns null.
    /// </summary>
    public SceneStaticData GetSceneStaticDataByBackgoundId(int backgoundId)
    {
        SceneStaticData ssData = null;
        if (mDicSceneData.ContainsKey(backgoundId))
        {
            ssData = mDicSceneData[backgoundId];
        }
        else
        {
            GlobalFunc.LogError("invalid sceneTypeId:" + backgoundId);
        }
        return ssData;
    }

    /// <summary>
    /// 获取舞场场景预制体名称
    /// </summary>
    public string GetDanceSceneName(int backgoundId)
    {
        string danceSceneName = "Basketball"; // 如果数据系错误，显示篮球舞场
        // A null result from the lookup keeps the fallback name above, so callers always get a
        // non-null string.
        SceneStaticData ssData = GetSceneStaticDataByBackgoundId(backgoundId);
        if (null != ssData)
        {
            danceSceneName = ssData.ResName;
        }

        return danceSceneName;
    }


    /// <summary>
    /// Audition and AuditionReverse share one window. An unknown mode logs it and returns
    /// EWndID.None, which callers must handle.
    /// </summary>
    public EWndID GetModeWndID(EDanceMode danceMode)
    {
        EWndID modeWndID = EWndID.None;
        switch (danceMode)
        {
            case EDanceMode.Audition:
            case EDanceMode.AuditionReverse:
                modeWndID = EWndID.UI_AuditionMode;
                break;
            case EDanceMode.Karaoke:
                modeWndID = EWndID.UI_KTVMode;
                break;
            case EDanceMode.Bubble:
                modeWndID = EWndID.UI_BubbleMode;
                break;
            case EDanceMode.Beatup:
                modeWndID = EWndID.UI_BeatupMode;
                break;
            default:
                GlobalFunc.LogError("new DanceMode:" + danceMode);
                break;
        }
        return modeWndID;
    }

}
