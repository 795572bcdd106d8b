/*
 * Shows one mall goods entry and keeps it in step with server time. InitItem stores the goods and
 * the MoMoMallControl, then sets the name, price, discount price, tag sprite and the buy and wish
 * buttons from the goods and the item data. Update re-checks the discount window every frame and
 * passes the goods to the controller's Remove once its selling window has closed. The click
 * handlers forward cart, wish, try-on and try-off requests to the same controller, so InitItem
 * must run before the try-on and try-off handlers. Update does nothing until it has run.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MallGoodElement : CommonItemBase
{
    [SerializeField]
    private Image m_ImgGoodTag;
    [SerializeField]
    private Sprite[] m_TagSprs;
    [SerializeField]
    private Text m_TxtName;
    [SerializeField]
    private GameObject m_BtnBuy;
    [SerializeField]
    private GameObject m_BtnWish;
    [SerializeField]
    private GameObject m_PriceUI;
    [SerializeField]
    private Text m_TxtOrgPrice;
    [SerializeField]
    private Image m_DiscountImg;
    [SerializeField]
    private Text m_TxtDiscountPrice;
    [SerializeField]
    private Image m_SelectImg;
    [SerializeField]
    private Sprite m_DefaultIconSprite;
    [SerializeField]
    private Image m_BoundMBImg;
    [SerializeField]
    private Button m_TryOffButton;
    [SerializeField]
    private GameObject m_ButtonGroup;
    [SerializeField]
    private GameObject m_VipLabel;
    [SerializeField]
    private GameObject m_TimeLimited;
    [SerializeField]
    private GameObject m_NoSellObj;
    /// <summary>
    /// RectTransform of the buy button object, fetched again on each read.
    /// </summary>
    public RectTransform BuyBtn
    {
        get
        {
            return m_BtnBuy.GetComponent<RectTransform>();
        }
    }
    /// <summary>
    /// Set by InitItem; the click handlers and Update read these, and Update skips all work while
    /// m_MomoGoods is null.
    /// </summary>
    private MoMoMallControl m_MallControl;

    private MomoGoods m_MomoGoods;
    
    /// <summary>
    /// isBoy is compared with the main player's IsBoy result, and curSelectGoodId is not read here.
    /// The selection highlight starts off and is only turned on later through
    /// ChangeHightLightState.
    /// </summary>
    internal void InitItem(MomoGoods momoGood,MoMoMallControl mallControl,bool isBoy,int curSelectGoodId)
    {
        m_MomoGoods = momoGood;
        m_MallControl = mallControl;
        m_SelectImg.gameObject.SetActive(false);
        m_ButtonGroup.SetActive(false);
        // Any non-zero VipGoods value shows the VIP label.
        m_VipLabel.SetActive(momoGood.VipGoods != 0);

        // ItemStaticData is checked only after this base call with the goods' ItemId, and decides
        // below whether the element is shown at all.
        base.InitItem(m_MomoGoods.ItemId, false, false);
        m_NoSellObj.SetActive(momoGood.IsNoSell);
        if (momoGood.IsNoSell)
        {
            m_PriceUI.SetActive(false);
        }
        else
        {
            m_PriceUI.SetActive(true);
            // The original price is the first entry of listTimerOrCountData, so goods that are for
            // sale need at least one entry there.
            m_TxtOrgPrice.text = momoGood.listTimerOrCountData[0].price.ToString();
            // PayType 1 shows m_BoundMBImg; any other value hides it.
            if (momoGood.PayType == 1)
            {
                m_BoundMBImg.gameObject.SetActive(true);
            }
            else
            {
                m_BoundMBImg.gameObject.SetActive(false);
            }
        }

        if (ItemStaticData != null)
        {
            // Buying is offered only when the goods are for sale, the isBoy argument matches the
            // main player, and the item's Sex is 0 or equals the player's Sex. The wish button
            // also needs the server wish switch and the goods' IsWish flag. For example, an item
            // with Sex 0 passes the sex check for any player.
            if (!momoGood.IsNoSell && isBoy == GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy()
                && (ItemStaticData.Sex == 0
                || (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ItemStaticData.Sex))
            {

                m_BtnBuy.SetActive(true);
                m_BtnWish.SetActive(ServerSetting.SwitchSetting.wishSetting&&momoGood.IsWish);

            }
            else
            {
                m_BtnBuy.SetActive(false);
                m_BtnWish.SetActive(false);
            }
            // The try-off button appears only for equipment items.
            m_TryOffButton.gameObject.SetActive(ItemStaticData.IsEquip());
            m_TxtName.text = ItemStaticData.Name;

            // Tag priority is discount, then new, then hot: m_TagSprs index 2 for discount, 0 for
            // new, 1 for hot. With none of these the tag is hidden.
            m_ImgGoodTag.gameObject.SetActive(true);
            if (IsDiscount())
            {
                m_ImgGoodTag.sprite = m_TagSprs[2];
            }
            else if (m_MomoGoods.IsNew)
            {
                m_ImgGoodTag.sprite = m_TagSprs[0];
            }
            else if (m_MomoGoods.IsHot)
            {
                m_ImgGoodTag.sprite = m_TagSprs[1];
            }
            else
            {
                m_ImgGoodTag.gameObject.SetActive(false);
            }

            // The time-limited marker shows whenever the item's Timeout is not the maximum date.
            m_TimeLimited.SetActive(!GlobalFunc.IsMaxDateTime(ItemStaticData.Timeout));

            if (IsDiscount())
            {
                m_DiscountImg.gameObject.SetActive(true);
                m_TxtDiscountPrice.gameObject.SetActive(true);
                // Discount is the percentage of the original price to pay, rounded up: price 99
                // with Discount 85 gives 84.15, shown as 85.
                m_TxtDiscountPrice.text = ((int)Math.Ceiling(momoGood.listTimerOrCountData[0].price * momoGood.Discount/ 100.0)).ToString();
            }
            else
            {
                m_DiscountImg.gameObject.SetActive(false);
                m_TxtDiscountPrice.gameObject.SetActive(false);
            }


            gameObject.SetActive(true);
        }
        else
        {
            // Goods whose ItemId has no item data are hidden and logged rather than shown with
            // empty fields.
            gameObject.SetActive(false);
            GlobalFunc.LogError("the item.bytes have not the item id:" + m_MomoGoods.ItemId);
        }
    }
    public void OnShowGoodTips()
    {
        ShowDetailView();
    }

    public void OnPutGoodShoppingCart()
    {
        // Goods marked IsNoSell, or an element not yet initialised, ignore the click.
        if (m_MomoGoods != null && m_MallControl != null && !m_MomoGoods.IsNoSell)
        {
            BasicItem basicItem = ItemBagLogic.Instance.GetItem(m_MomoGoods.ItemId);
            // If the bag already holds this item as equipment with a negative m_nLeftLiveTime, a
            // tip box is shown instead of adding it to the cart. The controller receives the goods
            // Id, not the ItemId.
            if (basicItem != null
                && basicItem.m_nLeftLiveTime < 0 && basicItem.ItemInfo.IsEquip())
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_CannotPutIntoShoppingCart"), string.Empty, null, false), null, false);
            }
            else
            {
                m_MallControl.PutGoodShoppingCart(m_MomoGoods.Id);
            }
        }
    }
    public void OnShowWish()
    {
        if (m_MomoGoods != null && m_MallControl != null && !m_MomoGoods.IsNoSell)
        {
            BasicItem basicItem = ItemBagLogic.Instance.GetItem(m_MomoGoods.ItemId);
            // Same bag check as the cart handler, answered with a bubble tip instead of the wish
            // options.
            if (basicItem != null
                && basicItem.m_nLeftLiveTime < 0 && basicItem.ItemInfo.IsEquip())
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_CannotWish"), false);
            }
            else
            {
                m_MallControl.OnShowWishOption(m_MomoGoods);
            }
        }
    }

    public void OnClickTryOn()
    {
        // Tries the item on only when it is equipment and not already worn; the highlight update
        // is sent to the controller either way.
        if (!m_MallControl.IsOnCloth(ItemStaticData)&& ItemStaticData.IsEquip())
        {
            m_MallControl.OnTryOnCloth(ItemStaticData);
        }
        m_MallControl.UpdateGoodsHightLightState(m_MomoGoods.Id);
    }

    public void OnClickTryOff()
    {
        // Takes the item off only when it is worn equipment, then hides the selection and buttons
        // regardless.
        if (m_MallControl.IsOnCloth(ItemStaticData) && ItemStaticData.IsEquip())
        {
            m_MallControl.OnTryOffCloth(ItemStaticData);
        }
        m_ButtonGroup.SetActive(false);
        m_SelectImg.gameObject.SetActive(false);
    }

    public void ChangeHightLightState(int goodId)
    {
        // Each element compares its own goods Id, so calling this on every element leaves at most
        // one with its highlight and button group shown.
        if (m_MomoGoods.Id == goodId)
        {
            m_SelectImg.gameObject.SetActive(true);
            m_ButtonGroup.SetActive(true);
        }
        else
        {
            m_SelectImg.gameObject.SetActive(false);
            m_ButtonGroup.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (m_MomoGoods!=null)
        {
            // Re-evaluated each frame because the discount window depends on server time and can
            // open or close while the mall is showing.
            if (!IsDiscount())
            {
                // Without a discount, only an already visible tag is switched between new and hot
                // or hidden; a tag hidden here is not shown again by this branch.
                if (m_ImgGoodTag.gameObject.activeSelf)
                {
                    if (m_MomoGoods.IsNew)
                    {
                        m_ImgGoodTag.sprite = m_TagSprs[0];
                    }
                    else if (m_MomoGoods.IsHot)
                    {
                        m_ImgGoodTag.sprite = m_TagSprs[1];
                    }
                    else
                    {
                        m_ImgGoodTag.gameObject.SetActive(false);
                    }
                }
                m_DiscountImg.gameObject.SetActive(false);
                m_TxtDiscountPrice.gameObject.SetActive(false);
            }
            else
            {
                m_ImgGoodTag.sprite = m_TagSprs[2];
                if (!m_ImgGoodTag.gameObject.activeSelf)
                {
                    m_ImgGoodTag.gameObject.SetActive(true);
                }
                m_DiscountImg.gameObject.SetActive(true);
                m_TxtDiscountPrice.gameObject.SetActive(true);
                // Same rounding as in InitItem, recomputed each frame while the discount lasts.
                m_TxtDiscountPrice.text = ((int)Math.Ceiling(m_MomoGoods.listTimerOrCountData[0].price * m_MomoGoods.Discount / 100.0)).ToString();
            }
            // Once server time is outside the selling window, the element deactivates itself and
            // asks the controller to remove the goods. Unity stops calling Update on the inactive
            // object, so this runs once until the object is reactivated.
            if (!IsOnShelf())
            {
                gameObject.SetActive(false);
                m_MallControl.Remove(m_MomoGoods);
            }
        }

    }

    /// <summary>
    /// True only strictly between DiscountBeginTime and DiscountEndTime and only for a Discount
    /// below 100. A Discount of 100 means full price and counts as no discount.
    /// </summary>
    private bool IsDiscount()
    {
        var nowTime = ServerTime.Instance.CurServerTime;
        return nowTime.CompareTo(m_MomoGoods.DiscountBeginTime) > 0
    && nowTime.CompareTo(m_MomoGoods.DiscountEndTime) < 0 && m_MomoGoods.Discount < 100;
    }

    /// <summary>
    /// Both ends of the selling window are exclusive, so at exactly SellBeginTime the goods count
    /// as off shelf.
    /// </summary>
    private bool IsOnShelf()
    {
        var nowTime = ServerTime.Instance.CurServerTime;
        return nowTime.CompareTo(m_MomoGoods.SellBeginTime) > 0
        && nowTime.CompareTo(m_MomoGoods.SellEndTime) < 0;
    }
  
}
