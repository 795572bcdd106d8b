/// <summary>
/// Five goods filters in order, from Recommend zero through Props four.
/// </summary>
public enum EMomoMallGoodFilterType
{
    Recommend,
    Clothes,
    Accessories,
    Jewelry,
    Props
}
