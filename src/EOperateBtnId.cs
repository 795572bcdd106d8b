/// <summary>
/// Ids count from None 0 to ChangeRemarkName 11. AppintJob is set to 13, so 12 is unnamed and
/// SeeClothes is 21.
/// </summary>
public enum EOperateBtnId
{
    None,
    SeeZone,
    PrivateChat,
    InviteJoinScene,
    Wish,
    ApplyFriend,
    DeleteFriend,
    InviteDanceGroup,
    AddBlack,
    DeleteBlack,
    Notice,
    ChangeRemarkName,
    AppintJob = 13,
    KickDG,
    KickWaitRoom,
    AppintJudge,
    AppintAudiance,
    AppointHost,
    AppointDancer,
    ApplyMomoFriend,
    SeeClothes
}
