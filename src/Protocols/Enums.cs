/*
 * Numeric enums for the game protocol and two item interfaces. Many enums give one number several
 * names, and others add Max, Count or Begin/End markers around their real members. Every member
 * compares and stores as its number, so equal-valued names cannot be told apart at run time, and
 * renumbering a member changes what an existing value means.
 */
using System;
using ProtoBuf;
using Protocols;

namespace Protocols
{
	public enum EWeddingSceneType
	{
		None = 0,
		Normal = 1
	}

	/// <summary>
	/// Max (5) is one past the last real type, so real types are 1–4; Invalid (0) is also what an
	/// unset field holds.
	/// </summary>
	public enum EQuestType
	{
		Invalid = 0,
		Greeting = 1,
		Dance = 2,
		LoverSuitDance = 3,
		DanceWithLover = 4,
		Max = 5
	}

	/// <summary>
	/// Backed by a byte, so only 0–255 fit. Accepted, declared below, is another name for
	/// InProgress (2), and ToString on 2 may return either name.
	/// </summary>
	public enum AcceptedQuestStatus : byte
	{
		None = 0,
		Acceptable = 1,
		InProgress = 2,
		Completed = 3,
		Submitted = 4,
		// the same values under the names other callers give them
		Accepted = InProgress,
	}

	public enum ESceneTypeDef
	{
		None = 0,
		DanceLobby = 1,
		DanceScene = 2,
		WeddingLobby = 3,
		WeddingScene = 4,
		GroupWarDance = 5,
		GroupWarLobby = 6,
		GuildBossScene = 7,
		DramaStageScene = 8,
		PartyLobby = 9,
		PartyScene = 10,
        ManualScene = 11,
		// the same values under the names other callers give them
		DanceRoom = DanceScene,
		/// <summary>
		/// DanceRoom and DanceWaitingRoom both equal DanceScene (2), so a switch can hold only one
		/// of the three as a case label.
		/// </summary>
		DanceWaitingRoom = DanceScene,
		DramaStage = DramaStageScene,
		GuildBossStage = GuildBossScene,
		ManualStage = ManualScene,
		WeddingLobbyScene = WeddingLobby,
		/// <summary>
		/// WeddingReception equals PartyLobby (9) and WeddingOutdoorChurch equals WeddingScene (4):
		/// a test for PartyLobby also matches every value written as WeddingReception.
		/// </summary>
		WeddingReception = PartyLobby,
		WeddingOutdoorChurch = WeddingScene,
		/// <summary>
		/// Home and BucketPlus need explicit numbers: a bare member here would take the alias above
		/// plus one, i.e. 5, and collide with GroupWarDance. 13 stays unnamed.
		/// </summary>
		Home = 12,
		BucketPlus = 14,
	}

	public enum ELeaveSceneTypeDef
	{
		None = 0,
		Normal = 1,
		Invited = 2,
		Kicked = 3,
		JoinOtherScene = 4,
		LogOut = 5,
		GroupWarChanllengeComplate = 6,
		PlayerLeaveGroupWarStage = 7,
		GuildBossComplate = 8
	}

	public enum EDramaQuestType
	{
		Invalid = 0,
		ItemCollection = 1,
		Dance = 2,
		Friendship = 3,
		MainLineStage = 4,
		Max = 5
	}

	public enum EDramaQuestCatalog
	{
		Invalid = 0,
		Main = 1,
		Daily = 2,
		Max = 3
	}

	public enum EDramaQuestFlag
	{
		Not_Completed = 0,
		Completed = 1,
		Rewarded = 2,
		// the same values under the names other callers give them
		InProgress = Not_Completed,
		/// <summary>
		/// InProgress and UnGet both equal Not_Completed (0), which is also the default, so an
		/// unset field compares equal to all three names.
		/// </summary>
		UnGet = Not_Completed,
	}

	/// <summary>
	/// The numbering has gaps (22–30, 35, 37, 44–45, 47–48, 58–499, 504–599). A value such as 22 is
	/// below Max (601) yet names no member, and ToString on it gives "22".
	/// </summary>
	public enum EPID
	{
		None = 0,
		Y1 = 1,
		Y2 = 2,
		Y3 = 3,
		Y4 = 4,
		Y5 = 5,
		Y6 = 6,
		Y7 = 7,
		Y8 = 8,
		Y9 = 9,
		Y10 = 10,
		Y11 = 11,
		Y12 = 12,
		Y13 = 13,
		Y14 = 14,
		Y15 = 15,
		Y16 = 16,
		Y17 = 17,
		Y18 = 18,
		Y19 = 19,
		Y20 = 20,
		Y21 = 21,
		Y31 = 31,
		Y32 = 32,
		Y33 = 33,
		Y34 = 34,
		Y36 = 36,
		Y38 = 38,
		Y39 = 39,
		Y40 = 40,
		Y41 = 41,
		Y42 = 42,
		Y43 = 43,
		Y46 = 46,
		Y49 = 49,
		Y50 = 50,
		Y51 = 51,
		Y52 = 52,
		Y53 = 53,
		Y54 = 54,
		MOMO = 55,
		Internal = 56,
		YTest = 57,
		NORTHAMERICA = 500,
		INDONESIA = 501,
		INDONESIAUC = 502,
		INDONESIABAIDU = 503,
		VELRETO_INDO = 600,
		Max = 601
	}

