/*
 * Shows item cells in pages. ShowView copies the list, computes the page count and sets
 * CurrentPage to 1. The CurrentPage setter updates the navigation buttons and page text and
 * redraws the cells of that page. Cells are pooled: existing ones are reused in order, new ones
 * are created when a page needs more, and any extra cells are hidden. Select and equip helpers act
 * on every pooled cell.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using StaticData;
using Protocols;

public class ClothManagerItemGroup : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ItemElemPreb;
    [SerializeField]
    private Button m_PreBtn;
    [SerializeField]
    private Button m_NextBtn;
    [SerializeField]
    private Text m_PaginationText;
    [SerializeField]
    private GameObject m_PageNavi;
    [SerializeField]
    private PageScrollRect m_PageScroll;
    [SerializeField]
    private GameObject m_Layout;
    /// <summary>
    /// Number of cells per page; 9 unless set in the inspector.
    /// </summary>
    [SerializeField]
    private int m_ItemCountPerPage = 9;

    private readonly List<ClothManagerItemElem> m_ItemElemList = new List<ClothManagerItemElem>();
    private readonly List<ClothEffectItem> m_ItemDataList = new List<ClothEffectItem>();
    private Action<ClothManagerItemElem> m_ItemClickAction;

    private int m_TotalPage;
    private int m_CurrentPage;

    /// <summary>
    /// A value outside 1..m_TotalPage disables both buttons and leaves the page and cells
    /// unchanged. With 3 pages: page 1 gives prev off and next on, page 2 enables both, and page 3
    /// gives prev on and next off. With a single page, both buttons are off.
    /// </summary>
    private int CurrentPage
    {
        get { return m_CurrentPage; }
        set
        {
            if (value < 1 || value > m_TotalPage || m_TotalPage <= 0)
            {
                SetBtnStatus(m_PreBtn, false);
                SetBtnStatus(m_NextBtn, false);
                return;
            }
            m_CurrentPage = value;

            if (m_CurrentPage > 1 && m_CurrentPage < m_TotalPage)
            {
                SetBtnStatus(m_PreBtn, true);
                SetBtnStatus(m_NextBtn, true);
            }
            else if (m_CurrentPage == m_TotalPage && m_TotalPage == 1)
            {
                SetBtnStatus(m_PreBtn, false);
                SetBtnStatus(m_NextBtn, false);
            }
            else if (m_CurrentPage <= 1)
            {
                SetBtnStatus(m_PreBtn, false);
                SetBtnStatus(m_NextBtn, true);
            }
            else if (m_CurrentPage >= m_TotalPage)
            {
                SetBtnStatus(m_PreBtn, true);
                SetBtnStatus(m_NextBtn, false);
            }

            m_PaginationText.text = m_CurrentPage + "/" + m_TotalPage;
            ShowItemsByPage(m_CurrentPage);

        }
    }

    public List<ClothManagerItemElem> ItemElemList
    {
        get { return m_ItemElemList; }
    }

    public void ShowView(List<ClothEffectItem> itemList, Action<ClothManagerItemElem> itemClickAction)
    {
        m_ItemDataList.Clear();
        if (itemList != null)
        {
            m_ItemDataList.AddRange(itemList);
        }
        m_ItemClickAction = itemClickAction;
        // An empty list still gives one page, so setting CurrentPage to 1 is always in range. For
        // example, 0 items give 1 page, 9 give 8/9+1 = 1, 10 give 9/9+1 = 2, and 19 give 18/9+1 =
        // 3.
        m_TotalPage = ((m_ItemDataList.Count == 0 ? 0 : m_ItemDataList.Count - 1) / m_ItemCountPerPage) + 1;
        CurrentPage = 1;
        // Scroll gestures are routed to the same handlers as the buttons.
        m_PageScroll.OnGoPrePageAction = OnPreBtnClick;
        m_PageScroll.OnGoNextPageAction = OnNextBtnClick;
        m_PageScroll.ShowScrollBar = false;
        SetViewVisible(true);
    }

    public void OnPreBtnClick()
    {
        // These bounds checks keep the setter's out-of-range branch from disabling the buttons.
        if (CurrentPage > 1)
        {
            CurrentPage -= 1;
        }
    }

    public void OnNextBtnClick()
    {
        if (CurrentPage < m_TotalPage)
        {
            CurrentPage += 1;
        }
    }

    /// <summary>
    /// Covers every pooled cell, hidden ones included.
    /// </summary>
    public void UnSelectAll()
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            m_ItemElemList[i].IsSelected = false;
        }
    }

    /// <summary>
    /// Clears the equipped flag on every other cell of the same modify type, so at most one cell of
    /// that type shows as equipped.
    /// </summary>
    public void UnEquipOther(ClothManagerItemElem item)
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            if (m_ItemElemList[i].IsEquiped && m_ItemElemList[i] != item && m_ItemElemList[i].Data.modifyType == item.Data.modifyType)
            {
                m_ItemElemList[i].IsEquiped = false;
            }
        }
    }

    public void RefreshEquipStatus(GamePlayer player)
    {
    }

    /// <summary>
    /// Hides every pooled cell, which also clears its image.
    /// </summary>
    public void ReleaseAtlas()
    {
        for (int i = 0; i < m_ItemElemList.Count; i++)
        {
            m_ItemElemList[i].SetViewVisible(false);
        }
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        m_PageNavi.SetActive(visible);
    }

    /// <summary>
    /// elemCount is taken before new cells are created, so only older cells beyond this page's item
    /// count are hidden. For example, with a pool of 9 and 4 items on the page, cells 4 to 8 are
    /// hidden.
    /// </summary>
    private void ShowItemsByPage(int pageIndex)
    {
        List<ClothEffectItem> curPageItems = GetItemsOfPage(pageIndex);
        int itemCount = curPageItems.Count;
        int elemCount = m_ItemElemList.Count;

        CreateOrReuseItemElem(curPageItems);
        HideUselessItemElem(elemCount, itemCount);
    }

    /// <summary>
    /// The first count cells are reused in order. Beyond that, the prefab is instantiated under
    /// m_Layout with unit scale and zero local position, and it is initialised only when the
    /// component is found.
    /// </summary>
    private void CreateOrReuseItemElem(List<ClothEffectItem> itemList)
    {
        int count = m_ItemElemList.Count;

        for (int i = 0; i < itemList.Count; i++)
        {
            ClothManagerItemElem elem;
            if (i < count)
            {
                elem = m_ItemElemList[i];
            }
            else
            {
                GameObject obj = Instantiate(m_ItemElemPreb);
                obj.transform.SetParent(m_Layout.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                elem = obj.GetComponent<ClothManagerItemElem>();
                m_ItemElemList.Add(elem);
            }
            if (elem != null)
            {
                elem.IntiItemElem(itemList[i], m_ItemClickAction);
                elem.SetViewVisible(true);
            }
        }
    }

    private void HideUselessItemElem(int elemCount, int itemCount)
    {
        if (itemCount < elemCount)
        {
            for (int jj = itemCount; jj < elemCount; jj++)
            {
                ClothManagerItemElem elem = m_ItemElemList[jj];
                elem.SetViewVisible(false);
            }
        }
    }

    /// <summary>
    /// The button is changed only when its state differs, and its image is then resized to the
    /// sprite's native size.
    /// </summary>
    private void SetBtnStatus(Button targetBtn, bool status)
    {

        if (targetBtn.interactable != status)
        {
            targetBtn.interactable = status;
            targetBtn.image.SetNativeSize();
        }
    }

    /// <summary>
    /// Starts at index (pageIndex - 1) * m_ItemCountPerPage and takes up to one page of items. For
    /// example, page 2 of 13 items at 9 per page gives indices 9 to 12, which is 4 items. A
    /// pageIndex of 0 or less gives an empty list.
    /// </summary>
    private List<ClothEffectItem> GetItemsOfPage(int pageIndex)
    {
        List<ClothEffectItem> curPageItems = new List<ClothEffectItem>();
        if (pageIndex > 0)
        {
            int currentIndex = 0;
            for (int i = (pageIndex - 1) * m_ItemCountPerPage; i < m_ItemDataList.Count; i++)
            {
                currentIndex++;
                if (currentIndex <= m_ItemCountPerPage)
                {
                    curPageItems.Add(m_ItemDataList[i]);
                }
                else
                {
                    break;
                }
            }
        }
        return curPageItems;
    }
}
