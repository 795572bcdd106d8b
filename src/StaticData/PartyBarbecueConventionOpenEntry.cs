/*
 * Pairs an Id with one int TotalConsumption value in a protobuf contract.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class PartyBarbecueConventionOpenEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int TotalConsumption;
    }
}
