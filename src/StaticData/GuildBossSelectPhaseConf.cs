using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// The select phase rules of the guild boss (one row): the guild resources a change of boss or of dance mode costs.
    /// </summary>
    [ProtoContract]
    public class GuildBossSelectPhaseConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int SelectBossCostGuildResNum;

        [ProtoMember(3)]
        public readonly int SelectModCostGuildResNum;
    }
}
