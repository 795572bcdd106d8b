/// <summary>
/// Fixed values of the guide: seconds the task description stays before it closes itself.
/// </summary>
public enum EGuideConstant
{
    DescCountDownTime = 5,
}
