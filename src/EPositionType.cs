/// <summary>
/// Where a player asks to stand when joining a dance room; Random (0) lets the server choose, as a
/// plain try-join does.
/// </summary>
public enum EPositionType
{
    Random = 0,
}
