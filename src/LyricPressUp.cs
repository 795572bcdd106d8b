/// <summary>
/// Counterpart of LyricPressDown, with the same ELyricInputType parameter.
/// </summary>
public delegate void LyricPressUp(ELyricInputType eInputKey);
