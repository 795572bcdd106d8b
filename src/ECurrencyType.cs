/// <summary>
/// The currency a discount-buy activity is paid in (DiscountBuyStaticData.ActivityCurrencyID).
/// </summary>
public enum ECurrencyType
{
    None = 0,
    Coupon = 1,
    Ticket = 2,
}
