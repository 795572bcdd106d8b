/*
 * Protobuf contract for share notice data: level, a reward string that ShareTextControl splits on
 * commas, and display text.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class ShareStaticData
    {
        [ProtoMember(1)] 
        public readonly int Level;
        [ProtoMember(2)] 
        public readonly string RewardResource;
        [ProtoMember(3)] 
        public readonly string ShowText;
    }
}
