/// <summary>
/// Currency ids as PlayerAttrData.GetCurrencyCount reads them.
/// </summary>
public static class CurrencyType
{
    public const int CT_COIN = 1;       // CurrencyG
    public const int CT_DIAMOND = 2;    // CurrencyM
    public const int CT_QUESTPOINT = 3; // Coupon
}
