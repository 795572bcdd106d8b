/// <summary>
/// Input sides: None zero, then Left and Right, and LRMix at three.
/// </summary>
public enum ELyricInputType
{
    None,
    Left,
    Right,
    LRMix
}
