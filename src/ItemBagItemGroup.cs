/*
 * Shows a list of BasicItem data as a paged grid of ItemElem views. ShowView copies the data,
 * works out the page count and sets CurrentPage to 1. The CurrentPage setter enables the previous
 * and next buttons, writes the page label and renders that page. Rendering slices the data with
 * GetItemsOfPage, reuses ItemElem instances by position in m_ItemElemList, creates more from the
 * prefab when a page needs them, and hides the leftovers. The buttons and the PageScrollRect page
 * actions all change the page through the same setter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 道具Group
/// </summary>
public class ItemBagItemGroup : MonoBehaviour
{
	[SerializeField] private GameObject m_ItemElemPreb;
	/// <summary>
	/// Must be positive, because ShowView divides by it and GetItemsOfPage steps through the data
	/// by it.
	/// </summary>
	[SerializeField] private int       m_ItemCountPerPage = 9;
	[SerializeField] private Button    m_PreBtn;
	[SerializeField] private Button    m_NextBtn;
	[SerializeField] private Text      m_PaginationText;
	[SerializeField] private GameObject m_PageNavi;
	[SerializeField] private PageScrollRect m_PageScroll;
	[SerializeField] private GameObject    m_Layout;

	/// <summary>
	/// Pool of created elements. It only grows, and index i shows the i-th item of the current
	/// page.
	/// </summary>
	private readonly List<ItemElem>    m_ItemElemList   = new List<ItemElem>();
	/// <summary>
	/// Copy of the list passed to ShowView; every page is sliced from it.
	/// </summary>
	private readonly List<BasicItem>   m_ItemDataList   = new List<BasicItem>();
	private Action<ItemElem> m_ItemClickAction;

	private int m_TotalPage;
	private int m_CurrentPage;

	/// <summary>
	/// 当前选中页面
	/// </summary>
	private int CurrentPage
	{
		get { return m_CurrentPage; }
		set
		{
			// 只有页面修改了，才会继续执行
			if ((value < 1) || (value > m_TotalPage) || (m_TotalPage <= 0))
			{
				SetBtnStatus(m_PreBtn, false);
				SetBtnStatus(m_NextBtn, false);
				return;
			}

			m_CurrentPage = value;

			// For 3 pages, page 2 enables both buttons, page 1 enables only next and page 3
			// enables only previous. A single page disables both.
			if ((m_CurrentPage > 1) && (m_CurrentPage < m_TotalPage))
			{
				SetBtnStatus(m_PreBtn, true);
				SetBtnStatus(m_NextBtn, true);
			}
			else if ((m_CurrentPage == m_TotalPage) && (m_TotalPage == 1))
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

	public List<ItemElem> ItemElemList
	{
		get { return m_ItemElemList; }
	}

	/// <summary>
	/// 显示道具项根据道具List
	/// </summary>
	/// <param name="itemList">道具List</param>
	/// <param name="itemClickAction">道具点击Action</param>
	public void ShowView(List<BasicItem> itemList, Action<ItemElem> itemClickAction)
	{
		// The items are copied, so later changes to the caller's list do not alter the pages. A
		// null list gives an empty bag.
		m_ItemDataList.Clear();
		if (itemList != null)
			m_ItemDataList.AddRange(itemList);
		m_ItemClickAction = itemClickAction;

		// This is the ceiling of Count / m_ItemCountPerPage, but never below 1. With 9 per page, 0
		// or 9 items give 1 page, and 10 items give (9 / 9) + 1 = 2.
		m_TotalPage = ((m_ItemDataList.Count == 0 ? 0 : m_ItemDataList.Count-1) / m_ItemCountPerPage) + 1;

		// Renders the first page before the scroll page actions are wired.
		CurrentPage = 1;

		// Page flips from the PageScrollRect go through the same guarded handlers as the buttons.
		m_PageScroll.OnGoPrePageAction = OnPreBtnClick;
		m_PageScroll.OnGoNextPageAction = OnNextBtnClick;
		m_PageScroll.ShowScrollBar = false;

		SetViewVisible(true);
	}

	/// <summary>
	/// 上一页按钮
	/// </summary>
	public void OnPreBtnClick()
	{
		// The guard keeps the setter inside 1..m_TotalPage.
		if (CurrentPage > 1)
		{
			CurrentPage--;
		}
	}

	/// <summary>
	/// 下一页按钮
	/// </summary>
	public void OnNextBtnClick()
	{
		if (CurrentPage < m_TotalPage)
		{
			CurrentPage++;
		}
	}

	/// <summary>
	/// 取消全部选中
	/// </summary>
	public void UnSelectAll()
	{
		for (int index = 0; index < m_ItemElemList.Count; index++)
		{
			m_ItemElemList[index].IsSelected = false;
		}
	}

	/// <summary>
	/// 刷新装备状态
	/// </summary>
	/// <param name="player">玩家</param>
	public void RefreshEquipStatus(GamePlayer player)
	{
		// A null player leaves every equip flag unchanged.
		if (player != null)
		{
			for (int index = 0; index < m_ItemElemList.Count; index++)
			{
				ItemElem itemElem = m_ItemElemList[index];
				// Hidden pooled elements are skipped, since they still hold data from an earlier
				// page.
				if (itemElem.IsViewVisible())
				{
					itemElem.IsEquiped = player.RoleFitting.IsOnClothSimple(new ClothData(itemElem.ItemData.ItemInfo, itemElem.ItemData.TradEquipUsedStyleIndex));
				}
			}

			// 刷新没创造出ItemElem的数据
			for (int index = 0; index < m_ItemDataList.Count; index++)
			{
				BasicItem itemData = m_ItemDataList[index];
				itemData.m_IsEquiped = player.RoleFitting.IsOnClothSimple(new ClothData(itemData.ItemInfo, itemData.TradEquipUsedStyleIndex));
			}
		}
	}

	/// <summary>
	/// 释放图集
	/// </summary>
	public void ReleaseAtlas()
	{
		// Hides every pooled element; the elements stay in the pool for later reuse.
		for (int index = 0; index < m_ItemElemList.Count; index++)
		{
			m_ItemElemList[index].SetViewVisible(false);
		}
	}

	/// <summary>
	/// 设置是否显示
	/// </summary>
	/// <param name="flag"></param>
	public void SetViewVisible(bool visible)
	{
		// m_PageNavi is switched together with the group, so the navigation shows and hides with
		// it.
		this.gameObject.SetActive(visible);
		m_PageNavi.SetActive(visible);
	}

	/// <summary>
	/// 显示分页的道具项
	/// </summary>
	/// <param name="pageIndex">分页索引</param>
	private void ShowItemsByPage(int pageIndex)
	{
		// The pool size is read before CreateOrReuseItemElem grows it, so HideUselessItemElem
		// hides from the page's item count up to the old pool size. For example, a pool of 9
		// showing a 1-item page hides indexes 1 to 8.
		List<BasicItem> itemList = GetItemsOfPage(pageIndex);

		// 目标需要显示的道具
		int itemCount = itemList.Count;
		// 生成的道具
		int elemCount = m_ItemElemList.Count;

		// 创建或者复用
		CreateOrReuseItemElem(itemList);

		// 隐藏无用
		HideUselessItemElem(elemCount, itemCount);
	}

	/// <summary>
	/// 创建或者复用道具
	/// </summary>
	/// <param name="itemList">道具列表</param>
	private void CreateOrReuseItemElem(List<BasicItem> itemList)
	{
		// Pool size before this call. Indexes below it are reused and the rest are instantiated.
		int generateElemCount = m_ItemElemList.Count;

		for (int index = 0; index < itemList.Count; index++)
		{
			ItemElem itemElem;

			// 复用或者创建相应数量的道具
			if (index < generateElemCount)
			{
				itemElem = m_ItemElemList[index];
			}
			else
			{
				GameObject tempObj = Instantiate(m_ItemElemPreb);
				// Local scale and position are reset after parenting, so the new element sits in
				// m_Layout at unit scale.
				tempObj.transform.SetParent(m_Layout.transform);
				tempObj.transform.localScale = Vector3.one;
				tempObj.transform.localPosition = Vector3.zero;

				itemElem = tempObj.GetComponent<ItemElem>();
				m_ItemElemList.Add(itemElem);
			}

			if (itemElem != null)
			{
				// The element is renamed after the item id every time it is reused.
				itemElem.name = "ItemElement" + itemList[index].m_nId;
				itemElem.IntiItemElem(itemList[index], m_ItemClickAction);
				itemElem.SetViewVisible(true);
			}
		}
	}

	/// <summary>
	/// 隐藏无用道具
	/// </summary>
	/// <param name="elemCount">道具数量</param>
	/// <param name="itemCount">当前页道具数量</param>
	private void HideUselessItemElem(int elemCount, int itemCount)
	{
		if (itemCount < elemCount)
		{
			for (int index = itemCount; index < elemCount; index++)
			{
				ItemElem itemElem = m_ItemElemList[index];
				itemElem.SetViewVisible(false);
			}
		}
	}

	/// <summary>
	/// 设置按钮状态
	/// </summary>
	/// <param name="targetBtn">按钮</param>
	/// <param name="status">有效状态</param>
	private void SetBtnStatus(Button targetBtn, bool status)
	{
		// Only an actual change touches the button. When it does, the image is resized to its
		// current sprite's native size.
		if (targetBtn.interactable != status)
		{
			targetBtn.interactable = status;
			targetBtn.image.SetNativeSize();
		}
	}

	/// <summary>
	/// 获得页码的道具
	/// </summary>
	/// <param name="pageIndex">页码索引</param>
	/// <returns>道具列表</returns>
	private List<BasicItem> GetItemsOfPage(int pageIndex)
	{
		// The start index is (pageIndex - 1) * m_ItemCountPerPage, and at most m_ItemCountPerPage
		// items follow. With 9 per page and 10 items, page 2 starts at 9 and yields one item. A
		// page index of 0 or less, or one past the data, yields an empty list.
		List<BasicItem> outItemList = new List<BasicItem>();

		if (pageIndex > 0)
		{
			int count = 0;
			for (int index = (pageIndex - 1) * m_ItemCountPerPage; index < m_ItemDataList.Count; index++)
			{
				count++;
				if (count <= m_ItemCountPerPage)
				{
					outItemList.Add(m_ItemDataList[index]);
				}
				else
				{
					break;
				}
			}
		}

		return outItemList;
	}
}
