/// <summary>
/// Two quick-buy kinds: Normal is zero and SevenDayCrazy one.
/// </summary>
public enum EQuickBuyType
{
    Normal,
    SevenDayCrazy
}
