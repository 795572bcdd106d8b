/*
 * Declares the protobuf-net wire contracts for song collection replies, beginner teaching,
 * per-song score ranks, sharing, partner crystal and halo production, monthly sign-in, friends and
 * blacklist, invitee paging and the login-time system settings. Most classes are plain data
 * holders: request types end in Req, replies in Rsp and server pushes in Ntf. Several replies
 * embed the request object they answer, so a reply carries back the exact parameters it was sent.
 * The nested records and setting groups are not ProtoBody messages and travel only inside other
 * messages. The ProtoMember numbers, not the field names, identify each field on the wire, so
 * renumbering or reusing a number breaks any peer built against the current numbering.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    /// <summary>
    /// Reply to an uncollect request: the original request comes back as field 1, with the result
    /// code as field 2.
    /// </summary>
    [ProtoContract]
    public class UnCollectSongRsp : ProtoBody
    {
        /// <summary>
        /// Holds the whole request object; it is null on the receiving side if the sender left it
        /// unset.
        /// </summary>
        [ProtoMember(1)]
        public UnCollectSongReq req;

        [ProtoMember(2)]
        public Protocols.Error.ErrorID error;

    }

    /// <summary>
    /// Asks for the beginner teaching data of one dance mode.
    /// </summary>
    [ProtoContract]
    public class GetNewbieTeachReq : ProtoBody
    {
        [ProtoMember(1)]
        public EDanceMode mode;

    }

    /// <summary>
    /// Answers GetNewbieTeachReq, repeating the mode so the payload can be matched to the mode that
    /// was asked for.
    /// </summary>
    [ProtoContract]
    public class GetNewbieTeachRsp : ProtoBody
    {
        [ProtoMember(1)]
        public EDanceMode mode;

        /// <summary>
        /// Reuses the NewbieTeachNtf notification type as the payload of this reply.
        /// </summary>
        [ProtoMember(2)]
        public NewbieTeachNtf info;

        [ProtoMember(3)]
        public Protocols.Error.ErrorID error;
    }

    /// <summary>
    /// Carries only the dance mode that the beginner teaching starts in.
    /// </summary>
    [ProtoContract]
    public class BeginNewbieTeachNtf : ProtoBody
    {
        [ProtoMember(1)]
        public EDanceMode mode;
    }
    
    /// <summary>
    /// 歌曲纪录
    /// </summary>
    [ProtoContract]
    public class SongScoreRankInfo
    {
        /// <summary>
        /// Rank entries are written through auto-properties rather than fields; protobuf-net
        /// handles both the same way on the wire.
        /// </summary>
        [ProtoMember(1)]
        public int songId { get; set; }

        [ProtoMember(2)]
        public int score { get; set; }
        
        /// <summary>
        /// Nested player record; it stays null if the sender did not fill it.
        /// </summary>
        [ProtoMember(3)]
        public PlayerBaseInfo playerInfo { get; set; }
    }

    /// <summary>
    /// A rank list is selected by the pair of song ID and dance mode.
    /// </summary>
    [ProtoContract]
    public class GetSongScoreRankListReq : ProtoBody
    {
        [ProtoMember(1)]
        public int songId;

        [ProtoMember(2)]
        public EDanceMode mode;
    }

    [ProtoContract]
    public class GetSongScoreRankListRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the request, so the reply tells which song and mode the list belongs to.
        /// </summary>
        [ProtoMember(1)]
        public GetSongScoreRankListReq req;

        /// <summary>
        /// Entries are taken in whatever order the sender wrote them; nothing here sorts them.
        /// </summary>
        [ProtoMember(2)]
        public List<SongScoreRankInfo> rankList;
    }

    /// <summary>
    /// Declares no fields of its own; the message type alone makes the request.
    /// </summary>
    [ProtoContract]
    public class GetMySongScoreRankListReq : ProtoBody
    {
    }

    [ProtoContract]
    public class GetMySongScoreRankListRsp : ProtoBody
    {
        /// <summary>
        /// Two-level map: the outer key is the dance mode and the inner map pairs int keys with int
        /// values within that mode.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<EDanceMode, Dictionary<int, int>> dictRankList;
    }

    [ProtoContract]
    public class PlayerSongScoreNtf : ProtoBody
    {
        /// <summary>
        /// Keyed by ulong, the same type used for player IDs elsewhere in this file, with an int
        /// score per key.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<ulong, int> playerSongScoreMap;

        /// <summary>
        /// Together with songId this names the one chart the scores in the map belong to.
        /// </summary>
        [ProtoMember(2)]
        public EDanceMode modeType;

        [ProtoMember(3)]
        public int songId;
    }

    /// <summary>
    /// Has no fields; receiving the message is the whole notice.
    /// </summary>
    [ProtoContract]
    public class SongScoreRankResetNtf : ProtoBody
    {
    }

    [ProtoContract]
    public class PlayerShareReq : ProtoBody
    {
        /// <summary>
        /// The share type and the Level value are both echoed back inside PlayerShareRsp.
        /// </summary>
        [ProtoMember(1)]
        public EPlayerShareType shareType;
        [ProtoMember(2)]
        public int Level;
    }

    [ProtoContract]
    public class PlayerShareRsp : ProtoBody
    {
        /// <summary>
        /// In this reply the error code takes tag 1 and the echoed request tag 2, the reverse of
        /// the order in most other replies here.
        /// </summary>
        [ProtoMember(1)]
        public Protocols.Error.ErrorID errorCode;

        [ProtoMember(2)]
        public PlayerShareReq req;
    }

    [ProtoContract]
    public class PlayerShareNtf : ProtoBody
    {
        /// <summary>
        /// Sends a static-data record directly, so the receiver gets the configured share entry
        /// rather than an ID to look up.
        /// </summary>
        [ProtoMember(1)]
        public StaticData.ShareStaticData showData;
    }

    [ProtoContract]
    public class PlayerGetShareTypeStateReq : ProtoBody
    {
        /// <summary>
        /// The state query names a single share type at a time.
        /// </summary>
        [ProtoMember(1)]
        public EPlayerShareType shareType;
    }

    [ProtoContract]
    public class PlayerGetShareTypeStateRsp : ProtoBody
    {
        /// <summary>
        /// Only a yes/no flag comes back; the reply does not echo which share type it answers.
        /// </summary>
        [ProtoMember(1)]
        public bool canReward;
    }

    /// <summary>
    /// 伙伴收集：请求合成结晶
    /// </summary>
    [ProtoContract]
    public class SynthesizeJewelReq : ProtoBody
    {
        /// <summary>
        /// A map of int keys to int values, so each key can appear at most once in a request.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, int> id_dict;
    }

    /// <summary>
    /// 伙伴收集：回复合成结晶
    /// </summary>
    [ProtoContract]
    public class SynthesizeJewelRsp : ProtoBody
    {
        /// <summary>
        /// The reply has no payload besides the error code.
        /// </summary>
        [ProtoMember(1)]
        public Protocols.Error.ErrorID error_code;//错误代码
    }

    /// <summary>
    /// 伙伴收集：请求生产彩蕴
    /// </summary>
    [ProtoContract]
    public class ProduceHalosReq : ProtoBody
    {
        /// <summary>
        /// Names the single entry whose halo output is asked for.
        /// </summary>
        [ProtoMember(1)]
        public int id;
    }

    /// <summary>
    /// 伙伴收集：回复彩蕴产出
    /// </summary>
    [ProtoContract]
    public class ProduceHalosRsp : ProtoBody
    {
        /// <summary>
        /// Repeats the requested ID so the reply can be matched to the request.
        /// </summary>
        [ProtoMember(1)]
        public int id;
        [ProtoMember(2)]
        public Protocols.Error.ErrorID error_code;//错误代码
    }

    //----签到---------
    /// <summary>
    /// 签到奖励
    /// </summary>
    [ProtoContract]
    public class SignInReward : ProtoBody
    {
        /// <summary>
        /// All reward fields are readonly, so ordinary C# code can set them only in a constructor.
        /// </summary>
        [ProtoMember(1)]
        public readonly int Id;             // 标识(月份--签到奖励id,比为:202106_0001)
        [ProtoMember(2)]
        public readonly int DoubleCondType;    // 双倍奖励条件--1：vip等级 2：...
        [ProtoMember(3)]
        public readonly int DoubleCondValue;   // 双倍奖励条件(如：vip1)
        [ProtoMember(4)]
        public readonly int MaleItemId;        // 男角色奖励id
        [ProtoMember(5)]
        public readonly int FemaleItemId;      // 女角色奖励id
        [ProtoMember(6)]
        public readonly int ItemCount;         // 每1奖励数量
        [ProtoMember(7)]
        public readonly int ItemTime;         // 每1奖励时间（0为一次性道具不计时）时间（天）
        [ProtoMember(8)]
        public readonly int ItemDoubleTime;   // 每1双倍奖励数量（0无双倍）时间（天）
        [ProtoMember(9)]
        public readonly int MoneyType;         // MoneyType,0,道具，1，系统币，2，金币，3，舞点，4，师门贡献度，5，个人贡献度
        [ProtoMember(10)]
        public readonly int MoneyValue;        // 金额

        /// <summary>
        /// Declaring the copy constructor removes the implicit parameterless one, so this empty
        /// constructor keeps a no-argument way to create the type.
        /// </summary>
        public SignInReward()
        {

        }
        /// <summary>
        /// Builds a field-by-field copy of another reward, the only way outside deserialization to
        /// fill the readonly fields; a null argument throws NullReferenceException on the first
        /// read.
        /// </summary>
        public SignInReward(SignInReward other) 
        {
            // Each of the ten serialized fields is copied, so a new field added to the class must
            // also be copied here or the copy will leave it at its default.
            Id = other.Id;
            DoubleCondType = other.DoubleCondType;
            DoubleCondValue = other.DoubleCondValue;
            MaleItemId = other.MaleItemId;
            FemaleItemId = other.FemaleItemId;
            ItemCount = other.ItemCount;
            ItemTime = other.ItemTime;
            ItemDoubleTime = other.ItemDoubleTime;
            MoneyType = other.MoneyType;
            MoneyValue = other.MoneyValue;
        }
    }

    /// <summary>
    /// 单条签到记录
    /// </summary>
    [ProtoContract]
    public class SignInRecord : ProtoBody
    {
        /// <summary>
        /// Basic day record: the time of the sign-in and the mood chosen that day.
        /// </summary>
        [ProtoMember(1)]
        public DateTime time; // 时间
        [ProtoMember(2)]
        public int moodId;    // 当日签到的心情ID
    }

    /// <summary>
    /// Same first two tags as SignInRecord plus a third flag, and it is the record type that the
    /// lists in the sign-in replies use.
    /// </summary>
    [ProtoContract]
    public class SignInRecordEx : ProtoBody
    {
        [ProtoMember(1)]
        public DateTime time;       // 时间
        [ProtoMember(2)]
        public int moodId;          // 当日签到的心情ID
        [ProtoMember(3)]
        public bool isReplenishSign;//是否补签
    }

    /// <summary>
    /// 获取奖励列表请求
    /// </summary>
    [ProtoContract]
    public class GetSignInRewardListReq : ProtoBody
    {
    }

    /// <summary>
    /// 获取奖励列表响应
    /// </summary>
    [ProtoContract]
    public class GetSignInRewardListRsp : ProtoBody
    {
        /// <summary>
        /// Month the reward and record lists belong to, sent as an int.
        /// </summary>
        [ProtoMember(1)]
        public int month;
        [ProtoMember(2)]
        public List<SignInReward> listSignInReward;
        /// <summary>
        /// Holds the extended records, so each entry also says whether it was a make-up sign-in.
        /// </summary>
        [ProtoMember(3)]
        public List<SignInRecordEx> listSignInRecord;
    }

    [ProtoContract]
    public class GetSignInStateReq : ProtoBody
    {
    }

    [ProtoContract]
    public class GetSignInStateRsp : ProtoBody
    {
        [ProtoMember(1)]
        public bool alreadySignIn;      // 今天是否已签到
        /// <summary>
        /// protobuf-net writes nothing for an empty list, so this initializer makes an empty month
        /// arrive as an empty list rather than null.
        /// </summary>
        [ProtoMember(2)]
        public List<SignInRecordEx> listSignInRecord = new List<SignInRecordEx>();    // 当月签到记录
        /// <summary>
        /// The reply carries both the remaining and the already used make-up sign-in counts, so the
        /// client does not need to derive one from the other.
        /// </summary>
        [ProtoMember(3)]
        public int leftReplenishSignTimes = 0;
        [ProtoMember(4)]
        public int alreadyReplenishSignTimes = 0;
        [ProtoMember(5)]
        public int month = 0; // 当前月份
    }

    [ProtoContract]
    public class SignInReq : ProtoBody
    {
        /// <summary>
        /// Selects between signing in for today and a make-up sign-in.
        /// </summary>
        [ProtoMember(1)]
        public bool istoday;//是否是当天的补签
    }

    [ProtoContract]
    public class SignInRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Protocols.Error.ErrorID error;
        /// <summary>
        /// May hold several records for one request; each comes back as its own list entry.
        /// </summary>
        [ProtoMember(2)]
        public List<SignInRecordEx> listNewSignInRecord; // 单次签到的所有签到记录(因为相同日期不会被替换，所以请求依次解析)
        /// <summary>
        /// Rewards granted by this single sign-in, parallel in purpose to the record list above.
        /// </summary>
        [ProtoMember(3)]
        public List<SignInReward> listNewSignInReward;   // 单次签到的所有签到奖励
        [ProtoMember(4)]
        public int month; // 当前月份
        /// <summary>
        /// Counters after this sign-in, in the same form as in GetSignInStateRsp.
        /// </summary>
        [ProtoMember(5)]
        public int leftReplenishSignTimes = 0;
        [ProtoMember(6)]
        public int alreadyReplenishSignTimes = 0;
    }

    /// <summary>
    /// 设置心情的请求
    /// </summary>
    [ProtoContract]
    public class SetSignInMoodReq : ProtoBody
    {
        /// <summary>
        /// The mood is set against a given month as well as a mood ID.
        /// </summary>
        [ProtoMember(1)]
        public int month; // 所属月份
        [ProtoMember(2)]
        public int moodId; // 心情ID
    }

    [ProtoContract]
    public class SetSignInMoodRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the mood that was set; the reply can also carry rewards and a buff text.
        /// </summary>
        [ProtoMember(1)]
        public int moodId;
        [ProtoMember(2)]
        public Error.ErrorID error;
        [ProtoMember(3)]
        public List<SignInReward> listNewSignInReward;   // 单次签到的所有签到奖励
        [ProtoMember(4)]
        public int month; // 当前月份
        /// <summary>
        /// Plain text for display; the message carries no structured buff data.
        /// </summary>
        [ProtoMember(5)]
        public string buffDesc; // buff描述
    }

    //----好友---------
    /// <summary>
    /// 好友位置信息
    /// </summary>
    [ProtoContract]
    public class FriendPosition : ProtoBody
    {
        /// <summary>
        /// A friend's location as plain ints: scene type, scene index, line and in-scene state.
        /// </summary>
        [ProtoMember(1)]
        public int sceneType;
        [ProtoMember(2)]
        public int sceneIndex;
        [ProtoMember(3)]
        public int lineId;

        [ProtoMember(4)]
        public int inSceneState;
    }

    /// <summary>
    /// 好友信息
    /// </summary>
    [ProtoContract]
    public class FriendInfo : ProtoBody
    {
        /// <summary>
        /// Unsigned 64-bit player ID, the key used by the remove, blacklist and answer requests
        /// below.
        /// </summary>
        [ProtoMember(1)]
        public ulong id;            // 玩家ID

        [ProtoMember(2)]
        public string headIcon;     // 头像

        [ProtoMember(3)]
        public ESex sex;

        [ProtoMember(4)]
        public string name;         // 昵称

        /// <summary>
        /// Remark name set by the viewing player, kept apart from the friend's own name.
        /// </summary>
        [ProtoMember(5)]
        public string remarksName;  // 备注名

        [ProtoMember(6)]
        public int level;           // 等级

        [ProtoMember(7)]
        public bool isVIP;          // 角色是否为VIP玩家

        [ProtoMember(8)]
        public int vipLevel;        // vip等级

        [ProtoMember(9)]
        public int call;            // 玩家称号

        /// <summary>
        /// Both relation flags are computed relative to the player who receives the record.
        /// </summary>
        [ProtoMember(10)]
        public bool isLover;        // 玩家是否为自己的伴侣

        [ProtoMember(11)]
        public bool isInSameDanceGroup; // 玩家是否为自己的舞团

        [ProtoMember(12)]
        public bool isOnline;       // 玩家是否在线

        /// <summary>
        /// Nested location; it stays null if the sender did not fill it.
        /// </summary>
        [ProtoMember(13)]
        public FriendPosition position; // 玩家位置信息

        /// <summary>
        /// Current and previous relation travel together, so a single record shows both sides of a
        /// relation change.
        /// </summary>
        [ProtoMember(14)]
        public ERelationType curRelation;
        [ProtoMember(15)]
        public ERelationType oldRelation;

        [ProtoMember(16)]
        public string puid;
        
        [ProtoMember(17)]
        public int location; //地域ID

        /// <summary>
        /// Kept as a string rather than a DateTime, in the digit form given in its comment.
        /// </summary>
        [ProtoMember(18)]
        public string birthday;//生日(YYYYMMDD)

        [ProtoMember(19)]
        public int manualLevel;     // 舞法等级
        [ProtoMember(20)]
        public int manualTotalExp;  // 总舞法经验

        /// <summary>
        /// Unsigned, unlike the other int IDs in this record.
        /// </summary>
        [ProtoMember(21)]
        public uint headFrameID;

        /// <summary>
        /// Matches the Comparison&lt;FriendInfo&gt; shape, so it can be passed to List.Sort; it
        /// orders by total manual experience, highest first, and falls back to manual level, also
        /// highest first.
        /// </summary>
        public static int Compare(FriendInfo f1, FriendInfo f2)
        {
            // Example: f1 with 500 experience and f2 with 800 gives 800 - 500 = 300, a positive
            // result, so f2 sorts before f1; with equal experience, levels 7 and 9 give 9 - 7 = 2
            // and again f2 comes first, and equal values in both give 0.
            if (f1.manualTotalExp != f2.manualTotalExp)
                return f2.manualTotalExp - f1.manualTotalExp;
            else
                return f2.manualLevel - f1.manualLevel;
        }
    }

    /// <summary>
    /// 获取好友列表的请求
    /// </summary>
    [ProtoContract]
    public class GetFriendListReq : ProtoBody
    {
    }

    /// <summary>
    /// 获取好友列表的回复
    /// </summary>
    [ProtoContract]
    public class GetFriendListRsp : ProtoBody
    {
        /// <summary>
        /// The whole friend list comes in one message, with no paging fields.
        /// </summary>
        [ProtoMember(1)]
        public List<FriendInfo> listFriend;
    }

    /// <summary>
    /// 黑名单列表请求
    /// </summary>
    [ProtoContract]
    public class GetBlackListReq : ProtoBody
    {
    }

    /// <summary>
    /// 黑名单列表回复
    /// </summary>
    [ProtoContract]
    public class GetBlackListRsp : ProtoBody
    {
        /// <summary>
        /// Blacklisted players use the same FriendInfo record as friends.
        /// </summary>
        [ProtoMember(1)]
        public List<FriendInfo> listBlack;
    }

    /// <summary>
    /// 好友数据变化通知
    /// </summary>
    [ProtoContract]
    public class FriendInfoChangeNtf : ProtoBody
    {
        /// <summary>
        /// Sends the full changed record, not only the fields that changed.
        /// </summary>
        [ProtoMember(1)]
        public FriendInfo info;
    }

    /// <summary>
    /// 搜索好友条件
    /// </summary>
    [ProtoContract]
    public class SearchFriendReq : ProtoBody
    {
        /// <summary>
        /// The search value is sent as a string for every condition, and the condition tells how it
        /// is read.
        /// </summary>
        [ProtoMember(1)]
        public ESearchFriendCondition condition;
        [ProtoMember(2)]
        public string value;
    }

    [ProtoContract]
    public class SearchFriendRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the search, so results can be matched to the condition and value that produced
        /// them.
        /// </summary>
        [ProtoMember(1)]
        public SearchFriendReq req;
        [ProtoMember(2)]
        public List<FriendInfo> listFriend;
    }

    /// <summary>
    /// 申请添加好友
    /// </summary>
    [ProtoContract]
    public class ApplyAddFriendReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong targetPlayerId;

        /// <summary>
        /// The initializer makes 1 the starting value; protobuf-net does not write a zero int by
        /// default, so a sender's 0 is not on the wire and the receiver keeps this 1.
        /// </summary>
        [ProtoMember(2)]
        public int call = 1;
    }

    /// <summary>
    /// Reply type named for the failure case, carrying the request that failed and the error.
    /// </summary>
    [ProtoContract]
    public class ApplyAddFriendFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ApplyAddFriendReq req;

        [ProtoMember(2)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class BeApplyAddFriendNtf : ProtoBody
    {
        /// <summary>
        /// Full record of the player who applied, so the receiver can show them without another
        /// lookup.
        /// </summary>
        [ProtoMember(1)]
        public FriendInfo applyPlayerInfo;

        [ProtoMember(2)]
        public int call;
    }

    [ProtoContract]
    public class AnswerApplyFriendReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong applyPlayerId;

        /// <summary>
        /// The same request both accepts and refuses, chosen by this flag.
        /// </summary>
        [ProtoMember(2)]
        public bool agree;
    }

    [ProtoContract]
    public class AnswerApplyFriendFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public AnswerApplyFriendReq req;

        [ProtoMember(2)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class RefuseApplyFriendNtf : ProtoBody
    {
        /// <summary>
        /// A refusal notice carries the refusing player's ID and name.
        /// </summary>
        [ProtoMember(1)]
        public ulong playerId;

        [ProtoMember(2)]
        public string playerName;
    }

    [ProtoContract]
    public class AddFriendNtf : ProtoBody
    {
        /// <summary>
        /// Pushes the complete record of the newly added friend.
        /// </summary>
        [ProtoMember(1)]
        public FriendInfo friend;
    }

    [ProtoContract]
    public class RecommendFriendReq : ProtoBody
    {
    }

    [ProtoContract]
    public class RecommendFriendRsp : ProtoBody
    {
        /// <summary>
        /// Recommendations come back as FriendInfo records.
        /// </summary>
        [ProtoMember(1)]
        public List<FriendInfo> listFriend;
    }

    [ProtoContract]
    public class RemoveFriendReq : ProtoBody
    {
        /// <summary>
        /// Friends are removed by player ID alone.
        /// </summary>
        [ProtoMember(1)]
        public ulong friendId;
    }

    [ProtoContract]
    public class RemoveFriendFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public RemoveFriendReq req;

        [ProtoMember(2)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class RemoveFriendNtf : ProtoBody
    {
        /// <summary>
        /// Tells the receiver which friend ID to drop.
        /// </summary>
        [ProtoMember(1)]
        public ulong friendId;
    }

    [ProtoContract]
    public class AddBlackReq : ProtoBody
    {
        /// <summary>
        /// Blacklisting takes only the target player's ID.
        /// </summary>
        [ProtoMember(1)]
        public ulong playerId;
    }

    [ProtoContract]
    public class AddBlackRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;

        [ProtoMember(2)]
        public string playerName;

        [ProtoMember(3)]
        public Error.ErrorID error;
        
        /// <summary>
        /// Full record of the blacklisted player, next to the ID, name and error fields.
        /// </summary>
        [ProtoMember(4)]
        public FriendInfo info;
    }

    [ProtoContract]
    public class RemoveBlackReq : ProtoBody
    {
        /// <summary>
        /// Removal from the blacklist is also by player ID.
        /// </summary>
        [ProtoMember(1)]
        public ulong playerId;
    }

    [ProtoContract]
    public class RemoveBlackRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;

        [ProtoMember(2)]
        public string playerName;

        /// <summary>
        /// The removal reply carries an error code the same way the add reply does.
        /// </summary>
        [ProtoMember(3)]
        public Error.ErrorID error;
    }

    [ProtoContract]
    public class ChangeRemarkNameReq : ProtoBody
    {
        /// <summary>
        /// The remark is set against one player ID.
        /// </summary>
        [ProtoMember(1)]
        public ulong playerId;
        [ProtoMember(2)]
        public string remarkName;
    }

    [ProtoContract]
    public class ChangeRemarkNameRsp : ProtoBody
    {
        /// <summary>
        /// Echoes both the player ID and the requested remark name.
        /// </summary>
        [ProtoMember(1)]
        public ChangeRemarkNameReq req;
        [ProtoMember(2)]
        public Error.ErrorID error;
    }

    /// <summary>
    /// 金币邀请-邀请榜界面-邀请列表请求
    /// </summary>
    [ProtoContract]
    public class GetInviteeListOfFriendsReq : ProtoBody
    {
        /// <summary>
        /// Selects one page of the invitee list; the total page count comes back in the reply.
        /// </summary>
        [ProtoMember(1)]
        public int pageIndex;
    }

    /// <summary>
    /// 金币邀请-邀请榜界面-邀请列表响应
    /// </summary>
    [ProtoContract]
    public class GetInviteeListOfFriendsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public GetInviteeListOfFriendsReq req;
        /// <summary>
        /// Invitees are sent as PlayerBaseInfo rather than FriendInfo records.
        /// </summary>
        [ProtoMember(2)]
        public List<PlayerBaseInfo> listInvitee;
        //总页数
        [ProtoMember(3)]
        public int totalPageCount;
    }

    /// <summary>
    /// 客户端发送请求查询好友舞法等级排行榜数据
    /// </summary>
    [ProtoContract]
    public class GetFriendManualRankReq : ProtoBody
    {
    }

    /// <summary>
    /// 服务器返回好友舞法等级排行榜数据
    /// </summary>
    [ProtoContract]
    public class GetFriendManualRankRsp : ProtoBody
    {
        /// <summary>
        /// Same record type as the friend list; this message does not sort it, and
        /// FriendInfo.Compare is one ordering that fits these fields.
        /// </summary>
        [ProtoMember(1)]
        public List<FriendInfo> listFriend;
    }

    /// <summary>
    /// 物品参数配置
    /// </summary>
    [ProtoContract]
    public class ItemSetting
    {
        /// <summary>
        /// Default clothing maps from int keys to int values, one map per sex.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, int> dictMaleDefaultCloth;//男性默认服饰
        [ProtoMember(2)]
        public Dictionary<int, int> dictFemaleDefaultCloth;//女性默认服饰
        [ProtoMember(3)]
        public int renameItemId;//改名物品id
        [ProtoMember(4)]
        public int renameItemCount;//改名物品数量
        [ProtoMember(5)]
        public int changeAttrItemId;//改属性物品id
        [ProtoMember(6)]
        public int changeAttrItemCount;//改属性物品数量
        [ProtoMember(7)]
        public int popularityItemId;//人气卷物品ID    舞团详情
        [ProtoMember(8)]
        public int renameGroupItemId;//舞团改名物品id
        [ProtoMember(9)]
        public int renameGroupItemCount;//舞团改名物品数量
        /// <summary>
        /// Single configured cap on how many items one use may consume.
        /// </summary>
        [ProtoMember(10)]
        public int maxItemCountOneTime;//物品一次性最多使用数量
        [ProtoMember(11)]
        public int tradEquipRenicknameItemId;//舞团装备强化改名物品ID
        [ProtoMember(12)]
        public int showOffGroupActivateItemId; //舞团炫耀卡物品ID

        /// <summary>
        /// Interval for the group show-off, given in seconds.
        /// </summary>
        [ProtoMember(13)]
        public int showOffGroupIntervalSecond; //舞团炫耀间隔时间秒
    }

    /// <summary>
    /// 聊天设置：聊天频道中聊天的消耗以及限制
    /// </summary>
    [ProtoContract]
    public class ChatSetting
    {
        /// <summary>
        /// Each loudspeaker kind is configured as an item ID plus an item count.
        /// </summary>
        [ProtoMember(1)]
        public int bigLoudSpeakerItemId;//大喇叭物品id
        [ProtoMember(2)]
        public int bigLoudSpeakerItemCount;//大喇叭物品数量
        [ProtoMember(3)]
        public int smallLoudSpeakerItemId;//小喇叭物品id
        [ProtoMember(4)]
        public int smallLoudSpeakerItemCount;//小喇叭物品数量
        [ProtoMember(5)]
        public int minLevelReq;//玩家最低等级限制
        /// <summary>
        /// The interval, chat count and punish time configure one chat rate limit together.
        /// </summary>
        [ProtoMember(6)]
        public int intervalSeconds;//设定时间
        [ProtoMember(7)]
        public int chatTimes;//设定时间内，发言次数
        [ProtoMember(8)]
        public int punishSeconds;//聊天频率过高惩罚时间--禁言时常
        /// <summary>
        /// Per-channel level thresholds follow, each an int level.
        /// </summary>
        [ProtoMember(9)]
        public int minLevelReqInWorldMapCurrent;//天界玩家最低等级限制
        [ProtoMember(10)]
        public int minLevelReqInDanceLobbyCurrent;//舞蹈大厅玩家最低等级限制
        [ProtoMember(11)]
        public int minLevelReqInDanceSceneCurrent;//舞蹈房间玩家最低等级限制
        [ProtoMember(12)]
        public int minLevelReqInWeddingLobbyCurrent;//婚礼大厅玩家最低等级限制
        [ProtoMember(13)]
        public int minLevelReqInCity;//主城聊天最低等级限制
        [ProtoMember(14)]
        public int minLevelReqInDanceGroup;//舞蹈团聊天最低等级限制
        [ProtoMember(15)]
        public int minLevelReqInStrangerPrivate;//陌生人聊天最低等级限制
        [ProtoMember(16)]
        public int minLevelReqInGroupWarLob;//舞团战大厅聊天最低等级限制
        [ProtoMember(17)]
        public int xinDongLoudSpeakerItemId;//心动物品id
        [ProtoMember(18)]
        public int xinDongLoudSpeakerItemCount;//心动物品数量
        [ProtoMember(19)]
        public int ColorfulLoudSpeakerItemId;//跑马灯物品ID
        [ProtoMember(20)]
        public int ColorfulSpeakerItemCount;//跑马灯物品数量
        /// <summary>
        /// The threshold is a VIP level, compared with the player's VIP level rather than the
        /// normal level.
        /// </summary>
        [ProtoMember(21)]
        public int NoChatFilterVipMin;//不过滤聊天的最小Vip等级
        /// <summary>
        /// Selects the filter method as an int code.
        /// </summary>
        [ProtoMember(22)]
        public int ChatFilterMethod;//过滤聊天方法
    }

    /// <summary>
    /// 情侣：结婚设置
    /// </summary>
    [ProtoContract]
    public class CoupleSetting
    {
        /// <summary>
        /// Player level needed before couple features open.
        /// </summary>
        [ProtoMember(1)]
        public int coupleForPlayerLevel;//玩家等级多少级开启情侣功能
        [ProtoMember(2)]
        public int applyCoupleItemId;//寻找情侣物品id
        [ProtoMember(3)]
        public int applyCoupleItemCount;//寻找情侣物品消耗数量
        [ProtoMember(4)]
        public int gobackDivorceTimes;//反悔离婚次数
        [ProtoMember(5)]
        public int messageCountForCoupleInfo;//查看我的情侣回复设定的最大留言数量
        [ProtoMember(6)]
        public int messageCountForMessageInfo;//留言记录默认显示条数
        [ProtoMember(7)]
        public string becomeCoupleText;//成为情侣的公告文字
        [ProtoMember(8)]
        public string breakupCoupleText;//解除情侣的公告文字
        [ProtoMember(9)]
        public string breakupMarryText;//解除情侣的公告文字-(领取离婚证后触发)
        /// <summary>
        /// Default oath text used when a wedding starts.
        /// </summary>
        [ProtoMember(10)]
        public string becomeCoupeOath;//结婚默认的誓言（initOath）
        [ProtoMember(11)]
        public int changeOathItemId;//修改誓言物品id
        [ProtoMember(12)]
        public int changeOathItemCount;//修改誓言物品消耗数量
        [ProtoMember(13)]
        public string addCoupleExpText1;//情侣经验提升通知
        [ProtoMember(14)]
        public string addCoupleExpText2;//表明心意，延长亲密度30天
        [ProtoMember(15)]
        public int normalFireworkCostItemId; //普通烟花ID
        [ProtoMember(16)]
        public int normalFireworkCostItemCount;//普通烟花消耗道具的数量
        [ProtoMember(17)]
        public int advanceFireworkCostItemId;//高级烟花ID
        [ProtoMember(18)]
        public int advanceFireworkCostItemCount;//高级烟花消耗道具的数量
        [ProtoMember(19)]
        public int freeFireworkCostItemId;//免费给情侣放烟花的ID
        [ProtoMember(20)]
        public int freeFireworkCostItemCount;//免费给情侣放烟花的数量
        [ProtoMember(21)]
        public string marryedSystemText;//夫妻结婚情侣系统公告
        /// <summary>
        /// Wedding scene creation is configured as an item ID and a count, like the other item
        /// costs here.
        /// </summary>
        [ProtoMember(22)]
        public int createWeddingSceneItemId;
        [ProtoMember(23)]
        public int createWeddingSceneItemCount;
        [ProtoMember(24)]
        public int smallHair;//小号发
        [ProtoMember(25)]
        public int bigHair;//大号发
        /// <summary>
        /// Suits are lists of int IDs, while the hair entries above are single ints.
        /// </summary>
        [ProtoMember(26)]
        public List<int> smallSuit;//小号服
        [ProtoMember(27)]
        public List<int> bigSuit;//大号服
        [ProtoMember(28)]
        public int breakUpMarryItemId;// 解除婚姻的ID
        [ProtoMember(29)]
        public int breakUpMarryItemCount;// 解除婚姻的数量
        [ProtoMember(30)] 
        public int addBlessItemId;// 添加祝福语的物品ID
        [ProtoMember(31)]
        public string finishWishText; // 婚礼结束后系统字符串
        [ProtoMember(32)]
        public string breakUpCoupleMailTitle; // 解除情侣系统邮件标题
        [ProtoMember(33)]
        public string breakUpCoupleMailContent; // 解除情侣系统邮件内容
        [ProtoMember(34)]
        public string mailSenderName; // 系统邮件的发送者
        [ProtoMember(35)]
        public int createWeddingCeremonyItemId;
        [ProtoMember(36)]
        public int createWeddingCeremonyItemCount;
        /// <summary>
        /// Each firework kind and the heart-shaped loudspeaker has its own blessing value.
        /// </summary>
        [ProtoMember(37)]
        public int freeFireworkBlessingValue; // 免费烟花对应祝福值
        [ProtoMember(38)]
        public int normalFireworkBlessingValue;// 普通烟花对应祝福值
        [ProtoMember(39)]
        public int advanceFireworkBlessingValue;//高级烟花对应祝福值
        [ProtoMember(40)]
        public int xinDongLoudSpeakerBlessingValue;// 心动喇叭对应的祝福值
    }

    /// <summary>
    /// 许愿功能
    /// </summary>
    [ProtoContract]
    public class WishSetting
    {
        /// <summary>
        /// Display texts for adding and getting wish records.
        /// </summary>
        [ProtoMember(1)]
        public string addWishRecordText;
        [ProtoMember(2)]
        public string getWishRecordText;
        [ProtoMember(3)]
        public int wishItemId;//许愿道具
        [ProtoMember(4)]
        public int wishRecordCount;//许愿记录数（默认显示数量）
        [ProtoMember(5)]
        public int wishRankingCount;//许愿榜最多显示数量
        /// <summary>
        /// Number of wishes made by one press of the wish button.
        /// </summary>
        [ProtoMember(6)]
        public int wishCount;//一次点击许愿按钮许愿的次数
    }
    
    /// <summary>
    /// 婚礼场景设置
    /// </summary>
    [ProtoContract]
    public class SceneSetting
    {
        [ProtoMember(1)]
        public int inviteCountDownSeconds;//邀请倒计时
        [ProtoMember(2)]
        public string marriedEndSystemText;//求婚尾声：求婚结束系统将离场文字
        /// <summary>
        /// Each dance mode maps to a bool, so a mode can be listed with the value false.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<EDanceMode, bool> danceModeMap;//开放的舞蹈模式
        [ProtoMember(4)]
        public Dictionary<int, bool> danceSceneMap;//开放的舞蹈场景
        /// <summary>
        /// Default dance mode and default scene for the wedding scene.
        /// </summary>
        [ProtoMember(5)]
        public EDanceMode defaultMode;//默认模式
        [ProtoMember(6)]
        public int defaultScene;//默认场景
    }

    /// <summary>
    /// VIP相关 的物品ID
    /// </summary>
    [ProtoContract]
    public class VipItemSetting
    {
        /// <summary>
        /// VIP cards are configured as item IDs for the week, month and quarter cards.
        /// </summary>
        [ProtoMember(1)]
        public int weekItemId;//周卡的物品ID
        [ProtoMember(2)]
        public int monthItemId;//月卡的物品ID
        [ProtoMember(3)]
        public int quarterItemId;//季卡的物品ID

        /// <summary>
        /// Dance points spent on one roulette draw.
        /// </summary>
        [ProtoMember(4)]
        public int rouletteDrawPoints;//转盘抽一次需要的舞点

        /// <summary>
        /// Currency type and amount charged for one refresh.
        /// </summary>
        [ProtoMember(5)]
        public int freshen_fairy_cost_money_type;//刷新小仙女消耗的货币类型
        [ProtoMember(6)]
        public int freshen_fairy_cost_money_num;//刷新小仙女消耗的金额
    }

    /// <summary>
    /// Derives from PlayerLoginInfo rather than ProtoBody and bundles every settings group into one
    /// push.
    /// </summary>
    [ProtoContract]
    public class SystemSettingNtf : PlayerLoginInfo
    {
        /// <summary>
        /// Every group is a separate nested object that stays null on the receiver if the sender
        /// did not set it.
        /// </summary>
        [ProtoMember(1)]
        public ItemSetting itemSetting;
        [ProtoMember(2)]
        public ChatSetting chatSetting;
        [ProtoMember(3)]
        public CoupleSetting coupleSetting;
        [ProtoMember(4)]
        public WishSetting wishSetting;
        [ProtoMember(5)]
        public SceneSetting sceneSetting;
        [ProtoMember(6)]
        public VipItemSetting vipItemSetting;
        [ProtoMember(7)]
        public SwitchSetting switchSetting;
        [ProtoMember(8)]
        public MiscSetting miscSetting;
        [ProtoMember(9)]
        public DramaSetting dramaSetting;
        [ProtoMember(10)]
        public ActivitySetting activitySetting;
        [ProtoMember(11)]
        public PartySetting partySetting;

        /// <summary>
        /// The loading advertisement settings take tag 12, the last tag used in this class.
        /// </summary>
        [ProtoMember(12)]
        public LoadADSetting loadingAD;
    }
}
