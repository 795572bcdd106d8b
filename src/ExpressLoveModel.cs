/// <summary>
/// Value struct holding both parties' ids and names, a message and IsReceive.
/// </summary>
public struct ExpressLoveModel
{
    public ulong ToId;
    public string ToName;
    public ulong FromId;
    public string FromName;
    public string ApplyMsg;
    public bool IsReceive;
}
