/// <summary>
/// Static front end for looking up display texts through SystemTipsMgr. Enum codes are turned into
/// their names and used as keys. The overloads taking parameters fill numbered placeholders in the
/// returned text.
/// </summary>
public class SystemTips
{
    public static string GetTipsContent(ETipsCode tipsCode)
    {
        return SystemTipsMgr.GetSysTip(tipsCode.ToString());
    }

    /// <summary>
    /// Converts the code to its name and uses the placeholder-filling string overload.
    /// </summary>
    public static string GetTipsContent(ETipsCode tipsCode, params string[] arParam)
    {
        return GetTipsContent(tipsCode.ToString(), arParam);
    }

    public static string GetTipsContent(string id)
    {
        return SystemTipsMgr.GetSysTip(id);
    }

    public static string GetIntroContent(string id)
    {
        return SystemTipsMgr.GetSysIntroTip(id);
    }

    public static string GetLoadingContent()
    {
        return SystemTipsMgr.GetLoadingTip();
    }

    public static string GetInformationTip()
    {
        return SystemTipsMgr.GetInformationTip();
    }

    /// <summary>
    /// Each {#i} placeholder is replaced by arParam[i]. For example, "Need {#0} gold" with "50"
    /// gives "Need 50 gold". A null parameter leaves its placeholder in the text.
    /// </summary>
    public static string GetTipsContent(string id, params string[] arParam)
    {
        string content = SystemTipsMgr.GetSysTip(id);
        if (arParam != null)
        {
            for (int i = 0; i < arParam.Length; i++)
            {
                if (arParam[i] != null)
                {
                    string placeholder = "{#" + i + "}";
                    content = content.Replace(placeholder, arParam[i]);
                }
            }
        }
        return content;
    }

    /// <summary>
    /// Same placeholder filling as GetTipsContent, applied to intro texts.
    /// </summary>
    public static string GetIntroContent(string id, string[] arParam)
    {
        string content = SystemTipsMgr.GetSysIntroTip(id);
        if (arParam != null)
        {
            for (int i = 0; i < arParam.Length; i++)
            {
                if (arParam[i] != null)
                {
                    string placeholder = "{#" + i + "}";
                    content = content.Replace(placeholder, arParam[i]);
                }
            }
        }
        return content;
    }
}
