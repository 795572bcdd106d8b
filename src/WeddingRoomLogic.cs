/*
 * Keeps the client-side state of one wedding room as a lazily created singleton and moves players
 * into, through and out of its scenes. Server messages and network events feed handlers that
 * update cached room fields, the guest list and each guest's body, or forward the payload to the
 * UI through broadcast events. InitRoomData must run before the outdoor load coroutine, which sets
 * m_IsCreatingRoom for its whole run; while that flag is set, body builds and clothing rebuilds
 * are skipped and CreateAllWeddingPlayer builds every guest at the end. m_CoroutineDic tracks
 * per-role body builds so that leaving or a status change can stop them, and ClearALLData tears
 * everything down when returning to the world map.
 */
using UnityEngine;
using Protocols;
using Protocols.Error;
using StaticData;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 结婚大厅逻辑
/// </summary>
public class WeddingRoomLogic : LogicModule
{
    #region Data

    /// <summary>
    /// Backing field for Instance; ClearLogicData sets it to null, so the next access to Instance
    /// builds a fresh object with default field values.
    /// </summary>
    private static WeddingRoomLogic s_WeddingRoomLogic;
    #region 常用数据

    //自己是否創建房間中
    public bool m_IsCreatingRoom;
    #endregion

    #region 房间数据

    //房间ID
    public int m_WeddingRoomID;
    //玩家当前状态
    public EWeddingScenePlayerStatus m_PlayerStatus;
    //婚礼誓词
    public string m_StrOath = string.Empty;
    //房间名
    public string m_WeddingRoomName = string.Empty;
    /// <summary>
    /// Filled from sceneIndex in InitRoomData and also summed into GetSeed.
    /// </summary>
    public int m_WeddingRoomIndex;
    //房间密码
    public bool m_HasPassword;
    /// <summary>
    /// Only ChnageSceneBriefInfo sets this; InitRoomData sets just m_HasPassword from the server
    /// flag.
    /// </summary>
    public string m_WeddingRoomPassword = string.Empty;
    //房间人数
    public int m_GuestCount;
    /// <summary>
    /// Copied from maxGuestCount in InitRoomData; none of the code here checks m_GuestCount against
    /// it.
    /// </summary>
    public int m_MaxGuestCount;
    //婚宴状态
    public EWeddingSceneState m_WeddingSceneState;
    //婚礼场景类型
    public EWeddingSceneType m_WeddingSceneType;
    //婚礼双方信息
    public UInt64 m_BrideId;
    /// <summary>
    /// Filled from femaleAvatar in InitRoomData; the groom's URL below comes from maleAvatar.
    /// </summary>
    public string m_StrBrideHeadUrl = string.Empty;
    public UInt64 m_GroomId;
    public string m_StrGroomHeadUrl = String.Empty;
    //观礼人数
    public int m_AudianceCount;
    /// <summary>
    /// Copied from maxAudianceCount in InitRoomData; none of the code here enforces it.
    /// </summary>
    public int m_MaxAudianceCount;
    //结婚倒计时
    public double m_CountDownTime;
    /// <summary>
    /// Computed in InitRoomData from the bride's and groom's sexes, and passed to both the outdoor
    /// and the church animation loaders.
    /// </summary>
    public EMaskSex m_MaskSex;

    /// <summary>
    /// Filled from static data in InitRoomData with add-if-missing, and not emptied by
    /// ClearALLData, so entries stay until the singleton is dropped.
    /// </summary>
    public Dictionary<int, WeddingRedEnvelopeStaticData> m_EnvelopeInfos = new Dictionary<int, WeddingRedEnvelopeStaticData>();

    /// <summary>
    /// Blessing level and value are read once in InitRoomData; the blessing-changed notification
    /// forwards its payload to the UI without updating them.
    /// </summary>
    public int m_BlessLevel;
    public int m_BlessValue;
    /// <summary>
    /// Updated by InitRoomData and by each red-envelope-changed notification.
    /// </summary>
    public int m_MyGrabNum;
    /// <summary>
    /// Taken from the per-player info in InitRoomData; nothing else here changes it.
    /// </summary>
    public int m_MyBlessValue;

    /// <summary>
    /// 是否是房主
    /// </summary>
    public bool m_IsHost = false;
    /// <summary>
    /// 欣动喇叭的数量
    /// </summary>
    public int m_XinDongSpeakerNum = 0;

    /// <summary>
    /// Count of remaining red envelopes, refreshed by the red-envelope-changed notification.
    /// </summary>
    public int m_leftEnvelope = 0;
    #endregion

    #region 玩家信息
    //玩家列表
    public List<WeddingRoomPlayer> m_GuestList = new List<WeddingRoomPlayer>();

    /// <summary>
    /// Maps a role id to the coroutine currently building that role's body. An entry means a build
    /// is still running: new builds for that id are skipped, and leaving or losing a body stops it.
    /// Each build removes its own entry when it ends.
    /// </summary>
    public Dictionary<ulong, Coroutine> m_CoroutineDic = new Dictionary<ulong, Coroutine>();

    /// <summary>
    /// Like m_EnvelopeInfos, filled add-if-missing in InitRoomData and kept by ClearALLData.
    /// </summary>
    public Dictionary<int, WeddingBlessingStaticData> m_BlessingStaticDatas = new Dictionary<int, WeddingBlessingStaticData>();
    public Dictionary<int, XinDongLoudSpeakerStaticData> m_SpeakerStaticDatas = new Dictionary<int, XinDongLoudSpeakerStaticData>();

    //完成婚宴后是否需要自动切风格
    public bool IsAutoChangeCloth = false;
    //当期完成婚宴后是否显示了切风格的提示，如果显示过则不再显示
    public bool haveShowAutoChangeTip = false;
    #endregion

    /// <summary>
    /// Fireworks currently counted as playing; CanPlayFireWork uses its size and sort order to
    /// decide whether a new one may start.
    /// </summary>
    public List<FireWorkInfo> m_FireWorkList = new List<FireWorkInfo>();

    /// <summary>
    /// Counter that gives each RebulidPlayer run a token; reset only by ClearLogicData.
    /// </summary>
    private int m_coroutnieSign = 0;

    /// <summary>
    /// Tokens of RebulidPlayer runs in progress; a non-empty list makes later runs wait, so only
    /// one rebuild runs at a time.
    /// </summary>
    private List<int> m_coroutineList = new List<int>();

    public int m_CandyIndex = 0;

    /// <summary>
    /// Reset to zero in ClearALLData.
    /// </summary>
    public int m_IndexCount = 0;

    /// <summary>
    /// Holds an apply-for-marry request that arrived while the room was still being created, in
    /// place of the UI broadcast.
    /// </summary>
    public MarryOath m_MarryOath;

    public WeddingRoomLogic()
    {
    }
    #endregion

    /// <summary>
    /// 获取单例
    /// </summary>
    public static WeddingRoomLogic Instance
    {
        // Creates the instance on first access and again after ClearLogicData has cleared it.
        get
        {
            if (s_WeddingRoomLogic == null)
            {
                s_WeddingRoomLogic = new WeddingRoomLogic();
            }
            return s_WeddingRoomLogic;
        }
    }

