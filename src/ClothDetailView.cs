/*
 * Drives a detail panel for one traditional-equipment cloth, shown either for a bag item the
 * player owns, for another role's item, or for a catalogue entry with no bag item behind it.
 * ShowUI(object) sorts the passed objects into the item, static data and attribute fields and sets
 * the shop/other flags, then the private ShowUI() fills texts, logo, style slots, item brief and
 * up to five effect slots from the lazily looked-up TradEquipExStaticData. Style, nickname and
 * effect clicks either preview on m_ModelShower or, for an owned unexpired item, send requests
 * through ClientNet. Server replies come back through the event listeners registered in OnEnable
 * and redraw parts of the panel. HideUI clears the cached data so that the next ShowUI starts
 * fresh.
 */
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A MonoBehaviour view whose serialized references are wired in the scene; the methods below only
/// read and toggle them.
/// </summary>
public class ClothDetailView : MonoBehaviour
{    
    [SerializeField]
    private Text m_NickName;
    [SerializeField]
    private Text m_NickNameTip;

    [SerializeField]
    private Text m_ClothName;
    [SerializeField]
    private Text m_Type;
    [SerializeField]
    private Text m_Quality;

    [SerializeField]
    private Text m_Number;
    [SerializeField]
    private GameObject m_NumberObj;

    [SerializeField]
    private Text m_Desc;

    [SerializeField]
    private Image m_Logo;

    /// <summary>
    /// One transform per style slot; each must have children named "Lock", "Normal" and "Use",
    /// which SetStyleState finds by name.
    /// </summary>
    [SerializeField]
    private Transform[] m_Styles;

    [SerializeField]
    private ChangeClothNickName m_ChangeClothNickName;

    [SerializeField]
    private ModelShower m_ModelShower;

    [SerializeField]
    private CommonItemBrief m_CommonItemBrief;

    /// <summary>
    /// Effect slots: indices 0 to 3 hold the four modify types and index 4 the head frame, so this
    /// array and m_ModifyName need at least five entries.
    /// </summary>
    [SerializeField]
    private ImageShower[] m_ModifyImageShower;
    [SerializeField]
    private Text[] m_ModifyName;
    /// <summary>
    /// Searched by sprite name in GetToggleIconByType.
    /// </summary>
    [SerializeField]
    private Sprite[] m_IconSprites;

    [SerializeField]
    private GameObject m_NickNameObj;

    [SerializeField]
    private Text m_NothingTip;

	[SerializeField]
	private Sprite m_HeadFrameSprite;

    /// <summary>
    /// Index 0 is used for the Puzzle logo type and index 1 for Scratch.
    /// </summary>
    [SerializeField]
    private Sprite[] m_LogoSprites;

    [SerializeField]
    private ClothDetailUnlockView m_ClothDetailUnlockView;

    private BasicItem m_BasicItem;
    private ItemStaticData m_ItemStaticData;
    private TradEquipExStaticData m_TradEquipExStaticData;
    private PlayerAttrData m_PlayerAttrData;
    /// <summary>
    /// Refilled by ShowUI on every redraw so that OnItem1Click to OnItem4Click can pass the same
    /// config that was displayed; an entry is null when no config was found for that type.
    /// </summary>
    private TradEquipModifyConf[] modifys = new TradEquipModifyConf[4];

    private bool m_IsShopView = true;//系统商城点进来的 非背包卡槽进来的

    private bool m_IsOtherView = true; //看其他人进来的
    
    /// <summary>
    /// Zero-based style last clicked, or -1 until a style button is pressed; RefreshItemInfo and
    /// ShowModel both read it.
    /// </summary>
    private int m_CurStyleIdx = -1;

    /// <summary>
    /// Shared by the use-style reply and the player-attribute handler so that the item brief is
    /// refreshed once per pair of events rather than on each one.
    /// </summary>
    private int notifyCount = 0;

    /// <summary>
    /// Set only when the static data has a nonzero HeadFrameID; OnItem5Click reads it.
    /// </summary>
    private StaticData.HeadFrameStaticData m_HeadFrameStaticData;

