/// <summary>
/// Forwards each audition round's beat rank to the inherited rank collector.
/// </summary>
class NoviceTeachAuditionMark : MatchMarkBase
{
    public void HandleAuRound(EMatchBeatRank eBeatRank)
    {
        CollectBeatRank(eBeatRank);
    }
}
