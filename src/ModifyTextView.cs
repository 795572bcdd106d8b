/*
 * Single-line text editor for a dance group's summary or announcement. ShowView sets ModifyType,
 * whose setter loads that type's title and placeholder, and then shows the panel. OnClickConfirm
 * builds the matching edit request for the player's group and refuses empty input with a tip box.
 * Otherwise it sends the request and hides the panel. HideView clears the input, so each opening
 * starts empty.
 */
using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class ModifyTextView : MonoBehaviour
{
    [SerializeField]
    Text m_TitleTxt = null;

    [SerializeField]
    Text m_PlaceholderTxt = null;

    [SerializeField]
    InputField m_InputField = null;

    EModifyType m_ModifyType;

    public EModifyType ModifyType
    {
        get { return m_ModifyType; }
        // Types other than summary and announcement leave the title and placeholder from the
        // previous use.
        set
        {
            m_ModifyType = value;

            if(m_ModifyType == EModifyType.DGModifySummary)
            {
                m_TitleTxt.text = SystemTips.GetTipsContent("Guild_ModifySummaryTitle");
                m_PlaceholderTxt.text = SystemTips.GetTipsContent("Guild_ModifySummaryPlaceHolder");
            }
            else if(m_ModifyType == EModifyType.DGModifyAnnouncement)
            {
                m_TitleTxt.text = SystemTips.GetTipsContent("Guild_ModifyAnnounTitle");
                m_PlaceholderTxt.text = SystemTips.GetTipsContent("Guild_ModifyAnnounPlaceHolder");
            }
        }
    }

    public void OnClickConfirm()
    {
        // Both branches follow the same steps and differ only in the request type and the
        // empty-input tip. Any other ModifyType makes the confirm button do nothing.
        if (ModifyType == EModifyType.DGModifySummary)
        {
            EditDanceGroupSummaryReq req = new EditDanceGroupSummaryReq();
            req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            req.NewContents = m_InputField.text;
            // Only an empty string is rejected here. Text made only of spaces has length at least
            // 1 and is sent.
            if (req.NewContents == null || req.NewContents.Length < 1)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_ProfileCantNull"), string.Empty, null, false), null, false);
                return;
            }

            ClientNet.SendMessage(req);
            HideView();
        }
        else if (ModifyType == EModifyType.DGModifyAnnouncement)
        {
            EditDanceGroupAnnouncementReq req = new EditDanceGroupAnnouncementReq();
            req.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            req.NewContents = m_InputField.text;
            if (req.NewContents == null || req.NewContents.Length < 1)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_DanceGroupAnnouncementIsEmpty"), string.Empty, null, false), null, false);
                return;
            }

            ClientNet.SendMessage(req);
            HideView();
        }
    }

    public void OnClickCancel()
    {
        HideView();
    }

    public void ShowView(EModifyType type)
    {
        ModifyType = type;

        gameObject.SetActive(true);
    }

    public void HideView()
    {
        // Cleared before hiding, so cancelled or confirmed text does not show up the next time the
        // panel opens.
        m_InputField.text = string.Empty;
        gameObject.SetActive(false);
    }

    public void OnValueChange()
    {
        // Once the text length reaches the field's character limit, a tip appears and the field
        // loses focus, which stops further typing until the user taps it again.
        if (m_InputField.text.Length >= m_InputField.characterLimit)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_ModifyStringLimit"), string.Empty, null, false), null, false);
            m_InputField.DeactivateInputField();
        }
    }
}
