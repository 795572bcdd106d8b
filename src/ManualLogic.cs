/*
 * Keeps the client-side state of the manual feature in one lazily created shared instance.
 * InitManualStaticData copies the configuration tables into id-keyed dictionaries, and the lookup
 * helpers read those dictionaries. RegistLogicMsg binds server responses and notifications to
 * handlers, which mostly copy message fields straight into the public fields. The handlers for
 * opening the main UI, claiming level rewards, adding experience and activating also call
 * SetRewardList. SetRewardList combines the level table with the server's level, claimed list,
 * send limits, sent counts and reset times to fill m_RewardDic and m_DicStatus, so those inputs
 * must be set before it runs. EnterStageReq sends a request whose response is handled by
 * OnHandleEnterQuestChainStageRsp.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;

/// <summary>
/// TipInfo只是任意界面随便读取的数据，不需要和一个请求的Rsp在一起。
/// </summary>
public class ManualLogic : LogicModule
{
    #region 数据
    /// <summary>
    /// 静态ManualLogic对象
    /// </summary>
    private static ManualLogic m_ManualLogic;
    /// <summary>
    /// 助手等级
    /// </summary>
    public int m_ManualLevel = 0;
    /// <summary>
    /// 当前经验值
    /// </summary>
    public int m_CurExp = 0;
    /// <summary>
    /// 当前兑换任务id
    /// </summary>
    public int m_CurQuest = 0;
    /// <summary>
    /// 当前概览任务id
    /// </summary>
    public int m_CurQuestChainId = 0;
    /// <summary>
    /// 定位链接数据
    /// </summary>
    private LocationLinkData m_LocationLinkData = new LocationLinkData();
    /// <summary>
    /// 派遣奖励提示
    /// </summary>
    public Protocols.ManualTipsInfo m_RewardInfo = new Protocols.ManualTipsInfo();
    /// <summary>
    /// 等级奖励剩余数量
    /// </summary>
    public Dictionary<int, int> m_LevelRewardLeftNumDict = new Dictionary<int, int>();
    /// <summary>
    /// 总发放数量
    /// </summary>
    public Dictionary<int, int> m_TotalSendLimitLevelRewardNum = new Dictionary<int, int>();
    /// <summary>
    /// 下次重置时间点
    /// </summary>
    private Dictionary<int, DateTime> m_NextSendRewardTime = new Dictionary<int, DateTime>();
    /// <summary>
    /// 兑换次数记录
    /// </summary>
    public Dictionary<int, int> m_ExchangeTimes = new Dictionary<int, int>();
    /// <summary>
    /// 发布状态记录
    /// </summary>
    public Dictionary<int, bool> m_PublistList = new Dictionary<int, bool>();
    /// <summary>
    /// 领取奖励记录
    /// </summary>
    public List<int> m_PointsReward = new List<int>();
    /// <summary>
    /// 可领取的派遣奖励Id
    /// </summary>
    public List<int> m_GetRewardLevelList;
    /// <summary>
    /// 好友列表
    /// </summary>
    public List<Protocols.FriendInfo> m_FriendList = new List<Protocols.FriendInfo>();
    /// <summary>
    /// 等级奖励信息
    /// </summary>
    public Dictionary<int, EManualRewardStatus> m_DicStatus = new Dictionary<int, EManualRewardStatus>();
    /// <summary>
    /// 总星级
    /// </summary>
    public Dictionary<int,int> m_TotalStar=new Dictionary<int, int>();
    /// <summary>
    /// 当前星级
    /// </summary>
    public Dictionary<int,int> m_Stars=new Dictionary<int, int>();
    /// <summary>
    /// 全部助手等级数据
    /// </summary>
    public Dictionary<int, StaticData.ManulLevelConf> m_DicManualLevelConf = new Dictionary<int, StaticData.ManulLevelConf>();
    /// <summary>
    /// 全部助手图标数据
    /// </summary>
    public Dictionary<int, StaticData.ManulEntranceIconConf> m_DicManualIconConf = new Dictionary<int, StaticData.ManulEntranceIconConf>();
    /// <summary>
    /// 全部助手道具兑换数据
    /// </summary>
    public Dictionary<int,StaticData.ManulExchangeConf> m_DicManualExchangeConf=new Dictionary<int, StaticData.ManulExchangeConf>();
    /// <summary>
    /// 全部助手内容数据
    /// </summary>
    public Dictionary<int,StaticData.ManulConf> m_DicManulConf=new Dictionary<int, StaticData.ManulConf>();
    /// <summary>
    /// 有奖励的等级
    /// </summary>
    public Dictionary<int, StaticData.ManulLevelConf> m_RewardDic = new Dictionary<int, StaticData.ManulLevelConf>();
    /// <summary>
    /// 购买点数奖励
    /// </summary>
    public Dictionary<int, StaticData.ManulPointsRewardConf> m_DicPointsRewardConf = new Dictionary<int, StaticData.ManulPointsRewardConf>();
    /// <summary>
    /// 兑换列表
    /// </summary>
    public Dictionary<int, StaticData.ManulExchangeQuestTemplate> m_DicExchangeQuestTemplate = new Dictionary<int, StaticData.ManulExchangeQuestTemplate>();
    /// <summary>
    /// 概览配置
    /// </summary>
    public Dictionary<int, StaticData.ManulQuestChainConf> m_DicQuestChainConf=new Dictionary<int, StaticData.ManulQuestChainConf>();
    /// <summary>
    /// 概览内容
    /// </summary>
    public Dictionary<int, StaticData.ManulQuestChainTemplate> m_DicQuestChainTemplate=new Dictionary<int,StaticData.ManulQuestChainTemplate>();
    /// <summary>
    /// 概览星级奖励
    /// </summary>
    public Dictionary<int, StaticData.ManulQuestChainSartReward> m_DicQuestChainStarReward=new Dictionary<int, StaticData.ManulQuestChainSartReward>();

    /// <summary>
    /// 兑换任务 3-17-2016
    /// </summary>
    public bool m_Honor = false;
    /// <summary>
    /// 当前兑换任务的进度
    /// </summary>
    public bool m_ExchangeQuestFinish = false;
    /// <summary>
    /// 已购买的点数
    /// </summary>
    public int m_AlreadyBuyPoints=0;
    /// <summary>
    /// 可委派星级
    /// </summary>
    public int m_AgentStar = 0;
    /// <summary>
    /// 能否委派
    /// </summary>
    public bool m_CanAgent=false;
    /// <summary>
    /// 活动状态
    /// </summary>
    public bool m_ActivityStatus = false;
    /// <summary>
    /// 关闭活动图标状态
    /// </summary>
    public bool m_CloseIconStatus = false;
    /// <summary>
    /// 当前兑换任务状态
    /// </summary>
    public Protocols.EExchangeQuestState m_State = Protocols.EExchangeQuestState.GOING;
    /// <summary>
    /// 当前兑换任务的模板
    /// </summary>
    public Protocols.ExchangeQuestTemplate m_ExchangeTemplate;
    #endregion

    /// <summary>
    /// 单例
    /// </summary>
    public static ManualLogic Instance
    {
        // Creates the shared instance on first access. All handlers and all callers read and write
        // fields on this one object.
        get
        {
            if (m_ManualLogic == null)
            {
                m_ManualLogic = new ManualLogic();
            }
            return m_ManualLogic;
        }
    }

    #region 功能函数
    /// <summary>
    /// 初始化助手系统的全部静态数据
    /// </summary>
    public void InitManualStaticData()
    {
        // Clears all nine configuration dictionaries first, so a second call rebuilds them from
        // the static data. Without this, every id from the earlier load would be caught by the
        // duplicate check and logged.
        m_DicManualLevelConf.Clear();
        m_DicManualIconConf.Clear();
        m_DicManualExchangeConf.Clear();
        m_DicManulConf.Clear();
        m_DicPointsRewardConf.Clear();
        m_DicExchangeQuestTemplate.Clear();
        m_DicQuestChainConf.Clear();
        m_DicQuestChainTemplate.Clear();
        m_DicQuestChainStarReward.Clear();

        // Every table below is copied the same way. Rows with an Id of zero or below are skipped.
        // The first row seen for an id is kept, and later rows with the same id are logged and
        // dropped. For example, two level rows with Id 5 keep the first row and log "double id:5".
        foreach (StaticData.ManulLevelConf conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulLevelConf>())
        {
            // Rows whose Id is zero or negative never enter the dictionary, so lookups by those
            // ids miss.
            if (conf.Id > 0)
            {
                // Checking the key first stops Dictionary.Add from throwing ArgumentException on a
                // repeated id.
                if (m_DicManualLevelConf.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double id:" + conf.Id);
                    continue;
                }
                m_DicManualLevelConf.Add(conf.Id, conf);
            }
        }

        foreach (StaticData.ManulEntranceIconConf conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulEntranceIconConf>())
        {
            if (conf.Id > 0)
            {
                if (m_DicManualIconConf.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double id:" + conf.Id);
                    continue;
                }
                m_DicManualIconConf.Add(conf.Id, conf);
            }
        }

        foreach (StaticData.ManulExchangeConf conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulExchangeConf>())
        {
            if (conf.Id > 0)
            {
                if (m_DicManualExchangeConf.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double id:" + conf.Id);
                    continue;
                }
                m_DicManualExchangeConf.Add(conf.Id, conf);
            }
        }

        foreach (StaticData.ManulConf conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulConf>())
        {
            if (conf.Id > 0)
            {
                if (m_DicManulConf.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double id:" + conf.Id);
                    continue;
                }
                m_DicManulConf.Add(conf.Id, conf);
            }
        }

        foreach (StaticData.ManulPointsRewardConf conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulPointsRewardConf>())
        {
            if (conf.Id > 0)
            {
                if (m_DicPointsRewardConf.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double id:" + conf.Id);
                    continue;
                }
                m_DicPointsRewardConf.Add(conf.Id, conf);
            }
        }

        foreach (StaticData.ManulExchangeQuestTemplate conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulExchangeQuestTemplate>())
        {
            if (conf.Id > 0)
            {
                if (m_DicExchangeQuestTemplate.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double id:" + conf.Id);
                    continue;
                }
                m_DicExchangeQuestTemplate.Add(conf.Id, conf);
            }
        }

        // All three quest-chain tables log with the same "double ManualQuestChainConf id:" text.
        // Only the id in the message tells the duplicates apart, not which of the three tables it
        // came from.
        foreach (StaticData.ManulQuestChainConf conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulQuestChainConf>())
        {
            if (conf.Id>0)
            {
                if (m_DicQuestChainConf.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double ManualQuestChainConf id:" + conf.Id);
                    continue;
                }
                m_DicQuestChainConf.Add(conf.Id,conf);
            }
        }

        foreach (StaticData.ManulQuestChainTemplate conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulQuestChainTemplate>())
        {
            if (conf.Id>0)
            {
                if (m_DicQuestChainTemplate.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double ManualQuestChainConf id:" + conf.Id);
                    continue;
                }
                m_DicQuestChainTemplate.Add(conf.Id,conf);
            }
        }

        foreach (StaticData.ManulQuestChainSartReward conf in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.ManulQuestChainSartReward>())
        {
            if (conf.Id>0)
            {
                if (m_DicQuestChainStarReward.ContainsKey(conf.Id))
                {
                    GlobalFunc.LogError("double ManualQuestChainConf id:" + conf.Id);
                    continue;
                }
                m_DicQuestChainStarReward.Add(conf.Id,conf);
            }
        }

    }
    /// <summary>
    /// 获取概览内容
    /// </summary>
    /// <param name="questId"></param>
    /// <returns></returns>
    public StaticData.ManulQuestChainTemplate GetManulQuestChainTemplateById(int questId)
    {
        // Scans the whole dictionary comparing keys, which gives the same result as a key lookup.
        // Returns null when questId is not a loaded template id.
        foreach (KeyValuePair<int,StaticData.ManulQuestChainTemplate> item in m_DicQuestChainTemplate)
        {
            if (item.Key==questId)
            {
                return item.Value;
            }
        }
        return null;
    }
    /// <summary>
    /// 获取概览内容
    /// </summary>
    /// <param name="questId"></param>
    /// <returns></returns>
    public List<StaticData.ManulQuestChainTemplate> GetManulQuestChainTemplateListById(int questId)
    {
        // Filters on QuestTypeID rather than the dictionary key, so the argument is a type id. The
        // result follows dictionary enumeration order. It is an empty list, never null, when
        // nothing matches.
        List<StaticData.ManulQuestChainTemplate> list = new List<StaticData.ManulQuestChainTemplate>();
        foreach (KeyValuePair<int, StaticData.ManulQuestChainTemplate> item in m_DicQuestChainTemplate)
        {
            if (item.Value.QuestTypeID == questId)
            {
                list.Add(item.Value);
            }
        }
        return list;
    }
    /// <summary>
    /// 获取概览星级奖励
    /// </summary>
    /// <param name="questId"></param>
    /// <returns></returns>
    public List<StaticData.ManulQuestChainSartReward> GetChainSartRewardsByQuestId(int questId)
    {
        // Uses the same QuestTypeID filter over the star-reward rows. Returns an empty list when
        // none match.
        List<StaticData.ManulQuestChainSartReward> list = new List<StaticData.ManulQuestChainSartReward>();
        if (m_DicQuestChainStarReward!=null)
        {
            foreach (KeyValuePair<int,StaticData.ManulQuestChainSartReward> item in m_DicQuestChainStarReward)
            {
                if (item.Value.QuestTypeID==questId)
                {
                    list.Add(item.Value);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// 获取兑换任务信息
    /// </summary>
    /// <param name="questId"></param>
    /// <returns></returns>
    public StaticData.ManulExchangeQuestTemplate GetQuestTemplateByQuestId(int questId)
    {
        // On a miss this returns a newly constructed template instead of null. Callers can read
        // its fields without a null check, but the object does not come from the loaded table.
        if (m_DicExchangeQuestTemplate!=null)
        {
            if (m_DicExchangeQuestTemplate.ContainsKey(questId))
            {
                return m_DicExchangeQuestTemplate[questId];
            }
        }
        return new StaticData.ManulExchangeQuestTemplate();
    }
    /// <summary>
    /// 获取兑换次数
    /// </summary>
    /// <param name="Id"></param>
    /// <returns></returns>
    public int GetExchangeCountById(int Id)
    {
        // The dictionary is replaced wholesale by the exchange handlers with the message's own
        // dictionary, hence the null guard. An id that is absent counts as zero exchanges.
        if (m_ExchangeTimes!=null)
        {
            foreach (KeyValuePair<int,int> item in m_ExchangeTimes)
            {
                if (item.Key==Id)
                {
                    return item.Value;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// 获取配置文件
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public StaticData.ManulLevelConf GetManualLevelConfByLevel(int level)
    {
        // Matches on the row's ManualLevel, not on the dictionary key, so a row's key and level
        // may differ. Returns the first match in enumeration order, or null when no row has that
        // level.
        foreach (KeyValuePair<int, StaticData.ManulLevelConf> item in m_DicManualLevelConf)
        {
            if (item.Value.ManualLevel == level)
            {
                return item.Value;
            }
        }
        return null;
    }
    /// <summary>
    /// 获取服饰列表
    /// </summary>
    /// <param name="questId"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public List<int> GetClothListByQuestId(int questId,int level)
    {
        List<int> list = new List<int>();
        // Looks for the row whose QuestTypeID equals questId and whose Id equals
        // (questId-1)*3+level. For example, questId 2 with level 3 needs Id 6, and questId 1 with
        // level 1 needs Id 1.
        foreach (KeyValuePair<int,StaticData.ManulQuestChainSartReward> item in m_DicQuestChainStarReward)
        {
            if (item.Value.QuestTypeID==questId&&item.Value.Id==(questId-1)*3+level)
            {
                string[] itemId;
                // Any sex value other than ESex.Male reads the female item list.
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex != ESex.Male)
                {
                    itemId = item.Value.ShowFemaleRewardItem.Split(',');
                }
                else
                {
                    itemId = item.Value.ShowMaleRewardItem.Split(',');
                }
                // Each comma-separated piece goes through int.Parse, which throws FormatException
                // on a non-numeric piece. The ids keep the order in which they are written.
                for (int i = 0; i < itemId.Length; i++)
                {
                     list.Add(int.Parse(itemId[i]));
                }
                // Returns at the first matching row. When no row matches, the method returns null
                // rather than an empty list, so callers must check for null.
                return list;
            }
        }
        return null;
    }
    /// <summary>
    /// 设置等级列表状态
    /// </summary>
    private void SetRewardList()
    {
        // Recomputes reward state from the level table plus the server fields stored by the
        // handlers. It only writes entries for levels that carry a reward and never removes
        // entries from m_RewardDic or m_DicStatus.
        if (m_DicManualLevelConf!=null)
        {
            // A level counts as rewarded when it has both a female and a male reward, or a
            // resource reward, or a non-zero UnlockTaskType. Rows with none of these are skipped
            // and get no status.
            foreach (KeyValuePair<int,StaticData.ManulLevelConf> item in m_DicManualLevelConf)
            {
                //判断有奖励的等级
                if ((item.Value.FemaleReward != null && item.Value.MaleReward != null) ||
                       item.Value.ResourceReward != null ||
                       item.Value.UnlockTaskType!=0)
                {
                    int limitNum = 0;
                    m_RewardDic[item.Key] = item.Value;
                    if (m_TotalSendLimitLevelRewardNum!=null)
                    {
                        // TryGetValue leaves limitNum at 0 when the level has no entry. A value of
                        // 0 is later read as "no send limit".
                        m_TotalSendLimitLevelRewardNum.TryGetValue(item.Key, out limitNum);
                    }
                    // The status is chosen in priority order. UnLock comes first, when the manual
                    // level is below the row's level. Rewarded is next, when the key is in
                    // m_GetRewardLevelList. ReadyForReward follows when there is no limit, and
                    // last come the limited cases.
                    m_DicStatus[item.Key] = EManualRewardStatus.None;
                    //判断是否解锁
                    if (m_ManualLevel < item.Value.ManualLevel)
                    {
                        m_DicStatus[item.Key] = EManualRewardStatus.UnLock;
                    }
                    else if (m_GetRewardLevelList!=null &&m_GetRewardLevelList.Contains(item.Key))
                    {
                        m_DicStatus[item.Key] = EManualRewardStatus.Rewarded;
                    }
                    //没有发放数量限制
                    else if (limitNum == 0)
                    {
                        m_DicStatus[item.Key] = EManualRewardStatus.ReadyForReward;
                    }
                    else
                    {
                        // leftNum is the server's count for this level and defaults to 0 when the
                        // entry is missing. It also defaults to 0 when the dictionary is null,
                        // which it is after ClearLogicData.
                        int leftNum = 0;
                        if (m_LevelRewardLeftNumDict!=null)
                        {
                            m_LevelRewardLeftNumDict.TryGetValue(item.Key,out leftNum);
                        } 
                            
                        // For example, with limitNum 100, a leftNum of 100 gives TurnFinished and
                        // a leftNum of 40 gives ReadyForReward.
                        if (leftNum >= limitNum)
                        {
                            m_DicStatus[item.Key] = EManualRewardStatus.TurnFinished;
                            // If the level's next reset time is at or before the current server
                            // time, the status becomes RewardOut. A level with no stored reset
                            // time gets default(DateTime), which is year 1, so it always ends as
                            // RewardOut once the limit is reached.
                            if ((float)(GetNextRewardTime(item.Key) - ServerTime.Instance.CurServerTime).TotalSeconds <= 0f)
                            { 
                                m_DicStatus[item.Key] = EManualRewardStatus.RewardOut;
                            } 
                        }
                        //可领
                        else
                        {
                            m_DicStatus[item.Key] = EManualRewardStatus.ReadyForReward;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// 获取概览任务配置
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public StaticData.ManulQuestChainConf GetChainConfByTemplateId(int level)
    {
        // The argument is used as the chain configuration's dictionary key. Returns null on a
        // miss.
        if (m_DicQuestChainConf.ContainsKey(level))
        {
            return m_DicQuestChainConf[level];
        }
        return null;
    }
    /// <summary>
    /// 获取派遣等级重置时间
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public DateTime GetNextRewardTime(int level)
    {
        // Returns default(DateTime) when no reset time is known. SetRewardList treats that value
        // as a time already passed.
        if (m_NextSendRewardTime!=null)
        {
            if (m_NextSendRewardTime.ContainsKey(level))
            {
                return m_NextSendRewardTime[level];
            }
        }
        return new DateTime();
    }

    public LocationLinkData LocationLinkData
    {
        get { return m_LocationLinkData; }
    }

    /// <summary>
    /// 将StaticData中的类型映射为玩家货币类型
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetMoneyType(int type)
    {
        // Maps StaticData-side money type values onto PlayerAttr.EMoneyType, with amity, bankGold
        // and gameScore all mapping to bindGold. Any other value falls through to the literal 1.
        switch (type)
        {
            case (int)EMoneyType.coin:
                return (int)PlayerAttr.EMoneyType.coin;
            case (int)EMoneyType.gold:
                return (int)PlayerAttr.EMoneyType.gold;
            case (int)EMoneyType.amity:
            case (int)EMoneyType.bankGold:
            case (int)EMoneyType.gameScore:
                return (int)PlayerAttr.EMoneyType.bindGold;
        }
        return 1;
    }
    #endregion

    #region 消息处理
    /// <summary>
    /// 注册消息
    /// </summary>
    public override void RegistLogicMsg()
    {
        // Seventeen protocol ids are bound to handlers here. CMD_GET_MANUAL_RANK_RSP is needed
        // because OnHandleFriendGetManualRsp may send GetManualRankReq as a follow-up.
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_MANUAL_OPEN_MAIN_UI_RSP),new NetMsgProcesser(OnHandleManualOpenMainUIRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_GET_MANUAL_LEVEL_REWARD_RSP),new NetMsgProcesser(OnHandleManualLevelRewardRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_OPEN_MANUAL_EXCHANGE_UI_RSP),new NetMsgProcesser(OnHandleOpenManualExchangeUIRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_ADD_MANUAL_EXP_BY_MONEY_RSP),new NetMsgProcesser(OnHandleAddManualExpRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_ACTIVATED_MANUAL_BY_MONEY_RSP),new NetMsgProcesser(OnHandleActivatedManualRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_MANUAL_EXCHANGE_RSP),new NetMsgProcesser(OnHandleExchangeRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_FRIEND_GET_MANUAL_FRIEND_RSP),new NetMsgProcesser(OnHandleFriendGetManualRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_GET_POINTS_REWARD_RSP),new NetMsgProcesser(OnHandleGetPointsRewardRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_OPEN_POINTS_REWARD_UI_RSP),new NetMsgProcesser(OnHandleOpenPointsRewardUIRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_OPEN_QUEST_CHAIN_MAIN_UI_RSP),new NetMsgProcesser(OnHandleOpenQuestChainMainUIRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_ENTER_QUEST_CHAIN_STAGE_RSP),new NetMsgProcesser(OnHandleEnterQuestChainStageRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_PUBLISH_TASK_RSP),new NetMsgProcesser(OnHandlePublishTaskRsp));
        AttachLogicMsgProcesser((ushort)(Protocols.ProtoID.CMD_OPEN_QUEST_CHAIN_BRANCH_UI_RSP),new NetMsgProcesser(OnHandleOpenQuestChainBranchUIRsp));
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_ENTER_PROXY_QUEST_CHAIN_STAGE_RSP, new NetMsgProcesser(OnHandleEnterProxyChainStageRsp));
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_MANUL_TIPS_CHANGE_INFO_NTF, new NetMsgProcesser(OnHandleManualTipsInfoNtf));
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_GET_MANUAL_RANK_RSP, new NetMsgProcesser(OnHandleGetManualRankRsp));
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_ADD_MANUL_EXP_NTF, new NetMsgProcesser(OnHandleAddManualExpNtf));
    }

    /// <summary>
    /// 获取排行榜助手经验增加信息通知
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleAddManualExpNtf(Protocol netmsg)
    {
        // Overwrites level and experience directly without calling SetRewardList. m_DicStatus
        // keeps the statuses computed for the earlier level until another handler recomputes them.
        Protocols.AddManulExpNtf msg = netmsg.GetBody() as Protocols.AddManulExpNtf;
        if (msg != null)
        {
            m_ManualLevel = msg.curManualLevel;
            m_CurExp = msg.curManulExp;
        }
    }

    /// <summary>
    /// 获取助手排行榜信息 收到
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleGetManualRankRsp(Protocol netmsg)
    {
        // A body of another type casts to null, and the handler then does nothing.
        Protocols.GetManualRankRsp msg = netmsg.GetBody() as Protocols.GetManualRankRsp;
        if (msg!=null)
        {
            // Builds a fresh list from the rank entries, replacing any earlier list, including one
            // set by OnHandleFriendGetManualRsp.
            m_FriendList = new List<FriendInfo>();
            for (int i = 0; i < msg.rankList.Count; i++)
            {
                FriendInfo friend=new FriendInfo();
                friend.id = msg.rankList[i].roleID;
                friend.name = msg.rankList[i].roleName;
                friend.headIcon = msg.rankList[i].HeadURL;
                friend.sex = msg.rankList[i].sex;
                // An isVIP of 0 maps to false, and any other value maps to true.
                friend.isVIP = msg.rankList[i].isVIP == 0 ? false : true;
                friend.vipLevel = msg.rankList[i].vipLevel;
                friend.manualLevel = msg.rankList[i].manualLevel;
                friend.headFrameID = msg.rankList[i].HeadFrame;
                m_FriendList.Add(friend);
            }
        }
    }

    /// <summary>
    /// 助手提示变更信息处理
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleManualTipsInfoNtf(Protocol netmsg)
    {
        // Replaces the tips info and both activity flags together. A body of another type leaves
        // all three unchanged.
        Protocols.ManualTipsInfoNtf msg = netmsg.GetBody() as Protocols.ManualTipsInfoNtf;

        if (msg!=null)
        {
            m_RewardInfo = msg.info;
            m_ActivityStatus = msg.activityStatus;
            m_CloseIconStatus = msg.isActivityIconClose;
        }
    }
    /// <summary>
    /// 消息处理： 代理服务器进入任务物理层
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleEnterProxyChainStageRsp(Protocol netmsg)
    {
        Protocols.EnterProxyQuestChainStageRsp msg = netmsg.GetBody() as Protocols.EnterProxyQuestChainStageRsp;
        // Only a successful response records proxyQuestID on ManualStageLogic. Any error code
        // shows an OK tips box instead.
        if (msg != null && msg.error_code == Protocols.Error.ErrorID.SUCCESS)
        {
            //表示进入物理层成功
            ManualStageLogic.Instance.m_AgentId = msg.proxyQuestID;
        }
        //表示进入物理层失败
        if (msg != null && msg.error_code!=Protocols.Error.ErrorID.SUCCESS)
        {
            // The tip text is looked up by the enum member's name from ToString. For example,
            // error NotEnoughCurrencyM looks up the key "NotEnoughCurrencyM".
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.error_code.ToString())));
        }
    }

    /// <summary>
    /// 概览二级页面打开
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleOpenQuestChainBranchUIRsp(Protocol netmsg)
    {
        Protocols.OpenQuestChainBranchUIRsp msg = netmsg.GetBody() as Protocols.OpenQuestChainBranchUIRsp;
        if (msg != null)
        {
            if (m_RewardInfo!=null)
            {
                m_RewardInfo = msg.tipsInfo;
            }
            // Merges rather than replaces. Keys in the message get their new isPublicTask value,
            // and keys missing from the message keep their earlier value.
            if (msg.dictQuestInfo!=null)
            {
                foreach (KeyValuePair<int,QuestChainInfo> item in msg.dictQuestInfo)
                {
                    if (m_PublistList.ContainsKey(item.Key))
                    {
                        m_PublistList[item.Key] = item.Value.isPublicTask;
                    }
                    else
                    {
                        m_PublistList.Add(item.Key,item.Value.isPublicTask);
                    }
                }
            } 
        }
    }

    /// <summary>
    /// 概览任务派送
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandlePublishTaskRsp(Protocol netmsg)
    {
        // Stores no state. An error shows a blocking OK box, and success pushes the
        // "Manual_PublishTaskSuccess" bubble tip.
        Protocols.PublishTaskRsp msg = netmsg.GetBody() as Protocols.PublishTaskRsp;
        if (msg != null)
        {
            if (msg.error_code!=Protocols.Error.ErrorID.SUCCESS)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.error_code.ToString())));
            }
            else
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Manual_PublishTaskSuccess"));
            }
        }
    }
    /// <summary>
    /// 进入概览关卡
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleEnterQuestChainStageRsp(Protocol netmsg)
    {
        Protocols.EnterQuestChainStageRsp msg = netmsg.GetBody() as Protocols.EnterQuestChainStageRsp;
        if (msg != null)
        {
            if (msg.error_code != Protocols.Error.ErrorID.SUCCESS)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.error_code.ToString())));
            }
            else
            {
                // Only a successful response changes m_CurQuestChainId. On error the previous id
                // is kept.
                m_CurQuestChainId = msg.questID;
            }
        }
    }

    /// <summary>
    /// 概览列表信息
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleOpenQuestChainMainUIRsp(Protocol netmsg)
    {
        Protocols.OpenQuestChainMainUIRsp msg = netmsg.GetBody() as Protocols.OpenQuestChainMainUIRsp;
        if (msg != null)
        {
            // The tips info is taken whatever the result. The star dictionaries are replaced, by
            // reference to the message's own dictionaries, only on success.
            m_RewardInfo = msg.tipsInfo;
            if (msg.error_code == Protocols.Error.ErrorID.SUCCESS)
            {
                m_TotalStar = msg.dictTotalStar;
                m_Stars = msg.dictCurStar;
            }
        }
    }

    /// <summary>
    /// 点数奖励信息
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleOpenPointsRewardUIRsp(Protocol netmsg)
    {
        Protocols.OpenPointsRewardUIRsp msg = netmsg.GetBody() as Protocols.OpenPointsRewardUIRsp;
        if (msg != null)
        {
            // Copies the points and exchange-quest fields without looking at any error code.
            m_AlreadyBuyPoints = msg.alreadyBuyPointsNum;
            m_PointsReward = msg.alreadyGetRewardIdSet;
            m_CurQuest = msg.curExchangeQuestId;
            m_ExchangeTemplate = msg.template;
            m_ExchangeQuestFinish = msg.exchangeQuestComplated;
            m_State = msg.curExchangeQuestState;
        }
    }

    /// <summary>
    /// 获取点数奖励
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleGetPointsRewardRsp(Protocol netmsg)
    {
        Protocols.GetPointsRewardRsp msg = netmsg.GetBody() as Protocols.GetPointsRewardRsp;
        if (msg != null)
        {
            if (msg.error_code != Protocols.Error.ErrorID.SUCCESS)
            {
                // On error the level, experience and claimed points stay as they were.
                ShowTipsBox(msg.error_code.ToString());
            }
            else
            {
                // Updates level and experience without calling SetRewardList, so the level
                // statuses are not recomputed here.
                m_ManualLevel = msg.cur_level;
                m_CurExp = msg.cur_exp;
                m_PointsReward = msg.alreadyGetRewardIdSet;
            }
        }
    }

    /// <summary>
    /// 获取好友助手信息
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleFriendGetManualRsp(Protocol netmsg)
    {
        Protocols.GetFriendManualRankRsp msg = netmsg.GetBody() as Protocols.GetFriendManualRankRsp;
        if (msg != null)
        {
            // A non-null friend list is stored as sent. A null list triggers a GetManualRankReq,
            // whose response, handled by OnHandleGetManualRankRsp, fills m_FriendList instead.
            if (msg.listFriend!=null)
            {
                m_FriendList = msg.listFriend;
            }
            else
            {
                Protocols.GetManualRankReq req = new GetManualRankReq();
                ClientNet.SendMessage(req);
                // The wait is keyed to the rank response id because that response, not this one,
                // finishes the exchange.
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_MANUAL_RANK_RSP);
            }
        }
    }

    /// <summary>
    /// 消息处理:道具兑换
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleExchangeRsp(Protocol netmsg)
    {
        Protocols.ManualExchangeRsp msg = netmsg.GetBody() as Protocols.ManualExchangeRsp;
        if (msg != null)
        {
            if (msg.error_code==Protocols.Error.ErrorID.SUCCESS)
            {
                // Requires msg.id to be a key loaded by InitManualStaticData, since the dictionary
                // indexer throws KeyNotFoundException otherwise. When the first comma field of
                // ResourceReward parses to 21, the second field is passed into the
                // "Manual_AddExpNum" tip. For example, "21,50" shows the tip with "50", while
                // "3,50" shows nothing.
                if (m_DicManualExchangeConf[msg.id].ResourceReward != null && int.Parse(m_DicManualExchangeConf[msg.id].ResourceReward.Split(',')[0])==21)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Manual_AddExpNum", m_DicManualExchangeConf[msg.id].ResourceReward.Split(',')[1]));
                }
                // After the tip check, the exchange counts are replaced by the server's
                // dictionary.
                m_ExchangeTimes = msg.ExchangeTimesDict;
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.error_code.ToString())));
            }
        }
    }
    /// <summary>
    /// 激活助手
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleActivatedManualRsp(Protocol netmsg)
    {
        Protocols.ActivatedManualByMoneyRsp msg = netmsg.GetBody() as Protocols.ActivatedManualByMoneyRsp;
        if (msg != null)
        {
            // The tips info is replaced before the error code is checked, so it updates on
            // failures too.
            m_RewardInfo = msg.tipsInfo;
            if (msg.error_code!=Protocols.Error.ErrorID.SUCCESS)
            {
                if (msg.error_code==Error.ErrorID.NotEnoughCurrencyM)
                {
                    // NotEnoughCurrencyM shows a yes/no box whose yes action opens UI_Recharge.
                    // The no action is null.
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.error_code.ToString())), () =>
                    {
                        UIManager.ShowUISync(EWndID.UI_Recharge);
                    }, null);
                }
                else
                {
                    ShowTipsBox(msg.error_code.ToString());
                }
               
            }
            else
            {
                // Only the level changes on success. Statuses are then recomputed, so levels up to
                // the new one lose the UnLock status.
                m_ManualLevel = msg.curLevel;
                SetRewardList();
            }
        }
    }
    /// <summary>
    /// 增加经验值信息处理
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleAddManualExpRsp(Protocol netmsg)
    {
        Protocols.AddManualExpByMoneyRsp msg = netmsg.GetBody() as Protocols.AddManualExpByMoneyRsp;
        if (msg != null)
        {
            m_RewardInfo = msg.tipsInfo;
            if (msg.error_code!=Protocols.Error.ErrorID.SUCCESS)
            {
                if (msg.error_code==Protocols.Error.ErrorID.NotEnoughCurrencyM)
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msg.error_code.ToString())), () =>
                    {
                        UIManager.ShowUISync(EWndID.UI_Recharge);
                    }, null);
                }
                else
                {
                    ShowTipsBox(msg.error_code.ToString());
                }
            }
            else
            {
                // The level is set before SetRewardList so its unlock checks use the new value.
                // SetRewardList does not read experience, so setting it afterwards changes nothing
                // there.
                m_ManualLevel = msg.cur_level;
                SetRewardList();
                m_CurExp = msg.cur_exp;
            }
        }
    }
    /// <summary>
    /// 打开经验兑换道具信息
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleOpenManualExchangeUIRsp(Protocol netmsg)
    {
        Protocols.OpenManualExchangeUIRsp msg = netmsg.GetBody() as Protocols.OpenManualExchangeUIRsp;
        if (msg != null)
        {
            // Replaces all exchange-related state from the message without an error check.
            m_RewardInfo = msg.tipsInfo;
            m_ExchangeTimes = msg.ExchangeTimesDict;
            m_CurQuest = msg.curExchangeQuestId;
            m_ExchangeQuestFinish = msg.exchangeQuestComplated;
            m_State = msg.curExchangeQuestState;
            m_ExchangeTemplate = msg.template;
        }
    }
    /// <summary>
    /// 清除逻辑数据
    /// </summary>
    public override void ClearLogicData()
    {
        // After the base clear, only m_LevelRewardLeftNumDict is reset by this override, to null.
        // SetRewardList and its guards accept that null. The other fields declared here keep their
        // values.
        base.ClearLogicData();
        m_LevelRewardLeftNumDict = null;
    }

    /// <summary>
    /// 获取领取信息处理
    /// </summary>
    /// <param name="netmsg"></param>
    void OnHandleManualLevelRewardRsp(Protocol netmsg)
    {
        Protocols.GetManualLevelRewardRsp msg = netmsg.GetBody() as Protocols.GetManualLevelRewardRsp;
        if (msg != null)
        {
            // The tips info is stored before the error check. On error the method returns early,
            // so the reward data and statuses stay as they were.
            m_RewardInfo = msg.tipsInfo;
            if (msg.error_code != Protocols.Error.ErrorID.SUCCESS)
            {
                ShowTipsBox(msg.error_code.ToString());
                return;
            }
            // Replaces all four server collections that SetRewardList reads before recomputing the
            // statuses.
            m_LevelRewardLeftNumDict = msg.alreadySendLimitLevelRewardNum;
            m_GetRewardLevelList = msg.getRewardLevelList;
            m_TotalSendLimitLevelRewardNum = msg.totalSendLimitLevelRewardNum;
            m_NextSendRewardTime = msg.nextSendRewardTime;
            SetRewardList();
        }
    }

    /// <summary>
    /// 返回打开信息
    /// </summary>
    /// <param name="netmsg"></param>
    private void OnHandleManualOpenMainUIRsp(Protocol netmsg)
    {
        Protocols.ManualOpenMainUIRsp msg = netmsg.GetBody() as Protocols.ManualOpenMainUIRsp;
        if (msg != null)
        {
            // Every input SetRewardList reads is set before it runs: level, claimed list, limits,
            // sent counts and reset times. Only then is UI_Manual opened with the message, passing
            // UI_World as the third argument.
            m_RewardInfo = msg.tipsInfo;
            m_LevelRewardLeftNumDict = msg.alreadySendLimitLevelRewardNum;
            m_GetRewardLevelList = msg.getRewardLevelList;
            m_ManualLevel = msg.manualLevel;
            m_TotalSendLimitLevelRewardNum = msg.totalSendLimitLevelRewardNum;
            m_NextSendRewardTime = msg.nextSendRewardTime;
            m_CurExp = msg.manualCurExp;
            SetRewardList();
            UIManager.ShowUISync(EWndID.UI_Manual,msg,EWndID.UI_World);  
        }
    }


    private void ShowTipsBox(string str)
    {
        // Shared helper that shows an OK tips box whose text is looked up from the given key.
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(str)));
    }

    #endregion

    #region 通信函数
    /// <summary>
    /// 请求进入关卡
    /// </summary>
    /// <param name="questId"></param>
    public void EnterStageReq(int questId)
    {
        // Sends the enter-stage request and starts a net wait for CMD_ENTER_QUEST_CHAIN_STAGE_RSP.
        // That response, handled by OnHandleEnterQuestChainStageRsp, stores the quest id on
        // success.
        EnterQuestChainStageReq msg = new EnterQuestChainStageReq();
        msg.questID = questId;
        ClientNet.SendMessage(msg);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ENTER_QUEST_CHAIN_STAGE_RSP);
    }



    #endregion
}