    /// <summary>
    /// Looked up on first read and cached until HideUI clears it; the bag item's id is preferred
    /// over m_ItemStaticData's, and it stays null if neither is set or the lookup finds nothing.
    /// </summary>
    private TradEquipExStaticData TradEquipExStaticData
    {
        get
        {
            if (m_TradEquipExStaticData == null)
            {
                if (m_BasicItem != null)
                {
                    m_TradEquipExStaticData = ClothManagerLogic.Instance.GetTradEquipByClothId(m_BasicItem.ItemInfo.Id);
                }
                else if (m_ItemStaticData != null)
                {
                    m_TradEquipExStaticData = ClothManagerLogic.Instance.GetTradEquipByClothId(m_ItemStaticData.Id);
                }
            }
            return m_TradEquipExStaticData;
        }
    }

    #region 事件注册

    /// <summary>
    /// Each listener added here is removed in OnDisable with the same name and handler, so an
    /// inactive view receives no bag, style, attribute or nickname events.
    /// </summary>
    private void OnEnable()
    {
        EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
        EventManager.AddL2UEventListener<TradEquipUseStyleReq>("L2U_ItemBag_TradEquipUseStyleRsp", OnHandleTradEquipUseStyleRsp);
        EventManager.AddL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", OnHandlePlayerAttrClientNtf);
        EventManager.AddL2UEventListener("L2U_ItemBag_TradEquipChangeNickNameRsp", OnHandleTradEquipChangeNickNameRsp);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
        EventManager.RemoveL2UEventListener<TradEquipUseStyleReq>("L2U_ItemBag_TradEquipUseStyleRsp", OnHandleTradEquipUseStyleRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", OnHandlePlayerAttrClientNtf);
        EventManager.RemoveL2UEventListener("L2U_ItemBag_TradEquipChangeNickNameRsp", OnHandleTradEquipChangeNickNameRsp);
    }
    #endregion


    /// <summary>
    /// params BasicItem,ItemStaticData,PlayerAttrData
    /// </summary>
    public void ShowUI(object data)
    {
        // data must be an object[]; entries are matched by runtime type, a later entry of the same
        // type overwrites an earlier one, and entries of other types are ignored.
        object[] list = data as object[];
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] is BasicItem)
            {
                m_BasicItem = list[i] as BasicItem;
                
            }
            else if (list[i] is ItemStaticData)
            {
                m_ItemStaticData = list[i] as ItemStaticData;
            }
            else if (list[i] is PlayerAttrData)
            {
                m_PlayerAttrData = list[i] as PlayerAttrData;
            }
        }

        // A bag item carries its own static data, so callers may pass only the BasicItem.
        if (m_ItemStaticData == null && m_BasicItem != null)
        {
            m_ItemStaticData = m_BasicItem.ItemInfo;
        }

        // Without explicit attributes the main player's own data is shown.
        if (m_PlayerAttrData == null)
        {
            m_PlayerAttrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        }

        m_IsShopView = false;
        m_IsOtherView = false;


        // The role check uses the attributes as passed, before the shop branch below replaces
        // them.
        if(m_PlayerAttrData.RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_IsOtherView = true;
        }

        // No bag item means a catalogue view: the model shower gets a new attribute object seeded
        // from the main player's attribute dictionary with RoleId set to 0.
        if (m_BasicItem == null)
        {
            m_IsShopView = true;

            m_PlayerAttrData = new PlayerAttrData();

            m_PlayerAttrData.Merge(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic());

            m_PlayerAttrData.RoleId = 0;
        }

        m_ModelShower.AttrData = m_PlayerAttrData;
        ShowUI();    
    }

    /// <summary>
    /// 刷新UI
    /// </summary>
    private void ShowUI()
    {
        // With no trade-equipment data for this cloth the panel hides itself and nothing below
        // runs.
        if (TradEquipExStaticData == null)
        {
            gameObject.SetActive(false);
            return;
        }

        // The nickname area is shown only for the player's own bag item.
        m_NickNameObj.SetActive( !(m_IsShopView || m_IsOtherView));

        m_ClothName.text = m_ItemStaticData.Name;
        m_Type.text = GlobalFunc.GetClothTypeStringByType(m_ItemStaticData);
        m_Quality.text = GlobalFunc.GetItemQualityStringByQuality(m_ItemStaticData.Quality);

        // The serial number row appears only for the Puzzle and Scratch logo types, the same two
        // types that get a logo below; any other type leaves logo and number hidden.
        m_NumberObj.SetActive(TradEquipExStaticData.LogoType == (int)ETradEquipLogoType.Puzzle || TradEquipExStaticData.LogoType == (int)ETradEquipLogoType.Scratch);
        m_Desc.text = string.Empty;
        m_Logo.gameObject.SetActive(false);

        if (TradEquipExStaticData.LogoType == (int)ETradEquipLogoType.Puzzle)
        {
            m_Logo.gameObject.SetActive(true);
            m_Logo.sprite = m_LogoSprites[0];
        }
        else if (TradEquipExStaticData.LogoType == (int)ETradEquipLogoType.Scratch)
        {
            m_Logo.gameObject.SetActive(true);
            m_Logo.sprite = m_LogoSprites[1];
        }

        // Slots past the configured style count are hidden; for example, a count of 2 with three
        // slots shows slots 0 and 1.
        int maxStyleCount = TradEquipExStaticData.GetMaxStyleCount();
        for (int i = 0; i < m_Styles.Length; i++)
        {
            m_Styles[i].gameObject.SetActive(i < maxStyleCount);
        }
        SetStyleState();
		// Both stay -1 when there is no bag item, and are passed as such into the item brief.
		int clothCount = -1;
		int leftTime = -1;
        if (m_BasicItem != null)
        {
            m_NickName.text = m_BasicItem.TradEquipNickname;
            m_NickNameTip.gameObject.SetActive(string.IsNullOrEmpty(m_BasicItem.TradEquipNickname));
            m_Number.text = m_BasicItem.TradEquipSerialNumber.ToString();
			clothCount = m_BasicItem.m_nCount;
			leftTime = m_BasicItem.m_nLeftLiveTime;
			// The description follows the style in use; an index other than 0, 1 or 2 leaves the
			// description empty.
			if (m_BasicItem.TradEquipUsedStyleIndex == 0)
			{
				m_Desc.text = TradEquipExStaticData.Style1Desc;
			}
            else if (m_BasicItem.TradEquipUsedStyleIndex == 1)
            {
                m_Desc.text = TradEquipExStaticData.Style2Desc;
            }
            else if (m_BasicItem.TradEquipUsedStyleIndex == 2)
            {
                m_Desc.text = TradEquipExStaticData.Style3Desc;
            }
        }
        // Catalogue views show style 0 in the brief.
        m_CommonItemBrief.Style = m_BasicItem == null ? 0 : m_BasicItem.TradEquipUsedStyleIndex;
        m_CommonItemBrief.InitItem(new CommonItemInfo() { ItemId = m_ItemStaticData.Id, Count = clothCount, LeftTime = leftTime }, false, true);
        for (int i = 0; i < m_ModifyImageShower.Length; i++)
        {
            m_ModifyImageShower[i].gameObject.SetActive(false);
        }
        
        // Each of the four modify slots looks up its config by modify type and cloth id; a found
        // config shows the slot with its type icon, localized type name and quality color and
        // frame, and haveIdx counts the slots shown.
        int modifyIdx = 0;
        int haveIdx = 0;
        modifyIdx = 0;
        modifys[modifyIdx] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(TradEquipExStaticData.Modify1Type, m_ItemStaticData.Id);
        Sprite sprite = null;
        if (modifys[modifyIdx] != null)
        {
            sprite = GetToggleIconByType(modifys[modifyIdx].ResType);
            m_ModifyImageShower[modifyIdx].SetSprite(sprite, true);
            m_ModifyName[modifyIdx].text = SystemTips.GetTipsContent(((ETradEquipModifyType)TradEquipExStaticData.Modify1Type).ToString());
            m_ModifyName[modifyIdx].color = CommonUI.Instance.GetQualityColor(modifys[modifyIdx].Quality);
            m_ModifyImageShower[modifyIdx].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[modifyIdx].Quality, false);
            m_ModifyImageShower[modifyIdx].gameObject.SetActive(true);
            haveIdx++;
        }

        modifyIdx = 1;
        modifys[modifyIdx] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(TradEquipExStaticData.Modify2Type, m_ItemStaticData.Id);
        if (modifys[modifyIdx] != null)
        {
            sprite = GetToggleIconByType(modifys[modifyIdx].ResType);
            m_ModifyImageShower[modifyIdx].SetSprite(sprite, true);
            m_ModifyName[modifyIdx].text = SystemTips.GetTipsContent(((ETradEquipModifyType)TradEquipExStaticData.Modify2Type).ToString());
            m_ModifyName[modifyIdx].color = CommonUI.Instance.GetQualityColor(modifys[modifyIdx].Quality);
            m_ModifyImageShower[modifyIdx].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[modifyIdx].Quality, false);
            m_ModifyImageShower[modifyIdx].gameObject.SetActive(true);
            haveIdx++;
        }

        modifyIdx = 2;
        modifys[modifyIdx] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(TradEquipExStaticData.Modify3Type, m_ItemStaticData.Id);
        if (modifys[modifyIdx] != null)
        {
            sprite = GetToggleIconByType(modifys[modifyIdx].ResType);
            m_ModifyImageShower[modifyIdx].SetSprite(sprite, true);
            m_ModifyName[modifyIdx].text = SystemTips.GetTipsContent(((ETradEquipModifyType)TradEquipExStaticData.Modify3Type).ToString());
            m_ModifyName[modifyIdx].color = CommonUI.Instance.GetQualityColor(modifys[modifyIdx].Quality);
            m_ModifyImageShower[modifyIdx].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[modifyIdx].Quality, false);
            m_ModifyImageShower[modifyIdx].gameObject.SetActive(true);
            haveIdx++;
        }

        modifyIdx = 3;
        modifys[modifyIdx] = ClothManagerLogic.Instance.GetTradEquipModifyConfByClothIdAndModifyType(TradEquipExStaticData.Modify4Type, m_ItemStaticData.Id);
        if (modifys[modifyIdx] != null)
        {
            sprite = GetToggleIconByType(modifys[modifyIdx].ResType);
            m_ModifyImageShower[modifyIdx].SetSprite(sprite, true);
            m_ModifyName[modifyIdx].text = SystemTips.GetTipsContent(((ETradEquipModifyType)TradEquipExStaticData.Modify4Type).ToString());
            m_ModifyName[modifyIdx].color = CommonUI.Instance.GetQualityColor(modifys[modifyIdx].Quality);
            m_ModifyImageShower[modifyIdx].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(modifys[modifyIdx].Quality, false);
            m_ModifyImageShower[modifyIdx].gameObject.SetActive(true);
            haveIdx++;
        }

		// Slot 4 is the head frame, drawn with the fixed head-frame sprite and quality 1 rather
		// than a modify config.
		modifyIdx = 4;
		if(TradEquipExStaticData.HeadFrameID != 0)
		{
			m_HeadFrameStaticData = HeadFrameLogic.Instance.GetHeadFrameStaticDataById(TradEquipExStaticData.HeadFrameID);
			m_ModifyImageShower[modifyIdx].SetSprite(m_HeadFrameSprite, true);
			m_ModifyName[modifyIdx].color = CommonUI.Instance.GetQualityColor(1);
			m_ModifyImageShower[modifyIdx].gameObject.GetComponent<Image>().sprite = CommonUI.Instance.GetQualitySprite(1, false);
			m_ModifyImageShower[modifyIdx].gameObject.SetActive(true);

			haveIdx++;
		}

        // When none of the five slots was shown, a localized "no effect" tip replaces them.
        if (haveIdx == 0)
        {
            m_NothingTip.gameObject.SetActive(true);
            m_NothingTip.text = SystemTips.GetTipsContent("ClothDetail_NoModifyEffectTip");
        }
        else
        {
            m_NothingTip.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 刷新样子状态
    /// </summary>
    private void SetStyleState()
    {
        // In the catalogue view every slot is plain and unlocked; otherwise the slot equal to
        // TradEquipUsedStyleIndex shows "Use", and a slot is locked when its index exceeds
        // TradEquipMaxUnlockedStyleIndex, so with a maximum of 1 slots 0 and 1 are open and slot 2
        // is locked.
        for (int i = 0; i < m_Styles.Length; i++)
        {
            Transform traStyle = m_Styles[i];

            if (m_IsShopView)
            {
                traStyle.FindChild("Lock").gameObject.SetActive(false);
                traStyle.FindChild("Normal").gameObject.SetActive(true);
                traStyle.FindChild("Use").gameObject.SetActive(false);
            }
            else
            {
                if (m_BasicItem.TradEquipUsedStyleIndex == i)
                {
                    traStyle.FindChild("Normal").gameObject.SetActive(false);
                    traStyle.FindChild("Use").gameObject.SetActive(true);
                }
                else
                {
                    traStyle.FindChild("Normal").gameObject.SetActive(true);
                    traStyle.FindChild("Use").gameObject.SetActive(false);
                }

                if (i <= m_BasicItem.TradEquipMaxUnlockedStyleIndex)
                {
                    traStyle.FindChild("Lock").gameObject.SetActive(false);
                }
                else
                {
                    traStyle.FindChild("Lock").gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Clearing the item fields and the cached trade-equipment data makes the next ShowUI look
    /// everything up again.
    /// </summary>
    public void HideUI()
    {
        m_ModelShower.AttrData = null;//将玩家属性数据置空 取消强引用
        m_ModelShower.HideUI();
        m_CommonItemBrief.SetViewVisible(false);
        
        for (int i = 0; i < m_ModifyImageShower.Length; i++)
        {
            m_ModifyImageShower[i].SetViewVisible(string.Empty, string.Empty, false, false);
        }

        m_TradEquipExStaticData = null;
        m_ItemStaticData = null;
        m_BasicItem = null;
        m_PlayerAttrData = null;
        gameObject.SetActive(false);
    }

    #region View组件回调

    /// <summary>
    /// 关闭
    /// </summary>
    public void OnCloseBtnClick()
    {
        // Closing is delegated to the shared cloth detail control rather than hiding this view
        // directly.
        CommonUI.Instance.ClothDetailControl.OnCloseBtnClick();
    }

    /// <summary>
    /// 1号样子点击
    /// </summary>
    public void OnStyle1Click()
    {
        // The model preview runs before the ownership and expiry checks, so catalogue and
        // other-role viewers can still preview every style.
        m_CurStyleIdx = 0;
        ShowModel();
        if (m_IsShopView || m_IsOtherView)
            return;

        if (IsExpired())
        {
            ExpiredTip();
            return;
        }

        if (m_BasicItem.TradEquipUsedStyleIndex != 0)
        {
            OnEquipStyle(0);
        }
    }

    /// <summary>
    /// 2号样子点击
    /// </summary>
    public void OnStyle2Click()
    {
        // Style index 1 is the second style; the model preview happens before any gating.
        m_CurStyleIdx = 1;
        ShowModel();
        if (m_IsShopView || m_IsOtherView)
            return;

        if (IsExpired())
        {
            ExpiredTip();
            return;
        }

        // At level 1 the unlock view is opened for style 1; from level 2 up the style is requested
        // only if it is not already in use, and at lower levels nothing is sent.
        if (m_BasicItem.TradEquipLevel == 1)
        {
            m_ClothDetailUnlockView.InitUI(TradEquipExStaticData, 1, m_BasicItem);
        }
        else if (m_BasicItem.TradEquipLevel > 1)
        {
            if (m_BasicItem.TradEquipUsedStyleIndex != 1)
            {
                OnEquipStyle(1);
            }
        }    
    }

    /// <summary>
    /// 3号样子点击
    /// </summary>
    public void OnStyle3Click()
    {
        // Style index 2 is the third style; preview first, then the same ownership and expiry
        // gating as the other styles.
        m_CurStyleIdx = 2;
        ShowModel();
        if (m_IsShopView || m_IsOtherView)
            return;

        if (IsExpired())
        {
            ExpiredTip();
            return;
        }
            // Level 2 opens the unlock view for style 2, levels above 2 request the style if it is
            // not in use, and lower levels open the unlock view with its extra flag set to true.
            if (m_BasicItem.TradEquipLevel == 2)
            {
                m_ClothDetailUnlockView.InitUI(TradEquipExStaticData, 2, m_BasicItem);
            }
            else if (m_BasicItem.TradEquipLevel > 2)
            {
                if (m_BasicItem.TradEquipUsedStyleIndex != 2)
                {
                    OnEquipStyle(2);
                }
            }
            else if (m_BasicItem.TradEquipLevel < 2)
            {
				m_ClothDetailUnlockView.InitUI(TradEquipExStaticData, 2, m_BasicItem, true);
            }
    }

    /// <summary>
    /// 点击修改昵称
    /// </summary>
    public void OnModifyNickNameBtnClick()
    {
        // Renaming is limited to the player's own bag item.
        if (m_IsShopView || m_IsOtherView)
            return;
        // With none of the rename item in the bag, a yes/no box offers a quick buy of it;
        // otherwise the rename dialog opens with this view and the current nickname.
        int has = ItemBagLogic.Instance.GetItemCount(ServerSetting.ItemSetting.tradEquipRenicknameItemId);
        if (has == 0)
        {
            ItemStaticData itemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.ItemSetting.tradEquipRenicknameItemId);
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", new[] { itemStaticData.Name }), string.Empty, null),
               SystemTips.GetTipsContent("Item_BuyNowTip"), () => { ShoppingCartLogic.Instance.OnQuickBuyItem(itemStaticData.Id); }, string.Empty, null);
        }
        else
        {
            m_ChangeClothNickName.ShowView(this, m_BasicItem.TradEquipNickname);
        }
    }


    /// <summary>
    /// Slots 1 to 4 pass the config stored by ShowUI and the matching modify type to
    /// ModifyItemClick.
    /// </summary>
    public void OnItem1Click()
    {
        ModifyItemClick(modifys[0], (ETradEquipModifyType)TradEquipExStaticData.Modify1Type);
    }

    public void OnItem2Click()
    {
        ModifyItemClick(modifys[1], (ETradEquipModifyType)TradEquipExStaticData.Modify2Type);
    }

    public void OnItem3Click()
    {
        ModifyItemClick(modifys[2], (ETradEquipModifyType)TradEquipExStaticData.Modify3Type);
    }

    public void OnItem4Click()
    {
        ModifyItemClick(modifys[3], (ETradEquipModifyType)TradEquipExStaticData.Modify4Type);
    }

	/// <summary>
	/// Picks the female or male head-frame icon by the sex in m_PlayerAttrData and previews it on
	/// the model shower.
	/// </summary>
	public void OnItem5Click()
	{
		ESex sex = m_PlayerAttrData.Sex;
		string strIcon = sex == ESex.Female ? m_HeadFrameStaticData.FemaleIcon : m_HeadFrameStaticData.MaleIcon;
		m_ModelShower.ShowIcon(m_HeadFrameStaticData.IconPath, strIcon);
	}

    /// <summary>
    /// Packs the static data, the slot's config, its modify type and the filter type derived from
    /// it into a ClothEffectItem for the model shower to preview.
    /// </summary>
    void ModifyItemClick(TradEquipModifyConf conf, ETradEquipModifyType modifyType)
    {
        EClothManagerFilterType filterType = ClothManagerLogic.Instance.GetFilterTypeByModifyType(modifyType);

        ClothEffectItem clothEffectItem = new ClothEffectItem();
        clothEffectItem.staticData = TradEquipExStaticData;
        clothEffectItem.conf = conf;
        clothEffectItem.filterType = filterType;
        clothEffectItem.modifyType = modifyType;
        m_ModelShower.ShowItem(clothEffectItem);
    }

    #endregion

    #region 按钮回调函数

    /// <summary>
    /// 修改昵称
    /// </summary>
    public void OnChangeNickName(string nickName)
    {
        // The request names the item by bag column and item id; the shown name changes only when
        // the nickname reply handler reads the bag item back.
        TradEquipChangeNicknameReq tradEquipChangeNicknameReq = new TradEquipChangeNicknameReq();
        tradEquipChangeNicknameReq.col = m_BasicItem.m_nColumn;
        tradEquipChangeNicknameReq.itemId = m_BasicItem.ItemInfo.Id;
        tradEquipChangeNicknameReq.nickname = nickName;
        ClientNet.SendMessage(tradEquipChangeNicknameReq);
    }

    /// <summary>
    /// 请求解锁2号样子 
    /// </summary>
    private void OnUnlockStyle2()
    {
        // Style indices are zero-based, so the second style is index 1.
        TradEquipUnlockStyleReq tradEquipUnlockStyleReq = new TradEquipUnlockStyleReq();
        tradEquipUnlockStyleReq.col = m_BasicItem.m_nColumn;
        tradEquipUnlockStyleReq.itemId = m_BasicItem.ItemInfo.Id;
        tradEquipUnlockStyleReq.styleIndex = 1;
        ClientNet.SendMessage(tradEquipUnlockStyleReq);
    }

    /// <summary>
    /// 请求解锁3号样子 
    /// </summary>
    private void OnUnlockStyle3()
    {
        TradEquipUnlockStyleReq tradEquipUnlockStyleReq = new TradEquipUnlockStyleReq();
        tradEquipUnlockStyleReq.col = m_BasicItem.m_nColumn;
        tradEquipUnlockStyleReq.itemId = m_BasicItem.ItemInfo.Id;
        tradEquipUnlockStyleReq.styleIndex = 2;
        ClientNet.SendMessage(tradEquipUnlockStyleReq);
    }


    /// <summary>
    /// 请求换样子
    /// </summary>
    private void OnEquipStyle(int styleIdx)
    {
        // The reply arrives through OnHandleTradEquipUseStyleRsp, and the new style appears once
        // the bag update notification redraws the panel.
        TradEquipUseStyleReq tradEquipUseStyleReq = new TradEquipUseStyleReq();
        tradEquipUseStyleReq.col = m_BasicItem.m_nColumn;
        tradEquipUseStyleReq.itemId = m_BasicItem.ItemInfo.Id;
        tradEquipUseStyleReq.styleIndex = styleIdx;
        ClientNet.SendMessage(tradEquipUseStyleReq);
    }

    #endregion

    #region 服务器回调函数

    /// <summary>
    /// 更新Item Ntf
    /// </summary>
    private void OnUpdateItemNtf(List<GridItem> list)
    {
        // Only bag-item views react to bag updates.
        if (m_BasicItem == null)
            return;
        for (int i = 0; i < list.Count; i++ )
        {
            if (list[i].ItemId == m_BasicItem.ItemInfo.Id)
            {
                // The first entry with the same item id replaces the held item and triggers a full
                // redraw; later entries in the list are not checked.
                m_BasicItem = new BasicItem(list[i]);
                ShowUI();
                break;
            }
        }
    }

    /// <summary>
    /// 穿穿处理Rsp 
    /// </summary>
    private void OnHandleTradEquipUseStyleRsp(TradEquipUseStyleReq req)
    {
		// The counter is shared with the attribute handler: an equipped item refreshes on the
		// second of the two events in either order, while an unequipped one refreshes on the
		// first.
		if (++notifyCount >= 2 || (!m_BasicItem.m_IsEquiped && notifyCount >= 1))
        {
            notifyCount = 0;
            RefreshItemInfo();
        }
    }

    /// <summary>
    /// The nickname the server kept, from the bag's item.
    /// </summary>
    private void OnHandleTradEquipChangeNickNameRsp()
    {
        // Reads the bag's current copy by m_nId; with no bag item or no match the labels are left
        // unchanged.
        BasicItem item = m_BasicItem == null ? null : ItemBagLogic.Instance.GetItem(m_BasicItem.m_nId);
        if (item != null)
        {
            m_NickName.text = item.TradEquipNickname;
            m_NickNameTip.gameObject.SetActive(string.IsNullOrEmpty(item.TradEquipNickname));
        }
    }

    /// <summary>
    /// Counts toward the same pair as the use-style reply; catalogue views ignore it.
    /// </summary>
    private void OnHandlePlayerAttrClientNtf()
    {
        if (m_BasicItem == null)
            return;
        // Resetting to zero starts a new pair for the next style change.
        if (++notifyCount >= 2)
        {
            notifyCount = 0;
            RefreshItemInfo();
        }
    }

    /// <summary>
    /// The brief uses the last clicked style rather than the style in use, and -1 if no style has
    /// been clicked since the view was created.
    /// </summary>
    private void RefreshItemInfo()
    {
        m_CommonItemBrief.Style = m_CurStyleIdx;
        m_CommonItemBrief.InitItem(new CommonItemInfo(){ ItemId = m_BasicItem.ItemInfo.Id, Count = m_BasicItem.m_nCount, LeftTime=m_BasicItem.m_nLeftLiveTime}, false, true); ;
    }

    /// <summary>
    /// Tries the cloth on the model in the last clicked style.
    /// </summary>
    private void ShowModel()
    {
        m_ModelShower.OnTryOnCloth(new ClothData(m_ItemStaticData, m_CurStyleIdx));
    }

    #endregion

   

    /// <summary>
    /// Maps the modify type to a sprite name, then returns the first sprite in m_IconSprites with
    /// that exact name, or null if none matches.
    /// </summary>
    private Sprite GetToggleIconByType(int toggleId)
    {
        string sprName = string.Empty;
        switch ((ETradEquipModifyType)toggleId)
        {
            case ETradEquipModifyType.Single_Display_Action:
                sprName = "guanli_tp_drzs";
                break;
            case ETradEquipModifyType.Couple_Display_Action:
                sprName = "guanli_tp_ql";
                break;
            case ETradEquipModifyType.Single_Showtime_Action:
                sprName = "guanli_tp_drwd";
                break;
            case ETradEquipModifyType.Couple_Showtime_Action:
                sprName = "guanli_tp_qlwd";
                break;
            case ETradEquipModifyType.Start_Action:
                sprName = "guanli_tp_kc";
                break;
            case ETradEquipModifyType.Scene_Effect:
                sprName = "guanli_tp_cj";
                break;
            case ETradEquipModifyType.Body_Effect:
                sprName = "guanli_tp_zs";
                break;
            case ETradEquipModifyType.Showtime_Effect:
                sprName = "guanli_tp_wdsk";
                break;
            case ETradEquipModifyType.Hands_Tailing_Effect:
                sprName = "guanli_tp_sbtw";
                break;
            case ETradEquipModifyType.Audition_Dance_Mode_Icon:
                sprName = "guanli_tp_jingwu";
                break;
            case ETradEquipModifyType.Karaoke_Dance_Mode_Icon:
                sprName = "guanli_tp_hg";
                break;
            case ETradEquipModifyType.Bubble_Dance_Mode_Icon:
                sprName = "guanli_tp_pp";
                break;
            case ETradEquipModifyType.Beatup_Dance_Mode_Icon:
                sprName = "guanli_tp_jw";
                break;
            case ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon:
                sprName = "guanli_tp_fj";
                break;
            case ETradEquipModifyType.Dance_Scene:
                sprName = "guanli_tp_wdcj";
                break;
            // Unlisted types reuse the Body_Effect sprite name.
            default:
                sprName = "guanli_tp_zs";
                break;
        }
        // Linear scan by name, so a name appearing twice resolves to the first match.
        for (int i = 0; i < m_IconSprites.Length; i++)
        {
            if (m_IconSprites[i].name.Equals(sprName))
            {
                return m_IconSprites[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns false for catalogue views and when the bag no longer holds the item.
    /// </summary>
    bool IsExpired()
    {
        if (m_BasicItem != null)
        {
            // 太多代码用m_BasicItem.ItemInfo.IsExpired代替ItemBagLogic.Instance.GetItem().m_IsExpired导致 m_IsExpired没有实时更新
            BasicItem realItem = ItemBagLogic.Instance.GetItem(m_BasicItem.m_nId);
            if (realItem != null)
            {
                return realItem.m_IsExpired;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows a single OK tip box with no callback; the style handlers return right after calling
    /// it.
    /// </summary>
    void ExpiredTip()
    {
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ClothDetail_ClothExpired"), string.Empty, null), null);
    }
}
