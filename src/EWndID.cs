/// <summary>
/// Window ids take values in declared order from None 0 to UI_SelectServer 20. UI_SignIn is set to
/// 22, which leaves 21 unnamed, and later ids count on from there, so UI_SummarizeManual is 60. All
/// five names with value zero share one value. A switch therefore cannot list two of them as
/// separate cases, and ToString on zero may return any one of those names.
/// </summary>
public enum EWndID
{
    None,
    UI_Login,
    UI_CreateRole,
    UI_AuditionMode,
    UI_World,
    UI_DanceLobby,
    UI_WaitRoom,
    UI_KTVMode,
    UI_BubbleMode,
    UI_Summarize,
    UI_ItemBag,
    UI_GuildLobby,
    UI_MyGuild,
    UI_Quest,
    UI_WeddingHall,
    UI_WeddingRoom,
    UI_FireWorks,
    UI_WeddingStart,
    UI_Friend,
    UI_Mail,
    UI_SelectServer,
    UI_SignIn = 22,
    UI_Rank,
    UI_MomoMall,
    UI_ShoppingCart,
    UI_GameSetting,
    UI_Chest,
    UI_Exchange,
    UI_NoviceTeach,
    UI_ActivityCenter,
    UI_Recharge,
    UI_Roulette,
    UI_ShowBigPhoto,
    UI_ActivityFirstRecharge,
    UI_StarDance,
    UI_BeatupMode,
    UI_DailyActivity,
    UI_SecretZone,
    UI_Puzzle,
    UI_CoupleDate,
    UI_MMVIP,
    UI_GuildBattle,
    UI_MonthCard,
    UI_GuildBoss,
    UI_SummarizeBoss,
    UI_Exhibition,
    UI_Achievement,
    UI_Auction,
    UI_BuildHall,
    UI_Drama,
    UI_DramaQuest,
    UI_SummarizeDrama,
    UI_HockShop,
    UI_LuckyTreasure,
    UI_Manual,
    UI_ClothManager,
    UI_PartyRoom,
    UI_PartySelect,
    UI_PartyHall,
    UI_SummarizeManual,

    /// <summary>
    /// None under the other names some callers give "no window".
    /// </summary>
    UI_None = None,
    UI_NONE = None,
    Null = None,
    INVALID_WND_ID = None
}
