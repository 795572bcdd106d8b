/*
 * Binds every network message kind to a ProtoID: a 16-bit wire number, the ProtoBody class its
 * body is read as, and a display name. Each static field's initializer calls the constructor,
 * which adds the instance to a number map and, for a class not yet seen, to a class map. A
 * duplicate number throws during type initialisation. Readers cast a received ushort to ProtoID,
 * or call GetBodyType, to choose the class to deserialize. Senders call GetProtoID(Type) with the
 * body's class. Equality and hashing use the number alone.
 */
using System;
using System.Collections.Generic;

namespace Protocols
{
    /// <summary>
    /// A message id: the ushort on the wire, the ProtoBody class its body is read as, and its name.
    /// Every instance registers itself, so an id read from the wire finds its instance through
    /// the explicit cast from ushort and a body to send finds its id through its class.
    /// </summary>
    public class ProtoID
    {
        // Declared before the ids: static fields start in this order, and each id registers here.
        private static readonly Dictionary<ushort, ProtoID> s_IDMap = new Dictionary<ushort, ProtoID>();
        /// <summary>
        /// Holds one id per body class, so a body can be sent knowing only its class; an entry is
        /// added only by the first id registered with that class.
        /// </summary>
        private static readonly Dictionary<Type, ProtoID> s_BodyTypeMap = new Dictionary<Type, ProtoID>();

        // ---- ids (generated from the names the code uses and the body classes its handlers read) ----
        // ACTIVATED
        public static ProtoID CMD_ACTIVATED_MANUAL_BY_MONEY_RSP = new ProtoID(0x0100, typeof(ActivatedManualByMoneyRsp), "CMD_ACTIVATED_MANUAL_BY_MONEY_RSP", true);

        // ADD
        public static ProtoID CMD_ADD_MANUAL_EXP_BY_MONEY_RSP = new ProtoID(0x0200, typeof(AddManualExpByMoneyRsp), "CMD_ADD_MANUAL_EXP_BY_MONEY_RSP", true);
        /// <summary>
        /// The MANUL spelling in the name and class is used as written. Lookups never read the
        /// name; only Name and ToString do. The name-matched request is at 0x8009.
        /// </summary>
        public static ProtoID CMD_ADD_MANUL_EXP_NTF = new ProtoID(0x0201, typeof(AddManulExpNtf), "CMD_ADD_MANUL_EXP_NTF", true);

        // BUFF
        public static ProtoID CMD_BUFF_PLAYER_ADD_BUFF_NTF = new ProtoID(0x0300, typeof(PlayerAddBuffNtf), "CMD_BUFF_PLAYER_ADD_BUFF_NTF", true);
        /// <summary>
        /// 0x0301 is 769. GetProtoID(typeof(PlayerBuffNtf)) returns this instance.
        /// </summary>
        public static ProtoID CMD_BUFF_PLAYER_BUFF_NTF = new ProtoID(0x0301, typeof(PlayerBuffNtf), "CMD_BUFF_PLAYER_BUFF_NTF", true);
        public static ProtoID CMD_BUFF_PLAYER_REMOVE_BUFF_NTF = new ProtoID(0x0302, typeof(PlayerRemoveBuffNtf), "CMD_BUFF_PLAYER_REMOVE_BUFF_NTF", true);
        /// <summary>
        /// 0x0303 (771) ends BUFF. The find-buff requests and replies are in the high block at
        /// 0x807c-0x807f.
        /// </summary>
        public static ProtoID CMD_BUFF_PLAYER_UPDATE_BUFF_NTF = new ProtoID(0x0303, typeof(PlayerUpdateBuffNtf), "CMD_BUFF_PLAYER_UPDATE_BUFF_NTF", true);

        // BUY
        public static ProtoID CMD_BUY_MANUAL_POINTS_RSP = new ProtoID(0x0400, typeof(BuyManualPointsRsp), "CMD_BUY_MANUAL_POINTS_RSP", true);

        // CAMP
        public static ProtoID CMD_CAMP_UPDATE_NTF = new ProtoID(0x0500, typeof(CampUpdateNtf), "CMD_CAMP_UPDATE_NTF", true);

        // CANCEL
        public static ProtoID CMD_CANCEL_PUBLISH_TASK_RSP = new ProtoID(0x0600, typeof(CancelPublishTaskRsp), "CMD_CANCEL_PUBLISH_TASK_RSP", true);

        // CHAT
        public static ProtoID CMD_CHAT_PLAYER_Ntf = new ProtoID(0x0700, typeof(PlayerChatNtf), "CMD_CHAT_PLAYER_Ntf", true);
        /// <summary>
        /// 0x0701 (1793). PlayerChatReq is registered at 0x8019 (32793).
        /// </summary>
        public static ProtoID CMD_CHAT_PLAYER_RSP = new ProtoID(0x0701, typeof(PlayerChatRsp), "CMD_CHAT_PLAYER_RSP", true);
        public static ProtoID CMD_CHAT_SERVER_TEXT_Ntf = new ProtoID(0x0702, typeof(ServerTextNtf), "CMD_CHAT_SERVER_TEXT_Ntf", true);
        /// <summary>
        /// 0x0703 (1795) ends CHAT. SystemChatReq and SystemChatRsp sit at 0x81dc-0x81dd.
        /// </summary>
        public static ProtoID CMD_CHAT_SYSTEM_Ntf = new ProtoID(0x0703, typeof(SystemChatNtf), "CMD_CHAT_SYSTEM_Ntf", true);

        // COUPLE
        public static ProtoID CMD_COUPLE_PLAYER_ANSWER_APPLYFOR_COUPLE_RSP = new ProtoID(0x0800, typeof(PlayerAnswerApplyForCoupleRsp), "CMD_COUPLE_PLAYER_ANSWER_APPLYFOR_COUPLE_RSP", true);
        public static ProtoID CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_NTF = new ProtoID(0x0801, typeof(PlayerApplyForCoupleNtf), "CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_NTF", true);
        /// <summary>
        /// 0x0802 (2050). The apply request is at 0x8022.
        /// </summary>
        public static ProtoID CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_RSP = new ProtoID(0x0802, typeof(PlayerApplyForCoupleRsp), "CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_RSP", true);
        public static ProtoID CMD_COUPLE_PLAYER_BREAKINGUPMARRY_NTF = new ProtoID(0x0803, typeof(PlayerBreakingUpMarryNtf), "CMD_COUPLE_PLAYER_BREAKINGUPMARRY_NTF", true);
        /// <summary>
        /// PlayerBreakUpMarryNowFailRsp is a different class from PlayerBreakUpMarryFailNowRsp at
        /// 0x814c; each is bound to its own number.
        /// </summary>
        public static ProtoID CMD_COUPLE_PLAYER_BREAKUPMARRYFAILNOW_RSP = new ProtoID(0x0804, typeof(PlayerBreakUpMarryNowFailRsp), "CMD_COUPLE_PLAYER_BREAKUPMARRYFAILNOW_RSP", true);
        public static ProtoID CMD_COUPLE_PLAYER_BREAKUP_COUPLE_NTF = new ProtoID(0x0805, typeof(PlayerBreakUpCoupleNtf), "CMD_COUPLE_PLAYER_BREAKUP_COUPLE_NTF", true);
        /// <summary>
        /// 0x0806 (2054). The breakup request is at 0x8023.
        /// </summary>
        public static ProtoID CMD_COUPLE_PLAYER_BREAKUP_COUPLE_RSP = new ProtoID(0x0806, typeof(PlayerBreakUpCoupleRsp), "CMD_COUPLE_PLAYER_BREAKUP_COUPLE_RSP", true);
        /// <summary>
        /// 0x0807 (2055). The request with the same stem is at 0x8024.
        /// </summary>
        public static ProtoID CMD_COUPLE_PLAYER_GET_COUPLE_INFO_RSP = new ProtoID(0x0807, typeof(PlayerGetCoupleInfoRsp), "CMD_COUPLE_PLAYER_GET_COUPLE_INFO_RSP", true);
        public static ProtoID CMD_COUPLE_PLAYER_GET_COUPLE_MESSAGEINFO_RSP = new ProtoID(0x0808, typeof(PlayerGetCoupleMessageInfoRsp), "CMD_COUPLE_PLAYER_GET_COUPLE_MESSAGEINFO_RSP", true);
        /// <summary>
        /// 0x0809 (2057). PlayerSendCoupleMessageInfoReq is at 0x8026.
        /// </summary>
        public static ProtoID CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_RSP = new ProtoID(0x0809, typeof(PlayerSendCoupleMessageInfoRsp), "CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_RSP", true);
        /// <summary>
        /// The low byte keeps counting in hex, so the entry after 0x0809 is 0x080a (2058), not
        /// 0x0810.
        /// </summary>
        public static ProtoID CMD_COUPLE_PLAYER_UPDATE_COUPLE_INFO_NTF = new ProtoID(0x080a, typeof(PlayerUpdateCoupleInfoNtf), "CMD_COUPLE_PLAYER_UPDATE_COUPLE_INFO_NTF", true);

        // DANCEGROUP
        public static ProtoID CMD_DANCEGROUP_ACTIVITYCONFIG_NTF = new ProtoID(0x0900, typeof(DanceGroupActivityConfigNtf), "CMD_DANCEGROUP_ACTIVITYCONFIG_NTF", true);
        public static ProtoID CMD_DANCEGROUP_APPLYJOINDANCEGROUP_NTF = new ProtoID(0x0901, typeof(PlayerApplyJoinDanceGroupNtf), "CMD_DANCEGROUP_APPLYJOINDANCEGROUP_NTF", true);
        /// <summary>
        /// 0x0902 (2306). PlayerApplyJoinDanceGroupReq is at 0x8027 (32807).
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_APPLYJOINDANCEGROUP_RSP = new ProtoID(0x0902, typeof(PlayerApplyJoinDanceGroupRsp), "CMD_DANCEGROUP_APPLYJOINDANCEGROUP_RSP", true);
        public static ProtoID CMD_DANCEGROUP_APPROVEJOINDANCEGROUPAPPLY_RSP = new ProtoID(0x0903, typeof(ApproveJoinDanceGroupApplyRsp), "CMD_DANCEGROUP_APPROVEJOINDANCEGROUPAPPLY_RSP", true);
        /// <summary>
        /// 0x0904 (2308). The cancel-apply request is at 0x8029.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_CANCELAPPLYJOINDANCEGROUP_RSP = new ProtoID(0x0904, typeof(PlayerCancelApplyJoinDanceGroupRsp), "CMD_DANCEGROUP_CANCELAPPLYJOINDANCEGROUP_RSP", true);
        public static ProtoID CMD_DANCEGROUP_CANCELDISMISSDANCEGROUPCOUNTDOWN_NTF = new ProtoID(0x0905, typeof(CancelDismissDanceGroupCountDownNtf), "CMD_DANCEGROUP_CANCELDISMISSDANCEGROUPCOUNTDOWN_NTF", true);
        /// <summary>
        /// 0x0906 (2310). The cancel-dismiss request is at 0x802a.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_CANCELDISMISSDANCEGROUP_RSP = new ProtoID(0x0906, typeof(PlayerCancelDismissDanceGroupRsp), "CMD_DANCEGROUP_CANCELDISMISSDANCEGROUP_RSP", true);
        public static ProtoID CMD_DANCEGROUP_COMMONCONFIG_NTF = new ProtoID(0x0907, typeof(DanceGroupCommonConfigInfoNtf), "CMD_DANCEGROUP_COMMONCONFIG_NTF", true);
        public static ProtoID CMD_DANCEGROUP_CONFIRMFRIENDJOIN_NTF = new ProtoID(0x0908, typeof(ConfirmFriendJoinDanceGroupInvitingNtf), "CMD_DANCEGROUP_CONFIRMFRIENDJOIN_NTF", true);
        /// <summary>
        /// 0x0909 (2313). ConfirmFriendJoinDanceGroupInvitingReq is at 0x802b.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_CONFIRMFRIENDJOIN_RSP = new ProtoID(0x0909, typeof(ConfirmFriendJoinDanceGroupInvitingRsp), "CMD_DANCEGROUP_CONFIRMFRIENDJOIN_RSP", true);
        /// <summary>
        /// 0x090a (2314). The create request is at 0x802c.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_CREATEDANCEGROUP_RSP = new ProtoID(0x090a, typeof(PlayerCreateDanceGroupRsp), "CMD_DANCEGROUP_CREATEDANCEGROUP_RSP", true);
        /// <summary>
        /// Mixed-case names like this one share the same run. The red-envelope request is
        /// CMD_DANCE_GROUP_CREATE_RED_ENVELOPE_REQ at 0x8053, whose name uses a different spelling
        /// of the group.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_CreateRedEnvelopeRsp = new ProtoID(0x090b, typeof(DanceGroupCreateRedEnvelopeRsp), "CMD_DANCEGROUP_CreateRedEnvelopeRsp", true);
        public static ProtoID CMD_DANCEGROUP_DANCEGROUPDISMISSED_NTF = new ProtoID(0x090c, typeof(DanceGroupDismissedNtf), "CMD_DANCEGROUP_DANCEGROUPDISMISSED_NTF", true);
        public static ProtoID CMD_DANCEGROUP_DISMISSDANCEGROUPCOUNTDOWN_NTF = new ProtoID(0x090d, typeof(DismissDanceGroupCountDownNtf), "CMD_DANCEGROUP_DISMISSDANCEGROUPCOUNTDOWN_NTF", true);
        /// <summary>
        /// 0x090e (2318). PlayerDismissDanceGroupReq is at 0x802d.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_DISMISSDANCEGROUP_RSP = new ProtoID(0x090e, typeof(PlayerDismissDanceGroupRsp), "CMD_DANCEGROUP_DISMISSDANCEGROUP_RSP", true);
        public static ProtoID CMD_DANCEGROUP_DOODLEACTIVITYDOODLE_RSP = new ProtoID(0x090f, typeof(DoodleDGActivityDoodleRsp), "CMD_DANCEGROUP_DOODLEACTIVITYDOODLE_RSP", true);
        /// <summary>
        /// 0x0910 (2320). DrawDGActivityBoomRewardReq is at 0x802f.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_DRAWACTIVITYBOOMREWARD_RSP = new ProtoID(0x0910, typeof(DrawDGActivityBoomRewardRsp), "CMD_DANCEGROUP_DRAWACTIVITYBOOMREWARD_RSP", true);
        public static ProtoID CMD_DANCEGROUP_DRAWACTIVITYDOODLEFINISHREWARD_RSP = new ProtoID(0x0911, typeof(DrawDGActivityDoodleFinishRewardRsp), "CMD_DANCEGROUP_DRAWACTIVITYDOODLEFINISHREWARD_RSP", true);
        /// <summary>
        /// 0x0912 (2322). The mission reward request is at 0x8031.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_DRAWACTIVITYMISSIONREWARD_RSP = new ProtoID(0x0912, typeof(DrawDGActivityMissionRewardRsp), "CMD_DANCEGROUP_DRAWACTIVITYMISSIONREWARD_RSP", true);
        /// <summary>
        /// 0x0913 (2323). Its request is at 0x8054, under the DANCE_GROUP spelling.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_DonateEtiquetteRsp = new ProtoID(0x0913, typeof(DanceGroupDonateEtiquetteRsp), "CMD_DANCEGROUP_DonateEtiquetteRsp", true);
        public static ProtoID CMD_DANCEGROUP_EDITANNOUNCEMENT_RSP = new ProtoID(0x0914, typeof(EditDanceGroupAnnouncementRsp), "CMD_DANCEGROUP_EDITANNOUNCEMENT_RSP", true);
        public static ProtoID CMD_DANCEGROUP_EDITSUMMARY_RSP = new ProtoID(0x0915, typeof(EditDanceGroupSummaryRsp), "CMD_DANCEGROUP_EDITSUMMARY_RSP", true);
        /// <summary>
        /// 0x0916 (2326). EnterRoleDanceGroupReq is at 0x8034.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_ENTERROLEDANCEGROUP_RSP = new ProtoID(0x0916, typeof(EnterRoleDanceGroupRsp), "CMD_DANCEGROUP_ENTERROLEDANCEGROUP_RSP", true);
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYBOOMINFO_RSP = new ProtoID(0x0917, typeof(GetDGActivityBoomInfoRsp), "CMD_DANCEGROUP_GETACTIVITYBOOMINFO_RSP", true);
        /// <summary>
        /// GetDGActivityDoodlenInfoRsp is used as declared. Its request class,
        /// GetDGActivityDoodleInfoReq, is registered at 0x808c as
        /// CMD_GET_DG_ACTIVITY_DOODLE_INFO_REQ.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYDOODLEINFO_RSP = new ProtoID(0x0918, typeof(GetDGActivityDoodlenInfoRsp), "CMD_DANCEGROUP_GETACTIVITYDOODLEINFO_RSP", true);
        /// <summary>
        /// 0x0919 (2329). GetDanceGroupActivityInfoReq is at 0x8036.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYINFO_RSP = new ProtoID(0x0919, typeof(GetDanceGroupActivityInfoRsp), "CMD_DANCEGROUP_GETACTIVITYINFO_RSP", true);
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYMISSIONINFO_RSP = new ProtoID(0x091a, typeof(GetDGActivityMissionInfoRsp), "CMD_DANCEGROUP_GETACTIVITYMISSIONINFO_RSP", true);
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYSIGNININFO_RSP = new ProtoID(0x091b, typeof(GetDGActivitySignInInfoRsp), "CMD_DANCEGROUP_GETACTIVITYSIGNININFO_RSP", true);
        public static ProtoID CMD_DANCEGROUP_GETDANCEGROUPINFOAPPLIEDLIST_RSP = new ProtoID(0x091c, typeof(PlayerGetDanceGroupInfoAppliedListRsp), "CMD_DANCEGROUP_GETDANCEGROUPINFOAPPLIEDLIST_RSP", true);
        /// <summary>
        /// 0x091d (2333). The paging request is at 0x803a.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_GETGROUPLISTPAGINGINFO_RSP = new ProtoID(0x091d, typeof(GetDanceGroupListPagingInfoRsp), "CMD_DANCEGROUP_GETGROUPLISTPAGINGINFO_RSP", true);
        public static ProtoID CMD_DANCEGROUP_GETJOINDANCEGROUPAPPLICANTLIST_RSP = new ProtoID(0x091e, typeof(GetJoinDanceGroupApplicantListRsp), "CMD_DANCEGROUP_GETJOINDANCEGROUPAPPLICANTLIST_RSP", true);
        /// <summary>
        /// 0x091f (2335). GetRoleDanceGroupInfoReq is at 0x803c.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_RSP = new ProtoID(0x091f, typeof(GetRoleDanceGroupInfoRsp), "CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_RSP", true);
        public static ProtoID CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_RSP = new ProtoID(0x0920, typeof(GetRoleDanceGroupMemberPagingInfoRsp), "CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_RSP", true);
        /// <summary>
        /// 0x0921 (2337). The store-info request is at 0x803e.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_GETSTOREINFO_RSP = new ProtoID(0x0921, typeof(GetDanceGroupStoreInfoRsp), "CMD_DANCEGROUP_GETSTOREINFO_RSP", true);
        public static ProtoID CMD_DANCEGROUP_GET_INVITEE_LIST_OF_DGMEMBERS_RSP = new ProtoID(0x0922, typeof(GetInviteeListOfDGMembersRsp), "CMD_DANCEGROUP_GET_INVITEE_LIST_OF_DGMEMBERS_RSP", true);
        /// <summary>
        /// 0x0923 (2339). InviteFriendJoinDanceGroupReq is at 0x8040.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_INVITEFRIENDJOIN_RSP = new ProtoID(0x0923, typeof(InviteFriendJoinDanceGroupRsp), "CMD_DANCEGROUP_INVITEFRIENDJOIN_RSP", true);
        public static ProtoID CMD_DANCEGROUP_MEMBERAUTHORITYCHANGED_NTF = new ProtoID(0x0924, typeof(MemberAuthorityChangedNtf), "CMD_DANCEGROUP_MEMBERAUTHORITYCHANGED_NTF", true);
        /// <summary>
        /// 0x0925 (2341). DanceGroupOpenRedEnvelopeReq is at 0x8057.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_OpenRedEnvelopeRsp = new ProtoID(0x0925, typeof(DanceGroupOpenRedEnvelopeRsp), "CMD_DANCEGROUP_OpenRedEnvelopeRsp", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_CHANGE_DG_BADGE_RSP = new ProtoID(0x0926, typeof(PlayerChangeDGBadgeRsp), "CMD_DANCEGROUP_PLAYER_CHANGE_DG_BADGE_RSP", true);
        /// <summary>
        /// 0x0927 (2343). PlayerChangeMemberJobReq is at 0x8042.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_PLAYER_CHANGE_DG_MEMBER_JOB_RSP = new ProtoID(0x0927, typeof(PlayerChangeMemberJobRsp), "CMD_DANCEGROUP_PLAYER_CHANGE_DG_MEMBER_JOB_RSP", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_DONATE_DG_RES_RSP = new ProtoID(0x0928, typeof(PlayerDonateDGResourceRsp), "CMD_DANCEGROUP_PLAYER_DONATE_DG_RES_RSP", true);
        /// <summary>
        /// 0x0929 (2345). The record-list request is at 0x8044.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_PLAYER_GET_DG_RECORD_LIST_RSP = new ProtoID(0x0929, typeof(PlayerGetDanceGroupRecordListRsp), "CMD_DANCEGROUP_PLAYER_GET_DG_RECORD_LIST_RSP", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_NTF = new ProtoID(0x092a, typeof(PlayerKickDanceGroupMemberNtf), "CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_NTF", true);
        /// <summary>
        /// 0x092b (2347) sits beside the kick notice at 0x092a. Both are read by class, and the
        /// request is at 0x8045.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_RSP = new ProtoID(0x092b, typeof(PlayerKickDanceGroupMemberRsp), "CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_RSP", true);
        /// <summary>
        /// 0x092c (2348). PlayerLeaveDanceGroupReq is at 0x8046.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_PLAYER_LEAVE_DG_RSP = new ProtoID(0x092c, typeof(PlayerLeaveDanceGroupRsp), "CMD_DANCEGROUP_PLAYER_LEAVE_DG_RSP", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_RENAME_DG_JOB_NAME_RSP = new ProtoID(0x092d, typeof(PlayerRenameDGJobNameRsp), "CMD_DANCEGROUP_PLAYER_RENAME_DG_JOB_NAME_RSP", true);
        public static ProtoID CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_NTF = new ProtoID(0x092e, typeof(RejectJoinDanceGroupApplyNtf), "CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_NTF", true);
        /// <summary>
        /// 0x092f (2351). The reject request is at 0x8048.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_RSP = new ProtoID(0x092f, typeof(RejectJoinDanceGroupApplyRsp), "CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_RSP", true);
        public static ProtoID CMD_DANCEGROUP_ROLEMEMBERCHANGE_NTF = new ProtoID(0x0930, typeof(RoleMemberChangedNtf), "CMD_DANCEGROUP_ROLEMEMBERCHANGE_NTF", true);
        /// <summary>
        /// DanceGroupRedEnvelopListNtf is spelled as the class is declared, since typeof needs the
        /// exact class name to compile.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_RedEnvelopeListNtf = new ProtoID(0x0931, typeof(DanceGroupRedEnvelopListNtf), "CMD_DANCEGROUP_RedEnvelopeListNtf", true);
        public static ProtoID CMD_DANCEGROUP_SIGNINACTIVITYSIGNIN_RSP = new ProtoID(0x0932, typeof(SignInDGActivityRsp), "CMD_DANCEGROUP_SIGNINACTIVITYSIGNIN_RSP", true);
        /// <summary>
        /// 0x0933 (2355). SubmitDanceGroupStorePurchaseReq is at 0x804a, the last of the
        /// DANCEGROUP-prefixed requests.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_SUBMITSTOREPURCHASE_RSP = new ProtoID(0x0933, typeof(SubmitDanceGroupStorePurchaseRsp), "CMD_DANCEGROUP_SUBMITSTOREPURCHASE_RSP", true);
        public static ProtoID CMD_DANCEGROUP_UPDATEDANCEGROUPINFO_NTF = new ProtoID(0x0934, typeof(UpdateDanceGroupInfoNtf), "CMD_DANCEGROUP_UPDATEDANCEGROUPINFO_NTF", true);
        public static ProtoID CMD_DANCEGROUP_WAR_CHALLENGE_RESULT_NTF = new ProtoID(0x0935, typeof(DanceGroupWarChallengeResultNtf), "CMD_DANCEGROUP_WAR_CHALLENGE_RESULT_NTF", true);
        /// <summary>
        /// 0x0936 (2358). DanceGroupWarChallengeReq is at 0x8059.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_WarChallengeRsp = new ProtoID(0x0936, typeof(DanceGroupWarChallengeRsp), "CMD_DANCEGROUP_WarChallengeRsp", true);
        public static ProtoID CMD_DANCEGROUP_WarEditParticipateMemberRsp = new ProtoID(0x0937, typeof(DanceGroupWarEditParticipateMemberRsp), "CMD_DANCEGROUP_WarEditParticipateMemberRsp", true);
        /// <summary>
        /// 0x0938 (2360). DanceGroupWarEnrollReq is at 0x805b.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_WarEnrollRsp = new ProtoID(0x0938, typeof(DanceGroupWarEnrollRsp), "CMD_DANCEGROUP_WarEnrollRsp", true);
        public static ProtoID CMD_DANCEGROUP_WarMainUIStateNtf = new ProtoID(0x0939, typeof(DanceGroupWarMainUIStateNtf), "CMD_DANCEGROUP_WarMainUIStateNtf", true);
        /// <summary>
        /// 0x093a (2362). The open-enroll request is at 0x805d.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_WarOpenEnrollUIRsp = new ProtoID(0x093a, typeof(DanceGroupWarOpenEnrollUIRsp), "CMD_DANCEGROUP_WarOpenEnrollUIRsp", true);
        /// <summary>
        /// The name reads WarOpenMainUIRsp and the class is DanceGroupWarMainUIRsp. Routing uses
        /// the class, and the request is DanceGroupWarMainUIReq at 0x805c.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_WarOpenMainUIRsp = new ProtoID(0x093b, typeof(DanceGroupWarMainUIRsp), "CMD_DANCEGROUP_WarOpenMainUIRsp", true);
        public static ProtoID CMD_DANCEGROUP_WarOpenRewardUIRsp = new ProtoID(0x093c, typeof(DanceGroupWarOpenRewardUIRsp), "CMD_DANCEGROUP_WarOpenRewardUIRsp", true);
        public static ProtoID CMD_DANCEGROUP_WarParticipateMemberListStateNtf = new ProtoID(0x093d, typeof(DanceGroupWarParticipateMemberListStateNtf), "CMD_DANCEGROUP_WarParticipateMemberListStateNtf", true);
        public static ProtoID CMD_DANCEGROUP_WarPhaseStateNtf = new ProtoID(0x093e, typeof(DanceGroupWarPhaseNtf), "CMD_DANCEGROUP_WarPhaseStateNtf", true);
        public static ProtoID CMD_DANCEGROUP_WarPrepareUIStateNtf = new ProtoID(0x093f, typeof(DanceGroupWarPrepareUIStateNtf), "CMD_DANCEGROUP_WarPrepareUIStateNtf", true);
        /// <summary>
        /// 0x0940 (2368). DanceGroupWarPushPresidentReq is at 0x8065.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_WarPushPresidentRsp = new ProtoID(0x0940, typeof(DanceGroupWarPushPresidentRsp), "CMD_DANCEGROUP_WarPushPresidentRsp", true);
        public static ProtoID CMD_DANCEGROUP_WarRankingListUIStateNtf = new ProtoID(0x0941, typeof(DanceGroupWarRankingListUIStateNtf), "CMD_DANCEGROUP_WarRankingListUIStateNtf", true);
        /// <summary>
        /// 0x0942 (2370). DanceGroupWarSettingReq is at 0x8068.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_WarSettingRsp = new ProtoID(0x0942, typeof(DanceGroupWarSettingRsp), "CMD_DANCEGROUP_WarSettingRsp", true);
        public static ProtoID CMD_DANCEGROUP_WarStageInfoUIStateNtf = new ProtoID(0x0943, typeof(DanceGroupWarStageInfoUIStateNtf), "CMD_DANCEGROUP_WarStageInfoUIStateNtf", true);
        /// <summary>
        /// 0x0944 (2372) closes DANCEGROUP. DanceGroupWarStartChallengeReq is at 0x806a.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_WarStartChallengeRsp = new ProtoID(0x0944, typeof(DanceGroupWarStartChallengeRsp), "CMD_DANCEGROUP_WarStartChallengeRsp", true);

        // DANCESCENE
        public static ProtoID CMD_DANCESCENE_CHANGE_MUSIC_FAIL_RSP = new ProtoID(0x0a00, typeof(PlayerChangeMusicFailRsp), "CMD_DANCESCENE_CHANGE_MUSIC_FAIL_RSP", true);
        public static ProtoID CMD_DANCESCENE_CHANGE_MUSIC_NTF = new ProtoID(0x0a01, typeof(PlayerChangeMusicNtf), "CMD_DANCESCENE_CHANGE_MUSIC_NTF", true);
        public static ProtoID CMD_DANCESCENE_CHANGE_POSITION_NTF = new ProtoID(0x0a02, typeof(ChangeDancePositionNtf), "CMD_DANCESCENE_CHANGE_POSITION_NTF", true);
        public static ProtoID CMD_DANCESCENE_CLOSE_DANCE_POSITION_NTF = new ProtoID(0x0a03, typeof(CloseDancePositionNtf), "CMD_DANCESCENE_CLOSE_DANCE_POSITION_NTF", true);
        /// <summary>
        /// 0x0a04 (2564). CloseDancePositionReq is at 0x804c.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_CLOSE_DANCE_POSITION_RSP = new ProtoID(0x0a04, typeof(CloseDancePositionRsp), "CMD_DANCESCENE_CLOSE_DANCE_POSITION_RSP", true);
        /// <summary>
        /// 0x0a05 (2565). HastenToReadyReq is at 0x80b9.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_HASTEN_TO_READY_NTF = new ProtoID(0x0a05, typeof(HastenToReadyNtf), "CMD_DANCESCENE_HASTEN_TO_READY_NTF", true);
        public static ProtoID CMD_DANCESCENE_HOST_DANCE_SCENE_INFO_NTF = new ProtoID(0x0a06, typeof(HostDanceSceneInfoNtf), "CMD_DANCESCENE_HOST_DANCE_SCENE_INFO_NTF", true);
        public static ProtoID CMD_DANCESCENE_OPEN_DANCE_POSITION_NTF = new ProtoID(0x0a07, typeof(OpenDancePositionNtf), "CMD_DANCESCENE_OPEN_DANCE_POSITION_NTF", true);
        /// <summary>
        /// 0x0a08 (2568). OpenDancePositionReq is at 0x804d.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_OPEN_DANCE_POSITION_RSP = new ProtoID(0x0a08, typeof(OpenDancePositionRsp), "CMD_DANCESCENE_OPEN_DANCE_POSITION_RSP", true);
        public static ProtoID CMD_DANCESCENE_PREPARE_START_NTF = new ProtoID(0x0a09, typeof(PrepareStartNtf), "CMD_DANCESCENE_PREPARE_START_NTF", true);
        /// <summary>
        /// 0x0a0a (2570). ReportRoundInfoReq is at 0x804e.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_REPORT_ROUND_INFO_FAIL_RSP = new ProtoID(0x0a0a, typeof(ReportRoundInfoFailRsp), "CMD_DANCESCENE_REPORT_ROUND_INFO_FAIL_RSP", true);
        /// <summary>
        /// 0x0a0b (2571). PlayerStartReq is at 0x804f.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_START_FAIL_RSP = new ProtoID(0x0a0b, typeof(PlayerStartFailRsp), "CMD_DANCESCENE_START_FAIL_RSP", true);
        public static ProtoID CMD_DANCESCENE_TeamOperationRsp = new ProtoID(0x0a0c, typeof(TeamOperationRsp), "CMD_DANCESCENE_TeamOperationRsp", true);
        /// <summary>
        /// TeamOperationReq takes 0x0a0e (2574) even though it is written before 0x0a0d. The maps
        /// are keyed by number and class, so the order of these lines changes no lookup. This
        /// request sits in its group instead of the 0x8000 block.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_TeamOperationReq = new ProtoID(0x0a0e, typeof(TeamOperationReq), "CMD_DANCESCENE_TeamOperationReq", true);
        /// <summary>
        /// 0x0a0d (2573). Any new DANCESCENE id must skip both 0x0a0d and 0x0a0e.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_TeamStateNtf = new ProtoID(0x0a0d, typeof(TeamStateNtf), "CMD_DANCESCENE_TeamStateNtf", true);

