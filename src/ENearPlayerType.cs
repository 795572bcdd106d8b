/// <summary>
/// Three toggles; ToggleAll is zero, so it is the default.
/// </summary>
public enum ENearPlayerType
{
    ToggleAll,
    ToggleBoy,
    ToggleGirl
}