	public enum ESex
	{
		None,
		Male,
		Female,
		/// <summary>
		/// Implicit values run None 0, Male 1, Female 2, Max 3. Other, below, also equals 3, so a
		/// test value &lt; Max excludes Other too.
		/// </summary>
		Max,
		// the same values under the names other callers give them
		Null = None,
		MALE = Male,
		SEX_MALE = Male,
		FEMALE = Female,
		SEX_FEMALE = Female,
		ESex_Female = Female,
		Other = Max,
	}

	/// <summary>
	/// Every member has an explicit number, 0–20 without gaps, so reordering the lines would not
	/// renumber anything.
	/// </summary>
	public enum EExpType
	{
		None = 0,
		Quest = 1,
		Dance = 2,
		Hangup = 3,
		VipReward = 4,
		Buff = 5,
		GM = 6,
		Activity = 7,
		SignIn = 8,
		DanceGroup = 9,
		MomoMember = 10,
		WeddingCandy = 11,
		DramaQuest = 12,
		DramaCamp = 13,
		DramaRush = 14,
		DramaStage = 15,
		Manual = 16,
        PartyBarbecue = 17,
        PartyBarbecueConvention = 18,
		PartyFireworks = 19,
        PartyStarBeach = 20,
	}

	public enum EPermissionEnterScene
	{
		None,
		Owner,
		Sysadmin
	}

	public enum EInteractionCmd
	{
		None = 0,
		Seat = 1,
		Emotion = 2,
		Max = 3,
	}

	public enum ERelationType
	{
		None = 0,
		Friend = 1,
		Black = 2,
		Stranger = 3,
	}

	public enum ERankTrend
	{
		UnChanged = 0,
		In = 1,
		Out = 2,
		Up = 3,
		Down = 4
	}

    /// <summary>
    /// Byte-backed; a zeroed value reads as None, and Dismissing (2) is the highest.
    /// </summary>
    public enum DanceGroupStatus : byte
    {
        None = 0,
        Normal = 1,
        Dismissing = 2,
    }

    /// <summary>
    /// Phases run 0–5 in the listed order, so a comparison such as phase &gt;= Start follows that
    /// order.
    /// </summary>
    public enum DanceGroupWarPhase
    {
        UnOpened = 0, // 未开启
        Enroll = 1, // 报名
        Prepare = 2, // 备战，等待鸡蛋战开始
        PrepareFinished = 3,
        Start = 4, // 开始，比舞
        Closed = 5, // 结束，排名
        // the same values under the names other callers give them
        None = UnOpened,
        /// <summary>
        /// None equals UnOpened (0) and Invite equals Enroll (1); a test for None also catches
        /// UnOpened.
        /// </summary>
        Invite = Enroll,
    }

    /// <summary>
    /// WarAutoApplication is 0, so default(DanceGroupWarSettingType) and any unset field read as
    /// that setting.
    /// </summary>
    public enum DanceGroupWarSettingType 
    {
        WarAutoApplication = 0, // 族舞自动入场
        WarAutoEnroll = 1, // 跨服自动报名
    }

	public enum EDRankingType
	{
		Score = 0,
		CumulativeSum = 1,
		CombSum = 2,
		BestAssessment = 3,
		DanceStageScore = 4,
		Max = 5
	}

    /// <summary>
    /// Names are lower case, and ToString returns them as written, e.g. "fire" for 1.
    /// </summary>
    public enum BossEggElement
    {
        None = 0,
        fire = 1,
        metal = 2,
        water = 3,
        wood = 4,
        earth = 5
    }

	public enum EDanceTeamMode
	{
		FREE = 0,
		NORMAL_TEAM = 1,
		LOVER_TEAM = 2,
		// the same values under the names other callers give them
		NONE = FREE,
		NO_TEAM = FREE,
		/// <summary>
		/// NONE, NO_TEAM and SINGLE_TEAM all equal FREE (0), so the enum has only three distinct
		/// values: 0, 1 and 2.
		/// </summary>
		SINGLE_TEAM = FREE,
	}

	public enum ChallengeState
	{
		None = 0,
		Challenging = 1,
		ChallengeSucceeded = 2,
		ChallengeFailed = 3
	}

