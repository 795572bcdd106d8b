/// <summary>
/// A listed server's state ("state" in the server list). A server listed without one is Normal;
/// only Maintain keeps the player out.
/// </summary>
public enum ServerStates
{
    Normal = 0,
    Idle = 1,
    Busy = 2,
    Maintain = 3,
}
