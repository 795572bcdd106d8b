/*
 * Pairs an Id with one int ExpValue in a protobuf contract.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SceneSocialExpLevelEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ExpValue;
    }
}