	public enum EAchievementType
	{
		Invalid = 0,
		DanceDifficulty = 1,
		DanceAudition = 2,
		DanceBubble = 3,
		DanceKaraoke = 4,
		DanceBeatup = 5,
		FriendsNum = 6,
		CurrencyNum = 7,
		DanceMaxScore = 8,
		DanceGradeA = 9,
		DanceGradeS = 10,
		TotalOnline = 11,
		DanceTimes = 12,
		Rank = 13,
		TaskNum = 14,
		DailyTaskNum = 15,
		/// <summary>
		/// ItemUseBegin (16) and ItemUseEnd (20) bracket 17–19, which have no names; casting 18 to
		/// EAchievementType still compiles and runs, and ToString gives "18".
		/// </summary>
		ItemUseBegin = 16,
		ItemUseEnd = 20,
		Level = 21,
		ClothSuit = 22,
		ClothHair = 23,
		DanceNo1 = 24,
		TaskID = 29,
		ConsumeCoin = 33,
		ItemAccessoryFace = 36,
		DanceGroupLevel = 45,
		DanceGroupMission = 46,
		DanceGroupActivityBoom = 47,
		DanceGroupDoodle = 48,
		DanceGroupWarTimes = 49,
		DanceGroupBossTimes = 50,
		DanceGroupStatus = 51,
		DanceGroupContrib = 52,
		DanceGroupRedEnv = 53,
		DanceGroupSign = 54,
		DanceGroupJob = 55,
		DanceGroupEnd = 56,
		PartyItemStoneQuest = 60,
		/// <summary>
		/// PartyItemCollectionBegin (61) and PartyItemCollectionEnd (67) bracket 62–66 the same
		/// way, with no names inside.
		/// </summary>
		PartyItemCollectionBegin = 61,
		PartyItemCollectionEnd = 67,
		CoupleLevel = 76,
		CoupleIntimacy = 77,
		CoupleLoverDay = 78,
		CoupleBlessing = 79,
		CoupleLoveProfess = 80,
		CoupleLoveProfessRefused = 81,
		CoupleMarried = 82,
		CoupleFireworks = 83,
		CoupleParted = 85,
		LoverDateFirstTime = 86,
		LoverDateSameLover = 87,
		LoverDateLoverValue = 88,
        /// <summary>
        /// PartyBegin (91) and PartyEnd (99) bracket 92–98, all unnamed; Max (100) sits just above
        /// PartyEnd.
        /// </summary>
        PartyBegin = 91, // 聚会成就开始
        PartyEnd = 99, // 聚会成就结束
		Max = 100
	}

	public enum GuildBossPhase
	{
		None = 0,
		SelectBoss = 1,
		Scount = 2,
		Start = 3,
		/// <summary>
		/// Result, listed below the alias remark, has its own value 5 and is not a second name for
		/// any phase.
		/// </summary>
		Idle = 4,
		// the same values under the names other callers give them
		Result = 5,
	}

	public enum ERushState
	{
		None = 0,
		Rushing = 1,
		Rewardable = 2
	}

	public enum EBroadcastRange
	{
		None = 0,
		Private = 1,
		Room = 2,
		City = 3,
		GameLine = 4,
		World = 5,
		DanceGroup = 6,
		Max = 7
	}

	public enum EOnlineRewardState
	{
		CanNotGetReward = 0,
		CanGetReward = 1,
		AlreadyGetGetReward = 2
	}

	public enum EPartySceneState
	{
		None = 0,
		Idle = 1,
		InNoPlayerState = 2,
		/// <summary>
		/// CountDownToDestroy is 99, so 3–98 are unused between it and InNoPlayerState.
		/// </summary>
		CountDownToDestroy = 99
	}

	public enum EPartyQuestState
	{
		NotCompleted = 0,
		Completed = 1
	}

	public enum EPartyScenePlayerStatus
	{
		None = 0,
		Host = 1,
		Guest = 2,
		Audiance = 3
	}

	public enum EPartyActivitySrc
	{
		None = 0,
		GM = 1,
		Fireworks = 2,
		Facility = 3,
		Barbecue = 4,
		BarbecueConvention = 5,
	}

	public enum EGameLineState
	{
		None = 0,
		Full = 1,
		Normal = 2,
		Idle = 3
	}

	/// <summary>
	/// Starts at 1: the default 0 names no member, so an unset field prints as "0".
	/// </summary>
	public enum ACTIVITY_ICON_TYPE
	{
		DOUBLE_WEEKEND = 1,
		SEVENDAY_CARNIVAL = 2
	}

	/// <summary>
	/// Byte-backed; UNDEFINED, below, equals DELETED (0), which is also what a zeroed byte holds.
	/// </summary>
	public enum ACTIVITY_STATUS_TYPE : byte
	{
		DELETED = 0,
		UNOPENED = 1,
		OPENING = 2,
		CLOSED = 3,
		// the same values under the names other callers give them
		UNDEFINED = DELETED,
	}

	public enum ACTIVITY_TARGET_STATUS_TYPE : byte
	{
		UNOPENED = 0,
		NOTCOMPLETED = 1,
		COMPLETED = 2,
		/// <summary>
		/// NOT_COMPLETED, below, is a second spelling of NOTCOMPLETED (1); both compile to the same
		/// number.
		/// </summary>
		CLAIMED = 3,
		// the same values under the names other callers give them
		NOT_COMPLETED = NOTCOMPLETED,
	}

