using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A buff: its icon (atlas Path, Icon), the order it is listed in (Index), and the script that runs it with its parameters.
    /// </summary>
    [ProtoContract]
    public class BuffStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name = string.Empty;

        [ProtoMember(3)]
        public readonly string Desc = string.Empty;

        [ProtoMember(4)]
        public readonly int Index;

        [ProtoMember(5)]
        public readonly string Path = string.Empty;

        [ProtoMember(6)]
        public readonly string Icon = string.Empty;

        [ProtoMember(7)]
        public readonly string Script = string.Empty;

        [ProtoMember(8)]
        public readonly string Param1 = string.Empty;

        [ProtoMember(9)]
        public readonly string Param2 = string.Empty;

        [ProtoMember(10)]
        public readonly string Param3 = string.Empty;
    }
}
