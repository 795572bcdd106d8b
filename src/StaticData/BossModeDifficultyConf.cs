using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// Guild boss difficulty: the factor a round's mark is scaled by to give the damage dealt.
    /// </summary>
    [ProtoContract]
    public class BossModeDifficultyConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly double Coefficient;
    }
}
