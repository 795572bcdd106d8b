/*
 * Dialog for creating a party room. OnOKClick shows a yes/no box that states the item cost read
 * from the party server settings, and only a yes runs OnOkBtn. OnOkBtn checks the inputs and sends
 * the create-scene request for the scene entry chosen in m_Control. Show and Hide both reset the
 * name to the localized default and clear the password, so each opening starts from the same
 * values.
 */
using UnityEngine;
public class PartyCreateRoomUI : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.InputField m_RoomNameInput;
    [SerializeField]
    private UnityEngine.UI.InputField m_PasswordInput;
    [SerializeField]
    private PartyHallUIControl m_Control;

    public void OnOKClick()
    {
        // If the cost item is not in static data, the confirm box is never shown and only an error
        // is logged, so no room can be created from this dialog.
        StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ServerSetting.PartySetting.sandData.CreateCostItemId);
        if (itemData != null)
        {
            TipsBoxContent content = new TipsBoxContent(SystemTips.GetTipsContent("Party_CreateRoomCondition", new string[] { itemData.Name, ServerSetting.PartySetting.sandData.CreateCostItemCount.ToString() }));
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(content, OnOkBtn);
        }
        else
        {
            GlobalFunc.LogError("ItemStaticData is null,id = " + ServerSetting.PartySetting.sandData.CreateCostItemId);
        }
    }
    /// <summary>
    /// Checks run in order: the name is not empty, the name is at most 8 characters, then, if a
    /// password was typed, it is digits only and at most 6 characters. For example, password "12a"
    /// fails the digit check before its length is looked at. An empty password sends the request
    /// with an empty string.
    /// </summary>
    private void OnOkBtn()
    {
        int scendEntryId = m_Control.CurSceneEntryId;
        if (m_RoomNameInput.text.Length > 0)
        {
            if (m_RoomNameInput.text.Length <= 8)
            {
                if (m_PasswordInput.text.Length != 0)
                {
                    if (GlobalFunc.IsNumStr(m_PasswordInput.text))
                    {
                        if (m_PasswordInput.text.Length <= 6)
                        {
                            // 派对房间，密码设定
                            SceneLogic.Instance.PlayerCreateSceneReq(Protocols.ESceneTypeDef.PartyScene, m_RoomNameInput.text, m_PasswordInput.text, scendEntryId);
                        }
                        else
                        {
                            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdIsTooLong")));
                        }
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ScenePwdNotFormattedCorrectly")));
                    }
                }
                else
                {
                    // 派对房间没密码
                    SceneLogic.Instance.PlayerCreateSceneReq(Protocols.ESceneTypeDef.PartyScene, m_RoomNameInput.text, m_PasswordInput.text, scendEntryId);
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SceneNameIsTooLong")));
            }
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("InputRoomName")));
        }

        // Hide runs after every branch, so a failed check closes the dialog behind its tip and the
        // user must open it again to retry.
        Hide();
    }

    public void OnCancelClick()
    {
        Hide();
    }

    public void Show()
    {
        m_RoomNameInput.text = SystemTips.GetTipsContent("Party_DefaultRoomName");
        m_PasswordInput.text = string.Empty;
        this.gameObject.SetActive(true);
    }
    public void Hide()
    {
        m_RoomNameInput.text = SystemTips.GetTipsContent("Party_DefaultRoomName");
        m_PasswordInput.text = string.Empty;
        this.gameObject.SetActive(false);
    }
}
