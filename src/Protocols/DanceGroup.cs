/*
 * Defines the protobuf-net message contracts for dance groups: browsing and paging, applying,
 * creating and entering a group, members and their jobs, records, applicants, leaving, dismissal
 * and summary edits. DanceGroupBaseInfo and DGMemberInfo are the shared records that list, detail
 * and notification messages nest, and DanceGroupOverallInfoBody pairs the base info with the
 * job-name map. Requests identify a group by a uint GroupId and a player by a ulong id, and most
 * replies carry an ErrorID. Several replies embed their whole request, so the parameters return to
 * the receiver together with the outcome.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols {
    /// <summary>
    /// Its fields are readonly, so C# code outside a constructor of this class cannot assign them.
    /// Unlike the other types here, it does not derive from ProtoBody.
    /// </summary>
    [ProtoContract]
    public class DanceGroupEtiquetteItem {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly string Name;
        [ProtoMember(3)]
        public readonly int Etiquette;
    }

    /// <summary>
    /// Shared group summary nested by DanceGroupDisplayInfoBody, DanceGroupOverallInfoBody and
    /// DanceGroupInfoApplied. Tags run from 1 to 24, so an added field needs a tag above 24, and no
    /// existing tag may be renumbered, because the tag and not the declaration order identifies a
    /// value on the wire.
    /// </summary>
    [ProtoContract]
    public class DanceGroupBaseInfo : ProtoBody

    {
        /// <summary>
        /// A uint, the same type as the GroupId used by every request in this file, so the two can
        /// be compared without conversion.
        /// </summary>
        [ProtoMember(1)]
        public uint id;

        [ProtoMember(2)]
        public string name;

        /// <summary>
        /// A ulong, matching the member id in DGMemberInfo and the RoleId in the approve and reject
        /// messages.
        /// </summary>
        [ProtoMember(3)]
        public ulong leaderId;

        [ProtoMember(4)]
        public string leaderName;

        [ProtoMember(5)]
        public int level;

        [ProtoMember(6)]
        public int memberCount;

        [ProtoMember(7)]
        public int rank;

        [ProtoMember(8)]
        public int resource;

        [ProtoMember(9)]
        public int lastWeekBoom;

        [ProtoMember(10)]
        public int curWeekBoom;

        [ProtoMember(11)]
        public int curHonor;

        [ProtoMember(12)]
        public int maxHonor;

        [ProtoMember(13)]
        public string summary;

        [ProtoMember(14)]
        public string announcement;

        [ProtoMember(15)]
        public DateTime createTime;
        
        /// <summary>
        /// An int, like the badge in PlayerCreateDanceGroupReq and the newBadge in
        /// PlayerChangeDGBadgeReq.
        /// </summary>
        [ProtoMember(16)]
        public int badgeIndex;

        /// <summary>
        /// Enum members are written as their integer values, so renumbering DanceGroupStatus
        /// changes what a stored or in-flight value means.
        /// </summary>
        [ProtoMember(17)]
        public DanceGroupStatus GroupStatus;

        /// <summary>
        /// Nothing in this contract keeps memberCount at or below MaxMemberCount; both are plain
        /// ints filled by the sender.
        /// </summary>
        [ProtoMember(18)]
        public int MaxMemberCount;

        [ProtoMember(19)]
        public int totalHonor;

        [ProtoMember(20)]
        public bool leaderIsVip;

        [ProtoMember(21)]
        public int leaderVipLevel;

        [ProtoMember(22)]
        public int leaderSex;
        [ProtoMember(23)]
        public int etiquette;
        [ProtoMember(24)]
        public int etiquetteLevel;
    }

    [ProtoContract]
    public class DanceGroupDisplayInfoBody : ProtoBody {
        /// <summary>
        /// One entry in the paged group list: the base info together with the IsApplied flag.
        /// </summary>
        [ProtoMember(1)]
        public DanceGroupBaseInfo GroupBaseInfo { get; set; }

        [ProtoMember(2)]
        public bool IsApplied { get; set; }
    }

    [ProtoContract]
    public class DanceGroupCommonConfigInfoNtf : ProtoBody {
        [ProtoMember(1)]
        public int DanceGroupBadgeChangeResourceAmount { get; set; }
    }

    [ProtoContract]
    public class DanceGroupOverallInfoBody : ProtoBody {
        [ProtoMember(1)]
        public DanceGroupBaseInfo GroupBaseInfo { get; set; }

        /// <summary>
        /// Keyed by the EDGJob enum, so each job has at most one name in the map.
        /// PlayerRenameDGJobNameReq sends a map of the same shape.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<EDGJob, string> JobNameSet { get; set; }
    }

    [ProtoContract]
    public class GetDanceGroupListPagingInfoReq : ProtoBody {
        /// <summary>
        /// A short, so page indices range from -32768 to 32767. The member and applicant paging
        /// requests use an int page instead.
        /// </summary>
        [ProtoMember(1)]
        public short CurPageIndex { get; set; }
    }

    [ProtoContract]
    public class GetDanceGroupListPagingInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        [ProtoMember(2)]
        public short CurPageIndex { get; set; }

        [ProtoMember(3)]
        public short PageIndexCount { get; set; }

        /// <summary>
        /// These two counts are bytes, holding 0 to 255. PlayerGetDanceGroupInfoAppliedListRsp has
        /// the same two properties under tags 3 and 4 rather than 4 and 5, so the two messages
        /// cannot be read as each other.
        /// </summary>
        [ProtoMember(4)]
        public byte AppliedGroupCount { get; set; }

        [ProtoMember(5)]
        public byte ApplyingGroupAvailableCount { get; set; }

        /// <summary>
        /// Uses the same uint id space as DanceGroupBaseInfo.id.
        /// </summary>
        [ProtoMember(6)]
        public uint HighlightGroupId { get; set; }

        [ProtoMember(7)]
        public List<DanceGroupDisplayInfoBody> DanceGroupSet { get; set; }
    }

    [ProtoContract]
    public class FindDanceGroupReq : ProtoBody {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    /// <summary>
    /// Declares no members of its own; the message type by itself makes the request.
    /// </summary>
    [ProtoContract]
    public class PlayerGetDanceGroupInfoAppliedListReq : ProtoBody
    {
    }

    [ProtoContract]
    public class PlayerGetDanceGroupInfoAppliedListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        /// <summary>
        /// The list field and the count properties below are all serialized, because protobuf-net
        /// reads the ProtoMember attribute on fields and on properties alike.
        /// </summary>
        [ProtoMember(2)]
        public List<DanceGroupInfoApplied> listDGApplied;

        [ProtoMember(3)]
        public byte AppliedGroupCount { get; set; }

        [ProtoMember(4)]
        public byte ApplyingGroupAvailableCount { get; set; }
    }

    /// <summary>
    /// Pairs a group's base info with an int leftTime; this contract does not fix the unit of
    /// leftTime.
    /// </summary>
    [ProtoContract]
    public class DanceGroupInfoApplied : ProtoBody
    {
        [ProtoMember(1)]
        public DanceGroupBaseInfo danceGroupInfo;

        [ProtoMember(2)]
        public int leftTime;
    }

    [ProtoContract]
    public class PlayerApplyJoinDanceGroupReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint id;
    }

    [ProtoContract]
    public class PlayerApplyJoinDanceGroupRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        /// <summary>
        /// The reply repeats the group id, so a receiver with several applications pending can tell
        /// which group the result belongs to. The cancel reply below does the same.
        /// </summary>
        [ProtoMember(2)]
        public uint id;
    }

    [ProtoContract]
    public class PlayerApplyJoinDanceGroupNtf : ProtoBody
    {
        [ProtoMember(1)]
        public string roleName;
    }

    [ProtoContract]
    public class PlayerCancelApplyJoinDanceGroupReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint id;
    }

    [ProtoContract]
    public class PlayerCancelApplyJoinDanceGroupRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        [ProtoMember(2)]
        public uint id;
    }

    [ProtoContract]
    public class PlayerCreateDanceGroupReq : ProtoBody
    {
        [ProtoMember(1)]
        public string name;

        [ProtoMember(2)]
        public int badge;
    }

    [ProtoContract]
    public class PlayerCreateDanceGroupRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;


        /// <summary>
        /// The group id comes back with the error code, beside the item id and count fields.
        /// </summary>
        [ProtoMember(2)]
        public uint GroupId { get; set; }

        [ProtoMember(3)]
        public int RequiredItemId { get; set; }

        [ProtoMember(4)]
        public int RequiredItemCount { get; set; }
    }

    [ProtoContract]
    public class EnterRoleDanceGroupReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    [ProtoContract]
    public class EnterRoleDanceGroupRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID ErrorCode { get; set; }
    }

    [ProtoContract]
    public class GetRoleDanceGroupInfoReq : ProtoBody 
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    [ProtoContract]
    public class GetRoleDanceGroupInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID ErrorCode { get; set; }

        [ProtoMember(2)]
        public DanceGroupOverallInfoBody GroupInfo { get; set; }

        /// <summary>
        /// The same List&lt;EDGJobAuthority&gt; under tag 1 is what MemberAuthorityChangedNtf sends
        /// when authorities change.
        /// </summary>
        [ProtoMember(3)]
        public List<EDGJobAuthority> AuthorityList { get; set; }

        [ProtoMember(4)]
        public DGMemberInfo RoleMemberInfo { get; set; }
    }

    /// <summary>
    /// Per-member record used by the member paging reply, GetRoleDanceGroupInfoRsp and
    /// RoleMemberChangedNtf.
    /// </summary>
    [ProtoContract]
    public class DGMemberInfo : ProtoBody
    {
        [ProtoMember(1)]
        public ulong id;

        [ProtoMember(2)]
        public string name;

        [ProtoMember(3)]
        public int level;

        /// <summary>
        /// EDGJob travels as its integer value, the same value used as a key in the job-name maps.
        /// </summary>
        [ProtoMember(4)]
        public EDGJob job;

        [ProtoMember(5)]
        public short status;

        [ProtoMember(6)]
        public string statusName;

        [ProtoMember(7)]
        public int contribution;

        [ProtoMember(8)]
        public int merits;

        [ProtoMember(9)]
        public bool isOnline;

        /// <summary>
        /// An int rather than a DateTime like createTime, so its unit and epoch depend on how
        /// sender and receiver agree to read it, not on this contract.
        /// </summary>
        [ProtoMember(10)]
        public int logoutTime;

        [ProtoMember(11)]
        public bool isMale;

        [ProtoMember(12)]
        public bool isVIP;

        [ProtoMember(13)]
        public int vipLevel;

        [ProtoMember(14)]
        public bool WarAutoApplication;
        [ProtoMember(15)]
        public string headIcon;
        [ProtoMember(16)]
        public uint headFrameID;
    }

    [ProtoContract]
    public class GetRoleDanceGroupMemberPagingInfoReq : ProtoBody
    {

        [ProtoMember(1)]
        public uint GroupId { get; set; }
        /// <summary>
        /// A public field next to a property; both are serialized by their tags.
        /// </summary>
        [ProtoMember(2)]
        public int page;
    }

    [ProtoContract]
    public class GetRoleDanceGroupMemberPagingInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        [ProtoMember(2)]
        public int page;

        [ProtoMember(3)]
        public int totalPageCount;

        [ProtoMember(4)]
        public List<DGMemberInfo> listMembers;
    }

    [ProtoContract]
    public class PlayerChangeMemberJobReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        [ProtoMember(2)]
        public ulong id;

        [ProtoMember(3)]
        public EDGJob job;
    }

    [ProtoContract]
    public class PlayerChangeMemberJobRsp : ProtoBody
    {
        /// <summary>
        /// Embeds the request, so the reply carries the GroupId, member id and target job of the
        /// change it answers. The kick, rename and badge replies follow the same pattern.
        /// </summary>
        [ProtoMember(1)]
        public PlayerChangeMemberJobReq req;

        [ProtoMember(2)]
        public ErrorID error;
    }

    [ProtoContract]
    public class MemberAuthorityChangedNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<EDGJobAuthority> AuthorityList { get; set; }
    }

    [ProtoContract]
    public class RoleMemberChangedNtf : ProtoBody
    {
        [ProtoMember(1)]
        public DGMemberInfo MemberInfo { get; set; }
    }

    [ProtoContract]
    public class PlayerKickDanceGroupMemberReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        [ProtoMember(2)]
        public ulong id;
    }

    [ProtoContract]
    public class PlayerKickDanceGroupMemberRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerKickDanceGroupMemberReq req;

        [ProtoMember(2)]
        public ErrorID error;
    }

    /// <summary>
    /// Empty notification; its type alone tells the receiver the event happened.
    /// </summary>
    [ProtoContract]
    public class PlayerKickDanceGroupMemberNtf : ProtoBody
    {
    }

    [ProtoContract]
    public class PlayerRenameDGJobNameReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        /// <summary>
        /// Only the jobs present in the map are carried. The EDGJob key rules out duplicate entries
        /// for the same job.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<EDGJob, string> dictJobName;
    }

    [ProtoContract]
    public class PlayerRenameDGJobNameRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerRenameDGJobNameReq req;

        [ProtoMember(2)]
        public ErrorID error;
    }

    [ProtoContract]
    public class PlayerChangeDGBadgeReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        [ProtoMember(2)]
        public int newBadge;
    }

    [ProtoContract]
    public class PlayerChangeDGBadgeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerChangeDGBadgeReq req;

        [ProtoMember(2)]
        public ErrorID error;
    }

    [ProtoContract]
    public class DanceGroupRecordBody : ProtoBody
    {
        /// <summary>
        /// The record's type travels as the integer value of EDGRecordType, with Message as its
        /// text.
        /// </summary>
        [ProtoMember(1)]
        public EDGRecordType type;


        [ProtoMember(2)]
        public string Message { get; set; }
    }

    [ProtoContract]
    public class PlayerGetDanceGroupRecordListReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    [ProtoContract]
    public class PlayerGetDanceGroupRecordListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        [ProtoMember(2)]
        public List<DanceGroupRecordBody> listRecords;
    }

    /// <summary>
    /// Applicant entry for the paged applicant list, with the role id as a ulong to match
    /// ApproveJoinDanceGroupApplyReq.RoleId and RejectJoinDanceGroupApplyReq.RoleId.
    /// </summary>
    [ProtoContract]
    public class JoinDanceGroupApplicantBody : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleId;


        [ProtoMember(2)]
        public string name;

        [ProtoMember(3)]
        public int level;

        [ProtoMember(4)]
        public int leftTime;

        [ProtoMember(5)]
        public bool isMale;

        [ProtoMember(6)]
        public bool isOnline;

        [ProtoMember(7)]
        public bool isVip;

        [ProtoMember(8)]
        public int vipLevel;

        [ProtoMember(9)]
        public string headIcon;
        [ProtoMember(10)]
        public uint headFrameID;
    }

    [ProtoContract]
    public class GetJoinDanceGroupApplicantListReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        [ProtoMember(2)]
        public int page;
    }

    [ProtoContract]
    public class GetJoinDanceGroupApplicantListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        [ProtoMember(2)]
        public int page;

        [ProtoMember(3)]
        public int totalPageCount;

        [ProtoMember(4)]
        public List<JoinDanceGroupApplicantBody> listBeApplyInfo;
    }

    [ProtoContract]
    public class ApproveJoinDanceGroupApplyReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        [ProtoMember(2)]
        public ulong RoleId { get; set; }
    }

    [ProtoContract]
    public class ApproveJoinDanceGroupApplyRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        /// <summary>
        /// Returns the role id that was approved; the reject reply returns its RoleId in the same
        /// way.
        /// </summary>
        [ProtoMember(2)]
        public ulong RoleId { get; set; }
    }

    [ProtoContract]
    public class RejectJoinDanceGroupApplyReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        [ProtoMember(2)]
        public ulong RoleId { get; set; }
    }

    [ProtoContract]
    public class RejectJoinDanceGroupApplyRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        [ProtoMember(2)]
        public ulong RoleId { get; set; }
    }

    /// <summary>
    /// Carries only the group id, so the notified player can see which application was turned down.
    /// </summary>
    [ProtoContract]
    public class RejectJoinDanceGroupApplyNtf : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    [ProtoContract]
    public class PlayerLeaveDanceGroupReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    [ProtoContract]
    public class PlayerLeaveDanceGroupRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;
    }

    [ProtoContract]
    public class PlayerDismissDanceGroupReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    [ProtoContract]
    public class PlayerDismissDanceGroupRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        /// <summary>
        /// The dismiss reply carries a leftTime, and DismissDanceGroupCountDownNtf sends the same
        /// kind of int value.
        /// </summary>
        [ProtoMember(2)]
        public int leftTime;
    }

    [ProtoContract]
    public class DismissDanceGroupCountDownNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int leftTime;
    }

    [ProtoContract]
    public class PlayerCancelDismissDanceGroupReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }
    }

    [ProtoContract]
    public class PlayerCancelDismissDanceGroupRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;
    }

    /// <summary>
    /// Empty, like DanceGroupDismissedNtf below; each event is told apart only by its message type.
    /// </summary>
    [ProtoContract]
    public class CancelDismissDanceGroupCountDownNtf : ProtoBody
    {
    }

    [ProtoContract]
    public class DanceGroupDismissedNtf : ProtoBody
    {
    }

    [ProtoContract]
    public class UpdateDanceGroupInfoNtf : ProtoBody
    {
        /// <summary>
        /// Uses the same DanceGroupOverallInfoBody as GetRoleDanceGroupInfoRsp.GroupInfo, so a
        /// receiver can replace its stored overall info with this one.
        /// </summary>
        [ProtoMember(1)]
        public DanceGroupOverallInfoBody OverallInfo { get; set; }
    }

    [ProtoContract]
    public class EditDanceGroupSummaryReq : ProtoBody
    {
        [ProtoMember(1)]
        public uint GroupId { get; set; }

        [ProtoMember(2)]
        public string NewContents { get; set; }
    }

    [ProtoContract]
    public class EditDanceGroupSummaryRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        /// <summary>
        /// The reply embeds the edit request, so the GroupId and NewContents come back together
        /// with Error.
        /// </summary>
        [ProtoMember(2)]
        public EditDanceGroupSummaryReq Req { get; set; }
    }
}
