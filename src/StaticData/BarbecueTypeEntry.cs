/*
 * Holds one protobuf-serialized barbecue item row: Id and TypeId, item, icon and description
 * strings, and int values for currency, consumed quantity, experience, buff, Cd, social
 * experience, activity, food mount and achievement type.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class BarbecueTypeEntry
    {
        /// <summary>
        /// Tag numbers, not field names, identify members in the serialized data, so renaming a
        /// field is harmless but renumbering a tag breaks reading data written earlier.
        /// </summary>
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int TypeId;

        [ProtoMember(3)]
        public readonly string ItemName;

        [ProtoMember(4)]
        public readonly int Exp;

        [ProtoMember(5)]
        public readonly int CurrencyId;
        
        [ProtoMember(6)]
        public readonly int ConsumeQuantity;

        [ProtoMember(7)]
        public readonly string IconName;

        [ProtoMember(8)]
        public readonly string IconPath;

        [ProtoMember(9)]
        public readonly string Description;

        [ProtoMember(10)]
        public readonly int BuffId;

        [ProtoMember(11)]
        public readonly int Cd;

        [ProtoMember(12)]
        public readonly int SocialExp;

        [ProtoMember(13)]
        public readonly int Activity;

        [ProtoMember(14)]
        public readonly int FoodMount;

        /// <summary>
        /// IsTreatAll is declared int, not bool, so the code that reads it decides how its values
        /// are read.
        /// </summary>
        [ProtoMember(15)]
        public readonly int IsTreatAll;

        /// <summary>
        /// An int, so only whole-number percentages can be stored.
        /// </summary>
        [ProtoMember(16)]
        public readonly int OtherPlayerAddPercent;

        [ProtoMember(17)]
        public readonly int AchievementType;
    }
}
