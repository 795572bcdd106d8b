/// <summary>
/// Flags from NoviceTeach zero to Other three; Max, at four, counts them.
/// </summary>
public enum EMusicFlag
{
    NoviceTeach,
    MatchInUse,
    SoldOut,
    Other,
    Max
}
