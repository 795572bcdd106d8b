/// <summary>
/// Labels: None zero, New one, Hot two; Max is three.
/// </summary>
public enum EMusicLable
{
    None,
    New,
    Hot,
    Max
}
