/*
 * Receives string callbacks from third-party login and platform code and passes their results on
 * to game logic. The nearby-players handler decodes a JSON reply, keeps entries with a usable
 * distance, sorts them nearest first and hands them to the friend logic. The birthday handlers
 * store the year, month or day on the login logic and raise a change event. Share success and
 * logout are forwarded. The object survives scene loads, so callbacks can still reach it after a
 * scene change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ThirdCallBackManager : MonoBehaviour
{
    void Awake()
    {
        DontDestroyOnLoad(this);
    }

    #region 获取附近玩家

    private void OnGetNearByPlayers(string msg)
    {
        // Every backslash is removed from the reply before it is decoded as JSON.
        msg = msg.Replace("\\", string.Empty);
        GlobalFunc.Log("OnGetNearByPlayers:" + msg);
        Hashtable jData = MiniJSON.jsonDecode(msg) as Hashtable;
        if (jData != null)
        {
            string result = string.Empty;
            ArrayList dataArr = null;
            string code = string.Empty;

            if (jData.ContainsKey("result"))     //返回结果
            {
                result = jData["result"] as string;
            }
            if (jData.ContainsKey("data"))       //返回数据
            {
                dataArr = jData["data"] as ArrayList;
            }
            if (jData.ContainsKey("code"))      //返回提示
            {
                code = jData["code"] as string;
            }
            // A result of "0" means success with a player array, "-1" shows the code text in a
            // tips box, and any other value is only logged.
            if (result == "0")
            {
                if (dataArr != null)
                {
                    List<NearPlayerInfo> playerList = new List<NearPlayerInfo>();
                    for (int i = 0; i < dataArr.Count; ++i)
                    {
                        Hashtable playerInfo = dataArr[i] as Hashtable;
                        if (playerInfo != null)
                        {
                            string userID = string.Empty;
                            string strDistance = string.Empty;
							// A missing userId is logged, but the entry is still kept with an
							// empty ID if its distance parses.
							if (playerInfo.ContainsKey("userId"))
                            {
                                userID =playerInfo["userId"] as string;
                            }
                            else
                            {
                                GlobalFunc.LogError("have not get userId");
                            }
                            if (playerInfo.ContainsKey("distance"))
                            {
                                strDistance = playerInfo["distance"] as string;
                            }
                            else
                            {
                                GlobalFunc.LogError("have not get distance");
                            }
							
							float distance = 0;
							// Entries whose distance is missing, not a number or negative are
							// dropped. Example: "12.5" gives 12.5, while "" or "-3" is skipped.
							if(float.TryParse(strDistance, out distance) && distance >= 0)
							{
                            NearPlayerInfo info = new NearPlayerInfo();
							info.UserID = userID;
							info.Distance = distance;
							playerList.Add(info);
							}
                        }
                    }
                    // Sorts ascending by distance. For 3.0 and 1.5 the difference is positive, so
                    // 3.0 goes after 1.5, and equal distances compare as 0.
                    playerList.Sort(new System.Comparison<NearPlayerInfo>((a,b) => 
                    {
                        int res = 0;
                        if (a.Distance - b.Distance > 0)
                        {
                            res = 1;
                        }
                        else if (a.Distance - b.Distance < 0)
                        {
                            res = -1;
                        }
                        return res;
                    }));
                    FriendLogic.Instance.AddNearPlayers(playerList);
                }
            }
            else if (result == "-1")
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(code, string.Empty, null, false));
            }
            else
            {
                GlobalFunc.LogError("OnGetNearByPlayers error :" + result);
            }
        }
        else
        {
            GlobalFunc.LogError("have not get info from third login");
        }

        // The event fires after every reply, even one that fails to decode, so listeners learn the
        // request finished either way.
        EventManager.BroadcastU2UEvent("U2U_Third_NearbyPlayers");
    }

    #endregion

    #region 日期回调

    private void GetAndroidMsgDay(string day)
    {
        LoginLogic.loginLogic.Day = day;
        EventManager.BroadcastU2UEvent("U2U_Third_BirthdayChange");
    }

    private void GetAndroidMsgMonth(string month)
    {
        LoginLogic.loginLogic.Month = month;
        EventManager.BroadcastU2UEvent("U2U_Third_BirthdayChange");
    }

    private void GetAndroidMsgYear(string year)
    {
        LoginLogic.loginLogic.Year = year;
        EventManager.BroadcastU2UEvent("U2U_Third_BirthdayChange");
    }
    #endregion

    #region 分享回调
    private void OnShareSuc(string uiFlag)
    {
        ShareLogic.Instance.OnShareSuc(uiFlag);
    }
    #endregion
    
    #region ios 
    private void GetIOSBirthDay(string birth)
    {
        GlobalFunc.Log("GetIOSBirthDay:" + birth);
        if(string.IsNullOrEmpty(birth))
        {
            return;
        }

        // Expects "year|month|day". With fewer than three parts the indexing throws and the
        // birthday event is not raised.
        string[] ymd = birth.Split('|');
        LoginLogic.loginLogic.Year = ymd[0];
        LoginLogic.loginLogic.Month = ymd[1];
        LoginLogic.loginLogic.Day = ymd[2];
        EventManager.BroadcastU2UEvent("U2U_Third_BirthdayChange");
    }

    public void OnMessageLogout(string msg)
    {
        // Without a server connection the message is ignored.
        if (LoginLogic.loginLogic.HasConnectedServer)
        {
            LoginLogic.loginLogic.IsThirdLogouting = true;
            ClientNet.DisconnectServer();
            GameMain.maingame.m_AccountData = null;
            GameMain.maingame.LogoutGame();
        }
    }
    #endregion
}
