/*
 * Drives a registration panel with account, password and confirmation inputs. PrepareReg shows the
 * panel and clears it, and the back button hands control to the linked LoginControl. On submit,
 * the inputs are checked; if they pass, the account and password are remembered in LoginLogic, a
 * CreateAccountReq is sent and a network wait starts. If a check fails, a localized tip is shown
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class RegisterControl : MonoBehaviour {

	[SerializeField]
	private LoginControl m_LoginControl = null;

	[SerializeField]
	private InputField m_InputAccount = null;
	[SerializeField]
	private InputField m_InputPwd = null;
	[SerializeField]
	private InputField m_InputConfirm = null;

	/// <summary>
	/// Clears all three inputs each time the panel opens, so text from an earlier attempt never
	/// carries over.
	/// </summary>
	public void PrepareReg()
	{
		gameObject.SetActive(true);
		m_InputAccount.text = string.Empty;
		m_InputPwd.text = string.Empty;
		m_InputConfirm.text = string.Empty;
	}

	public void OnBackBtnClick()
	{
		m_LoginControl.ShowLoinUI();
	}

	/// <summary>
	/// Checks run in a fixed order and only the first failure is reported. A request that is sent
	/// returns early, so the tip box at the end is reached only when a check fails.
	/// </summary>
	public void OnSubmitBtnClick()
	{
        string tipsKey = "Login_Begin";
		if(m_InputAccount.text.Length > 0)
		{
            if (m_InputPwd.text.Length > 0)
            {
                if (m_InputConfirm.text.Length > 0)
                {
                    if (m_InputPwd.text == m_InputConfirm.text)
                    {
                        if (GlobalFunc.IsAlphabetOrNumStr(m_InputPwd.text))
                        {
                            // The confirmation needs no length check of its own because it already
                            // equals the password. With a 17-character account and a 20-character
                            // password, only the account message appears, since that branch is
                            // tested first.
                            if (m_InputAccount.text.Length <= 16 && m_InputPwd.text.Length <= 16)
                            {
                                LoginLogic.loginLogic.RemeberTempAcc(m_InputAccount.text, m_InputPwd.text);
                                CreateAccountReq req = new CreateAccountReq();
                                req.account = m_InputAccount.text;
                                req.password = m_InputPwd.text;
                                req.platformType = (ushort)PCommonLogic.PlatformID;
                                ClientNet.SendMessage(req);
                                // The wait is given two response ids, one for user login and one
                                // for account creation.
                                CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_LOGIN_USERLOGIN_RSP, ProtoID.CMD_LOGIN_CREATE_ACCOUNT_RSP }, false);
                                return;
                            }
                            else if (m_InputAccount.text.Length > 16)
                            {
                                tipsKey = "Regi_AccTooLong";
                            }
                            else if (m_InputPwd.text.Length > 16)
                            {
                                tipsKey = "Regi_PwdTooLong";
                            }
                        }
                        else
                        {
                            tipsKey = "Register_PwdFuncError";
                        }
                    }
                    else
                    {
                        tipsKey = "Register_PwdNoConfirm";
                    }
                }
                else
                {
                    tipsKey = "Register_ConfirmNull";
                }
            }
            else
            {
                tipsKey = "Register_PwdNull";
            }
		}
		else 
		{
            tipsKey = "Register_AccNull";
		}
        // Whichever key the failed check set is looked up in SystemTips and shown in a box with an
        // OK button.
        string tips = SystemTips.GetTipsContent(tipsKey);
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tips, string.Empty, null, false), null, false);
	}

}
