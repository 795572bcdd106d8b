/*
 * Shows one jewelry slot. InitItem with data sets the style and the icon through the base class,
 * while InitItem with null releases the atlas. A click on a slot whose icon is set is passed to
 * the owning group.
 */
using UnityEngine;

/// <summary>
/// 首饰基类
/// </summary>
public class ItemBagJewelryItem : CommonItemBase
{
	[SerializeField] private ItemBagJewelryGroup m_JewelryGroup;

	// 饰品数据
	public ClothData m_ClothData;

	/// <summary>
	/// 初始化
	/// </summary>
	/// <param name="clothData">首饰数据</param>
	public void InitItem(ClothData clothData)
	{
		m_ClothData = clothData;
		if (clothData == null)
		{
			base.ReleaseAtlas();
		}
		else
		{
			Style = m_ClothData.Style;
			base.InitItem(m_ClothData.ItemStaticData.Id, true, true);
		}
	}

	/// <summary>
	/// 道具点击
	/// </summary>
	public override void OnItemClick()
	{
		if (IconSet)
		{
			m_JewelryGroup.OnJewelryItemClick(m_ClothData);
			// 必须释放图集，防止关闭界面时候，道具变回空道具，再去释放空道具的图集导致丢失引用
			ReleaseAtlas();
		}
	}
}
