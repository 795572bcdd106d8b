/*
 * Describes one scene NPC as protobuf members: name, cloth and dialogue strings, an animation id,
 * and Sex stored as an int.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SceneNPCEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name;

        [ProtoMember(3)]
        public readonly string Cloth;

        [ProtoMember(4)]
        public readonly int Animation;

        [ProtoMember(5)]
        public readonly string Dialogue;

        [ProtoMember(6)]
        public readonly int Sex;
    }
}
