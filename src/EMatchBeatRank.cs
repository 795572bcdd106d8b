/// <summary>
/// Ranks from Miss zero to Perfect four; Max, at five, counts them.
/// </summary>
public enum EMatchBeatRank
{
    Miss,
    Bad,
    Good,
    Great,
    Perfect,
    Max
}
