/// <summary>
/// Kind of a beach-party pickup (PartyItemEntry.Type).
/// </summary>
public enum PartyItemType
{
    None = 0,
    Shell = 1,      //贝壳
    SandHeap = 2,   //沙堆
}
