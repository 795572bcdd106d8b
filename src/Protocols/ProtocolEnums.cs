using System;

namespace Protocols
{
    /// <summary>
    /// The systems the server can switch on or off (SystemOnOffData.IsOn).
    /// </summary>
    public enum SystemOnOffType
    {
        PlayerBehaviour,
        Vip,
        MoMoVip,
        MonthCard,
        Share,
        GiftCode,
        Email,
        Manual,
        StarDance,
        DailyActivity,
        SevenDayCrazy,
        WeddingRedEnvelope,
        Ceremony,
        Build,
        Exihibition,
        Drama,
        DramaStrength,
        DramaPrestige,
        GuildBattle,
        GuildBoss,
        GuildDonateRes,
        GuildDonateEtiquette,
        GuildMall,
        GuildSign,
        GuildMission,
        GuildActivty,
        GuildDoodle,
        GuildTask,
        GuildRedEnvelopes,
    }

    /// <summary>
    /// The rank lists (GetRankListReq.type); the dance group lists come last, from DANCE_GROUP_MIN on.
    /// </summary>
    public enum RANK_TYPE
    {
        EXP,
        POPULARITY,
        CONSUME,
        HORN,
        ENVELOPE,
        Gorgeous,
        SocialExp,
        COUPLE,
        CoupleBlessingValue,
        WeddingCeremonyBlessingValue,
        CONTRIBUTE,
        DANCE_GROUP_MIN,
    }

    /// <summary>
    /// The period a rank list covers (GetRankListReq.period).
    /// </summary>
    public enum RANK_PERIOD_TYPE
    {
        TOTAL,
        RPT_DAILY,
        CURRWEEK,
        LASTWEEK,
    }

    /// <summary>
    /// The time boundary a PlayerOnCrossTimeNtf reports crossing.
    /// </summary>
    public enum TIME_TYPE
    {
        DAY,
        WEEK,
        MONTH,
    }

    /// <summary>
    /// The teams of a team dance room; Count is the end mark, not a team.
    /// </summary>
    public enum TeamId
    {
        None,
        Team1,
        Team2,
        Count,
    }

    /// <summary>
    /// A player's state in a dance room (ScenePlayerDetailInfo.state), with the values of
    /// EDanceScenePlayerState.
    /// </summary>
    public enum ESceneState
    {
        ESS_IDLE = EDanceScenePlayerState.Wait,
        ESS_UNDERWAY = EDanceScenePlayerState.Equip,
        ESS_READY = EDanceScenePlayerState.Ready,
        ESS_MATCHING = EDanceScenePlayerState.Busy,
    }

    /// <summary>
    /// The status a player asks to join a party room in: the party's player status it joins as.
    /// </summary>
    public enum PartySceneStatus
    {
        Guest = EPartyScenePlayerStatus.Guest,
        Spectator = EPartyScenePlayerStatus.Audiance,
    }

    /// <summary>
    /// The parts of a party room whose state the server sends (PartyStateNtfBase).
    /// </summary>
    public enum PartyComponentType
    {
        Common,
        Activity,
        PartyBarbecue,
        PartyBarbecueConvention,
        Fireworks,
        StarBeach,
    }

    /// <summary>
    /// What a guild boss report (BossReport) tells of.
    /// </summary>
    public enum ReportType
    {
        FirstFight,
        Damage,
        KillBoss,
        OpenNewStage,
        PassAllStage,
    }

    /// <summary>
    /// Which boss a guild boss select request picks.
    /// </summary>
    public enum SelectBossActor
    {
        All,
        Egg,
        Mod,
    }

    /// <summary>
    /// Whether the shopping street reward has been claimed.
    /// </summary>
    public enum ShoppingStreetStatus
    {
        Unclaimed,
        Claimed,
    }

    /// <summary>
    /// The kind of red envelope sent in a wedding scene.
    /// </summary>
    public enum WedingEnvelopeType
    {
        Normal,
        Lucky,
    }

    /// <summary>
    /// The index of a drama stage's star sprite: not reached, reached.
    /// </summary>
    public enum StarType
    {
        ST_EMPTY,
        ST_COMPLETE,
    }

    /// <summary>
    /// The state of a reward (CampData.RewardStates).
    /// </summary>
    public enum ERewardState
    {
        Unreached,
        Unclaimed,
        Claimed,
    }

    /// <summary>
    /// The kind of stage an EndStageNtf closes.
    /// </summary>
    public enum eStageKind
    {
        StageKindNormal,
        StageKindGroupWar,
    }

