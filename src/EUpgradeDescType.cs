/// <summary>
/// Description kinds from Couple 1 to Intimacy 13; zero is unnamed.
/// </summary>
public enum EUpgradeDescType
{
    Couple = 1,
    Quest,
    Guild,
    Vip,
    MallDiscount,
    MallRecommand,
    Friend,
    Roulette,
    SecretZone,
    FirstRecharge,
    Activity,
    GuildActivity,
    Intimacy
}
