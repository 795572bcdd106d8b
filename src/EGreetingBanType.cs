/// <summary>
/// Six kinds, with Roulette at zero and SecretZone at five.
/// </summary>
public enum EGreetingBanType
{
    Roulette,
    Exchange,
    ActivityFirstPay,
    Recharge,
    GuildLobby,
    SecretZone
}
