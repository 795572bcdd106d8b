/*
 * Client-side controller for a party room. It handles the server messages bound in RegistLogicMsg
 * and the join, move, leave, status and attribute calls that other code forwards to its public
 * handlers. It keeps per-player records in m_PlayerDic, keyed by role id, and tracks which players
 * occupy which facility in m_FacilityToPlayersDic. Entering a room runs
 * OnHandlePlayerJoinSceneRsp, then InitRoomData, which decodes players and creates their
 * GamePlayer objects. Next, OnLoadPartyRoom loads the scene, the NPC and the UI, and InitAllPlayer
 * builds the bodies. Leaving runs BackToSelect, which calls ClearData. Property setters broadcast
 * UI events, and most handlers do nothing unless m_bRoomOpen is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using StaticData;

/// <summary>
/// 派对
/// </summary>
public class PartyLogic : LogicModule
{
    /// <summary>
    /// Set true when OnLoadPartyRoom begins and false once every body is built. While it is true,
    /// AddPlayer starts no body coroutine, UpdatePlayerStatus makes no visual change, clothing
    /// attribute keys are not treated as rebuild triggers, and BackToSelect waits before tearing
    /// anything down. ClearData resets it to false.
    /// </summary>
    private bool m_IsCreatingRoom = false;
    public bool IsCreatingRoom
    {
        get { return m_IsCreatingRoom; }
    }

    #region  Data(Server)

    /// <summary>
    /// InitRoomData fills these room fields from the join response. OnLoadPartyRoom looks up the
    /// scene config with m_SceneEntryId. The move, leave and join handlers compare the incoming
    /// scene id with m_RoomID, so messages for any other room are dropped.
    /// </summary>
    public int m_SceneEntryId = 0;
    //派对房间倒计时
    public double m_CountDownSeconds = 0;
    //房间index
    public int m_RoomIndex = 0;
    public int m_RoomID = 0;
    public string m_RoomName = null;
    public bool m_HasPassword = false;
    public string m_RoomPassword = null;
    public ulong m_HostId = 0;
    //派对交互设施Dict<entryId,state> 
    private Dictionary<int, PartyFacilitiesData> m_FacilitiesDict = new Dictionary<int, PartyFacilitiesData>();
    //派对场景参与者总活跃度
    private int m_RoomActivityValue = 0;
    //派对场景等级
    private int m_RoomLevel = 0;
    //篝火获得经验加成
    private int m_ExpAddModify = 0;
    //派对场景参与者获取的活跃度
    private int m_SceneActivityModify = 0;
    //是否开启派对烟花
    private bool m_EnableFireWork = false;
    //烤炉中现有食物数量
    private int m_FoodMount = 0;
    //当前货币兑换总值
    private int m_TotalCurrencyCost = 0;
    //派对烟花开放剩余秒数
    private int m_FireworlCountDownTime = 0;
    //派对烟花正在开放中
    private bool m_IsOpeningFirwWorks = false;
    //第二次烤肉大会开放时间
    private int m_BarbecueConventionNextOpen = 0;
    //烤肉大会倒计时
    private int m_BBQCountDownTime = 0;
    //抓海星倒计时
    private int m_StartBeatchCountDownTime = 0;
    //烤肉大会开放次数
    private int m_BBQOpenTimes = 0;
    //当前派对状态ID
    private int m_CurrentStateId = 0;
    //派对烟花下次开放
    private int m_NextFireworksOpen = 0;
    #endregion

    #region  self Data

    /// <summary>
    /// Set true by InitRoomData when the response carries scene info, and set false as the first
    /// step of BackToSelect. Nearly every network handler here returns at once while it is false,
    /// so messages that arrive during teardown change nothing. ClearData does not change it.
    /// </summary>
    private bool m_bRoomOpen = false;
    //自己房间的密码
    private string m_PartyRoomPassword = string.Empty;
    /// <summary>
    /// Written only from the Common component of the player state notification. Unlike most
    /// properties here, it raises no event when it changes.
    /// </summary>
    public int CurrentStateId
    {
        get
        {
            return m_CurrentStateId;
        }
        private set
        {
            if (m_CurrentStateId != value)
            {
                m_CurrentStateId = value;
            }
        }
    }

    //派对房间倒计时，客户端本地处理倒计时，发生变化会广播事件
    private int RoomCountDownTime
    {
        // This property is write-only. Every assignment broadcasts the countdown change, even when
        // the value is unchanged, so listeners read m_CountDownSeconds directly. Only
        // OnHandlePartySceneEndTimeChangedNtf assigns it. InitRoomData and the Common state
        // handler write the field directly and raise no event.
        set
        {
            m_CountDownSeconds = value;
            EventManager.BroadcastL2UEvent(EventTypeEnum.Party_RoomCountDownTimeChange.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    //一次烤肉大会可以开启次数
    public int BBQOpenTimes
    {
        get
        {
            return m_BBQOpenTimes;
        }
        set
        {
            m_BBQOpenTimes = value;
        }
    }

    //烤炉中现有食物数量
    public int FoodMount
    {
        get
        {
            return m_FoodMount;
        }
        set
        {
            if (m_FoodMount != value)
            {
                m_FoodMount = value;
                EventManager.BroadcastL2UEvent(EventTypeEnum.Party_FoodMountChange.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    //烤肉大会倒计时
    public int BBQCountDownTime
    {
        get
        {
            return m_BBQCountDownTime;
        }
        // The start effect and the start event fire only when the value moves from zero or below
        // to a positive number. For example, 0 → 30 adds effect 1 and broadcasts the start, while
        // a later 30 → 25 only stores the new value. Setting it to 0 on component close re-arms
        // the trigger for the next round. Values are seconds, because the state handler divides
        // CountdownMs by 1000.
        private set
        {
            if (m_BBQCountDownTime <= 0 && value > 0)
            {
                m_BBQCountDownTime = value;
                //烤肉大会开始 播放烤肉大会场景效果
                AddPartyEffect(1);
                //烤肉大会开始广播
                EventManager.BroadcastL2UEvent(EventTypeEnum.Party_BarbecueConventionStart.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                m_BBQCountDownTime = value;
            }
        }
    }

    // 抓海星剩余时间
    public int StartBeatchCountDownTime
    {
        get
        {
            return m_StartBeatchCountDownTime;
        }

        // The state handler assigns CountdownMs unconverted, while the barbecue and firework
        // countdowns are divided by 1000. The close handler sets it to 0.
        private set
        {
            m_StartBeatchCountDownTime = value;
        }
    }

    //当前货币兑换总值
    public int TotalCurrencyCost
    {
        get
        {
            return m_TotalCurrencyCost;
        }
        set
        {
            if (m_TotalCurrencyCost != value)
            {
                m_TotalCurrencyCost = value;
            }
        }
    }

    //派对烟花下次开放
    public int NextFireworksOpen
    {
        get
        {
            return m_NextFireworksOpen;
        }

        private set
        {
            if (m_NextFireworksOpen != value)
            {
                m_NextFireworksOpen = value;
            }
        }
    }

    //派对烟花开放剩余秒数
    public int FireworlCountDownTime
    {
        get
        {
            return m_FireworlCountDownTime;
        }
        // Uses the same rising-edge rule as BBQCountDownTime, but here effect 0 is added and the
        // event is broadcast before the new value is stored. With a previous value of 0, a
        // notification of 90500 ms arrives as 90 and starts the effect. A notification under 1000
        // ms becomes 0 and starts nothing.
        private set
        {
            if (m_FireworlCountDownTime <= 0 && value > 0)
            {
                //烟花开始 播放烟花场景效果
                AddPartyEffect(0);
                EventManager.BroadcastL2UEvent(EventTypeEnum.Party_FireworkStart.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
            m_FireworlCountDownTime = value;
        }
    }

    //派对烟花正在开放中
    public bool IsOpeningFireworks
    {
        get
        {
            return m_IsOpeningFirwWorks;
        }

        // Broadcasts only when the boolean actually flips. The state handler sets it from
        // CountdownMs > 0.
        private set
        {
            if (m_IsOpeningFirwWorks != value)
            {
                m_IsOpeningFirwWorks = value;
                EventManager.BroadcastL2UEvent(EventTypeEnum.Party_IsOponFireworksChange.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }


    //第二次烤肉大会开放时间
    public int BarbecueConventionNextOpen
    {
        get
        {
            return m_BarbecueConventionNextOpen;
        }

        private set
        {
            if (m_BarbecueConventionNextOpen != value)
            {
                m_BarbecueConventionNextOpen = value;
                EventManager.BroadcastL2UEvent(EventTypeEnum.Party_TotalCurrencyCostChange.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    //派对场景等级
    public int RoomLevel
    {
        get
        {
            return m_RoomLevel;
        }

        // Unlike InitRoomData, which writes m_RoomLevel directly with no event, this setter
        // broadcasts the level change, and only when the value differs.
        private set
        {
            if (m_RoomLevel != value)
            {
                m_RoomLevel = value;
                EventManager.BroadcastL2UEvent(EventTypeEnum.Party_RoomLevelChange.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    //派对场景参与者总活跃度
    public int RoomActivityValue
    {
        get
        {
            return m_RoomActivityValue;
        }

        private set
        {
            if (m_RoomActivityValue != value)
            {
                m_RoomActivityValue = value;
                EventManager.BroadcastL2UEvent(EventTypeEnum.Party_RoomActivityChange.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    // 派对交互设施Dict<entryId,state> 
    public Dictionary<int, Protocols.PartyFacilitiesData> FacilitiesDict
    {
        get
        {
            return m_FacilitiesDict;
        }

        // A non-null value replaces the held reference with the dictionary from the notification
        // itself. A null value empties the current dictionary instead. The change event is
        // broadcast in both cases, even if the contents are identical.
        private set
        {
            if (value != null)
            {
                m_FacilitiesDict = value;
            }
            else
            {
                m_FacilitiesDict.Clear();
            }
            EventManager.BroadcastL2UEvent(EventTypeEnum.Party_FacilitiesActivityChange.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    //派对房间密码
    public string PassWord
    {
        get
        {
            return m_PartyRoomPassword;
        }

        set
        {
            m_PartyRoomPassword = value;
        }
    }
    #endregion

    #region Data(Client自己的数据)
    /// <summary>
    /// Holds one entry per role in the room, the main player included. Every lookup goes through
    /// GetPlayerInfoById, which returns null for unknown ids.
    /// </summary>
    private Dictionary<ulong, PartyPlayerInfor> m_PlayerDic = new Dictionary<ulong, PartyPlayerInfor>();
    /// <summary>
    /// Maps a role id to the coroutine currently building that player's body. An entry is added by
    /// AddPlayer or UpdatePlayerStatus. It is removed when the coroutine finishes, or when
    /// RemovePlayer or UpdatePlayerStatus stops the coroutine. While an entry exists,
    /// UpdatePlayerStatus will not start a second rebuild for that player.
    /// </summary>
    public Dictionary<ulong, Coroutine> m_CoroutineDic = new Dictionary<ulong, Coroutine>();
    //设施和玩家的关系
    public Dictionary<int, List<ulong>> m_FacilityToPlayersDic = new Dictionary<int, List<ulong>>();
    /// <summary>
    /// Together with m_coroutnieSign, this forms a one-at-a-time queue for RebulidPlayer. Each run
    /// waits until the list is empty, adds a fresh number (1, then 2, and so on), rebuilds the
    /// clothing, and then removes its number so the next waiting run can start.
    /// </summary>
    private List<int> m_coroutineList = new List<int>();
    private PartyData m_PartyData;
    public PartyData PartyData
    {
        get
        {
            // Created lazily on first access. Handlers that read m_PartyData directly depend on
            // this property having been read earlier.
            if (m_PartyData == null)
            {
                m_PartyData = new PartyData();
            }
            return m_PartyData;
        }
    }

    /// <summary>
    /// The NPC built by OnLoadPartyRoom from the scene's NpcInfo. It stays null when the scene has
    /// no NPC or its config entry is missing. ClearData destroys it.
    /// </summary>
    private GamePlayer m_Npc;
    private static PartyLogic s_PartyLogic = null;

    private int m_coroutnieSign = 0;//协程排队标记

    #endregion

    public static PartyLogic partyLogic
    {
        get
        {
            // Lazily creates the single shared instance on first access. OnLoadPartyRoom reads the
            // scene config through this instance.
            if (s_PartyLogic == null)
            {
                s_PartyLogic = new PartyLogic();
            }

            return s_PartyLogic;
        }
    }

    public override void RegistLogicMsg()
    {
        // Each registration binds a protocol id to a private handler. Join, move, leave, status
        // and attribute messages are not listed here; other code delivers them through the public
        // OnHandle methods below.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_THEME_LIST_NTF, OnHandlePartyThemeListNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_INTERACTION_NTF, OnHandlePlayerInteractionNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_INTERACTION_RSP, OnHandleInteractionRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_PLAYER_STATE_NTF, OnHandleSceneStateNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_PLAYER_FIREWORKS_OPEN_RSP, OnHandlePlayerFireworkOpenRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_SCENE_ENTITIES_SPAWN_NTF, OnHandleSceneEntitiesSpawnNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_PLAYER_PICK_ITEM_RSP, OnHandlePlayerPickItemRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_SCENE_REMOVE_ENTITY_NTF, OnHandleSceneRemoveEntityNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_PLAYER_STAR_BEACH_PICK_RSP, OnHandlePickBeachItemRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_PLAYER_BARBECUE_FOOD_BUY_RSP, OnHandelBarbecueBuyRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_BUFF_PLAYER_ADD_BUFF_NTF, OnHandlePartyPlayerAddBuffNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_BUFF_PLAYER_REMOVE_BUFF_NTF, OnHandlePartyPlayerRemoveBuffNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_BUFF_PLAYER_UPDATE_BUFF_NTF, OnHandlePartyPlayerUpdateBuffNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_SCENE_END_TIME_CHANGED_NTF, OnHandlePartySceneEndTimeChangedNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_SCENE_ACTIVITY_RANK_LIST_RSP, OnhandlePartySceneActivityRankListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_COMPONENT_CLOSE_NTF, OnHandlePartyComponentCloseNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PARTY_TOTAL_ACTIVITY_CHANGED_NTF, OnHandlePartyTotalActivityChangedNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_CANCEL_PARTY_EQUIP_RSP, OnHandlePartyRemovePartyEquipRsp);
    }

    //清理数据
    public override void ClearLogicData()
    {
        //回到主界面时才清数据，在会场保留数据，不然会场UI需要一直处理很多特效相关内容
        ClearData();
    }

    #region Player Action
    public void RefreshAchievementQuest()
    {
        EventManager.BroadcastL2UEvent(EventTypeEnum.Party_RefreshAchievementQuest.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
    }

    //广播玩家进入场景
    public void OnHandlePlayerJoinSceneRsp(PlayerJoinSceneRsp rsp)
    {
        // Entering a party scene stores the room data before loading starts, so m_PlayerDic is
        // complete when InitAllPlayer takes its snapshot. A lobby response means different things
        // depending on the current location. From the party scene it is a return to the lobby.
        // From the lobby it either requests the sub-scene given by mySubSceneIndex or, when that
        // index is 0 or less, announces the lobby join. Any other scene type or location does
        // nothing.
        if (rsp.sceneType == (int)ESceneType.Party_Scene)
        {
            //进入场景
            InitRoomData(rsp);
            GameMain.maingame.StartCoroutine(OnLoadPartyRoom());
        }
        else if (rsp.sceneType == (int)ESceneType.Party_Lobby)
        {
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
            {
                //会场中发起返回大厅
                GameMain.maingame.StartCoroutine(BackToSelect());
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYLOBBY)
            {
                if (rsp.mySubSceneIndex > 0)
                {
                    //在大厅中，发起加入会场
                    SceneLogic.Instance.PlayerTryJoinSceneReq(rsp.mySubSceneIndex);
                }

                else
                {
                    EventManager.BroadcastL2UEvent(EventTypeEnum.Party_JoinPartyLobby.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
        }
    }

    public List<AchievementEntry> GetBeatchQuestEntryList()
    {
        List<AchievementEntry> questEntryList = new List<AchievementEntry>();
        // Returns an empty list when the catalog returns null. Items are sorted by Id in ascending
        // order, so the result keeps that order.
        List<AchievementItem> items = AchievementLogic.Instance.GetItemsByAchievementCatalog(AchievementCatalog.Party);
        if (items != null)
        {
            items.Sort((AchievementItem a1, AchievementItem a2) =>
           {
               return a1.Id - a2.Id;
           });

            for (int i = 0; i < items.Count; i++)
            {
                AchievementEntry questEntry = AchievementLogic.Instance.GetEntryById(items[i].Id);
                // Keeps only entries whose CountType is 1 and whose PartyStarBeach is 1. Entries
                // that have no config are skipped.
                if (questEntry != null && questEntry.CountType == 1 && questEntry.PartyStarBeach == 1)
                {
                    questEntryList.Add(questEntry);
                }
            }
        }
        return questEntryList;
    }

    //有相同设施的人的位置
    public List<int> HasPlayerPosList(int facilityId)
    {
        // Collects the seat positions held by current users of the facility. Users with position 0
        // or below, and ids with no player record, are skipped. An unknown facility gives an empty
        // list.
        List<int> list = new List<int>();
        if (m_FacilityToPlayersDic.ContainsKey(facilityId))
        {
            List<ulong> playersList = m_FacilityToPlayersDic[facilityId];
            for (int i = 0; i < playersList.Count; i++)
            {
                PartyPlayerInfor playerInfo = GetPlayerInfoById(playersList[i]);
                if (playerInfo != null && playerInfo.m_InteractivePosition > 0)
                {
                    list.Add(playerInfo.m_InteractivePosition);
                }
            }
        }
        return list;
    }

    //玩家是否使用当前设施
    public bool IsInFacility(int facilityId)
    {
        // Checks the main player's role id against the facility's user list. The ContainsKey test
        // comes first because the indexer would throw on a missing key.
        return m_FacilityToPlayersDic.ContainsKey(facilityId) && m_FacilityToPlayersDic[facilityId].Contains(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
    }

    public int GetFacilityPlayerCount(int facilityId)
    {
        if (m_FacilityToPlayersDic.ContainsKey(facilityId))
        {
            return m_FacilityToPlayersDic[facilityId].Count;
        }
        return 0;
    }

    public void AddFacilityUser(int facilityId, ulong playerId)
    {
        if (m_FacilityToPlayersDic.ContainsKey(facilityId))
        {
            // A repeated registration is logged and ignored, so each role id appears at most once
            // per facility. The first user of a facility creates its list.
            if (m_FacilityToPlayersDic[facilityId].Contains(playerId))
            {
                GlobalFunc.LogError("this player has interaction this facility" + playerId);
            }
            else
            {
                m_FacilityToPlayersDic[facilityId].Add(playerId);
            }
        }
        else
        {
            List<ulong> playerList = new List<ulong>();
            playerList.Add(playerId);
            m_FacilityToPlayersDic.Add(facilityId, playerList);
        }
    }

    public void RemoveFacilityUser(int facilityId, ulong playerId)
    {
        // When the last user leaves, the key is removed, so GetFacilityPlayerCount and
        // IsInFacility fall back to their not-found results. Removing an id that is not registered
        // only logs an error.
        if (m_FacilityToPlayersDic.ContainsKey(facilityId) && m_FacilityToPlayersDic[facilityId].Contains(playerId))
        {
            m_FacilityToPlayersDic[facilityId].Remove(playerId);
            if (m_FacilityToPlayersDic[facilityId].Count == 0)
            {
                m_FacilityToPlayersDic.Remove(facilityId);
            }
        }
        else
        {
            GlobalFunc.LogError("this player not interaction this facility" + playerId);
        }
    }

    //其他玩家
    public List<PartyPlayerInfor> GetAudiances()
    {
        List<PartyPlayerInfor> list = new List<PartyPlayerInfor>();
        // Copies the keys first and then filters for Audiance status. The result is the same as
        // GetAudianceList.
        List<ulong> idList = new List<ulong>(m_PlayerDic.Keys);
        for (int i = 0; i < idList.Count; i++)
        {
            if (m_PlayerDic[idList[i]].m_PlayerStatus == Protocols.EPartyScenePlayerStatus.Audiance)
            {
                list.Add(m_PlayerDic[idList[i]]);
            }
        }
        return list;
    }

    //通过id找到玩家
    public PartyPlayerInfor GetPlayerInfoById(ulong playerId)
    {
        if (m_PlayerDic.ContainsKey(playerId))
        {
            return m_PlayerDic[playerId];
        }
        return null;

    }

    // 获得所有玩家
    public List<PartyPlayerInfor> GetAllPlayer()
    {
        // Returns a new list, so callers can change it without touching m_PlayerDic.
        return new List<PartyPlayerInfor>(m_PlayerDic.Values);
    }

    // 获得观众
    public List<PartyPlayerInfor> GetAudianceList()
    {
        List<PartyPlayerInfor> list = new List<PartyPlayerInfor>();
        foreach (var item in m_PlayerDic)
        {
            if (item.Value.m_PlayerStatus == EPartyScenePlayerStatus.Audiance)
            {
                list.Add(item.Value);
            }
        }
        return list;
    }

    #endregion
    #region Data Action
    //1,清数据
    public void ClearData()
    {
        // Writes the backing fields directly instead of going through the setters, so no change
        // events fire during teardown. m_RoomID, m_SceneEntryId, m_CountDownSeconds,
        // m_BBQOpenTimes and m_bRoomOpen are not touched here.
        m_IsCreatingRoom = false;
        m_RoomActivityValue = 0;
        m_RoomLevel = 0;
        m_ExpAddModify = 0;
        m_SceneActivityModify = 0;
        m_EnableFireWork = false;
        m_FoodMount = 0;
        m_TotalCurrencyCost = 0;
        m_FireworlCountDownTime = 0;
        m_IsOpeningFirwWorks = false;
        m_BBQCountDownTime = 0;
        m_StartBeatchCountDownTime = 0;
        // The effects must be removed while m_PlayerDic still holds the players, because
        // RemovePartyEffect iterates that dictionary.
        RemovePartyEffect(0);
        RemovePartyEffect(1);
        #region 玩家部分清理
        // Works from a copy of the values, so the dictionary is not enumerated while players are
        // destroyed.
        List<PartyPlayerInfor> playerList = new List<PartyPlayerInfor>(m_PlayerDic.Values);
        while (playerList.Count > 0)
        {
            PartyPlayerInfor player = playerList[0];
            playerList.RemoveAt(0);
            if (player.m_GamePlayer != null)
            {
                player.m_GamePlayer.transform.SetParent(null);
                //清理动作绑定
                player.m_GamePlayer.RoleAni.RemoveAllAnimation();
                player.m_GamePlayer.RoleAni.RemoveMoveingScript();
                player.m_GamePlayer.RoleAni.RemoveAnimatorCtrl();
                // Other players' objects are destroyed. The main player's object survives and is
                // restored for the world scene: it is unparented, its body node is renamed, its
                // position is reset, its buff title and buff effect are removed, and its clothing
                // is rebuilt in a coroutine. The record's reference to it is also cleared.
                if (!player.m_IsMainPlayer)
                {
                    GamePlayer.DestoryPlayer(player.m_GamePlayer);
                }
                else
                {
                    //恢复
                    player.m_GamePlayer.transform.SetParent(null);
                    player.m_GamePlayer.RoleBody.BodyNode.name = "bone";
                    player.m_GamePlayer = null;
                    GamePlayer.MainPlayer.ResetPlayerPosition();
                    if (GamePlayer.MainPlayer.RoleTitle != null)
                    {
                        GamePlayer.MainPlayer.RoleTitle.HideTitleBuffer();
                    }
                    //清理主角buffeffect
                    if (!string.IsNullOrEmpty(player.m_BuffEffect))
                    {
                        GamePlayer.MainPlayer.RemoveEffect(player.m_BuffEffect);
                    }

                    GamePlayer.MainPlayer.RoleFitting.InitClothInfo();
                    GameMain.maingame.StartCoroutine(GamePlayer.MainPlayer.RoleFitting.InitClothBody());
                }
            }
        }
        // The NPC's animator controller is removed before the NPC object is destroyed.
        if (m_Npc != null)
        {
            m_Npc.RoleAni.RemoveAnimatorCtrl();
            GamePlayer.DestoryPlayer(m_Npc);
            m_Npc = null;
        }

        // The collections are emptied only after every GamePlayer has been handled, since the loop
        // above reads each record's m_GamePlayer.
        m_PlayerDic.Clear();
        m_CoroutineDic.Clear();
        m_FacilityToPlayersDic.Clear();

        #endregion
        m_FacilitiesDict.Clear();
    }
    //2数据初始化
    public void InitRoomData(PlayerJoinSceneRsp info)
    {
        // Does nothing unless both the response and its sceneInfo are present. Opening the room
        // here lets the handlers accept messages that arrive while the scene is still loading.
        if (info != null && info.sceneInfo != null)
        {
            m_bRoomOpen = true;
            //初始化房间数据
            if (info.sceneInfo.briefInfo != null)
            {
                // Room fields are set only when briefInfo is a PartySceneInfoNtf. A brief of any
                // other type leaves the previous values in place.
                PartySceneInfoNtf Ntf = info.sceneInfo.briefInfo as PartySceneInfoNtf;
                if (Ntf != null)
                {
                    m_RoomName = Ntf.sceneName;
                    m_SceneEntryId = Ntf.sceneEntryId;
                    m_CountDownSeconds = Ntf.countDownSeconds;
                    m_RoomIndex = Ntf.sceneIndex;
                    m_RoomID = Ntf.sceneId;
                    m_RoomLevel = Ntf.level;
                }
            }



            //场景具体玩家信息
            if (info.sceneInfo.listPlayerInfo != null)
            {
                for (int i = 0; i < info.sceneInfo.listPlayerInfo.Count; i++)
                {
                    // Entries that are not PartyScenePlayerDetailInfo are skipped silently.
                    PartyScenePlayerDetailInfo detail = info.sceneInfo.listPlayerInfo[i] as PartyScenePlayerDetailInfo;


                    if (detail != null)
                    {
                        PartyPlayerInfor playerInfor = new PartyPlayerInfor();
                        playerInfor.DoDecode(detail);
                        //判断是否已经有了此玩家
                        if (m_PlayerDic.ContainsKey(playerInfor.m_RoleId))
                        {
                            GlobalFunc.LogError("this player has create name = " + playerInfor.m_RoleName);
                            continue;
                        }
                        //判断是否在使用设施
                        if (playerInfor.m_InteractiveObjId > 0)
                        {
                            AddFacilityUser(playerInfor.m_InteractiveObjId, playerInfor.m_RoleId);
                        }
                        //合并初始化数据
                        if (detail.attrs != null)
                        {
                            //本地化数据
                            detail.attrs.Decode();
                            //合并数据
                            playerInfor.m_AttrData.Merge(detail.attrs.AttrsDict);
                            //创建角色对象
                            CreatePlayerLogic(playerInfor);
                            //记录玩家
                            m_PlayerDic.Add(playerInfor.m_RoleId, playerInfor);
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

    //3,创建角色对象
    public void CreatePlayerLogic(PartyPlayerInfor player)
    {
        // Only the logical GamePlayer is set up here. Bodies are built later by
        // CreatePlayerPhysics or RebuildPlayerBody. The main player reuses GamePlayer.MainPlayer.
        // If its status has no body, the body node is hidden and its body, effect, title and root
        // are moved to the hidden or UI layers.
        if (player.m_IsMainPlayer)
        {
            player.m_GamePlayer = GamePlayer.MainPlayer;
            if (!HasBody(player.m_PlayerStatus))
            {
                player.m_GamePlayer.RoleBody.BodyNode.gameObject.SetActive(false);
                player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
                player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect_Hide);
                GlobalFunc.SetLayer(player.m_GamePlayer.RoleTitle.gameObject, EGameLayer.Player_Title_Hide);
                GlobalFunc.SetLayer(player.m_GamePlayer.gameObject, EGameLayer.Player_UIBody);
            }
        }
        else
        {
            //账户信息处理
            player.m_AttrData.RoleId = player.m_RoleId;
            player.m_AttrData.Name = player.m_RoleName;
            player.m_AttrData.Sex = player.m_RoleSex;
            player.m_AttrData.Level = player.m_Level;
            player.m_GamePlayer = GamePlayer.CreatePlayer(player.m_AttrData, false);
        }
    }

    //是否需要隐藏自己
    public bool HasBody(Protocols.EPartyScenePlayerStatus status)
    {
        // Only Host and Guest have a body in the scene. Audiance, None and any unknown value do
        // not, and None is also logged as an error.
        bool isHasBody = true;
        switch (status)
        {
            case EPartyScenePlayerStatus.None:
                GlobalFunc.LogError("player status is error");
                isHasBody = false;
                break;
            case EPartyScenePlayerStatus.Host:
                isHasBody = true;
                break;
            case EPartyScenePlayerStatus.Guest:
                isHasBody = true;
                break;
            case EPartyScenePlayerStatus.Audiance:
                isHasBody = false;
                break;
            default:
                isHasBody = false;
                break;
        }

        return isHasBody;
    }
    //4，初始化玩家角色
    public IEnumerator InitAllPlayer()
    {
        // Waits one frame first. It then builds players one at a time from a snapshot of
        // m_PlayerDic taken at that moment. Pumping the inner iterator by hand discards whatever
        // it yields, so each inner step costs exactly one frame.
        yield return null;
        IEnumerator itor = null;
        List<PartyPlayerInfor> playerList = new List<PartyPlayerInfor>(m_PlayerDic.Values);
        int playerCount = playerList.Count;
        int i = 0;
        while (i < playerCount)
        {
            PartyPlayerInfor player = playerList[i];
            itor = CreatePlayerPhysics(player);
            while (itor.MoveNext())
            {
                yield return null;
            }
            i++;
        }
    }

    public IEnumerator CreatePlayerPhysics(PartyPlayerInfor player, bool isNewEnterPlayer = false)
    {
        IEnumerator itor;
        // Bodies are built only for non-audience players that have a GamePlayer. The main player
        // rebuilds its clothing and returns to the visible scene layers. Other players get a new
        // scene-layer body.
        if (player.m_PlayerStatus != Protocols.EPartyScenePlayerStatus.Audiance && player.m_GamePlayer != null)
        {
            if (player.m_IsMainPlayer)
            {
                itor = player.m_GamePlayer.RoleFitting.InitClothBody();
                while (itor.MoveNext())
                {
                    yield return null;
                }
                player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
                player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect);
                GlobalFunc.SetLayer(player.m_GamePlayer.RoleTitle.gameObject, EGameLayer.Player_Title);
                GlobalFunc.SetLayer(player.m_GamePlayer.gameObject, EGameLayer.Default);
            }
            else
            {
                //创建模型
                itor = player.m_GamePlayer.CreateBody(EGameLayer.Player_SceneBody, true);
                while (itor.MoveNext())
                {
                    yield return null;
                }

            }
        }

        //加载动作控制器
        itor = player.m_GamePlayer.RoleAni.LoadAnimatorCtrl("PartyController");
        while (itor.MoveNext())
        {
            yield return null;
        }

        //调用场景函数
        if (PartyScene.Current != null)
        {
            itor = PartyScene.Current.HandlePlayerEnterSyc(player, isNewEnterPlayer);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }

        if (player.m_GamePlayer.MovementMotor != null)
        {
            // The facing direction keeps only the X and Z components, with Y forced to 0, so the
            // stored direction stays in the horizontal plane.
            player.m_GamePlayer.MovementMotor.movementDirection = new Vector3(player.fDirectionX, 0, player.fDirectionZ);
        }

        AnimatorMoveController moveController = player.m_GamePlayer.gameObject.GetComponent<AnimatorMoveController>();
        // Applies a buff walk recorded before the body existed. OnHandlePartyPlayerAddBuffNtf
        // stores m_BuffAniId even when the animator is not ready yet.
        if (moveController != null && player.m_GamePlayer.RoleAni.OwnerAnimator != null && player.m_BuffAniId > 0)
        {
            moveController.ChangeWalk(player.m_BuffAniId);
        }
        // Only coroutines started by AddPlayer pass true, and they remove their own m_CoroutineDic
        // entry here when they finish.
        if (isNewEnterPlayer)
        {
            m_CoroutineDic.Remove(player.m_RoleId);
        }
    }
    //回到选择场景
    public IEnumerator BackToSelect()
    {
        // Closing the room first makes the handlers ignore messages during teardown. The main
        // player's visibility is restored before any waiting happens.
        m_bRoomOpen = false;
        CommonUI.Instance.TipsBox.HideAllTipsBox();
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
        //恢复自己对象
        GamePlayer.MainPlayer.RoleBody.BodyNode.gameObject.SetActive(true);
        GamePlayer.MainPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
        GamePlayer.MainPlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect);
        GlobalFunc.SetLayer(GamePlayer.MainPlayer.RoleTitle.gameObject, EGameLayer.Player_Title);
        GlobalFunc.SetLayer(GamePlayer.MainPlayer.gameObject, EGameLayer.Default);
        // If a room load is still in progress, this waits until it finishes, so UI and data are
        // not destroyed while OnLoadPartyRoom is still building them.
        while (m_IsCreatingRoom)
        {
            yield return null;
        }

        //销毁所有界面
        UIManager.DestroyAllUI();
        //清数据
        ClearData();
        //进入世界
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
        //打开派对选择界面
        itor = UIManager.ShowUIAsync(EWndID.UI_PartySelect);
        while (itor.MoveNext()) yield return null;
        // The leave request is sent only after the world scene and the party select window are
        // both up.
        SceneLogic.Instance.PlayerLeaveSceneReq(false);

        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
        FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD);
    }

    //节日会场加载会场
    private IEnumerator OnLoadPartyRoom()
    {


        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
        //设置当前状态
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.PARTYSCENE;
        m_IsCreatingRoom = true;
        UIManager.DestroyAllUI();
        IEnumerator itor = null;
        PartySceneEntry sceneEntry = partyLogic.PartyData.GetSceneDataById(m_SceneEntryId);
        // When the scene entry id has no config, the coroutine ends here: the scene is not loaded,
        // the completion message is not sent, and m_IsCreatingRoom stays true.
        if (sceneEntry == null)
        {
            GlobalFunc.LogError("sceneEntry id is error: " + m_SceneEntryId);
            yield break;
        }

        //加载场景
        itor = SceneLoader.LoadStageScene("Juhui");
        while (itor.MoveNext())
        {
            yield return null;
        }

        if (MSceneBehaviour.Current != null)
        {
            // The layer list includes the hidden and UI-body layers that CreatePlayerLogic and
            // UpdatePlayerStatus use for bodiless players.
            MSceneBehaviour.Current.ChangeCameraMask(new EGameLayer[] { EGameLayer.Player_UIBody, EGameLayer.UI, EGameLayer.Player_Effect_Hide, EGameLayer.Player_Title_Hide }, false);
        }
        //创建NPC
        PartyScene scene = PartyScene.Current;
        if (scene != null && scene.NpcInfo != null)
        {
            PlayerAttrData attr = new PlayerAttrData();
            //读取配置表
            SceneNPCEntry npcEntry = this.PartyData.GetNpcDataById(scene.NpcInfo.Id);
            if (npcEntry != null)
            {
                attr.Sex = (ESex)(npcEntry.Sex);
                attr.Name = npcEntry.Name;
                Dictionary<string, object> clothdic = GetNpcClothData(npcEntry.Cloth);
                attr.Merge(clothdic);
                m_Npc = GamePlayer.CreatePlayer(attr, false);
                itor = m_Npc.CreateBody(EGameLayer.Player_SceneBody);
                while (itor.MoveNext())
                {
                    yield return null;
                }
                // When the NPC is clicked, the click is ignored if the main player has no record
                // or is in the audience. At a distance of more than 3 units, a tip is shown;
                // otherwise the NPC click event is broadcast.
                m_Npc.RoleTrigger.EnableTrigger(delegate (PlayerAttrData a)
                {
                    PartyPlayerInfor partyPlayerInfor = GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
                    if (partyPlayerInfor == null || partyPlayerInfor.m_PlayerStatus == EPartyScenePlayerStatus.Audiance)
                    {
                        return;
                    }
                    if (Vector3.Distance(m_Npc.transform.position, GamePlayer.MainPlayer.transform.position) > 3)
                    {
                        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Party_DistanceToTargetTooLong"));
                    }
                    else
                    {
                        EventManager.BroadcastL2UEvent(EventTypeEnum.Party_ClickNpc.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
                    }
                });
                m_Npc.transform.position = scene.NpcInfo.Pos.position;
                m_Npc.transform.rotation = scene.NpcInfo.Pos.rotation;
                //解析对话
                List<string> npcDialogs = new List<string>(npcEntry.Dialogue.Split('|'));
                m_Npc.CreateNpcTitle(npcEntry.Name, npcDialogs, 2f);
                //创建动作控制器
                itor = m_Npc.RoleAni.LoadAnimatorCtrl("PartyController");
                while (itor.MoveNext())
                {
                    yield return null;
                }
                // The animator parameters can be set only after LoadAnimatorCtrl has finished,
                // which is why the load is pumped to completion first. Sex 1 sets Boy to true.
                m_Npc.RoleAni.OwnerAnimator.SetBool("Boy", npcEntry.Sex == 1);
                m_Npc.RoleAni.OwnerAnimator.SetTrigger("Start");
                m_Npc.RoleAni.OwnerAnimator.SetBool("Npc", true);
            }
        }

        //显示UI 
        itor = UIManager.ShowUIAsync(EWndID.UI_PartyRoom);
        while (itor.MoveNext())
        {
            yield return null;
        }
        //初始化玩家位置和物理
        itor = InitAllPlayer();
        while (itor.MoveNext())
        {
            yield return null;
        }

        // The flag is cleared before the completion message is sent. Players who join after this
        // point get their own body coroutine in AddPlayer.
        m_IsCreatingRoom = false;
        ClientSceneLoadCompletedReq req = new ClientSceneLoadCompletedReq();
        ClientNet.SendMessage(req);
        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World);
        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
    }

    private Dictionary<string, object> GetNpcClothData(string cloth)
    {
        Dictionary<string, object> dic = new Dictionary<string, object>();
        // Parses entries of the form type:id joined by '|'. For example, "3:1001|5:2002" becomes
        // two entries keyed by the EItemType names of 3 and 5, with values 1001 and 2002. Entries
        // with no ':' are skipped, and so are entries whose id is not an integer. A non-numeric
        // type makes int.Parse throw, and a repeated type makes Add throw.
        string[] cs = cloth.Split('|');
        if (cs.Length > 0)
        {
            for (int i = 0; i < cs.Length; i++)
            {
                string[] type_id = cs[i].Split(':');
                if (type_id.Length > 1)
                {
                    int cloth_id = 0;
                    if (int.TryParse(type_id[1], out cloth_id))
                    {
                        EItemType type = (EItemType)int.Parse(type_id[0]);
                        dic.Add(type.ToString(), cloth_id);
                    }
                }
            }
        }
        return dic;
    }

    //跳转系统的跳转
    public void LocationLinkToWorld()
    {
        // The location is set to WORLD before BackToSelect starts, so the party lobby branch of
        // OnHandlePlayerJoinSceneRsp does not match while the return is under way.
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
        GameMain.maingame.StartCoroutine(BackToSelect());
    }


    /// <summary>
    /// Returns the player's previous status as an int, or 0 when the player is unknown.
    /// </summary>
    public int OnHandleChangeStatusNTF(PlayerChangeStatusNtf netMsg)
    {
        return UpdatePlayerStatus(netMsg);
    }

    public void OnHandlePlayerMoveNTF(ScenePlayerMoveReq req, ulong movePlayerId)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        //去掉逆向位置未及时更新导致卡顿问题 需要通过服务器来保证移动方向的正确性
        if (req != null && req.sceneID == m_RoomID)
        {
            PartyPlayerInfor playerInfo = GetPlayerInfoById(movePlayerId);
            if (playerInfo != null)
            {
                // The position is always stored in the record. The transform is moved only for
                // players not on a facility, so a seated player stays at the seat even while move
                // messages keep arriving.
                playerInfo.UpdatePosition(req);
                GamePlayer player = playerInfo.m_GamePlayer;
                if (player != null && player.MovementMotor != null && playerInfo.m_InteractiveObjId <= 0)
                {
                    //设置位置
                    player.transform.position = new Vector3(req.fPosX, req.fPosY, req.fPosZ);
                    //设置方向
                    player.MovementMotor.movementDirection = new Vector3(req.fDirectionX, 0, req.fDirectionZ);
                }
            }
        }
    }

    public void OnHandlePlayerLeaveNTF(int sceneId, ulong leavePlayerId)
    {
        // Leave messages for other rooms, or once the room is left (BackToSelect), are ignored.
        if (sceneId != m_RoomID || !m_bRoomOpen)
        {
            return;
        }
        //是否自己
        if (leavePlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            //退出场景回到选择角色场景
            GameMain.maingame.StartCoroutine(BackToSelect());
        }
        else
        {
            RemovePlayer(leavePlayerId);
        }
    }


    public IEnumerator RebulidPlayer(PartyPlayerInfor Player)
    {
        // Waits for any earlier rebuild to finish. With two calls in the same frame, the first
        // takes sign 1; the second waits until that sign is removed, then takes sign 2.
        while (m_coroutineList.Count > 0)
        {
            yield return null;
        }
        m_coroutnieSign++;
        m_coroutineList.Add(m_coroutnieSign);
        Player.m_GamePlayer.RoleFitting.InitClothInfo();
        IEnumerator itor = Player.m_GamePlayer.RoleFitting.InitClothBody();
        while (itor.MoveNext())
        {
            yield return null;
        }
        m_coroutineList.Remove(m_coroutnieSign);
    }

    public void OnHandleSceneAttrChangeNTF(SceneAttrChangeNtf netMsg)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PartyPlayerInfor player = GetPlayerInfoById(netMsg.playerId);
        if (player != null)
        {
            // Turns the string attributes into an object dictionary and merges it into both the
            // record and the live GamePlayer, so their attribute data match.
            List<string> keyList = new List<string>(netMsg.attrs.Keys);
            List<string> valueList = new List<string>(netMsg.attrs.Values);

            Dictionary<string, object> dict = new Dictionary<string, object>();
            for (int i = 0; i < keyList.Count; i++)
            {
                dict.Add(keyList[i], valueList[i]);
            }
            player.m_AttrData.Merge(dict);
            player.m_GamePlayer.PlayerAttr.AttrData.Merge(dict);
            //角色改变判断
            bool isBuild = false;

            for (int i = 0; i < keyList.Count; i++)
            {
                //属性变化
                if (Enum.IsDefined(typeof(EItemType), keyList[i]) || keyList[i].EndsWith("_Style"))
                {
                    //服装
                    if (!m_IsCreatingRoom)
                    {
                        //已创建场景，刷新服装
                        if (player.m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
                            && player.m_GamePlayer.BodyReady
                            && player.m_PlayerStatus != EPartyScenePlayerStatus.Audiance)
                        {
                            isBuild = true;
                        }
                        continue;
                    }
                }
                if (player.m_GamePlayer.RoleTitle != null)
                {
                    player.m_GamePlayer.RoleTitle.FitAttribute(keyList[i]);
                }
                switch (keyList[i])
                {
                    case "Name":
                        player.m_RoleName = valueList[i];
                        break;
                    case "VIPLevel":
                        // int.Parse and bool.Parse throw on a value that does not parse, which
                        // stops the loop and skips the rebuild below.
                        player.m_VipLevel = int.Parse(valueList[i]);
                        break;
                    case "Level":
                        player.m_Level = int.Parse(valueList[i]);
                        break;
                    case "Birthday":
                        break;
                    case "HeadIcon":
                        player.m_HeadUrl = valueList[i];
                        break;
                    case "IsVip":
                        player.m_IsVip = bool.Parse(valueList[i]);
                        break;
                    case "DanceGroupBadgeIndex":
                        break;
                    case "DanceGroupId":
                        break;
                    case "DanceGroupName":
                        break;
                    default:
                        //处理其他数据
                        GlobalFunc.Log("SceneAttrChangeNtf:" + keyList[i]);
                        break;
                }
            }
            // Only one clothing rebuild is queued per message, however many clothing keys changed.
            if (isBuild)
            {
                GameMain.maingame.StartCoroutine(RebulidPlayer(player));
            }
        }
    }

    //服务器返回加入场景
    public void OnHandleJoinSceneNTFRsp(int sceneId, ScenePlayerDetailInfo playerInfo)
    {
        // A join for any other room is ignored. Details that are not party player details are also
        // dropped.
        if (sceneId == m_RoomID)
        {
            PartyScenePlayerDetailInfo playerdetail = playerInfo as PartyScenePlayerDetailInfo;
            if (playerdetail != null)
            {
                AddPlayer(playerdetail);
            }
        }
    }



    //增加玩家
    public void AddPlayer(PartyScenePlayerDetailInfo playerInfo)
    {
        if (playerInfo != null)
        {
            //位置方向初始化处理0
            playerInfo.fDirectionX = 0;
            playerInfo.fDirectionZ = 0;

            PartyPlayerInfor player = GetPlayerInfoById(playerInfo.playerId);
            if (player == null)
            {
                player = new PartyPlayerInfor();
                player.DoDecode(playerInfo);
                if (playerInfo.attrs != null)
                {
                    //本地化数据
                    playerInfo.attrs.Decode();
                    //合并数据
                    player.m_AttrData.Merge(playerInfo.attrs.AttrsDict);
                    //创建角色对象
                    CreatePlayerLogic(player);
                    //记录玩家
                    m_PlayerDic.Add(playerInfo.playerId, player);
                    // Once the room is built, the body coroutine is started right away and stored,
                    // so RemovePlayer can stop it if the player leaves before it finishes. During
                    // room creation, no coroutine is started here.
                    if (!m_IsCreatingRoom)
                    {
                        Coroutine coroutine = GameMain.maingame.StartCoroutine(CreatePlayerPhysics(player, true));
                        m_CoroutineDic.Add(player.m_RoleId, coroutine);
                    }
                }
                else
                {
                    GlobalFunc.LogError("attrData is null");
                }
            }
            else
            {
                GlobalFunc.LogError("have the same player:" + playerInfo.playerName);
            }
        }
    }

    public void RemovePlayer(ulong playerid)
    {
        PartyPlayerInfor player = GetPlayerInfoById(playerid);
        if (player != null)
        {
            // Facility occupancy is released before anything else, so counts and seat lists stop
            // including the leaving player.
            if (player.m_InteractiveObjId > 0)
            {
                RemoveFacilityUser(player.m_InteractiveObjId, playerid);
            }
            if (m_CoroutineDic.ContainsKey(playerid))
            {
                Coroutine coroutine = m_CoroutineDic[playerid];
                if (coroutine != null)
                {
                    GameMain.maingame.StopCoroutine(m_CoroutineDic[playerid]);
                }
                m_CoroutineDic.Remove(playerid);
            }
            // The record is removed only together with a destroyed non-main GamePlayer. A
            // main-player record, or one with a null GamePlayer, stays in m_PlayerDic.
            if (player.m_GamePlayer != null && !player.m_IsMainPlayer)
            {
                GamePlayer.DestoryPlayer(player.m_GamePlayer);
                m_PlayerDic.Remove(playerid);
            }
        }
        else
            GlobalFunc.LogError("have not the player:" + playerid);
    }

    public int UpdatePlayerStatus(PlayerChangeStatusNtf info)
    {

        int oldState = 0;
        PartyPlayerInfor player = GetPlayerInfoById(info.playerId);
        if (player != null)
        {
            oldState = (int)player.m_PlayerStatus;
            bool oldHasbody = HasBody(player.m_PlayerStatus);
            // The new status is stored even during room creation, so CreatePlayerPhysics will read
            // it when it runs.
            player.m_PlayerStatus = (EPartyScenePlayerStatus)info.status;
            if (oldState != info.status)
            {
                // 发送参与者变化事件
                if (!m_IsCreatingRoom)
                {
                    // Compares having a body before and after the change. Audiance → Host goes
                    // from no body to a body, so a rebuild starts unless one is already pending.
                    // Host → Guest keeps a body, so nothing visual changes. A change toward no
                    // body stops any pending build and then hides the main player or replaces
                    // another player with a bodiless logical object.
                    if (HasBody(player.m_PlayerStatus))
                    {
                        //判断重建,创建了物理模型做销毁逻辑
                        if (!oldHasbody && !m_CoroutineDic.ContainsKey(player.m_RoleId))
                        {
                            Coroutine coroutine = GameMain.maingame.StartCoroutine(RebuildPlayerBody(player));
                            m_CoroutineDic.Add(player.m_RoleId, coroutine);
                        }
                    }
                    else
                    {
                        //取消协程协程有物理模型，需要实现销毁
                        if (m_CoroutineDic.ContainsKey(player.m_RoleId))
                        {
                            Coroutine coroutine = m_CoroutineDic[player.m_RoleId];
                            if (coroutine != null)
                            {
                                GameMain.maingame.StopCoroutine(coroutine);
                            }
                            m_CoroutineDic.Remove(player.m_RoleId);
                        }
                        //处理效果
                        if (player.m_GamePlayer != null)
                        {
                            if (player.m_IsMainPlayer)
                            {
                                player.m_GamePlayer.RoleBody.BodyNode.gameObject.SetActive(false);
                                player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
                                player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect_Hide);
                                GlobalFunc.SetLayer(player.m_GamePlayer.RoleTitle.gameObject, EGameLayer.Player_Title_Hide);
                                GlobalFunc.SetLayer(player.m_GamePlayer.gameObject, EGameLayer.Player_UIBody);
                            }
                            else
                            {
                                //销毁玩家模型
                                GamePlayer.DestoryPlayer(player.m_GamePlayer);
                                // After the old object is destroyed, CreatePlayerLogic gives the
                                // record a fresh GamePlayer with no body. Later buff and attribute
                                // handlers still find a non-null object.
                                player.m_GamePlayer = null;
                                CreatePlayerLogic(player);
                            }
                        }

                    }
                }
            }

        }
        else
        {
            GlobalFunc.LogError("have not the player:" + info.playerId);
        }
        return oldState;
    }


    public IEnumerator RebuildPlayerBody(PartyPlayerInfor player)
    {
        // The main player only needs its hidden body shown again and moved back to the scene
        // layers. Other players need a new body built.
        if (player.m_GamePlayer.IsMainRole)
        {
            player.m_GamePlayer.RoleBody.BodyNode.gameObject.SetActive(true);
            player.m_GamePlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
            player.m_GamePlayer.RoleBody.ChangeEffectLayer(EGameLayer.Player_Effect);
            GlobalFunc.SetLayer(player.m_GamePlayer.RoleTitle.gameObject, EGameLayer.Player_Title);
            GlobalFunc.SetLayer(player.m_GamePlayer.gameObject, EGameLayer.Default);
        }
        else
        {
            //创建模型
            IEnumerator itor = player.m_GamePlayer.CreateBody(EGameLayer.Player_SceneBody, true);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        if (PartyScene.Current != null)
        {

            IEnumerator itor = PartyScene.Current.HandlePlayerEnterSyc(player, false);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        // Clears this player's pending-coroutine entry, so a later status change can start another
        // rebuild.
        if (m_CoroutineDic.ContainsKey(player.m_RoleId))
        {
            m_CoroutineDic.Remove(player.m_RoleId);
        }
    }

    //派对主题列表通知
    private void OnHandlePartyThemeListNtf(Protocol protocol)
    {
        PartyThemeListNtf ntf = protocol.GetBody() as PartyThemeListNtf;
        if (ntf != null)
        {
            EventManager.BroadcastL2UEvent<PartyThemeListNtf>(EventTypeEnum.Party_PartyThemeListNtf.ToString(), ntf, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandlePlayerInteractionNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        var notify = protocol.GetBody() as PlayerInteractionNtf;
        if (notify != null)
        {
            PartyPlayerInfor player = GetPlayerInfoById(notify.roleId);
            if (player != null)
            {
                // An Emotion command plays behavior iArg when the player has an
                // AnimatorMoveController. A Seat command with iArg 1 records the facility and seat
                // position iArg2. A Seat command with iArg 0 releases the facility and clears both
                // fields. Any other iArg value is ignored.
                if (notify.req.cmd == EInteractionCmd.Emotion)
                {
                    AnimatorMoveController moveController = player.m_GamePlayer.gameObject.GetComponent<AnimatorMoveController>();
                    if (moveController == null)
                        return;
                    moveController.PlayBehavior(notify.req.iArg, true);
                }
                else if (notify.req.cmd == EInteractionCmd.Seat)
                {
                    if (notify.req.iArg == 1)
                    {
                        //开始
                        player.m_InteractiveObjId = (int)notify.req.targetId;
                        player.m_InteractivePosition = notify.req.iArg2;
                        AddFacilityUser((int)notify.req.targetId, notify.roleId);
                        EventManager.BroadcastL2UEvent<ulong, int>(EventTypeEnum.Party_Start.ToString(), notify.roleId, player.m_InteractiveObjId, MessengerMode.DONT_REQUIRE_LISTENER);
                    }
                    else if (notify.req.iArg == 0)
                    {
                        //取消
                        RemoveFacilityUser((int)notify.req.targetId, notify.roleId);
                        player.m_InteractiveObjId = 0;
                        player.m_InteractivePosition = 0;
                        EventManager.BroadcastL2UEvent<ulong, int>(EventTypeEnum.Party_Cancel.ToString(), player.m_RoleId, (int)notify.req.targetId, MessengerMode.DONT_REQUIRE_LISTENER);
                    }
                }
            }

        }
    }

    private void OnHandleInteractionRsp(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        var netMsg = protocol.GetBody() as PlayerInteractionRsp;
        if (netMsg != null)
        {
            if (netMsg.errorCode != Error.ErrorID.Success)
            {
                if (netMsg.errorCode == Error.ErrorID.ItemNotEnough)
                {
                    // Item shortage is resolved in two lookups. The target id gives the spawn
                    // entry, whose EntryId gives the facility and its cost item. The callback
                    // sends the original request again.
                    SceneEntitySpawnEntry entry = m_PartyData.GetSceneObjDataById((int)netMsg.req.targetId);
                    if (entry == null)
                    {
                        GlobalFunc.LogError("SceneEntitySpawnEntry is null ,id is " + netMsg.req.targetId);
                        return;
                    }

                    SceneFacilityEntry facilitiesEntry = m_PartyData.GetFacilityById(entry.EntryId);
                    if (facilitiesEntry != null)
                    {
                        ShoppingCartLogic.Instance.HandleItemNotEnough(facilitiesEntry.CostItemId, delegate
                       {
                           PlayerInteractionReq rep = netMsg.req;
                           ClientNet.SendMessage(rep);
                       });
                    }
                    else
                    {
                        GlobalFunc.LogError("SceneFacilityEntry is null ,id is " + entry.EntryId);
                    }
                }
                else if (netMsg.errorCode == Error.ErrorID.Party_Facility_Position_Already_Seat)
                {
                    // A seat already taken is reported to the UI with the target id instead of
                    // showing an error box.
                    EventManager.BroadcastU2UEvent<int>(EventTypeEnum.Party_InterativeOtherPos.ToString(), (int)netMsg.req.targetId, MessengerMode.DONT_REQUIRE_LISTENER);
                }
                else
                {
                    // Other errors show a box whose text is looked up using the error code's name
                    // as the key.
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(netMsg.errorCode.ToString())));
                }
            }
        }
    }

    public void OnHandlePlayerJoinSceneReqFailRsp(PlayerJoinSceneReqFailRsp rsp)
    {
        if (rsp.errorCode != Error.ErrorID.Success)
        {
            if (rsp.errorCode == Error.ErrorID.ItemNotEnough)
            {
                // A failed join caused by a missing item points to the room creation cost item
                // from the server settings. No retry is attached.
                ShoppingCartLogic.Instance.HandleItemNotEnough(ServerSetting.PartySetting.sandData.CreateCostItemId);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString())));
            }
        }
    }

    private void OnHandleSceneStateNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        var notify = protocol.GetBody() as PartyPlayerStateNtf;
        if (notify != null && notify.states != null)
        {
            // Each component's state arrives under its own key. Entries whose value is not the
            // expected type are skipped.
            foreach (var state in notify.states)
            {
                if (state.Key == PartyComponentType.Common)
                {
                    var PartyPlayerCommonStateNtf = state.Value as PartyPlayerCommonStateNtf;
                    if (PartyPlayerCommonStateNtf != null)
                    {
                        TotalCurrencyCost = PartyPlayerCommonStateNtf.TotalCurrencyCost;
                        BarbecueConventionNextOpen = PartyPlayerCommonStateNtf.BarbecueConventionNextOpen;
                        CurrentStateId = PartyPlayerCommonStateNtf.CurrentStateId;
                        m_CountDownSeconds = PartyPlayerCommonStateNtf.CountDownSeconds;
                    }
                }
                else if (state.Key == PartyComponentType.PartyBarbecueConvention)
                {
                    var PartyBarbecueConventionStateNtf = state.Value as PartyBarbecueConventionStateNtf;
                    if (PartyBarbecueConventionStateNtf != null)
                    {
                        BBQOpenTimes = PartyBarbecueConventionStateNtf.OpenTimes;
                        // CountdownMs is converted to whole seconds, so 45000 ms becomes 45. The
                        // setter then decides whether the barbecue gathering has just started.
                        BBQCountDownTime = PartyBarbecueConventionStateNtf.CountdownMs / 1000;
                    }
                }
                else if (state.Key == PartyComponentType.PartyBarbecue)
                {
                    var PartyBarbecueStateNtf = state.Value as PartyBarbecueStateNtf;
                    if (PartyBarbecueStateNtf != null)
                    {
                        FoodMount = PartyBarbecueStateNtf.FoodMount;
                    }
                }
                else if (state.Key == PartyComponentType.StarBeach)
                {
                    var partyStarBeachStateNtf = state.Value as PartyStarBeachStateNtf;
                    if (partyStarBeachStateNtf != null)
                    {
                        StartBeatchCountDownTime = partyStarBeachStateNtf.CountdownMs;
                        EventManager.BroadcastU2UEvent<PartyStarBeachStateNtf>(EventTypeEnum.Party_StarBeachStateNtf.ToString(), partyStarBeachStateNtf, MessengerMode.DONT_REQUIRE_LISTENER);
                    }
                }
                else if (state.Key == PartyComponentType.Activity)
                {
                    var PartyPlayerActivityStateNtf = state.Value as PartyPlayerActivityStateNtf;
                    if (PartyPlayerActivityStateNtf != null)
                    {
                        RoomActivityValue = PartyPlayerActivityStateNtf.sceneActivityValue;
                        RoomLevel = PartyPlayerActivityStateNtf.sceneActivityLevel;
                        FacilitiesDict = PartyPlayerActivityStateNtf.facilitiesDict;
                    }
                }
                else if (state.Key == PartyComponentType.Fireworks)
                {
                    m_IsOpeningFirwWorks = true;
                    var PartyFireworksStateNtf = state.Value as PartyFireworksStateNtf;

                    if (PartyFireworksStateNtf != null)
                    {
                        // The fireworks are open when CountdownMs is positive. The countdown is
                        // stored in seconds. Positive experience or activity bonuses are shown as
                        // bubbles above the main player's title.
                        NextFireworksOpen = PartyFireworksStateNtf.nextFireworksOpen;
                        IsOpeningFireworks = PartyFireworksStateNtf.CountdownMs > 0;
                        FireworlCountDownTime = PartyFireworksStateNtf.CountdownMs / 1000;
                        if (PartyFireworksStateNtf.ExpAddModify > 0)
                        {
                            GamePlayer.MainPlayer.RoleTitle.PushTittleBubble(SystemTips.GetTipsContent("Party_FireFireworExpAdd", PartyFireworksStateNtf.ExpAddModify.ToString()));
                        }
                        if (PartyFireworksStateNtf.SceneActivityModify > 0)
                        {
                            GamePlayer.MainPlayer.RoleTitle.PushTittleBubble(SystemTips.GetTipsContent("Party_FireFireworSceneActivityAdd", PartyFireworksStateNtf.SceneActivityModify.ToString()));
                        }
                    }
                }
            }
        }


    }

    private void OnHandlePlayerFireworkOpenRsp(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PlayerFireworksOpenRsp rsp = protocol.GetBody() as PlayerFireworksOpenRsp;

        // Only failures are reported. A successful response changes no state here.
        if (rsp != null && rsp.errorCode != Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString())));
        }
    }

    private void OnHandleSceneEntitiesSpawnNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        SceneEntitiesSpawnNtf notify = protocol.GetBody() as SceneEntitiesSpawnNtf;
        if (notify != null && notify.entities != null)
        {
            EventManager.BroadcastL2UEvent<List<SceneEntityInfo>>(EventTypeEnum.Party_SceneEntitiesSpawnNtf.ToString(), notify.entities, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandlePlayerPickItemRsp(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PlayerPickItemRsp notify = protocol.GetBody() as PlayerPickItemRsp;
        // Only failures are reported, with the error code's name as the tip key.
        if (notify.errorCode != Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(notify.errorCode.ToString())));
        }
    }

    private void OnHandleSceneRemoveEntityNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        SceneRemoveEntityNtf notify = protocol.GetBody() as SceneRemoveEntityNtf;
        if (notify != null)
        {
            EventManager.BroadcastL2UEvent<List<SceneEntityInfo>>(EventTypeEnum.Party_SceneRemoveEntityNtf.ToString(), notify.entities, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandlePickBeachItemRsp(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PlayerStarBeachPickRsp rsp = protocol.GetBody() as PlayerStarBeachPickRsp;

        if (rsp.errorCode != Error.ErrorID.Success)
        {
            // The pickup cooldown is shown as a short bubble instead of a box. Success shows the
            // picked item's name.
            if (rsp.errorCode == Error.ErrorID.Party_StarBeach_Pickup_In_Cd)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Party_CollectInCD"));
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString())));
            }
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Party_BeachQuestCollect", rsp.itemName));
        }
    }

    private void OnHandelBarbecueBuyRsp(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PlayerBarbecueFoodBuyRsp rsp = protocol.GetBody() as PlayerBarbecueFoodBuyRsp;

        if (rsp.errorCode != Error.ErrorID.Success)
        {
            if (rsp.errorCode == Error.ErrorID.ItemNotEnough)
            {
                BarbecueTypeEntry entry = m_PartyData.GetBarbecueTypeEntry(rsp.entryId);
                if (entry == null)
                {
                    GlobalFunc.LogError("BarbecueTypeEntry is null ,id is " + rsp.entryId);
                }
                else
                {
                    // When currency runs short, the shopping cart is given the entry's currency
                    // id. The retry sends a new buy request for the same entry id.
                    ShoppingCartLogic.Instance.HandleItemNotEnough(entry.CurrencyId, delegate ()
                    {
                        PlayerBarbecueFoodBuyReq buyRep = new PlayerBarbecueFoodBuyReq();
                        buyRep.entryId = rsp.entryId;
                        ClientNet.SendMessage(buyRep);
                    });
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString())));
            }
        }
    }

    private void OnHandlePartyPlayerAddBuffNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PartyPlayerAddBuffNtf notify = protocol.GetBody() as PartyPlayerAddBuffNtf;
        if (notify != null && notify.listBuffs != null && notify.listBuffs.Count > 0)
        {
            PartyPlayerInfor player = GetPlayerInfoById(notify.roleId);
            if (player != null)
            {
                //一个玩家只显示一个buff
                player.m_BuffId = notify.listBuffs[0].Id;

                PartyBuffEntry entry = PartyData.GetBuffEntry(notify.listBuffs[0].Id);
                if (entry != null)
                {

                    // The animation id is stored even when the walk cannot be applied yet, so
                    // CreatePlayerPhysics can apply it once the body and animator exist.
                    player.m_BuffAniId = entry.AnimationId;
                    //如果动画id为1，表示是默认数值，需要使用默认动画，不需要额外去播放
                    AnimatorMoveController moveController = player.m_GamePlayer.gameObject.GetComponent<AnimatorMoveController>();
                    if (moveController != null && entry.AnimationId != 1 && moveController != null && player.m_GamePlayer.RoleAni.OwnerAnimator != null)
                    {

                        moveController.ChangeWalk(player.m_BuffAniId);
                    }

                    //处理Buffer头顶图标ID
                    if (!string.IsNullOrEmpty(entry.Icon) && !string.IsNullOrEmpty(entry.IconPath))
                    {
                        player.m_GamePlayer.RoleTitle.ShowTitleBuffer(entry.Icon, entry.IconPath, notify.listBuffs[0].Duration / 1000);
                    }

                    // With no current effect, the new one is added. With a different effect, the
                    // old one is removed first. The same effect is left running. m_BuffEffect then
                    // records the entry's effect, which may be empty.
                    if (string.IsNullOrEmpty(player.m_BuffEffect))
                    {
                        if (!string.IsNullOrEmpty(entry.Effect))
                        {
                            GameMain.maingame.StartCoroutine(player.m_GamePlayer.AddEffect(entry.Effect));
                        }
                    }
                    else if (player.m_BuffEffect != entry.Effect)
                    {
                        player.m_GamePlayer.RemoveEffect(player.m_BuffEffect);
                        if (!string.IsNullOrEmpty(entry.Effect))
                        {
                            GameMain.maingame.StartCoroutine(player.m_GamePlayer.AddEffect(entry.Effect));
                        }
                    }
                    player.m_BuffEffect = entry.Effect;
                }
                else
                {
                    GlobalFunc.LogError("PartyBuffEntry buff is null id = " + notify.listBuffs[0].Id);
                }

            }
        }
    }

    private void OnHandlePartyPlayerRemoveBuffNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PartyPlayerRemoveBuffNtf notify = protocol.GetBody() as PartyPlayerRemoveBuffNtf;
        if (notify != null && notify.listBuffIds != null && notify.listBuffIds.Count > 0)
        {
            PartyPlayerInfor player = GetPlayerInfoById(notify.roleId);
            if (player != null)
            {
                // Every buff visual is cleared whatever ids the message lists, because only one
                // buff per player is tracked.
                if (!string.IsNullOrEmpty(player.m_BuffEffect))
                {
                    player.m_GamePlayer.RemoveEffect(player.m_BuffEffect);
                }
                AnimatorMoveController moveController = player.m_GamePlayer.gameObject.GetComponent<AnimatorMoveController>();
                if (moveController != null && player.m_GamePlayer.RoleAni.OwnerAnimator != null)
                {
                    moveController.ReturnNormalWalk();
                }
                player.m_GamePlayer.RoleTitle.HideTitleBuffer();

                player.m_BuffId = 0;
                player.m_BuffAniId = 0;
                player.m_BuffEffect = null;
            }
        }
    }

    private void OnHandlePartyPlayerUpdateBuffNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PartyPlayerUpdateBuffNtf notify = protocol.GetBody() as PartyPlayerUpdateBuffNtf;
        if (notify != null && notify.buff != null)
        {
            PartyPlayerInfor player = GetPlayerInfoById(notify.roleId);
            if (player != null)
            {

                PartyBuffEntry entry = PartyData.GetBuffEntry(notify.buff.Id);
                if (entry != null)
                {
                    //处理Buffer头顶图标ID
                    player.m_GamePlayer.RoleTitle.ShowTitleBuffer(entry.Icon, entry.IconPath, notify.buff.Duration / 1000);

                    //处理effect切换问题
                    if (!string.IsNullOrEmpty(player.m_BuffEffect) && player.m_BuffEffect == entry.Effect)
                    {
                        player.m_GamePlayer.RemoveEffect(entry.Effect);
                        //重置特效时间
                        GameMain.maingame.StartCoroutine(player.m_GamePlayer.AddEffect(entry.Effect));
                    }
                }
            }
        }
    }

    private void OnHandlePartySceneEndTimeChangedNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PartySceneEndTimeChangedNtf notify = protocol.GetBody() as PartySceneEndTimeChangedNtf;
        if (notify != null)
        {
            // The setter broadcasts the new countdown on every notification.
            RoomCountDownTime = notify.endTimeCountdown;
        }
    }

    private void OnhandlePartySceneActivityRankListRsp(Protocol protocol)
    {
        // This handler is not gated by m_bRoomOpen, so rank results are delivered outside the room
        // too.
        PartySceneActivityRankListRsp rsp = protocol.GetBody() as PartySceneActivityRankListRsp;

        if (rsp.errorCode != Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString())));
        }
        else
        {
            EventManager.BroadcastL2UEvent<PartySceneActivityRankListRsp>(EventTypeEnum.Party_PartySceneActivityRankListRsp.ToString(), rsp, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    //添加会场表达效果
    private void AddPartyEffect(int number)
    {
        string effect = string.Empty;
        // Number 0 selects the effect used by the fireworks paths, and 1 the one used by the
        // barbecue gathering. Any other number does nothing.
        if (number == 0)
        {
            effect = "Juhui_jinbi_effect";
        }
        else if (number == 1)
        {
            effect = "Juhui_barbecue01_effect";
        }

        if (!string.IsNullOrEmpty(effect))
        {
            // The effect is applied to non-audience players present at this moment. Players who
            // join later do not receive it.
            List<ulong> idlist = new List<ulong>(m_PlayerDic.Keys);
            for (int i = 0; i < idlist.Count; i++)
            {
                PartyPlayerInfor player = GetPlayerInfoById(idlist[i]);
                if (player != null && player.m_PlayerStatus != Protocols.EPartyScenePlayerStatus.Audiance)
                {
                    GameMain.maingame.StartCoroutine(player.m_GamePlayer.AddEffect(effect));
                }
            }
        }
    }

    //移除会场表达效果
    private void RemovePartyEffect(int number)
    {
        string effect = string.Empty;
        if (number == 0)
        {
            effect = "Juhui_jinbi_effect";
        }
        else if (number == 1)
        {
            effect = "Juhui_barbecue01_effect";
        }

        if (!string.IsNullOrEmpty(effect))
        {
            // Iterates a copy of the keys and skips audience players, who have no body to carry an
            // effect.
            List<ulong> idlist = new List<ulong>(m_PlayerDic.Keys);
            for (int i = 0; i < idlist.Count; i++)
            {
                PartyPlayerInfor player = GetPlayerInfoById(idlist[i]);
                if (player != null && player.m_PlayerStatus != Protocols.EPartyScenePlayerStatus.Audiance)
                {
                    player.m_GamePlayer.RemoveEffect(effect);
                }
            }
        }
    }

    private void OnHandlePartyComponentCloseNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PartyComponentCloseNtf notify = protocol.GetBody() as PartyComponentCloseNtf;
        if (notify != null)
        {
            //将倒计时归0，因为会场一直都有接受，因此没有关闭的操作
            if (notify.comType == PartyComponentType.Fireworks)
            {
                FireworlCountDownTime = 0;
                RemovePartyEffect(0);
            }
            else if (notify.comType == PartyComponentType.PartyBarbecueConvention)
            {
                BBQCountDownTime = 0;
                RemovePartyEffect(1);
            }
            else if (notify.comType == PartyComponentType.StarBeach)
            {
                StartBeatchCountDownTime = 0;
            }

            // The close event is broadcast for every component type, including types not handled
            // above.
            EventManager.BroadcastL2UEvent<PartyComponentType>(EventTypeEnum.Party_CommonCloseNtf.ToString(), notify.comType, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandlePartyTotalActivityChangedNtf(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PartyTotalActivityChangedNtf notify = protocol.GetBody() as PartyTotalActivityChangedNtf;
        if (notify != null)
        {
            // The new total is forwarded to the UI; no field here is updated.
            EventManager.BroadcastL2UEvent<int>(EventTypeEnum.Party_PartyTotalActivityChangedNtf.ToString(), notify.total, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    private void OnHandlePartyRemovePartyEquipRsp(Protocol protocol)
    {
        if (!m_bRoomOpen)
        {
            return;
        }
        PlayerCancelPartyEquipRsp rsp = protocol.GetBody() as PlayerCancelPartyEquipRsp;

        // Only failures are reported, with the error id's name as the tip key.
        if (rsp!=null && rsp.errorId != Error.ErrorID.Success)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorId.ToString())));
        }
    }
}
#endregion
