/*
 * Plain holder pairing a nearby player's distance and user id with their UserInfo.
 */
using Protocols;

public class NearPlayerInfo
{
    public float Distance { get; set; }
    public string UserID { get; set; }

    UserInfo userinfo = null;
	public UserInfo userInfo
    {
        get { return userinfo; }
        set { userinfo = value; }
    }
}
