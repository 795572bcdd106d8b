/*
 * Holds the game's path table and shared constants. Platform-dependent root folders are worked out
 * on first read and then cached. A tree of relative sub-folder strings is built from a "/Res" root
 * by static field initializers. Callers join a root such as AppDir with a relative MidDir string,
 * as GameSetting does for its settings file. The player-location property is the only member with
 * side effects: assigning it also switches the environment of LanbetecCheatControl and sends a
 * location-change request over the network.
 */
using UnityEngine;
using System.Text;

public class GlobalDefine
{
    /// <summary>
    /// Null means not yet resolved; after the first read the platform checks are never repeated.
    /// </summary>
    private static string  s_AppDir = null;
    public static  string  AppDir
    {
        get 
        {
            if (s_AppDir == null)
            {
                // Web players, macOS standalone and iOS write under persistentDataPath, Android
                // uses a folder under the storage directory from PCommonLogic, and every other
                // platform (for example a Windows build or the editor) uses the parent of the data
                // folder.
                if( Application.platform == RuntimePlatform.WindowsWebPlayer 
                    || Application.platform == RuntimePlatform.OSXWebPlayer
                    || Application.platform == RuntimePlatform.OSXPlayer
                    || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    s_AppDir = Application.persistentDataPath; 
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    s_AppDir = PCommonLogic.GetStorageDir() + "/xdjwt";
                }
                else
                {
                    s_AppDir = Application.dataPath + "/..";
                }
            }

            return s_AppDir;
        }
    }

    private static string s_BakDir = null;

    public static string BakDir
    {
        get 
        {
            if (s_BakDir == null)
            {
                // Only iOS differs: it uses the parent of the data folder instead of the writable
                // AppDir.
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {                
                    s_BakDir = Application.dataPath + "/..";
                }
                else
                {
                    s_BakDir = AppDir;
                }
            }

            return s_BakDir;
        }
    }

    private static string s_SharePhotoDir = null;
    public static string SharePhotoDir
    {
        get {
            if (s_SharePhotoDir == null)
            {
                // Android screenshots go to the SD card's DCIM folder; elsewhere they end up under
                // AppDir plus "/Res/Photo".
                if (Application.platform == RuntimePlatform.Android)
                {
                    s_SharePhotoDir = PCommonLogic.GetAndroidSDCardDir() + "/DCIM/xdjwtScreenShot";
                }
                else
                {
                    s_SharePhotoDir = AppDir + s_PhotoMidDir + "/xdjwtScreenShot";
                }
            }

            return s_SharePhotoDir;
        }
    }

    public static EThirdType s_ThirdType = EThirdType.Internal;
    public static Encoding DefaultEncoding {
        get
        {
            return Encoding.UTF8;
        }
    }

    public static float s_ResolutionX = 960f;
    public static float s_ResolutionY = 540f;

    public static float s_RoleManScale = 1.086f;

    public static int s_RoleNameMaxLength = 8;

    /// <summary>
    /// These initializers call AppDir while the type is being initialized, so touching any static
    /// member resolves and caches the root. This works because initializers run in text order and
    /// s_AppDir is set to null before this point.
    /// </summary>
    public static string s_LogDir = AppDir + "/" + "Log";
    public static string s_ConfDir = AppDir + "/" + "Config";

    /// <summary>
    /// Relative segments start with "/" and have no trailing slash, so they append straight onto a
    /// root, e.g. AppDir + s_StaDataMidDir + "/gamesetting.txt". The Bone, Skin and Shader aliases
    /// copy the value once, so reassigning s_ResMidDir later does not change them.
    /// </summary>
    public static string s_ResMidDir = "/" + "Res";
    public static string s_BoneMidDir = s_ResMidDir;
    public static string s_SkinMidDir = s_ResMidDir;
    public static string s_ShaderMidDir = s_ResMidDir;

    public static string s_DecorateMidDir = s_ResMidDir + "/" + "Decorate";
    public static string s_DressMidDir = s_DecorateMidDir + "/" + "Dress";
    public static string s_EffectMidDir = s_DecorateMidDir + "/" + "Effect";

    public static string s_AniMidDir = s_ResMidDir + "/" + "Animation";
    public static string s_MusicMidDir = s_ResMidDir + "/" + "Music";
    public static string s_StageMidDir = s_ResMidDir + "/" + "Stage";
    public static string s_UIWndMidDir = s_ResMidDir + "/" + "UI";
    public static string s_UITexMidDir = s_UIWndMidDir + "/" + "Texture";
    public static string s_AtlasMidDir = s_ResMidDir + "/" + "Atlas";

    public static string s_ControllerDir = s_AniMidDir + "/Controller";
    public static string s_SceneControllerDir = s_ControllerDir + "/SceneController";

    public static string s_StaDataMidDir = s_ResMidDir + "/" + "StaticData";

    /// <summary>
    /// Photo paths nest by prefix, e.g. s_PhotoFaceMidDir is "/Res/Photo/Cache/Face" while
    /// s_PhotoStrangeFaceMidDir is "/Res/Photo/Temp/Face".
    /// </summary>
    public static string s_PhotoMidDir = s_ResMidDir + "/" + "Photo";

    public static string s_PhotoBigDir = s_PhotoMidDir + "/" + "SavedBigPhoto";

    public static string s_PhotoThirdMidDir = s_PhotoMidDir + "/" + "Third";

    public static string s_PhotoCacheMidDir = s_PhotoMidDir + "/" + "Cache";

    public static string s_PhotoTmpMidDir = s_PhotoMidDir + "/" + "Temp";

    public static string s_PhotoScreenShot = s_PhotoMidDir + "/ScreenShot";

    public static string s_PhotoStrangeFaceMidDir = s_PhotoTmpMidDir + "/" + "Face";

    public static string s_PhotoFaceMidDir = s_PhotoCacheMidDir + "/" + "Face";

    public static string s_PhotoProfileDir = s_PhotoCacheMidDir + "/" + "Profile";

    public static string s_PersonalPhotoWallDir = s_PhotoCacheMidDir + "/" + "PersonalWall";

    public static string s_StrangePhotoWallDir  = s_PhotoCacheMidDir + "/" + "StrangeWall";


    /// <summary>
    /// Includes the leading dot, so append it directly to a file name.
    /// </summary>
    public static string PHOTO_EXTENSION = ".png";

    public static bool   FirstTimeEnterWorld = true;

    //设置相机最大和最小限度
    public static Vector2 s_PerspectiveCa = new Vector2(1.5f, 15f);
    public static Vector2 s_OrthographicCa = new Vector2(-2f, 2f);

    private static EPlayerLocation curPlayerLocation;
    /// <summary>
    /// The setter stores the value first, then notifies and sends a request on every assignment,
    /// even when the value is unchanged; reads have no side effects. The cast converts by numeric
    /// value, so EPlayerLocation and Protocols.EPlayerMapLocation must keep matching numbers.
    /// </summary>
    public static EPlayerLocation s_CurPlayerLocation
    {
        set
        {
            curPlayerLocation = value;
            LanbetecCheatControl.Instance.ChangeEnv(curPlayerLocation);
            Protocols.PlayerChangeLocationReq req = new Protocols.PlayerChangeLocationReq();
            req.location = (Protocols.EPlayerMapLocation)curPlayerLocation;
            ClientNet.SendMessage(req);
        }
        get
        {
            return curPlayerLocation;
        }
    }
}
