/*
 * Declares the protobuf-net wire messages for several in-game activities: a star-light dance event
 * with bottles, rankings and exchanges, a daily activity-points track, a card-draw secret zone,
 * couple-date settings, month cards, a seven-day login, open and sealed auctions, online and
 * first-recharge rewards, and an item request. Each class only holds data, and each field's
 * [ProtoMember] number is its identity on the wire, so tag numbers must stay stable between sender
 * and receiver while names may change. Request and response pairs share an activityId, and many
 * responses report an ErrorID. Classes without a ProtoBody base, such as StarLightBottleInfo or
 * DailyActivityChest, appear in this file only as elements of other messages. The only behaviour
 * is AuctionPlayer.Compare, which orders bids by price.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols;
using Protocols.Error;
using StaticData;

namespace Protocols
{
    /// <summary>
    /// One star-light bottle entry; it has no ProtoBody base and is sent only as an element of
    /// PlayerActivityStarDanceStateNtf.bottles.
    /// </summary>
    [ProtoContract()]
    public class StarLightBottleInfo
    {
        [ProtoMember(1)]
        public string itemName;
        [ProtoMember(2)]
        public int capacity;
        [ProtoMember(3)]
        public int gravitation;
        [ProtoMember(4)]
        public int priceType;
        [ProtoMember(5)]
        public int price;
        [ProtoMember(6)]
        public int curbottleCount;
        [ProtoMember(7)]
        public int maxBottleCount;
        [ProtoMember(8)]
        public bool isDanceGroup;
    }

    /// <summary>
    /// Star-dance state snapshot: the activity window, the bottle list, and current versus maximum
    /// star light and gravitation. Because now is sent together with the other DateTime fields, a
    /// receiver can work out remaining time as a difference from it, for example endTime minus now,
    /// instead of relying on its own clock.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarDanceStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public DateTime now;
        [ProtoMember(2)]
        public DateTime beginTime;
        [ProtoMember(3)]
        public DateTime endTime;
        /// <summary>
        /// protobuf-net writes nothing for an empty list and adds incoming elements to the list
        /// that already exists. Because this field starts as an empty list, a receiver gets an
        /// empty list rather than null when there are no bottles.
        /// </summary>
        [ProtoMember(4)]
        public List<StarLightBottleInfo> bottles = new List<StarLightBottleInfo>();
        [ProtoMember(5)]
        public int curStarLight;
        [ProtoMember(6)]
        public int maxStarLight;
        [ProtoMember(7)]
        public int curGravitation;
        [ProtoMember(8)]
        public DateTime starLightEmptyTime;

    }

    [ProtoContract()]
    public class PlayerActivityStarDanceListReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
    }

    /// <summary>
    /// A false rewardAvailable is not written to the wire, so the receiver cannot tell false apart
    /// from a missing value; both read as false.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarDanceListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public List<StarLightRankingInfo> rankingList = new List<StarLightRankingInfo>();
        [ProtoMember(2)]
        public bool rewardAvailable;
    }

    /// <summary>
    /// Both this request and its response carry activityId and arg.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarDanceListClaimRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int arg;
    }

    /// <summary>
    /// errCode uses the last tag (6). The rewards, rank and group-name fields arrive next to it
    /// whatever its value, so read errCode before using them.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarDanceListClaimRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public List<ItemAddInfo> rewards = new List<ItemAddInfo>();
        [ProtoMember(3)]
        public int rank;
        [ProtoMember(4)]
        public string danceGroupName;
        [ProtoMember(5)]
        public int arg;
        [ProtoMember(6)]
        public ErrorID errCode;
    }

    [ProtoContract()]
    public class PlayerActivityStarDanceOpenExchangeUIReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
    }

    /// <summary>
    /// Derives from ProtoBody but is sent only as an element of itemList. It pairs one ItemAddInfo
    /// with a maximum count and a remaining count.
    /// </summary>
    [ProtoContract()]
    public class StarDanceExchangeItem : ProtoBody
    {
        [ProtoMember(1)]
        public ItemAddInfo itemInfo;
        [ProtoMember(2)]
        public int maxTimes;
        [ProtoMember(3)]
        public int leftTimes;
    }

    /// <summary>
    /// Like the state notice, this sends now together with starLightEmptyTime, so the empty time
    /// can be measured against the sender's clock.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarDanceOpenExchangeUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public List<StarDanceExchangeItem> itemList = new List<StarDanceExchangeItem>();
        [ProtoMember(3)]
        public List<int> starLightList = new List<int>();
        [ProtoMember(4)]
        public DateTime now;
        [ProtoMember(5)]
        public DateTime starLightEmptyTime;
    }

    [ProtoContract()]
    public class PlayerActivityStarDanceExchangeReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int index;
    }

    /// <summary>
    /// Repeats the requested index and adds currentStar and leftTimes, so a receiver can update one
    /// exchange entry without asking for the whole item list again.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarDanceExchangeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int index;
        [ProtoMember(3)]
        public ErrorID errCode;
        [ProtoMember(4)]
        public int currentStar;
        [ProtoMember(5)]
        public int leftTimes;
    }

    [ProtoContract()]
    public class PlayerActivityStarDanceBuyBottleReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int bottleIndex;
    }

    /// <summary>
    /// Repeats activityId and bottleIndex next to errCode, so a receiver can match the result to
    /// the bottle it asked about.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarDanceBuyBottleRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int bottleIndex;
        [ProtoMember(3)]
        public ErrorID errCode;
    }

    /// <summary>
    /// Sends a list of EndStagePlayerInfo together with a sceneId; the response sends the same
    /// sceneId back.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityStarLightRankingListReq : ProtoBody
    {
        [ProtoMember(1)]
        public List<EndStagePlayerInfo> stagePlayerList = new List<EndStagePlayerInfo>();
        [ProtoMember(2)]
        public int sceneId;
    }

    /// <summary>
    /// The value type of PlayerActivityStarLightRankingListRsp.starLights: a star-light amount and
    /// a bottle index for one key.
    /// </summary>
    [ProtoContract()]
    public class StarLightInfo
    {
        [ProtoMember(1)]
        public int starLight;
        [ProtoMember(2)]
        public int starLightBottleIndex;
    }

    [ProtoContract()]
    public class PlayerActivityStarLightRankingListRsp : ProtoBody
    {
        /// <summary>
        /// protobuf-net sends a dictionary as a repeated list of key/value pairs. Like the lists in
        /// this file, it starts empty, so it is not null after deserialization.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<ulong, StarLightInfo> starLights = new Dictionary<ulong, StarLightInfo>();
        [ProtoMember(2)]
        public int sceneId;
    }

    /// <summary>
    /// PlayerGetActivityDiscountBuyReq
    /// </summary>
    [ProtoContract()]
    public class PlayerGetActivityDiscountBuyReq : ProtoBody
    {
        /// <summary>
        /// 活动ID
        /// </summary>
        [ProtoMember(1)]
        public int activityID;
    }
    /// <summary>
    /// 7.（请求一次）
    /// </summary>
    [ProtoContract()]
    public class PlayerGetActivityDiscountBuyRsp : ProtoBody
    {
        /// <summary>
        // 已经购买的折扣体验活动的礼包，礼包ID，具体活动玩家已经购买了的次数
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, int> discountBuyMap;
        /// <summary>
        /// 折扣购买的礼包和总的购买次数key Sellproductconfig表的ID，valve最大可以购买的次数（空表示全卖完了或无此次数限制）
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, int> discountMaxBuyMap;
    }
    //////////////////////////活动-每日活动///////////////////////////////////////////////////////////////
    [ProtoContract()]
    public class DailyActivityChest
    {
        /// <summary>
        /// 活跃值
        /// </summary>
        [ProtoMember(1)]
        public int activityPoints;
        /// <summary>
        /// 普通奖励
        /// </summary>
        [ProtoMember(2)]
        public List<ItemAddInfo> rewards = new List<ItemAddInfo>();
        /// <summary>
        /// vip奖励
        /// </summary>
        [ProtoMember(3)]
        public List<ItemAddInfo> vipRewards = new List<ItemAddInfo>();
        /// <summary>
        /// 奖励领取的状态
        /// </summary>
        [ProtoMember(4)]
        public int status;
    }

    /// <summary>
    /// Daily activity state: the window, the current points, the chest list and the target
    /// configuration. The target configuration is sent as DailyActivityConf records from
    /// StaticData, so that type must also be a protobuf-net contract.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityDailyActivityStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public List<int> completedTargetTimes = new List<int>();
        [ProtoMember(3)]
        public List<int> completedTargetMaxTimes = new List<int>();
        [ProtoMember(4)]
        public DateTime beginTime;
        [ProtoMember(5)]
        public DateTime endTime;
        [ProtoMember(6)]
        public int curActivityPoints;
        [ProtoMember(7)]
        public List<DailyActivityChest> chests = new List<DailyActivityChest>();
        [ProtoMember(8)]
        public List<DailyActivityConf> targetConfs = new List<DailyActivityConf>();
    }

    /// <summary>
    /// cardItem starts as a new ItemAddInfo, so a card built in code is never without an item
    /// object. opened and quality are plain ints whose meaning is not defined here.
    /// </summary>
    [ProtoContract()]
    public class SecretZoneCard
    {
        [ProtoMember(1)]
        public ItemAddInfo cardItem = new ItemAddInfo();
        [ProtoMember(2)]
        public int opened;
        [ProtoMember(3)]
        public int quality;
    }
    /// <summary>
    /// Extends ItemAddInfo with a quality value; it is the element type of
    /// PlayerActivitySecretZoneState1Ntf.rewardsPreview.
    /// </summary>
    [ProtoContract()]
    public class SecretZoneReward : ItemAddInfo
    {
        [ProtoMember(1)]
        public int quality;
    }
    [ProtoContract()]
    public class PlayerActivitySecretZoneOpenUIReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int OpCode;
    }
    /// <summary>
    /// Full secret-zone state: the cards, the remaining draws, the reset cost (money type plus
    /// count) and counters against a maximum. A false promptFor20Times is not written and reads as
    /// false.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivitySecretZoneStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int state;
        [ProtoMember(3)]
        public List<SecretZoneCard> cards = new List<SecretZoneCard>();
        [ProtoMember(4)]
        public int leftDrawTimes;
        [ProtoMember(5)]
        public int SecretZoneItemId;
        [ProtoMember(6)]
        public int ResetMoneyType;
        [ProtoMember(7)]
        public int ResetMoneyCount;
        [ProtoMember(8)]
        public int secretZoneTimes;
        [ProtoMember(9)]
        public int secretZoneMaxTimes;
        [ProtoMember(10)]
        public bool promptFor20Times;
    }
    /// <summary>
    /// drawType and cardIndex are sent together; the response sends drawType back.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivitySecretZoneDrawReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int drawType;
        [ProtoMember(3)]
        public int cardIndex;
    }
    [ProtoContract()]
    public class PlayerActivitySecretZoneDrawRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int drawType;
        [ProtoMember(3)]
        public ErrorID errCode;
        /// <summary>
        /// Unlike cards, this list starts as null. protobuf-net writes nothing for an empty or null
        /// list, so the receiver sees null unless at least one index was sent, and code reading it
        /// must check for null.
        /// </summary>
        [ProtoMember(4)]
        public List<int> cardIndexList = null;
        [ProtoMember(5)]
        public List<SecretZoneCard> cards = new List<SecretZoneCard>();
        [ProtoMember(6)]
        public int leftDrawTimes;
    }
    [ProtoContract()]
    public class PlayerActivitySecretZoneResetReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
    }
    /// <summary>
    /// Carries only the activity id and the result code; the new state is not part of this
    /// response.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivitySecretZoneResetRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public ErrorID errCode;
    }

    /// <summary>
    /// Sends serverTime together with resetTime, so time until the reset can be computed as
    /// resetTime minus serverTime; drawRecords reuses the RouletteDrawRecord type.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivitySecretZoneState1Ntf : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public List<SecretZoneReward> rewardsPreview = new List<SecretZoneReward>();
        [ProtoMember(3)]
        public DateTime serverTime;
        [ProtoMember(4)]
        public DateTime resetTime;
        [ProtoMember(5)]
        public List<RouletteDrawRecord> drawRecords = new List<RouletteDrawRecord>();
    }

    #region 情侣双人舞
    /// <summary>
    /// All eight couple-date settings arrive in one message. An int left at zero or a null string
    /// is not written, so it reads the same as an unset one.
    /// </summary>
    [ProtoContract()]
    public class CoupleDateActivitySettingNtf : ProtoBody
    {
        /// <summary>
        /// 约会伴侣奖励情侣经验值 CoupleDateActivitySetting1
        /// </summary>
        [ProtoMember(1)]
        public int DateAddCoupleExp;
        /// <summary>
        /// 伴侣喇叭 增加的情侣经验 CoupleDateActivitySetting2
        /// </summary>
        [ProtoMember(2)]
        public int BroadcastAddCoupleExp;

        /// <summary>
        /// 伴侣喇叭消耗的物品id CoupleDateActivitySetting3
        /// </summary>
        [ProtoMember(3)]
        public int BroadCostItemId;
        /// <summary>
        /// 伴侣喇叭消耗的物品消耗个数 CoupleDateActivitySetting4
        /// </summary>
        [ProtoMember(4)]
        public int BroadCostItemNum;
        
        /// <summary>
        /// 每天增加的情侣经验上限  CoupleDateActivitySetting5
        /// </summary>
        [ProtoMember(5)]
        public int AddCoupleExpExpTimesOneDay;
        /// <summary>
        /// 每次舞活打开判断是否该场景开了情侣双人舞，单次奖励的hoi点 CoupleDateActivitySetting6
        /// </summary>
        [ProtoMember(6)]
        public int AddCoupleExpOnceDance;
	    /// <summary>
        /// 情侣邀请广播内容 CoupleDateActivitySetting7
        /// </summary>
        [ProtoMember(7)]
	    public string CoupleDateBroadcastWord;
        /// <summary>
        /// 情侣邀请广播最大输入字符 CoupleDateActivitySetting8
        /// </summary>
        [ProtoMember(8)]
        public int MaxInvitationWordLen;
    }
    [ProtoContract()]
    public class CoupleDateActivityStatusNtf : ProtoBody
    {
        [ProtoMember(1)]
        public DateTime beginTime;
        [ProtoMember(2)]
        public DateTime endTime;
        [ProtoMember(3)]
        public string word;
        /// <summary>
        /// EDateStatus is sent as its numeric value, so the enum's member values must match on both
        /// ends.
        /// </summary>
        [ProtoMember(4)]
        public EDateStatus status;
        [ProtoMember(5)]
        public int selectClothesId; //选中衣服
    }

    [ProtoContract()]
    public class DanceLobbyGetCoupleDateExpInfoReq : ProtoBody
    {
        /// <summary>
        /// 场景id
        /// </summary>
        [ProtoMember(1)]
        public int sceneId;
        /// <summary>
        /// 多个男玩家
        /// </summary>
        [ProtoMember(2)]
        public List<ulong> MalePlayerIdList = new List<ulong>();


    }
    /// <summary>
    /// Repeats the request's sceneId next to a map from player id to added couple experience; the
    /// map starts empty, never null.
    /// </summary>
    [ProtoContract()]
    public class DanceLobbyGetCoupleDateExpInfoRsp : ProtoBody
    {
        /// <summary>
        /// 场景id
        /// </summary>
        [ProtoMember(1)]
        public int sceneId;
        /// <summary>
        /// 玩家ID  增加的情侣经验
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<ulong, int> AddCoupleExpList = new Dictionary<ulong, int>();
    }

    #endregion

    #region 新版月卡
    [ProtoContract()]
    public class PlayerActivityMonthCardOpenUIReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
    }

    /// <summary>
    /// cardStatus is sent as the number of its ACTIVITY_TARGET_STATUS_TYPE value. productId and
    /// costYuan are sent next to price as separate fields.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityMonthCardStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int cardId;
        [ProtoMember(3)]
        public int price;
        [ProtoMember(4)]
        public int reward;
        [ProtoMember(5)]
        public ACTIVITY_TARGET_STATUS_TYPE cardStatus;
        [ProtoMember(6)]
        public int remainDays;
        [ProtoMember(7)]
        public string productId;
        [ProtoMember(8)]
        public int costYuan;
    }

    /// <summary>
    /// Has most of the month-card fields, but reward is tag 10 here and tag 4 in
    /// PlayerActivityMonthCardStateNtf, and tag 4 here is a string. The two messages cannot be
    /// decoded as each other.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityBigMonthCardStateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int cardId;
        [ProtoMember(3)]
        public int price;
        [ProtoMember(4)]
        public string maleItemReward;
        [ProtoMember(5)]
        public string femaleItemReward;
        [ProtoMember(6)]
        public ACTIVITY_TARGET_STATUS_TYPE cardStatus;
        [ProtoMember(7)]
        public int remainDays;
        [ProtoMember(8)]
        public string productId;
        [ProtoMember(9)]
        public int costYuan;
        [ProtoMember(10)]
        public int reward;
    }

    [ProtoContract()]
    public class PlayerActivityBigMonthCardCheckReq : ProtoBody {
        [ProtoMember(1)]
        public ulong roleID;
    }
    /// <summary>
    /// Repeats roleID next to errorCode, so a result can be matched to the role that was checked.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivityBigMonthCardCheckRsp : ProtoBody {
        [ProtoMember(1)]
        public ulong roleID;
        [ProtoMember(2)]
        public ErrorID errorCode;
    }
    #endregion

    [ProtoContract()]
    public class PlayerActivityDiscountGiftPackageOpenUIReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
    }

    //////////////////////〔活动〕7天签到领取状态/////////////////////////////////////////////
    [ProtoContract()]
    public class PlayerActivitySevenDayLoginNtf : ProtoBody
    {
        /// <summary>
        /// activityId
        /// </summary>
        [ProtoMember(1)]
        public int activityId;
        /// <summary>
        /// 今天是否签到 ；
        /// </summary>
        [ProtoMember(2)]
        public bool todayIsSign;
        /// <summary>
        /// 是否能够购买(购买返回后客户端判断).InfoSevenlogin表的id；
        /// </summary>
        [ProtoMember(3)]
        public int canBuy;
        /// <summary>
        /// key:天数（活动期间第几天）;value:该天的领取状态【0：未领取；1：已领取；2：可领取】
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<int, int> dicSignInfo = new Dictionary<int, int>();
    }

    [ProtoContract()]
    public class PlayerActivitySevenDayLoginBuyReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;//活动Id
        [ProtoMember(2)]
        public int targetId;//InfoSevenlogin表的id
    }

    /// <summary>
    /// Carries only errorCode. Per the notice's own comment, the client decides whether it can buy,
    /// using a refreshed PlayerActivitySevenDayLoginNtf.
    /// </summary>
    [ProtoContract()]
    public class PlayerActivitySevenDayLoginBuyRsp : ProtoBody {
        [ProtoMember(1)]
        public ErrorID errorCode;
    }
    //////////////////拍卖

    [ProtoContract()]
    public class ActivitySwitchNtf : ProtoBody
    {   //活动开关状态
        [ProtoMember(1)]
        public int auction_show;//0false,1true
    }

    [ProtoContract()]
    public class ActivityAuctionOpenUIReq : ProtoBody
    {   //请求活动
        [ProtoMember(1)]
        public int activityId;
    }

    [ProtoContract()]
    public class ActivityAuctionCloseUIReq : ProtoBody
    {   //请求活动
        [ProtoMember(1)]
        public int activityId;
    }

    /// <summary>
    /// One bid in an auction list: bidder, sex, name, target role, price, whether it is the buyout
    /// price, and a time. It derives from ProtoBody but here travels only inside the list fields of
    /// auction messages.
    /// </summary>
    [ProtoContract()]
    public class AuctionPlayer : ProtoBody
    {
        [ProtoMember(1)]
        public ulong RoleId;
        [ProtoMember(2)]
        public ESex Sex;
        [ProtoMember(3)]
        public string Name;
        [ProtoMember(4)]
        public UInt64 TargetRoleId;
        [ProtoMember(5)]
        public int Price;
        [ProtoMember(6)]
        public bool IsBuyoutPrice;
        [ProtoMember(7)]
        public DateTime dt;

        /// <summary>
        /// Comparison for List.Sort that puts higher prices first: with p1.Price 300 and p2.Price
        /// 500 it returns 200, so p1 sorts after p2. Equal prices return 0 and keep no defined
        /// order, because List.Sort is not stable. It is a static method, not a field, so it is
        /// never serialized.
        /// </summary>
        public static int Compare(AuctionPlayer p1, AuctionPlayer p2)
        {
            return p2.Price - p1.Price;
        }
    }
    [ProtoContract()]
    public class ActivityAuctionOpenUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int current_price;
        [ProtoMember(3)]
        public int my_price;
        [ProtoMember(4)]
        public ulong target_playerId;
        /// <summary>
        /// The list uses tag 6 and no field here uses tag 5; protobuf tags do not have to be
        /// consecutive.
        /// </summary>
        [ProtoMember(6)]
        public List<AuctionPlayer> auction_player_list = new List<AuctionPlayer>();
    }

    //竞价
    [ProtoContract()]
    public class ActivityAuctionBiddingReq : ProtoBody
    {   //请求活动
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public bool IsMaxPrice;
        [ProtoMember(3)]
        public int price;
        [ProtoMember(4)]
        public ulong TargetRoleId;
    }

    //竞价
    [ProtoContract()]
    public class ActivityAuctionBiddingRsp : ProtoBody
    {
        /// <summary>
        /// Contains a whole ActivityAuctionBiddingReq as a sub-message, so the response carries
        /// activity id, price, max-price flag and target role together with the error code.
        /// </summary>
        [ProtoMember(1)]
        public ActivityAuctionBiddingReq req;
        [ProtoMember(2)]
        public ErrorID error_code;
    }

    //竞价变化，客户端不需要通知
    [ProtoContract()]
    public class ActivityAuctionChangeNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int current_price;
        /// <summary>
        /// Sends the current price together with the full bid list, not just the change, so a
        /// receiver can replace its list instead of merging into it.
        /// </summary>
        [ProtoMember(3)]
        public List<AuctionPlayer> auction_player_list = new List<AuctionPlayer>();
    }

    //////////////////在线奖励
    [ProtoContract()]
    public class OnlineRewardNtf : ProtoBody
    {
        /// <summary>
        /// Starts as null. If the map is empty or missing on the wire, the receiver gets null, not
        /// an empty dictionary. Each value is sent as the number of its EOnlineRewardState value.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, EOnlineRewardState> dictGetOnlineRewardStatus; //领取状态
    }

    [ProtoContract()]
    public class PlayerGetOnlineRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int Id;
    }

    [ProtoContract()]
    public class PlayerGetOnlineRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error_code;
        /// <summary>
        /// Same map shape as OnlineRewardNtf, also null until filled, so a receiver should check
        /// for null before reading it even when error_code shows success.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, EOnlineRewardState> dictGetOnlineRewardStatus;
    }
    //////////////////首充豪华大礼包
    [ProtoContract()]
    public class PlayerGetFirstRechargeStateReq : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
    }

    [ProtoContract()]
    public class PlayerGetFirstRechargeStateRsp : ProtoBody
    {
        /// <summary>
        /// Starts as null and stays null on the receiving side when no ids were sent, so an empty
        /// set cannot be told apart from a missing one.
        /// </summary>
        [ProtoMember(1)]
        public HashSet<int> stateSet;
    }

    //////////////////暗拍
    [ProtoContract()]
    public class ActivityDarkAuctionOpenUIReq : ProtoBody
    {   //请求活动
        [ProtoMember(1)]
        public int activityId;
    }

    /// <summary>
    /// Sealed-auction view: the caller's own price, a total count, a real price and the bid list.
    /// The list starts empty, not null.
    /// </summary>
    [ProtoContract()]
    public class ActivityDarkAuctionOpenUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int my_price;
        [ProtoMember(3)]
        public int total_num;
        [ProtoMember(4)]
        public int real_price;
        [ProtoMember(5)]
        public List<AuctionPlayer> auction_player_list = new List<AuctionPlayer>();
    }


    [ProtoContract()]
    public class ActivityDarkAuctionCloseUIReq : ProtoBody
    {   //请求活动
        [ProtoMember(1)]
        public int activityId;
    }

    /// <summary>
    /// IsReAction is a bool, so false is not written and reads the same as missing.
    /// </summary>
    [ProtoContract()]
    public class ActivityDarkAuctionBiddingReq : ProtoBody
    {   //请求活动
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public bool IsReAction;
        [ProtoMember(3)]
        public int price;
    }

    [ProtoContract()]
    public class ActivityDarkAuctionBiddingRsp : ProtoBody
    {
        /// <summary>
        /// Contains the whole sealed-bid request as a sub-message; lastPrice is sent as a separate
        /// field next to the result.
        /// </summary>
        [ProtoMember(1)]
        public ActivityDarkAuctionBiddingReq req;
        [ProtoMember(2)]
        public ErrorID error_code;
        [ProtoMember(3)]
        public int lastPrice;
    }

    /// <summary>
    /// Has the same count, real-price and list fields as the sealed-auction open response, without
    /// the caller's own price.
    /// </summary>
    [ProtoContract()]
    public class ActivityDarkAuctionChangeNtf : ProtoBody
    {   //拍卖竞价变化
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public int total_num;
        [ProtoMember(3)]
        public int real_price;
        [ProtoMember(4)]
        public List<AuctionPlayer> auction_player_list = new List<AuctionPlayer>();
    }

    [ProtoContract()]
    public class AuctionHelpBiddingNtf : ProtoBody
    {   //拍卖帮忙竞拍
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public string opName;
        /// <summary>
        /// Unlike most list fields in this file, itemList starts as null and will be null on the
        /// receiver when no items were sent.
        /// </summary>
        [ProtoMember(3)]
        public List<ItemAddInfo> itemList;
        [ProtoMember(4)]
        public int price;
    }

    [ProtoContract()]
    public class AuctionBiddingFailedNtf : ProtoBody
    {   //拍卖竞价失败
        [ProtoMember(1)]
        public int activityId;
        [ProtoMember(2)]
        public ulong opRoleId;
        [ProtoMember(3)]
        public string opName;
        [ProtoMember(4)]
        public ulong targetId;
        [ProtoMember(5)]
        public int price;
        /// <summary>
        /// Also starts as null, as in AuctionHelpBiddingNtf, so code reading it must check for null
        /// before going through the items.
        /// </summary>
        [ProtoMember(6)]
        public List<ItemAddInfo> itemList;
    }


    /// <summary>
    /// Carries a single configuration id as its only field.
    /// </summary>
    [ProtoContract()]
    public class PlayerItemHockReq : ProtoBody
    {
        [ProtoMember(1)]
        public int hockConfId;//hock道具的Id
    }

}
