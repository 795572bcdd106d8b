/*
 * Data objects that the game fills and sends to the platform SDK as JSON. PParamInfo's GetMapJson
 * returns null unless overridden. PUserInfo and PRoleInfo each flatten their fields into a string
 * map. PUserInfo.ToString nests its own map together with a list of role maps for
 * PCommonLogic.SendUserInfoMessage.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class PParamInfo
{
    protected PParamInfo()
    {

    }

    public virtual Dictionary<string, string> GetMapJson()
    {
        return null;
    }
}

//用户信息
public class PUserInfo : PParamInfo
{
    public string UserName = string.Empty;

    public string AccountID = string.Empty;
    /// <summary>
    /// 平台UID
    /// </summary>
    public string PID = string.Empty;
    /// <summary>
    /// 平台UID
    /// </summary>
    public string PUID = string.Empty;

    public string ServerID = string.Empty;

    public string ServerName = string.Empty;

    public string MainRoleInfo = string.Empty;

    public string RoleId = string.Empty;

    public string RoleName = string.Empty;

    public string RoleLevel = string.Empty;

    public string PaymentString = string.Empty;

    public string Money = string.Empty;

    public string Group = string.Empty;

    public string VipLevel = string.Empty;

    public List<PRoleInfo> RoleInfoList = new List<PRoleInfo>();


    public override Dictionary<string, string> GetMapJson()
    {
        // Values go under lower-case keys; MainRoleInfo and RoleInfoList are left out of this map.
        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("accountid", AccountID);
        map.Add("username", UserName);
        map.Add("pid", PID);
        map.Add("puid", PUID);

        map.Add("serverid", ServerID);
        map.Add("servername", ServerName);

        map.Add("roleid", RoleId);
        map.Add("rolename", RoleName);
        map.Add("rolelevel", RoleLevel);

        map.Add("paymentstring", PaymentString);
        map.Add("money", Money);
        map.Add("group", Group);

        map.Add("viplevel", VipLevel);

        return map;
    }

    public override string ToString()
    {
        // Produces {"user":{...},"role":[...]}. With no roles, the role array is empty rather than
        // absent. Example: one role gives a one-element role array holding its roleid, rolename
        // and rolelevel.
        Hashtable userInfo = new Hashtable();
        ArrayList roleArr = new ArrayList();

        for (int i = 0; i < RoleInfoList.Count; i++)
        {
            PRoleInfo info = RoleInfoList[i];
            roleArr.Add(info.GetMapJson());
        }

        userInfo.Add("user", GetMapJson());
        userInfo.Add("role", roleArr);

        return MiniJSON.jsonEncode(userInfo);
    }
}

//角色信息
public class PRoleInfo : PParamInfo
{
    public string RoleID = string.Empty;

    public string RoleName = string.Empty;

    public string RoleLevel = string.Empty;

    /// <summary>
    /// Uses the same three keys as the role fields in the user map.
    /// </summary>
    public override Dictionary<string, string> GetMapJson()
    {
        Dictionary<string, string> map = new Dictionary<string, string>();

        map.Add("roleid", RoleID);
        map.Add("rolename", RoleName);
        map.Add("rolelevel", RoleLevel);

        return map;
    }
}
