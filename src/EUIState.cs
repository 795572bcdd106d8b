/// <summary>
/// Ready is 0, the default state.
/// </summary>
public enum EUIState
{
    Ready,
    Prepare,
    Loading,
    Waiting,
    AlreadyHide
}
