/*
 * Runs the item bag window: it lists the player's items by category and sub-category, lets the
 * player try clothes on a preview model, and saves outfits to the server. The preview model is
 * rendered into a RawImage. Opening works in two steps. PrepareToShow resets per-open state, then
 * ReadyToShow builds the preview player and presses the clothes tab. Setting FilterType rebuilds
 * the right-hand toggles and sets DetailFilterType, which filters, sorts and shows the item list.
 * Try-ons change only the preview player's RoleFitting until OnSaveBtnClick sends the changed
 * equipment. The save-button particle effect plays while unsaved changes exist. Server replies
 * come back as L2U events, which are registered in OnDoEnable and removed in OnDoDisable.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using Protocols.Error;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class ItemBagControl : UIWindow
{
    [SerializeField]
    ItemBagItemGroup m_ItemGroup;
    [SerializeField]
    CollocationPanel m_CollocationPanel;
    [SerializeField]
    ItemBagRightToggles m_RightToggles;
    [SerializeField]
    ItemBagTopButtons m_TopButtons;
    [SerializeField]
    ItemBagJewelryGroup m_JewelryGroup;
    [SerializeField]
    private Button m_SaveBtn;
    [SerializeField]
    private GameObject m_SaveBtnEff;
    [SerializeField]
    private GameObject m_RenameColObj;
    [SerializeField]
    private GameObject m_ColErrorViewObj;
    [SerializeField]
    private GameObject m_UseItemViewPreb;
    [SerializeField]
    private ShowOffTipBox m_ShowOffTipBox;
    [SerializeField]
    Text m_MCoinText;
    [SerializeField]
    Text m_CouponText;
    [SerializeField]
    Text m_GCoinText;
    [SerializeField]
    private Transform m_TopLeftShowModel;
    [SerializeField]
    private Transform m_BottomRightShowModel;
    [SerializeField]
    FittingZoom m_FittingZoom;
    [SerializeField]
    RawImage m_ModelView;

    [SerializeField]
    GameObject m_ScreenShotPrefab;

    /// <summary>
    /// Share screenshot element, instantiated once in OnDoEnable and reused on every later enable.
    /// </summary>
    CaptureScreenShotElem m_CaptureScreenShotToShareElem = null;

    /// <summary>
    /// Preview player built from the main player's attributes in CreateRole. All try-on,
    /// equip-status and save logic reads its RoleFitting. AlreadyHide hands it to
    /// GamePlayer.DestoryPlayer.
    /// </summary>
    GamePlayer m_Player;
    /// <summary>
    /// Rename dialog, instantiated on first use by OnRenameCollocationClick and reused afterwards.
    /// </summary>
    RenameCollocation m_RenameCollocation;
    /// <summary>
    /// Error dialog for expired collocation pieces, instantiated on first use by ShowColErrorView.
    /// AlreadyHide releases its atlas only if it exists.
    /// </summary>
    CollocationErrorView m_ColErrorView;

    /// <summary>
    /// Item use dialog, instantiated on first use by ShowUseItemView.
    /// </summary>
    UseItemControl m_UseItemView;

    /// <summary>
    /// Gives each item type a rank. It orders the equipped bucket and breaks ties between equal
    /// names in DefaultSort.
    /// </summary>
    readonly ItemSortOrder m_ItemSortOrder = new ItemSortOrder();
    /// <summary>
    /// Ids of new items, captured on each open. Clicking an item removes its id and refreshes the
    /// badge views, and IsNewestItem answers from this list.
    /// </summary>
    readonly List<int> m_NewestItemList = new List<int>();

    /// <summary>
    /// Set when a save request includes a Top piece. OnCloseBtnClick reads it for the behaviour
    /// report.
    /// </summary>
    bool m_TryCoat = false;

    /// <summary>
    /// Setting the category first rebuilds the right toggles with All highlighted. It then resets
    /// DetailFilterType to All, and that setter refreshes the item list, so one assignment redraws
    /// both views.
    /// </summary>
    public EBagFilterType FilterType
    {
        get
        {
            return m_FilterType;
        }

        private set
        {
            m_FilterType = value;
            ShowRightToggles(m_FilterType, (int)EItemBagRightToggleType.All);
            DetailFilterType = EItemBagRightToggleType.All;
        }
    }

    EBagFilterType m_FilterType;

    /// <summary>
    /// Setting it refilters the bag by both FilterType and this value, sorts the result and shows
    /// it. The item group is shown and the collocation panel hidden, so assigning it always leaves
    /// the collocation view.
    /// </summary>
    private EItemBagRightToggleType DetailFilterType
    {
        get
        {
            return m_DetailFilterType;
        }

        set
        {
            m_DetailFilterType = value;
            ShowItemGroup(ItemListSorted(ItemBagLogic.Instance.FilterItem(FilterType, m_DetailFilterType)));
        }
    }
    EItemBagRightToggleType m_DetailFilterType;

    /// <summary>
    /// Runs before the window becomes visible and resets per-open state.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        base.PrepareToShow(uiData);

        // The shared item detail view is moved under this window; AlreadyHide frees it again.
        CommonUI.Instance.ItemDetailView.AttachTo(this.transform);

        // Kept hidden until CreateRole has a camera texture to assign, so no empty image shows
        // meanwhile.
        m_ModelView.gameObject.SetActive(false);

        m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();

        // Cleared before refilling so reopening the window does not duplicate ids.
        m_NewestItemList.Clear();
        m_NewestItemList.AddRange(ItemBagLogic.Instance.GetAllNewestItems());
        m_GCoinText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG.ToString();
        m_MCoinText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_CouponText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
    }

    /// <summary>
    /// Runs as the window appears; starts the preview model and the default tab.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        base.ReadyToShow(uiData);

        // StartCoroutine runs CreateRole synchronously up to its first yield, so m_Player is
        // already created here. That matters because pressing the clothes tab below sorts items,
        // and sorting queries m_Player.RoleFitting.
        StartCoroutine(CreateRole());

        m_TopButtons.RefreshView(this);
        // Presses the clothes button on the top bar, which picks the default category.
        m_TopButtons.OnClothesBtnClick();

        m_JewelryGroup.OnJewelryItemClickAction = OnClickJewelryBtn;
        GuideData.Instance.Trigger(EGuideStep.ChangeCloth_SelectClothType);
        EventManager.BroadcastU2UEvent("U2U_UIWindowChanged", WndID, true);
    }

    /// <summary>
    /// Tears down what the open created: detail view, preview player, texture, atlases and any
    /// guide this window owns.
    /// </summary>
    protected override void AlreadyHide()
    {
        base.AlreadyHide();

        CommonUI.Instance.ItemDetailView.Free();

        GamePlayer.DestoryPlayer(m_Player);
        m_ModelView.texture = null;

        // Clears the same mall goods flag that OnMallBtnClick clears.
        MomoMallData.Instance.IsInitGoods = false;

        if (m_ColErrorView != null)
        {
            m_ColErrorView.ReleaseItemAtlas();
        }

        m_ItemGroup.ReleaseAtlas();
        m_JewelryGroup.ReleaseJewelryAtlas();

        HideGuide();
        EventManager.BroadcastU2UEvent("U2U_UIWindowChanged", WndID, false);
    }

    /// <summary>
    /// Each listener added here has a matching removal in OnDoDisable with the same event name and
    /// generic signature. A new listener must be added to both places, or it stays registered after
    /// the window is disabled.
    /// </summary>
    protected override void OnDoEnable()
    {
        GuideData.Instance.RegisterResponse(EGuideStep.ChangeCloth_SelectClothType, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.ChangeCloth_ClickItemElem, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.ChangeCloth_SaveCloth, ShowGuide);
        EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnHandleUpdateItem);
        EventManager.AddL2UEventListener("L2U_ItemBag_GetClothesGroupRsp", OnHandleGetAllClothGroupRsp);
        EventManager.AddL2UEventListener<int, string>("L2U_ItemBag_SaveClothesGroupRsp", OnHandleSaveClothGroupRsp);
        EventManager.AddL2UEventListener("L2U_ItemBag_ItemUseRsp", OnHandleUseItem);
        EventManager.AddL2UEventListener<Dictionary<int, ErrorID>, Dictionary<int, int>>("L2U_ItemBag_EquipMultiRsp", OnHandleEquipedItem);
        EventManager.AddL2UEventListener<int, string>("L2U_ItemBag_ChangeClothesGroupNameRsp", OnHandleChangeClothesGroupNameRsp);
        EventManager.AddL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", OnHandleChangeAttr);
        EventManager.AddL2UEventListener<TradEquipUseStyleReq>("L2U_ItemBag_TradEquipUseStyleRsp", OnHandleTradEquipUseStyleRsp);

        // Created only once. Zero offsets and anchored position stretch it to fill this window's
        // RectTransform.
        if(m_CaptureScreenShotToShareElem == null)
        {
            m_CaptureScreenShotToShareElem = Instantiate(m_ScreenShotPrefab).GetComponent<CaptureScreenShotElem>();
            RectTransform captrueRectTrans = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            captrueRectTrans.transform.SetParent(transform);
            captrueRectTrans.localScale = Vector3.one;
            captrueRectTrans.anchoredPosition3D = Vector3.zero;
            captrueRectTrans.offsetMin = Vector2.zero;
            captrueRectTrans.offsetMax = Vector2.zero;
        }

        // Visible only when the share system is switched on, rechecked on every enable.
        m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.Bag);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnHandleUpdateItem);
        EventManager.RemoveL2UEventListener("L2U_ItemBag_GetClothesGroupRsp", OnHandleGetAllClothGroupRsp);
        EventManager.RemoveL2UEventListener<int, string>("L2U_ItemBag_SaveClothesGroupRsp", OnHandleSaveClothGroupRsp);
        EventManager.RemoveL2UEventListener("L2U_ItemBag_ItemUseRsp", OnHandleUseItem);
        EventManager.RemoveL2UEventListener<Dictionary<int, ErrorID>, Dictionary<int, int>>("L2U_ItemBag_EquipMultiRsp", OnHandleEquipedItem);
        EventManager.RemoveL2UEventListener<int, string>("L2U_ItemBag_ChangeClothesGroupNameRsp", OnHandleChangeClothesGroupNameRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", OnHandleChangeAttr);
        EventManager.RemoveL2UEventListener<TradEquipUseStyleReq>("L2U_ItemBag_TradEquipUseStyleRsp", OnHandleTradEquipUseStyleRsp);
    }

    public bool IsNewestItem(int itemId)
    {
        return m_NewestItemList.Contains(itemId);
    }

    #region OnClickBtn

    /// <summary>
    /// Routes a top-bar press. Category buttons just set FilterType. The collocation button shows
    /// slot 1 straight away if collocations are cached. Otherwise it requests them first, and
    /// OnHandleGetAllClothGroupRsp then shows slot 1.
    /// </summary>
    public void OnClickFilterType(EItemBagTopBtnType topBtn)
    {
        switch (topBtn)
        {
            case EItemBagTopBtnType.CollocationBtn:
            {
                List<Collocation> allCollocationList = ItemBagLogic.Instance.GetAllCollocations();
                if (allCollocationList.Count != 0)
                {
                    ShowCollocationPanel(1);
                }
                else
                {
                    GetClothesGroupReq req = new GetClothesGroupReq();
                    ClientNet.SendMessage(req);
                    // Blocks input until the clothes group reply id arrives.
                    CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_ITEM_GET_CLOTHES_GROUP_RSP }, false);
                }
            }
                break;
            case EItemBagTopBtnType.ClothesBtn:
                FilterType = EBagFilterType.Clothes;
                break;
            case EItemBagTopBtnType.AccessoryBtn:
                FilterType = EBagFilterType.Accessory;
                break;
            case EItemBagTopBtnType.JewelryBtn:
                FilterType = EBagFilterType.Jewelry;
                break;
            case EItemBagTopBtnType.PropsBtn:
                FilterType = EBagFilterType.Props;
                break;
        }
    }

    private void InitCurrentCollocation()
    {
        var collocation = ItemBagLogic.Instance.GetCollocationById(0);
    }

    /// <summary>
    /// Forces slot 0 as the target, then saves the worn outfit into it.
    /// </summary>
    private void SaveCurrentCollocation()
    {
        m_CollocationPanel.CurrentCollocationId = 0;
        OnSaveCollocationClick();
    }

    /// <summary>
    /// Builds a map from item type to bag item id for everything the preview model wears. It walks
    /// every EItemType from None up to, but not including, Max. A piece counts only if it has a
    /// module name and a matching bag item. A request is sent only if at least one piece was found.
    /// </summary>
    public void OnSaveCollocationClick()
    {
        Dictionary<int, int> colDict = new Dictionary<int, int>();
        for (EItemType itemType = EItemType.None; itemType < EItemType.Max; ++itemType)
        {
            ClothData data = m_Player.RoleFitting.GetCloth(itemType);
            string clothName = data == null ? string.Empty : data.ItemStaticData.ModuleName;

            if (!string.IsNullOrEmpty(clothName))
            {
                BasicItem item = ItemBagLogic.Instance.GetItem(itemType, clothName);

                if (item != null)
                {
                    // Add cannot hit a duplicate key, because each item type is visited once.
                    colDict.Add((int)itemType, item.m_nId);
                }
            }
        }

        if (colDict.Count > 0)
        {
            SaveClothesGroupReq req = new SaveClothesGroupReq();
            req.clothesGroupId = m_CollocationPanel.CurrentCollocationId;
            req.dictClothesGroup = colDict;
            // A stored collocation keeps its own name. Otherwise slots 0 to 5 get a default tip
            // text: for example, slot 3 with nothing stored is named by "Item_CollocationThree".
            // Any other id sends an empty name.
            Collocation collocation = ItemBagLogic.Instance.GetCollocationById(req.clothesGroupId);
            var colName = string.Empty;
            if (collocation == null)
            {
                switch (req.clothesGroupId)
                {
                    case 0:
                        colName = SystemTips.GetTipsContent("Item_CollocationCurrent");
                        break;
                    case 1:
                        colName = SystemTips.GetTipsContent("Item_CollocationOne");
                        break;
                    case 2:
                        colName = SystemTips.GetTipsContent("Item_CollocationTwo");
                        break;
                    case 3:
                        colName = SystemTips.GetTipsContent("Item_CollocationThree");
                        break;
                    case 4:
                        colName = SystemTips.GetTipsContent("Item_CollocationFour");
                        break;
                    case 5:
                        colName = SystemTips.GetTipsContent("Item_CollocationFive");
                        break;
                }
            }
            else
            {
                colName = collocation.Name;
            }
            req.clothesGroupName = colName;
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_SAVE_CLOTHES_GROUP_RSP);
        }
    }

    /// <summary>
    /// Sends only the pieces RoleFitting reports as changed, so pressing save with nothing changed
    /// sends nothing. OnHandleEquipedItem handles the reply.
    /// </summary>
    public void OnSaveBtnClick()
    {
        // Reports a fixed behaviour id, but only while the guide sits on the save step.
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_SaveCloth)
        {
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = 27;
            ClientNet.SendMessage(req);
        }
        ItemEquipMultiReq equipReq = new ItemEquipMultiReq();
        equipReq.dictChangedEquipment = m_Player.RoleFitting.GetChangedEquipedItems();

        if (equipReq.dictChangedEquipment.Count > 0)
        {
            // Records that a Top was part of the save, for the close report.
            if (equipReq.dictChangedEquipment.ContainsKey((int)EItemType.Top))
            {
                m_TryCoat = true;
            }

            // The effect stops as soon as the request goes out, because the changes are now
            // submitted.
            m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
            ClientNet.SendMessage(equipReq);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_EQUIP_MULTI_RSP);
        }
    }

    /// <summary>
    /// Marks the collocation badge as seen and redraws the views that show it, then opens the
    /// show-off box. Slot 1 first asks for a yes/no confirmation.
    /// </summary>
    public void OnBuyBtnClick()
    {
        ItemBagLogic.Instance.m_CollocationNewShowed = true;
        m_TopButtons.RefreshView(this);
        m_CollocationPanel.RefreshNewStatus();

        if (m_CollocationPanel.CurrentCollocationId == 1)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ItemBag_OpenShowOffTip1")), () => 
            {
                ShowOffTip();
            });
        }
        else
        {
            ShowOffTip();
        }
    }

    private void ShowOffTip()
    {
        m_ShowOffTipBox.ShowUI(m_CollocationPanel.CurrentCollocationId);
    }

    /// <summary>
    /// Sends a close report at most once per role, marked in PlayerPrefs under the role id plus
    /// "ItemBagOperation". It does so only while the guide step is neither Empty nor Max. param1 is
    /// 0 if the player saved a Top or clicked any item, else 1. param2 is 1 if an item was used.
    /// The window then returns to the current scene's window.
    /// </summary>
    public void OnCloseBtnClick()
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ItemBagOperation") 
            && GuideData.Instance.CurrentStep != EGuideStep.Empty && GuideData.Instance.CurrentStep != EGuideStep.Max)
        {
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = 32;
            req.param1 = m_TryCoat == true || ItemBagLogic.Instance.m_OnClickItem == true ? 0 : 1;
            req.param2 = ItemBagLogic.Instance.m_UseItem == false ? 0 : 1;
            GlobalFunc.SendPlayerBehavious(req);

            // Only the key's presence is checked later; the stored value is not read.
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ItemBagOperation", 32);
        }

        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_ItemBag);
    }

    public void OnMallBtnClick()
    {
        MomoMallData.Instance.IsInitGoods = false;
        UIManager.ShowUISync(EWndID.UI_MomoMall, null, EWndID.UI_ItemBag);
    }

    /// <summary>
    /// Splits the current collocation's pieces into expired ones and usable ones. Non-equipment is
    /// logged and dropped. If anything is expired, the error view lists it and later calls
    /// TryOnCollocation with okList. Otherwise okList is applied at once.
    /// </summary>
    public void OnTryOnCollocationClick()
    {
        Collocation collocation = ItemBagLogic.Instance.GetCollocationById(m_CollocationPanel.CurrentCollocationId);
        if (collocation != null)
        {
            List<BasicItem> list = ItemListSorted(collocation.GetClothes());
            List<BasicItem> errorList = new List<BasicItem>();
            List<BasicItem> okList = new List<BasicItem>();
            for (int i = 0; i < list.Count; ++i)
            {
                BasicItem item = list[i];
                if (ItemTypeFilter.IsEquip((EItemType)item.ItemInfo.Type))
                {
                    if (item.m_IsExpired)
                    {
                        errorList.Add(item);
                    }
                    else
                    {
                        okList.Add(item);
                    }
                }
                else
                {
                    GlobalFunc.LogError("(OnTryOnClothGroup) this is not a equipment:" + item.m_nId);
                }
            }
            if (errorList.Count > 0)
            {
                ShowColErrorView(errorList, TryOnCollocation, okList);
            }
            else
            {
                TryOnCollocation(okList);
            }
        }
    }

    /// <summary>
    /// Selection toggles. The old state is read first, every element in the visible container is
    /// unselected, and then the clicked one gets the inverse. Clicking a selected item deselects
    /// it; clicking another item leaves only that one selected.
    /// </summary>
    public void OnClickItemButton(ItemElem item)
    {
        HideGuide();
        bool isSelected = item.IsSelected;

        if (m_CollocationPanel.IsShowing())
        {
            m_CollocationPanel.UnSelectAll();
        }
        else
        {
            m_ItemGroup.UnSelectAll();
        }
        item.IsSelected = !isSelected;

        // The first click on a new item clears its badge and redraws the toggle and top-bar
        // badges.
        if (m_NewestItemList.Contains(item.ItemData.m_nId))
        {
            m_NewestItemList.Remove(item.ItemData.m_nId);
            m_RightToggles.RefreshView();
            m_TopButtons.RefreshView(this);
        }

        if (ItemTypeFilter.IsEquip((EItemType)item.ItemData.ItemInfo.Type))
        {
            // Expired equipment is not tried on; it opens quick buy for that item id instead.
            if (item.ItemData.m_IsExpired)
            {
                ShoppingCartLogic.Instance.OnQuickBuyItem(item.ItemData.m_nId);
            }
            else
            {
                // Uses the item's currently chosen style index, so the preview shows the style it
                // will be saved with.
                ClothData cloth = new ClothData(item.ItemData.ItemInfo, item.ItemData.TradEquipUsedStyleIndex);
                // Types inside Cloth_Dress to Cloth_Shoes are always tried on, even when already
                // worn. Any other type that is already worn is taken off. For example, clicking
                // worn shoes re-applies them, while clicking a worn ring removes it.
                if (!(item.ItemData.ItemInfo.Type >= (int)EItemType.Cloth_Dress && item.ItemData.ItemInfo.Type <= (int)EItemType.Cloth_Shoes) && m_Player.RoleFitting.IsOnCloth(cloth))
                {
                    StartCoroutine(TryOffCloth(cloth));
                }
                else
                {
                    StartCoroutine(TryOnCloth(cloth));
                    GuideData.Instance.Trigger(EGuideStep.ChangeCloth_SaveCloth);
                    // Triggering the save step may move the guide, so the step is checked after
                    // the trigger before reporting.
                    if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_SaveCloth)
                    {
                        PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                        req.behaviourId = 26;
                        ClientNet.SendMessage(req);
                    }
                }
            }
        }
        else if (!ItemTypeFilter.IsEquip((EItemType)item.ItemData.ItemInfo.Type) && !item.ItemData.m_IsExpired && !item.ItemData.IsItemType(EItemType.Props_Box))
        {
            if (item.ItemData.ItemInfo.CanUse == 0)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("ItemCannotUse"), false);
            }
            else
            {
                ShowUseItemView(item);
            }
        }
        else if (item.ItemData.IsItemType(EItemType.Props_Box))
        {
            // A box with preview data opens the egg detail view. Without it, the box is handled
            // like any usable item.
            PackageItemPreviewStaticData packageItemPreviewStaticData = ClothManagerLogic.Instance.GetPackageItemPreviewStaticDataById(item.ItemData.m_nId);
            if (packageItemPreviewStaticData == null)
            {
                if (item.ItemData.ItemInfo.CanUse == 0)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("ItemCannotUse"), false);
                }
                else
                {
                    ShowUseItemView(item);
                }
            }
            else
            {
                CommonUI.Instance.ClothDetailControl.ShowUI(this.transform, EClothDetailType.EggDetail, item.ItemData.ItemInfo);
            }
        }
    }

    /// <summary>
    /// Creates the rename dialog on first use. It then opens the dialog with the current slot id
    /// and that collocation's stored name. OnHandleChangeClothesGroupNameRsp hides it again.
    /// </summary>
    public void OnRenameCollocationClick()
    {
        if (m_RenameCollocation == null)
        {
            GameObject colObj = Instantiate(m_RenameColObj);
            colObj.transform.SetParent(transform);
            colObj.name = "RenameCollocation";
            RectTransform rectTransform = colObj.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = Vector3.zero;
            rectTransform.sizeDelta = Vector2.zero;
            colObj.transform.localScale = Vector3.one;
            m_RenameCollocation = colObj.GetComponent<RenameCollocation>();
        }
        m_RenameCollocation.ShowView(m_CollocationPanel.CurrentCollocationId, ItemBagLogic.Instance.GetCollocationById(m_CollocationPanel.CurrentCollocationId).Name);
    }

    /// <summary>
    /// Reverts the preview to the saved outfit. Each of the five jewelry slots is cleared if its
    /// piece is no longer worn. The jewelry group is then refilled from the main player's
    /// attributes, the body is rebuilt and equip marks are refreshed. Also called when an equip
    /// request fails.
    /// </summary>
    public void OnResetBtnClick()
    {
        m_Player.RoleFitting.InitClothInfo();

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_Ear)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_Ear);
        }

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_Neck)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_Neck);
        }

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_LeftFinger)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_LeftFinger);
        }

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_RightFinger)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_RightFinger);
        }

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_Halos)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_Halos);
        }

        // Same attribute walk as CreateRole. Keys that name an EItemType hold that slot's item id,
        // and key plus "_Style" holds its style index.
        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);

        for (int i = 0; i < keys.Count; ++i)
        {
            // Enum.IsDefined with a string matches member names exactly and case-sensitively, so
            // any other attribute is skipped.
            if (!System.Enum.IsDefined(typeof(EItemType), keys[i]))
            {
                continue;
            }

            int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
            int style = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i] + "_Style");
            ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);

            // Ids with no static data leave that jewelry slot as it was.
            if (itemData != null)
            {
                m_JewelryGroup.SetJewelry((EItemType)itemData.Type, new ClothData(itemData, style));
            }
        }

        StartCoroutine(m_Player.RoleFitting.InitClothBody());

        m_ItemGroup.RefreshEquipStatus(m_Player);
        m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
    }

    #endregion OnClickBtn

    #region OnHandlerNetMessage

    /// <summary>
    /// A non-null errorDict means the server rejected some pieces. Each failure is logged with the
    /// item id from equipDict under the same key. The preview is then reset to the saved outfit, so
    /// it does not show unsaved pieces.
    /// </summary>
    void OnHandleEquipedItem(Dictionary<int, ErrorID> errorDict, Dictionary<int, int> equipDict)
    {
        if (errorDict != null)
        {
            foreach (var y in errorDict)
            {
                GlobalFunc.Log("Part : " + (EItemType)y.Key + "  ErrorID: " + y.Value + " IitemID:" + equipDict[y.Key]);
            }
            OnResetBtnClick();
        }

        HideGuide();
    }

    /// <summary>
    /// Redraws the collocation toggles so the new name shows, if the panel is open, then closes the
    /// rename dialog.
    /// </summary>
    private void OnHandleChangeClothesGroupNameRsp(int colId, string colName)
    {
        if (m_CollocationPanel.IsShowing())
        {
            ShowCollocationToggles(colId);
        }
        m_RenameCollocation.SetViewVisible(false);
    }

    /// <summary>
    /// The update list argument is not read. The method rebuilds whichever view is visible: the
    /// filtered item list with fresh toggles and badges, or the current collocation slot.
    /// </summary>
    private void OnHandleUpdateItem(List<GridItem> updateList)
    {
        if (!m_CollocationPanel.IsShowing())
        {
            ShowRightToggles(m_FilterType, (int)EItemBagRightToggleType.All);
            ShowItemGroup(ItemListSorted(ItemBagLogic.Instance.FilterItem(FilterType, DetailFilterType)));
            m_TopButtons.RefreshView(this);
        }
        else
        {
            ShowCollocationPanel(m_CollocationPanel.CurrentCollocationId);
        }
    }

    private void OnHandleUseItem()
    {
    }

    /// <summary>
    /// A save into slot 0 redraws only if the panel is already open on slot 0, so saving the
    /// current outfit from a category view does not switch views. Any other slot always opens the
    /// panel on that slot.
    /// </summary>
    private void OnHandleSaveClothGroupRsp(int clothesGroupId, string clothGroupname)
    {
        if (clothesGroupId == 0)
        {
            if (m_CollocationPanel.IsShowing() && m_CollocationPanel.CurrentCollocationId == 0)
            {
                ShowCollocationPanel(clothesGroupId);
            }
        }
        else
        {
            ShowCollocationPanel(clothesGroupId);
        }
    }

    /// <summary>
    /// Reply to the request sent by OnClickFilterType when no collocations were cached.
    /// </summary>
    private void OnHandleGetAllClothGroupRsp()
    {
        InitCurrentCollocation();
        ShowCollocationPanel(1);
    }

    /// <summary>
    /// Updates the three currency labels at once; the item list is rebuilt two frames later through
    /// RefreshItemDelay.
    /// </summary>
    private void OnHandleChangeAttr()
    {
        m_GCoinText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG.ToString();
        m_MCoinText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_CouponText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
        StartCoroutine(RefreshItemDelay());
    }

    /// <summary>
    /// Each null yield waits one frame, so the rebuild runs two frames after the attribute change.
    /// </summary>
    IEnumerator RefreshItemDelay()
    {
        yield return null;
        yield return null;
        OnHandleUpdateItem(null);
    }
    /// <summary>
    /// Handles a style change for an item. If the item is worn on the preview, the model switches
    /// to the new style and the jewelry slot is replaced. Items that are not worn are ignored.
    /// </summary>
    private void OnHandleTradEquipUseStyleRsp(TradEquipUseStyleReq req)
    {
        var item = ItemBagLogic.Instance.GetItem(req.itemId);
        if (item != null)
        {
            ClothData cloth = new ClothData(item.ItemInfo, item.TradEquipUsedStyleIndex);
            if (m_Player.RoleFitting.IsOnClothSimple(cloth))
            {
                StartCoroutine(SwitchCloth(cloth));
                m_JewelryGroup.ResetJewelryItem((EItemType)item.ItemInfo.Type);
                m_JewelryGroup.SetJewelry((EItemType)item.ItemInfo.Type, cloth);
            }
        }
    }

    /// <summary>
    /// Drives RoleFitting's iterator by hand, one step per frame. Whatever the inner iterator
    /// yields is discarded, so it advances only on this frame-by-frame pumping.
    /// </summary>
    IEnumerator SwitchCloth(ClothData clothData)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOnCloth(clothData);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    #endregion OnHandlerNetMessage

    #region ShowAnotherView
    /// <summary>
    /// Creates the error view on first use, sized to this window. It passes callback and data
    /// through, so the view can later call callback(data).
    /// </summary>
    private void ShowColErrorView(List<BasicItem> infoList, Callback<object> callback, object data)
    {
        if (m_ColErrorView == null)
        {
            GameObject obj = Instantiate(m_ColErrorViewObj);
            obj.transform.SetParent(transform);
            obj.name = "CollocationErrorView";
            RectTransform rectTransform = obj.GetComponent<RectTransform>();
            rectTransform.anchoredPosition3D = Vector3.zero;
            rectTransform.sizeDelta = Vector2.zero;
            obj.transform.localScale = Vector3.one;
            m_ColErrorView = obj.GetComponent<CollocationErrorView>();
        }
        m_ColErrorView.OnShowErrorItems(infoList, callback, data);
    }

    /// <summary>
    /// Creates the use dialog on first use, then opens it with the item's owned count. The confirm
    /// callback receives the chosen count i and sends an ItemUseReq for that many. Its col field is
    /// fixed at 1.
    /// </summary>
    private void ShowUseItemView(ItemElem item)
    {
        if (m_UseItemView == null)
        {
            GameObject useItemObj = Instantiate(m_UseItemViewPreb);
            useItemObj.transform.SetParent(transform);
            useItemObj.transform.localPosition = Vector3.zero;
            useItemObj.transform.localScale = Vector3.one;
            useItemObj.name = "UseItemView";
            m_UseItemView = useItemObj.GetComponent<UseItemControl>();
        }
        m_UseItemView.Init(item.ItemData.ItemInfo, item.ItemData.m_nCount, SystemTips.GetTipsContent("Item_UseItem"),
                           (i) =>
                           {
                               ItemUseReq req = new ItemUseReq();
                               req.itemId = item.ItemData.ItemInfo.Id;
                               req.count = i;
                               req.col = 1;
                               ClientNet.SendMessage(req);
                           });
    }

    #endregion ShowAnotherView

    /// <summary>
    /// Shows one collocation slot and hides the item group; ShowItemGroup does the reverse, so only
    /// one of the two views is visible. A slot with no stored collocation gets a null item list.
    /// </summary>
    private void ShowCollocationPanel(int colId)
    {
        ShowCollocationToggles(colId);
        Collocation col = ItemBagLogic.Instance.GetCollocationById(colId);
        m_CollocationPanel.ShowView(colId, col != null ? ItemListSorted(col.GetClothes()) : null, OnClickItemButton);
        m_CollocationPanel.RefreshEquipStatus(m_Player);
        m_ItemGroup.SetViewVisible(false);
    }

    /// <summary>
    /// Six toggles, current outfit plus slots one to five, with colId highlighted.
    /// </summary>
    private void ShowCollocationToggles(int colId)
    {
        List<int> colToggles = new List<int>();
        colToggles.Add((int)EItemBagRightToggleType.CollocationCurrent);
        colToggles.Add((int)EItemBagRightToggleType.Collocation1);
        colToggles.Add((int)EItemBagRightToggleType.Collocation2);
        colToggles.Add((int)EItemBagRightToggleType.Collocation3);
        colToggles.Add((int)EItemBagRightToggleType.Collocation4);
        colToggles.Add((int)EItemBagRightToggleType.Collocation5);
        m_RightToggles.ShowView(colToggles,colId, OnClickRightToggle);
    }

    /// <summary>
    /// Builds the toggle list as All followed by a contiguous, inclusive range of the toggle enum,
    /// so each category depends on enum order. For example, Jewelry yields All, then every value
    /// from Jewelry_LeftFinger through Jewelry_Halos. Unlisted filter types use the Cloth_Coat to
    /// Surface_Sock range.
    /// </summary>
    private void ShowRightToggles(EBagFilterType filterType, int toggleId)
    {
        List<int> list = new List<int>();
        EItemBagRightToggleType startToggle;
        EItemBagRightToggleType endToggle;
        switch (filterType)
        {
            case EBagFilterType.Clothes:
                startToggle = EItemBagRightToggleType.Cloth_Hair;
                endToggle = EItemBagRightToggleType.Cloth_Shoes;
                break;
            case EBagFilterType.Accessory:
                startToggle = EItemBagRightToggleType.Cloth_Head;
                endToggle = EItemBagRightToggleType.Accessory_Arm;
                break;
            case EBagFilterType.Jewelry:
                startToggle = EItemBagRightToggleType.Jewelry_LeftFinger;
                endToggle = EItemBagRightToggleType.Jewelry_Halos;
                break;
            case EBagFilterType.Props:
                startToggle = EItemBagRightToggleType.Props_Consumable;
                endToggle = EItemBagRightToggleType.Props_Drama;
                break;
            default:
                startToggle = EItemBagRightToggleType.Cloth_Coat;
                endToggle = EItemBagRightToggleType.Surface_Sock;
                break;
        }

        list.Add((int)EItemBagRightToggleType.All);
        for (EItemBagRightToggleType i = startToggle; i <= endToggle; ++i)
        {
            list.Add((int)i);
        }
        m_RightToggles.ShowView(list, toggleId, OnClickRightToggle);
    }

    /// <summary>
    /// Shows the sorted items with equip marks taken from the preview player, then hides the
    /// collocation panel.
    /// </summary>
    private void ShowItemGroup(List<BasicItem> itemList)
    {
        m_ItemGroup.ShowView(itemList, OnClickItemButton);
        m_ItemGroup.RefreshEquipStatus(m_Player);
        m_CollocationPanel.SetViewVisible(false);
    }

    /// <summary>
    /// Pumps RoleFitting's try-on one step per frame until done. It then refreshes equip marks in
    /// whichever container is visible and records the piece in the jewelry group. The save effect
    /// plays exactly when unsaved changes remain.
    /// </summary>
    private IEnumerator TryOnCloth(ClothData clothData)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOnCloth(clothData);
        while (itor.MoveNext())
        {
            yield return null;
        }

        if (m_CollocationPanel.IsShowing())
        {
            m_CollocationPanel.RefreshEquipStatus(m_Player);
        }
        else
        {
            m_ItemGroup.RefreshEquipStatus(m_Player);
        }
        m_JewelryGroup.SetJewelry((EItemType)clothData.ItemStaticData.Type, clothData);

        if (m_Player.RoleFitting.GetChangedEquipedItems().Count == 0)
        {
            m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
        }
        else
        {
            m_SaveBtnEff.GetComponent<ParticleSystem>().Play();
        }
    }


    /// <summary>
    /// Mirror of TryOnCloth for removal. The jewelry slot for the piece's type is set to null, and
    /// the save effect again tracks whether unsaved changes remain.
    /// </summary>
    private IEnumerator TryOffCloth(ClothData itemData)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOffCloth(itemData);
        while (itor.MoveNext())
        {
            yield return null;
        }

        if (m_CollocationPanel.IsShowing())
        {
            m_CollocationPanel.RefreshEquipStatus(m_Player);
        }
        else
        {
            m_ItemGroup.RefreshEquipStatus(m_Player);
        }
        m_JewelryGroup.SetJewelry((EItemType)itemData.ItemStaticData.Type, null);


        if (m_Player.RoleFitting.GetChangedEquipedItems().Count == 0)
        {
            m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
        }
        else
        {
            m_SaveBtnEff.GetComponent<ParticleSystem>().Play();
        }
    }

    /// <summary>
    /// Accepts object so it can serve as the error view callback. Anything that is not a List of
    /// BasicItem does nothing. Each piece is applied with TryOnClothLogic and the body is rebuilt
    /// once at the end rather than per piece. An empty list leaves the views and the effect
    /// untouched.
    /// </summary>
    private void TryOnCollocation(object data)
    {
        List<BasicItem> dataList = data as List<BasicItem>;
        if (dataList != null)
        {
            for (int i = 0; i < dataList.Count; ++i)
            {
                BasicItem item = dataList[i];
                m_Player.RoleFitting.TryOnClothLogic(new ClothData(item.ItemInfo, item.TradEquipUsedStyleIndex));
                m_JewelryGroup.SetJewelry((EItemType)item.ItemInfo.Type, new ClothData(item.ItemInfo, item.TradEquipUsedStyleIndex));
            }

            if (dataList.Count > 0)
            {
                ShowCollocationPanel(m_CollocationPanel.CurrentCollocationId);

                if (m_Player.RoleFitting.GetChangedEquipedItems().Count == 0)
                {
                    m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
                }
                else
                {
                    m_SaveBtnEff.GetComponent<ParticleSystem>().Play();
                }
                StartCoroutine(InitClothBody());
            }
        }
    }

    /// <summary>
    /// Rebuilds the preview body behind the loading overlay, stepping the build one frame at a
    /// time.
    /// </summary>
    IEnumerator RebuildBody()
    {
        CommonUI.Instance.LoadingControl.ShowLoading(true);
        IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }
        CommonUI.Instance.LoadingControl.ShowLoading(false);
    }

    /// <summary>
    /// Frame-by-frame wrapper so TryOnCollocation can rebuild the body after its logic-only
    /// try-ons.
    /// </summary>
    IEnumerator InitClothBody()
    {
        IEnumerator itor = m_Player.RoleFitting.InitClothBody();
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Clicking a jewelry slot takes that piece off the preview.
    /// </summary>
    private void OnClickJewelryBtn(ClothData itemInfo)
    {
        StartCoroutine(TryOffCloth(itemInfo));
    }

    /// <summary>
    /// Toggle ids up to 10 are treated as collocation slot ids and open that slot. Higher ids are
    /// detail filters that refilter the item list. Choosing Cloth_Hair also advances the guide and
    /// may report a behaviour.
    /// </summary>
    private void OnClickRightToggle(int toggleId)
    {
        if (toggleId <= 10)
        {
            ShowCollocationPanel(toggleId);
        }
        else
        {
            DetailFilterType = (EItemBagRightToggleType)toggleId;
            if (DetailFilterType == EItemBagRightToggleType.Cloth_Hair)
            {
                GuideData.Instance.Trigger(EGuideStep.ChangeCloth_ClickItemElem);
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_ClickItemElem)
                {
                    PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                    req.behaviourId = 25;
                    ClientNet.SendMessage(req);
                }
            }
        }
    }

    /// <summary>
    /// Orders items into new, then equipped, then unexpired, then expired, checked in that priority
    /// for each item. It walks backwards so RemoveAt never shifts an index still to be visited.
    /// Every item lands in one bucket and is removed, so the passed list ends empty. It also writes
    /// m_IsEquiped on each item from the preview player. A null list gives an empty result.
    /// </summary>
    private List<BasicItem> ItemListSorted(List<BasicItem> itemList)
    {
        if (itemList != null)
        {
            List<BasicItem> newestList = new List<BasicItem>();
            List<BasicItem> equipedList = new List<BasicItem>();
            List<BasicItem> normalItem = new List<BasicItem>();
            List<BasicItem> expireItem = new List<BasicItem>();

            for (int i = itemList.Count - 1; i >= 0; --i)
            {
                itemList[i].m_IsEquiped = m_Player.RoleFitting.IsOnClothSimple(new ClothData(itemList[i].m_nId));

                // RemoveNewestItem is called for every item before the equip check, so an item it
                // reports as new goes first even if it is equipped.
                if (ItemBagLogic.Instance.RemoveNewestItem(itemList[i].m_nId))
                {
                    newestList.Add(itemList[i]);
                    itemList.RemoveAt(i);
                }
                else if (itemList[i].m_IsEquiped)
                {
                    equipedList.Add(itemList[i]);
                    itemList.RemoveAt(i);
                }
                else if (!itemList[i].m_IsExpired)
                {
                    normalItem.Add(itemList[i]);
                    itemList.RemoveAt(i);
                }
                else if (itemList[i].m_IsExpired)
                {
                    expireItem.Add(itemList[i]);
                    itemList.RemoveAt(i);
                }
            }

            SortNewestItems(newestList);
            SortEquipedItems(equipedList);

            DefaultSort(normalItem);
            DefaultSort(expireItem);
            DefaultSort(itemList);

            List<BasicItem> result = new List<BasicItem>();
            result.AddRange(newestList);
            result.AddRange(equipedList);
            result.AddRange(normalItem);
            result.AddRange(expireItem);

            result.AddRange(itemList);

            return result;
        }

        return new List<BasicItem>();
    }

    /// <summary>
    /// Oldest creation time first, since CompareTo sorts ascending.
    /// </summary>
    private void SortNewestItems(List<BasicItem> newestList)
    {
        newestList.Sort((BasicItem item1, BasicItem item2) => { return item1.ItemCreateTime.CompareTo(item2.ItemCreateTime); });
    }

    private void SortEquipedItems(List<BasicItem> equipedItems)
    {
        equipedItems.Sort((item1, item2) => { return SortEquipedItemsOrder(item1, item2); });
    }

    /// <summary>
    /// Compares by item type rank only; equal ranks return 0.
    /// </summary>
    private int SortEquipedItemsOrder(BasicItem item1, BasicItem item2)
    {
        if (m_ItemSortOrder.GetOrder((EItemType)item1.ItemInfo.Type) > m_ItemSortOrder.GetOrder((EItemType)item2.ItemInfo.Type))
            return 1;
        else if (m_ItemSortOrder.GetOrder((EItemType)item1.ItemInfo.Type) < m_ItemSortOrder.GetOrder((EItemType)item2.ItemInfo.Type))
            return -1;
        else
            return 0;
    }

    /// <summary>
    /// Orders by name position in GlobalFunc.SortString's output, with ties between equal names
    /// broken by item type rank. For example, names B and A sort to A, B, so A's index 0 puts it
    /// first. IndexOf scans the array on each comparison.
    /// </summary>
    private void DefaultSort(List<BasicItem> itemList)
    {
        string[] nameArr = new string[itemList.Count];
        for (int i = 0; i < itemList.Count; ++i)
        {
            nameArr[i] = itemList[i].ItemInfo.Name;
        }

        nameArr = GlobalFunc.SortString(nameArr);

        itemList.Sort((item1, item2) =>
        {
            if (!item1.ItemInfo.Name.Equals(item2.ItemInfo.Name))
            {
                return System.Array.IndexOf(nameArr, item1.ItemInfo.Name) > System.Array.IndexOf(nameArr, item2.ItemInfo.Name) ? 1 : -1;
            }
            if (m_ItemSortOrder.GetOrder((EItemType)item1.ItemInfo.Type) > m_ItemSortOrder.GetOrder((EItemType)item2.ItemInfo.Type))
                return 1;
            else if (m_ItemSortOrder.GetOrder((EItemType)item1.ItemInfo.Type) < m_ItemSortOrder.GetOrder((EItemType)item2.ItemInfo.Type))
                return -1;
            else
                return 0;
        });
    }

    /// <summary>
    /// Creates the preview player only once per window instance, then fills the jewelry group from
    /// attributes, as OnResetBtnClick does. It builds the body and loads the display action, each
    /// step one frame at a time. A UI camera is created between the two corner transforms, sized to
    /// the RawImage rect. The image is shown only after its texture is assigned.
    /// </summary>
    IEnumerator CreateRole()
    {
        if (m_Player == null)
        {
            m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }

        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);

        for (int i = 0; i < keys.Count; ++i)
        {
            if (!System.Enum.IsDefined(typeof(EItemType), keys[i]))
            {
                continue;
            }

            int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
            int style = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i] + "_Style");
            ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);

            if (itemData != null)
            {
                m_JewelryGroup.SetJewelry((EItemType)itemData.Type, new ClothData(itemData, style));
            }
        }

        IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }

        itor = PlayerAniData.Instance.LoadSingleDisplayAction(m_Player);
        while (itor.MoveNext())
        {
            yield return null;
        }

        var rectSize = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        var roleCamera = m_Player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, rectSize);
        m_FittingZoom.TargetPlayer = m_Player;

        m_Player.RoleAni.PlayerJustStand();
        m_ModelView.texture = roleCamera.targetTexture;
        m_ModelView.gameObject.SetActive(true);
    }

    #region Guide

    private void ShowGuide()
    {
        // Runs through a coroutine so the guide is drawn a frame later.
        StartCoroutine(DrawGuide());
    }

    /// <summary>
    /// Frees the shared guide only when it is active and parented to this window, so a guide owned
    /// by another window is left alone.
    /// </summary>
    private void HideGuide()
    {
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf)
        {
            if (CommonUI.Instance.CommonGuide.transform.parent == transform)
            {
                CommonUI.Instance.CommonGuide.Free();
            }
        }
    }

    /// <summary>
    /// Waits one frame so the targets exist and have positions. It then highlights the hair toggle,
    /// the second item element or the save button, depending on the current guide step.
    /// </summary>
    private IEnumerator DrawGuide()
    {
        yield return null;
        if (GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_SelectClothType)
        {
            RectTransform rectTransform = m_RightToggles.GetToggleItemByToggleId((int)EItemBagRightToggleType.Cloth_Hair).gameObject.GetComponent<RectTransform>();

            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[1] { new GuidePosData
                                                 (rectTransform.position, rectTransform.rect) }, true);
        }

        else if (GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_ClickItemElem)
        {
            RectTransform rectTransform = m_ItemGroup.ItemElemList[1].gameObject.GetComponent<RectTransform>();

            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[1] { new GuidePosData
                                                 (rectTransform.position, rectTransform.rect) },  true);
        }

        else if (GuideData.Instance.CurrentStep == EGuideStep.ChangeCloth_SaveCloth)
        {
            RectTransform rectTransform = m_SaveBtn.gameObject.GetComponent<RectTransform>();

            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[1] { new GuidePosData
                                                 (rectTransform.position, rectTransform.rect) }, true);
        }
    }

    #endregion Guide
}
