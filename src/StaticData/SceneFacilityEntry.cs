/*
 * Describes one scene facility as protobuf members: type, name and icon, a cost item, player
 * limits for use and for effect, animation, effect and loot ids, parent and child ids, activity
 * caps and rates, and facility additions to activity, experience and social experience.
 */
using System;
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SceneFacilityEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int Type;

        [ProtoMember(3)]
        public readonly string Name;

        [ProtoMember(4)]
        public readonly int CostItemId;

        [ProtoMember(5)]
        public readonly int MaxUsePlayerNum;

        [ProtoMember(6)]
        public readonly int EffectMinPlayerNum;

        [ProtoMember(7)]
        public readonly int Animation;

        /// <summary>
        /// InteractiveEffect and Effect are int ids here, unlike the string Effect fields in the
        /// buff and scene event entries.
        /// </summary>
        [ProtoMember(8)]
        public readonly int InteractiveEffect;

        [ProtoMember(9)]
        public readonly int Effect;

        [ProtoMember(10)]
        public readonly int LootId;

        [ProtoMember(11)]
        public readonly int ChildId;

        [ProtoMember(12)]
        public readonly int ParentId;

        [ProtoMember(13)]
        public readonly int MaxActivityValue;

        [ProtoMember(14)]
        public readonly int ActivityValueAddPerSec;

        [ProtoMember(15)]
        public readonly string IconName;

        [ProtoMember(16)]
        public readonly int PlayerActivity;

        [ProtoMember(17)]
        public readonly int AchievementType;

        [ProtoMember(18)]
        public readonly int FacilityActivityAdd;

        [ProtoMember(19)]
        public readonly int FacilityExpAdd;

        [ProtoMember(20)]
        public readonly int FacilitySocialExpAdd;

        /// <summary>
        /// IsActiveFacility is an int, not a bool, so the code that reads it decides how its values
        /// are read.
        /// </summary>
        [ProtoMember(21)]
        public readonly int IsActiveFacility;
    }
}
