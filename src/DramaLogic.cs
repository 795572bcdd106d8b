/*
 * Keeps the drama feature's client state: the static config tables loaded by InitDramaStaticData,
 * plus the player's live stage, camp, thew and rush data that server messages fill in.
 * RegistLogicMsg ties each protocol id to a handler, and most handlers add or replace entries by
 * id or overwrite the thew and rush fields. UI code then reads that state through the Get methods
 * and HasTipsToShow. Static lookups need InitDramaStaticData to have run, and player lookups
 * return nothing useful until the full stage info notification has arrived.
 */
using System;
using System.Collections.Generic;
using Protocols;


/// <summary>
/// 戏份逻辑模块
/// </summary>
public class DramaLogic : LogicModule
{
    private static DramaLogic s_DramaLogic = null;
    /// <summary>
    /// Keyed by the BuyTimes value of each row, not by its Id, so GetBuyThewTimesEntry takes a
    /// purchase count.
    /// </summary>
    private Dictionary<int, StaticData.DramaBuyThewTimesEntry> m_DicBuyThewConf = new Dictionary<int, StaticData.DramaBuyThewTimesEntry>();
    private Dictionary<int, StaticData.DramaBossConf> m_DicDramaBossConf = new Dictionary<int, StaticData.DramaBossConf>();
    /// <summary>
    /// Groups dialogue rows by StageId, keeping the order in which the static data enumerator
    /// yields them.
    /// </summary>
    private Dictionary<int, List<StaticData.DramaDialoguesConf>> m_DicDialoguesConf = new Dictionary<int, List<StaticData.DramaDialoguesConf>>();
    private Dictionary<int, StaticData.DramaStarEntry> m_DicStarEntry = new Dictionary<int, StaticData.DramaStarEntry>();
    private Dictionary<int, StaticData.DramaStageEntry> m_DicStageEntry = new Dictionary<int, StaticData.DramaStageEntry>();
    private Dictionary<int, StaticData.DramaCampEntry> m_DicCampEntry = new Dictionary<int, StaticData.DramaCampEntry>();
    private Dictionary<int, StaticData.DramaEntry> m_DicDramaEntry = new Dictionary<int, StaticData.DramaEntry>();
    /// <summary>
    /// campid 对多个Stageid
    /// </summary>
    private Dictionary<int, List<int>> m_DicCampStageIds = new Dictionary<int, List<int>>();
    /// <summary>
    /// Maps a drama id to the camp id list returned by DramaEntry.GetCampList. GetCampListByDramaId
    /// returns these stored lists themselves.
    /// </summary>
    private Dictionary<int, List<int>> m_DicDramaCampIds = new Dictionary<int, List<int>>();
    /// <summary>
    /// Distinct, non-empty animation names taken from all dialogue rows, in first-seen order.
    /// </summary>
    public List<string> m_DialogueAniList = new List<string>();

    /// <summary>
    /// Star results per stage id, filled only by the stage end notification. GetStageStarStatus
    /// returns null for stages that have none.
    /// </summary>
    private Dictionary<int, List<StarItemData>> m_DicStarData = new Dictionary<int, List<StarItemData>>();
    public Dictionary<int, StaticData.DramaFriendShipLevelEntry> m_DicFriendShipLevel = new Dictionary<int, StaticData.DramaFriendShipLevelEntry>();
    public static DramaLogic Instance
    {
        get
        {
            // Created on first access. Later reads return the same instance, so all the
            // dictionaries below live for as long as the program does.
            return s_DramaLogic ?? (s_DramaLogic = new DramaLogic());
        }
    }
    #region Property
    /// <summary>
    /// Set to the previous m_Thew value each time a thew message overwrites m_Thew, so it holds the
    /// value from just before the latest update.
    /// </summary>
    public Int32 m_UsedThew;       //已使用精力
    public Int32 m_Thew;        //精力值
    public Int32 m_MaxThew;      //最大精力值(服务器告诉客户端)
    public Int32 m_ThewBuyTimes;        //购买精力值的次数
    public int MaxBuyThewTimes
    {
        // Holds the largest BuyTimes key seen while loading the buy-thew table. It is only ever
        // raised, and only while loading.
        get; internal set;
    }//购买精力值的最大次数
    public Int32 m_RushStageId;			//连击的关卡
    public String m_RushRewards = String.Empty;		//奖励
    public Int32 mTotalRushTimes;			//总连击次数
    public Int32 m_LeftRushTimes;			//连击剩余次数
    public Single m_RushCountdownS;		//距离下次连击时间
    public Protocols.ERushState mRushState; //自动连击的状态
    /// <summary>
    /// Server stage state keyed by stage id. Entries are added or replaced by the full info and
    /// stage update handlers and removed only by ClearLogicData.
    /// </summary>
    private Dictionary<Int32, Protocols.StageDataInfo> m_DicStageStatus = new Dictionary<Int32, StageDataInfo>();
    /// <summary>
    /// Server camp state keyed by camp id. HasTipsToShow scans its RewardStates, and
    /// JudgeStageFinishStatus reads each camp's CurrentStageId.
    /// </summary>
    private Dictionary<Int32, Protocols.CampData> m_DicCampData = new Dictionary<Int32, CampData>();

