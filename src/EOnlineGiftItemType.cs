/// <summary>
/// Three gift kinds: GiftVip zero, GiftLuxury one, GiftCommon two.
/// </summary>
public enum EOnlineGiftItemType
{
    GiftVip,
    GiftLuxury,
    GiftCommon
}
