/// <summary>
/// Sources numbered from drama 1 to quest 4; zero is unnamed.
/// </summary>
public enum EGetWayType
{
    drama = 1,
    mall,
    synthetize,
    quest
}
