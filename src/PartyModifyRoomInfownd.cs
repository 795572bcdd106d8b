/*
 * Dialog for changing the current room's name and password. It pre-fills both fields from
 * PartyLogic, validates the input on confirm, and sends the change request.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartyModifyRoomInfownd : MonoBehaviour
{
    [SerializeField]
    private InputField m_RoomName;

    [SerializeField]
    private InputField m_RoomPassWord;

    public void OnShow()
    {
        // A null name or password becomes an empty field.
        m_RoomName.text = PartyLogic.partyLogic.m_RoomName != null ? PartyLogic.partyLogic.m_RoomName : string.Empty;
        m_RoomPassWord.text = PartyLogic.partyLogic.m_RoomPassword != null ? PartyLogic.partyLogic.m_RoomPassword : string.Empty;
        gameObject.SetActive(true);
    }

    public void OnCancelChange()
    {
        Hide();
    }

    public void OnAffirmChange()
    {
        string roomName = m_RoomName.text;
        string passWord = m_RoomPassWord.text;
        // The name may be at most 8 characters. An empty password is sent as is, and a non-empty
        // one must be numeric and at most 6 characters.
        if(roomName.Length <= 8)
        {
            if(passWord.Length > 0)
            {
                // The numeric check runs before the length check, so "abcdefgh" gets the invalid
                // tip, not the too-long one.
                if(GlobalFunc.IsNumStr(passWord))
                {
                    if (passWord.Length <= 6)
                    {
                        SceneLogic.Instance.PlayerChangeSceneBriefInfoReq(roomName, passWord);
                        // The dialog closes as soon as the request is sent, without waiting for
                        // the server.
                        Hide();
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdIsTooLong"), string.Empty));
                    }
                }
                else
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdInvalid"), string.Empty));
                }
            }
            else
            {
                SceneLogic.Instance.PlayerChangeSceneBriefInfoReq(roomName, passWord);
                Hide();
            }
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SceneNameIsTooLong"), string.Empty));
        }
    }

    private void Hide()
    {
        // Clears both fields so a cancelled edit is not shown next time; OnShow refills them
        // anyway.
        m_RoomName.text = string.Empty;
        m_RoomPassWord.text = string.Empty;
        gameObject.SetActive(false);
    }
}
