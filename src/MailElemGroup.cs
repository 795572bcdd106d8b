/*
 * Shows the mail list in pages and handles batch delete and batch draw. ShowView copies the mail
 * list, works out the page count and sets page 1, which renders that page through the CurrentPage
 * setter. Rows are pooled in m_MailElemList and rebound on each page change; rows beyond the
 * page's mail count are hidden. Being visible therefore means being on the current page, which the
 * select-all check and the checked-mail collection rely on. Moving to another page clears the
 * select-all mark and asks MailControl to hide the detail view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class MailElemGroup : MonoBehaviour {

    [SerializeField]
    private PageScrollRect m_PageScroll;

    /// <summary>
    /// Divides the mail count in ShowView and sets the page stride, so it must be positive.
    /// </summary>
    [SerializeField]
    private int m_MailCountPerPage = 5;

    [SerializeField]
    private Text m_PaginationText;

    [SerializeField]
    private GameObject m_MailElemPreb;

    [SerializeField]
    private GameObject m_Layout;

    [SerializeField]
    private GameObject m_SelectAllMark;

    [SerializeField]
    private GameObject m_EmptyView;

    private readonly List<MailElem> m_MailElemList = new List<MailElem> ();

    private readonly List<MailBriefBody> m_MailDataList = new List<MailBriefBody> ();

    private MailControl m_MailControl;

    private int m_TotalPage;

    private int m_CurrentPage;

    private bool m_IsSelectAll;

    /// <summary>
    /// A value outside 1..m_TotalPage is ignored, but the text and current page are still
    /// re-rendered; e.g. with 3 pages, going next from page 3 stays on 3.
    /// </summary>
    private int CurrentPage {
        get {
            return m_CurrentPage;
        }
        set {
            if (value > 0 && value <= m_TotalPage) {
                if (value != m_CurrentPage) {
                    // Select-all is cleared only when the page actually changes.
                    IsSelectAll = false;
                }
                m_CurrentPage = value;
            }
            m_PaginationText.text = m_CurrentPage + "/" + m_TotalPage;
            ShowItemsByPage (m_CurrentPage);
        }
    }

    private bool IsSelectAll {
        get {
            return m_IsSelectAll;
        }
        set {
            m_IsSelectAll = value;
            m_SelectAllMark.SetActive (value);
        }
    }

    public void ShowView (List<MailBriefBody> mailList, MailControl mailCtrl) {
        m_MailControl = mailCtrl;
        m_MailDataList.Clear ();
        if (mailList != null) {
            m_MailDataList. AddRange (mailList);
        }
        if (m_MailDataList.Count == 0) {
            m_EmptyView.SetActive (true);
            SetViewVisible (false);
        } else {
            m_EmptyView.SetActive (false);
            // Example with 5 per page: 12 mails give 11 / 5 + 1 = 3 pages, 10 mails give 9 / 5 + 1
            // = 2.
            m_TotalPage = (m_MailDataList.Count == 0 ? 0 : (m_MailDataList.Count - 1)) / m_MailCountPerPage + 1;
            CurrentPage = 1;
            m_PageScroll.OnGoPrePageAction = OnPrePageAction;
            m_PageScroll.OnGoNextPageAction = OnNextPageAction;
            m_PageScroll.ShowScrollBar = false;
            // Needed because the CurrentPage setter does not clear select-all when the page was
            // already 1.
            IsSelectAll = false;
            SetViewVisible (true);
        }
    }

    public void ReleaseAtlas () {
        for (int i = 0; i < m_MailElemList.Count; i++) {
            m_MailElemList[i].SetViewVisible (false);
        }
    }

    /// <summary>
    /// The search covers hidden rows too, which keep the id they were last bound to.
    /// </summary>
    public void SetElemRead (long mailId) {
        for (int i = 0; i < m_MailElemList.Count; i++) {
            if (m_MailElemList[i].MailId == mailId) {
                m_MailElemList[i].SetElemRead ();
            }
        }
    }

    public void SetElemAttachersDrawn (List<long> mailIdList) {
        for (int i = 0; i < m_MailElemList.Count; i++) {
            for (int j = 0; j < mailIdList.Count; j++) {
                if (m_MailElemList[i].MailId == mailIdList[j]) {
                    m_MailElemList[i].SetElemAttachersDrawn ();
                }
            }
        }
    }

    public void SetAllElemsSelectStatus (bool status) {
        for (int i = 0; i < m_MailElemList.Count; i++) {
            m_MailElemList[i].IsSelected = status;
        }
    }

    public void SetAllElemCheckedStatus (bool status) {
        for (int i = 0; i < m_MailElemList.Count; i++) {
            m_MailElemList[i].IsChecked = status;
        }
    }

    public void OnSelectAllBtnClick () {
        IsSelectAll = !IsSelectAll;
        SetAllElemCheckedStatus (IsSelectAll);
    }

    /// <summary>
    /// Unchecking a row always clears select-all; checking sets it only when every visible row is
    /// checked, hidden rows being ignored.
    /// </summary>
    public void RefreshToggleSelectAllStatus (bool isOn) {
        if (isOn == false) {
            IsSelectAll = false;
        } else {
            bool isAllChecked = true;
            for (int i = 0; i < m_MailElemList.Count; i++) {
                if (m_MailElemList[i].IsViewVisible () && m_MailElemList[i].IsChecked == false) {
                    isAllChecked = false;
                    break;
                }
            }
            if (isAllChecked) {
                IsSelectAll = true;
            }
        }
    }

    public void OnDeleteBtnClick () {
        List<long> checkedMails = GetMailsChecked();
        // The array is captured by the confirm callback, so later check changes do not alter the
        // request, which is sent only if the player confirms.
        long[] mailIds = checkedMails.ToArray ();
        if (mailIds.Length > 0) {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox (new TipsBoxContent (SystemTips.GetTipsContent ("Mail_DeleteMailConfirmTip"), string.Empty, null),
                () => {
                    DeleteMailReq req = new DeleteMailReq();
                    req.mailItemIds = mailIds;
                    ClientNet.SendMessage (req);
                });
        } else {
            CommonUI.Instance.TipsBox.ShowOKTipsBox (new TipsBoxContent (SystemTips.GetTipsContent("Mail_MustSelectOneMail"), string.Empty, null));
        }
    }

    public void OnDrawAllBtnClick () {
        List<long> drawableMails = GetMailsChecked();
        if (drawableMails.Count > 0) {
            bool hasAttachersToDraw = false;
            for (int i = 0; i < drawableMails.Count; i ++) {
                // One checked mail with attachments is enough; the request then carries every
                // checked id, including mails without attachments.
                if (MailLogic.Instance.HasAttachersToDraw(drawableMails[i])) {
                    hasAttachersToDraw = true;
                    break;
                }
            }
            if (hasAttachersToDraw) {
                DrawMailAttacherReq req = new DrawMailAttacherReq();
                req.mailItemIdList = drawableMails;
                ClientNet.SendMessage (req);
            } else {
                CommonUI.Instance.BubbleTips.Push (SystemTips.GetTipsContent ("Mail_NoAttachersToDraw"));
            }
        } else {
            CommonUI.Instance.TipsBox.ShowOKTipsBox (new TipsBoxContent (SystemTips.GetTipsContent("Mail_MustSelectOneMail"), string.Empty, null));
        }
    }

    /// <summary>
    /// Page n starts at (n - 1) × m_MailCountPerPage; with 5 per page and 12 mails, page 3 yields
    /// indices 10 and 11. A page of 0 or less yields an empty list.
    /// </summary>
    private List<MailBriefBody> GetElemsOfPage (int pageIndex) {
        List<MailBriefBody> elemDataList = new List<MailBriefBody> ();
        if (pageIndex > 0) {
            int count = 0;
            for (int i = (pageIndex - 1)* m_MailCountPerPage; i< m_MailDataList.Count; i++) {
                count ++;
                if (count <= m_MailCountPerPage) {
                    elemDataList.Add (m_MailDataList[i]);
                } else {
                    break;
                }
            }
        }
        return elemDataList;
    }

    private void CreateOrReuseMailElem (List<MailBriefBody> mailList) {
        int mailElemCount = m_MailElemList.Count;
        for (int i = 0; i < mailList.Count; i++) {
            MailElem mailElem;
            if (i < mailElemCount) {
                mailElem = m_MailElemList[i];
            } else {
                GameObject elemObj = Instantiate(m_MailElemPreb);
                elemObj.transform.SetParent(m_Layout.transform);
                elemObj.transform.localScale = Vector3.one;
                elemObj.transform.localPosition = Vector3.zero;
                mailElem = elemObj.GetComponent<MailElem>();
                m_MailElemList.Add(mailElem);
            }

            if (mailElem != null) {
                // InitElem also resets the row's selection and check state.
                mailElem.name = "MailElement" + mailList[i].mailItemId;
                mailElem.InitElem(mailList[i], this);
                mailElem.SetViewVisible(true);
            }
        }
    }

    private void HideUselessMailElem (int elemCount, int mailCount) {
        if (mailCount < elemCount) {
            for (int i = mailCount; i < elemCount; i ++) {
                MailElem elem = m_MailElemList[i];
                elem.SetViewVisible (false);
            }
        }
    }

    /// <summary>
    /// Both page actions go through the CurrentPage setter, so out-of-range steps only re-render,
    /// and the detail view is hidden either way.
    /// </summary>
    private void OnPrePageAction () {
        CurrentPage -= 1;
        m_MailControl.HideDetailView ();
    }

    private void OnNextPageAction () {
        CurrentPage += 1;
        m_MailControl.HideDetailView ();
    }

    private void ShowItemsByPage (int pageIndex) {
        List<MailBriefBody> elemOfPage = GetElemsOfPage (pageIndex);
        int mailCount = elemOfPage.Count;
        // Captured before creation: newly created rows are all in use, so only older rows past the
        // page's mail count need hiding, e.g. pool 5 and 2 mails hides rows 2 to 4.
        int mailElemCount = m_MailElemList.Count;
        CreateOrReuseMailElem (elemOfPage);
        HideUselessMailElem (mailElemCount, mailCount);
    }

    /// <summary>
    /// Only visible rows count, so checks left on hidden rows are never collected.
    /// </summary>
    private List<long> GetMailsChecked () {
        List<long> drawMailIds = new List<long> ();
        for (int i = 0; i < m_MailElemList.Count; i++) {
            MailElem elem = m_MailElemList[i];
            if (elem.IsViewVisible () && elem.IsChecked == true) {
                drawMailIds.Add (elem.MailId);
            }
        }
        return drawMailIds;
    }

    private void SetViewVisible (bool visible) {
        gameObject.SetActive (visible);
    }
}