	public enum AUCTION_STATE : byte
	{
		UNOPENED = 0,
		OPENING = 1,
		OPENED = 2,
		CLOSING = 3,
		CLOSED = 4
	}

	public enum ActivityGenericType
	{
		Sign = 0,
		CompleteQuest = 1,
		VipDailyReward = 2,
		ShoppingStreatReward = 3,
		DanceGroupDoodle = 4,
		PopularityAdd = 5,
		BlessForCouple = 6
	}

	public enum CommonConst
	{
		/// <summary>
		/// A one-member enum holding -1, below every GateGroupCatagory value (0–9). Using it as an
		/// integer takes a cast such as (int)CommonConst.GateGroupCatagoryInvalidValue.
		/// </summary>
		GateGroupCatagoryInvalidValue = -1
	}

	public enum DANCE_TYPE
	{
		Normal = 0,
		DanceGroupWar = 1,
		DanceGroupBoss = 2,
		DanceDramaStage = 3
	}

	/// <summary>
	/// Backed by short, with values 0–6.
	/// </summary>
	public enum DanceGroupMissionTypes : short
	{
		None = 0,
		DanceGroupQuest = 1,
		DanceGroupDoodle = 2,
		DanceGroupWeeklyHonour = 3,
		DanceGroupWeeklyBoom = 4,
		DanceGroupWeeklyContribution = 5,
		MemberDanceCount = 6
	}

	public enum DeleteEntityReason
	{
		None = 0,
		ForceRemove = 1,
		Max = 2
	}

	public enum DramaRewardState
	{
		NonRewardable = 0,
		Rewardable = 1,
		Rewarded = 2
	}

	public enum EAchievementFlag
	{
		Not_Completed = 0,
		Completed = 1,
		// the same values under the names other callers give them
		DoNotFinished = Not_Completed,
		/// <summary>
		/// DoNotFinished and UnCompleted equal Not_Completed (0), the default.
		/// </summary>
		UnCompleted = Not_Completed,
	}

	public enum EAnswerType
	{
		Agree = 0,
		Refuse = 1,
		Ignore = 2
	}

	public enum EBeatupOpera
	{
		None = 0,
		SingleClick = 1,
		LongPress = 2
	}

	public enum EBubbleOpera
	{
		None = 0,
		SingleHit = 1,
		MultiHit = 2,
		ShortSlip = 3,
		LongSlip = 4,
		LongClickDown = 5
	}

	public enum EChatChannel
	{
		None = 0,
		Private = 1,
		Current = 2,
		City = 3,
		SmallLoudSpeaker = 4,
		BigLoudSpeaker = 5,
		DanceGroup = 6,
		System_News = 7,
		System_Maintenance = 8,
		System_Emergent = 9,
		System_Prompt = 10,
		System_DanceGroup = 11,
		MessageBox = 12,
		XinDongSpeaker = 13,
		GuildWar = 14,
		GuildBoss = 15,
		ColorfulLoudSpeaker = 16,
		/// <summary>
		/// Max (17) is one above ColorfulLoudSpeaker.
		/// </summary>
		Max = 17
	}

	public enum ECoupleExpSourceDef
	{
		UseItem = 0,
		DanceGroup = 1,
		DanceWithCouple = 2,
		CoupleDateInvite = 3,
		CoupleDateBrocast = 4,
		CouplDateDance = 5,
		CouplDateQuest = 6,
		CouplDateGreeting = 7,
		CouplDate = 8,
		CoupleBreakUp = 9,
		CoupleWishStar = 10,
		Dance = 11,
		GM = 12
	}

	public enum ECoupleExtraType
	{
		WishAddIntimacy = 0
	}

	public enum EDGActivityDoodleBrushTypes : byte
	{
		None = 0,
		Pink = 1,
		Green = 2,
		Purple = 3
	}

	public enum EDGActivityTypes : byte
	{
		None = 0,
		SignIn = 1,
		WeeklyBoom = 2,
		Mission = 3,
		Quest = 4,
		Doodle = 5,
		Intro = 6
	}

	public enum EDGJob
	{
		None = 0,
		Leader = 1,
		ViceLeader = 2,
		Manager = 3,
		Elite = 4,
		Member = 5
	}

	public enum EDGJobAuthority
	{
		None = 0,
		CanInvite = 1,
		MangerApply = 2,
		ModifyBadge = 3,
		ModifySummary = 4,
		ModifyAnnouncement = 5,
		KickMember = 6,
		MangerJobName = 7,
		DismissDanceGroup = 8,
		QuitDanceGroup = 9,
		WarEnroll = 10,
		WarParticipate = 11,
		Boss = 12,
		Reanme = 13
	}

	public enum EDGRecordType
	{
		None = 0,
		Create = 1,
		Join = 2,
		Leave = 3,
		KickOutOf = 4,
		SetPosition = 5,
		Donate = 6,
		Consumption = 7,
		SignInStageReward = 8,
		OpenNewBoss = 9,
		KillBoss = 10,
		Exchange = 11
	}

