/// <summary>
/// Internal item kinds: None zero, Record one, Rank two.
/// </summary>
internal enum ERankItemType
{
    None,
    Record,
    Rank
}
