/*
 * Holds one protobuf-serialized activity level row: an activity value with per-minute experience
 * and social experience additions.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SceneActivityLevelEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int ActivityValue;

        [ProtoMember(3)]
        public readonly int ExpAddPerMin;

        [ProtoMember(4)]
        public readonly int SocialExpAddPerMin;
    }
}
