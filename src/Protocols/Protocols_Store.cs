/*
 * Defines protobuf-net messages for incremental goods-list updates and for the manual system. The
 * manual messages cover its main UI, level rewards, point exchange, activation and experience
 * purchase with money, point purchase, exchange quests and point rewards. Most responses return an
 * ErrorID along with current values such as level, experience, points or claimed reward IDs.
 * ExchangeQuestTemplate is a config record embedded in three responses. It gives an exchange
 * quest's music, mode, difficulty, player count, relationship and score thresholds, plus its
 * reward points. Apart from the goods lists, the collections here have no initializers and stay
 * null unless assigned.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;


namespace Protocols
{
    // 获取全部商城列表更新请求
    [ProtoContract]
    public class GetUpdateGoodsListReq : ProtoBody
    {
        /// <summary>
        /// The request holds only this int; a value of 0 cannot be told apart on the wire from an
        /// unset field.
        /// </summary>
        [ProtoMember(1)]
        public int version;                         // 版本号必填

        public GetUpdateGoodsListReq() { }
    }

    // 商城商品上送检查请求回应(返回GetUpdateGoodsListReq消息)
    [ProtoContract]
    public class GetUpdateGoodsListRsp : ProtoBody
    {
        /// <summary>
        /// Up, down and discount goods go in three separate lists, so a receiver knows what to do
        /// with an entry by which list holds it; each list starts empty so it never reads back as
        /// null.
        /// </summary>
        [ProtoMember(1)]
        public List<Goods> listUpGoods = new List<Goods>(); // 需要上架的商品

        [ProtoMember(2)]
        public List<Goods> listDownGoods = new List<Goods>(); // 需要下架的商品

		[ProtoMember(3)]
		public ErrorID error;

		/// <summary>
		/// Returned beside the three lists, in the same int form the request sends.
		/// </summary>
		[ProtoMember(4)]
		public int version;

        [ProtoMember(5)]
        public List<Goods> discountUpdateGoods = new List<Goods>(); // 优惠活动需要更新的商品

        public GetUpdateGoodsListRsp() { }
    }

    // 打开手册主界面请求
    [ProtoContract]
    public class ManualOpenMainUIReq : ProtoBody
    {
        /// <summary>
        /// The request's only field, so false and unset are the same value to a reader.
        /// </summary>
        [ProtoMember(1)]
        public bool isOpen;

        public ManualOpenMainUIReq() { }
    }

    //receive response of OpenManualUI message 
    [ProtoContract]
    public class ManualOpenMainUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int manualLevel;

        [ProtoMember(2)]
        public int manualCurExp;

        /// <summary>
        /// A single int, not a collection.
        /// </summary>
        [ProtoMember(3)]
        public int cur_quest_list;

        [ProtoMember(4)]
        public List<int> getRewardLevelList;

        /// <summary>
        /// All three dictionaries are keyed by int and lack initializers, so each can be null on a
        /// received or new instance.
        /// </summary>
        [ProtoMember(5)]
        public Dictionary<int, int> totalSendLimitLevelRewardNum; //客服统计第几级结婚令已经发,距离client发送多少张

        [ProtoMember(6)]
        public Dictionary<int, DateTime> nextSendRewardTime;    //客服统计第几级结婚令，下一次可发送奖励的时间(时间差告诉client)

        [ProtoMember(7)]
        public Dictionary<int, int> alreadySendLimitLevelRewardNum; //已经发送过的结婚令的数量

        /// <summary>
        /// A plain bool, so false also covers a value that was never set.
        /// </summary>
        [ProtoMember(8)]
        public bool is_honour;

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(9)]
        public ManualTipsInfo tipsInfo;

        public ManualOpenMainUIRsp() { }
    }

    [ProtoContract]
    public class GetManualLevelRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int manualLevel;

        public GetManualLevelRewardReq() { }
    }

    [ProtoContract]
    public class GetManualLevelRewardRsp : ProtoBody
    {
        /// <summary>
        /// Returns an int level rather than embedding GetManualLevelRewardReq.
        /// </summary>
        [ProtoMember(1)]
        public int level;

        [ProtoMember(2)]
        public ErrorID error_code;

        [ProtoMember(3)]
        public List<int> getRewardLevelList;

        /// <summary>
        /// The same three dictionaries appear in ManualOpenMainUIRsp under tags 5 to 7; here they
        /// use 4 to 6, which works because tags are numbered separately for each message.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<int, int> totalSendLimitLevelRewardNum; //客服统计第几级结婚令已经发

        [ProtoMember(5)]
        public Dictionary<int, DateTime> nextSendRewardTime;    //客服统计第几级结婚令，下一次可发送奖励的时间

        [ProtoMember(6)]
        public Dictionary<int, int> alreadySendLimitLevelRewardNum; //已经发送过的结婚令的数量

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(7)]
        public ManualTipsInfo tipsInfo;

        public GetManualLevelRewardRsp() { }
    }

    /// <summary>
    /// 积分商店兑换
    /// </summary>
    [ProtoContract]
    public class ManualExchangeReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        public ManualExchangeReq() { }
    }

    /// <summary>
    /// 积分商店兑换
    /// </summary>
    [ProtoContract]
    public class ManualExchangeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        [ProtoMember(2)]
        public int curPoints;

        /// <summary>
        /// Keyed by int with int values; OpenManualExchangeUIRsp returns a dictionary of the same
        /// name and shape.
        /// </summary>
        [ProtoMember(3)]
        public Dictionary<int, int> ExchangeTimesDict;

        [ProtoMember(4)]
        public ErrorID error_code;

        public ManualExchangeRsp() { }
    }

    [ProtoContract]
    public class OpenManualExchangeUIReq : ProtoBody
    {
        public OpenManualExchangeUIReq() { }
    }

    [ProtoContract]
    public class OpenManualExchangeUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Dictionary<int, int> ExchangeTimesDict;

        [ProtoMember(2)]
        public int curPoints;

        [ProtoMember(3)]
        public int curExchangeQuestId;

        /// <summary>
        /// An EExchangeQuestState value, also returned in GetExchangeQuestRewardRsp and
        /// OpenPointsRewardUIRsp.
        /// </summary>
        [ProtoMember(4)]
        public EExchangeQuestState curExchangeQuestState;

        [ProtoMember(5)]
        public ErrorID error_code;

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(6)]
        public ManualTipsInfo tipsInfo;

        /// <summary>
        /// The template object is nested in full, so every one of its twelve fields is serialized
        /// inside this response.
        /// </summary>
        [ProtoMember(7)]
        public ExchangeQuestTemplate template;

        [ProtoMember(8)]
        public bool exchangeQuestComplated;
    }

    //手册货币激活
    [ProtoContract]
    public class ActivatedManualByMoneyReq : ProtoBody
    {
        public ActivatedManualByMoneyReq() { }
    }

    //手册货币激活
    [ProtoContract]
    public class ActivatedManualByMoneyRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error_code;

        /// <summary>
        /// Returned along with is_honour and tipsInfo in one reply.
        /// </summary>
        [ProtoMember(2)]
        public int curLevel;

        [ProtoMember(3)]
        public bool is_honour;

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(4)]
        public ManualTipsInfo tipsInfo;

        public ActivatedManualByMoneyRsp() { }
    }

    //手册货币增加经验
    [ProtoContract]
    public class AddManualExpByMoneyReq : ProtoBody
    {
        //一次增加多少等级
        [ProtoMember(1)]
        public int num;

        public AddManualExpByMoneyReq() { }
    }

    //手册货币增加经验
    [ProtoContract]
    public class AddManualExpByMoneyRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error_code;

        /// <summary>
        /// Level and experience both come back, so the caller gets the new values from this reply.
        /// </summary>
        [ProtoMember(2)]
        public int cur_level;

        [ProtoMember(3)]
        public int cur_exp;

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(4)]
        public ManualTipsInfo tipsInfo;

        public AddManualExpByMoneyRsp() { }
    }

    //购买积分
    [ProtoContract]
    public class BuyManualPointsReq : ProtoBody
    {
        //一次购买多少
        [ProtoMember(1)]
        public int num;

        public BuyManualPointsReq() { }
    }

    //购买积分
    [ProtoContract]
    public class BuyManualPointsRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ErrorID error_code;

        [ProtoMember(2)]
        public int cur_points;

        /// <summary>
        /// The count of points already bought; OpenPointsRewardUIRsp carries a similar figure named
        /// alreadyBuyPointsNum.
        /// </summary>
        [ProtoMember(3)]
        public int areadyBuyPoints;

        public BuyManualPointsRsp() { }
    }

    [ProtoContract]
    public class GetExchangeQuestRewardReq : ProtoBody
    {
        /// <summary>
        /// Has no members, so the message type alone carries the request.
        /// </summary>
        public GetExchangeQuestRewardReq() { }
    }

    //配表用结构体
    [ProtoContract]
    public class ExchangeQuestTemplate
    {
        /// <summary>
        /// Every field is an int except Description, which is a string and null when unset.
        /// </summary>
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public int MusicId;

        [ProtoMember(3)]
        public int Mode;

        [ProtoMember(4)]
        public int Difficulty;

        [ProtoMember(5)]
        public int PlayerNum;

        [ProtoMember(6)]
        public int Relationship;

        [ProtoMember(7)]
        public int ComboNum;

        [ProtoMember(8)]
        public int PerfectNum;

        [ProtoMember(9)]
        public int ContinuePerfectNum;

        [ProtoMember(10)]
        public int Score;

        [ProtoMember(11)]
        public string Description;

        [ProtoMember(12)]
        public int RewardPoints;
    }

    //领取兑换任务奖励回应
    [ProtoContract]
    public class GetExchangeQuestRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int curExchangeQuestId;

        [ProtoMember(2)]
        public EExchangeQuestState curExchangeQuestState;

        /// <summary>
        /// Carries the points added and the resulting total as separate ints, both set by the
        /// sender.
        /// </summary>
        [ProtoMember(3)]
        public int add_points;

        [ProtoMember(4)]
        public int cur_points;

        [ProtoMember(5)]
        public ErrorID error_code;

        [ProtoMember(6)]
        public ExchangeQuestTemplate template;

        [ProtoMember(7)]
        public bool exchangeQuestComplated;

        //【金钻力捧】客户端及服务端需求
        [ProtoMember(8)]
        public ManualTipsInfo tipsInfo;
    }

    //请求积分领取奖励界面
    [ProtoContract]
    public class OpenPointsRewardUIReq : ProtoBody
    {
        public OpenPointsRewardUIReq() { }
    }

    //服务端返回积分领取奖励界面数据
    [ProtoContract]
    public class OpenPointsRewardUIRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int curExchangeQuestId;

        [ProtoMember(2)]
        public EExchangeQuestState curExchangeQuestState;

        /// <summary>
        /// A List&lt;int&gt;, so nothing here stops the same ID from appearing twice.
        /// </summary>
        [ProtoMember(3)]
        public List<int> alreadyGetRewardIdSet;

        [ProtoMember(4)]
        public int cur_points;

        [ProtoMember(5)]
        public ErrorID error_code;

        [ProtoMember(6)]
        public ExchangeQuestTemplate template;

        [ProtoMember(7)]
        public bool exchangeQuestComplated;

        /// <summary>
        /// Reports the same kind of count as areadyBuyPoints in BuyManualPointsRsp, under a
        /// different name and tag.
        /// </summary>
        [ProtoMember(8)]
        public int alreadyBuyPointsNum;
    }

    //领取积分奖励
    [ProtoContract]
    public class GetPointsRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;

        public GetPointsRewardReq() { }
    }

    //领取积分奖励回应
    [ProtoContract]
    public class GetPointsRewardRsp : ProtoBody
    {
        /// <summary>
        /// Returns the updated claimed-ID list with cur_level and cur_exp, but no points total.
        /// </summary>
        [ProtoMember(1)]
        public List<int> alreadyGetRewardIdSet;

        [ProtoMember(2)]
        public ErrorID error_code;

        [ProtoMember(3)]
        public int cur_level;

        [ProtoMember(4)]
        public int cur_exp;
    }
}
