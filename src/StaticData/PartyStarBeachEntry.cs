/*
 * Holds one protobuf-serialized star beach row: a daily join cap, quest rewards, item and chest
 * drop group ids, chest refresh interval and chest id, a pick cooldown, a duration in seconds and
 * notice text.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class PartyStarBeachEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int MaxJoinCountPerDay;

        [ProtoMember(3)]
        public readonly int QuestRewardSocialExp;

        [ProtoMember(4)]
        public readonly int QuestRewardActivity;

        [ProtoMember(5)]
        public readonly int ItemDropGroupId;

        [ProtoMember(6)]
        public readonly int ChestDropGroupId;

        [ProtoMember(7)]
        public readonly int ChestRefreshInterval;

        [ProtoMember(8)]
        public readonly int PickCdSec;

        [ProtoMember(9)]
        public readonly int DurationSec;

        [ProtoMember(10)]
        public readonly string NotifyText;

        [ProtoMember(11)]
        public readonly int ChestId;
    }
}