        // DANCESTAGE
        public static ProtoID CMD_DANCESTAGE_END_STAGE_NTF = new ProtoID(0x0b00, typeof(EndStageNtf), "CMD_DANCESTAGE_END_STAGE_NTF", true);
        public static ProtoID CMD_DANCESTAGE_START_STAGE_NTF = new ProtoID(0x0b01, typeof(StartStageNtf), "CMD_DANCESTAGE_START_STAGE_NTF", true);

        // DRAMA
        public static ProtoID CMD_DRAMA_BUY_THEW_RSP = new ProtoID(0x0c00, typeof(DramaBuyThewRsp), "CMD_DRAMA_BUY_THEW_RSP", true);
        /// <summary>
        /// 0x0c01 (3073). DramaCampRewardRsp sends Friendship back beside ErrorCode, and
        /// DramaCampRewardReq is at 0x8074 (32884).
        /// </summary>
        public static ProtoID CMD_DRAMA_CAMP_REWARD_RSP = new ProtoID(0x0c01, typeof(DramaCampRewardRsp), "CMD_DRAMA_CAMP_REWARD_RSP", true);
        public static ProtoID CMD_DRAMA_QUESTS_REMOVE_NTF = new ProtoID(0x0c02, typeof(DramaQuestsRemoveNtf), "CMD_DRAMA_QUESTS_REMOVE_NTF", true);
        /// <summary>
        /// 0x0c03 (3075). DramaQuestListReq is at 0x8075.
        /// </summary>
        public static ProtoID CMD_DRAMA_QUEST_LIST_RSP = new ProtoID(0x0c03, typeof(DramaQuestListRsp), "CMD_DRAMA_QUEST_LIST_RSP", true);
        /// <summary>
        /// 0x0c04 (3076). DramaQuestRewardReq is at 0x8076.
        /// </summary>
        public static ProtoID CMD_DRAMA_QUEST_REWARD_RSP = new ProtoID(0x0c04, typeof(DramaQuestRewardRsp), "CMD_DRAMA_QUEST_REWARD_RSP", true);
        public static ProtoID CMD_DRAMA_QUEST_UPDATE_NTF = new ProtoID(0x0c05, typeof(DramaQuestUpdateNtf), "CMD_DRAMA_QUEST_UPDATE_NTF", true);
        /// <summary>
        /// DramaStageNo1UpdateNtf pairs a StageId with one DatamaStageNo1PlayerInfo, the same value
        /// type as PlayerStageInfoNtf's dictionary. 0x0c06 is 3078.
        /// </summary>
        public static ProtoID CMD_DRAMA_STAGE_NO1_UPDATE_NTF = new ProtoID(0x0c06, typeof(DramaStageNo1UpdateNtf), "CMD_DRAMA_STAGE_NO1_UPDATE_NTF", true);
        /// <summary>
        /// DramaThewCountdownResetNtf carries Thew and a float countdown in seconds. 0x0c07 is
        /// 3079.
        /// </summary>
        public static ProtoID CMD_DRAMA_THEW_COUNTDOWN_RESET_NTF = new ProtoID(0x0c07, typeof(DramaThewCountdownResetNtf), "CMD_DRAMA_THEW_COUNTDOWN_RESET_NTF", true);
        /// <summary>
        /// DramaThewNtf carries Thew, MaxThew and BuyTimes, and 0x0c08 (3080) is the last DRAMA id.
        /// The other drama bodies are registered under PLAYER and STAGE.
        /// </summary>
        public static ProtoID CMD_DRAMA_THEW_NTF = new ProtoID(0x0c08, typeof(DramaThewNtf), "CMD_DRAMA_THEW_NTF", true);

        // ENTER
        public static ProtoID CMD_ENTER_PROXY_QUEST_CHAIN_STAGE_RSP = new ProtoID(0x0d00, typeof(EnterProxyQuestChainStageRsp), "CMD_ENTER_PROXY_QUEST_CHAIN_STAGE_RSP", true);
        /// <summary>
        /// 0x0d01 (3329). EnterQuestChainStageReq is at 0x8078, and the scene variant has its own
        /// pair at 0x8079-0x807a.
        /// </summary>
        public static ProtoID CMD_ENTER_QUEST_CHAIN_STAGE_RSP = new ProtoID(0x0d01, typeof(EnterQuestChainStageRsp), "CMD_ENTER_QUEST_CHAIN_STAGE_RSP", true);

        // EXCHANGE
        public static ProtoID CMD_EXCHANGE_QUEST_REWARD_RSP = new ProtoID(0x0e00, typeof(GetExchangeQuestRewardRsp), "CMD_EXCHANGE_QUEST_REWARD_RSP", true);

        // FRIEND
        public static ProtoID CMD_FRIEND_CHANGE_REMARK_NAME_RSP = new ProtoID(0x0f00, typeof(ChangeRemarkNameRsp), "CMD_FRIEND_CHANGE_REMARK_NAME_RSP", true);
        /// <summary>
        /// 0x0f01 (3841). GetInviteeListOfFriendsReq is at 0x8085.
        /// </summary>
        public static ProtoID CMD_FRIEND_GET_INVITEE_LIST_RSP = new ProtoID(0x0f01, typeof(GetInviteeListOfFriendsRsp), "CMD_FRIEND_GET_INVITEE_LIST_RSP", true);
        /// <summary>
        /// 0x0f02 (3842). GetFriendManualRankReq is at 0x8086.
        /// </summary>
        public static ProtoID CMD_FRIEND_GET_MANUAL_FRIEND_RSP = new ProtoID(0x0f02, typeof(GetFriendManualRankRsp), "CMD_FRIEND_GET_MANUAL_FRIEND_RSP", true);

        // GET
        public static ProtoID CMD_GET_LOTTERY_REWARD_ITEM_LIST_RSP = new ProtoID(0x1000, typeof(GetLotteryRewardItemListRsp), "CMD_GET_LOTTERY_REWARD_ITEM_LIST_RSP", true);
        /// <summary>
        /// 0x1001 (4097). GetManualLevelRewardReq is at 0x8090.
        /// </summary>
        public static ProtoID CMD_GET_MANUAL_LEVEL_REWARD_RSP = new ProtoID(0x1001, typeof(GetManualLevelRewardRsp), "CMD_GET_MANUAL_LEVEL_REWARD_RSP", true);
        /// <summary>
        /// 0x1002 (4098). GetManualRankReq is at 0x8091.
        /// </summary>
        public static ProtoID CMD_GET_MANUAL_RANK_RSP = new ProtoID(0x1002, typeof(GetManualRankRsp), "CMD_GET_MANUAL_RANK_RSP", true);
        /// <summary>
        /// 0x1003 (4099). GetMomoMemberStateReq is at 0x8092.
        /// </summary>
        public static ProtoID CMD_GET_MOMO_MEMBER_STATE_RSP = new ProtoID(0x1003, typeof(GetMomoMemberStateRsp), "CMD_GET_MOMO_MEMBER_STATE_RSP", true);
        public static ProtoID CMD_GET_MY_SONGSCORE_RANK_LIST_RSP = new ProtoID(0x1004, typeof(GetMySongScoreRankListRsp), "CMD_GET_MY_SONGSCORE_RANK_LIST_RSP", true);
        /// <summary>
        /// 0x1005 (4101). GetPointsRewardReq is at 0x8097.
        /// </summary>
        public static ProtoID CMD_GET_POINTS_REWARD_RSP = new ProtoID(0x1005, typeof(GetPointsRewardRsp), "CMD_GET_POINTS_REWARD_RSP", true);
        /// <summary>
        /// 0x1006 (4102). GetQuestChainStarRewardReq is at 0x8098.
        /// </summary>
        public static ProtoID CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP = new ProtoID(0x1006, typeof(GetQuestChainStarRewardRsp), "CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP", true);
        public static ProtoID CMD_GET_QUEST_LEVEL_REWARD_RSP = new ProtoID(0x1007, typeof(GetQuestLevelRewardRsp), "CMD_GET_QUEST_LEVEL_REWARD_RSP", true);
        /// <summary>
        /// 0x1008 (4104). GetRankListReq is at 0x809b.
        /// </summary>
        public static ProtoID CMD_GET_RANK_RSP = new ProtoID(0x1008, typeof(GetRankListRsp), "CMD_GET_RANK_RSP", true);
        /// <summary>
        /// 0x1009 (4105) ends GET. GetSongScoreRankListReq is at 0x809c.
        /// </summary>
        public static ProtoID CMD_GET_SONGSCORE_RANK_LIST_RSP = new ProtoID(0x1009, typeof(GetSongScoreRankListRsp), "CMD_GET_SONGSCORE_RANK_LIST_RSP", true);

        // GUILDBOSS
        public static ProtoID CMD_GUILDBOSS_BOSS_PLAYER_EXCHANGE_RSP = new ProtoID(0x1100, typeof(GuildBossPlayeExchangeRsp), "CMD_GUILDBOSS_BOSS_PLAYER_EXCHANGE_RSP", true);
        public static ProtoID CMD_GUILDBOSS_CHALLENGE_RESULT_NTF = new ProtoID(0x1101, typeof(GuildBossChallengeResultNtf), "CMD_GUILDBOSS_CHALLENGE_RESULT_NTF", true);
        /// <summary>
        /// 0x1102 (4354). GuildBossOpenReportUiReq is at 0x80a3.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_OPEN_REPORT_UI_RSP = new ProtoID(0x1102, typeof(GuildBossOpenReportUiRsp), "CMD_GUILDBOSS_OPEN_REPORT_UI_RSP", true);
        public static ProtoID CMD_GUILDBOSS_PHASE_NTF = new ProtoID(0x1103, typeof(GuildBossPhaseNtf), "CMD_GUILDBOSS_PHASE_NTF", true);
        /// <summary>
        /// 0x1104 (4356). GuildBossPlayerBossBloodReq is at 0x80a4.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_BOSS_BLOOD_RSP = new ProtoID(0x1104, typeof(GuildBossPlayerBossBloodRsp), "CMD_GUILDBOSS_PLAYER_BOSS_BLOOD_RSP", true);
        /// <summary>
        /// 0x1105 (4357). The buy-fight-times request is at 0x80a5.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_BUY_FIGHT_TIMES_RSP = new ProtoID(0x1105, typeof(GuildBossPlayerBuyFightTimesRsp), "CMD_GUILDBOSS_PLAYER_BUY_FIGHT_TIMES_RSP", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_CHANGE_MOD_RSP = new ProtoID(0x1106, typeof(GuildBossPlayerChangeModRsp), "CMD_GUILDBOSS_PLAYER_CHANGE_MOD_RSP", true);
        /// <summary>
        /// 0x1107 (4359). GuildBossPlayerFightReq is at 0x80a7.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_FIGHT_RSP = new ProtoID(0x1107, typeof(GuildBossPlayerFightRsp), "CMD_GUILDBOSS_PLAYER_FIGHT_RSP", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_GET_PASS_STAGE_REWARD_RSP = new ProtoID(0x1108, typeof(GuildBossPlayerGetPassStageRewardRsp), "CMD_GUILDBOSS_PLAYER_GET_PASS_STAGE_REWARD_RSP", true);
        /// <summary>
        /// The SOCUNT spelling lives only in Name. The class is GuildBossPlayerGetSCountRewardRsp,
        /// and its request is at 0x80a9.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_GET_SOCUNT_REWARD_RSP = new ProtoID(0x1109, typeof(GuildBossPlayerGetSCountRewardRsp), "CMD_GUILDBOSS_PLAYER_GET_SOCUNT_REWARD_RSP", true);
        /// <summary>
        /// 0x110a (4362). The Damge spelling matches the class, and its request is at 0x80aa.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_GET_STAGE_DAMGE_REWARD_RSP = new ProtoID(0x110a, typeof(GuildBossPlayerGetStageDamgeRewardRsp), "CMD_GUILDBOSS_PLAYER_GET_STAGE_DAMGE_REWARD_RSP", true);
        /// <summary>
        /// 0x110b (4363). GuildBossPlayerOpenBossMapUiReq is at 0x80ab.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_RSP = new ProtoID(0x110b, typeof(GuildBossPlayerOpenBossMapUiRsp), "CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_RSP", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_RSP = new ProtoID(0x110c, typeof(GuildBossPlayerOpenBossStageUiRsp), "CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_RSP", true);
        /// <summary>
        /// 0x110d (4365). GuildBossPlayerOpenRewardUiReq is at 0x80ad.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_RSP = new ProtoID(0x110d, typeof(GuildBossPlayerOpenRewardUiRsp), "CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_RSP", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_STAGE_REWARD_RSP = new ProtoID(0x110e, typeof(GuildBossPlayerOpenStageRewardRsp), "CMD_GUILDBOSS_PLAYER_OPEN_STAGE_REWARD_RSP", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_SCOUNT_RSP = new ProtoID(0x110f, typeof(GuildBossPlayerScountRsp), "CMD_GUILDBOSS_PLAYER_SCOUNT_RSP", true);
        /// <summary>
        /// 0x1110 (4368). GuildBossPlayerUpGradeReq is at 0x80b0.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_UP_GRADE_RSP = new ProtoID(0x1110, typeof(GuildBossPlayerUpGradeRsp), "CMD_GUILDBOSS_PLAYER_UP_GRADE_RSP", true);
        public static ProtoID CMD_GUILDBOSS_PREPARE_OPEN_UI_RSP = new ProtoID(0x1111, typeof(GuildBossPrepareOpenUiRsp), "CMD_GUILDBOSS_PREPARE_OPEN_UI_RSP", true);
        /// <summary>
        /// GuildBossOpenReportListRsp's name-matched request is GuildBossReportListReq at 0x80b6,
        /// under the GUILD_BOSS spelling.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_REPORT_LIST_RSP = new ProtoID(0x1112, typeof(GuildBossOpenReportListRsp), "CMD_GUILDBOSS_REPORT_LIST_RSP", true);
        /// <summary>
        /// 0x1113 (4371). This notice has no request.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_REPORT_NTF = new ProtoID(0x1113, typeof(GuildBossReportNtf), "CMD_GUILDBOSS_REPORT_NTF", true);
        public static ProtoID CMD_GUILDBOSS_SELECT_BOSS_OPEN_UI_RSP = new ProtoID(0x1114, typeof(GuildBossSelectBossOpenUiRsp), "CMD_GUILDBOSS_SELECT_BOSS_OPEN_UI_RSP", true);
        /// <summary>
        /// 0x1115 (4373) closes GUILDBOSS. GuildBossSelectBossReq is at 0x80b3.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_SELECT_BOSS_RSP = new ProtoID(0x1115, typeof(GuildBossSelectBossRsp), "CMD_GUILDBOSS_SELECT_BOSS_RSP", true);

        // ITEM
        public static ProtoID CMD_ITEM_ACTIVATE_SHOW_OFF_GROUP_NEXT_LEVEL_RSP = new ProtoID(0x1200, typeof(ActivateShowOffGroupNextLevelRsp), "CMD_ITEM_ACTIVATE_SHOW_OFF_GROUP_NEXT_LEVEL_RSP", true);
        /// <summary>
        /// 0x1201 (4609). ItemAddReq is at 0x80c3, and ItemExpiredNtf is at 0x80c8.
        /// </summary>
        public static ProtoID CMD_ITEM_ADD_NTF = new ProtoID(0x1201, typeof(ItemAddNtf), "CMD_ITEM_ADD_NTF", true);
        public static ProtoID CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_RSP = new ProtoID(0x1202, typeof(ChangeClothesGroupNameRsp), "CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_RSP", true);
        /// <summary>
        /// 0x1203 (4611). ItemEquipMultiReq is at 0x80c5, next to the single-item equip pair at
        /// 0x80c6-0x80c7.
        /// </summary>
        public static ProtoID CMD_ITEM_EQUIP_MULTI_RSP = new ProtoID(0x1203, typeof(ItemEquipMultiRsp), "CMD_ITEM_EQUIP_MULTI_RSP", true);
        /// <summary>
        /// 0x1204 (4612). GetClothesGroupReq is at 0x80c9.
        /// </summary>
        public static ProtoID CMD_ITEM_GET_CLOTHES_GROUP_RSP = new ProtoID(0x1204, typeof(GetClothesGroupRsp), "CMD_ITEM_GET_CLOTHES_GROUP_RSP", true);
        public static ProtoID CMD_ITEM_GET_TARGET_ROLE_ITEM_DETAIL_INFO_RSP = new ProtoID(0x1205, typeof(GetTargetRoleItemDetailInfoRsp), "CMD_ITEM_GET_TARGET_ROLE_ITEM_DETAIL_INFO_RSP", true);
        /// <summary>
        /// 0x1206 (4614). ItemListReq is at 0x80cd.
        /// </summary>
        public static ProtoID CMD_ITEM_LIST_RSP = new ProtoID(0x1206, typeof(ItemListRsp), "CMD_ITEM_LIST_RSP", true);
        /// <summary>
        /// 0x1207 (4615). SaveClothesGroupReq is at 0x80d2.
        /// </summary>
        public static ProtoID CMD_ITEM_SAVE_CLOTHES_GROUP_RSP = new ProtoID(0x1207, typeof(SaveClothesGroupRsp), "CMD_ITEM_SAVE_CLOTHES_GROUP_RSP", true);
        public static ProtoID CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_RSP = new ProtoID(0x1208, typeof(SaveTradEquipModifyAttrRsp), "CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_RSP", true);
        public static ProtoID CMD_ITEM_SHOW_OFF_GROUP_LEVEL_EXP_NTF = new ProtoID(0x1209, typeof(ShowOffGroupLevelExpNtf), "CMD_ITEM_SHOW_OFF_GROUP_LEVEL_EXP_NTF", true);
        public static ProtoID CMD_ITEM_SHOW_OFF_GROUP_SWITCH_SET_RSP = new ProtoID(0x120a, typeof(ShowOffGroupSwitchSetRsp), "CMD_ITEM_SHOW_OFF_GROUP_SWITCH_SET_RSP", true);
        /// <summary>
        /// 0x120b (4619). TradEquipChangeNicknameReq is at 0x80d5.
        /// </summary>
        public static ProtoID CMD_ITEM_TRAD_EQUIP_CHANGE_NICKNAME_RSP = new ProtoID(0x120b, typeof(TradEquipChangeNicknameRsp), "CMD_ITEM_TRAD_EQUIP_CHANGE_NICKNAME_RSP", true);
        public static ProtoID CMD_ITEM_TRAD_EQUIP_UNLOCK_STYLE_RSP = new ProtoID(0x120c, typeof(TradEquipUnlockStyleRsp), "CMD_ITEM_TRAD_EQUIP_UNLOCK_STYLE_RSP", true);
        /// <summary>
        /// 0x120d (4621). TradEquipUseStyleReq is at 0x80d7.
        /// </summary>
        public static ProtoID CMD_ITEM_TRAD_EQUIP_USE_STYLE_RSP = new ProtoID(0x120d, typeof(TradEquipUseStyleRsp), "CMD_ITEM_TRAD_EQUIP_USE_STYLE_RSP", true);
        public static ProtoID CMD_ITEM_UPDATE_NTF = new ProtoID(0x120e, typeof(ItemUpdateNtf), "CMD_ITEM_UPDATE_NTF", true);
        /// <summary>
        /// 0x120f (4623) ends ITEM. ItemUseReq is at 0x80d8.
        /// </summary>
        public static ProtoID CMD_ITEM_USE_RSP = new ProtoID(0x120f, typeof(ItemUseRsp), "CMD_ITEM_USE_RSP", true);

        // LOGIN
        public static ProtoID CMD_LOGIN_CREATE_ACCOUNT_RSP = new ProtoID(0x1300, typeof(CreateAccountRsp), "CMD_LOGIN_CREATE_ACCOUNT_RSP", true);
        /// <summary>
        /// 0x1301 (4865). CreateRoleReq is at 0x80dc.
        /// </summary>
        public static ProtoID CMD_LOGIN_CREATE_ROLE_RSP = new ProtoID(0x1301, typeof(CreateRoleRsp), "CMD_LOGIN_CREATE_ROLE_RSP", true);
        public static ProtoID CMD_LOGIN_ROLE_LOGIN_NTF = new ProtoID(0x1302, typeof(RoleLoginNtf), "CMD_LOGIN_ROLE_LOGIN_NTF", true);
        /// <summary>
        /// 0x1303 (4867). UserLoginReq is at 0x80dd, and GuestLoginReq is separately at 0x80a1.
        /// </summary>
        public static ProtoID CMD_LOGIN_USERLOGIN_RSP = new ProtoID(0x1303, typeof(UserLoginRsp), "CMD_LOGIN_USERLOGIN_RSP", true);

        // LOVER
        public static ProtoID CMD_LOVER_DATE_ACTIVITY_STATUS_NTF = new ProtoID(0x1400, typeof(LoverDateActivityStatusNtf), "CMD_LOVER_DATE_ACTIVITY_STATUS_NTF", true);
        /// <summary>
        /// 0x1401 (5121). LoverDateBreakUpReq is at 0x80df.
        /// </summary>
        public static ProtoID CMD_LOVER_DATE_BREAK_UP_RSP = new ProtoID(0x1401, typeof(LoverDateBreakUpRsp), "CMD_LOVER_DATE_BREAK_UP_RSP", true);
        public static ProtoID CMD_LOVER_DATE_CD_RESET_RSP = new ProtoID(0x1402, typeof(LoverDateCdResetRsp), "CMD_LOVER_DATE_CD_RESET_RSP", true);
        /// <summary>
        /// 0x1403 (5123). LoverDateGrossQuestRewardReq is at 0x80e1.
        /// </summary>
        public static ProtoID CMD_LOVER_DATE_GROSS_QUEST_REWARD_RSP = new ProtoID(0x1403, typeof(LoverDateGrossQuestRewardRsp), "CMD_LOVER_DATE_GROSS_QUEST_REWARD_RSP", true);
        public static ProtoID CMD_LOVER_DATE_SINGLE_PLAYER_INTIMACY_CHANGED_NTF = new ProtoID(0x1404, typeof(LoverDateSinglePlayerIntimacyChangedNtf), "CMD_LOVER_DATE_SINGLE_PLAYER_INTIMACY_CHANGED_NTF", true);
        /// <summary>
        /// LoverQuestRewardRsp is a different class from LoverDateQuestRewardRsp, which has its own
        /// id at 0x80e3.
        /// </summary>
        public static ProtoID CMD_LOVER_QUEST_REWARD_RSP = new ProtoID(0x1405, typeof(LoverQuestRewardRsp), "CMD_LOVER_QUEST_REWARD_RSP", true);

        // MAIL
        public static ProtoID CMD_MAIL_DELETEMAIL_RSP = new ProtoID(0x1500, typeof(DeleteMailRsp), "CMD_MAIL_DELETEMAIL_RSP", true);
        public static ProtoID CMD_MAIL_DRAWATTACHER_RSP = new ProtoID(0x1501, typeof(DrawMailAttacherRsp), "CMD_MAIL_DRAWATTACHER_RSP", true);
        /// <summary>
        /// 0x1502 (5378). GetRoleMailListReq is at 0x80e6.
        /// </summary>
        public static ProtoID CMD_MAIL_GETLIST_RSP = new ProtoID(0x1502, typeof(GetRoleMailListRsp), "CMD_MAIL_GETLIST_RSP", true);
        public static ProtoID CMD_MAIL_MAILLISTBRIEFINFO_NTF = new ProtoID(0x1503, typeof(MailListBriefInfoNtf), "CMD_MAIL_MAILLISTBRIEFINFO_NTF", true);
        /// <summary>
        /// 0x1504 (5380). ReadMailReq is at 0x80e7.
        /// </summary>
        public static ProtoID CMD_MAIL_READMAIL_RSP = new ProtoID(0x1504, typeof(ReadMailRsp), "CMD_MAIL_READMAIL_RSP", true);
        public static ProtoID CMD_MAIL_RECEIVING_NTF = new ProtoID(0x1505, typeof(MailReceivingNtf), "CMD_MAIL_RECEIVING_NTF", true);
        public static ProtoID CMD_MAIL_REMOVING_NTF = new ProtoID(0x1506, typeof(MailRemovingNtf), "CMD_MAIL_REMOVING_NTF", true);
        /// <summary>
        /// 0x1507 (5383) ends MAIL. SendMailReq is at 0x80e8.
        /// </summary>
        public static ProtoID CMD_MAIL_SENDMAIL_RSP = new ProtoID(0x1507, typeof(SendMailRsp), "CMD_MAIL_SENDMAIL_RSP", true);

        // MALL
        public static ProtoID CMD_MALL_BROADCAST_UPDATE_GOODS_RSP = new ProtoID(0x1600, typeof(GetUpdateGoodsListRsp), "CMD_MALL_BROADCAST_UPDATE_GOODS_RSP", true);
        /// <summary>
        /// 0x1601 (5633). GetAllGoodsListReq is at 0x80ea.
        /// </summary>
        public static ProtoID CMD_MALL_GET_ALL_GOODS_LIST_RSP = new ProtoID(0x1601, typeof(GetAllGoodsListRsp), "CMD_MALL_GET_ALL_GOODS_LIST_RSP", true);
        public static ProtoID CMD_MALL_GET_RECOMMENDCLOTH_LIST_RSP = new ProtoID(0x1602, typeof(GetRecommendClothListRsp), "CMD_MALL_GET_RECOMMENDCLOTH_LIST_RSP", true);
        /// <summary>
        /// 0x1603 (5635). PlayerBuyMerchandiseReq is at 0x80ed.
        /// </summary>
        public static ProtoID CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP = new ProtoID(0x1603, typeof(PlayerBuyMerchandiseRsp), "CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP", true);
        /// <summary>
        /// 0x1604 (5636). PlayerQuickBuyGoodsReq is at 0x80ee.
        /// </summary>
        public static ProtoID CMD_MALL_PLAYER_QUICK_BUY_GOODS_RSP = new ProtoID(0x1604, typeof(PlayerQuickBuyGoodsRsp), "CMD_MALL_PLAYER_QUICK_BUY_GOODS_RSP", true);

        // MANUAL
        public static ProtoID CMD_MANUAL_EXCHANGE_RSP = new ProtoID(0x1700, typeof(ManualExchangeRsp), "CMD_MANUAL_EXCHANGE_RSP", true);
        /// <summary>
        /// 0x1701 (5889). ManualOpenMainUIReq is at 0x80f0.
        /// </summary>
        public static ProtoID CMD_MANUAL_OPEN_MAIN_UI_RSP = new ProtoID(0x1701, typeof(ManualOpenMainUIRsp), "CMD_MANUAL_OPEN_MAIN_UI_RSP", true);
        public static ProtoID CMD_MANUAL_SCORE_NTF = new ProtoID(0x1702, typeof(ManualScoreNtf), "CMD_MANUAL_SCORE_NTF", true);

        // MANUL
        public static ProtoID CMD_MANUL_TIPS_CHANGE_INFO_NTF = new ProtoID(0x1800, typeof(ManualTipsInfoNtf), "CMD_MANUL_TIPS_CHANGE_INFO_NTF", true);

        // MOMO
        public static ProtoID CMD_MOMO_MEMBER_REWARD_RSP = new ProtoID(0x1900, typeof(MomoMemberRewardRsp), "CMD_MOMO_MEMBER_REWARD_RSP", true);

        // MUSIC
        public static ProtoID CMD_MUSIC_COLLECT_SONG_RSP = new ProtoID(0x1a00, typeof(CollectSongRsp), "CMD_MUSIC_COLLECT_SONG_RSP", true);
        public static ProtoID CMD_MUSIC_GET_COLLECTED_SONG_LIST_RSP = new ProtoID(0x1a01, typeof(GetCollectedSongListRsp), "CMD_MUSIC_GET_COLLECTED_SONG_LIST_RSP", true);
        /// <summary>
        /// 0x1a02 (6658). GetNewbieTeachReq is at 0x80f7.
        /// </summary>
        public static ProtoID CMD_MUSIC_GET_NEWBIE_TEACH_RSP = new ProtoID(0x1a02, typeof(GetNewbieTeachRsp), "CMD_MUSIC_GET_NEWBIE_TEACH_RSP", true);
        /// <summary>
        /// 0x1a03 (6659). UnCollectSongReq is at 0x80f8.
        /// </summary>
        public static ProtoID CMD_MUSIC_UN_COLLECT_SONG_RSP = new ProtoID(0x1a03, typeof(UnCollectSongRsp), "CMD_MUSIC_UN_COLLECT_SONG_RSP", true);

        // NEARBY
        public static ProtoID CMD_NEARBY_ROLEINFO_RSP = new ProtoID(0x1b00, typeof(NearbyRoleInfoRsp), "CMD_NEARBY_ROLEINFO_RSP", true);

        // OPEN
        public static ProtoID CMD_OPEN_AGENT_TASK_UI_RSP = new ProtoID(0x1c00, typeof(OpenAgentTaskUIRsp), "CMD_OPEN_AGENT_TASK_UI_RSP", true);
        public static ProtoID CMD_OPEN_MANUAL_EXCHANGE_UI_RSP = new ProtoID(0x1c01, typeof(OpenManualExchangeUIRsp), "CMD_OPEN_MANUAL_EXCHANGE_UI_RSP", true);
        /// <summary>
        /// 0x1c02 (7170). OpenPointsRewardUIReq is at 0x8100 (33024).
        /// </summary>
        public static ProtoID CMD_OPEN_POINTS_REWARD_UI_RSP = new ProtoID(0x1c02, typeof(OpenPointsRewardUIRsp), "CMD_OPEN_POINTS_REWARD_UI_RSP", true);
        public static ProtoID CMD_OPEN_QUEST_CHAIN_BRANCH_UI_RSP = new ProtoID(0x1c03, typeof(OpenQuestChainBranchUIRsp), "CMD_OPEN_QUEST_CHAIN_BRANCH_UI_RSP", true);
        /// <summary>
        /// 0x1c04 (7172). OpenQuestChainMainUIReq is at 0x8102.
        /// </summary>
        public static ProtoID CMD_OPEN_QUEST_CHAIN_MAIN_UI_RSP = new ProtoID(0x1c04, typeof(OpenQuestChainMainUIRsp), "CMD_OPEN_QUEST_CHAIN_MAIN_UI_RSP", true);

        // OTHER
        public static ProtoID CMD_OTHER_PLAYER_INVITE_DATE_REQ = new ProtoID(0x1d00, typeof(OtherPlayerInviteDateNtf), "CMD_OTHER_PLAYER_INVITE_DATE_REQ", true);

