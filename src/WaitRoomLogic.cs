/*
 * Keeps the client-side state of a dance waiting room in one lazily created instance: judges,
 * audience, and dancers grouped into per-position teams; open, closed and taken stage positions;
 * team membership; and the lover teams of a match. Server messages registered in RegistLogicMsg,
 * and the public OnHandle methods called from elsewhere, update that state and broadcast named L2U
 * or U2U events for the UI. Scene changes to the waiting room, the dance stage, the lobby and the
 * world run as coroutines on GameMain.maingame. Those coroutines and RemovePlayer share the
 * m_IsCreatingRoom flag: some take it and others only wait until it is false. InitializeWaitRoom
 * has to run before most handlers, because they read m_WaitRoomBriefInfo and the team dictionaries
 * it fills, and ClearLogicData resets most of that state again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protocols;
using Protocols.Error;

/// <summary>
/// 准备大厅逻辑控制。
/// </summary>
public class WaitRoomLogic : LogicModule
{
    #region --Member Data--

    /// <summary>
    /// Backing field for waitRoomlogic, created on the first read of that property.
    /// </summary>
    private static WaitRoomLogic s_WaitRoom;

    /// <summary>
    /// Judges keyed by player id. AddPlayer puts a player into exactly one of the judge dictionary,
    /// the audience dictionary or a dance team, and ChangePlayerStatus keeps that by removing the
    /// entry from all three before adding it back to one.
    /// </summary>
    Dictionary<ulong, WaitRoomPlayerInfo> m_JudgePlayerDic = new Dictionary<ulong, WaitRoomPlayerInfo>();        //裁判的player
    Dictionary<ulong, WaitRoomPlayerInfo> m_AudiancePlayerDic = new Dictionary<ulong, WaitRoomPlayerInfo>();    //观众的player
    /// <summary>
    /// Dance teams keyed by stage position index. InitializeWaitRoom creates keys 0 to
    /// DancerMaxCount - 1, and a dancer is stored in the team whose key equals its position.
    /// </summary>
    Dictionary<int, WaitRoomTeamInfo> m_DanceTeamDic = new Dictionary<int, WaitRoomTeamInfo>();                 //队伍信息
    /// <summary>
    /// Role ids per TeamId, with every enum value except Count as a key. TeamStateNtf replaces a
    /// whole list, and IsTeamReady indexes None, Team1 and Team2 directly, so those keys must exist
    /// first.
    /// </summary>
    Dictionary<TeamId, List<ulong>> m_TeamDic = new Dictionary<TeamId, List<ulong>>();


    /// <summary>
    /// Entry of the local player, set in InitializeWaitRoom when a listed id matches the main
    /// player's role id, and reset to null by ClearLogicData.
    /// </summary>
    WaitRoomPlayerInfo m_MyInfo;
    /// <summary>
    /// Set to true by the kick notification and back to false by EnterLobby(). While it is true, a
    /// lobby-type join response does not start the lobby transition, and LoadScene broadcasts the
    /// start-match event itself.
    /// </summary>
    bool m_IsStandalone;                            //是否被单独踢掉了
    /// <summary>
    /// Lover teams built from PrepareStartNtf in LOVER_TEAM mode. Either one may be null, and
    /// RemovePlayer sets a team to null once its last member leaves.
    /// </summary>
    LoveTeamInfo m_AngelTeam;
    LoveTeamInfo m_DemonTeam;

    /// <summary>
    /// Brief info from the join response. It holds the mutable room info (music, mode, background,
    /// team mode) and the position-state dictionary that ChangeDancePositionState writes.
    /// </summary>
    DanceSceneBriefInfoNtf m_WaitRoomBriefInfo;     //重新进入时的待机房信息
    /// <summary>
    /// Maps each stage position to the role id that last claimed it, with 0 once freed. Handlers
    /// check this before freeing a player's old position, so they never reset a position that
    /// another player has already taken.
    /// </summary>
    Dictionary<int, ulong> m_PlayerPosDic = new Dictionary<int,ulong>();
    /// <summary>
    /// While this is true, RemovePlayer holds leaving players in m_CatchInfo instead of clearing
    /// their assets. Setting it back to false clears them.
    /// </summary>
    bool m_PlayingLoveStep = false;              //true播放情侣模式get,false不播放
    
    /// <summary>
    /// 改变场景或者character
    /// </summary>
    public bool m_ChangeDifficult;
    /// <summary>
    /// These three flags are read only by OnHandleChangeMusic, which sends them as param1 (scene),
    /// param2 (difficulty) and param3 (music) of the one-time behaviour report. Nothing in this
    /// class sets them.
    /// </summary>
    public bool m_ChangeScene;
    public bool m_ChangeMusic;

    /// <summary>
    /// Player-creation coroutines keyed by role id, registered through AddCoroutine.
    /// RemoveCoroutine stops one of them and ClearLogicData stops them all. RebulidPlayer waits
    /// until this dictionary is empty.
    /// </summary>
    Dictionary<ulong, Coroutine> m_DicCoroutine = new Dictionary<ulong, Coroutine>();

    List<WaitRoomPlayerInfo> m_CatchInfo = new List<WaitRoomPlayerInfo>();    //播放情侣动作结束之后存储的角色信息。

    /// <summary>
    /// Backing field of the m_IsCreatingRoom property, which serves as the shared transition flag.
    /// </summary>
    private bool mIsCreatingRoom = false;   //正在创建房间

    //当前玩家邀请的歌曲的排名信息.外层存储的是舞蹈模式，内层存储的是歌曲id和对应的排名信息。
    Dictionary<EDanceMode, Dictionary<int, int>> m_DictRankList = new Dictionary<EDanceMode, Dictionary<int, int>>();

    /// <summary>
    /// Scene id to button-visibility map. It is filled lazily from the server settings in
    /// DanceSceneDic, or replaced by HostDanceSceneInfoNtf.
    /// </summary>
    Dictionary<int, bool> m_DanceSceneDic = new Dictionary<int, bool>();

    bool m_IsAutoCreateRoom = false;//当前的排位赛弹出界面

    /// <summary>
    /// Tickets of running RebulidPlayer coroutines. Each rebuild waits until the list is empty,
    /// takes the next number from m_coroutnieSign and removes that number when it finishes. For
    /// example, the first rebuild gets 1, and a second one waits until 1 is removed and then gets
    /// 2.
    /// </summary>
    List<int> m_coroutineList=new List<int>();
    /// <summary>
    /// Counter for those tickets, reset to 0 by ClearLogicData.
    /// </summary>
    int m_coroutnieSign = 0;
    #endregion

    #region --Property--
    /// <summary>
    /// Creates the instance on the first read and returns the same object on every later read. Code
    /// inside this class reaches its own state both through this property and directly.
    /// </summary>
    public static WaitRoomLogic waitRoomlogic
    {
        get
        {
            if (s_WaitRoom == null)
                s_WaitRoom = new WaitRoomLogic();
            return s_WaitRoom;
        }
    }

    public WaitRoomPlayerInfo MyInfo
    {
        get { return m_MyInfo; }
    }
    /// <summary>
    /// 队伍模式
    /// </summary>
    public EDanceTeamMode TeamMode
    {
        get
        {
            // With no brief info, for example after ClearLogicData, the mode is reported as FREE.
            if (m_WaitRoomBriefInfo != null)
                return m_WaitRoomBriefInfo.info.team_mode;
            return EDanceTeamMode.FREE;
        }
    }
    /// <summary>
    /// 是否是创建了房间
    /// </summary>
    public bool IsStandalone
    {
        get { return m_IsStandalone; }
    }
    /// <summary>
    /// 組隊模式是否所有人都就绪
    /// </summary>
    public bool IsTeamReady
    {
        // True only when no player is left in None, Team1 is not empty, and both teams have the
        // same size. For example, None 0 / Team1 2 / Team2 2 gives true, and None 0 / Team1 2 /
        // Team2 1 gives false.
        get { return m_TeamDic[TeamId.None].Count == 0 && m_TeamDic[TeamId.Team1].Count != 0 && m_TeamDic[TeamId.Team1].Count == m_TeamDic[TeamId.Team2].Count; }
    }
    /// <summary>
    /// 情侣模式是否所有人都就绪。
    /// </summary>
    public bool IsLoveTeamReady
    {
        get
        {
            List<WaitRoomPlayerInfo> dancePlayerList = GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            // Ready only with exactly two or four dancers, meaning one or two full couples. Three
            // dancers give false.
            return dancePlayerList.Count == 2 || dancePlayerList.Count == 4;
        }
    }
    /// <summary>
    /// 全民情侣时 0-2有几个队伍
    /// </summary>
    public int LoveTeamCount
    {
        get
        {
            // Starts at two and subtracts one for each missing team. For example, only an angel
            // team gives 1.
            int teamCount = 2;
            if (m_AngelTeam == null)
                teamCount--;
            if (m_DemonTeam == null)
                teamCount--;
            return teamCount;
        }
    }

    public bool PlayingLoveStep
    {
        get { return m_PlayingLoveStep; }
        set 
        { 
            // Setting this to false ends the love step. Players whose cleanup RemovePlayer
            // postponed into m_CatchInfo get ClearAssertData and the list is emptied. Setting it
            // to true changes nothing else.
            m_PlayingLoveStep = value;
            if (!value)
            {
                //播放情侣动作结束开始清理play信息。
                if (m_CatchInfo.Count > 0)
                {
                    for (int i = 0; i < m_CatchInfo.Count; i++)
                    {
                        m_CatchInfo[i].ClearAssertData();
                    }
                    m_CatchInfo.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Public wrapper over mIsCreatingRoom. LoadScene and EnterWaitingRoom set it while they
    /// rebuild the scene. EnterLobby, RemovePlayer and the kick handler check it before they go on.
    /// </summary>
    public bool m_IsCreatingRoom
    {
        get { return mIsCreatingRoom; }
        set { mIsCreatingRoom = value; }
    }

    public string PassWord
    {
        get;
        set;
    }

    /// <summary>
    /// Id of the background music now playing. OnHandleChangeMusic compares against it, so the same
    /// track is not restarted.
    /// </summary>
    public int MusicID
    {
        get;
        set;
    }

    /// <summary>
    /// 跳舞的场上一共划分了几个位置
    /// </summary>
    public int DancerMaxCount
    {
        // Number of dancer positions. InitializeWaitRoom sets it to 4 before it creates one dance
        // team per position.
        get;
        set;
    }

    public DanceSceneBriefInfoNtf BriefInfo
    {
        get{ return m_WaitRoomBriefInfo;}
    }
    
    public Dictionary<TeamId, List<ulong>> TeamDic
    {
        get { return m_TeamDic; }
    }
    public LoveTeamInfo DemonTeam
    {
        get { return m_DemonTeam; }
    }
    public LoveTeamInfo AngelTeam
    {
        get { return m_AngelTeam; }
    }

    /// <summary>
    /// 更新场景需要显示的按钮
    /// </summary>
    public Dictionary<int, bool> DanceSceneDic
    {
        get
        {
            // An empty or null map is replaced by the server-setting map itself, not by a copy, so
            // later changes to one are seen in the other.
            if (m_DanceSceneDic == null || m_DanceSceneDic.Count == 0)
            {
                m_DanceSceneDic = ServerSetting.SceneSetting.danceSceneMap;
            }
            return m_DanceSceneDic;
        }
    }

    public bool IsAutoCreateRoom
    {
        get { return m_IsAutoCreateRoom; }
        set { m_IsAutoCreateRoom = value; }
    }

    #endregion

    #region --Netmsg Regist--

    /// <summary>
    /// 注册网络协议。
    /// </summary>
    public override void RegistLogicMsg()
    {
        // 监听随机房间可邀请的玩家信息
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SCENE_GET_INVITEE_LIST_RSP, OnHandleGetInviteeListOfRandomRsp);
        // 监听好友房间可邀请的玩家信息
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_FRIEND_GET_INVITEE_LIST_RSP, OnHandleGetInviteeListOfFriendsRsp);
        // 监听舞团房间可邀请的玩家信息
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCEGROUP_GET_INVITEE_LIST_OF_DGMEMBERS_RSP, OnHandleGetInviteeListOfDGRsp);

        //请求队伍内部Dancer快速加入失败后，服务器返回快速加入失败的请求。
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_SCENE_PLAYER_QUICK_JOIN_SCENE_FAIL_RSP, OnHandelQuickJoinSceneFailRsp);

        // 监听舞蹈中心玩家开启某个论下位置号的回包,
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_OPEN_DANCE_POSITION_RSP, OnHandleOpenDancePositionRsp);
        // 监听舞蹈中心玩家关闭某个论下位置号的回包
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_CLOSE_DANCE_POSITION_RSP, OnHandleCloseDancePositionRsp);
        // 监听舞蹈中心某个论下位置号开启的通知
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_OPEN_DANCE_POSITION_NTF, OnHandleOpenDancePositionNtf);
        // 监听舞蹈中心某个论下位置号被关闭的通知
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_CLOSE_DANCE_POSITION_NTF, OnHandleCloseDancePositionNtf);
        //监听获取本地玩家歌曲排名数据的信息
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_GET_MY_SONGSCORE_RANK_LIST_RSP, OnHandleMySongScoreRankListRsp);
        // Hasten notification, sent when players are urged to get ready. Only non-host players
        // react to it.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_HASTEN_TO_READY_NTF, OnHandleDanceRoomHasten);

        //监听获取歌曲冠军头像列表
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_GET_SONGSCORE_RANK_LIST_RSP, OnHandleGetSongListRsp);

        //上报出错
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_REPORT_ROUND_INFO_FAIL_RSP, OnHandleReportRoundInfoFailRsp);
        
        /*
         * Team
         */
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_TeamOperationRsp, OnHandleTeamOperationRsp);
        // Team-mode and position messages. They update m_TeamDic, stage positions and player
        // attributes, then refresh titles and position UI.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_TeamStateNtf, OnHandleTeamStateNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_CHANGE_POSITION_NTF, OnHandleChangePositionNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_CHANGE_ATTR_RSP, OnHandlePlayerChangeAttrRsp);

        /*
         * Information Update
         */
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DANCESCENE_HOST_DANCE_SCENE_INFO_NTF, OnHandleHostDanceSceneInfoNtf);
    }

    /// <summary>
    /// Writes the default scene id into the brief info and replaces the scene-button map, then
    /// tells the UI. BriefInfo must already have been set by a join.
    /// </summary>
    private void OnHandleHostDanceSceneInfoNtf(Protocol netMsg)
    {
        HostDanceSceneInfoNtf ntf = netMsg.GetBody() as HostDanceSceneInfoNtf;
        BriefInfo.info.backgroundId = ntf.defaultChooseSceneId;
        m_DanceSceneDic = ntf.danceSceneDic;
        EventManager.BroadcastL2UEvent("L2U_WaitingRoom_HostDanceSceneInfoNtf", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Applies a confirmed attribute change to the local player's room entry. Only the "Name" key
    /// is copied into the room data; other keys are only logged.
    /// </summary>
    private void OnHandlePlayerChangeAttrRsp(Protocol netMsg)
    {
        PlayerChangeAttrRsp rsp = netMsg.GetBody() as PlayerChangeAttrRsp;
        WaitRoomPlayerInfo playerInfo = GetPlayerById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (playerInfo != null)
        {
            // The changed keys come from the request echoed back in the response, not from a
            // separate result field.
            Dictionary<string, string> attrDict = rsp.req.dictAttrs;
            foreach (var item in attrDict)
            {
                if (item.Key == "Name")
                {
                    playerInfo.PlayerInfo.playerName = item.Value;
                }
                else
                {
                    GlobalFunc.Log("PlayerChangeAttrRsp:"+ item.Key);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes one player's title to show the team it is currently listed in, or TeamId.None if
    /// it is not listed in any.
    /// </summary>
    public void RefreshPlayerTitleByPlayerId(ulong playerId)
    {
        WaitRoomPlayerInfo playerInfo = GetPlayerById(playerId);
        if (playerInfo != null && playerInfo.PlayerBody.RoleTitle != null)
            playerInfo.PlayerBody.RoleTitle.SetTeamStatusTitle(GetTeamIdById(playerId));
    }

    /// <summary>
    /// Refreshes the team titles of all dancers and judges after the team lists change. Audience
    /// titles are not touched.
    /// </summary>
    private void RefreshPlayerTitleByTeam()
    {
        foreach (var item in m_DanceTeamDic.Values)
        {
            List<WaitRoomPlayerInfo> danceInfo = item.GetWholePlayers();
            for (int i = 0; i < danceInfo.Count; i++)
            {
                PlayerTitle playerTitle = danceInfo[i].PlayerBody.RoleTitle;
                if (playerTitle != null)
                {
                    playerTitle.SetTeamStatusTitle(GetTeamIdById(danceInfo[i].PlayerInfo.playerId));
                }
            }
        }

        foreach (var item in m_JudgePlayerDic)
        {
            PlayerTitle playerTitle = item.Value.PlayerBody.RoleTitle;
            if (playerTitle != null)
            {
                playerTitle.SetTeamStatusTitle(GetTeamIdById(item.Key));
            }
        }
    }

    /// <summary>
    /// Moves a dancer to ntf.newPos. The old position is freed only if this player still owns it in
    /// m_PlayerPosDic. The new position is marked Male, Female or None by sex and owned by the role
    /// id, and then the body is moved to the new spot.
    /// </summary>
    private void OnHandleChangePositionNtf(Protocol netMsg)
    {
        ChangeDancePositionNtf ntf = netMsg.GetBody() as ChangeDancePositionNtf;
        if (ntf != null)
        {
            WaitRoomPlayerInfo playerInfo = GetPlayerById(ntf.roleId);
            if (playerInfo != null && playerInfo.IsStatus(EDanceScenePlayerStatus.Dancer))
            {
                // Another player may already have claimed the old position, and resetting it here
                // would wipe out that claim.
                if (m_PlayerPosDic.ContainsKey(playerInfo.PlayerInfo.position) && m_PlayerPosDic[playerInfo.PlayerInfo.position] == ntf.roleId)
                {
                    ChangeDancePositionState(playerInfo.PlayerInfo.position, EPositionState.None, 0);
                }

                // A sex value other than male or female marks the position None but still records
                // this player as its owner.
                EPositionState newState = EPositionState.None;
                if (playerInfo.PlayerInfo.sex == (int)ESex.Male)
                    newState = EPositionState.Male;
                else if (playerInfo.PlayerInfo.sex == (int)ESex.Female)
                    newState = EPositionState.Female;

                ChangeDancePositionState(ntf.newPos, newState, ntf.roleId);

                // The stored position is written only after the state changes, so the ownership
                // check above still reads the old value.
                playerInfo.PlayerInfo.position = ntf.newPos;
                MSceneBehaviour.Current.PlayerInWaitRoomMatchPosition(playerInfo);
                EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
                EventManager.BroadcastL2UEvent<ChangeDancePositionNtf>("L2U_WaitingRoom_ChangeDancePositionNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    /// <summary>
    /// Only failures are shown as a bubble tip; team changes themselves arrive through
    /// TeamStateNtf.
    /// </summary>
    private void OnHandleTeamOperationRsp(Protocol netMsg)
    {
        TeamOperationRsp rsp = netMsg.GetBody() as TeamOperationRsp;
        if (rsp != null && rsp.errCode != ErrorID.Success)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errCode.ToString()));
        }
    }

    private void OnHandleTeamStateNtf(Protocol netMsg)
    {
        TeamStateNtf rsp = netMsg.GetBody() as TeamStateNtf;
        // An unknown team id leaves the lists unchanged, but titles and buttons are refreshed in
        // every case.
        if (rsp != null && m_TeamDic.ContainsKey(rsp.teamId))
        {
            m_TeamDic[rsp.teamId] = rsp.roleIds;
        }

        RefreshPlayerTitleByTeam();
        EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
        EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshTeamBtnStatus", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// The server sends this only when it rejects a round report. The handler logs the song,
    /// difficulty and mode of the current room and changes no state.
    /// </summary>
    void OnHandleReportRoundInfoFailRsp(Protocol netMsg)
    {
        //举报服务器出错时，才会返回这个协议．
        if (waitRoomlogic.m_WaitRoomBriefInfo!=null&&waitRoomlogic.m_WaitRoomBriefInfo.info!=null)
        {
            DanceSceneMutableInfo info = waitRoomlogic.m_WaitRoomBriefInfo.info;
            GlobalFunc.LogError(string.Format("SongName：{0},Difficulty：{1},Mode:{2}, server and client score error！！！！！",
                MusicData.GetMusicNameByID(info.musicId),
                info.difficulty.ToString(),
                info.mode.ToString()));
        }
    }

    /// <summary>
    /// Passes the champion rank list on to the UI unchanged.
    /// </summary>
    void OnHandleGetSongListRsp(Protocol netMsg)
    {
        GetSongScoreRankListRsp msg = netMsg.GetBody() as GetSongScoreRankListRsp;
        EventManager.BroadcastL2UEvent<GetSongScoreRankListRsp>("L2U_WaitingRoom_GetSongScoreRankListRsp", msg, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    void OnHandleMySongScoreRankListRsp(Protocol netMsg)
    {
        GetMySongScoreRankListRsp msg = netMsg.GetBody() as GetMySongScoreRankListRsp;
        if (m_DictRankList != null)
        {
            // Clear empties the old dictionary object before the field is pointed at the one from
            // the message, so anyone still holding the old reference sees it empty.
            m_DictRankList.Clear();
        }

        m_DictRankList = msg.dictRankList;

        EventManager.BroadcastL2UEvent("L2U_WaitingRoom_GetMySongScoreRankListRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Quick-join failures are passed to the UI only when the error is not OK.
    /// </summary>
    void OnHandelQuickJoinSceneFailRsp(Protocol netMsg)
    {
        PlayerQuickJoinSceneFailRsp msg = netMsg.GetBody() as PlayerQuickJoinSceneFailRsp;
        if (msg.error != ErrorID.OK)
            EventManager.BroadcastL2UEvent("L2U_Scene_PlayerQuickJoinSceneFailRsp", msg.error, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// The host is never urged. For non-hosts, the underway state shows the equip tip, matching or
    /// ready shows the busy tip, and any other state shows nothing.
    /// </summary>
    void OnHandleDanceRoomHasten(Protocol netMsg)
    {
        if (!MyInfo.PlayerInfo.bHost)
        {
            if (MyInfo.PlayerInfo.state == (int)ESceneState.ESS_UNDERWAY)
            {
                CommonUI.Instance.UrgedTipsBox.Push(EAnnounceType.WaitRoomHasten, SystemTips.GetTipsContent("WaitRoom_Equip"));
            }
            else if (MyInfo.PlayerInfo.state == (int)ESceneState.ESS_MATCHING || MyInfo.PlayerInfo.state == (int)ESceneState.ESS_READY)
            {
                CommonUI.Instance.UrgedTipsBox.Push(EAnnounceType.WaitRoomHasten, SystemTips.GetTipsContent("WaitRoom_Busy"));
            }
        }
    }

    /// <summary>
    /// 改变歌曲
    /// </summary>
    /// <param name="ntf"></param>
    public void OnHandleChangeMusic(PlayerChangeMusicNtf ntf)
    {
        // Sends the music-choice behaviour report once per role, and only from the host. A
        // PlayerPrefs key made of the role id followed by "SetMusicInfo", for example
        // "1001SetMusicInfo" for role 1001, marks it as sent.
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)
            && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SetMusicInfo")
            && GetHostPlayer().PlayerBody.PlayerAttr.AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = (ushort)EBehavious.MusicAndRoleTypeFromDefult;
            req.errorCode = 0;
            req.param1 = waitRoomlogic.m_ChangeScene ? 1 : 0;
            req.param2 = waitRoomlogic.m_ChangeDifficult ? 1 : 0;
            req.param3 = waitRoomlogic.m_ChangeMusic ? 1 : 0;
            GlobalFunc.SendPlayerBehavious(req);
            //记录上报行为
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SetMusicInfo", (ushort)EBehavious.MusicAndRoleTypeFromDefult);
        }

        DanceSceneMutableInfo info = ntf.info;
        // Music is restarted, and MusicID updated, only when the track really changes and the
        // player is in the waiting room or the dance scene. Elsewhere MusicID keeps its old value,
        // so the change is picked up again next time.
        if(info.musicId != MusicID)
        {
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM ||
                GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
            {
                MusicID = info.musicId;
                BgMusicManager.Instance.PlayBgMusic(EBgMusicType.Match, info.musicId, false);
            }
        }
        SongScoreRankInfo championInfo = ntf.championInfo;
        // The room info is replaced even when the music id is unchanged, because mode, difficulty
        // or background may have changed alone.
        m_WaitRoomBriefInfo.info = info;
        LanbetecCheatControl.Instance.ChangeMode(info.mode);
        Messenger<Protocols.DanceSceneMutableInfo, SongScoreRankInfo>.Broadcast("L2U_Scene_PlayerChangeMusicNtf", info, championInfo, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// 加入场景的回包
    /// </summary>
    /// <param name="msg"></param>
    public void OnHandleJoinSceneRsp(PlayerJoinSceneRsp msg)
    {
        // InitializeWaitRoom adds team keys with Dictionary.Add, which throws on an existing key.
        // ClearLogicData does not empty m_TeamDic, so it is cleared here first.
        m_TeamDic.Clear();
        // Only entry from the lobby, the world, or the wedding hall builds a waiting room; the
        // location is set after the coroutine starts and can see the old one.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCELOBBY ||
            GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD ||
            GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGHALL)    //从舞团会场过来
        {
            // Only a waiting-room scene type is accepted from these locations; any other type is
            // ignored without a log.
            if (msg.sceneType == (int)ESceneTypeDef.DanceWaitingRoom)
            {
                if (msg.sceneInfo != null)
                {
                    InitializeWaitRoom(msg);
                    GameMain.maingame.StartCoroutine(EnterWaitingRoom(GlobalDefine.s_CurPlayerLocation));
                    GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCEWAITROOM;
                }
                else
                {
                    GlobalFunc.LogError("OnHandleJoinSceneRsp waitroom scene info is null");
                }
            }
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM)
        {
            // From the stage or the waiting room, a lobby response starts the lobby transition
            // only when the player was not kicked. A standalone player gets no transition from
            // this handler.
            if (msg.sceneType == (int)ESceneTypeDef.DanceLobby)
            {
                if (!m_IsStandalone)
                {
                    GameMain.maingame.StartCoroutine(EnterLobby(GlobalDefine.s_CurPlayerLocation));
                    GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCELOBBY;
                }
            }
            else
            {
                GlobalFunc.LogError("Enter lobby but msg.sceneType: " + msg.sceneType);
            }
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GBSCENE)   //从篝火过来
        {
            //重新请求家里情侣数据
            if (msg.sceneType == (int)ESceneTypeDef.Home)
            {
                if (msg.sceneInfo != null)
                {
                    InitializeWaitRoom(msg);
                }
            }
        }
    }

    /// <summary>
    /// Clears the kicked state and starts the lobby transition. The coroutine receives the location
    /// from before this call, because the location is overwritten right after it starts.
    /// </summary>
    public void EnterLobby()
    {
        m_IsStandalone = false;

        GameMain.maingame.StartCoroutine(EnterLobby(GlobalDefine.s_CurPlayerLocation));
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCELOBBY;
    }

    /// <summary>
    /// The location is set to WORLD before the coroutine starts. BackToWorld does not wait on
    /// m_IsCreatingRoom.
    /// </summary>
    public void LocationLinkToWorld()
    {
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
        GameMain.maingame.StartCoroutine(BackToWorld(EWndID.UI_World));
    }

    /// <summary>
    /// Reloads the clothing of a player whose outfit attributes changed. It waits until no creation
    /// coroutine and no other rebuild is running, then takes a ticket so later rebuilds queue
    /// behind it.
    /// </summary>
    IEnumerator RebulidPlayer(WaitRoomPlayerInfo playerData)
    {
        while (GetAllCoroutine().Values.Count > 0)
        {
            yield return null;
        }
        while (m_coroutineList.Count>0)
        {
            yield return null;
        }
        m_coroutnieSign++;
        m_coroutineList.Add(m_coroutnieSign);

        // Looked up again because the player may have left the room while this coroutine was
        // waiting; a player who left is skipped.
        WaitRoomPlayerInfo NewPlayerData = GetPlayerById(playerData.PlayerInfo.playerId);

        if (NewPlayerData != null)
        {
            playerData.PlayerBody.RoleFitting.InitClothInfo();
            IEnumerator itor = playerData.PlayerBody.RoleFitting.InitClothBody();
            while (itor.MoveNext())
                yield return null;
        }
        // Releases the ticket. If the coroutine is stopped before this line, ClearLogicData
        // empties the list so the queue does not stay blocked.
        m_coroutineList.Remove(m_coroutnieSign);
    }

    /// <summary>
    /// 发生换装属性改变的通知
    /// </summary>
    /// <param name="netMsg"></param>
    public void OnHandleSceneAttrChangeNTF(SceneAttrChangeNtf netMsg)
    {
        // Merges changed attributes into the room data and the body data, then handles each key.
        // Outfit keys (an EItemType name or a name ending in "_Style") can trigger a single
        // rebuild. Other keys refresh the title and apply "Name", and keys not in the known list
        // are logged.
        WaitRoomPlayerInfo playerInfo = GetPlayerById(netMsg.playerId);
        if (playerInfo != null)
        {
            // Keys and values are copied in the dictionary's own order, so index i in both lists
            // forms one pair.
            List<string> keys = new List<string>(netMsg.attrs.Keys);
            List<string> values = new List<string>(netMsg.attrs.Values);
            Dictionary<string, object> dic = new Dictionary<string, object>();
            for (int i = 0; i < keys.Count; i++)
            {
                dic.Add(keys[i], values[i]);
            }
            playerInfo.PlayerInfo.attrs.Merge(dic);
            playerInfo.PlayerBody.PlayerAttr.AttrData.Merge(dic);
            bool bUpdateBody = false;
            for (int i = 0; i < keys.Count; i++)
            {
                SetPlayerAttrById(netMsg.playerId, keys[i], values[i]);
                // Enum.IsDefined with a string compares against the enum's member names, so a key
                // counts as clothing when it matches an item type name exactly.
                if (Enum.IsDefined(typeof(StaticData.EItemType), keys[i]) || keys[i].EndsWith("_Style"))
                {
                    // Only other players' bodies that are on show as dancer or judge and already
                    // built are rebuilt. The local player and the audience are skipped.
                    if (playerInfo.PlayerBody.PlayerAttr.AttrData.RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
                        && (playerInfo.IsStatus(EDanceScenePlayerStatus.Dancer) || playerInfo.IsStatus(EDanceScenePlayerStatus.Judge))
                        && playerInfo.PlayerBody.BodyReady)
                    {
                        bUpdateBody = true;
                    }
                }
                else
                {
                    if (playerInfo.PlayerBody.RoleTitle != null)
                    {
                        playerInfo.PlayerBody.RoleTitle.FitAttribute(keys[i]);
                    }
                    if (keys[i] == "Name")
                    {
                        playerInfo.PlayerInfo.playerName = values[i];
                    }
                    else
                    {
                        // These keys are expected here and skipped without a log; only keys not
                        // listed fall through to the log line.
                        if (keys[i] == "VIPLevel")
                        {
                            continue;
                        }
                        if (keys[i] == "Level")
                        {
                            continue;
                        }
                        if (keys[i] == "Birthday")
                        {
                            continue;
                        }
                        if (keys[i] == "HeadIcon")
                        {
                            continue;
                        }
                        if (keys[i] == "IsVip")
                        {
                            continue;
                        }
                        if (keys[i] == "DanceGroupName" || keys[i] == "DanceGroupBadgeIndex")
                        {
                            continue;
                        }
                        GlobalFunc.Log("SceneAttrChangeNtf:" + keys[i]);
                    }
                }
            }
            // All outfit keys in one notification lead to at most one rebuild coroutine.
            if (bUpdateBody)
            {
                GameMain.maingame.StartCoroutine(RebulidPlayer(playerInfo));
            }
        }
    }

    /// <summary>
    /// Applies the status change and returns the status from before it, or 0 if the player is
    /// unknown. A tip appears only when the status really changed to judge.
    /// </summary>
    public int OnHandleChangePlayerStatusNtf(PlayerChangeStatusNtf msg)
    {
        int oldStatus = ChangePlayerStatus(msg);
        WaitRoomPlayerInfo playerInfo = GetPlayerById(msg.playerId);
        if (playerInfo != null && oldStatus != playerInfo.PlayerInfo.status && playerInfo.IsStatus(EDanceScenePlayerStatus.Judge))
        {
            CommonUI.Instance.BubbleTips.Push(playerInfo.PlayerInfo.playerName + SystemTips.GetTipsContent("WaitRoom_BecameReferee"));
        }
        return oldStatus;
    }

    public void OnHandleChangePlayerStateNtf(PlayerChangeStateInSceneNtf rsp)
    {
        WaitRoomPlayerInfo playerInfo = GetPlayerById(rsp.playerId);
        if (playerInfo != null)
        {
            playerInfo.PlayerInfo.state = rsp.state;
            // Once the local player is idle again, any pending hasten tips are cleared.
            if (playerInfo.PlayerInfo.playerId == waitRoomlogic.MyInfo.PlayerInfo.playerId && playerInfo.PlayerInfo.state == (int)ESceneState.ESS_IDLE)
                CommonUI.Instance.AnnounceTips.ClearTips(EAnnounceType.WaitRoomHasten);
        }
        else
        {
            GlobalFunc.LogError("ChangePlayerState roleId is not exist " + rsp.playerId);
        }
    }

    /// <summary>
    /// Adds a player who joined later and builds a body for it from its attributes, using the role
    /// id, name and sex from the join info. The position UI is refreshed only when the newcomer is
    /// a dancer.
    /// </summary>
    public void OnHandleJoinSceneNTFRsp(ScenePlayerDetailInfo playerInfo)
    {
        WaitRoomPlayerInfo waitPlayer = AddPlayer(playerInfo as DanceScenePlayerDetailInfo);
        //创建体术演员
        PlayerAttrData attrData = new PlayerAttrData();
        attrData.Merge(waitPlayer.PlayerInfo.attrs.AttrsDict);
        attrData.SetRoleId(waitPlayer.PlayerInfo.playerId);

        GamePlayer player = GamePlayer.CreatePlayer(attrData, false);
        player.PlayerAttr.AttrData.Name = waitPlayer.PlayerInfo.playerName;
        player.PlayerAttr.AttrData.Sex = (ESex)waitPlayer.PlayerInfo.sex;

        waitPlayer.PlayerBody = player;

        player.CreateEmoji();
        if (waitPlayer.PlayerInfo.status == (int)EDanceScenePlayerStatus.Dancer)
        {
            EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    public void OnHandleLeaveScene(ulong leavePlayerId)
    {
        // When the local player is the one leaving, only a lobby request is sent; the room data
        // stays until the lobby transition clears it.
        if (leavePlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.DanceLobby, true);
        }
        else
        {
            WaitRoomPlayerInfo player = GetPlayerById(leavePlayerId);
            // The status is read now, because the removal below may finish later, after the entry
            // is gone.
            EDanceScenePlayerStatus status = (EDanceScenePlayerStatus)player.PlayerInfo.status;

            // StartCoroutine runs RemovePlayer at once up to its first yield. When no transition
            // holds the flag, the player is already removed before the dancer count below is
            // checked.
            GameMain.maingame.StartCoroutine(RemovePlayer(leavePlayerId));

            if (status == EDanceScenePlayerStatus.Dancer)
            {
                EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }

        //如果waitRoom里没有参加比赛的人员了，则回到waitRoom
        if (GetPlayerByStatus(EDanceScenePlayerStatus.Dancer).Count <= 0 && GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
        {
            // With no dancers left on the stage, the room goes back to the waiting room if a host
            // with a non-zero id remains; otherwise the client asks for the lobby.
            if (GetHostPlayer() != null && GetHostPlayer().PlayerInfo.playerId > 0)
            {
                GameMain.maingame.StartCoroutine(EnterWaitingRoom(GlobalDefine.s_CurPlayerLocation));
                GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCEWAITROOM;
            }
            else
            {
                SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.DanceLobby, true);
            }
        }
    }

    /// <summary>
    /// Marks the local client as kicked and clears team data before asking for the lobby. Teams
    /// that do not contain the given player are cleared completely; a team that contains it keeps
    /// only that player.
    /// </summary>
    public IEnumerator OnHandlePlayerIsKickedInSceneNtf(ulong playerId)
    {
        // If a room transition is in progress, the coroutine yields one frame before it goes on.
        if (waitRoomlogic.m_IsCreatingRoom)
        {
            yield return null;
        }
        m_IsStandalone = true;
        foreach (var item in m_DanceTeamDic)
        {
            if (item.Value.GetPlayerById(playerId) == null)
            {
                item.Value.ClearData();
            }
            else
            {
                WaitRoomTeamInfo info = item.Value;
                info.ClearOtherData(playerId);
            }
        }
        SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.DanceLobby, true);
    }

    /// <summary>
    /// Prepares the match: sends the one-time start report, copies stage, mode, seed and background
    /// into MatchLogic and the brief info, builds the lover teams in lover mode, and starts loading
    /// the stage scene when the music is known.
    /// </summary>
    public void OnHandlePrepareStartNtf(PrepareStartNtf ntf)
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)
            && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "StartDance")
            && GetHostPlayer().PlayerBody.PlayerAttr.AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = (ushort)EBehavious.StartDanceMatch;
            GlobalFunc.SendPlayerBehavious(req);
            //记录上报行为
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "StartDance", (ushort)EBehavious.StartDanceMatch);
        }

        RoomMusicInfo music = MusicData.GetMusicInfoByID(ntf.musicId);
        if (music != null)
        {
            MatchLogic.matchlogic.MatchMusicInfo = music;
            Messenger<Protocols.PrepareStartNtf>.Broadcast("L2U_WaitingRoom_PrepareStartNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
        }

        //只有在waitRoom里才会存在的下载数据，到比赛场景的时候，释放掉这部分的图标资源。
        MusicData.RelaseMusicIcon();

        // These values are written before LoadScene starts, because LoadScene reads backgroundId
        // and mode from the brief info.
        MatchLogic.matchlogic.MatchStageData = ntf.stage;
        MatchLogic.matchlogic.DanceMode = (int)ntf.mode;
        MatchLogic.matchlogic.SpecialModeRandomSeed = ntf.rand;
        waitRoomlogic.BriefInfo.info.backgroundId = ntf.bgId;
        waitRoomlogic.BriefInfo.info.mode = ntf.mode;
        MatchLogic.matchlogic.LoverSectionList = ntf.lover_section_list;

        if (TeamMode == EDanceTeamMode.LOVER_TEAM)
        {
            m_AngelTeam = null;
            m_DemonTeam = null;
            // A single team always becomes the angel team, whichever list it came from. For
            // example, team1 null and team2 [a, b] gives an angel team from team2 and no demon
            // team.
            if (ntf.match_lover_team1 != null && ntf.match_lover_team2 == null)
                m_AngelTeam = new LoveTeamInfo(ntf.match_lover_team1, ELoveTeamType.Angel);
            else if (ntf.match_lover_team1 == null && ntf.match_lover_team2 != null)
                m_AngelTeam = new LoveTeamInfo(ntf.match_lover_team2, ELoveTeamType.Angel);
            else if (ntf.match_lover_team1 != null && ntf.match_lover_team2 != null)
            {
                m_AngelTeam = new LoveTeamInfo(ntf.match_lover_team1, ELoveTeamType.Angel);
                m_DemonTeam = new LoveTeamInfo(ntf.match_lover_team2, ELoveTeamType.Demon);
            }
            else
                GlobalFunc.LogError("Both AngelTeam an DemonTeam are null");

            //check list
            Dictionary<ulong, GamePlayer> danceList = new Dictionary<ulong, GamePlayer>();
            // Consistency check: every dancer should appear in exactly one lover list. Ids missing
            // from the dancers and dancers left over are only logged; the match goes on.
            List<WaitRoomPlayerInfo> playerInfo = GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            for (int i = 0; i < playerInfo.Count; i++)
            {
                danceList.Add(playerInfo[i].PlayerInfo.playerId, playerInfo[i].PlayerBody);
            }

            //delete
            if (ntf.match_lover_team1 != null)
            {
                List<ulong> angelList = ntf.match_lover_team1;
                for (int i = 0; i < angelList.Count; i++)
                {
                    if (danceList.ContainsKey(angelList[i]))
                    {
                        danceList.Remove(angelList[i]);
                    }
                    else
                    {
                        GlobalFunc.LogError("danceList not exist this playerId: " + angelList[i]);
                    }
                }
            }

            if (ntf.match_lover_team2 != null)
            {
                List<ulong> demonList = ntf.match_lover_team2;
                for (int i = 0; i < demonList.Count; i++)
                {
                    if (danceList.ContainsKey(demonList[i]))
                    {
                        danceList.Remove(demonList[i]);
                    }
                    else
                    {
                        GlobalFunc.LogError("danceList not exist this playerId: " + demonList[i]);
                    }
                }
            }

            if (danceList.Count > 0)
            {
                foreach (var item in danceList)
                {
                    GlobalFunc.LogError("invalid playerId: " + item.Key);
                }
            }
        }
        // The music is looked up again, and the stage scene loads only if it exists in the music
        // data. The location becomes DANCESCENE right after LoadScene starts.
        MatchLogic.matchlogic.MatchMusicInfo = MusicData.GetMusicInfoByID(ntf.musicId);
        if (MatchLogic.matchlogic.MatchMusicInfo != null)
        {
            GameMain.maingame.StartCoroutine(LoadScene());
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCESCENE;
        }
        else
        {
            GlobalFunc.LogError("music.bytes have not the musicID:" + ntf.musicId);
        }
    }
    #endregion

    #region --Net Message Process--

    /// <summary>
    /// The three invitee-list handlers build the same page model and differ only in GroupType. All
    /// of them raise the same UI event.
    /// </summary>
    void OnHandleGetInviteeListOfRandomRsp(Protocol protocol)
    {
        if (protocol.GetBody() != null)
        {
            GetInviteeListOfRandomRsp msgRsp = protocol.GetBody() as GetInviteeListOfRandomRsp;
            if (msgRsp != null)
            {
                InvitationNetModel model = new InvitationNetModel
                {
                    CurrentPage = msgRsp.req.pageIndex,
                    TotalPage = msgRsp.totalPageCount,
                    GroupType = EInvitationGroupType.Random,
                    PlayerInfoList = msgRsp.listInvitee,
                };
                EventManager.BroadcastL2UEvent<InvitationNetModel>("L2U_WaitingRoom_GetInviteeListRsp", model, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    void OnHandleGetInviteeListOfFriendsRsp(Protocol protocol)
    {
        if (protocol.GetBody() != null)
        {
            GetInviteeListOfFriendsRsp msgRsp = protocol.GetBody() as GetInviteeListOfFriendsRsp;
            if (msgRsp != null)
            {
                InvitationNetModel model = new InvitationNetModel
                {
                    CurrentPage = msgRsp.req.pageIndex,
                    TotalPage = msgRsp.totalPageCount,
                    GroupType = EInvitationGroupType.Friend,
                    PlayerInfoList = msgRsp.listInvitee,
                };
                EventManager.BroadcastL2UEvent<InvitationNetModel>("L2U_WaitingRoom_GetInviteeListRsp", model, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    void OnHandleGetInviteeListOfDGRsp(Protocol protocol)
    {
        if (protocol.GetBody() != null)
        {
            GetInviteeListOfDGMembersRsp msgRsp = protocol.GetBody() as GetInviteeListOfDGMembersRsp;
            if (msgRsp != null)
            {
                InvitationNetModel model = new InvitationNetModel
                {
                    CurrentPage = msgRsp.req.pageIndex,
                    TotalPage = msgRsp.totalPageCount,
                    GroupType = EInvitationGroupType.Wutuan,
                    PlayerInfoList = msgRsp.listInvitee
                };
                EventManager.BroadcastL2UEvent<InvitationNetModel>("L2U_WaitingRoom_GetInviteeListRsp", model, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    /// <summary>
    /// Only errors are shown. The position change itself arrives through OpenDancePositionNtf or
    /// CloseDancePositionNtf.
    /// </summary>
    void OnHandleOpenDancePositionRsp(Protocol protocol)
    {
        OpenDancePositionRsp rsp = protocol.GetBody() as OpenDancePositionRsp;
        if (rsp.error != ErrorID.OK)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null), null);
        }
    }

    void OnHandleCloseDancePositionRsp(Protocol protocol)
    {
        CloseDancePositionRsp rsp = protocol.GetBody() as CloseDancePositionRsp;
        if (rsp.error != ErrorID.OK)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null), null);
        }
    }


    /// <summary>
    /// An opened position becomes None with owner 0.
    /// </summary>
    void OnHandleOpenDancePositionNtf(Protocol protocol)
    {
        OpenDancePositionNtf msg = protocol.GetBody() as OpenDancePositionNtf;
        int Pos = msg.pos;
        ChangeDancePositionState(Pos, EPositionState.None);
        EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// A closed position becomes Closed with owner 0.
    /// </summary>
    void OnHandleCloseDancePositionNtf(Protocol protocol)
    {
        CloseDancePositionNtf msg = protocol.GetBody() as CloseDancePositionNtf;
        int Pos = msg.pos;
        ChangeDancePositionState(Pos, EPositionState.Closed);
        EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    #endregion

    #region --Service Notify--
    /// <summary>
    /// 开始比赛的时候，客户端做的清理工作
    /// </summary>
    public void OnHandleStartStageNtf()
    {
        // Tells the UI that the match starts.
        EventManager.BroadcastU2UEvent("U2U_WaitingRoom_StartMatch", MessengerMode.DONT_REQUIRE_LISTENER);
    }
    #endregion

    #region --Tools Operation--
    /// <summary>
    /// 按比赛阶段释放怪盗资源。
    /// </summary>
    private void ClearStateEffect()
    {
        // Effects of dancers and judges only. The reference is cleared before the object is
        // destroyed, so the body never points at a destroyed effect.
        List<WaitRoomPlayerInfo> playerList = waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        playerList.AddRange(waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Judge));
        for (int i = 0; i < playerList.Count; i++)
        {
            GameObject effObj = playerList[i].PlayerBody.WaitRoomEffect;
            playerList[i].PlayerBody.WaitRoomEffect = null;
            if (effObj != null)
            {
                UnityEngine.Object.Destroy(effObj);
            }
        }
    }

    private void DestroyAllColliders()
    {
        // Turns off the triggers of dancers and judges before the match starts.
        List<WaitRoomPlayerInfo> playerList = waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
        playerList.AddRange(waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Judge));
        for (int i = 0; i < playerList.Count; i++)
        {
            playerList[i].PlayerBody.RoleTrigger.DisableTrigger();
        }
    }

    /// <summary>
    /// 舞蹈房间加载屏幕加载场景。
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadScene()
    {
        // Loads the dance stage: waits for and takes the transition flag, tears down waiting-room
        // UI, effects and animations, loads the scene named by backgroundId, prepares the music,
        // plays the entrance for the team mode, resets positions, shows the mode window, and
        // releases the flag.
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
        // m_IsCreatingRoom works as a simple lock shared by the scene coroutines and RemovePlayer;
        // it is taken here and released at the end, or by ClearLogicData when a logout stops the
        // coroutine midway.
        while (waitRoomlogic.m_IsCreatingRoom)
        {
            yield return null;
        }
        waitRoomlogic.m_IsCreatingRoom = true;
        yield return null;
        yield return null;
        UIManager.DestroyAllUI();
        this.ClearStateEffect();

        GamePlayer.MainPlayer.transform.SetParent(null);
        AnimationLoader.ReleaseWaitRoomAni();

        // backgroundId was set by PrepareStartNtf just before this coroutine started.
        string sceneName = SceneLogic.Instance.GetDanceSceneName(BriefInfo.info.backgroundId);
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

        // Destroys once more any UI that exists after the scene and the music have loaded.
        UIManager.DestroyAllUI();

        //角色表演部分播放进去场景的前置动作
        if (MSceneBehaviour.Current != null)
        {
            //表演层的摄相机，控制到渲染专属角色表演层，其他层都不进入摄相机的渲染
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[]{EGameLayer.Player_SceneBody, EGameLayer.Player_Title}, true);
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_UIBody, EGameLayer.UI}, false);

            // NORMAL_TEAM uses the team entrance and FREE the single-player entrance. Every other
            // mode, such as lover teams, uses the true-love entrance.
            if (TeamMode == EDanceTeamMode.NORMAL_TEAM)
            {
                itor = MSceneBehaviour.Current.TeamEnterDanceRoomScene();
            }
            else if (TeamMode == EDanceTeamMode.FREE)
            {
                itor = MSceneBehaviour.Current.PlayerEnterDanceRoomScene();
            }
            else
            {
                itor = MSceneBehaviour.Current.TrueLoveTeamEnter();
            }

            while (itor.MoveNext())
            {
                yield return null;
            }
        }

        // A local player who is not a dancer is put back at its normal position, and so is every
        // judge.
        if(waitRoomlogic.MyInfo != null && !waitRoomlogic.MyInfo.IsStatus(EDanceScenePlayerStatus.Dancer))
            GamePlayer.MainPlayer.ResetPlayerPosition();

        List<WaitRoomPlayerInfo> judgePlayers = waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Judge);
        for (int i = 0; i < judgePlayers.Count; i++)
        {
            judgePlayers[i].PlayerBody.ResetPlayerPosition();
        }
        DestroyAllColliders();
        
        EWndID wndId = SceneLogic.Instance.GetModeWndID(waitRoomlogic.BriefInfo.info.mode);
        itor = UIManager.ShowUIAsync(wndId);
        // ShowUIAsync may return null for this window, so the loop checks for it.
        while (itor != null && itor.MoveNext())
        {
            yield return null;
        }
        // A standalone client gets no start notification from the server here, so it raises the
        // start-match event itself.
        if (IsStandalone)
        {
            //只有在里边播放的时候，才需要主动发送开始比赛的消息
            EventManager.BroadcastU2UEvent("U2U_WaitingRoom_StartMatch", MessengerMode.DONT_REQUIRE_LISTENER);
        }

        waitRoomlogic.m_IsCreatingRoom = false;
    }

    /// <summary>
    /// Releases waiting-room animations and all room data, stops the main player's animator and
    /// unparents it. The main player itself is kept.
    /// </summary>
    public void ClearWaitroomAssetAndData()
    {
        AnimationLoader.ReleaseWaitRoomAni();
        ClearLogicData();
        GamePlayer.MainPlayer.RoleAni.PlayerJustStand();
        GamePlayer.MainPlayer.RoleAni.RemoveAnimatorCtrl();
        GamePlayer.MainPlayer.transform.SetParent(null);
        //角色不需要删除了信息了。有独立的方式来控制
        MusicData.RelaseMusicIcon();
    }

    /// <summary>
    /// Loads the world map and the dance lobby UI. It waits for the transition flag but does not
    /// take it, so a RemovePlayer waiting in the meantime can run during the load.
    /// </summary>
    public IEnumerator EnterLobby(EPlayerLocation oriPlayerLocation)
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        while (waitRoomlogic.m_IsCreatingRoom)
            yield return null;
        yield return null;

        //因为没有对象创建，所以管理不到，先停止播放
        if (oriPlayerLocation == EPlayerLocation.DANCESCENE)
        {
            // Coming from the stage, the main player's legacy animation and the dancers' trails
            // are stopped first, because those bodies are not managed any more after the scene
            // switch.
            GamePlayer.MainPlayer.RoleBody.BodyNode.animation.Stop();
            List<WaitRoomPlayerInfo> playerList = GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            for (int i = 0; i < playerList.Count; i++)
            {
                playerList[i].PlayerBody.RmvTrailAndBodyEffect();
            }
        }

        ClearWaitroomAssetAndData();
        UIManager.DestroyAllUI();

        // The lobby is shown on top of the world map scene, then the world building states are
        // refreshed.
        IEnumerator itor = SceneLoader.LoadStageScene("NewWorldMap");
        while (itor.MoveNext())
        {
            yield return null;
        }

        WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (worldScene != null)
        {
            worldScene.ReFreshBuildingStaus();
        }

        itor = UIManager.ShowUIAsync(EWndID.UI_DanceLobby);
        while (itor.MoveNext())
        {
            yield return null;
        }

        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World);
        CommonUI.Instance.SceneLoadingControl.HideViolently();
    }

    /// <summary>
    /// Returns to the world map without waiting for the transition flag. It shows lobbyFlag unless
    /// it is UI_None, then handles any pending friend teleport.
    /// </summary>
    private IEnumerator BackToWorld(EWndID lobbyFlag)
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        ClearWaitroomAssetAndData();
        UIManager.DestroyAllUI();

        IEnumerator itor = SceneLoader.LoadStageScene("NewWorldMap");
        while (itor.MoveNext())
        {
            yield return null;
        }
        WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (worldScene != null)
        {
            worldScene.ReFreshBuildingStaus();
        }

        if (lobbyFlag != EWndID.UI_None)
        {
            itor = UIManager.ShowUIAsync(lobbyFlag);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }

        //判断是否有好友传送的数据
        FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD);
    }

    /// <summary>
    /// Loads the waiting-room scene. The lover teams are reset before the flag wait. The coroutine
    /// takes the flag, cleans up bodies when coming from the stage, loads animations, scene, music
    /// icons and the waiting-room UI in that order, then releases the flag.
    /// </summary>
    public IEnumerator EnterWaitingRoom(EPlayerLocation oriPlayerLocation)
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
        m_AngelTeam = null;
        m_DemonTeam = null;

        while (m_IsCreatingRoom)
        {
            yield return null;
        }
        m_IsCreatingRoom = true;
        //如果上一个是比赛界面，需要停掉人物播放的动画，destry的事情会交给后续的UI close的时候人物的销毁来做
        //因为是直接跳转场景，UIClose不会马上调用。
        if (oriPlayerLocation == EPlayerLocation.DANCESCENE)
        {
            List<WaitRoomPlayerInfo> playerList = GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            for (int i = 0; i < playerList.Count; i++)
            {
                playerList[i].PlayerBody.RmvTrailAndBodyEffect();
                playerList[i].PlayerBody.RoleAni.RemoveAnimatorCtrl();
            }
        }

        // The main player's UI camera and parent are removed before any UI is destroyed and before
        // the scene loads.
        GamePlayer.MainPlayer.DestroyUICamera();
        GamePlayer.MainPlayer.transform.SetParent(null);
        UIManager.DestroyAllUI();

        IEnumerator itor = AnimationLoader.LoadWaitRoomAni();
        while (itor.MoveNext())
        {
            yield return null;
        }

        itor = SceneLoader.LoadStageScene("New_house");
        while (itor.MoveNext())
        {
            yield return null;
        }

        //没有动作播放
        if (MSceneBehaviour.Current != null)
        {
            //表演层的摄相机，控制到渲染专属角色表演层，其他层都不进入摄相机的渲染
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[]{EGameLayer.Player_SceneBody, EGameLayer.Player_Title}, true);
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_UIBody, EGameLayer.UI}, false);
        }

        itor = MusicData.LoadMusicIcons();
        while (itor.MoveNext())
        {
            yield return null;
        }

        itor = UIManager.ShowUIAsync(EWndID.UI_WaitRoom, true);
        while (itor.MoveNext())
        {
            yield return null;
        }

        // The flag is released before the friend-link check, which only reads the music id.
        m_IsCreatingRoom = false;

        //判断是否有好友传送的数据
        FriendLogic.Instance.LocationLinkData.JudgeAfterWaitRoomSceneLoaded(BriefInfo.info.musicId);
    }

    /// <summary>
    /// 清楚所有逻辑数据
    /// </summary>
    public override void ClearLogicData()
    {
        // The flag and the rebuild tickets are reset first, so a coroutine stopped midway cannot
        // leave them held. m_TeamDic, m_IsStandalone, m_DictRankList and m_DanceSceneDic are not
        // reset here.
        m_IsCreatingRoom = false;
        m_coroutineList.Clear();
        m_coroutnieSign = 0;
        foreach (var item in m_DicCoroutine)
        {
            if (item.Value != null)
            {
                GameMain.maingame.StopCoroutine(item.Value);
            }
        }
        m_DicCoroutine.Clear();

        MusicID = 0;
        PassWord = string.Empty;
        m_WaitRoomBriefInfo = null;
        m_MyInfo = null;

        foreach (var item in m_JudgePlayerDic)
        {
            item.Value.ClearAssertData();
        }

        foreach (var item in m_AudiancePlayerDic)
        {
            item.Value.ClearAssertData();
        }
        m_JudgePlayerDic.Clear();
        m_AudiancePlayerDic.Clear();

        foreach (var item in m_DanceTeamDic)
        {
            item.Value.ClearData();
        }
        m_DanceTeamDic.Clear();

        m_AngelTeam = null;
        m_DemonTeam = null;

        // Goes through the property, so players held back during a love step are cleared as well.
        PlayingLoveStep = false;
        m_PlayerPosDic.Clear();
    }

    public void InitializeWaitRoom(PlayerJoinSceneRsp msg)
    {
        // Starts from empty state, then reads the brief info, creates one dance team per position
        // and one list per TeamId, and adds each listed player with a body.
        ClearLogicData();

        // The `as` cast gives null if the brief info has another type.
        m_WaitRoomBriefInfo = msg.sceneInfo.briefInfo as DanceSceneBriefInfoNtf;
        MusicID = m_WaitRoomBriefInfo.info.musicId;

        List<ScenePlayerDetailInfo> danceScenePlayerInfo = msg.sceneInfo.listPlayerInfo;

        // 完善位置数据。默认位置都是Open状态，服务器发送过来了，再去覆盖。
        // 初始化Dancer位置的数据。

        DancerMaxCount = 4;
        // The teams must exist before AddPlayer, which looks up the team by the player's position.
        // For example, a dancer at position 2 goes into team 2, and position 5 is logged as an
        // error.
        for (int i = 0; i < DancerMaxCount; i++)
        {
            m_DanceTeamDic.Add(i, new WaitRoomTeamInfo());
        }

        //team初始化
        foreach (var item in Enum.GetValues(typeof(TeamId)))
        {
            // Enum.GetValues returns boxed values. Count is skipped, so an enum of None, Team1,
            // Team2 and Count gives three lists.
            if (item is TeamId && (TeamId)item != TeamId.Count)
            {
                m_TeamDic.Add((TeamId)item, new List<ulong>());
            }
        }

        // 根据数据构建舞蹈玩家、舞蹈裁判玩家和围观群众。
        foreach (var playerInfo in danceScenePlayerInfo)
        {
            // GetPlayerById returns the entry AddPlayer just stored, or the existing one if the id
            // was listed twice.
            AddPlayer(playerInfo as DanceScenePlayerDetailInfo);
            WaitRoomPlayerInfo waitPlayer = GetPlayerById(playerInfo.playerId);
            GamePlayer body = null;
            //新增main属性
            if (playerInfo.playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                // The local player reuses the main GamePlayer instead of creating a new body.
                body = GamePlayer.MainPlayer;
                m_MyInfo = waitPlayer;
            }
            else   //其他玩家创建属性数据
            {
                if (playerInfo.attrs != null)
                {
                    PlayerAttrData attrData = new PlayerAttrData();
                    attrData.Merge(playerInfo.attrs.AttrsDict);
                    attrData.RoleId = playerInfo.playerId;
                    attrData.Name = playerInfo.playerName;
                    attrData.Sex = (ESex)playerInfo.sex;
                    body = GamePlayer.CreatePlayer(attrData, false);

                }
                else
                {
                    GlobalFunc.LogError("attrData is null");
                }
            }

            //all player create emoji.
            body.CreateEmoji();

            // The room entry and the GamePlayer are linked only here.
            waitPlayer.PlayerBody = body;
        }
    }

    /// <summary>
    /// 加入Player和位置数据的修改
    /// </summary>
    /// <param name="playerInfo"></param>
    public WaitRoomPlayerInfo AddPlayer(DanceScenePlayerDetailInfo playerInfo)
    {
        // A duplicate id is logged and the existing entry is returned unchanged, so the caller
        // still gets a usable entry.
        WaitRoomPlayerInfo playerData = GetPlayerById(playerInfo.playerId);
        if (playerData != null)
        {
            GlobalFunc.LogError("waitroomlogic already AddPlayer " + playerInfo.playerId);
        }
        else
        {
            playerData = new WaitRoomPlayerInfo { PlayerInfo = playerInfo };
            // The attributes are decoded before status routing and before any later AttrsDict
            // read.
            playerInfo.attrs.Decode();
            //记录下Player数据，根据不同状态数据的寻找，去寻找不同类型的Player
            if (playerData.IsStatus(EDanceScenePlayerStatus.Audiance))
            {
                m_AudiancePlayerDic.Add(playerInfo.playerId, playerData);
            }
            else if (playerData.IsStatus(EDanceScenePlayerStatus.Judge))
            {
                m_JudgePlayerDic.Add(playerInfo.playerId, playerData);
            }
            else if (playerData.IsStatus(EDanceScenePlayerStatus.Dancer))
            {
                EPositionState posState = EPositionState.None;
                if (playerData.PlayerInfo.sex == (int)ESex.Male)
                {
                    posState = EPositionState.Male;
                }
                else if (playerData.PlayerInfo.sex == (int)ESex.Female)
                {
                    posState = EPositionState.Female;
                }
                // The dancer claims its position with a state by sex and its own id, then joins
                // the team for that position.
                ChangeDancePositionState(playerData.PlayerInfo.position, posState, playerInfo.playerId);

                WaitRoomTeamInfo team = null;
                m_DanceTeamDic.TryGetValue(playerData.PlayerInfo.position, out team);
                if (team != null)
                {
                    team.AddPlayer(playerData);
                }
                else
                {
                    GlobalFunc.LogError("error position:" + playerData.PlayerInfo.position);
                }
            }
            else
            {
                // A status outside audience, judge and dancer is logged, and the entry is returned
                // without being stored anywhere.
                GlobalFunc.LogError("error status in waitroom:" + (EDanceScenePlayerStatus)playerData.PlayerInfo.status);
            }
        }
        return playerData;
    }

    /// <summary>
    /// 删除Player和位置数据的修改
    /// </summary>
    /// <param name="playerId">玩家角色id</param>
    public IEnumerator RemovePlayer(ulong playerId)
    {
        // Waits until no transition holds the flag, stops any creation coroutine for the player,
        // frees an owned dancer position, and removes the player from every collection. During a
        // love step the asset cleanup is postponed.
        while (waitRoomlogic.m_IsCreatingRoom)
        {
            yield return null;
        }
        RemoveCoroutine(playerId);
        WaitRoomPlayerInfo playerData = GetPlayerById(playerId);
        if (playerData != null)
        {
            // A dancer's position is reset to None with owner 0 without checking who owns it now.
            if (playerData.IsStatus(EDanceScenePlayerStatus.Dancer))
            {
                ChangeDancePositionState(playerData.PlayerInfo.position, EPositionState.None, 0);
            }
            m_JudgePlayerDic.Remove(playerId);
            m_AudiancePlayerDic.Remove(playerId);

            foreach (var item in m_DanceTeamDic.Values)
            {
                item.RemovePlayer(playerId);
            }

            if (m_PlayingLoveStep)
            {
                m_CatchInfo.Add(playerData);
            }
            else
            {
                playerData.ClearAssertData();
            }
        }
        else
        {
            GlobalFunc.LogError("waitroomlogic RemovePlayerID :  " + playerId + "is null");
        }

        // Lover teams are updated even when the player was not found above. The heart effect for
        // the team is hidden whenever one of its members leaves, and the team becomes null once
        // empty.
        if (m_AngelTeam != null && m_AngelTeam.Contains(playerId))
        {
            m_AngelTeam.RemovePlayer(playerId);
            if (m_AngelTeam.IsEmpty())
            {
                //全角情侣不分男女都退出房间。隐藏心跳特效
                m_AngelTeam = null;
            }
            MSceneBehaviour.Current.HideHeart(ELoveTeamType.Angel);
        }
        if (m_DemonTeam != null && m_DemonTeam.Contains(playerId))
        {
            m_DemonTeam.RemovePlayer(playerId);
            if (m_DemonTeam.IsEmpty())
            {
                //全角情侣不分男女都退出房间
                m_DemonTeam = null;
            }
            MSceneBehaviour.Current.HideHeart(ELoveTeamType.Demon);
        }
    }

    /// <summary>
    /// The host is searched for in audience, then judges, then dancers in team order; the first
    /// entry with bHost set wins, and null means no host.
    /// </summary>
    public WaitRoomPlayerInfo GetHostPlayer()
    {
        WaitRoomPlayerInfo hostPlayer = null;
        foreach (var item in m_AudiancePlayerDic.Values)
        {
            if (item.PlayerInfo.bHost)
            {
                hostPlayer = item;
                break;
            }
        }
        if (hostPlayer == null)
        {
            foreach (var item in m_JudgePlayerDic.Values)
            {
                if (item.PlayerInfo.bHost)
                {
                    hostPlayer = item;
                    break;
                }
            }
        }
        if (hostPlayer == null)
        {
            foreach (var item in m_DanceTeamDic.Values)
            {
                List<WaitRoomPlayerInfo> playerList = item.GetWholePlayers();
                for (int i = 0; i < playerList.Count; i++)
                {
                    if (playerList[i].PlayerInfo.bHost)
                    {
                        hostPlayer = playerList[i];
                        break;
                    }
                }
                if (hostPlayer != null)
                {
                    break;
                }
            }
        }

        return hostPlayer;
    }

    /// <summary>
    /// Returns the first team list that contains the id; a player in no list counts as TeamId.None.
    /// </summary>
    public TeamId GetTeamIdById(ulong playerId)
    {
        foreach (var item in m_TeamDic)
        {
            if (item.Value.Contains(playerId))
            {
                return item.Key;
            }
        }

        return TeamId.None;
    }

    /// <summary>
    /// Looks in judges, then audience, then each dance team, and returns null if the id is nowhere.
    /// </summary>
    public WaitRoomPlayerInfo GetPlayerById(ulong playerId)
    {
        WaitRoomPlayerInfo playerInfo = null;
        m_JudgePlayerDic.TryGetValue(playerId, out playerInfo);
        if (playerInfo == null)
            m_AudiancePlayerDic.TryGetValue(playerId, out playerInfo);
        if (playerInfo == null)
        {
            foreach (var item in m_DanceTeamDic.Values)
            {
                playerInfo = item.GetPlayerById(playerId);
                if (playerInfo != null)
                {
                    break;
                }
            }
        }
        return playerInfo;
    }

    /// <summary>
    /// One array per existing lover team, angel first, holding the bodies of its Left and Right
    /// members.
    /// </summary>
    public List<GamePlayer[]> GetLoveTeamPlayers()
    {
        List<GamePlayer[]> loveTeams = new List<GamePlayer[]>();
        if (AngelTeam != null)
            CreateTeam(AngelTeam.Left, AngelTeam.Right, loveTeams);
        if (DemonTeam != null)
            CreateTeam(DemonTeam.Left, DemonTeam.Right, loveTeams);


        return loveTeams;
    }
    /// <summary>
    /// Puts the bodies of both members into a two-slot array. A missing first body is replaced by
    /// the second. For example, only the right member present gives [right, null]. The array is
    /// added to the list only when it holds a body, but it is returned either way.
    /// </summary>
    private GamePlayer[] CreateTeam(ulong maleRoleId, ulong femaleRoleId, List<GamePlayer[]> teamList)
    {
        GamePlayer[] gp = new GamePlayer[2];
        WaitRoomPlayerInfo maleInfo = GetPlayerById(maleRoleId);
        WaitRoomPlayerInfo femaleInfo = GetPlayerById(femaleRoleId);
        if (maleInfo != null && maleInfo.PlayerBody != null)
            gp[0] = maleInfo.PlayerBody;
        if (femaleInfo != null && femaleInfo.PlayerBody != null)
            gp[1] = femaleInfo.PlayerBody;

        if (gp[0] == null)
        {
            gp[0] = gp[1];
            gp[1] = null;
        }
        if (gp[0] != null || gp[1] != null)
            teamList.Add(gp);

        return gp;
    }

    /// <summary>
    /// 设置更新player的属性数据
    /// </summary>
    /// <param name="playerId"></param>
    /// <param name="attrName"></param>
    /// <param name="attrValue"></param>
    public void SetPlayerAttrById(ulong playerId, string attrName, object attrValue)
    {
        // Sets the attribute on whichever judge or audience entry has this id, then lets each
        // dance team do the same for its members.
        List<ulong> playerIDs = new List<ulong>(m_JudgePlayerDic.Keys);
        for (int i = 0; i < playerIDs.Count; i++)
        {
            if (playerIDs[i] == playerId)
            {
                m_JudgePlayerDic[playerIDs[i]].PlayerInfo.attrs.SetAttr(attrName, attrValue);
            }
        }

        playerIDs.Clear();
        playerIDs = new List<ulong>(m_AudiancePlayerDic.Keys);

        for (int i = 0; i < playerIDs.Count; i++)
        {
            if (playerIDs[i] == playerId)
            {
                m_AudiancePlayerDic[playerIDs[i]].PlayerInfo.attrs.SetAttr(attrName, attrValue);
            }
        }

        foreach (var item in m_DanceTeamDic.Values)
        {
            item.SetPlayerAttrById(playerId, attrName, attrValue);
        }
    }

    /// <summary>
    /// 根据在场景的位置来获取游戏角色的数据
    /// </summary>
    /// <param name="status">玩家角色在竞舞流程所处的状态</param>
    /// <param name="PositionId">玩家角色处于的位置号。</param>
    /// <returns>查询失败返回null</returns>
    public WaitRoomPlayerInfo GetPlayerByPosition(EDanceScenePlayerStatus status, int PositionId)
    {
        // Only Dancer and Judge are searched. Any other status, or a position no one holds, gives
        // null.
        WaitRoomPlayerInfo playerData = null;
        if (status == EDanceScenePlayerStatus.Dancer)
        {
            foreach (var item in m_DanceTeamDic.Values)
            {
                playerData = item.GetPlayerByPosition(PositionId);
                if (playerData != null)
                {
                    break;
                }
            }
        }
        else if (status == EDanceScenePlayerStatus.Judge)
        {
            foreach (var item in m_JudgePlayerDic.Values)
            {
                if (item.PlayerInfo.position == PositionId)
                {
                    playerData = item;
                    break;
                }
            }
        }
        return playerData;
    }

    /// <summary>
    /// 根据在竞舞流程中所处的状态来获取对应角色
    /// </summary>
    /// <param name="status">流程中的状态</param>
    /// <returns>对应角色（可能返回null值）</returns>
    public List<WaitRoomPlayerInfo> GetPlayerByStatus(EDanceScenePlayerStatus status)
    {
        // A new list is built on each call, so callers such as ClearStateEffect can append to it
        // freely.
        List<WaitRoomPlayerInfo> playerList = new List<WaitRoomPlayerInfo>();
        if (status == EDanceScenePlayerStatus.Audiance)
        {
            playerList.AddRange(m_AudiancePlayerDic.Values);
        }
        else if (status == EDanceScenePlayerStatus.Judge)
        {
            playerList.AddRange(m_JudgePlayerDic.Values);
        }
        else if (status == EDanceScenePlayerStatus.Dancer)
        {
            foreach (var item in m_DanceTeamDic.Values)
            {
                playerList.AddRange(item.GetWholePlayers());
            }
        }
        return playerList;
    }

    /// <summary>
    /// 根据玩家角色Id来获取游戏角色的数据.
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public EDanceScenePlayerStatus GetPlayerStateById(ulong playerId)
    {
        // Any id not found as audience or judge is reported as Dancer, unknown ids included.
        if (m_AudiancePlayerDic.ContainsKey(playerId))
        {
            return EDanceScenePlayerStatus.Audiance;
        }
        else if (m_JudgePlayerDic.ContainsKey(playerId))
        {
            return EDanceScenePlayerStatus.Judge;
        }
        return EDanceScenePlayerStatus.Dancer;
    }

    /// <summary>
    /// 更新玩家状态
    /// </summary>
    /// <param name="msg"></param>
    public int ChangePlayerStatus(PlayerChangeStatusNtf msg)
    {
        // Returns 0 when the player is unknown. Position updates come first, then the move between
        // collections, and the stored fields are written last.
        int oldStatus = 0;
        WaitRoomPlayerInfo playerInfo = GetPlayerById(msg.playerId);
        if (playerInfo != null)
        {
            //change position
            EPositionState newState = EPositionState.None;
            // Here every non-male player marks positions Female, whereas AddPlayer uses None for
            // sexes that are neither.
            if (playerInfo.PlayerInfo.sex == (int)ESex.Male)
            {
                newState = EPositionState.Male;
            }
            else
            {
                newState = EPositionState.Female;
            }

            // Three cases: a dancer leaving the stage frees its old position; a player becoming a
            // dancer claims msg.position; a dancer changing position frees the old one only if it
            // still owns it, then claims the new one.
            if (playerInfo.IsStatus(EDanceScenePlayerStatus.Dancer) && msg.status != (int)EDanceScenePlayerStatus.Dancer)
            {
                ChangeDancePositionState(playerInfo.PlayerInfo.position, EPositionState.None, 0);
            }
            else if (playerInfo.PlayerInfo.status != (int)EDanceScenePlayerStatus.Dancer && msg.status == (int)EDanceScenePlayerStatus.Dancer)
            {
                ChangeDancePositionState(msg.position, newState, msg.playerId);
            }
            else if (playerInfo.IsStatus(EDanceScenePlayerStatus.Dancer) && msg.status == (int)EDanceScenePlayerStatus.Dancer && playerInfo.PlayerInfo.position != msg.position)
            {
                if (m_PlayerPosDic.ContainsKey(playerInfo.PlayerInfo.position) && m_PlayerPosDic[playerInfo.PlayerInfo.position] == msg.playerId)
                {
                    ChangeDancePositionState(playerInfo.PlayerInfo.position, EPositionState.None, 0);
                }
                ChangeDancePositionState(msg.position, newState, msg.playerId);
            }

            oldStatus = playerInfo.PlayerInfo.status;

            //body state info update
            if (oldStatus != msg.status)
            {
                // On a real status change the entry is taken out of every collection and then
                // added to the one that matches the new status.
                m_AudiancePlayerDic.Remove(playerInfo.PlayerInfo.playerId);
                m_JudgePlayerDic.Remove(playerInfo.PlayerInfo.playerId);
                foreach (WaitRoomTeamInfo teamInfo in m_DanceTeamDic.Values)
                {
                    teamInfo.RemovePlayer(playerInfo.PlayerInfo.playerId);
                }

                if (msg.status == (int)EDanceScenePlayerStatus.Dancer)
                {
                    // The team is chosen from the new position in the message; the stored position
                    // still holds the old value and is written only afterwards.
                    if (m_DanceTeamDic.ContainsKey(msg.position))
                    {
                        WaitRoomTeamInfo danceTeam = m_DanceTeamDic[msg.position];
                        danceTeam.AddPlayer(playerInfo);
                    }
                    else
                    {
                        GlobalFunc.LogError("available postion for danceplayer:" + msg.position);
                    }
                }
                else if (msg.status == (int)EDanceScenePlayerStatus.Audiance)
                {
                    m_AudiancePlayerDic.Add(playerInfo.PlayerInfo.playerId, playerInfo);
                }
                else if (msg.status == (int)EDanceScenePlayerStatus.Judge)
                {
                    m_JudgePlayerDic.Add(playerInfo.PlayerInfo.playerId, playerInfo);
                }
                else
                {
                    GlobalFunc.LogError("status error:" + msg.status);
                }
            }

            //update info
            playerInfo.PlayerInfo.status = msg.status;
            // Status, host flag and position are written after all comparisons above, which relied
            // on the old values.
            playerInfo.PlayerInfo.bHost = msg.bHost;
            playerInfo.PlayerInfo.position = msg.position;
            EventManager.BroadcastL2UEvent("L2U_WaitingRoom_RefreshDancePositionStatus", MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            GlobalFunc.LogError("ChangePlayerStatus roleId is not exist " + msg.playerId);
        }
        return oldStatus;
    }
    
    /// <summary>
    /// 判断是否是情侣模式。用于屏蔽先创建停止。
    /// </summary>
    /// <param name="playerId"></param>
    /// <returns></returns>
    public ELoveTeamType GetLoveTeamTypeById(ulong playerId)
    {
        // The angel team is checked first, and a player in neither team gives None.
        if ( m_AngelTeam != null && m_AngelTeam.Contains(playerId))
        {
            return ELoveTeamType.Angel;
        }
        else if (m_DemonTeam != null && (m_DemonTeam.Contains(playerId)))
        {
            return ELoveTeamType.Demon;
        }
        return ELoveTeamType.None;
    }

    /// <summary>
    /// 根据竞技模式获取竞技模式对应的字符串。
    /// </summary>
    /// <param name="danceMode"></param>
    /// <returns></returns>
    public string GetDanceModeText(EDanceMode danceMode)
    {
        string modeStr = null;
        // Modes below Random get their own text key made of "DanceMode_" and the enum name; Random
        // and every mode after it share the Random text.
        if (danceMode < EDanceMode.Random)
        {
            modeStr = SystemTips.GetTipsContent("DanceMode_" + danceMode);
        }
        else
        {
            modeStr = SystemTips.GetTipsContent("DanceMode_Random");
        }
        return modeStr;
    }

    /// <summary>
    /// 添加roleid对应的协程对象（创建人物的协程）
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="coroutine"></param>
    public void AddCoroutine(ulong roleId, Coroutine coroutine)
    {
        // A second coroutine for the same role is only logged; the first one stays registered and
        // is the one RemoveCoroutine stops.
        if (m_DicCoroutine.ContainsKey(roleId))
            GlobalFunc.Log("error: have the same coroutine:" + roleId);
        else
            m_DicCoroutine.Add(roleId,coroutine);
    }


    /// <summary>
    /// True while a creation coroutine is registered for the role.
    /// </summary>
    public bool JudgeCoroutineExist(ulong roleId)
    {
        return m_DicCoroutine.ContainsKey(roleId);
    }
    /// <summary>
    /// 移除roleid对应的协程对象
    /// </summary>
    /// <param name="roleId"></param>
    public void RemoveCoroutine(ulong roleId)
    {
        // Stops and forgets the role's coroutine; an unknown role leaves the dictionary as it is.
        Coroutine coroutine = null;
        if (m_DicCoroutine.ContainsKey(roleId))
        {
            coroutine = m_DicCoroutine[roleId];
            if (coroutine != null)
                GameMain.maingame.StopCoroutine(coroutine);
            m_DicCoroutine.Remove(roleId);
        }
    }

    /// <summary>
    /// 获取所以的协程.
    /// </summary>
    /// <returns></returns>
    public Dictionary<ulong, Coroutine> GetAllCoroutine()
    {
        // Returns the live dictionary, not a copy; RebulidPlayer polls its count.
        return m_DicCoroutine;
    }

    /// <summary>
    /// 获取舞台上站位的唯一索引
    /// </summary>
    /// <returns></returns>
    public Dictionary<int,EPositionState> GetPositionData()
    {
        // Position index to state, taken directly from the brief info, so it needs a joined room.
        return m_WaitRoomBriefInfo.dictPositionState;
    }

    /// <summary>
    /// 根据索引查询对应的站位状态.
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public EPositionState GetPosStateByPosIndex(int index)
    {
        // A missing index is logged and read as None.
        EPositionState posState = EPositionState.None;
        if (m_WaitRoomBriefInfo.dictPositionState.ContainsKey(index))
        {
            posState = m_WaitRoomBriefInfo.dictPositionState[index];
        }
        else
        {
            GlobalFunc.LogError("the hole index is not available");
        }
        return posState;
    }

    /// <summary>
    /// 更改站位状态
    /// </summary>
    /// <param name="dancePlayerPos"></param>
    private void ChangeDancePositionState(int dancePlayerPos, EPositionState posState, ulong playerId = 0)
    {
        // Only positions present in the brief info can change. The state is written and the owner
        // recorded, and the default owner 0 means free.
        if (m_WaitRoomBriefInfo.dictPositionState.ContainsKey(dancePlayerPos))
        {
            m_WaitRoomBriefInfo.dictPositionState[dancePlayerPos] = posState;
            if (m_PlayerPosDic.ContainsKey(dancePlayerPos))
            {
                m_PlayerPosDic[dancePlayerPos] = playerId;
            }
            else
            {
                m_PlayerPosDic.Add(dancePlayerPos, playerId);
            }
        }
        else
        {
            GlobalFunc.LogError("the dancePlayerPos is error:" + dancePlayerPos);
        }
    }

    /// <summary>
    /// 获取当前的排名值
    /// </summary>
    /// <param name="songId"></param>
    /// <param name="mode"></param>
    /// <returns></returns>
    public int GetSelfRank(int songId,EDanceMode mode)
    {
        // -1 means no rank: no data yet, no entry for the mode, or no entry for the song.
        int rank = -1;
        if (m_DictRankList != null && m_DictRankList.ContainsKey(mode))
        {
            if (m_DictRankList[mode].ContainsKey(songId))
            {
                rank = m_DictRankList[mode][songId];
            }
        }
        return rank;

    }
    #endregion

}
