/// <summary>
/// Money kinds of the static tables (ManualLogic.GetMoneyType maps them to the player's).
/// </summary>
public enum EMoneyType
{
    None = 0,
    coin = 1,
    gold = 2,
    amity = 3,
    bankGold = 4,
    gameScore = 5,
}
