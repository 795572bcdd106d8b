/// <summary>
/// Relations: None zero, Friend one, Couple two, Guild three.
/// </summary>
public enum EQuestRelationShip
{
    None,
    Friend,
    Couple,
    Guild
}
