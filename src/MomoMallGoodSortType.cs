/// <summary>
/// Three sort orders: Default zero, PriceUp one, PriceDown two.
/// </summary>
public enum MomoMallGoodSortType
{
    Default,
    PriceUp,
    PriceDown
}