    /// <summary>
    /// Per-stage first-place player info. The full info handler replaces the whole dictionary with
    /// the one carried in the message, and the No1 update handler adds or replaces single entries.
    /// </summary>
    public Dictionary<int, Protocols.DatamaStageNo1PlayerInfo> m_DicStageNo1 = new Dictionary<int, DatamaStageNo1PlayerInfo>();
    #endregion

    #region 推送有红点的模块
    /// <summary>
    /// 推送有红点的模块
    /// </summary>
    /// <returns></returns>
    public bool HasTipsToShow()
    {
        // Checks run in order and return true at the first hit. Thew at or above its maximum
        // counts, so with m_Thew 120 and m_MaxThew 120 the result is true before the rush state or
        // camps are checked.
        if (m_Thew >= m_MaxThew)
        {
            return true;
        }
        if (mRushState == ERushState.Rewardable)
        {
            return true;
        }
        // Any camp whose RewardStates list holds an Unclaimed value is enough. Camps with empty
        // lists add nothing.
        foreach (var item in m_DicCampData)
        {
            for (int i = 0; i < item.Value.RewardStates.Count; i++)
            {
                if (item.Value.RewardStates[i] == (int)ERewardState.Unclaimed)
                {
                    return true;
                }
            }
        }

        // Finished drama quests also count, so this result depends on DramaQuestLogic's state as
        // well as this module's.
        if (DramaQuestLogic.Instance.FinishedQuestTotalCount > 0)
        {
            return true;
        }
        return false;
    }
    #endregion
    #region Method
    /// <summary>
    /// 初始化静态数据
    /// </summary>
    public void InitDramaStaticData()
    {
        // Clearing first lets this method run more than once without Add throwing on keys left
        // from an earlier load.
        ClearStaticData();//初始化之前需要清空数据
        mHasInitReward = false;
        // Star and stage rows with an Id of zero or less are skipped. A repeated id is logged and
        // the first row kept.
        foreach (StaticData.DramaStarEntry each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaStarEntry>())
        {
            if (each.Id > 0)
            {
                if (m_DicStarEntry.ContainsKey(each.Id))
                {
                    GlobalFunc.LogError("double id:" + each.Id);
                }
                else
                {
                    m_DicStarEntry.Add(each.Id, each);
                }
            }
        }

        foreach (StaticData.DramaStageEntry each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaStageEntry>())
        {
            if (each.Id > 0)
            {
                if (m_DicStageEntry.ContainsKey(each.Id))
                {
                    GlobalFunc.LogError("double id:" + each.Id);
                }
                else
                {
                    m_DicStageEntry.Add(each.Id, each);
                }
            }
        }

        // Unlike star and stage rows, camp rows are not filtered by Id > 0. The camp-to-stage list
        // is stored only for the first row with a given id.
        foreach (StaticData.DramaCampEntry each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaCampEntry>())
        {
            if (m_DicCampEntry.ContainsKey(each.Id))
            {
                GlobalFunc.LogError("double id:" + each.Id);
            }
            else
            {
                m_DicCampEntry.Add(each.Id, each);
                m_DicCampStageIds.Add(each.Id, each.GetStageList());
            }
        }

        foreach (StaticData.DramaEntry each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaEntry>())
        {
            if (m_DicDramaEntry.ContainsKey(each.Id))
            {
                GlobalFunc.LogError("double id:" + each.Id);
            }
            else
            {
                m_DicDramaEntry.Add(each.Id, each);
                m_DicDramaCampIds.Add(each.Id, each.GetCampList());
            }
        }

        foreach (StaticData.DramaBuyThewTimesEntry each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaBuyThewTimesEntry>())
        {
            // A repeated BuyTimes value is logged and the later row dropped. MaxBuyThewTimes only
            // grows, so rows with BuyTimes 1, 3 and 2 leave it at 3.
            if (m_DicBuyThewConf.ContainsKey(each.BuyTimes))
            {
                GlobalFunc.LogError("double id:" + each.BuyTimes);
            }
            else
            {
                m_DicBuyThewConf.Add(each.BuyTimes, each);
                if (MaxBuyThewTimes < each.BuyTimes)
                {
                    MaxBuyThewTimes = each.BuyTimes;
                }
            }
        }

        foreach (StaticData.DramaBossConf each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaBossConf>())
        {
            if (m_DicDramaBossConf.ContainsKey(each.Id))
            {
                GlobalFunc.LogError("double id:" + each.Id);
            }
            else
            {
                m_DicDramaBossConf.Add(each.Id, each);
            }
        }

        foreach (StaticData.DramaDialoguesConf each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaDialoguesConf>())
        {
            // Rows for the same StageId go into one list, so a stage with three dialogue rows
            // yields a three-item list.
            if (m_DicDialoguesConf.ContainsKey(each.StageId))
            {
                m_DicDialoguesConf[each.StageId].Add(each);
            }
            else
            {
                List<StaticData.DramaDialoguesConf> list = new List<StaticData.DramaDialoguesConf>();
                m_DicDialoguesConf.Add(each.StageId, list);
                list.Add(each);
            }
            // Contains is a linear search, which keeps the list free of duplicates at the cost of
            // a scan per row.
            if (!string.IsNullOrEmpty(each.AnimationName) && !m_DialogueAniList.Contains(each.AnimationName))
            {
                m_DialogueAniList.Add(each.AnimationName);
            }
        }
        foreach (StaticData.DramaFriendShipLevelEntry each in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaFriendShipLevelEntry>())
        {
            if (m_DicFriendShipLevel.ContainsKey(each.Id))
            {
                GlobalFunc.LogError("double  FriendShipLevelid:" + each.Id);
            }
            else
            {
                m_DicFriendShipLevel.Add(each.Id, each);
            }
        }
    }

