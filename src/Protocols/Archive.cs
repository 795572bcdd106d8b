/*
 * Declares the protobuf-net message contracts for dance groups: contribution and exploit spending,
 * group red envelopes, member lookups, etiquette donations, guild renaming, the group war (phases,
 * enrollment, preparation, stage challenges, rankings, results) and dance-scene info. Classes
 * deriving from ProtoBody are the top-level requests, responses and notifications. Plain
 * ProtoContract classes such as RedEnvelopeState, StageIconInfo and FightResultInfo travel only
 * nested inside them. Each ProtoMember number is that member's wire tag, so the tags, not the
 * declaration order, define the format, and fields without ProtoMember are never serialized.
 * ChallengeRecord.IsChallenged is the only method; everything else is data.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using Protocols.Error;

namespace Protocols
{
	[ProtoContract]
	public class DanceGroupAddContributionPoints : ProtoBody
	{
		[ProtoMember(1)]
		public int contributionPoints;
		[ProtoMember(2)]
		public ulong roleId;
	}
	[ProtoContract]
	public class DanceConsumeExploitReq : ProtoBody
	{
		[ProtoMember(1)]
		public ulong roleId;
		[ProtoMember(2)]
		public int exploit;
	}
	/// <summary>
	/// The response repeats roleId and exploit from DanceConsumeExploitReq next to the result.
	/// Unlike most responses in this file, errCode here is a plain int rather than the ErrorID
	/// enum.
	/// </summary>
	[ProtoContract]
	public class DanceConsumeExploitRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ulong roleId;
		[ProtoMember(2)]
		public int exploit;
		[ProtoMember(3)]
		public int errCode;//如果为0 则正常  
	}

	#region 红包
	[ProtoContract]
	public class DanceGroupCreateRedEnvelopeReq : ProtoBody
	{
		[ProtoMember(1)]
		public EnvelopeType envelopeType;
		[ProtoMember(2)]
		public string message;
	}

	/// <summary>
	/// Echoes envelopeType from DanceGroupCreateRedEnvelopeReq together with the error code; the
	/// request's message text is not sent back.
	/// </summary>
	[ProtoContract]
	public class DanceGroupCreateRedEnvelopeRsp : ProtoBody
	{
		[ProtoMember(1)]
		public EnvelopeType envelopeType;
		[ProtoMember(2)]
		public ErrorID errCode;
	}
	/// <summary>
	/// Nested record of one opening of an envelope. It is not a ProtoBody, so it is only sent
	/// inside RedEnvelopeInfo.redEnvelopes.
	/// </summary>
	[ProtoContract]
	public class RedEnvelopeState
	{
		[ProtoMember(1)]
		public ulong openerId;

		[ProtoMember(2)]
		public string openerName;

		[ProtoMember(3)]
		public int amount;

		[ProtoMember(4)]
		public int sex;

		[ProtoMember(5)]
		public string openerHeadIcon;
		[ProtoMember(6)]
		public uint openerHeadFrameID;
	}

	[ProtoContract]
	public class RedEnvelopeInfo
	{
		/// <summary>
		/// Declared first but tagged 6. protobuf-net writes fields by tag, so reordering
		/// declarations changes nothing on the wire, while renumbering a tag breaks decoding
		/// between peers built with different numbers.
		/// </summary>
		[ProtoMember(6)]
		public List<RedEnvelopeState> redEnvelopes = new List<RedEnvelopeState>();

		[ProtoMember(1)]
		public int redEnvelopeId;

		[ProtoMember(2)]
		public ulong senderId;

		[ProtoMember(3)]
		public string senderName;

		[ProtoMember(4)]
		public System.DateTime sendTime;

		[ProtoMember(5)]
		public string message;

		[ProtoMember(7)]
		public EnvelopeType envelopeType;

		[ProtoMember(8)]
		public int senderSex;//0 girl 1 boy

		[ProtoMember(9)]
		public EDGJob senderjob;

		[ProtoMember(10)]
		public ItemAddInfo rewardItem;

		[ProtoMember(11)]
		public bool expired;

		[ProtoMember(12)]
		public PlayerBaseInfo baseInfo;

		/// <summary>
		/// Has no ProtoMember, so danceGroupId is never sent; a deserialized RedEnvelopeInfo holds
		/// 0 here until local code sets it.
		/// </summary>
		public uint danceGroupId;
	}

	[ProtoContract]
	public class DanceGroupRedEnvelopListNtf : ProtoBody
	{
		[ProtoMember(1)]
		public List<RedEnvelopeInfo> redEnvelopeList = new List<RedEnvelopeInfo>();

		[ProtoMember(2)]
		public EnvelopeOpType opType;

		/// <summary>
		/// Unlike redEnvelopeList, these three lists have no initializer. An empty list writes
		/// nothing to the wire, so the receiver sees null rather than an empty list and must
		/// null-check before iterating.
		/// </summary>
		[ProtoMember(3)]
		public List<int> redenvelope_advanced;

		[ProtoMember(4)]
		public List<int> redenvelope_normal;

		[ProtoMember(5)]
		public List<int> redenvelope_small;
	}

	[ProtoContract]
	public class DanceGroupOpenRedEnvelopeReq : ProtoBody
	{
		[ProtoMember(1)]
		public int redEnvelopeId;
	}

	[ProtoContract]
	public class DanceGroupOpenRedEnvelopeRsp : ProtoBody
	{
		[ProtoMember(1)]
		public int redEnvelopeId;

		[ProtoMember(2)]
		public ErrorID errCode;
	}

	#endregion

	#region 绅士
	//离线情况下信息没有了
	[ProtoContract]
	public class DanceGroupGetDanceGroupMemberReq : ProtoBody
	{
		[ProtoMember(1)]
		public uint groupId;
		[ProtoMember(2)]
		public ulong roleId;
	}
	//返回其他玩家的信息
	[ProtoContract]
	public class DanceGroupGetDanceGroupMemberRsp : ProtoBody
	{
		[ProtoMember(1)]
		public uint groupId;
		[ProtoMember(2)]
		public ulong roleId;
		[ProtoMember(3)]
		public ErrorID errCode;
		/// <summary>
		/// Apart from the echoed groupId and roleId and the error code, joinTime is the only member
		/// detail this reply carries.
		/// </summary>
		[ProtoMember(4)]
		public System.DateTime joinTime;
	}

	[ProtoContract]
	public class DanceGroupDonateEtiquetteReq : ProtoBody
	{
		[ProtoMember(1)]
		public uint groupId;
		/// <summary>
		/// protobuf-net encodes a Dictionary as repeated key/value entries. Keys are unique, so
		/// each element type appears once, with its total count as the value.
		/// </summary>
		[ProtoMember(2)]
		public Dictionary<int, int> items = new Dictionary<int, int>();//key为元素类型, value为元素的数量, 有可能一种元素加多个
	}

	[ProtoContract]
	public class DanceGroupDonateEtiquetteRsp : ProtoBody
	{
		[ProtoMember(1)]
		public uint groupId;
		[ProtoMember(2)]
		public Dictionary<int, int> items = new Dictionary<int, int>();
		[ProtoMember(3)]
		public ErrorID errCode;
		[ProtoMember(4)]
		public int etiquetteChanged;
	}

	[ProtoContract]
	public class DanceGroupWarSettingReq : ProtoBody
	{
		[ProtoMember(1)]
		public DanceGroupWarSettingType settingType;
		/// <summary>
		/// The wire format uses only tag 2, so the member name settting could change without
		/// affecting peers; code, however, refers to the name in both the Req and the Rsp.
		/// </summary>
		[ProtoMember(2)]
		public bool settting;
	}

	[ProtoContract]
	public class DanceGroupWarSettingRsp : ProtoBody
	{
		[ProtoMember(1)]
		public DanceGroupWarSettingType settingType;
		[ProtoMember(2)]
		public bool settting;
		[ProtoMember(3)]
		public ErrorID errCode;
	}

	//绅士 es
	[ProtoContract]
	public class ServerGetDanceGroupMemberInfoReq : ProtoBody
	{
		/// <summary>
		/// A property instead of a field; protobuf-net serializes it under tag 1 the same way it
		/// serializes the fields in the other classes.
		/// </summary>
		[ProtoMember(1)]
		public uint GroupId { get; set; }

	}
	//绅士返回数据
	[ProtoContract]
	public class ServerGetDanceGroupMemberInfoRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ErrorID ErrorCode { get; set; }
		[ProtoMember(2)]
		public ulong playerId;
		[ProtoMember(3)]
		public int level;
		[ProtoMember(4)]
		public int activityBoom;
		[ProtoMember(5)]
		public int status;
		[ProtoMember(6)]
		public int contribution;

		[ProtoMember(7)]
		public EDGJob job;
	}
	#endregion

	#region 舞团
	[ProtoContract]
	public class RenameGuildReq : ProtoBody
	{
		[ProtoMember(1)]
		public uint guild_id;
		[ProtoMember(2)]
		public string name;
	}
	[ProtoContract]
	public class RenameGuildRsp : ProtoBody
	{
		/// <summary>
		/// The whole RenameGuildReq is embedded as a nested message, so guild_id and name come back
		/// together with error_code.
		/// </summary>
		[ProtoMember(1)]
		public RenameGuildReq req;
		[ProtoMember(2)]
		public ErrorID error_code;
	}
	#endregion

	#region 舞团战
	/// <summary>
	/// serverTime travels in the same message as the six phase boundary times, giving the receiver
	/// the sender's clock reading to compare them against.
	/// </summary>
	[ProtoContract]
	public class DanceGroupWarPhaseNtf : ProtoBody
	{
		[ProtoMember(1)]
		public DanceGroupWarPhase phase;
		[ProtoMember(2)]
		public DateTime enrollBeginTime;
		[ProtoMember(3)]
		public DateTime enrollEndTime;
		[ProtoMember(4)]
		public DateTime prepareBeginTime;
		[ProtoMember(5)]
		public DateTime prepareEndTime;
		[ProtoMember(6)]
		public DateTime startBeginTime;
		[ProtoMember(7)]
		public DateTime startEndTime;
		[ProtoMember(8)]
		public DateTime serverTime;
		[ProtoMember(9)]
		public bool enroll;
		[ProtoMember(10)]
		public bool enrollExpired;
		[ProtoMember(11)]
		public EDGJob job;
	}

	[ProtoContract]
	public class DanceGroupWarOpenEnrollUIReq : ProtoBody
	{
		[ProtoMember(1)]
		public int opCode;//0 客户端关闭ui 1 打开ui
	}
	[ProtoContract]
	public class DanceGroupWarOpenEnrollUIRsp : ProtoBody
	{
		[ProtoMember(1)]
		public string advertisementPictureName;
		[ProtoMember(2)]
		public string advertisement;
		[ProtoMember(3)]
		public ErrorID errCode;
	}

	/// <summary>
	/// The request carries no data of its own. When reserved is 0, protobuf-net writes no bytes for
	/// it and the body is empty; the same holds for the other reserved-only requests below.
	/// </summary>
	[ProtoContract]
	public class DanceGroupWarEnrollReq : ProtoBody
	{
		[ProtoMember(1)]
		public int reserved;
	}

	[ProtoContract]
	public class DanceGroupWarEnrollRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ErrorID errCode;
	}
	[ProtoContract]
	public class DanceGroupWarPushPresidentReq : ProtoBody
	{
		[ProtoMember(1)]
		public int reserved;
	}

	[ProtoContract]
	public class DanceGroupWarPushPresidentRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ErrorID errCode;
	}

	/// <summary>
	/// Nested entry of DanceGroupWarParticipateMemberListStateNtf.participateMembers, with one per
	/// member.
	/// </summary>
	[ProtoContract]
	public class ParticipateMemberInfo
	{
		[ProtoMember(1)]
		public PlayerBaseInfo playerInfo;
		[ProtoMember(2)]
		public int prepareContribution;
		[ProtoMember(3)]
		public int totalScore;
		[ProtoMember(4)]
		public bool participate;
		[ProtoMember(5)]
		public int prepareContributionLevel; //0不及格 1 不错 2 好棒 3 超级棒
		[ProtoMember(6)]
		public bool WarAutoApplication;
	}

	[ProtoContract]
	public class DanceGroupWarParticipateMemberListReq : ProtoBody
	{
		[ProtoMember(1)]
		public int opCode;//0 客户端关闭ui 1 打开ui
	}

	[ProtoContract]
	public class DanceGroupWarParticipateMemberListStateNtf : ProtoBody
	{
		[ProtoMember(1)]
		public List<ParticipateMemberInfo> participateMembers = new List<ParticipateMemberInfo>();
		[ProtoMember(2)]
		public int maxParticipateCount;
		[ProtoMember(3)]
		public bool WarAutoEnroll;
	}


	[ProtoContract]
	public class DanceGroupWarOpenPrepareUIReq : ProtoBody
	{
		[ProtoMember(1)]
		public int opCode;//0 客户端关闭ui 1 打开ui
	}

	[ProtoContract]
	public class DanceGroupWarPrepareUIStateNtf : ProtoBody
	{
		[ProtoMember(1)]
		public int curResource;
		[ProtoMember(2)]
		public int maxResource;
		[ProtoMember(3)]
		public int resourceLevel;
		[ProtoMember(4)]
		public int curContribute;
		[ProtoMember(5)]
		public int maxContribute;
		[ProtoMember(6)]
		public int contributeLevel;
		[ProtoMember(7)]
		public ErrorID errCode;
		/// <summary>
		/// resourceList and contributionList are repeated int fields, so their element order
		/// survives the round trip.
		/// </summary>
		[ProtoMember(8)]
		public List<int> resourceList = new List<int>();//创资源的次数
		[ProtoMember(9)]
		public List<int> contributionList = new List<int>();
	}
	[ProtoContract]
	public class DanceGroupWarOpenRewardUIReq : ProtoBody
	{
		[ProtoMember(1)]
		public int reserved;
	}

	/// <summary>
	/// Wraps a single item list. protobuf-net cannot encode a list of lists directly, so
	/// DanceGroupWarOpenRewardUIRsp sends its two-level item groups as List&lt;ItemAddInfoList&gt;.
	/// </summary>
	[ProtoContract]
	public class ItemAddInfoList
	{
		[ProtoMember(1)]
		public List<ItemAddInfo> itemList = new List<ItemAddInfo>();
	}

	[ProtoContract]
	public class DanceGroupWarOpenRewardUIRsp : ProtoBody
	{
		[ProtoMember(1)]
		public List<ItemAddInfoList> dancegGroupReward = new List<ItemAddInfoList>();
		[ProtoMember(2)]
		public List<ItemAddInfoList> items = new List<ItemAddInfoList>();//奖励的物品 同数值持有个人和服务器发送的奖励
		[ProtoMember(3)]
		public int resourceLevel;
		[ProtoMember(4)]
		public int contributeLevel;
	}

	[ProtoContract]
	public class DanceGroupWarMainUIReq : ProtoBody
	{
		[ProtoMember(1)]
		public int opCode; //0 服务器不再推送舞团信息 1 服务器推送舞团信息
	}

	/// <summary>
	/// Echoes opCode from DanceGroupWarMainUIReq alongside the error code.
	/// </summary>
	[ProtoContract]
	public class DanceGroupWarMainUIRsp : ProtoBody
	{
		[ProtoMember(1)]
		public int opCode;
		[ProtoMember(2)]
		public ErrorID errCode; //0 同意  1：没权限  2：舞团不处于准备阶段或舞团礼赞阶段或舞团战阶段
	}

	[ProtoContract]
	public class WarMainUIDGBaseInfo
	{
		[ProtoMember(1)]
		public uint groupId;
		[ProtoMember(2)]
		public string groupName;
		[ProtoMember(3)]
		public int badge;
		[ProtoMember(4)]
		public int score;
		[ProtoMember(5)]
		public int curChallengeTimes;
		[ProtoMember(6)]
		public int totalChallengeTimes;
		[ProtoMember(7)]
		public int resourceLevel;
		[ProtoMember(8)]
		public int maxScore;
		[ProtoMember(9)]
		public int occupiedStageCount;
	}

	[ProtoContract]
	public class StageIconPlayerInfo
	{
		[ProtoMember(1)]
		public PlayerBaseInfo playerInfo;
		[ProtoMember(2)]
		public uint groupId;
		[ProtoMember(3)]
		public string groupName;
		[ProtoMember(4)]
		public int challengeStar;
		[ProtoMember(5)]
		public int challengeMark;

		/// <summary>
		/// challengeTime and chanllengeIdent have no ProtoMember, so a deserialized
		/// StageIconPlayerInfo holds the default DateTime and 0 until they are set locally.
		/// </summary>
		public DateTime challengeTime;

		public uint chanllengeIdent;
	}

	[ProtoContract]
	public class StageIconInfo
	{
		[ProtoMember(1)]
		public int stars;// 排名
		[ProtoMember(2)]
		public int maxStars; //排名之上的成员的星数
		[ProtoMember(3)]
		public string stageName;
		[ProtoMember(4)]
		public string stageResourceName;
		[ProtoMember(5)]
		public int stageType;
		/// <summary>
		/// Nested player snapshots. A null reference is not written, so a stage without a
		/// challenger can leave challengerIconInfo null, and it arrives null.
		/// </summary>
		[ProtoMember(6)]
		public StageIconPlayerInfo occupierIconInfo;
		[ProtoMember(7)]
		public StageIconPlayerInfo challengerIconInfo;
		[ProtoMember(8)]
		public int stageId;
		[ProtoMember(9)]
		public ChallengeState challengeState;
		[ProtoMember(10)]
		public int songId;
		[ProtoMember(11)]
		public int danceMode;
	}

	[ProtoContract]
	public class DanceGroupWarMainUIStateNtf : ProtoBody
	{
		[ProtoMember(1)]
		public List<WarMainUIDGBaseInfo> dgBaseInfos = new List<WarMainUIDGBaseInfo>();
		[ProtoMember(2)]
		public int stars;
		[ProtoMember(3)]
		public int myChallengeTimes;//0 则不能挑战
		[ProtoMember(4)]
		public int myContributeLevel;
		[ProtoMember(5)]
		public int myStageCount;
		[ProtoMember(6)]
		public List<StageIconInfo> stages = new List<StageIconInfo>();//服务器给每个客户端随机生成剧场大小, 剧场一定有一个占领者,但不一定有挑战者, 如果stages里有无占领者
		[ProtoMember(7)]
		public int myTotalChallengeTimes;
	}


	//点击剧场icon
	[ProtoContract]
	public class DanceGroupWarOpenStageInfoUIReq : ProtoBody
	{
		[ProtoMember(1)]
		public int opCode;//0 服务器不再推送剧场详情信息 1 服务器推送剧场详情信息
		//如果剧场处于挑战状态 则1 的时候 则需要额外发送挑战者信息
		[ProtoMember(2)]
		public int stageId;
	}

	//处于挑战过程中的玩家
	[ProtoContract]
	public class FightResultInfo
	{
		[ProtoMember(1)]
		public PlayerBaseInfo playerInfo;

		[ProtoMember(2)]
		public int mark;

		[ProtoMember(3)]
		public int comboNum;
		[ProtoMember(4)]
		public int continuePerfectNum;

		/// <summary>
		/// Keyed by the ERoundRank enum. There is no initializer, so if the sender's dictionary is
		/// null or empty, the receiver gets null.
		/// </summary>
		[ProtoMember(5)]
		public Dictionary<ERoundRank, int> dictRankNum;

		[ProtoMember(6)]
		public EDanceGrade grade;

		[ProtoMember(7)]
		public int stars;

		[ProtoMember(8)]
		public string stageName;

		[ProtoMember(9)]
		public string danceGroupName;

		[ProtoMember(10)]
		public uint groupId;
	}

	//挑战记录
	[ProtoContract]
	public class ChallengeRecord
	{
		[ProtoMember(1)]
		public System.DateTime challengeTime;
		[ProtoMember(2)]
		public FightResultInfo attacker;
		[ProtoMember(3)]
		public FightResultInfo defender;
		/// <summary>
		/// ChallengeRecord.winOrLose is an int, while DanceGroupWarChallengeResultNtf.winOrLose is
		/// a bool, so copying between the two needs an explicit conversion in C#.
		/// </summary>
		[ProtoMember(4)]
		public int winOrLose;

		[ProtoMember(5)]
		public string stageName;

		[ProtoMember(6)]
		public int extraScores;

		/// <summary>
		/// Returns true when roleId equals the attacker's or the defender's playerInfo.id, checking
		/// the attacker first. A null side is skipped, but a non-null side must have playerInfo
		/// set. Example: with attacker id 5 and defender null, IsChallenged(5) is true, and
		/// IsChallenged(7) fails both checks and returns false.
		/// </summary>
		public bool IsChallenged(ulong roleId)
		{
			if (attacker != null && attacker.playerInfo.id == roleId)
			{
				return true;
			}

			if (defender != null && defender.playerInfo.id == roleId)
			{
				return true;
			}

			return false;
		}
	}


#region 剧场详情
	[ProtoContract]
	public class DanceGroupWarStageInfoUIStateNtf : ProtoBody
	{
		/// <summary>
		/// Tagged 11 although declared first. It has no initializer, so an empty occupier list
		/// arrives as null, unlike the initialized collections below it.
		/// </summary>
		[ProtoMember(11)]
		public List<FightResultInfo> occupierInfos;    //占领者的信息

		[ProtoMember(1)]
		public string stageName;
		[ProtoMember(2)]
		public int songId;
		[ProtoMember(3)]
		public float bpm;
		[ProtoMember(4)]
		public int danceMode;
		[ProtoMember(5)]
		public int stageType;
		[ProtoMember(6)]
		public int difficuty;
		[ProtoMember(7)]
		public Dictionary<int, int> starBonuses = new Dictionary<int, int>();
		[ProtoMember(8)]
		public List<ItemAddInfo> rewards = new List<ItemAddInfo>();
		[ProtoMember(9)]
		public List<ChallengeRecord> challengeRecords = new List<ChallengeRecord>();
		[ProtoMember(10)]
		public int stageId;
		/// <summary>
		/// Tag 12 is a list separate from occupierInfos at tag 11. Nothing here enforces that the
		/// two lists have the same length or order.
		/// </summary>
		[ProtoMember(12)]
		public List<PlayerAttrClientNtf> occupierPlayerAttrClientNtfs = new List<PlayerAttrClientNtf>();
	}
	//挑战剧场
	[ProtoContract]
	public class DanceGroupWarChallengeReq : ProtoBody
	{
		[ProtoMember(1)]
		public int stageId;
	}
	[ProtoContract]
	public class DanceGroupWarChallengeRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ErrorID errCode;//0 则正常
		/// <summary>
		/// Along with the error code, the response carries a PlayerBaseInfo and the stageId that
		/// was sent in DanceGroupWarChallengeReq.
		/// </summary>
		[ProtoMember(2)]
		public PlayerBaseInfo playerInfo;
		[ProtoMember(3)]
		public int stageId;
	}
#endregion
	//点击挑战剧场按钮
	[ProtoContract]
	public class DanceGroupWarStartChallengeReq : ProtoBody
	{
		[ProtoMember(1)]
		public ulong roleId;
		[ProtoMember(2)]
		public int StageId;
		[ProtoMember(3)]
		public int reserved;
	}

	[ProtoContract]
	public class DanceGroupWarStartChallengeRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ErrorID errCode;
	}

	//排行榜
	[ProtoContract]
	public class DanceGroupWarOpenRankingListUIReq : ProtoBody
	{
		[ProtoMember(1)]
		public int opCode;//0 服务器不再推送排行榜信息 1 服务器推送排行榜信息
	}

	[ProtoContract]
	public class DanceGroupWarGroupRankingInfo
	{
		[ProtoMember(1)]
		public uint groupId;
		[ProtoMember(2)]
		public string groupName;
		[ProtoMember(3)]
		public string presidentName;
		[ProtoMember(4)]
		public int scores;
		[ProtoMember(5)]
		public int stages;
		[ProtoMember(6)]
		public int totalResource;
		[ProtoMember(7)]
		public int honourBonus;//每小时增加
		[ProtoMember(8)]
		public int badge;

		[ProtoMember(9)]
		public int totalHonour;
		/// <summary>
		/// roleNumber, presidentVipLevel, presidentLevel and rank have no ProtoMember. Only the
		/// nine tagged fields cross the wire, and these four arrive as 0.
		/// </summary>
		public int roleNumber;
		public int presidentVipLevel;
		public int presidentLevel;
		public int rank;
	}
	[ProtoContract]
	public class DanceGroupWarRankingListUIStateNtf : ProtoBody
	{
		[ProtoMember(1)]
		public List<ChallengeRecord> challengeRecords = new List<ChallengeRecord>();

		[ProtoMember(2)]
		public List<DanceGroupWarGroupRankingInfo> groupRankingList = new List<DanceGroupWarGroupRankingInfo>();
	}

	//准备阶段设置每个人参战信息添加 删除 需要考虑 剧场上限 
	[ProtoContract]
	public class DanceGroupWarEditParticipateMemberReq : ProtoBody
	{
		[ProtoMember(1)]
		public ulong roleId;
		[ProtoMember(2)]
		public bool participate;
	}
	/// <summary>
	/// Echoes roleId and participate from DanceGroupWarEditParticipateMemberReq, so the reply
	/// states which member and which change the error code refers to.
	/// </summary>
	[ProtoContract]
	public class DanceGroupWarEditParticipateMemberRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ulong roleId;
		[ProtoMember(2)]
		public bool participate;
		[ProtoMember(3)]
		public ErrorID errCode;//如果为0 则正常  
	}

	//进入剧场
	[ProtoContract]
	public class DanceGroupWarPlayerEnterStageReq : ProtoBody
	{
		[ProtoMember(1)]
		public ulong roleId;
		[ProtoMember(2)]
		public int StageId;
		/// <summary>
		/// A field of the same name sits next to StageId in DanceGroupWarStageEndNtf,
		/// DanceGroupWarScoreNtf and DanceGroupWarReportRoundInfoNtf, and StageIconPlayerInfo also
		/// holds one, though it does not send it.
		/// </summary>
		[ProtoMember(3)]
		public uint chanllengeIdent;
	}

	[ProtoContract]
	public class DanceGroupWarPlayerEnterStageRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ulong roleId;
		[ProtoMember(2)]
		public ErrorID errorCode;
	}

	[ProtoContract]
	public class DanceGroupWarStageEndNtf : ProtoBody
	{
		[ProtoMember(1)]
		public int StageId;

		[ProtoMember(2)]
		public uint chanllengeIdent;

		/// <summary>
		/// Role ids as a repeated field. It is initialized, so an empty list arrives as an empty
		/// list rather than null.
		/// </summary>
		[ProtoMember(3)]
		public List<ulong> playerList = new List<ulong>(); 
	} 

	//结算的时候做一些插入数据的操作
	[ProtoContract]
	public class DanceGroupWarScoreNtf : ProtoBody
	{
		[ProtoMember(1)]
		public int StageId;

		/// <summary>
		/// The EndStageNtf result is embedded as a nested message and is tied to its stage and
		/// challenge by StageId and chanllengeIdent.
		/// </summary>
		[ProtoMember(2)]
		public EndStageNtf stageInfo;

		[ProtoMember(3)]
		public uint chanllengeIdent;
	}

	//挑战结算
	[ProtoContract]
	public class DanceGroupWarChallengeResultNtf : ProtoBody
	{
		[ProtoMember(1)]
		public ulong playerid;

		[ProtoMember(2)]
		public EndStageNtf stageInfo;

		[ProtoMember(3)]
		public bool winOrLose;

		[ProtoMember(4)]
		public bool isOccupy;

		[ProtoMember(5)]
		public int starCount;

		[ProtoMember(6)]
		public int guildStarCount;

		[ProtoMember(7)]
		public int currentTimes;

		[ProtoMember(8)]
		public int StageId;
	}

	[ProtoContract]
	public class DanceGroupWarReportRoundInfoNtf : ProtoBody
	{
		[ProtoMember(1)]
		public uint chanllengeIdent;
		[ProtoMember(2)]
		public int StageId;
		/// <summary>
		/// Wraps a ReportRoundInfoReq as a nested message under the member name reoundInfo,
		/// together with the role and the challenge it belongs to.
		/// </summary>
		[ProtoMember(3)]
		public ReportRoundInfoReq reoundInfo;
		[ProtoMember(4)]
		public ulong roleId;
	}
#endregion

	#region Protocol(Duplicate)
	[ProtoContract]
	public class DanceSceneMutableInfo
	{
		[ProtoMember(1)]
		public EDanceMode mode;
		[ProtoMember(2)]
		public EDifficulty difficulty;
		[ProtoMember(3)]
		public EPlayWay playWay;
		[ProtoMember(4)]
		public int musicId;
		[ProtoMember(5)]
		public int backgroundId;
		[ProtoMember(6)]
		public string playCheckCode;
		[ProtoMember(7)]
		public EDanceTeamMode team_mode;
	}

	/// <summary>
	/// Extends SceneBriefInfoNtf. In protobuf-net a derived type's members are encoded in their own
	/// nested field set, so tags 1 and 2 here do not collide with the base type's tags.
	/// </summary>
	[ProtoContract]
	public class DanceSceneBriefInfoNtf : SceneBriefInfoNtf
	{
		/// <summary>
		/// Initialized inline, so when the field is absent from the wire, the receiver keeps a
		/// DanceSceneMutableInfo with default values rather than null.
		/// </summary>
		[ProtoMember(1)]
		public DanceSceneMutableInfo info = new DanceSceneMutableInfo();
		[ProtoMember(2)]
		public Dictionary<int, EPositionState> dictPositionState = new Dictionary<int, EPositionState>(); // 给客户端使用
	}

	/// <summary>
	/// Adds only the int position on top of the members of ScenePlayerDetailInfo.
	/// </summary>
	[ProtoContract]
	public class DanceScenePlayerDetailInfo : ScenePlayerDetailInfo
	{
		[ProtoMember(1)]
		public int position;
	}
	#endregion
}
