/*
 * Declares the protobuf-net message contracts for couple relations (messages, experience,
 * blessings, oaths, breaking up and its countdown), pushes of error-code maps and static data,
 * gift codes, and inventory actions such as listing, removing and equipping items, a styled item's
 * unlock, style and nickname changes, and a show-off group level. The ProtoMember numbers, not
 * field names or declaration order, fix the wire layout, so a number must not be changed or reused
 * once peers rely on it. Requests and responses pair by name, and several responses embed the
 * request they answer, so the sender gets its own parameters back. The only logic is two static
 * tag counters on the item-removal requests.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    #region WeddingCeremony
    /// <summary>
    /// Has the same tags and field types as PlayerBreakUpCoupleNtf below, so the two encode
    /// identically on the wire and only the declared type tells them apart. PlayerBreakUpMarryRsp
    /// nests this type whole as its rsp field.
    /// </summary>
    [ProtoContract]
    public class PlayerBreakUpCoupleRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public CoupleMsgItem coupleMessage;
    }

    /// <summary>
    /// Nested whole inside PlayerBreakUpMarryNtf as its ntf field.
    /// </summary>
    [ProtoContract]
    public class PlayerBreakUpCoupleNtf : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public CoupleMsgItem coupleMessage;
    }

    [ProtoContract]
    public class PlayerGetCoupleInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;
    }

    [ProtoContract]
    public class PlayerGetLoverDateLoverInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleId;
    }

    /// <summary>
    /// Carries its own errorId next to a full PlayerGetCoupleInfoRsp that has an errorCode at tag
    /// 1, so a reply holds two error values that a reader may need to check separately.
    /// </summary>
    [ProtoContract]
    public class PlayerGetLoverDateLoverInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorId;

        [ProtoMember(2)]
        public PlayerGetCoupleInfoRsp coupleInfo;
    }

    [ProtoContract]
    public class PlayerGetLoverDateLoverInfoNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong maleRole;

        [ProtoMember(2)]
        public ulong femaleRole;

        /// <summary>
        /// A signed 64-bit protobuf field written as a plain varint, so a negative value takes ten
        /// bytes on the wire.
        /// </summary>
        [ProtoMember(3)]
        public Int64 intimacy;

        /// <summary>
        /// DateTime is not a native protobuf type; protobuf-net writes it in its own encoding, so
        /// any peer reading this field must use the same convention.
        /// </summary>
        [ProtoMember(4)]
        public DateTime dtCreate;
    }

    /// <summary>
    /// Does not derive from ProtoBody and is used here only as a nested element: singly in the
    /// break-up and send-message replies, and as a list in PlayerGetCoupleInfoRsp and
    /// PlayerGetCoupleMessageInfoRsp.
    /// </summary>
    [ProtoContract]
    public class CoupleMsgItem
    {
        [ProtoMember(1)]
        public ulong MsgId;

        [ProtoMember(2)]
        public ulong SenderId;

        [ProtoMember(3)]
        public string SenderName;

        [ProtoMember(4)]
        public string Msg;

        [ProtoMember(5)]
        public DateTime SendDate;

        [ProtoMember(6)]
        public byte MsgType;

        [ProtoMember(7)]
        public ulong ReceivePlayerId;

        [ProtoMember(8)]
        public string ReceivePlayerName;
    }

    /// <summary>
    /// The full couple snapshot, reused as a nested field by PlayerGetLoverDateLoverInfoRsp,
    /// ServerGetCoupleInfoRsp and PlayerUpdateCoupleInfoNtf, so a field added here appears in all
    /// of them. Tags run 1 to 23 with no gap, so a new field takes 24.
    /// </summary>
    [ProtoContract]
    public class PlayerGetCoupleInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public ulong coupleId;

        [ProtoMember(3)]
        public ulong targetPlayerID;

        [ProtoMember(4)]
        public ulong maleId;

        [ProtoMember(5)]
        public string maleName;

        [ProtoMember(6)]
        public ulong femaleId;

        [ProtoMember(7)]
        public string femaleName;

        [ProtoMember(8)]
        public int coupleExp;

        [ProtoMember(9)]
        public int coupleLevel;

        /// <summary>
        /// Has no initializer, so a newly built instance holds null here; readers should check for
        /// null before iterating.
        /// </summary>
        [ProtoMember(10)]
        public List<CoupleMsgItem> coupleMessage;

        [ProtoMember(11)]
        public DateTime becomeCoupleTime;

        [ProtoMember(12)]
        public byte coupleState;

        [ProtoMember(13)]
        public string oath;

        [ProtoMember(14)]
        public string maleAvatar;

        [ProtoMember(15)]
        public string femaleAvatar;

        [ProtoMember(16)]
        public int msgNumRemaining; // 达到上限后剩余发言次数

        [ProtoMember(17)]
        public DateTime weddingDate;



        [ProtoMember(18)]
        public uint blessingValue; // 祝福值

        /// <summary>
        /// Unsigned, so it cannot hold a negative value, unlike PlayerBreakingUpMarryNtf.countDown,
        /// which is a signed int.
        /// </summary>
        [ProtoMember(19)]
        public uint breakUpMarryCountDown;

        [ProtoMember(20)]
        public PlayerAttrClientNtf maleAttr;   // 使用 客户端的格式，以便兼容

        [ProtoMember(21)]
        public PlayerAttrClientNtf feMaleAttr;  // 使用 客户端的格式，以便兼容

        [ProtoMember(22)]
        public ulong BreakUpMarryOriginator;


        /// <summary>
        /// Also starts as null with no initializer, unlike the collections further down that are
        /// created in place.
        /// </summary>
        [ProtoMember(23)]
        public List<int>  wishOfItemIdList;

    }

    [ProtoContract]
    public class ServerGetCoupleInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;
    }

    /// <summary>
    /// Holds an outer errorCode and a nested rsp that has its own errorCode. playerId has the same
    /// type as ServerGetCoupleInfoReq.playerId, which lets a reply be tied to the player that was
    /// asked about.
    /// </summary>
    [ProtoContract]
    public class ServerGetCoupleInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public PlayerGetCoupleInfoRsp rsp;

        [ProtoMember(3)]
        public ulong playerId;
    }

    [ProtoContract]
    public class PlayerSendCoupleMessageInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public string message;
    }

    [ProtoContract]
    public class PlayerSendCoupleMessageInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public CoupleMsgItem messageItem;
    }

    [ProtoContract]
    public class PlayerGetCoupleMessageInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public int page;

        [ProtoMember(2)]
        public ulong targetPlayerId; // 为0时查询自己的，为目标playerId时查询目标的信息
    }

    /// <summary>
    /// pageIndex and totalPageCount let a caller ask for more pages through
    /// PlayerGetCoupleMessageInfoReq.page; the base of the page index is not set here.
    /// </summary>
    [ProtoContract]
    public class PlayerGetCoupleMessageInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public int pageIndex;

        [ProtoMember(3)]
        public int totalPageCount;

        [ProtoMember(4)]
        public List<CoupleMsgItem> coupleMessage;
    }

    [ProtoContract]
    public class PlayerUpdateCoupleInfoNtf : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerGetCoupleInfoRsp rsp;
    }

    [ProtoContract]
    public class PlayerAddCoupleExpNtf : ProtoBody
    {
        [ProtoMember(1)]
        public Protocols.ECoupleExpSourceDef source;

        [ProtoMember(2)]
        public int exp;

        [ProtoMember(3)]
        public ulong coupleId;
    }

    /// <summary>
    /// Not a ProtoBody; it is nested only as the value type of PlayerAddCoupleExpByDanceReq's map.
    /// The enum-keyed dictionary holds at most one amount per source, and its initializer means a
    /// new instance starts with an empty map, not null.
    /// </summary>
    [ProtoContract]
    public class AddCoupleExpDetail
    {
        [ProtoMember(1)]
        public ulong coupleId;
        [ProtoMember(2)]
        public Dictionary<ECoupleExpSourceDef, int> detailList = new Dictionary<ECoupleExpSourceDef, int>();
    }

    [ProtoContract]
    public class PlayerAddCoupleExpByDanceReq : ProtoBody
    {
        [ProtoMember(1)]
        public int sceneId;
        /// <summary>
        /// Keyed by a ulong while each value also carries its own coupleId, so the key and the
        /// inner id are two separate fields that are filled independently.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<ulong, AddCoupleExpDetail> addCoupleExpDetailList = new Dictionary<ulong,AddCoupleExpDetail>();
    }

    [ProtoContract]
    public class PlayerAddCoupleExpByDanceRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int sceneId;
        /// <summary>
        /// Created empty by its initializer; an empty map means no entries were added.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<ulong, int> addExpList = new Dictionary<ulong, int>();
    }

    /// <summary>
    /// Has no members, so its payload is empty and the message type alone carries the request. The
    /// same holds for PlayerGoBackBreakUpMarryReq, PlayerBreakUpMarryNowReq and
    /// ActivateShowOffGroupNextLevelReq.
    /// </summary>
    [ProtoContract]
    public class PlayerBreakUpMarryReq : ProtoBody
    {

    }

    /// <summary>
    /// Wraps a whole PlayerBreakUpCoupleRsp, with its error and message item, and adds the
    /// countdown beside it rather than inside it.
    /// </summary>
    [ProtoContract]
    public class PlayerBreakUpMarryRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerBreakUpCoupleRsp rsp;

        [ProtoMember(2)]
        public uint breakUpMarryCountDown;
    }

    [ProtoContract]
    public class PlayerBreakUpMarryNtf : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerBreakUpCoupleNtf ntf;
    }

    [ProtoContract]
    public class PlayerGoBackBreakUpMarryReq : ProtoBody
    {

    }

    [ProtoContract]
    public class PlayerGoBackBreakUpMarryRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Protocols.Error.ErrorID errorCode;
    }

    [ProtoContract]
    public class PlayerGoBackBreakUpMarryNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong gobackMarrayPlayerId;

        [ProtoMember(2)]
        public string gobackMarrayPlayerName;
    }

    [ProtoContract]
    public class PlayerBlessForCoupleReq  : ProtoBody
    {
        [ProtoMember(1)]
        public int itemId;

        [ProtoMember(2)]
        public int itemCount;

        [ProtoMember(3)]
        public ulong coupleId; 
    }

    /// <summary>
    /// blessingValue is a uint like PlayerGetCoupleInfoRsp.blessingValue, and coupleId repeats the
    /// field sent in PlayerBlessForCoupleReq.
    /// </summary>
    [ProtoContract]
    public class PlayerBlessForCoupleRsp : ProtoBody
    {

        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public uint blessingValue;

        [ProtoMember(3)]
        public ulong coupleId;

    }

    [ProtoContract]
    public class PlayerChangeOathReq : ProtoBody
    {
        [ProtoMember(1)]
        public string oath;
    }

    [ProtoContract]
    public class PlayerChangeOathRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public string oath;
    }

    [ProtoContract]
    public class PlayerMarriedToCoupleNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong coupleId;

        [ProtoMember(2)]
        public string oath;
    }
    #endregion
    
    [ProtoContract]
    public class OnCrossTimeNtf : ProtoBody
    {
        [ProtoMember(1)]
        public Protocols.TIME_TYPE type;
    }

    [ProtoContract]
    public class ChangeCoupleExtraNtf : ProtoBody
    {
        [ProtoMember(1)]
        public Protocols.ECoupleExtraType type;

        [ProtoMember(2)]
        public bool isOpen;

        /// <summary>
        /// A C# float maps to a 32-bit protobuf float and is always written as four bytes.
        /// </summary>
        [ProtoMember(3)]
        public float extra;

        [ProtoMember(4)]
        public ulong targetId;
    }

    [ProtoContract]
    public class PlayerBreakUpMarryNowReq : ProtoBody
    {

    }

    [ProtoContract]
    public class PlayerBreakUpMarryNowFailRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;
    }

    [ProtoContract]
    public class PlayerBreakingUpMarryNtf : ProtoBody
    {
        /// <summary>
        /// Signed, unlike breakUpMarryCountDown in the couple snapshot and the break-up reply.
        /// </summary>
        [ProtoMember(1)]
        public int countDown;
    }

    [ProtoContract]
    public class CoupleDanceEndNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong malePlayerId;

        [ProtoMember(2)]
        public ulong coupleId;
    }

    /// <summary>
    /// Has the same three tags as BecomeCoupleEventNtf. FemaleId is an auto-property while the
    /// other two are fields; protobuf-net treats both the same because they carry ProtoMember.
    /// </summary>
    [ProtoContract]
    public class CoupleBreakUpEventNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong uId;
        [ProtoMember(2)]
        public ulong MaleId;
        [ProtoMember(3)]
        public ulong FemaleId { get; set; }
    }

    [ProtoContract]
    public class WeddingCeremonyAddCoupleBlessingReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong coupleId;

        /// <summary>
        /// Signed, so it can encode a negative change, while the blessingValue it feeds elsewhere
        /// is unsigned.
        /// </summary>
        [ProtoMember(2)]
        public int delta;

        [ProtoMember(3)]
        public ulong usingPlayerId;
    }

    [ProtoContract]
    public class BecomeCoupleEventNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong uId;
        [ProtoMember(2)]
        public ulong MaleId;
        [ProtoMember(3)]
        public ulong FemaleId { get; set; }
    }

    //通知客户端游戏服错误码ID映射
    [ProtoContract]
    public class PlayerExpandErrorCodeNtf : ProtoBody
    {
        /// <summary>
        /// Created empty by its initializer, so readers get an empty map rather than null when no
        /// pairs were sent.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<string, string> dic_ErrorCode = new Dictionary<string, string>();
    }

    //通知客户端游戏服公共静态数据
    [ProtoContract]
    public class PlayerExpandStaticDataNtf : ProtoBody
    {
        /// <summary>
        /// listType starts as null while data is a protobuf bytes field; the two are separate
        /// fields with no length link enforced here.
        /// </summary>
        [ProtoMember(1)]
        public List<string> listType;

        [ProtoMember(2)]
        public Byte[] data;
    }

    [ProtoContract]
    public class PlayerGiftRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public string giftCode;
    }

    [ProtoContract]
    public class PlayerGiftRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public int itemId;

        [ProtoMember(3)]
        public int itemCount;
    }


    /// <summary>
    /// 获取物品信息
    /// </summary>

    [ProtoContract]
    public class ItemListReq : ProtoBody
    {
        [ProtoMember(1)]
        public int col;
    }

    [ProtoContract]
    public class ItemListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;

        /// <summary>
        /// Keyed by an int with a list of GridItem per key, and no initializer, so it is null until
        /// assigned.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, List<GridItem>> itemDatas;

        [ProtoMember(3)]
        public uint showOffGroupLevel;

        [ProtoMember(4)]
        public uint showOffGroupExp;

        [ProtoMember(5)]
        public uint showOffGroupMaxExp;

        [ProtoMember(6)]
        public bool closeDanceShowOff;

        [ProtoMember(7)]
        public bool closeSceneShowOff;

    }

    [ProtoContract]
    public class ItemGetReq : ProtoBody
    {
        [ProtoMember(1)]
        public int itemId;

        [ProtoMember(2)]
        public int count;
    }

    [ProtoContract]
    public class ItemGetRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;
    }

    [ProtoContract]
    public class ItemRemoveReq : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public int itemId;

        [ProtoMember(3)]
        public int count;

        [ProtoMember(4)]
        public int exItemId;

        [ProtoMember(5)]
        public int exCount;

        [ProtoMember(6)]
        public byte moduleID;

        /// <summary>
        /// EItemActionSrc is an enum and is written as its integer value.
        /// </summary>
        [ProtoMember(7)]
        public EItemActionSrc src;

        /// <summary>
        /// Static and not marked ProtoMember, so it is never serialized; all ItemRemoveReq
        /// instances share it, and it is separate from ItemRemoveExReq's counter.
        /// </summary>
        private static int _tag = 0;
        [ProtoMember(8)]
        public int tag;

        /// <summary>
        /// Pre-increments the shared counter, so the first call returns 1, then 2, and so on. It
        /// does not assign the tag field; the caller must store the result. Under C#'s default
        /// unchecked arithmetic, a call after int.MaxValue wraps to int.MinValue.
        /// </summary>
        public static int GetTag()
        {
            return ++_tag;
        }
    }

    [ProtoContract]
    public class ItemRemoveRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;

        /// <summary>
        /// Embeds the whole request and also has a tag field, which can hold the value from GetTag
        /// to pair a reply with its request.
        /// </summary>
        [ProtoMember(2)]
        public ItemRemoveReq req;

        [ProtoMember(3)]
        public int tag;
    }

    [ProtoContract]
    public class ItemRemoveExReq : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        /// <summary>
        /// A map keyed by int, so one request holds each key at most once; a repeated key would
        /// overwrite rather than add.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<int, int> itemIdCount = new Dictionary<int, int>();

        [ProtoMember(3)]
        public byte moduleID;

        [ProtoMember(4)]
        public EItemActionSrc src;

        private static int _tag = 0;
        [ProtoMember(5)]
        public int tag;

        /// <summary>
        /// Works like ItemRemoveReq.GetTag but on its own counter, so both sequences start at 1 and
        /// can hand out equal numbers.
        /// </summary>
        public static int GetTag()
        {
            return ++_tag;
        }
    }

    /// <summary>
    /// Repeats the request's fields one by one instead of embedding the request as ItemRemoveRsp
    /// does, and adds errCode and tag.
    /// </summary>
    [ProtoContract]
    public class ItemRemoveExRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public Dictionary<int, int> itemIdCount = new Dictionary<int, int>();

        [ProtoMember(3)]
        public byte moduleID;

        [ProtoMember(4)]
        public EItemActionSrc src;

        [ProtoMember(5)]
        public Error.ErrorID errCode;

        [ProtoMember(6)]
        public int tag;
    }

    [ProtoContract]
    public class ItemUseRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;

        [ProtoMember(2)]
        public int itemId;
    }

    [ProtoContract]
    public class ItemEquipReq : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public int itemId;
    }

    [ProtoContract]
    public class ItemEquipRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errCode;
    }

    /// <summary>
    /// Not a ProtoBody; nested in item lists and update notices and in
    /// GetTargetRoleItemDetailInfoRsp.item. Fields from tag 10 on apply only to the TradEquip kind
    /// of item.
    /// </summary>
    [ProtoContract]
    public class GridItem
    {
        [ProtoMember(1)]
        public int ItemId;

        [ProtoMember(2)]
        public int Count;

        [ProtoMember(3)]
        public DateTime CreateTime;

        [ProtoMember(4)]
        public DateTime TimeoutLimit;  //道具有效期限

        [ProtoMember(5)]
        public DateTime TimeoutRenew;  //使用后的续期时间

        [ProtoMember(6)]
        public int LeftLiveTime;  //单位（秒）

        [ProtoMember(7)]
        public int LeftCDTime;

        /// <summary>
        /// False is already the default for a bool; the explicit initializers change nothing.
        /// </summary>
        [ProtoMember(8)]
        public bool isEquiped = false;
        
        [ProtoMember(9)]
        public bool isExpired = false;


        // TradEquip
        [ProtoMember(10)]
        public string TradEquipNickname;  //奶茶同学昵称

        [ProtoMember(11)]
        public uint TradEquipSerialNumber; //编号（服务器进程启动后生成的）

        [ProtoMember(12)]
        public int TradEquipLevel;  //等级

        [ProtoMember(13)]
        public int TradEquipExp;    //经验值

        [ProtoMember(14)]
        public int TradEquipMaxUnlockedStyleIndex;  //已解锁的造型索引（最大值）

        [ProtoMember(15)]
        public int TradEquipUsedStyleIndex; // （初始为0）
    }

    [ProtoContract]
    public class ItemUpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public List<GridItem> updateData = new List<GridItem>();
    }

    [ProtoContract]
    public class ItemExpiredNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public List<int> listItemId = new List<int>();
    }

    //更换装备
    [ProtoContract]
    public class ItemEquipMultiReq : ProtoBody
    {
        /// <summary>
        /// Starts as null, so a request built without filling it sends no entries and readers must
        /// check for null.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, int> dictChangedEquipment = null;    //<col,itemID>

        [ProtoMember(2)]
        public bool auto;
    }

    [ProtoContract]
    public class ItemEquipMultiRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the original request, and dictErrorID holds a separate error per int key, so one
        /// call can partly succeed.
        /// </summary>
        [ProtoMember(1)]
        public ItemEquipMultiReq req = null;

        [ProtoMember(2)]
        public Dictionary<int, Error.ErrorID> dictErrorID = null;
    }


    [ProtoContract]
    public class SaveTradEquipModifyAttrReq : ProtoBody
    {
        [ProtoMember(1)]
        public Dictionary<int, int> dictModifyAttr = null;          // <ItemId, nIndex>
    }

    [ProtoContract]
    public class SaveTradEquipModifyAttrRsp : ProtoBody
    {
        /// <summary>
        /// Gives one error per int key of the request's dictModifyAttr, so each entry reports its
        /// own result.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, Error.ErrorID> dictErrorID = null;
    }


    //奶茶同学 解锁造型
    [ProtoContract]
    public class TradEquipUnlockStyleReq : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public int itemId;

        [ProtoMember(3)]
        public int styleIndex;

        [ProtoMember(4)]
        public int unlockType; //奶茶同学解锁类型(ETradEquipUnLockType)
    }

    [ProtoContract]
    public class TradEquipUnlockStyleRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the unlock request, so the reply carries the col, itemId, styleIndex and
        /// unlockType that were asked for.
        /// </summary>
        [ProtoMember(1)]
        public TradEquipUnlockStyleReq req = null;

        [ProtoMember(2)]
        public Error.ErrorID errorID;
    }


    //使用造型
    [ProtoContract]
    public class TradEquipUseStyleReq : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public int itemId;

        [ProtoMember(3)]
        public int styleIndex;
    }

    [ProtoContract]
    public class TradEquipUseStyleRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the use-style request beside the error, like the unlock reply above.
        /// </summary>
        [ProtoMember(1)]
        public TradEquipUseStyleReq req = null;

        [ProtoMember(2)]
        public Error.ErrorID errorID;
    }


    //修改昵称
    [ProtoContract]
    public class TradEquipChangeNicknameReq : ProtoBody
    {
        [ProtoMember(1)]
        public int col;

        [ProtoMember(2)]
        public int itemId;

        [ProtoMember(3)]
        public string nickname = null;
    }

    [ProtoContract]
    public class TradEquipChangeNicknameRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the request, including the nickname string that was sent.
        /// </summary>
        [ProtoMember(1)]
        public TradEquipChangeNicknameReq req = null;

        [ProtoMember(2)]
        public Error.ErrorID errorID;
    }

    [ProtoContract]
    public class ActivateShowOffGroupNextLevelReq : ProtoBody
    {
    }

    [ProtoContract]
    public class ActivateShowOffGroupNextLevelRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ActivateShowOffGroupNextLevelReq req = null;

        [ProtoMember(2)]
        public Error.ErrorID errorID;
    }

    /// <summary>
    /// Carries both the old and the new level and experience, so a receiver can compare them
    /// without keeping its own previous values.
    /// </summary>
    [ProtoContract]
    public class ShowOffGroupLevelExpNtf : ProtoBody
    {
        [ProtoMember(1)]
        public uint oldLevel;

        [ProtoMember(2)]
        public uint oldExp;

        [ProtoMember(3)]
        public uint newLevel;

        [ProtoMember(4)]
        public uint newExp;

        [ProtoMember(5)]
        public uint newMaxExp;
    }

    [ProtoContract]
    public class ShowOffGroupSwitchSetReq : ProtoBody
    {
        [ProtoMember(1)]
        public bool closeDanceShowOff;

        [ProtoMember(2)]
        public bool closeSceneShowOff;
    }

    /// <summary>
    /// Repeats the two switches from ShowOffGroupSwitchSetReq with the same tags and no error
    /// field.
    /// </summary>
    [ProtoContract]
    public class ShowOffGroupSwitchSetRsp : ProtoBody
    {
        [ProtoMember(1)]
        public bool closeDanceShowOff;

        [ProtoMember(2)]
        public bool closeSceneShowOff;
    }

    [ProtoContract]
    public class GetTargetRoleItemDetailInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong sponsorRoleID;

        [ProtoMember(2)]
        public ulong targetRoleID;

        [ProtoMember(3)]
        public int col;

        [ProtoMember(4)]
        public int itemId;
    }

    /// <summary>
    /// Repeats the four request fields at tags 1 to 4, then adds the error and the item, so a reply
    /// can be matched to its request by its own content.
    /// </summary>
    [ProtoContract]
    public class GetTargetRoleItemDetailInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong sponsorRoleID;

        [ProtoMember(2)]
        public ulong targetRoleID;

        [ProtoMember(3)]
        public int col;

        [ProtoMember(4)]
        public int itemId;

        [ProtoMember(5)]
        public Error.ErrorID errorCode;

        [ProtoMember(6)]
        public GridItem item;
    }

    /// <summary>
    /// Has the same four fields and tags as GetTargetRoleItemDetailInfoReq; only the message type
    /// tells the two requests apart.
    /// </summary>
    [ProtoContract]
    public class GetOfflineTargetRoleItemDetailInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong sponsorRoleID;

        [ProtoMember(2)]
        public ulong targetRoleID;

        [ProtoMember(3)]
        public int col;

        [ProtoMember(4)]
        public int itemId;
    }
}
