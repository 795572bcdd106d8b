/*
 * Drives one row of the shopping cart: it binds a CartGood, shows its name, buy options, original
 * and discounted price, and writes the player's choices back into that CartGood.
 * ShoppingCartControl places the row with InitTemplate and fills it with RefreshData. The control
 * is asked to recompute the cart total whenever the selection, buy type or typed quantity changes.
 * Only slots of listTimerOrCountData with a nonzero timeOrCount get a toggle, so SlotIndexOfToggle
 * and ToggleIndexOfSlot translate between toggle positions and CartGood.Index.
 */
using System;
using StaticData;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class CartItem : CommonItemBase {
    [SerializeField]
    Toggle m_ToggleSelect;

    [SerializeField]
    Text m_TxtItemName;

    [SerializeField]
    Text m_TxtOrgPrice;

    [SerializeField]
    Image m_DiscountImg;

    [SerializeField]
    Text m_TxtDiscountPrice;

    [SerializeField]
    ToggleGroup m_SelectButtonGroup;

    [SerializeField]
    Toggle[] m_ToggleBuyType;

    [SerializeField]
    Text[] m_TxtBuyTypes;

    [SerializeField]
    Image m_ImgHightLight;

    [SerializeField]
    Sprite m_DefaultIconSprite;

    [SerializeField]
    Button m_BtnWish;

    [SerializeField]
    Image m_BoundMBImg;

    [SerializeField]
    InputField m_InputField;

    public Toggle[] BuyTypeToggles {
        get { return m_ToggleBuyType; }
    }

    ShoppingCartControl m_ShoppingCartControl;

    CartGood m_CartGoodInfo;

    /// <summary>
    /// True only inside RefreshData; the toggle handlers check it so that setting isOn there
    /// neither writes into the CartGood nor triggers a total recalculation.
    /// </summary>
    bool m_IsRefreshData;

    WishPanelControl m_WishPanelControl;

    /// <summary>
    /// Starts hidden, and after reparenting resets z, rotation and scale so the row sits flat at
    /// unit size under pTrans.
    /// </summary>
    public void InitTemplate (Transform pTrans, ShoppingCartControl control,
                              WishPanelControl wishPanelControl) {
        gameObject.SetActive (false);
        RectTransform rectTransform = GetComponent<RectTransform> ();
        rectTransform.SetParent (pTrans);
        Vector3 anchoredPosition3D = rectTransform.anchoredPosition3D;
        anchoredPosition3D.z = 0f;
        rectTransform.anchoredPosition3D = anchoredPosition3D;
        rectTransform.localRotation = Quaternion.identity;
        rectTransform.localScale = Vector3.one;
        m_ShoppingCartControl = control;
        m_WishPanelControl = wishPanelControl;
    }

    public void RefreshData (CartGood cartGoodInfo) {
        m_IsRefreshData = true;
        InitItem (cartGoodInfo.itemStaticData.Id);
        m_CartGoodInfo = cartGoodInfo;
        m_ImgHightLight.gameObject.SetActive (false);

        // A positive Count means a quantity was typed; zero or less leaves the field empty, which
        // ResetPrice reads as pricing the chosen slot.
        m_InputField.text = m_CartGoodInfo.Count > 0 ? m_CartGoodInfo.Count.ToString () : string.Empty;

        if (cartGoodInfo.MomoGood != null && cartGoodInfo.itemStaticData != null) {
            m_InputField.gameObject.SetActive (cartGoodInfo.MomoGood.CanBuyMulti == 1);

            ResetPrice ();
            m_TxtItemName.text = m_CartGoodInfo.MomoGood.ItemName;
            // Every buy-type toggle is hidden first; then one is shown per nonzero slot, filling
            // toggle positions from 0 upward.
            for (int i = 0; i < m_ToggleBuyType.Length; i++) {
                m_ToggleBuyType[i].gameObject.SetActive (false);
            }

            int j = 0;
            for (int k = 0; k < 3; k++) {
                int val = cartGoodInfo.MomoGood.listTimerOrCountData[k].timeOrCount;
                if (val != 0) {
                    // Equipment values are shown in the largest whole unit, e.g. 90000 / 86400 =
                    // 1, RoundToInt(1.04) = 1 day; -1 shows the All_Forever tip. Other items show
                    // the value as a count.
                    if (cartGoodInfo.itemStaticData.IsEquip ()) {
                        if (val == -1) {
                            m_TxtBuyTypes[j].text = SystemTips.GetTipsContent ("All_Forever");
                        } else if (val / 86400 > 0) {
                            m_TxtBuyTypes[j].text = Mathf.RoundToInt (val * 1f / 86400) + SystemTips.GetTipsContent ("All_Day");
                        } else if (val / 3600 > 0) {
                            m_TxtBuyTypes[j].text = Mathf.RoundToInt (val * 1f / 3600) + SystemTips.GetTipsContent ("All_Hour");
                        } else {
                            m_TxtBuyTypes[j].text = Mathf.RoundToInt (val * 1f / 60) + SystemTips.GetTipsContent ("All_Minute");
                        }
                    } else {
                        m_TxtBuyTypes[j].text = val + SystemTips.GetTipsContent ("All_One");
                    }

                    m_ToggleBuyType[j].gameObject.SetActive (true);
                    j++;
                }
            }
            m_BtnWish.gameObject.SetActive (cartGoodInfo.MomoGood.IsWish);
            if (cartGoodInfo.MomoGood.PayType == 1) {
                m_BoundMBImg.gameObject.SetActive (true);
            } else {
                m_BoundMBImg.gameObject.SetActive (false);
            }
        } else {
            m_InputField.gameObject.SetActive (false);
        }

        gameObject.SetActive (true);
        // Clears all buy-type toggles, then re-selects the one mapped from the stored slot only
        // when no quantity was typed.
        m_SelectButtonGroup.SetAllTogglesOff ();
        if (cartGoodInfo.Count <= 0) {
            m_ToggleBuyType[ToggleIndexOfSlot (cartGoodInfo.Index)].isOn = true;
        }
        m_ToggleSelect.isOn = cartGoodInfo.IsSelected;
        m_IsRefreshData = false;
    }

    public void OnToggleSelect (bool isOn) {
        if (!m_IsRefreshData) {
            m_CartGoodInfo.IsSelected = isOn;
            m_ShoppingCartControl.CalcGoodsTotalPrice ();
        }
    }

    public void SetHightLight (bool hightLight) {
        m_ImgHightLight.gameObject.SetActive (hightLight);
    }

    /// <summary>
    /// Reacts only to a toggle turning on outside RefreshData. The position is mapped back to its
    /// slot, and the typed quantity is cleared so ResetPrice prices that slot rather than a
    /// multiple of slot 0.
    /// </summary>
    public void OnToggleBuyType (Toggle toggle) {
        if (!m_IsRefreshData && toggle.isOn) {
            for (int i = 0; i < m_ToggleBuyType.Length; i ++) {
                if (toggle == m_ToggleBuyType [i]) {
                    m_CartGoodInfo.Index = SlotIndexOfToggle (i);
                    m_InputField.text = string.Empty;
                    m_CartGoodInfo.Count = 0;
                    ResetPrice ();
                    m_ShoppingCartControl.CalcGoodsTotalPrice ();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Empty or zero input clears the quantity and turns on the current slot's toggle, which can
    /// raise OnToggleBuyType. A positive number becomes Count, and the buy-type toggles are cleared
    /// so no slot stays chosen beside the quantity.
    /// </summary>
    public void InputStateChange () {
        if (string.IsNullOrEmpty (m_InputField.text) || int.Parse (m_InputField.text) == 0) {
            m_InputField.text = string.Empty;
            m_CartGoodInfo.Count = 0;
            m_ToggleBuyType [ToggleIndexOfSlot (m_CartGoodInfo.Index)].isOn = true;
        } else {
            m_CartGoodInfo.Count = int.Parse (m_InputField.text);
            if (!m_SelectButtonGroup.allowSwitchOff) {
                m_SelectButtonGroup.SetAllTogglesOff ();
            }
            ResetPrice ();
            m_ShoppingCartControl.CalcGoodsTotalPrice ();
        }
    }

    public void OnShowWishOption () {
        m_WishPanelControl.RefreshData (m_CartGoodInfo.MomoGood);
    }

    /// <summary>
    /// The good is removed from ShoppingCartData before RefreshCartItems is called, and the row is
    /// moved to the end of both the hierarchy and the control's list.
    /// </summary>
    public void OnDeleteGood () {
        Messenger<int>.Broadcast ("U2U_DeleteGoods", m_CartGoodInfo.GoodId, MessengerMode.DONT_REQUIRE_LISTENER);
        ShoppingCartData.Instance.RemoveCartGoodByGoodId (m_CartGoodInfo.GoodId);
        transform.SetAsLastSibling ();
        m_ShoppingCartControl.SetAsLastItem (this);
        m_ShoppingCartControl.RefreshCartItems ();
    }

    public void HideSelf () {
        m_CartGoodInfo = null;
        gameObject.SetActive (false);
    }

    public CartGood GetCartGoodInfo () {
        return m_CartGoodInfo;
    }

    /// <summary>
    /// Example: with timeOrCount {0, 3600, 7200}, toggle 0 maps to slot 1 and toggle 1 to slot 2.
    /// With no bound good, or a position past the shown toggles, the position is returned
    /// unchanged.
    /// </summary>
    int SlotIndexOfToggle (int toggleIndex) {
        if (m_CartGoodInfo == null || m_CartGoodInfo.MomoGood == null) {
            return toggleIndex;
        }
        int j = 0;
        for (int k = 0; k < 3; k++) {
            if (m_CartGoodInfo.MomoGood.listTimerOrCountData[k].timeOrCount != 0) {
                if (j == toggleIndex) {
                    return k;
                }
                j++;
            }
        }
        return toggleIndex;
    }

    /// <summary>
    /// Counts nonzero slots before slotIndex; with {0, 3600, 7200}, slot 2 gives toggle 1.
    /// </summary>
    int ToggleIndexOfSlot (int slotIndex) {
        if (m_CartGoodInfo == null || m_CartGoodInfo.MomoGood == null) {
            return slotIndex;
        }
        int j = 0;
        for (int k = 0; k < slotIndex && k < 3; k++) {
            if (m_CartGoodInfo.MomoGood.listTimerOrCountData[k].timeOrCount != 0) {
                j++;
            }
        }
        return j;
    }

    /// <summary>
    /// With no typed quantity the price is that of slot Index; otherwise it is slot 0's price times
    /// the quantity, e.g. 20 × 3 = 60.
    /// </summary>
    void ResetPrice () {
        //1 Prepare.
        if (m_CartGoodInfo.MomoGood == null) {
            return;
        }

        int orgPrice;
        if (string.IsNullOrEmpty (m_InputField.text)) {
            TimeOrCountData priceInfo = m_CartGoodInfo.MomoGood.listTimerOrCountData [m_CartGoodInfo.Index];
            orgPrice = priceInfo.price;
        } else {
            int countPrice = m_CartGoodInfo.MomoGood.listTimerOrCountData[0].price;
            int countBuyCount = int.Parse(m_InputField.text);
            orgPrice = countPrice * countBuyCount;
        }
        //2 Set original price
        m_TxtOrgPrice.text = orgPrice + "";

        //3 Check and set discount price
        if (MomoMallData.Instance.IsDiscount (m_CartGoodInfo.MomoGood)) {
            m_DiscountImg.gameObject.SetActive (true);
            m_TxtDiscountPrice.gameObject.SetActive (true);
            // Discount is applied as a percentage and rounded up: 55 × 85 = 4675, / 100 = 46.75,
            // shown as 47.
            decimal tempPrice = (decimal)(orgPrice * m_CartGoodInfo.MomoGood.Discount) / 100;
            m_TxtDiscountPrice.text = (((int)Math.Ceiling(tempPrice))).ToString();
        } else {
            m_DiscountImg.gameObject.SetActive (false);
            m_TxtDiscountPrice.gameObject.SetActive (false);
        }
    }
}
