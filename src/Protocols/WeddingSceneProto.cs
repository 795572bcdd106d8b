/*
 * Defines protobuf-net messages for the wedding scene: a scene summary and a per-player detail
 * record, ceremony start and end notices, fireworks, marriage applications, red envelopes,
 * blessing and loudspeaker counters, and the candy draw. Several messages reuse others as
 * sub-messages, such as the fireworks replies embedding FireworksReq and the marriage messages
 * wrapping the couple-application messages. The change notices repeat counters that also appear in
 * the scene and player detail records, so a receiver can refresh those values without a full
 * resend. Tags restart at 1 in the derived classes and must stay stable for both sides to decode.
 */
using System;
using ProtoBuf;

namespace Protocols
{
    /// <summary>
    /// Type = 2009
    /// </summary>
    [ProtoContract]
    public class WeddingSceneInfoNtf : SceneBriefInfoNtf
    {
        [ProtoMember(1)]
        public int weddingSceneType;               // 婚宴场景类型
        [ProtoMember(2)]
        public UInt64 brideId;                     // 新娘ID
        [ProtoMember(3)]
        public string brideName;                   // 新娘名字
        [ProtoMember(4)]
        public UInt64 groomId;                     // 新郎ID
        [ProtoMember(5)]
        public string groomName;                   // 新郎名字
        /// <summary>
        /// Guest and audience counts are sent together with their maximums (tags 6 to 9), so a
        /// figure such as 12 of 20 guests can be built from this message alone.
        /// </summary>
        [ProtoMember(6)]
        public int guestCount;                     // 宾客数量
        [ProtoMember(7)]
        public int maxGuestCount;                  // 宾客总数量
        [ProtoMember(8)]
        public int audianceCount;                  // 观众数量
        [ProtoMember(9)]
        public int maxAudianceCount;               // 观众总数量
        [ProtoMember(10)]
        public string femaleAvatar;                // 女方头像
        [ProtoMember(11)]
        public string maleAvatar;                  // 男方头像
        /// <summary>
        /// A double count of seconds rather than a DateTime, so the value is a duration, not an
        /// absolute time.
        /// </summary>
        [ProtoMember(12)]
        public double countDownSeconds;            // 倒计时，服务器同步
        /// <summary>
        /// The isVip ints at tags 13 and 15 still occupy their tags; keeping them in place stops a
        /// later field from taking a number that peers may still send.
        /// </summary>
        [ProtoMember(13)]
        public int maleIsVip;                      // 男方是否是VIP(废弃)
        [ProtoMember(14)]
        public int maleVipLevel;                   // 男方VIP等级
        [ProtoMember(15)]
        public int femaleIsVip;                    // 女方是否是VIP(废弃)
        [ProtoMember(16)]
        public int femaleVipLevel;                 // 女方VIP等级
        /// <summary>
        /// GroomSex and BrideSex are sent explicitly rather than implied by the groom and bride
        /// roles.
        /// </summary>
        [ProtoMember(17)]
        public ESex GroomSex;                      // 新郎性别
        [ProtoMember(18)]
        public ESex BrideSex;                      // 新娘性别
        [ProtoMember(19)]
        public int blessingLevel;                  // 当前祝福等级
        [ProtoMember(20)]
        public int blessingValue;                  // 当前场景内的祝福值
        [ProtoMember(21)]
        public int xinDongLoudSpeakerCount;        // 场景内新东喇叭总个数
        [ProtoMember(22)]
        public UInt32 maleHeadFrameID;              // 男主人头像框ID
        [ProtoMember(23)]
        public UInt32 femaleHeadFrameID;            // 女主人头像框ID

    }

    /// <summary>
    /// Type = 2011，婚宴场景玩家详细信息
    /// </summary>
    [ProtoContract]
    public class WeddingScenePlayerDetailInfo : ScenePlayerDetailInfo
    {
        /// <summary>
        /// vipLevel and isVip travel separately; under protobuf-net's default a false isVip or a
        /// zero level is not written and decodes as the default.
        /// </summary>
        [ProtoMember(1)]
        public int vipLevel;    // VIP等级
        [ProtoMember(2)]
        public bool isVip;      // 是否是VIP

        [ProtoMember(3)]
        public int level;       // 玩家等级

        [ProtoMember(4)]
        public float fOrient;           // 朝向值

        /// <summary>
        /// Direction has only X and Z components, unlike position at tags 7 to 9, which has X, Y
        /// and Z.
        /// </summary>
        [ProtoMember(5)]
        public float fDirectionX;     // 目标位置,客户端传给服务器表示当前站姿朝向

        [ProtoMember(6)]
        public float fDirectionZ;

        [ProtoMember(7)]
        public float fPosX;             // 位置

        [ProtoMember(8)]
        public float fPosY;

        [ProtoMember(9)]
        public float fPosZ;

        [ProtoMember(10)]
        public int myBlessingValue;     // 我的个人祝福值贡献

