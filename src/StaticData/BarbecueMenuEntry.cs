/*
 * Holds one protobuf-serialized row pairing an int Id with a TypeName string.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class BarbecueMenuEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string TypeName;     
    }
}
