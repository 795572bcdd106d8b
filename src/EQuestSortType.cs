/// <summary>
/// Seven sort kinds, from NewPlayer zero to Lover six; Max is seven.
/// </summary>
public enum EQuestSortType
{
    NewPlayer,
    MainLine,
    BranchLine,
    Actividy,
    Guild,
    Daily,
    Lover,
    Max
}
