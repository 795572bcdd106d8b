/// <summary>
/// Two values only: None is zero and Indiana is one.
/// </summary>
public enum EMoveType
{
    None,
    Indiana
}
