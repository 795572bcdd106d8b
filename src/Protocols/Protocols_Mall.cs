/*
 * Defines the protobuf-net message contracts for the mall. These cover static goods records, list,
 * query and sale-state requests, and the buy, quick-buy, seven-day, give, system-give and ask-for
 * exchanges. They also cover mall open and close, money-change requests and the clothing
 * recommendation list. Most responses embed the request object they answer next to an ErrorID, so
 * a reply can be tied back to what was sent without a separate correlation field. Only members
 * marked ProtoMember go on the wire, identified by tag number rather than name or declaration
 * order, so tags must stay the same on both peers. SevenDayCrazyGoods is the one type here whose
 * local state must be built by calling OnInit after its fields are filled.
 */
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    /// <summary>
    /// Inherits Goods, so Id and Price come from the base type; this class adds three serialized
    /// config fields and one local-only field derived from them.
    /// </summary>
    [ProtoContract]
    public class SevenDayCrazyGoods : Goods, StaticData.ActivityStaticDataObj
    {
        /// <summary>
        /// Readonly, so nothing in this class changes it; the empty-string initializer keeps it
        /// non-null on an instance where no value was ever set.
        /// </summary>
        [ProtoMember(1)]
        public readonly string ItemName = string.Empty;   //商品名字

        [ProtoMember(2)]
        public readonly int TimeOrCount;     //时间或者份数

        /// <summary>
        /// A value of zero or below counts as no discount, and OnInit then falls back to the
        /// inherited Price.
        /// </summary>
        [ProtoMember(3)]
        public readonly int PriceDiscount;   //打折价格

        /// <summary>
        /// Has no ProtoMember, so it is never serialized; it holds only what OnInit computes and
        /// keeps TimeOrCountData defaults until OnInit runs.
        /// </summary>
        public TimeOrCountData timerOrCountData = new TimeOrCountData();
        public SevenDayCrazyGoods() { }

        // 添加子类需要重写
        public void OnInit()
        {
            // Example: Price 100 with PriceDiscount 0 or -5 gives price 100; Price 100 with
            // PriceDiscount 80 gives 80.
            timerOrCountData.price = PriceDiscount <= 0 ? Price : PriceDiscount;
            timerOrCountData.timeOrCount = TimeOrCount;
        }

        // 添加子类需要重写 (获取配置表的ID)
        public int GetConfID()
        {
            // Returns the inherited Goods Id unchanged, so the config ID and the goods ID are
            // always the same value.
            return Id;
        }
    }
    // 服装推荐static data
    [ProtoContract]
    public class RecommendClothStaticData
    {
        /// <summary>
        /// All fields are readonly with no initializers, so a locally constructed instance keeps
        /// defaults: 0 for Id and Sex, null rather than empty for Name and ItemList.
        /// </summary>
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Sex;

        [ProtoMember(3)]
        public readonly string Name;

        /// <summary>
        /// A single string on the wire; any list structure inside it is not parsed by this type.
        /// </summary>
        [ProtoMember(4)]
        public readonly string ItemList;

        public RecommendClothStaticData() { }
    }

    // 服装信息
    [ProtoContract]
    public class GoodsItem
    {
        /// <summary>
        /// Wraps a whole Goods object plus per-entry counters, so serializing one GoodsItem also
        /// serializes its nested Goods.
        /// </summary>
        [ProtoMember(1)]
        public Goods goods;

        [ProtoMember(2)]
        public int index;

        [ProtoMember(3)]
        public int count;

        [ProtoMember(4)]
        public int time;

        [ProtoMember(5)]
        public int try_buy_count;

        public GoodsItem() { }
    }

    // 购买商品列表
    [ProtoContract]
    public class BuyGoodsItem
    {
        /// <summary>
        /// Used as one element of PlayerBuyMerchandiseReq.items, letting one request carry several
        /// id, index and count entries.
        /// </summary>
        [ProtoMember(1)]
        public int id;

        [ProtoMember(2)]
        public int index;

        [ProtoMember(3)]
        public int count;

        public BuyGoodsItem() { }
    }

    // 获取商品列表
    [ProtoContract]
    public class GoodsListReq : ProtoBody
    {
        [ProtoMember(1)]
        public string lable;

        [ProtoMember(2)]
        public int page;

        public GoodsListReq() { }
    }

    // 返回商品列表
    [ProtoContract]
    public class GoodsListRsp : ProtoBody
    {
        /// <summary>
        /// Echoes the GoodsListReq so the receiver can see which lable and page this list answers.
        /// </summary>
        [ProtoMember(1)]
        public GoodsListReq req;

        /// <summary>
        /// Starts as an empty list, so a response with no goods reads back as empty rather than
        /// null; received items are added into this list.
        /// </summary>
        [ProtoMember(2)]
        public List<Goods> listGoods = new List<Goods>();

        [ProtoMember(3)]
        public ErrorID error;

        /// <summary>
        /// A separate wire field, not computed from listGoods.Count here, so the two values are set
        /// independently.
        /// </summary>
        [ProtoMember(4)]
        public int count;

        public GoodsListRsp() { }
    }

    /// <summary>
    /// Has no members, so its body is empty and the message type alone carries the request;
    /// OpenMallReq, CloseMallReq and GetRecommendClothListReq are shaped the same way.
    /// </summary>
    [ProtoContract]
    public class GetAllGoodsListReq : ProtoBody
    {
        public GetAllGoodsListReq() { }
    }

    // 返回商品列表
    [ProtoContract]
    public class GetAllGoodsListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public List<Goods> listGoods = new List<Goods>();

        [ProtoMember(2)]
        public ErrorID error;

        /// <summary>
        /// The same kind of int version field is used by GetUpdateGoodsListReq and
        /// GetUpdateGoodsListRsp.
        /// </summary>
        [ProtoMember(3)]
        public int version;

        public GetAllGoodsListRsp() { }
    }

    // 查询商品信息
    [ProtoContract]
    public class QueryGoodsReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        public QueryGoodsReq() { }
    }

    // 返回查询商品信息
    [ProtoContract]
    public class QueryGoodsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error;

        /// <summary>
        /// Unlike most responses here, this one does not embed its request, so the queried id is
        /// available only through goods, which stays null if never assigned.
        /// </summary>
        [ProtoMember(2)]
        public Goods goods;

        public QueryGoodsRsp() { }
    }

    // 申请上架
    [ProtoContract]
    public class PutOnSaleReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        public PutOnSaleReq() { }
    }

    // 返回上架
    [ProtoContract]
    public class PutOnSaleRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PutOnSaleReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public PutOnSaleRsp() { }
    }

    // 申请下架
    [ProtoContract]    
    public class PullOffSaleReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        public PullOffSaleReq() { }
    }

    // 返回下架
    [ProtoContract]
    public class PullOffSaleRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PullOffSaleReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public PullOffSaleRsp() { }
    }

    // 购买商品
    [ProtoContract]
    public class BuyGoodsReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        [ProtoMember(2)]
        public int index;

        /// <summary>
        /// Carries explicit buyer and target role IDs, unlike PlayerBuyGoodsReq, which has only id
        /// and index.
        /// </summary>
        [ProtoMember(3)]
        public ulong buyerRoleID;

        [ProtoMember(4)]
        public ulong targetRoleID;

        /// <summary>
        /// Defaults to EMallAction.Buy on instances built in code, so a sender must set it
        /// explicitly for any other action.
        /// </summary>
        [ProtoMember(5)]
        public EMallAction action = EMallAction.Buy;

        public BuyGoodsReq() { }
    }

    // 快速购买商品
    [ProtoContract]
    public class PlayerQuickBuyGoodsReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        public PlayerQuickBuyGoodsReq() { }
    }

    // 快速购买商品返回
    [ProtoContract]
    public class PlayerQuickBuyGoodsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerQuickBuyGoodsReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public PlayerQuickBuyGoodsRsp() { }
    }

	// 七日狂欢购买商品
	[ProtoContract]
	public class PlayerSevenDayCrazyBuyGoodsReq : ProtoBody
	{
		[ProtoMember(1)]
		public int id;

		public PlayerSevenDayCrazyBuyGoodsReq() { }
	}

	// 七日狂欢购买商品返回
	[ProtoContract]
	public class PlayerSevenDayCrazyBuyGoodsRsp : ProtoBody
	{
		[ProtoMember(1)]
		public PlayerSevenDayCrazyBuyGoodsReq req;

		[ProtoMember(2)]
		public ErrorID error;

		public PlayerSevenDayCrazyBuyGoodsRsp() { }
	}

	// 玩家购买商品 包括钻石不足、结婚令、金卡、金票、钱、体力自动兑换等检测
	[ProtoContract]
	public class PlayerBuyGoodsReq : ProtoBody
	{
		[ProtoMember(1)]
		public int id;

		[ProtoMember(2)]
		public int index;		// 购买数量

		public PlayerBuyGoodsReq() { }
	}

	// 玩家购买商品返回
	[ProtoContract]
	public class PlayerBuyGoodsRsp : ProtoBody
	{
		[ProtoMember(1)]
		public PlayerBuyGoodsReq req;

		[ProtoMember(2)]
		public ErrorID error;

		public PlayerBuyGoodsRsp() { }
	}

    [ProtoContract]
    public class PlayerBuyMerchandiseReq : ProtoBody
    {
        /// <summary>
        /// Has no initializer, so it is null on a new instance and can be null on a received one;
        /// readers must check before iterating.
        /// </summary>
        [ProtoMember(1)]
        public List<BuyGoodsItem> items;

        public PlayerBuyMerchandiseReq() { }
    }

    [ProtoContract]
    public class PlayerBuyMerchandiseRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerBuyMerchandiseReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public PlayerBuyMerchandiseRsp() { }
    }
    /// <summary>
    /// 赠送商品
    /// </summary>
    [ProtoContract]
    public class PlayerGiveGoodsReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        [ProtoMember(2)]
        public int index;		// 购买数量

        /// <summary>
        /// Both role IDs travel with the request; SystemGiveGoodsReq below has only targetRoleID
        /// and no buyer field.
        /// </summary>
        [ProtoMember(3)]
        public ulong buyerRoleID;

        [ProtoMember(4)]
        public ulong targetRoleID;

        public PlayerGiveGoodsReq() { }
    }

    // 赠送返回
    [ProtoContract]
    public class PlayerGiveGoodsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerGiveGoodsReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public PlayerGiveGoodsRsp() { }
    }

    [ProtoContract]
    public class SystemGiveGoodsReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        [ProtoMember(2)]
        public int index;		// 购买数量

        [ProtoMember(3)]
        public ulong targetRoleID;


        public SystemGiveGoodsReq() { }
    }

    [ProtoContract]
    public class SystemGiveGoodsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public SystemGiveGoodsReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public SystemGiveGoodsRsp() { }
    }

    // 索要商品
    [ProtoContract]
    public class PlayerAskForGoodsReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        [ProtoMember(2)]
        public int index;

        /// <summary>
        /// The same PlayerAskForGoodsReq is embedded in both PlayerAnswerAskForGoodsRsp and
        /// PlayerAskForGoodsRsp, and only the latter adds an ErrorID.
        /// </summary>
        [ProtoMember(3)]
        public ulong askerRoleID;

        [ProtoMember(4)]
        public ulong targetRoleID;

        public PlayerAskForGoodsReq() { }
    }

    // 回应索要
    [ProtoContract]
    public class PlayerAnswerAskForGoodsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerAskForGoodsReq req;

        [ProtoMember(2)]
        public bool agree;

        public PlayerAnswerAskForGoodsRsp() { }
    }

    // 索要返回
    [ProtoContract]
    public class PlayerAskForGoodsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public PlayerAskForGoodsReq req;

        [ProtoMember(2)]
        public bool agree;

        [ProtoMember(3)]
        public ErrorID error;

        public PlayerAskForGoodsRsp() { }
    }

    // 打开商城
    [ProtoContract]
    public class OpenMallReq : ProtoBody
    {
        public OpenMallReq() { }
    }

    // 打开商城回应
    [ProtoContract]
    public class OpenMallRsp : ProtoBody
    {
        [ProtoMember(1)]
        public OpenMallReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public OpenMallRsp() { }
    }

    // 关闭商城
    [ProtoContract]
    public class CloseMallReq : ProtoBody
    {
        public CloseMallReq() { }
    }

    // 关闭商城回应
    [ProtoContract]
    public class CloseMallRsp : ProtoBody
    {
        [ProtoMember(1)]
        public CloseMallReq req;

        [ProtoMember(2)]
        public ErrorID error;

        public CloseMallRsp() { }
    }

    // 财产变动的玩法类型信息
    [ProtoContract]
    public class MoneyChangeInfo : ProtoBody
    {
        // 财产变动类型
        [ProtoMember(1)]
        public int moneyType;

        // 消费方式
        [ProtoMember(2)]
        public int payType;

        // 变动值(为0的话表示这个参数无效)
        [ProtoMember(3)]
        public long moneyValue;

        // 变动后的值
        [ProtoMember(4)]
        public long moneyValueNow;
    }

    // 处理财产变动
    [ProtoContract]
    public class ChangeMoneyReq : ProtoBody
    {
        // 角色ID
        [ProtoMember(1)]
        public ulong RoleId;

        // 钱变动原因
        [ProtoMember(2)]
        public string moneyTag;

        // 记录日志
        [ProtoMember(3, DynamicType = true)]
        public ProtoBody log;

        // 额外信息，MC专用字段
        [ProtoMember(4)]
        public string extra;

        // 额外信息集合（为了兼容将财产变动类型及消费方式拆分出来）
        [ProtoMember(5)]
        public List<MoneyChangeInfo> listMoneyChangeInfo = new List<MoneyChangeInfo>();
    }

    // 处理财产变动回复
    [ProtoContract]
    public class ChangeMoneyRsp : ProtoBody
    {
        /// <summary>
        /// Holds the request that Check compares against.
        /// </summary>
        [ProtoMember(1)]
        public ChangeMoneyReq req;

        // 错误码
        [ProtoMember(2)]
        public ErrorID error;

        // 检查是否与请求对应
        public bool Check(ChangeMoneyReq req)
        {
            // Matches only on RoleId and moneyTag; log, extra and listMoneyChangeInfo are not
            // compared, so two pending requests for the same role and tag cannot be told apart.
            // String == compares by value, case-sensitively.
            return this.req.RoleId == req.RoleId
                && this.req.moneyTag == req.moneyTag;
        }
    }

    // 回应物品到达邮箱
    [ProtoContract]
    public class MallItemObtainRsp : ProtoBody
    {
        /// <summary>
        /// Embeds an ItemAddReq rather than a mall request, and names its error field errCode
        /// instead of error.
        /// </summary>
        [ProtoMember(1)]
        public ItemAddReq req;

        [ProtoMember(2)]
        public ErrorID errCode;
    }

    // 商城额外扣除比例提示
    // 【G40员工版】商城增加配置，扣除玩家房间内挂单物品返还的一定比例的莱因资产
    [ProtoContract]
    public class ChangeMallExtraNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int extraType;

        [ProtoMember(2)]
        public bool isOpen;

        /// <summary>
        /// Sent as a 32-bit float, so a ratio such as 0.1 travels in single precision and may not
        /// be exact.
        /// </summary>
        [ProtoMember(3)]
        public float extra;

        [ProtoMember(4)]
        public ulong targetId;
    }

    // 获取服装推荐列表
    [ProtoContract]
    public class GetRecommendClothListReq : ProtoBody
    {
        public GetRecommendClothListReq() { }
    }

    // 返回服装推荐列表
    [ProtoContract]
    public class GetRecommendClothListRsp : ProtoBody
    {
        /// <summary>
        /// Holds RecommendClothStaticData records rather than Goods; it starts empty, so an empty
        /// reply reads back as an empty list.
        /// </summary>
        [ProtoMember(1)]
        public List<RecommendClothStaticData> listRandomGoods = new List<RecommendClothStaticData>();

        [ProtoMember(2)]
        public ErrorID error;

        public GetRecommendClothListRsp() { }
    }
}
