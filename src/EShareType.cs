/// <summary>
/// Two share kinds: the photo is zero and the text is one.
/// </summary>
public enum EShareType
{
    SharePhoto,
    ShareText
}
