/*
 * Pairs an int Id with one family name string in a protobuf contract.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class FamilyName
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name;
    }
}