	public enum EDGStatus
	{
		None = 0,
		Tsukkomi = 1,
		Warrior = 2,
		Chivalrous = 3,
		KnightCommander = 4,
		King = 5
	}

	/// <summary>
	/// Grades rise from D (1) to SSS (7), so grade &gt;= EDanceGrade.A matches A, S, SS and SSS.
	/// </summary>
	public enum EDanceGrade
	{
		None = 0,
		D = 1,
		C = 2,
		B = 3,
		A = 4,
		S = 5,
		SS = 6,
		SSS = 7
	}

	public enum EDanceGroupExtraType
	{
		None = 0,
		ShopDiscount = 1,
		KeepDanceGroupPoint = 2,
		DevoteAddition = 3
	}

	public enum EDanceMode
	{
		None = 0,
		Karaoke = 1,
		Audition = 2,
		Bubble = 3,
		Beatup = 4,
		AuditionReverse = 5,
		/// <summary>
		/// Max (6) is one past AuditionReverse, and Random, below, is also 6, so a value of 6
		/// cannot tell Random from the bound.
		/// </summary>
		Max = 6,
		// the same values under the names other callers give them
		Random = Max,
	}

	public enum EDanceSceneListFilterCond
	{
		None = 0,
		State = 1,
		Mode = 2
	}

	public enum EDanceScenePlayerState
	{
		None = 0,
		Wait = 1,
		Equip = 2,
		Ready = 3,
		ToStart = 4,
		Start = 5,
		ToEnd = 6,
		Busy = 7,
		End = 8
	}

	public enum EDanceScenePlayerStatus
	{
		None = 0,
		Host = 1,
		Guest = 2,
		Judge = 3,
		Dancer = 4,
		/// <summary>
		/// SceneMaster, below, is another name for Host (1).
		/// </summary>
		Audiance = 5,
		// the same values under the names other callers give them
		SceneMaster = Host,
	}

	public enum EDanceSceneState
	{
		None = 0,
		Idle = 1,
		Waiting = 2,
		Preparing = 3,
		Playing = 4,
		Ending = 5,
		End = 6,
		CountDownToDestroy = 99,
		Destroy = 100,
		// the same values under the names other callers give them
		DanceScene_Idle = Idle,
		DanceScene_Waiting = Waiting,
		DanceScene_Prepared = Preparing,
		DanceScene_Playing = Playing,
		DanceScene_Payment = Ending,
		/// <summary>
		/// DanceScene_Loading (7) and DanceScene_MVOpening (8) are new values, not aliases; they
		/// fall between End (6) and CountDownToDestroy (99).
		/// </summary>
		DanceScene_Loading = 7,
		DanceScene_MVOpening = 8,
	}

	/// <summary>
	/// Backed by uint, so no member can be negative; [ProtoContract] marks the type for
	/// protobuf-net.
	/// </summary>
	[ProtoContract]
	public enum EDateStatus : uint
	{
		DateStatusInit = 0,
		DateStatusInvited = 1,
		DateStatusBeInvited = 2,
		DateStatusAccepted = 3,
		DateStatusDressUp = 4
	}

	public enum EDeviceOS
	{
		None = 0,
		PC = 1,
		MAC = 2,
		Android = 3,
		IOS = 4,
		WP = 5
	}

	public enum EDifficulty
	{
		None = 0,
		Easy = 1,
		Normal = 2,
		Hard = 3,
		Max = 4
	}

	public enum EDoubleCondType
	{
		None = 0,
		DoubleDate = 1,
		VIP = 2,
		Couple = 3,
		Married = 4,
		DanceGroup = 5
	}

	public enum EExchangeQuestState
	{
		None = 0,
		Unopen = 1,
		Accepted = 2,
		Checked = 3,
		Complated = 4,
		/// <summary>
		/// GOING, below, is another name for Accepted (2).
		/// </summary>
		SendReward = 5,
		// the same values under the names other callers give them
		GOING = Accepted,
	}

	public enum EFilterTag
	{
		None = 0,
		DanceGroupWar = 1,
		NotNotify = 2,
		Max = 3
	}

	public enum EFireWorkLevel
	{
		/// <summary>
		/// Free is 0, so an unset level reads as Free.
		/// </summary>
		Free = 0,
		Normal = 1,
		Advance = 2,
		Max = 3
	}

	public enum EFriendRelationChangeType
	{
		None = 0,
		NormalAdd = 1,
		RemoveFromBlackAdd = 2,
		BeCoupleAdd = 3,
		ActiveRemove = 4,
		OnlinePassiveRemove = 5,
		OfflinePassiveRemove = 6,
		AddBlackRemove = 7,
		BreakRemove = 8,
		FoundImNotInFriendList = 9,
		LoverDateAdd = 10
	}

	public enum EFunctionType
	{
		None = 0,
		SevenDayCrazy = 1
	}

