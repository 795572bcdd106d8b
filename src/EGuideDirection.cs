/// <summary>
/// Four directions; Up is zero, so it is the default.
/// </summary>
public enum EGuideDirection
{
    Up,
    Down,
    Left,
    Right
}
