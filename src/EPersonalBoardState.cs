/// <summary>
/// Board pages: None zero, PersonalInfo one, and so on through AchievementInfo five.
/// </summary>
public enum EPersonalBoardState
{
    None,
    PersonalInfo,
    CoupleInfo,
    MomoInfo,
    PhotoWallInfo,
    AchievementInfo
}
