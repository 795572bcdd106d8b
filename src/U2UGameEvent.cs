/// <summary>
/// The UI-to-UI event names: EventNameDefine under the name its callers use.
/// </summary>
public sealed class U2UGameEvent : EventNameDefine
{
}
