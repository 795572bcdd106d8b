/*
 * Drives a panel for choosing how many of one item to use. Init fills the texts from the item's
 * static data, caps the selectable total at the smaller of the owned count and needNum, and starts
 * the count at 1, or 0 when none are owned. The Count property clamps every change and keeps the
 * minus and plus buttons and the count label in step. Confirm passes the chosen count to the
 * caller's action and destroys the panel; close and quick-buy also destroy it.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Protocols;

public class UseItemControl : CommonItemBase
{
    [SerializeField]
    private Text m_ItemNameText = null;
    [SerializeField]
    private Text m_HaveCountText = null;
    [SerializeField]
    private Text m_DescText = null;
    [SerializeField]
    private Text m_SourceText = null;
    [SerializeField]
    private Button m_DecreaseBtn = null;
    [SerializeField]
    private Button m_IncreaseBtn = null;
    [SerializeField]
    private Text m_CountText = null;
    [SerializeField]
    private Text m_ConfirmBtnText = null;
    [SerializeField]
    private Text m_TitleText = null;
    [SerializeField]
    private Text m_TipText = null;
    [SerializeField]
    private GameObject m_VipLabel = null;
    [SerializeField]
    private GameObject m_TimeLimited = null;
    private Action<int> m_OnConfirmAction = null;
    private int m_TotalCount = 0;
    /// <summary>
    /// Starts at -1 so the first assignment in Init always differs and runs the setter's refresh.
    /// </summary>
    private int m_Count = -1;

    private int Count
    {
        get
        {
            return m_Count;
        }
        // Clamps to 1..m_TotalCount, or to 0 when nothing can be used, and sets button states;
        // e.g. with m_TotalCount 3, value 0 gives 1 with minus off and value 5 gives 3 with plus
        // off. Assigning the current value changes nothing.
        set
        {
            if (m_Count != value)
            {
                if (m_TotalCount <= 0)
                {
                    m_DecreaseBtn.interactable = false;
                    m_IncreaseBtn.interactable = false;
                    m_Count = 0;
                }
                else if (value <= 1)
                {
                    m_DecreaseBtn.interactable = false;
                    // With exactly one available, plus is disabled as well.
                    m_IncreaseBtn.interactable = !(m_TotalCount == 1);
                    m_Count = 1;
                }
                else if (value > 1 && value < m_TotalCount)
                {
                    m_DecreaseBtn.interactable = true;
                    m_IncreaseBtn.interactable = true;
                    m_Count = value;
                }
                else if (value >= m_TotalCount)
                {
                    m_DecreaseBtn.interactable = true;
                    m_IncreaseBtn.interactable = false;
                    m_Count = m_TotalCount;
                }
                m_CountText.text = m_Count.ToString();
            }
        }
    }

    public void Init(StaticData.ItemStaticData itemData, int needNum, string titleText, Action<int> confirmAction, string confirmText = null, string tipText = "")
    {
        // Hidden while being filled and shown again at the end.
        gameObject.SetActive(false);
        base.InitItem(itemData.Id, false, true);

        RectTransform ownRectTransform = GetComponent<RectTransform>();
        ownRectTransform.anchoredPosition3D = Vector3.zero;
        ownRectTransform.sizeDelta = Vector2.zero;
        this.m_OnConfirmAction = confirmAction;
        m_ItemNameText.text = itemData.Name;
        m_DescText.text = itemData.Desc;
        m_SourceText.text = itemData.Tips;
        m_TitleText.text = titleText;
        // Without confirmText the button keeps its existing label.
        if (!string.IsNullOrEmpty(confirmText))
        {
            m_ConfirmBtnText.text = confirmText;
        }

        m_TipText.text = tipText;

        m_TotalCount = ItemBagLogic.Instance.GetItemCount(itemData.Id);
        m_HaveCountText.text = m_TotalCount.ToString();
        // The label keeps the owned count while the cap uses needNum; e.g. owning 10 with needNum
        // 4 shows 10 but allows at most 4.
        m_TotalCount = m_TotalCount <= needNum ? m_TotalCount : needNum;
        Count = m_TotalCount <= 0 ? 0 : 1;

        //if ItemStaticData.VIPLevelReq>0, show vipLable
        m_VipLabel.SetActive(itemData.VIPLevelReq > 0);

        //if ItemStaticData.Timeout is null, do not show m_TimeLimited
        m_TimeLimited.SetActive(!GlobalFunc.IsMaxDateTime(itemData.Timeout));

        gameObject.SetActive(true);
    }

    public void OnDecreaseBtnClick()
    {
        Count -= 1;
    }

    public void OnIncreaseBtnClick()
    {
        Count += 1;
    }

    public void OnMaxBtnClick()
    {
        // Picks the smaller of the server's per-use limit and m_TotalCount, and the result still
        // passes through the Count clamp.
        if (ServerSetting.ItemSetting.maxItemCountOneTime < m_TotalCount)
        {
            Count = ServerSetting.ItemSetting.maxItemCountOneTime;
        }
        else
        {
            Count = m_TotalCount;
        }
    }

    public void OnConfirmBtnClick()
    {
        int count;
        // The parsed value only gates the confirm; the action receives Count.
        bool parseRes = int.TryParse(m_CountText.text,out count);
        if (parseRes)
        {
            if (m_OnConfirmAction != null)
            {
                m_OnConfirmAction(Count);
            }
            DestroySelf();
        }
    }

    public void OnQuickBuy()//增加物品到快速购物车
    {
        // When no mall good matches the item, only an error is logged; either way the panel
        // closes.
        var _mallGood = MomoMallData.Instance.GetMomoGoodByItemId(ItemStaticData.Id);
        if (_mallGood != null)
        {
            ShoppingCartData.Instance.AddCartGood(_mallGood.Id);
            // The success bubble appears only for goods that are not marked no-sell, but the cart
            // opens in both cases.
            if (!_mallGood.IsNoSell)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_SuccessAddtoShoppingCart"), false);
            }
            UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
        }
        else
        {
            GlobalFunc.LogError("mall have not the good:" + ItemStaticData.Id);
        }
        OnCloseBtnClick();
    }

    public void OnCloseBtnClick()
    {
        DestroySelf();
    }

    private void DestroySelf()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Releases atlases whenever the panel is disabled, including the SetActive(false) at the start
    /// of Init when the panel was active.
    /// </summary>
    private void OnDisable()
    {
        ReleaseAtlas();
    }
}
