/*
 * Protobuf-net message contracts for party squares: scene and player snapshots, player
 * interactions, theme and popularity rankings, per-component state notices, spawned and removed
 * scene entities, pickups, barbecue purchases, buffs and a trade request. The classes hold data
 * only and have no logic. Requests, responses and notices are paired by type, and several
 * responses or broadcasts embed the request they answer. The wire carries only the ProtoMember
 * numbers, so renaming a member is wire-compatible but renumbering one is not. Int, float and bool
 * members left at zero or false are not written, so a reader cannot tell them apart from members
 * that were never set.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using StaticData;

#pragma warning disable 1591

namespace Protocols
{
    /// <summary>
    ///  场景广场信息通知
    /// </summary>
    [ProtoContract]
    public class PartySceneInfoNtf : SceneBriefInfoNtf
    {
        /// <summary>
        /// 场景id
        /// </summary>
        [ProtoMember(1)]
        public int              sceneEntryId { get; set; }

        /// <summary>
        /// 倒计时，0表示不限制
        /// </summary>
        [ProtoMember(2)]
        public int              countDownSeconds { get; set; }

        /// <summary>
        /// 广场等级
        /// </summary>
        [ProtoMember(3)]
        public int              level { get; set; }

        /// <summary>
        /// 围观人数
        /// </summary>
        [ProtoMember(4)]
        public int audienceCount { get; set; }

        /// <summary>
        ///  激素广场. 玩家性别列表
        /// </summary>
        [ProtoMember(5)]
        public List<ESex>               playerSexList { get; set; }
    }

    /// <summary>
    /// 派对广场玩家详细信息
    /// </summary>
    [ProtoContract]
    public class PartyScenePlayerDetailInfo : ScenePlayerDetailInfo
    {
        /// <summary>
        /// Numbers only need to be unique within this class, because the wire identifies a member
        /// by its number and not by its name.
        /// </summary>
        [ProtoMember(1)]
        public int vipLevel { get; set; }

        [ProtoMember(2)]
        public bool isVip { get; set; }

        [ProtoMember(3)]
        public int level { get; set; }

        /// <summary>
        /// Facing is sent both as the single fOrient value and as the fDirectionX/fDirectionZ pair,
        /// and nothing here derives one from the other, so a sender has to set them together.
        /// </summary>
        [ProtoMember(4)]
        public float fOrient { get; set; }

        [ProtoMember(5)]
        public float fDirectionX { get; set; }

        [ProtoMember(6)]
        public float fDirectionZ { get; set; }

        [ProtoMember(7)]
        public float fPosX { get; set; }

        [ProtoMember(8)]
        public float fPosY { get; set; }

        [ProtoMember(9)]
        public float fPosZ { get; set; }

        /// <summary>
        /// facilityId and facilityPos are plain ints with no link between them in this class; a
        /// player with no facility reads back 0, the same as an unset field.
        /// </summary>
        [ProtoMember(10)]
        public int facilityId { get; set; }

        [ProtoMember(11)]
        public int facilityPos { get; set; } 
    }

    /// <summary>
    /// 派对 玩家 交互请求
    /// </summary>
    [ProtoContract]
    public class PlayerInteractionReq : ProtoBody
    {
        /// <summary>
        /// The empty constructor lets protobuf-net create the object before it fills in the
        /// members.
        /// </summary>
        public PlayerInteractionReq(){}

        [ProtoMember(1)]
        public EInteractionCmd cmd { get; set; }

        /// <summary>
        /// targetId is a ulong, the same type as the roleId that PlayerInteractionNtf carries for
        /// the acting player.
        /// </summary>
        [ProtoMember(2)]
        public ulong           targetId { get; set; }

        /// <summary>
        /// iArg, iArg2 and strArg are general argument slots read together with cmd; slots a
        /// command leaves unused stay at their defaults and are not written.
        /// </summary>
        [ProtoMember(3)]
        public int             iArg { get; set; }

        [ProtoMember(4)]
        public int             iArg2 { get; set; }

        [ProtoMember(5)]
        public string          strArg { get; set; }
    }

    /// <summary>
    /// 派对 玩家 交互响应
    /// </summary>
    [ProtoContract]
    public class PlayerInteractionRsp : ProtoBody
    {
        public PlayerInteractionRsp(){}

        [ProtoMember(1)]
        public Error.ErrorID       errorCode { get; set; }

        /// <summary>
        /// The request is echoed back, so a receiver can tie errorCode to the interaction it sent
        /// without keeping its own record.
        /// </summary>
        [ProtoMember(2)]
        public PlayerInteractionReq      req { get; set; } 
    }

    /// <summary>
    /// 派对 玩家 交互广播
    /// </summary>
    [ProtoContract]
    public class PlayerInteractionNtf : ProtoBody
    {  
        public PlayerInteractionNtf(){}

        /// <summary>
        /// roleId names the player who acted, and req repeats that player's request, so every
        /// receiver sees the same cmd and arguments.
        /// </summary>
        [ProtoMember(1)]
        public ulong roleId { get; set; }

        [ProtoMember(2)]
        public PlayerInteractionReq req { get; set; }
    }
       
    [ProtoContract]
    public class PartyThemeItemInfo: ProtoBody
    {
        public PartyThemeItemInfo(){}
  
        [ProtoMember(1)]
        public int                 entryId { get; set; } 

        /// <summary>
        /// The misspelt name is wire-compatible to correct, because only number 2 is sent.
        /// </summary>
        [ProtoMember(2)]
        public int          totalPopularoty { get; set; } 
    }

    /// <summary>
    /// 派对主题榜请求
    /// </summary>
    [ProtoContract]
    public class PartyThemeListReq : ProtoBody
    {
        /// <summary>
        /// Carries no fields: the message type alone is the request.
        /// </summary>
        public PartyThemeListReq(){}  
    }

    /// <summary>
    /// 派对主题榜响应
    /// </summary>
    [ProtoContract]
    public class PartyThemeListNtf : ProtoBody
    {  
        public PartyThemeListNtf(){}

        /// <summary>
        /// There is no initializer, so a list sent empty arrives as null, not as an empty list.
        /// </summary>
        [ProtoMember(1)]
        public List<PartyThemeItemInfo>     themeList { get; set; } 
    }

    /// <summary>
    /// Base for the polymorphic component notices. Each subtype's own members travel in a nested
    /// message under its ProtoInclude tag. For example, a PartyFireworksStateNtf is written as Type
    /// in field 1 plus its fields nested under field 30. Tags 10 to 60 must not collide with the
    /// base member number 1, and a new subtype needs a new, unused tag.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(PartyPlayerCommonStateNtf))]
    [ProtoInclude(20, typeof(PartyPlayerActivityStateNtf))]
    [ProtoInclude(30, typeof(PartyFireworksStateNtf))]
    [ProtoInclude(40, typeof(PartyBarbecueConventionStateNtf))]
    [ProtoInclude(50, typeof(PartyBarbecueStateNtf))]
    [ProtoInclude(60, typeof(PartyStarBeachStateNtf))]
    public class PartyStateNtfBase : ProtoBody
    {
        public PartyStateNtfBase() { }

        /// <summary>
        /// No subclass constructor sets Type, so the sender fills it in, and nothing checks that it
        /// matches the concrete class.
        /// </summary>
        [ProtoMember(1)]
        public PartyComponentType Type { get; set; }
    }
     
    /// <summary>
    /// 玩家公共状态通知
    /// </summary>
    [ProtoContract]
    public class PartyPlayerCommonStateNtf: PartyStateNtfBase
    {
        public PartyPlayerCommonStateNtf(){}

        [ProtoMember(1)]
        public int  TotalCurrencyCost { get; set; }

        [ProtoMember(2)]
        public int BarbecueConventionNextOpen { get; set; }

        /// <summary>
        /// 当前状态 为0表示奖励领取完了 
        /// </summary>
        [ProtoMember(3)]
        public int  CurrentStateId { get; set; }

        /// <summary>
        /// Units differ by name in this file: this countdown is in seconds, whereas the fireworks,
        /// barbecue convention and star beach notices use milliseconds (CountdownMs).
        /// </summary>
        [ProtoMember(4)]
        public int  CountDownSeconds { get; set; }
    }

    /// <summary>
    /// 派对_设施数据
    /// </summary>
    [ProtoContract]
    public class PartyFacilitiesData 
    {
        /// <summary>
        /// Not a ProtoBody; it serves as the value type of facilitiesDict in
        /// PartyPlayerActivityStateNtf.
        /// </summary>
        public PartyFacilitiesData() { }

        [ProtoMember(1)]
        public int activityVal { get; set; } 
        
        [ProtoMember(2)]
        public bool isFull { get; set; }
    }
     
    /// <summary>
    /// 玩家活动值状态通知
    /// </summary>
    [ProtoContract]
    public class PartyPlayerActivityStateNtf : PartyStateNtfBase
    {
        public PartyPlayerActivityStateNtf() { }

        [ProtoMember(1)]
        public int sceneActivityValue { get; set; }

        [ProtoMember(2)]
        public int sceneActivityLevel { get; set; }

        [ProtoMember(3)]
        public int myActivityValue { get; set; }

        /// <summary>
        /// Protobuf-net sends the dictionary as repeated key/value pairs, and without an
        /// initializer it arrives as null when no pairs were sent.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<int, PartyFacilitiesData> facilitiesDict { get; set; }
        
    }

    /// <summary>
    /// 玩家烟花状态通知
    /// </summary>
    [ProtoContract]
    public class PartyFireworksStateNtf : PartyStateNtfBase
    {
        public PartyFireworksStateNtf() { }

        [ProtoMember(1)]
        public int fireworksOpenTimes { get; set; }

        [ProtoMember(2)]
        public int nextFireworksOpen { get; set; }

        [ProtoMember(3)]
        public int ExpAddModify { get; set; }

        [ProtoMember(4)]
        public int SceneActivityModify { get; set; }

        [ProtoMember(5)]
        public int enableFirework { get; set; }

        /// <summary>
        /// Milliseconds, unlike PlayerFireworksOpenRsp.durationSec, which is in seconds.
        /// </summary>
        [ProtoMember(6)]
        public int CountdownMs { get; set;}
    }

    /// <summary>
    /// 玩家烧烤派对开启状态通知
    /// </summary>
    [ProtoContract]
    public class PartyBarbecueConventionStateNtf : PartyStateNtfBase
    {
        public PartyBarbecueConventionStateNtf() { }

        [ProtoMember(1)]
        public int CountdownMs { get; set; }

        [ProtoMember(2)]
        public int OpenTimes { get; set; }
    }

    /// <summary>
    /// 玩家烧烤状态通知
    /// </summary>
    [ProtoContract]
    public class PartyBarbecueStateNtf : PartyStateNtfBase
    {
        public PartyBarbecueStateNtf() { }

        [ProtoMember(1)]
        public int  FoodMountDecCountdown { get; set; }

        [ProtoMember(2)]
        public int  FoodMount { get; set; }
    }

    /// <summary>
    /// Uses public fields instead of properties; protobuf-net maps both the same way, by
    /// ProtoMember number.
    /// </summary>
    [ProtoContract]
    public class PartyQuestItem
    {
        [ProtoMember(1)]
        public EPartyQuestState  qState;

        [ProtoMember(2)]
        public int count;
    }

    /// <summary>
    /// 玩家星空海滩状态通知
    /// </summary>
    [ProtoContract]
    public class PartyStarBeachStateNtf : PartyStateNtfBase
    {
        public PartyStarBeachStateNtf() { }

        /// <summary>
        /// 道具爆炸的剩余时间
        /// </summary>
        [ProtoMember(1)]
        public int CountdownMs { get; set; }

        /// <summary>
        /// PickupCountdownMs is separate from CountdownMs above, so the pickup window and the
        /// explosion timer can run down independently.
        /// </summary>
        [ProtoMember(2)]
        public int PickupCountdownMs { get; set; }

        [ProtoMember(3)]
        public int LeftPickCount { get; set; } 
    }

    /// <summary>
    /// 玩家各种状态信息通知
    /// </summary>
    [ProtoContract]
    public class PartyPlayerStateNtf: ProtoBody
    {
        public PartyPlayerStateNtf() { }

        /// <summary>
        /// Values deserialize as their concrete subclasses through the ProtoInclude tags on
        /// PartyStateNtfBase, so a reader can cast each one. Nothing here ties a key to the Type
        /// inside its value.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<PartyComponentType, PartyStateNtfBase> states { get; set; }
    }

    /// <summary>
    /// 放烟花 请求
    /// </summary>
    [ProtoContract]
    public class PlayerFireworksOpenReq: ProtoBody
    {
        public PlayerFireworksOpenReq() {}
    }

    /// <summary>
    /// 放烟花 回复
    /// </summary>
    [ProtoContract]
    public class PlayerFireworksOpenRsp: ProtoBody
    {
        public PlayerFireworksOpenRsp() {}

        [ProtoMember(1)]
        public Error.ErrorID errorCode { get; set; }

        /// <summary>
        /// Duration in seconds, returned along with errorCode.
        /// </summary>
        [ProtoMember(2)]
        public int           durationSec { get; set; } 
    }

    /// <summary>
    /// Describes one spawned scene object; x and z are ints with no y, unlike the float
    /// fPosX/fPosY/fPosZ of PartyScenePlayerDetailInfo.
    /// </summary>
    [ProtoContract]
    public class SceneEntityInfo : ProtoBody
    {
        public SceneEntityInfo(){}

        /// <summary>
        ///  实物类型  道具
        /// </summary>
        [ProtoMember(1)]
        public EntityType entityType { get; set; }

        /// <summary>
        /// 实物 id  entityId
        /// </summary>
        [ProtoMember(2)]
        public int entityId { get; set; }

        /// <summary>
        /// 实物 配置
        /// </summary>
        [ProtoMember(3)]
        public int entryId { get; set; }

        /// <summary>
        /// 实物 坐标X
        /// </summary>
        [ProtoMember(4)]
        public int x { get; set; }

        /// <summary>
        /// 实物 坐标Z
        /// </summary>
        [ProtoMember(5)]
        public int z {get;set;}

        [ProtoMember(6)]
        public int dir { get; set; }
    }

    [ProtoContract]
    public class SceneEntitiesSpawnNtf : ProtoBody
    {
        /// <summary>
        /// Because of the initializer, a new message, or one received with no entities, holds an
        /// empty list rather than null, although the setter can still replace it with null.
        /// </summary>
        private List<SceneEntityInfo> entities_ = new List<SceneEntityInfo>();
        public SceneEntitiesSpawnNtf(){}

        [ProtoMember(1)]
        public List<SceneEntityInfo> entities
        {
            get{return entities_;}
            set{entities_=value;}
        }
    }

    [ProtoContract]
    public class PlayerPickItemReq: ProtoBody
    {
        public PlayerPickItemReq() {}

        /// <summary>
        /// Refers to the entityId of a SceneEntityInfo that an earlier spawn notice announced.
        /// </summary>
        [ProtoMember(1)]
        public int entityId { get; set; }
    }

    [ProtoContract]
    public class PlayerPickItemRsp: ProtoBody
    {
        public PlayerPickItemRsp() {}

        [ProtoMember(1)]
        public Error.ErrorID errorCode { get; set; }

        /// <summary>
        /// Echoes the entityId, so a reply can be matched to its pickup request.
        /// </summary>
        [ProtoMember(2)]
        public int           entityId { get; set; }
    }

    [ProtoContract]
    public class SceneRemoveEntityNtf : ProtoBody
    {
        /// <summary>
        /// Removal reuses the full SceneEntityInfo instead of ids alone, and uses the same
        /// empty-list initialization as the spawn notice.
        /// </summary>
        private List<SceneEntityInfo> entities_ = new List<SceneEntityInfo>();
        public SceneRemoveEntityNtf() { }

        [ProtoMember(1)]
        public List<SceneEntityInfo> entities
        {
            get { return entities_; }
            set { entities_ = value; }
        }
    }

    [ProtoContract]
    public class PlayerStarBeachPickReq: ProtoBody
    {
        /// <summary>
        /// Carries no target, unlike PlayerPickItemReq, which names an entityId.
        /// </summary>
        public PlayerStarBeachPickReq() {}
    }

    [ProtoContract]
    public class PlayerStarBeachPickRsp: ProtoBody
    {
        public PlayerStarBeachPickRsp() { }

        [ProtoMember(1)]
        public Error.ErrorID errorCode { get; set; }

        [ProtoMember(2)]
        public string        itemName { get; set; }
    }

    [ProtoContract]
    public class PlayerBarbecueFoodBuyReq: ProtoBody
    {
        public PlayerBarbecueFoodBuyReq() {}

        /// <summary>
        /// 烧烤食物的entryId 
        /// </summary>
        [ProtoMember(1)]
        public int entryId  { get; set; }
    }

    [ProtoContract]
    public class PlayerBarbecueFoodBuyRsp: ProtoBody
    {
        public PlayerBarbecueFoodBuyRsp() {}

        [ProtoMember(1)]
        public Error.ErrorID errorCode { get; set; }

        /// <summary>
        /// Echoes the requested entryId next to errorCode.
        /// </summary>
        [ProtoMember(2)]
        public int           entryId  { get; set; }
    }

    /// <summary>
    /// 广场规定倒计时为0时，服务器通知客户端广场统计赞赏
    /// </summary>
    [ProtoContract]
    public class PartySceneEndTimeChangedNtf: ProtoBody
    {
        public PartySceneEndTimeChangedNtf() {}

        /// <summary>
        /// The name marks this as a countdown value, not an absolute time.
        /// </summary>
        [ProtoMember(1)]
        public int endTimeCountdown { get; set; } 
    }

    /// <summary>
    /// 玩家进入广场时请求人气值榜列表
    /// </summary>
    [ProtoContract]
    public class PartySceneActivityRankListReq: ProtoBody
    {
        public PartySceneActivityRankListReq() {}
    }

    /// <summary>
    /// Not a ProtoBody; it is nested data used as a ranking row, and it reuses PartySceneInfoNtf
    /// for the square's own fields.
    /// </summary>
    [ProtoContract]
    public class PartySceneElem
    {
        public PartySceneElem() {}
        /// <summary>
        /// 广场自身数据
        /// </summary>
        [ProtoMember(1)]
        public PartySceneInfoNtf sceneInfo { get; set; }

        /// <summary>
        /// 广场主人的数据
        /// </summary>
        [ProtoMember(2)]
        public Elem              hostPlayerInfo { get; set; }

        /// <summary>
        /// 广场当前的人气排名值
        /// </summary>
        [ProtoMember(3)]
        public int value { get; set; }
    }

    /// <summary>
    /// 服务器返回广场人气榜列表
    /// </summary>
    [ProtoContract]
    public class PartySceneActivityRankListRsp: ProtoBody
    {
        public PartySceneActivityRankListRsp() {}

        [ProtoMember(1)]
        public Error.ErrorID      errorCode { get; set; }
        
        /// <summary>
        /// 广场榜单
        /// </summary>
        [ProtoMember(2)]
        public List<PartySceneElem> list { get; set; }

        /// <summary>
        /// 玩家自身所处广场的数据
        /// </summary>
        [ProtoMember(3)]
        public PartySceneElem mySceneInfo { get; set; }
    }

    /// <summary>
    /// 服务器通知玩家 各个组件关闭
    /// </summary>
    [ProtoContract]
    public class PartyComponentCloseNtf: ProtoBody
    {
        public PartyComponentCloseNtf() {}

        /// <summary>
        /// Uses the same PartyComponentType as PartyStateNtfBase.Type and the keys of
        /// PartyPlayerStateNtf.states.
        /// </summary>
        [ProtoMember(1)]
        public PartyComponentType comType { get; set; }
    }

    /// <summary>
    /// 服务器通知各个客户端 总的活动值
    /// </summary>
    [ProtoContract]
    public class PartyTotalActivityChangedNtf: ProtoBody
    {
        public PartyTotalActivityChangedNtf() {}

        [ProtoMember(1)]
        public int total { get; set; }
    }

    [ProtoContract]
    public class PartySceneTextNtf : ProtoBody
    {
        public PartySceneTextNtf() {}

        [ProtoMember(1)]
        public string text { get; set; }

        /// <summary>
        /// duration has no unit in its name, unlike the Ms and Sec fields elsewhere in this file.
        /// </summary>
        [ProtoMember(2)]
        public int duration { get; set; }
    }

    /// <summary>
    /// 客户端 加载完场景后，向服务器发起的部分玩家逻辑恢复请求
    /// </summary>
    [ProtoContract]
    public class ClientSceneLoadCompletedReq: ProtoBody
    {
        /// <summary>
        /// Carries no fields; the type alone signals that the client has finished loading.
        /// </summary>
        public ClientSceneLoadCompletedReq() {}
    }

    /// <summary>
    /// 关闭人气榜主题的面板
    /// </summary>
    [ProtoContract]
    public class ThemeListUICloseReq: ProtoBody
    {
        public ThemeListUICloseReq() {}
    }

    /// <summary>
    /// 玩家取消佩戴 广场要求佩戴的装备
    /// </summary>
    [ProtoContract]
    public class PlayerCancelPartyEquipReq: ProtoBody
    {
        public PlayerCancelPartyEquipReq() {}
    }

    /// <summary>
    /// 玩家取消佩戴 广场要求佩戴的装备 回复
    /// </summary>
    [ProtoContract]
    public class PlayerCancelPartyEquipRsp: ProtoBody
    {
        public PlayerCancelPartyEquipRsp() {}

        [ProtoMember(1)]
        public Error.ErrorID errorId { get; set; }
    }

    [ProtoContract]
    public class PartyBuffData
    {
        public PartyBuffData() {}

        [ProtoMember(1)]
        public int Id { get; set; }

        /// <summary>
        /// The unit is not stated, and PartyPlayerUpdateBuffNtf reuses this type to change a single
        /// buff.
        /// </summary>
        [ProtoMember(2)]
        public int Duration { get; set; }
    }

    [ProtoContract]
    public class PartyPlayerAddBuffNtf: ProtoBody
    {
        public PartyPlayerAddBuffNtf() {}

        [ProtoMember(1)]
        public ulong roleId { get; set; }

        /// <summary>
        /// Initialized like the entity lists, so the list is empty rather than null when no buffs
        /// were sent.
        /// </summary>
        private List<PartyBuffData> listBuffs_ = new List<PartyBuffData>();

        [ProtoMember(2)]
        public List<PartyBuffData> listBuffs
        {
            get { return listBuffs_; }
            set { listBuffs_ = value; }
        }
    }

    [ProtoContract]
    public class PartyPlayerRemoveBuffNtf: ProtoBody
    {
        public PartyPlayerRemoveBuffNtf() {}

        [ProtoMember(1)]
        public ulong roleId { get; set; }

        /// <summary>
        /// Removal sends only the Id values of PartyBuffData, not the full records.
        /// </summary>
        private List<int> listBuffIds_ = new List<int>();

        [ProtoMember(2)]
        public List<int> listBuffIds
        {
            get { return listBuffIds_; }
            set { listBuffIds_ = value; }
        }
    }
    [ProtoContract]
    public class PartyPlayerUpdateBuffNtf: ProtoBody
    {
        public PartyPlayerUpdateBuffNtf() {}
        [ProtoMember(1)]
        public ulong roleId { get; set; }

        [ProtoMember(2)]
        public PartyBuffData buff { get; set; }
    }

    /// <summary>
    /// 交易请求
    /// </summary>
    [ProtoContract]
    public class TradeReq: ProtoBody
    {
        public TradeReq() {}
          
        /// <summary>
        /// Public fields serialized by number; orderInfo and scriptName are free strings with no
        /// format enforced here.
        /// </summary>
        [ProtoMember(1)]
        public string orderInfo;

        [ProtoMember(2)]
        public string              scriptName;

        [ProtoMember(3)]
        public bool needTrans;
    }


}

#pragma warning restore 1591
