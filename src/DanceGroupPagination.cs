/*
 * Drives the paged dance-group list. SetPagination stores a page's groups and total, and
 * ShowCurrentPage then hides every row and fills rows in order through a shared slot index. The
 * navigation handlers adjust the static current page, clamp it against the displayed total and
 * send a paging request. They do not redraw the rows themselves; that happens only when
 * SetPagination is called again. The applied-count label is read from the DanceGroupLobbyData
 * instance on each redraw.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;




public class DanceGroupPagination : MonoBehaviour {

     private const int m_pageCount = 9;

     [SerializeField]
     Text m_TotalPage = null;

     [SerializeField]
     InputField m_CurrentPageText = null;
     /// <summary>
     /// 页数
     /// </summary>
     private static int m_CurrentPage;
    
     public static int CurrentPage
     {
         get { return m_CurrentPage; }
     }

     [SerializeField]
     GameObject m_DGInfoGroup = null;
     [SerializeField]
     Text m_ApplyDGCount = null;

     /// <summary>
     /// The next free row slot. HideItemGroup resets it to 0, and each ShowItemElement call
     /// advances it by one.
     /// </summary>
     private int m_ELemIndex;
     /// <summary>
     /// 每一页的舞团基本信息
     /// </summary>
     private List<BasicDanceGroup> m_DGInfoList = new List<BasicDanceGroup>();

     /// <summary>
     /// 每个item
     /// </summary>
     private List<DanceGroupInfoElem> m_DGElemList = new List<DanceGroupInfoElem>();

     private void Awake()
     {
         // Rows are collected before HideItemGroup deactivates them, because this overload of
         // GetComponentsInChildren skips inactive objects.
         m_DGInfoGroup.GetComponentsInChildren<DanceGroupInfoElem>(m_DGElemList);

         m_CurrentPage = 1;
         m_CurrentPageText.text = m_CurrentPage.ToString();
         HideItemGroup();
     }

     private void SetPageText(int totalPage)
     {
         int showTotalPage = totalPage;
         // A total of 0 displays as 1, which keeps the upper page clamps in the navigation
         // handlers at 1 or more.
         if (showTotalPage < 1)
         {
             showTotalPage = 1;
         }
         m_TotalPage.text = showTotalPage.ToString();
     }

     public void ShowCurrentPage()
     {
         HideItemGroup();
         // DGList must not hold more entries than there are collected rows, since each entry takes
         // the next slot.
         for (int j = 0; j < m_DGInfoList.Count; j++)
         {
             ShowItemElement(m_DGInfoList[j]);
         }

         m_ApplyDGCount.text = DanceGroupLobbyData.dancegGroupLobbyData.GetAppliedDanceGroupCount().ToString();
     }

     public void SetElemIsOnByID(int id)
     {
         for (int i = 0; i < m_DGElemList.Count; i++)
         {
             // Compares the uint DanceGroupID with an int id.
             if(m_DGElemList[i].DanceGroupID == id)
             {
                 m_DGElemList[i].m_SelectToggle.isOn = true;
             }
         }
     }
     /// <summary>
     /// 翻页
     /// </summary>
     /// <param name="currentPage">当前页编号</param>
     /// <param name="totalPage">总页数</param>
     /// <param name="DGList">当前页的舞团列表</param>
     public void SetPagination(int currentPage, int totalPage, List<BasicDanceGroup> DGList)
     {
         m_CurrentPage = currentPage;
         m_DGInfoList = DGList;


         SetPageText(totalPage);
         m_CurrentPageText.text = m_CurrentPage.ToString();
         ShowCurrentPage();
     }

     public void SetElemIsOn(int danceGroupId)
     {
         // An id of 0 selects the first row instead of searching.
         if (danceGroupId == 0)
         {
             m_DGElemList[0].m_SelectToggle.isOn = true;
         }
         else
         {
             for (int i = 0; i < m_DGElemList.Count; i++)
             {
                 if (m_DGElemList[i].DanceGroupID == danceGroupId)
                 {
                     m_DGElemList[i].m_SelectToggle.isOn = true;
                 }
             }
         }
     }
    
     /// <summary>
     /// 翻页
     /// </summary>
     /// <param name="DGList">当前页的舞团列表</param>
     public void SetPagination(List<BasicDanceGroup> DGList)
     {
         m_DGInfoList = DGList;
         ShowCurrentPage();
     }
    

     public void ShowItemElement(BasicDanceGroup danceGroup)
     {
         m_DGElemList[m_ELemIndex].gameObject.SetActive(true);
         m_DGElemList[m_ELemIndex].InitDanceGroupInfo(danceGroup);
         ++m_ELemIndex;

     }

     public void HideItemGroup()
     {
         m_ELemIndex = 0;
         foreach (Transform child in m_DGInfoGroup.transform)
         {
             child.gameObject.SetActive(false);
         }
     }

     public void OnInputCurrentPage()
     {
         // If parsing fails, the page is left at 0. A value above the shown total is clamped, so
         // typing 7 with a total of 4 requests page 4.
         int.TryParse(m_CurrentPageText.text, out m_CurrentPage);
         if (m_CurrentPage > int.Parse(m_TotalPage.text))
         {
             int.TryParse(m_TotalPage.text, out m_CurrentPage);
         }
         Protocols.GetDanceGroupListPagingInfoReq req = new Protocols.GetDanceGroupListPagingInfoReq();
         // The page number is narrowed to short for the request.
         req.CurPageIndex = (short)m_CurrentPage;
         ClientNet.SendMessage(req);
     }
    /// <summary>
    /// 左右翻页
    /// </summary>
     public void OnLeftPageButton()
     {
         // From page 3 this requests page 2. From page 1 it drops to 0, is reset to 1, and nothing
         // is sent.
         --m_CurrentPage;
         if (m_CurrentPage < 1)
         {
             m_CurrentPage = 1;
         }
         else
         {
             Protocols.GetDanceGroupListPagingInfoReq req = new Protocols.GetDanceGroupListPagingInfoReq();
             req.CurPageIndex = (short)m_CurrentPage;
             ClientNet.SendMessage(req);
         }
     }

     public void OnRightPageButton()
     {
         // With a total of 4, page 3 requests page 4. Page 4 steps to 5, is reset to 4 from the
         // label, and nothing is sent.
         ++m_CurrentPage;
         if (m_CurrentPage > int.Parse(m_TotalPage.text))
         {
             int.TryParse(m_TotalPage.text, out m_CurrentPage);
         }
         else
         {
             Protocols.GetDanceGroupListPagingInfoReq req = new Protocols.GetDanceGroupListPagingInfoReq();
             req.CurPageIndex = (short)m_CurrentPage;
             ClientNet.SendMessage(req);
         }
     }
    /// <summary>
    /// 申请或撤销申请后刷新数据
    /// </summary>
     public void RefreshPagination()
     {
         // Only re-reads the page number from the input field. No request is sent and no rows are
         // redrawn.
         int.TryParse(m_CurrentPageText.text, out m_CurrentPage);
     }
	
}
