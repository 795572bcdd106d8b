/*
 * Small popup for renaming a clothes collocation. ShowView fills in the current name and remembers
 * the id, and the OK button checks that the name is 1 to 8 characters before sending the rename
 * request and waiting for its reply. The input is cleared after sending and whenever the popup is
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenameCollocation : MonoBehaviour {

    [SerializeField]
    private InputField m_InputField;

    private int m_ColId;

    public void ShowView(int colId,string colName) {
        m_InputField.text = colName;
        m_ColId = colId;
        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible) {
        gameObject.SetActive(visible);
    }
    public void OnClickExitBtn() {
        SetViewVisible(false);
    }

    public void OnClickOkBtn() {
        // Length counts UTF-16 characters; a bubble tip is shown instead of sending.
        if (m_InputField.text.Length > 8) {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("ItemBag_RenameCollocationTooLong"), false);
            return;
        }
        if(m_InputField.text.Length == 0) {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("ItemBag_RenameCollocationEmpty"), false);
            return;
        }
        Protocols.ChangeClothesGroupNameReq sendObj = new Protocols.ChangeClothesGroupNameReq();
        sendObj.clothesGroupId = m_ColId;
        sendObj.groupName = m_InputField.text;
        ClientNet.SendMessage(sendObj);
        CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_ITEM_CHANGE_CLOTHES_GROUP_NAME_RSP);
        m_InputField.text = string.Empty;
    }

    private void OnDisable() {
        m_InputField.text = string.Empty;
    }
}
