/// <summary>
/// Ready is 0, the default state. A window that has become visible is in Show, which callers also
/// read as UIWindow.State.Shown and UIWindow.EWndStates.WndState_Show.
/// </summary>
public enum EUIState
{
    Ready,
    Prepare,
    Loading,
    Waiting,
    AlreadyHide,
    Show
}
