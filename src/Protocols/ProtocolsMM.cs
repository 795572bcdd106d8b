/*
 * Protobuf-net contracts for claiming member rewards and querying or being notified of member
 * state. The reward response echoes its request, and the state response pairs a per-member-type
 * reward map with a list of reward configuration records.
 */
using System.Collections.Generic;
using ProtoBuf;
using StaticData;

namespace Protocols
{
    //请求领取魔豆会员奖励
    [ProtoContract]
    public class MomoMemberRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public EMomoMemberType        memberType;
        [ProtoMember(2)]
        public string                   token;
        [ProtoMember(3)]
        public string                     puid;
    }

    //返回领取魔豆会员奖励
    [ProtoContract]
    public class MomoMemberRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID  errorCode;
        /// <summary>
        /// The echoed request lets a receiver tell which memberType the errorCode and isReward
        /// belong to.
        /// </summary>
        [ProtoMember(2)]
        public MomoMemberRewardReq   req;
        [ProtoMember(3)]
        public bool            isReward;
    }

    //请求魔豆会员状态
    [ProtoContract]
    public class GetMomoMemberStateReq : ProtoBody
    {

    }

    //魔豆会员状态和奖励配置
    [ProtoContract]
    public class GetMomoMemberStateRsp : ProtoBody
    {
        /// <summary>
        /// The map holds one bool per member type; its initializer means an empty map arrives as
        /// empty rather than null.
        /// </summary>
        [ProtoMember(1)]
        public  Dictionary<EMomoMemberType, bool> m_rewardStateMap = new Dictionary<EMomoMemberType, bool>();
        [ProtoMember(2)]
        public List<MomoMemberStaticData>   m_rewardInfoList = new List<MomoMemberStaticData>();
    }

    //魔豆会员状态变化通知
    [ProtoContract]
    public class MomoMemberStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public EMomoMemberType memberType;
    }
}
