/*
 * Shows the purchase box for one dance group store item and sends the purchase request.
 * ShowPayDGMallItemBox stores the item and refreshes the labels, then selects the first of three
 * price tiers. Each tier toggle passes its tier to SetPrice, which works out the discounted price
 * and keeps the tier's quantity and rounded price in fields. OnPayForDGMallItem reads those
 * fields, so it sends whichever tier was priced last.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 舞团商店道具支付框
/// </summary>
public class PayDGMallItemBox : CommonItemBase
{
    [SerializeField]
    private Text m_ItemNameText;
    [SerializeField]
    private Text m_OrgPriceText;
    [SerializeField]
    private Text m_DiscountPriceText;
    [SerializeField]
    private Button m_PayItemBtn;
    [SerializeField]
    private Toggle m_ItemSelect_1;
    [SerializeField]
    private Toggle m_ItemSelect_2;
    [SerializeField]
    private Toggle m_ItemSelect_3;
    [SerializeField]
    private Text m_SelectDiscrib_1;
    [SerializeField]
    private Text m_SelectDiscrib_2;
    [SerializeField]
    private Text m_SelectDiscrib_3;
    [SerializeField]
    private GameObject m_VipLabel;
    [SerializeField]
    private GameObject m_TimeLimited;
    [SerializeField]
    private GameObject m_VipSpecialFairyObj;
    [SerializeField]
    private Text m_VipDiscountText;

    /// <summary>
    /// Set by ShowPayDGMallItemBox; every refresh, toggle handler and the pay request read it.
    /// </summary>
    private MallItem m_ItemInfo;
    /// <summary>
    /// Quantity of the selected tier, sent as FixedQuantity.
    /// </summary>
    private int m_ItemData;
    /// <summary>
    /// Rounded-up price of the selected tier, sent as the final total price.
    /// </summary>
    private int m_ItemPrice;
    private decimal m_DiscountPrice = 0;

    void Awake()
    {
        // The listeners are added once here, so any later toggle change reprices through SetPrice.
        m_ItemSelect_1.onValueChanged.AddListener(OnSelect_1);
        m_ItemSelect_2.onValueChanged.AddListener(OnSelect_2);
        m_ItemSelect_3.onValueChanged.AddListener(OnSelect_3);
    }

    public void ShowPayDGMallItemBox(MallItem item)
    {
        m_ItemInfo = item;
        ResfeshPayDGMallItemBox();
    }

    private void ResfeshPayDGMallItemBox()
    {
        m_ItemNameText.text = m_ItemInfo.ItemInfo.Name;
        m_OrgPriceText.text = m_ItemInfo.RequiredResourceLevel1.Key.ToString(); 
        // This float price is replaced when OnSelect_1 at the end of the refresh calls SetPrice.
        float discountValue = m_ItemInfo.RequiredResourceLevel1.Key * m_ItemInfo.DiscountRatio * 0.01f;
        m_DiscountPriceText.text = discountValue.ToString();

        InitItem(m_ItemInfo.ItemInfo.Id, true, true);
        //vip等权限
        bool haveVipPower = (m_ItemInfo.ItemInfo.VIPLevelReq > 0);
        m_VipLabel.SetActive(haveVipPower);
        //限时
        if (!GlobalFunc.IsMaxDateTime(m_ItemInfo.ItemInfo.Timeout))
        {
            m_TimeLimited.SetActive(true);
        }
        else
        {
            m_TimeLimited.SetActive(false);
        }

        //根据数据显示
        string tipsText1 = m_ItemInfo.RequiredResourceLevel1.Value.ToString();
        string tipsText2 = m_ItemInfo.RequiredResourceLevel2.Value.ToString();
        string tipsText3 = m_ItemInfo.RequiredResourceLevel3.Value.ToString();
        if (m_ItemInfo.ItemInfo.IsEquip())
        {
            m_SelectDiscrib_1.text = tipsText1 + SystemTips.GetTipsContent("All_Day");
            m_SelectDiscrib_2.text = tipsText2 + SystemTips.GetTipsContent("All_Day");
            m_SelectDiscrib_3.text = tipsText3 + SystemTips.GetTipsContent("All_Day");
        }

        // This check runs after the equip check, so an equip item of type 40 or above ends up with
        // the All_One labels.
        if (m_ItemInfo.ItemInfo.Type >= 40)
        {
            m_SelectDiscrib_1.text = tipsText1 + SystemTips.GetTipsContent("All_One");
            m_SelectDiscrib_2.text = tipsText2 + SystemTips.GetTipsContent("All_One");
            m_SelectDiscrib_3.text = tipsText3 + SystemTips.GetTipsContent("All_One");
        }

        // A third tier with zero quantity gets the All_Forever label instead of a quantity.
        if (m_ItemInfo.RequiredResourceLevel3.Value == 0)
        {
            m_SelectDiscrib_3.text = SystemTips.GetTipsContent("All_Forever");
        }
        // Unity's Toggle raises onValueChanged only when the value changes, so OnSelect_1 is also
        // called directly to price tier 1 when the toggle was already on.
        m_ItemSelect_1.isOn = true;
        OnSelect_1(true);
    }


    private void OnSelect_1(bool isOn)
    {
        // The event for a toggle turning off is ignored, so only a toggle being turned on sets the
        // price.
        if (!isOn)
        {
            return;
        }

        SetPrice(m_ItemInfo.RequiredResourceLevel1);
    }

    private void OnSelect_2(bool isOn)
    {
        if (!isOn)
        {
            return;
        }

        SetPrice(m_ItemInfo.RequiredResourceLevel2);
    }

    private void OnSelect_3(bool isOn)
    {
        if (!isOn)
        {
            return;
        }

        SetPrice(m_ItemInfo.RequiredResourceLevel3);
    }

    /// <summary>
    /// The pair's Key is used as the price and its Value as the quantity.
    /// </summary>
    private void SetPrice(KeyValuePair<int/*单价*/, short/*数量*/> requireResourceLevel)
    {
        VIPStaticData vipStaticData = StaticDataVisitor.Instance.GetDataById<VIPStaticData>(GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel);
        bool haveSpecialFairy =VipLogic.Instance.VipFairyDic != null && VipLogic.Instance.VipFairyDic.ContainsKey(EVipSpecialFairy.guild_store_discount);//舞团商店打折
        // The VIP store discount replaces the item's own discount ratio. Without it, Key 200 and
        // ratio 80 give 200 × 80 × 0.01 = 160.
        if (haveSpecialFairy)
        {
            // The VIP factor is shown multiplied by 10, followed by the tip text.
            m_VipDiscountText.text = vipStaticData.VipDanceGroupShopDiscount * 10f + SystemTips.GetTipsContent("Vip_GuildShopDiscount");
            m_VipSpecialFairyObj.gameObject.SetActive(true);
            m_DiscountPrice = (decimal)(requireResourceLevel.Key * vipStaticData.VipDanceGroupShopDiscount);
        }
        else
        {
            m_VipSpecialFairyObj.gameObject.SetActive(false);
            m_DiscountPrice = (decimal)(requireResourceLevel.Key * m_ItemInfo.DiscountRatio * 0.01f);
        }
        
        m_OrgPriceText.text = requireResourceLevel.Key.ToString();
        m_DiscountPriceText.text = Math.Ceiling(m_DiscountPrice).ToString();
            
        // The unrounded price is compared, so the original price is hidden only when no discount
        // applies. For example, ratio 100 gives 200, which equals the Key.
        if (m_DiscountPrice.CompareTo(requireResourceLevel.Key) != 0)
        {
            m_OrgPriceText.gameObject.SetActive(true);
        }
        else
        {
            m_OrgPriceText.gameObject.SetActive(false);
        }

        m_ItemData = requireResourceLevel.Value;
        // The price is rounded up to match the shown price; for example, 160.4 becomes 161.
        m_ItemPrice = (int)Math.Ceiling(m_DiscountPrice);
    }

    public void OnPayForDGMallItem()
    {
        // Before this call, ShowPayDGMallItemBox must have run, or m_ItemInfo is unset. The price
        // is always charged in dance group resource.
        SubmitDanceGroupStorePurchaseReq reqMsg = new SubmitDanceGroupStorePurchaseReq();
        reqMsg.GameItemTemplateId = m_ItemInfo.m_nId;
        reqMsg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
        reqMsg.FixedQuantity = (short)m_ItemData;
        reqMsg.FinalTotalPrice = new KeyValuePair<GameResourceTypes, int>(GameResourceTypes.DanceGroupResource, m_ItemPrice);

        ClientNet.SendMessage(reqMsg);
    }


    //关闭此窗口
    public void OnClosePayItemBox()
    {
        this.gameObject.SetActive(false);
    }

}
