/*
 * Declares the protobuf-net request, response and notification contracts for payment orders,
 * reward claims, player attributes and settings, quests, rank lists, and scene creation and
 * joining. The classes are plain data holders. Their ProtoMember numbers are the wire tags, so
 * both ends must agree on them. Several responses nest the request they answer as a field.
 * PlayerAttrClientNtf is the only class with logic: it keeps an untyped name-to-value map. Encode
 * spreads that map into six typed dictionaries before sending, and Decode folds them back after
 * receiving, so only the typed dictionaries travel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Protocols
{
    /// <summary>
    /// Tags 1 to 4 identify these fields on the wire. New fields need fresh, unused tag numbers,
    /// because reusing or renumbering a tag makes older peers misread the data. isSuccess is an
    /// Int32 rather than a bool, so any integer can arrive in it.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class TradeRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String UserID;           // 用户ID
        [ProtoBuf.ProtoMember(2)]
        public String locOrderID;       // 支付订单ID
        [ProtoBuf.ProtoMember(3)]
        public Int32 isSuccess;         // 是否成功
        [ProtoBuf.ProtoMember(4)]
        public String orderInfo;        //支付信息
    }

    [ProtoBuf.ProtoContract]
    public class GetNoDrawAttrIDReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String userID;           // 用户ID
    }

    [ProtoBuf.ProtoContract]
    public class GetNoDrawAttrIDRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String userID;           // 用户ID
        /// <summary>
        /// protobuf-net writes nothing for an empty array, so a receiver can get null here instead
        /// of an empty array and has to handle both cases. These ids are Int64, while the order ids
        /// in the neighbouring messages are strings.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public Int64[] orderIDs;       // 未领取的ID
    }

    [ProtoBuf.ProtoContract]
    public class GetAttrReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String userID;           // 用户ID
        [ProtoBuf.ProtoMember(2)]
        public String locOrderID;       // 支付订单ID
    }

    [ProtoBuf.ProtoContract]
    public class GetAttrRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String userID;           // 用户ID
        [ProtoBuf.ProtoMember(2)]
        public String locOrderID;       // 支付订单ID
        /// <summary>
        /// Enum fields are encoded as their integer values, so changing the numeric value of an
        /// Error.ErrorID member changes what peers see, while renaming a member does not.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public Error.ErrorID error;     // 错误码
        [ProtoBuf.ProtoMember(4)]
        public Int64 amount;            // 属性变化

        /// <summary>
        /// Tags 5 to 8 form two type-and-amount pairs beside the base amount at tag 4. Each amount
        /// is read together with the GameResourceTypes value sent next to it.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public GameResourceTypes rewardType;    //额外奖励类型
        [ProtoBuf.ProtoMember(6)]
        public Int64 rewardAmount;              //额外奖励数量
        [ProtoBuf.ProtoMember(7)]
        public GameResourceTypes firstRechargeDoubleRewardType;    //充值双倍额外奖励类型
        [ProtoBuf.ProtoMember(8)]
        public Int64 firstRechargeDoubleRewardAmount;      //充值双倍额外奖励数量
    }

    [ProtoBuf.ProtoContract]
    public class DistributeReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public UInt64 uid;
        [ProtoBuf.ProtoMember(2)]
        public String userID;           // 用户ID
        [ProtoBuf.ProtoMember(3)]
        public String locOrderID;       // 支付订单ID
        [ProtoBuf.ProtoMember(4)]
        public String productId;

    }
    
    [ProtoBuf.ProtoContract]
    public class DistributeRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public UInt64 uid;
        [ProtoBuf.ProtoMember(2)]
        public String userID;           // 用户ID
        [ProtoBuf.ProtoMember(3)]
        public String locOrderID;       // 支付订单ID
        [ProtoBuf.ProtoMember(4)]
        public Int64 amount;            // 属性变化
        [ProtoBuf.ProtoMember(5)]
        public String productId;
        [ProtoBuf.ProtoMember(6)]
        public Int32 isSuccess;         // 是否成功
    }
    
    /// <summary>
    /// Holds the same order fields as DistributeRsp but under different tags (locOrderID is tag 1
    /// here and tag 3 there). A payload of one type therefore cannot be parsed as the other.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class DistributedNtf : ProtoBody
    {     
        [ProtoBuf.ProtoMember(1)]
        public String locOrderID;       // 支付订单ID
        [ProtoBuf.ProtoMember(2)]
        public String userID;           // 用户ID
        [ProtoBuf.ProtoMember(3)]
        public Int64 amount;            // 属性变化
        [ProtoBuf.ProtoMember(4)]
        public String productId;
        [ProtoBuf.ProtoMember(5)]
        public Int32 isDistributed;         // 是否成功
    }

    [ProtoBuf.ProtoContract]
    public class GetOrderIdReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String productId;
    }

    [ProtoBuf.ProtoContract]
    public class GetOrderIdRsp : ProtoBody
    {
        /// <summary>
        /// Nests the whole GetOrderIdReq under tag 1, so the response carries a copy of the
        /// requested productId alongside the returned orderId.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public GetOrderIdReq req;
        [ProtoBuf.ProtoMember(2)]
        public String orderId;
        [ProtoBuf.ProtoMember(3)]
        public Error.ErrorID error;     // 错误码
    }

    [ProtoBuf.ProtoContract]
    public class ClientPayOrderLog : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public string productId;
        [ProtoBuf.ProtoMember(2)]
        public String orderId;
        /// <summary>
        /// EDeviceOS travels as its integer value, like every enum field in this file.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public EDeviceOS os;     //平台，Android ios
        [ProtoBuf.ProtoMember(4)]
        public String content;     //日志内容（一起上传包括云服务器地址，请求服务器地址，回调中的签名sign，）
    }
        
    [ProtoBuf.ProtoContract]
    public class PlayerAttrChangeNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 count;     // 发送玩家属性条数

		[ProtoBuf.ProtoMember(2)]
		public bool needSave;	// 是否保存到数据库
		
		[ProtoBuf.ProtoMember(3)]
		public bool dirty;	// flags for a player request its whole attribute data by 'GetPlayerAttr'  . 
		                    // true : request every asset. false : not request every asset

        [ProtoBuf.ProtoMember(4)]
        public String attrData;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerAttrSetNtf : ProtoBody
    {
        /// <summary>
        /// A plain Byte rather than the GamePersistenceType enum, so deserialization accepts any
        /// byte value and nothing checks the range.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Byte owner;  // GamePersistenceType

        [ProtoBuf.ProtoMember(2)]
        public Boolean isDelta;  // 是否增量
        
        [ProtoBuf.ProtoMember(3)]
        public Boolean needSave;  // 是否保存

		[ProtoBuf.ProtoMember(4)]
		public Boolean dirty;	// 强制客户端每帧刷新ＵＩ
		
        /// <summary>
        /// attrId and attrValue are both strings, so numeric attribute values travel as text and
        /// must be parsed by the receiver.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public String attrId;

        [ProtoBuf.ProtoMember(6)]
        public String attrValue;
    }
     
    [ProtoBuf.ProtoContract]
    public class PlayerOnCrossTimeNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public TIME_TYPE type;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerNameChangeNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String name;
    }


    [ProtoBuf.ProtoContract]
    public class ServerExpChangeNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 expAdd;
    }


    /// <summary>
    /// Turns a loose attribute map into wire form and back. Callers fill attrsDict through SetAttr
    /// or Merge and call Encode before the message is serialized. After deserialization, Decode
    /// must run before GetAttr or AttrsDict will see the received values.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class PlayerAttrClientNtf : PlayerLoginInfo
    {
        /// <summary>
        /// Tags 1 to 6 hold the typed dictionaries that actually go on the wire. A key should
        /// appear in only one of them, because Decode collapses all six into a single map.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<string, Int64> longDic = new Dictionary<string, Int64>();

        [ProtoBuf.ProtoMember(2)]
        public Dictionary<string, Int32> intDic = new Dictionary<string, Int32>();

        [ProtoBuf.ProtoMember(3)]
        public Dictionary<string, string> strDic = new Dictionary<string, string>();

        [ProtoBuf.ProtoMember(4)]
        public Dictionary<string, byte> byteDic = new Dictionary<string, byte>();

        /// <summary>
        /// For an instance built through its constructor, these initializers keep every typed
        /// dictionary non-null, so Encode can write into them and Decode can loop over them without
        /// null checks.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public Dictionary<string, uint> uintDic = new Dictionary<string, uint>();

        [ProtoBuf.ProtoMember(6)]
        public Dictionary<string, ulong> uint64Dic = new Dictionary<string, ulong>();

        /// <summary>
        /// Has no ProtoMember attribute, so protobuf-net never serializes it. It is filled only by
        /// Merge, SetAttr and Decode.
        /// </summary>
        private Dictionary<string, object> attrsDict = new Dictionary<string, object>();

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made through it take effect
        /// on this message directly.
        /// </summary>
        public Dictionary<string, object> AttrsDict
        {
            get { return attrsDict; }
        }

        /// <summary>
        /// Copies every entry of dict into attrsDict: an existing key gets the new value and a new
        /// key is added. A null dict throws at the foreach. Merging does not update the typed
        /// dictionaries, so Encode is still needed before sending.
        /// </summary>
        public void Merge(Dictionary<string, object> dict)
        {
            foreach (var ob in dict)
            {
                if (attrsDict.ContainsKey(ob.Key))
                {
                    attrsDict[ob.Key] = ob.Value;
                }
                else
                {
                    attrsDict.Add(ob.Key, ob.Value);
                }
            }
        }

        /// <summary>
        /// Returns the boxed value, or null when the name is absent. Unboxing must use the exact
        /// stored type. For example, a value that arrived through intDic unboxes only as int, and
        /// casting it directly to long throws InvalidCastException.
        /// </summary>
        public object GetAttr(string attrName)
        {
            object value = null;
            attrsDict.TryGetValue(attrName, out value);
            return value;
        }

        /// <summary>
        /// The runtime type of attrValue later decides where Encode puts the entry. SetAttr("gold",
        /// 100) stores an int that lands in intDic, while SetAttr("gold", 100L) stores a long that
        /// lands in longDic.
        /// </summary>
        public void SetAttr(string attrName, object attrValue)
        {
            if (attrsDict.ContainsKey(attrName))
            {
                attrsDict[attrName] = attrValue;
            }
            else
            {
                attrsDict.Add(attrName, attrValue);
            }
        }

        /// <summary>
        /// Every value in attrsDict must be non-null, because GetType is called on each one. A
        /// value whose type is not one of the six mapped types (for example short, bool, double or
        /// an enum) finds no dictionary and is skipped without error. The typed dictionaries are
        /// never cleared here, so entries from earlier calls stay.
        /// </summary>
        public void Encode()
        {
            // The dictionaries are keyed by exact runtime type and held as the non-generic
            // IDictionary, so one indexer assignment serves all six. The boxed value always
            // matches the target's value type, because the lookup was made by that same type.
            var typedDictGroup = new Dictionary<Type, System.Collections.IDictionary>();
            typedDictGroup[typeof(byte)] = byteDic;
            typedDictGroup[typeof(int)] = intDic;
            typedDictGroup[typeof(uint)] = uintDic;
            typedDictGroup[typeof(long)] = longDic;
            typedDictGroup[typeof(string)] = strDic;
            // typeof(UInt64) and typeof(ulong) are the same type, so ulong values go to uint64Dic.
            typedDictGroup[typeof(UInt64)] = uint64Dic;
            foreach (var ob in attrsDict)
            {
                System.Collections.IDictionary dict = null;
                // Matching is by exact type only. A boxed int looks up typeof(int) and goes to
                // intDic, even when the attribute's other values were sent as long.
                if (typedDictGroup.TryGetValue(ob.Value.GetType(), out dict))
                {
                    // Overwrites any value already stored under this key in the chosen dictionary.
                    // If the same key was earlier encoded with a different type, it remains in
                    // that other dictionary as well.
                    dict[ob.Key] = ob.Value;
                }
            }
        }

        /// <summary>
        /// Copies the six typed dictionaries into attrsDict in a fixed order: byte, int, uint,
        /// long, string, ulong. For a duplicate key the later dictionary wins. If "lv" is 5 in
        /// intDic and 7 in longDic, attrsDict ends with a boxed 7L. Keys already in attrsDict that
        /// are absent from every typed dictionary are kept.
        /// </summary>
        public void Decode()
        {
            // Each loop writes through the indexer, so a key seen in an earlier loop is replaced,
            // never duplicated.
            foreach (var ob in byteDic)
            {
                attrsDict[ob.Key] = ob.Value;
            }

            foreach (var ob in intDic)
            {
                attrsDict[ob.Key] = ob.Value;
            }

            foreach (var ob in uintDic)
            {
                attrsDict[ob.Key] = ob.Value;
            }

            foreach (var ob in longDic)
            {
                attrsDict[ob.Key] = ob.Value;
            }

            foreach (var ob in strDic)
            {
                attrsDict[ob.Key] = ob.Value;
            }

            foreach (var ob in uint64Dic)
            {
                attrsDict[ob.Key] = ob.Value;
            }
        }
    }

    [ProtoBuf.ProtoContract]
    public class PlayerAttrLevelUpRewardReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int reserved;
    }


    [ProtoBuf.ProtoContract]
    public class PlayerAttrLevelUpRewardRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int errCode;

        [ProtoBuf.ProtoMember(2)]
        public int levelUpRewardLevel;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerAttrLevelUpRewardCloseUIReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int reserved;
    }

[ProtoBuf.ProtoContract]
    public class PlayerChangeAttrReq : ProtoBody
    {
        
    	/// <summary>
    	/// Attribute names and values both travel as strings, unlike the typed maps of
    	/// PlayerAttrClientNtf.
    	/// </summary>
    	[ProtoBuf.ProtoMember(1)]
        public Dictionary<string, string> dictAttrs = new Dictionary<string, string>();
    }

    [ProtoBuf.ProtoContract]
    public class PlayerChangeAttrRsp : ProtoBody
    {
        //请求内容
        [ProtoBuf.ProtoMember(1)]
        public PlayerChangeAttrReq req;
        
        //错误信息
        [ProtoBuf.ProtoMember(2)]
        public Dictionary<string, Error.ErrorID> dictErrors = new Dictionary<string, Error.ErrorID>();
    }
    
        
    [ProtoBuf.ProtoContract]
    public class SystemChangePlayerAttrValueReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String attrName;

        /// <summary>
        /// An Int32, unlike the string attrValue in PlayerAttrSetNtf, so this request can only
        /// carry integer values.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public Int32 attrValue;

        [ProtoBuf.ProtoMember(3)]
        public Byte moduleId;
    }

    [ProtoBuf.ProtoContract]
    public class SystemChangePlayerAttrValueRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public SystemChangePlayerAttrValueReq req;

        [ProtoBuf.ProtoMember(2)]
        public Error.ErrorID error;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerAddPopularityForSomeoneReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 itemId;
        
        [ProtoBuf.ProtoMember(2)]
        public Int32 itemCount;

        [ProtoBuf.ProtoMember(3)]
        public UInt64 targetPlayerId;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerAddPopularityForSomeoneRsp : ProtoBody
    {
        //错误码
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode; 

        //返回对方人气值
        [ProtoBuf.ProtoMember(2)]
        public UInt32 popularityValue;

        [ProtoBuf.ProtoMember(3)]
        public UInt64 targetPlayerId;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerSettingReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public EPlayerSettingType settingType;

        /// <summary>
        /// A byte rather than a bool, so values other than 0 and 1 survive deserialization.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public byte isOpen;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerSettingRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoBuf.ProtoMember(2)]
        public PlayerSettingReq req;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerSettingNtf : ProtoBody
    {
        /// <summary>
        /// Unlike the initialized dictionaries above, this map has no initializer, so it stays null
        /// when a received message carries no entries for tag 1.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<byte, byte> settingMap;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerGetSettingReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public EPlayerSettingType settingType;

        [ProtoBuf.ProtoMember(2)]
        public UInt64 targetRoleId;

        [ProtoBuf.ProtoMember(3)]
        public byte moduleId;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerGetSettingRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public byte isOpen;

        [ProtoBuf.ProtoMember(2)]
        public PlayerGetSettingReq req;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerOffsetReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 offsetValue;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerOffsetRsp : ProtoBody
    {

        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID error;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerOffsetNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 offsetValue;
    }

    [ProtoBuf.ProtoContract]
    public class QuestTemplateBody : ProtoBody
    {

        /// <summary>
        /// The parameterless constructor gives protobuf-net a way to create the instance. It
        /// initializes nothing, so the list and nested properties below stay null until assigned or
        /// deserialized.
        /// </summary>
        public QuestTemplateBody() {

        }

        [ProtoBuf.ProtoMember(1)]
        public Int32 QuestTemplateId { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string Name { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public byte Catalog { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public string Description { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public Int32 RequiredGameLevel { get; set; }
        /// <summary>
        /// A null or empty list writes nothing for tag 6, and either comes back as null on the
        /// receiver.
        /// </summary>
        [ProtoBuf.ProtoMember(6)]
        public List<QuestReachItemTemplateBody> ReachItemSet { get; set; }
        [ProtoBuf.ProtoMember(7)]
        public QuestRewardTemplateBody Reward { get; set; }
        [ProtoBuf.ProtoMember(8)]
        public Int32 RequiredCoupleLevel { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class QuestReachItemTemplateBody : ProtoBody
    {
        public QuestReachItemTemplateBody() {

        }
        [ProtoBuf.ProtoMember(1)]
        public ushort ItemType { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public string Description { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public ushort ReachNum { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class QuestRewardTemplateBody : ProtoBody
    {
        public QuestRewardTemplateBody() {

        }
        
        /// <summary>
        /// protobuf-net encodes each KeyValuePair as a small nested message holding the byte key
        /// and the Int32 value.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public List<KeyValuePair<byte, Int32>> ResourceSet { get; set; }

        [ProtoBuf.ProtoMember(2)]
        public List<GameNormalItem> GameItemSet { get; set; }

    }

    [ProtoBuf.ProtoContract]
    public class QuestInfoBody : ProtoBody
    {
        public QuestInfoBody() {

        }
        [ProtoBuf.ProtoMember(1)]
        public Int64 Id { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public Int32 TemplateId { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public byte Status { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public bool IsRead { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public List<QuestReachItemInfoBody> ReachItemSet { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class QuestReachItemInfoBody : ProtoBody
    {
        public QuestReachItemInfoBody() {

        }
        [ProtoBuf.ProtoMember(1)]
        public ushort ItemType { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public ushort ReachedNum { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class RefreshQuestInfoRsp : ProtoBody
    {
        public RefreshQuestInfoRsp() {

        }
        [ProtoBuf.ProtoMember(1)]
        public List<QuestInfoBody> QuestInfoSet { get; set; }

    }

    [ProtoBuf.ProtoContract]
    public class GetQuestTemplateInfoReq : ProtoBody
    {
        public GetQuestTemplateInfoReq() {

        }
        [ProtoBuf.ProtoMember(1)]
        public List<Int32> TemplateIdSet { get; set; }

    }

    [ProtoBuf.ProtoContract]
    public class GetQuestTemplateInfoRsp : ProtoBody
    {
        public GetQuestTemplateInfoRsp() {

        }
        [ProtoBuf.ProtoMember(1)]
        public List<QuestTemplateBody> TemplateSet { get; set; }

    }

    [ProtoBuf.ProtoContract]
    public class SyncQuestInfoRsp : ProtoBody
    {
        public SyncQuestInfoRsp() {

        }
        [ProtoBuf.ProtoMember(1)]
        public List<QuestInfoBody> QuestInfoSet { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class SyncQuestStatusRsp : ProtoBody
    {
        public SyncQuestStatusRsp() {
            
        }
        [ProtoBuf.ProtoMember(1)]
        public List<QuestInfoBody> QuestInfoSet { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class AcceptQuestReq : ProtoBody
    {
        public AcceptQuestReq() {

        }
        [ProtoBuf.ProtoMember(1)]
        public Int64 QuestId { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class AcceptQuestRsp : ProtoBody
    {
        public AcceptQuestRsp() {

        }
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID Result { get; set; }
    }


    [ProtoBuf.ProtoContract]
    public class SubmitQuestReq : ProtoBody
    {
        public SubmitQuestReq() {

        }
        [ProtoBuf.ProtoMember(1)]
        public List<Int64> QuestIdSet { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class SubmitQuestRsp : ProtoBody
    {
        public SubmitQuestRsp() {

        }
        /// <summary>
        /// The keys are Int64, the same type as the ids in SubmitQuestReq.QuestIdSet, so each
        /// submitted quest can get its own error code.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<Int64, Error.ErrorID> ResultSet { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class ResetQuestReq : ProtoBody
    {
        public ResetQuestReq() {

        }
        [ProtoBuf.ProtoMember(1)]
        public Int64 QuestId { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class ResetQuestRsp : ProtoBody
    {
        public ResetQuestRsp() {

        }
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID Result { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class ReadQuestReq : ProtoBody
    {
        public ReadQuestReq() {

        }
        [ProtoBuf.ProtoMember(1)]
        public Int64 QuestId { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class ReadQuestRsp : ProtoBody
    {
        public ReadQuestRsp() {

        }
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID Result { get; set; }
    }
    
	/// <summary>
	/// Unlike most types here, Elem does not derive from ProtoBody. It appears only as a nested
	/// element, in GetRankListRsp.list and inside CoupleElem.
	/// </summary>
	[ProtoBuf.ProtoContract]
    public class Elem
    {
        public Elem()
        {

        }

        [ProtoBuf.ProtoMember(1)]
        public UInt64 id { get; set; }
        [ProtoBuf.ProtoMember(2)]
        public String name { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public Int64 value { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public Int32 level { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public Int32 sex { get; set; }
        [ProtoBuf.ProtoMember(6)]
        public Int32 vip { get; set; }
        [ProtoBuf.ProtoMember(7)]
        public Int32 isVip { get; set; }
        /// <summary>
        /// protobuf-net writes DateTime in its own encoding, not as a plain integer. An unset value
        /// is DateTime.MinValue, not null.
        /// </summary>
        [ProtoBuf.ProtoMember(8)]
        public DateTime time { get; set; }
        [ProtoBuf.ProtoMember(9)]
        public String icon { get; set; }
		[ProtoBuf.ProtoMember(10)]
        public String GroupName { get; set; }
		[ProtoBuf.ProtoMember(11)]
        public UInt32 headFrameID  { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class CoupleElem
    {
        public CoupleElem()
        {

        }
        [ProtoBuf.ProtoMember(1)]
        public UInt64 id { get; set; }
        /// <summary>
        /// Both partners are full nested Elem messages, and either can be null when it is not sent.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public Elem elemMale { get; set; }
        [ProtoBuf.ProtoMember(3)]
        public Elem elemFemale { get; set; }
        [ProtoBuf.ProtoMember(4)]
        public Int64 value { get; set; }
        [ProtoBuf.ProtoMember(5)]
        public DateTime time { get; set; }
        [ProtoBuf.ProtoMember(6)]
        public DateTime ceremonyDateTime { get; set; }
    }

    [ProtoBuf.ProtoContract]
    public class GetRankListReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 type;
        [ProtoBuf.ProtoMember(2)]
        public Int32 period;
        /// <summary>
        /// Like the other DateTime fields, this one defaults to DateTime.MinValue when the sender
        /// omits it.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public DateTime time;
    }

    [ProtoBuf.ProtoContract]
    public class GetRankListRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;
        [ProtoBuf.ProtoMember(2)]
        public GetRankListReq req;
        /// <summary>
        /// list and coupleList are separate tags, so one response can fill either or both. Each one
        /// is null when nothing was sent for it.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public List<Elem> list;
        [ProtoBuf.ProtoMember(4)]
        public List<CoupleElem> coupleList;
        [ProtoBuf.ProtoMember(5)]
        public Int64 value;
        [ProtoBuf.ProtoMember(6)]
        public DateTime time;
        [ProtoBuf.ProtoMember(7)]
        public Int32 myTrend;  //我的上上周的排行
    }

    [ProtoBuf.ProtoContract]
    public class GetRankAttrChangeNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public UInt64 id;
        [ProtoBuf.ProtoMember(2)]
        public Int32 type;
        [ProtoBuf.ProtoMember(3)]
        public Int64 weekValue;
        [ProtoBuf.ProtoMember(4)]
        public Int64 totalValue;
    }

    [ProtoBuf.ProtoContract]
    public class RankRemoveItemReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public UInt64 id;
        [ProtoBuf.ProtoMember(2)]
        public Int32 type;
    }
	
    [ProtoBuf.ProtoContract]
    public class PlayerCreateSceneReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 sceneType;
        [ProtoBuf.ProtoMember(2)]
        public String  sceneName;
        [ProtoBuf.ProtoMember(3)]
        public String  password;

        [ProtoBuf.ProtoMember(4)]
        public Int32 sceneEntryId;
    }

    [ProtoBuf.ProtoContract]
    public class PlayerCreateSceneRsp : ProtoBody
    {
        /// <summary>
        /// Nests the original create request, so the response repeats the sceneName, password and
        /// type that were sent.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public PlayerCreateSceneReq req;
        [ProtoBuf.ProtoMember(2)]
        public Int32 sceneId;
		[ProtoBuf.ProtoMember(3)]
        public Error.ErrorID errorCode; 
    }

    [ProtoBuf.ProtoContract]
    public class PlayerChangeSceneBriefInfoReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public String  sceneName;
        [ProtoBuf.ProtoMember(2)]
        public String  newPwd;
    }
	
	[ProtoBuf.ProtoContract]
    public class PlayerChangeSceneBriefInfoFailRsp : ProtoBody
    {
        /// <summary>
        /// Carries the rejected change request back together with its error code.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public PlayerChangeSceneBriefInfoReq req;
        [ProtoBuf.ProtoMember(2)]
        public Error.ErrorID error;
    }

    [ProtoBuf.ProtoContract]
	public class PlayerChangeSceneBriefInfoNtf : ProtoBody
	{
        /// <summary>
        /// Reuses the request type as its only payload, so a successful change is broadcast with
        /// the same fields the requester sent.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
		public  PlayerChangeSceneBriefInfoReq req;
	}

    [ProtoBuf.ProtoContract]
    public class PlayerTryJoinSceneReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 sceneIndex;

        [ProtoBuf.ProtoMember(2)]
        public EDeviceOS os;

        [ProtoBuf.ProtoMember(3)]
        public Int32 status;
    }
	
	[ProtoBuf.ProtoContract]
    public class PlayerTryJoinSceneRsp : ProtoBody
    {
        /// <summary>
        /// Returns the whole try-join request under tag 1, including its sceneIndex, os and status.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public PlayerTryJoinSceneReq req;

        [ProtoBuf.ProtoMember(2)]
        public Error.ErrorID error;
    }


    [ProtoBuf.ProtoContract]
	public class RequirePwdNtf : ProtoBody
	{
        [ProtoBuf.ProtoMember(1)]
		public Int32 sceneId;
        [ProtoBuf.ProtoMember(2)]
        public Int32 status;  // 0 普通加入  1：预创建  2：

    }

    [ProtoBuf.ProtoContract]
	public class PlayerJoinSceneReq : ProtoBody
	{
        [ProtoBuf.ProtoMember(1)]
		public Int32 sceneType;
        [ProtoBuf.ProtoMember(2)]
        public Int32 sceneId;
        [ProtoBuf.ProtoMember(3)]
		public String  password;

        [ProtoBuf.ProtoMember(4)]
        public Int32 status;  // 0 普通加入  1：预创建  2：

        /// <summary>
        /// Added as tag 5 after the older fields. Peers that do not know this tag skip it, and the
        /// first four fields keep their meaning.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        public EDeviceOS os;
    }
	
	[ProtoBuf.ProtoContract]
	public class PlayerJoinSceneReqFailRsp : ProtoBody
	{
        /// <summary>
        /// Sends back the full join request that failed, with its password field included.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
		public PlayerJoinSceneReq req;
        [ProtoBuf.ProtoMember(2)]
		public Error.ErrorID errorCode;
	}
}
