/// <summary>
/// Reward kinds: Normal zero, Vip1 one, Vip3 two, Special three.
/// </summary>
public enum ERltRewardType
{
    Normal,
    Vip1,
    Vip3,
    Special
}
