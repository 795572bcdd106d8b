/*
 * Protobuf-net contracts for quest chain rewards, published (agent) quests, proxy quest stages,
 * manual experience and the manual ranking. They hold data only, use public fields, and are
 * matched by ProtoMember number. Several responses return the whole current publish list rather
 * than a delta, and reward responses carry a ManualTipsInfo alongside the error code.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using StaticData;

namespace Protocols
{
    //service->客户端 请求获取等级奖励回应
    [ProtoContract]
    public class GetQuestLevelRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int questID;

        [ProtoMember(2)]
        public QuestChainInfo questInfo;

        [ProtoMember(3)]
        public Error.ErrorID error_code;

        [ProtoMember(4)]
        public int addExp;

        /// <summary>
        /// tipsInfo comes back with the reward result, so the client can refresh its reward hints
        /// without another request.
        /// </summary>
        [ProtoMember(5)]
        public ManualTipsInfo tipsInfo;
    }

    //客户端->service 请求获取牌组的星级奖励
    [ProtoContract]
    public class GetQuestChainStarRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id; 

        [ProtoMember(2)]
        public int chainQuestType; 
    }

    //service->客户端 请求获取牌组的星级奖励回应
    [ProtoContract]
    public class GetQuestChainStarRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int questChainType;

        /// <summary>
        /// A list of ints returned for the chain type in questChainType; the meaning of each entry
        /// is not defined here.
        /// </summary>
        [ProtoMember(2)]
        public List<int> getRewardSate;

        [ProtoMember(3)]
        public Error.ErrorID error_code;

        [ProtoMember(4)]
        public ManualTipsInfo tipsInfo;
    }

    [ProtoContract]
    public class PublishQuest : ProtoBody
    {
        [ProtoMember(1)]
        public long id;

        [ProtoMember(2)]
        public ulong publisher;       // 发布者

        [ProtoMember(3)]
        public string publisherName;       // 发布者名字

        [ProtoMember(4)]
        public int questID;      // 任务ID

        [ProtoMember(5)]
        public int star;

        /// <summary>
        /// DateTime is not a native protobuf type, so both ends must use the same protobuf-net
        /// mapping for it.
        /// </summary>
        [ProtoMember(6)]
        public DateTime publishTime;      // 发布时间      
    }

    [ProtoContract]
    public class OpenAgentTaskUIReq : ProtoBody
    {
    }

    [ProtoContract]
    public class OpenAgentTaskUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public List<PublishQuest> publishTaskList;

        /// <summary>
        /// Returned together with the full publish list when the panel opens.
        /// </summary>
        [ProtoMember(2)]
        public int leftAgentTimes;

        [ProtoMember(3)]
        public Error.ErrorID error_code;
    }

    //客户端->service 玩家发布任务
    [ProtoContract]
    public class PublishTaskReq : ProtoBody
    {
        [ProtoMember(1)]
        public int questID;
    }

    //service->客户端  玩家发布任务回应
    [ProtoContract]
    public class PublishTaskRsp : ProtoBody
    {
        /// <summary>
        /// Publishing, cancelling and the change notice below all carry the full publishTaskList,
        /// so a receiver replaces its copy instead of merging changes into it.
        /// </summary>
        [ProtoMember(1)]
        public List<PublishQuest> publishTaskList;

        [ProtoMember(2)]
        public Error.ErrorID error_code;
    }

    //客户端->service  玩家取消发布任务
    [ProtoContract]
    public class CancelPublishTaskReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;      // 任务ID
    }

    //service->客户端 玩家取消发布任务回应
    [ProtoContract]
    public class CancelPublishTaskRsp : ProtoBody
    {
        [ProtoMember(1)]
        public List<PublishQuest> publishTaskList;

        [ProtoMember(2)]
        public Error.ErrorID error_code;
    }

    /// <summary>
    /// Pushes the same full list as the publish and cancel responses, without an error code.
    /// </summary>
    [ProtoContract]
    public class PublishTaskChaneNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<PublishQuest> publishTaskList;
    }

    [ProtoContract]
    public class EnterProxyQuestChainStageReq : ProtoBody
    {
        [ProtoMember(1)]
        public int proxyQuestID;
    }

    [ProtoContract]
    public class EnterProxyQuestChainStageRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int questID;

        [ProtoMember(2)]
        public long proxyQuestID;

        [ProtoMember(3)]
        public Error.ErrorID error_code;
    }

    /// <summary>
    /// Carries a roleID, so the target player is named explicitly rather than implied by the
    /// sender.
    /// </summary>
    [ProtoContract]
    public class AddManulExpReq  : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        [ProtoMember(2)]
        public int addExp;

    }

    /// <summary>
    /// Gives the added amount together with the resulting level and experience, so a receiver can
    /// display the new state without working it out.
    /// </summary>
    [ProtoContract]
    public class AddManulExpNtf  : ProtoBody
    {
        //增加的EXP
        [ProtoMember(1)]
        public int addExp;
        //等级
        [ProtoMember(2)]
        public int curManualLevel;
        //当前的exp
        [ProtoMember(3)]
        public int curManulExp;


    }

    /// <summary>
    /// Not a ProtoBody; it is embedded in the reward responses and in ManualTipsInfoNtf.
    /// </summary>
    [ProtoContract]
    public class ManualTipsInfo
    {
        [ProtoMember(1)]
         public bool canGetLevelReward;

        [ProtoMember(2)]
        public List<int> canGetRewardChainTypeList;

        [ProtoMember(3)]
        public bool exchangeQuestChanged;
        /// <summary>
        /// 时间战记关闭时间，精确到天
        /// </summary>
        [ProtoMember(4)]
        public string IconCloseTime;

        /// <summary>
        /// 时间战记关闭时间，精确到天
        /// </summary>
        [ProtoMember(5)]
        public string EndTime;

    }


    [ProtoContract]
    public class ManualTipsInfoNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ManualTipsInfo info;


        /// <summary>
        /// 时间战记活动是否开启
        /// </summary>
        [ProtoMember(2)]
        public bool activityStatus;

        /// <summary>
        /// 时间战记活动是否关闭入口
        /// </summary>
        [ProtoMember(3)]
        public bool isActivityIconClose;
    }

    [ProtoContract]
    public class ManualRankBaseInfo
    {
        [ProtoMember(1)]
        public int id;

        [ProtoMember(2)]
        public ulong roleID;

        [ProtoMember(3)]
        public string roleName;

        [ProtoMember(4)]
        public ESex sex;

        [ProtoMember(5)]
        public int isVIP;

        [ProtoMember(6)]
        public int vipLevel;

        [ProtoMember(7)]
        public int manualLevel;

        [ProtoMember(8)]
        public string HeadURL;

        [ProtoMember(9)]
        public uint HeadFrame;
    }

    [ProtoContract]
    public class GetManualRankReq : ProtoBody
    {
    }

    [ProtoContract]
    public class GetManualRankRsp : ProtoBody
    {
        /// <summary>
        /// Initialized, so an empty ranking arrives as an empty list rather than null.
        /// </summary>
        [ProtoMember(1)]
        public List<ManualRankBaseInfo> rankList = new List<ManualRankBaseInfo>();
    }

    /// <summary>
    /// Carries a uID with its totalExp, curLevel and honour in a single message.
    /// </summary>
    [ProtoContract]
    public class ManualExpChangeNtfToRank : ProtoBody
    {
        [ProtoMember(1)]
        public ulong uID;

        [ProtoMember(2)]
        public int totalExp;

        [ProtoMember(3)]
        public int curLevel;

        [ProtoMember(4)]
        public int honour;

    }

}
