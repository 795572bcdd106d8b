/// <summary>
/// Six photo kinds, numbered from Face zero to GuildPhotoWall five.
/// </summary>
public enum EPhotoType
{
    Face,
    MMProfile,
    ScreenShot,
    PersonalPhotoWall,
    CouplePhotoWall,
    GuildPhotoWall
}
