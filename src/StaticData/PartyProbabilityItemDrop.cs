/*
 * Holds one protobuf-serialized drop row linking a GroupId to an ItemId with an int Weight.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class PartyProbabilityItemDrop
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int GroupId;

        [ProtoMember(3)]
        public readonly int ItemId;

        [ProtoMember(4)]
        public readonly int Weight;
    }
}
