/*
 * Pairs an Id with one int Firework value in a protobuf contract.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class PartyFireworksOpenEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Firework;
    }
}
