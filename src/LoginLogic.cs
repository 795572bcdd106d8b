using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Protocols;
using StaticData;

/// <summary>
/// The login flow's state and its replies: account creation and log in, then either the create-role
/// window or the role's entry, and the role login notice that brings the role into the world.
/// </summary>
public class LoginLogic : LogicModule
{
    private static LoginLogic s_LoginLogic = null;

    public static LoginLogic loginLogic
    {
        get
        {
            if (s_LoginLogic == null)
            {
                s_LoginLogic = new LoginLogic();
            }
            return s_LoginLogic;
        }
    }

    private LoginLogic() { }

    #region State

    public bool HasConnectedServer = false;
    /// <summary>
    /// Static tables are loaded once per process (GameMain.PrepareLogin).
    /// </summary>
    public bool InitMainGame = false;
    public bool IsUIResPrepared = false;
    public bool IsResPrepared = false;
    /// <summary>
    /// Set before a disconnect the game makes on purpose, so the disconnect shows no error.
    /// </summary>
    public bool IsThirdLogouting = false;
    public bool IsEnterServerFailed = false;
    public bool IsUseDefaultHeadImg = true;
    public bool IsNewRoleCreated = false;

    private bool m_IsLoginSuccess = false;
    /// <summary>
    /// True once the role is in the world.
    /// </summary>
    public bool IsLoginSuccess
    {
        get { return m_IsLoginSuccess; }
    }

    // What the player changed on the create-role window, reported with the new role.
    public bool m_ChangeName = false;
    public bool m_ChangeSex = false;
    public bool m_ChangeBirthday = false;
    public bool m_ChangeArea = false;

    public string m_HeadPicName = string.Empty;
    public bool m_bSetHeadIconing = false;
    public bool m_bSetHeadIconSuccess = false;

    /// <summary>
    /// Tip texts that take the place of the tips file's (SystemTipsMgr looks here first).
    /// </summary>
    public Dictionary<string, string> m_ErrorCodeDic = new Dictionary<string, string>();

    public PlayerAttrData m_MainPlayerAttr = null;

    public string StrAccount = string.Empty;
    public string StrPwd = string.Empty;
    public string ZoneName = string.Empty;
    public string ServerId = string.Empty;
    public string ServerZoneId = string.Empty;
    public string PictureServerHostUrl = string.Empty;
    public string OssProxy = string.Empty;
    public string ImgProxy = string.Empty;

    // Birthday chosen on the create-role window, as the platform's date picker gives it.
    public string Year = "1990";
    public string Month = "1";
    public string Day = "1";

    public MMSelfInfo MMUseData = new MMSelfInfo();

    private PPhoneInfo m_PhoneInfo = null;
    public PPhoneInfo PhoneInfo
    {
        get
        {
            if (m_PhoneInfo == null)
            {
                m_PhoneInfo = PLoginLogic.GetPhotoInfo();
            }
            return m_PhoneInfo;
        }
    }

    #endregion

