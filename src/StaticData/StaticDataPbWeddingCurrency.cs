/*
 * Declares protobuf-net rows for wedding data: blessing values, speaker counts with blessing
 * bonuses, envelope titles and counts, system-given envelopes with a random range, and candy items
 * with a duration. All fields are read-only values bound to their ProtoMember tags, with no logic.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class WeddingBlessingStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int BlessingValue;
    }

    [ProtoContract]
    public class XinDongLoudSpeakerStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Count;

        [ProtoMember(3)]
        public readonly int BlessingValueAdd;
    }

    [ProtoContract]
    public class WeddingRedEnvelopeStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Title;

        [ProtoMember(3)]
        public readonly int Count;

        [ProtoMember(4)]
        public readonly int CurrencyType;
    }

    [ProtoContract]
    public class WeddingSystemGiveRedEnvelopeStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int BlessingValue;

        [ProtoMember(3)]
        public readonly int CurrencyCount;

        /// <summary>
        /// RandMin and RandMax are stored as given; this class does not check that RandMin is at
        /// most RandMax.
        /// </summary>
        [ProtoMember(4)]
        public readonly int RandMin;

        [ProtoMember(5)]
        public readonly int RandMax;

        [ProtoMember(6)]
        public readonly int CurrentType;
    }

    [ProtoContract]
    public class WeddingCandyStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Count;

        [ProtoMember(3)]
        public readonly int Item;

        [ProtoMember(4)]
        public readonly int Duration;
    }
}
