/*
 * Fills the right-hand toggle column from a list of ids, reusing a pool of ItemBagRightToggleItem
 * objects under m_Layout. ShowView hides the container, initialises one toggle per id in order,
 * hides surplus pooled toggles, turns on the toggle for selectedId and shows the container again.
 * All toggles share this object's ToggleGroup. trUp and trDown mark the vertical band that each
 * toggle uses to clip its glow effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 右侧Toggle容器
/// </summary>
public class ItemBagRightToggles : MonoBehaviour
{
	[SerializeField] private GameObject m_ToggleItemPreb;
	[SerializeField] private GameObject m_Layout;
	public Transform trUp;
	public Transform trDown;

	private readonly List<ItemBagRightToggleItem> m_ToggleList = new List<ItemBagRightToggleItem>();

	/// <summary>
	/// 显示Toggles
	/// </summary>
	/// <param name="idList">ToggleId列表</param>
	/// <param name="selectedId">选中Id</param>
	/// <param name="onClickAction">点击回调</param>
	public void ShowView(List<int> idList, int selectedId, Action<int> onClickAction)
	{
		// The container stays inactive while the toggles are rebuilt and the selection is set.
		SetViewVisible(false);

		int itemCount = idList.Count;
		// Pool size before growth; surplus toggles from idList.Count up to this count are hidden.
		// For example, 12 pooled toggles and 5 ids hide indexes 5 to 11.
		int elemCount = m_ToggleList.Count;

		CreateOrReuseToggle(idList, onClickAction);
		HideUselessToggle(elemCount, itemCount);

		// 如果已经创建了Toggle，就让选择的Toggle显示Selected状态
		if (m_ToggleList.Count > 0 && idList.Contains(selectedId))
		{
			// A selectedId that is not in idList leaves every toggle off.
			m_ToggleList[idList.IndexOf(selectedId)].IsOn = true;
		}

		SetViewVisible(true);
	}

	/// <summary>
	/// 设置是否显示
	/// </summary>
	/// <param name="flag"></param>
	public void SetViewVisible(bool visible)
	{
		this.gameObject.SetActive(visible);
	}

	/// <summary>
	/// 根据ToggleId获得Toggle
	/// </summary>
	/// <param name="toggleId">ToggleId</param>
	/// <returns>Toggle</returns>
	public ItemBagRightToggleItem GetToggleItemByToggleId(int toggleId)
	{
		// Searches the whole pool, so a hidden toggle left from an earlier list can also match.
		for (int index = 0; index < m_ToggleList.Count; index++)
		{
			if (m_ToggleList[index].ToggleId == toggleId)
			{
				return m_ToggleList[index];
			}
		}

		return null;
	}

	/// <summary>
	/// 刷新
	/// </summary>
	public void RefreshView()
	{
		for (int index = 0; index < m_ToggleList.Count; index++)
		{
			if (m_ToggleList[index].IsViewVisible())
			{
				m_ToggleList[index].RefreshToggle();
			}
		}
	}

	/// <summary>
	/// 创建或者复用Toggle
	/// </summary>
	/// <param name="idList">Toggle的Id列表</param>
	/// <param name="onClickAction">点击回调</param>
	private void CreateOrReuseToggle(List<int> idList, Action<int> onClickAction)
	{
		int generateElemCount = m_ToggleList.Count;

		// A ToggleGroup must be on this object, and each toggle joins it in InitToggle.
		ToggleGroup toggleGroup = GetComponent<ToggleGroup>();

		for (int index = 0; index < idList.Count; index++)
		{
			ItemBagRightToggleItem toggleItem;

			// 复用或者创建相应数量的Toggle
			if (index < generateElemCount)
			{
				toggleItem = m_ToggleList[index];
			}
			else
			{
				GameObject tempObj = Instantiate(m_ToggleItemPreb);
				tempObj.transform.SetParent(m_Layout.transform);
				tempObj.transform.localScale = Vector3.one;
				tempObj.transform.localPosition = Vector3.zero;

				toggleItem = tempObj.GetComponent<ItemBagRightToggleItem>();
				m_ToggleList.Add(toggleItem);
			}

			if (toggleItem != null)
			{
				toggleItem.InitToggle(idList[index], toggleGroup, onClickAction, this);
				toggleItem.IsOn = false;
				toggleItem.SetViewVisible(true);
			}
		}
	}

	/// <summary>
	/// 隐藏无用的Toggle
	/// </summary>
	/// <param name="elemCount">生成的Toggle数量</param>
	/// <param name="itemCount">Toggle项数量</param>
	private void HideUselessToggle(int elemCount, int itemCount)
	{
		if (itemCount < elemCount)
		{
			for (int index = itemCount; index < elemCount; index++)
			{
				ItemBagRightToggleItem toggleItem = m_ToggleList[index];
				toggleItem.SetViewVisible(false);
			}
		}
	}
}
