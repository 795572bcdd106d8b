/*
 * Shows one mail in the list: sender, title, time left, an attachment icon while attachments are
 * present and undrawn, and a red point when status is 1. It keeps two separate states: IsSelected
 * marks the mail opened in the detail view, and IsChecked marks it for batch actions; each setter
 * keeps its visual in step. Clicking an unselected row sends a ReadMailReq, deselects every row in
 * the group and selects itself. The red point is cleared later, through MailElemGroup.SetElemRead,
 * when the read response arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

public class MailElem : MonoBehaviour {

    [SerializeField]
    private Text m_SenderText;

    [SerializeField]
    private Text m_TitleText;

    [SerializeField]
    private Text m_TimeText;

    [SerializeField]
    private GameObject m_AttachIcon;

    [SerializeField]
    private GameObject m_RedPoint;

    [SerializeField]
    private GameObject m_SelectedFrame;

    [SerializeField]
    private GameObject m_CheckMark;

    private bool m_IsSelected;

    private bool m_IsChecked;

    private MailElemGroup m_ElemGroup;

    public bool IsSelected {
        get {
            return m_IsSelected;
        }
        set {
            m_IsSelected = value;
            m_SelectedFrame.gameObject.SetActive (value);
        }
    }

    public bool IsChecked {
        get {
            return m_IsChecked;
        }
        set {
            m_IsChecked = value;
            m_CheckMark.SetActive (value);
        }
    }

    public long MailId { get; private set; }

    public void InitElem (MailBriefBody mailInfo, MailElemGroup elemGroup) {
        MailId = mailInfo.mailItemId;
        m_ElemGroup = elemGroup;
        m_SenderText.text = mailInfo.senderName;
        m_TitleText.text = mailInfo.mailTitle;
        SetTimeToShow(mailInfo.validDuration, m_TimeText);
        m_AttachIcon.SetActive (mailInfo.hasAttacher && !mailInfo.IsDrawAttachedItems);
        m_RedPoint.SetActive (mailInfo.status == 1);
        // Binding always resets selection and check, so a pooled row carries neither over from its
        // previous mail.
        IsSelected = false;
        IsChecked = false;
    }

    public void SetElemRead () {
        m_RedPoint.gameObject.SetActive (false);
    }

    public void SetElemAttachersDrawn () {
        m_AttachIcon.SetActive (false);
    }

    public void OnElemClick () {
        if (IsSelected == false) {
            ReadMailReq req = new ReadMailReq();
            req.mailItemId = MailId;
            ClientNet.SendMessage (req);
            m_ElemGroup.SetAllElemsSelectStatus (false);
            IsSelected = true;
        }
    }

    /// <summary>
    /// Reports the new check state so the group can update its select-all mark.
    /// </summary>
    public void OnCheckBoxClick () {
        IsChecked = !IsChecked;
        m_ElemGroup.RefreshToggleSelectAllStatus (IsChecked);
    }

    public void SetViewVisible (bool visible) {
        gameObject.SetActive (visible);
    }

    public bool IsViewVisible () {
        return gameObject.activeInHierarchy;
    }

    /// <summary>
    /// time is treated as seconds and shown in one unit. 45 gives 45 seconds, 3000 gives 50
    /// minutes, 39600 gives 11 hours. From 12 hours on it shows days rounded by the leftover hours:
    /// 129600 is 36 hours, so 1 day plus 12 hours, shown as 2 days.
    /// </summary>
    private void SetTimeToShow(int time, Text uiText) {
        int seconds = time % 60;
        int minutes = time / 60;
        if (minutes == 0) {
            uiText.text = seconds + SystemTips.GetTipsContent("All_Second");
        } else if (minutes < 60) {
            uiText.text = minutes + SystemTips.GetTipsContent("All_Minute");
        } else {
            int hours = minutes / 60;
            if (hours < 12) {
                uiText.text = hours + SystemTips.GetTipsContent("All_Hour");
            } else {
                int days = hours / 24;
                hours %= 24;
                if (hours >= 12) {
                    days++;
                }
                uiText.text = days + SystemTips.GetTipsContent("All_Day");
            }
        }
    }
}
