/// <summary>
/// Menu button states from None (0) through OpenSoon, Opening and Closed (3).
/// </summary>
public enum ECoupleDateMenuBtnState
{
    None,
    OpenSoon,
    Opening,
    Closed
}
