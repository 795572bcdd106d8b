/*
 * Describes one recharge table record. Protobuf-net serializes it by the numbered tags, and
 * StaticDataLoader fills its readonly fields from table columns by reflection.
 */
using System;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class RechargeStaticData
    {

        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly String ProductId;

        [ProtoMember(3)]
        public readonly String Icon;

        [ProtoMember(4)]
        public readonly Int32 Label;

        [ProtoMember(5)]
        public readonly Single RealMoneyAmount;

        [ProtoMember(6)]
        public readonly Int32 CurrencyMAmount;

        [ProtoMember(7)]
        public readonly Int32 FirstChargeRewardType;

        [ProtoMember(8)]
        public readonly Int32 FirstChargeRewardAmount;

        /// <summary>
        /// When the column value is null, StaticDataLoader stores DateTime.MaxValue here instead of
        /// leaving the default.
        /// </summary>
        [ProtoMember(9)]
        public readonly DateTime ActivityBeginTime;

        [ProtoMember(10)]
        public readonly DateTime ActivityEndTime;

        [ProtoMember(11)]
        public readonly Int32 ActivityRewardType;

        [ProtoMember(12)]
        public readonly Int32 ActivityRewardAmount;

        /// <summary>
        /// The loader maps the text "1" to true and "0" to false; any other text goes through
        /// Convert.ChangeType.
        /// </summary>
        [ProtoMember(13)]
        public readonly Boolean IsShow;

        [ProtoMember(14)]
        public readonly Int32 Android;

        [ProtoMember(15)]
        public readonly Int32 IOS;
    }
}
