/// <summary>
/// Quest filters: Activity zero, Main one, Daily two; Max is three.
/// </summary>
public enum EQuestFIlterType
{
    Activity,
    Main,
    Daily,
    Max
}
