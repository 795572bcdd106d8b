using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A line of the dialogue shown before a drama stage, grouped by StageId in table order, with the animation the speaker plays.
    /// </summary>
    [ProtoContract]
    public class DramaDialoguesConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int StageId;

        [ProtoMember(3)]
        public readonly string Speaker = string.Empty;

        [ProtoMember(4)]
        public readonly string Content = string.Empty;

        [ProtoMember(5)]
        public readonly string AnimationName = string.Empty;
    }
}
