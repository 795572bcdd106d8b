/*
 * Drives the five category tabs above the bag and their new-item red dots. RefreshView stores the
 * ItemBagControl and sets each dot. Four dots come from the category's items filtered with
 * EItemBagRightToggleType.All, and the collocation dot comes from
 * ItemBagLogic.HasNewestCollocation. Each tab handler makes its own button non-interactable and
 * the other four interactable, shows only its own text outline, and then passes the matching
 * EItemBagTopBtnType to the control. RefreshView must run before any tab is clicked, since the
 * handlers call the stored control.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 上方的5个按钮
/// </summary>
public class ItemBagTopButtons : MonoBehaviour
{
	// 显示各个新道具的小红点
	[SerializeField] private GameObject m_ClothNewIcon;
	[SerializeField] private GameObject m_AccessoryNewIcon;
	[SerializeField] private GameObject m_JewelryNewIcon;
	[SerializeField] private GameObject m_PropsNewIcon;
	[SerializeField] private GameObject m_CollocationNewIcon;

	// 搭配按钮
	[SerializeField] private Button m_CollocationBtn;
	// 服装按钮
	[SerializeField] private Button m_ClothesBtn;
	// 饰品按钮
	[SerializeField] private Button m_AccessoryBtn;
	// 首饰按钮
	[SerializeField] private Button m_JewelryBtn;
	// 道具按钮
	[SerializeField] private Button m_PropsBtn;
	
	// 按钮被点击后，显示的文字描边
	[SerializeField] private GameObject m_CollocationSelected;
	[SerializeField] private GameObject m_ClothesSelected;
	[SerializeField] private GameObject m_AccessorySelected;
	[SerializeField] private GameObject m_JewelrySelected;
	[SerializeField] private GameObject m_PropsSelected;

	/// <summary>
	/// Set only by RefreshView, and called by every tab handler.
	/// </summary>
	private ItemBagControl m_ItemBagCtrl;

	/// <summary>
	/// 刷新Bag按钮
	/// </summary>
	/// <param name="itemBagCtrl">ItemBagControl</param>
	public void RefreshView(ItemBagControl itemBagCtrl)
	{
		// The control passed in is stored for the tab handlers, but HasNewestItem looks up a
		// control in the scene on its own.
		m_ItemBagCtrl = itemBagCtrl;
		// 判断是否有新道具
		m_ClothNewIcon.SetActive(HasNewestItem(ItemBagLogic.Instance.FilterItem(EBagFilterType.Clothes, EItemBagRightToggleType.All)));
		m_AccessoryNewIcon.SetActive(HasNewestItem(ItemBagLogic.Instance.FilterItem(EBagFilterType.Accessory, EItemBagRightToggleType.All)));
		m_JewelryNewIcon.SetActive(HasNewestItem(ItemBagLogic.Instance.FilterItem(EBagFilterType.Jewelry, EItemBagRightToggleType.All)));
		m_PropsNewIcon.SetActive(HasNewestItem(ItemBagLogic.Instance.FilterItem(EBagFilterType.Props, EItemBagRightToggleType.All)));

		// 判断是否有新搭配
		m_CollocationNewIcon.SetActive(ItemBagLogic.Instance.HasNewestCollocation());
	}

	/// <summary>
	/// 搭配按钮
	/// </summary>
	public void OnCollocationBtnClick()
	{
		// A non-interactable button does not fire its click, so clicking the current tab again
		// does nothing until another tab is chosen.
		m_CollocationBtn.interactable = false;
		m_ClothesBtn.interactable = true;
		m_AccessoryBtn.interactable = true;
		m_JewelryBtn.interactable = true;
		m_PropsBtn.interactable = true;
		
		m_CollocationSelected.SetActive(true);
		m_ClothesSelected.SetActive(false);
		m_AccessorySelected.SetActive(false);
		m_JewelrySelected.SetActive(false);
		m_PropsSelected.SetActive(false);

		// The control is notified last, after the tab visuals are set.
		m_ItemBagCtrl.OnClickFilterType(EItemBagTopBtnType.CollocationBtn);
	}

	/// <summary>
	/// 服装按钮
	/// </summary>
	public void OnClothesBtnClick()
	{
		// Same pattern as OnCollocationBtnClick, with the clothes tab selected.
		m_CollocationBtn.interactable = true;
		m_ClothesBtn.interactable = false;
		m_AccessoryBtn.interactable = true;
		m_JewelryBtn.interactable = true;
		m_PropsBtn.interactable = true;
		
		m_CollocationSelected.SetActive(false);
		m_ClothesSelected.SetActive(true);
		m_AccessorySelected.SetActive(false);
		m_JewelrySelected.SetActive(false);
		m_PropsSelected.SetActive(false);

		m_ItemBagCtrl.OnClickFilterType(EItemBagTopBtnType.ClothesBtn);
	}

	/// <summary>
	/// 饰品按钮
	/// </summary>
	public void OnAccessoryBtnClick()
	{
		// Same pattern, with the accessory tab selected.
		m_CollocationBtn.interactable = true;
		m_ClothesBtn.interactable = true;
		m_AccessoryBtn.interactable = false;
		m_JewelryBtn.interactable = true;
		m_PropsBtn.interactable = true;
		
		m_CollocationSelected.SetActive(false);
		m_ClothesSelected.SetActive(false);
		m_AccessorySelected.SetActive(true);
		m_JewelrySelected.SetActive(false);
		m_PropsSelected.SetActive(false);

		m_ItemBagCtrl.OnClickFilterType(EItemBagTopBtnType.AccessoryBtn);
	}

	/// <summary>
	/// 首饰按钮
	/// </summary>
	public void OnJewelryBtnClick()
	{
		// Same pattern, with the jewelry tab selected.
		m_CollocationBtn.interactable = true;
		m_ClothesBtn.interactable = true;
		m_AccessoryBtn.interactable = true;
		m_JewelryBtn.interactable = false;
		m_PropsBtn.interactable = true;
		
		m_CollocationSelected.SetActive(false);
		m_ClothesSelected.SetActive(false);
		m_AccessorySelected.SetActive(false);
		m_JewelrySelected.SetActive(true);
		m_PropsSelected.SetActive(false);

		m_ItemBagCtrl.OnClickFilterType(EItemBagTopBtnType.JewelryBtn);
	}

	/// <summary>
	/// 道具按钮
	/// </summary>
	public void OnPropsBtnClick()
	{
		// Same pattern, with the props tab selected.
		m_CollocationBtn.interactable = true;
		m_ClothesBtn.interactable = true;
		m_AccessoryBtn.interactable = true;
		m_JewelryBtn.interactable = true;
		m_PropsBtn.interactable = false;
		
		m_CollocationSelected.SetActive(false);
		m_ClothesSelected.SetActive(false);
		m_AccessorySelected.SetActive(false);
		m_JewelrySelected.SetActive(false);
		m_PropsSelected.SetActive(true);

		m_ItemBagCtrl.OnClickFilterType(EItemBagTopBtnType.PropsBtn);
	}

	/// <summary>
	/// 是否存在新道具
	/// </summary>
	/// <param name="itemList">新道具List</param>
	/// <returns>是否存在新道具</returns>
	private bool HasNewestItem(System.Collections.Generic.List<BasicItem> itemList)
	{
		if (itemList != null)
		{
			// Uses the ItemBagControl found in the scene, not m_ItemBagCtrl. With no control or a
			// null list, the dot stays hidden.
			ItemBagControl itemBagCtrl = FindObjectOfType<ItemBagControl>();
			if (itemBagCtrl != null)
				for (int i = 0; i < itemList.Count; i++)
					if (itemBagCtrl.IsNewestItem(itemList[i].m_nId))
						return true;
			return false;
		}

		return false;
	}
}