    /// <summary>
    /// 获取某次购买配置
    /// </summary>
    /// <param name="buyTimes">购买次数</param>
    /// <returns></returns>
    public StaticData.DramaBuyThewTimesEntry GetBuyThewTimesEntry(int buyTimes)
    {
        // Returns null when no row has this purchase count, for example any count above
        // MaxBuyThewTimes. Unlike most getters here, it logs nothing.
        StaticData.DramaBuyThewTimesEntry times = null;
        if (m_DicBuyThewConf.ContainsKey(buyTimes))
        {
            times = m_DicBuyThewConf[buyTimes];
        }
        return times;
    }

    /// <summary>
    /// 获取所有Dramaentry集合
    /// </summary>
    /// <returns></returns>
    public List<StaticData.DramaEntry> GetDramaEntrys()
    {
        // Returns a new list built from the dictionary values, so callers may change it without
        // touching the cache. Its order follows the dictionary's enumeration.
        return new List<StaticData.DramaEntry>(m_DicDramaEntry.Values);
    }
    /// <summary>
    /// 根据戏号获取drama
    /// </summary>
    /// <param name="dramaId"></param>
    /// <returns></returns>
    public StaticData.DramaEntry GetDramaEntryByDramaId(int dramaId)
    {
        StaticData.DramaEntry dramae = null;
        if (m_DicDramaEntry.ContainsKey(dramaId))
        {
            dramae = m_DicDramaEntry[dramaId];
        }
        else
        {
            GlobalFunc.LogError("the dramaId" + dramaId + "is not available.");
        }
        return dramae;
    }
    /// <summary>
    /// 根据campid获取相应的campEntry
    /// </summary>
    /// <param name="campId"></param>
    /// <returns></returns>
    public StaticData.DramaCampEntry GetDramaCampEntryByCampId(int campId)
    {
        // When the camp id is unknown, the error is logged and a new, empty DramaCampEntry is
        // returned instead of null.
        StaticData.DramaCampEntry entry = new StaticData.DramaCampEntry();
        if (m_DicCampEntry.ContainsKey(campId))
        {
            entry = m_DicCampEntry[campId];
        }
        else
        {
            GlobalFunc.LogError("the CampId" + campId + "is not available.");
        }
        return entry;
    }

    /// <summary>
    /// 玩家某军的所有关卡静态数据集合
    /// </summary>
    /// <param name="campId"></param>
    /// <returns></returns>
    public List<StaticData.DramaStageEntry> GetStageEntryListByCampId(int campId)
    {
        // Every stage id listed by the camp must exist in m_DicStageEntry, because the indexer
        // below is used without a ContainsKey check.
        List<StaticData.DramaStageEntry> stages = new List<StaticData.DramaStageEntry>();
        if (m_DicCampStageIds.ContainsKey(campId))
        {
            List<int> DramaStageLists = m_DicCampStageIds[campId];
            for (int i = 0; i < DramaStageLists.Count; i++)
            {
                stages.Add(m_DicStageEntry[DramaStageLists[i]]);
            }
        }
        else
        {
            GlobalFunc.LogError("the campeId:" + campId + "  is not available!");
        }
        return stages;
    }
    /// <summary>
    /// 根据campid获取对应军中关卡状态集合
    /// </summary>
    /// <param name="campId"></param>
    /// <returns></returns>
    public List<Protocols.StageDataInfo> GetStageInfoListByCampId(int campId)
    {
        // Stages with no server status yet are skipped. The result can therefore be shorter than
        // the camp's stage list, and its positions may not line up with GetStageEntryListByCampId.
        List<Protocols.StageDataInfo> stageList = new List<Protocols.StageDataInfo>();
        if (m_DicCampStageIds.ContainsKey(campId))
        {
            List<int> stageidlists = m_DicCampStageIds[campId];
            for (int i = 0; i < stageidlists.Count; i++)
            {
                if (m_DicStageStatus.ContainsKey(stageidlists[i]))
                {
                    stageList.Add(m_DicStageStatus[stageidlists[i]]);
                }
            }
        }
        else
        {
            GlobalFunc.LogError("the campeId:" + campId + "  is not available!");
        }
        return stageList;
    }

