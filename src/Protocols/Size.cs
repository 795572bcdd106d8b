/*
 * Defines the protobuf-net wire contracts for dance-group features: announcement editing, the
 * activity panel (sign-in, weekly boom points, daily mission, doodle), resource donation, friend
 * invitations, the group store, in-group chat relay and extra-effect notices. Most features pair a
 * request carrying a GroupId with a response whose first tag holds an ErrorID, and some "Ntf"
 * messages are pushed without any request. Three abstract bases use ProtoInclude so that one list
 * or field can hold several concrete bodies, and each subclass reports its kind through a getter
 * that is never serialized. The ProtoMember numbers, not member names or declaration order, define
 * the byte layout, so they must match every peer that encodes or decodes these messages.
 */
using System;
using System.Collections.Generic;

using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    //--------------------------------------------------
    // 游戏内修改群公告
    //--------------------------------------------------
    [ProtoContract]
    public class EditDanceGroupAnnouncementReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
        // 公告内容
        [ProtoMember(2)]
        public String NewContents { get; set; }
    }

    /// <summary>
    /// The reply repeats the whole request, so the client can see which group and which text the
    /// result belongs to without keeping that state itself.
    /// </summary>
    [ProtoContract]
    public class EditDanceGroupAnnouncementRsp : ProtoBody
    {
        /// <summary>
        /// An ErrorID at tag 1 is the usual first field of a response in this set of messages, and
        /// readers check it before trusting the other fields.
        /// </summary>
        [ProtoMember(1)]
        public ErrorID Error { get; set; }
        [ProtoMember(2)]
        public EditDanceGroupAnnouncementReq Req { get; set; }
    }
    //--------------------------------------------------
    // 舞团活动获取信息
    //--------------------------------------------------
    [ProtoContract]
    public class GetDanceGroupActivityInfoReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    [ProtoContract]
    public class GetDanceGroupActivityInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        /// <summary>
        /// Each element decodes back to its concrete subclass using the ProtoInclude tag on the
        /// base class. When nothing is sent, this property is left unassigned, so a reader should
        /// allow for null rather than only for an empty list.
        /// </summary>
        [ProtoMember(2)]
        public List<DanceGroupActivityBriefBaseBody> ActivitySet { get; set; }
        // 舞团每日经验
        [ProtoMember(3)]
        public int DailyExploit { get; set; }
        // 角色在舞团的信息
        [ProtoMember(4)]
        public DGMemberInfo RoleMemberInfo { get; set; }
    }

    /// <summary>
    /// These subtype tags are how the wire tells the five brief bodies apart. Renumbering one would
    /// make existing peers decode it as a different activity. A new activity needs a new, unused
    /// tag on this base, and every reader must be updated too.
    /// </summary>
    [ProtoInclude(1, typeof(DanceGroupActivityBriefSignInBody))]
    [ProtoInclude(2, typeof(DanceGroupActivityBriefBoomBody))]
    [ProtoInclude(3, typeof(DanceGroupActivityBriefMissionBody))]
    [ProtoInclude(4, typeof(DanceGroupActivityBriefDoodleBody))]
    [ProtoInclude(5, typeof(DanceGroupActivityBriefQuestBody))]
    [ProtoContract]
    public abstract class DanceGroupActivityBriefBaseBody : ProtoBody
    {
        /// <summary>
        /// Without ProtoMember this value never goes on the wire; it comes from whichever subclass
        /// was rebuilt, so callers can switch on it instead of testing types.
        /// </summary>
        public abstract EDGActivityTypes Type { get; }
    }

    [ProtoContract]
    public class DanceGroupActivityBriefSignInBody : DanceGroupActivityBriefBaseBody
    {
        [ProtoMember(1)]
        public Boolean IsRoleSignIn { get; set; }

        public override EDGActivityTypes Type { get { return EDGActivityTypes.SignIn; } }
    }

    [ProtoContract]
    public class DanceGroupActivityBriefBoomBody : DanceGroupActivityBriefBaseBody
    {
        /// <summary>
        /// The three boom counters are independent Int32 fields; the message itself enforces no
        /// relation between them, so any ordering such as points not exceeding a maximum depends on
        /// the sender.
        /// </summary>
        [ProtoMember(1)]
        public Int32 WeeklyBoomPoints { get; set; }
        [ProtoMember(2)]
        public Int32 totalWeeklyBoomPoints { get; set; }
        [ProtoMember(3)]
        public Int32 maxWeeklyBoomPoints { get; set; }
        public override EDGActivityTypes Type { get { return EDGActivityTypes.WeeklyBoom; } }
    }

    [ProtoContract]
    public class DanceGroupActivityBriefMissionBody : DanceGroupActivityBriefBaseBody
    {
        /// <summary>
        /// Mission and Quest briefs have the same two fields but are separate subclasses under tags
        /// 3 and 5, so one cannot be read as the other.
        /// </summary>
        [ProtoMember(1)]
        public Int32 TotalCount { get; set; }

        [ProtoMember(2)]
        public Int32 CompletedCount { get; set; }

        public override EDGActivityTypes Type { get { return EDGActivityTypes.Mission; } }
    }

    [ProtoContract]
    public class DanceGroupActivityBriefDoodleBody : DanceGroupActivityBriefBaseBody
    {
        /// <summary>
        /// This percentage is an Int16, while the doodle info body further down stores its
        /// percentage as a byte, so copying one into the other needs an explicit cast.
        /// </summary>
        [ProtoMember(1)]
        public Int16 CompletedPercent { get; set; }

        public override EDGActivityTypes Type { get { return EDGActivityTypes.Doodle; } }
    }

    [ProtoContract]
    public class DanceGroupActivityBriefQuestBody : DanceGroupActivityBriefBaseBody
    {
        [ProtoMember(1)]
        public Int32 TotalCount { get; set; }

        [ProtoMember(2)]
        public Int32 CompletedCount { get; set; }

        public override EDGActivityTypes Type { get { return EDGActivityTypes.Quest; } }
    }
    //--------------------------------------------------
    // 角色捐赠资源给舞团
    //--------------------------------------------------
    [ProtoContract]
    public class PlayerDonateDGResourceReq : ProtoBody
    {
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }

        /// <summary>
        /// A public field, not a property, which protobuf-net serializes in the same way, as
        /// repeated key/value entries. Since it is a Dictionary, each int key appears at most once.
        /// It has no initializer, so it stays null until the sender assigns it.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, int> dictItemCount;
    }

    [ProtoContract]
    public class PlayerDonateDGResourceRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the donation request back, including its GroupId and item dictionary, so the
        /// reply can be matched to what was asked.
        /// </summary>
        [ProtoMember(1)]
        public PlayerDonateDGResourceReq req;

        /// <summary>
        /// In this response the error is at tag 2, not tag 1 as in most others, so it cannot be
        /// decoded with a layout that assumes ErrorID comes first.
        /// </summary>
        [ProtoMember(2)]
        public ErrorID error;

        /// <summary>
        /// Keyed by resource type, so the reply lists one total per resource type that the donation
        /// added.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<GameResourceTypes, Int32> addedResources;
    }
    //--------------------------------------------------
    // 获取舞团活动签到信息
    //--------------------------------------------------
    [ProtoContract]
    public class GetDGActivitySignInInfoReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }

        // 请求页码
        [ProtoMember(2)]
        public Int32 PageIndex { get; set; }
    }

    [ProtoContract]
    public class GetDGActivitySignInInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        // 页码
        [ProtoMember(2)]
        public Int32 PageIndex { get; set; }
        /// <summary>
        /// PageIndex and TotalPageCount together let the client tell whether another page exists
        /// before it sends a new GetDGActivitySignInInfoReq with a different PageIndex.
        /// </summary>
        [ProtoMember(3)]
        public Int32 TotalPageCount { get; set; } // 总页数
        // 舞团成员总数
        [ProtoMember(4)]
        public Int16 TotalMemberCount { get; set; }

        // 舞团已签到成员总人数
        [ProtoMember(5)]
        public Int16 SignedInMemberCount { get; set; }

        // 舞团签到成员集合
        [ProtoMember(6)]
        public List<DGActivitySignInMemberBody> SignInMemberSet { get; set; }
        
        // 最近一周签到人数
        [ProtoMember(7)]
        public List<Int32> SignedInMemberCounts { get; set; }
        /// <summary>
        /// This count is an Int32, while the member counts above are Int16 and are limited to
        /// 32767.
        /// </summary>
        [ProtoMember(8)]
        public Int32 WeeklySignInTimes { get; set; }   // 每周舞团签到次数
    }

    /// <summary>
    /// One entry per group member on the requested page, joining that member's details with a flag
    /// for whether they have signed in.
    /// </summary>
    [ProtoContract]
    public class DGActivitySignInMemberBody : ProtoBody
    {
        // 是否已签到
        [ProtoMember(1)]
        public Boolean IsSignedIn { get; set; }

        // 舞团成员信息
        [ProtoMember(2)]
        public DGMemberInfo MemberInfo { get; set; }
    }
    //--------------------------------------------------
    // 舞团成员签到
    //--------------------------------------------------
    [ProtoContract]
    public class SignInDGActivityReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    [ProtoContract]
    public class SignInDGActivityRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        /// <summary>
        /// A list of pairs, not a dictionary, so nothing here stops the same resource type from
        /// appearing twice. A consumer that totals rewards should add up repeated keys instead of
        /// overwriting them.
        /// </summary>
        [ProtoMember(2)]
        public List<KeyValuePair<GameResourceTypes, Int32>> ResourceSet { get; set; }
    }
    //--------------------------------------------------
    // 舞团活动周boom值
    //--------------------------------------------------
    [ProtoContract]
    public class GetDGActivityBoomInfoReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    [ProtoContract]
    public class GetDGActivityBoomInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        // 阶段boom值奖励
        [ProtoMember(2)]
        public List<DGActivityBoomStageRewardItemBody> StageRewardItemSet { get; set; }
    }

    /// <summary>
    /// ReachPoints chooses the stage to claim and is matched against the ReachPoints of the stage
    /// entries returned by GetDGActivityBoomInfoRsp.
    /// </summary>
    [ProtoContract]
    public class DrawDGActivityBoomRewardReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }

        // 所领取的奖励对应的阶段reach积分
        [ProtoMember(2)]
        public Int32 ReachPoints { get; set; }
    }

    /// <summary>
    /// Only a result code comes back. The client learns the new drawn state by requesting the boom
    /// info again or by updating its own copy.
    /// </summary>
    [ProtoContract]
    public class DrawDGActivityBoomRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }
    }

    /// <summary>
    /// Stage definition sent in configuration: the score threshold plus the resource and item
    /// rewards for reaching it. The item pairs use ushort values, which are limited to 65535.
    /// </summary>
    [ProtoContract]
    public class DGActivityBoomStageRewardItemConfigBody : ProtoBody
    {
        // 达到点
        [ProtoMember(1)]
        public int ReachPoints { get; set; }

        // 资源奖励
        [ProtoMember(2)]
        public List<KeyValuePair<GameResourceTypes, Int32>> ResourceSet { get; set; }

        // 装备道具奖励
        [ProtoMember(3)]
        public List<KeyValuePair<int, ushort>> GameItemSet { get; set; }
    }

    /// <summary>
    /// The per-role state counterpart of the stage configuration. It is joined to that
    /// configuration by ReachPoints and adds only whether the reward was already taken.
    /// </summary>
    [ProtoContract]
    public class DGActivityBoomStageRewardItemBody : ProtoBody
    {
        // 达到点
        [ProtoMember(1)]
        public int ReachPoints { get; set; }

        // 是否已领取
        [ProtoMember(2)]
        public Boolean IsDrawn { get; set; }
    }
    //--------------------------------------------------
    // 舞团活动配置
    //--------------------------------------------------
    [ProtoContract]
    public class DanceGroupActivityConfigNtf : ProtoBody
    {
        /// <summary>
        /// Mixed configuration bodies, one subclass per activity, each decoded by its ProtoInclude
        /// tag; like the other unassigned lists, it may arrive as null.
        /// </summary>
        [ProtoMember(1)]
        public List<DanceGroupActivityConfigBaseBody> ActivityConfigSet { get; set; }
        // 舞团活动公告
        [ProtoMember(2)]
        public string GroupAnnouncement { get; set; }
    }

    /// <summary>
    /// A separate hierarchy from the brief bodies. Here tag 5 is Intro, while in the brief
    /// hierarchy tag 5 is Quest, so the two lists must never be decoded with each other's contract.
    /// </summary>
    [ProtoInclude(1, typeof(DanceGroupActivityConfigSignInBody))]
    [ProtoInclude(2, typeof(DanceGroupActivityConfigBoomBody))]
    [ProtoInclude(3, typeof(DanceGroupActivityConfigMissionBody))]
    [ProtoInclude(4, typeof(DanceGroupActivityConfigDoodleBody))]
    [ProtoInclude(5, typeof(DanceGroupActivityConfigIntroBody))]
    [ProtoContract]
    public abstract class DanceGroupActivityConfigBaseBody : ProtoBody
    {
        public abstract EDGActivityTypes Type { get; }
    }

    [ProtoContract]
    public class DanceGroupActivityConfigSignInBody : DanceGroupActivityConfigBaseBody
    {
        // 累计签到人数激励
        [ProtoMember(1)]
        public List<KeyValuePair<Int16, Int16>> SignInCountRewards { get; set; }

        /// <summary>
        /// Each entry is a pair of Int16 values, so both halves are limited to 32767.
        /// </summary>
        public override EDGActivityTypes Type { get { return EDGActivityTypes.SignIn; } }
    }

    [ProtoContract]
    public class DanceGroupActivityConfigBoomBody : DanceGroupActivityConfigBaseBody
    {
        // 阶段boom值奖励
        [ProtoMember(1)]
        public List<DGActivityBoomStageRewardItemConfigBody> ActivityBoomStageRewardItemSet { get; set; }

        public override EDGActivityTypes Type { get { return EDGActivityTypes.WeeklyBoom; } }
    }

    [ProtoContract]
    public class DanceGroupActivityConfigMissionBody : DanceGroupActivityConfigBaseBody
    {
        /// <summary>
        /// This body has no serialized fields; its whole content is its subtype tag, so its
        /// presence in the list is the only information it carries.
        /// </summary>
        public override EDGActivityTypes Type { get { return EDGActivityTypes.Mission; } }
    }

    [ProtoContract]
    public class DanceGroupActivityConfigDoodleBody : DanceGroupActivityConfigBaseBody
    {
        // 涂鸦笔视觉特效效果条件
        [ProtoMember(1)]
        public List<DGActivityDoodleBrushItemConfigBody> DoodleBrushRequiredConditionSet { get; set; }

        public override EDGActivityTypes Type { get { return EDGActivityTypes.Doodle; } }
    }
    
    [ProtoContract]
    public class DanceGroupActivityConfigIntroBody : DanceGroupActivityConfigBaseBody
    {
        // 舞团兑换资源
        [ProtoMember(1)]
        public List<DanceGroupDonateResourceExchangeItemBody> DonateResourceExchangeItemSet { get; set; }
        /// <summary>
        /// The initializer gives a fresh object an empty list, so code that builds or receives this
        /// body can add to it or loop over it without a null check, unlike the list just above it.
        /// </summary>
        [ProtoMember(2)]
        public List<DanceGroupEtiquetteItem> DanceGroupEtiquetteItems = new List<DanceGroupEtiquetteItem>();
        public override EDGActivityTypes Type { get { return EDGActivityTypes.Intro; } }
    }

    [ProtoContract]
    public class DanceGroupDonateResourceExchangeItemBody : ProtoBody
    {
        /// <summary>
        /// One exchange row per item template. A single item can yield all four amounts below at
        /// once.
        /// </summary>
        [ProtoMember(1)]
        public Int32 ItemTemplateId { get; set; }

        // 可兑换的舞团资源值
        [ProtoMember(2)]
        public Int32 ExchangeGroupResourceAmount { get; set; }

        // 可兑换的舞团荣誉值
        [ProtoMember(3)]
        public Int32 ExchangeGroupHonourAmount { get; set; }

        // 可兑换的角色的团贡
        [ProtoMember(4)]
        public Int32 ExchangeRoleContributionAmount { get; set; }

        // 可兑换的角色的经验
        [ProtoMember(5)]
        public Int32 ExchangeRoleExploitAmount { get; set; }
    }
    //--------------------------------------------------
    // 获取舞团日常任务
    //--------------------------------------------------
    [ProtoContract]
    public class GetDGActivityMissionInfoReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    [ProtoContract]
    public class GetDGActivityMissionInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        /// <summary>
        /// A single mission item, not a list, so the panel shows one daily mission at a time.
        /// </summary>
        [ProtoMember(2)]
        public DGActivityMissionItemBody MissionItem { get; set; }

        /// <summary>
        /// 当前角色是否已领取任务奖励
        /// </summary>
        [ProtoMember(3)]
        public Boolean RewardIsDrawn { get; set; }
    }
    //--------------------------------------------------
    // 领取舞团日常任务奖励
    //--------------------------------------------------
    [ProtoContract]
    public class DrawDGActivityMissionRewardReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    [ProtoContract]
    public class DrawDGActivityMissionRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }
    }

    /// <summary>
    /// The counters and both reward lists travel together, so one message gives the client both the
    /// progress and what completing it pays. The Int16 counts are limited to 32767.
    /// </summary>
    [ProtoContract]
    public class DGActivityMissionItemBody : ProtoBody
    {
        // 任务文本描述
        [ProtoMember(1)]
        public string MissionDescription { get; set; }

        // 已达成目标数量
        [ProtoMember(2)]
        public Int16 ReachCount { get; set; }

        // 需要达成数量
        [ProtoMember(3)]
        public Int16 RequiredCount { get; set; }

        // 角色资源奖励设置
        [ProtoMember(4)]
        public List<KeyValuePair<GameResourceTypes, Int32>> RewardResourceSet { get; set; }

        // 角色装备或道具奖励设置
        [ProtoMember(5)]
        public List<KeyValuePair<Int32, UInt16>> RewardGameItemSet { get; set; }
    }
    //--------------------------------------------------
    // 邀请好友加入舞团
    //--------------------------------------------------
    [ProtoContract]
    public class InviteFriendJoinDanceGroupReq : ProtoBody
    {
        // 舞团Id 由邀请方提供
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }

        // 被邀请方角色Id
        [ProtoMember(2)]
        public UInt64 FriendRoleId { get; set; }
    }

    [ProtoContract]
    public class InviteFriendJoinDanceGroupRsp : ProtoBody
    {
        /// <summary>
        /// FriendRoleId repeats the invited role, so the inviter can match the reply to the right
        /// invite when several are pending.
        /// </summary>
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        // 被邀请方角色Id
        [ProtoMember(2)]
        public UInt64 FriendRoleId { get; set; }
    }
    //--------------------------------------------------
    // 被邀请方确认是否接受邀请
    //--------------------------------------------------
    [ProtoContract]
    public class ConfirmFriendJoinDanceGroupInvitingNtf : ProtoBody
    {
        /// <summary>
        /// 邀请者名字
        /// </summary>
        [ProtoMember(1)]
        public string InvitorName { get; set; }

        /// <summary>
        /// 申请加入的舞团Id
        /// </summary>
        [ProtoMember(2)]
        public UInt32 JoiningDanceGroupId { get; set; }

        /// <summary>
        /// 申请加入的舞团名字
        /// </summary>
        [ProtoMember(3)]
        public string JoiningDanceGroupName { get; set; }

        /// <summary>
        /// 申请加入的舞团的等级
        /// </summary>
        [ProtoMember(4)]
        public int DanceGroupLevel { get; set; }

        [ProtoMember(5)]
        public int DanceGrpupBadge { get; set; }

        /// <summary>
        /// InviterId and JoiningDanceGroupId correspond to the InviterId and JoiningDanceGroupId
        /// fields of ConfirmFriendJoinDanceGroupInvitingReq, which carries the invitee's answer.
        /// </summary>
        [ProtoMember(6)]
        public UInt64 InviterId { get; set; }
    }

    /// <summary>
    /// A decline is still a full message: when Accepted is false, protobuf-net may leave the field
    /// out as a default value, and the reader then decodes it as false.
    /// </summary>
    [ProtoContract]
    public class ConfirmFriendJoinDanceGroupInvitingReq : ProtoBody
    {
        /// <summary>
        /// 被邀请方确认加入的舞团Id
        /// </summary>
        [ProtoMember(1)]
        public UInt32 JoiningDanceGroupId { get; set; }

        /// <summary>
        /// 邀请者角色Id
        /// </summary>
        [ProtoMember(2)]
        public UInt64 InviterId { get; set; }

        /// <summary>
        /// 答复, 接受则赋值为true, 否则为false
        /// </summary>
        [ProtoMember(3)]
        public bool Accepted { get; set; }
    }

    [ProtoContract]
    public class ConfirmFriendJoinDanceGroupInvitingRsp : ProtoBody
    {
        /// <summary>
        /// On success, the response returns the group name so the client can show which group was
        /// joined without a further lookup.
        /// </summary>
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        /// <summary>
        /// 加入舞团的名字
        /// </summary>
        [ProtoMember(2)]
        public string JoiningDanceGroupName { get; set; }
    }
    //--------------------------------------------------
    // 获取舞团活动涂鸦信息
    //--------------------------------------------------
    [ProtoContract]
    public class GetDGActivityDoodleInfoReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    /// <summary>
    /// Carries the same doodle info body as the doodle response, so one client routine can display
    /// both.
    /// </summary>
    [ProtoContract]
    public class GetDGActivityDoodlenInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        [ProtoMember(2)]
        public DGActivityDoodleInfoBody DoodleInfo { get; set; }
    }
    //--------------------------------------------------
    // 舞团成员涂鸦
    //--------------------------------------------------
    [ProtoContract]
    public class DoodleDGActivityDoodleReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }

        // 涂鸦笔类型
        [ProtoMember(2)]
        public EDGActivityDoodleBrushTypes PaintBrushType { get; set; }

        /// <summary>
        /// DoodleImageId says which image the stroke is for, and it is compared with the
        /// DoodleImageId inside the doodle info the client last received.
        /// </summary>
        [ProtoMember(3)]
        public Int32 DoodleImageId { get; set; }    // ImageId
    }
    /// <summary>
    /// 舞团活动涂鸦完成通知
    /// </summary>
    [ProtoContract]
    public class DoodleDGActivityDoodleComplateNtf : ProtoBody
    { }
    /// <summary>
    /// Returns the brush type that was used along with the updated doodle info, so the client can
    /// refresh progress and the doodler list from this one reply.
    /// </summary>
    [ProtoContract]
    public class DoodleDGActivityDoodleRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        // 涂鸦笔类型
        [ProtoMember(2)]
        public EDGActivityDoodleBrushTypes PaintBrushType { get; set; }

        // 舞团活动涂鸦信息
        [ProtoMember(3)]
        public DGActivityDoodleInfoBody DoodleInfo { get; set; }
    }
    //--------------------------------------------------
    // 领取舞团活动涂鸦完成奖励
    //--------------------------------------------------
    [ProtoContract]
    public class DrawDGActivityDoodleFinishRewardReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    [ProtoContract]
    public class DrawDGActivityDoodleFinishRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }
    }

    /// <summary>
    /// The existing note requires daily doodles to be at least the claimable completion count times
    /// the doodles per completion; for example, 2 claimable completions at 10 doodles each need at
    /// least 20. The percent and claimable count are bytes (at most 255), and the daily doodle
    /// counters are shorts (at most 32767).
    /// </summary>
    [ProtoContract]
    public class DGActivityDoodleInfoBody : ProtoBody
    {
        // 图片configId
        [ProtoMember(1)]
        public Int32 DoodleImageId { get; set; }

        // 涂鸦名字
        [ProtoMember(2)]
        public string DoodleImageName { get; set; }

        // 完成占比
        [ProtoMember(3)]
        public byte DoodleCompletedPercent { get; set; }

        // 当前本图涂鸦者名单
        [ProtoMember(4)]
        public List<string> StageDoodler { get; set; }

        // 可领取完成奖励次数
        [ProtoMember(5)]
        public byte DrawCompletedRewardAvailableCount { get; set; }

        // 每日图片总涂鸦次数（>=完成奖励领取次数 * 完成总次数）
        [ProtoMember(6)]
        public short ImageDoodleAvailableCount { get; set; } // 图片每日可涂鸦次数

        // 每日图片已涂鸦次数
        [ProtoMember(7)]
        public short ImageDoodledCount { get; set; } // 图片今日已涂鸦次数

        // 每日成员已完成涂鸦图片次数
        [ProtoMember(8)]
        public Int32 DailyDoodleCompleteTimes { get; set; }

        // 每日成员最多可完成涂鸦图片次数
        [ProtoMember(9)]
        public Int32 MaxDailyDoodleCompleteTimes { get; set; }
    }

    /// <summary>
    /// Each consumption value is a single pair, not a list, so a brush costs at most one resource
    /// entry and one item entry. Being a struct, a KeyValuePair is never null and reads as the
    /// default key and value when it is not sent. The last two members are public fields, which
    /// protobuf-net serializes just like the properties.
    /// </summary>
    [ProtoContract]
    public class DGActivityDoodleBrushItemConfigBody : ProtoBody
    {
        // 涂鸦笔类型
        [ProtoMember(1)]
        public EDGActivityDoodleBrushTypes PaintBrushType { get; set; }

        // 是否扣除
        [ProtoMember(2)]
        public bool IsConsumingItem { get; set; }

        // 所扣除的资源
        [ProtoMember(3)]
        public KeyValuePair<GameResourceTypes, Int32> ConsumingResourceSet { get; set; }

        // 所扣除的游戏道具
        [ProtoMember(4)]
        public KeyValuePair<Int32, UInt16> ConsumingGameItemSet { get; set; }

        // 所给予的舞团经验
        [ProtoMember(5)]
        public Int16 GivenExploitAmount { get; set; }

        // 所给予的舞团福利值
        [ProtoMember(6)]
        public int GivenContributionAmount;

        /// <summary>
        /// 每次刷新涂鸦赠送的boom积分
        /// </summary>
        [ProtoMember(7)]
        public int GivenBoomAmount;
    }
    //--------------------------------------------------
    // 获取舞团物品商店信息
    //--------------------------------------------------
    [ProtoContract]
    public class GetDanceGroupStoreInfoReq : ProtoBody
    {
        // 舞团Id
        [ProtoMember(1)]
        public UInt32 GroupId { get; set; }
    }

    [ProtoContract]
    public class GetDanceGroupStoreInfoRsp : ProtoBody
    {
        /// <summary>
        /// Like the other store responses, the error comes first; the item list and the VIP
        /// discount apply only when it reports success.
        /// </summary>
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        // 舞团商店物品项集合
        [ProtoMember(2)]
        public List<DanceGroupStoreItemBody> ItemSet { get; set; }

        // 角色VIP商店折扣(暂定角色VIP为物品打折)
        [ProtoMember(3)]
        public byte VIPDiscount { get; set; }
    }
    //--------------------------------------------------
    // 提交舞团商店物品订购
    //--------------------------------------------------
    [ProtoContract]
    public class SubmitDanceGroupStorePurchaseReq : ProtoBody
    {
        // 物品Id
        [ProtoMember(1)]
        public int GameItemTemplateId { get; set; }

        // 装备或道具决定使用 1， 分解石决定数量
        [ProtoMember(2)]
        public Int16 FixedQuantity { get; set; }

        // 点击购买时的折扣后物品总价
        [ProtoMember(3)]
        public KeyValuePair<GameResourceTypes, Int32> FinalTotalPrice { get; set; }

        // 舞团Id
        [ProtoMember(4)]
        public UInt32 GroupId { get; set; }
    }

    /// <summary>
    /// The reply repeats the template id and the final quantity, so the client can update its
    /// inventory display for the right item.
    /// </summary>
    [ProtoContract]
    public class SubmitDanceGroupStorePurchaseRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID Error { get; set; }

        // 物品Id
        [ProtoMember(2)]
        public int GameItemTemplateId { get; set; }

        // 订购物品数量
        [ProtoMember(3)]
        public Int16 Quantity { get; set; }
    }

    /// <summary>
    /// The three resource requirements are fixed fields, one for each level, not a list, so adding
    /// a fourth level needs a new tag. Each is a pair of an int and an Int16.
    /// </summary>
    [ProtoContract]
    public class DanceGroupStoreItemBody : ProtoBody
    {
        // 物品Id
        [ProtoMember(1)]
        public int GameItemTemplateId { get; set; }

        // 需要舞团资源LV1
        [ProtoMember(2)]
        public KeyValuePair<int, Int16> RequiredResourceLevel1 { get; set; }

        // 需要舞团资源LV2
        [ProtoMember(3)]
        public KeyValuePair<int, Int16> RequiredResourceLevel2 { get; set; }

        // 需要舞团资源LV3
        [ProtoMember(4)]
        public KeyValuePair<int, Int16> RequiredResourceLevel3 { get; set; }

        // 物品折扣
        [ProtoMember(5)]
        public byte DiscountRatio { get; set; }

        // 所需舞团等级
        [ProtoMember(6)]
        public Int16 RequiredGroupLevel { get; set; }
    }
    //--------------------------------------------------
    // 舞团日常任务达成差量推送
    //--------------------------------------------------
    [ProtoContract]
    public class DanceGroupReachItemChangingNtf : ProtoBody
    {
        /// <summary>
        /// A single polymorphic field; its concrete type is rebuilt from the ProtoInclude tag on
        /// the base class.
        /// </summary>
        [ProtoMember(1)]
        public DanceGroupReachItemChangingBaseBody ChangingItem { get; set; }
    }
    
    /// <summary>
    /// Only one change kind is registered, at tag 1. Another mission type needs its own subclass
    /// and a new tag here before it can be sent.
    /// </summary>
    [ProtoInclude(1, typeof(DanceGroupReachItemChangingMemberDanceCountBody))]
    [ProtoContract]
    public abstract class DanceGroupReachItemChangingBaseBody : ProtoBody
    {
        public abstract DanceGroupMissionTypes MissionType { get; } // 任务类型
    }

    [ProtoContract]
    public class DanceGroupReachItemChangingMemberDanceCountBody : DanceGroupReachItemChangingBaseBody
    {
        /// <summary>
        /// 角色Id
        /// </summary>
        [ProtoMember(1)]
        public UInt64 MemberId { get; set; }

        /// <summary>
        /// Only MemberId goes on the wire; the mission type is fixed by the subclass, so a receiver
        /// can route the update without a cast.
        /// </summary>
        public override DanceGroupMissionTypes MissionType
        {
            get
            {
                return DanceGroupMissionTypes.MemberDanceCount;
            }
        }
    }
    //--------------------------------------------------
    // 发送舞团内聊天
    //--------------------------------------------------
    [ProtoContract]
    public class DanceGroupBroadcastReq : ProtoBody
    {
        /// <summary>
        /// DynamicType makes protobuf-net record the concrete type with the value, so the receiver
        /// can rebuild the same ProtoBody subclass that was sent instead of the base type.
        /// </summary>
        [ProtoMember(1, DynamicType = true)]
        public ProtoBody msg;
    }
    //--------------------------------------------------
    // 舞团额外效果相关
    //--------------------------------------------------
    [ProtoContract]
    public class ChangeDanceGroupExtraNtf : ProtoBody
    {
        /// <summary>
        /// One notice carries one effect kind, an on/off flag, a float amount and a target id, all
        /// as public fields in tags 1 to 4.
        /// </summary>
        [ProtoMember(1)]
        public EDanceGroupExtraType extraType;
        [ProtoMember(2)]
        public bool isOpen;
        [ProtoMember(3)]
        public float extra;
        [ProtoMember(4)]
        public ulong targetId;
    }
    //------------------------------------------------------------
    // 获取舞团成员已邀请列表
    //------------------------------------------------------------
    [ProtoContract]
    public class GetInviteeListOfDGMembersReq : ProtoBody
    {
        /// <summary>
        /// Paging is the only input; unlike most requests in this set, there is no GroupId field.
        /// </summary>
        [ProtoMember(1)]
        public int pageIndex;
    }

    /// <summary>
    /// Echoes the request so the page returned can be matched to the page asked for, and gives the
    /// total page count so the client knows where paging ends.
    /// </summary>
    [ProtoContract]
    public class GetInviteeListOfDGMembersRsp : ProtoBody
    {
        /// <summary>
        /// 请求入参
        /// </summary>
        [ProtoMember(1)]
        public GetInviteeListOfDGMembersReq req;
        /// <summary>
        /// 本页被邀请者
        /// </summary>
        [ProtoMember(2)]
        public List<PlayerBaseInfo> listInvitee;
        /// <summary>
        /// 总页数
        /// </summary>
        [ProtoMember(3)]
        public int totalPageCount;
    }
    //--------------------------------------------------
    // 舞团成员增加boom积分协议
    //--------------------------------------------------
    [ProtoContract]
    public class DanceGroupAddBoomPoints : ProtoBody
    {
        /// <summary>
        /// The points and the role they belong to travel as two plain public fields, an int and a
        /// ulong.
        /// </summary>
        [ProtoMember(1)]
        public int boomPoints;
        [ProtoMember(2)]
        public ulong roleId;
    }
}
