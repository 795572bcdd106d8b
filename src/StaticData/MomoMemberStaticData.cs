/*
 * Holds one protobuf-serialized member-type row keyed at tag 1 by an int type, with separate male
 * and female reward item strings, a reward resource and display text.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class MomoMemberStaticData
    {      
        [ProtoMember(1)]
        public readonly int MomoMemberType;

        [ProtoMember(2)]
        public readonly string MaleRewardItem;

        [ProtoMember(3)]
        public readonly string FemaleRewardItem;

        [ProtoMember(4)]
        public readonly string RewardResource;

        [ProtoMember(5)]
        public readonly string ShowText;
    }
}
