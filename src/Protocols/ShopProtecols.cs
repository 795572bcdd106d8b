/*
 * Defines shop goods records serialized by protobuf-net. Goods is the base class and holds the id,
 * item id, price, sale and discount windows and purchase limits. Its four subclasses are chosen on
 * the wire by ProtoInclude tags 100 to 400. MomoGoods and QuickGoods each have an OnInit method
 * that turns flat price fields into TimeOrCountData entries. Those entries exist only after OnInit
 * runs, so it must be called once the readonly fields hold their values and before the entries are
 * used.
 */
using System;
using System.Collections.Generic;

namespace Protocols
{
    /// <summary>
    /// 道具基础数据项
    /// </summary>
    [ProtoBuf.ProtoContract]
    [ProtoBuf.ProtoInclude(100, typeof(TestGoods))]
    [ProtoBuf.ProtoInclude(200, typeof(MomoGoods))]
    [ProtoBuf.ProtoInclude(300, typeof(QuickGoods))]
    [ProtoBuf.ProtoInclude(400, typeof(SevenDayCrazyGoods))]
    public class Goods
    {
        [ProtoBuf.ProtoMember(1)]
        public readonly int Id;//商品id,最低级的数据项

        [ProtoBuf.ProtoMember(2)]
        public readonly int ItemId;//物品表中的id

        [ProtoBuf.ProtoMember(3)]
        public readonly bool IsOnSell;//是否上架

        [ProtoBuf.ProtoMember(4)]
        public readonly int NeedVIPLevel;//购买道具需要vip等级

        [ProtoBuf.ProtoMember(5)]
        public readonly int PayType;//支付方式:1代表花枝果支付

        [ProtoBuf.ProtoMember(6)]
        public readonly int Price;//支付单价

        [ProtoBuf.ProtoMember(7)]
        public readonly int UseTimeLimit;//购买道具使用时限

        /// <summary>
        /// All four time fields default to the construction-time DateTime.Now until they are
        /// overwritten.
        /// </summary>
        [ProtoBuf.ProtoMember(8)]
        public readonly DateTime SellBeginTime = DateTime.Now;

        [ProtoBuf.ProtoMember(9)]
        public readonly DateTime SellEndTime =DateTime.Now;

        [ProtoBuf.ProtoMember(10)]
        public readonly DateTime DiscountBeginTime = DateTime.Now;

        [ProtoBuf.ProtoMember(11)]
        public readonly DateTime DiscountEndTime = DateTime.Now;

        /// <summary>
        /// Defaults to 100. QuickGoods.OnInit does not read it and picks between PriceDiscount and
        /// Price instead.
        /// </summary>
        [ProtoBuf.ProtoMember(12)]
        public readonly int Discount = 100;

        [ProtoBuf.ProtoMember(13)]
        public readonly int MaxSellCount;

        [ProtoBuf.ProtoMember(14)]
        public readonly int HotIndex;

        [ProtoBuf.ProtoMember(15)]
        public readonly string Lables = string.Empty;

        [ProtoBuf.ProtoMember(16)]
        public readonly int Index;

        [ProtoBuf.ProtoMember(17)]
        public readonly int Platform;

        [ProtoBuf.ProtoMember(18)]
        public readonly int CanBuyMulti;

        [ProtoBuf.ProtoMember(19)]
        public readonly int NotUseVipDiscount;
    }
    [ProtoBuf.ProtoContract]
    public class TestGoods : Goods
    {
        /// <summary>
        /// Tag 1 does not clash with Goods tag 1, because protobuf-net writes subclass fields in
        /// their own nested message under include tag 100.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]//方便少重复代码
        public readonly int additional;
    }

    [ProtoBuf.ProtoContract]
    public class TimeOrCountData
    {
        [ProtoBuf.ProtoMember(1)]
        public int price;

        [ProtoBuf.ProtoMember(2)]
        public int wishStar;

        [ProtoBuf.ProtoMember(3)]
        public int timeOrCount;
    }

    [ProtoBuf.ProtoContract]
    public class MomoGoods : Goods
    {
        [ProtoBuf.ProtoMember(1)]
        public readonly  string ItemName = string.Empty;

        [ProtoBuf.ProtoMember(2)]
        public readonly int VipGoods;

        /// <summary>
        /// Starts empty. OnInit appends to it rather than replacing it, so each call adds three
        /// more entries.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public List<TimeOrCountData> listTimerOrCountData = new List<TimeOrCountData>();

        [ProtoBuf.ProtoMember(4)]
        public readonly bool IsNoSell;

        [ProtoBuf.ProtoMember(5)]
        public readonly bool IsNew;

        [ProtoBuf.ProtoMember(6)]
        public readonly bool IsCouple;

        [ProtoBuf.ProtoMember(7)]
        public readonly bool IsHot;

        [ProtoBuf.ProtoMember(8)]
        public readonly bool IsWish;

        /// <summary>
        /// None of the nine tier values are protobuf members, so they are not serialized. OnInit
        /// copies them into listTimerOrCountData, which is serialized.
        /// </summary>
        public readonly int Price1 = 0;

        public readonly int WishStar1 = 0;

        public readonly int TimeOrCount1 =0;

        public readonly int Price2 = 0;

        public readonly int WishStar2 = 0;

        public readonly int TimeOrCount2 = 0;

        public readonly int Price3 = 0;

        public readonly int WishStar3 = 0;

        public readonly int TimeOrCount3 = 0;

        /// <summary>
        /// Builds one entry per tier from Price, WishStar and TimeOrCount 1 to 3, in that order,
        /// and appends them. Unset tiers still produce entries: if only tier 1 is set, the list
        /// gains three entries and the last two are all zeros.
        /// </summary>
        public void OnInit()
        {
            TimeOrCountData[] data = new TimeOrCountData[3]{

                new TimeOrCountData{price=Price1,wishStar = WishStar1 ,timeOrCount = TimeOrCount1   },
                new TimeOrCountData{price=Price2,wishStar = WishStar2 ,timeOrCount = TimeOrCount2   },
                new TimeOrCountData{price=Price3,wishStar = WishStar3 ,timeOrCount = TimeOrCount3   },
        };

            foreach (var d in data)
            {
                listTimerOrCountData.Add(d);
            }
        }
    }

    [ProtoBuf.ProtoContract]
    public class QuickGoods : Goods
    {
        [ProtoBuf.ProtoMember(1)]
        public readonly string ItemName = string.Empty;

        [ProtoBuf.ProtoMember(2)]
        public readonly int TimeOrCount;

        [ProtoBuf.ProtoMember(3)]
        public readonly int PriceDiscount;

        /// <summary>
        /// Not a protobuf member. It is filled only by OnInit, which sets price and timeOrCount and
        /// leaves wishStar at 0.
        /// </summary>
        public TimeOrCountData timerOrCountData = new TimeOrCountData();

        public void OnInit()
        {
            // Falls back to the base Price when PriceDiscount is zero or negative. With Price 100,
            // a PriceDiscount of 0 gives 100 and a PriceDiscount of 80 gives 80.
            timerOrCountData.price = PriceDiscount <= 0 ? Price : PriceDiscount; timerOrCountData.timeOrCount = TimeOrCount;
        }
    }
}
