/// <summary>
/// Value struct: the inviter's name and id, plus the JoinDG id and name, DGLevel and BradgeIndex.
/// </summary>
public struct InviteInfor
{
    public string FromRoleName;
    public uint JoinDGId;
    public string JoinDGName;
    public int BradgeIndex;
    public string DGLevel;
    public ulong InviterId;
}
