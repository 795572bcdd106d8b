/*
 * Describes one party buff as protobuf members: duration and stack count, an animation id, int
 * speed and percentage additions, and strings for icon, icon path, notice text, effect and reward
 * item.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class PartyBuffEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Duration;

        [ProtoMember(3)]
        public readonly int StackCount;

        [ProtoMember(4)]
        public readonly int AnimationId;

        [ProtoMember(5)]
        public readonly int SpeedAdd;

        [ProtoMember(6)]
        public readonly string Icon;

        /// <summary>
        /// Percentages are ints, so fractional percentages cannot be stored.
        /// </summary>
        [ProtoMember(7)]
        public readonly int ExpAddPercent;

        [ProtoMember(8)]
        public readonly int SocialExpAddPercent;

        [ProtoMember(9)]
        public readonly string IconPath;

        [ProtoMember(10)]
        public readonly string NotifyText;

        [ProtoMember(11)]
        public readonly string Effect;

        [ProtoMember(12)]
        public readonly string RewardItem;
    }
}
