/// <summary>
/// The UI-to-UI event names: EventNameDefine under the name its callers use.
/// </summary>
public sealed class EventU2U : EventNameDefine
{
}
