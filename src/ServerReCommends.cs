/// <summary>
/// A listed server's recommendation ("section" in the server list); Recommended servers sort first
/// and show the sign image.
/// </summary>
public enum ServerReCommends
{
    Normal = 0,
    Recommended = 1,
}
