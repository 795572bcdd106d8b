using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// The BPM range of the songs a guild boss of a given star draws from; keyed by the boss star.
    /// </summary>
    [ProtoContract]
    public class BossMusicBpmConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int MinBpm;

        [ProtoMember(3)]
        public readonly int MaxBpm;
    }
}
