/// <summary>
/// Invitation groups: None zero, Friend one, Wutuan two, Random three.
/// </summary>
public enum EInvitationGroupType
{
    None,
    Friend,
    Wutuan,
    Random
}