	public enum EIndianaState
	{
		NotCompleted = 0,
		Completed = 1
	}

	public enum EIndianaType
	{
		Invalid = 0,
		OneIndiana = 1,
		TenIndiana = 2
	}

	/// <summary>
	/// Resused is 0, so an unset reason reads as Resused rather than Timeout.
	/// </summary>
	public enum EInviteFailureReason
	{
		Resused = 0,
		Timeout = 1
	}

	public enum EItemAction
	{
		None = 0,
		Add = 1,
		Remove = 2
	}

	/// <summary>
	/// Explicit values 0–69 with no gaps and no aliases.
	/// </summary>
	public enum EItemActionSrc
	{
		None = 0,
		Init = 1,
		Mall = 2,
		Mail = 3,
		Chat = 4,
		Chest = 5,
		GiftPackage = 6,
		Reward = 7,
		Buff = 8,
		GM = 9,
		VIP = 10,
		DanceLoot = 11,
		SignIn = 12,
		Wish = 13,
		Gift = 14,
		Expired = 15,
		UseItem = 16,
		AttrChange = 17,
		Couple = 18,
		DanceGroup = 19,
		Quest = 20,
		ItemExchange = 21,
		SevenDayCrazy = 22,
		SevenDayTarget = 23,
		TotalOnline = 24,
		TotalRechage = 25,
		TotalConsum = 26,
		TotalOnlineGift = 27,
		LevelUpReward = 28,
		FirstChargeReward = 29,
		GiftCodeExchange = 30,
		Roulette = 31,
		Compensate = 32,
		ShoppingStreet = 33,
		RouletteExchange = 34,
		DayRecharge = 35,
		DiscountBuy = 36,
		StarDance = 37,
		DailyActivity = 38,
		SecretZone = 39,
		ScrapeLottery = 40,
		CoupleDate = 41,
		Recharge = 42,
		MomoMember = 43,
		DanceGroupWar = 44,
		MonthCard = 45,
		DiscountGiftPackage = 46,
		SevenDayLogin = 47,
		GuildBoss = 48,
		Auction = 49,
		DarkAuction = 50,
		WeddingCandy = 51,
		DramaQuest = 52,
		DramaCamp = 53,
		DramaRush = 54,
		DramaStage = 55,
		Produce = 56,
		Hock = 57,
		Indiana = 58,
		OnlineReward = 59,
		TradEquipUnlockStyle = 60,
		Manual = 61,
		TradEquipRenickname = 62,
		PartyCreate = 63,
		PartyJoin = 64,
		PartyFacility = 65,
		PartyPickItem = 66,
		PartyBarbecueFoodBuy = 67,
		BigMonthCard = 68,
		ActivateShowOffGroupLevel = 69
	}

	/// <summary>
	/// Byte-backed; Normal (0) has four more names below, and ToString on 0 may return any of the
	/// five.
	/// </summary>
	public enum EItemCatalogues : byte
	{
		Normal = 0,
		Resource = 1,
		// the same values under the names other callers give them
		NormalItem = Normal,
		NORMAL_ITEM = Normal,
		General = Normal,
		GameNormalItem = Normal,
	}

	public enum EItemColumn
	{
		Equipment = 0,
		Props = 1
	}

	public enum EKaraokeOpera
	{
		None = 0,
		SingleDirection = 1,
		DoubleDirection = 2,
		LongSingleDirection = 3,
		LongDoubleDirection = 4
	}

	public enum ELoveDateMode
	{
		Invalid = 0,
		Single = 1,
		Couple = 2
	}

	public enum ELoveDateStatus
	{
		Init = 0,
		/// <summary>
		/// Inviting, listed after the alias remark, is a new value 2, not another name for Init or
		/// Dating.
		/// </summary>
		Dating = 1,
		// the same values under the names other callers give them
		Inviting = 2,
	}

	public enum EMallAction
	{
		None = 0,
		Buy = 1,
		PlayerGive = 2,
		AskFor = 3,
		SystemGive = 4,
		OpenMall = 5,
		CloseMall = 6,
		PutOnGoods = 7,
		PullOffGoods = 8,
		ObtainItem = 9
	}

	public enum EMomoMemberType
	{
		Non = 0,
		Normal = 1,
		Annual = 2,
		Flagship = 3,
		AnnualSVIP = 4
	}

