/*
 * Runs a shop cart window with two tabs: cart goods and record (notebook) goods, both read from
 * ShoppingCartData and shown through reusable row components. Paying is a chain of checks, OnPay
 * then AfterJudgeCloth then JudgeMoney then BuyReq, where each check can stop for a confirmation
 * box before passing the selected goods on. BuyReq sends the purchase, and
 * OnHandleMallBuyMerchandiseRSP later removes the bought goods, refreshes the rows and closes the
 * window. ShoppingCartData is shared with the rest of the game, so changes to it are announced
 * through U2U events. Currency icons arrive asynchronously from one atlas and are applied in
 * Update once it is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using ProtoBuf;

public class ShoppingCartControl : UIWindow
{
    [SerializeField]
    ToggleGroup m_ToggleGroupContent;
    [SerializeField]
    Toggle m_ToggleCart;
    [SerializeField]
    GameObject m_PreCartItem;
    [SerializeField]
    GameObject m_StoreCartItemGroup;
    [SerializeField]
    RectTransform m_CartItemParent;
    /// <summary>
    /// Rows are reused by position and never removed, so this list can be longer than the current
    /// goods; the extra rows are only hidden.
    /// </summary>
    List<CartItem> m_CartItemList = new List<CartItem>();
    
    [SerializeField]
    GameObject m_PreRecordItem;
    [SerializeField]
    GameObject m_RecordItemGroup;
    [SerializeField]
    RectTransform m_RecordItemParent;
    /// <summary>
    /// Holds hidden record rows waiting for reuse; m_RecordItemList holds the rows currently
    /// showing data.
    /// </summary>
    List<RecordItem> m_RecordItemPool = new List<RecordItem>();
    List<RecordItem> m_RecordItemList = new List<RecordItem>();

    [SerializeField]
    Text m_TxtDaiJinQuanNum;
    [SerializeField]
    Text m_TxtMBNum;
    [SerializeField]
    Text m_TxtVIPMBNum;

    [SerializeField]
    Text m_TxtMbMallPrice;
    [SerializeField]
    Text m_TxtBMbMallPrice;
    [SerializeField]
    Text m_TxtNormalPrice;
    [SerializeField]
    Text m_TxtVIPPrice;

    [SerializeField]
    Text m_TxtMbFinalPrice;
    [SerializeField]
    Text m_TxtBMbFinalPrice;

    [SerializeField]
    GameObject m_PreWishPanel;
    WishPanelControl m_WishPanelControl;//愿望界面控件

    /// <summary>
    /// Created once in OnDoEnable and parented to this window, then reused on later enables.
    /// </summary>
    CaptureScreenShotElem m_CaptureScreenShotToShareElem;
    [SerializeField]
    GameObject m_ScreenShotPrefab;

    [SerializeField]
    RectTransform m_VipDiscount;
    [SerializeField]
    RectTransform m_PayBtn;

    AtlasLoader m_AtlasLoader;
    [SerializeField]
    Image m_MbMallImg;
    [SerializeField]
    Image m_MbFinalImg;
    [SerializeField]
    Image m_VipImg;
    [SerializeField]
    Image m_VipDiscountImg;
    /// <summary>
    /// Reset to false in ReadyToShow so Update applies the icon sprites again after each show.
    /// </summary>
    bool m_IconSet;

    protected override void AlreadyHide()
    {
        // Frees the shared guide overlay only if it is attached to this window.
        HideGuide();
        if (ShoppingCartData.Instance.CartCloseCallBack != null)
        {
            // Dropping the callback on hide means a purchase response that arrives later cannot
            // run it.
            ShoppingCartData.Instance.CartCloseCallBack = null;
        }
    }

    EShoppingCartType m_CurCartType;
    protected override void ReadyToShow(object uiData)
    {
        // Hides both tab groups and the four currency icons; the icons stay hidden until Update
        // has sprites for them.
        m_StoreCartItemGroup.SetActive(false);
        m_RecordItemGroup.SetActive(false);
        m_MbMallImg.gameObject.SetActive(false);
        m_MbFinalImg.gameObject.SetActive(false);
        m_VipImg.gameObject.SetActive(false);
        m_VipDiscountImg.gameObject.SetActive(false);

        if (uiData != null)
        {
            // A null uiData keeps the cart type from the previous show, which OnCloseShoppingCart
            // later reads.
            m_CurCartType = (EShoppingCartType)uiData;
        }

        //创建愿望单创建界面
        if (m_WishPanelControl == null)
        {
            // The wish panel is built once and then shared with every cart and record row through
            // InitTemplate.
            m_WishPanelControl = Instantiate(m_PreWishPanel).GetComponent<WishPanelControl>();
            m_WishPanelControl.gameObject.SetActive(false);
            RectTransform wishRect = m_WishPanelControl.GetComponent<RectTransform>();
            wishRect.SetParent(this.transform);
            wishRect.anchoredPosition3D = Vector3.zero;
            wishRect.localScale = Vector3.one;
            wishRect.sizeDelta = Vector2.zero;
        }
        if (WishLogic.wishLogic.HasInitOwnWishData == false)
        {
            // The wait is keyed to the wish response ID, so input is blocked until the owned wish
            // data arrives.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_WISH_RSP);
            WishLogic.wishLogic.RequestOwnWishData(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        }

        // Selecting the cart tab shows the cart goods. Setting isOn to true fires the toggle's
        // value-changed event only when the value actually changes.
        m_ToggleCart.isOn = true;
        RefreshOwnMoney();

        if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickShoppingCartBtn)
        {
            // Moves the tutorial forward when the cart was opened from the mall guide step.
            GuideData.Instance.Trigger(EGuideStep.ShoppingCart_ShowDuration);
        }

        // An existing loader is kept only if it already holds the "item_1" atlas; any other atlas
        // is released before the new one is loaded.
        if (m_AtlasLoader != null && m_AtlasLoader.AtlasName != "item_1")
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        if (m_AtlasLoader == null)
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas("item_1");
        }

        m_IconSet = false;
    }

    protected override void OnDoEnable()
    {
        // All three guide steps share ShowGuide, which decides what to highlight from the current
        // step.
        GuideData.Instance.RegisterResponse(EGuideStep.ShoppingCart_ShowDuration, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.ShoppingCart_ShowVipDiscount, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.ShoppingCart_ClickPayBtn, ShowGuide);

        // These listeners are removed in OnDoDisable with the same names and handlers, so every
        // add here needs a matching remove there.
        EventManager.AddL2UEventListener<PlayerBuyMerchandiseRsp>("L2U_PlayerBuyMerchandiseRsp", OnHandleMallBuyMerchandiseRSP);
        EventManager.AddL2UEventListener<PlayerAddWishRsp>("L2U_PlayerAddWishRsp", OnHandleAddWishRsp);
        EventManager.AddL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);

        //截图组件用于分享
        if (m_CaptureScreenShotToShareElem == null)
        {
            m_CaptureScreenShotToShareElem = GameObject.Instantiate(m_ScreenShotPrefab).GetComponent<CaptureScreenShotElem>();
            RectTransform shotRect = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            shotRect.transform.SetParent(this.transform);
            shotRect.localScale = Vector3.one;
            shotRect.anchoredPosition3D = Vector3.zero;
            shotRect.offsetMin = Vector2.zero;
            shotRect.offsetMax = Vector2.zero;
        }
        // The share element is created even when the share feature is off; it is only deactivated.
        m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.Mall);
    }

    protected override void OnDoDisable()
    {
        // Removes exactly the three listeners added in OnDoEnable.
        EventManager.RemoveL2UEventListener<PlayerBuyMerchandiseRsp>("L2U_PlayerBuyMerchandiseRsp", OnHandleMallBuyMerchandiseRSP);
        EventManager.RemoveL2UEventListener<PlayerAddWishRsp>("L2U_PlayerAddWishRsp", OnHandleAddWishRsp);
        EventManager.RemoveL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);

        // Each row releases its own atlas. Hidden rows still in the lists are included, because
        // both lists keep their rows after they are hidden.
        if (m_RecordItemList != null)
        {
            for (int i = 0; i < m_RecordItemList.Count; i++)
            {
                RecordItem temp = m_RecordItemList[i];
                if (temp != null)
                {
                    temp.ReleaseAtlas();
                }
            }
        }

        if (m_CartItemList != null)
        {
            for (int i = 0; i < m_CartItemList.Count; i++)
            {
                CartItem temp = m_CartItemList[i];
                if (temp != null)
                {
                    temp.ReleaseAtlas();
                }
            }
        }

        // Clearing the field makes ReadyToShow load the atlas again on the next show.
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }

    void Update()
    {
        // Checks every frame until the atlas is ready and the currency sprite is found, then
        // applies the sprites once and stops through m_IconSet.
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite mbSprite = m_AtlasLoader.GetSprite("CurrencyM");
            if (mbSprite != null)
            {
                m_MbFinalImg.sprite = mbSprite;
                m_MbMallImg.sprite = mbSprite;
                // The VIP sprite is not null-checked; only the currency sprite decides when the
                // icons are shown.
                m_VipImg.sprite = m_AtlasLoader.GetSprite("vipquan");
                m_VipDiscountImg.sprite = m_AtlasLoader.GetSprite("vipquan");

                m_MbMallImg.gameObject.SetActive(true);
                m_MbFinalImg.gameObject.SetActive(true);
                m_VipImg.gameObject.SetActive(true);
                m_VipDiscountImg.gameObject.SetActive(true);
                m_IconSet = true;
            }
        }
    }

    /// <summary>
    /// 处理愿望列表添加影响
    /// </summary>
    private void OnHandleAddWishRsp(PlayerAddWishRsp rsp)
    {
        // On success, the wished item is removed from the cart list if it is there, and otherwise
        // from the record list, never both; only the affected tab is refreshed.
        if (rsp.errorCode == Error.ErrorID.Success)
        {
            int itemId = rsp.item.itemId;
            //从商城列表中移除
            CartGood item = ShoppingCartData.Instance.GetCartGoodByItemId(itemId);
            if (item != null)
            {
                ShoppingCartData.Instance.RemoveCartGoodByGoodId(item.GoodId);
                RefreshCartItems();
            }
            else
            {//愿望单中
                item = ShoppingCartData.Instance.GetRecordGoodByItmeId(itemId);
                if (item != null)
                {
                    ShoppingCartData.Instance.RemoveRecordByGoodId(item.GoodId);
                    RefreshRecordItems();
                }
            };
        }
    }

    /// <summary>
    /// 商城购物成功
    /// </summary>
    /// <param name="rsp"></param>
    void OnHandleMallBuyMerchandiseRSP(PlayerBuyMerchandiseRsp rsp)
    {
        if (rsp.error != ErrorCodeEnum.Success)
        {
            // The error is matched by its enum name. Only a shortage of this currency opens a box,
            // whose confirm path goes to recharge; other errors show nothing here.
            if (rsp.error.ToString() == "NotEnoughCurrencyM")
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error.ToString()), string.Empty, null, false), OpenRechargeUI, null, false);
            }
        }
        else
        {
            //删除购物车数据
            var buyInfo = rsp.req.items;
            for (int i = 0; i < buyInfo.Count; i++)
            {
                ShoppingCartData.Instance.RemoveCartGoodByGoodId(buyInfo[i].id);
                // Each removed good ID is also broadcast so other views can drop it; the event may
                // have no listener.
                EventManager.BroadcastU2UEvent<int>("U2U_DeleteGoods", buyInfo[i].id, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            RefreshCartItems();
            Messenger.Broadcast("U2U_RefreshCartTips", MessengerMode.DONT_REQUIRE_LISTENER);
            // The close callback runs at most once per purchase, because it is cleared right after
            // it is called.
            if (ShoppingCartData.Instance.CartCloseCallBack != null)
            {
                ShoppingCartData.Instance.CartCloseCallBack();
                ShoppingCartData.Instance.CartCloseCallBack = null;
            }
            // Closing the success box closes the cart through CloseShoppingCart.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_BuySuccess"), string.Empty, null, false), CloseShoppingCart, false);
        }
    }

    void CloseShoppingCart()
    {
        OnCloseShoppingCart();
    }

    void OpenRechargeUI()
    {
        // Closes the cart first, so a QuickCart is cleared before the recharge window opens.
        CloseShoppingCart();
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    public void RefreshOwnMoney()
    {
        m_TxtMBNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_TxtDaiJinQuanNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
        m_TxtVIPMBNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.VipDiscountLimit.ToString();
    }

    #region 购物车

    public void OnToggleCart(bool isOn)
    {
        m_StoreCartItemGroup.SetActive(isOn);
        if (isOn)
        {
            RefreshCartItems();
        }
    }

    /// <summary>
    /// Moves the row to the end of the list, which changes which CartGood it receives on the next
    /// index-based refresh.
    /// </summary>
    public void SetAsLastItem(CartItem item)
    {
        m_CartItemList.Remove(item);
        m_CartItemList.Add(item);
    }

    public void RefreshCartItems()
    {
        List<CartGood> allList = ShoppingCartData.Instance.GetCartGoodList();

        // Equipped goods sort before unequipped ones. Within each group, later JoinTime comes
        // first: if good1 joined 5 s after good2 the result is -1, and 5 s before gives 1. Because
        // the positive check comes first, only gaps in (-0.1 s, 0] count as equal: 0.05 s later
        // gives -1, while 0.05 s earlier gives 0.
        allList.Sort((good1, good2) =>
        {
            int value = 0;

            if ((good1.IsEquiped && good2.IsEquiped) || (!good1.IsEquiped && !good2.IsEquiped))
            {
                System.TimeSpan sub = good1.JoinTime - good2.JoinTime;
                if (sub.TotalSeconds > 0)
                {
                    value = -1;
                }
                else if (System.Math.Abs((good1.JoinTime - good2.JoinTime).TotalSeconds) < 0.1f)
                {
                    value = 0;
                }
                else
                {
                    value = 1;
                }
            }
            else if (good1.IsEquiped)
            {
                value = -1;
            }
            else
            {
                value = 1;
            }
            return value;
        });


        // Row i always shows sorted good i. Existing rows are refilled in place, and new rows are
        // created only when there are more goods than rows.
        for (int i = 0; i < allList.Count; i++)
        {
            if (i < m_CartItemList.Count)
            {
                m_CartItemList[i].RefreshData(allList[i]);
            }
            else
            {
                GameObject goItem = Instantiate(m_PreCartItem);
                CartItem item = goItem.GetComponent<CartItem>();
                item.InitTemplate(m_CartItemParent, this, m_WishPanelControl);
                m_CartItemList.Add(item);
                item.RefreshData(allList[i]);
            }
        }

        // Surplus rows are hidden rather than destroyed, so a later refresh can reuse them.
        if (allList.Count < m_CartItemList.Count)
        {
            for (int i = allList.Count; i < m_CartItemList.Count; i++)
            {
                m_CartItemList[i].HideSelf();
            }
        }

        // Totals are recomputed after every refresh so that selection and removal changes show up
        // in the price texts.
        CalcGoodsTotalPrice();
    }

    public void CalcGoodsTotalPrice()
    {
        // CalcTotalPrice must return at least five values. Index 3 goes to m_TxtBMbFinalPrice,
        // which JudgeMoney later parses back as the amount to check against Coupon.
        int[] prices = ShoppingCartData.Instance.CalcTotalPrice();
        m_TxtBMbMallPrice.text = prices[0].ToString();
        m_TxtMbMallPrice.text = prices[1].ToString();
        m_TxtVIPPrice.text = prices[2].ToString();
        
        m_TxtBMbFinalPrice.text = prices[3].ToString();
        m_TxtMbFinalPrice.text = prices[4].ToString();
    }

    public void OnChangeAllSelect()
    {
        List<CartGood> allList = ShoppingCartData.Instance.GetCartGoodList();
        // Works as a toggle: if everything is already selected, everything is deselected;
        // otherwise everything is selected, including a partial selection. An empty list follows
        // whatever IsAllSelected returns.
        if (ShoppingCartData.Instance.IsAllSelected())
        {
            for (int i = 0; i < allList.Count; i++)
            {
                allList[i].IsSelected = false;
            }
        }
        else
        {
            for (int i = 0; i < allList.Count; i++)
            {
                allList[i].IsSelected = true;
            }
        }

        RefreshCartItems();
    }
    #endregion

    #region 记事本
    public void OnToggleNotes(bool isOn)
    {
        m_RecordItemGroup.SetActive(isOn);
        if (isOn)
        {
            RefreshRecordItems();
        }
    }

    public void RefreshRecordItems()
    {
        // Every visible record row is sent back to the pool, moved to the end of the sibling order
        // and hidden, before the rows are refilled.
        while (m_RecordItemList.Count > 0)
        {
            RecordItem item = m_RecordItemList[0];
            m_RecordItemList.RemoveAt(0);
            if (item != null)
            {
                item.transform.SetAsLastSibling();
                m_RecordItemPool.Add(item);
                item.HideSelf();
            }
        }

        List<CartGood> allList = ShoppingCartData.Instance.GetRecordGoodList();
        for (int i = 0; i < allList.Count; i++)
        {
            RecordItem item = null ;
            // Pooled rows are reused from the front, and new rows are created only when the pool
            // is empty, so the number of record rows grows to the largest list shown so far.
            if (m_RecordItemPool.Count > 0)
            {
                item = m_RecordItemPool[0];
                m_RecordItemPool.RemoveAt(0);
            }
            else
            {
                GameObject goItem = Instantiate(m_PreRecordItem);
                item = goItem.GetComponent<RecordItem>();
                item.InitTemplate(m_RecordItemParent, this, m_WishPanelControl);
            }
            item.RefreshData(allList[i]);
            m_RecordItemList.Add(item);
        }
    }
    #endregion

    /// <summary>
    /// 关闭购物车界面
    /// </summary>
    public void OnCloseShoppingCart()
    {
        // Only a QuickCart empties the stored cart goods on close; other cart types keep them for
        // the next open.
        if (m_CurCartType == EShoppingCartType.QuickCart)
        {
            ShoppingCartData.Instance.ClearAllCartGood();
        }
        // Turning all toggles off hides both tab groups through their toggle handlers before the
        // window is hidden.
        m_ToggleGroupContent.SetAllTogglesOff();
        UIManager.HideUI(WndID);
        EventManager.BroadcastU2UEvent("U2U_RefreshCartTips", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public void OnPay()
    {
        HideGuide();

        // Set to 1 when at least one row holds a good that is not selected; it decides which
        // empty-selection message is shown.
        int noSelectedControl2 = 0;

        if (m_CartItemList == null || m_CartItemList.Count == 0)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_CartIsEmpty"), string.Empty, null,false), SystemTips.GetTipsContent("All_OkYes"), () => { OnCloseShoppingCart(); },  false);
        }
        else
        {
            // Check
            bool isCartEmpty = true;
            List<int> errorCloth = new List<int>();

            List<CartGood> selectedList = new List<CartGood>();

            // Walks every row, including hidden ones, and gathers the selected goods. Row indexes
            // of selected goods that the bag already holds as equipment with m_nLeftLiveTime of -1
            // go into errorCloth.
            for (int i = 0; i < m_CartItemList.Count; i++)
            {
                CartGood item = m_CartItemList[i].GetCartGoodInfo();
                if (item != null && item.IsSelected)
                {
                    isCartEmpty = false;

                    selectedList.Add(item);

                    BasicItem temp = ItemBagLogic.Instance.GetItem(item.itemStaticData.Id);
                    if (temp != null && ItemTypeFilter.IsEquip((StaticData.EItemType)temp.ItemInfo.Type) && temp.m_nLeftLiveTime == -1)
                    {
                        errorCloth.Add(i);
                    }
                }
                else if (item != null && item.IsSelected == false)
                {
					noSelectedControl2 = 1;
                }
            }

            // Nothing is selected. If some good is unselected, a bubble tip asks for a selection
            // and returns; otherwise the cart counts as empty and the OK box closes the window.
            if (isCartEmpty)
            {
                if (selectedList.Count == 0 || selectedList == null)
                {
                    if (noSelectedControl2 == 1)
                    {
                        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_SelectIsEmpty"));
						return;
                    }
                }
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_CartIsEmpty"), string.Empty, null, false), SystemTips.GetTipsContent("All_OkYes"), () => { OnCloseShoppingCart(); }, false);

            }
            else if (errorCloth.Count > 0)
            {
                // Shows a yes/no box. One callback continues to AfterJudgeCloth with selectedList,
                // and the other highlights the already-owned rows through ShowErrorItems with
                // errorCloth.
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_WhetherContinueBuyOwnedCloth"), string.Empty, null,false), AfterJudgeCloth, selectedList, ShowErrorItems, errorCloth, false);
            }
            else
            {
                AfterJudgeCloth(null);
            }
        }
    }

    /// <summary>
    /// Ignores data and rebuilds the selection from the rows, so it works both when called directly
    /// with null and when called from the confirmation box.
    /// </summary>
    private void AfterJudgeCloth(object data)
    {
        List<int> errorControl = new List<int>();
        List<CartGood> selectedList = new List<CartGood>();
        for (int i = 0; i < m_CartItemList.Count; i++)
        {
            CartGood item = m_CartItemList[i].GetCartGoodInfo();
            if (item != null && item.IsSelected)
            {
                selectedList.Add(item);

                if (item.itemStaticData.VIPLevelReq > 0)
                {
                    // Fails when the player is not VIP or has a lower VIP level. The continue
                    // skips the remaining checks so the row index is added only once.
                    if ((GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip == false) || ((GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip) && (GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel < item.itemStaticData.VIPLevelReq)))
                    {//没有Vip或者Vip不符合要求则添加到错误表中
                        errorControl.Add(i);
                        continue;
                    }
                }

                // Only the first failing condition adds an index: popularity, then level, then the
                // couple rule. A value of 1 requires couple data to exist, and 2 requires it to be
                // absent.
                if (item.itemStaticData.PopularReq > GamePlayer.MainPlayer.PlayerAttr.AttrData.Popularity)
                {
                    errorControl.Add(i);
                }
                else if (item.itemStaticData.LevelReq > GamePlayer.MainPlayer.PlayerAttr.AttrData.Level)
                {
                    errorControl.Add(i);
                }
                else if (item.itemStaticData.IsCoupleItem == 1)
                {
                    if ((CoupleLogic.Instance.MyCoupleData != null) && (CoupleLogic.Instance.MyCoupleData.GetCoupleData() != null))
                    {

                    }
                    else
                    {
                        errorControl.Add(i);
                    }
                }
                else if (item.itemStaticData.IsCoupleItem == 2)
                {
                    if ((CoupleLogic.Instance.MyCoupleData != null) && (CoupleLogic.Instance.MyCoupleData.GetCoupleData() != null))
                    {
                        errorControl.Add(i);
                    }
                }
            }
        }

        if (errorControl.Count > 0)
        {
            // Goods that fail a condition are not removed. Confirming still sends the full
            // selection to JudgeMoney, and the other choice highlights the failing rows.
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_BuyTheGoodWithCondition"), string.Empty, null,false), JudgeMoney, selectedList, ShowErrorItems, errorControl, false);
        }
        else
        {
            JudgeMoney(selectedList);
        }
    }

    void ShowErrorItems(object data)
    {
        // Scrolls so that the first flagged row is near the top. With 10 rows, top 5, spacing 10
        // and height 100: firstIndex 2 leaves 8 rows, giving y = 5 + 2*110 = 225; firstIndex 8
        // leaves 2 rows (4 or fewer), giving y = 5 + (10-4)*110 = 665, which shows the last page.
        const int EveryPageShowNum = 4;
        List<int> indexs = data as List<int>;
        if (indexs != null && indexs.Count > 0)
        {
            for (int i = 0; i < indexs.Count; i++)
            {
                // The indexes are positions in m_CartItemList recorded by OnPay or
                // AfterJudgeCloth, so the row list must not change between the check and this
                // call.
                CartItem temp = m_CartItemList[indexs[i]];
                temp.SetHightLight(true);
            }

            int firstIndex = indexs[0];
            // With four rows or fewer everything fits, so the rows are highlighted but the scroll
            // position is left as it is.
            if (m_CartItemList.Count > EveryPageShowNum)
            {
                VerticalLayoutGroup verticle = m_CartItemParent.GetComponent<VerticalLayoutGroup>();
                float top = verticle.padding.top;
                float pre = verticle.spacing;
                float itemHeight = m_CartItemList[0].GetComponent<LayoutElement>().preferredHeight;
                Vector2 pos = m_CartItemParent.anchoredPosition;
                float remainingRows = (m_CartItemList.Count - firstIndex);
                if (remainingRows <= EveryPageShowNum)
                {
                    pos.y = top + (m_CartItemList.Count - EveryPageShowNum) * (pre + itemHeight);
                }
                else
                {
                    pos.y = top + firstIndex * (pre + itemHeight);
                }
                
                m_CartItemParent.anchoredPosition = pos;
            }
        }
    }

    void JudgeMoney(object data)
    {
        int finalPrice = 0;
        // The amount is parsed back from the final-price text. If parsing fails, nothing is sent
        // and no message appears.
        if (int.TryParse(m_TxtBMbFinalPrice.text, out finalPrice))
        {
            
            int owenMbMallNum = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon;

            if (owenMbMallNum >= finalPrice)
            {
                BuyReq(data);
            }
            else
            {
                // Insufficient Coupon only asks for confirmation; confirming still sends the same
                // goods to BuyReq.
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"), string.Empty, null,false), BuyReq, data, null, null, false);
            }
        }
    }

    void BuyReq(object data)
    {
        List<CartGood> buyList = data as List<CartGood>;
        if (buyList != null && buyList.Count > 0)
        {
            PlayerBuyMerchandiseReq buyReq = new PlayerBuyMerchandiseReq();
            List<BuyGoodsItem> goodsItems = new List<BuyGoodsItem>();
            for (int i = 0; i < buyList.Count; i++)
            {
                BuyGoodsItem temp = new BuyGoodsItem();
                temp.id = buyList[i].GoodId;
                temp.count = buyList[i].Count;
                // A good with a positive Count is sent with index 0; otherwise its Index is
                // shifted by one, so Count 0 with Index 2 sends index 3.
                if (temp.count > 0)
                {
                    temp.index = 0;
                }
                else
                {
                    temp.index = buyList[i].Index + 1;
                }
                goodsItems.Add(temp);
            }
            buyReq.items = goodsItems;
            ClientNet.SendMessage(buyReq);
            // Input is blocked until the buy response arrives; that response is handled by
            // OnHandleMallBuyMerchandiseRSP.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_MALL_PLAYER_BUY_MERCHANDISE_RSP);
        }
        else
        {
            // A null or empty list closes the window instead of sending a request.
            OnCloseShoppingCart();
        }
    }

    private void ShowGuide()
    {
        // Coroutines cannot start on an inactive object, so guide steps fired while the window is
        // hidden are skipped.
        if (isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    private void HideGuide()
    {
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf && CommonUI.Instance.CommonGuide.transform.parent == transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    private IEnumerator DrawGuide()
    {
        // Waits one frame so the target rects are read after the current callback has finished.
        yield return null;
        if (GuideData.Instance.CurrentStep == EGuideStep.ShoppingCart_ShowDuration)
        {
            // The duration step points at the first buy-type toggle of the first cart row, so it
            // assumes at least one cart row exists.
            RectTransform trans = m_CartItemList[0].BuyTypeToggles[0].gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(trans.position, trans.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.ShoppingCart_ShowVipDiscount)
        {
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_VipDiscount.position, m_VipDiscount.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.ShoppingCart_ClickPayBtn)
        {
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_PayBtn.position, m_PayBtn.rect) }, true);
        }
    }
}
