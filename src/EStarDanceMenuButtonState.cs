/// <summary>
/// Same four states and values as ECoupleDateMenuBtnState, from None to Closed.
/// </summary>
public enum EStarDanceMenuButtonState
{
    None,
    OpenSoon,
    Opening,
    Closed
}
