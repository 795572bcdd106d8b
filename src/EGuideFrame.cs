/// <summary>
/// Frame kinds: None zero, Rectangle one, then GameHall, Mall and Activity.
/// </summary>
public enum EGuideFrame
{
    None,
    Rectangle,
    GameHall,
    Mall,
    Activity
}
