/*
 * Declares the protobuf-net message contracts that the player activity features exchange, plus one
 * bundle of activity static-data tables. The messages fall into three groups: game-event
 * notifications (dance, team dance, activity completion, recharge, consumption, generic),
 * request/response pairs where most responses echo the request's identifying fields beside an
 * error code, and state notifications that push per-target status lists or maps. None of the types
 * holds logic except FirstChargeRewardStaticData.OnInit, which builds its reward from two stored
 * strings. Each ProtoMember number is the field's wire tag within its class, so tags must stay
 * unique per class, and changing one stops old payloads from decoding into that field.
 */
using System;
using System.Collections.Generic;

namespace Protocols
{
	/// <summary>
	/// Gathers the activity configuration tables into one message, each keyed by an int. Every
	/// dictionary is created empty, so a new instance can be filled without null checks. Tags 1 to
	/// 19 are the wire identifiers: a new table needs an unused number, and renumbering an existing
	/// one breaks decoding of data written under the old number.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityStaticDataTables : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public Dictionary<int, global::StaticData.ActivityStaticData> ActivityTable = new Dictionary<int, global::StaticData.ActivityStaticData>();
		[global::ProtoBuf.ProtoMember(2)]
		public Dictionary<int, global::StaticData.ActivityTemplate> ActivityTemplateTable = new Dictionary<int, global::StaticData.ActivityTemplate>();
		[global::ProtoBuf.ProtoMember(3)]
		public Dictionary<int, global::StaticData.OnlineRewardStaticData> OnlineRewardStaticDataTable = new Dictionary<int, global::StaticData.OnlineRewardStaticData>();
		[global::ProtoBuf.ProtoMember(4)]
		public Dictionary<int, global::StaticData.DoubleWeekendStaticData> DoubleWeekendStaticDataTable = new Dictionary<int, global::StaticData.DoubleWeekendStaticData>();
		[global::ProtoBuf.ProtoMember(5)]
		public Dictionary<int, global::StaticData.SevenDayTargetConf> SevenDayTargetConfTable = new Dictionary<int, global::StaticData.SevenDayTargetConf>();
		[global::ProtoBuf.ProtoMember(6)]
		public Dictionary<int, global::StaticData.ItemExchangeStaticData> ItemExchangeStaticDataTable = new Dictionary<int, global::StaticData.ItemExchangeStaticData>();
		[global::ProtoBuf.ProtoMember(7)]
		public Dictionary<int, global::StaticData.TotalOnlineConf> TotalOnlineConfTable = new Dictionary<int, global::StaticData.TotalOnlineConf>();
		[global::ProtoBuf.ProtoMember(8)]
		public Dictionary<int, global::StaticData.TotalRechargeConf> TotalRechargeConfTable = new Dictionary<int, global::StaticData.TotalRechargeConf>();
		[global::ProtoBuf.ProtoMember(9)]
		public Dictionary<int, global::StaticData.TotalConsumptionConf> TotalConsumptionConfTable = new Dictionary<int, global::StaticData.TotalConsumptionConf>();
		[global::ProtoBuf.ProtoMember(10)]
		public Dictionary<int, global::StaticData.SevenDayCrazyConf> SevenDayCrazyConfTable = new Dictionary<int, global::StaticData.SevenDayCrazyConf>();
		[global::ProtoBuf.ProtoMember(11)]
		public Dictionary<int, global::StaticData.ActivityCoupleDateClothesConf> ActivityCoupleDateClothesConfTable = new Dictionary<int, global::StaticData.ActivityCoupleDateClothesConf>();
		[global::ProtoBuf.ProtoMember(12)]
		public Dictionary<int, global::StaticData.DayRechargeConf> DayRechargeConfTable = new Dictionary<int, global::StaticData.DayRechargeConf>();
		[global::ProtoBuf.ProtoMember(13)]
		public Dictionary<int, global::StaticData.DiscountBuyStaticData> DiscountBuyStaticDataTable = new Dictionary<int, global::StaticData.DiscountBuyStaticData>();
		/// <summary>
		/// Unlike its neighbours, this value type has no global::StaticData prefix, so it resolves
		/// through normal name lookup from namespace Protocols and its usings.
		/// </summary>
		[global::ProtoBuf.ProtoMember(14)]
		public Dictionary<int, SevenDayCrazyGoods> SevenDayCrazyGoodsTable = new Dictionary<int, SevenDayCrazyGoods>();
		[global::ProtoBuf.ProtoMember(15)]
		public Dictionary<int, global::StaticData.NewMessageConf> NewMessageConfTable = new Dictionary<int, global::StaticData.NewMessageConf>();
		[global::ProtoBuf.ProtoMember(16)]
		public Dictionary<int, global::StaticData.SevenDayLoginConf> SevenDayLoginTable = new Dictionary<int, global::StaticData.SevenDayLoginConf>();
		[global::ProtoBuf.ProtoMember(17)]
		public Dictionary<int, global::StaticData.AuctionConf> AuctionConfTable = new Dictionary<int, global::StaticData.AuctionConf>();
		[global::ProtoBuf.ProtoMember(18)]
		public Dictionary<int, global::StaticData.HockShopConf> HockShopConfTable = new Dictionary<int, global::StaticData.HockShopConf>();
		[global::ProtoBuf.ProtoMember(19)]
		public Dictionary<int, global::StaticData.MallRecommendConf> MallRecommendConfTable = new Dictionary<int, global::StaticData.MallRecommendConf>();
	}

	/// <summary>
	/// Reports one dance result for playerId. The companions in playerIds and the three IsWith
	/// flags are independent fields, so any mix of friend, lover and same-group flags can be true
	/// at once, and the sender must keep them consistent with the list.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerGameEventDanceNtf : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public ulong playerId;
		[global::ProtoBuf.ProtoMember(2)]
		public int Mode;
		[global::ProtoBuf.ProtoMember(3)]
		public int Difficulty;
		[global::ProtoBuf.ProtoMember(4)]
		public int Song;
		[global::ProtoBuf.ProtoMember(5)]
		public int Count;
		[global::ProtoBuf.ProtoMember(6)]
		public int Score;
		[global::ProtoBuf.ProtoMember(7)]
		public int Rank;
		[global::ProtoBuf.ProtoMember(8)]
		public EDanceGrade grade;
		/// <summary>
		/// Starts as an empty list. On the wire an empty repeated field writes nothing, so a
		/// receiver sees an empty list rather than null whenever it builds the object the same way.
		/// </summary>
		[global::ProtoBuf.ProtoMember(9)]
		public List<ulong> playerIds = new List<ulong>();
		[global::ProtoBuf.ProtoMember(10)]
		public DANCE_TYPE dance_type;
		[global::ProtoBuf.ProtoMember(11)]
		public bool IsWithFriend;
		[global::ProtoBuf.ProtoMember(12)]
		public bool IsWithLover;
		[global::ProtoBuf.ProtoMember(13)]
		public bool IsWithSameGrouper;
		[global::ProtoBuf.ProtoMember(14)]
		public int PerfectCount;
		[global::ProtoBuf.ProtoMember(15)]
		public int comboNum;
		[global::ProtoBuf.ProtoMember(16)]
		public int ContinuedPCount;
	}

	/// <summary>
	/// Carries two team slots, each with an EndStageLoverTeamInfo object and a list of ulong ids.
	/// The lists start empty, but lover_team1 and lover_team2 have no initializer and stay null
	/// until the sender sets them, so readers must check for null.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerTeamModeDanceNtf : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public EDanceTeamMode team_mode;
		[global::ProtoBuf.ProtoMember(2)]
		public EndStageLoverTeamInfo lover_team1;
		[global::ProtoBuf.ProtoMember(3)]
		public EndStageLoverTeamInfo lover_team2;
		[global::ProtoBuf.ProtoMember(4)]
		public List<ulong> match_lover_team1 = new List<ulong>();
		[global::ProtoBuf.ProtoMember(5)]
		public List<ulong> match_lover_team2 = new List<ulong>();
		[global::ProtoBuf.ProtoMember(6)]
		public ulong roleId;
		[global::ProtoBuf.ProtoMember(7)]
		public EDifficulty difficulty;
	}

	/// <summary>
	/// Names the completed activity only by the two ints activityType and activityId, with no
	/// timestamp or result.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerGameEventCompleteActivityNtf : ProtoBody
	{	
		[global::ProtoBuf.ProtoMember(1)]
		public ulong playerId;
		[global::ProtoBuf.ProtoMember(2)]
		public int activityType;
		[global::ProtoBuf.ProtoMember(3)]
		public int activityId;
	}

	/// <summary>
	/// firstRechargeDoubleReward has no initializer, so it is null unless the sender fills it.
	/// Handlers should treat null as no double reward instead of dereferencing it.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerGameEventRechargeNtf : ProtoBody
	{	
		[global::ProtoBuf.ProtoMember(1)]
		public ulong playerId;
		[global::ProtoBuf.ProtoMember(2)]
		public int currency;
		[global::ProtoBuf.ProtoMember(3)]
		public string productId;
		[global::ProtoBuf.ProtoMember(4)]
		public MoneyChangeInfo firstRechargeDoubleReward;
	}

	/// <summary>
	/// Carries only the player and an int amount for a consumption event.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerGameEventConsumptionNtf : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public ulong playerId;
		[global::ProtoBuf.ProtoMember(2)]
		public int currency;
	}

	/// <summary>
	/// Carries an ActivityGenericType and two plain int arguments. Nothing in this message names
	/// what arg1 and arg2 hold, so sender and handler must agree on their meaning for each type
	/// value.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerGameEventActivityGenericNtf : ProtoBody
	{	
		[global::ProtoBuf.ProtoMember(1)]
		public ulong playerId;
		[global::ProtoBuf.ProtoMember(2)]
		public ActivityGenericType type;
		[global::ProtoBuf.ProtoMember(3)]
		public int arg1;
		[global::ProtoBuf.ProtoMember(4)]
		public int arg2;
	}
	/// <summary>
	/// The message type alone identifies the request; its one member, reserved, carries no data.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityGetListReq: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int reserved;
	}

	/// <summary>
	/// Describes one activity's status as it appears in PlayerActivityListStateNtf. The three icon
	/// strings have no initializer and are null unless the sender sets them.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityStatus : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public ACTIVITY_STATUS_TYPE activityStatus;

		[global::ProtoBuf.ProtoMember(3)]
		public bool isActivityCenter;

		[global::ProtoBuf.ProtoMember(4)]
		public string BigIcon;

		[global::ProtoBuf.ProtoMember(5)]
		public string SmallIconPath;

		[global::ProtoBuf.ProtoMember(6)]
		public string SmallIconName;
	}

	/// <summary>
	/// Starts empty, so a notification with no activities arrives as an empty list.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityListStateNtf : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public List< PlayerActivityStatus > activityList = new List<PlayerActivityStatus>();
	}
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityClaimRewardReq: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int targetId;
	}
	/// <summary>
	/// Echoes activityId and targetId from PlayerActivityClaimRewardReq and adds errorId, so a
	/// client can match the reply to its claim even with several claims in flight.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityClaimRewardRsp: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int targetId;
		[global::ProtoBuf.ProtoMember(3)]
		public Error.ErrorID errorId;
	}

	/// <summary>
	/// Pairs one target of one activity with its ACTIVITY_TARGET_STATUS_TYPE and the DateTime it
	/// was created.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class ActivityRecord: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public System.DateTime createTime;
		[global::ProtoBuf.ProtoMember(2)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(3)]
		public int targetId;
		[global::ProtoBuf.ProtoMember(4)]
		public ACTIVITY_TARGET_STATUS_TYPE targetStatus;
	}
	/// <summary>
	/// Describes one claimed item as an id, a count and a duration, all ints.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class ActivityClaimedItem: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int itemId;
		[global::ProtoBuf.ProtoMember(2)]
		public int itemCount;
		[global::ProtoBuf.ProtoMember(3)]
		public int itemDuration;
	}

	/// <summary>
	/// Groups claimed items under int keys. The dictionary has no initializer, so a new instance
	/// holds null rather than an empty map, and callers must create it before adding entries.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class ActivityClaimedItems: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public Dictionary<int, List<ActivityClaimedItem>> claimedItems;
	}

	/// <summary>
	/// Carries no data besides reserved; PlayerActivityMonthCardCheckRsp answers with an error code
	/// only.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityMonthCardCheckReq: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int reserved;
	}
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityMonthCardCheckRsp: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public Error.ErrorID errCode;
	}

	/// <summary>
	/// targetStatus is a list, so each status is identified only by its position. Reordering
	/// targets on one side without the other shifts every status onto the wrong target. The three
	/// DateTime fields bound the activity and its reward window.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivitySevenDayTargetStateNtf: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public List<ACTIVITY_TARGET_STATUS_TYPE> targetStatus = new List<ACTIVITY_TARGET_STATUS_TYPE>();
		[global::ProtoBuf.ProtoMember(3)]
		public System.DateTime beginTime;
		[global::ProtoBuf.ProtoMember(4)]
		public System.DateTime endTime;
		[global::ProtoBuf.ProtoMember(5)]
		public System.DateTime rewardEndTime;
	}
	/// <summary>
	/// Unlike the messages around it, this contract does not derive from ProtoBody. All members
	/// except reward are readonly, so code outside a constructor cannot change them; reward is the
	/// single writable member, and OnInit derives it.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class FirstChargeRewardStaticData
	{
		[global::ProtoBuf.ProtoMember(1)]
		public readonly int Id;

		[global::ProtoBuf.ProtoMember(2)]
		public readonly int ActivityId;

		[global::ProtoBuf.ProtoMember(3)]
		public readonly string Icon;

		[global::ProtoBuf.ProtoMember(4)]
		public readonly System.DateTime BeginTime;

		[global::ProtoBuf.ProtoMember(5)]
		public readonly System.DateTime EndTime;

		[global::ProtoBuf.ProtoMember(6)]
		public readonly string MaleReward;

		[global::ProtoBuf.ProtoMember(7)]
		public readonly string FemaleReward;

		[global::ProtoBuf.ProtoMember(8)]
		public readonly string RewardResource;
		/// <summary>
		/// Stays null until OnInit runs or a deserialized value fills it.
		/// </summary>
		[global::ProtoBuf.ProtoMember(9)]
		public RewardItem reward;
		[global::ProtoBuf.ProtoMember(10)]
		public readonly string slogan;

		/// <summary>
		/// Must run after MaleReward and FemaleReward hold their values. Each call builds a fresh
		/// RewardItem, replaces any earlier one in reward and returns it.
		/// </summary>
		public RewardItem OnInit()
		{
			// Both gendered reward strings go to RewardItem.CreateAndFill together, so one
			// RewardItem covers both variants.
			this.reward = RewardItem.CreateAndFill(MaleReward, FemaleReward);
			return this.reward;
		}
	}

	/// <summary>
	/// reward is an object with no initializer, so it may be null, for example when canFirstCharge
	/// is false and the sender leaves it unset.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityFirstChargeStateNtf : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public bool canFirstCharge;
		[global::ProtoBuf.ProtoMember(2)]
		public FirstChargeRewardStaticData reward;
	}
	[global::ProtoBuf.ProtoContract]
	public class PlayerGetActivityItemExchangeReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityID;
	}
	/// <summary>
	/// Both maps are Dictionary&lt;int, int&gt; with no initializer, so they are null on a new
	/// instance. Readers must handle null as well as an empty map.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerGetActivityItemExchangeRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public Dictionary<int, int> currencyExchangeCountMap;
		[global::ProtoBuf.ProtoMember(2)]
		public Dictionary<int, int> goodsExchangeMap;
	}

	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityItemExchangeReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int Id;
	}

	/// <summary>
	/// Nests a full PlayerGetActivityItemExchangeRsp beside the error code, so a single exchange
	/// reply can also carry the exchange counts in the same shape as the get reply.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityItemExchangeRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public Error.ErrorID errorCode;
		[global::ProtoBuf.ProtoMember(2)]
		public PlayerGetActivityItemExchangeRsp rsp;
	}


	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityCrazyInfoReq: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
	}

	/// <summary>
	/// Not a ProtoBody, so it travels only inside PlayerActivityCrazyInfoRsp.records. isGetFree is
	/// one flag, while dicHalfBuyGoods keeps a separate bool under each int key and starts empty.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class CrazyInfo
	{
		[global::ProtoBuf.ProtoMember(1)]
		public bool isGetFree;
		[global::ProtoBuf.ProtoMember(2)]
		public Dictionary<int, bool> dicHalfBuyGoods = new Dictionary<int, bool >();
	}

	/// <summary>
	/// createTime is a string here, not a DateTime as in the other records of this file, so its
	/// format is whatever the sender writes.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityCrazyInfoRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public string createTime;
		[global::ProtoBuf.ProtoMember(2)]
		public int days;
		/// <summary>
		/// Tag 4 is declared before tag 3. The tag, not the declaration order, decides the wire
		/// field, so moving these lines changes nothing on the wire, but swapping the numbers
		/// would.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4)]
		public int rewardCloseCountdownSeconds;
		[global::ProtoBuf.ProtoMember(3)]
		public Dictionary<int, CrazyInfo> records = new Dictionary<int, CrazyInfo>();
	}

	/// <summary>
	/// isFree is an int rather than a bool, so senders and handlers must agree on which int values
	/// count as free.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityCrazyRewardReq: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int id;
		[global::ProtoBuf.ProtoMember(3)]
		public int isFree;
		[global::ProtoBuf.ProtoMember(4)]
		public int goodsId;
	}
	/// <summary>
	/// Returns the whole request in req beside the error code, so the client gets back every field
	/// it sent: activity, id, isFree and goodsId.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityCrazyRewardRsp: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public Error.ErrorID errorCode;
		[global::ProtoBuf.ProtoMember(2)]
		public PlayerActivityCrazyRewardReq req;
	}

	/// <summary>
	/// Like the other total-style notifications, pairs one int running total with a status list
	/// indexed by target position.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityTotalRechargeStateNtf: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;

		[global::ProtoBuf.ProtoMember(2)]
		public int totalRecharge;

		[global::ProtoBuf.ProtoMember(3)]
		public List<ACTIVITY_TARGET_STATUS_TYPE> targetStatus = new List<ACTIVITY_TARGET_STATUS_TYPE>();
	}

	/// <summary>
	/// Same layout as the total recharge notification, with totalConsumption as the running amount.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityTotalConsumptionStateNtf: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;

		[global::ProtoBuf.ProtoMember(2)]
		public int totalConsumption;

		[global::ProtoBuf.ProtoMember(3)]
		public List<ACTIVITY_TARGET_STATUS_TYPE> targetStatus = new List<ACTIVITY_TARGET_STATUS_TYPE>();
	}

	/// <summary>
	/// Tracks online time in whole seconds as an int.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityTotalOnlineStateNtf: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int totalOnlineSeconds;
		[global::ProtoBuf.ProtoMember(3)]
		public List<ACTIVITY_TARGET_STATUS_TYPE> targetStatus = new List<ACTIVITY_TARGET_STATUS_TYPE>();
		/// <summary>
		/// The explicit false equals the bool default, so a new instance and an unset field read
		/// the same.
		/// </summary>
		[global::ProtoBuf.ProtoMember(4)]
		public bool isOpening = false;
	}

	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityTotalOnlineOpenUIReq: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
	}

	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityCompensateOpenUIReq: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
	}
	/// <summary>
	/// errCode is a plain int starting at 0, unlike the Error.ErrorID codes in the other responses.
	/// conf and Description are null unless the sender sets them.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityCompensateOpenUIRsp: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int errCode = 0;
        [global::ProtoBuf.ProtoMember(3)]
        public global::StaticData.CompensateConf conf;
        [global::ProtoBuf.ProtoMember(4)]
        public string Description;
	}

	/// <summary>
	/// countdownTargetId names the target that countdownSeconds counts toward. claimedItems has no
	/// initializer and may be null, and its own inner dictionary may be null too.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityTotalOnlineGiftStateNtf: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;

		[global::ProtoBuf.ProtoMember(2)]
		public int countdownTargetId;

		[global::ProtoBuf.ProtoMember(3)]
		public int countdownSeconds;

		[global::ProtoBuf.ProtoMember(4)]
		public bool isActivateVip;

		[global::ProtoBuf.ProtoMember(5)]
		public List<ACTIVITY_TARGET_STATUS_TYPE> targetStatus = new List<ACTIVITY_TARGET_STATUS_TYPE>();
		[global::ProtoBuf.ProtoMember(6)]
		public ActivityClaimedItems claimedItems;
	}

	/// <summary>
	/// Keeps accumulated shopping time as a double in milliseconds, so fractional milliseconds
	/// survive; 90 seconds is stored as 90000.0.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class ShoppingStreetRecord: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public double totalShoppingTimeMs;
		[global::ProtoBuf.ProtoMember(2)]
		public ShoppingStreetStatus claimStatus;
	}

	/// <summary>
	/// Repeats ShoppingStreetRecord's two fields beside activityId and targetId, so the
	/// notification can be filled straight from a record.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityShoppingStreetStateNtf: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;

		[global::ProtoBuf.ProtoMember(2)]
		public int targetId;

		[global::ProtoBuf.ProtoMember(3)]
		public double totalShoppingTimeMs;

		[global::ProtoBuf.ProtoMember(4)]
		public ShoppingStreetStatus claimStatus;
	}

	/// <summary>
	/// Uses auto-properties instead of fields. protobuf-net serializes both the same way by tag, so
	/// the tag numbers alone fix the layout. recordId is a ulong kept apart from roleId.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class RouletteDrawRecord
	{
		[global::ProtoBuf.ProtoMember(1)]
		public ulong roleId { get; set; }
		[global::ProtoBuf.ProtoMember(2)]
		public string roleName { get; set; }
		[global::ProtoBuf.ProtoMember(3)]
		public System.DateTime createTime { get; set; }
		[global::ProtoBuf.ProtoMember(4)]
		public int itemId { get; set; }
		[global::ProtoBuf.ProtoMember(5)]
		public int itemCount { get; set; }
		[global::ProtoBuf.ProtoMember(6)]
		public int itemDuration { get; set; }
		[global::ProtoBuf.ProtoMember(7)]
		public ulong recordId { get; set; }
	}

	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityScrapeOpenUIReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
	}

	/// <summary>
	/// reward has no initializer and is null on a new instance, unlike alreadyScrapeRankeIndex.
	/// Readers must check reward before iterating it.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class ScrapePageData
	{
		[global::ProtoBuf.ProtoMember(1)]
		public List<ItemAddInfo> reward;
		[global::ProtoBuf.ProtoMember(2)]
		public int RankNum;
		[global::ProtoBuf.ProtoMember(3)]
		public int CostItemId;
		[global::ProtoBuf.ProtoMember(4)]
		public int CostItemNum;
		[global::ProtoBuf.ProtoMember(5)]
		public bool complate;
		/// <summary>
		/// A HashSet, so scraping the same index twice leaves one entry, and the set carries no
		/// order.
		/// </summary>
		[global::ProtoBuf.ProtoMember(6)]
		public HashSet<int> alreadyScrapeRankeIndex = new HashSet<int>();
		[global::ProtoBuf.ProtoMember(7)]
		public string BigIconName;
		[global::ProtoBuf.ProtoMember(8)]
		public string BigIconPath;
	}

	/// <summary>
	/// Keyed by an int, presumably the same kind of value as pageIndex in the scrape requests; the
	/// map starts empty.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityScrapeOpenUIRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public Dictionary<int, ScrapePageData> scrapeData = new Dictionary<int, ScrapePageData>();
	}

	/// <summary>
	/// Names one scrape operation by page, EScrapeOp kind and an int position.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityScrapeActionReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int pageIndex;
		[global::ProtoBuf.ProtoMember(3)]
		public EScrapeOp opKind;
		[global::ProtoBuf.ProtoMember(4)]
		public int opPos;
	}

	/// <summary>
	/// Echoes activityId, pageIndex and opKind from the request. pageData starts as a new
	/// ScrapePageData, so it is never null on a freshly built reply, though its reward list still
	/// is.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityScrapeActionRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int pageIndex;
		[global::ProtoBuf.ProtoMember(3)]
		public EScrapeOp opKind;
		[global::ProtoBuf.ProtoMember(4)]
		public ScrapePageData pageData = new ScrapePageData();
		[global::ProtoBuf.ProtoMember(5)]
		public Error.ErrorID opCodeRsp;
	}

	/// <summary>
	/// OpCode is a plain int; its values are not defined in this message.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteOpenUIReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int OpCode;
	}

	/// <summary>
	/// Carries both serverTime and resetTime, so a client can compute the time left until reset
	/// from the server's clock instead of its own.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteStateNtf : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int state;
		[global::ProtoBuf.ProtoMember(3)]
		public int version;
		[global::ProtoBuf.ProtoMember(4)]
		public DateTime serverTime;
		[global::ProtoBuf.ProtoMember(5)]
		public DateTime resetTime;
		[global::ProtoBuf.ProtoMember(6)]
		public int rouletteCoinNumber;
		[global::ProtoBuf.ProtoMember(7)]
		public int roulettePoints;
		/// <summary>
		/// Maps an int key to the item in that slot, so slots can be sparse and a missing key means
		/// no item.
		/// </summary>
		[global::ProtoBuf.ProtoMember(8)]
		public Dictionary<int, ItemAddInfo> lootSlots = new Dictionary<int, ItemAddInfo>();
		/// <summary>
		/// luckyPoints is the only float here; the other counters are ints.
		/// </summary>
		[global::ProtoBuf.ProtoMember(9)]
		public float luckyPoints;
		[global::ProtoBuf.ProtoMember(10)]
		public List<RouletteDrawRecord> drawRecords = new List<RouletteDrawRecord>();
		[global::ProtoBuf.ProtoMember(11)]
		public int rouletteItemId;
		[global::ProtoBuf.ProtoMember(12)]
		public int roulettePointsBonus;
		[global::ProtoBuf.ProtoMember(13)]
		public int rouletteTimes;
		[global::ProtoBuf.ProtoMember(14)]
		public bool promptFor20Times;
		[global::ProtoBuf.ProtoMember(15)]
		public int enabled1;
		[global::ProtoBuf.ProtoMember(16)]
		public int enabled10;
		[global::ProtoBuf.ProtoMember(17)]
		public int rouletteMaxTimes;
	}
	
	/// <summary>
	/// version is sent back with each draw, matching the int version field of
	/// PlayerActivityRouletteStateNtf.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteDrawReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int drawType;
		[global::ProtoBuf.ProtoMember(3)]
		public int version;
	}

	/// <summary>
	/// rewards and reward_slots are separate lists that both start empty.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteDrawRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int drawType;
		[global::ProtoBuf.ProtoMember(3)]
		public Error.ErrorID errCode;
		[global::ProtoBuf.ProtoMember(4)]
		public List<ItemAddInfo> rewards = new List<ItemAddInfo>();
		[global::ProtoBuf.ProtoMember(5)]
		public List<int> reward_slots = new List<int>();
	}

	/// <summary>
	/// Carries only the activity whose exchange screen is being opened.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteOpenExchangeUIReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
	}

	/// <summary>
	/// Sends itemList and roulettePointList as two independent lists, each starting empty, beside
	/// the current roulettePoints balance.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteOpenExchangeUIRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int roulettePoints;
		[global::ProtoBuf.ProtoMember(3)]
		public List<ItemAddInfo> itemList = new List<ItemAddInfo>();
		[global::ProtoBuf.ProtoMember(4)]
		public List<int> roulettePointList = new List<int>();
	}

	/// <summary>
	/// Chooses the exchange entry by int index alone, not by item id.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteExchangeReq : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int index;
	}

	/// <summary>
	/// Echoes activityId and index with the result code so the client can match the outcome to its
	/// request.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityRouletteExchangeRsp : ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int index;
		[global::ProtoBuf.ProtoMember(3)]
		public Error.ErrorID errCode;
	}

	/// <summary>
	/// Unlike the list-based state notifications, keys each target's status by an int, so targets
	/// need not be contiguous and no position must line up.
	/// </summary>
	[global::ProtoBuf.ProtoContract]
	public class PlayerActivityDayRechargeStateNtf: ProtoBody
	{
		[global::ProtoBuf.ProtoMember(1)]
		public int activityId;
		[global::ProtoBuf.ProtoMember(2)]
		public int totalRecharge;
		[global::ProtoBuf.ProtoMember(3)]
		public Dictionary<int, ACTIVITY_TARGET_STATUS_TYPE> targetStatus = new Dictionary<int, ACTIVITY_TARGET_STATUS_TYPE>();
	}
}
