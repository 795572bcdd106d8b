/*
 * Shows one page of guild join applicants in a fixed pool of row elements and asks the server for
 * other pages. Awake collects the rows under the group and starts on page 1. The page buttons and
 * typed page numbers change m_CurrentPage and send a list request for that page. SetPagination
 * fills the rows from the list it receives, and its two-argument form also sets the total page
 * text, the page text and the button states. The total page count exists only as the m_TotalPage
 * text and is parsed back whenever a limit is needed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

/// <summary>
/// 分页脚本
/// </summary>
public class DGAppliedPagination : MonoBehaviour
{
    [SerializeField]
    private Text m_TotalPage;                       // 总页数 
    [SerializeField]                                
    private Text m_CurrentPageText;                 // 当前页
    [SerializeField]
    private GameObject m_DGInfoGroup;               // 公会信息组
    [SerializeField]
    private Button m_LeftBtn;
    [SerializeField]
    private Button m_RightBtn;
    /// <summary>
    /// Index of the next unused row in m_DGElemList; HideItemGroup resets it to 0.
    /// </summary>
    private int m_ELemIndex = 0;
    private int m_CurrentPage;
    private List<JoinDanceGroupApplicantBody> m_DGInfoList = new List<JoinDanceGroupApplicantBody>();
    private List<DGAppliedInfoElem> m_DGElemList = new List<DGAppliedInfoElem>();

    public int CurrentPage
    {
        get
        {
            return m_CurrentPage;
        }
        set
        {
            m_CurrentPage = value;
        }
    }

    private void Awake()
    {
        // Every DGAppliedInfoElem under the group joins the pool in hierarchy order, and the pool
        // size limits how many entries one page can show.
        m_DGInfoGroup.GetComponentsInChildren<DGAppliedInfoElem>(m_DGElemList);
        CurrentPage = 1;
        m_CurrentPageText.text = CurrentPage.ToString();
    }

    /// <summary>
    /// 设置总页数
    /// </summary>
    /// <param name="totalPage">总页数</param>
    private void SetPageText(int totalPage)
    {
        int maxPage = totalPage;
        // A total of 0 or less is shown as 1, so the right button stays disabled when the list is
        // empty.
        if (maxPage < 1)
        {
            maxPage = 1;
        }
        m_TotalPage.text = maxPage.ToString();
    }

    /// <summary>
    /// 显示当前页
    /// </summary>
    public void ShowCurrentPage()
    {
        // Rows are hidden and the index reset first, so entries from an earlier page do not stay
        // visible.
        HideItemGroup();
        for (int i = 0; i < m_DGInfoList.Count; ++i)
        {
            ShowItemElement(m_DGInfoList[i]);
        }
    }

    /// <summary>
    /// 向分页接口设置页数
    /// </summary>
    /// <param name="totalPage"></param>
    public void SetPagination(int totalPage, List<JoinDanceGroupApplicantBody> NotesList)
    {
        m_DGInfoList = NotesList;
        SetPageText(totalPage);
        m_CurrentPageText.text = CurrentPage.ToString();
        ShowCurrentPage();
        RefreshBtnState();
    }

    /// <summary>
    /// 向分页接口设置数据
    /// </summary>
    /// <param name="NotesList"></param>
    public void SetPagination(List<JoinDanceGroupApplicantBody> NotesList)
    {
        m_DGInfoList = NotesList;
        ShowCurrentPage();
    }

    /// <summary>
    /// 显示item
    /// </summary>
    /// <param name="danceGroup"></param>
    public void ShowItemElement(JoinDanceGroupApplicantBody danceGroup)
    {
        // Entries beyond the pool size are dropped without an error.
        if(m_DGElemList.Count > m_ELemIndex)
        {
            m_DGElemList[m_ELemIndex].gameObject.SetActive(true);
            m_DGElemList[m_ELemIndex].InitDgAppliedInfo(danceGroup);
            m_ELemIndex++;
        }
    }

    /// <summary>
    /// 隐藏所有item
    /// </summary>
    public void HideItemGroup()
    {
        m_ELemIndex = 0;
        foreach (Transform tran in m_DGInfoGroup.transform)
        {
            tran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 输入当前页
    /// </summary>
    public void OnInputCurrentPage()
    {
        // A value above the total is reduced to the total; no lower limit is applied here.
        int.TryParse(m_CurrentPageText.text, out m_CurrentPage);
        if (CurrentPage > int.Parse(m_TotalPage.text))
        {
            int.TryParse(m_TotalPage.text, out m_CurrentPage);
        }
        //发送新的请求
        GetJoinDanceGroupApplicantListReq getApplyListRequest = new GetJoinDanceGroupApplicantListReq();
        getApplyListRequest.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        getApplyListRequest.page = CurrentPage;
        ClientNet.SendMessage(getApplyListRequest);
    }

    /// <summary>
    /// 点"<"时调用
    /// </summary>
    public void OnLeftPageButton()
    {
        if (CurrentPage > 1)
        {
            // The page and buttons change before the reply arrives, but the page text changes only
            // when the two-argument SetPagination runs.
            CurrentPage -= 1;
            GetJoinDanceGroupApplicantListReq getApplyListRequest = new GetJoinDanceGroupApplicantListReq();
            getApplyListRequest.page = CurrentPage;
            getApplyListRequest.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage(getApplyListRequest);
            RefreshBtnState();
        }
    }

    /// <summary>
    /// 点">"时调用
    /// </summary>
    public void OnRightPageButton()
    {
        if (CurrentPage < int.Parse(m_TotalPage.text))
        {
            CurrentPage += 1;
            GetJoinDanceGroupApplicantListReq getApplyListRequest = new GetJoinDanceGroupApplicantListReq();
            getApplyListRequest.page = CurrentPage;
            getApplyListRequest.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            ClientNet.SendMessage(getApplyListRequest);
            RefreshBtnState();
        }
    }

    /// <summary>
    /// 直接修改Text时
    /// </summary>
    public void RefreshPagination()
    {
        // Copies the typed value into the page without sending a request.
        int.TryParse(m_CurrentPageText.text, out m_CurrentPage);
    }

    private void RefreshBtnState()
    {
        if (CurrentPage <= 1)
        {
            m_LeftBtn.interactable = false;
        }
        else
        {
            m_LeftBtn.interactable = true;
        }
        // On page 3 of 3, for example, the left button is enabled and the right button disabled.
        if (CurrentPage >= int.Parse(m_TotalPage.text))
        {
            m_RightBtn.interactable = false;
        }
        else
        {
            m_RightBtn.interactable = true;
        }
    }
}
