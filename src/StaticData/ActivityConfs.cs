/*
 * Declares the read-only static-data records for activities and related tables. Each is a
 * protobuf-net contract whose fields are filled when the data is deserialized. Most records derive
 * from ActivityStaticDataObj and expose their key through GetConfID: usually Id, but ActivityType,
 * Rank, TargetId or CardId for some tables. Only ActivityStaticData has behaviour. It parses its
 * time strings on request and, for weekly activities, caches times that ReCalcActivityTime can
 * move onto given days. Other records keep their times as strings, except CompensateConf, which
 * stores DateTime members.
 */
using System;
using System.Xml.Serialization;
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
    /// <summary>
    /// The ProtoMember numbers are the wire tags and do not follow declaration order. Changing a
    /// number breaks reading data that has already been serialized.
    /// </summary>
    [ProtoContract]
    public class MedalConf
    {
        /// <summary>
        /// protobuf-net fills these readonly fields during deserialization. Defaults such as
        /// string.Empty apply only when a tag is absent from the data.
        /// </summary>
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(5)]
        public readonly int Type;
        [ProtoMember(6)]
        public readonly int subclass;
        [ProtoMember(2)]
        public readonly string Name = string.Empty;
        [ProtoMember(3)]
        public readonly string Desc = string.Empty;
        /// <summary>
        /// Icon has no initializer, so unlike Name, Desc and IconPath it is null when tag 7 is
        /// absent.
        /// </summary>
        [ProtoMember(7)]
        public readonly string Icon;
        [ProtoMember(4)]
        public readonly string IconPath = string.Empty;

    }

    /// <summary>
    /// Activity schedule record keyed by ActivityId. The begin, end and UI-show times are stored as
    /// strings and parsed on demand.
    /// </summary>
    [ProtoContract]
    public class ActivityStaticData : ActivityStaticDataObj
    {
        /// <summary>
        /// GetConfID returns ActivityId, which makes it this record's key.
        /// </summary>
        [ProtoMember(1)]
        public readonly int ActivityId;
        [ProtoMember(2)]
        public readonly string ActivityName;
        /// <summary>
        /// The getters parse BeginTime and EndTime with DateTime.Parse. Once ReCalcActivityTime has
        /// run on a weekly activity, only their time of day still matters.
        /// </summary>
        [ProtoMember(3)]
        public readonly string BeginTime;
        [ProtoMember(4)]
        public readonly string EndTime;
        /// <summary>
        /// The UI-show pair forms a window separate from BeginTime and EndTime. It is parsed,
        /// cached and recalculated the same way, but CheckActivate ignores it.
        /// </summary>
        [ProtoMember(5)]
        public readonly string UIShowBeginTime;
        [ProtoMember(6)]
        public readonly string UIShowEndTime;
        [ProtoMember(7)]
        public readonly string RewardItem;
        [ProtoMember(8)]
        public readonly string MailTitle;
        [ProtoMember(9)]
        public readonly string MailContent;
        [ProtoMember(10)]
        public readonly int ActivityType;
        [ProtoMember(11)]
        public readonly string Category;
        [ProtoMember(12)]
        public readonly string BigIcon;
        [ProtoMember(13)]
        public readonly string SmallIcon;
        [ProtoMember(14)]
        public readonly string Description;
        /// <summary>
        /// ResetTime is kept as a string, and this class never parses it.
        /// </summary>
        [ProtoMember(15)]
        public readonly string ResetTime;
        [ProtoMember(16)]
        public readonly int NewPlayerActivity;
        [ProtoMember(17)]
        public readonly int NewPlayerActivityDays;
        [ProtoMember(18)]
        public readonly string SmallIconPath;
        [ProtoMember(19)]
        public readonly string SmallIconName;
        /// <summary>
        /// DayOfWeek is kept as a string, and this class never parses it.
        /// </summary>
        [ProtoMember(20)]
        public readonly string DayOfWeek;
        [ProtoMember(21)]
        public readonly int GroupType;
        /// <summary>
        /// The time methods below only test WeeklyActivity for null; its content is never read in
        /// this class.
        /// </summary>
        [ProtoMember(22)]
        public readonly string WeeklyActivity;

        /// <summary>
        /// These cached times are written by ReCalcActivityTime or lazily by the getters. Both
        /// paths apply only when WeeklyActivity is non-null.
        /// </summary>
        private DateTime _beginTime;
        /// <summary>
        /// These fields have no ProtoMember, so they are not serialized and start at
        /// default(DateTime) on every deserialized record.
        /// </summary>
        private DateTime _endTime;
        private DateTime _uiShowBeginTime;
        private DateTime _uiShowEndTime;

        /// <summary>
        /// The cache is used only when WeeklyActivity is set. Otherwise every call parses the
        /// string again, and values written by ReCalcActivityTime are ignored. default(DateTime)
        /// marks "not yet computed", so a cached value equal to DateTime.MinValue would be parsed
        /// again on every call.
        /// </summary>
        public DateTime GetUIShowBeginTime()
        {
            // A null or unparsable UIShowBeginTime makes DateTime.Parse throw here. Parsing
            // follows the current culture.
            if (WeeklyActivity != null)
            {
                if (_uiShowBeginTime == default(DateTime))
                {
                    _uiShowBeginTime = DateTime.Parse(UIShowBeginTime);
                }

                // If ReCalcActivityTime ran before the first call, this returns its value even
                // when that differs from the string's own date.
                return _uiShowBeginTime;
            }
            // For a non-weekly record this parses the full string, date included, on every call.
            return DateTime.Parse(UIShowBeginTime);
        }
        /// <summary>
        /// Same caching rule as GetUIShowBeginTime: it caches only for weekly activities, and
        /// MinValue counts as unset.
        /// </summary>
        public DateTime GetUIShowEndTime()
        {
            if (WeeklyActivity != null)
            {
                if (_uiShowEndTime == default(DateTime))
                {
                    // The string is parsed only when nothing is cached, so a recalculated value
                    // survives this call.
                    _uiShowEndTime = DateTime.Parse(UIShowEndTime);
                }
                return _uiShowEndTime;
            }
            return DateTime.Parse(UIShowEndTime);
        }

        // 开始时间
        public DateTime GetBeginTime()
        {
            // For weekly activities, a value set by ReCalcActivityTime takes precedence over the
            // configured BeginTime string. Without a prior recalculation, the string's full date
            // and time is used.
            if (WeeklyActivity != null)
            {
                if (_beginTime == default(DateTime))
                {
                    // An unparsable BeginTime throws here before anything is cached, so the next
                    // call tries to parse again.
                    _beginTime = DateTime.Parse((BeginTime));
                }

                return _beginTime;
            }
            return DateTime.Parse((BeginTime));
        }

        // 结束时间
        public DateTime GetEndTime()
        {
            // Same rule as GetBeginTime: the recalculated end time wins only when WeeklyActivity
            // is non-null.
            if (WeeklyActivity != null)
            {
                if (_endTime == default(DateTime))
                {
                    _endTime = DateTime.Parse((EndTime));
                }

                return _endTime;
            }
            // Each call parses again, so a non-weekly record costs one parse per getter call.
            return DateTime.Parse((EndTime));
        }

        /// <summary>
        /// Both bounds are inclusive, so a time equal to the end is still active. If the end is
        /// earlier than the begin, this always returns false. It goes through the getters, so a
        /// weekly activity is checked against its recalculated window.
        /// </summary>
        public bool CheckActivate(DateTime time)
        {
            // The begin time is read first, so if BeginTime fails to parse, EndTime is never
            // parsed.
            DateTime beginTime = GetBeginTime();
            DateTime endTime = GetEndTime();

            // Example: with begin 10:00 and end 12:00 on the same day, 12:00 gives true and
            // 12:00:01 gives false.
            if (time >= beginTime && time <= endTime)
                return true;
            else
                return false;
        }

        public int GetConfID()
        {
            return ActivityId;
        }

        /// <summary>
        /// Keeps only the time of day from each configured string and adds it to the given day. For
        /// example, with a begin time of day of 10:30:00 and dtStart at midnight, the begin becomes
        /// 10:30 on that day. If dtStart itself carries 08:00, the result is 18:30, so callers
        /// should pass midnight values. All four strings are parsed before any field is written, so
        /// a parse exception leaves the previous cached times untouched.
        /// </summary>
        public void ReCalcActivityTime(DateTime dtStart, DateTime dtEnd)
        {
            // Each string is parsed in full, but only its Hour, Minute and Second are used below,
            // so the date and any fractional seconds are dropped.
            DateTime beginTime = DateTime.Parse(BeginTime);
            DateTime endTime = DateTime.Parse(EndTime);
            DateTime uiShowBeginTime = DateTime.Parse(UIShowBeginTime);
            DateTime uiShowEndTime = DateTime.Parse(UIShowEndTime);

            // Begin and UI-show begin anchor on dtStart, while end and UI-show end anchor on
            // dtEnd. The window can therefore span several days even though the configured strings
            // supply only clock times.
            _beginTime = dtStart + new TimeSpan(beginTime.Hour, beginTime.Minute, beginTime.Second);
            // Example: with dtStart at midnight of day D, dtEnd at midnight two days later, and
            // times of day 10:30 for begin and 22:00 for end, the window runs from 10:30 on day D
            // to 22:00 on day D plus two.
            _endTime = dtEnd + new TimeSpan(endTime.Hour, endTime.Minute, endTime.Second);
            _uiShowBeginTime = dtStart + new TimeSpan(uiShowBeginTime.Hour, uiShowBeginTime.Minute, uiShowBeginTime.Second);
            _uiShowEndTime = dtEnd + new TimeSpan(uiShowEndTime.Hour, uiShowEndTime.Minute, uiShowEndTime.Second);
        }
    }

    /// <summary>
    /// Keyed by ActivityType, so each activity type has at most one template.
    /// </summary>
    [ProtoContract]
    public class ActivityTemplate : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int ActivityType;
        [ProtoMember(2)]
        public readonly string ActivityTypeName;
        /// <summary>
        /// IsActivityCenter is an int, not a bool, and this class gives its values no meaning.
        /// </summary>
        [ProtoMember(3)]
        public readonly int IsActivityCenter;

        public int GetConfID()
        {
            return ActivityType;
        }
    }

    [ProtoContract]
    public class OnlineRewardStaticData : ActivityStaticDataObj
    {
        /// <summary>
        /// GetConfID returns Id; ActivityId is a separate field, so several records can share one
        /// ActivityId.
        /// </summary>
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// BeginTime and EndTime stay strings here, and no getter parses them, unlike in
        /// ActivityStaticData.
        /// </summary>
        [ProtoMember(3)]
        public readonly string BeginTime;
        [ProtoMember(4)]
        public readonly string EndTime;
        /// <summary>
        /// The male and female rewards are separate strings, with RewardResource beside them; this
        /// class parses none of them.
        /// </summary>
        [ProtoMember(5)]
        public readonly string MaleRewardItem;
        [ProtoMember(6)]
        public readonly string FemaleRewardItem;
        [ProtoMember(7)]
        public readonly string RewardResource;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class DoubleWeekendStaticData : ActivityStaticDataObj
    {
        /// <summary>
        /// Keyed by Id like the other records. Its BeginTime and EndTime are kept as unparsed
        /// strings.
        /// </summary>
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        [ProtoMember(3)]
        public readonly string BeginTime;
        [ProtoMember(4)]
        public readonly string EndTime;
        /// <summary>
        /// ExpBonusBuffId is a plain int id that nothing in this class resolves.
        /// </summary>
        [ProtoMember(5)]
        public readonly int ExpBonusBuffId;

        public int GetConfID()
        {
            return Id;
        }
    }


    [ProtoContract]
    public class SevenDayTargetConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// UnlockDay, TargetType and TargetValue are plain ints, and no range is checked here.
        /// </summary>
        [ProtoMember(3)]
        public readonly int UnlockDay;
        [ProtoMember(4)]
        public readonly int TargetType;
        [ProtoMember(5)]
        public readonly int TargetValue;
        /// <summary>
        /// The title and description are text; the three reward strings follow at tags 8 to 10.
        /// </summary>
        [ProtoMember(6)]
        public readonly string TargetTitle;
        [ProtoMember(7)]
        public readonly string TargetDescription;
        [ProtoMember(8)]
        public readonly string MaleRewardItem;
        [ProtoMember(9)]
        public readonly string FemaleRewardItem;
        [ProtoMember(10)]
        public readonly string RewardResource;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class ItemExchangeStaticData : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// The cost pairs ActivityCurrencyID with NeedActivityCurrency, while ExchangeCount is a
        /// separate int; none of them are checked here.
        /// </summary>
        [ProtoMember(3)]
        public readonly int ExchangeCount;
        [ProtoMember(4)]
        public readonly int ActivityCurrencyID;
        [ProtoMember(5)]
        public readonly int NeedActivityCurrency;
        /// <summary>
        /// Unlike most records, the reward fields are named MaleReward and FemaleReward, without
        /// Item.
        /// </summary>
        [ProtoMember(6)]
        public readonly string MaleReward;
        [ProtoMember(7)]
        public readonly string FemaleReward;
        [ProtoMember(8)]
        public readonly string RewardResource;
        /// <summary>
        /// GiftBoxItemId is a plain int, and nothing in this class looks it up.
        /// </summary>
        [ProtoMember(9)]
        public readonly int GiftBoxItemId;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class TotalOnlineConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// TotalOnlineTime is stored as a bare int with no unit attached.
        /// </summary>
        [ProtoMember(3)]
        public readonly int TotalOnlineTime;
        [ProtoMember(4)]
        public readonly string MaleRewardItem;
        [ProtoMember(5)]
        public readonly string FemaleRewardItem;
        [ProtoMember(6)]
        public readonly string RewardResource;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class TotalRechargeConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// The layout matches TotalOnlineConf, with TotalRecharge at tag 3 in place of
        /// TotalOnlineTime.
        /// </summary>
        [ProtoMember(3)]
        public readonly int TotalRecharge;
        [ProtoMember(4)]
        public readonly string MaleRewardItem;
        [ProtoMember(5)]
        public readonly string FemaleRewardItem;
        [ProtoMember(6)]
        public readonly string RewardResource;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class RechargeConsumptionConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// Percentage is the record's only value besides its keys, and no range is enforced on it.
        /// </summary>
        [ProtoMember(3)]
        public readonly int Percentage;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class TotalConsumptionConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// The layout matches TotalRechargeConf, with TotalConsumption at tag 3.
        /// </summary>
        [ProtoMember(3)]
        public readonly int TotalConsumption;
        [ProtoMember(4)]
        public readonly string MaleRewardItem;
        [ProtoMember(5)]
        public readonly string FemaleRewardItem;
        [ProtoMember(6)]
        public readonly string RewardResource;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class ConsumptionRecommendConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// The field is lowercase percentage, unlike Percentage in RechargeConsumptionConf.
        /// protobuf-net matches fields by tag, not name, so the spelling does not affect the data.
        /// </summary>
        [ProtoMember(3)]
        public readonly int percentage;
        /// <summary>
        /// The recommended items are kept as one string per sex, unparsed.
        /// </summary>
        [ProtoMember(4)]
        public readonly string RecommendedMaleItems;
        [ProtoMember(5)]
        public readonly string RecommendedFemaleItems;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class SevenDayCrazyConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// Two sets of male, female and resource strings are held, one named Free at tags 3 to 5
        /// and one named Half at tags 6 to 8.
        /// </summary>
        [ProtoMember(3)]
        public readonly string MaleFree;
        [ProtoMember(4)]
        public readonly string FemaleFree;
        [ProtoMember(5)]
        public readonly string ResourceFree;
        [ProtoMember(6)]
        public readonly string MaleHalf;
        [ProtoMember(7)]
        public readonly string FemaleHalf;
        [ProtoMember(8)]
        public readonly string ResourceHalf;
        
        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class ActivityScrapeConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        [ProtoMember(3)]
        public readonly string ShowName;
        [ProtoMember(4)]
        public readonly string MaleRewardItem;
        [ProtoMember(5)]
        public readonly string FemaleRewardItem;
        /// <summary>
        /// ResourceFree sits at tag 6, where other records put RewardResource.
        /// </summary>
        [ProtoMember(6)]
        public readonly string ResourceFree;

        /// <summary>
        /// RankNum, the cost pair CostItemId and CostItemNum, and the big icon strings follow at
        /// tags 7 to 11.
        /// </summary>
        [ProtoMember(7)]
        public readonly int RankNum;
        [ProtoMember(8)]
        public readonly int CostItemId;
        [ProtoMember(9)]
        public readonly int CostItemNum;
        [ProtoMember(10)]
        public readonly string BigIconName;
        [ProtoMember(11)]
        public readonly string BigIconPath;
        
        public int GetConfID()
        {
            return Id;
        }
    }
    [ProtoContract]
    public class BrushesDropConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        /// <summary>
        /// ItemId is at tag 2 and ActivityId at tag 3, the reverse of the order most records in
        /// this file use.
        /// </summary>
        [ProtoMember(2)]
        public readonly int ItemId;
        [ProtoMember(3)]
        public readonly int ActivityId;
        [ProtoMember(4)]
        public readonly string Name;
        public int GetConfID()
        {
            return Id;
        }
    }
    [ProtoContract]
    public class ActivityCoupleDateClothesConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;

        [ProtoMember(3)]
        public readonly string ShowName;
        /// <summary>
        /// Only the male and female reward strings are kept here, with no RewardResource field.
        /// </summary>
        [ProtoMember(4)]
        public readonly string MaleRewardItem;
        [ProtoMember(5)]
        public readonly string FemaleRewardItem;
        
        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class ActivityAnnouncementConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;

        /// <summary>
        /// TargetId is an int separate from the Id key, and Announcement holds the text.
        /// </summary>
        [ProtoMember(3)]
        public readonly int TargetId;
        [ProtoMember(4)]
        public readonly string Announcement;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class CompensateConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;

        /// <summary>
        /// The bounds come in Min and Max pairs for role level, role creation time and login time,
        /// and this class never compares them.
        /// </summary>
        [ProtoMember(3)]
        public readonly int MinRoleLevel;
        [ProtoMember(4)]
        public readonly int MaxRoleLevel;

        /// <summary>
        /// Unlike the string times in other records, these are protobuf DateTime members. Their
        /// encoding differs from a parsed string.
        /// </summary>
        [ProtoMember(5)]
        public readonly DateTime MinCreateRoleTime;
        [ProtoMember(6)]
        public readonly DateTime MaxCreateRoleTime;

        /// <summary>
        /// DanceGroupId is a string, not an int id.
        /// </summary>
        [ProtoMember(7)]
        public readonly string DanceGroupId;   
     
        [ProtoMember(8)]
        public readonly DateTime MinLoginTime;
        /// <summary>
        /// protobuf-net serializes these DateTime members itself, so changing one to a string would
        /// need a new tag.
        /// </summary>
        [ProtoMember(9)]
        public readonly DateTime MaxLoginTime;

        [ProtoMember(10)]
        public readonly string MaleRewardItem;   
     
        [ProtoMember(11)]
        public readonly string FemaleRewardItem;
        [ProtoMember(12)]
        public readonly string RewardResource;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class TotalOnlineGiftConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        [ProtoMember(3)]
        public readonly int TotalOnlineTime;
        [ProtoMember(4)]
        public readonly int RewardQuality;
        /// <summary>
        /// Two drop libraries are named by id, normal and VIP, both plain ints.
        /// </summary>
        [ProtoMember(5)]
        public readonly int NormalDropLibraryId;   
     
        [ProtoMember(6)]
        public readonly int VipDropLibraryId;
     
        /// <summary>
        /// Three demonstrate strings per sex follow, male at tags 7 to 9 and female at tags 10 to
        /// 12.
        /// </summary>
        [ProtoMember(7)]
        public readonly string DemonstrateLibraryMale1;
        [ProtoMember(8)]
        public readonly string DemonstrateLibraryMale2;
        [ProtoMember(9)]
        public readonly string DemonstrateLibraryMale3;

        [ProtoMember(10)]
        public readonly string DemonstrateLibraryFemale1;

        [ProtoMember(11)]
        public readonly string DemonstrateLibraryFemale2;

        [ProtoMember(12)]
        public readonly string DemonstrateLibraryFemale3;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class ShoppingStreetConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// TotalShoppingTime and StayTime are plain ints; StayTime sits at tag 8, after the icon
        /// string.
        /// </summary>
        [ProtoMember(3)]
        public readonly int TotalShoppingTime;
       
     
        [ProtoMember(4)]
        public readonly string MaleRewardItem;
     
        [ProtoMember(5)]
        public readonly string FemaleRewardItem;
        [ProtoMember(6)]
        public readonly string RewardResource;

        [ProtoMember(7)]
        public readonly string ShoppingBagIcon;
        [ProtoMember(8)]
        public readonly int StayTime;


        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class DayRechargeConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        /// <summary>
        /// Unlike TotalRechargeConf, this adds GradeId and its own BeginTime and EndTime strings,
        /// which this class never parses.
        /// </summary>
        [ProtoMember(3)]
        public readonly int GradeId;
        [ProtoMember(4)]
        public readonly string BeginTime;
        [ProtoMember(5)]
        public readonly string EndTime;
        [ProtoMember(6)]
        public readonly int TotalRecharge;
        [ProtoMember(7)]
        public readonly string MaleRewardItem;
        [ProtoMember(8)]
        public readonly string FemaleRewardItem;
        [ProtoMember(9)]
        public readonly string RewardResource;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class DiscountBuyStaticData : ActivityStaticDataObj
    {
        /// <summary>
        /// Tag 5 is not used in this contract, so serialized data with tag 5 is ignored on load.
        /// </summary>
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        [ProtoMember(3)]
        public readonly string GoodsGroupName; //限购活动配置的道具名字
        [ProtoMember(4)]
        public readonly int ExchangeCount;
        [ProtoMember(6)]
        public readonly int ActivityCurrencyID;
        [ProtoMember(7)]
        public readonly int NeedActivityCurrency;
        [ProtoMember(8)]
        public readonly string MaleReward;
        [ProtoMember(9)]
        public readonly string FemaleReward;
        /// <summary>
        /// OriginalPrice and Discount are ints, and no price is derived from them in this class.
        /// </summary>
        [ProtoMember(10)]
        public readonly int OriginalPrice;
        [ProtoMember(11)]
        public readonly int Discount;


        public int GetConfID()
        {
            return Id;
        }
    }

    /// <summary>
    /// Keyed by Rank, so each rank can hold only one record.
    /// </summary>
    [ProtoContract]
    public class StarDanceRankingConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Rank;
        [ProtoMember(2)]
        public readonly string MaleReward;
        [ProtoMember(3)]
        public readonly string FemaleReward;
        /// <summary>
        /// The rewards split into male, female and resource strings, and there is no Id field at
        /// all.
        /// </summary>
        [ProtoMember(4)]
        public readonly string ResourceReward;


        public int GetConfID()
        {
            return Rank;
        }
    }


    /// <summary>
    /// Keyed by TargetId rather than a separate Id.
    /// </summary>
    [ProtoContract]
    public class DailyActivityConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int TargetId;
        [ProtoMember(2)]
        public readonly string TargetName;
        /// <summary>
        /// ActivityPoints and TargetMaxCompletedTimes are plain ints with no checks in this class.
        /// </summary>
        [ProtoMember(3)]
        public readonly int ActivityPoints;
        [ProtoMember(4)]
        public readonly int TargetMaxCompletedTimes;

        public int GetConfID()
        {
            return TargetId;
        }
    }

    [ProtoContract]
    public class ItemDropLibraryExConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;
        /// <summary>
        /// GetConfID returns Id, while LibraryId is a separate int, so many records can share one
        /// LibraryId.
        /// </summary>
        [ProtoMember(2)]
        public readonly int LibraryId;
        [ProtoMember(3)]
        public readonly int ItemId;  
     
        [ProtoMember(4)]
        public readonly string Name;
        [ProtoMember(5)]
        public readonly int Sex;
        [ProtoMember(6)]
        public readonly int Count;
        [ProtoMember(7)]
        public readonly int Duration;
        /// <summary>
        /// Weight is a plain int, and nothing here sums or normalizes the weights of a library.
        /// </summary>
        [ProtoMember(8)]
        public readonly int Weight;
        [ProtoMember(9)]
        public readonly int PremiseTimes;
        [ProtoMember(10)]
        public readonly int Notice;
        [ProtoMember(11)]
        public readonly int Unique; //是否全服唯一奖励 1:是  
     
        public int GetConfID()
        {
            return Id;
        }
    }

    //福袋兑换表(category=super_dofusbag_exchange.xml)
    [ProtoContract]
    public class RouletteExchangeConf : ActivityStaticDataObj
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ItemId;

        [ProtoMember(3)]
        public readonly string Name;

        /// <summary>
        /// Sex, Count and Duration sit at tags 4 to 6, one lower than in ItemDropLibraryExConf, so
        /// the two layouts cannot be read as each other.
        /// </summary>
        [ProtoMember(4)]
        public readonly int Sex;

        [ProtoMember(5)]
        public readonly int Count;

        [ProtoMember(6)]
        public readonly int Duration;

        /// <summary>
        /// RoulettePoints is a plain int at tag 7, with no check in this class.
        /// </summary>
        [ProtoMember(7)]
        public readonly int RoulettePoints;

        public int GetConfID()
        {
            return Id;
        }
    }

    /// <summary>
    /// Adds no members and reuses the drop library layout of ItemDropLibraryExConf.
    /// </summary>
    [ProtoContract]
    public class SecretZoneDropConf : ItemDropLibraryExConf//幸运池掉落表(category=super_activity_fu_draw_librarty.xml)
    {

    }

    [ProtoContract]
    public class SecretZoneDropLibProbabilityConf : ActivityStaticDataObj//幸运池掉落概率表(category=super_activity_fu_draw_lib_probability.xml)
    {
        [ProtoMember(1)]
        public readonly int Id;
        /// <summary>
        /// The four weights and the two premise values are separate fields at tags 2 to 7 rather
        /// than a list.
        /// </summary>
        [ProtoMember(2)]
        public readonly int Weight1;
        [ProtoMember(3)]
        public readonly int Weight2;
        [ProtoMember(4)]
        public readonly int Weight3;
        [ProtoMember(5)]
        public readonly int Weight4;
        [ProtoMember(6)]
        public readonly int Premise3;
        [ProtoMember(7)]
        public readonly int Premise4;

        public int GetConfID()
        {
            return Id;
        }
    }

    /// <summary>
    /// Keyed by CardId. ClaimBeginTime and ClaimEndTime stay strings and are not parsed in this
    /// class.
    /// </summary>
    [ProtoContract]
    public class MonthCardConf : ActivityStaticDataObj //月卡表(category=super_month_card.xml)
    {
        [ProtoMember(1)]
        public readonly int CardId;
        [ProtoMember(2)]
        public readonly string CardName;
        [ProtoMember(3)]
        public readonly int ClaimDays;
        [ProtoMember(4)]
        public readonly int Price;
        [ProtoMember(5)]
        public readonly int Reward;
        [ProtoMember(6)]
        public readonly string ClaimBeginTime;
        [ProtoMember(7)]
        public readonly string ClaimEndTime;
        /// <summary>
        /// CostYuan and Price are separate ints, and no conversion between them happens here.
        /// </summary>
        [ProtoMember(8)]
        public readonly int CostYuan;
        [ProtoMember(9)]
        public readonly string MoMoProductId;  
     
        [ProtoMember(10)]
        public readonly string MaleItemReward;    

        [ProtoMember(11)]
        public readonly string FemaleItemReward;  

        public int GetConfID()
        {
            return CardId;
        }
    }

    /// <summary>
    /// Price and OriginPrice are strings here, unlike the int prices in other records.
    /// </summary>
    [ProtoContract]
    public class DiscountGiftPackageConf : ActivityStaticDataObj//限时活动礼包表(category=Discount_Gift_Package.xml)
    {
        [ProtoMember(1)]
        public readonly int TargetId;
        [ProtoMember(2)]
        public readonly string PackageName;
        [ProtoMember(3)]
        public readonly int PackageId;
        [ProtoMember(4)]
        public readonly string Price;
        [ProtoMember(5)]
        public readonly string OriginPrice;
        /// <summary>
        /// MaxBuyTimes is the only numeric limit, and PackageId is an int separate from the
        /// TargetId key.
        /// </summary>
        [ProtoMember(6)]
        public readonly int MaxBuyTimes;

        public int GetConfID()
        {
            return TargetId;
        }
    }

    [ProtoContract]
    public class SevenDayLoginConf : ActivityStaticDataObj //7天登陆表(category=super_seven_days_login.xml)
    {
        [ProtoMember(1)]
        public readonly int Id;
        [ProtoMember(2)]
        public readonly int ActivityId;
        [ProtoMember(3)]
        public readonly string MaleReward;
        [ProtoMember(4)]
        public readonly string FemaleReward;
        [ProtoMember(5)]
        public readonly string RewardResource;
        [ProtoMember(6)]
        public readonly int Price;
        [ProtoMember(7)]
        public readonly int PriceDiscount;
        [ProtoMember(8)]
        public readonly string MaleItemInfo;
        [ProtoMember(9)]
        public readonly string FemaleItemInfo;
        /// <summary>
        /// PayType is a plain int, and Price and PriceDiscount sit beside it as ints at tags 6 and
        /// 7.
        /// </summary>
        [ProtoMember(10)]
        public readonly int PayType;

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class NewMessageConf : ActivityStaticDataObj //新闻表(category=super_news.xml)
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ActivityId;

        [ProtoMember(3)]
        public readonly string ShowName;

        [ProtoMember(4)]
        public readonly string LittleIconPath; //小图路径

        [ProtoMember(5)]
        public readonly string LittleIconName;  
     
        /// <summary>
        /// Context holds the text, and three name and path pairs for images follow at tags 7 to 12.
        /// </summary>
        [ProtoMember(6)]
        public readonly string Context;

        [ProtoMember(7)]
        public readonly string IconName1;

        [ProtoMember(8)]
        public readonly string IconPath1; //大图路径1

        [ProtoMember(9)]
        public readonly string IconName2;

        [ProtoMember(10)]
        public readonly string IconPath2; //大图路径2

        [ProtoMember(11)]
        public readonly string IconName3;

        [ProtoMember(12)]
        public readonly string IconPath3; //大图路径3

        [ProtoMember(13)]
        public readonly string BeginTime; //开始时间

        /// <summary>
        /// BeginTime and EndTime stay strings, and unlike ActivityStaticData this record has no
        /// getters that parse them.
        /// </summary>
        [ProtoMember(14)]
        public readonly string EndTime;  

        public int GetConfID()
        {
            return Id;
        }
    }

    [ProtoContract]
    public class AuctionConf : ActivityStaticDataObj //拍卖表（category=super_activity_auction.xml）
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Sex;

        [ProtoMember(3)]
        public readonly int ActivityId;

        [ProtoMember(4)]
        public readonly string Item;

        [ProtoMember(5)]
        public readonly string ItemName;

        /// <summary>
        /// NoSale and MaxCount are plain ints that this class never interprets.
        /// </summary>
        [ProtoMember(6)]
        public readonly int NoSale;

        [ProtoMember(7)]
        public readonly int MaxCount;

        /// <summary>
        /// MinPrice, MaxPrice and Step are plain ints, and nothing here ties them to one another.
        /// </summary>
        [ProtoMember(8)]
        public readonly int MinPrice;

        [ProtoMember(9)]
        public readonly int MaxPrice;

        [ProtoMember(10)]
        public readonly int Step;

        [ProtoMember(11)]
        public readonly int ReBiddingitemId;  
     
        public int GetConfID()
        {
            return Id;
        }
    }


    /// <summary>
    /// Defines no GetConfID and does not derive from ActivityStaticDataObj, unlike the activity
    /// records.
    /// </summary>
    [ProtoContract]
    public class HockShopConf
    {
        [ProtoMember(1)]
        public readonly int Id;
        /// <summary>
        /// Each record pairs CostCount of CostItemId with ReturnCount of ReturnItemId, all plain
        /// ints, under the Id at tag 1.
        /// </summary>
        [ProtoMember(2)]
        public readonly int CostItemId;
        [ProtoMember(3)]
        public readonly int CostCount;
        [ProtoMember(4)]
        public readonly int ReturnItemId;
        [ProtoMember(5)]
        public readonly int ReturnCount;
    }

}
