/// <summary>
/// Item id plus the CanBuy and ShowModel flags, both false by default.
/// </summary>
public struct ItemDetailViewModel
{
    public int ItemId;
    public bool CanBuy;
    public bool ShowModel;
}
