/*
 * Runs the account login panel. It fills the account and password fields from saved player
 * settings, checks the input and sends a UserLoginReq. It also logs in straight after a
 * create-account response, or sends a guest login once the player confirms. Login event listeners
 * are added on enable and removed on disable, so failure and create-account responses reach the
 * window only while it is enabled. Toggle changes are written straight to PlayerSetting, and the
 * quick-login button is shown only on the Internal platform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class LoginControl : UIWindow
{
    [SerializeField]
    InputField m_InputAccount;

    [SerializeField]
    InputField m_InputPassword;

    [SerializeField]
    Toggle m_ToggleSaveAccount;

    [SerializeField]
    Toggle m_ToggleSavePW;

    [SerializeField]
    RegisterControl m_RegisterUI;

    [SerializeField]
    GameObject  m_LoginUI;

    [SerializeField]
    GameObject m_QuickLoginBtn;

    /// <summary>
    /// DontDestroyOnLoad keeps this window alive across scene loads. The toggles and input fields
    /// are then filled from the same PlayerSetting flags that the toggle callbacks later write.
    /// </summary>
    protected override void OnDoAwake()
    {
        ShowLoinUI();
        //初始记忆 账号服务器
        DontDestroyOnLoad(this.gameObject);
        InitToggleState();
        _InitAcc();

        if(PCommonLogic.PlatformID == Protocols.EPID.Internal)
        {
            m_QuickLoginBtn.gameObject.SetActive(true);
        }
        else
        {
            m_QuickLoginBtn.SetActive(false);
        }
    }

    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener("L2U_Login_UserLoginFailed",OnHandleLoginFailed);
        EventManager.AddL2UEventListener<string, string, ushort>("L2U_Login_CreateAccountRsp",OnHandleCreateAccountRsp);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_Login_UserLoginFailed", OnHandleLoginFailed);
        EventManager.RemoveL2UEventListener<string, string, ushort>("L2U_Login_CreateAccountRsp", OnHandleCreateAccountRsp);
    }

    public void OnCreateAccountRandom()
    {

    }

    /// <summary>
    /// Logs in at once with the credentials from a create-account response. Unlike OnLogin, it
    /// takes the platform type from the response, sets puid to the account and does not call
    /// RemeberTempAcc. A null PhoneInfo leaves the model and channel names empty.
    /// </summary>
    void OnHandleCreateAccountRsp(string account, string pwd, ushort platformType)
    {
        PPhoneInfo nPhoneInfo = LoginLogic.loginLogic.PhoneInfo;
        UserLoginReq loginReq = new UserLoginReq();
        loginReq.account = account;
        loginReq.password = pwd;
        loginReq.platformType = platformType;
        loginReq.puid = account;

        loginReq.os = PCommonLogic.CurDeviceOS;
        loginReq.PhoneModelName = nPhoneInfo != null ? nPhoneInfo.PhoneModelName : string.Empty;
        loginReq.ChannelName = nPhoneInfo != null ? nPhoneInfo.ChannelName : string.Empty;

        ClientNet.SendMessage(loginReq);
        // The wait is keyed on the login response id, not the create-account one.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_LOGIN_USERLOGIN_RSP);
    }

    /// <summary>
    /// A failed login clears both fields, including values that were filled from saved settings.
    /// </summary>
    void OnHandleLoginFailed()
    {
        this.m_InputAccount.text = string.Empty;
        this.m_InputPassword.text = string.Empty;
    }

    void InitToggleState()
    {
        this.m_ToggleSaveAccount.isOn = PlayerSetting.RemeberAccount;
        this.m_ToggleSavePW.isOn = PlayerSetting.RemeberPwd;
    }

    public void OnSignIn()
    {
        m_RegisterUI.PrepareReg();
    }

    /// <summary>
    /// The account is checked before the password, so when both are empty only the empty-account
    /// tip shows. The typed values go to RemeberTempAcc before the request is sent.
    /// </summary>
    public void OnLogin()
    {
        if (this.m_InputAccount.text.Length > 0)
        {
            if (this.m_InputPassword.text.Length > 0)
            {
                LoginLogic.loginLogic.RemeberTempAcc(this.m_InputAccount.text, this.m_InputPassword.text);
                PPhoneInfo nPhoneInfo = LoginLogic.loginLogic.PhoneInfo;
                UserLoginReq loginReq = new UserLoginReq();
                loginReq.account = this.m_InputAccount.text;
                loginReq.password = this.m_InputPassword.text;
                loginReq.platformType = (ushort)PCommonLogic.PlatformID;
                loginReq.os = PCommonLogic.CurDeviceOS;
                loginReq.ChannelName = nPhoneInfo != null ? nPhoneInfo.ChannelName : string.Empty;
                loginReq.PhoneModelName = nPhoneInfo != null ? nPhoneInfo.PhoneModelName : string.Empty;
                ClientNet.SendMessage(loginReq);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_LOGIN_USERLOGIN_RSP);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Login_MainEmptyPwd"), string.Empty, null));
            }
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Login_MainEmptyAcc"), string.Empty, null));
        }
    }

    public void ShowLoinUI()
    {
        this.m_RegisterUI.gameObject.SetActive(false);
        this.m_LoginUI.SetActive(true);
    }

    /// <summary>
    /// LoginLogic always gets the saved account and password, whatever the toggles say; the toggles
    /// only decide whether the input fields show them.
    /// </summary>
    void _InitAcc()
    {
        LoginLogic.loginLogic.StrAccount = PlayerSetting.Account;
        LoginLogic.loginLogic.StrPwd = PlayerSetting.AccountPwd;

        this.m_InputAccount.text = PlayerSetting.RemeberAccount ? PlayerSetting.Account : string.Empty;
        this.m_InputPassword.text = PlayerSetting.RemeberPwd ? PlayerSetting.AccountPwd : string.Empty;
    }

    /// <summary>
    /// Toggle callbacks write to PlayerSetting at once, with no separate save step.
    /// </summary>
    public void OnChangeRemeberAccountState(bool bRemember)
    {
        PlayerSetting.RemeberAccount = bRemember;
    }

    public void OnChangeRemeberPwdState(bool bRemember)
    {
        PlayerSetting.RemeberPwd = bRemember;
    }

    /// <summary>
    /// Guest login needs a yes in the tips box; only then does OnClickOk send a GuestLoginReq with
    /// no fields set.
    /// </summary>
    public void OnClickQuickLogic()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("LoginIn_Tourist"), string.Empty, null), OnClickOk);
    }

    void OnClickOk()
    {
        GuestLoginReq loginReq = new GuestLoginReq();
        ClientNet.SendMessage(loginReq);
    }
}
