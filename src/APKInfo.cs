/*
 * Holds APK and resource version numbers reported by the platform layer, split into a server pair
 * and a local pair. Serialize fills them from one JSON object, and PCommonLogic.GetAPKInfo builds
 * an instance from a platform message and broadcasts it.
 */
using System.Collections;
using UnityEngine;

public class APKInfo
{
    #region 属性

    public int ServerApkVer
    {
        get;
        set;
    }

    public int ServerResVer
    {
        get;
        set;
    }

    public int LocalApkVer
    {
        get;
        set;
    }

    public int LocalResVer
    {
        get;
        set;
    }
    #endregion

    #region 方法
    /// <summary>
    /// Parses a JSON object and copies four integer fields. A missing key is only logged and leaves
    /// the property as it was, which is 0 on a new instance. For the two server keys, a value whose
    /// text is not a whole number sets 0. For the two local keys, such a value is logged and the
    /// property is left unchanged. Example: {"apkver":"12","resver":"a"} gives ServerApkVer 12 and
    /// ServerResVer 0, and logs both local keys as missing.
    /// </summary>
    public void Serialize(string photoInfostr)
    {
        Hashtable data = MiniJSON.jsonDecode(photoInfostr) as Hashtable;
        // Text that is not a JSON object, or that fails to decode, sets nothing and logs the raw
        // input.
        if (data != null)
        {
            string tempVersion = string.Empty;
            int tempInt;
            if (data.ContainsKey("apkver"))
            {
                tempVersion = data["apkver"].ToString();
                if (int.TryParse(tempVersion, out tempInt))
                {
                    ServerApkVer = tempInt;
                }
                else
                {
                    ServerApkVer = 0;
                }
            }
            else
            {
                GlobalFunc.LogError("have not get apkver:" + photoInfostr);
            }

            if (data.ContainsKey("resver"))
            {
                tempVersion = data["resver"].ToString();
                if (int.TryParse(tempVersion, out tempInt))
                {
                    ServerResVer = tempInt;
                }
                else
                {
                    ServerResVer = 0;
                }
            }
            else
            {
                GlobalFunc.LogError("have not get resver:" + photoInfostr);
            }

            if (data.ContainsKey("localapkver"))
            {
                tempVersion = data["localapkver"].ToString();
                if (int.TryParse(tempVersion, out tempInt))
                {
                    LocalApkVer = tempInt;
                }
                else
                {
                    GlobalFunc.LogError("have not get localapkver:" + photoInfostr);
                }
            }
            else
            {
                GlobalFunc.LogError("have not get localapkver:" + photoInfostr);
            }

            if (data.ContainsKey("localresver"))
            {
                tempVersion = data["localresver"].ToString();
                if (int.TryParse(tempVersion, out tempInt))
                {
                    LocalResVer = tempInt;
                }
                else
                {
                    GlobalFunc.LogError("have not get localresver:" + photoInfostr);
                }
            }
            else
            {
                GlobalFunc.LogError("have not get localresver:" + photoInfostr);
            }
        }
        else
        {
            GlobalFunc.LogError("have not get apkInfo:" + photoInfostr);
        }
    }
    #endregion
}
