/// <summary>
/// Messages the game sends to the platform (as their int value), and the names of the events the
/// platform's replies are broadcast under (as their name).
/// </summary>
public enum PEventMessage
{
    Login,
    Payment,
    UserCenter,
    BindAccount,
    SwitchAccount,
    InviteFriend,
    EnterWorld,
    ExitWorld,
    ContactUs,
    Match,
    Announcement,
    IntegralWall,
    AntiAddiction,
    VIP,
    UploadPhotoNotice,
    Share,

    L2U_OnGetMMPlayerInfo,
    P2U_GamePause,
    P2U_GameResume,
}
