/// <summary>
/// Tabs with None at zero, then ManualMain one through ManualAgent four.
/// </summary>
public enum EManualTabs
{
    None,
    ManualMain,
    ManualQuest,
    ManualExchange,
    ManualAgent
}
