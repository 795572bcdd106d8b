/// <summary>
/// Activity state of a dance group member (DGMemberInfo.status); below Normal is not active.
/// </summary>
public enum EDGMemberStatus
{
    Inactive = 0,
    Normal = 1,
}
