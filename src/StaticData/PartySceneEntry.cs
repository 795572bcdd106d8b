/*
 * Describes one party scene as protobuf members: type, name and resource name, player and audience
 * caps, durations and timeouts, an IsOpening int, an output string, activity and food mount
 * amounts, and an icon id.
 */
using System;
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class PartySceneEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Type;

        [ProtoMember(3)]
        public readonly string Name;

        [ProtoMember(4)]
        public readonly string ResName;
        
        [ProtoMember(5)]
        public readonly int MaxPlayerCount;

        [ProtoMember(6)]
        public readonly int Duration;

        /// <summary>
        /// IsOpening is an int, not a bool, so the code that reads it decides how its values are
        /// read.
        /// </summary>
        [ProtoMember(7)]
        public readonly int IsOpening;

        [ProtoMember(8)]
        public readonly string Output;

        [ProtoMember(9)]
        public readonly int MaxAudienceCount;

        [ProtoMember(10)]
        public readonly int PlayerMaxActivity;

        [ProtoMember(11)]
        public readonly int DestoryDelayNoPlayer;
        
        [ProtoMember(12)]
        public readonly int FullFoodMount;

        [ProtoMember(13)]
        public readonly int LeaveTimeOutSec;
        
        [ProtoMember(14)]
        public readonly int FoodMountDecIntervalSec;

        [ProtoMember(15)]
        public readonly int IconId;
    }
}
