/*
 * Create-room dialog for a party scene. Show resets the password field and its placeholder.
 * Confirm validates the optional numeric password and sends a create request whose room name is
 * the tip text under a fixed key.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class PartyRoomCreateControl : MonoBehaviour
{
    [SerializeField]
    private InputField m_RoomPassWord;

    [SerializeField]
    private PageScrollRect m_SceneScroll;

    [SerializeField]
    private Image m_SceneImg;

    [SerializeField]
    private Sprite[] m_Sprites;

    public void Show()
    {
        this.m_RoomPassWord.text = string.Empty;
        this.m_RoomPassWord.placeholder.GetComponent<Text>().text = SystemTips.GetTipsContent("ScenePasswordTip");
        this.gameObject.SetActive(true);
    }

    public void OnCancelCreatePartyRoom()
    {
        gameObject.SetActive(false);
    }

    public void OnCreatePartyRoom()
    {
        // An empty password creates a room with no password. A non-empty one must pass IsNumStr
        // before the length limit of 6 is checked, so "1234567" gets the too-long tip.
        if(m_RoomPassWord.text.Length > 0)
        {
            if (GlobalFunc.IsNumStr(m_RoomPassWord.text))
            {
                if (m_RoomPassWord.text.Length <= 6)
                {
                    // The dialog stays open after sending, and failures come back through the
                    // party hall's create response handler.
                    SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.PartyScene, SystemTips.GetTipsContent("shatan"), m_RoomPassWord.text, 0);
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
            SceneLogic.Instance.PlayerCreateSceneReq(ESceneTypeDef.PartyScene, SystemTips.GetTipsContent("shatan"), m_RoomPassWord.text, 0);
        }
    }
}
