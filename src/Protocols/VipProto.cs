/*
 * Defines the protobuf-net wire messages for VIP rewards, VIP status notices and the special fairy
 * feature, pairing most requests with a response class. Two responses embed their request (upgrade
 * reward and reward check), so each reply states which level or reward type it answers. Request
 * classes with no members carry an empty body, so the message type alone is the request. Member
 * tags are the wire contract: renumbering or reusing one breaks decoding on the other side.
 */
using System;

using System.Collections.Generic;


using ProtoBuf;

namespace Protocols
{
    //type=2313
    [ProtoContract]
    public class PlayerGetVipUpGradeRewardReq:ProtoBody
    {
        /// <summary>
        /// Member tags here and below are protobuf field numbers; by protobuf-net's default a zero,
        /// false or null value is not written, and the receiver then sees the type default.
        /// </summary>
        [ProtoMember(1)]public int vipLevel;
    }

    [ProtoContract]
    public class PlayerGetVipUpGradeRewardRsp:ProtoBody
    {
        [ProtoMember(1)]public Error.ErrorID errorCode;
        /// <summary>
        /// Embeds the whole request message, so the error code arrives together with the vipLevel
        /// it refers to.
        /// </summary>
        [ProtoMember(2)]public PlayerGetVipUpGradeRewardReq req;
    }

    //type=2315
    [ProtoContract]
    public class PlayerGetVipEveryDayRewardReq:ProtoBody
    {
        
    }

    [ProtoContract]
    public class PlayerGetVipEveryDayRewardRsp:ProtoBody
    {
        [ProtoMember(1)]public Error.ErrorID errorCode;
    }

    //check vip reward
    //type = 2317
    [ProtoContract]
    public class PlayerCheckGetRewardReq:ProtoBody
    {
        [ProtoMember(1)]public EVipRewardType rewardType;
        [ProtoMember(2)]public int vipLevel;   //if get gift means vipLevel
    }

    [ProtoContract]
    public class PlayerCheckGetRewardRsp:ProtoBody
    {
        /// <summary>
        /// The answer repeats the checked reward type and level, so one response type serves every
        /// EVipRewardType; a false isReward is not written and decodes as false.
        /// </summary>
        [ProtoMember(1)]public PlayerCheckGetRewardReq req;
        [ProtoMember(2)]public bool isReward;
    }


    //for get special fairy date auto open and close timeout etc
    //type = 2321
    [ProtoContract]
    public class PlayerGetSpecialFairyReq : ProtoBody
    {

    }
    //type=2322
    [ProtoContract]
    public class PlayerGetSpecialFairyRsp : ProtoBody
    {
        /// <summary>
        /// Declared without an initializer: protobuf-net writes a dictionary as repeated key/value
        /// entries, so an empty or null map sends nothing and the receiver gets null, not an empty
        /// map.
        /// </summary>
        [ProtoMember(1)]public Dictionary<EVipSpecialFairy, DateTime> dict;            //列表
        [ProtoMember(2)]public bool is_close_tip_today;                                //获取当日的，刷新提示的开关
        [ProtoMember(3)]public int left_chest_crit_times;                             //剩余次数
        [ProtoMember(4)]public int m_left_add_discount_times;                         //剩余次数
    }
    //type=2323
    [ProtoContract]
    public class ServerOpenOrCloseSpecialFairyNtf : ProtoBody
    {
        [ProtoMember(1)]public ulong roleId;                                                      //角色id
        [ProtoMember(2)]public bool isOpen;                                                       //是相应神灵开启还是关闭
        [ProtoMember(3)]public EVipSpecialFairy specialFairyType;                                 //开启或关闭的神灵类型
        [ProtoMember(4)]public DateTime date;                                                     //时间，开启的将结束时间，关闭的将开启时间
    }

    //type=2325
    [ProtoContract]
    public class ServerVipDueTimeNtf : ProtoBody
    {
        [ProtoMember(1)] public DateTime serverTime;
        [ProtoMember(2)] public EVipDueTimeState dueState;
    }

    //type=2327
    [ProtoContract]
    public class MoneyCostAttrChangeNtf : ProtoBody
    {
        [ProtoMember(1)]public int moneyType;
        [ProtoMember(2)]public long consunme;
        [ProtoMember(3)]public string tag;
    }

    //获取VIP信息
    //type=2329
    [ProtoContract]
    public class PlayerGetVipInfoReq:ProtoBody
    {
        /// <summary>
        /// The request carries roleId and starCount, and the response returns both along with
        /// extraWishExp.
        /// </summary>
        [ProtoMember(1)]public ulong roleId;
        [ProtoMember(2)]public int starCount;

    }

    [ProtoContract]
    public class PlayerGetVipInfoRsp:ProtoBody
    {
		[ProtoMember(1)]public ulong roleId;
        [ProtoMember(2)]public float extraWishExp;
        [ProtoMember(3)]public int starCount;  //当前玩家领取的心愿明星数量
    }



    //刷新一个神仙的话费
    //type=2331
    [ProtoContract]
    public class PlayerFreshenVipFairyReq:ProtoBody
    {

    }

    [ProtoContract]
    public class PlayerFreshenVipFairyRsp:ProtoBody
    {
        [ProtoMember(1)]public Error.ErrorID error_code;
        [ProtoMember(2)]public EVipSpecialFairy new_fairy;         //刷新的神仙
        [ProtoMember(3)]public int left_chest_crit_times;         //剩余万分暴击次数
        [ProtoMember(4)]public int m_left_add_discount_times;     //剩余次数
        /// <summary>
        /// A long, unlike the int counters beside it, so larger money values fit.
        /// </summary>
        [ProtoMember(5)]public long m_discount_value;             //当前所需钱值
    }

    //type=2333
    [ProtoContract]
    public class PlayerCloseFreshenFairyTipsReq:ProtoBody
    {

    }

    [ProtoContract]
    public class PlayerCloseFreshenFairyTipsRsp:ProtoBody
    {

    }
    //VIP自动全服公告信息
    //type=2339
    [ProtoContract]
    public class PlayerTopPrizeNtf:ProtoBody
    {

    }
    //type=2341
    [ProtoContract]
    public class PlayerTopPrizeNtfToClient:ProtoBody
    {

    }
}