    /// <summary>
    /// 根据stageId获取关卡状态
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public StageDataInfo GetStageInfoByStageId(int stageId)
    {
        // Returns null and logs when the server has not sent this stage's state yet.
        StageDataInfo info = null;
        if (m_DicStageStatus.ContainsKey(stageId))
        {
            info = m_DicStageStatus[stageId];
        }
        else
        {
            GlobalFunc.LogError("the stageId:" + stageId + "  is not available!");
        }
        return info;
    }
    /// <summary>
    /// 根据关卡号获取关卡静态数据
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public StaticData.DramaStageEntry GetStageEntryByStageId(Int32 stageId)
    {
        StaticData.DramaStageEntry dramaStage = null;
        if (m_DicStageEntry.ContainsKey(stageId))
        {
            dramaStage = m_DicStageEntry[stageId];
        }
        else
        {
            GlobalFunc.LogError("the stageId:" + stageId + "  is not available!");
        }
        return dramaStage;
    }

    public StaticData.DramaStarEntry GetStarEntryByStarId(int starId)
    {
        // Returns null and logs an error when the star id is not in the loaded table.
        StaticData.DramaStarEntry dramaStar = null;
        if (m_DicStarEntry.ContainsKey(starId))
        {
            dramaStar = m_DicStarEntry[starId];
        }
        else
        {
            GlobalFunc.LogError("the starId:" + starId + "  is not available!");
        }
        return dramaStar;
    }
    /// <summary>
    /// 根据campid获取玩家某军状态 玩家是否解锁了该军
    /// </summary>
    /// <param name="campId"></param>
    /// <returns></returns>
    public Protocols.CampData GetCampStatusByCampId(int campId)
    {
        // Returns the server camp record, or null with an error logged if no camp update or full
        // info has included this camp.
        Protocols.CampData stageInfo = null;
        if (m_DicCampData.ContainsKey(campId))
        {
            stageInfo = m_DicCampData[campId];
        }
        else
        {
            GlobalFunc.LogError("unavailable campId:" + campId);
        }
        return stageInfo;
    }

    /// <summary>
    /// 根据关卡号获取对白
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public List<StaticData.DramaDialoguesConf> GetDialogueByStageId(int stageId)
    {
        // On a hit, the cached list itself is returned, so changes made by the caller alter the
        // stored dialogues. On a miss, a new empty list is returned and the miss is logged.
        List<StaticData.DramaDialoguesConf> diaList = new List<StaticData.DramaDialoguesConf>();
        if (m_DicDialoguesConf.ContainsKey(stageId))
        {
            diaList = m_DicDialoguesConf[stageId];
        }
        else
        {
            GlobalFunc.LogError("unavailable stageId:" + stageId);
        }
        return diaList;
    }
    /// <summary>
    /// 根据boosId获取boss配置静态数据
    /// </summary>
    /// <param name="bossId"></param>
    /// <returns></returns>
    public StaticData.DramaBossConf GetDramaBossConfByBossId(int bossId)
    {
        StaticData.DramaBossConf conf = null;
        if (m_DicDramaBossConf.ContainsKey(bossId))
        {
            conf = m_DicDramaBossConf[bossId];
        }
        else
        {
            GlobalFunc.LogError("unavailable bossId:" + bossId);
        }
        return conf;
    }

    /// <summary>
    /// 该戏份所有的军的集合
    /// </summary>
    /// <param name="dramaId"></param>
    /// <returns></returns>
    public List<int> GetCampListByDramaId(int dramaId)
    {
        // A known drama returns its stored list. An unknown one returns a new empty list and logs,
        // so callers never get null.
        List<int> campList = null;
        if (m_DicDramaCampIds.ContainsKey(dramaId))
        {
            campList = m_DicDramaCampIds[dramaId];
        }
        else
        {
            campList = new List<int>();
            GlobalFunc.LogError("unavailable dramaId:" + dramaId);
        }
        return campList;
    }
    /// <summary>
    /// 判断某个关卡是否没有正在进行
    /// </summary>
    /// <param name="stageId"></param>
    /// <returns></returns>
    public bool JudgeStageFinishStatus(int stageId)
    {
        // True only when the stage has server state and no camp reports it as its CurrentStageId.
        // A stage the server never reported returns false, just like one still in progress.
        bool finish = false;
        if (m_DicStageStatus.ContainsKey(stageId))
        {
            finish = true;
            foreach (var item in this.m_DicCampData.Values)
            {
                if (item.CurrentStageId == stageId)
                {
                    finish = false;
                    break;
                }
            }
        }
        return finish;
    }