        // PARTY
        public static ProtoID CMD_PARTY_BUFF_PLAYER_ADD_BUFF_NTF = new ProtoID(0x1e00, typeof(PartyPlayerAddBuffNtf), "CMD_PARTY_BUFF_PLAYER_ADD_BUFF_NTF", true);
        public static ProtoID CMD_PARTY_BUFF_PLAYER_REMOVE_BUFF_NTF = new ProtoID(0x1e01, typeof(PartyPlayerRemoveBuffNtf), "CMD_PARTY_BUFF_PLAYER_REMOVE_BUFF_NTF", true);
        public static ProtoID CMD_PARTY_BUFF_PLAYER_UPDATE_BUFF_NTF = new ProtoID(0x1e02, typeof(PartyPlayerUpdateBuffNtf), "CMD_PARTY_BUFF_PLAYER_UPDATE_BUFF_NTF", true);
        public static ProtoID CMD_PARTY_COMPONENT_CLOSE_NTF = new ProtoID(0x1e03, typeof(PartyComponentCloseNtf), "CMD_PARTY_COMPONENT_CLOSE_NTF", true);
        public static ProtoID CMD_PARTY_INTERACTION_NTF = new ProtoID(0x1e04, typeof(PlayerInteractionNtf), "CMD_PARTY_INTERACTION_NTF", true);
        /// <summary>
        /// 0x1e05 (7685). PlayerInteractionReq is at 0x8107.
        /// </summary>
        public static ProtoID CMD_PARTY_INTERACTION_RSP = new ProtoID(0x1e05, typeof(PlayerInteractionRsp), "CMD_PARTY_INTERACTION_RSP", true);
        /// <summary>
        /// 0x1e06 (7686). PlayerBarbecueFoodBuyReq is at 0x8109.
        /// </summary>
        public static ProtoID CMD_PARTY_PLAYER_BARBECUE_FOOD_BUY_RSP = new ProtoID(0x1e06, typeof(PlayerBarbecueFoodBuyRsp), "CMD_PARTY_PLAYER_BARBECUE_FOOD_BUY_RSP", true);
        /// <summary>
        /// 0x1e07 (7687). PlayerFireworksOpenReq is at 0x810b, and FireworksReq is a different
        /// class at 0x8083.
        /// </summary>
        public static ProtoID CMD_PARTY_PLAYER_FIREWORKS_OPEN_RSP = new ProtoID(0x1e07, typeof(PlayerFireworksOpenRsp), "CMD_PARTY_PLAYER_FIREWORKS_OPEN_RSP", true);
        public static ProtoID CMD_PARTY_PLAYER_PICK_ITEM_RSP = new ProtoID(0x1e08, typeof(PlayerPickItemRsp), "CMD_PARTY_PLAYER_PICK_ITEM_RSP", true);
        /// <summary>
        /// 0x1e09 (7689). PlayerStarBeachPickReq is at 0x810d.
        /// </summary>
        public static ProtoID CMD_PARTY_PLAYER_STAR_BEACH_PICK_RSP = new ProtoID(0x1e09, typeof(PlayerStarBeachPickRsp), "CMD_PARTY_PLAYER_STAR_BEACH_PICK_RSP", true);
        public static ProtoID CMD_PARTY_PLAYER_STATE_NTF = new ProtoID(0x1e0a, typeof(PartyPlayerStateNtf), "CMD_PARTY_PLAYER_STATE_NTF", true);
        /// <summary>
        /// 0x1e0b (7691). PartySceneActivityRankListReq is at 0x810e.
        /// </summary>
        public static ProtoID CMD_PARTY_SCENE_ACTIVITY_RANK_LIST_RSP = new ProtoID(0x1e0b, typeof(PartySceneActivityRankListRsp), "CMD_PARTY_SCENE_ACTIVITY_RANK_LIST_RSP", true);
        public static ProtoID CMD_PARTY_SCENE_END_TIME_CHANGED_NTF = new ProtoID(0x1e0c, typeof(PartySceneEndTimeChangedNtf), "CMD_PARTY_SCENE_END_TIME_CHANGED_NTF", true);
        public static ProtoID CMD_PARTY_SCENE_ENTITIES_SPAWN_NTF = new ProtoID(0x1e0d, typeof(SceneEntitiesSpawnNtf), "CMD_PARTY_SCENE_ENTITIES_SPAWN_NTF", true);
        public static ProtoID CMD_PARTY_SCENE_REMOVE_ENTITY_NTF = new ProtoID(0x1e0e, typeof(SceneRemoveEntityNtf), "CMD_PARTY_SCENE_REMOVE_ENTITY_NTF", true);
        /// <summary>
        /// 0x1e0f (7695). PartyThemeListReq is at 0x8112.
        /// </summary>
        public static ProtoID CMD_PARTY_THEME_LIST_NTF = new ProtoID(0x1e0f, typeof(PartyThemeListNtf), "CMD_PARTY_THEME_LIST_NTF", true);
        /// <summary>
        /// 0x1e10 (7696) ends PARTY, with sixteen in hex as the low byte.
        /// </summary>
        public static ProtoID CMD_PARTY_TOTAL_ACTIVITY_CHANGED_NTF = new ProtoID(0x1e10, typeof(PartyTotalActivityChangedNtf), "CMD_PARTY_TOTAL_ACTIVITY_CHANGED_NTF", true);

        // PAY
        public static ProtoID CMD_PAY_GETATTR_RSP = new ProtoID(0x1f00, typeof(GetAttrRsp), "CMD_PAY_GETATTR_RSP", true);
        /// <summary>
        /// 0x1f01 (7937). GetOrderIdReq is at 0x8114.
        /// </summary>
        public static ProtoID CMD_PAY_GET_ORDER_ID_RSP = new ProtoID(0x1f01, typeof(GetOrderIdRsp), "CMD_PAY_GET_ORDER_ID_RSP", true);
        /// <summary>
        /// 0x1f02 (7938). TradeReq is at 0x8115.
        /// </summary>
        public static ProtoID CMD_PAY_TRADE_RSP = new ProtoID(0x1f02, typeof(TradeRsp), "CMD_PAY_TRADE_RSP", true);

