/// <summary>
/// Delegate that receives which ELyricInputType side was pressed down.
/// </summary>
public delegate void LyricPressDown(ELyricInputType eInputKey);
