/*
 * Shows one guild mall entry and handles its select, buy and try-off buttons. ShowMallElement
 * stores the item, sets its name, and works out the shown price from either the VIP guild-shop
 * rate or the item's own discount ratio. It also locks entries above the group's level. Selecting
 * the toggle shows the buy button for unlocked items and, for equipment, puts it on through the
 * mall view. The buy button hands the item to the pay box, which SetPayDGMallItemBox must have
 * supplied before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Protocols;
using UnityEngine.EventSystems;
using StaticData;

/// <summary>
/// 舞团商城部件
/// </summary>
public class MyGuildMallItem : CommonItemBase
{
    /// <summary>
    /// 商品信息
    /// </summary>
    public MallItem m_MallItemInfo = null;

    [SerializeField]
    Toggle m_MallItemSelect;
    [SerializeField]
    Text m_ItemNameText;
    [SerializeField]
    Text m_OrgPriceText;
    [SerializeField]
    Text m_DiscountPriceText;
    [SerializeField]
    Button m_BuyItemBtn;
    [SerializeField]
    Button m_ItemTips;
    [SerializeField]
    GameObject m_LockObj;
    [SerializeField]
    Text m_NextUnlockLevel;
    [SerializeField]
    Button m_TryOffButton;
    [SerializeField]
    MyGuildMallView m_MyGuildMallView;
    [SerializeField]
    GameObject m_VipLabel;
    [SerializeField]
    GameObject m_VipSpecialFairyObj;
    [SerializeField]
    Text m_VipDiscountText;

    private PayDGMallItemBox m_PayDGMallItemBox = null;
    private double m_DiscountPrice;

    public void ShowMallElement(MallItem item)
    {
        m_MallItemInfo = item;
        m_ItemNameText.text = item.ItemInfo.Name;

        // Both action buttons start hidden and appear only when the toggle is turned on.
        m_BuyItemBtn.gameObject.SetActive(false);
        m_TryOffButton.gameObject.SetActive(false);


        StaticData.VIPStaticData vipData = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.VIPStaticData>(GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel);
        bool hasVip = VipLogic.Instance.VipFairyDic != null && VipLogic.Instance.VipFairyDic.ContainsKey(EVipSpecialFairy.EVipSpecialFairy_GuildShop);
        // The VIP rate is used only when the guild-shop fairy entry is present and the rate is
        // below 1. For example, a base of 200 at rate 0.8 gives 160, and the label starts with 8.
        // Otherwise the ratio is read as a percentage: 200 at ratio 75 gives 150.
        if (hasVip && vipData.VipDanceGroupShopDiscount < 1)
        {
            m_VipDiscountText.text = vipData.VipDanceGroupShopDiscount * 10f + SystemTips.GetTipsContent("Vip_GuildShopDiscount");
            m_VipSpecialFairyObj.gameObject.SetActive(true);
            m_DiscountPrice = item.RequiredResourceLevel1.Key * vipData.VipDanceGroupShopDiscount;
        }
        else
        {
            m_VipSpecialFairyObj.gameObject.SetActive(false);
            m_DiscountPrice = item.RequiredResourceLevel1.Key * item.DiscountRatio * 0.01f;
        }
        m_OrgPriceText.text = item.RequiredResourceLevel1.Key.ToString();
        // Fractional prices round up. For example, 150 * 0.85 = 127.5 is shown as 128.
        m_DiscountPriceText.text = Math.Ceiling(m_DiscountPrice).ToString();
        if (item.RequiredGroupLevel <= MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.level)
        {
            m_LockObj.SetActive(false);
            // With the fairy entry present, the original price's visibility follows the VIP rate
            // alone. Without it, the original price appears only when the item's ratio is below
            // 100.
            if (hasVip)
            {
                m_OrgPriceText.gameObject.SetActive(vipData.VipDanceGroupShopDiscount < 1);
            }
            else
            {
                m_OrgPriceText.gameObject.SetActive(item.DiscountRatio < 100);
            }
            
        }
        else
        {
            m_LockObj.SetActive(true);
            // Locked entries show the next unlock level, worked out from the group's current
            // level.
            m_NextUnlockLevel.text = SystemTips.GetTipsContent("DanceGroup_BuyLevelLimit", new string[] { MyDanceGroupData.s_MyDanceGroupData.GetNextUnlockLevel(MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.level).ToString() });
        }


        // The base item setup runs after the price fields are filled, and the VIP label shows for
        // any item with a VIP level requirement above zero.
        this.InitItem(item.ItemInfo.Id, false, true);
        m_VipLabel.SetActive(item.ItemInfo.VIPLevelReq > 0);
    }

    public void SetPayDGMallItemBox(PayDGMallItemBox payBox)
    {
        m_PayDGMallItemBox = payBox;
    }

    public void OnClickDetailBtn()
    {
        ItemDetailViewModel viewModel = new ItemDetailViewModel();
        viewModel.ItemId = m_MallItemInfo.m_nId;
        viewModel.CanBuy = true;
        viewModel.ShowModel = false;
        CommonUI.Instance.ItemDetailView.ShowUI(null, viewModel);
    }

    private void Awake()
    {
        m_ItemTips.onClick.AddListener(delegate ()
        {
            ShowDetailView();
        });

        m_BuyItemBtn.onClick.AddListener(delegate ()
        {
            // The pay box is activated before being filled. Both buttons are then hidden until the
            // toggle is selected again.
            m_PayDGMallItemBox.gameObject.SetActive(true);
            m_PayDGMallItemBox.ShowPayDGMallItemBox(m_MallItemInfo);
            m_BuyItemBtn.gameObject.SetActive(false);
            m_TryOffButton.gameObject.SetActive(false);
        });

        m_TryOffButton.onClick.AddListener(delegate ()
        {
            // Clothing is taken off only if the mall view reports it worn and it is equipment.
            // Both buttons hide either way.
            if (m_MyGuildMallView.IsOnCloth(m_MallItemInfo.ItemInfo) && m_MallItemInfo.ItemInfo.IsEquip())
            {
                m_MyGuildMallView.OnTryOffCloth(new ClothData(m_MallItemInfo.ItemInfo));
            }
            m_TryOffButton.gameObject.SetActive(false);
            m_BuyItemBtn.gameObject.SetActive(false);
        });

        m_MallItemSelect.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(OnSelectItem));
    }
    /// <summary>
    /// On selection, the buy button needs the group level to reach the item's required level, while
    /// try-on applies to any equipment not already worn. Deselecting hides both buttons but leaves
    /// any tried-on clothing in place.
    /// </summary>
    private void OnSelectItem(bool isOn)
    {
        if (isOn)
        {
            if (m_MallItemInfo.RequiredGroupLevel <= MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.level)
            {
                m_BuyItemBtn.gameObject.SetActive(true);
            }
            if (m_MallItemInfo.ItemInfo.IsEquip())
            {
                m_TryOffButton.gameObject.SetActive(true);
                if (!m_MyGuildMallView.IsOnCloth(m_MallItemInfo.ItemInfo) && m_MallItemInfo.ItemInfo.IsEquip())
                {
                    m_MyGuildMallView.OnTryOnCloth(m_MallItemInfo.ItemInfo);
                }
            }
        }
        else
        {
            m_TryOffButton.gameObject.SetActive(false);
            m_BuyItemBtn.gameObject.SetActive(false);
        }
    }
}