    /// <summary>
    /// The names some callers give the activity states of ACTIVITY_STATUS_TYPE.
    /// </summary>
    public static class ActivityStatus
    {
        public const ACTIVITY_STATUS_TYPE InValid = ACTIVITY_STATUS_TYPE.DELETED;
        public const ACTIVITY_STATUS_TYPE ASTATUS_OVER = ACTIVITY_STATUS_TYPE.CLOSED;
    }

    /// <summary>
    /// The quest lines a quest template belongs to (template Catalog).
    /// </summary>
    public enum QuestCatalogues
    {
        MainLine,
        BranchLine,
        Daily,
        Guild,
        Activity,
        Lover,
    }

    /// <summary>
    /// A quest's status (QuestInfo.Status): done, then handed in.
    /// </summary>
    public enum EQuestStatus
    {
        None,
        Finish,
        COMMIT,
    }

    /// <summary>
    /// The names some callers give scene types: those of ESceneTypeDef, and the world as a
    /// player location.
    /// </summary>
    public static class ESceneType
    {
        public const ESceneTypeDef DanceRoom = ESceneTypeDef.DanceScene;
        public const ESceneTypeDef PartyRoom = ESceneTypeDef.PartyScene;
        public const ESceneTypeDef Party_Scene = ESceneTypeDef.PartyScene;
        public const ESceneTypeDef Party_Lobby = ESceneTypeDef.PartyLobby;
        public const EPlayerLocation SG_WorldSceneType = EPlayerLocation.WORLD;
    }

    /// <summary>
    /// The behaviours PlayerBehaviourReportReq reports by name (most callers write the number
    /// itself, 1 to 92); the names below continue after those numbers.
    /// </summary>
    public enum EPlayerBehaviourID
    {
        BID_START_GAME_FAIL = 93,
        CreateRoom,
        OpenRoomBeforCreateScene,
        SetRoomInfo,
        EBI_CheckMusicSelect,
        ClothSaveSuccess,
        MusicAndRoleTypeFromDefult,
        StartDanceMatch,
        ClickSignInBtn,
        ClickCloseSignInBtn,
        BT_Enough_Gift_20,
        BT_Enough_Gift_50,
        BT_Enough_Gift_80,
        BT_Enough_Gift_20_Get,
        BT_Enough_Gift_50_Get,
        BT_Enough_Gift_80_Get,
    }

    // The names other callers give EPlayerBehaviourID.

    public static class PlayerBehaviourId
    {
        public const EPlayerBehaviourID CreateRoom = EPlayerBehaviourID.CreateRoom;
        public const EPlayerBehaviourID OpenRoomBeforCreateScene = EPlayerBehaviourID.OpenRoomBeforCreateScene;
        public const EPlayerBehaviourID SetRoomInfo = EPlayerBehaviourID.SetRoomInfo;
    }

    public static class EBehaviourID
    {
        public const EPlayerBehaviourID EBI_CheckMusicSelect = EPlayerBehaviourID.EBI_CheckMusicSelect;
    }

    public static class PlayerBehaviourType
    {
        public const EPlayerBehaviourID ClothSaveSuccess = EPlayerBehaviourID.ClothSaveSuccess;
    }

    public static class EBehavious
    {
        public const EPlayerBehaviourID MusicAndRoleTypeFromDefult = EPlayerBehaviourID.MusicAndRoleTypeFromDefult;
        public const EPlayerBehaviourID StartDanceMatch = EPlayerBehaviourID.StartDanceMatch;
    }

    public static class BehaviourDicKeyDefine
    {
        public const EPlayerBehaviourID ClickSignInBtn = EPlayerBehaviourID.ClickSignInBtn;
        public const EPlayerBehaviourID ClickCloseSignInBtn = EPlayerBehaviourID.ClickCloseSignInBtn;
    }

    /// <summary>
    /// The opCode of the dance group war main UI request: 0 the client closed the UI, 1 opened it.
    /// </summary>
    public static class MainUIOpCode
    {
        public const int CLOSE = 0;
        public const int OPEN = 1;
    }

    /// <summary>
    /// The opCode of the dance group war ranking list request: 0 stop pushing the list, 1 push it.
    /// </summary>
    public static class RankListUIOpCode
    {
        public const int CLOSE = 0;
        public const int OPEN = 1;
    }

    /// <summary>
    /// The name MyGuildInfoView gives DanceGroupWarSettingType's automatic entry setting.
    /// </summary>
    public static class EDanceGroupWarSettingType
    {
        public const DanceGroupWarSettingType Auto = DanceGroupWarSettingType.WarAutoApplication;
    }
}
