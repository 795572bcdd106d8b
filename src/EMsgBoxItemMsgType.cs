/// <summary>
/// Message kinds: None zero, Notification one, and so on through Ads four.
/// </summary>
public enum EMsgBoxItemMsgType
{
    None,
    Notification,
    Record,
    MissingInfo,
    Ads
}
