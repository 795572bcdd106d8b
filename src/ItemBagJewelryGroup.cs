/*
 * Holds the five jewelry slots of the bag view and routes work to them by item type. SetJewelry
 * fills a slot, ResetJewelryItem empties it, GetItemInfoByType reads a slot's static data and
 * ReleaseJewelryAtlas releases all of them. A click on a slot comes back through
 * OnJewelryItemClick to whatever was assigned to OnJewelryItemClickAction. The halo slot may be
 * left unassigned and is null-checked everywhere, while the other four slots are used without
 * checks.
 */
using System;
using UnityEngine;

/// <summary>
/// 首饰组
/// </summary>
public class ItemBagJewelryGroup : MonoBehaviour
{
	// 耳环
	[SerializeField] private ItemBagJewelryItem m_Ear;
	// 项链
	[SerializeField] private ItemBagJewelryItem m_Neck;
	// 左戒指
	[SerializeField] private ItemBagJewelryItem m_LeftFinger;
	// 右戒指
	[SerializeField] private ItemBagJewelryItem m_RightFinger;
	// 光环
	[SerializeField] private ItemBagJewelryItem m_Halos;

	// 首饰点击回调
	public Action<ClothData> OnJewelryItemClickAction;

	/// <summary>
	/// 设置首饰
	/// </summary>
	/// <param name="itemType">道具类型</param>
	/// <param name="itemInfo">道具信息</param>
	public void SetJewelry(StaticData.EItemType itemType, ClothData itemInfo)
	{
		// Types other than the five jewelry slots are ignored.
		switch (itemType)
		{
			case StaticData.EItemType.Jewelry_Ear:
				m_Ear.InitItem(itemInfo);
				break;
			case StaticData.EItemType.Jewelry_Neck:
				m_Neck.InitItem(itemInfo);
				break;
			case StaticData.EItemType.Jewelry_LeftFinger:
				m_LeftFinger.InitItem(itemInfo);
				break;
			case StaticData.EItemType.Jewelry_RightFinger:
				m_RightFinger.InitItem(itemInfo);
				break;
			case StaticData.EItemType.Jewelry_Halos:
				if (m_Halos != null)
				{
					m_Halos.InitItem(itemInfo);
				}
				break;
		}
	}

	/// <summary>
	/// 首饰项的点击
	/// </summary>
	/// <param name="itemInfo"></param>
	public void OnJewelryItemClick(ClothData itemInfo)
	{
		// With no listener assigned, the click is dropped.
		if (OnJewelryItemClickAction != null)
		{
			OnJewelryItemClickAction(itemInfo);
		}
	}

	/// <summary>
	/// 通过道具类型获得道具信息
	/// </summary>
	/// <param name="itemType">道具表类型</param>
	/// <returns>道具的静态数据信息</returns>
	public StaticData.ItemStaticData GetItemInfoByType(StaticData.EItemType itemType)
	{
		// Returns null for non-jewelry types, and for the halo when that slot is unassigned.
		switch (itemType)
		{
			case StaticData.EItemType.Jewelry_Ear:
				return m_Ear.ItemStaticData;
			case StaticData.EItemType.Jewelry_Neck:
				return m_Neck.ItemStaticData;
			case StaticData.EItemType.Jewelry_LeftFinger:
				return m_LeftFinger.ItemStaticData;
			case StaticData.EItemType.Jewelry_RightFinger:
				return m_RightFinger.ItemStaticData;
			case StaticData.EItemType.Jewelry_Halos:
				if (m_Halos != null)
				{
					return m_Halos.ItemStaticData;
				}
				break;
		}

		return null;
	}

	/// <summary>
	/// 重置道具类型
	/// </summary>
	/// <param name="itemType">道具类型</param>
	public void ResetJewelryItem(StaticData.EItemType itemType)
	{
		switch (itemType)
		{
			case StaticData.EItemType.Jewelry_Ear:
				// Passing null makes the slot forget its data and release its atlas.
				m_Ear.InitItem(null);
				break;
			case StaticData.EItemType.Jewelry_Neck:
				m_Neck.InitItem(null);
				break;
			case StaticData.EItemType.Jewelry_LeftFinger:
				m_LeftFinger.InitItem(null);
				break;
			case StaticData.EItemType.Jewelry_RightFinger:
				m_RightFinger.InitItem(null);
				break;
			case StaticData.EItemType.Jewelry_Halos:
				if (m_Halos != null)
				{
					m_Halos.InitItem(null);
				}
				break;
		}
	}

	/// <summary>
	/// 重置
	/// </summary>
	public void ReleaseJewelryAtlas()
	{
		m_Ear.ReleaseAtlas();
		m_Neck.ReleaseAtlas();
		m_LeftFinger.ReleaseAtlas();
		m_RightFinger.ReleaseAtlas();
		if (m_Halos != null)
		{
			m_Halos.ReleaseAtlas();
		}
	}
}
