/*
 * Edits the waiting room's name and password, prefilled from the current room info. The input is
 * validated before a change request is sent, and the guide stays disabled while the window is
 * open.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModifyRoomInfoWnd : MonoBehaviour
{
	[SerializeField]
	private InputField m_RoomName;
	[SerializeField]
	private InputField m_RoomPassWord;

	public void OnShow()
	{
		this.m_RoomName.text = WaitRoomLogic.waitRoomlogic.BriefInfo.sceneName;
		this.m_RoomPassWord.text = WaitRoomLogic.waitRoomlogic.PassWord;
		base.gameObject.SetActive(true);
		EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", false, MessengerMode.DONT_REQUIRE_LISTENER);
	}

	public void OnCancelChange()
	{
		this.Hide();
	}

	public void OnAffirmChange()
	{
		string roomName = this.m_RoomName.text;
		string password = this.m_RoomPassWord.text;
		// The rules are: the name is at most 16 characters, and the password is either empty or
		// all digits with at most 6 characters. For example, "1234" and "" are accepted, "12a" is
		// invalid and "1234567" is too long.
		if (roomName.Length <= 16)
		{
			if (password.Length != 0)
			{
				// The digit check runs before the length check, so a long non-numeric password
				// such as "abcdefgh" reports invalid rather than too long.
				if (GlobalFunc.IsNumStr(password))
				{
					if (password.Length <= 6)
					{
						SceneLogic.Instance.PlayerChangeSceneBriefInfoReq(roomName, password);
						this.Hide();
					}
					else
					{
						CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdIsTooLong"), string.Empty, null, false), null, false);
					}
				}
				else
				{
					CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdInvalid"), string.Empty, null, false), null, false);
				}
			}
			else
			{
				SceneLogic.Instance.PlayerChangeSceneBriefInfoReq(roomName, password);
				this.Hide();
			}
		}
		else
		{
			CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SceneNameIsTooLong"), string.Empty, null, false), null, false);
		}
	}

	private void Hide()
	{
		// Clears both fields and re-enables the guide that OnShow disabled.
		this.m_RoomName.text = string.Empty;
		this.m_RoomPassWord.text = string.Empty;
		base.gameObject.SetActive(false);
		EventManager.BroadcastU2UEvent<bool>("U2U_GuideEnabled", true, MessengerMode.DONT_REQUIRE_LISTENER);
	}
}
