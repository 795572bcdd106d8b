/*
 * Shows the clothing that up to two characters wear where it differs from the default equipment
 * for their sex, as a grid of pooled ClothItem entries, and lets the user put every visible,
 * same-sex, sellable piece into the shopping cart. ShowUI (with a dictionary keyed 0 and 1) and
 * ShowView both store the left and right PlayerAttrData, set up the two toggles and call
 * RefreshView. RefreshView builds the item list and InitList fills the pool from it. ClothItems
 * report selection back through OnClothItemSelected. OnDisable releases their atlases whenever the
 * view is deactivated.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClothView : MonoBehaviour, IStaticAttachedCommonUI
{
    // 左右两个Toggle，分别对应玩家和另外一个角色
    [SerializeField]
    private Toggle m_LeftClothToggle;
    [SerializeField]
    private Toggle m_RightClothToggle;

    [SerializeField]
    private Text m_LeftText;
    [SerializeField]
    private Text m_RightText;

    [SerializeField]
    private GridLayoutGroup m_Grid;
    [SerializeField]
    private GameObject m_ClothItemPreb;
    [SerializeField]
    private GameObject m_BuyAllBtnGameObject; //一键购买按钮
    [SerializeField]
    private GameObject m_TaFliter;//他没有装备

    /// <summary>
    /// Pool of item views. InitList only grows it and hides unused entries rather than removing
    /// them.
    /// </summary>
    private List<ClothItem> m_ClothList;

    private ClothItem m_CurrentSelectedItem;

    /// <summary>
    /// Reset at the start of each buy-all click and set when a matched mall good is marked not for
    /// sale.
    /// </summary>
    private bool m_HasGoodIsNotSell;

    /// <summary>
    /// Either side may be null; then the toggles are hidden and only the other side is shown.
    /// </summary>
    private PlayerAttrData m_LeftData;
    private PlayerAttrData m_RightData;

    private Transform m_Transform;
    private RectTransform m_RectTransform;

    #region IStaticAttachedCommonUI
    /// <summary>
    /// Relies on Awake having cached m_Transform and m_RectTransform. Position, size delta and
    /// scale are reset so earlier values are not carried under the new parent.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {
        m_Transform.SetParent(parentTran);
        if (top)
            m_Transform.SetAsLastSibling();

        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }

    /// <summary>
    /// uiData must be a Dictionary&lt;int, PlayerAttrData&gt; with exactly two entries; key 0 is
    /// read as the left side and key 1 as the right. Any other input hides the view.
    /// </summary>
    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
            AttachTo(parentTran, top);
        else if (top)
            m_Transform.SetAsLastSibling();

        if (uiData != null)
        {
            Dictionary<int, PlayerAttrData> data = uiData as Dictionary<int, PlayerAttrData>;
            if (data != null && data.Count == 2)
            {
                m_LeftData = data[0];
                m_RightData = data[1];

                // If both entries are null, RefreshView is not called and the grid keeps whatever
                // it showed last.
                if (m_LeftData == null || m_RightData == null)	// 两个Toggle的显示用
                {
                    m_LeftClothToggle.gameObject.SetActive(false);
                    m_RightClothToggle.gameObject.SetActive(false);

                    if (m_LeftData != null)
                    {
                        RefreshView(m_LeftData);
                    }
                    else if (m_RightData != null)
                    {
                        RefreshView(m_RightData);
                    }
                }
                else
                {
                    m_LeftClothToggle.gameObject.SetActive(true);
                    m_RightClothToggle.gameObject.SetActive(true);

                    // The label reads as "mine" when the role matches the main player; otherwise
                    // IsBoy picks the his or her text.
                    m_LeftText.text = m_LeftData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId //默认为自己的衣服
                        ? SystemTips.GetTipsContent("ClothView_MyClothText")
                        : SystemTips.GetTipsContent(m_LeftData.IsBoy() ? "ClothView_HisClothText" : "ClothView_HerClothText");

                    m_RightText.text = m_RightData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId 
                        ? SystemTips.GetTipsContent("ClothView_MyClothText")  
                        : SystemTips.GetTipsContent(m_RightData.IsBoy() ? "ClothView_HisClothText" : "ClothView_HerClothText");

                    m_LeftClothToggle.isOn = true;
                    RefreshView(m_LeftData);
                }

                gameObject.transform.SetAsLastSibling();
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
                return;
            }
        }
        else
        {
            gameObject.SetActive(false);
            return;
        }
        // Reached only on the success path, where the view has already been activated.
        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the view back under CommonUI's panel and hides it instead of destroying it, so a later
    /// AttachTo can reuse it.
    /// </summary>
    public void Free()
    {
        Transform uiPanelTran = CommonUI.Instance.GetTransform();

        if (transform.parent != uiPanelTran)
            transform.SetParent(uiPanelTran);

        gameObject.SetActive(false);
    }

    #endregion
    /// <summary>
    /// Works like the two-entry path of ShowUI but takes the data directly. It also shows
    /// m_TaFliter when one side is missing and hides it when both are present.
    /// </summary>
    public void ShowView(PlayerAttrData leftData, PlayerAttrData rightData)
    {
        m_LeftData = leftData;
        m_RightData = rightData;
        if (leftData == null || rightData == null)
        {
            m_LeftClothToggle.gameObject.SetActive(false);
            m_RightClothToggle.gameObject.SetActive(false);
            m_TaFliter.SetActive(true);
            if (leftData != null)
                RefreshView(leftData);
            else if (rightData != null)
                RefreshView(rightData);
        }
        else
        {
            m_TaFliter.SetActive(false);
            m_LeftClothToggle.gameObject.SetActive(true);
            m_RightClothToggle.gameObject.SetActive(true);

            m_LeftText.text = leftData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId //默认为自己的衣服
                ? SystemTips.GetTipsContent("ClothView_MyClothText")
                : SystemTips.GetTipsContent(leftData.IsBoy() ? "ClothView_HisClothText" : "ClothView_HerClothText");

            m_RightText.text = rightData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId
                ? SystemTips.GetTipsContent("ClothView_MyClothText")
                : SystemTips.GetTipsContent(rightData.IsBoy() ? "ClothView_HisClothText" : "ClothView_HerClothText");

            m_LeftClothToggle.isOn = true;
            RefreshView(leftData);
        }

        gameObject.transform.SetAsLastSibling();
        gameObject.SetActive(true);
    }

    private void InitList(List<ItemStaticData> itemList, PlayerAttrData attrData)
    {
        HideAllItems();
        if (m_ClothList == null)
            m_ClothList = new List<ClothItem>();

        // Pool size before this call. Example: with 3 pooled items and 5 list entries, indexes 0–2
        // are reinitialized and two new items are instantiated. With 5 pooled items and 2 entries,
        // indexes 2–4 stay hidden by HideAllItems.
        int count = m_ClothList.Count;

        // The buy-all button appears only when at least one differing item exists.
        if (itemList.Count != 0)
        {
            m_BuyAllBtnGameObject.SetActive(true);
        }
        else
        {
            m_BuyAllBtnGameObject.SetActive(false);
        }

        for (int i = 0; i < itemList.Count; i++)
        {
            if (i < count)
            {
                ClothItem item = m_ClothList[i];

                item.InitItem(itemList[i], this, attrData);
                item.gameObject.SetActive(true);
            }
            else
            {
                GameObject go = Instantiate(m_ClothItemPreb);

                // SetParent keeps world position by default, so scale and local position are reset
                // afterwards to fit the grid.
                go.transform.SetParent(m_Grid.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                ClothItem item = go.GetComponent<ClothItem>();

                if (item != null)
                {
                    item.InitItem(itemList[i], this, attrData);
                    m_ClothList.Add(item);
                }
                else
                {
                    // A prefab instance without ClothItem is discarded and never pooled, so that
                    // index instantiates again on the next call.
                    Destroy(go);
                }
            }
        }

    }

    #region Button Method
    // 自己的装备
    public void OnToggleHisClothes()
    {
        // Rebuilds the grid for the left character when the left toggle fires.
        RefreshView(m_LeftData);
    }

    // 他人装备
    public void OnToggleHerClothes()
    {
        RefreshView(m_RightData);
    }

    // 一键购买全部
    public void OnBuyAllBtnClick()
    {
        // Only currently visible items count, so pooled items hidden from an earlier render are
        // skipped. Items with no matching mall good are silently ignored.
        m_HasGoodIsNotSell = false;
        for (int i = 0; i < m_ClothList.Count; i++)
        {
            ClothItem item = m_ClothList[i];
            if (item.IsViewVisible() ) //如果是跟他性别不一样的 则当前可见装备不加入购物车，提示不能购买异性的装备
            {
                if (item.IsSameSex())
                {
                    MomoGoods good = MomoMallData.Instance.GetMomoGoodByItemId(m_ClothList[i].ItemStaticData.Id);
                    if (good != null )
                    {
                        if (good.IsNoSell == false)
                        {
                            ShoppingCartData.Instance.AddCartGood(good.Id);
                        }
                        else
                        {
                            m_HasGoodIsNotSell = true;
                        }
                        
                    }
                    
                }
                else
                {
                    // One visible item of the other sex aborts the whole action. The tip names
                    // that item's sex (Sex 1 gives the male text), ClearAllCartGood is called and
                    // the cart window is not opened.
                    string sexContent = item.ItemStaticData.Sex == 1? SystemTips.GetTipsContent("All_Male") :  SystemTips.GetTipsContent("All_Female");
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("CannotBuyOtherSexCloth", sexContent), string.Empty, null, false));
                    ShoppingCartData.Instance.ClearAllCartGood();
                    return;
                }

                    
                
            }
        }
        UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);

        // The not-for-sale tip is shown only if the cart window actually opened.
        if (m_HasGoodIsNotSell == true && UIManager.uimanager.IsUIShowing(EWndID.UI_ShoppingCart))
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_CannotAddtoShoppingCart"), string.Empty, null, false));
        }
    }

    public void OnCloseBtnClick()
    {
        HideView();
    }
    #endregion

    public bool IsViewVisible()
    {
        // activeInHierarchy is also false when a parent is inactive, not only when this object is.
        return gameObject.activeInHierarchy;
    }

    public void HideView()
    {
        // Deactivating also triggers OnDisable, which releases the item atlases.
        HideAllItems();
        gameObject.SetActive(false);
    }

    // 根据玩家数据刷新界面，去跟玩家身上的装备对比，不一样的显示
    private void RefreshView(PlayerAttrData attrData)
    {
        // Each attribute key that names an EItemType is treated as an equipment slot whose integer
        // value is an item id.
        List<ItemStaticData> itemList = new List<ItemStaticData>();

        // 玩家身上的默认装备
        Dictionary<EItemType, int> defaultEquipMent = ItemBagLogic.Instance.GetAllDefaultClothEquips(attrData.Sex);

        // The keys are copied into a list so they can be indexed. Grid order follows the
        // dictionary's enumeration order.
        List<string> attrDic = new List<string>(attrData.GetAttrDic().Keys);
        int count = attrDic.Count;

        for (int i = 0; i < count; i++)
        {
            // IsDefined with a string matches enum names only, so other attribute keys are skipped
            // before Parse.
            if (System.Enum.IsDefined(typeof(EItemType), attrDic[i]))
            {
                int itemID = attrData.GetAttrOfInt(attrDic[i]);
                EItemType eItemType = (EItemType)System.Enum.Parse(typeof(EItemType), attrDic[i]);

				// 如果默认装备里面没有这种类型，或者有这种类型但是跟默认装备对比不一样时
                if (!defaultEquipMent.ContainsKey(eItemType) ||
                    (defaultEquipMent.ContainsKey(eItemType) && defaultEquipMent[eItemType] != itemID))
                {
                    ItemStaticData itemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemID);

                    if (itemStaticData != null)
                    {
                        itemList.Add(itemStaticData);
                    }
                }
            }
        }

        InitList(itemList, attrData);
    }

    /// <summary>
    /// Keeps at most one item selected. Selecting a new item clears the previous one through its
    /// IsItemSelected setter. Any deselect message clears the reference, whichever item sent it.
    /// </summary>
    public void OnClothItemSelected(ClothItem item, bool selected)
    {
        if (selected)
        {
            if (m_CurrentSelectedItem != null && m_CurrentSelectedItem != item)
            {
                m_CurrentSelectedItem.IsItemSelected = false;
            }
            m_CurrentSelectedItem = item;
        }
        else
        {
            m_CurrentSelectedItem = null;
        }
    }

    private void HideAllItems()
    {
        if (m_ClothList != null)
            for (int i = 0; i < m_ClothList.Count; i++)
                m_ClothList[i].gameObject.SetActive(false);
    }

    private void DestroyAllItems()
    {
        if (m_ClothList != null)
        {
            // Destroys the item objects from the end of the list, then empties the pool.
            for (int i = m_ClothList.Count - 1; i >= 0; i--)
            {
                Destroy(m_ClothList[i].gameObject);
            }
            m_ClothList.Clear();
        }
    }

    void Awake()
    {
        // Caches the transforms used by AttachTo. DontDestroyOnLoad keeps the view across scene
        // loads, and it starts hidden. OnDisable runs here while m_ClothList is still null, so it
        // does nothing.
        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();

        DontDestroyOnLoad(this);
        gameObject.SetActive(false);
    }

    // 释放图片的资源
    private void OnDisable()
    {
        if (m_ClothList != null)
        {
            for (int i = 0; i < m_ClothList.Count; i++)
            {
                ClothItem item = m_ClothList[i];

                if (item != null)
                {
                    item.ReleaseAtlas();
                }
            }
        }
    }
}
