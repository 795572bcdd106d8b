using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A head frame: its atlas, the icon shown for each sex, and the kind and source texts of its detail view.
    /// </summary>
    [ProtoContract]
    public class HeadFrameStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name = string.Empty;

        [ProtoMember(3)]
        public readonly string IconPath = string.Empty;

        [ProtoMember(4)]
        public readonly string MaleIcon = string.Empty;

        [ProtoMember(5)]
        public readonly string FemaleIcon = string.Empty;

        [ProtoMember(6)]
        public readonly string TypeDesc = string.Empty;

        [ProtoMember(7)]
        public readonly string SourceDesc = string.Empty;
    }
}
