/// <summary>
/// Sorting order of a guide step's effect, so it draws above the window the step points into.
/// </summary>
public enum EGuideUILayer
{
    Coat = 15,
    Activity = 20,
    Mall = 25,
    Top = 30,
}
