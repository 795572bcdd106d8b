/// <summary>
/// Loads gamesetting.txt from the static-data folder under the app directory on first access, then
/// caches it and returns the RENDER section's RenderTextAnti integer as the anti-aliasing level,
/// with 4 as the fallback.
/// </summary>
public class GameSetting
{
    private static IniFileHandler s_GameSetting = null;

    private static IniFileHandler Instance
    {
        get
        {
            if (s_GameSetting == null)
            {
                s_GameSetting = new IniFileHandler();
                s_GameSetting.LoadIni(GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir + "/gamesetting.txt", false, false);
            }
            return s_GameSetting;
        }
    }

    public static int AntiAliasing
    {
        get { return Instance.GetInt("RENDER", "RenderTextAnti", 4); }
    }
}
