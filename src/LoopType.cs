/// <summary>
/// Loop modes: None zero, Loop one, Pingpong two.
/// </summary>
public enum LoopType
{
    None,
    Loop,
    Pingpong
}
