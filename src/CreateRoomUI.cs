/*
 * Dialog that takes a room name and an optional password, checks them, and asks SceneLogic to
 * create a dance scene. The lobby opens it through Show with the default name and an empty
 * password. Hide puts back the same defaults on every exit, so each opening starts clean.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class CreateRoomUI : MonoBehaviour
{
    [SerializeField]
    InputField m_RoomNameInput;
    [SerializeField]
    InputField m_PasswordInput;

    [SerializeField]
    DanceLobbyControl m_DanceLobbyControl;

    /// <summary>
    /// Accepts a name of 1 to 16 characters and a password that is empty or all digits, at most 6
    /// long. For example, "Room" with "12345" sends the request, "abc" shows the format tip and
    /// "1234567" shows the too-long tip. The dialog hides whatever the outcome; an empty name sends
    /// nothing and shows no tip.
    /// </summary>
    public void OnOKClick()
    {
        // These flags are set before any validation and are read and cleared in the lobby's
        // create-response handler for a one-time behaviour report.
        if (m_RoomNameInput.text != SystemTips.GetTipsContent("Match_DanceTogether"))
        {
            SceneLogic.Instance.m_ChangeRoomName = true;
        }
        if (m_PasswordInput.text == string.Empty)
        {
            SceneLogic.Instance.m_ChangePassword = true;
        }

        if (m_RoomNameInput.text.Length > 0)
        {
            if (m_RoomNameInput.text.Length <= 16)
            {
                if (m_PasswordInput.text.Length != 0)
                {
                    if (GlobalFunc.IsNumStr(m_PasswordInput.text))
                    {
                        if (m_PasswordInput.text.Length <= 6)
                        {
                            SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.DanceScene, m_RoomNameInput.text, m_PasswordInput.text, 0);

                            // The password is kept on WaitRoomLogic after the request goes out;
                            // the empty-password branch below does the same with an empty string.
                            WaitRoomLogic.waitRoomlogic.PassWord = m_PasswordInput.text;
                        }
                        else
                        {
                            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                             SystemTips.GetTipsContent("ScenePwdIsTooLong"), string.Empty
                             , null, false), null, false);
                        }
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(
                                 SystemTips.GetTipsContent("ScenePwdNotFormattedCorrectly"), string.Empty
                                 , null, false), null, false);
                    }
                }
                else
                {
                    SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.DanceScene, m_RoomNameInput.text, m_PasswordInput.text, 0);
                    WaitRoomLogic.waitRoomlogic.PassWord = m_PasswordInput.text;
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent( 
                                 SystemTips.GetTipsContent("SceneNameIsTooLong"), string.Empty
                                 , null, false), null, false);
            }
        }

        this.Hide();
    }

    /// <summary>
    /// During the create-room guide step, cancelling brings the lobby's pointer at the create
    /// button back so the guide can continue.
    /// </summary>
    public void OnCancelClick()
    {
        if (GuideData.Instance.CurrentStep == EGuideStep.CreateWaitRoom_ClickCreate)
        {
            m_DanceLobbyControl.ShowGuide();
        }

        Hide();
    }

    public void Show()
    {
        m_RoomNameInput.text = SystemTips.GetTipsContent("Match_DanceTogether");
        m_PasswordInput.text = string.Empty;

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        m_RoomNameInput.text = SystemTips.GetTipsContent("Match_DanceTogether");
        m_PasswordInput.text = string.Empty;

        gameObject.SetActive(false);
    }
}
