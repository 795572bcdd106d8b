/*
 * Defines protobuf-net messages for the wish feature: adding, removing and fetching wishes,
 * spending wish stars on a wish, reading star records and rankings, and claiming a wish's item.
 * WishItem, WishStarRecord and WishStarRanking are plain contracts, not ProtoBody, and travel only
 * inside other messages. The three query requests take a targetId where 0 means the requester, and
 * their responses return targetId so the receiver knows whose data arrived. Each response that has
 * an errorCode also carries the wish, wish id or star count it concerns.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    /// <summary>
    /// 上传心愿.type=2201
    /// </summary>
    [ProtoContract]
    public class PlayerAddWishReq : ProtoBody
    {
        /// <summary>
        /// goodsId and index together pick a goods entry and its slot, and the reply returns the
        /// resulting WishItem.
        /// </summary>
        [ProtoMember(1)]
        public int goodsId;                     // 商品ID

        [ProtoMember(2)]
        public int index;                       // 商品位置
    }
    
    /// <summary>
    /// 上传心愿结果.type=2203
    /// </summary>
    [ProtoContract]
    public class PlayerAddWishRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;        // 错误码

        /// <summary>
        /// item is a nested message, and when it is null nothing is written for it.
        /// </summary>
        [ProtoMember(2)]
        public WishItem item;                   // 心愿
    }


    /// <summary>
    /// 删除心愿.type=2205
    /// </summary>
    [ProtoContract]
    public class PlayerRemoveWishReq : ProtoBody
    {
        [ProtoMember(1)]
        public int wishId;                      // 心愿ID
    }

    /// <summary>
    /// 删除心愿.type=2207
    /// </summary>
    [ProtoContract]
    public class PlayerRemoveWishRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;        // 错误码
        
        [ProtoMember(2)]
        public int wishId;                      // 心愿ID
    }


    /// <summary>
    /// 获取当前心愿.type=2209
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishReq : ProtoBody
    {
        /// <summary>
        /// Under protobuf-net's default a zero targetId is not written, so querying oneself sends
        /// an empty body.
        /// </summary>
        [ProtoMember(1)]
        public UInt64 targetId;                     // 目标玩家ID(0表示查询自己)
    }

    /// <summary>
    /// 获取当前心愿.type=2211
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishRsp : ProtoBody
    {
        /// <summary>
        /// A dictionary travels as repeated key/value entries; with no wishes it is not written and
        /// decodes as null rather than empty, as do the two uninitialized lists below.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, WishItem> wishMap;               // 当前心愿(商品位置，商品ID)

        [ProtoMember(2)]
        public List<WishStarRecord> wishStarRecordList;         // 自己的点亮心愿记录

        [ProtoMember(3)]
        public List<WishStarRanking> wishStarRankingList;       // 排行榜

        [ProtoMember(4)]
        public UInt64 targetId;                                 // 目标玩家ID
    }


    [ProtoContract]    
    public class WishItem
    {
        [ProtoMember(1)]
        public int wishId;              // 心愿ID

        [ProtoMember(2)]
        public int itemId;              // 道具ID

        [ProtoMember(3)]
        public int count;               // 道具数量

        [ProtoMember(4)]
        public int duration;            // 道具时效(单位：小时)

        /// <summary>
        /// wishStar and needWishStar are the current and required points; with 30 and 50, 20 more
        /// are needed.
        /// </summary>
        [ProtoMember(5)]
        public int wishStar;            // 心愿明星点数

        [ProtoMember(6)]
        public int needWishStar;        // 需求心愿明星点数

        /// <summary>
        /// startTime and completeTime are DateTime fields handled by protobuf-net's own DateTime
        /// encoding.
        /// </summary>
        [ProtoMember(7)]
        public DateTime startTime;      // 上传时间

        [ProtoMember(8)]
        public DateTime completeTime;   // 完成时间

        [ProtoMember(9)]
        public UInt64 completeRoleId;   // 完成角色ID
    }


    /// <summary>
    /// 玩家获得心愿通知.type=2213
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishNtf : ProtoBody
    {
        [ProtoMember(1)]
        public int wishId;              // 心愿ID
    }


    /// <summary>
    /// 玩家更新心愿值通知.type=2215
    /// </summary>
    [ProtoContract]
    public class PlayerUpdateWishStarNtf : ProtoBody
    {
        /// <summary>
        /// Carries only the new star count for one wish, matching WishItem.wishStar for the wish
        /// with this wishId.
        /// </summary>
        [ProtoMember(1)]
        public int wishId;              // 心愿ID

        [ProtoMember(2)]
        public int wishStar;            // 心愿明星点数
    }


    /// <summary>
    /// 获取心愿明星点列表.type=2217
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishStarRecordReq : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 targetId;                     // 目标玩家ID(0表示查询自己)
    }

    /// <summary>
    /// 获取心愿明星点列表.type=2219
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishStarRecordRsp : ProtoBody
    {
        [ProtoMember(1)]
        public List<WishStarRecord> wishStarRecordList;           // 心愿点亮明星历史记录

        [ProtoMember(2)]
        public UInt64 targetId;                                         // 目标玩家ID(0表示查询自己)
    }

    [ProtoContract]
    public class WishStarRecord
    {
        [ProtoMember(1)]
        public int itemId;          // 道具ID

        [ProtoMember(2)]
        public int count;           // 道具数量

        [ProtoMember(3)]
        public int duration;        // 道具时效(单位：小时)

        [ProtoMember(4)]
        public int wishStar;        // 心愿明星点数

        [ProtoMember(5)]
        public bool isGetWish;      // 是否得到心愿

        /// <summary>
        /// PlayerBaseInfo is shared with WishStarRanking, so records and rankings describe players
        /// in the same way.
        /// </summary>
        [ProtoMember(6)]
        public PlayerBaseInfo playerInfo;   // 点亮玩家
    }


    /// <summary>
    /// 获取心愿明星排行榜.type=2221
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishStarRankingListReq : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 targetId;                     // 目标玩家ID(0表示查询自己)
    }

    /// <summary>
    /// 获取心愿明星排行榜.type=2223
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishStarRankingListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public List<WishStarRanking> wishStarRankingList;   // 排行榜

        [ProtoMember(2)]
        public UInt64 targetId;                             // 目标玩家ID(0表示查询自己)
    }

    [ProtoContract]
    public class WishStarRanking
    {
        /// <summary>
        /// Entries hold no rank number, only stars and a player, so their place in
        /// wishStarRankingList is the only ordering the message carries.
        /// </summary>
        [ProtoMember(1)]
        public int wishStar;                // 心愿明星点数

        [ProtoMember(2)]
        public PlayerBaseInfo playerInfo;   // 点亮玩家
    }


    /// <summary>
    /// 点亮心愿.type=2225
    /// </summary>
    [ProtoContract]
    public class PlayerUseWishStarReq : ProtoBody
    {
        /// <summary>
        /// Unlike the query requests, this request gets a reply that does not echo targetId or
        /// wishId, only errorCode and wishStar.
        /// </summary>
        [ProtoMember(1)]
        public UInt64 targetId;    //目标玩家ID（0 表示查询自己）

        [ProtoMember(2)]
        public int wishId;          // 心愿ID

        [ProtoMember(3)]
        public int wishStar;        // 心愿明星点数
    }

    /// <summary>
    /// 点亮心愿结果.type=2227
    /// </summary>
    [ProtoContract]
    public class PlayerUseWishStarRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;        // 错误码

        [ProtoMember(2)]
        public int wishStar;                    // 心愿明星点数
    }


    /// <summary>
    /// 获取心愿道具.type=2229
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishItemReq : ProtoBody
    {
        /// <summary>
        /// Claiming an item needs only the wish id, and the response returns it with errorCode.
        /// </summary>
        [ProtoMember(1)]
        public int wishId;              // 心愿ID
    }

    /// <summary>
    /// 获取心愿道具结果.type=2231
    /// </summary>
    [ProtoContract]
    public class PlayerGetWishItemRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;        // 错误码

        [ProtoMember(2)]
        public int wishId;              // 心愿ID
    }
}
