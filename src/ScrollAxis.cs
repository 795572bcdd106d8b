/// <summary>
/// Callback taking an object name, plus a two-value scroll axis.
/// </summary>
public delegate void PicAddEvent(string objectName);

public enum ScrollAxis
{
    Horizontal,
    Vertical,
}