        // PLAYER
        public static ProtoID CMD_PLAYER_ACCEPT_DATE_INVITATION_FAIL_RSP = new ProtoID(0x2000, typeof(PlayerAcceptDateInvitationFailRsp), "CMD_PLAYER_ACCEPT_DATE_INVITATION_FAIL_RSP", true);
        /// <summary>
        /// 0x2001 (8193). ActivityAuctionBiddingReq is at 0x8118.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_RSP = new ProtoID(0x2001, typeof(ActivityAuctionBiddingRsp), "CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_RSP", true);
        /// <summary>
        /// The name ends in _NTF_RSP and the class is ActivityAuctionChangeNtf. The body is read by
        /// class.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_AUCTION_CHANGE_NTF_RSP = new ProtoID(0x2002, typeof(ActivityAuctionChangeNtf), "CMD_PLAYER_ACTIVITY_AUCTION_CHANGE_NTF_RSP", true);
        /// <summary>
        /// 0x2003 (8195). ActivityAuctionOpenUIReq is at 0x8119, and the close-UI request at 0x8001
        /// has no reply.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_AUCTION_OPEN_UI_RSP = new ProtoID(0x2003, typeof(ActivityAuctionOpenUIRsp), "CMD_PLAYER_ACTIVITY_AUCTION_OPEN_UI_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_Available_Rewards_NTF = new ProtoID(0x2004, typeof(PlayerActivityAvailableRewardsNtf), "CMD_PLAYER_ACTIVITY_Available_Rewards_NTF", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_BIDDING_FAILED_NTF = new ProtoID(0x2005, typeof(AuctionBiddingFailedNtf), "CMD_PLAYER_ACTIVITY_BIDDING_FAILED_NTF", true);
        /// <summary>
        /// 0x2006 (8198). The big month card check request is at 0x811a.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_BigMonthCard_Check_Rsp = new ProtoID(0x2006, typeof(PlayerActivityBigMonthCardCheckRsp), "CMD_PLAYER_ACTIVITY_BigMonthCard_Check_Rsp", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_BigMonthCard_State_Ntf = new ProtoID(0x2007, typeof(PlayerActivityBigMonthCardStateNtf), "CMD_PLAYER_ACTIVITY_BigMonthCard_State_Ntf", true);
        /// <summary>
        /// 0x2008 (8200). PlayerActivityClaimRewardReq is at 0x811b.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP = new ProtoID(0x2008, typeof(PlayerActivityClaimRewardRsp), "CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP", true);
        /// <summary>
        /// 0x2009 (8201). PlayerActivityCrazyInfoReq is at 0x811c.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_CRAZY_INFO_RSP = new ProtoID(0x2009, typeof(PlayerActivityCrazyInfoRsp), "CMD_PLAYER_ACTIVITY_CRAZY_INFO_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_CRAZY_REWARD_RSP = new ProtoID(0x200a, typeof(PlayerActivityCrazyRewardRsp), "CMD_PLAYER_ACTIVITY_CRAZY_REWARD_RSP", true);
        /// <summary>
        /// 0x200b (8203). The compensate open-UI request is at 0x811e.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_Compensate_OpenUI_RSP = new ProtoID(0x200b, typeof(PlayerActivityCompensateOpenUIRsp), "CMD_PLAYER_ACTIVITY_Compensate_OpenUI_RSP", true);
        /// <summary>
        /// 0x200c (8204). ActivityDarkAuctionBiddingReq is at 0x811f.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_DARK_AUCTION_BIDDING_RSP = new ProtoID(0x200c, typeof(ActivityDarkAuctionBiddingRsp), "CMD_PLAYER_ACTIVITY_DARK_AUCTION_BIDDING_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_DARK_AUCTION_CHANGE_NTF_RSP = new ProtoID(0x200d, typeof(ActivityDarkAuctionChangeNtf), "CMD_PLAYER_ACTIVITY_DARK_AUCTION_CHANGE_NTF_RSP", true);
        /// <summary>
        /// 0x200e (8206). ActivityDarkAuctionOpenUIReq is at 0x8120.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_DARK_AUCTION_OPEN_UI_RSP = new ProtoID(0x200e, typeof(ActivityDarkAuctionOpenUIRsp), "CMD_PLAYER_ACTIVITY_DARK_AUCTION_OPEN_UI_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_DAY_RECHARGE_STATE_NTF = new ProtoID(0x200f, typeof(PlayerActivityDayRechargeStateNtf), "CMD_PLAYER_ACTIVITY_DAY_RECHARGE_STATE_NTF", true);
        /// <summary>
        /// The class PlayerGetActivityDiscountBuyRsp differs in wording from the name. Its request,
        /// PlayerGetActivityDiscountBuyReq, is at 0x8121.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_DISCOUNT_BUY_RSP = new ProtoID(0x2010, typeof(PlayerGetActivityDiscountBuyRsp), "CMD_PLAYER_ACTIVITY_DISCOUNT_BUY_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_DailyActivity_State_Ntf = new ProtoID(0x2011, typeof(PlayerActivityDailyActivityStateNtf), "CMD_PLAYER_ACTIVITY_DailyActivity_State_Ntf", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_DiscountGiftPackage_State_Ntf = new ProtoID(0x2012, typeof(PlayerActivityDiscountGiftPackageStateNtf), "CMD_PLAYER_ACTIVITY_DiscountGiftPackage_State_Ntf", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_FIRST_CHARGE_STATE_NTF = new ProtoID(0x2013, typeof(PlayerActivityFirstChargeStateNtf), "CMD_PLAYER_ACTIVITY_FIRST_CHARGE_STATE_NTF", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_HELP_BIDDING_NTF = new ProtoID(0x2014, typeof(AuctionHelpBiddingNtf), "CMD_PLAYER_ACTIVITY_HELP_BIDDING_NTF", true);
        /// <summary>
        /// 0x2015 (8213). PlayerActivityItemExchangeReq is at 0x8124, separate from the GET variant
        /// at 0x8165.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_ITEMEXCHANGE_RSP = new ProtoID(0x2015, typeof(PlayerActivityItemExchangeRsp), "CMD_PLAYER_ACTIVITY_ITEMEXCHANGE_RSP", true);
        /// <summary>
        /// 0x2016 (8214). PlayerItemHockReq is at 0x8125.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_ITEM_HOCK_RSP = new ProtoID(0x2016, typeof(PlayerItemHockRsp), "CMD_PLAYER_ACTIVITY_ITEM_HOCK_RSP", true);
        /// <summary>
        /// 0x2017 (8215). PlayerActivityGetListReq at 0x8123 shares no name stem with this notice.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_LIST_STATE_NTF = new ProtoID(0x2017, typeof(PlayerActivityListStateNtf), "CMD_PLAYER_ACTIVITY_LIST_STATE_NTF", true);
        /// <summary>
        /// 0x2018 (8216). The month card check request is at 0x8127.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_MonthCard_Check_Rsp = new ProtoID(0x2018, typeof(PlayerActivityMonthCardCheckRsp), "CMD_PLAYER_ACTIVITY_MonthCard_Check_Rsp", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_MonthCard_State_Ntf = new ProtoID(0x2019, typeof(PlayerActivityMonthCardStateNtf), "CMD_PLAYER_ACTIVITY_MonthCard_State_Ntf", true);
        /// <summary>
        /// 0x201a (8218). The roulette draw request is at 0x8129.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_Roulette_Draw_Rsp = new ProtoID(0x201a, typeof(PlayerActivityRouletteDrawRsp), "CMD_PLAYER_ACTIVITY_Roulette_Draw_Rsp", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_Roulette_Exchange_Rsp = new ProtoID(0x201b, typeof(PlayerActivityRouletteExchangeRsp), "CMD_PLAYER_ACTIVITY_Roulette_Exchange_Rsp", true);
        /// <summary>
        /// 0x201c (8220). The roulette open-exchange request is at 0x812b.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_Rsp = new ProtoID(0x201c, typeof(PlayerActivityRouletteOpenExchangeUIRsp), "CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_Rsp", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_Roulette_State_Ntf = new ProtoID(0x201d, typeof(PlayerActivityRouletteStateNtf), "CMD_PLAYER_ACTIVITY_Roulette_State_Ntf", true);
        /// <summary>
        /// 0x201e (8222). PlayerActivityScrapeActionReq is at 0x812c.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_SCRAPE_ACTION_RSP = new ProtoID(0x201e, typeof(PlayerActivityScrapeActionRsp), "CMD_PLAYER_ACTIVITY_SCRAPE_ACTION_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SCRAPE_OPEN_UI_RSP = new ProtoID(0x201f, typeof(PlayerActivityScrapeOpenUIRsp), "CMD_PLAYER_ACTIVITY_SCRAPE_OPEN_UI_RSP", true);
        /// <summary>
        /// 0x2020 (8224). The seven-day-login buy request is at 0x812f.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_BUY_RSP = new ProtoID(0x2020, typeof(PlayerActivitySevenDayLoginBuyRsp), "CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_BUY_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_INFO_NTF = new ProtoID(0x2021, typeof(PlayerActivitySevenDayLoginNtf), "CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_INFO_NTF", true);
        /// <summary>
        /// 0x2022 (8226). The secret zone draw request is at 0x8132.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_SecretZone_Draw_Rsp = new ProtoID(0x2022, typeof(PlayerActivitySecretZoneDrawRsp), "CMD_PLAYER_ACTIVITY_SecretZone_Draw_Rsp", true);
        /// <summary>
        /// 0x2023 (8227). The secret zone reset request is at 0x8133.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_SecretZone_Reset_Rsp = new ProtoID(0x2023, typeof(PlayerActivitySecretZoneResetRsp), "CMD_PLAYER_ACTIVITY_SecretZone_Reset_Rsp", true);
        /// <summary>
        /// SecretZoneState1Ntf and SecretZoneStateNtf are separate classes on 0x2024 and 0x2025
        /// (8228-8229).
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_SecretZone_State1_Ntf = new ProtoID(0x2024, typeof(PlayerActivitySecretZoneState1Ntf), "CMD_PLAYER_ACTIVITY_SecretZone_State1_Ntf", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SecretZone_State_Ntf = new ProtoID(0x2025, typeof(PlayerActivitySecretZoneStateNtf), "CMD_PLAYER_ACTIVITY_SecretZone_State_Ntf", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SevenDayTarget_STATE_NTF = new ProtoID(0x2026, typeof(PlayerActivitySevenDayTargetStateNtf), "CMD_PLAYER_ACTIVITY_SevenDayTarget_STATE_NTF", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_ShoppingStreet_STATE_NTF = new ProtoID(0x2027, typeof(PlayerActivityShoppingStreetStateNtf), "CMD_PLAYER_ACTIVITY_ShoppingStreet_STATE_NTF", true);
        /// <summary>
        /// 0x2028 (8232). The StarDance buy-bottle request is at 0x8134.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_BuyBottle_Rsp = new ProtoID(0x2028, typeof(PlayerActivityStarDanceBuyBottleRsp), "CMD_PLAYER_ACTIVITY_StarDance_BuyBottle_Rsp", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_Exchange_Rsp = new ProtoID(0x2029, typeof(PlayerActivityStarDanceExchangeRsp), "CMD_PLAYER_ACTIVITY_StarDance_Exchange_Rsp", true);
        /// <summary>
        /// 0x202a (8234). The list claim-reward request is at 0x8136.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_List_ClaimReward_Rsp = new ProtoID(0x202a, typeof(PlayerActivityStarDanceListClaimRewardRsp), "CMD_PLAYER_ACTIVITY_StarDance_List_ClaimReward_Rsp", true);
        /// <summary>
        /// 0x202b (8235). PlayerActivityStarDanceListReq is at 0x8137.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_List_Rsp = new ProtoID(0x202b, typeof(PlayerActivityStarDanceListRsp), "CMD_PLAYER_ACTIVITY_StarDance_List_Rsp", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_Rsp = new ProtoID(0x202c, typeof(PlayerActivityStarDanceOpenExchangeUIRsp), "CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_Rsp", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_State_Ntf = new ProtoID(0x202d, typeof(PlayerActivityStarDanceStateNtf), "CMD_PLAYER_ACTIVITY_StarDance_State_Ntf", true);
        /// <summary>
        /// PlayerActivityStaticDataTables carries no Req, Rsp or Ntf suffix, and the registry
        /// treats it like any other body class at 0x202e (8238).
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_StaticDataTables = new ProtoID(0x202e, typeof(PlayerActivityStaticDataTables), "CMD_PLAYER_ACTIVITY_StaticDataTables", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_TotalConsumption_STATE_NTF = new ProtoID(0x202f, typeof(PlayerActivityTotalConsumptionStateNtf), "CMD_PLAYER_ACTIVITY_TotalConsumption_STATE_NTF", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_TotalOnlineGift_STATE_NTF = new ProtoID(0x2030, typeof(PlayerActivityTotalOnlineGiftStateNtf), "CMD_PLAYER_ACTIVITY_TotalOnlineGift_STATE_NTF", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_TotalOnline_STATE_NTF = new ProtoID(0x2031, typeof(PlayerActivityTotalOnlineStateNtf), "CMD_PLAYER_ACTIVITY_TotalOnline_STATE_NTF", true);
        /// <summary>
        /// 0x2032 (8242). The total-recharge state notice has no request.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_TotalRecharge_STATE_NTF = new ProtoID(0x2032, typeof(PlayerActivityTotalRechargeStateNtf), "CMD_PLAYER_ACTIVITY_TotalRecharge_STATE_NTF", true);
        /// <summary>
        /// 0x2033 (8243). PlayerAddPopularityForSomeoneReq is at 0x813d.
        /// </summary>
        public static ProtoID CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_RSP = new ProtoID(0x2033, typeof(PlayerAddPopularityForSomeoneRsp), "CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_RSP", true);
        /// <summary>
        /// 0x2034 (8244). PlayerAddWishReq is at 0x813e.
        /// </summary>
        public static ProtoID CMD_PLAYER_ADD_WISH_RSP = new ProtoID(0x2034, typeof(PlayerAddWishRsp), "CMD_PLAYER_ADD_WISH_RSP", true);
        public static ProtoID CMD_PLAYER_ATTR_CLIENT_NTF = new ProtoID(0x2035, typeof(PlayerAttrClientNtf), "CMD_PLAYER_ATTR_CLIENT_NTF", true);
        /// <summary>
        /// 0x2036 (8246). PlayerAttrLevelUpRewardReq is at 0x8149, next to its close-UI request at
        /// 0x8148.
        /// </summary>
        public static ProtoID CMD_PLAYER_ATTR_LevelUpRewardRsp = new ProtoID(0x2036, typeof(PlayerAttrLevelUpRewardRsp), "CMD_PLAYER_ATTR_LevelUpRewardRsp", true);
        /// <summary>
        /// 0x2037 (8247). PlayerCancelPartyEquipReq is at 0x8150.
        /// </summary>
        public static ProtoID CMD_PLAYER_CANCEL_PARTY_EQUIP_RSP = new ProtoID(0x2037, typeof(PlayerCancelPartyEquipRsp), "CMD_PLAYER_CANCEL_PARTY_EQUIP_RSP", true);
        /// <summary>
        /// 0x2038 (8248). PlayerChangeAttrReq is at 0x8151.
        /// </summary>
        public static ProtoID CMD_PLAYER_CHANGE_ATTR_RSP = new ProtoID(0x2038, typeof(PlayerChangeAttrRsp), "CMD_PLAYER_CHANGE_ATTR_RSP", true);
        public static ProtoID CMD_PLAYER_DATE_GROSS_QUEST_UPDATE_NTF = new ProtoID(0x2039, typeof(PlayerDateGrossQuestUpdateNtf), "CMD_PLAYER_DATE_GROSS_QUEST_UPDATE_NTF", true);
        /// <summary>
        /// 0x203a (8250). PlayerDateLoveValueExchangeReq is at 0x815a.
        /// </summary>
        public static ProtoID CMD_PLAYER_DATE_LOVE_VALUE_EXCHANGE_RSP = new ProtoID(0x203a, typeof(PlayerDateLoveValueExchangeRsp), "CMD_PLAYER_DATE_LOVE_VALUE_EXCHANGE_RSP", true);
        public static ProtoID CMD_PLAYER_DATE_QUEST_UPDATE_NTF = new ProtoID(0x203b, typeof(PlayerDateQuestUpdateNtf), "CMD_PLAYER_DATE_QUEST_UPDATE_NTF", true);
        /// <summary>
        /// 0x203c (8252). PlayerDateSelectClothesReq is at 0x815b.
        /// </summary>
        public static ProtoID CMD_PLAYER_DATE_SELECT_CLOTHES_RSP = new ProtoID(0x203c, typeof(PlayerDateSelectClothesRsp), "CMD_PLAYER_DATE_SELECT_CLOTHES_RSP", true);
        public static ProtoID CMD_PLAYER_DATE_SUIT_SELECTED_NTF = new ProtoID(0x203d, typeof(PlayerDateSuitSelectedNtf), "CMD_PLAYER_DATE_SUIT_SELECTED_NTF", true);
        /// <summary>
        /// DramaStageEndNtf (see DramaMessages) is registered under PLAYER, not DRAMA, and a reader
        /// finds it only through 0x203e (8254). It carries the score, star goals and reward string.
        /// </summary>
        public static ProtoID CMD_PLAYER_DRAMA_STAGE_END_NTF = new ProtoID(0x203e, typeof(DramaStageEndNtf), "CMD_PLAYER_DRAMA_STAGE_END_NTF", true);
        /// <summary>
        /// EnterStageRsp carries Error and StageId. Its name-matched EnterStageReq is at 0x815c
        /// (33116).
        /// </summary>
        public static ProtoID CMD_PLAYER_ENTER_STAGE_RSP = new ProtoID(0x203f, typeof(EnterStageRsp), "CMD_PLAYER_ENTER_STAGE_RSP", true);
        /// <summary>
        /// 0x2040 (8256). PlayerFreshenVipFairyReq is at 0x815f.
        /// </summary>
        public static ProtoID CMD_PLAYER_FRESHEN_VIP_FAIRY_RSP = new ProtoID(0x2040, typeof(PlayerFreshenVipFairyRsp), "CMD_PLAYER_FRESHEN_VIP_FAIRY_RSP", true);
        public static ProtoID CMD_PLAYER_GET_ACTIVITY_ITEMEXCHANGE_RSP = new ProtoID(0x2041, typeof(PlayerGetActivityItemExchangeRsp), "CMD_PLAYER_GET_ACTIVITY_ITEMEXCHANGE_RSP", true);
        /// <summary>
        /// 0x2042 (8258). GetPlayerAttrReq is at 0x8166.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_ATTR_RSP = new ProtoID(0x2042, typeof(GetPlayerAttrRsp), "CMD_PLAYER_GET_ATTR_RSP", true);
        /// <summary>
        /// 0x2043 (8259). GetPlayerBaseInfoReq is at 0x8167.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_BASEINFO_RSP = new ProtoID(0x2043, typeof(GetPlayerBaseInfoRsp), "CMD_PLAYER_GET_BASEINFO_RSP", true);
        public static ProtoID CMD_PLAYER_GET_FIRST_RECHARGE_STATE_RSP = new ProtoID(0x2044, typeof(PlayerGetFirstRechargeStateRsp), "CMD_PLAYER_GET_FIRST_RECHARGE_STATE_RSP", true);
        /// <summary>
        /// 0x2045 (8261). PlayerGetLoverDateLoverInfoReq is at 0x816a, next to a notice of the same
        /// stem at 0x8169.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_RSP = new ProtoID(0x2045, typeof(PlayerGetLoverDateLoverInfoRsp), "CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_RSP", true);
        public static ProtoID CMD_PLAYER_GET_MULTI_ATTR_RSP = new ProtoID(0x2046, typeof(GetMultiPlayerAttrRsp), "CMD_PLAYER_GET_MULTI_ATTR_RSP", true);
        /// <summary>
        /// 0x2047 (8263). PlayerGetOnlineRewardReq is at 0x816c.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_ONLINE_REWARD_RSP = new ProtoID(0x2047, typeof(PlayerGetOnlineRewardRsp), "CMD_PLAYER_GET_ONLINE_REWARD_RSP", true);
        public static ProtoID CMD_PLAYER_GET_OP_PANEL_ATTR_RSP = new ProtoID(0x2048, typeof(GetPlayerOpPanelAttrRsp), "CMD_PLAYER_GET_OP_PANEL_ATTR_RSP", true);
        /// <summary>
        /// 0x2049 (8265). PlayerGetShareTypeStateReq is at 0x8170.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_SHARETYPE_STATE_RSP = new ProtoID(0x2049, typeof(PlayerGetShareTypeStateRsp), "CMD_PLAYER_GET_SHARETYPE_STATE_RSP", true);
        public static ProtoID CMD_PLAYER_GET_SPECIALFAIRY_RSP = new ProtoID(0x204a, typeof(PlayerGetSpecialFairyRsp), "CMD_PLAYER_GET_SPECIALFAIRY_RSP", true);
        /// <summary>
        /// 0x204b (8267). PlayerGetVipEveryDayRewardReq is at 0x8172.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_VIPEVERYDAY_REWARD_RSP = new ProtoID(0x204b, typeof(PlayerGetVipEveryDayRewardRsp), "CMD_PLAYER_GET_VIPEVERYDAY_REWARD_RSP", true);
        public static ProtoID CMD_PLAYER_GET_WISHITEM_RSP = new ProtoID(0x204c, typeof(PlayerGetWishItemRsp), "CMD_PLAYER_GET_WISHITEM_RSP", true);
        /// <summary>
        /// 0x204d (8269). The wish star ranking list request is at 0x8178.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_WISHSTAR_RANKINGLIST_RSP = new ProtoID(0x204d, typeof(PlayerGetWishStarRankingListRsp), "CMD_PLAYER_GET_WISHSTAR_RANKINGLIST_RSP", true);
        public static ProtoID CMD_PLAYER_GET_WISHSTAR_RECORD_RSP = new ProtoID(0x204e, typeof(PlayerGetWishStarRecordRsp), "CMD_PLAYER_GET_WISHSTAR_RECORD_RSP", true);
        /// <summary>
        /// PlayerGetWishNtf at 0x204f and PlayerGetWishRsp at 0x2050 are separate classes.
        /// PlayerGetWishReq is at 0x817a.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_WISH_NTF = new ProtoID(0x204f, typeof(PlayerGetWishNtf), "CMD_PLAYER_GET_WISH_NTF", true);
        public static ProtoID CMD_PLAYER_GET_WISH_RSP = new ProtoID(0x2050, typeof(PlayerGetWishRsp), "CMD_PLAYER_GET_WISH_RSP", true);
        /// <summary>
        /// 0x2051 (8273). PlayerGiftRewardReq is at 0x817b.
        /// </summary>
        public static ProtoID CMD_PLAYER_GIFT_REWARD_RSP = new ProtoID(0x2051, typeof(PlayerGiftRewardRsp), "CMD_PLAYER_GIFT_REWARD_RSP", true);
        public static ProtoID CMD_PLAYER_INDIANA_CLOSE_NTF = new ProtoID(0x2052, typeof(IndianaCloseNtf), "CMD_PLAYER_INDIANA_CLOSE_NTF", true);
        /// <summary>
        /// 0x2053 (8275). The Indiana code-buy notice has no request.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_CODE_BUY_NTF = new ProtoID(0x2053, typeof(IndianaCodeBuyNtf), "CMD_PLAYER_INDIANA_CODE_BUY_NTF", true);
        public static ProtoID CMD_PLAYER_INDIANA_ITEM_UPDATE = new ProtoID(0x2054, typeof(IndianaItemUpdate), "CMD_PLAYER_INDIANA_ITEM_UPDATE", true);
        /// <summary>
        /// 0x2055 (8277). PlayerIndianaListReq is at 0x817e.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_LIST_NTF = new ProtoID(0x2055, typeof(PlayerIndianaListNtf), "CMD_PLAYER_INDIANA_LIST_NTF", true);
        public static ProtoID CMD_PLAYER_INDIANA_OPEN_REWARD_NTF = new ProtoID(0x2056, typeof(IndianaOpenRewardNtf), "CMD_PLAYER_INDIANA_OPEN_REWARD_NTF", true);
        /// <summary>
        /// 0x2057 (8279). PlayerIndianaResultQueryReq is at 0x8180.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_RESULT_QUERY_RSP = new ProtoID(0x2057, typeof(PlayerIndianaResultQueryRsp), "CMD_PLAYER_INDIANA_RESULT_QUERY_RSP", true);
        /// <summary>
        /// The class PlayerMyIndianaRecordRsp differs from the name's wording. Its request is at
        /// 0x8181.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_RESULT_RECORD_RSP = new ProtoID(0x2058, typeof(PlayerMyIndianaRecordRsp), "CMD_PLAYER_INDIANA_RESULT_RECORD_RSP", true);
        public static ProtoID CMD_PLAYER_INDIANA_REWARDABLE_NTF = new ProtoID(0x2059, typeof(IndianaRewardableNtf), "CMD_PLAYER_INDIANA_REWARDABLE_NTF", true);
        /// <summary>
        /// 0x205a (8282). PlayerIndianaReq is at 0x817f.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_RSP = new ProtoID(0x205a, typeof(PlayerIndianaRsp), "CMD_PLAYER_INDIANA_RSP", true);
        /// <summary>
        /// 0x205b (8283). PlayerInviteDateReq is at 0x8182.
        /// </summary>
        public static ProtoID CMD_PLAYER_INVITE_DATE_RSP = new ProtoID(0x205b, typeof(PlayerInviteDateRsp), "CMD_PLAYER_INVITE_DATE_RSP", true);
        public static ProtoID CMD_PLAYER_INVITE_REFUSED_NTF = new ProtoID(0x205c, typeof(PlayerInviteRefusedNtf), "CMD_PLAYER_INVITE_REFUSED_NTF", true);
        /// <summary>
        /// 0x205d (8285). PlayerLoverDateListReq is at 0x8188.
        /// </summary>
        public static ProtoID CMD_PLAYER_LOVER_DATE_LIST_RSP = new ProtoID(0x205d, typeof(PlayerLoverDateListRsp), "CMD_PLAYER_LOVER_DATE_LIST_RSP", true);
        public static ProtoID CMD_PLAYER_LOVE_DATE_DISMISS_NTF = new ProtoID(0x205e, typeof(PlayerLoveDateDismissNtf), "CMD_PLAYER_LOVE_DATE_DISMISS_NTF", true);
        public static ProtoID CMD_PLAYER_LOVE_GREETING_NTF = new ProtoID(0x205f, typeof(PlayerLoveGreetingNtf), "CMD_PLAYER_LOVE_GREETING_NTF", true);
        /// <summary>
        /// 0x2060 (8288). PlayerLoveGreetingReq is at 0x8189.
        /// </summary>
        public static ProtoID CMD_PLAYER_LOVE_GREETING_RSP = new ProtoID(0x2060, typeof(PlayerLoveGreetingRsp), "CMD_PLAYER_LOVE_GREETING_RSP", true);
        public static ProtoID CMD_PLAYER_OFFSET_NTF = new ProtoID(0x2061, typeof(PlayerOffsetNtf), "CMD_PLAYER_OFFSET_NTF", true);
        public static ProtoID CMD_PLAYER_ONLINE_REWARD_NTF = new ProtoID(0x2062, typeof(OnlineRewardNtf), "CMD_PLAYER_ONLINE_REWARD_NTF", true);
        /// <summary>
        /// 0x2063 (8291). PlayerRemoveWishReq is at 0x818d.
        /// </summary>
        public static ProtoID CMD_PLAYER_REMOVE_WISH_RSP = new ProtoID(0x2063, typeof(PlayerRemoveWishRsp), "CMD_PLAYER_REMOVE_WISH_RSP", true);
        public static ProtoID CMD_PLAYER_SETTING_NTF = new ProtoID(0x2064, typeof(PlayerSettingNtf), "CMD_PLAYER_SETTING_NTF", true);
        /// <summary>
        /// 0x2065 (8293). PlayerSettingReq is at 0x818e, and the get-setting pair is at
        /// 0x816e-0x816f.
        /// </summary>
        public static ProtoID CMD_PLAYER_SETTING_RSP = new ProtoID(0x2065, typeof(PlayerSettingRsp), "CMD_PLAYER_SETTING_RSP", true);
        /// <summary>
        /// 0x2066 (8294). PlayerOffsetReq is at 0x818f.
        /// </summary>
        public static ProtoID CMD_PLAYER_SET_OFFSET_RSP = new ProtoID(0x2066, typeof(PlayerOffsetRsp), "CMD_PLAYER_SET_OFFSET_RSP", true);
        public static ProtoID CMD_PLAYER_SHARE_Ntf = new ProtoID(0x2067, typeof(PlayerShareNtf), "CMD_PLAYER_SHARE_Ntf", true);
        /// <summary>
        /// 0x2068 (8296). PlayerShareReq is at 0x8192.
        /// </summary>
        public static ProtoID CMD_PLAYER_SHARE_RSP = new ProtoID(0x2068, typeof(PlayerShareRsp), "CMD_PLAYER_SHARE_RSP", true);
        /// <summary>
        /// PlayerStageInfoNtf is the full drama snapshot sent on PlayerStageInfoReq, which is
        /// registered at 0x8194 (33172). 0x2069 is 8297.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_INFO_NTF = new ProtoID(0x2069, typeof(PlayerStageInfoNtf), "CMD_PLAYER_STAGE_INFO_NTF", true);
        /// <summary>
        /// 0x206a (8298). StageRushRewardReq is at 0x8195.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_RUSH_REWARD_RSP = new ProtoID(0x206a, typeof(StageRushRewardRsp), "CMD_PLAYER_STAGE_RUSH_REWARD_RSP", true);
        /// <summary>
        /// StageRushUpdateNtf also travels nested in PlayerStageInfoNtf.RushNtf, and only the
        /// standalone form needs the id 0x206b (8299).
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_RUSH_UPDATE_NTF = new ProtoID(0x206b, typeof(StageRushUpdateNtf), "CMD_PLAYER_STAGE_RUSH_UPDATE_NTF", true);
        /// <summary>
        /// 0x206c (8300). StageStartRushReq, which carries StageId and Times, is at 0x8196.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_START_RUSH_RSP = new ProtoID(0x206c, typeof(StageStartRushRsp), "CMD_PLAYER_STAGE_START_RUSH_RSP", true);
        /// <summary>
        /// 0x206d (8301). StageStopRushReq is at 0x8197.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_STOP_RUSH_RSP = new ProtoID(0x206d, typeof(StageStopRushRsp), "CMD_PLAYER_STAGE_STOP_RUSH_RSP", true);
        public static ProtoID CMD_PLAYER_UPDATE_WISHSTAR_NTF = new ProtoID(0x206e, typeof(PlayerUpdateWishStarNtf), "CMD_PLAYER_UPDATE_WISHSTAR_NTF", true);
        /// <summary>
        /// 0x206f (8303) ends PLAYER. PlayerUseWishStarReq is at 0x819c.
        /// </summary>
        public static ProtoID CMD_PLAYER_USE_WISHSTAR_RSP = new ProtoID(0x206f, typeof(PlayerUseWishStarRsp), "CMD_PLAYER_USE_WISHSTAR_RSP", true);

        // PRODUCE
        public static ProtoID CMD_PRODUCE_HALOS_RSP = new ProtoID(0x2100, typeof(ProduceHalosRsp), "CMD_PRODUCE_HALOS_RSP", true);

        // PUBLISH
        public static ProtoID CMD_PUBLISH_TASK_CHANGE_NTF = new ProtoID(0x2200, typeof(PublishTaskChaneNtf), "CMD_PUBLISH_TASK_CHANGE_NTF", true);
        /// <summary>
        /// 0x2201 (8705). PublishTaskReq is at 0x819e.
        /// </summary>
        public static ProtoID CMD_PUBLISH_TASK_RSP = new ProtoID(0x2201, typeof(PublishTaskRsp), "CMD_PUBLISH_TASK_RSP", true);

        // QUEST
        public static ProtoID CMD_QUEST_ACCEPTQUEST_RSP = new ProtoID(0x2300, typeof(AcceptQuestRsp), "CMD_QUEST_ACCEPTQUEST_RSP", true);
        /// <summary>
        /// 0x2301 (8961). GetQuestTemplateInfoReq is at 0x81a6.
        /// </summary>
        public static ProtoID CMD_QUEST_GETQUESTTEMPLATEINFO_RSP = new ProtoID(0x2301, typeof(GetQuestTemplateInfoRsp), "CMD_QUEST_GETQUESTTEMPLATEINFO_RSP", true);
        public static ProtoID CMD_QUEST_READQUEST_RSP = new ProtoID(0x2302, typeof(ReadQuestRsp), "CMD_QUEST_READQUEST_RSP", true);
        /// <summary>
        /// 0x2303 (8963). This reply has no request of the same stem.
        /// </summary>
        public static ProtoID CMD_QUEST_REFRESHQUESTINFO_RSP = new ProtoID(0x2303, typeof(RefreshQuestInfoRsp), "CMD_QUEST_REFRESHQUESTINFO_RSP", true);
        public static ProtoID CMD_QUEST_RESETQUEST_RSP = new ProtoID(0x2304, typeof(ResetQuestRsp), "CMD_QUEST_RESETQUEST_RSP", true);
        /// <summary>
        /// 0x2305 (8965). SubmitQuestReq is at 0x81a9.
        /// </summary>
        public static ProtoID CMD_QUEST_SUBMITQUEST_RSP = new ProtoID(0x2305, typeof(SubmitQuestRsp), "CMD_QUEST_SUBMITQUEST_RSP", true);
        public static ProtoID CMD_QUEST_SYNCQUESTINFO_RSP = new ProtoID(0x2306, typeof(SyncQuestInfoRsp), "CMD_QUEST_SYNCQUESTINFO_RSP", true);
        /// <summary>
        /// 0x2307 (8967) ends QUEST.
        /// </summary>
        public static ProtoID CMD_QUEST_SYNCQUESTSTATUS_RSP = new ProtoID(0x2307, typeof(SyncQuestStatusRsp), "CMD_QUEST_SYNCQUESTSTATUS_RSP", true);

        // RENAME
        public static ProtoID CMD_RENAME_GUILD_RSP = new ProtoID(0x2400, typeof(RenameGuildRsp), "CMD_RENAME_GUILD_RSP", true);

        // SCENE
        public static ProtoID CMD_SCENE_AGREE_INVITED_JOINSCENE_FAIL_RSP = new ProtoID(0x2500, typeof(PlayerAgreeInvitedJoinSceneFailRsp), "CMD_SCENE_AGREE_INVITED_JOINSCENE_FAIL_RSP", true);
        public static ProtoID CMD_SCENE_ATTR_CHANGE_NTF = new ProtoID(0x2501, typeof(SceneAttrChangeNtf), "CMD_SCENE_ATTR_CHANGE_NTF", true);
        public static ProtoID CMD_SCENE_CHANGE_STATUS_NTF = new ProtoID(0x2502, typeof(PlayerChangeStatusNtf), "CMD_SCENE_CHANGE_STATUS_NTF", true);
        /// <summary>
        /// 0x2503 (9475). PlayerCreateSceneReq is at 0x81bb.
        /// </summary>
        public static ProtoID CMD_SCENE_CREATESCENE_RSP = new ProtoID(0x2503, typeof(PlayerCreateSceneRsp), "CMD_SCENE_CREATESCENE_RSP", true);
        /// <summary>
        /// 0x2504 (9476). GetInviteeListOfRandomReq is at 0x81bc.
        /// </summary>
        public static ProtoID CMD_SCENE_GET_INVITEE_LIST_RSP = new ProtoID(0x2504, typeof(GetInviteeListOfRandomRsp), "CMD_SCENE_GET_INVITEE_LIST_RSP", true);
        public static ProtoID CMD_SCENE_INVITE_PLAYER_JOINSCENE_REQ_NTF = new ProtoID(0x2505, typeof(PlayerInvitePlayerJoinSceneReqNtf), "CMD_SCENE_INVITE_PLAYER_JOINSCENE_REQ_NTF", true);
        public static ProtoID CMD_SCENE_JOINSCENE_REQ_FAIL_RSP = new ProtoID(0x2506, typeof(PlayerJoinSceneReqFailRsp), "CMD_SCENE_JOINSCENE_REQ_FAIL_RSP", true);
        /// <summary>
        /// 0x2507 (9479). PlayerKickPlayerInSceneReq is at 0x81bd.
        /// </summary>
        public static ProtoID CMD_SCENE_KICKPLAYER_INSCENE_FAIL_RSP = new ProtoID(0x2507, typeof(PlayerKickPlayerInSceneFailRsp), "CMD_SCENE_KICKPLAYER_INSCENE_FAIL_RSP", true);
        /// <summary>
        /// 0x2508 (9480). PlayerChangeSceneBriefInfoReq is at 0x81be, and the success notice is at
        /// 0x2509.
        /// </summary>
        public static ProtoID CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_FAIL_RSP = new ProtoID(0x2508, typeof(PlayerChangeSceneBriefInfoFailRsp), "CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_FAIL_RSP", true);
        public static ProtoID CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_NTF = new ProtoID(0x2509, typeof(PlayerChangeSceneBriefInfoNtf), "CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_NTF", true);
        /// <summary>
        /// 0x250a (9482). PlayerChangeStatusReq is at 0x81bf.
        /// </summary>
        public static ProtoID CMD_SCENE_PLAYER_CHANGE_STATUS_FAIL_RSP = new ProtoID(0x250a, typeof(PlayerChangeStatusFailRsp), "CMD_SCENE_PLAYER_CHANGE_STATUS_FAIL_RSP", true);
        /// <summary>
        /// 0x250b (9483). PlayerGetLineListReq is at 0x81c0.
        /// </summary>
        public static ProtoID CMD_SCENE_PLAYER_GET_LINE_LIST_RSP = new ProtoID(0x250b, typeof(PlayerGetLineListRsp), "CMD_SCENE_PLAYER_GET_LINE_LIST_RSP", true);
        public static ProtoID CMD_SCENE_PLAYER_ISKICKED_INSCENE_NTF = new ProtoID(0x250c, typeof(PlayerIsKickedInSceneNtf), "CMD_SCENE_PLAYER_ISKICKED_INSCENE_NTF", true);
        /// <summary>
        /// 0x250d (9485). PlayerJoinSceneReq is at 0x81c1.
        /// </summary>
        public static ProtoID CMD_SCENE_PLAYER_JOIN_SCENE_RSP = new ProtoID(0x250d, typeof(PlayerJoinSceneRsp), "CMD_SCENE_PLAYER_JOIN_SCENE_RSP", true);
        public static ProtoID CMD_SCENE_PLAYER_LEAVESCENE_NTF = new ProtoID(0x250e, typeof(PlayerLeaveSceneNtf), "CMD_SCENE_PLAYER_LEAVESCENE_NTF", true);
        /// <summary>
        /// 0x250f (9487). PlayerQuickJoinSceneReq is at 0x81c4.
        /// </summary>
        public static ProtoID CMD_SCENE_PLAYER_QUICK_JOIN_SCENE_FAIL_RSP = new ProtoID(0x250f, typeof(PlayerQuickJoinSceneFailRsp), "CMD_SCENE_PLAYER_QUICK_JOIN_SCENE_FAIL_RSP", true);
        /// <summary>
        /// 0x2510 (9488). PlayerSwitchLineReq is at 0x81c5.
        /// </summary>
        public static ProtoID CMD_SCENE_PLAYER_SWITCH_LINE_RSP = new ProtoID(0x2510, typeof(PlayerSwitchLineRsp), "CMD_SCENE_PLAYER_SWITCH_LINE_RSP", true);
        public static ProtoID CMD_SCENE_REFUSE_INVITED_JOINSCENE_REQ_RSP = new ProtoID(0x2511, typeof(PlayerRefuseInvitedJoinSceneReqRsp), "CMD_SCENE_REFUSE_INVITED_JOINSCENE_REQ_RSP", true);
        public static ProtoID CMD_SCENE_REQUIRE_PWD_NTF = new ProtoID(0x2512, typeof(RequirePwdNtf), "CMD_SCENE_REQUIRE_PWD_NTF", true);
        /// <summary>
        /// The CLINET spelling exists only in Name. The body class is PlayerTopPrizeNtfToClient,
        /// separate from PlayerTopPrizeNtf at 0x819a.
        /// </summary>
        public static ProtoID CMD_SCENE_TOP_PRIZE_NTF_TO_CLINET = new ProtoID(0x2513, typeof(PlayerTopPrizeNtfToClient), "CMD_SCENE_TOP_PRIZE_NTF_TO_CLINET", true);
        /// <summary>
        /// 0x2514 (9492) ends SCENE. PlayerTryJoinSceneReq is at 0x81c6.
        /// </summary>
        public static ProtoID CMD_SCENE_TRY_JOIN_SCENE_RSP = new ProtoID(0x2514, typeof(PlayerTryJoinSceneRsp), "CMD_SCENE_TRY_JOIN_SCENE_RSP", true);

        // SERVER
        public static ProtoID CMD_SERVER_VIPDUETIME_NTF = new ProtoID(0x2600, typeof(ServerVipDueTimeNtf), "CMD_SERVER_VIPDUETIME_NTF", true);

        // SIGNIN
        public static ProtoID CMD_SIGNIN_GET_SIGN_IN_REWARD_LIST_RSP = new ProtoID(0x2700, typeof(GetSignInRewardListRsp), "CMD_SIGNIN_GET_SIGN_IN_REWARD_LIST_RSP", true);
        /// <summary>
        /// 0x2701 (9985). GetSignInStateReq is at 0x81d3.
        /// </summary>
        public static ProtoID CMD_SIGNIN_GET_SIGN_IN_STATE_RSP = new ProtoID(0x2701, typeof(GetSignInStateRsp), "CMD_SIGNIN_GET_SIGN_IN_STATE_RSP", true);
        /// <summary>
        /// 0x2702 (9986). SetSignInMoodReq is at 0x81d4.
        /// </summary>
        public static ProtoID CMD_SIGNIN_SET_SIGN_IN_MOOD_RSP = new ProtoID(0x2702, typeof(SetSignInMoodRsp), "CMD_SIGNIN_SET_SIGN_IN_MOOD_RSP", true);
        /// <summary>
        /// 0x2703 (9987). SignInReq is at 0x81d5.
        /// </summary>
        public static ProtoID CMD_SIGNIN_SIGN_IN_RSP = new ProtoID(0x2703, typeof(SignInRsp), "CMD_SIGNIN_SIGN_IN_RSP", true);

        // SONGSCORE
        public static ProtoID CMD_SONGSCORE_RANK_RESET_NTF = new ProtoID(0x2800, typeof(SongScoreRankResetNtf), "CMD_SONGSCORE_RANK_RESET_NTF", true);

        // STAGE
        public static ProtoID CMD_STAGE_SCENE_STAR_ITEM_UPDATE = new ProtoID(0x2900, typeof(StageSceneStarItemUpdate), "CMD_STAGE_SCENE_STAR_ITEM_UPDATE", true);
        /// <summary>
        /// StageUpdateNtf carries one StageDataInfo.
        /// </summary>
        public static ProtoID CMD_STAGE_UPDATE_NTF = new ProtoID(0x2901, typeof(StageUpdateNtf), "CMD_STAGE_UPDATE_NTF", true);

        // SYNTHRSIZE
        public static ProtoID CMD_SYNTHRSIZE_JEWEL_RSP = new ProtoID(0x2a00, typeof(SynthesizeJewelRsp), "CMD_SYNTHRSIZE_JEWEL_RSP", true);

        // WEDDING
        public static ProtoID CMD_WEDDING_PLAYER_BLESS_FOR_COUPLE_RSP = new ProtoID(0x2b00, typeof(PlayerBlessForCoupleRsp), "CMD_WEDDING_PLAYER_BLESS_FOR_COUPLE_RSP", true);
        public static ProtoID CMD_WEDDING_PLAYER_BREAKUP_MARRY_NTF = new ProtoID(0x2b01, typeof(PlayerBreakUpMarryNtf), "CMD_WEDDING_PLAYER_BREAKUP_MARRY_NTF", true);
        /// <summary>
        /// 0x2b02 (11010). PlayerBreakUpMarryReq is at 0x81ea.
        /// </summary>
        public static ProtoID CMD_WEDDING_PLAYER_BREAKUP_MARRY_RSP = new ProtoID(0x2b02, typeof(PlayerBreakUpMarryRsp), "CMD_WEDDING_PLAYER_BREAKUP_MARRY_RSP", true);
        /// <summary>
        /// 0x2b03 (11011). PlayerChangeOathReq is at 0x81eb.
        /// </summary>
        public static ProtoID CMD_WEDDING_PLAYER_CHANGE_OATH_RSP = new ProtoID(0x2b03, typeof(PlayerChangeOathRsp), "CMD_WEDDING_PLAYER_CHANGE_OATH_RSP", true);
        public static ProtoID CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_NTF = new ProtoID(0x2b04, typeof(PlayerGoBackBreakUpMarryNtf), "CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_NTF", true);
        /// <summary>
        /// 0x2b05 (11013). PlayerGoBackBreakUpMarryReq is at 0x81ec.
        /// </summary>
        public static ProtoID CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_RSP = new ProtoID(0x2b05, typeof(PlayerGoBackBreakUpMarryRsp), "CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_RSP", true);

        // WEDDINGSCENE
        public static ProtoID CMD_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF = new ProtoID(0x2c00, typeof(WeddingSceneBlessingValueChangedNtf), "CMD_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", true);
        /// <summary>
        /// 0x2c01 (11265). WeddingCandiesDrawReq is at 0x81e4.
        /// </summary>
        public static ProtoID CMD_WEDDINGSCENE_CANDIES_DRAW_RSP = new ProtoID(0x2c01, typeof(WeddingCandiesDrawRsp), "CMD_WEDDINGSCENE_CANDIES_DRAW_RSP", true);
        public static ProtoID CMD_WEDDINGSCENE_CANDIES_DRAW_START_NTF = new ProtoID(0x2c02, typeof(WeddingCandiesDrawStartNtf), "CMD_WEDDINGSCENE_CANDIES_DRAW_START_NTF", true);
        /// <summary>
        /// 0x2c03 (11267). WeddingCreateRedEnvelopeReq is at 0x81e5.
        /// </summary>
        public static ProtoID CMD_WEDDINGSCENE_CREATE_RED_ENVELOPE_RSP = new ProtoID(0x2c03, typeof(WeddingCreateRedEnvelopeRsp), "CMD_WEDDINGSCENE_CREATE_RED_ENVELOPE_RSP", true);
        /// <summary>
        /// 0x2c04 (11268). WeddingGrabRedEnvelopeReq is at 0x81e6.
        /// </summary>
        public static ProtoID CMD_WEDDINGSCENE_GRAB_RED_ENVELOPE_RSP = new ProtoID(0x2c04, typeof(WeddingGrabRedEnvelopeRsp), "CMD_WEDDINGSCENE_GRAB_RED_ENVELOPE_RSP", true);
        public static ProtoID CMD_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF = new ProtoID(0x2c05, typeof(WeddingSceneRedEnvelopeChangedNtf), "CMD_WEDDINGSCENE_RED_ENVELOPE_CHANGED_NTF", true);
        public static ProtoID CMD_WEDDINGSCENE_START_CEREMONY_NTF = new ProtoID(0x2c06, typeof(WeddingSceneStartCeremonyNtf), "CMD_WEDDINGSCENE_START_CEREMONY_NTF", true);
        /// <summary>
        /// 0x2c07 (11271) is the highest number below the 0x8000 block.
        /// </summary>
        public static ProtoID CMD_WEDDINGSCENE_XINDONG_LOUD_SPEAKER_NUM_CHANGED_NTF = new ProtoID(0x2c07, typeof(WeddingSceneXinDongLoudSpeakerNumChangedNtf), "CMD_WEDDINGSCENE_XINDONG_LOUD_SPEAKER_NUM_CHANGED_NTF", true);

        // messages the code sends or receives by their body class only
        public static ProtoID CMD_ACTIVATED_MANUAL_BY_MONEY_REQ = new ProtoID(0x8000, typeof(ActivatedManualByMoneyReq), "CMD_ACTIVATED_MANUAL_BY_MONEY_REQ", true);
        /// <summary>
        /// 0x8001 (32769). ActivityAuctionCloseUIReq has no reply registered.
        /// </summary>
        public static ProtoID CMD_ACTIVITY_AUCTION_CLOSE_UI_REQ = new ProtoID(0x8001, typeof(ActivityAuctionCloseUIReq), "CMD_ACTIVITY_AUCTION_CLOSE_UI_REQ", true);
        public static ProtoID CMD_ACTIVITY_DARK_AUCTION_CLOSE_UI_REQ = new ProtoID(0x8002, typeof(ActivityDarkAuctionCloseUIReq), "CMD_ACTIVITY_DARK_AUCTION_CLOSE_UI_REQ", true);
        /// <summary>
        /// 0x8003 (32771). Notices in this block are read through the same number map as the
        /// grouped ids.
        /// </summary>
        public static ProtoID CMD_ACTIVITY_REWARD_ITEM_CHANGE_NTF = new ProtoID(0x8003, typeof(ActivityRewardItemChangeNtf), "CMD_ACTIVITY_REWARD_ITEM_CHANGE_NTF", true);
        public static ProtoID CMD_ACTIVITY_SWITCH_NTF = new ProtoID(0x8004, typeof(ActivitySwitchNtf), "CMD_ACTIVITY_SWITCH_NTF", true);
        /// <summary>
        /// AddBlackReq at 0x8005 and AddBlackRsp at 0x8006 (32773-32774) sit side by side, unlike
        /// pairs split between a group and this block.
        /// </summary>
        public static ProtoID CMD_ADD_BLACK_REQ = new ProtoID(0x8005, typeof(AddBlackReq), "CMD_ADD_BLACK_REQ", true);
        public static ProtoID CMD_ADD_BLACK_RSP = new ProtoID(0x8006, typeof(AddBlackRsp), "CMD_ADD_BLACK_RSP", true);
        public static ProtoID CMD_ADD_FRIEND_NTF = new ProtoID(0x8007, typeof(AddFriendNtf), "CMD_ADD_FRIEND_NTF", true);
        /// <summary>
        /// 0x8008 (32776). Its reply is 0x0200 in ADD.
        /// </summary>
        public static ProtoID CMD_ADD_MANUAL_EXP_BY_MONEY_REQ = new ProtoID(0x8008, typeof(AddManualExpByMoneyReq), "CMD_ADD_MANUAL_EXP_BY_MONEY_REQ", true);
        public static ProtoID CMD_ADD_MANUL_EXP_REQ = new ProtoID(0x8009, typeof(AddManulExpReq), "CMD_ADD_MANUL_EXP_REQ", true);
        /// <summary>
        /// A failure reply at 0x800a (32778), next to its request at 0x800b.
        /// </summary>
        public static ProtoID CMD_ANSWER_APPLY_FRIEND_FAIL_RSP = new ProtoID(0x800a, typeof(AnswerApplyFriendFailRsp), "CMD_ANSWER_APPLY_FRIEND_FAIL_RSP", true);
        public static ProtoID CMD_ANSWER_APPLY_FRIEND_REQ = new ProtoID(0x800b, typeof(AnswerApplyFriendReq), "CMD_ANSWER_APPLY_FRIEND_REQ", true);
        /// <summary>
        /// 0x800c (32780). ApplyAddFriendReq follows at 0x800d.
        /// </summary>
        public static ProtoID CMD_APPLY_ADD_FRIEND_FAIL_RSP = new ProtoID(0x800c, typeof(ApplyAddFriendFailRsp), "CMD_APPLY_ADD_FRIEND_FAIL_RSP", true);
        public static ProtoID CMD_APPLY_ADD_FRIEND_REQ = new ProtoID(0x800d, typeof(ApplyAddFriendReq), "CMD_APPLY_ADD_FRIEND_REQ", true);
        public static ProtoID CMD_BECOME_COUPLE_EVENT_NTF = new ProtoID(0x800e, typeof(BecomeCoupleEventNtf), "CMD_BECOME_COUPLE_EVENT_NTF", true);
        /// <summary>
        /// 0x800f (32783). NewbieTeachNtf at 0x80fa is a separate class.
        /// </summary>
        public static ProtoID CMD_BEGIN_NEWBIE_TEACH_NTF = new ProtoID(0x800f, typeof(BeginNewbieTeachNtf), "CMD_BEGIN_NEWBIE_TEACH_NTF", true);
        public static ProtoID CMD_BE_APPLY_ADD_FRIEND_NTF = new ProtoID(0x8010, typeof(BeApplyAddFriendNtf), "CMD_BE_APPLY_ADD_FRIEND_NTF", true);
        /// <summary>
        /// BuyGoodsReq at 0x8011 is separate from PlayerBuyGoodsReq at 0x814e, and each class has
        /// its own id.
        /// </summary>
        public static ProtoID CMD_BUY_GOODS_REQ = new ProtoID(0x8011, typeof(BuyGoodsReq), "CMD_BUY_GOODS_REQ", true);
        public static ProtoID CMD_BUY_MANUAL_POINTS_REQ = new ProtoID(0x8012, typeof(BuyManualPointsReq), "CMD_BUY_MANUAL_POINTS_REQ", true);
        public static ProtoID CMD_CANCEL_PUBLISH_TASK_REQ = new ProtoID(0x8013, typeof(CancelPublishTaskReq), "CMD_CANCEL_PUBLISH_TASK_REQ", true);
        public static ProtoID CMD_CHANGE_COUPLE_EXTRA_NTF = new ProtoID(0x8014, typeof(ChangeCoupleExtraNtf), "CMD_CHANGE_COUPLE_EXTRA_NTF", true);
        public static ProtoID CMD_CHANGE_DANCE_GROUP_EXTRA_NTF = new ProtoID(0x8015, typeof(ChangeDanceGroupExtraNtf), "CMD_CHANGE_DANCE_GROUP_EXTRA_NTF", true);
        public static ProtoID CMD_CHANGE_MALL_EXTRA_NTF = new ProtoID(0x8016, typeof(ChangeMallExtraNtf), "CMD_CHANGE_MALL_EXTRA_NTF", true);
        /// <summary>
        /// ChangeMoneyReq and ChangeMoneyRsp take 0x8017-0x8018 (32791-32792).
        /// </summary>
        public static ProtoID CMD_CHANGE_MONEY_REQ = new ProtoID(0x8017, typeof(ChangeMoneyReq), "CMD_CHANGE_MONEY_REQ", true);
        public static ProtoID CMD_CHANGE_MONEY_RSP = new ProtoID(0x8018, typeof(ChangeMoneyRsp), "CMD_CHANGE_MONEY_RSP", true);
        public static ProtoID CMD_CHAT_PLAYER_REQ = new ProtoID(0x8019, typeof(PlayerChatReq), "CMD_CHAT_PLAYER_REQ", true);
        /// <summary>
        /// 0x801a (32794). ClientSceneLoadCompletedReq has no reply registered.
        /// </summary>
        public static ProtoID CMD_CLIENT_SCENE_LOAD_COMPLETED_REQ = new ProtoID(0x801a, typeof(ClientSceneLoadCompletedReq), "CMD_CLIENT_SCENE_LOAD_COMPLETED_REQ", true);
        /// <summary>
        /// CloseMallReq and CloseMallRsp take 0x801b-0x801c, and the open pair is at 0x80fd-0x80fe.
        /// </summary>
        public static ProtoID CMD_CLOSE_MALL_REQ = new ProtoID(0x801b, typeof(CloseMallReq), "CMD_CLOSE_MALL_REQ", true);
        public static ProtoID CMD_CLOSE_MALL_RSP = new ProtoID(0x801c, typeof(CloseMallRsp), "CMD_CLOSE_MALL_RSP", true);
        public static ProtoID CMD_COUPLE_BREAK_UP_EVENT_NTF = new ProtoID(0x801d, typeof(CoupleBreakUpEventNtf), "CMD_COUPLE_BREAK_UP_EVENT_NTF", true);
        public static ProtoID CMD_COUPLE_DANCE_END_NTF = new ProtoID(0x801e, typeof(CoupleDanceEndNtf), "CMD_COUPLE_DANCE_END_NTF", true);
        public static ProtoID CMD_COUPLE_DATE_ACTIVITY_SETTING_NTF = new ProtoID(0x801f, typeof(CoupleDateActivitySettingNtf), "CMD_COUPLE_DATE_ACTIVITY_SETTING_NTF", true);
        public static ProtoID CMD_COUPLE_DATE_ACTIVITY_STATUS_NTF = new ProtoID(0x8020, typeof(CoupleDateActivityStatusNtf), "CMD_COUPLE_DATE_ACTIVITY_STATUS_NTF", true);
        /// <summary>
        /// The COUPLE requests run 0x8021-0x8026. Their replies sit at 0x0800-0x0809.
        /// </summary>
        public static ProtoID CMD_COUPLE_PLAYER_ANSWER_APPLYFOR_COUPLE_REQ = new ProtoID(0x8021, typeof(PlayerAnswerApplyForCoupleReq), "CMD_COUPLE_PLAYER_ANSWER_APPLYFOR_COUPLE_REQ", true);
        public static ProtoID CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_REQ = new ProtoID(0x8022, typeof(PlayerApplyForCoupleReq), "CMD_COUPLE_PLAYER_APPLYFOR_COUPLE_REQ", true);
        public static ProtoID CMD_COUPLE_PLAYER_BREAKUP_COUPLE_REQ = new ProtoID(0x8023, typeof(PlayerBreakUpCoupleReq), "CMD_COUPLE_PLAYER_BREAKUP_COUPLE_REQ", true);
        public static ProtoID CMD_COUPLE_PLAYER_GET_COUPLE_INFO_REQ = new ProtoID(0x8024, typeof(PlayerGetCoupleInfoReq), "CMD_COUPLE_PLAYER_GET_COUPLE_INFO_REQ", true);
        public static ProtoID CMD_COUPLE_PLAYER_GET_COUPLE_MESSAGEINFO_REQ = new ProtoID(0x8025, typeof(PlayerGetCoupleMessageInfoReq), "CMD_COUPLE_PLAYER_GET_COUPLE_MESSAGEINFO_REQ", true);
        public static ProtoID CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_REQ = new ProtoID(0x8026, typeof(PlayerSendCoupleMessageInfoReq), "CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_REQ", true);
        /// <summary>
        /// The DANCEGROUP requests run 0x8027-0x804a (32807-32842). Their replies are at
        /// 0x0900-0x0944.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_APPLYJOINDANCEGROUP_REQ = new ProtoID(0x8027, typeof(PlayerApplyJoinDanceGroupReq), "CMD_DANCEGROUP_APPLYJOINDANCEGROUP_REQ", true);
        public static ProtoID CMD_DANCEGROUP_APPROVEJOINDANCEGROUPAPPLY_REQ = new ProtoID(0x8028, typeof(ApproveJoinDanceGroupApplyReq), "CMD_DANCEGROUP_APPROVEJOINDANCEGROUPAPPLY_REQ", true);
        public static ProtoID CMD_DANCEGROUP_CANCELAPPLYJOINDANCEGROUP_REQ = new ProtoID(0x8029, typeof(PlayerCancelApplyJoinDanceGroupReq), "CMD_DANCEGROUP_CANCELAPPLYJOINDANCEGROUP_REQ", true);
        public static ProtoID CMD_DANCEGROUP_CANCELDISMISSDANCEGROUP_REQ = new ProtoID(0x802a, typeof(PlayerCancelDismissDanceGroupReq), "CMD_DANCEGROUP_CANCELDISMISSDANCEGROUP_REQ", true);
        public static ProtoID CMD_DANCEGROUP_CONFIRMFRIENDJOIN_REQ = new ProtoID(0x802b, typeof(ConfirmFriendJoinDanceGroupInvitingReq), "CMD_DANCEGROUP_CONFIRMFRIENDJOIN_REQ", true);
        /// <summary>
        /// 0x802c (32812). Its reply is 0x090a.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_CREATEDANCEGROUP_REQ = new ProtoID(0x802c, typeof(PlayerCreateDanceGroupReq), "CMD_DANCEGROUP_CREATEDANCEGROUP_REQ", true);
        public static ProtoID CMD_DANCEGROUP_DISMISSDANCEGROUP_REQ = new ProtoID(0x802d, typeof(PlayerDismissDanceGroupReq), "CMD_DANCEGROUP_DISMISSDANCEGROUP_REQ", true);
        public static ProtoID CMD_DANCEGROUP_DOODLEACTIVITYDOODLE_REQ = new ProtoID(0x802e, typeof(DoodleDGActivityDoodleReq), "CMD_DANCEGROUP_DOODLEACTIVITYDOODLE_REQ", true);
        public static ProtoID CMD_DANCEGROUP_DRAWACTIVITYBOOMREWARD_REQ = new ProtoID(0x802f, typeof(DrawDGActivityBoomRewardReq), "CMD_DANCEGROUP_DRAWACTIVITYBOOMREWARD_REQ", true);
        public static ProtoID CMD_DANCEGROUP_DRAWACTIVITYDOODLEFINISHREWARD_REQ = new ProtoID(0x8030, typeof(DrawDGActivityDoodleFinishRewardReq), "CMD_DANCEGROUP_DRAWACTIVITYDOODLEFINISHREWARD_REQ", true);
        public static ProtoID CMD_DANCEGROUP_DRAWACTIVITYMISSIONREWARD_REQ = new ProtoID(0x8031, typeof(DrawDGActivityMissionRewardReq), "CMD_DANCEGROUP_DRAWACTIVITYMISSIONREWARD_REQ", true);
        public static ProtoID CMD_DANCEGROUP_EDITANNOUNCEMENT_REQ = new ProtoID(0x8032, typeof(EditDanceGroupAnnouncementReq), "CMD_DANCEGROUP_EDITANNOUNCEMENT_REQ", true);
        public static ProtoID CMD_DANCEGROUP_EDITSUMMARY_REQ = new ProtoID(0x8033, typeof(EditDanceGroupSummaryReq), "CMD_DANCEGROUP_EDITSUMMARY_REQ", true);
        /// <summary>
        /// 0x8034 (32820). Its reply is 0x0916.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_ENTERROLEDANCEGROUP_REQ = new ProtoID(0x8034, typeof(EnterRoleDanceGroupReq), "CMD_DANCEGROUP_ENTERROLEDANCEGROUP_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYBOOMINFO_REQ = new ProtoID(0x8035, typeof(GetDGActivityBoomInfoReq), "CMD_DANCEGROUP_GETACTIVITYBOOMINFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYINFO_REQ = new ProtoID(0x8036, typeof(GetDanceGroupActivityInfoReq), "CMD_DANCEGROUP_GETACTIVITYINFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYMISSIONINFO_REQ = new ProtoID(0x8037, typeof(GetDGActivityMissionInfoReq), "CMD_DANCEGROUP_GETACTIVITYMISSIONINFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETACTIVITYSIGNININFO_REQ = new ProtoID(0x8038, typeof(GetDGActivitySignInInfoReq), "CMD_DANCEGROUP_GETACTIVITYSIGNININFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETDANCEGROUPINFOAPPLIEDLIST_REQ = new ProtoID(0x8039, typeof(PlayerGetDanceGroupInfoAppliedListReq), "CMD_DANCEGROUP_GETDANCEGROUPINFOAPPLIEDLIST_REQ", true);
        /// <summary>
        /// 0x803a (32826). Its reply is 0x091d.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_GETGROUPLISTPAGINGINFO_REQ = new ProtoID(0x803a, typeof(GetDanceGroupListPagingInfoReq), "CMD_DANCEGROUP_GETGROUPLISTPAGINGINFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETJOINDANCEGROUPAPPLICANTLIST_REQ = new ProtoID(0x803b, typeof(GetJoinDanceGroupApplicantListReq), "CMD_DANCEGROUP_GETJOINDANCEGROUPAPPLICANTLIST_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_REQ = new ProtoID(0x803c, typeof(GetRoleDanceGroupInfoReq), "CMD_DANCEGROUP_GETROLEDANCEGROUPINFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_REQ = new ProtoID(0x803d, typeof(GetRoleDanceGroupMemberPagingInfoReq), "CMD_DANCEGROUP_GETROLEDANCEGROUPMEMBERPAGINGINFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GETSTOREINFO_REQ = new ProtoID(0x803e, typeof(GetDanceGroupStoreInfoReq), "CMD_DANCEGROUP_GETSTOREINFO_REQ", true);
        public static ProtoID CMD_DANCEGROUP_GET_INVITEE_LIST_OF_DGMEMBERS_REQ = new ProtoID(0x803f, typeof(GetInviteeListOfDGMembersReq), "CMD_DANCEGROUP_GET_INVITEE_LIST_OF_DGMEMBERS_REQ", true);
        /// <summary>
        /// 0x8040 (32832). Its reply is 0x0923.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_INVITEFRIENDJOIN_REQ = new ProtoID(0x8040, typeof(InviteFriendJoinDanceGroupReq), "CMD_DANCEGROUP_INVITEFRIENDJOIN_REQ", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_CHANGE_DG_BADGE_REQ = new ProtoID(0x8041, typeof(PlayerChangeDGBadgeReq), "CMD_DANCEGROUP_PLAYER_CHANGE_DG_BADGE_REQ", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_CHANGE_DG_MEMBER_JOB_REQ = new ProtoID(0x8042, typeof(PlayerChangeMemberJobReq), "CMD_DANCEGROUP_PLAYER_CHANGE_DG_MEMBER_JOB_REQ", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_DONATE_DG_RES_REQ = new ProtoID(0x8043, typeof(PlayerDonateDGResourceReq), "CMD_DANCEGROUP_PLAYER_DONATE_DG_RES_REQ", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_GET_DG_RECORD_LIST_REQ = new ProtoID(0x8044, typeof(PlayerGetDanceGroupRecordListReq), "CMD_DANCEGROUP_PLAYER_GET_DG_RECORD_LIST_REQ", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_REQ = new ProtoID(0x8045, typeof(PlayerKickDanceGroupMemberReq), "CMD_DANCEGROUP_PLAYER_KICK_DG_MEMBER_REQ", true);
        /// <summary>
        /// 0x8046 (32838). Its reply is 0x092c.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_PLAYER_LEAVE_DG_REQ = new ProtoID(0x8046, typeof(PlayerLeaveDanceGroupReq), "CMD_DANCEGROUP_PLAYER_LEAVE_DG_REQ", true);
        public static ProtoID CMD_DANCEGROUP_PLAYER_RENAME_DG_JOB_NAME_REQ = new ProtoID(0x8047, typeof(PlayerRenameDGJobNameReq), "CMD_DANCEGROUP_PLAYER_RENAME_DG_JOB_NAME_REQ", true);
        public static ProtoID CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_REQ = new ProtoID(0x8048, typeof(RejectJoinDanceGroupApplyReq), "CMD_DANCEGROUP_REJECTJOINDANCEGROUPAPPLY_REQ", true);
        public static ProtoID CMD_DANCEGROUP_SIGNINACTIVITYSIGNIN_REQ = new ProtoID(0x8049, typeof(SignInDGActivityReq), "CMD_DANCEGROUP_SIGNINACTIVITYSIGNIN_REQ", true);
        /// <summary>
        /// 0x804a (32842). Its reply is 0x0933.
        /// </summary>
        public static ProtoID CMD_DANCEGROUP_SUBMITSTOREPURCHASE_REQ = new ProtoID(0x804a, typeof(SubmitDanceGroupStorePurchaseReq), "CMD_DANCEGROUP_SUBMITSTOREPURCHASE_REQ", true);
        /// <summary>
        /// The DANCESCENE requests run 0x804b-0x804f (32843-32847).
        /// </summary>
        public static ProtoID CMD_DANCESCENE_CHANGE_MUSIC_REQ = new ProtoID(0x804b, typeof(PlayerChangeMusicReq), "CMD_DANCESCENE_CHANGE_MUSIC_REQ", true);
        public static ProtoID CMD_DANCESCENE_CLOSE_DANCE_POSITION_REQ = new ProtoID(0x804c, typeof(CloseDancePositionReq), "CMD_DANCESCENE_CLOSE_DANCE_POSITION_REQ", true);
        public static ProtoID CMD_DANCESCENE_OPEN_DANCE_POSITION_REQ = new ProtoID(0x804d, typeof(OpenDancePositionReq), "CMD_DANCESCENE_OPEN_DANCE_POSITION_REQ", true);
        public static ProtoID CMD_DANCESCENE_REPORT_ROUND_INFO_REQ = new ProtoID(0x804e, typeof(ReportRoundInfoReq), "CMD_DANCESCENE_REPORT_ROUND_INFO_REQ", true);
        /// <summary>
        /// 0x804f (32847). Its failure reply is 0x0a0b.
        /// </summary>
        public static ProtoID CMD_DANCESCENE_START_REQ = new ProtoID(0x804f, typeof(PlayerStartReq), "CMD_DANCESCENE_START_REQ", true);
        /// <summary>
        /// DanceConsumeExploitReq and DanceConsumeExploitRsp are adjacent at 0x8050-0x8051.
        /// </summary>
        public static ProtoID CMD_DANCE_CONSUME_EXPLOIT_REQ = new ProtoID(0x8050, typeof(DanceConsumeExploitReq), "CMD_DANCE_CONSUME_EXPLOIT_REQ", true);
        public static ProtoID CMD_DANCE_CONSUME_EXPLOIT_RSP = new ProtoID(0x8051, typeof(DanceConsumeExploitRsp), "CMD_DANCE_CONSUME_EXPLOIT_RSP", true);
        /// <summary>
        /// The DANCE_GROUP spelling with an underscore sorts after DANCEGROUP and DANCESCENE, so
        /// these requests run 0x8052-0x806a (32850-32874).
        /// </summary>
        public static ProtoID CMD_DANCE_GROUP_BROADCAST_REQ = new ProtoID(0x8052, typeof(DanceGroupBroadcastReq), "CMD_DANCE_GROUP_BROADCAST_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_CREATE_RED_ENVELOPE_REQ = new ProtoID(0x8053, typeof(DanceGroupCreateRedEnvelopeReq), "CMD_DANCE_GROUP_CREATE_RED_ENVELOPE_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_DONATE_ETIQUETTE_REQ = new ProtoID(0x8054, typeof(DanceGroupDonateEtiquetteReq), "CMD_DANCE_GROUP_DONATE_ETIQUETTE_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x8055-0x8056, both in this block.
        /// </summary>
        public static ProtoID CMD_DANCE_GROUP_GET_DANCE_GROUP_MEMBER_REQ = new ProtoID(0x8055, typeof(DanceGroupGetDanceGroupMemberReq), "CMD_DANCE_GROUP_GET_DANCE_GROUP_MEMBER_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_GET_DANCE_GROUP_MEMBER_RSP = new ProtoID(0x8056, typeof(DanceGroupGetDanceGroupMemberRsp), "CMD_DANCE_GROUP_GET_DANCE_GROUP_MEMBER_RSP", true);
        public static ProtoID CMD_DANCE_GROUP_OPEN_RED_ENVELOPE_REQ = new ProtoID(0x8057, typeof(DanceGroupOpenRedEnvelopeReq), "CMD_DANCE_GROUP_OPEN_RED_ENVELOPE_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_REACH_ITEM_CHANGING_NTF = new ProtoID(0x8058, typeof(DanceGroupReachItemChangingNtf), "CMD_DANCE_GROUP_REACH_ITEM_CHANGING_NTF", true);
        /// <summary>
        /// 0x8059 (32857). Its reply is 0x0936.
        /// </summary>
        public static ProtoID CMD_DANCE_GROUP_WAR_CHALLENGE_REQ = new ProtoID(0x8059, typeof(DanceGroupWarChallengeReq), "CMD_DANCE_GROUP_WAR_CHALLENGE_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_EDIT_PARTICIPATE_MEMBER_REQ = new ProtoID(0x805a, typeof(DanceGroupWarEditParticipateMemberReq), "CMD_DANCE_GROUP_WAR_EDIT_PARTICIPATE_MEMBER_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_ENROLL_REQ = new ProtoID(0x805b, typeof(DanceGroupWarEnrollReq), "CMD_DANCE_GROUP_WAR_ENROLL_REQ", true);
        /// <summary>
        /// 0x805c (32860). Its reply is DanceGroupWarMainUIRsp at 0x093b.
        /// </summary>
        public static ProtoID CMD_DANCE_GROUP_WAR_MAIN_UI_REQ = new ProtoID(0x805c, typeof(DanceGroupWarMainUIReq), "CMD_DANCE_GROUP_WAR_MAIN_UI_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_OPEN_ENROLL_UI_REQ = new ProtoID(0x805d, typeof(DanceGroupWarOpenEnrollUIReq), "CMD_DANCE_GROUP_WAR_OPEN_ENROLL_UI_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_OPEN_PREPARE_UI_REQ = new ProtoID(0x805e, typeof(DanceGroupWarOpenPrepareUIReq), "CMD_DANCE_GROUP_WAR_OPEN_PREPARE_UI_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_OPEN_RANKING_LIST_UI_REQ = new ProtoID(0x805f, typeof(DanceGroupWarOpenRankingListUIReq), "CMD_DANCE_GROUP_WAR_OPEN_RANKING_LIST_UI_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_OPEN_REWARD_UI_REQ = new ProtoID(0x8060, typeof(DanceGroupWarOpenRewardUIReq), "CMD_DANCE_GROUP_WAR_OPEN_REWARD_UI_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_OPEN_STAGE_INFO_UI_REQ = new ProtoID(0x8061, typeof(DanceGroupWarOpenStageInfoUIReq), "CMD_DANCE_GROUP_WAR_OPEN_STAGE_INFO_UI_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_PARTICIPATE_MEMBER_LIST_REQ = new ProtoID(0x8062, typeof(DanceGroupWarParticipateMemberListReq), "CMD_DANCE_GROUP_WAR_PARTICIPATE_MEMBER_LIST_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x8063-0x8064 (32867-32868).
        /// </summary>
        public static ProtoID CMD_DANCE_GROUP_WAR_PLAYER_ENTER_STAGE_REQ = new ProtoID(0x8063, typeof(DanceGroupWarPlayerEnterStageReq), "CMD_DANCE_GROUP_WAR_PLAYER_ENTER_STAGE_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_PLAYER_ENTER_STAGE_RSP = new ProtoID(0x8064, typeof(DanceGroupWarPlayerEnterStageRsp), "CMD_DANCE_GROUP_WAR_PLAYER_ENTER_STAGE_RSP", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_PUSH_PRESIDENT_REQ = new ProtoID(0x8065, typeof(DanceGroupWarPushPresidentReq), "CMD_DANCE_GROUP_WAR_PUSH_PRESIDENT_REQ", true);
        /// <summary>
        /// 0x8066 (32870). This notice has no reply registered.
        /// </summary>
        public static ProtoID CMD_DANCE_GROUP_WAR_REPORT_ROUND_INFO_NTF = new ProtoID(0x8066, typeof(DanceGroupWarReportRoundInfoNtf), "CMD_DANCE_GROUP_WAR_REPORT_ROUND_INFO_NTF", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_SCORE_NTF = new ProtoID(0x8067, typeof(DanceGroupWarScoreNtf), "CMD_DANCE_GROUP_WAR_SCORE_NTF", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_SETTING_REQ = new ProtoID(0x8068, typeof(DanceGroupWarSettingReq), "CMD_DANCE_GROUP_WAR_SETTING_REQ", true);
        public static ProtoID CMD_DANCE_GROUP_WAR_STAGE_END_NTF = new ProtoID(0x8069, typeof(DanceGroupWarStageEndNtf), "CMD_DANCE_GROUP_WAR_STAGE_END_NTF", true);
        /// <summary>
        /// 0x806a (32874) ends the DANCE_GROUP requests. Its reply is 0x0944.
        /// </summary>
        public static ProtoID CMD_DANCE_GROUP_WAR_START_CHALLENGE_REQ = new ProtoID(0x806a, typeof(DanceGroupWarStartChallengeReq), "CMD_DANCE_GROUP_WAR_START_CHALLENGE_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x806b-0x806c.
        /// </summary>
        public static ProtoID CMD_DANCE_LOBBY_GET_COUPLE_DATE_EXP_INFO_REQ = new ProtoID(0x806b, typeof(DanceLobbyGetCoupleDateExpInfoReq), "CMD_DANCE_LOBBY_GET_COUPLE_DATE_EXP_INFO_REQ", true);
        public static ProtoID CMD_DANCE_LOBBY_GET_COUPLE_DATE_EXP_INFO_RSP = new ProtoID(0x806c, typeof(DanceLobbyGetCoupleDateExpInfoRsp), "CMD_DANCE_LOBBY_GET_COUPLE_DATE_EXP_INFO_RSP", true);
        public static ProtoID CMD_DANCE_SCENE_BRIEF_INFO_NTF = new ProtoID(0x806d, typeof(DanceSceneBriefInfoNtf), "CMD_DANCE_SCENE_BRIEF_INFO_NTF", true);
        /// <summary>
        /// 0x806e (32878).
        /// </summary>
        public static ProtoID CMD_DB_SET_SHOW_OFF_GROUP_INFO_REQ = new ProtoID(0x806e, typeof(DBSetShowOffGroupInfoReq), "CMD_DB_SET_SHOW_OFF_GROUP_INFO_REQ", true);
        public static ProtoID CMD_DISTRIBUTED_NTF = new ProtoID(0x806f, typeof(DistributedNtf), "CMD_DISTRIBUTED_NTF", true);
        /// <summary>
        /// DistributeReq and DistributeRsp are at 0x8070-0x8071, after DistributedNtf at 0x806f.
        /// </summary>
        public static ProtoID CMD_DISTRIBUTE_REQ = new ProtoID(0x8070, typeof(DistributeReq), "CMD_DISTRIBUTE_REQ", true);
        public static ProtoID CMD_DISTRIBUTE_RSP = new ProtoID(0x8071, typeof(DistributeRsp), "CMD_DISTRIBUTE_RSP", true);
        public static ProtoID CMD_DOODLE_DG_ACTIVITY_DOODLE_COMPLATE_NTF = new ProtoID(0x8072, typeof(DoodleDGActivityDoodleComplateNtf), "CMD_DOODLE_DG_ACTIVITY_DOODLE_COMPLATE_NTF", true);
        /// <summary>
        /// DramaBuyThewReq has no fields, so this id is the whole purchase request. Its reply is
        /// 0x0c00 (3072).
        /// </summary>
        public static ProtoID CMD_DRAMA_BUY_THEW_REQ = new ProtoID(0x8073, typeof(DramaBuyThewReq), "CMD_DRAMA_BUY_THEW_REQ", true);
        /// <summary>
        /// DramaCampRewardReq carries CampId and Friendship. Its reply is 0x0c01, which carries
        /// ErrorCode and Friendship.
        /// </summary>
        public static ProtoID CMD_DRAMA_CAMP_REWARD_REQ = new ProtoID(0x8074, typeof(DramaCampRewardReq), "CMD_DRAMA_CAMP_REWARD_REQ", true);
        /// <summary>
        /// 0x8075 (32885). Its reply is 0x0c03.
        /// </summary>
        public static ProtoID CMD_DRAMA_QUEST_LIST_REQ = new ProtoID(0x8075, typeof(DramaQuestListReq), "CMD_DRAMA_QUEST_LIST_REQ", true);
        /// <summary>
        /// 0x8076 (32886). Its reply is 0x0c04.
        /// </summary>
        public static ProtoID CMD_DRAMA_QUEST_REWARD_REQ = new ProtoID(0x8076, typeof(DramaQuestRewardReq), "CMD_DRAMA_QUEST_REWARD_REQ", true);
        /// <summary>
        /// 0x8077 (32887). Its reply is 0x0d00.
        /// </summary>
        public static ProtoID CMD_ENTER_PROXY_QUEST_CHAIN_STAGE_REQ = new ProtoID(0x8077, typeof(EnterProxyQuestChainStageReq), "CMD_ENTER_PROXY_QUEST_CHAIN_STAGE_REQ", true);
        public static ProtoID CMD_ENTER_QUEST_CHAIN_STAGE_REQ = new ProtoID(0x8078, typeof(EnterQuestChainStageReq), "CMD_ENTER_QUEST_CHAIN_STAGE_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x8079-0x807a, separate from the 0x8078/0x0d01 pair.
        /// </summary>
        public static ProtoID CMD_ENTER_QUEST_CHAIN_STAGE_SCENE_REQ = new ProtoID(0x8079, typeof(EnterQuestChainStageSceneReq), "CMD_ENTER_QUEST_CHAIN_STAGE_SCENE_REQ", true);
        public static ProtoID CMD_ENTER_QUEST_CHAIN_STAGE_SCENE_RSP = new ProtoID(0x807a, typeof(EnterQuestChainStageSceneRsp), "CMD_ENTER_QUEST_CHAIN_STAGE_SCENE_RSP", true);
        public static ProtoID CMD_EXCHANGE_QUEST_REWARD_REQ = new ProtoID(0x807b, typeof(GetExchangeQuestRewardReq), "CMD_EXCHANGE_QUEST_REWARD_REQ", true);
        /// <summary>
        /// The find-buff requests and replies run 0x807c-0x807f (32892-32895), in pairs.
        /// </summary>
        public static ProtoID CMD_FIND_BUFF_BY_ID_REQ = new ProtoID(0x807c, typeof(FindBuffByIdReq), "CMD_FIND_BUFF_BY_ID_REQ", true);
        public static ProtoID CMD_FIND_BUFF_BY_ID_RSP = new ProtoID(0x807d, typeof(FindBuffByIdRsp), "CMD_FIND_BUFF_BY_ID_RSP", true);
        public static ProtoID CMD_FIND_BUFF_BY_TYPE_REQ = new ProtoID(0x807e, typeof(FindBuffByTypeReq), "CMD_FIND_BUFF_BY_TYPE_REQ", true);
        public static ProtoID CMD_FIND_BUFF_BY_TYPE_RSP = new ProtoID(0x807f, typeof(FindBuffByTypeRsp), "CMD_FIND_BUFF_BY_TYPE_RSP", true);
        public static ProtoID CMD_FIND_DANCE_GROUP_REQ = new ProtoID(0x8080, typeof(FindDanceGroupReq), "CMD_FIND_DANCE_GROUP_REQ", true);
        /// <summary>
        /// The fireworks failure reply, notice and request are at 0x8081-0x8083. The PARTY
        /// fireworks pair is different.
        /// </summary>
        public static ProtoID CMD_FIREWORKS_FAIL_RSP = new ProtoID(0x8081, typeof(FireworksFailRsp), "CMD_FIREWORKS_FAIL_RSP", true);
        public static ProtoID CMD_FIREWORKS_NTF = new ProtoID(0x8082, typeof(FireworksNtf), "CMD_FIREWORKS_NTF", true);
        public static ProtoID CMD_FIREWORKS_REQ = new ProtoID(0x8083, typeof(FireworksReq), "CMD_FIREWORKS_REQ", true);
        /// <summary>
        /// 0x8084 (32900). Its reply is 0x0f00.
        /// </summary>
        public static ProtoID CMD_FRIEND_CHANGE_REMARK_NAME_REQ = new ProtoID(0x8084, typeof(ChangeRemarkNameReq), "CMD_FRIEND_CHANGE_REMARK_NAME_REQ", true);
        public static ProtoID CMD_FRIEND_GET_INVITEE_LIST_REQ = new ProtoID(0x8085, typeof(GetInviteeListOfFriendsReq), "CMD_FRIEND_GET_INVITEE_LIST_REQ", true);
        public static ProtoID CMD_FRIEND_GET_MANUAL_FRIEND_REQ = new ProtoID(0x8086, typeof(GetFriendManualRankReq), "CMD_FRIEND_GET_MANUAL_FRIEND_REQ", true);
        public static ProtoID CMD_FRIEND_INFO_CHANGE_NTF = new ProtoID(0x8087, typeof(FriendInfoChangeNtf), "CMD_FRIEND_INFO_CHANGE_NTF", true);
        /// <summary>
        /// GateClientHeartNtf is at 0x8088 (32904).
        /// </summary>
        public static ProtoID CMD_GATE_CLIENT_HEART_NTF = new ProtoID(0x8088, typeof(GateClientHeartNtf), "CMD_GATE_CLIENT_HEART_NTF", true);
        /// <summary>
        /// GateDisconnectedNtf is at 0x8089 (32905). The session's own connection notices are
        /// registered through ProtoIDReserve instead.
        /// </summary>
        public static ProtoID CMD_GATE_DISCONNECTED_NTF = new ProtoID(0x8089, typeof(GateDisconnectedNtf), "CMD_GATE_DISCONNECTED_NTF", true);
        /// <summary>
        /// A request and reply pair at 0x808a-0x808b.
        /// </summary>
        public static ProtoID CMD_GET_BLACK_LIST_REQ = new ProtoID(0x808a, typeof(GetBlackListReq), "CMD_GET_BLACK_LIST_REQ", true);
        public static ProtoID CMD_GET_BLACK_LIST_RSP = new ProtoID(0x808b, typeof(GetBlackListRsp), "CMD_GET_BLACK_LIST_RSP", true);
        public static ProtoID CMD_GET_DG_ACTIVITY_DOODLE_INFO_REQ = new ProtoID(0x808c, typeof(GetDGActivityDoodleInfoReq), "CMD_GET_DG_ACTIVITY_DOODLE_INFO_REQ", true);
        /// <summary>
        /// GetFriendListReq and GetFriendListRsp are at 0x808d-0x808e (32909-32910).
        /// </summary>
        public static ProtoID CMD_GET_FRIEND_LIST_REQ = new ProtoID(0x808d, typeof(GetFriendListReq), "CMD_GET_FRIEND_LIST_REQ", true);
        public static ProtoID CMD_GET_FRIEND_LIST_RSP = new ProtoID(0x808e, typeof(GetFriendListRsp), "CMD_GET_FRIEND_LIST_RSP", true);
        /// <summary>
        /// 0x808f (32911). Its reply is 0x1000.
        /// </summary>
        public static ProtoID CMD_GET_LOTTERY_REWARD_ITEM_LIST_REQ = new ProtoID(0x808f, typeof(GetLotteryRewardItemListReq), "CMD_GET_LOTTERY_REWARD_ITEM_LIST_REQ", true);
        public static ProtoID CMD_GET_MANUAL_LEVEL_REWARD_REQ = new ProtoID(0x8090, typeof(GetManualLevelRewardReq), "CMD_GET_MANUAL_LEVEL_REWARD_REQ", true);
        public static ProtoID CMD_GET_MANUAL_RANK_REQ = new ProtoID(0x8091, typeof(GetManualRankReq), "CMD_GET_MANUAL_RANK_REQ", true);
        public static ProtoID CMD_GET_MOMO_MEMBER_STATE_REQ = new ProtoID(0x8092, typeof(GetMomoMemberStateReq), "CMD_GET_MOMO_MEMBER_STATE_REQ", true);
        public static ProtoID CMD_GET_MY_SONGSCORE_RANK_LIST_REQ = new ProtoID(0x8093, typeof(GetMySongScoreRankListReq), "CMD_GET_MY_SONGSCORE_RANK_LIST_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x8094-0x8095.
        /// </summary>
        public static ProtoID CMD_GET_NO_DRAW_ATTR_ID_REQ = new ProtoID(0x8094, typeof(GetNoDrawAttrIDReq), "CMD_GET_NO_DRAW_ATTR_ID_REQ", true);
        public static ProtoID CMD_GET_NO_DRAW_ATTR_ID_RSP = new ProtoID(0x8095, typeof(GetNoDrawAttrIDRsp), "CMD_GET_NO_DRAW_ATTR_ID_RSP", true);
        public static ProtoID CMD_GET_OFFLINE_TARGET_ROLE_ITEM_DETAIL_INFO_REQ = new ProtoID(0x8096, typeof(GetOfflineTargetRoleItemDetailInfoReq), "CMD_GET_OFFLINE_TARGET_ROLE_ITEM_DETAIL_INFO_REQ", true);
        /// <summary>
        /// 0x8097 (32919). Its reply is 0x1005.
        /// </summary>
        public static ProtoID CMD_GET_POINTS_REWARD_REQ = new ProtoID(0x8097, typeof(GetPointsRewardReq), "CMD_GET_POINTS_REWARD_REQ", true);
        public static ProtoID CMD_GET_QUEST_CHAIN_STAR_REWARD_REQ = new ProtoID(0x8098, typeof(GetQuestChainStarRewardReq), "CMD_GET_QUEST_CHAIN_STAR_REWARD_REQ", true);
        public static ProtoID CMD_GET_QUEST_LEVEL_REWARD_REQ = new ProtoID(0x8099, typeof(GetQuestLevelRewardReq), "CMD_GET_QUEST_LEVEL_REWARD_REQ", true);
        public static ProtoID CMD_GET_RANK_ATTR_CHANGE_NTF = new ProtoID(0x809a, typeof(GetRankAttrChangeNtf), "CMD_GET_RANK_ATTR_CHANGE_NTF", true);
        /// <summary>
        /// 0x809b (32923). Its reply is 0x1008.
        /// </summary>
        public static ProtoID CMD_GET_RANK_REQ = new ProtoID(0x809b, typeof(GetRankListReq), "CMD_GET_RANK_REQ", true);
        public static ProtoID CMD_GET_SONGSCORE_RANK_LIST_REQ = new ProtoID(0x809c, typeof(GetSongScoreRankListReq), "CMD_GET_SONGSCORE_RANK_LIST_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x809d-0x809e (32925-32926).
        /// </summary>
        public static ProtoID CMD_GET_STRESS_TEST_ACCOUNT_LIST_REQ = new ProtoID(0x809d, typeof(GetStressTestAccountListReq), "CMD_GET_STRESS_TEST_ACCOUNT_LIST_REQ", true);
        public static ProtoID CMD_GET_STRESS_TEST_ACCOUNT_LIST_RSP = new ProtoID(0x809e, typeof(GetStressTestAccountListRsp), "CMD_GET_STRESS_TEST_ACCOUNT_LIST_RSP", true);
        /// <summary>
        /// GoodsListReq and GoodsListRsp are at 0x809f-0x80a0.
        /// </summary>
        public static ProtoID CMD_GOODS_LIST_REQ = new ProtoID(0x809f, typeof(GoodsListReq), "CMD_GOODS_LIST_REQ", true);
        public static ProtoID CMD_GOODS_LIST_RSP = new ProtoID(0x80a0, typeof(GoodsListRsp), "CMD_GOODS_LIST_RSP", true);
        /// <summary>
        /// 0x80a1 (32929). GuestLoginReq has no reply registered.
        /// </summary>
        public static ProtoID CMD_GUEST_LOGIN_REQ = new ProtoID(0x80a1, typeof(GuestLoginReq), "CMD_GUEST_LOGIN_REQ", true);
        /// <summary>
        /// The GUILDBOSS requests run 0x80a2-0x80b3 (32930-32947). Their replies are at
        /// 0x1100-0x1115.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_BOSS_PLAYER_EXCHANGE_REQ = new ProtoID(0x80a2, typeof(GuildBossPlayeExchangeReq), "CMD_GUILDBOSS_BOSS_PLAYER_EXCHANGE_REQ", true);
        public static ProtoID CMD_GUILDBOSS_OPEN_REPORT_UI_REQ = new ProtoID(0x80a3, typeof(GuildBossOpenReportUiReq), "CMD_GUILDBOSS_OPEN_REPORT_UI_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_BOSS_BLOOD_REQ = new ProtoID(0x80a4, typeof(GuildBossPlayerBossBloodReq), "CMD_GUILDBOSS_PLAYER_BOSS_BLOOD_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_BUY_FIGHT_TIMES_REQ = new ProtoID(0x80a5, typeof(GuildBossPlayerBuyFightTimesReq), "CMD_GUILDBOSS_PLAYER_BUY_FIGHT_TIMES_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_CHANGE_MOD_REQ = new ProtoID(0x80a6, typeof(GuildBossPlayerChangeModReq), "CMD_GUILDBOSS_PLAYER_CHANGE_MOD_REQ", true);
        /// <summary>
        /// 0x80a7 (32935). Its reply is 0x1107.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_FIGHT_REQ = new ProtoID(0x80a7, typeof(GuildBossPlayerFightReq), "CMD_GUILDBOSS_PLAYER_FIGHT_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_GET_PASS_STAGE_REWARD_REQ = new ProtoID(0x80a8, typeof(GuildBossPlayerGetPassStageRewardReq), "CMD_GUILDBOSS_PLAYER_GET_PASS_STAGE_REWARD_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_GET_SOCUNT_REWARD_REQ = new ProtoID(0x80a9, typeof(GuildBossPlayerGetSCountRewardReq), "CMD_GUILDBOSS_PLAYER_GET_SOCUNT_REWARD_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_GET_STAGE_DAMGE_REWARD_REQ = new ProtoID(0x80aa, typeof(GuildBossPlayerGetStageDamgeRewardReq), "CMD_GUILDBOSS_PLAYER_GET_STAGE_DAMGE_REWARD_REQ", true);
        /// <summary>
        /// 0x80ab (32939). Its reply is 0x110b.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_REQ = new ProtoID(0x80ab, typeof(GuildBossPlayerOpenBossMapUiReq), "CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_REQ = new ProtoID(0x80ac, typeof(GuildBossPlayerOpenBossStageUiReq), "CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_REQ = new ProtoID(0x80ad, typeof(GuildBossPlayerOpenRewardUiReq), "CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_OPEN_STAGE_REWARD_REQ = new ProtoID(0x80ae, typeof(GuildBossPlayerOpenStageRewardReq), "CMD_GUILDBOSS_PLAYER_OPEN_STAGE_REWARD_REQ", true);
        /// <summary>
        /// 0x80af (32943). Its reply is 0x110f.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_PLAYER_SCOUNT_REQ = new ProtoID(0x80af, typeof(GuildBossPlayerScountReq), "CMD_GUILDBOSS_PLAYER_SCOUNT_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PLAYER_UP_GRADE_REQ = new ProtoID(0x80b0, typeof(GuildBossPlayerUpGradeReq), "CMD_GUILDBOSS_PLAYER_UP_GRADE_REQ", true);
        public static ProtoID CMD_GUILDBOSS_PREPARE_OPEN_UI_REQ = new ProtoID(0x80b1, typeof(GuildBossPrepareOpenUiReq), "CMD_GUILDBOSS_PREPARE_OPEN_UI_REQ", true);
        public static ProtoID CMD_GUILDBOSS_SELECT_BOSS_OPEN_UI_REQ = new ProtoID(0x80b2, typeof(GuildBossSelectBossOpenUiReq), "CMD_GUILDBOSS_SELECT_BOSS_OPEN_UI_REQ", true);
        /// <summary>
        /// 0x80b3 (32947). Its reply is 0x1115.
        /// </summary>
        public static ProtoID CMD_GUILDBOSS_SELECT_BOSS_REQ = new ProtoID(0x80b3, typeof(GuildBossSelectBossReq), "CMD_GUILDBOSS_SELECT_BOSS_REQ", true);
        /// <summary>
        /// The GUILD_BOSS spelling sorts after GUILDBOSS. This request and reply pair sits at
        /// 0x80b4-0x80b5.
        /// </summary>
        public static ProtoID CMD_GUILD_BOSS_PLAYER_ENTER_STAGE_REQ = new ProtoID(0x80b4, typeof(GuildBossPlayerEnterStageReq), "CMD_GUILD_BOSS_PLAYER_ENTER_STAGE_REQ", true);
        public static ProtoID CMD_GUILD_BOSS_PLAYER_ENTER_STAGE_RSP = new ProtoID(0x80b5, typeof(GuildBossPlayerEnterStageRsp), "CMD_GUILD_BOSS_PLAYER_ENTER_STAGE_RSP", true);
        /// <summary>
        /// 0x80b6 (32950). Its reply is GuildBossOpenReportListRsp at 0x1112.
        /// </summary>
        public static ProtoID CMD_GUILD_BOSS_REPORT_LIST_REQ = new ProtoID(0x80b6, typeof(GuildBossReportListReq), "CMD_GUILD_BOSS_REPORT_LIST_REQ", true);
        public static ProtoID CMD_GUILD_BOSS_SCORE_NTF = new ProtoID(0x80b7, typeof(GuildBossScoreNtf), "CMD_GUILD_BOSS_SCORE_NTF", true);
        public static ProtoID CMD_GUILD_BOSS_STAGE_END_NTF = new ProtoID(0x80b8, typeof(GuildBossStageEndNtf), "CMD_GUILD_BOSS_STAGE_END_NTF", true);
        /// <summary>
        /// 0x80b9 (32953). The notice of the same stem is 0x0a05.
        /// </summary>
        public static ProtoID CMD_HASTEN_TO_READY_REQ = new ProtoID(0x80b9, typeof(HastenToReadyReq), "CMD_HASTEN_TO_READY_REQ", true);
        /// <summary>
        /// The head frame messages run 0x80ba-0x80c1 (32954-32961). Each request here has a notice
        /// or reply of its own class.
        /// </summary>
        public static ProtoID CMD_HEAD_FRAME_ADD_NTF = new ProtoID(0x80ba, typeof(HeadFrameAddNtf), "CMD_HEAD_FRAME_ADD_NTF", true);
        public static ProtoID CMD_HEAD_FRAME_ADD_REQ = new ProtoID(0x80bb, typeof(HeadFrameAddReq), "CMD_HEAD_FRAME_ADD_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x80bc-0x80bd.
        /// </summary>
        public static ProtoID CMD_HEAD_FRAME_LIST_REQ = new ProtoID(0x80bc, typeof(HeadFrameListReq), "CMD_HEAD_FRAME_LIST_REQ", true);
        public static ProtoID CMD_HEAD_FRAME_LIST_RSP = new ProtoID(0x80bd, typeof(HeadFrameListRsp), "CMD_HEAD_FRAME_LIST_RSP", true);
        public static ProtoID CMD_HEAD_FRAME_REMOVE_NTF = new ProtoID(0x80be, typeof(HeadFrameRemoveNtf), "CMD_HEAD_FRAME_REMOVE_NTF", true);
        public static ProtoID CMD_HEAD_FRAME_REMOVE_REQ = new ProtoID(0x80bf, typeof(HeadFrameRemoveReq), "CMD_HEAD_FRAME_REMOVE_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x80c0-0x80c1.
        /// </summary>
        public static ProtoID CMD_HEAD_FRAME_SELECT_REQ = new ProtoID(0x80c0, typeof(HeadFrameSelectReq), "CMD_HEAD_FRAME_SELECT_REQ", true);
        public static ProtoID CMD_HEAD_FRAME_SELECT_RSP = new ProtoID(0x80c1, typeof(HeadFrameSelectRsp), "CMD_HEAD_FRAME_SELECT_RSP", true);
        /// <summary>
        /// The ITEM requests run 0x80c2-0x80d8 (32962-32984). Most of their replies are at
        /// 0x1200-0x120f.
        /// </summary>
        public static ProtoID CMD_ITEM_ACTIVATE_SHOW_OFF_GROUP_NEXT_LEVEL_REQ = new ProtoID(0x80c2, typeof(ActivateShowOffGroupNextLevelReq), "CMD_ITEM_ACTIVATE_SHOW_OFF_GROUP_NEXT_LEVEL_REQ", true);
        public static ProtoID CMD_ITEM_ADD_REQ = new ProtoID(0x80c3, typeof(ItemAddReq), "CMD_ITEM_ADD_REQ", true);
        public static ProtoID CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_REQ = new ProtoID(0x80c4, typeof(ChangeClothesGroupNameReq), "CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_REQ", true);
        public static ProtoID CMD_ITEM_EQUIP_MULTI_REQ = new ProtoID(0x80c5, typeof(ItemEquipMultiReq), "CMD_ITEM_EQUIP_MULTI_REQ", true);
        /// <summary>
        /// ItemEquipReq and ItemEquipRsp are at 0x80c6-0x80c7, apart from ItemEquipMultiRsp at
        /// 0x1203.
        /// </summary>
        public static ProtoID CMD_ITEM_EQUIP_REQ = new ProtoID(0x80c6, typeof(ItemEquipReq), "CMD_ITEM_EQUIP_REQ", true);
        public static ProtoID CMD_ITEM_EQUIP_RSP = new ProtoID(0x80c7, typeof(ItemEquipRsp), "CMD_ITEM_EQUIP_RSP", true);
        public static ProtoID CMD_ITEM_EXPIRED_NTF = new ProtoID(0x80c8, typeof(ItemExpiredNtf), "CMD_ITEM_EXPIRED_NTF", true);
        public static ProtoID CMD_ITEM_GET_CLOTHES_GROUP_REQ = new ProtoID(0x80c9, typeof(GetClothesGroupReq), "CMD_ITEM_GET_CLOTHES_GROUP_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x80ca-0x80cb.
        /// </summary>
        public static ProtoID CMD_ITEM_GET_REQ = new ProtoID(0x80ca, typeof(ItemGetReq), "CMD_ITEM_GET_REQ", true);
        public static ProtoID CMD_ITEM_GET_RSP = new ProtoID(0x80cb, typeof(ItemGetRsp), "CMD_ITEM_GET_RSP", true);
        public static ProtoID CMD_ITEM_GET_TARGET_ROLE_ITEM_DETAIL_INFO_REQ = new ProtoID(0x80cc, typeof(GetTargetRoleItemDetailInfoReq), "CMD_ITEM_GET_TARGET_ROLE_ITEM_DETAIL_INFO_REQ", true);
        public static ProtoID CMD_ITEM_LIST_REQ = new ProtoID(0x80cd, typeof(ItemListReq), "CMD_ITEM_LIST_REQ", true);
        /// <summary>
        /// The remove requests and replies are at 0x80ce-0x80d1, in two pairs.
        /// </summary>
        public static ProtoID CMD_ITEM_REMOVE_EX_REQ = new ProtoID(0x80ce, typeof(ItemRemoveExReq), "CMD_ITEM_REMOVE_EX_REQ", true);
        public static ProtoID CMD_ITEM_REMOVE_EX_RSP = new ProtoID(0x80cf, typeof(ItemRemoveExRsp), "CMD_ITEM_REMOVE_EX_RSP", true);
        public static ProtoID CMD_ITEM_REMOVE_REQ = new ProtoID(0x80d0, typeof(ItemRemoveReq), "CMD_ITEM_REMOVE_REQ", true);
        public static ProtoID CMD_ITEM_REMOVE_RSP = new ProtoID(0x80d1, typeof(ItemRemoveRsp), "CMD_ITEM_REMOVE_RSP", true);
        public static ProtoID CMD_ITEM_SAVE_CLOTHES_GROUP_REQ = new ProtoID(0x80d2, typeof(SaveClothesGroupReq), "CMD_ITEM_SAVE_CLOTHES_GROUP_REQ", true);
        public static ProtoID CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_REQ = new ProtoID(0x80d3, typeof(SaveTradEquipModifyAttrReq), "CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_REQ", true);
        public static ProtoID CMD_ITEM_SHOW_OFF_GROUP_SWITCH_SET_REQ = new ProtoID(0x80d4, typeof(ShowOffGroupSwitchSetReq), "CMD_ITEM_SHOW_OFF_GROUP_SWITCH_SET_REQ", true);
        public static ProtoID CMD_ITEM_TRAD_EQUIP_CHANGE_NICKNAME_REQ = new ProtoID(0x80d5, typeof(TradEquipChangeNicknameReq), "CMD_ITEM_TRAD_EQUIP_CHANGE_NICKNAME_REQ", true);
        public static ProtoID CMD_ITEM_TRAD_EQUIP_UNLOCK_STYLE_REQ = new ProtoID(0x80d6, typeof(TradEquipUnlockStyleReq), "CMD_ITEM_TRAD_EQUIP_UNLOCK_STYLE_REQ", true);
        public static ProtoID CMD_ITEM_TRAD_EQUIP_USE_STYLE_REQ = new ProtoID(0x80d7, typeof(TradEquipUseStyleReq), "CMD_ITEM_TRAD_EQUIP_USE_STYLE_REQ", true);
        /// <summary>
        /// 0x80d8 (32984). Its reply is 0x120f.
        /// </summary>
        public static ProtoID CMD_ITEM_USE_REQ = new ProtoID(0x80d8, typeof(ItemUseReq), "CMD_ITEM_USE_REQ", true);
        public static ProtoID CMD_ITEM_XIN_DONG_LOUD_SPEAKER_USE_NTF = new ProtoID(0x80d9, typeof(ItemXinDongLoudSpeakerUseNtf), "CMD_ITEM_XIN_DONG_LOUD_SPEAKER_USE_NTF", true);
        /// <summary>
        /// KickAccountNtf is at 0x80da (32986).
        /// </summary>
        public static ProtoID CMD_KICK_ACCOUNT_NTF = new ProtoID(0x80da, typeof(KickAccountNtf), "CMD_KICK_ACCOUNT_NTF", true);
        /// <summary>
        /// The LOGIN requests are 0x80db-0x80dd. Their replies are at 0x1300, 0x1301 and 0x1303.
        /// </summary>
        public static ProtoID CMD_LOGIN_CREATE_ACCOUNT_REQ = new ProtoID(0x80db, typeof(CreateAccountReq), "CMD_LOGIN_CREATE_ACCOUNT_REQ", true);
        public static ProtoID CMD_LOGIN_CREATE_ROLE_REQ = new ProtoID(0x80dc, typeof(CreateRoleReq), "CMD_LOGIN_CREATE_ROLE_REQ", true);
        public static ProtoID CMD_LOGIN_USERLOGIN_REQ = new ProtoID(0x80dd, typeof(UserLoginReq), "CMD_LOGIN_USERLOGIN_REQ", true);
        public static ProtoID CMD_LOVER_DATE_ADD_FRIENDS_NTF = new ProtoID(0x80de, typeof(LoverDateAddFriendsNtf), "CMD_LOVER_DATE_ADD_FRIENDS_NTF", true);
        /// <summary>
        /// 0x80df (32991). Its reply is 0x1401.
        /// </summary>
        public static ProtoID CMD_LOVER_DATE_BREAK_UP_REQ = new ProtoID(0x80df, typeof(LoverDateBreakUpReq), "CMD_LOVER_DATE_BREAK_UP_REQ", true);
        public static ProtoID CMD_LOVER_DATE_CD_RESET_REQ = new ProtoID(0x80e0, typeof(LoverDateCdResetReq), "CMD_LOVER_DATE_CD_RESET_REQ", true);
        public static ProtoID CMD_LOVER_DATE_GROSS_QUEST_REWARD_REQ = new ProtoID(0x80e1, typeof(LoverDateGrossQuestRewardReq), "CMD_LOVER_DATE_GROSS_QUEST_REWARD_REQ", true);
        /// <summary>
        /// LoverDateQuestRewardReq and LoverDateQuestRewardRsp are at 0x80e2-0x80e3, apart from
        /// LoverQuestRewardRsp at 0x1405.
        /// </summary>
        public static ProtoID CMD_LOVER_DATE_QUEST_REWARD_REQ = new ProtoID(0x80e2, typeof(LoverDateQuestRewardReq), "CMD_LOVER_DATE_QUEST_REWARD_REQ", true);
        public static ProtoID CMD_LOVER_DATE_QUEST_REWARD_RSP = new ProtoID(0x80e3, typeof(LoverDateQuestRewardRsp), "CMD_LOVER_DATE_QUEST_REWARD_RSP", true);
        /// <summary>
        /// The MAIL requests run 0x80e4-0x80e8 (32996-33000).
        /// </summary>
        public static ProtoID CMD_MAIL_DELETEMAIL_REQ = new ProtoID(0x80e4, typeof(DeleteMailReq), "CMD_MAIL_DELETEMAIL_REQ", true);
        public static ProtoID CMD_MAIL_DRAWATTACHER_REQ = new ProtoID(0x80e5, typeof(DrawMailAttacherReq), "CMD_MAIL_DRAWATTACHER_REQ", true);
        public static ProtoID CMD_MAIL_GETLIST_REQ = new ProtoID(0x80e6, typeof(GetRoleMailListReq), "CMD_MAIL_GETLIST_REQ", true);
        public static ProtoID CMD_MAIL_READMAIL_REQ = new ProtoID(0x80e7, typeof(ReadMailReq), "CMD_MAIL_READMAIL_REQ", true);
        public static ProtoID CMD_MAIL_SENDMAIL_REQ = new ProtoID(0x80e8, typeof(SendMailReq), "CMD_MAIL_SENDMAIL_REQ", true);
        /// <summary>
        /// The MALL requests run 0x80e9-0x80ee. This block also holds MallItemObtainRsp at 0x80ec.
        /// </summary>
        public static ProtoID CMD_MALL_BROADCAST_UPDATE_GOODS_REQ = new ProtoID(0x80e9, typeof(GetUpdateGoodsListReq), "CMD_MALL_BROADCAST_UPDATE_GOODS_REQ", true);
        public static ProtoID CMD_MALL_GET_ALL_GOODS_LIST_REQ = new ProtoID(0x80ea, typeof(GetAllGoodsListReq), "CMD_MALL_GET_ALL_GOODS_LIST_REQ", true);
        public static ProtoID CMD_MALL_GET_RECOMMENDCLOTH_LIST_REQ = new ProtoID(0x80eb, typeof(GetRecommendClothListReq), "CMD_MALL_GET_RECOMMENDCLOTH_LIST_REQ", true);
        public static ProtoID CMD_MALL_ITEM_OBTAIN_RSP = new ProtoID(0x80ec, typeof(MallItemObtainRsp), "CMD_MALL_ITEM_OBTAIN_RSP", true);
        public static ProtoID CMD_MALL_PLAYER_BUY_MERCHANDISE_REQ = new ProtoID(0x80ed, typeof(PlayerBuyMerchandiseReq), "CMD_MALL_PLAYER_BUY_MERCHANDISE_REQ", true);
        public static ProtoID CMD_MALL_PLAYER_QUICK_BUY_GOODS_REQ = new ProtoID(0x80ee, typeof(PlayerQuickBuyGoodsReq), "CMD_MALL_PLAYER_QUICK_BUY_GOODS_REQ", true);
        /// <summary>
        /// 0x80ef (33007). Its reply is 0x1700.
        /// </summary>
        public static ProtoID CMD_MANUAL_EXCHANGE_REQ = new ProtoID(0x80ef, typeof(ManualExchangeReq), "CMD_MANUAL_EXCHANGE_REQ", true);
        public static ProtoID CMD_MANUAL_OPEN_MAIN_UI_REQ = new ProtoID(0x80f0, typeof(ManualOpenMainUIReq), "CMD_MANUAL_OPEN_MAIN_UI_REQ", true);
        /// <summary>
        /// ManualStageEndNtf is at 0x80f1 (33009).
        /// </summary>
        public static ProtoID CMD_MANUAL_STAGE_END_NTF = new ProtoID(0x80f1, typeof(ManualStageEndNtf), "CMD_MANUAL_STAGE_END_NTF", true);
        public static ProtoID CMD_MOMO_MEMBER_REWARD_REQ = new ProtoID(0x80f2, typeof(MomoMemberRewardReq), "CMD_MOMO_MEMBER_REWARD_REQ", true);
        public static ProtoID CMD_MOMO_MEMBER_STATE_NTF = new ProtoID(0x80f3, typeof(MomoMemberStateNtf), "CMD_MOMO_MEMBER_STATE_NTF", true);
        /// <summary>
        /// 0x80f4 (33012).
        /// </summary>
        public static ProtoID CMD_MONEY_COST_ATTR_CHANGE_NTF = new ProtoID(0x80f4, typeof(MoneyCostAttrChangeNtf), "CMD_MONEY_COST_ATTR_CHANGE_NTF", true);
        /// <summary>
        /// The MUSIC requests run 0x80f5-0x80f8 (33013-33016).
        /// </summary>
        public static ProtoID CMD_MUSIC_COLLECT_SONG_REQ = new ProtoID(0x80f5, typeof(CollectSongReq), "CMD_MUSIC_COLLECT_SONG_REQ", true);
        public static ProtoID CMD_MUSIC_GET_COLLECTED_SONG_LIST_REQ = new ProtoID(0x80f6, typeof(GetCollectedSongListReq), "CMD_MUSIC_GET_COLLECTED_SONG_LIST_REQ", true);
        public static ProtoID CMD_MUSIC_GET_NEWBIE_TEACH_REQ = new ProtoID(0x80f7, typeof(GetNewbieTeachReq), "CMD_MUSIC_GET_NEWBIE_TEACH_REQ", true);
        public static ProtoID CMD_MUSIC_UN_COLLECT_SONG_REQ = new ProtoID(0x80f8, typeof(UnCollectSongReq), "CMD_MUSIC_UN_COLLECT_SONG_REQ", true);
        /// <summary>
        /// 0x80f9 (33017). Its reply is 0x1b00.
        /// </summary>
        public static ProtoID CMD_NEARBY_ROLEINFO_REQ = new ProtoID(0x80f9, typeof(NearbyRoleInfoReq), "CMD_NEARBY_ROLEINFO_REQ", true);
        public static ProtoID CMD_NEWBIE_TEACH_NTF = new ProtoID(0x80fa, typeof(NewbieTeachNtf), "CMD_NEWBIE_TEACH_NTF", true);
        /// <summary>
        /// OnCrossTimeNtf at 0x80fb is separate from PlayerOnCrossTimeNtf at 0x818c.
        /// </summary>
        public static ProtoID CMD_ON_CROSS_TIME_NTF = new ProtoID(0x80fb, typeof(OnCrossTimeNtf), "CMD_ON_CROSS_TIME_NTF", true);
        /// <summary>
        /// 0x80fc (33020). Its reply is 0x1c00.
        /// </summary>
        public static ProtoID CMD_OPEN_AGENT_TASK_UI_REQ = new ProtoID(0x80fc, typeof(OpenAgentTaskUIReq), "CMD_OPEN_AGENT_TASK_UI_REQ", true);
        /// <summary>
        /// OpenMallReq and OpenMallRsp are at 0x80fd-0x80fe.
        /// </summary>
        public static ProtoID CMD_OPEN_MALL_REQ = new ProtoID(0x80fd, typeof(OpenMallReq), "CMD_OPEN_MALL_REQ", true);
        public static ProtoID CMD_OPEN_MALL_RSP = new ProtoID(0x80fe, typeof(OpenMallRsp), "CMD_OPEN_MALL_RSP", true);
        public static ProtoID CMD_OPEN_MANUAL_EXCHANGE_UI_REQ = new ProtoID(0x80ff, typeof(OpenManualExchangeUIReq), "CMD_OPEN_MANUAL_EXCHANGE_UI_REQ", true);
        /// <summary>
        /// 0x8100 is 33024, where the low byte rolls over into 0x81.
        /// </summary>
        public static ProtoID CMD_OPEN_POINTS_REWARD_UI_REQ = new ProtoID(0x8100, typeof(OpenPointsRewardUIReq), "CMD_OPEN_POINTS_REWARD_UI_REQ", true);
        public static ProtoID CMD_OPEN_QUEST_CHAIN_BRANCH_UI_REQ = new ProtoID(0x8101, typeof(OpenQuestChainBranchUIReq), "CMD_OPEN_QUEST_CHAIN_BRANCH_UI_REQ", true);
        public static ProtoID CMD_OPEN_QUEST_CHAIN_MAIN_UI_REQ = new ProtoID(0x8102, typeof(OpenQuestChainMainUIReq), "CMD_OPEN_QUEST_CHAIN_MAIN_UI_REQ", true);
        /// <summary>
        /// 0x8103 (33027) is followed in the text by 0x8230-0x8232 and then 0x8104. The order of
        /// these lines is free, since the maps are keyed by number and class.
        /// </summary>
        public static ProtoID CMD_OTHER_PLAYER_ACHIEVEMENT_LIST_REQ = new ProtoID(0x8103, typeof(OtherPlayerAchievementListReq), "CMD_OTHER_PLAYER_ACHIEVEMENT_LIST_REQ", true);
        /// <summary>
        /// 0x8230-0x8232 (33328-33330) lie outside the consecutive run, which tops out at 0x81ef,
        /// and a new id must still avoid them.
        /// </summary>
        public static ProtoID CMD_OTHER_PLAYER_ACHIEVEMENT_LIST_RSP = new ProtoID(0x8230, typeof(OtherPlayerAchievementListRsp), "CMD_OTHER_PLAYER_ACHIEVEMENT_LIST_RSP", true);
        public static ProtoID CMD_ACHIEVEMENT_UPDATE_NTF = new ProtoID(0x8231, typeof(AchievementUpdateNtf), "CMD_ACHIEVEMENT_UPDATE_NTF", true);
        /// <summary>
        /// 0x8232 (33330) is the highest number in the list.
        /// </summary>
        public static ProtoID CMD_ACHIEVEMENT_COMPLETED_NTF = new ProtoID(0x8232, typeof(AchievementCompletedNtf), "CMD_ACHIEVEMENT_COMPLETED_NTF", true);
        /// <summary>
        /// The party state notices run 0x8104-0x8111 (33028-33041), mixed with the party requests.
        /// </summary>
        public static ProtoID CMD_PARTY_BARBECUE_CONVENTION_STATE_NTF = new ProtoID(0x8104, typeof(PartyBarbecueConventionStateNtf), "CMD_PARTY_BARBECUE_CONVENTION_STATE_NTF", true);
        public static ProtoID CMD_PARTY_BARBECUE_STATE_NTF = new ProtoID(0x8105, typeof(PartyBarbecueStateNtf), "CMD_PARTY_BARBECUE_STATE_NTF", true);
        public static ProtoID CMD_PARTY_FIREWORKS_STATE_NTF = new ProtoID(0x8106, typeof(PartyFireworksStateNtf), "CMD_PARTY_FIREWORKS_STATE_NTF", true);
        /// <summary>
        /// 0x8107 (33031). Its reply is 0x1e05.
        /// </summary>
        public static ProtoID CMD_PARTY_INTERACTION_REQ = new ProtoID(0x8107, typeof(PlayerInteractionReq), "CMD_PARTY_INTERACTION_REQ", true);
        public static ProtoID CMD_PARTY_PLAYER_ACTIVITY_STATE_NTF = new ProtoID(0x8108, typeof(PartyPlayerActivityStateNtf), "CMD_PARTY_PLAYER_ACTIVITY_STATE_NTF", true);
        public static ProtoID CMD_PARTY_PLAYER_BARBECUE_FOOD_BUY_REQ = new ProtoID(0x8109, typeof(PlayerBarbecueFoodBuyReq), "CMD_PARTY_PLAYER_BARBECUE_FOOD_BUY_REQ", true);
        /// <summary>
        /// 0x810a (33034).
        /// </summary>
        public static ProtoID CMD_PARTY_PLAYER_COMMON_STATE_NTF = new ProtoID(0x810a, typeof(PartyPlayerCommonStateNtf), "CMD_PARTY_PLAYER_COMMON_STATE_NTF", true);
        public static ProtoID CMD_PARTY_PLAYER_FIREWORKS_OPEN_REQ = new ProtoID(0x810b, typeof(PlayerFireworksOpenReq), "CMD_PARTY_PLAYER_FIREWORKS_OPEN_REQ", true);
        public static ProtoID CMD_PARTY_PLAYER_PICK_ITEM_REQ = new ProtoID(0x810c, typeof(PlayerPickItemReq), "CMD_PARTY_PLAYER_PICK_ITEM_REQ", true);
        /// <summary>
        /// 0x810d (33037). Its reply is 0x1e09.
        /// </summary>
        public static ProtoID CMD_PARTY_PLAYER_STAR_BEACH_PICK_REQ = new ProtoID(0x810d, typeof(PlayerStarBeachPickReq), "CMD_PARTY_PLAYER_STAR_BEACH_PICK_REQ", true);
        public static ProtoID CMD_PARTY_SCENE_ACTIVITY_RANK_LIST_REQ = new ProtoID(0x810e, typeof(PartySceneActivityRankListReq), "CMD_PARTY_SCENE_ACTIVITY_RANK_LIST_REQ", true);
        /// <summary>
        /// PartySceneInfoNtf is at 0x810f (33039).
        /// </summary>
        public static ProtoID CMD_PARTY_SCENE_INFO_NTF = new ProtoID(0x810f, typeof(PartySceneInfoNtf), "CMD_PARTY_SCENE_INFO_NTF", true);
        public static ProtoID CMD_PARTY_SCENE_TEXT_NTF = new ProtoID(0x8110, typeof(PartySceneTextNtf), "CMD_PARTY_SCENE_TEXT_NTF", true);
        /// <summary>
        /// PartyStarBeachStateNtf is the notice that PartyBeachQustView.RefreshView takes. 0x8111
        /// is 33041.
        /// </summary>
        public static ProtoID CMD_PARTY_STAR_BEACH_STATE_NTF = new ProtoID(0x8111, typeof(PartyStarBeachStateNtf), "CMD_PARTY_STAR_BEACH_STATE_NTF", true);
        /// <summary>
        /// 0x8112 (33042). The notice of the same stem is 0x1e0f.
        /// </summary>
        public static ProtoID CMD_PARTY_THEME_LIST_REQ = new ProtoID(0x8112, typeof(PartyThemeListReq), "CMD_PARTY_THEME_LIST_REQ", true);
        /// <summary>
        /// The PAY requests run 0x8113-0x8115.
        /// </summary>
        public static ProtoID CMD_PAY_GETATTR_REQ = new ProtoID(0x8113, typeof(GetAttrReq), "CMD_PAY_GETATTR_REQ", true);
        public static ProtoID CMD_PAY_GET_ORDER_ID_REQ = new ProtoID(0x8114, typeof(GetOrderIdReq), "CMD_PAY_GET_ORDER_ID_REQ", true);
        public static ProtoID CMD_PAY_TRADE_REQ = new ProtoID(0x8115, typeof(TradeReq), "CMD_PAY_TRADE_REQ", true);
        /// <summary>
        /// 0x8116 (33046).
        /// </summary>
        public static ProtoID CMD_PICTURE_SERVER_URL_CHANGED_NTF = new ProtoID(0x8116, typeof(PictureServerUrlChangedNtf), "CMD_PICTURE_SERVER_URL_CHANGED_NTF", true);
        /// <summary>
        /// The PLAYER requests start here at 0x8117 (33047) and run to 0x819c. Their replies are
        /// mostly at 0x2000-0x206f.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACCEPT_DATE_INVITATION_REQ = new ProtoID(0x8117, typeof(PlayerAcceptDateInvitationReq), "CMD_PLAYER_ACCEPT_DATE_INVITATION_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_REQ = new ProtoID(0x8118, typeof(ActivityAuctionBiddingReq), "CMD_PLAYER_ACTIVITY_AUCTION_BIDDING_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_AUCTION_OPEN_UI_REQ = new ProtoID(0x8119, typeof(ActivityAuctionOpenUIReq), "CMD_PLAYER_ACTIVITY_AUCTION_OPEN_UI_REQ", true);
        /// <summary>
        /// 0x811a (33050). Its reply is 0x2006.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_BigMonthCard_Check_REQ = new ProtoID(0x811a, typeof(PlayerActivityBigMonthCardCheckReq), "CMD_PLAYER_ACTIVITY_BigMonthCard_Check_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_CLAIM_REWARD_REQ = new ProtoID(0x811b, typeof(PlayerActivityClaimRewardReq), "CMD_PLAYER_ACTIVITY_CLAIM_REWARD_REQ", true);
        /// <summary>
        /// 0x811c (33052). Its reply is 0x2009.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_CRAZY_INFO_REQ = new ProtoID(0x811c, typeof(PlayerActivityCrazyInfoReq), "CMD_PLAYER_ACTIVITY_CRAZY_INFO_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_CRAZY_REWARD_REQ = new ProtoID(0x811d, typeof(PlayerActivityCrazyRewardReq), "CMD_PLAYER_ACTIVITY_CRAZY_REWARD_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_Compensate_OpenUI_REQ = new ProtoID(0x811e, typeof(PlayerActivityCompensateOpenUIReq), "CMD_PLAYER_ACTIVITY_Compensate_OpenUI_REQ", true);
        /// <summary>
        /// 0x811f (33055). Its reply is 0x200c.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_DARK_AUCTION_BIDDING_REQ = new ProtoID(0x811f, typeof(ActivityDarkAuctionBiddingReq), "CMD_PLAYER_ACTIVITY_DARK_AUCTION_BIDDING_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_DARK_AUCTION_OPEN_UI_REQ = new ProtoID(0x8120, typeof(ActivityDarkAuctionOpenUIReq), "CMD_PLAYER_ACTIVITY_DARK_AUCTION_OPEN_UI_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_DISCOUNT_BUY_REQ = new ProtoID(0x8121, typeof(PlayerGetActivityDiscountBuyReq), "CMD_PLAYER_ACTIVITY_DISCOUNT_BUY_REQ", true);
        /// <summary>
        /// 0x8122 (33058). This open-UI request has no reply of the same stem.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_DISCOUNT_GIFT_PACKAGE_OPEN_UI_REQ = new ProtoID(0x8122, typeof(PlayerActivityDiscountGiftPackageOpenUIReq), "CMD_PLAYER_ACTIVITY_DISCOUNT_GIFT_PACKAGE_OPEN_UI_REQ", true);
        /// <summary>
        /// 0x8123 (33059). PlayerActivityGetListReq has no reply of the same stem.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_GET_LIST_REQ = new ProtoID(0x8123, typeof(PlayerActivityGetListReq), "CMD_PLAYER_ACTIVITY_GET_LIST_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_ITEMEXCHANGE_REQ = new ProtoID(0x8124, typeof(PlayerActivityItemExchangeReq), "CMD_PLAYER_ACTIVITY_ITEMEXCHANGE_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_ITEM_HOCK_REQ = new ProtoID(0x8125, typeof(PlayerItemHockReq), "CMD_PLAYER_ACTIVITY_ITEM_HOCK_REQ", true);
        /// <summary>
        /// 0x8126 (33062).
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_MONTH_CARD_OPEN_UI_REQ = new ProtoID(0x8126, typeof(PlayerActivityMonthCardOpenUIReq), "CMD_PLAYER_ACTIVITY_MONTH_CARD_OPEN_UI_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_MonthCard_Check_REQ = new ProtoID(0x8127, typeof(PlayerActivityMonthCardCheckReq), "CMD_PLAYER_ACTIVITY_MonthCard_Check_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_ROULETTE_OPEN_UI_REQ = new ProtoID(0x8128, typeof(PlayerActivityRouletteOpenUIReq), "CMD_PLAYER_ACTIVITY_ROULETTE_OPEN_UI_REQ", true);
        /// <summary>
        /// 0x8129 (33065). Its reply is 0x201a.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_Roulette_Draw_REQ = new ProtoID(0x8129, typeof(PlayerActivityRouletteDrawReq), "CMD_PLAYER_ACTIVITY_Roulette_Draw_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_Roulette_Exchange_REQ = new ProtoID(0x812a, typeof(PlayerActivityRouletteExchangeReq), "CMD_PLAYER_ACTIVITY_Roulette_Exchange_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_REQ = new ProtoID(0x812b, typeof(PlayerActivityRouletteOpenExchangeUIReq), "CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_REQ", true);
        /// <summary>
        /// 0x812c (33068). Its reply is 0x201e.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_SCRAPE_ACTION_REQ = new ProtoID(0x812c, typeof(PlayerActivityScrapeActionReq), "CMD_PLAYER_ACTIVITY_SCRAPE_ACTION_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SCRAPE_OPEN_UI_REQ = new ProtoID(0x812d, typeof(PlayerActivityScrapeOpenUIReq), "CMD_PLAYER_ACTIVITY_SCRAPE_OPEN_UI_REQ", true);
        /// <summary>
        /// 0x812e (33070).
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_SECRET_ZONE_OPEN_UI_REQ = new ProtoID(0x812e, typeof(PlayerActivitySecretZoneOpenUIReq), "CMD_PLAYER_ACTIVITY_SECRET_ZONE_OPEN_UI_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_BUY_REQ = new ProtoID(0x812f, typeof(PlayerActivitySevenDayLoginBuyReq), "CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_BUY_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x8130-0x8131 (33072-33073).
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_STAR_LIGHT_RANKING_LIST_REQ = new ProtoID(0x8130, typeof(PlayerActivityStarLightRankingListReq), "CMD_PLAYER_ACTIVITY_STAR_LIGHT_RANKING_LIST_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_STAR_LIGHT_RANKING_LIST_RSP = new ProtoID(0x8131, typeof(PlayerActivityStarLightRankingListRsp), "CMD_PLAYER_ACTIVITY_STAR_LIGHT_RANKING_LIST_RSP", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SecretZone_Draw_REQ = new ProtoID(0x8132, typeof(PlayerActivitySecretZoneDrawReq), "CMD_PLAYER_ACTIVITY_SecretZone_Draw_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_SecretZone_Reset_REQ = new ProtoID(0x8133, typeof(PlayerActivitySecretZoneResetReq), "CMD_PLAYER_ACTIVITY_SecretZone_Reset_REQ", true);
        /// <summary>
        /// The StarDance requests run 0x8134-0x8138 (33076-33080). Their replies are at
        /// 0x2028-0x202c.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_BuyBottle_REQ = new ProtoID(0x8134, typeof(PlayerActivityStarDanceBuyBottleReq), "CMD_PLAYER_ACTIVITY_StarDance_BuyBottle_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_Exchange_REQ = new ProtoID(0x8135, typeof(PlayerActivityStarDanceExchangeReq), "CMD_PLAYER_ACTIVITY_StarDance_Exchange_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_List_ClaimReward_REQ = new ProtoID(0x8136, typeof(PlayerActivityStarDanceListClaimRewardReq), "CMD_PLAYER_ACTIVITY_StarDance_List_ClaimReward_REQ", true);
        /// <summary>
        /// 0x8137 (33079). Its reply is 0x202b.
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_List_REQ = new ProtoID(0x8137, typeof(PlayerActivityStarDanceListReq), "CMD_PLAYER_ACTIVITY_StarDance_List_REQ", true);
        public static ProtoID CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_REQ = new ProtoID(0x8138, typeof(PlayerActivityStarDanceOpenExchangeUIReq), "CMD_PLAYER_ACTIVITY_StarDance_OpenExchangeUI_REQ", true);
        /// <summary>
        /// 0x8139 (33081).
        /// </summary>
        public static ProtoID CMD_PLAYER_ACTIVITY_TOTAL_ONLINE_OPEN_UI_REQ = new ProtoID(0x8139, typeof(PlayerActivityTotalOnlineOpenUIReq), "CMD_PLAYER_ACTIVITY_TOTAL_ONLINE_OPEN_UI_REQ", true);
        /// <summary>
        /// PlayerAddCoupleExpByDanceReq and PlayerAddCoupleExpByDanceRsp are at 0x813a-0x813b, with
        /// a notice at 0x813c.
        /// </summary>
        public static ProtoID CMD_PLAYER_ADD_COUPLE_EXP_BY_DANCE_REQ = new ProtoID(0x813a, typeof(PlayerAddCoupleExpByDanceReq), "CMD_PLAYER_ADD_COUPLE_EXP_BY_DANCE_REQ", true);
        public static ProtoID CMD_PLAYER_ADD_COUPLE_EXP_BY_DANCE_RSP = new ProtoID(0x813b, typeof(PlayerAddCoupleExpByDanceRsp), "CMD_PLAYER_ADD_COUPLE_EXP_BY_DANCE_RSP", true);
        public static ProtoID CMD_PLAYER_ADD_COUPLE_EXP_NTF = new ProtoID(0x813c, typeof(PlayerAddCoupleExpNtf), "CMD_PLAYER_ADD_COUPLE_EXP_NTF", true);
        public static ProtoID CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_REQ = new ProtoID(0x813d, typeof(PlayerAddPopularityForSomeoneReq), "CMD_PLAYER_ADD_POPULARITY_FOR_SOMEONE_REQ", true);
        public static ProtoID CMD_PLAYER_ADD_WISH_REQ = new ProtoID(0x813e, typeof(PlayerAddWishReq), "CMD_PLAYER_ADD_WISH_REQ", true);
        /// <summary>
        /// The marry answer request and reply are at 0x813f-0x8140 (33087-33088).
        /// </summary>
        public static ProtoID CMD_PLAYER_ANSWER_APPLY_FOR_MARRY_REQ = new ProtoID(0x813f, typeof(PlayerAnswerApplyForMarryReq), "CMD_PLAYER_ANSWER_APPLY_FOR_MARRY_REQ", true);
        public static ProtoID CMD_PLAYER_ANSWER_APPLY_FOR_MARRY_RSP = new ProtoID(0x8140, typeof(PlayerAnswerApplyForMarryRsp), "CMD_PLAYER_ANSWER_APPLY_FOR_MARRY_RSP", true);
        public static ProtoID CMD_PLAYER_ANSWER_ASK_FOR_GOODS_RSP = new ProtoID(0x8141, typeof(PlayerAnswerAskForGoodsRsp), "CMD_PLAYER_ANSWER_ASK_FOR_GOODS_RSP", true);
        /// <summary>
        /// The marry apply notice, request and reply are at 0x8142-0x8144.
        /// </summary>
        public static ProtoID CMD_PLAYER_APPLY_FOR_MARRY_NTF = new ProtoID(0x8142, typeof(PlayerApplyForMarryNtf), "CMD_PLAYER_APPLY_FOR_MARRY_NTF", true);
        public static ProtoID CMD_PLAYER_APPLY_FOR_MARRY_REQ = new ProtoID(0x8143, typeof(PlayerApplyForMarryReq), "CMD_PLAYER_APPLY_FOR_MARRY_REQ", true);
        public static ProtoID CMD_PLAYER_APPLY_FOR_MARRY_RSP = new ProtoID(0x8144, typeof(PlayerApplyForMarryRsp), "CMD_PLAYER_APPLY_FOR_MARRY_RSP", true);
        /// <summary>
        /// A request and reply pair at 0x8145-0x8146. The answer reply is at 0x8141.
        /// </summary>
        public static ProtoID CMD_PLAYER_ASK_FOR_GOODS_REQ = new ProtoID(0x8145, typeof(PlayerAskForGoodsReq), "CMD_PLAYER_ASK_FOR_GOODS_REQ", true);
        public static ProtoID CMD_PLAYER_ASK_FOR_GOODS_RSP = new ProtoID(0x8146, typeof(PlayerAskForGoodsRsp), "CMD_PLAYER_ASK_FOR_GOODS_RSP", true);
        /// <summary>
        /// PlayerAttrChangeNtf is at 0x8147 (33095). PlayerAttrSetNtf is at 0x814a.
        /// </summary>
        public static ProtoID CMD_PLAYER_ATTR_CHANGE_NTF = new ProtoID(0x8147, typeof(PlayerAttrChangeNtf), "CMD_PLAYER_ATTR_CHANGE_NTF", true);
        public static ProtoID CMD_PLAYER_ATTR_LEVEL_UP_REWARD_CLOSE_UI_REQ = new ProtoID(0x8148, typeof(PlayerAttrLevelUpRewardCloseUIReq), "CMD_PLAYER_ATTR_LEVEL_UP_REWARD_CLOSE_UI_REQ", true);
        /// <summary>
        /// 0x8149 (33097). Its reply is 0x2036.
        /// </summary>
        public static ProtoID CMD_PLAYER_ATTR_LEVEL_UP_REWARD_REQ = new ProtoID(0x8149, typeof(PlayerAttrLevelUpRewardReq), "CMD_PLAYER_ATTR_LEVEL_UP_REWARD_REQ", true);
        public static ProtoID CMD_PLAYER_ATTR_SET_NTF = new ProtoID(0x814a, typeof(PlayerAttrSetNtf), "CMD_PLAYER_ATTR_SET_NTF", true);
        /// <summary>
        /// 0x814b (33099).
        /// </summary>
        public static ProtoID CMD_PLAYER_BEHAVIOUR_REPORT_REQ = new ProtoID(0x814b, typeof(PlayerBehaviourReportReq), "CMD_PLAYER_BEHAVIOUR_REPORT_REQ", true);
        /// <summary>
        /// PlayerBreakUpMarryFailNowRsp differs in word order from PlayerBreakUpMarryNowFailRsp at
        /// 0x0804. They are separate classes with separate ids, and this one sits beside
        /// PlayerBreakUpMarryNowReq at 0x814d.
        /// </summary>
        public static ProtoID CMD_PLAYER_BREAK_UP_MARRY_NOW_FAIL_RSP = new ProtoID(0x814c, typeof(PlayerBreakUpMarryFailNowRsp), "CMD_PLAYER_BREAK_UP_MARRY_NOW_FAIL_RSP", true);
        public static ProtoID CMD_PLAYER_BREAK_UP_MARRY_NOW_REQ = new ProtoID(0x814d, typeof(PlayerBreakUpMarryNowReq), "CMD_PLAYER_BREAK_UP_MARRY_NOW_REQ", true);
        /// <summary>
        /// PlayerBuyGoodsReq and PlayerBuyGoodsRsp are at 0x814e-0x814f.
        /// </summary>
        public static ProtoID CMD_PLAYER_BUY_GOODS_REQ = new ProtoID(0x814e, typeof(PlayerBuyGoodsReq), "CMD_PLAYER_BUY_GOODS_REQ", true);
        public static ProtoID CMD_PLAYER_BUY_GOODS_RSP = new ProtoID(0x814f, typeof(PlayerBuyGoodsRsp), "CMD_PLAYER_BUY_GOODS_RSP", true);
        /// <summary>
        /// 0x8150 (33104). Its reply is 0x2037.
        /// </summary>
        public static ProtoID CMD_PLAYER_CANCEL_PARTY_EQUIP_REQ = new ProtoID(0x8150, typeof(PlayerCancelPartyEquipReq), "CMD_PLAYER_CANCEL_PARTY_EQUIP_REQ", true);
        public static ProtoID CMD_PLAYER_CHANGE_ATTR_REQ = new ProtoID(0x8151, typeof(PlayerChangeAttrReq), "CMD_PLAYER_CHANGE_ATTR_REQ", true);
        /// <summary>
        /// 0x8152 (33106).
        /// </summary>
        public static ProtoID CMD_PLAYER_CHANGE_LOCATION_REQ = new ProtoID(0x8152, typeof(PlayerChangeLocationReq), "CMD_PLAYER_CHANGE_LOCATION_REQ", true);
        /// <summary>
        /// The change-state-in-scene failure reply, notice and request are at 0x8153-0x8155.
        /// </summary>
        public static ProtoID CMD_PLAYER_CHANGE_STATE_IN_SCENE_FAIL_RSP = new ProtoID(0x8153, typeof(PlayerChangeStateInSceneFailRsp), "CMD_PLAYER_CHANGE_STATE_IN_SCENE_FAIL_RSP", true);
        public static ProtoID CMD_PLAYER_CHANGE_STATE_IN_SCENE_NTF = new ProtoID(0x8154, typeof(PlayerChangeStateInSceneNtf), "CMD_PLAYER_CHANGE_STATE_IN_SCENE_NTF", true);
        public static ProtoID CMD_PLAYER_CHANGE_STATE_IN_SCENE_REQ = new ProtoID(0x8155, typeof(PlayerChangeStateInSceneReq), "CMD_PLAYER_CHANGE_STATE_IN_SCENE_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x8156-0x8157.
        /// </summary>
        public static ProtoID CMD_PLAYER_CHECK_GET_REWARD_REQ = new ProtoID(0x8156, typeof(PlayerCheckGetRewardReq), "CMD_PLAYER_CHECK_GET_REWARD_REQ", true);
        public static ProtoID CMD_PLAYER_CHECK_GET_REWARD_RSP = new ProtoID(0x8157, typeof(PlayerCheckGetRewardRsp), "CMD_PLAYER_CHECK_GET_REWARD_RSP", true);
        /// <summary>
        /// A request and reply pair at 0x8158-0x8159 (33112-33113).
        /// </summary>
        public static ProtoID CMD_PLAYER_CLOSE_FRESHEN_FAIRY_TIPS_REQ = new ProtoID(0x8158, typeof(PlayerCloseFreshenFairyTipsReq), "CMD_PLAYER_CLOSE_FRESHEN_FAIRY_TIPS_REQ", true);
        public static ProtoID CMD_PLAYER_CLOSE_FRESHEN_FAIRY_TIPS_RSP = new ProtoID(0x8159, typeof(PlayerCloseFreshenFairyTipsRsp), "CMD_PLAYER_CLOSE_FRESHEN_FAIRY_TIPS_RSP", true);
        public static ProtoID CMD_PLAYER_DATE_LOVE_VALUE_EXCHANGE_REQ = new ProtoID(0x815a, typeof(PlayerDateLoveValueExchangeReq), "CMD_PLAYER_DATE_LOVE_VALUE_EXCHANGE_REQ", true);
        public static ProtoID CMD_PLAYER_DATE_SELECT_CLOTHES_REQ = new ProtoID(0x815b, typeof(PlayerDateSelectClothesReq), "CMD_PLAYER_DATE_SELECT_CLOTHES_REQ", true);
        /// <summary>
        /// EnterStageReq carries only StageId and sits at 0x815c (33116). Its reply is 0x203f.
        /// </summary>
        public static ProtoID CMD_PLAYER_ENTER_STAGE_REQ = new ProtoID(0x815c, typeof(EnterStageReq), "CMD_PLAYER_ENTER_STAGE_REQ", true);
        /// <summary>
        /// 0x815d (33117).
        /// </summary>
        public static ProtoID CMD_PLAYER_EXPAND_ERROR_CODE_NTF = new ProtoID(0x815d, typeof(PlayerExpandErrorCodeNtf), "CMD_PLAYER_EXPAND_ERROR_CODE_NTF", true);
        /// <summary>
        /// 0x815e (33118).
        /// </summary>
        public static ProtoID CMD_PLAYER_EXPAND_STATIC_DATA_NTF = new ProtoID(0x815e, typeof(PlayerExpandStaticDataNtf), "CMD_PLAYER_EXPAND_STATIC_DATA_NTF", true);
        public static ProtoID CMD_PLAYER_FRESHEN_VIP_FAIRY_REQ = new ProtoID(0x815f, typeof(PlayerFreshenVipFairyReq), "CMD_PLAYER_FRESHEN_VIP_FAIRY_REQ", true);
        /// <summary>
        /// The game-event notices run 0x8160-0x8164 (33120-33124).
        /// </summary>
        public static ProtoID CMD_PLAYER_GAME_EVENT_ACTIVITY_GENERIC_NTF = new ProtoID(0x8160, typeof(PlayerGameEventActivityGenericNtf), "CMD_PLAYER_GAME_EVENT_ACTIVITY_GENERIC_NTF", true);
        public static ProtoID CMD_PLAYER_GAME_EVENT_COMPLETE_ACTIVITY_NTF = new ProtoID(0x8161, typeof(PlayerGameEventCompleteActivityNtf), "CMD_PLAYER_GAME_EVENT_COMPLETE_ACTIVITY_NTF", true);
        public static ProtoID CMD_PLAYER_GAME_EVENT_CONSUMPTION_NTF = new ProtoID(0x8162, typeof(PlayerGameEventConsumptionNtf), "CMD_PLAYER_GAME_EVENT_CONSUMPTION_NTF", true);
        public static ProtoID CMD_PLAYER_GAME_EVENT_DANCE_NTF = new ProtoID(0x8163, typeof(PlayerGameEventDanceNtf), "CMD_PLAYER_GAME_EVENT_DANCE_NTF", true);
        public static ProtoID CMD_PLAYER_GAME_EVENT_RECHARGE_NTF = new ProtoID(0x8164, typeof(PlayerGameEventRechargeNtf), "CMD_PLAYER_GAME_EVENT_RECHARGE_NTF", true);
        /// <summary>
        /// 0x8165 (33125). Its reply is 0x2041.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_ACTIVITY_ITEMEXCHANGE_REQ = new ProtoID(0x8165, typeof(PlayerGetActivityItemExchangeReq), "CMD_PLAYER_GET_ACTIVITY_ITEMEXCHANGE_REQ", true);
        public static ProtoID CMD_PLAYER_GET_ATTR_REQ = new ProtoID(0x8166, typeof(GetPlayerAttrReq), "CMD_PLAYER_GET_ATTR_REQ", true);
        /// <summary>
        /// 0x8167 (33127). Its reply is 0x2043.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_BASEINFO_REQ = new ProtoID(0x8167, typeof(GetPlayerBaseInfoReq), "CMD_PLAYER_GET_BASEINFO_REQ", true);
        public static ProtoID CMD_PLAYER_GET_FIRST_RECHARGE_STATE_REQ = new ProtoID(0x8168, typeof(PlayerGetFirstRechargeStateReq), "CMD_PLAYER_GET_FIRST_RECHARGE_STATE_REQ", true);
        /// <summary>
        /// A notice at 0x8169 beside the request at 0x816a. Its reply is 0x2045.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_NTF = new ProtoID(0x8169, typeof(PlayerGetLoverDateLoverInfoNtf), "CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_NTF", true);
        public static ProtoID CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_REQ = new ProtoID(0x816a, typeof(PlayerGetLoverDateLoverInfoReq), "CMD_PLAYER_GET_LOVER_DATE_LOVER_INFO_REQ", true);
        public static ProtoID CMD_PLAYER_GET_MULTI_ATTR_REQ = new ProtoID(0x816b, typeof(GetMultiPlayerAttrReq), "CMD_PLAYER_GET_MULTI_ATTR_REQ", true);
        /// <summary>
        /// 0x816c (33132). Its reply is 0x2047.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_ONLINE_REWARD_REQ = new ProtoID(0x816c, typeof(PlayerGetOnlineRewardReq), "CMD_PLAYER_GET_ONLINE_REWARD_REQ", true);
        public static ProtoID CMD_PLAYER_GET_OP_PANEL_ATTR_REQ = new ProtoID(0x816d, typeof(GetPlayerOpPanelAttrReq), "CMD_PLAYER_GET_OP_PANEL_ATTR_REQ", true);
        /// <summary>
        /// PlayerGetSettingReq and PlayerGetSettingRsp are at 0x816e-0x816f (33134-33135).
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_SETTING_REQ = new ProtoID(0x816e, typeof(PlayerGetSettingReq), "CMD_PLAYER_GET_SETTING_REQ", true);
        public static ProtoID CMD_PLAYER_GET_SETTING_RSP = new ProtoID(0x816f, typeof(PlayerGetSettingRsp), "CMD_PLAYER_GET_SETTING_RSP", true);
        public static ProtoID CMD_PLAYER_GET_SHARETYPE_STATE_REQ = new ProtoID(0x8170, typeof(PlayerGetShareTypeStateReq), "CMD_PLAYER_GET_SHARETYPE_STATE_REQ", true);
        /// <summary>
        /// 0x8171 (33137). Its reply is 0x204a.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_SPECIALFAIRY_REQ = new ProtoID(0x8171, typeof(PlayerGetSpecialFairyReq), "CMD_PLAYER_GET_SPECIALFAIRY_REQ", true);
        public static ProtoID CMD_PLAYER_GET_VIPEVERYDAY_REWARD_REQ = new ProtoID(0x8172, typeof(PlayerGetVipEveryDayRewardReq), "CMD_PLAYER_GET_VIPEVERYDAY_REWARD_REQ", true);
        /// <summary>
        /// The VIP info pair is at 0x8173-0x8174, and the VIP upgrade reward pair at 0x8175-0x8176.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_VIP_INFO_REQ = new ProtoID(0x8173, typeof(PlayerGetVipInfoReq), "CMD_PLAYER_GET_VIP_INFO_REQ", true);
        public static ProtoID CMD_PLAYER_GET_VIP_INFO_RSP = new ProtoID(0x8174, typeof(PlayerGetVipInfoRsp), "CMD_PLAYER_GET_VIP_INFO_RSP", true);
        public static ProtoID CMD_PLAYER_GET_VIP_UP_GRADE_REWARD_REQ = new ProtoID(0x8175, typeof(PlayerGetVipUpGradeRewardReq), "CMD_PLAYER_GET_VIP_UP_GRADE_REWARD_REQ", true);
        public static ProtoID CMD_PLAYER_GET_VIP_UP_GRADE_REWARD_RSP = new ProtoID(0x8176, typeof(PlayerGetVipUpGradeRewardRsp), "CMD_PLAYER_GET_VIP_UP_GRADE_REWARD_RSP", true);
        /// <summary>
        /// 0x8177 (33143). Its reply is 0x204c.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_WISHITEM_REQ = new ProtoID(0x8177, typeof(PlayerGetWishItemReq), "CMD_PLAYER_GET_WISHITEM_REQ", true);
        public static ProtoID CMD_PLAYER_GET_WISHSTAR_RANKINGLIST_REQ = new ProtoID(0x8178, typeof(PlayerGetWishStarRankingListReq), "CMD_PLAYER_GET_WISHSTAR_RANKINGLIST_REQ", true);
        public static ProtoID CMD_PLAYER_GET_WISHSTAR_RECORD_REQ = new ProtoID(0x8179, typeof(PlayerGetWishStarRecordReq), "CMD_PLAYER_GET_WISHSTAR_RECORD_REQ", true);
        /// <summary>
        /// 0x817a (33146). Its reply is 0x2050.
        /// </summary>
        public static ProtoID CMD_PLAYER_GET_WISH_REQ = new ProtoID(0x817a, typeof(PlayerGetWishReq), "CMD_PLAYER_GET_WISH_REQ", true);
        public static ProtoID CMD_PLAYER_GIFT_REWARD_REQ = new ProtoID(0x817b, typeof(PlayerGiftRewardReq), "CMD_PLAYER_GIFT_REWARD_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x817c-0x817d.
        /// </summary>
        public static ProtoID CMD_PLAYER_GIVE_GOODS_REQ = new ProtoID(0x817c, typeof(PlayerGiveGoodsReq), "CMD_PLAYER_GIVE_GOODS_REQ", true);
        public static ProtoID CMD_PLAYER_GIVE_GOODS_RSP = new ProtoID(0x817d, typeof(PlayerGiveGoodsRsp), "CMD_PLAYER_GIVE_GOODS_RSP", true);
        /// <summary>
        /// 0x817e (33150). The notice of the same stem is 0x2055.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_LIST_REQ = new ProtoID(0x817e, typeof(PlayerIndianaListReq), "CMD_PLAYER_INDIANA_LIST_REQ", true);
        public static ProtoID CMD_PLAYER_INDIANA_REQ = new ProtoID(0x817f, typeof(PlayerIndianaReq), "CMD_PLAYER_INDIANA_REQ", true);
        /// <summary>
        /// 0x8180 (33152). Its reply is 0x2057.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_RESULT_QUERY_REQ = new ProtoID(0x8180, typeof(PlayerIndianaResultQueryReq), "CMD_PLAYER_INDIANA_RESULT_QUERY_REQ", true);
        /// <summary>
        /// 0x8181 (33153). Its reply is PlayerMyIndianaRecordRsp at 0x2058.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_RESULT_RECORD_REQ = new ProtoID(0x8181, typeof(PlayerMyIndianaRecordReq), "CMD_PLAYER_INDIANA_RESULT_RECORD_REQ", true);
        /// <summary>
        /// 0x81ef (33263) is written between 0x8181 and 0x8182. It is the top of the consecutive
        /// run, one above 0x81ee.
        /// </summary>
        public static ProtoID CMD_PLAYER_INDIANA_CLIENT_CLOSE_UI = new ProtoID(0x81ef, typeof(IndianaClientCloseUI), "CMD_PLAYER_INDIANA_CLIENT_CLOSE_UI", true);
        /// <summary>
        /// 0x8182 (33154). Its reply is 0x205b.
        /// </summary>
        public static ProtoID CMD_PLAYER_INVITE_DATE_REQ = new ProtoID(0x8182, typeof(PlayerInviteDateReq), "CMD_PLAYER_INVITE_DATE_REQ", true);
        /// <summary>
        /// 0x8183 (33155).
        /// </summary>
        public static ProtoID CMD_PLAYER_INVITE_PLAYER_JOIN_SCENE_REQ = new ProtoID(0x8183, typeof(PlayerInvitePlayerJoinSceneReq), "CMD_PLAYER_INVITE_PLAYER_JOIN_SCENE_REQ", true);
        public static ProtoID CMD_PLAYER_IS_INVITED_JOIN_SCENE_REQ_NTF_RSP = new ProtoID(0x8184, typeof(PlayerIsInvitedJoinSceneReqNtfRsp), "CMD_PLAYER_IS_INVITED_JOIN_SCENE_REQ_NTF_RSP", true);
        /// <summary>
        /// 0x8185 (33157).
        /// </summary>
        public static ProtoID CMD_PLAYER_JOIN_MY_WEDDING_SCENE_REQ = new ProtoID(0x8185, typeof(PlayerJoinMyWeddingSceneReq), "CMD_PLAYER_JOIN_MY_WEDDING_SCENE_REQ", true);
        /// <summary>
        /// PlayerJoinSceneNtf is at 0x8186 (33158).
        /// </summary>
        public static ProtoID CMD_PLAYER_JOIN_SCENE_NTF = new ProtoID(0x8186, typeof(PlayerJoinSceneNtf), "CMD_PLAYER_JOIN_SCENE_NTF", true);
        /// <summary>
        /// 0x8187 (33159). The leave notice is 0x250e.
        /// </summary>
        public static ProtoID CMD_PLAYER_LEAVE_SCENE_REQ = new ProtoID(0x8187, typeof(PlayerLeaveSceneReq), "CMD_PLAYER_LEAVE_SCENE_REQ", true);
        public static ProtoID CMD_PLAYER_LOVER_DATE_LIST_REQ = new ProtoID(0x8188, typeof(PlayerLoverDateListReq), "CMD_PLAYER_LOVER_DATE_LIST_REQ", true);
        /// <summary>
        /// 0x8189 (33161). Its reply is 0x2060.
        /// </summary>
        public static ProtoID CMD_PLAYER_LOVE_GREETING_REQ = new ProtoID(0x8189, typeof(PlayerLoveGreetingReq), "CMD_PLAYER_LOVE_GREETING_REQ", true);
        public static ProtoID CMD_PLAYER_MARRIED_TO_COUPLE_NTF = new ProtoID(0x818a, typeof(PlayerMarriedToCoupleNtf), "CMD_PLAYER_MARRIED_TO_COUPLE_NTF", true);
        /// <summary>
        /// 0x818b (33163).
        /// </summary>
        public static ProtoID CMD_PLAYER_NAME_CHANGE_NTF = new ProtoID(0x818b, typeof(PlayerNameChangeNtf), "CMD_PLAYER_NAME_CHANGE_NTF", true);
        public static ProtoID CMD_PLAYER_ON_CROSS_TIME_NTF = new ProtoID(0x818c, typeof(PlayerOnCrossTimeNtf), "CMD_PLAYER_ON_CROSS_TIME_NTF", true);
        public static ProtoID CMD_PLAYER_REMOVE_WISH_REQ = new ProtoID(0x818d, typeof(PlayerRemoveWishReq), "CMD_PLAYER_REMOVE_WISH_REQ", true);
        /// <summary>
        /// 0x818e (33166). Its reply is 0x2065.
        /// </summary>
        public static ProtoID CMD_PLAYER_SETTING_REQ = new ProtoID(0x818e, typeof(PlayerSettingReq), "CMD_PLAYER_SETTING_REQ", true);
        public static ProtoID CMD_PLAYER_SET_OFFSET_REQ = new ProtoID(0x818f, typeof(PlayerOffsetReq), "CMD_PLAYER_SET_OFFSET_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x8190-0x8191 (33168-33169).
        /// </summary>
        public static ProtoID CMD_PLAYER_SEVEN_DAY_CRAZY_BUY_GOODS_REQ = new ProtoID(0x8190, typeof(PlayerSevenDayCrazyBuyGoodsReq), "CMD_PLAYER_SEVEN_DAY_CRAZY_BUY_GOODS_REQ", true);
        public static ProtoID CMD_PLAYER_SEVEN_DAY_CRAZY_BUY_GOODS_RSP = new ProtoID(0x8191, typeof(PlayerSevenDayCrazyBuyGoodsRsp), "CMD_PLAYER_SEVEN_DAY_CRAZY_BUY_GOODS_RSP", true);
        /// <summary>
        /// 0x8192 (33170). Its reply is 0x2068.
        /// </summary>
        public static ProtoID CMD_PLAYER_SHARE_REQ = new ProtoID(0x8192, typeof(PlayerShareReq), "CMD_PLAYER_SHARE_REQ", true);
        public static ProtoID CMD_PLAYER_SONG_SCORE_NTF = new ProtoID(0x8193, typeof(PlayerSongScoreNtf), "CMD_PLAYER_SONG_SCORE_NTF", true);
        /// <summary>
        /// PlayerStageInfoReq is empty and sits at 0x8194 (33172). The full snapshot comes back
        /// under 0x2069.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_INFO_REQ = new ProtoID(0x8194, typeof(PlayerStageInfoReq), "CMD_PLAYER_STAGE_INFO_REQ", true);
        /// <summary>
        /// StageRushRewardReq carries StageId and sits at 0x8195 (33173). Its reply is 0x206a.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_RUSH_REWARD_REQ = new ProtoID(0x8195, typeof(StageRushRewardReq), "CMD_PLAYER_STAGE_RUSH_REWARD_REQ", true);
        /// <summary>
        /// StageStartRushReq carries StageId and Times and sits at 0x8196 (33174). Its reply is
        /// 0x206c, with progress arriving under 0x206b.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_START_RUSH_REQ = new ProtoID(0x8196, typeof(StageStartRushReq), "CMD_PLAYER_STAGE_START_RUSH_REQ", true);
        /// <summary>
        /// StageStopRushReq carries StageId and sits at 0x8197 (33175). Its reply is 0x206d.
        /// </summary>
        public static ProtoID CMD_PLAYER_STAGE_STOP_RUSH_REQ = new ProtoID(0x8197, typeof(StageStopRushReq), "CMD_PLAYER_STAGE_STOP_RUSH_REQ", true);
        public static ProtoID CMD_PLAYER_SWITCH_LINE_NTF = new ProtoID(0x8198, typeof(PlayerSwitchLineNtf), "CMD_PLAYER_SWITCH_LINE_NTF", true);
        public static ProtoID CMD_PLAYER_TEAM_MODE_DANCE_NTF = new ProtoID(0x8199, typeof(PlayerTeamModeDanceNtf), "CMD_PLAYER_TEAM_MODE_DANCE_NTF", true);
        /// <summary>
        /// PlayerTopPrizeNtf is at 0x819a, separate from PlayerTopPrizeNtfToClient at 0x2513.
        /// </summary>
        public static ProtoID CMD_PLAYER_TOP_PRIZE_NTF = new ProtoID(0x819a, typeof(PlayerTopPrizeNtf), "CMD_PLAYER_TOP_PRIZE_NTF", true);
        public static ProtoID CMD_PLAYER_UPDATE_MEDAL_REQ = new ProtoID(0x819b, typeof(PlayerUpdateMedalReq), "CMD_PLAYER_UPDATE_MEDAL_REQ", true);
        /// <summary>
        /// 0x819c (33180) ends the PLAYER requests. Its reply is 0x206f.
        /// </summary>
        public static ProtoID CMD_PLAYER_USE_WISHSTAR_REQ = new ProtoID(0x819c, typeof(PlayerUseWishStarReq), "CMD_PLAYER_USE_WISHSTAR_REQ", true);
        public static ProtoID CMD_PRODUCE_HALOS_REQ = new ProtoID(0x819d, typeof(ProduceHalosReq), "CMD_PRODUCE_HALOS_REQ", true);
        public static ProtoID CMD_PUBLISH_TASK_REQ = new ProtoID(0x819e, typeof(PublishTaskReq), "CMD_PUBLISH_TASK_REQ", true);
        /// <summary>
        /// The sale pairs take 0x819f-0x81a2 (33183-33186), each request beside its reply.
        /// </summary>
        public static ProtoID CMD_PULL_OFF_SALE_REQ = new ProtoID(0x819f, typeof(PullOffSaleReq), "CMD_PULL_OFF_SALE_REQ", true);
        public static ProtoID CMD_PULL_OFF_SALE_RSP = new ProtoID(0x81a0, typeof(PullOffSaleRsp), "CMD_PULL_OFF_SALE_RSP", true);
        public static ProtoID CMD_PUT_ON_SALE_REQ = new ProtoID(0x81a1, typeof(PutOnSaleReq), "CMD_PUT_ON_SALE_REQ", true);
        public static ProtoID CMD_PUT_ON_SALE_RSP = new ProtoID(0x81a2, typeof(PutOnSaleRsp), "CMD_PUT_ON_SALE_RSP", true);
        /// <summary>
        /// A request and reply pair at 0x81a3-0x81a4.
        /// </summary>
        public static ProtoID CMD_QUERY_GOODS_REQ = new ProtoID(0x81a3, typeof(QueryGoodsReq), "CMD_QUERY_GOODS_REQ", true);
        public static ProtoID CMD_QUERY_GOODS_RSP = new ProtoID(0x81a4, typeof(QueryGoodsRsp), "CMD_QUERY_GOODS_RSP", true);
        /// <summary>
        /// The QUEST requests run 0x81a5-0x81a9 (33189-33193).
        /// </summary>
        public static ProtoID CMD_QUEST_ACCEPTQUEST_REQ = new ProtoID(0x81a5, typeof(AcceptQuestReq), "CMD_QUEST_ACCEPTQUEST_REQ", true);
        public static ProtoID CMD_QUEST_GETQUESTTEMPLATEINFO_REQ = new ProtoID(0x81a6, typeof(GetQuestTemplateInfoReq), "CMD_QUEST_GETQUESTTEMPLATEINFO_REQ", true);
        public static ProtoID CMD_QUEST_READQUEST_REQ = new ProtoID(0x81a7, typeof(ReadQuestReq), "CMD_QUEST_READQUEST_REQ", true);
        public static ProtoID CMD_QUEST_RESETQUEST_REQ = new ProtoID(0x81a8, typeof(ResetQuestReq), "CMD_QUEST_RESETQUEST_REQ", true);
        public static ProtoID CMD_QUEST_SUBMITQUEST_REQ = new ProtoID(0x81a9, typeof(SubmitQuestReq), "CMD_QUEST_SUBMITQUEST_REQ", true);
        /// <summary>
        /// 0x81aa (33194).
        /// </summary>
        public static ProtoID CMD_RANK_REMOVE_ITEM_REQ = new ProtoID(0x81aa, typeof(RankRemoveItemReq), "CMD_RANK_REMOVE_ITEM_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x81ab-0x81ac.
        /// </summary>
        public static ProtoID CMD_RECOMMEND_FRIEND_REQ = new ProtoID(0x81ab, typeof(RecommendFriendReq), "CMD_RECOMMEND_FRIEND_REQ", true);
        public static ProtoID CMD_RECOMMEND_FRIEND_RSP = new ProtoID(0x81ac, typeof(RecommendFriendRsp), "CMD_RECOMMEND_FRIEND_RSP", true);
        public static ProtoID CMD_RECOMMEND_LINE_ID_NTF = new ProtoID(0x81ad, typeof(RecommendLineIdNtf), "CMD_RECOMMEND_LINE_ID_NTF", true);
        public static ProtoID CMD_REFUSE_APPLY_FRIEND_NTF = new ProtoID(0x81ae, typeof(RefuseApplyFriendNtf), "CMD_REFUSE_APPLY_FRIEND_NTF", true);
        /// <summary>
        /// The blacklist removal pair is at 0x81af-0x81b0. The add pair is at 0x8005-0x8006.
        /// </summary>
        public static ProtoID CMD_REMOVE_BLACK_REQ = new ProtoID(0x81af, typeof(RemoveBlackReq), "CMD_REMOVE_BLACK_REQ", true);
        public static ProtoID CMD_REMOVE_BLACK_RSP = new ProtoID(0x81b0, typeof(RemoveBlackRsp), "CMD_REMOVE_BLACK_RSP", true);
        /// <summary>
        /// The friend removal failure reply, notice and request are at 0x81b1-0x81b3.
        /// </summary>
        public static ProtoID CMD_REMOVE_FRIEND_FAIL_RSP = new ProtoID(0x81b1, typeof(RemoveFriendFailRsp), "CMD_REMOVE_FRIEND_FAIL_RSP", true);
        public static ProtoID CMD_REMOVE_FRIEND_NTF = new ProtoID(0x81b2, typeof(RemoveFriendNtf), "CMD_REMOVE_FRIEND_NTF", true);
        public static ProtoID CMD_REMOVE_FRIEND_REQ = new ProtoID(0x81b3, typeof(RemoveFriendReq), "CMD_REMOVE_FRIEND_REQ", true);
        public static ProtoID CMD_RENAME_GUILD_REQ = new ProtoID(0x81b4, typeof(RenameGuildReq), "CMD_RENAME_GUILD_REQ", true);
        /// <summary>
        /// The role list notice, request and reply are at 0x81b5-0x81b7 (33205-33207).
        /// </summary>
        public static ProtoID CMD_ROLE_LIST_NTF = new ProtoID(0x81b5, typeof(RoleListNtf), "CMD_ROLE_LIST_NTF", true);
        public static ProtoID CMD_ROLE_LIST_REQ = new ProtoID(0x81b6, typeof(RoleListReq), "CMD_ROLE_LIST_REQ", true);
        public static ProtoID CMD_ROLE_LIST_RSP = new ProtoID(0x81b7, typeof(RoleListRsp), "CMD_ROLE_LIST_RSP", true);
        /// <summary>
        /// A request and reply pair at 0x81b8-0x81b9, with a notice at 0x81ba.
        /// </summary>
        public static ProtoID CMD_SCENE_BRIEF_INFO_LIST_REQ = new ProtoID(0x81b8, typeof(SceneBriefInfoListReq), "CMD_SCENE_BRIEF_INFO_LIST_REQ", true);
        public static ProtoID CMD_SCENE_BRIEF_INFO_LIST_RSP = new ProtoID(0x81b9, typeof(SceneBriefInfoListRsp), "CMD_SCENE_BRIEF_INFO_LIST_RSP", true);
        public static ProtoID CMD_SCENE_BRIEF_INFO_NTF = new ProtoID(0x81ba, typeof(SceneBriefInfoNtf), "CMD_SCENE_BRIEF_INFO_NTF", true);
        /// <summary>
        /// The SCENE requests run 0x81bb-0x81c6 (33211-33222). Their replies are at 0x2503-0x2514.
        /// </summary>
        public static ProtoID CMD_SCENE_CREATESCENE_REQ = new ProtoID(0x81bb, typeof(PlayerCreateSceneReq), "CMD_SCENE_CREATESCENE_REQ", true);
        public static ProtoID CMD_SCENE_GET_INVITEE_LIST_REQ = new ProtoID(0x81bc, typeof(GetInviteeListOfRandomReq), "CMD_SCENE_GET_INVITEE_LIST_REQ", true);
        public static ProtoID CMD_SCENE_KICKPLAYER_INSCENE_REQ = new ProtoID(0x81bd, typeof(PlayerKickPlayerInSceneReq), "CMD_SCENE_KICKPLAYER_INSCENE_REQ", true);
        public static ProtoID CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_REQ = new ProtoID(0x81be, typeof(PlayerChangeSceneBriefInfoReq), "CMD_SCENE_PLAYER_CHANGE_SCENE_BRIEF_INFO_REQ", true);
        public static ProtoID CMD_SCENE_PLAYER_CHANGE_STATUS_REQ = new ProtoID(0x81bf, typeof(PlayerChangeStatusReq), "CMD_SCENE_PLAYER_CHANGE_STATUS_REQ", true);
        public static ProtoID CMD_SCENE_PLAYER_GET_LINE_LIST_REQ = new ProtoID(0x81c0, typeof(PlayerGetLineListReq), "CMD_SCENE_PLAYER_GET_LINE_LIST_REQ", true);
        public static ProtoID CMD_SCENE_PLAYER_JOIN_SCENE_REQ = new ProtoID(0x81c1, typeof(PlayerJoinSceneReq), "CMD_SCENE_PLAYER_JOIN_SCENE_REQ", true);
        /// <summary>
        /// ScenePlayerMoveNtf and ScenePlayerMoveReq are at 0x81c2-0x81c3.
        /// </summary>
        public static ProtoID CMD_SCENE_PLAYER_MOVE_NTF = new ProtoID(0x81c2, typeof(ScenePlayerMoveNtf), "CMD_SCENE_PLAYER_MOVE_NTF", true);
        public static ProtoID CMD_SCENE_PLAYER_MOVE_REQ = new ProtoID(0x81c3, typeof(ScenePlayerMoveReq), "CMD_SCENE_PLAYER_MOVE_REQ", true);
        public static ProtoID CMD_SCENE_PLAYER_QUICK_JOIN_SCENE_REQ = new ProtoID(0x81c4, typeof(PlayerQuickJoinSceneReq), "CMD_SCENE_PLAYER_QUICK_JOIN_SCENE_REQ", true);
        public static ProtoID CMD_SCENE_PLAYER_SWITCH_LINE_REQ = new ProtoID(0x81c5, typeof(PlayerSwitchLineReq), "CMD_SCENE_PLAYER_SWITCH_LINE_REQ", true);
        /// <summary>
        /// 0x81c6 (33222). Its reply is 0x2514.
        /// </summary>
        public static ProtoID CMD_SCENE_TRY_JOIN_SCENE_REQ = new ProtoID(0x81c6, typeof(PlayerTryJoinSceneReq), "CMD_SCENE_TRY_JOIN_SCENE_REQ", true);
        /// <summary>
        /// SearchFriendReq and SearchFriendRsp are at 0x81c7-0x81c8.
        /// </summary>
        public static ProtoID CMD_SEARCH_FRIEND_REQ = new ProtoID(0x81c7, typeof(SearchFriendReq), "CMD_SEARCH_FRIEND_REQ", true);
        public static ProtoID CMD_SEARCH_FRIEND_RSP = new ProtoID(0x81c8, typeof(SearchFriendRsp), "CMD_SEARCH_FRIEND_RSP", true);
        /// <summary>
        /// SelectRoleReq and SelectRoleRsp are at 0x81c9-0x81ca (33225-33226).
        /// </summary>
        public static ProtoID CMD_SELECT_ROLE_REQ = new ProtoID(0x81c9, typeof(SelectRoleReq), "CMD_SELECT_ROLE_REQ", true);
        public static ProtoID CMD_SELECT_ROLE_RSP = new ProtoID(0x81ca, typeof(SelectRoleRsp), "CMD_SELECT_ROLE_RSP", true);
        public static ProtoID CMD_SEND_SYSTEM_MAIL_REQ = new ProtoID(0x81cb, typeof(SendSystemMailReq), "CMD_SEND_SYSTEM_MAIL_REQ", true);
        public static ProtoID CMD_SERVER_EXP_CHANGE_NTF = new ProtoID(0x81cc, typeof(ServerExpChangeNtf), "CMD_SERVER_EXP_CHANGE_NTF", true);
        /// <summary>
        /// A request and reply pair at 0x81cd-0x81ce. Another request and reply pair follows at
        /// 0x81cf-0x81d0.
        /// </summary>
        public static ProtoID CMD_SERVER_GET_COUPLE_INFO_REQ = new ProtoID(0x81cd, typeof(ServerGetCoupleInfoReq), "CMD_SERVER_GET_COUPLE_INFO_REQ", true);
        public static ProtoID CMD_SERVER_GET_COUPLE_INFO_RSP = new ProtoID(0x81ce, typeof(ServerGetCoupleInfoRsp), "CMD_SERVER_GET_COUPLE_INFO_RSP", true);
        public static ProtoID CMD_SERVER_GET_DANCE_GROUP_MEMBER_INFO_REQ = new ProtoID(0x81cf, typeof(ServerGetDanceGroupMemberInfoReq), "CMD_SERVER_GET_DANCE_GROUP_MEMBER_INFO_REQ", true);
        public static ProtoID CMD_SERVER_GET_DANCE_GROUP_MEMBER_INFO_RSP = new ProtoID(0x81d0, typeof(ServerGetDanceGroupMemberInfoRsp), "CMD_SERVER_GET_DANCE_GROUP_MEMBER_INFO_RSP", true);
        public static ProtoID CMD_SERVER_OPEN_OR_CLOSE_SPECIAL_FAIRY_NTF = new ProtoID(0x81d1, typeof(ServerOpenOrCloseSpecialFairyNtf), "CMD_SERVER_OPEN_OR_CLOSE_SPECIAL_FAIRY_NTF", true);
        /// <summary>
        /// The SIGNIN requests run 0x81d2-0x81d5 (33234-33237).
        /// </summary>
        public static ProtoID CMD_SIGNIN_GET_SIGN_IN_REWARD_LIST_REQ = new ProtoID(0x81d2, typeof(GetSignInRewardListReq), "CMD_SIGNIN_GET_SIGN_IN_REWARD_LIST_REQ", true);
        public static ProtoID CMD_SIGNIN_GET_SIGN_IN_STATE_REQ = new ProtoID(0x81d3, typeof(GetSignInStateReq), "CMD_SIGNIN_GET_SIGN_IN_STATE_REQ", true);
        public static ProtoID CMD_SIGNIN_SET_SIGN_IN_MOOD_REQ = new ProtoID(0x81d4, typeof(SetSignInMoodReq), "CMD_SIGNIN_SET_SIGN_IN_MOOD_REQ", true);
        public static ProtoID CMD_SIGNIN_SIGN_IN_REQ = new ProtoID(0x81d5, typeof(SignInReq), "CMD_SIGNIN_SIGN_IN_REQ", true);
        /// <summary>
        /// SyncRoundMarkNtf is at 0x81d6.
        /// </summary>
        public static ProtoID CMD_SYNC_ROUND_MARK_NTF = new ProtoID(0x81d6, typeof(SyncRoundMarkNtf), "CMD_SYNC_ROUND_MARK_NTF", true);
        /// <summary>
        /// SyncServerTimeNtf is at 0x81d7 (33239).
        /// </summary>
        public static ProtoID CMD_SYNC_SERVER_TIME_NTF = new ProtoID(0x81d7, typeof(SyncServerTimeNtf), "CMD_SYNC_SERVER_TIME_NTF", true);
        public static ProtoID CMD_SYNTHRSIZE_JEWEL_REQ = new ProtoID(0x81d8, typeof(SynthesizeJewelReq), "CMD_SYNTHRSIZE_JEWEL_REQ", true);
        /// <summary>
        /// A request and reply pair at 0x81d9-0x81da.
        /// </summary>
        public static ProtoID CMD_SYSTEM_CHANGE_PLAYER_ATTR_VALUE_REQ = new ProtoID(0x81d9, typeof(SystemChangePlayerAttrValueReq), "CMD_SYSTEM_CHANGE_PLAYER_ATTR_VALUE_REQ", true);
        public static ProtoID CMD_SYSTEM_CHANGE_PLAYER_ATTR_VALUE_RSP = new ProtoID(0x81da, typeof(SystemChangePlayerAttrValueRsp), "CMD_SYSTEM_CHANGE_PLAYER_ATTR_VALUE_RSP", true);
        public static ProtoID CMD_SYSTEM_CHANGE_PLAYER_LOVE_VALUE_REQ = new ProtoID(0x81db, typeof(SystemChangePlayerLoveValueReq), "CMD_SYSTEM_CHANGE_PLAYER_LOVE_VALUE_REQ", true);
        /// <summary>
        /// SystemChatReq and SystemChatRsp are at 0x81dc-0x81dd.
        /// </summary>
        public static ProtoID CMD_SYSTEM_CHAT_REQ = new ProtoID(0x81dc, typeof(SystemChatReq), "CMD_SYSTEM_CHAT_REQ", true);
        public static ProtoID CMD_SYSTEM_CHAT_RSP = new ProtoID(0x81dd, typeof(SystemChatRsp), "CMD_SYSTEM_CHAT_RSP", true);
        /// <summary>
        /// A request and reply pair at 0x81de-0x81df.
        /// </summary>
        public static ProtoID CMD_SYSTEM_GIVE_GOODS_REQ = new ProtoID(0x81de, typeof(SystemGiveGoodsReq), "CMD_SYSTEM_GIVE_GOODS_REQ", true);
        public static ProtoID CMD_SYSTEM_GIVE_GOODS_RSP = new ProtoID(0x81df, typeof(SystemGiveGoodsRsp), "CMD_SYSTEM_GIVE_GOODS_RSP", true);
        /// <summary>
        /// 0x81e0 (33248).
        /// </summary>
        public static ProtoID CMD_SYSTEM_SETTING_NTF = new ProtoID(0x81e0, typeof(SystemSettingNtf), "CMD_SYSTEM_SETTING_NTF", true);
        public static ProtoID CMD_THEME_LIST_UI_CLOSE_REQ = new ProtoID(0x81e1, typeof(ThemeListUICloseReq), "CMD_THEME_LIST_UI_CLOSE_REQ", true);
        /// <summary>
        /// UserDisconnectedNtf is at 0x81e2 (33250).
        /// </summary>
        public static ProtoID CMD_USER_DISCONNECTED_NTF = new ProtoID(0x81e2, typeof(UserDisconnectedNtf), "CMD_USER_DISCONNECTED_NTF", true);
        /// <summary>
        /// UserLoginDuplicateNtf is at 0x81e3 (33251).
        /// </summary>
        public static ProtoID CMD_USER_LOGIN_DUPLICATE_NTF = new ProtoID(0x81e3, typeof(UserLoginDuplicateNtf), "CMD_USER_LOGIN_DUPLICATE_NTF", true);
        /// <summary>
        /// The WEDDINGSCENE requests are 0x81e4-0x81e6. Their replies are at 0x2c01, 0x2c03 and
        /// 0x2c04.
        /// </summary>
        public static ProtoID CMD_WEDDINGSCENE_CANDIES_DRAW_REQ = new ProtoID(0x81e4, typeof(WeddingCandiesDrawReq), "CMD_WEDDINGSCENE_CANDIES_DRAW_REQ", true);
        public static ProtoID CMD_WEDDINGSCENE_CREATE_RED_ENVELOPE_REQ = new ProtoID(0x81e5, typeof(WeddingCreateRedEnvelopeReq), "CMD_WEDDINGSCENE_CREATE_RED_ENVELOPE_REQ", true);
        public static ProtoID CMD_WEDDINGSCENE_GRAB_RED_ENVELOPE_REQ = new ProtoID(0x81e6, typeof(WeddingGrabRedEnvelopeReq), "CMD_WEDDINGSCENE_GRAB_RED_ENVELOPE_REQ", true);
        /// <summary>
        /// 0x81e7 (33255).
        /// </summary>
        public static ProtoID CMD_WEDDING_CEREMONY_ADD_COUPLE_BLESSING_REQ = new ProtoID(0x81e7, typeof(WeddingCeremonyAddCoupleBlessingReq), "CMD_WEDDING_CEREMONY_ADD_COUPLE_BLESSING_REQ", true);
        public static ProtoID CMD_WEDDING_CEREMONY_END_NTF = new ProtoID(0x81e8, typeof(WeddingCeremonyEndNtf), "CMD_WEDDING_CEREMONY_END_NTF", true);
        /// <summary>
        /// The WEDDING requests run 0x81e9-0x81ec (33257-33260).
        /// </summary>
        public static ProtoID CMD_WEDDING_PLAYER_BLESS_FOR_COUPLE_REQ = new ProtoID(0x81e9, typeof(PlayerBlessForCoupleReq), "CMD_WEDDING_PLAYER_BLESS_FOR_COUPLE_REQ", true);
        public static ProtoID CMD_WEDDING_PLAYER_BREAKUP_MARRY_REQ = new ProtoID(0x81ea, typeof(PlayerBreakUpMarryReq), "CMD_WEDDING_PLAYER_BREAKUP_MARRY_REQ", true);
        public static ProtoID CMD_WEDDING_PLAYER_CHANGE_OATH_REQ = new ProtoID(0x81eb, typeof(PlayerChangeOathReq), "CMD_WEDDING_PLAYER_CHANGE_OATH_REQ", true);
        public static ProtoID CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_REQ = new ProtoID(0x81ec, typeof(PlayerGoBackBreakUpMarryReq), "CMD_WEDDING_PLAYER_GOBACK_BREAKUP_MARRY_REQ", true);
        public static ProtoID CMD_WEDDING_SCENE_BREAK_UP_COUPLE_DESTORY_NTF = new ProtoID(0x81ed, typeof(WeddingSceneBreakUpCoupleDestoryNtf), "CMD_WEDDING_SCENE_BREAK_UP_COUPLE_DESTORY_NTF", true);
        /// <summary>
        /// 0x81ee (33262) is the last line written. 0x81ef was already taken earlier, by
        /// CMD_PLAYER_INDIANA_CLIENT_CLOSE_UI.
        /// </summary>
        public static ProtoID CMD_WEDDING_SCENE_INFO_NTF = new ProtoID(0x81ee, typeof(WeddingSceneInfoNtf), "CMD_WEDDING_SCENE_INFO_NTF", true);
        // ---- end ids ----

        private readonly ushort m_ID;
        /// <summary>
        /// The class that GetBodyType returns for this id. The constructor only leaves the class
        /// map out when it is null.
        /// </summary>
        private readonly Type m_BodyType;
        private readonly string m_Name;
        /// <summary>
        /// True for every id in this file. The constructor parameter's doc describes ProtoIDReserve
        /// as passing false.
        /// </summary>
        private readonly bool m_IsNetMsg;

        /// <summary>
        /// Static field initializers finish before this body runs, so the maps and every id above
        /// exist first. Reading the field runs ProtoIDReserve's own static initialisation, and a
        /// number it reuses throws here.
        /// </summary>
        static ProtoID()
        {
            // The connection notices are ids like the others: make them known before any lookup.
            ProtoID connected = ProtoIDReserve.CMD_SERVER_CONNECTED;
        }

        /// <param name="isNetMsg">true for ids that travel between client and server; false for
        /// the notices the client's own session raises (ProtoIDReserve).</param>
        protected ProtoID(ushort protoIDIn, Type bodyTypeIn, string nameIn, bool isNetMsg)
        {
            // The fields are set before registering, so the clash message below can read the
            // existing entry's m_Name.
            m_ID = protoIDIn;
            m_BodyType = bodyTypeIn;
            m_Name = nameIn;
            m_IsNetMsg = isNetMsg;
            // A second id on 0x0c00 would throw "ProtoID 3072 (...) already used by
            // CMD_DRAMA_BUY_THEW_RSP", with the number printed in decimal. Thrown from a static
            // initializer, this leaves ProtoID unusable for the rest of the run.
            if (s_IDMap.ContainsKey(protoIDIn))
            {
                throw new ArgumentException("ProtoID " + protoIDIn + " (" + nameIn + ") already used by " + s_IDMap[protoIDIn].m_Name);
            }
            // Every instance registers in its constructor, ProtoIDReserve's included, and nothing
            // removes an entry.
            s_IDMap.Add(protoIDIn, this);
            // A body class shared by several ids is sent under the first of them.
            if (bodyTypeIn != null && !s_BodyTypeMap.ContainsKey(bodyTypeIn))
            {
                // For a class shared by several ids, later ids keep their number lookup but are
                // never chosen by GetProtoID(Type).
                s_BodyTypeMap.Add(bodyTypeIn, this);
            }
        }

        /// <summary>
        /// The same value as GetID and the explicit ushort cast.
        /// </summary>
        public ushort ID { get { return m_ID; } }
        /// <summary>
        /// Used only for display, by ToString and the clash message. No lookup reads it.
        /// </summary>
        public string Name { get { return m_Name; } }
        public bool IsNetMsg { get { return m_IsNetMsg; } }

        /// <summary>
        /// The method form of ID.
        /// </summary>
        public ushort GetID()
        {
            return m_ID;
        }

        /// <summary>
        /// The instance form; the static GetBodyType(ushort) below goes through the number map
        /// first.
        /// </summary>
        public Type GetBodyType()
        {
            return m_BodyType;
        }

        public override string ToString()
        {
            // Logs and string concatenation therefore show a name such as CMD_DRAMA_THEW_NTF
            // rather than the number.
            return m_Name;
        }

        /// <summary>The registered id with this number, or null if none is.</summary>
        public static ProtoID GetProtoID(ushort id)
        {
            ProtoID protoID;
            // On a miss, TryGetValue leaves protoID null, so an unknown number gives null, never
            // an exception.
            s_IDMap.TryGetValue(id, out protoID);
            return protoID;
        }

        /// <summary>The id a body of this class is sent under, or null if the class has none.</summary>
        public static ProtoID GetProtoID(Type bodyType)
        {
            ProtoID protoID;
            // An exact class match: a subclass of a registered body class is not found. A null
            // bodyType makes Dictionary throw ArgumentNullException.
            s_BodyTypeMap.TryGetValue(bodyType, out protoID);
            return protoID;
        }

        /// <summary>The body class of the id with this number, or null if none is registered.</summary>
        public static Type GetBodyType(ushort id)
        {
            ProtoID protoID = GetProtoID(id);
            // For example, 0x0c08 gives typeof(DramaThewNtf). An unregistered number gives null,
            // so a reader must check before deserializing.
            return protoID == null ? null : protoID.m_BodyType;
        }

        public static ICollection<ProtoID> AllIDs
        {
            // A live view of the number map's values, not a copy. The enumeration order is
            // whatever Dictionary gives.
            get { return s_IDMap.Values; }
        }

        public static explicit operator ProtoID(ushort id)
        {
            // The same as GetProtoID(ushort), so the result can be null for a number no id
            // registered.
            return GetProtoID(id);
        }

        public static explicit operator ushort(ProtoID protoID)
        {
            // Casting a null ProtoID throws NullReferenceException.
            return protoID.m_ID;
        }

        public static bool operator ==(ProtoID a, ProtoID b)
        {
            // ReferenceEquals avoids calling this operator again recursively. Two nulls compare
            // equal, and exactly one null compares unequal.
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            // Registered numbers are unique, so for registered ids comparing numbers gives the
            // same answer as comparing references.
            return a.m_ID == b.m_ID;
        }

        public static bool operator !=(ProtoID a, ProtoID b)
        {
            // Defined through ==, so the null rules match.
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            ProtoID other = obj as ProtoID;
            // The as-cast turns any non-ProtoID object into null, which returns false.
            return !ReferenceEquals(other, null) && other.m_ID == m_ID;
        }

        public override int GetHashCode()
        {
            // The hash is the number widened to int, consistent with Equals, so ProtoID works as a
            // Dictionary key; 0x8000 hashes to 32768.
            return m_ID;
        }
    }
}
