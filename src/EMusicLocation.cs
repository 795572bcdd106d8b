/// <summary>
/// Regions from None zero through Chinese_Mainland three; Max is four.
/// </summary>
public enum EMusicLocation
{
    None,
    Japan_And_South_Korea,
    Western,
    Chinese_Mainland,
    Max
}