    #region LogicModule
    /// <summary>
    /// Only the start-ceremony notification is registered here; the other wedding messages are
    /// attached in RegisterLogicEvent.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_START_CEREMONY_NTF, OnHandleStartWeddingNTF);
    }

    public override void RegisterLogicEvent()
    {
        // String-named events carry a Protocol from the network layer; proto-id handlers are
        // attached further down in this same method.
        AttachLogicEventProcesser("N2L_FireworksFailRsp", OnHandleFireworksFailRsp);
        AttachLogicEventProcesser("N2L_FireworksNtf", OnHandleFireworksNtf);
        AttachLogicEventProcesser("N2L_PlayerApplyForMarryNtf", OnHandleApplyForMarryNtf);
        AttachLogicEventProcesser("N2L_PlayerApplyForMarryRsp", OnHandleApplyForMarryRsp);
        AttachLogicEventProcesser("N2L_PlayerAnswerApplyForMarryRsp", OnHandleAnswerApplyForMarryRsp);

        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF, OnHandleWeddingSceneBlessingValueChangedNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF, OnHandleWeddingRedEnvelopeChangedNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_CANDIES_DRAW_RSP, OnHandleWeddingSceneCandiesDrawRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_CREATE_RED_ENVELOPE_RSP, OnHandleWeddingSceneCreateRedEnvelopeRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_GRAB_RED_ENVELOPE_RSP, OnHandleWeddingGrabRedEnvelopeRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_CANDIES_DRAW_START_NTF, OnHandleWeddingSceneCandiesDrawStartNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_WEDDINGSCENE_XINDONG_LOUD_SPEAKER_NUM_CHANGED_NTF, OnHandleXinDongLoudSpeakerNumChangedNtf);
    }
    #endregion


    #region 婚礼场景外响应
    /// <summary>
    /// 欣动喇叭数量变化
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleXinDongLoudSpeakerNumChangedNtf(Protocol netmsg)
    {
        // Stores the server's total and then raises an event with no payload, so listeners must
        // read m_XinDongSpeakerNum from the singleton.
        WeddingSceneXinDongLoudSpeakerNumChangedNtf ntf = netmsg.GetBody() as WeddingSceneXinDongLoudSpeakerNumChangedNtf;
        WeddingRoomLogic.Instance.m_XinDongSpeakerNum = ntf.total;
        EventManager.BroadcastL2UEvent("L2U_WeddingScene_XinDongLoudSpeakerNumChangedNtf");
    }
    /// <summary>
    /// 抢糖开始
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleWeddingSceneCandiesDrawStartNtf(Protocol netmsg)
    {
        WeddingCandiesDrawStartNtf ntf = netmsg.GetBody() as WeddingCandiesDrawStartNtf;
        // Only the duration in seconds reaches the UI; the rest of the notification is dropped.
        EventManager.BroadcastL2UEvent("L2U_Wedding_CandiesDrawStart_Ntf", ntf.duration_sec);
    }
    /// <summary>
    /// 抢红包回复
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleWeddingGrabRedEnvelopeRsp(Protocol netmsg)
    {
        WeddingGrabRedEnvelopeRsp msgRsp = netmsg.GetBody() as WeddingGrabRedEnvelopeRsp;
        EventManager.BroadcastL2UEvent("L2U_Wedding_GrabRedEnvelopeRsp", msgRsp);
    }

    /// <summary>
    /// 创建红包回复
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleWeddingSceneCreateRedEnvelopeRsp(Protocol netmsg)
    {
        WeddingCreateRedEnvelopeRsp rsp = netmsg.GetBody() as WeddingCreateRedEnvelopeRsp;
        // On success a bubble shows the mall purchase-success text and the UI is notified without
        // payload; any other code goes to the error box.
        if (rsp.errCode == ErrorID.SUCCESS)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_BuySuccess"), false);
            EventManager.BroadcastL2UEvent("L2U_WeddingScene_CreateRedEnvelopeRsp");
        }
        else
        {
            // The error code's ToString, which for an enum is its member name, is used as the tips
            // key, so each error needs a tips entry with that name.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(
                new TipsBoxContent(
                    SystemTips.GetTipsContent(rsp.errCode.ToString()),
                    string.Empty, null, false
                )
            );
        }
    }

    /// <summary>
    /// 抢糖回复
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleWeddingSceneCandiesDrawRsp(Protocol netmsg)
    {
        WeddingCandiesDrawRsp rsp = netmsg.GetBody() as WeddingCandiesDrawRsp;
        EventManager.BroadcastL2UEvent("L2U_Wedding_CandiesDrawRsp", rsp);
    }

    /// <summary>
    /// 红包数量变化
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleWeddingRedEnvelopeChangedNtf(Protocol netmsg)
    {
        WeddingSceneRedEnvelopeChangedNtf ntf = netmsg.GetBody() as WeddingSceneRedEnvelopeChangedNtf;
        // Caches the remaining and grabbable counts before forwarding the notification, so screens
        // opened later can read them from the singleton.
        WeddingRoomLogic.Instance.m_leftEnvelope = ntf.left;
        WeddingRoomLogic.Instance.m_MyGrabNum = ntf.myGrabableNum;
        EventManager.BroadcastL2UEvent("L2U_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF", ntf);
    }

    /// <summary>
    /// 祝福值变化
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleWeddingSceneBlessingValueChangedNtf(Protocol netmsg)
    {
        // Nothing is cached here, so m_BlessLevel and m_BlessValue keep the values from
        // InitRoomData.
        WeddingSceneBlessingValueChangedNtf ntf = netmsg.GetBody() as WeddingSceneBlessingValueChangedNtf;
        EventManager.BroadcastL2UEvent("L2U_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", ntf);
    }

    /// <summary>
    /// 处理玩家移动信息
    /// </summary>
    /// <param name="req">服务器协议</param>
    /// <param name="movePlayerId">移动的玩家ID</param>
    public void OnHandlePlayerMoveNTF(ScenePlayerMoveReq req, UInt64 movePlayerId)
    {
        // Moves for another scene id or for a role not in m_GuestList are ignored. Otherwise the
        // stored position is updated, then the GamePlayer is snapped to the reported point, but
        // only when it exists and has a movement motor.
        if (req != null)
        {
            if (req.sceneID == Instance.m_WeddingRoomID)
            {
                WeddingRoomPlayer moveplayer = Instance.GetPlayerById(movePlayerId);
                if (moveplayer != null)
                {
                    moveplayer.UpdatePosition(req);
                    GamePlayer player = moveplayer.m_GamePlayer;
                    if (player != null && player.MovementMotor != null)
                    {
                        player.transform.position = new Vector3(req.fPosX, req.fPosY, req.fPosZ);
                        // The vertical component is forced to zero, so the facing stays flat
                        // whatever the server sends.
                        player.MovementMotor.movementDirection = new Vector3(req.fDirectionX, 0, req.fDirectionZ);
                    }
                }
            }
        }
    }

    #region 开始婚礼仪式
    /// <summary>
    /// 处理服务器请求 -- 开始婚礼仪式通知
    /// </summary>
    /// <param name="netMsg">服务器协议</param>
    private void OnHandleStartWeddingNTF(Protocol netMsg)
    {
        // The state is set even when no outdoor scene component is found. From then on, join and
        // leave notifications are ignored, because those handlers act only while the state is
        // Idle.
        Instance.m_WeddingSceneState = EWeddingSceneState.InCeremony;
        WeddingOutScene weddingScene = null;
        if (MSceneBehaviour.Current != null)
        {
            weddingScene = MSceneBehaviour.Current.gameObject.GetComponent<WeddingOutScene>();
        }
        // Only a current scene with a WeddingOutScene component starts the proposal sequence and
        // switches location, voice and music.
        if (weddingScene != null)
        {
            weddingScene.StartQiuhun();
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WEDDINGSCENE;
            ChatLogic.Instance.StopVoice();
            BgMusicManager.Instance.ResumeCurMusic();
        }
    }
    #endregion

    #region 切换婚礼房间信息
    public void OnHandleChangeSceneInfoRSP(PlayerChangeSceneBriefInfoReq req)
    {
        // Brief-info changes are applied only while the player's location is the wedding room.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM)
        {
            Instance.ChnageSceneBriefInfo(req);
        }
    }
    #endregion

    #region 改变婚礼玩家状态
    /// <summary>
    /// 处理服务器请求 -- 玩家改变状态
    /// </summary>
    /// <param name="netMsg">服务器协议</param>
    public int OnHandleChangeStatusNTF(PlayerChangeStatusNtf netMsg)
    {
        // Returns the previous status as an int, or 0 when the player is not in the guest list.
        return Instance.UpdatePlayerStatus(netMsg);
    }
    #endregion


    #region 玩家离开婚宴
    /// <summary>
    /// 处理服务器请求 -- 玩家离开场景
    /// </summary>
    /// <param name="sceneId">The scene identifier.</param>
    /// <param name="leavePlayerId">The leave player identifier.</param>
    public void OnHandlePlayerLeaveNTF(int sceneId, UInt64 leavePlayerId)
    {
        // Leaves for other rooms, or arriving once the ceremony has started, change nothing.
        if (sceneId == Instance.m_WeddingRoomID)
        {
            if (Instance.m_WeddingSceneState == EWeddingSceneState.Idle)
            {
                //如果是自己离开
                if (leavePlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    // The own-leave path loads the world map with the wedding hall window, marks
                    // the location as the hall, and asks to rejoin the wedding lobby. BackToWorld
                    // waits first if the room is still being created.
                    GameMain.maingame.StartCoroutine(Instance.BackToWorld(EWndID.UI_WeddingHall));
                    GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WEDDINGHALL;
                    SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.WeddingLobby);
                }
                else
                {
                    // Another guest's leave only removes that guest; RemovePlayer also stops any
                    // pending body build.
                    Instance.RemovePlayer(leavePlayerId);
                }
            }
        }
    }
    /// <summary>
    /// 回到世界地图
    /// </summary>
    public void LocationLinkToWorld()
    {
        // The location is set before the coroutine starts, so it already reads WORLD while the
        // scene is still loading.
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
        GameMain.maingame.StartCoroutine(BackToWorld(EWndID.UI_World));
    }
    #endregion

    #region 玩家进入婚宴
    /// <summary>
    /// 处理服务器请求 -- 玩家进入场景
    /// </summary>
    /// <param name="sceneId">The scene identifier.</param>
    /// <param name="playerInfo">The player info.</param>
    public void OnHandleJoinSceneNTFRsp(int sceneId, ScenePlayerDetailInfo playerInfo)
    {
        // Joins count only for this room while Idle; details that are not
        // WeddingScenePlayerDetailInfo are dropped silently.
        if (sceneId == Instance.m_WeddingRoomID)
        {
            if (Instance.m_WeddingSceneState == EWeddingSceneState.Idle)
            {
                WeddingScenePlayerDetailInfo info = playerInfo as WeddingScenePlayerDetailInfo;
                if (info != null)
                {
                    Instance.AddPlayer(info);
                }
            }
        }
    }
    #endregion

    #region 玩家登陆
    /// <summary>
    /// 处理服务器请求 -- 玩家登陆场景
    /// </summary>
    /// <param name="netMsg">服务器协议</param>
    public void OnHandlePlayerJoinSceneRsp(PlayerJoinSceneRsp netMsg)
    {
        // Only the outdoor-church scene type is handled. InitRoomData must run first because the
        // load coroutine reads m_GuestList, m_MaskSex and the scene state that it fills.
        if (netMsg.sceneType == (int)ESceneTypeDef.WeddingOutdoorChurch)
        {
            Instance.InitRoomData(netMsg);
            GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WEDDINGROOM;
            GameMain.maingame.StartCoroutine(OnLoadWeddingOutRoom());
        }
    }

    /// <summary>
    /// 重新建立当前角色Body
    /// </summary>
    /// <returns></returns>
    public IEnumerator RebulidPlayer(WeddingRoomPlayer weddingPlayer)
    {
        // Waits while any other run holds a token, then takes the next token. Concurrent rebuilds
        // therefore queue and run one at a time, and each later one begins on a frame after the
        // previous token is removed.
        while (m_coroutineList.Count > 0)
        {
            yield return null;
        }
        m_coroutnieSign++;
        m_coroutineList.Add(m_coroutnieSign);
        // Looks the role up again after the wait; if the player left meanwhile, the lookup returns
        // null and the clothes are not rebuilt.
        WeddingRoomPlayer newPlayer = GetPlayerById(weddingPlayer.m_GamePlayer.PlayerAttr.AttrData.RoleId);
        if (newPlayer != null)
        {
            weddingPlayer.m_GamePlayer.RoleFitting.InitClothInfo();
            var itor = weddingPlayer.m_GamePlayer.RoleFitting.InitClothBody();
            // The body rebuild is stepped manually with one frame per step, so this run holds its
            // token until the whole body is rebuilt.
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        // Releases the token; the value removed is the counter as it is now, which is this run's
        // token because runs cannot overlap.
        m_coroutineList.Remove(m_coroutnieSign);
    }
    #endregion

    #region 玩家数据修改
    public void OnHandleSceneAttrChangeNTF(SceneAttrChangeNtf netMsg)
    {
        // Attribute changes for roles not in m_GuestList are ignored.
        WeddingRoomPlayer player = Instance.GetPlayerById(netMsg.playerId);
        if (player != null)
        {
            // Keys and values are copied into parallel lists and paired by index. This relies on
            // the Keys and Values of attrs enumerating in matching order, which holds for a .NET
            // Dictionary.
            List<string> keys = new List<string>(netMsg.attrs.Keys);
            List<string> values = new List<string>(netMsg.attrs.Values);
            Dictionary<string, object> attrs = new Dictionary<string, object>();
            for (int i = 0; i < keys.Count; i++)
            {
                attrs.Add(keys[i], values[i]);
            }
            // The same attributes are merged into both the room record and the GamePlayer's own
            // data so the two stay in step.
            player.m_AttrData.Merge(attrs);
            player.m_GamePlayer.PlayerAttr.AttrData.Merge(attrs);

            bool needrebuildBody = false;
            for (int i = 0; i < keys.Count; i++)
            {
                // A key counts as clothing when it names an EItemType member or ends in "_Style".
                // While the room is being created the whole condition is false, so a clothing key
                // falls to the else branch: it reaches FitAttribute and is then logged as unknown.
                if ((Enum.IsDefined(typeof(EItemType), keys[i]) || keys[i].EndsWith("_Style")) && !Instance.m_IsCreatingRoom)
                {
                    // Rebuilds only other players who are not audience and whose body is already
                    // ready; the main player and audience members are never rebuilt here.
                    if (player.m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && player.m_PlayerStatus != EWeddingScenePlayerStatus.Audiance && player.m_GamePlayer.BodyReady)
                    {
                        needrebuildBody = true;
                    }
                }
                else
                {
                    if (player.m_GamePlayer.RoleTitle != null)
                    {
                        player.m_GamePlayer.RoleTitle.FitAttribute(keys[i]);
                    }
                    if (keys[i] == "Name")
                    {
                        player.m_RoleName = values[i];
                        if (player.m_GamePlayer.RoleTitle != null)
                        {
                            player.m_GamePlayer.RoleTitle.SetWeddingStatusTitle(player.m_PlayerStatus);
                        }
                    }
                    else if (keys[i] == "VIPLevel")
                    {
                        // int.Parse, uint.Parse and bool.Parse throw on text they cannot parse,
                        // which ends the handler and leaves the remaining keys unprocessed.
                        player.m_VipLevel = int.Parse(values[i]);
                    }
                    else if (keys[i] == "Level")
                    {
                        player.m_Level = int.Parse(values[i]);
                    }
                    else if (keys[i] == "Birthday")
                    {
                    }
                    else if (keys[i] == "HeadIcon")
                    {
                        player.m_HeadUrl = values[i];
                    }
                    else if (keys[i] == "HeadFrameID")
                    {
                        player.m_HeadFrameID = uint.Parse(values[i]);
                    }
                    else if (keys[i] == "IsVip")
                    {
                        player.m_IsVip = bool.Parse(values[i]);
                        if (player.m_GamePlayer.RoleTitle != null)
                        {
                            player.m_GamePlayer.RoleTitle.SetWeddingStatusTitle(player.m_PlayerStatus);
                        }
                    }
                    else if (keys[i] == "DanceGroupBadgeIndex" || keys[i] == "DanceGroupId" || keys[i] == "DanceGroupName")
                    {
                    }
                    else
                    {
                        GlobalFunc.Log("SceneAttrChangeNtf:" + keys[i]);
                    }
                }
                // The flag is never cleared inside the loop, so each key from the first clothing
                // key onward starts another RebulidPlayer. For keys [clothing, Name, Level] three
                // runs start and queue through m_coroutineList.
                if (needrebuildBody)
                {
                    GameMain.maingame.StartCoroutine(Instance.RebulidPlayer(player));
                }
            }
        }
    }
    #endregion



    #region 玩家放烟花相关
    private void OnHandleFireworksFailRsp(Protocol protocol)
    {
        FireworksFailRsp msg = protocol.GetBody() as FireworksFailRsp;
        if (msg != null)
        {
            // Sends the error together with the level that was requested; DONT_REQUIRE_LISTENER
            // lets the broadcast pass when no UI is listening.
            Messenger<ErrorID, EFireWorkLevel>.Broadcast("L2U_Wedding_FireworksFailRsp", msg.error, msg.req.level, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandleFireworksNtf(Protocol protocol)
    {
        FireworksNtf msg = protocol.GetBody() as FireworksNtf;
        if (msg != null)
        {
            // The whole notification goes to the UI; m_FireWorkList is not touched here.
            Messenger<FireworksNtf>.Broadcast("L2U_Wedding_FireworksNtf", msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    #endregion



    #region 婚宴时切换
    private void OnHandleApplyForMarryNtf(Protocol protocol)
    {
        PlayerApplyForMarryNtf msg = protocol.GetBody() as PlayerApplyForMarryNtf;
        if (msg != null)
        {
            // During room creation the request is kept in m_MarryOath instead of being broadcast,
            // since the wedding UI has been destroyed at that point.
            if (Instance.m_IsCreatingRoom)
            {
                MarryOath oath = new MarryOath();
                Instance.m_MarryOath = oath;
                oath.applyPlayerId = msg.ntf.applyPlayerId;
                oath.applyPlayerName = msg.ntf.applyPlayerName;
                oath.oath = msg.ntf.oath;
            }
            else
            {
                // Only the applicant id and oath text are broadcast; the applicant's name is kept
                // only in the stored m_MarryOath.
                Messenger<ulong, string>.Broadcast("L2U_Wedding_PlayerApplyForMarryNtf", msg.ntf.applyPlayerId, msg.ntf.oath);
            }
        }
    }

    private void OnHandleApplyForMarryRsp(Protocol protocol)
    {
        PlayerApplyForMarryRsp msg = protocol.GetBody() as PlayerApplyForMarryRsp;
        if (msg != null)
        {
            // Forwards only the error code of the player's own apply request.
            Messenger<ErrorID>.Broadcast("L2U_Wedding_PlayerApplyForMarryRsp", msg.rsp.errorCode, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandleAnswerApplyForMarryRsp(Protocol protocol)
    {
        PlayerAnswerApplyForMarryRsp msg = protocol.GetBody() as PlayerAnswerApplyForMarryRsp;
        if (msg != null)
        {
            Messenger<ErrorID>.Broadcast("L2U_Wedding_PlayerAnswerApplyForMarryRsp", msg.errorCode, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    #endregion
    #endregion

    #region 场景切换
    /// <summary>
    /// 加载婚宴室外场景
    /// </summary>
    /// <returns></returns>
    private IEnumerator OnLoadWeddingOutRoom()
    {
        // Shows the loading screen, then raises m_IsCreatingRoom before destroying the UI, so
        // handlers arriving during the load defer body work and stored requests.
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
        Instance.m_IsCreatingRoom = true;
        UIManager.DestroyAllUI();
        //动画
        IEnumerator itor = AnimationLoader.LoadPlayerMoveAni();
        // Each nested loader is stepped by MoveNext and waits one frame per step; whatever it
        // yields, such as a timed wait, is discarded rather than honoured.
        while (itor.MoveNext()) { yield return null; }
        itor = AnimationLoader.LoadWeddingOutAni(m_MaskSex);
        while (itor.MoveNext()) { yield return null; }
        itor = SceneLoader.LoadStageScene(@"MarryParty");
        while (itor.MoveNext()) { yield return null; }
        // The room and fireworks windows open only if the wedding is still Idle; a room joined
        // mid-ceremony loads with neither of them.
        if (Instance.m_WeddingSceneState == EWeddingSceneState.Idle)
        {
            itor = UIManager.ShowUIAsync(EWndID.UI_WeddingRoom, null);
            while (itor.MoveNext()) { yield return null; }

            itor = UIManager.ShowUIAsync(EWndID.UI_FireWorks, true);
            while (itor.MoveNext()) { yield return null; }
        }
        // Bodies are built only after the stage scene exists, because CreateWeddingPlayerPhysics
        // attaches WeddingOutScene to the current scene. Its loop reads the count on each pass, so
        // guests added during the load are included.
        itor = Instance.CreateAllWeddingPlayer();
        while (itor.MoveNext()) { yield return null; }
        // Clearing the flag here releases BackToWorld, OnSwitchWeddingInRoom and later AddPlayer
        // and status changes to build bodies directly.
        Instance.m_IsCreatingRoom = false;
        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World, 0, false);
        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
    }

    public IEnumerator OnSwitchWeddingInRoom()
    {
        // Waits for any outdoor load to finish so the two scene loads cannot overlap.
        while (Instance.m_IsCreatingRoom)
        {
            yield return null;
        }
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
        UIManager.DestroyAllUI();
        // Animations are cleared from every guest before the outdoor animation sets are released
        // and the church set is loaded.
        Instance.ClearPlayerAni();
        AnimationLoader.ReleasePlayerMoveAni();
        AnimationLoader.ReleaseWeddingOutAni();
        IEnumerator itor = AnimationLoader.LoadWeddingInAni(m_MaskSex);
        while (itor.MoveNext()) { yield return null; }
        itor = SceneLoader.LoadStageScene(@"Church");
        while (itor.MoveNext()) { yield return null; }
        WeddingInScene curScene = null;
        if (MSceneBehaviour.Current != null)
        {
            // WeddingInScene is added rather than looked up, because the church scene is freshly
            // loaded.
            curScene = MSceneBehaviour.Current.gameObject.AddComponent<WeddingInScene>();
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_UIBody, EGameLayer.UI }, false);
        }
        List<WeddingRoomPlayer> roomPlayerList = Instance.m_GuestList;
        for (int i = 0; i < roomPlayerList.Count; i++)
        {
            // Only the bride and groom switch to the big outfits; other guests keep their clothes.
            if (roomPlayerList[i].m_PlayerStatus == EWeddingScenePlayerStatus.Bride ||
                roomPlayerList[i].m_PlayerStatus == EWeddingScenePlayerStatus.Groom)
            {
                itor = ChangeWeddingDress(true, roomPlayerList[i].m_GamePlayer);
                while (itor.MoveNext()) { yield return null; }
            }
        }
        if (curScene != null)
        {
            curScene.PlayerEnterScene();
        }
        itor = UIManager.ShowUIAsync(EWndID.UI_FireWorks, false);
        while (itor.MoveNext()) { yield return null; }
        itor = UIManager.ShowUIAsync(EWndID.UI_WeddingStart, null);
        while (itor.MoveNext()) { yield return null; }

        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.Wedding, 0, false);
        Instance.m_IsCreatingRoom = false;
        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
    }

    public IEnumerator BackToWorld(EWndID lobbyFlag)
    {
        // With a title present only the wedding status is hidden. Without one, the main player was
        // in a bodiless state, so its body and effects return to the scene layers and a new title
        // is created.
        if (GamePlayer.MainPlayer.RoleTitle != null)
        {
            GamePlayer.MainPlayer.RoleTitle.HideWeddingStatusTitle();
        }
        else
        {
            GamePlayer.MainPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
            GamePlayer.MainPlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect);
            GamePlayer.MainPlayer.CreateTitle();
        }
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
        // The loading screen is shown before this wait, so a leave during room creation shows
        // loading until OnLoadWeddingOutRoom ends.
        while (Instance.m_IsCreatingRoom)
        {
            yield return null;
        }
        // Data and bodies are cleared before the UI and animation sets are released, so no guest
        // still refers to a released animation.
        Instance.ClearALLData();
        UIManager.DestroyAllUI();
        AnimationLoader.ReleasePlayerMoveAni();
        AnimationLoader.ReleaseWeddingOutAni();
        AnimationLoader.ReleaseWeddingInAni();
        IEnumerator itor = SceneLoader.LoadStageScene(@"NewWorldMap");
        while (itor.MoveNext()) { yield return null; }
        WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (worldScene != null)
        {
            worldScene.ReFreshBuildingStaus();
        }

        // INVALID_WND_ID means no window is opened after the world map loads.
        if (lobbyFlag != EWndID.INVALID_WND_ID)
        {
            itor = UIManager.ShowUIAsync(lobbyFlag, null);
            while (itor.MoveNext()) { yield return null; }
        }
        // Passing false maps a big outfit back to the small one; it runs after the world map has
        // loaded.
        itor = ChangeWeddingDress(false, GamePlayer.MainPlayer);
        while (itor.MoveNext()) {yield return null;}
        FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD);
    }

    /// <summary>
    /// 切换婚礼场景特殊服装
    /// </summary>
    public IEnumerator ChangeWeddingDress(bool isBig, GamePlayer player)
    {
        // Only female players change. The suit is found in the source list and swapped for the
        // item at the same index in the target list. With smallSuit [101, 102] and bigSuit [201,
        // 202], wearing 102 and isBig true gives index 1, so 202 is tried on. A suit in neither
        // list is left as is.
        if (player.PlayerAttr.AttrData.Sex == ESex.Female)
        {
            CoupleSetting setting = ServerSetting.CoupleSetting;
            List<int> bigSuits = setting.bigSuit;
            List<int> smallSuits = setting.smallSuit;
            int bigHair = setting.bigHair;
            int smallHair = setting.smallHair;
            ClothData suitInfo = player.RoleFitting.GetCloth(EItemType.Cloth_Suit);
            if (suitInfo != null)
            {
                var suits = isBig ? smallSuits : bigSuits;
                int curIndex = suits.IndexOf(suitInfo.ItemStaticData.Id);
                if (curIndex >= 0)
                {
                    var changeSuits = isBig ? bigSuits : smallSuits;
                    ItemStaticData changeInfo = GlobalFunc.GetStaticDataById<ItemStaticData>(changeSuits[curIndex]);
                    if (changeInfo != null)
                    {
                        var p = player.RoleFitting.TryOnCloth(new ClothData(changeInfo));
                        while (p.MoveNext()) { yield return null; }
                    }
                }
            }
            ClothData hairInfo = player.RoleFitting.GetCloth(EItemType.Cloth_Hair);
            if (hairInfo != null)
            {
                // Hair uses single ids: when isBig is true and the worn hair is smallHair, bigHair
                // is tried on, and the reverse when false.
                int curHair = isBig ? smallHair : bigHair;
                if (hairInfo.ItemStaticData.Id == curHair)
                {
                    int changeHair = isBig ? bigHair : smallHair;
                    ItemStaticData changeInfo = GlobalFunc.GetStaticDataById<ItemStaticData>(changeHair);
                    if (changeInfo != null)
                    {
                        var p = player.RoleFitting.TryOnCloth(new ClothData(changeInfo));
                        while (p.MoveNext()) { yield return null; }
                    }
                }
            }
        }
    }
    #endregion


    #region 房间信息
    /// <summary>
    /// 初始化房间信息
    /// </summary>
    /// <param name="info"></param>
    public void InitRoomData(PlayerJoinSceneRsp info)
    {
        if (info != null)
        {
            // The player's status is stored even when the scene info is missing; all other fields
            // change only when a wedding brief is present.
            m_PlayerStatus = (EWeddingScenePlayerStatus)info.status;
            if (info.sceneInfo != null)
            {
                if (info.sceneInfo.briefInfo != null)
                {
                    WeddingSceneInfoNtf weddingSceneInfo = info.sceneInfo.briefInfo as WeddingSceneInfoNtf;
                    if (weddingSceneInfo != null)
                    {
                        m_WeddingRoomID = weddingSceneInfo.sceneId;
                        m_WeddingRoomName = weddingSceneInfo.sceneName;
                        m_WeddingRoomIndex = weddingSceneInfo.sceneIndex;
                        m_HasPassword = weddingSceneInfo.hasPassword;
                        m_GuestCount = weddingSceneInfo.guestCount;
                        m_MaxGuestCount = weddingSceneInfo.maxGuestCount;
                        m_WeddingSceneState = (EWeddingSceneState)weddingSceneInfo.state;
                        m_WeddingSceneType = (EWeddingSceneType)weddingSceneInfo.weddingSceneType;

                        m_BrideId = weddingSceneInfo.brideId;
                        m_GroomId = weddingSceneInfo.groomId;
                        m_AudianceCount = weddingSceneInfo.audianceCount;
                        m_MaxAudianceCount = weddingSceneInfo.maxAudianceCount;
                        m_CountDownTime = weddingSceneInfo.countDownSeconds;
                        m_StrBrideHeadUrl = weddingSceneInfo.femaleAvatar;
                        m_StrGroomHeadUrl = weddingSceneInfo.maleAvatar;

                        m_BlessLevel = weddingSceneInfo.blessingLevel;
                        m_BlessValue = weddingSceneInfo.blessingValue;

                        m_XinDongSpeakerNum = weddingSceneInfo.xinDongLoudSpeakerCount;

                        // Reset before the checks below, so a standard couple ends with None.
                        m_MaskSex = EMaskSex.None;
                        foreach (var k in GetWeddingRedEnvelopeStaticDatas())
                        {
                            if (!m_EnvelopeInfos.ContainsKey(k.Key))
                            {
                                m_EnvelopeInfos.Add(k.Key, k.Value);
                            }
                        }
                        foreach (var k in GetBlessingStaticDatas())
                        {
                            if(!m_BlessingStaticDatas.ContainsKey(k.Key))
                            {
                                m_BlessingStaticDatas.Add(k.Key, k.Value);
                            }
                        }
                        foreach (var k in GetSpeakerStaticDatas())
                        {
                            if (!m_SpeakerStaticDatas.ContainsKey(k.Key))
                            {
                                m_SpeakerStaticDatas.Add(k.Key, k.Value);
                            }
                        }
                        // A groom who is not male gives Male; otherwise a bride who is not female
                        // gives Female. A female groom gives Male even when the bride is male.
                        if (weddingSceneInfo.GroomSex != ESex.Male)
                        {
                            m_MaskSex = EMaskSex.Male;
                        }
                        else if (weddingSceneInfo.BrideSex != ESex.Female)
                        {
                            m_MaskSex = EMaskSex.Female;
                        }
                    }
                }
                if (info.sceneInfo.listPlayerInfo != null)
                {
                    for (int i = 0; i < info.sceneInfo.listPlayerInfo.Count; i++)
                    {
                        WeddingScenePlayerDetailInfo playerInfo = info.sceneInfo.listPlayerInfo[i] as WeddingScenePlayerDetailInfo;
                        if (playerInfo != null)
                        {
                            WeddingRoomPlayer player = new WeddingRoomPlayer();
                            player.DoDecode(playerInfo);
                            if (player.m_IsMainPlayer) //自己是否房主
                            {
                                m_IsHost = playerInfo.isHost;
                            }
                            // These three values are overwritten for every entry in the list, so
                            // the values of the last wedding entry are the ones that remain.
                            m_MyGrabNum = playerInfo.myGrabableRedEnvelopeNum;
                            m_MyBlessValue = playerInfo.myBlessingValue;
                            m_leftEnvelope = playerInfo.leftRedEnvelope;
                            // Entries without attrs are logged and left out of m_GuestList
                            // entirely.
                            if (playerInfo.attrs != null)
                            {
                                playerInfo.attrs.Decode();
                                player.m_AttrData.Merge(playerInfo.attrs.AttrsDict);
                                // Only the logic-side GamePlayer is made here; bodies come later
                                // from CreateAllWeddingPlayer inside OnLoadWeddingOutRoom.
                                CreateWeddingPlayerLogic(player);
                                m_GuestList.Add(player);
                            }
                            else
                            {
                                GlobalFunc.LogError("attrData is null");
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 添加人员信息
    /// </summary>
    /// <param name="playerInfo"></param>
    public void AddPlayer(WeddingScenePlayerDetailInfo playerInfo)
    {
        if (playerInfo != null)
        {
            // The direction is zeroed before decoding, so a newly joined guest starts with a zero
            // movement direction until its first move.
            playerInfo.fDirectionX = 0;
            playerInfo.fDirectionZ = 0;
            WeddingRoomPlayer player = GetPlayerById(playerInfo.playerId);
            if (player == null)
            {
                player = new WeddingRoomPlayer();
                player.DoDecode(playerInfo);
                if (playerInfo.attrs != null)
                {
                    playerInfo.attrs.Decode();
                    player.m_AttrData.Merge(playerInfo.attrs.AttrsDict);
                    CreateWeddingPlayerLogic(player);
                    m_GuestList.Add(player);
                    // During room creation the body is left to CreateAllWeddingPlayer; afterwards
                    // it is built at once and tracked by role id.
                    if (!Instance.m_IsCreatingRoom)
                    {
                        StartBodyBuild(player.m_RoleId, CreateWeddingPlayerPhysics(player, true));
                    }
                }
                else
                {
                    GlobalFunc.LogError("attrData is null");
                }
            }
            else
            {
                // A duplicate join keeps the existing record unchanged and is only logged.
                GlobalFunc.LogError("have the same player:" + playerInfo.playerName);
            }

        }
    }

    /// <summary>
    /// Starts a body build and records it by role id, unless it ended at once: such a build has
    /// already passed its own removal of the entry (the main role's rebuild never waits), so none
    /// is added for it.
    /// </summary>
    private void StartBodyBuild(ulong roleId, IEnumerator build)
    {
        // A one-element array serves as a shared flag, because an iterator method cannot take a
        // ref parameter.
        bool[] done = new bool[1];
        Coroutine coroutine = GameMain.maingame.StartCoroutine(RunWithDoneFlag(build, done));
        // Unity runs a started coroutine up to its first yield before StartCoroutine returns. A
        // build with no yield, such as the main player's layer switch, is therefore already
        // finished here and gets no entry. Dictionary.Add would throw if the role already had one.
        if (!done[0])
        {
            m_CoroutineDic.Add(roleId, coroutine);
        }
    }

    private IEnumerator RunWithDoneFlag(IEnumerator inner, bool[] done)
    {
        // Unlike the manual loops elsewhere, this passes the inner yields through unchanged. The
        // flag is set only on normal completion and stays false if the coroutine is stopped.
        while (inner.MoveNext()) { yield return inner.Current; }
        done[0] = true;
    }

    /// <summary>
    /// 删除玩家
    /// </summary>
    /// <param name="playerid"></param>
    public void RemovePlayer(UInt64 playerid)
    {
        WeddingRoomPlayer player = GetPlayerById(playerid);
        if (player != null)
        {
            // Any pending body build is stopped first so it cannot resume on a GamePlayer that is
            // about to be destroyed.
            if (m_CoroutineDic.ContainsKey(playerid))
            {
                Coroutine coroutine = m_CoroutineDic[playerid];
                if (coroutine != null)
                {
                    GameMain.maingame.StopCoroutine(m_CoroutineDic[playerid]);
                }
                m_CoroutineDic.Remove(playerid);
            }
            // Only a guest with a GamePlayer who is not the main player is destroyed and removed
            // from m_GuestList; other records stay in the list.
            if (player.m_GamePlayer != null && !player.m_IsMainPlayer)
            {
                GamePlayer.DestoryPlayer(player.m_GamePlayer);
                m_GuestList.Remove(player);
            }
        }
        else
        {
            GlobalFunc.LogError("have not the player:" + playerid);
        }
    }

    /// <summary>
    /// 更新当前玩家状态
    /// </summary>
    /// <param name="info"></param>
    public int UpdatePlayerStatus(PlayerChangeStatusNtf info)
    {
        int lastStatus = 0;
        WeddingRoomPlayer player = GetPlayerById(info.playerId);
        if (player != null)
        {
            lastStatus = (int)player.m_PlayerStatus;
            // Whether the old status had a body is computed before the status is overwritten, so
            // the enter and exit branches compare old and new.
            bool origenHasBody = HasBody(player.m_PlayerStatus);
            player.m_PlayerStatus = (EWeddingScenePlayerStatus)info.status;
            // The new status is stored even during room creation, where CreateAllWeddingPlayer
            // later builds from it; only the body work is skipped. An unchanged status does
            // nothing more.
            if (lastStatus != info.status && !Instance.m_IsCreatingRoom)
            {
                // Examples: Audiance to Bride has no body before and one after, so a rebuild
                // starts. Guest to Groomsman had a body already, so only the title changes. Guest
                // to Audiance takes the exit branch below.
                if (HasBody(player.m_PlayerStatus))
                {
                    //进入状态
                    if (!origenHasBody)
                    {
                        // If a build is already registered for this role, that running build is
                        // left to finish instead of starting another.
                        if (!m_CoroutineDic.ContainsKey(player.m_RoleId))
                        {
                            StartBodyBuild(player.m_RoleId, RebuildPlayerBody(player));
                        }
                    }
                    else
                    {
                        player.m_GamePlayer.RoleTitle.SetWeddingStatusTitle(player.m_PlayerStatus);
                    }
                }
                else
                {
                    //退出状态
                    if (m_CoroutineDic.ContainsKey(player.m_RoleId))
                    {
                        // A build still in progress is stopped and its entry dropped before the
                        // body is taken away.
                        Coroutine coroutine = m_CoroutineDic[player.m_RoleId];
                        if (coroutine != null)
                        {
                            GameMain.maingame.StopCoroutine(coroutine);
                        }
                        m_CoroutineDic.Remove(player.m_RoleId);
                    }
                    if (player.m_GamePlayer != null)
                    {
                        if (player.m_IsMainPlayer)
                        {
                            player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
                            player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect_Hide);
                            player.m_GamePlayer.DestroyPlayerTitle();
                        }
                        else
                        {
                            // Other players are destroyed and given a fresh bodiless GamePlayer,
                            // so a later status change back can build a body on it.
                            GamePlayer.DestoryPlayer(player.m_GamePlayer);
                            player.m_GamePlayer = null;
                            CreateWeddingPlayerLogic(player);
                        }
                    }
                }
            }
        }
        else
        {
            GlobalFunc.LogError("have not the player:" + info.playerId);
        }
        return lastStatus;
    }
    #endregion

    #region 本地静态数据
    private Dictionary<int, WeddingRedEnvelopeStaticData> GetWeddingRedEnvelopeStaticDatas()
    {
        // Collects every static-data row of this type keyed by Id; rows of another type are
        // skipped, and a repeated Id makes Dictionary.Add throw. The two methods below work the
        // same way.
        Dictionary<int, WeddingRedEnvelopeStaticData> dataDict = new Dictionary<int, WeddingRedEnvelopeStaticData>();
        System.Collections.IEnumerable infos = StaticDataVisitor.Instance.GetDataEnumerator<WeddingRedEnvelopeStaticData>();
        System.Collections.IEnumerator itor = infos.GetEnumerator();
        while (itor.MoveNext())
        {
            WeddingRedEnvelopeStaticData info = itor.Current as WeddingRedEnvelopeStaticData;
            if (info != null)
            {
                dataDict.Add(info.Id, info);
            }
        }
        return dataDict;
    }

    private Dictionary<int, WeddingBlessingStaticData> GetBlessingStaticDatas()
    {
        Dictionary<int, WeddingBlessingStaticData> dataDict = new Dictionary<int, WeddingBlessingStaticData>();
        System.Collections.IEnumerable infos = StaticDataVisitor.Instance.GetDataEnumerator<WeddingBlessingStaticData>();
        System.Collections.IEnumerator itor = infos.GetEnumerator();
        while (itor.MoveNext())
        {
            WeddingBlessingStaticData info = itor.Current as WeddingBlessingStaticData;
            if (info != null)
            {
                dataDict.Add(info.Id, info);
            }
        }
        return dataDict;
    }

    private Dictionary<int, XinDongLoudSpeakerStaticData> GetSpeakerStaticDatas()
    {
        Dictionary<int, XinDongLoudSpeakerStaticData> dataDict = new Dictionary<int, XinDongLoudSpeakerStaticData>();
        System.Collections.IEnumerable infos = StaticDataVisitor.Instance.GetDataEnumerator<XinDongLoudSpeakerStaticData>();
        System.Collections.IEnumerator itor = infos.GetEnumerator();
        while (itor.MoveNext())
        {
            XinDongLoudSpeakerStaticData info = itor.Current as XinDongLoudSpeakerStaticData;
            if (info != null)
            {
                dataDict.Add(info.Id, info);
            }
        }
        return dataDict;
    }
    #endregion

    #region 功能函数
    /// <summary>
    /// 通过ID找到玩家
    /// </summary>
    /// <param name="playerId">玩家ID</param>
    /// <returns>玩家</returns>
    public WeddingRoomPlayer GetPlayerById(UInt64 playerId)
    {
        //找到玩家
        WeddingRoomPlayer player = null;
        // Linear search that returns the first guest whose role id matches, or null when there is
        // none.
        for (int i = 0; i < m_GuestList.Count; i++)
        {
            if (m_GuestList[i].m_RoleId == playerId)
            {
                player = m_GuestList[i];
                break;
            }
        }
        return player;
    }

    /// <summary>
    /// 按玩家列表依次生成玩家
    /// </summary>
    /// <returns>玩家列表</returns>
    public IEnumerator CreateAllWeddingPlayer()
    {
        IEnumerator itor = null;
        // Guests are built one after another with isNewEnterPlayer false, and these builds are not
        // recorded in m_CoroutineDic.
        for (int i = 0; i < m_GuestList.Count; i++)
        {
            WeddingRoomPlayer player = m_GuestList[i];
            itor = CreateWeddingPlayerPhysics(player, false);
            while (itor.MoveNext()) { yield return null; }

        }
    }

    /// <summary>
    /// 创建玩家
    /// </summary>
    /// <param name="player">预备创建的玩家</param>
    public IEnumerator CreateWeddingPlayerPhysics(WeddingRoomPlayer player,bool isNewEnterPlayer)
    {
        // With a body status, the build runs only when no other build is registered for the role.
        // The main player's existing body is only moved to the scene layers and gets a title, with
        // no yield; others build a body over several frames.
        if (HasBody(player.m_PlayerStatus))
        {
            if (!m_CoroutineDic.ContainsKey(player.m_RoleId))
            {
                if (player.m_GamePlayer != null)
                {
                    if (player.m_IsMainPlayer)
                    {
                        player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
                        player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect);
                        player.m_GamePlayer.CreateTitle();
                    }
                    else
                    {
                        IEnumerator itor = player.m_GamePlayer.CreateBody(EGameLayer.Player_SceneBody,true);
                        while (itor.MoveNext()) { yield return null; }
                    }
                    player.m_GamePlayer.RoleTitle.SetWeddingStatusTitle(player.m_PlayerStatus);

                }
            }
        }
        else
        {
            // Without a body, only the main player is changed, by moving its body to the UI layers
            // and removing its title; other players get no body.
            if (player.m_IsMainPlayer)
            {
                player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
                player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect_Hide);
                player.m_GamePlayer.DestroyPlayerTitle();
            }
        }
        if (MSceneBehaviour.Current != null)
        {
            WeddingOutScene curScene = MSceneBehaviour.Current.gameObject.GetComponent<WeddingOutScene>();
            if(curScene == null)
            {
                // The outdoor scene component is added on first need, so PlayerEnter always has
                // one when a scene is current.
                curScene = MSceneBehaviour.Current.gameObject.AddComponent<WeddingOutScene>();
            }
            curScene.PlayerEnter(player, isNewEnterPlayer);
        }
        if (player.m_GamePlayer.MovementMotor != null)
        {
            player.m_GamePlayer.MovementMotor.movementDirection =
                new Vector3(player.fDirectionX, 0, player.fDirectionZ);
        }
        // The build removes its own entry when it ends, so a later status change or leave will not
        // stop a finished coroutine.
        if (m_CoroutineDic.ContainsKey(player.m_RoleId))
        {
            m_CoroutineDic.Remove(player.m_RoleId);
        }
    }

    /// <summary>
    /// 创建玩家
    /// </summary>
    /// <param name="player">预备创建的玩家</param>
    public IEnumerator RebuildPlayerBody(WeddingRoomPlayer player)
    {
        // Same steps as CreateWeddingPlayerPhysics for a body status, but it checks no registered
        // build and uses IsMainRole instead of m_IsMainPlayer. UpdatePlayerStatus makes the
        // registry check before starting it.
        if (player.m_GamePlayer.IsMainRole)
        {
            player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
            player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect);
            player.m_GamePlayer.CreateTitle();
        }
        else
        {
            IEnumerator itor = player.m_GamePlayer.CreateBody(EGameLayer.Player_SceneBody, true);
            while (itor.MoveNext()) { yield return null; }
        }
        player.m_GamePlayer.RoleTitle.SetWeddingStatusTitle(player.m_PlayerStatus);
        if (MSceneBehaviour.Current != null)
        {
            WeddingOutScene curScene = MSceneBehaviour.Current.gameObject.GetComponent<WeddingOutScene>();
            if (curScene == null)
            {
                curScene = MSceneBehaviour.Current.gameObject.AddComponent<WeddingOutScene>();
            }
            curScene.PlayerEnter(player, false);
        }
        if (m_CoroutineDic.ContainsKey(player.m_RoleId))
        {
            m_CoroutineDic.Remove(player.m_RoleId);
        }
    }

    public void CreateWeddingPlayerLogic(WeddingRoomPlayer player)
    {
        // The main player reuses the global MainPlayer object. A bodiless status such as Audiance
        // moves its body to the UI layers and removes its title instead of destroying it.
        if (player.m_IsMainPlayer)
        {
            player.m_GamePlayer = GamePlayer.MainPlayer;
            if (!HasBody(player.m_PlayerStatus))
            {
                player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
                player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect_Hide);
                player.m_GamePlayer.DestroyPlayerTitle();
            }
        }
        else
        {
            // For other players the decoded id, name, sex and level are copied into the attribute
            // data before a new GamePlayer is created from it.
            player.m_AttrData.RoleId = player.m_RoleId;
            player.m_AttrData.Name = player.m_RoleName;
            player.m_AttrData.Sex = player.m_RoleSex;
            player.m_AttrData.Level = player.m_Level;
            player.m_GamePlayer = GamePlayer.CreatePlayer(player.m_AttrData, false);
        }
    }

    /// <summary>
    /// 判断是否有法体
    /// </summary>
    /// <param name="status">玩家类型</param>
    /// <returns>是否有法体</returns>
    public bool HasBody(EWeddingScenePlayerStatus status)
    {
        // Guest, Bride, Bridesmaid, Groom and Groomsman have bodies. None and Host are logged as
        // errors and have none, and Audiance and any unknown value have none.
        bool result = true;
        switch (status)
        {
            case EWeddingScenePlayerStatus.None:
                GlobalFunc.LogError("player status is error");
                result = false;
                break;
            case EWeddingScenePlayerStatus.Host:
                GlobalFunc.LogError("player status is error");
                result = false;
                break;
            case EWeddingScenePlayerStatus.Guest:
                result = true;
                break;
            case EWeddingScenePlayerStatus.Bride:
                result = true;
                break;
            case EWeddingScenePlayerStatus.Bridesmaid:
                result = true;
                break;
            case EWeddingScenePlayerStatus.Groom:
                result = true;
                break;
            case EWeddingScenePlayerStatus.Groomsman:
                result = true;
                break;
            case EWeddingScenePlayerStatus.Audiance:
                result = false;
                break;
            default:
                result = false;
                break;
        }
        return result;
    }

    /// <summary>
    /// 改变场景信息
    /// </summary>
    /// <param name="info"></param>
    public void ChnageSceneBriefInfo(PlayerChangeSceneBriefInfoReq info)
    {
        m_WeddingRoomName = info.sceneName;
        m_WeddingRoomPassword = info.newPwd;
        // A null or empty new password clears the flag; any other text sets it.
        m_HasPassword = !string.IsNullOrEmpty(m_WeddingRoomPassword);
    }

    /// <summary>
    /// 获取状态排序后的列表(排除围观)
    /// </summary>
    /// <returns></returns>
    public List<WeddingRoomPlayer> GetPlayerListWithoutAudiance()
    {
        // Set once a groom has been placed, so a bride later goes right after him.
        bool brideAdd = false;
        List<WeddingRoomPlayer> playerList = new List<WeddingRoomPlayer>();
        for (int i = 0; i < m_GuestList.Count; i++)
        {
            WeddingRoomPlayer player = m_GuestList[i];
            if (player.m_PlayerStatus == EWeddingScenePlayerStatus.Groom)
            {
                // Groom goes first and bride second whatever the list order. For [Guest A, Bride
                // B, Groom C] the result builds up as [A], then [B, A], then [C, B, A]. Other
                // non-audience guests keep their relative order.
                playerList.Insert(0, player);
                brideAdd = true;
            }
            else if (player.m_PlayerStatus == EWeddingScenePlayerStatus.Bride)
            {
                playerList.Insert(brideAdd ? 1 : 0, player);
            }
            else if (player.m_PlayerStatus != EWeddingScenePlayerStatus.Audiance)
            {
                playerList.Add(player);
            }
        }
        return playerList;
    }

    /// <summary>
    /// 获取状态排序后的列表(围观排在最后)
    /// </summary>
    /// <returns></returns>
    public List<WeddingRoomPlayer> GetAllPlayer()
    {
        // Audience members are appended after the ordered list in the order they appear in
        // m_GuestList.
        List<WeddingRoomPlayer> playerList = GetPlayerListWithoutAudiance();
        for (int i = 0; i < m_GuestList.Count; i++)
        {
            if (m_GuestList[i].m_PlayerStatus == EWeddingScenePlayerStatus.Audiance)
            {
                playerList.Add(m_GuestList[i]);
            }
        }
        return playerList;
    }

    /// <summary>
    /// 添加当前焰火
    /// </summary>
    /// <param name="firework"></param>
    public void AddFireWork(FireWorkInfo firework)
    {
        // Duplicates are detected with Equals, as List.Contains uses, and are logged rather than
        // added.
        if (!m_FireWorkList.Contains(firework))
        {
            m_FireWorkList.Add(firework);
        }
        else
        {
            GlobalFunc.LogError("have this fireworkinfo");
        }
    }

    public bool CanPlayFireWork(FireWorkInfo firework)
    {
        bool result = true;
        FireWorkInfo minFireWork = null;
        // The candidate is added temporarily and removed before returning, so the list ends sorted
        // but without it.
        m_FireWorkList.Add(firework);
        // Checks only when the candidate would make more than five, for example five playing plus
        // one new. It is refused if it sorts lowest itself, or if the lowest one is anything but a
        // free firework.
        if (m_FireWorkList.Count > 5)
        {
            // List.Sort needs FireWorkInfo to be comparable and throws InvalidOperationException
            // otherwise.
            m_FireWorkList.Sort();
            minFireWork = m_FireWorkList[0];
            if (firework.Equals(minFireWork))
            {
                result = false;
            }
            else
            {
                if (minFireWork.level != (int)EFireWorkLevel.Free)
                {
                    result = false;
                }
            }
        }
        m_FireWorkList.Remove(firework);
        return result;
    }

    /// <summary>
    /// 移除焰火
    /// </summary>
    /// <param name="firework"></param>
    public void RemoveFirework(FireWorkInfo firework)
    {
        if (m_FireWorkList.Contains(firework))
        {
            m_FireWorkList.Remove(firework);
        }
        else
        {
            GlobalFunc.LogError("this firework have removed " + firework.plyayerid);
        }
    }

    /// <summary>
    /// 停止所有玩家动作
    /// </summary>
    public void ClearPlayerAni()
    {
        for(int i= 0;i<m_GuestList.Count;i++)
        {
            WeddingRoomPlayer player = m_GuestList[i];
            // The UnityEngine.Object bool conversion is false for both null and destroyed objects,
            // so guests whose GamePlayer was destroyed are skipped.
            if (player.m_GamePlayer)
            {
                player.m_GamePlayer.RoleAni.RemoveAllAnimation();
            }
        }
    }

    public int GetSeed()
    {
        int seed = 0;
        // Each ulong id is truncated to its low 32 bits and the sum wraps on overflow. For
        // example, bride 5, groom 7, room 100 and index 2 give 114, and the same room data always
        // gives the same seed.
        seed+= (int)m_BrideId;
        seed += (int)m_GroomId;
        seed += m_WeddingRoomID;
        seed += m_WeddingRoomIndex;
        return seed;
    }

    /// <summary>
    /// 清除数据
    /// </summary>
    public void ClearALLData()
    {
        // Every tracked body build is stopped before the guests are torn down, so none resumes on
        // a destroyed player.
        foreach (var v in m_CoroutineDic.Values)
        {
            if (v != null)
            {
                GameMain.maingame.StopCoroutine(v);
            }
        }
        m_CoroutineDic.Clear();
        while (m_GuestList.Count > 0)
        {
            WeddingRoomPlayer player = m_GuestList[0];
            // Each guest is removed from the list before its GamePlayer is handled, so the loop
            // always ends even if a guest has no GamePlayer.
            m_GuestList.RemoveAt(0);
            if (player.m_GamePlayer != null)
            {
                player.m_GamePlayer.RoleAni.RemoveAllAnimation();
                player.m_GamePlayer.RoleAni.RemoveMoveingScript();
                if (!player.m_IsMainPlayer)
                {
                    GamePlayer.DestoryPlayer(player.m_GamePlayer);
                }
                else
                {
                    // The main player's object is kept but detached from any parent and its body
                    // node is renamed "bone". It then gets its position reset and its own clothes
                    // rebuilt.
                    player.m_GamePlayer.transform.SetParent(null);
                    player.m_GamePlayer.RoleBody.BodyNode.name = "bone";
                    player.m_GamePlayer = null;

                    GamePlayer.MainPlayer.ResetPlayerPosition();
                    GamePlayer.MainPlayer.RoleFitting.InitClothInfo();
                    GameMain.maingame.StartCoroutine(GamePlayer.MainPlayer.RoleFitting.InitClothBody());
                }
            }
        }

        // Room fields are reset below, but m_IsHost, the speaker count, blessing and envelope
        // values, m_MaskSex, m_MarryOath, the static-data dictionaries and the RebulidPlayer
        // tokens are left as they are.
        m_FireWorkList.Clear();
        m_IndexCount = 0;

        #region 常用数据
        m_IsCreatingRoom = false;
        #endregion

        #region 房间数据
        m_WeddingRoomID = 0;
        m_PlayerStatus = EWeddingScenePlayerStatus.None;
        m_StrOath = String.Empty;
        m_WeddingRoomName = String.Empty;
        m_WeddingRoomIndex = 0;
        m_HasPassword = false;
        m_WeddingRoomPassword = String.Empty;
        m_GuestCount = 0;
        m_MaxGuestCount = 0;
        m_WeddingSceneState = EWeddingSceneState.None;
        m_WeddingSceneType = EWeddingSceneType.None;
        m_BrideId = 0;
        m_GroomId = 0;
        m_AudianceCount = 0;
        m_MaxAudianceCount = 0;
        m_CountDownTime = 0;
        m_StrBrideHeadUrl = String.Empty;
        m_StrGroomHeadUrl = String.Empty;
        #endregion
    }

    /// <summary>
    /// Clears the logic data.
    /// </summary>
    public override void ClearLogicData()
    {
        // The rebuild tokens are cleared before ClearALLData, and the singleton is dropped last,
        // so the next Instance access starts from defaults.
        m_coroutineList.Clear();
        m_coroutnieSign = 0;
        Instance.ClearALLData();
        s_WeddingRoomLogic = null;
    }
    #endregion
}
