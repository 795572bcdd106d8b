/// <summary>
/// Reward states from None zero through RewardOut five, in declared order.
/// </summary>
public enum EManualRewardStatus
{
    None,
    UnLock,
    ReadyForReward,
    Rewarded,
    TurnFinished,
    RewardOut
}