	public enum EMoneyTag
	{
		None = 0,
		Quset = 1,
		Mall = 2,
		Mail = 3,
		GM = 4,
		DanceGroup = 5,
		VIP = 6,
		DanceLoot = 7,
		SignIn = 8,
		ItemExchange = 9,
		SevenDayCrazy = 10,
		SevenDayTarget = 11,
		TotalOnline = 12,
		TotalRechage = 13,
		TotalConsum = 14,
		TotalOnlineGift = 15,
		LevelUpReward = 16,
		FirstChargeReward = 17,
		GiftCodeExchange = 18,
		Roulette = 19,
		Compensate = 20,
		ShoppingStreet = 21,
		RouletteExchange = 22,
		DayRecharge = 23,
		Recharge = 24,
		FirstRechargeReward = 25,
		RechargeActivityReward = 26,
		DiscountBuy = 27,
		StarDance = 28,
		DailyActivity = 29,
		Share = 30,
		Chest = 31,
		GiftPackage = 32,
		SecretZone = 33,
		ScrapeLottery = 34,
		RedEnvelope = 35,
		CoupleDate = 36,
		MomoMember = 37,
		DanceGroupWar = 38,
		MonthCard = 39,
		DiscountGiftPackage = 40,
		SevenDayLogin = 41,
		GuildBoss = 42,
		Auction = 43,
		DarkAuction = 44,
		WeddingRedEnvelope = 45,
		DramaQuest = 46,
		DramaCamp = 47,
		DramaRush = 48,
		DramaStage = 49,
		VipFirstDay = 50,
		VipLevelup = 51,
		CleanLastDay = 52,
		FreshVipFairy = 53,
		OnlineReward = 54,
		Manual = 55,
		BigMonthCard = 56
	}

	public enum EOrderState
	{
		/// <summary>
		/// Created is 0, so an unset order state reads as Created.
		/// </summary>
		Created = 0,
		Paid = 1,
		Distributed = 2,
		Notified = 3,
		Exception = 4
	}

	public enum EPTYPE
	{
		Internal = 0,
		MomoSDK = 1,
		MultiSDK = 2,
		NASDK = 10
	}

	public enum EPayErrCode
	{
		/// <summary>
		/// Success is 0 and every error code is 100 or more, so any nonzero value here is one of
		/// the listed failures or unnamed.
		/// </summary>
		Success = 0,
		App_Trade_NO_Not_Found = 100,
		Invalid_Param = 101,
		Product_ID_Not_Same = 102,
		UID_Not_Same = 103,
		Invalid_Order_State = 104,
		Result_Param_Not_Success = 105
	}

	public enum EPayType
	{
		None = 0,
		CouponOrCurrencyM = 1,
		CurrencyM = 2,
		CurrencyG = 3,
		OnlyCurrencyM = 4,
		PriorBlindCurrencyM = 5
	}

	public enum EPlayWay
	{
		None = 0,
		Normal = 1,
		Love = 2,
		Max = 3
	}

	public enum EPlayerInfoType
	{
		None = 0,
		SystemSetting = 1,
		Attr = 2,
		Buff = 3
	}

	public enum EPlayerMapLocation
	{
		/// <summary>
		/// WORLD is 0, so an unset location reads as WORLD.
		/// </summary>
		WORLD = 0,
		DANCELOBBY = 1,
		DANCEWAITROOM = 2,
		DANCESCENE = 3,
		WEDDINGHALL = 4,
		WEDDINGROOM = 5,
		WEDDINGSCENE = 6,
		NOVICETEACH = 7,
		GBSCENE = 8,
		GUILDBOSSLOBBY = 9,
		GUILDBOSSSTAGE = 10,
		DRAMASTAGE = 11,
		MANUALSCENE = 12,
		PARTYLOBBY = 13,
		PARTYSCENE = 14
	}

	public enum EPlayerSettingType
	{
		None = 0,
		BackgroundMusic = 1,
		GameSound = 2,
		StrangerInvite = 3,
		ApplyForCouple = 4,
		DancePerspective = 5,
		CloseScene = 6,
		ClothSpecialEffects = 7,
		AutoReady = 8,
		MusicVideo = 9
	}

	public enum EPlayerShareType
	{
		None = 0,
		Mall = 1,
		WaitRoom = 2,
		WeddingScene = 3,
		UpGrade = 4,
		Photo = 5,
		Wish = 6,
		Bag = 7,
		DanceEnd = 8,
		WedidngStartScene = 9,
		Rank = 10,
		Party = 11,
		Max = 12
	}

	public enum EPositionState
	{
		None = 0,
		Male = 1,
		Female = 2,
		/// <summary>
		/// Enem, below, equals None (0), so the default reads as either name.
		/// </summary>
		Closed = 3,
		// the same values under the names other callers give them
		Enem = None,
	}

	/// <summary>
	/// internal, so it is visible only inside this assembly; it starts at 1, so 0 names no
	/// condition.
	/// </summary>
	internal enum EQuestCondition
	{
		MaxCombNum = 1,
		PerfectNum = 2,
		MaxPerfectContinueNum = 3,
		Score = 4
	}

	public enum EQuestFlag
	{
		Not_Completed = 0,
		Completed = 1,
		Rewarded = 2
	}

	public enum ERoundRank
	{
		Miss = 0,
		Bad = 1,
		Good = 2,
		Great = 3,
		Perfect = 4,
		/// <summary>
		/// Max (5) is one above Perfect; INVALID, below, equals Miss (0), so a stored 0 is both
		/// Miss and INVALID.
		/// </summary>
		Max = 5,
		// the same values under the names other callers give them
		INVALID = Miss,
	}

