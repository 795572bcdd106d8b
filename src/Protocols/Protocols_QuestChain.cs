/*
 * Defines protobuf-net messages for the quest-chain screens and stage play. These cover opening
 * the main and branch UIs, entering a stage and then its scene, the client's end-of-stage notice,
 * the server's score broadcast, and the level reward claim. Star data travels as int-keyed
 * dictionaries and QuestChainInfo records, and several responses attach a ManualTipsInfo. Playing
 * another player's chain is carried by a proxyQuestID field. It is declared int on
 * EnterQuestChainStageReq but long on the scene request and the score notice, so copying from the
 * first into the others widens implicitly while the reverse needs a cast.
 * EnterQuestChainStageSceneRsp declares tag 3 before tags 1 and 2, which is harmless because the
 * tag, not the position, identifies each field.
 */
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;


namespace Protocols
{
    //任务链主UI数据
    [ProtoContract]
    public class OpenQuestChainMainUIReq : ProtoBody
    {
        public OpenQuestChainMainUIReq() { }
    }

    //任务链主界面回应
    [ProtoContract]
    public class OpenQuestChainMainUIRsp : ProtoBody
    {
        /// <summary>
        /// Neither dictionary has an initializer, so both are null on a locally built instance
        /// until assigned, and a reader must handle null.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, int> dictTotalStar;

        [ProtoMember(2)]
        public Dictionary<int, int> dictCurStar;

        [ProtoMember(3)]
        public ErrorID error_code;

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(4)]
        public ManualTipsInfo tipsInfo;
    }

    //请求任务链支线UI
    [ProtoContract]
    public class OpenQuestChainBranchUIReq : ProtoBody
    {
        //任务链类型
        [ProtoMember(1)]
        public int questChainTypeID;

        public OpenQuestChainBranchUIReq() { }
    }


    //任务链任务完成信息
    [ProtoContract]
    public class QuestChainInfo
    {
        //任务链类型
        [ProtoMember(1)]
        public int QuestChainTypeID;

        //当前一定条件下做的评价
        [ProtoMember(2)]
        public int star;

        //领取关卡奖励记录
        [ProtoMember(3)]
        public int getRewardID;

        /// <summary>
        /// A plain bool, so false and never-set cannot be told apart after decoding.
        /// </summary>
        [ProtoMember(4)]
        public bool isPublicTask; //是否 为分享任务
    }

    //任务链任务页面回应
    [ProtoContract]
    public class OpenQuestChainBranchUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int questChainTypeID;

        /// <summary>
        /// Keyed by int with QuestChainInfo values; each value also carries its own
        /// QuestChainTypeID field.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, QuestChainInfo> dictQuestInfo;

        [ProtoMember(3)]
        public int totalStar;

        /// <summary>
        /// A List&lt;int&gt; with no initializer, null until assigned.
        /// </summary>
        [ProtoMember(4)]
        public List<int> getRewardSate;

        [ProtoMember(5)]
        public ErrorID error_code;

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(6)]
        public ManualTipsInfo tipsInfo;
    }

    //进入关卡的请求
    [ProtoContract]
    public class EnterQuestChainStageReq : ProtoBody
    {
        [ProtoMember(1)]
        public int questID;

        /// <summary>
        /// The blank line below does not matter: this ProtoMember(2) attribute still applies to
        /// proxyQuestID.
        /// </summary>
        [ProtoMember(2)]

        public int proxyQuestID;        //访问好友的任务链Id  

        public EnterQuestChainStageReq() { }
    }

    //进入关卡的回应
    [ProtoContract]
    public class EnterQuestChainStageRsp : ProtoBody
    {
        /// <summary>
        /// Returns only the quest ID and an error code; the stage's details are requested
        /// separately through EnterQuestChainStageSceneReq.
        /// </summary>
        [ProtoMember(1)]
        public int questID;

        [ProtoMember(2)]
        public ErrorID error_code;
    }

    //请求进入剧情舞台场景数据
    [ProtoContract]
    public class EnterQuestChainStageSceneReq : ProtoBody
    {
        //舞者ID
        [ProtoMember(1)]
        public ulong dancerID;


        //剧情发起者ID
        [ProtoMember(2)]
        public ulong publisherID;

        //任务链Id
        [ProtoMember(3)]
        public int questID;

        //舞蹈模式
        [ProtoMember(4)]
        public EDanceMode mode;

        //关卡难度
        [ProtoMember(5)]
        public EDifficulty difficulty;

        //选择的音乐ID
        [ProtoMember(6)]
        public int musicID;

        [ProtoMember(7)]
        public long proxyQuestID;     //访问好友的任务ID
    }

    //请求进入场景的回应
    [ProtoContract]
    public class EnterQuestChainStageSceneRsp : ProtoBody
    {
        //错误码
        [ProtoMember(3)]
        public ErrorID error_code;

        //角色Id
        [ProtoMember(1)]
        public ulong roleId;

        //任务链的id
        [ProtoMember(2)]
        public int questID;
    }

    //客户端发送剧情打完的通知给服务器
    [ProtoContract]
    public class ManualStageEndNtf : ProtoBody
    {
        /// <summary>
        /// Carries only roleId and questID; the score figures for the stage travel the other way in
        /// ManualScoreNtf.
        /// </summary>
        [ProtoMember(1)]
        public ulong roleId;

        [ProtoMember(2)]
        public int questID;
    }

    //服务端发送广播给所有客户端服务器数据
    [ProtoContract]
    public class ManualScoreNtf : ProtoBody
    {
        //角色Id
        [ProtoMember(1)]
        public ulong roleID;

        //任务链的分数
        [ProtoMember(2)]
        public int socre;

        //连击数
        [ProtoMember(3)]
        public int ComboNum;

        //完美数
        [ProtoMember(4)]
        public int PerfectNum;

        //连续完美数
        [ProtoMember(5)]
        public int ContinuePerfectNum;

        //当前关卡ID
        [ProtoMember(6)]
        public int questID;

        //结算星级
        [ProtoMember(7)]
        public int star;

        //是否超时
        [ProtoMember(8)]
        public bool isTimeOut;

        //得到的代理商的经验值
        [ProtoMember(9)]
        public int AddManualExp;

        //进入访问好友任务链Id
        [ProtoMember(10)]
        public long proxyQuestID;

        //访问好友的任务链星级得到奖励
        [ProtoMember(11)]
        public long proxyQuestStar;

        //其他玩家是否通关
        [ProtoMember(12)]
        public bool isOtherComplated;
    }

    //请求领取关卡评价奖励
    [ProtoContract]
    public class GetQuestLevelRewardReq : ProtoBody
    {
        //领取奖励的关卡Id
        [ProtoMember(1)]
        public int questID;

        //领取奖励的支线Id
        [ProtoMember(2)]
        public int chainQuestType;
    }

}
