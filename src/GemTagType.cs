/// <summary>
/// Three gem tags: Debris zero, Stone one, ForSynthetize two.
/// </summary>
public enum GemTagType
{
    Debris,
    Stone,
    ForSynthetize
}