	/// <summary>
	/// Values start at 1, so a zero value names no operation.
	/// </summary>
	[ProtoContract]
	public enum EScrapeOp
	{
		SCRAPE_OP_ONE = 1,
		SCRAPE_OP_ALL = 2
	}

	public enum ESearchFriendCondition
	{
		None = 0,
		Name = 1,
		MoMoId = 2
	}

	public enum ETipType
	{
		Announce = 0,
		Tieshi = 1,
		Bubble = 2
	}

	public enum EVipDueTimeState
	{
		None = 0,
		OverDue = 1,
		LessThanOneDay = 2,
		LessThanThreeDay = 3
	}

	public enum EVipRewardType
	{
		EveryDay = 0,
		UpGrade = 1,
		// the same values under the names other callers give them
		Daily = EveryDay,
		/// <summary>
		/// Daily and Day both equal EveryDay (0), the default.
		/// </summary>
		Day = EveryDay,
	}

	public enum EVipSFState
	{
		Add = 0,
		Open = 1,
		Close = 2,
		Remove = 3
	}

	public enum EVipSpecialFairy : byte
	{
		Secretary = 1,
		Cupid = 2,
		DanceGroupStar = 3,
		FuluStar = 4,
		Max = 5,
		// the same values under the names other callers give them
		EVipSpecialFairy_GuildShop = DanceGroupStar,
		/// <summary>
		/// Byte-backed and starting at 1; EVipSpecialFairy_GuildShop and guild_store_discount both
		/// equal DanceGroupStar (3).
		/// </summary>
		guild_store_discount = DanceGroupStar,
	}

	public enum EWeddingScenePlayerState
	{
		None = 0,
		ToStart = 1,
		Start = 2,
		ToEnd = 3,
		End = 4
	}

	public enum EWeddingScenePlayerStatus
	{
		None = 0,
		Host = 1,
		Guest = 2,
		Bride = 3,
		Bridesmaid = 4,
		Groom = 5,
		Groomsman = 6,
		Audiance = 7
	}

	public enum EWeddingSceneState
	{
		None = 0,
		Idle = 1,
		InCeremony = 2,
		CountDownToDestroy = 99
	}

	public enum EnvelopeOpType
	{
		Init = 0,
		Set = 1,
		Del = 2
	}

	public enum EnvelopeType
	{
		Advanced = 0,
		Normal = 1,
		Small = 2,
		/// <summary>
		/// Count (3) equals the number of types before it (0–2); Important, below, equals Advanced
		/// (0).
		/// </summary>
		Count = 3,
		// the same values under the names other callers give them
		Important = Advanced,
	}

	/// <summary>
	/// Backed by short; the numbers come in blocks (1–4, 10–11, 21, 98–99, 101–105, 200–255) with
	/// wide unnamed gaps.
	/// </summary>
	public enum GameResourceTypes : short
	{
		None = 0,
		CurrencyG = 1,
		CurrencyM = 2,
		Coupon = 3,
		VipDiscountLimit = 4,
		RoleExp = 10,
		RoleSocialExp = 11,
		ManualExp = 21,
		CurrencySandBeach = 98,
		LoveValue = 99,
		DanceGroupHonour = 101,
		DanceGroupBoom = 102,
		DanceGroupExploit = 103,
		DanceGroupResource = 104,
		DanceGroupMemberContribution = 105,
		DramaCampFriendShipStart = 200,
		/// <summary>
		/// DramaCampFriendShipStart (200) and DramaCampFriendShipEnd (255) bracket 201–254, which
		/// have no names of their own.
		/// </summary>
		DramaCampFriendShipEnd = 255,
		// the same values under the names other callers give them
		Coin = CurrencyG,
		/// <summary>
		/// Coin equals CurrencyG (1) and Eqp equals DanceGroupResource (104); ToString on those
		/// numbers may return either name.
		/// </summary>
		Eqp = DanceGroupResource,
	}

	public enum GateGroupCatagory
	{
		None = 0,
		World = 1,
		Line = 2,
		Zone = 3,
		City = 4,
		DanceGroup = 5,
		Room = 6,
		WorldMap = 7,
		MessageBox = 8,
		Reserverd6 = 9
	}

	/// <summary>
	/// A minimal item shape: id, count and duration, each a settable int with no range rule of its
	/// own.
	/// </summary>
	public interface ICommonGameItem
	{
		int ItemId { get; set; }

		int ItemCount { get; set; }

		int ItemDuration { get; set; }
	}

	/// <summary>
	/// Pairs male and female item list strings with one RewardItem; SetCommonItem takes no
	/// arguments, so it can work only from the implementer's own state.
	/// </summary>
	public interface ICommonGameItemConfig
	{
		string MaleItemList { get; set; }

		string FemaleItemList { get; set; }

		RewardItem CommonItem { get; set; }

		void SetCommonItem();
	}

}
