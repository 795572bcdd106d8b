/// <summary>
/// Recommendation tags 1–3; server states Close 1, others 101–103.
/// </summary>
public enum ServerRecommend
{
    Commend = 1,
    Hot = 2,
    Normal = 3
}

public enum ServerState
{
    ServerState_Free = 101,
    ServerState_Busy = 102,
    ServerState_Full = 103,
    ServerState_Close = 1
}