        /// <summary>
        /// Tags 11 to 15 hold the same red envelope counts that WeddingSceneRedEnvelopeChangedNtf
        /// later updates.
        /// </summary>
        [ProtoMember(11)]
        public int totalRedEnvelope;    // 场景红包总个数

        [ProtoMember(12)]
        public int leftRedEnvelope;     // 场景红包剩余个数

        [ProtoMember(13)]
        public int myGrabableRedEnvelopeNum; // 本玩家可抢取红包个数

        [ProtoMember(14)]
        public int totalGrabableRedEnvelopeNum;  // 场景内可抢取红包总个数

        [ProtoMember(15)]
        public bool isHost;                    // 是否是东道主(场景内创建了红包的玩家)

        [ProtoMember(16)]
        public string headIcon;    // 玩家头像

        [ProtoMember(17)]
        public UInt32 headFrameID; // 玩家头像框ID
    }


    /// <summary>
    /// 服务器通知开始婚宴
    /// Type = 2019
    /// </summary>
    [ProtoContract]
    public class WeddingSceneStartCeremonyNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int sceneId;         // 婚宴场景ID

        /// <summary>
        /// Both this start notice and WeddingCeremonyEndNtf identify the wedding by coupleId; the
        /// start notice adds sceneId, and the end notice adds blessingVal and a time.
        /// </summary>
        [ProtoMember(2)]
        public UInt64 coupleId;       // 情侣ID
    }

    #region 信东烟火

    /// <summary>
    /// type = 2021
    /// </summary>
    [ProtoContract]
    public class FireworksReq : ProtoBody
    {
        /// <summary>
        /// The same FireworksReq type is embedded in FireworksFailRsp and FireworksNtf, so the
        /// level and the x, y position come back inside both the failure response and the notice,
        /// with the notice adding the playerId who set them off.
        /// </summary>
        [ProtoMember(1)]
        public EFireWorkLevel level;

        [ProtoMember(2)]
        public float x;

        [ProtoMember(3)]
        public float y;
    }


    /// <summary>
    /// type = 2023
    /// </summary>
    [ProtoContract]
    public class FireworksFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public FireworksReq req;

        [ProtoMember(2)]
        public Error.ErrorID error;
    }


    /// <summary>
    /// type = 2025
    /// </summary>
    [ProtoContract]
    public class FireworksNtf : ProtoBody
    {
        [ProtoMember(1)]
        public FireworksReq req;

        [ProtoMember(2)]
        public UInt64 playerId;
    }

    #endregion


    /// <summary>
    /// 申请结婚.type: 2051
    /// </summary>
    [ProtoContract]
    public class PlayerApplyForMarryReq : ProtoBody
    {
        [ProtoMember(1)]
        public string oath;     // 誓言(定制化改过，原来adress表示对方)
    }


    /// <summary>
    /// 申请结婚.type: 2053
    /// </summary>
    [ProtoContract]
    public class PlayerApplyForMarryRsp : ProtoBody
    {
        /// <summary>
        /// Marriage messages wrap the couple-application messages one field deep, so their contents
        /// follow the couple flow; a wrapper field that is not sent decodes as null.
        /// </summary>
        [ProtoMember(1)]
        public PlayerApplyForCoupleRsp rsp;
    }


    /// <summary>
    /// 向对方申请结婚.type: 2055
    /// </summary>
    [ProtoContract]
    public class PlayerApplyForMarryNtf : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerApplyForCoupleNtf ntf;
    }

    /// <summary>
    /// 回复结婚申请.type: 2057
    /// </summary>
    [ProtoContract]
    public class PlayerAnswerApplyForMarryReq : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerAnswerApplyForCoupleReq req;

        /// <summary>
        /// sceneId is the only field the marriage answer adds beyond the wrapped couple answer.
        /// </summary>
        [ProtoMember(2)]
        public int sceneId;
    }

    /// <summary>
    /// 回复结婚申请.type: 2059
    /// </summary>
    [ProtoContract]
    public class PlayerAnswerApplyForMarryRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;
    }


    #region 进入婚宴场景
    /// <summary>
    /// Has no members, so the message type alone asks to join.
    /// </summary>
    [ProtoContract]    
    public class PlayerJoinMyWeddingSceneReq : ProtoBody { }
    #endregion

    /// <summary>
    /// 情侣解除，婚宴场景销毁通知
    /// </summary>
    [ProtoContract]
    public class WeddingSceneBreakUpCoupleDestoryNtf : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 coupleId;     // 情侣ID

        [ProtoMember(2)]
        public UInt64 roleId;       // 角色ID
    }

    /// <summary>
    /// 婚宴场景 请求创建红包.TYPE: 2071
    /// </summary>
    [ProtoContract]
    public class WeddingCreateRedEnvelopeReq : ProtoBody
    {
        /// <summary>
        /// The response echoes envelopeType and count beside errCode, so the sender learns which
        /// creation the result belongs to.
        /// </summary>
        [ProtoMember(1)]
        public WedingEnvelopeType envelopeType;

        [ProtoMember(2)]
        public int count;
    }

    /// <summary>
    /// 婚宴场景 请求创建红包.TYPE: 2073
    /// </summary>
    [ProtoContract]
    public class WeddingCreateRedEnvelopeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public WedingEnvelopeType envelopeType;

        [ProtoMember(2)]
        public int count;

        [ProtoMember(3)]
        public Error.ErrorID errCode;
    }


    /// <summary>
    /// 婚宴场景 请求抢红包.TYPE: 2075
    /// </summary>
    [ProtoContract]
    public class WeddingGrabRedEnvelopeReq : ProtoBody
    { }


    /// <summary>
    /// 婚宴场景 请求抢红包回复.TYPE: 2077
    /// </summary>
    [ProtoContract]
    public class WeddingGrabRedEnvelopeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;

        [ProtoMember(2)]
        public string message;

        [ProtoMember(3)]
        public int currency_type;

        [ProtoMember(4)]
        public int count;
    }

    /// <summary>
    /// 婚宴场景 红包数量变更通知，个人与场景共享.TYPE: 2081
    /// </summary>
    [ProtoContract]
    public class WeddingSceneRedEnvelopeChangedNtf : ProtoBody
    {
        /// <summary>
        /// The field names differ from the detail record: total, left, myGrabableNum, isHost and
        /// totalGrableNum correspond to totalRedEnvelope, leftRedEnvelope,
        /// myGrabableRedEnvelopeNum, isHost and totalGrabableRedEnvelopeNum at tags 11 to 15 there.
        /// </summary>
        [ProtoMember(1)]
        public int total;

        [ProtoMember(2)]
        public int left;

        [ProtoMember(3)]
        public int myGrabableNum;

        [ProtoMember(4)]
        public bool isHost;             // 红包所有者标识

        [ProtoMember(5)]
        public int totalGrableNum;      // 场景中红包总个数
    }

    /// <summary>
    /// 婚宴场景 祝福值变更通知，个人与场景共享.TYPE: 2083
    /// </summary>
    [ProtoContract]
    public class WeddingSceneBlessingValueChangedNtf : ProtoBody
    {
        /// <summary>
        /// blessingLevel and blessingValue match the scene summary's tags 19 and 20, and
        /// myBlessingContribution matches myBlessingValue in the player detail record.
        /// </summary>
        [ProtoMember(1)]
        public int blessingLevel;               // 场景中祝福值等级

        [ProtoMember(2)]
        public int blessingValue;               // 场景中祝福值总和

        [ProtoMember(3)]
        public int myBlessingContribution;      // 我对本次婚宴祝福值的贡献
    }

    /// <summary>
    /// 婚宴场景 喜冬喇叭数量变更通知，个人与场景共享.TYPE: 2085
    /// </summary>
    [ProtoContract]
    public class WeddingSceneXinDongLoudSpeakerNumChangedNtf : ProtoBody
    {
        /// <summary>
        /// total matches xinDongLoudSpeakerCount in the scene summary.
        /// </summary>
        [ProtoMember(1)]
        public int total;
    }

    /// <summary>
    /// 婚宴场景 服务器发出喜糖雨开始通知. TYPE: 2089
    /// </summary>
    [ProtoContract]
    public class WeddingCandiesDrawStartNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int duration_sec;            // 服务器随机生成总时间，单位：秒
        [ProtoMember(2)]
        public int total_candy_num;         // 服务器随机生成总喜糖数量
    }

    /// <summary>
    /// 玩家喜糖雨期间请求领取一个喜糖, TYPE: 2091
    /// </summary>
    [ProtoContract]
    public class WeddingCandiesDrawReq : ProtoBody
    {
        /// <summary>
        /// The position sent here is returned in WeddingCandiesDrawRsp, which ties each reply to
        /// its draw when several requests are in flight.
        /// </summary>
        [ProtoMember(1)]
        public int position;
    }

    /// <summary>
    /// 玩家喜糖雨期间请求领取一个喜糖回复, TYPE: 2093
    /// </summary>
    [ProtoContract]
    public class WeddingCandiesDrawRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;

        [ProtoMember(2)]
        public int position;

        [ProtoMember(3)]
        public ItemAddInfo rewardItem;

        [ProtoMember(4)]
        public int exp;
    }

    /// <summary>
    /// 婚宴场景 服务器发出婚宴结束通知，TYPE: 2095
    /// </summary>
    [ProtoContract]
    public class WeddingCeremonyEndNtf : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 coupleId;
        [ProtoMember(2)]
        public int blessingVal;
        /// <summary>
        /// Unlike countDownSeconds in the scene summary, this field is an absolute time.
        /// </summary>
        [ProtoMember(3)]
        public DateTime dateTime;
    }
}
