/*
 * Protobuf-net contracts for item hock replies, activity and lottery reward lists, and the
 * lover-date feature. The lover-date messages cover the status snapshot, a paged lover list,
 * invitations and answers, suit selection, love greetings, quest progress and rewards, intimacy
 * exchange and changes, break-up, dismissal and cooldown reset. The shared records QuestItem,
 * LoverAttr and ActivityRewardItem are nested in several messages, so changing one changes every
 * message that carries it. Request classes with no members are sent for their type alone. A
 * collection with a null initializer arrives as null when the sender had no entries, while one
 * created in place arrives empty.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using StaticData;


namespace Protocols
{
    #region Normal

    /// <summary>
    /// error defaults to 0 and req to null, and a null req is left out of the encoded message.
    /// </summary>
    [ProtoContract]
    public class PlayerItemHockRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error = 0;
        [ProtoMember(2)]
        public PlayerItemHockReq req = null;
    }

    #region ActivityRewardItem
    /// <summary>
    /// One reward entry: an item id and a duration, with no count. Both the activity-change
    /// notification and the lottery reply use it.
    /// </summary>
    [ProtoContract]
    public class ActivityRewardItem
    {
        [ProtoMember(1)]
        public int itemID = 0;
        [ProtoMember(2)]
        public int duration = 0;
    }

    [ProtoContract]
    public class ActivityRewardItemChangeNtf : ProtoBody
    {
        [ProtoMember(1)]
        public StaticData.ACTIVITY_TYPE activityType;
        [ProtoMember(2)]
        public List<ActivityRewardItem> activityMaleRewardItemList = null;
        [ProtoMember(3)]
        public List<ActivityRewardItem> activityFemaleRewardItemList = null;
        [ProtoMember(4)]
        public int activityID = 0;
    }
    #endregion


    #region GetLotteryRewardItemList
    [ProtoContract]
    public class GetLotteryRewardItemListReq : ProtoBody
    {
    }

    /// <summary>
    /// Four lists, one for each pairing of roulette or secret zone with male or female, plus a
    /// separate activity id for each of the two draws.
    /// </summary>
    [ProtoContract]
    public class GetLotteryRewardItemListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID error = 0;
        [ProtoMember(2)]
        public List<ActivityRewardItem> RouletteMaleRewardItemList = null;
        [ProtoMember(3)]
        public List<ActivityRewardItem> RouletteFemaleRewardItemList = null;
        [ProtoMember(4)]
        public List<ActivityRewardItem> SecretZoneMaleRewardItemList = null;
        [ProtoMember(5)]
        public List<ActivityRewardItem> SecretZoneFemaleRewardItemList = null;
        [ProtoMember(6)]
        public int activityRouletteID = 0;
        [ProtoMember(7)]
        public int activitySecretZoneID = 0;
    }

    #endregion
    #endregion

    #region LoverDateActivityStatusNtf
    /// <summary>
    /// Progress record for one quest: an id, a count and an EQuestFlag state. The same type fills
    /// the status dictionary and the single-quest update notification.
    /// </summary>
    [ProtoContract]
    public class QuestItem
    {
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public int count;
        [ProtoMember(3)]
        public EQuestFlag flag;
    }

    /// <summary>
    /// Full status snapshot of the lover-date activity: own and partner suit ids, quests, partner
    /// profile, overall quest flag, countdown times, greeting cooldown and remaining greetings, and
    /// the last partner's role id.
    /// </summary>
    [ProtoContract]
    public class LoverDateActivityStatusNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ELoveDateStatus status;
        [ProtoMember(2)]
        public int selfSuitId;
        [ProtoMember(3)]
        public int loverSuitId;
        /// <summary>
        /// protobuf-net encodes each entry as a key/value pair. Because of the in-place
        /// initializer, a snapshot with no quests arrives as an empty dictionary.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<int, QuestItem> questList = new Dictionary<int, QuestItem>();
        [ProtoMember(5)]
        public LoverAttr lover;
        [ProtoMember(6)]
        public EQuestFlag grossQuestFlag;
        [ProtoMember(7)]
        public DateTime dtActivityEndCountdown;
        [ProtoMember(8)]
        public DateTime dtActivityUIEndCountldown;
        /// <summary>
        /// dtNextGreeting and nLeftGreetingTimes form the same pair that PlayerLoveGreetingRsp
        /// sends under tags 3 and 4.
        /// </summary>
        [ProtoMember(9)]
        public DateTime dtNextGreeting;
        [ProtoMember(10)]
        public int nLeftGreetingTimes;
        [ProtoMember(11)]
        public UInt64 lastDateRoleId = 0;
    }
    #endregion

    #region 获取伴侣信息
    [ProtoContract]
    public class PlayerLoverDateListReq : ProtoBody
    {
        [ProtoMember(1)]
        public int curPage;  //分页从1开始
    }

    /// <summary>
    /// Uses properties rather than fields, and keeps Sex and IsVIP as int where PlayerBaseInfo uses
    /// ESex and bool, so copying between the two needs conversions.
    /// </summary>
    [ProtoContract]
    public class LoverAttr
    {
     [ProtoMember(1)]
        public UInt64 RoleId { get; set; }
     [ProtoMember(2)]
     public string Name { get; set; }
     [ProtoMember(3)]
     public int Sex { get; set; }
     [ProtoMember(4)]
     public int VIPLevel { get; set; }//VIP等级
     [ProtoMember(5)]
     public int IsVIP { get; set; }//是否VIP
     [ProtoMember(6)]
     public string HeadIcon { get; set; }
     [ProtoMember(7)]
     public int Location { get; set; }
     [ProtoMember(8)]
     public int Constell { get; set; }//星座
     /// <summary>
     /// Int64, matching the long Total in LoverDateSinglePlayerIntimacyChangedNtf.
     /// </summary>
     [ProtoMember(9)]
     public Int64 IntimacyValue { get; set; }// 爱慕值
     [ProtoMember(10)]
     public string Birthday { get; set; }
     [ProtoMember(11)]
     public int Level { get; set; }
     [ProtoMember(12)]
     public UInt32 HeadFrameID { get; set; }
    }

    /// <summary>
    /// total and curPage accompany one page of entries in lovers. The list is created in place, so
    /// an empty page arrives as an empty list rather than null.
    /// </summary>
    [ProtoContract]
    public class PlayerLoverDateListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID code;
        [ProtoMember(2)]
        public int total;
        [ProtoMember(3)]
        public int curPage;
        [ProtoMember(4)]
        public List<LoverAttr> lovers = new List<LoverAttr>();
    }
    #endregion

    #region 情侣邀请
    /// <summary>
    /// The text field word reappears in PlayerInviteDateRsp and OtherPlayerInviteDateNtf. The
    /// invitee is addressed by loverId.
    /// </summary>
    [ProtoContract]
    public class PlayerInviteDateReq : ProtoBody
    {
        [ProtoMember(1)]
        public string word;
        [ProtoMember(2)]
        public UInt64 loverId;
    }

    [ProtoContract]
    public class PlayerInviteDateRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID code;
        [ProtoMember(2)]
        public string word;

    }

    /// <summary>
    /// word and name start as empty strings rather than null.
    /// </summary>
    [ProtoContract]
    public class OtherPlayerInviteDateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 roleId;
        [ProtoMember(2)]
        public string word = string.Empty;
        [ProtoMember(3)]
        public string name = string.Empty;
    }
    #endregion

    #region  邀请情侣
    [ProtoContract]
    public class PlayerAcceptDateInvitationReq : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 roleId;
        [ProtoMember(2)]
        public bool isRefused;//true 拒绝  false 同意
    }

    /// <summary>
    /// Pairs an error code with a role id, the same field the accept request sends.
    /// </summary>
    [ProtoContract]
    public class PlayerAcceptDateInvitationFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID code;
        [ProtoMember(2)]
        public UInt64 roleId;
    }
    #endregion
    #region  约会老公／老婆选衣服
    [ProtoContract]
    public class PlayerDateSelectClothesReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;
    }

    [ProtoContract]
    public class PlayerDateSelectClothesRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID code;
        [ProtoMember(2)]
        public int id; // 失败的时候 返回原来的值
    }
    #endregion


    #region 情侣告白
    /// <summary>
    /// IsBroadcast defaults to false. The greeting notification has a field of the same name.
    /// </summary>
    [ProtoContract]
    public class PlayerLoveGreetingReq : ProtoBody
    {
        [ProtoMember(1)]
        public string word;
        [ProtoMember(2)]
        public bool IsBroadcast = false;
    }

    [ProtoContract]
    public class PlayerLoveGreetingRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID code;
        [ProtoMember(2)]
        public string word;
        [ProtoMember(3)]
        public DateTime dtNextGreeting;
        [ProtoMember(4)]
        public int nLeftGreetingTimes;
    }

    /// <summary>
    /// Describes both ends of a greeting, each with role id, name, sex, head icon and head frame,
    /// plus the text and the broadcast flag.
    /// </summary>
    [ProtoContract]
    public class PlayerLoveGreetingNtf : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 senderRoleId;
        [ProtoMember(2)]
        public string senderName;
        [ProtoMember(3)]
        public UInt64 recvRoleId;
        [ProtoMember(4)]
        public string recvName;
        [ProtoMember(5)]
        public string word;
        [ProtoMember(6)]
        public bool IsBroadcast = false;
        [ProtoMember(7)]
        public ESex senderSex = 0;
        [ProtoMember(8)]
        public ESex recvSex = 0;
        [ProtoMember(9)]
        public string senderHeadIcon;
        [ProtoMember(10)]
        public UInt32 senderHeadFrameID = 0;
        [ProtoMember(11)]
        public string recvHeadIcon;
        [ProtoMember(12)]
        public UInt32 recvHeadFrameID = 0;
    }
    #endregion

    #region  情侣约会
    /// <summary>
    /// Reports one role's chosen suit. The status snapshot holds such ids as selfSuitId and
    /// loverSuitId.
    /// </summary>
    [ProtoContract]
    public class PlayerDateSuitSelectedNtf : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 roleId;
        [ProtoMember(2)]
        public int suitId;
    }
    #endregion

    #region  情侣好感度兑换道具

    [ProtoContract]
    public class PlayerDateLoveValueExchangeReq : ProtoBody
    {
        [ProtoMember(1)]
        public int Id;
    }

    [ProtoContract]
    public class PlayerDateLoveValueExchangeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorId;
        [ProtoMember(2)]
        public int Id;
    }
    #endregion

    #region 情侣情缘任务进度
    /// <summary>
    /// Carries a single QuestItem, the record type stored in LoverDateActivityStatusNtf.questList.
    /// </summary>
    [ProtoContract]
    public class PlayerDateQuestUpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public QuestItem item;
    }
    #endregion

    #region 情侣情缘任务完成领取
    [ProtoContract]
    public class LoverDateQuestRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int Id;
    }

    [ProtoContract]
    public class LoverDateQuestRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public Error.ErrorID Error;
    }
    #endregion
    #region 情侣分手
    [ProtoContract]
    public class LoverDateBreakUpReq : ProtoBody
    {

    }

    [ProtoContract]
    public class LoverDateBreakUpRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID Error;
    }
    #endregion

    #region 情侣好感度改变
    /// <summary>
    /// Total is a 64-bit running value and Inc a 32-bit signed step, so the type allows a negative
    /// step.
    /// </summary>
    [ProtoContract]
    public class LoverDateSinglePlayerIntimacyChangedNtf : ProtoBody
    {
        [ProtoMember(1)]
        public long Total;
        [ProtoMember(2)]
        public int Inc;
    }

    #endregion

    #region  情侣大满贯请求
    [ProtoContract]
    public class LoverDateGrossQuestRewardReq : ProtoBody
    {

    }

    [ProtoContract]
    public class LoverDateGrossQuestRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID Error;
    }


    /// <summary>
    /// flag holds the same kind of EQuestFlag as grossQuestFlag in the status snapshot.
    /// </summary>
    [ProtoContract]
    public class PlayerDateGrossQuestUpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public EQuestFlag flag;
    }

    #endregion

    #region
    /// <summary>
    /// count is a signed int, so the type allows decreases as well as increases.
    /// </summary>
    [ProtoContract]
    public class SystemChangePlayerLoveValueReq : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 roleId;
        [ProtoMember(2)]
        public int count;
    }

    [ProtoContract]
    public class PlayerLoveDateDismissNtf : ProtoBody
    {

    }

    [ProtoContract]
    public class LoverDateAddFriendsNtf : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 roleId1;
        [ProtoMember(2)]
        public UInt64 roleId2;
    }
    #endregion

    #region  情侣拒绝约会请求
    [ProtoContract]
    public class PlayerInviteRefusedNtf : ProtoBody
    {
        /// <summary>
        /// Gives an EInviteFailureReason together with the invitee's id and name.
        /// </summary>
        [ProtoMember(1)]
        public EInviteFailureReason reason;
        [ProtoMember(2)]
        public UInt64 inviteeRoleId;
        [ProtoMember(3)]
        public string inviteeName;
    }
    #endregion

    #region 情侣约会重置CD
    /// <summary>
    /// An empty request; LoverDateCdResetRsp returns only an error code.
    /// </summary>
    [ProtoContract]
    public class LoverDateCdResetReq: ProtoBody
    {
    }

    [ProtoContract]
    public class LoverDateCdResetRsp: ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID code;
    }
    #endregion
}
