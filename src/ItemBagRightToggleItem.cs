/*
 * One entry in the bag's right-hand toggle column. Ids 0 to 10 stand for outfit collocations; ids
 * 1 to 10 are numbered and gated by ItemBagLogic.Instance.m_ShowOffGroupLevel, and larger ids are
 * cast to EItemBagRightToggleType categories. InitToggle sets the name sprite, number, lock, glow
 * and red point. The L2U_ItemBag_ShowOffGroupLevelExpNtf event, heard only while the object is
 * enabled, recomputes the lock and glow. Update keeps an earned glow visible only between the
 * container's trUp and trDown markers, and a toggle turning on reports its id through the click
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 右边的Toggle
/// </summary>
public class ItemBagRightToggleItem : MonoBehaviour
{
	[SerializeField] private Image m_NameImg;
	[SerializeField] private Image m_NumImage;
	[SerializeField] private GameObject m_RedPoint;
	/// <summary>
	/// Searched by sprite name in GetToggleSpriteByType, so entries must not be null.
	/// </summary>
	[SerializeField] private Sprite[] m_NameSprites;
	/// <summary>
	/// Indexed by id - 1 for ids 1 to 10, so it needs at least ten entries.
	/// </summary>
	[SerializeField] private Sprite[] m_NumSprites;
	// 新添加的上锁
	[SerializeField] private GameObject m_Lock;
	[SerializeField] private GameObject m_Effect;

	private Action<int> m_OnClickAction;

	public int ToggleId
	{
		get { return m_ToggleId; }
	}

	private int m_ToggleId;

	/// <summary>
	/// True only when the toggle has earned the glow. Update clips the effect to the visible band
	/// only while this is set.
	/// </summary>
	private bool m_IsEffectShowed;

	/// <summary>
	/// Set by InitToggle; Update reads its trUp and trDown markers.
	/// </summary>
	private ItemBagRightToggles m_ItemBagRightToggles;

	public bool IsOn
	{
		// Reads and writes the Toggle on the same object. Setting it to true turns the other
		// toggles in the same ToggleGroup off.
		get { return GetComponent<Toggle>().isOn; }
		set { GetComponent<Toggle>().isOn = value; }
	}

	private void OnEnable()
	{
		// The listener is added in OnEnable and removed in OnDisable, so a hidden toggle does not
		// react to level changes.
		EventManager.AddL2UEventListener("L2U_ItemBag_ShowOffGroupLevelExpNtf", OnHandleShowOffGroupLevelExpNtf);
	}

	private void OnDisable()
	{
		EventManager.RemoveL2UEventListener("L2U_ItemBag_ShowOffGroupLevelExpNtf", OnHandleShowOffGroupLevelExpNtf);
	}

	/// <summary>
	/// Hiding uses an inclusive band and showing uses a strict one, so an effect exactly on trUp or
	/// trDown keeps its current state. For example, with trUp at y 100, an active effect at 101 is
	/// hidden and an inactive one at 99 is shown.
	/// </summary>
	private void Update()
	{
		// 如果播放了特效
		if (m_IsEffectShowed)
		{
			// 如果播放了新特效
			if (m_Effect.activeInHierarchy)
				if (!((m_Effect.transform.position.y <= m_ItemBagRightToggles.trUp.position.y) &&
				      (m_Effect.transform.position.y >= m_ItemBagRightToggles.trDown.position.y)))
					m_Effect.SetActive(false);
			// 如果没有播放新特效
			if (!m_Effect.activeInHierarchy)
				if ((m_Effect.transform.position.y < m_ItemBagRightToggles.trUp.position.y) &&
				    (m_Effect.transform.position.y > m_ItemBagRightToggles.trDown.position.y))
					m_Effect.SetActive(true);
		}
	}

	/// <summary>
	/// 收到服务器解锁系列戒指消息
	/// </summary>
	private void OnHandleShowOffGroupLevelExpNtf()
	{
		// Outfit ids (up to 10) above the unlocked level show a lock, as in InitToggle; id 0 never
		// glows but is still compared against the level for the lock.
		m_Lock.gameObject.SetActive(m_ToggleId <= 10 && m_ToggleId > ItemBagLogic.Instance.m_ShowOffGroupLevel);
		bool showedEffect = m_ToggleId != 0 && m_ToggleId <= ItemBagLogic.Instance.m_ShowOffGroupLevel;
		m_Effect.SetActive(showedEffect);
		m_IsEffectShowed = showedEffect;
	}

	/// <summary>
	/// 初始化Toggle
	/// </summary>
	/// <param name="toggleId">ToggleId</param>
	/// <param name="toggleGroup">ToggleGroup</param>
	/// <param name="onClickAction">点击回调</param>
	/// <param name="itemBagRightToggles">右侧的物理container</param>
	public void InitToggle(int toggleId, ToggleGroup toggleGroup, Action<int> onClickAction, ItemBagRightToggles itemBagRightToggles)
	{
		// Stored first, because Update dereferences it once m_IsEffectShowed is set below.
		m_ItemBagRightToggles = itemBagRightToggles;
		
		m_ToggleId = toggleId;
		m_NameImg.sprite = GetToggleSpriteByType(toggleId);
		m_NameImg.SetNativeSize();
		// The glow is cleared first, so only ids 1 to 10 at or under the level turn it back on. Id
		// 0 and ids above 10 never glow.
		m_Effect.SetActive(false);
		m_IsEffectShowed = false;

		// 1到10为服装搭配道具
		if (toggleId <= 10 && toggleId > 0)
		{
			// The name image shifts 13 units left while the number image is shown.
			m_NameImg.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-13f, 0f, 0f);
			if (toggleId > 0)
				m_NumImage.sprite = m_NumSprites[toggleId - 1];
			m_NumImage.SetNativeSize();
			m_NumImage.gameObject.SetActive(true);
			// With m_ShowOffGroupLevel 3, ids 1 to 3 glow and are unlocked, while ids 4 to 10 show
			// the lock.
			m_Lock.gameObject.SetActive(toggleId > ItemBagLogic.Instance.m_ShowOffGroupLevel);
			// 光效
			m_Effect.SetActive(toggleId <= ItemBagLogic.Instance.m_ShowOffGroupLevel);
			m_IsEffectShowed = toggleId <= ItemBagLogic.Instance.m_ShowOffGroupLevel;
		}
		else
		{
			m_NameImg.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
			m_NumImage.gameObject.SetActive(false);
			m_Lock.gameObject.SetActive(false);
		}

		m_OnClickAction = onClickAction;
		GetComponent<Toggle>().group = toggleGroup;
		// Always starts off; ItemBagRightToggles.ShowView turns on the selected toggle afterwards.
		IsOn = false;
		m_RedPoint.gameObject.SetActive(HasNewestItems());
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
	/// 是否可见
	/// </summary>
	/// <returns>是否可见</returns>
	public bool IsViewVisible()
	{
		return this.gameObject.activeInHierarchy;
	}

	public void OnToggle(Toggle toggle)
	{
		// Only an active toggle turning on reports its id. Turning off, as happens when another
		// toggle in the group turns on, is ignored.
		if (gameObject.activeInHierarchy && toggle.isOn && m_OnClickAction != null)
		{
			m_OnClickAction(m_ToggleId);
		}
	}

	/// <summary>
	/// 刷新Toggle
	/// </summary>
	public void RefreshToggle()
	{
		// Recomputes only the red point. The lock and glow change only through InitToggle or the
		// level notification.
		m_RedPoint.gameObject.SetActive(HasNewestItems());
	}

	/// <summary>
	/// 是否有新道具
	/// </summary>
	/// <returns>是否有新道具</returns>
	private bool HasNewestItems()
	{
		// Ids up to 10, including 0, read the clothes of that collocation. Larger ids filter the
		// bag by the current ItemBagControl filter and this toggle's category.
		List<BasicItem> itemList = null;
		if (m_ToggleId <= 10)
		{
			Collocation collocation = ItemBagLogic.Instance.GetCollocationById(m_ToggleId);
			if (collocation != null)
			{
				itemList = collocation.GetClothes();
			}
		}
		else
		{
			EItemBagRightToggleType toggleType = (EItemBagRightToggleType)m_ToggleId;
			ItemBagControl itemBagCtrl = FindObjectOfType<ItemBagControl>();
			if (itemBagCtrl != null)
			{
				itemList = ItemBagLogic.Instance.FilterItem(itemBagCtrl.FilterType, toggleType);
			}
		}

		// 判断是否是新道具
		if (itemList != null)
		{
			// Returns true on the first item whose id the control marks as new. A missing control
			// or a missing list gives false.
			ItemBagControl itemBagCtrl = FindObjectOfType<ItemBagControl>();
			if (itemBagCtrl != null)
				for (int i = 0; i < itemList.Count; i++)
					if (itemBagCtrl.IsNewestItem(itemList[i].m_nId))
						return true;
			return false;
		}

		return false;
	}

	/// <summary>
	/// 根据Toggle类型获得Toggle Sprite
	/// </summary>
	/// <param name="toggleId">Toggle类型</param>
	/// <returns>ToogleSprite</returns>
	private Sprite GetToggleSpriteByType(int toggleId)
	{
		// Id 0 has one name and ids 1 to 10 share another. Other ids map through the category
		// switch.
		string spriteName = string.Empty;
		if (toggleId == 0)
		{
			spriteName = "wenzi_dqdp";
		}
		else if (toggleId <= 10)
		{
			spriteName = "wenzi_dp";
		}
		else
		{
			EItemBagRightToggleType type = (EItemBagRightToggleType)toggleId;
			switch (type)
			{
				case EItemBagRightToggleType.All:
					spriteName = "wenzi_qb";
					break;
				// 套装
				case EItemBagRightToggleType.Cloth_Suit:
					spriteName = "wenzi_tz";
					break;
				// 上衣
				case EItemBagRightToggleType.Cloth_Coat:
					spriteName = "wenzi_sy";
					break;
				// 下衣
				case EItemBagRightToggleType.Cloth_Pant:
					spriteName = "wenzi_xy";
					break;
				// 鞋子
				case EItemBagRightToggleType.Cloth_Shoes:
					spriteName = "wenzi_xz";
					break;
				// 发型
				case EItemBagRightToggleType.Cloth_Hair:
					spriteName = "wenzi_tf";
					break;
				// 手饰
				case EItemBagRightToggleType.Cloth_Hand:
					spriteName = "wenzi_st";
					break;
				// 表情
				case EItemBagRightToggleType.Cloth_Head:
					spriteName = "wenzi_biaoqing";
					break;
				// T恤
				case EItemBagRightToggleType.Surface_Shirt:
					spriteName = "wenzi_ds";
					break;
				// 袜子
				case EItemBagRightToggleType.Surface_Sock:
					spriteName = "wenzi_wz";
					break;
				// 臂饰
				case EItemBagRightToggleType.Accessory_Arm:
					spriteName = "wenzi_bs";
					break;
				// 脸饰
				case EItemBagRightToggleType.Accessory_Face:
					spriteName = "wenzi_ls";
					break;
				// 头饰
				case EItemBagRightToggleType.Accessory_Hat:
					spriteName = "wenzi_ts";
					break;
				// 臀饰
				case EItemBagRightToggleType.Accessory_Hip:
					spriteName = "wenzi_tunshi";
					break;
				// 左拐杖
				case EItemBagRightToggleType.Accessory_LeftCane:
					spriteName = "wenzi_zsc";
					break;
				// 腿饰
				case EItemBagRightToggleType.Accessory_Leg:
					spriteName = "wenzi_tuishi";
					break;
				// 右拐杖
				case EItemBagRightToggleType.Accessory_RightCane:
					spriteName = "wenzi_ysc";
					break;
				// 肩饰
				case EItemBagRightToggleType.Accessory_Shoulder:
					spriteName = "wenzi_js";
					break;
				// 翅膀
				case EItemBagRightToggleType.Accessory_Wing:
					spriteName = "wenzi_cb";
					break;
				// 腕饰
				case EItemBagRightToggleType.Accessory_Wrist:
					spriteName = "wenzi_sw";
					break;
				// 耳环
				case EItemBagRightToggleType.Jewelry_Ear:
					spriteName = "wenzi_eh";
					break;
				// 左戒指
				case EItemBagRightToggleType.Jewelry_LeftFinger:
					spriteName = "wenzi_hj";
					break;
				// 项链
				case EItemBagRightToggleType.Jewelry_Neck:
					spriteName = "wenzi_xl";
					break;
				// 右戒指
				case EItemBagRightToggleType.Jewelry_RightFinger:
					spriteName = "wenzi_jz";
					break;
				// 光环
				case EItemBagRightToggleType.Jewelry_Halos:
					spriteName = "wenzi_gh";
					break;
				// 消耗品
				case EItemBagRightToggleType.Props_Consumable:
					spriteName = "wenzi_dj";
					break;
				// 其他
				case EItemBagRightToggleType.Props_Other:
					spriteName = "wenzi_qt";
					break;
				// 任务道具
				case EItemBagRightToggleType.Props_Special:
					spriteName = "wenzi_teshu";
					break;
				// 剧本
				case EItemBagRightToggleType.Props_Drama:
					spriteName = "wenzi_juben";
					break;
			}
		}

		// Matching is by exact sprite name. With no match the method returns null, and the name
		// image is left without a sprite.
		for (int i = 0; i < m_NameSprites.Length; i++)
		{
			if (m_NameSprites[i].name.Equals(spriteName))
			{
				return m_NameSprites[i];
			}
		}

		return null;
	}
}
