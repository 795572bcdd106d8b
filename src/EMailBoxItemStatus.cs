/// <summary>
/// Byte-backed read states: None zero, UnRead one, HasRead two, Other three.
/// </summary>
public enum EMailBoxItemStatus : byte
{
    None,
    UnRead,
    HasRead,
    Other
}
