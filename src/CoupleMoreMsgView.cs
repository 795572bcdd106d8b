/*
 * Runs a paged message window. RefreshView stores the total page count, then sets the 1-based page
 * index. That setter updates button interactivity and the "current/total" label, and the items
 * then go to the list. Previous and next clicks, from the buttons or the PageScrollRect callbacks,
 * do not change the page here. They request the neighbouring page through CoupleLogic, and the
 * view only changes when RefreshView is called again. Disabling the view clears the list and
 * resets it to page 1 of 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoupleMoreMsgView : MonoBehaviour
{
    [SerializeField]
    private CoupleMoreMsgList m_MessageList;
    [SerializeField]
    private Button m_NextPageBtn;
    [SerializeField]
    private Text m_PageText;
    [SerializeField]
    private Button m_PrePageBtn;
    [SerializeField]
    private PageScrollRect m_PageScrollRect;
    

    private int m_TotalPageCount = 0;
    private int m_CurrentPageIndex = 0;
    private ulong m_TargetPlayerId;

    #region Properties

    private int TotalPageCount
    {
        get { return m_TotalPageCount; }
        set { m_TotalPageCount = value; }
    }

    private int CurrentPageIndex
    {
        get { return m_CurrentPageIndex; }
        set
        {
            // An out-of-range value, or a total of zero, disables both buttons and leaves the
            // stored index and label unchanged. TotalPageCount must therefore be set before
            // CurrentPageIndex.
            if (value < 1 || value > m_TotalPageCount || m_TotalPageCount <= 0)
            {
                SetBtnStatus(m_PrePageBtn, false);
                SetBtnStatus(m_NextPageBtn, false);
                return;
            }

            m_CurrentPageIndex = value;
            // Example with 5 pages: page 3 enables both buttons, page 1 enables only next, and
            // page 5 enables only previous. A single page disables both.
            if (m_CurrentPageIndex > 1 && m_CurrentPageIndex < m_TotalPageCount)
            {
                SetBtnStatus(m_PrePageBtn, true);
                SetBtnStatus(m_NextPageBtn, true);
            }
            else if (CurrentPageIndex == m_TotalPageCount && m_TotalPageCount == 1)
            {
                SetBtnStatus(m_PrePageBtn, false);
                SetBtnStatus(m_NextPageBtn, false);
            }
            else if(m_CurrentPageIndex <= 1)
            {
                SetBtnStatus(m_PrePageBtn, false);
                SetBtnStatus(m_NextPageBtn, true);
            }
            else if (m_CurrentPageIndex >= m_TotalPageCount)
            {
                SetBtnStatus(m_PrePageBtn, true);
                SetBtnStatus(m_NextPageBtn, false);
            }

            m_PageText.text = m_CurrentPageIndex + "/" + m_TotalPageCount;
        }
    }

    #endregion

    #region button Function

    public void OnCloseBtnClick()
    {
        this.gameObject.SetActive(false);
    }

    public void OnPreBtnClick()
    {
        // A request is sent only for a page within 1..TotalPageCount. For example, nothing is sent
        // for previous while on page 1.
        if (CurrentPageIndex - 1 > 0 && CurrentPageIndex - 1 <= TotalPageCount)
        {
            CoupleLogic.Instance.SendGetMessageInfoReq(CurrentPageIndex - 1, m_TargetPlayerId);
        }
    }
    public void OnNextBtnClick()
    {
        if (CurrentPageIndex + 1 > 0 && CurrentPageIndex + 1 <= TotalPageCount)
        {
            CoupleLogic.Instance.SendGetMessageInfoReq(CurrentPageIndex + 1, m_TargetPlayerId);
        }
    }

    #endregion

    #region Public Function

    public void RefreshView(List<CoupleMsgItem> itemList, int pageIndex, int totalPageCount, CoupleData coupleData)
    {
        TotalPageCount = totalPageCount;
        CurrentPageIndex = pageIndex;
        m_TargetPlayerId = coupleData.TargetPlayerId;
        m_MessageList.RefreshList(itemList, coupleData);

        // The scroll rect's page callbacks are reassigned on every refresh, replacing earlier
        // ones.
        m_PageScrollRect.OnGoPrePageAction = OnPreBtnClick;
        m_PageScrollRect.OnGoNextPageAction = OnNextBtnClick;
        m_PageScrollRect.ShowScrollBar = false;
    }
    #endregion

    private void OnDisable()
    {
        ClearView();
    }

    private void ClearView()
    {
        m_MessageList.ClearList();
        // The total is set to 1 first so that index 1 is accepted. This disables both buttons and
        // shows "1/1".
        TotalPageCount = 1;
        CurrentPageIndex = 1;
    }

    private void SetBtnStatus(Button targetBtn, bool status)
    {
        if (targetBtn.interactable != status)
        {
            targetBtn.interactable = status;
            targetBtn.image.SetNativeSize();
        }
    }
}