    #region LogicModule

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_LOGIN_USERLOGIN_RSP, OnHandleUserLoginRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_LOGIN_CREATE_ACCOUNT_RSP, OnHandleCreateAccountRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_LOGIN_ROLE_LOGIN_NTF, OnHandleRoleLoginNtf);
    }

    public override void RegisterLogicEvent()
    {
        AttachLogicEventProcesser("N2L_PlayerChangeAttrRsp", OnHandlePlayerChangeAttrRsp);
        AttachLogicEventProcesser("N2L_PictureServerUrlChangedNtf", OnHandlePictureServerUrlChangedNtf);
        AttachLogicEventProcesser("N2L_SyncServerTimeNtf", OnHandleSyncServerTimeNtf);
    }

    /// <summary>
    /// On logout the role and login state go; what holds for the whole run (tables loaded, UI and
    /// model resources prepared, the connection flags) stays.
    /// </summary>
    public override void ClearLogicData()
    {
        m_IsLoginSuccess = false;
        IsNewRoleCreated = false;
        m_MainPlayerAttr = null;
        m_ChangeName = m_ChangeSex = m_ChangeBirthday = m_ChangeArea = false;
        m_bSetHeadIconing = false;
        m_HeadPicName = string.Empty;
    }

    #endregion

    #region Net

    void OnHandleCreateAccountRsp(Protocol netMsg)
    {
        CreateAccountRsp rsp = netMsg.GetBody() as CreateAccountRsp;
        if (rsp.errorCode == Error.ErrorID.Error_Success)
        {
            // The login window logs the new account in at once.
            EventManager.BroadcastL2UEvent<string, string, ushort>("L2U_Login_CreateAccountRsp", rsp.req.account, rsp.req.password, rsp.req.platformType);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString()), string.Empty, null, false), null, false);
        }
    }

    void OnHandleUserLoginRsp(Protocol netMsg)
    {
        UserLoginRsp rsp = netMsg.GetBody() as UserLoginRsp;
        if (rsp.errorCode == Error.ErrorID.Error_Success)
        {
            ServerZoneId = rsp.zoneID.ToString();
            PictureServerHostUrl = rsp.pictureServerHostUrl;
            ServerTime.Instance.ResetServerTime(rsp.serverTime);
            ItemBagLogic.Instance.InitDefaultEquip(rsp.dictMaleDefaultCloth ?? new Dictionary<int, int>(), rsp.dictFemaleDefaultCloth ?? new Dictionary<int, int>());

            // The account just used is kept for the next run; the login window's switches decide
            // whether it is filled in again.
            if (!string.IsNullOrEmpty(rsp.account))
            {
                StrAccount = rsp.account;
            }
            PlayerSetting.Account = StrAccount;
            PlayerSetting.AccountPwd = StrPwd;

            if (rsp.roleID == 0)
            {
                UIManager.ShowUISync(EWndID.UI_CreateRole, null, EWndID.UI_Login);
            }
            else
            {
                GameMain.maingame.StartCoroutine(SelectRole(rsp.roleID));
            }
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.errorCode.ToString()), string.Empty, null, false), null, false);
            EventManager.BroadcastL2UEvent("L2U_Login_UserLoginFailed");
        }
    }

    void OnHandleRoleLoginNtf(Protocol netMsg)
    {
        RoleLoginNtf ntf = netMsg.GetBody() as RoleLoginNtf;
        if (ntf.errorCode != Error.ErrorID.Error_Success)
        {
            // The failed entry ends the connection; the disconnect that follows is expected.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ntf.errorCode.ToString()), string.Empty, null, false), null, false);
            IsEnterServerFailed = true;
            ClientNet.DisconnectServer();
            return;
        }

        PlayerLoginInfo info;
        if (ntf.infos.TryGetValue(EPlayerInfoType.SystemSetting, out info))
        {
            ServerSetting.SetSystemSetting(info as SystemSettingNtf);
        }

        PlayerAttrData attrData = new PlayerAttrData();
        if (ntf.infos.TryGetValue(EPlayerInfoType.Attr, out info) && info is PlayerAttrClientNtf)
        {
            PlayerAttrClientNtf attrNtf = (PlayerAttrClientNtf)info;
            attrNtf.Decode();
            attrData.Merge(attrNtf.AttrsDict);
        }
        attrData.SetRoleId(ntf.roleId);

        if (ntf.infos.TryGetValue(EPlayerInfoType.Buff, out info) && info is PlayerBuffNtf)
        {
            BuffLogic.Instance.DictBuffs = ((PlayerBuffNtf)info).m_dictBuffs;
        }

        if (GamePlayer.MainPlayer != null)
        {
            GamePlayer.DestoryPlayer(GamePlayer.MainPlayer);
        }
        GamePlayer.CreatePlayer(attrData, true);
        m_MainPlayerAttr = attrData;

        SendThirdLoginInfo(attrData.RoleId, attrData.Name, attrData.Level, IsNewRoleCreated ? "createRole" : "enterServer", attrData.CreateTimeStamp);
        PCommonLogic.SendEnterWorldMessage();
        MallLogic.Instance.LoadMallData();
        FriendLogic.Instance.LoadFriendData();

        GameMain.maingame.StartCoroutine(EnterWorld());
    }

    void OnHandlePlayerChangeAttrRsp(Protocol netMsg)
    {
        PlayerChangeAttrRsp rsp = netMsg.GetBody() as PlayerChangeAttrRsp;
        if (m_bSetHeadIconing && rsp.req != null && rsp.req.dictAttrs.ContainsKey("HeadIcon"))
        {
            m_bSetHeadIconSuccess = !rsp.dictErrors.ContainsKey("HeadIcon");
            m_bSetHeadIconing = false;
        }
    }

    void OnHandlePictureServerUrlChangedNtf(Protocol netMsg)
    {
        PictureServerUrlChangedNtf ntf = netMsg.GetBody() as PictureServerUrlChangedNtf;
        PictureServerHostUrl = ntf.pictureServerUrl;
        OssProxy = ntf.OssProxy;
        ImgProxy = ntf.ImgProxy;
    }

    void OnHandleSyncServerTimeNtf(Protocol netMsg)
    {
        ServerTime.Instance.ResetServerTime((netMsg.GetBody() as SyncServerTimeNtf).serverTime);
    }

    #endregion

    #region World

    /// <summary>
    /// Builds the role's body, then leaves the login windows for the world map, its window and its music.
    /// </summary>
    IEnumerator EnterWorld()
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        IEnumerator itor = null;
        if (!IsResPrepared)
        {
            itor = PrepareModelResource();
            while (itor.MoveNext()) yield return null;
            IsResPrepared = true;
        }

        itor = GamePlayer.MainPlayer.CreateBody(EGameLayer.Player_SceneBody, true);
        while (itor.MoveNext()) yield return null;

        UIManager.DestroyAllUI();
        itor = SceneLoader.LoadStageScene("NewWorldMap");
        while (itor.MoveNext()) yield return null;
        if (MSceneBehaviour.Current != null)
        {
            WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (worldScene != null) worldScene.ReFreshBuildingStaus();
        }

        itor = UIManager.ShowUIAsync(EWndID.UI_World, null);
        while (itor.MoveNext()) yield return null;

        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World);
        m_IsLoginSuccess = true;
        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);

        if (!string.IsNullOrEmpty(PictureServerHostUrl))
        {
            GetOSSToken();
        }
    }

    /// <summary>
    /// Enters with the account's role once the model resources are there: the role login notice
    /// builds its body at once (as the create-role window prepares them before it sends this).
    /// </summary>
    IEnumerator SelectRole(ulong roleID)
    {
        if (!IsResPrepared)
        {
            IEnumerator itor = PrepareModelResource();
            while (itor.MoveNext()) yield return null;
            IsResPrepared = true;
        }

        SelectRoleReq msg = new SelectRoleReq();
        msg.roleID = roleID;
        msg.os = PCommonLogic.CurDeviceOS;
        ClientNet.SendMessage(msg);
        CommonUI.Instance.NetWaitControl.StartWaiting(new[] { ProtoID.CMD_LOGIN_ROLE_LOGIN_NTF }, false);
    }

    /// <summary>
    /// The bone, the default skin and the standing clips every role body is built from.
    /// </summary>
    public IEnumerator PrepareModelResource()
    {
        BoneLoader boneLoader = BoneLoader.LoadBone();
        SkinLoader skinLoader = SkinLoader.LoadDefaultSkin();
        while (!boneLoader.AssetReady || !skinLoader.AssetReady)
        {
            yield return null;
        }

        IEnumerator itor = AnimationLoader.LoadStandAni();
        while (itor.MoveNext()) yield return null;
    }

    /// <summary>
    /// Back from the tutorial: its resources go and the role returns to the world.
    /// </summary>
    public void AfterNoviceTeach()
    {
        NoviceTeachLogic.Instance.ReleaseRes();
        NoviceTeachLogic.Instance.Skip = false;
        GameMain.maingame.StartCoroutine(EnterWorld());
    }

    #endregion

    #region Requests

    public void RemeberTempAcc(string account, string pwd)
    {
        StrAccount = account;
        StrPwd = pwd;
    }

    public string GetLocationNameById(int locationId)
    {
        LocationStaticData data = GlobalFunc.GetStaticDataById<LocationStaticData>(locationId);
        return data != null ? data.Name : SystemTips.GetTipsContent("All_NotConfig");
    }

    /// <summary>
    /// Asks the server to make the picture the role's head; m_bSetHeadIconing holds until the
    /// answer, m_bSetHeadIconSuccess then tells how it went.
    /// </summary>
    public void SetHeadIcon(string headIcon)
    {
        m_bSetHeadIconing = true;
        m_bSetHeadIconSuccess = false;
        PlayerChangeAttrReq req = new PlayerChangeAttrReq();
        req.dictAttrs.Add("HeadIcon", headIcon);
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// Fetches the picture server's storage token for the role, once at a time.
    /// </summary>
    public void GetOSSToken()
    {
        if (GamePlayer.MainPlayer != null && !StSToken.s_IsLoading)
        {
            GameMain.maingame.StartCoroutine(LoadOSSToken(GamePlayer.MainPlayer.PlayerAttr.AttrData));
        }
    }

    IEnumerator LoadOSSToken(PlayerAttrData attrData)
    {
        StSToken.s_IsLoading = true;
        IEnumerator itor = OSSPhotoLoader.GetStsTokenLoader(attrData.RoleId, ServerZoneId, attrData.AuthSessionId).GetStsToken();
        while (itor.MoveNext()) yield return null;
        StSToken.s_IsLoading = false;
    }

    /// <summary>
    /// Tells the platform which role plays and what just happened to it (entered, created,
    /// levelled up).
    /// </summary>
    public void SendThirdLoginInfo(ulong roleId, string roleName, int roleLevel, string eventType, DateTime createTime)
    {
        GlobalFunc.Log("third login info: " + eventType + " " + roleId + " " + createTime);
        PUserInfo userInfo = new PUserInfo();
        userInfo.AccountID = StrAccount;
        userInfo.UserName = StrAccount;
        userInfo.PID = ((int)PCommonLogic.PlatformID).ToString();
        userInfo.ServerID = ServerId;
        userInfo.ServerName = ZoneName;
        userInfo.RoleId = roleId.ToString();
        userInfo.RoleName = roleName;
        userInfo.RoleLevel = roleLevel.ToString();
        PRoleInfo roleInfo = new PRoleInfo();
        roleInfo.RoleID = userInfo.RoleId;
        roleInfo.RoleName = roleName;
        roleInfo.RoleLevel = userInfo.RoleLevel;
        userInfo.RoleInfoList.Add(roleInfo);
        PCommonLogic.SendUserInfoMessage(userInfo);
    }

    public void RequestMMVipReward()
    {
        ClientNet.SendMessage(new GetMomoMemberStateReq());
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_MOMO_MEMBER_STATE_RSP);
    }

    /// <summary>
    /// The platform's answer to PCommonLogic.GetSelfMMInfo: the player's own platform profile.
    /// </summary>
    public void OnGetMMUserInfo(string msg)
    {
        MMUseData.Serialize(msg);
    }

    #endregion
}
