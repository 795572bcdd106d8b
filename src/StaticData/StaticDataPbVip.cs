/*
 * Declares protobuf-net rows for VIP level data, VIP privileges and a few related rows. Each field
 * is read-only and bound to the tag in its ProtoMember attribute, which fixes its place in the
 * serialized data. Renumbering a tag breaks reading existing data, while renaming or reordering
 * fields does not. None of these rows compute anything: strings stay unparsed and numbers are used
 * as stored.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class VIPStaticData
    {
        [ProtoMember(1)]
        public readonly int VipLevel;

        /// <summary>
        /// The experience fields are long, so values beyond the int range still load.
        /// </summary>
        [ProtoMember(2)]
        public readonly long  VipExp;

        [ProtoMember(3)]
        public readonly long  VipExpPerLevel;

        [ProtoMember(4)]
        public readonly int VipDiscountLimit;

        [ProtoMember(5)]
        public readonly float VipDiscount;

        [ProtoMember(6)]
        public readonly string VipSignColor;

        /// <summary>
        /// The reward fields come in male and female pairs and are kept as raw text; nothing in
        /// this class parses them.
        /// </summary>
        [ProtoMember(7)]
        public readonly string VipLevelupRewardMale;

        [ProtoMember(8)]
        public readonly string VipLevelupRewardFemale;

        [ProtoMember(9)]
        public readonly string VipDailyRewardMale;

        [ProtoMember(10)]
        public readonly string VipDailyRewardFemale;

        /// <summary>
        /// These four fields are single bytes, and nothing here limits them to 0 or 1.
        /// </summary>
        [ProtoMember(11)]
        public readonly byte VipElfOn;

        [ProtoMember(12)]
        public readonly byte VipGoodsLeadUp;

        [ProtoMember(13)]
        public readonly byte VipAnnouncement;

        [ProtoMember(14)]
        public readonly byte VipKickout;

        /// <summary>
        /// Several multipliers and discounts in this row are floats, so fractional values such as
        /// 0.95 load unchanged.
        /// </summary>
        [ProtoMember(15)]
        public readonly float VipExpPlus;

        [ProtoMember(16)]
        public readonly int VipgamblingExtraTimes;

        [ProtoMember(17)]
        public readonly int VipLevelUpAnnouncement;

        [ProtoMember(18)]
        public readonly int VipTurntablePoint;

        [ProtoMember(19)]
        public readonly int VipWishPoolExtraTimes;

        [ProtoMember(20)]
        public readonly float VipDanceIntimacyReward;

        [ProtoMember(21)]
        public readonly int VipDanceGroupGraffitiExtraTimes;

        [ProtoMember(22)]
        public readonly float VipKeepDanceGroupPoint;


        [ProtoMember(23)]
        public readonly float VipElfSecretaryDiscountLimit;

        [ProtoMember(24)]
        public readonly float VipWishAddIntimacy;

        [ProtoMember(25)]
        public readonly float VipDanceGroupShopDiscount;

        [ProtoMember(26)]
        public readonly float VipDanceGroupDevoteAddition;

        /// <summary>
        /// Three strings stored exactly as given.
        /// </summary>
        [ProtoMember(27)]
        public readonly string Advertisement1;

        [ProtoMember(28)]
        public readonly string Advertisement2;

        [ProtoMember(29)]
        public readonly string Advertisement3;
    }

    /// <summary>
    /// Carries its own row Id separately from SpecialFairyID, plus two text fields.
    /// </summary>
    [ProtoContract]
    public class SpecialFairy
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int SpecialFairyID;
        
        [ProtoMember(3)]
        public readonly string SpecialFairyAD;

        [ProtoMember(4)]
        public readonly string Desc;
    }


    /// <summary>
    /// Holds privilege values as plain ints. The row's Id is a separate field from VipLevel, so a
    /// lookup by level has to match on VipLevel.
    /// </summary>
    [ProtoContract]
    public class VipPrivilegeConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int VipLevel;

        [ProtoMember(3)]
        public readonly int AddGuildChanlengeTimes;

        [ProtoMember(4)]
        public readonly int AddThewLimit;

        [ProtoMember(5)]
        public readonly int ReduceConsumption;

        [ProtoMember(6)]
        public readonly int AddRoulettePoints;

        [ProtoMember(7)]
        public readonly int ChestCritTimes;

        [ProtoMember(8)]
        public readonly int AddDiscountBuyTimes;

        [ProtoMember(9)]
        public readonly int SecretaryAddVipDiscount;

        [ProtoMember(10)]
        public readonly int SecretaryAddVipDiscountTimes;

        [ProtoMember(11)]
        public readonly int LoveValue;

        [ProtoMember(12)]
        public readonly int VipDiscountLimit;

        [ProtoMember(13)]
        public readonly int ReplenishSignTimes;

        [ProtoMember(14)]
        public readonly int MaxChestCritTimes;

        [ProtoMember(15)]
        public readonly int AddDanceTimesForOther;
    }

    /// <summary>
    /// Pairs a fairy type with an integer weight; nothing here normalizes the weights or checks
    /// that they are positive.
    /// </summary>
    [ProtoContract]
    public class VipFairyHeightConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int FairyType;

        [ProtoMember(3)]
        public readonly int Weight;
    }

    /// <summary>
    /// Only a row id and an item id.
    /// </summary>
    [ProtoContract]
    public class TopPrizeItemConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ItemId;
        
    }
}
