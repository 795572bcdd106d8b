/// <summary>
/// Holds a single member, None, whose value is zero.
/// </summary>
public enum EWeddingTargetObject
{
    None
}