    public PlayerAttrData GetPlayerClothDataByStageId(int stageId, ESex sex)
    {
        // If the stage is unknown, the error is logged by GetStageEntryByStageId and an empty
        // PlayerAttrData is returned.
        PlayerAttrData attr = new PlayerAttrData();
        StaticData.DramaStageEntry stage = GetStageEntryByStageId(stageId);
        if (stage != null)
        {
            attr = GetPlayerClothData(stage.CampId, sex);
        }
        return attr;
    }

    public List<Protocols.StarItemData> GetStageStarStatus(int stageId)
    {
        // Returns null when the stage has no star data, unlike the list getters above, which
        // return empty lists.
        if (m_DicStarData.ContainsKey(stageId))
        {
            return m_DicStarData[stageId];
        }
        return null;
    }

    private PlayerAttrData GetPlayerClothData(int campId, ESex sex)
    {
        PlayerAttrData attrData = new PlayerAttrData();
        // GetDramaCampEntryByCampId does not return null, so an unknown camp reaches the parsing
        // below with an empty entry.
        StaticData.DramaCampEntry campEntry = GetDramaCampEntryByCampId(campId);
        if (campEntry != null)
        {
            string clothStr = string.Empty;
            if (sex == ESex.Male)
            {
                clothStr = campEntry.MaleCloth;
            }
            else
            {
                clothStr = campEntry.FemaleCloth;
            }
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The cloth string is a '|' list of "type:value" pairs. "3:1001|5:2002" becomes two
            // entries keyed by EItemType 3 and EItemType 5 as names, with values 1001 and 2002.
            string[] items = clothStr.Split('|');
            if (items.Length > 0)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    string[] keyValue = items[i].Split(':');
                    // A piece without a ':' is skipped, and so is one whose value part is not an
                    // integer. The key part is parsed with int.Parse and cast to EItemType.
                    if (keyValue.Length > 1)
                    {
                        int outValue = 0;
                        if (int.TryParse(keyValue[1], out outValue))
                        {
                            StaticData.EItemType type = (StaticData.EItemType)int.Parse(keyValue[0]);
                            // Dictionary.Add throws if two pairs map to the same item type name.
                            param.Add(type.ToString(), outValue);
                        }
                    }
                }
            }
            // Sex is set after Merge, so a value from the cloth string cannot replace it.
            attrData.Merge(param);
            attrData.Sex = sex;
        }
        return attrData;
    }

    #endregion

    #region 请求拉取
    // 进入戏份关卡
    public void EnterStageReq(int stageId)
    {
        // The current stage id is stored in DramaStageLogic as the request is sent, before any
        // reply arrives. StartWaiting is keyed to the enter-stage response id, which
        // OnHandleEnterStageRsp handles.
        EnterStageReq req = new EnterStageReq();
        req.StageId = stageId;
        ClientNet.SendMessage(req);
        DramaStageLogic.Instance.mCurDramaStageId = stageId;
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ENTER_STAGE_RSP);
    }
    #endregion
    //注册逻辑消息(响应服务器消息)
    public override void RegistLogicMsg()
    {
        // Each server message id is tied to one handler below. Messages that arrive before this
        // runs are not routed to this module.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_STAGE_INFO_NTF, OnHandleGetAllDramaInfo);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_STAGE_UPDATE_NTF, OnHandleUpdateStageNTF);     
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_CAMP_UPDATE_NTF, OnHandleUpdateCampNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_STAGE_RUSH_UPDATE_NTF, OnHandleStageRushUpdateNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_STAGE_STOP_RUSH_RSP, OnHandleStageStopRushRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_STAGE_RUSH_REWARD_RSP, OnHandleStageRushRewardRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_ENTER_STAGE_RSP, OnHandleEnterStageRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DRAMA_THEW_NTF, OnHandleThewNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DRAMA_BUY_THEW_RSP, OnHandleThewRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_STAGE_START_RUSH_RSP, OnhandleStageRushStartRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DRAMA_THEW_COUNTDOWN_RESET_NTF, OnHandleThewCountDownResetNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_PLAYER_DRAMA_STAGE_END_NTF, OnHandleDramaStageEndNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DRAMA_STAGE_NO1_UPDATE_NTF, OnHandleDramaStageNo1UpdateNtf);
    }

    private void OnHandleDramaStageNo1UpdateNtf(Protocol netmsg)
    {
        DramaStageNo1UpdateNtf ntf = netmsg.GetBody() as DramaStageNo1UpdateNtf;
        if (ntf != null)
        {
            // Adds or replaces the first-place record for a single stage. Other stages' entries
            // are left as they are.
            if (m_DicStageNo1.ContainsKey(ntf.StageId))
                m_DicStageNo1[ntf.StageId] = ntf.No1PlayerInfo;
            else
                m_DicStageNo1.Add(ntf.StageId, ntf.No1PlayerInfo);
        }
    }

    private void OnHandleDramaStageEndNtf(Protocol netmsg)
    {
        DramaStageEndNtf ntf = netmsg.GetBody() as DramaStageEndNtf;
        if (ntf != null)
        {
            // Replaces the star list for the stage. The list object from the message is stored as
            // it is.
            if (m_DicStarData.ContainsKey(ntf.StageId))
                m_DicStarData[ntf.StageId] = ntf.Stars;
            else
                m_DicStarData.Add(ntf.StageId, ntf.Stars);
        } 
    }

    private void OnHandleThewCountDownResetNtf(Protocol netmsg)
    {
        DramaThewCountdownResetNtf ntf = netmsg.GetBody() as DramaThewCountdownResetNtf;
        if (ntf != null)
        {
            // The previous thew goes into m_UsedThew before m_Thew is overwritten. m_MaxThew and
            // m_ThewBuyTimes are left unchanged by this message.
            m_UsedThew = m_Thew;
            m_Thew = ntf.Thew;
            m_ThewCountDownS = ntf.ThewRecoveryCountdownSec;

            EventManager.BroadcastL2UEvent("L2U_Drama_ThewRefreshNtf", MessengerMode.DONT_REQUIRE_LISTENER);  
        }
    }

    /// <summary>
    /// Opens the recharge window. The start-rush and buy-thew failure boxes use it as the yes
    /// action.
    /// </summary>
    static TipsBoxControl.CallBKNoData AddThewCallBack = () =>
       {
           UIManager.ShowUISync(EWndID.UI_Recharge);
       };
    private void OnhandleStageRushStartRsp(Protocol netMsg)
    {
        StageStartRushRsp rsp = netMsg.GetBody() as StageStartRushRsp;
        // Only failures are handled here. A NotEnoughCurrencyM failure gets a yes/no box that
        // opens recharge, and any other error gets an OK box with its tip text.
        if (rsp.Error != Error.ErrorID.Succeed)
        {
            if (rsp.Error == Error.ErrorID.NotEnoughCurrencyM)
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.Error.ToString()), string.Empty),
                    AddThewCallBack
                    );
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.Error.ToString()), string.Empty));
            }
        }
    }

    private void OnHandleThewRsp(Protocol netMsg)
    {
        DramaBuyThewRsp rsp = netMsg.GetBody() as DramaBuyThewRsp;
        // Uses the same error handling as the start-rush response, but reads the ErrorCode field.
        // A successful purchase changes no state in this handler.
        if (rsp.ErrorCode != Error.ErrorID.Succeed)
        {
            if (rsp.ErrorCode == Error.ErrorID.NotEnoughCurrencyM)
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.ErrorCode.ToString()), string.Empty),
                    AddThewCallBack
                    );
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.ErrorCode.ToString()), string.Empty));
            }
        }
    }
    private void OnHandleThewNtf(Protocol netMsg)
    {
        DramaThewNtf ThewNtf = netMsg.GetBody() as DramaThewNtf;
        if (ThewNtf != null)
        {
            // Updates every thew field from the message. The previous m_Thew is kept in m_UsedThew
            // first.
            m_UsedThew = m_Thew;
            m_Thew = ThewNtf.Thew;
            m_MaxThew = ThewNtf.MaxThew;
            m_ThewBuyTimes = ThewNtf.BuyTimes;
        }
        // Broadcasts even when the message body is not a DramaThewNtf. Listeners then see a
        // refresh with the old values.
        EventManager.BroadcastL2UEvent("L2U_Drama_ThewRefreshNtf", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleEnterStageRsp(Protocol netMsg)
    {
        EnterStageRsp rsp = netMsg.GetBody() as EnterStageRsp;
        if (rsp.Error != Error.ErrorID.Succeed)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.Error.ToString())));
        }
        else
        {
            // On success the stage must be in the static table, because Type is read without a
            // null check. Only quest-type stages open a window here.
            StaticData.DramaStageEntry dramaStage = DramaLogic.Instance.GetStageEntryByStageId(rsp.StageId);
            if (dramaStage.Type == (int)StaticData.EDramaStageType.EQuest)
            {
                UIManager.ShowUISync(EWndID.UI_DramaQuest);
            }
        }
    }
    private void OnHandleStageRushRewardRsp(Protocol netmsg)
    {
        StageRushRewardRsp rsp = netmsg.GetBody() as StageRushRewardRsp;
        // Only error tips are shown. Success needs no work here.
        if (rsp.Error != Error.ErrorID.Succeed)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.Error.ToString())));
        }
    }

    /// <summary>
    /// Also opens the recharge window. The stop-rush handler passes it as the yes action when
    /// currency is short.
    /// </summary>
    static TipsBoxControl.CallBKNoData CacheAddThewCallBack = () =>
       {
           UIManager.ShowUISync(EWndID.UI_Recharge);
       };
    private void OnHandleStageStopRushRsp(Protocol netmsg)
    {
        var rsp = netmsg.GetBody() as StageStopRushRsp;
        if (rsp != null)
        {
            // A NotEnoughCurrencyM failure offers recharge through CacheAddThewCallBack. Any other
            // error shows an OK tip, and success does nothing.
            if (rsp.Error != Error.ErrorID.Succeed)
            {
                if (rsp.Error == Error.ErrorID.NotEnoughCurrencyM)
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                        new TipsBoxContent(SystemTips.GetTipsContent(rsp.Error.ToString()), string.Empty),
                        CacheAddThewCallBack
                        );
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.Error.ToString()), string.Empty));
                }
            }
        }
    }

    private void OnHandleStageRushUpdateNtf(Protocol netmsg)
    {
        StageRushUpdateNtf ntf = netmsg.GetBody() as StageRushUpdateNtf;
        if (ntf != null)
        {
            if (ntf.Error == Error.ErrorID.Succeed)
            {
                // isRefresh is true here, so a rush that has become rewardable also pushes the
                // reward tip to the message box.
                UpdateRushInfo(ntf, true);

                // m_RushStageId is read after UpdateRushInfo, so it is 0 whenever the rush data
                // resolved to no rush.
                EventManager.BroadcastL2UEvent("L2U_Drama_StageRushUpdateNtf", m_RushStageId, 
                    MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ntf.Error.ToString())));
            }
        }
    }

    /// <summary>
    /// Reset to false by InitDramaStaticData. No other code in this class reads or sets it.
    /// </summary>
    public bool mHasInitReward;
    private void OnHandleUpdateCampNtf(Protocol netMsg)
    {
        CampUpdateNtf Campntf = netMsg.GetBody() as CampUpdateNtf;
        // Adds or replaces the whole camp record by CampId, which changes HasTipsToShow and
        // JudgeStageFinishStatus results.
        Protocols.CampData data = Campntf.Data;
        if (m_DicCampData.ContainsKey(data.CampId))
        {
            m_DicCampData[data.CampId] = data;
        }
        else
        {
            m_DicCampData.Add(data.CampId, data);
        }
    }

    private void OnHandleUpdateStageNTF(Protocol netMsg)
    {
        StageUpdateNtf stageUpdateNtf = netMsg.GetBody() as StageUpdateNtf;
        // Adds or replaces the stage record by its StageId.
        StageDataInfo info = stageUpdateNtf.Data;
        if (m_DicStageStatus.ContainsKey(info.StageId))
        {
            m_DicStageStatus[info.StageId] = info;
        }
        else
        {
            m_DicStageStatus.Add(info.StageId, info);
        }
    }

    private void UpdateRushInfo(StageRushUpdateNtf ntf, bool isRefresh = false)
    {
        // The server's RushState is stored as it arrives. The expected state worked out below is
        // only used to log a mismatch and to reset fields.
        mTotalRushTimes = ntf.TotalRushTimes;
        m_RushStageId = ntf.StageId;
        m_LeftRushTimes = ntf.LeftRushTimes;
        m_RushCountdownS = ntf.RushCountdownMS / 1000.0f;
        m_RushRewards = ntf.Rewards;
        mRushState = ntf.RushState;

        ERushState expState = ERushState.None;
        // Rules for the expected state: LeftRushTimes 3 gives Rushing. LeftRushTimes 0 with empty
        // rewards gives None. LeftRushTimes 0 with reward text gives Rewardable.
        if (m_LeftRushTimes > 0)
        {
            expState = ERushState.Rushing;
        }
        else if (string.IsNullOrEmpty(m_RushRewards))
        {
            expState = ERushState.None;
        }
        else
        {
            expState = ERushState.Rewardable;
            // The reward tip is pushed only on a live rush update, not on the full info sync at
            // login, which passes false.
            if (isRefresh)
            {
                CommonUI.Instance.MsgBox.Push(new MsgBoxItemModel()
                {
                    MsgText = ntf.RewardTips,
                    IconType = EMsgBoxItemIconType.Default,
                    MsgType = EMsgBoxItemMsgType.Ads,
                    OnCheckAction = null,
                    OnIgnoreAction = null,
                    ReceivedTime = DateTime.Now
                });
            }
        }

        // A mismatch between the server state and the expected state only logs a warning.
        // mRushState keeps the server's value.
        if (expState != mRushState)
        {
            GlobalFunc.LogWarning("rushstage error--  RushState:" + mRushState
                + "  LeftRushTimes:" + m_LeftRushTimes
                + "  Rewards:" + m_RushRewards
                + "  TotalRushTimes:" + mTotalRushTimes
                + "   StageId:" + m_RushStageId);
        }

        // When no rush is expected, the fields are reset to defaults, with the total rush count
        // set to 1, even if the server sent other values.
        if (expState == ERushState.None)
        {
            mTotalRushTimes = 1;
            m_RushStageId = 0;
            m_LeftRushTimes = 0;
            m_RushCountdownS = 0.0f;
            m_RushRewards = string.Empty;
        }
    }
    /// <summary>
    /// 获取玩家级数信息
    /// </summary>
    /// <param name="netMsg"></param>
    private void OnHandleGetAllDramaInfo(Protocol netMsg)
    {
        // This is the full sync. It sets the thew and rush fields, replaces the first-place
        // dictionary, and adds or replaces stage and camp entries.
        PlayerStageInfoNtf ntf = netMsg.GetBody() as PlayerStageInfoNtf;

        // The old m_Thew is kept before the overwrite, just as in the other thew handlers.
        m_UsedThew = m_Thew;
        m_Thew = ntf.Thew;
        m_MaxThew = ntf.MaxThew;
        m_ThewBuyTimes = ntf.ThewBuyTimes;
        // false means no reward tip is pushed during this sync, even when the rush is rewardable.
        UpdateRushInfo(ntf.RushNtf, false);
        m_ThewCountDownS = ntf.ThewRecoveryCountdownSec;
        m_DicStageNo1 = ntf.StageNo1PlayerInfoDict;
        // Records the realtimeSinceStartup value at the moment this message was handled.
        m_SiceLastTime = UnityEngine.Time.realtimeSinceStartup;
        // Existing stage entries are replaced and new ones added. Stages missing from the message
        // keep their old state until ClearLogicData runs.
        if (ntf.StageInfo != null)
        {
            for (int i = 0; i < ntf.StageInfo.Count; i++)
            {
                if (m_DicStageStatus.ContainsKey(ntf.StageInfo[i].StageId))
                {
                    m_DicStageStatus[ntf.StageInfo[i].StageId] = ntf.StageInfo[i];
                }
                else
                {
                    m_DicStageStatus.Add(ntf.StageInfo[i].StageId, ntf.StageInfo[i]);
                }
            }
        }
        // Camp entries are merged the same way. A null CampInfo leaves camp data unchanged.
        if (ntf.CampInfo != null)
        {
            for (int i = 0; i < ntf.CampInfo.Count; i++)
            {
                if (m_DicCampData.ContainsKey(ntf.CampInfo[i].CampId))
                {
                    m_DicCampData[ntf.CampInfo[i].CampId] = ntf.CampInfo[i];
                }
                else
                {
                    m_DicCampData.Add(ntf.CampInfo[i].CampId, ntf.CampInfo[i]);
                }
            }
        }
    }

    public override void ClearLogicData()
    {
        // Clears only the server stage and camp state. Thew, rush, star and first-place data keep
        // their values.
        this.m_DicStageStatus.Clear();
        this.m_DicCampData.Clear();
    }

    private void ClearStaticData()
    {
        // Clears every table that InitDramaStaticData fills. MaxBuyThewTimes keeps its value.
        this.m_DicStarEntry.Clear();
        this.m_DicStageEntry.Clear();
        this.m_DicCampEntry.Clear();
        this.m_DicDramaEntry.Clear();
        this.m_DicBuyThewConf.Clear();
        this.m_DicDramaBossConf.Clear();
        this.m_DicCampStageIds.Clear();
        this.m_DicDramaCampIds.Clear();
        this.m_DicDialoguesConf.Clear();
        this.m_DicFriendShipLevel.Clear();
        this.m_DialogueAniList.Clear();
    }
    public int m_ShowStageId;
    /// <summary>
    /// Seconds until the next thew recovery, as sent by the server in the full info and countdown
    /// reset messages.
    /// </summary>
    public float m_ThewCountDownS;
    /// <summary>
    ///收到协议时的时间
    /// </summary>
    public float m_DueTime;

    /// <summary>
    /// 请求收到这条消息时的 unity 时间
    /// </summary>
    public float m_SiceLastTime;
    /// <summary>
    /// Held only on the client; no server message sets it.
    /// </summary>
    public int m_CurStageId;//服务器没有传回，客户端自存
}
