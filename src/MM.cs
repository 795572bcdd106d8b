/*
 * Fills friend profile fields from a JSON user-info string. MMInfo.Serialize removes every
 * backslash, decodes the text to a Hashtable and copies each known key into its field. Fields
 * whose keys are absent keep their old values, except the two photo lists, which are always
 * cleared. HasLoaded becomes true only when decoding yields an object. MMSelfInfo runs the base
 * parse, then decodes the text again for its version, birthday and constellation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using EntityAttrValue = System.Collections.Generic.KeyValuePair<string, object>;

/// <summary>
/// 米米朋友信息
/// </summary>
public class MMInfo
{
    #region Fileds
    // 是否已拉取数据
    public bool HasLoaded = false;

    // 米米用户信息
    public string MMName = string.Empty;
    public Protocols.ESex MMSex;
    public int MMAge = 0;
    public string ConstellationName = string.Empty;
    public List<string> MMLargePhotos = new List<string>();
    public List<string> MMSmallPhotos = new List<string>();
    public bool IsMMBigVIP = false;
    public EMMUserType UserType = EMMUserType.Guest;
    public bool IsMMVIP;
    public int MMVIPLevel = 0;
    public int MMRegTime = 0;
    public string MMSign = string.Empty;
    public string UserID = string.Empty;
    public string City = string.Empty;
    #endregion

    public virtual void Serialize(string userInfo)
    {
        // Removing every backslash turns escaped slashes such as \/ into / before decoding. It
        // also drops any backslash that is part of a value.
        userInfo = userInfo.Replace("\\", string.Empty);
        Hashtable jsondata = MiniJSON.jsonDecode(userInfo) as Hashtable;
        if (jsondata != null)
        {
            if (jsondata.ContainsKey("name"))
            {
                this.MMName = (jsondata["name"] as string) ?? string.Empty;
            }

            if (jsondata.ContainsKey("city"))
            {
                this.City = (jsondata["city"] as string) ?? string.Empty;
            }

            if (jsondata.ContainsKey("sexType"))
            {
                // Only the exact string M gives Male; any other value, including a non-string,
                // gives Female.
                this.MMSex = (jsondata["sexType"] as string) == "M" ? Protocols.ESex.Male : Protocols.ESex.Female;
            }

            if (jsondata.ContainsKey("constellationName"))
            {
                this.ConstellationName = (jsondata["constellationName"] as string) ?? string.Empty;
            }

            // Age goes through ToString, so a numeric or a string JSON value can parse. vipLevel
            // and reg_time must be strings, because "as string" yields null for other types and
            // TryParse then fails. The local age is reused as the out target for all three.
            int age = 0;
            if (jsondata.ContainsKey("age") && int.TryParse(jsondata["age"].ToString(), out age))
            {
                this.MMAge = age;
            }
            if (jsondata.ContainsKey("vipLevel") && int.TryParse(jsondata["vipLevel"] as string, out age))
            {
                this.MMVIPLevel = age;
                GlobalFunc.Log("vipLevel:::" + MMVIPLevel);
            }
            if (jsondata.ContainsKey("reg_time") && int.TryParse(jsondata["reg_time"] as string, out age))
            {
                this.MMRegTime = age;
            }
            // Hashtable returns null for a missing key, so an absent or non-array photo field
            // leaves the list empty after Clear; non-string entries are skipped.
            var largephotos = jsondata["largephoto"] as ArrayList;
            this.MMLargePhotos.Clear();
            if (largephotos != null)
            {
                for (int i = 0; i < largephotos.Count; i++)
                {
                    string lp = largephotos[i] as string;
                    if (lp != null)
                    {
                        this.MMLargePhotos.Add(lp);
                    }
                }
            }
            var smallphotos = jsondata["smallphoto"] as ArrayList;
            this.MMSmallPhotos.Clear();
            if (smallphotos != null)
            {
                for (int i = 0; i < smallphotos.Count; i++)
                {
                    string sp = smallphotos[i] as string;
                    if (sp != null)
                    {
                        this.MMSmallPhotos.Add(sp);
                    }
                }
            }

            if (jsondata.ContainsKey("bir_r"))
            {
                this.IsMMBigVIP = (jsondata["bir_r"] as string) == "1";
            }

            // 2 maps to BindGuest, 3 to NormalUser and anything else to Guest. The event is
            // broadcast only when the key is present, after UserType is set.
            if (jsondata.ContainsKey("usertype"))
            {
                string type = jsondata["usertype"] as string;
                if (type == "2")
                {
                    this.UserType = EMMUserType.BindGuest;
                }
                else if (type == "3")
                {
                    this.UserType = EMMUserType.NormalUser;
                }
                else
                {
                    this.UserType = EMMUserType.Guest;
                }
                EventManager.BroadcastL2UEvent("L2U_Friend_GetMMUseType", MessengerMode.DONT_REQUIRE_LISTENER);
            }
            if (jsondata.ContainsKey("vip"))
            {
                IsMMVIP = (jsondata["vip"] as string) == "1";
                GlobalFunc.Log("IsMMVIP:::" + IsMMVIP);
            }

            if(jsondata.ContainsKey("sign"))
            {
                MMSign = (jsondata["sign"] as string) ?? string.Empty;
            }

            if (jsondata.ContainsKey("userId"))
            {
                UserID = (jsondata["userId"] as string) ?? string.Empty;
            }

            // Set only on a successful decode. On failure the error is logged and every field
            // keeps its previous value.
            this.HasLoaded = true;
        }
        else
        {
            GlobalFunc.LogError("==mmInfo error: invalid user info");
        }
    }
}

/// <summary>
/// 自己的米米信息
/// </summary>
public class MMSelfInfo : MMInfo
{
    #region Fields
    public EConstellation Constellation;
    public DateTime Birthday = DateTime.MinValue;
    public string PVersion = string.Empty;
    #endregion

    /// <summary>
    /// Decodes userInfo again exactly as received; the backslash removal in the base changed only
    /// the base method's own parameter.
    /// </summary>
    public override void Serialize(string userInfo)
    {
        GlobalFunc.Log("==mmSelfInfo received");
        base.Serialize(userInfo);

        Hashtable jsondata = MiniJSON.jsonDecode(userInfo) as Hashtable;
        if (jsondata != null)
        {
            if (jsondata.ContainsKey("pversion"))
            {
                this.PVersion = (jsondata["pversion"] as string) ?? string.Empty;
            }

            // bir starts at 1990-01-01 for when birthday is absent. If the key exists but TryParse
            // fails, TryParse sets bir to DateTime.MinValue. In both cases Birthday keeps its old
            // value, yet Constellation is still computed from bir.
            DateTime bir = DateTime.Parse("1990-01-01");
            if (jsondata.ContainsKey("birthday") && DateTime.TryParse(jsondata["birthday"] as string, out bir))
            {
                this.Birthday = bir;
            }
            this.Constellation = (EConstellation)GlobalFunc.CalcConstellation(bir);
        }
    }
}
