/*
 * Shows one record entry (its name, purchase options, prices, discount, wish button and the
 * m_BoundMBImg marker) and lets the user choose an option, delete the entry or move it into the
 * cart. InitTemplate must run first to parent the item and store both controllers; RefreshData
 * then binds a CartGood and rebuilds the UI. Toggle callbacks write the chosen option back into
 * the bound CartGood's Index and recompute prices through ResetPrice. Delete and add-to-cart
 * update ShoppingCartData, then ask ShoppingCartControl to rebuild the record list.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 收藏项
/// </summary>
public class RecordItem : CommonItemBase
{
    [SerializeField]
    private Text m_TxtItemName;

    [SerializeField]
    private Text m_TxtOrgPrice;

    [SerializeField]
    private Image m_DiscountImg;

    [SerializeField]
    private Text m_TxtDiscountPrice;

    [SerializeField]
    private ToggleGroup m_SelectButtonGroup;
    [SerializeField]
    private Toggle[] m_ToggleBuyType;

    [SerializeField]
    private Text[] m_TxtBuyTypes;

    [SerializeField]
    private Sprite m_DefaultIconSprite;

    [SerializeField]
    private Button m_BtnWish;

    [SerializeField]
    private Image m_BoundMBImg;

    private ShoppingCartControl m_ShoppingCartControl;
    private CartGood m_CartGoodInfo;
    private WishPanelControl m_WishPanelControl;
    /// <summary>
    /// Set only while RefreshData runs, so toggle changes made by code (clearing the group,
    /// selecting the stored Index) are not taken as user choices that would overwrite Index.
    /// </summary>
    private bool m_IsRefreshData;

    public void InitTemplate(Transform pTrans, ShoppingCartControl control, WishPanelControl wishPanelControl)
    {
        // Kept hidden until RefreshData fills it in.
        this.gameObject.SetActive(false);
        RectTransform item = this.GetComponent<RectTransform>();
        item.SetParent(pTrans);
        // SetParent keeps the world transform, so z, rotation and scale are reset to keep the item
        // flat and unscaled under its new parent.
        Vector3 anchoredPos3D = item.anchoredPosition3D;
        anchoredPos3D.z = 0f;
        item.anchoredPosition3D = anchoredPos3D;

        item.localRotation = Quaternion.identity;
        item.localScale = Vector3.one;

        this.m_ShoppingCartControl = control;
        this.m_WishPanelControl=wishPanelControl;
    }

    public void RefreshData(CartGood cartGoodInfo)
    {
        this.m_IsRefreshData = true;

        this.InitItem(cartGoodInfo.itemStaticData.Id, false, false);
        this.m_CartGoodInfo = cartGoodInfo;

        if (cartGoodInfo.MomoGood != null && cartGoodInfo.itemStaticData != null)
        {
            this.ResetPrice();
            this.m_TxtItemName.text = this.m_CartGoodInfo.MomoGood.ItemName;

            // All toggles are hidden first so a reused item keeps no options from a previously
            // bound good.
            for (int i = 0; i < this.m_ToggleBuyType.Length; ++i)
            {
                this.m_ToggleBuyType[i].gameObject.SetActive(false);
            }
            int index = 0;
            // Exactly three option slots are read; a slot holding 0 gets no toggle.
            for (int i = 0; i < 3; i++)
            {
                int timeOrCount = cartGoodInfo.MomoGood.listTimerOrCountData[i].timeOrCount;
                if (timeOrCount != 0)
                {
                    // For equipment the value is a duration in seconds, with -1 meaning forever;
                    // the largest whole unit is used, e.g. 172800 gives 2 days and 7000 gives
                    // 7000/3600 = 1 (so hours), rounded from 1.94 to 2 hours.
                    if (cartGoodInfo.itemStaticData.IsEquip())
                    {
                        if (timeOrCount == -1)
                        {
                            this.m_TxtBuyTypes[i].text = SystemTips.GetTipsContent("All_Forever");
                        }
                        else if (timeOrCount / (60 * 60 * 24) > 0)
                        {
                            this.m_TxtBuyTypes[i].text = (Mathf.RoundToInt(timeOrCount * 1.0f / (60 * 60 * 24))).ToString()
                                   + SystemTips.GetTipsContent("All_Day");
                        }
                        else if (timeOrCount / (60 * 60) > 0)
                        {
                            this.m_TxtBuyTypes[i].text = (Mathf.RoundToInt(timeOrCount * 1.0f / (60 * 60))).ToString()
                         + SystemTips.GetTipsContent("All_Hour");
                        }
                        else
                        {
                            this.m_TxtBuyTypes[i].text = Mathf.RoundToInt(timeOrCount * 1.0f / 60).ToString()
                         + SystemTips.GetTipsContent("All_Minute");
                        }
                    }
                    else
                    {
                        // For other items the value is a quantity, shown with a unit suffix.
                        this.m_TxtBuyTypes[i].text = timeOrCount + SystemTips.GetTipsContent("All_One");
                    }
                    this.m_ToggleBuyType[i].gameObject.SetActive(true);
                    index++;
                }
            }
            // The wish button needs both the good's own flag and the server-side switch.
            this.m_BtnWish.gameObject.SetActive(cartGoodInfo.MomoGood.IsWish && ServerSetting.SwitchSetting.wishSetting);
            if (cartGoodInfo.MomoGood.PayType == 1)
            {
                this.m_BoundMBImg.gameObject.SetActive(true);
            }
            else
            {
                this.m_BoundMBImg.gameObject.SetActive(false);
            }
        }
        this.gameObject.SetActive(true);

        // The group is cleared first so that only the stored option ends up selected.
        this.m_SelectButtonGroup.SetAllTogglesOff();
        // Index is a position in m_ToggleBuyType, and toggle i is shown only for a nonzero slot i,
        // so Index must point at a visible toggle or none will appear selected.
        this.m_ToggleBuyType[cartGoodInfo.Index].isOn = true;
        this.m_IsRefreshData = false;
    }


    /// <summary>
    /// Off events and events raised during RefreshData are ignored; the sender is matched by
    /// reference and its position becomes the good's Index, so the choice persists in the bound
    /// data object.
    /// </summary>
    public void OnToggleBuyType(Toggle toggle)
    {
        if(!this.m_IsRefreshData && toggle.isOn)
        {
            for(int i =0; i< this.m_ToggleBuyType.Length; ++i)
            {
                if(toggle == m_ToggleBuyType[i])
                {
                    this.m_CartGoodInfo.Index = i;
                    ResetPrice();
                }
            }
        }
    }


    private void ResetPrice()
    {
        if (this.m_CartGoodInfo.MomoGood != null)
        {
            // Prices always come from the currently selected slot, so this must run after Index is
            // set.
            TimeOrCountData tMomoGood = this.m_CartGoodInfo.MomoGood.listTimerOrCountData[this.m_CartGoodInfo.Index];
            this.m_TxtOrgPrice.text = tMomoGood.price.ToString();
            if (MomoMallData.Instance.IsDiscount(m_CartGoodInfo.MomoGood))
            {
                this.m_DiscountImg.gameObject.SetActive(true);
                this.m_TxtDiscountPrice.gameObject.SetActive(true);
                // Shown price is price × Discount / 100, e.g. price 200 with Discount 80 gives
                // 160.
                this.m_TxtDiscountPrice.text = (tMomoGood.price * this.m_CartGoodInfo.MomoGood.Discount / 100).ToString();
            }
            else
            {
                this.m_DiscountImg.gameObject.SetActive(false);
                this.m_TxtDiscountPrice.gameObject.SetActive(false);
            }
        }
    }

    public void HideSelf()
    {
        // Drops the binding; the button handlers need it, so they should only fire while the item
        // is shown.
        this.m_CartGoodInfo = null;
        this.gameObject.SetActive(false);
    }

    public void OnShowWishOption()
    {
        this.m_WishPanelControl.RefreshData(this.m_CartGoodInfo.MomoGood);
    }
    
    public void OnDeleteRecord()
    {
        ShoppingCartData.Instance.RemoveRecordByGoodId(this.m_CartGoodInfo.GoodId);
        // Rebuilding the list can rebind or hide this same item.
        this.m_ShoppingCartControl.RefreshRecordItems();
    }

    public void OnPutIntoShoppingCart()
    {
        ShoppingCartData.Instance.AddCartGood(m_CartGoodInfo.GoodId);
        this.m_ShoppingCartControl.RefreshRecordItems();
        // Broadcast in a mode that needs no listener, so cart tips refresh wherever something is
        // subscribed.
        Messenger.Broadcast("U2U_RefreshCartTips", MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
