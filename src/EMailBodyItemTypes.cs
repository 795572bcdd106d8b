/// <summary>
/// Byte-backed kinds; Broadcast is 100, which leaves 3 through 99 unnamed.
/// </summary>
public enum EMailBodyItemTypes : byte
{
    None = 0,
    Normal = 1,
    System = 2,
    Broadcast = 100
}
