/// <summary>
/// Names of the game's events, each spelt as itself, so that a name read from here and the same name
/// written as a string are one event. EventL2UType, EventU2U, L2UGameEvent, U2UGameEvent and
/// EventManager.EventName are this list under the names their callers use.
/// </summary>
public class EventNameDefine
{
    /// <summary>
    /// Names with the L2U_ prefix are the kind passed to EventManager's L2U listener and broadcast
    /// calls, as FriendLogic and FriendControl do. A name written here and the same text written as
    /// a string literal elsewhere reach one event, so the value has to stay equal to what every
    /// caller passes, letter for letter.
    /// </summary>
    public const string L2U_DanceGroup_ApplyJoinRsp = "L2U_DanceGroup_ApplyJoinRsp";
    public const string L2U_DanceGroup_ApproveJoinApplyRsp = "L2U_DanceGroup_ApproveJoinApplyRsp";
    public const string L2U_DanceGroup_CancelApplyJoinRsp = "L2U_DanceGroup_CancelApplyJoinRsp";
    public const string L2U_DanceGroup_DanceGroupDismissedNtf = "L2U_DanceGroup_DanceGroupDismissedNtf";
    public const string L2U_DanceGroup_DismissDanceGroupCountDownNtf = "L2U_DanceGroup_DismissDanceGroupCountDownNtf";
    public const string L2U_DanceGroup_DoodleActivityDoodleRsp = "L2U_DanceGroup_DoodleActivityDoodleRsp";
    public const string L2U_DanceGroup_DrawActivityBoomRewardRsp = "L2U_DanceGroup_DrawActivityBoomRewardRsp";
    public const string L2U_DanceGroup_DrawActivityMissionRewardRsp = "L2U_DanceGroup_DrawActivityMissionRewardRsp";
    public const string L2U_DanceGroup_EditAnnouncementRsp = "L2U_DanceGroup_EditAnnouncementRsp";
    public const string L2U_DanceGroup_EditSummaryRsp = "L2U_DanceGroup_EditSummaryRsp";
    public const string L2U_DanceGroup_GetActivityBoomInfoRsp = "L2U_DanceGroup_GetActivityBoomInfoRsp";
    public const string L2U_DanceGroup_GetActivityDoodleInfoRsp = "L2U_DanceGroup_GetActivityDoodleInfoRsp";
    public const string L2U_DanceGroup_GetActivityInfoRsp = "L2U_DanceGroup_GetActivityInfoRsp";
    public const string L2U_DanceGroup_GetActivityMissionInfoRsp = "L2U_DanceGroup_GetActivityMissionInfoRsp";
    public const string L2U_DanceGroup_GetActivitySignInInfoRsp = "L2U_DanceGroup_GetActivitySignInInfoRsp";
    public const string L2U_DanceGroup_GetAppliedListRsp = "L2U_DanceGroup_GetAppliedListRsp";
    public const string L2U_DanceGroup_GetGroupListPagingInfoRsp = "L2U_DanceGroup_GetGroupListPagingInfoRsp";
    public const string L2U_DanceGroup_GetJoinApplicantListRsp = "L2U_DanceGroup_GetJoinApplicantListRsp";
    public const string L2U_DanceGroup_GetRoleMemberPagingInfoRsp = "L2U_DanceGroup_GetRoleMemberPagingInfoRsp";
    public const string L2U_DanceGroup_GetStoreInfoRsp = "L2U_DanceGroup_GetStoreInfoRsp";
    public const string L2U_DanceGroup_MemberAuthorityChangedNtf = "L2U_DanceGroup_MemberAuthorityChangedNtf";
    /// <summary>
    /// The whole list is kept in ordinal order of the strings, groups included, so a new name goes
    /// in at its place by letter.
    /// </summary>
    public const string L2U_DanceGroup_MyDanceGroupRedPointRefresh = "L2U_DanceGroup_MyDanceGroupRedPointRefresh";
    public const string L2U_DanceGroup_PlayerCancelDismissDanceGroupRsp = "L2U_DanceGroup_PlayerCancelDismissDanceGroupRsp";
    public const string L2U_DanceGroup_PlayerChangeDGBadgeRsp = "L2U_DanceGroup_PlayerChangeDGBadgeRsp";
    public const string L2U_DanceGroup_PlayerChangeMemberJobRsp = "L2U_DanceGroup_PlayerChangeMemberJobRsp";
    public const string L2U_DanceGroup_PlayerCreateDanceGroupRsp = "L2U_DanceGroup_PlayerCreateDanceGroupRsp";
    public const string L2U_DanceGroup_PlayerDismissDanceGroupRsp = "L2U_DanceGroup_PlayerDismissDanceGroupRsp";
    public const string L2U_DanceGroup_PlayerDonateDGEtiquetteRsp = "L2U_DanceGroup_PlayerDonateDGEtiquetteRsp";
    public const string L2U_DanceGroup_PlayerDonateDGResourceRsp = "L2U_DanceGroup_PlayerDonateDGResourceRsp";
    public const string L2U_DanceGroup_PlayerGetRecordListRsp = "L2U_DanceGroup_PlayerGetRecordListRsp";
    /// <summary>
    /// This Ntf and the Rsp on the next line are two separate events that differ only in their
    /// ending, so a listener for one never receives the other.
    /// </summary>
    public const string L2U_DanceGroup_PlayerKickMemberNtf = "L2U_DanceGroup_PlayerKickMemberNtf";
    public const string L2U_DanceGroup_PlayerKickMemberRsp = "L2U_DanceGroup_PlayerKickMemberRsp";
    public const string L2U_DanceGroup_PlayerLeaveRsp = "L2U_DanceGroup_PlayerLeaveRsp";
    public const string L2U_DanceGroup_PlayerRenameJobNameRsp = "L2U_DanceGroup_PlayerRenameJobNameRsp";
    /// <summary>
    /// This and the ApplyNtf name below are separate events, even though one string begins with the
    /// other.
    /// </summary>
    public const string L2U_DanceGroup_RejectJoinDanceGroup = "L2U_DanceGroup_RejectJoinDanceGroup";
    public const string L2U_DanceGroup_RejectJoinDanceGroupApplyNtf = "L2U_DanceGroup_RejectJoinDanceGroupApplyNtf";
    public const string L2U_DanceGroup_RoleMemberChangeNtf = "L2U_DanceGroup_RoleMemberChangeNtf";
    public const string L2U_DanceGroup_SignInActivityRsp = "L2U_DanceGroup_SignInActivityRsp";
    public const string L2U_DanceGroup_SubmitStorePurchaseRsp = "L2U_DanceGroup_SubmitStorePurchaseRsp";
    public const string L2U_DanceGroup_UpdateDanceGroupInfoNtf = "L2U_DanceGroup_UpdateDanceGroupInfoNtf";
    /// <summary>
    /// FriendLogic broadcasts this with the role id as its only argument, both when a friend's info
    /// changes and when a remark name is changed, and FriendControl listens for the same text
    /// written as a literal.
    /// </summary>
    public const string L2U_Friend_FriendInfoChangeNtf = "L2U_Friend_FriendInfoChangeNtf";
    /// <summary>
    /// FriendLogic broadcasts this, with the GetFriendListRsp as its argument, only after it has
    /// rebuilt its friend dictionary, so listeners already read the new list.
    /// </summary>
    public const string L2U_Friend_GetFriendListRsp = "L2U_Friend_GetFriendListRsp";
    /// <summary>
    /// The GuildBoss and System names follow the same L2U pattern of prefix, group and event.
    /// </summary>
    public const string L2U_GuildBoss_PlayerBuyFightTimesRsp = "L2U_GuildBoss_PlayerBuyFightTimesRsp";
    public const string L2U_GuildBoss_PlayerOpenBossStageUiRsp = "L2U_GuildBoss_PlayerOpenBossStageUiRsp";
    public const string L2U_GuildBoss_PlayerOpenMapBloodRsp = "L2U_GuildBoss_PlayerOpenMapBloodRsp";
    public const string L2U_GuildBoss_PlayerOpenRewardUiRsp = "L2U_GuildBoss_PlayerOpenRewardUiRsp";
    public const string L2U_System_PlayerExpandStaticDataNtf = "L2U_System_PlayerExpandStaticDataNtf";
    /// <summary>
    /// The U2U_ names are spelt exactly as their callers pass them, including forms such as Activty
    /// and Enveope below, and a name only matches when broadcaster and listener write the same
    /// text.
    /// </summary>
    public const string U2U_Chat_HandleRedEnvelope = "U2U_Chat_HandleRedEnvelope";
    public const string U2U_DanceGroup_OpenDonateAfterActivtyBox = "U2U_DanceGroup_OpenDonateAfterActivtyBox";
    public const string U2U_DanceGroup_OpenGBBoxAfterActivityBox = "U2U_DanceGroup_OpenGBBoxAfterActivityBox";
    /// <summary>
    /// U2U_GuildBoss_ sorts before U2U_Guild_ because 'B' comes before '_' in ordinal order.
    /// </summary>
    public const string U2U_GuildBoss_OpenGBUI = "U2U_GuildBoss_OpenGBUI";
    public const string U2U_Guild_OnShowEnveopeView = "U2U_Guild_OnShowEnveopeView";
}
