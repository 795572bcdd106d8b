/*
 * Pairs an int Id with one female name string in a protobuf contract.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class FemaleName
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name;
    }
}
