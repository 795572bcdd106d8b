/// <summary>
/// Two intro sizes; Big is zero and therefore the default.
/// </summary>
public enum IntroType
{
    Big,
    Small
}
