/// <summary>
/// Medal categories from None zero through All five; Max is six.
/// </summary>
public enum EMedalType
{
    None,
    Tiaowu,
    Wutuan,
    Miyou,
    Qita,
    All,
    Max
}
