/*
 * Shows every jewel config as a paged grid of ProduceStoneItem cells, 20 per page; both the
 * previous and next buttons and swipes on the PageScrollRect move the page. ReFreshMemberList
 * recomputes the page count from BuildData's jewel list, updates the page controls, slices out the
 * current page and passes it to RefreshCurPage, which reuses pooled cells and creates more from
 * the prefab as needed. Clicking a cell opens the detail view on BuildUIControl, and
 * OnUpdateItemNtf refreshes the item counts shown on the cells.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GemstoneBagView : MonoBehaviour
{
    [SerializeField]
    private Button m_NextPageButton;

    [SerializeField]
    private Button m_PrePageButton;

    [SerializeField]
    private PageScrollRect m_ScrollRect;

    [SerializeField]
    private Text m_PageText;

    [SerializeField]
    private GameObject m_StonePre;

    [SerializeField]
    private Transform m_Layout;

    [SerializeField]
    private BuildUIControl m_BuildControl;

    /// <summary>
    /// 1-based; reset to 1 when the view is hidden.
    /// </summary>
    private int m_CurPage = 1;

    private int m_TotalPage = 1;

    private int m_EveryPageCount = 20;

    /// <summary>
    /// Cells in creation order; cells beyond the current page are hidden, not destroyed.
    /// </summary>
    private List<ProduceStoneItem> m_StoneList = new List<ProduceStoneItem>();

    public void OnClickPrePageBtn()
    {
        if (this.m_CurPage > 1)
        {
            this.m_CurPage--;
            this.ReFreshMemberList();
        }
    }

    public void OnClickNextPageBtn()
    {
        if (this.m_CurPage < this.m_TotalPage)
        {
            this.m_CurPage++;
            this.ReFreshMemberList();
        }
    }

    private void RefreshPageBtn()
    {
        this.m_NextPageButton.interactable = (this.m_CurPage < this.m_TotalPage);
        this.m_PrePageButton.interactable = (this.m_CurPage > 1);
        this.m_PageText.text = this.m_CurPage + "/" + this.m_TotalPage;
    }

    private void Start()
    {
        // Swipes reuse the button handlers, so they obey the same page bounds.
        this.m_ScrollRect.OnGoNextPageAction = new Action(this.OnClickNextPageBtn);
        this.m_ScrollRect.OnGoPrePageAction = new Action(this.OnClickPrePageBtn);
    }

    public void ShowView()
    {
        this.ReFreshMemberList();
        base.gameObject.SetActive(true);
    }

    public void OnUpdateItemNtf()
    {
        // Only the counts change; each cell keeps its item and the page stays as it is.
        for (int i = 0; i < this.m_StoneList.Count; i++)
        {
            if (this.m_StoneList[i].ItemStaticData != null)
            {
                int itemCount = ItemBagLogic.Instance.GetItemCount(this.m_StoneList[i].ItemStaticData.Id);
                this.m_StoneList[i].SetItemNum(itemCount);
            }
        }
    }

    public void ReFreshMemberList()
    {
        List<StaticData.JewelConf> jewelList = BuildData.Instance.GetJewelList();
        // Rounds up and keeps at least one page: 45 jewels give 2 + 1 = 3 pages, 40 give 2, and 0
        // give 1.
        this.m_TotalPage = jewelList.Count / this.m_EveryPageCount + ((jewelList.Count % this.m_EveryPageCount <= 0) ? 0 : 1);
        if (this.m_TotalPage <= 1)
        {
            this.m_TotalPage = 1;
        }
        this.RefreshPageBtn();
        this.RefreshPage(this.m_CurPage, this.m_TotalPage);
        List<StaticData.JewelConf> pageList = new List<StaticData.JewelConf>();
        // On page 3 of 45 jewels the slice runs from index 40 up to 45. If the list has shrunk so
        // that the current page lies past the total, no slice is shown and the old cells stay in
        // place.
        if (this.m_CurPage >= 1 && this.m_CurPage <= this.m_TotalPage)
        {
            int startIndex = (this.m_CurPage - 1) * this.m_EveryPageCount;
            int endIndex = (startIndex + this.m_EveryPageCount >= jewelList.Count) ? jewelList.Count : (startIndex + this.m_EveryPageCount);
            for (int i = startIndex; i < endIndex; i++)
            {
                pageList.Add(jewelList[i]);
            }
            this.RefreshCurPage(pageList);
        }
    }

    public void RefreshItemCount(int itemId)
    {
        for (int i = 0; i < this.m_StoneList.Count; i++)
        {
        }
    }

    public void HideView()
    {
        base.gameObject.SetActive(false);
        this.m_CurPage = 1;
    }

    private void RefreshPage(int curPage, int totalPage)
    {
        this.m_PageText.text = curPage.ToString() + "/" + totalPage.ToString();
    }

    public void RefreshCurPage(List<StaticData.JewelConf> list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ProduceStoneItem produceStoneItem;
                if (i < this.m_StoneList.Count)
                {
                    produceStoneItem = this.m_StoneList[i];
                }
                else
                {
                    GameObject stoneObj = UnityEngine.Object.Instantiate<GameObject>(this.m_StonePre);
                    stoneObj.transform.SetParent(this.m_Layout);
                    GlobalFunc.InitialRectTransform(stoneObj.GetComponent<RectTransform>());
                    produceStoneItem = stoneObj.GetComponent<ProduceStoneItem>();
                    this.m_StoneList.Add(produceStoneItem);
                }
                // Each cell is re-initialised with its jewel's item id and the detail callback, so
                // a reused cell shows this page's item.
                produceStoneItem.Init(list[i].ItemId, false, true, new Action<int>(this.m_BuildControl.ShowDetailView));
                produceStoneItem.SetViewVisible(true);
            }
            if (list.Count < this.m_StoneList.Count)
            {
                for (int j = list.Count; j < this.m_StoneList.Count; j++)
                {
                    this.m_StoneList[j].SetViewVisible(false);
                }
            }
        }
    }
}
