/// <summary>
/// A daily-activity chest's reward state (DailyActivityChest.status); 1 means the reward can be
/// claimed, as DailyActivityControl reads it.
/// </summary>
public enum EDailyActivityChestStatus
{
    ALLOW_REWARD = 1,
}
