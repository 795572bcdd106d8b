/*
 * Describes one scene event as protobuf members: scene id and event type, an int condition, a
 * repeat count and interval, effect and notice strings, and a duration.
 */
using System;
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SceneEventEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int SceneId;

        [ProtoMember(3)]
        public readonly int Type;
        
        [ProtoMember(4)]
        public readonly int Condition;

        [ProtoMember(5)]
        public readonly int Times;

        [ProtoMember(6)]
        public readonly int Interval;

        [ProtoMember(7)]
        public readonly string Effect;
        
        [ProtoMember(8)]
        public readonly string NotifyText;

        [ProtoMember(9)]
        public readonly int Duration;
    }
}
