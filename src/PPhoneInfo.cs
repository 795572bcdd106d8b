/*
 * Holds the device model, OS release string and channel name, parsed from one JSON object returned
 * by the activity's getPhoneInfo call.
 */
using System.Collections;

public class PPhoneInfo
{
    #region 属性
    public string PhoneModelName
    {
        get;
        set;
    }

    public string PhoneReleaseVersion
    {
        get;
        set;
    }

    public string ChannelName
    {
        get;
        set;
    }

    #endregion

    #region 方法
    /// <summary>
    /// 解析json数据
    /// </summary>
    public void Serialize(string photoInfostr)
    {
        // A value that is present but not a string, such as a number, becomes an empty string. A
        // missing key is logged and the property keeps its previous value, which is null on a
        // fresh instance. Text that is not a JSON object sets nothing.
        Hashtable data = MiniJSON.jsonDecode(photoInfostr) as Hashtable;
        if (data != null)
        {
            if (data.ContainsKey("model"))
            {
                PhoneModelName = (data["model"] as string) == null ? string.Empty : data["model"] as string;
            }
            else
            {
                GlobalFunc.LogError("have not get model name:" + photoInfostr);
            }

            if (data.ContainsKey("release"))
            {
                PhoneReleaseVersion = (data["release"] as string) == null ? string.Empty : data["release"] as string;
            }
            else
            {
                GlobalFunc.LogError("have not get release version:" + photoInfostr);
            }

            if (data.ContainsKey("channel"))
            {
                ChannelName = (data["channel"] as string) == null ? string.Empty : data["channel"] as string;
            }
            else
            {
                GlobalFunc.LogError("have not get channel name:" + photoInfostr);
            }
        }
        else
        {
            GlobalFunc.LogError("have not get phoneInfo:" + photoInfostr);
        }
    }
    #endregion
}
