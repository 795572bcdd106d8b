/// <summary>
/// Completion states; Locked is zero, so a default value reads as Locked.
/// </summary>
public enum EDramaCompleteStatus
{
    Locked,
    InProgress,
    Completed
}
