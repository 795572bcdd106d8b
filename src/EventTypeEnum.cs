/// <summary>
/// Names of the party's logic-to-UI events; the event name is the member's name (ToString()).
/// </summary>
public enum EventTypeEnum
{
    Party_RoomCountDownTimeChange,
    Party_FoodMountChange,
    Party_BarbecueConventionStart,
    Party_FireworkStart,
    Party_IsOponFireworksChange,
    Party_TotalCurrencyCostChange,
    Party_RoomLevelChange,
    Party_RoomActivityChange,
    Party_FacilitiesActivityChange,
    Party_RefreshAchievementQuest,
    Party_JoinPartyLobby,
    Party_ClickNpc,
    Party_PartyThemeListNtf,
    Party_Start,
    Party_Cancel,
    Party_InterativeOtherPos,
    Party_StarBeachStateNtf,
    Party_SceneEntitiesSpawnNtf,
    Party_SceneRemoveEntityNtf,
    Party_PartySceneActivityRankListRsp,
    Party_CommonCloseNtf,
    Party_PartyTotalActivityChangedNtf,
}
