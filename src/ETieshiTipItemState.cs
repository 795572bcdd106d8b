/// <summary>
/// Tip item states: Normal zero, MovingUp one, MovingLeft two.
/// </summary>
public enum ETieshiTipItemState
{
    Normal,
    MovingUp,
    MovingLeft
}
