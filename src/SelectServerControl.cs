/*
 * Builds and shows the server picker, then connects to the chosen server. On show, the server list
 * is rebuilt from a JSON string given by PLoginLogic and from SystemSetting.ServerList, then
 * sorted, and a default server is picked from the last-used id. Later, opening the list, selecting
 * a server or entering the game calls AddServerList(false), which only refreshes server states by
 * IP. List rows are taken from a pool and returned to it when the list hides. Entering a server
 * shifts the two remembered server ids and stores them in PlayerSetting.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SelectServerControl : UIWindow
{
    [SerializeField]
    Text m_TxtSelectedServer;

    [SerializeField]
    Transform m_ServerItemParent;

    [SerializeField]
    GameObject m_PreServerItem;

    [SerializeField]
    GameObject m_Content;

    [SerializeField]
    GameObject[] m_Btns;

    [SerializeField]
    ServerItem m_LastServerFirst;

    [SerializeField]
    ServerItem m_LastServerSecond;

    [SerializeField]
    GameObject m_ShowLoginBoxButton;

    [SerializeField]
    Text m_VersionCodeText;

    [SerializeField]
    GameObject m_LoadingGO;

    /// <summary>
    /// All known servers. It is cleared and refilled on each show and only has its states updated
    /// after that.
    /// </summary>
    List<ServerInfo> m_ServerInfoList = new List<ServerInfo>();

    /// <summary>
    /// Rows now shown in the list. OnHideServerList moves them back to m_ServerItemPool.
    /// </summary>
    List<ServerItem> m_ServerItemList = new List<ServerItem>();

    /// <summary>
    /// Hidden rows kept for reuse, so reopening the list does not instantiate new ones.
    /// </summary>
    List<ServerItem> m_ServerItemPool = new List<ServerItem>();

    /// <summary>
    /// Ids of the last and second-to-last servers entered; -1 means no server.
    /// </summary>
    int m_LastServerIdFirst;
    int m_LastServerIdSecond;

    ServerInfo m_CurSelectServerInfo;

    APKInfo m_ApkInfo;

    protected override void PrepareToShow(object uiData)
    {
        OnHandleLoadingGameObject(false);

        this.m_Content.SetActive(false);

        this.m_VersionCodeText.text = string.Empty;

        m_ServerInfoList.Clear();

        if(PCommonLogic.PlatformID == Protocols.EPID.Internal)
        {
            // ShowSelectSeverBtns always hides the login-box button, so in the else branch that
            // button must be shown after the call, not before.
            ShowSelectSeverBtns(true);
        }else
        {
            ShowSelectSeverBtns(false);
            this.m_ShowLoginBoxButton.SetActive(true);
        }


        // JSON servers are added first and SystemSetting servers after them, and then all are
        // sorted with ServerInfo.CompareTo.
        AddServerList(true);
            m_ServerInfoList.AddRange(SystemSetting.ServerList);
            m_ServerInfoList.Sort();

        m_LastServerIdFirst = PlayerSetting.LastServerIdFirst;
        m_LastServerIdSecond = PlayerSetting.LastServerIdSecond;
        
        // The same id in both slots would show one server twice, so the second slot is emptied.
        if(m_LastServerIdFirst==m_LastServerIdSecond)
        {
           m_LastServerIdSecond=-1;
        }
        if (m_ServerInfoList.Count > 0)
        {
            // Falls back to the first server after sorting when the last-used id is not in the
            // list.
            ServerInfo defaultServerInfo = m_ServerInfoList.Find(s=>s.m_ServerId==m_LastServerIdFirst);
            if (defaultServerInfo == null)  defaultServerInfo = m_ServerInfoList[0];
            m_TxtSelectedServer.text = defaultServerInfo.m_ServerName;
            m_CurSelectServerInfo = defaultServerInfo;
        }
        else
        {
            GlobalFunc.LogError("no server");
        }

        m_ApkInfo = null;
    }

    protected override void ReadyToShow(object uiData)
    {
        EventManager.AddU2UEventListener<bool>("U2U_Third_ShowSelectServerBtns", ShowSelectSeverBtns);
        EventManager.AddL2UEventListener<bool>("L2U_Login_HandleLoadingGameObject", OnHandleLoadingGameObject);
        EventManager.AddP2UEventListener<APKInfo>("P2U_GetAPKInfo", OnHandleGetAPKInfo);
    }

    protected override void AlreadyHide()
    {
        EventManager.RemoveU2UEventListener<bool>("U2U_Third_ShowSelectServerBtns", ShowSelectSeverBtns);
        EventManager.RemoveL2UEventListener<bool>("L2U_Login_HandleLoadingGameObject", OnHandleLoadingGameObject);
        EventManager.RemoveL2UEventListener<APKInfo>("P2U_GetAPKInfo", OnHandleGetAPKInfo);
    }

    void OnHandleGetAPKInfo(APKInfo apkInfo)
    {
        this.m_ApkInfo = apkInfo;
        OnEnterGame();
    }


    void OnHandleLoadingGameObject(bool isShow)
    {
        this.m_LoadingGO.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// With isInit true, each parsed server is added as a new entry. With isInit false, nothing is
    /// added; only m_ServerState is copied onto every existing entry whose IP matches, and that
    /// includes entries that came from SystemSetting.
    /// </summary>
    void AddServerList(bool isInit)
    {
        string serverlist = PLoginLogic.GetServerInfo();
        GlobalFunc.Log("Login:serverlist from versionServer:" + serverlist);
        Hashtable Json = MiniJSON.jsonDecode(serverlist) as Hashtable;
        if (Json != null)
        {
            string sversioncode = string.Empty;
            ArrayList serverInfoInternet = null;
            if (Json.ContainsKey("versioncode"))
            {
                // A key that is present but not a string gives null, which skips the version text
                // below; a missing key leaves an empty string, which is still shown.
                sversioncode = Json["versioncode"] as string;
            }

            if (sversioncode != null)
            {
                m_VersionCodeText.text = SystemTips.GetTipsContent("All_VersionNumber", sversioncode);
            }

            if (Json.ContainsKey("servers"))
            {
                serverInfoInternet = Json["servers"] as ArrayList;
            }

            if (serverInfoInternet != null)
            {
                // j counts only entries that are Hashtables, so m_GetIndex is the 1-based position
                // among valid entries. For example, with entries [table, null, table], the indices
                // are 1 and 2.
                int j = 0;
                for (int i = 0; i < serverInfoInternet.Count; i++)
                {
                    Hashtable dataItem = serverInfoInternet[i] as Hashtable;
                    if (dataItem != null)
                    {
                        j++;
                        string sstate = "0";
                        string soid = "0";
                        string sstr = string.Empty;
                        string ssection = "0";
                        string sip = "127.0.0.1";
                        string sname = string.Empty;
                        string sSectionid = string.Empty;
                        string sServerid = string.Empty;
                        if (dataItem.ContainsKey("state"))
                        {
                            sstate = dataItem["state"] as string;
                        }

                        if (dataItem.ContainsKey("id"))
                        {
                            soid = dataItem["id"] as string;
                        }

                        if (dataItem.ContainsKey("str"))
                        {
                            sstr = dataItem["str"] as string;
                        }

                        if (dataItem.ContainsKey("section"))
                        {
                            ssection = dataItem["section"] as string;
                        }

                        if (dataItem.ContainsKey("ip"))
                        {
                            sip = dataItem["ip"] as string;
                        }

                        if (dataItem.ContainsKey("name"))
                        {
                            sname = dataItem["name"] as string;
                        }

                        if (dataItem.ContainsKey("sectionid"))
                        {
                            sSectionid = dataItem["sectionid"] as string;
                        }
                        else
                        {
                            GlobalFunc.LogError("ServerInfo from urlxml need the key: sectionid     serverName:" + sname);
                        }

                        if (dataItem.ContainsKey("serverid"))
                        {
                            sServerid = dataItem["serverid"] as string;
                        }
                        else
                        {
                            GlobalFunc.LogError("ServerInfo from urlxml need the key: serverid     serverName:" + sname);
                        }


                        ServerInfo info = new ServerInfo();
                        int iValue = 0;
                        // A missing or non-numeric value leaves the field at 0, because a null
                        // string simply fails TryParse.
                        if (int.TryParse(sstate, out iValue))
                        {
                            info.m_ServerState = iValue;
                        }

                        if (int.TryParse(soid, out iValue))
                        {
                            info.m_ServerSortedId = iValue;
                        }

                        info.m_ServerDes = sstr;
                        info.m_ServerIp = sip;
                        info.m_ServerName = sname;
                        // The port always comes from SystemSetting.GatePort; the JSON has no port
                        // key.
                        info.m_ServerPort = SystemSetting.GatePort;
                        info.m_StrServerMMId = sSectionid;
                        info.m_GetIndex = j;
                        if (int.TryParse(ssection, out iValue))
                        {
                            info.m_ServerRecommend = iValue;
                        }

                        if (int.TryParse(sServerid, out iValue))
                        {
                            info.m_ServerId = iValue;
                        }

                        if(isInit)
                          m_ServerInfoList.Add(info);
                        else
                        {
                            for (int ii = 0; ii < m_ServerInfoList.Count; ii++)
                            {
                                if(m_ServerInfoList[ii].m_ServerIp==info.m_ServerIp)
                                {
                                    m_ServerInfoList[ii].m_ServerState = info.m_ServerState;
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Besides toggling the buttons, this always hides the login-box button, and hiding the buttons
    /// also closes the list content.
    /// </summary>
    void ShowSelectSeverBtns(bool isShow)
    {
        for (int i = 0; i < this.m_Btns.Length;i++ )
        {
            m_Btns[i].SetActive(isShow);
        }
        if(!isShow)
        {
            m_Content.SetActive(false);
        }
        this.m_ShowLoginBoxButton.SetActive(false);
    }

    /// <summary>
    /// States are refreshed first, so the two last-server slots and the rows show current state. A
    /// remembered id that is no longer listed is reset to -1 and its slot hidden.
    /// </summary>
    void ShowServerList()
    {
        AddServerList(false);
        ServerInfo info = m_ServerInfoList.Find(ServerInfo=>ServerInfo.m_ServerId==m_LastServerIdFirst);
        if(info!=null)
        {
            m_LastServerFirst.RefreshData(info);
        }
        else
        {
            m_LastServerIdFirst=-1;
            m_LastServerFirst.gameObject.SetActive(false);
        }
        info = m_ServerInfoList.Find(ServerInfo => ServerInfo.m_ServerId == m_LastServerIdSecond);
        if (info != null)
        {
            m_LastServerSecond.RefreshData(info);
        }
        else
        {
            m_LastServerIdSecond = -1;
            m_LastServerSecond.gameObject.SetActive(false);
        }
        for (int i = 0; i < m_ServerInfoList.Count; i++ )
        {
            ServerInfo serverInfo = m_ServerInfoList[i];
            ServerItem item = null;
            if (m_ServerItemPool.Count > 0)
            {
                item = m_ServerItemPool[0];
                m_ServerItemPool.RemoveAt(0);
            }
            else
            {
                // New rows start inactive under m_ServerItemParent; RefreshData activates them.
                item = GameObject.Instantiate(m_PreServerItem).GetComponent<ServerItem>();
                item.InitTemplate(m_ServerItemParent, this);
            }
            item.RefreshData(serverInfo);
            m_ServerItemList.Add(item);
        }
        m_Content.SetActive(true);
    }

    public void OnShowServerList()
    {
        ShowServerList();
    }

    /// <summary>
    /// A server under maintenance still becomes the current choice, and its description is shown as
    /// a tip. The list hides even when the item or its info is null.
    /// </summary>
    public void SelectServer(ServerItem serverItem)
    {
        if (serverItem != null && serverItem.m_ServerInfo != null)
        {
            m_CurSelectServerInfo = serverItem.m_ServerInfo;
            if ((ServerStates)serverItem.m_ServerInfo.m_ServerState == ServerStates.Maintain)
            {
                //服务器维护提示
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(serverItem.m_ServerInfo.m_ServerDes, string.Empty, null));
            }
            m_TxtSelectedServer.text = serverItem.m_ServerInfo.m_ServerName;
        }
        OnHideServerList();
    }

    public void OnHideServerList()
    {
        // Each row's info is cleared before it goes back to the pool, so a pooled row refers to no
        // server.
        while (m_ServerItemList.Count > 0)
        {
            ServerItem item = m_ServerItemList[0];
            item.ClearData();
            item.gameObject.SetActive(false);
            m_ServerItemPool.Add(item);
            m_ServerItemList.RemoveAt(0);
        }
        m_Content.SetActive(false);
    }

    /// <summary>
    /// On non-PC devices with no APK info yet, an async request is sent. The P2U_GetAPKInfo handler
    /// stores the reply and calls this method again, and that second call sends no further request.
    /// States are refreshed before bCanEnter is computed, so a server that went into maintenance is
    /// caught.
    /// </summary>
    public void OnEnterGame()
    {
        OnHandleLoadingGameObject(true);
        if(m_ApkInfo==null&&PCommonLogic.CurDeviceOS != Protocols.EDeviceOS.PC)
        {
            PCommonLogic.ReqAPKInfoAsyn();
        }
        AddServerList(false);
        bool bCanEnter = m_CurSelectServerInfo != null && m_CurSelectServerInfo.m_ServerState != (int)ServerStates.Maintain;
        if (m_CurSelectServerInfo != null)
        {
            if (bCanEnter)
            {
                    GlobalFunc.Log(m_CurSelectServerInfo.m_ServerIp + "  :  " + m_CurSelectServerInfo.m_ServerPort);
                    ClientNet.ConnectServer(m_CurSelectServerInfo.m_ServerIp, m_CurSelectServerInfo.m_ServerPort);
                    SaveServerId(m_CurSelectServerInfo.m_ServerId);
            }
            else
            {
                OnHandleLoadingGameObject(false);
                 //服务器维护提示
                 CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(m_CurSelectServerInfo.m_ServerDes, string.Empty, null));
            }
        }
        else
        {
            GlobalFunc.LogError("have not a default server");
        }
    }

    /// <summary>
    /// The fallback to index 0 requires a non-empty list. The old first id moves to the second
    /// slot. For example, with first 7 and second 3, entering 3 gives first 3 and second 7;
    /// entering 7 again when first is 7 makes both 7, so the second becomes -1.
    /// </summary>
    void SaveServerId(int serverId)
    {
        ServerInfo info = m_ServerInfoList.Find(ServerInfo => ServerInfo.m_ServerId == serverId);
        if (info == null) 
            info = m_ServerInfoList[0];

        //临时用（改变区选中的服务器名称）
        LoginLogic.loginLogic.ZoneName = info.m_ServerName;
        LoginLogic.loginLogic.ServerId = info.m_StrServerMMId;
        m_LastServerIdSecond = m_LastServerIdFirst;
        m_LastServerIdFirst = serverId;
        
        if(m_LastServerIdFirst == m_LastServerIdSecond)
        {
            m_LastServerIdSecond = -1;
        }
        PlayerSetting.LastServerIdFirst = m_LastServerIdFirst;
        PlayerSetting.LastServerIdSecond = m_LastServerIdSecond;
    }

    /// <summary>
    /// Returns false on a non-PC device with no APK info, when the server APK or resource version
    /// is higher than the local one, or when either server version is 0. For example, ServerApkVer
    /// 5 against LocalApkVer 4 shows a tip whose OK button quits the application.
    /// </summary>
    bool CheckApkInfo()
    {
        bool canEnter = true;
        if (this.m_ApkInfo == null && PCommonLogic.CurDeviceOS != Protocols.EDeviceOS.PC)
        {
            canEnter = false;
        }
        if (this.m_ApkInfo != null)
        {
            if (this.m_ApkInfo.ServerApkVer > this.m_ApkInfo.LocalApkVer || this.m_ApkInfo.ServerResVer > this.m_ApkInfo.LocalResVer)
            { //退出游戏
                canEnter = false;
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NewResourceExitGame"), string.Empty, null), OnExitGame);
            }
            else if (this.m_ApkInfo.ServerResVer == 0 || this.m_ApkInfo.ServerApkVer == 0)
            {
               canEnter = false;
            }
        }

        return canEnter;
    }

    void OnExitGame()
    {
        Application.Quit();
    }

    public void ShowLoginBox()
    {
        PCommonLogic.SendLoginMessage();
    }
}
