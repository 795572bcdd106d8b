/// <summary>
/// The logic-to-UI event names: EventNameDefine under the name its callers use.
/// </summary>
public sealed class L2UGameEvent : EventNameDefine
{
}
