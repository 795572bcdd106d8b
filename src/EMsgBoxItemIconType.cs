/// <summary>
/// Icon kinds: None zero, Default one, and so on through Level seven.
/// </summary>
public enum EMsgBoxItemIconType
{
    None,
    Default,
    Qinglv,
    Mall,
    DanceGroup,
    Friend,
    RedEvlelope,
    Level
}
