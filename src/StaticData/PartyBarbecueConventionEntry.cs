/*
 * Holds one protobuf-serialized barbecue convention row: duration, activity, social and plain
 * experience, a spawned item id and count, an opening currency count, a buff id and a star beach
 * delay in seconds.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class PartyBarbecueConventionEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Duration;

        [ProtoMember(3)]
        public readonly int Activity;

        [ProtoMember(4)]
        public readonly int SocailExp;

        [ProtoMember(5)]
        public readonly int Exp;

        [ProtoMember(6)]
        public readonly int SpawnItemId;

        [ProtoMember(7)]
        public readonly int SpawnItemCount;

        [ProtoMember(8)]
        public readonly int OpenCurrencyCount;

        [ProtoMember(9)]
        public readonly int BuffId;

        [ProtoMember(10)]
        public readonly int OpenStarBeachDelaySec;
    }
}
