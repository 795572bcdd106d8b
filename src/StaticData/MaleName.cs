/*
 * Pairs an int Id with one male name string in a protobuf contract.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class MaleName
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name;
    }
}
