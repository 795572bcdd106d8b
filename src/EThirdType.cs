/// <summary>
/// Two values; Internal is zero and so it is the default.
/// </summary>
public enum EThirdType
{
    Internal,
    Momo
}
