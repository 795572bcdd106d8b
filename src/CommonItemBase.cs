/*
 * Shows one item slot: an icon loaded from an atlas, an optional extra badge, and a quality frame,
 * with a detail view on click. InitItem resolves the item either as a regular item or as a special
 * resource, requests the atlas, and sets the badge and frame. Update then polls the atlas loader
 * and applies the icon sprite once, when the atlas is ready. IconSet marks that this step is
 * finished, and ReleaseAtlas or hiding the slot returns the atlas and resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonItemBase : MonoBehaviour
{
	[SerializeField]
	private Image m_Icon;

	[SerializeField]
	private Image m_ExtraIcon;

	public Image m_QualityIcon;

	public bool isBigQualityIcon;

	private Sprite defaultQualitySprite;

	private AtlasLoader m_AtlasLoader;

	private string m_IconName;

	private bool m_ShowModel;

	private bool m_CanBuy;

	public int Style;

	private PlayerAttrData m_PlayerAttrData;

	/// <summary>
	/// ItemStaticData and SpecialResData are looked up again from this id on every access.
	/// </summary>
	private int ItemId { get; set; }

	protected bool IconSet { get; private set; }

	public StaticData.ItemStaticData ItemStaticData
	{
		get
		{
			return GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ItemId);
		}
	}

	public StaticData.SpecialItemResStaticData SpecialResData
	{
		get
		{
			return GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(ItemId);
		}
	}

	public PlayerAttrData PlayerAttrData
	{
		get
		{
			// Falls back to the main player's attribute data the first time it is read, unless a
			// value was set explicitly.
			if (m_PlayerAttrData == null && GamePlayer.MainPlayer != null)
			{
				m_PlayerAttrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
			}
			return m_PlayerAttrData;
		}
		set
		{
			m_PlayerAttrData = value;
		}
	}

	public virtual void InitItem(int itemId, bool showModel = true, bool canBuy = true)
	{
		ItemId = itemId;
		m_ShowModel = showModel;
		m_CanBuy = canBuy;
		m_IconName = string.Empty;
		string[] itemIconInfo;
		string atlasFullName;
		if (ItemStaticData != null)
		{
			// Icon info chosen by Style takes precedence. The item's own IconPath and Icon are
			// used only when this lookup returns null.
			itemIconInfo = ItemBagLogic.Instance.GetItemIconInfo(ItemStaticData, Style);
			if (itemIconInfo != null)
			{
				atlasFullName = itemIconInfo[0];
				m_IconName = itemIconInfo[1];
			}
			else
			{
				atlasFullName = ItemStaticData.IconPath;
				m_IconName = ItemStaticData.Icon;
			}
		}
		else if (SpecialResData != null)
		{
			atlasFullName = SpecialResData.IconPath;
			m_IconName = SpecialResData.Icon;
		}
		else
		{
			SetViewVisible(false);
			return;
		}
		// The previous loader is kept and released only after the new one is requested.
		AtlasLoader atlasLoader = m_AtlasLoader;
		if (!string.IsNullOrEmpty(atlasFullName) && !string.IsNullOrEmpty(m_IconName))
		{
			m_AtlasLoader = AtlasLoader.LoadAtlas(atlasFullName);
			IconSet = false;
		}
		else
		{
			m_AtlasLoader = null;
			// With no atlas or icon name, IconSet is set true so Update never tries to load a
			// sprite, and the icon stays hidden.
			IconSet = true;
		}
		if (atlasLoader != null)
		{
			atlasLoader.ReleaseAtlas();
		}
		// The icon stays hidden until Update has the sprite.
		m_Icon.gameObject.SetActive(false);
		if (m_ExtraIcon != null)
		{
			Sprite extraIcon = GetExtraIcon();
			if (extraIcon != null)
			{
				m_ExtraIcon.gameObject.SetActive(true);
				m_ExtraIcon.sprite = extraIcon;
				m_ExtraIcon.SetNativeSize();
			}
			else
			{
				m_ExtraIcon.gameObject.SetActive(false);
			}
		}
		if (ItemStaticData != null)
		{
			Sprite qualitySprite = CommonUI.Instance.GetQualitySprite(ItemStaticData.Quality, isBigQualityIcon);
			if (m_QualityIcon != null)
			{
				if (qualitySprite != null)
				{
					// When the quality has no sprite, the frame falls back to the sprite captured
					// in Awake, if there is one.
					m_QualityIcon.sprite = qualitySprite;
				}
				else if (defaultQualitySprite != null)
				{
					m_QualityIcon.sprite = defaultQualitySprite;
				}
			}
		}
		else if (SpecialResData != null && m_QualityIcon != null && defaultQualitySprite != null)
		{
			m_QualityIcon.sprite = defaultQualitySprite;
		}
		SetViewVisible(true);
	}

	public virtual void SetViewVisible(bool visible)
	{
		gameObject.SetActive(visible);
		if (!visible)
		{
			ReleaseAtlas();
		}
	}

	public virtual bool IsViewVisible()
	{
		return gameObject.activeSelf;
	}

	public virtual void OnItemClick()
	{
		ShowDetailView();
	}

	public virtual void ReleaseAtlas()
	{
		if (m_AtlasLoader != null)
		{
			m_AtlasLoader.ReleaseAtlas();
			m_AtlasLoader = null;
		}
		IconSet = false;
		if (m_Icon != null)
		{
			m_Icon.gameObject.SetActive(false);
		}
	}

	public void SetIconNativeSize()
	{
		m_Icon.SetNativeSize();
	}

	protected virtual void ShowDetailView()
	{
		if (ItemStaticData == null)
		{
			return;
		}
		bool showGenericDetail = true;
		// Type 54 opens the egg detail only when a package preview exists. Types 1 to 28 open the
		// cloth detail only when a trade equip exists for the id. Every other case falls through
		// to the generic item view.
		if (ItemStaticData.Type == 54)
		{
			StaticData.PackageItemPreviewStaticData packageItemPreviewStaticDataById = ClothManagerLogic.Instance.GetPackageItemPreviewStaticDataById(ItemStaticData.Id);
			if (packageItemPreviewStaticDataById != null)
			{
				showGenericDetail = false;
				CommonUI.Instance.ClothDetailControl.ShowUI(GetUiCanvas(), EClothDetailType.EggDetail, ItemStaticData);
			}
		}
		else if (ItemStaticData.Type >= 1 && ItemStaticData.Type <= 28 && ClothManagerLogic.Instance.GetTradEquipByClothId(ItemStaticData.Id) != null)
		{
			showGenericDetail = false;
			CommonUI.Instance.ClothDetailControl.ShowUI(GetUiCanvas(), EClothDetailType.ClothDetail, ItemStaticData);
		}
		if (showGenericDetail)
		{
			Protocols.MomoGoods momoGoods = MomoMallData.Instance.GetMomoGoodByItemId(ItemId);
			ItemDetailViewModel viewData = default(ItemDetailViewModel);
			viewData.ItemId = ItemId;
			// Buying is allowed only if the caller permits it, the mall sells the item, it is not
			// marked no-sell, and the item's sex is 0 or matches the main player's sex.
			viewData.CanBuy = m_CanBuy && momoGoods != null && !momoGoods.IsNoSell && (ItemStaticData.Sex == 0 || (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ItemStaticData.Sex);
			viewData.ShowModel = m_ShowModel;
			CommonUI.Instance.ItemDetailView.ShowUI(GetUiCanvas(), viewData, true);
		}
	}

	protected virtual void Awake()
	{
		if (m_QualityIcon != null)
		{
			// Stores the frame sprite set on the object as the fallback that InitItem uses.
			defaultQualitySprite = m_QualityIcon.sprite;
		}
	}

	protected virtual void Update()
	{
		// Runs once per load: IconSet turns true whether or not the sprite is found, so a missing
		// icon is logged only once.
		if (!IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
		{
			Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);
			if (sprite != null)
			{
				m_Icon.sprite = sprite;
				m_Icon.gameObject.SetActive(true);
			}
			else
			{
				m_Icon.gameObject.SetActive(false);
				GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
			}
			IconSet = true;
		}
	}

	private void OnDestroy()
	{
		ReleaseAtlas();
	}

	private Transform GetUiCanvas()
	{
		// Starts at the parent and returns the nearest ancestor that has a Canvas, or null if
		// there is none.
		for (Transform ancestor = base.transform.parent; ancestor != null; ancestor = ancestor.parent)
		{
			if (ancestor.GetComponent<Canvas>() != null)
			{
				return ancestor;
			}
		}
		return null;
	}

	private Sprite GetExtraIcon()
	{
		// Each range of 19 ids maps to one badge index from 0 to 4. For example, id 5710205 falls
		// in the second range and gets index 1. Ids outside all ranges get no badge.
		if (ItemId >= 5710101 && ItemId <= 5710119)
		{
			return CommonUI.Instance.GetGBossTypeSprite(0);
		}
		if (ItemId >= 5710201 && ItemId <= 5710219)
		{
			return CommonUI.Instance.GetGBossTypeSprite(1);
		}
		if (ItemId >= 5710301 && ItemId <= 5710319)
		{
			return CommonUI.Instance.GetGBossTypeSprite(2);
		}
		if (ItemId >= 5710401 && ItemId <= 5710419)
		{
			return CommonUI.Instance.GetGBossTypeSprite(3);
		}
		if (ItemId >= 5710501 && ItemId <= 5710519)
		{
			return CommonUI.Instance.GetGBossTypeSprite(4);
		}
		return null;
	}
}
