/*
 * Places one entity in a scene as protobuf members: scene id, entity type, entry id and an X and Y
 * position.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SceneEntitySpawnEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int SceneId;

        [ProtoMember(3)]
        public readonly int EntityType;
        
        [ProtoMember(4)]
        public readonly int EntryId;

        /// <summary>
        /// Positions are ints, so fractional coordinates cannot be stored.
        /// </summary>
        [ProtoMember(5)]
        public readonly int PositionX;

        [ProtoMember(6)]
        public readonly int PositionY;
    }
}
