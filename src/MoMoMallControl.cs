/*
 * Runs a mall window where the player browses goods page by page or as recommended suits, tries
 * them on a rendered male or female preview model, and moves them into a shopping cart or wish
 * list. ReadyToShow sends a goods-list version request and repeats it every ten seconds. It also
 * attaches the shared panels and starts CreateRole, which builds both preview players, loads the
 * body of the player's own sex and only then sets m_HasInited. The sort, couple and sex buttons,
 * and every detail toggle except Other, reach RefreshAll; the sex buttons and detail toggles do so
 * only once m_HasInited is set. RefreshAll either pages m_MallGoodList through RefreshView or
 * loads one recommended suit through RefreshRecommendCollocation and TryOnClothGroup. Listeners
 * added in OnDoEnable and removed in OnDoDisable turn server responses into equipment saves, money
 * text and red-point badges, and AlreadyHide tears down the players, items and timers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;
using Protocols.Error;
using System.Collections;

public class MoMoMallControl : UIWindow
{
    /// <summary>
    /// Page size for the paged goods grid. It divides m_MallGoodList into m_TotalPage pages and
    /// bounds how many MallGoodElement slots RefreshView fills at once.
    /// </summary>
    const int ItemCountPerPage = 9;

    [SerializeField]
    private Transform m_TopLeftShowModel;

    [SerializeField]
    private Transform m_BottomRightShowModel;

    [SerializeField]
    private FittingZoom m_FittingZoom;

    [SerializeField]
    private RawImage m_ModelView;

    [SerializeField]
    Image m_BuyAllButtonPoint;

    [SerializeField]
    Image m_ShoppingCartPoint;

    [SerializeField]
    Image m_WishListPoint;

    [SerializeField]
    Image m_CoupleImage;

    [SerializeField]
    Image m_SortImage;

    [SerializeField]
    Sprite[] m_SortSprites;

    [SerializeField]
    PageScrollRect m_PageScrollRect;

    [SerializeField]
    GameObject m_GoodGrid;

    [SerializeField]
    GameObject m_RecommendScrollRect;

    [SerializeField]
    GameObject m_RecommendGrid;

    [SerializeField]
    GameObject m_GoodItemPreb;

    [SerializeField]
    GameObject m_OtherBox;

    [SerializeField]
    GameObject m_BtnWholeCoat;

    [SerializeField]
    GameObject m_PreWishPanel;

    [SerializeField]
    Button m_WishButton;

    [SerializeField]
    GameObject m_ScreenShotPrefab;

    [SerializeField]
    MallGoodsTogglesGroup m_RightToggleParent;

    [SerializeField]
    MallGoodsTogglesGroup m_OtherToggleParent;

    [SerializeField]
    Button m_GirlButton;

    [SerializeField]
    Button m_BoyButton;

    [SerializeField]
    Button m_CoupleButton;

    [SerializeField]
    Button m_PreRecommendSuitButton;

    [SerializeField]
    Button m_NextRecommendSuitButton;

    [SerializeField]
    Button m_PrePageButton;

    [SerializeField]
    Button m_NextPageButton;

    [SerializeField]
    Button m_BuySuitButton;

    [SerializeField]
    Text m_TxtDaiJinQuanNum;

    [SerializeField]
    Text m_TxtMBNum;

    [SerializeField]
    Text m_TxtGbNum;

    [SerializeField]
    Text m_TxtPageNum;

    [SerializeField]
    ToggleGroup m_TitleToggleGroup;

    [SerializeField]
    Toggle[] m_FilterToggles;

    [SerializeField]
    ItemBagJewelryGroup m_JewelryGroup;

    [SerializeField]
    GameObject m_NoneItemTip;

    CaptureScreenShotElem m_CaptureScreenShotToShareElem;

    WishPanelControl m_WishPanelControl;

    [SerializeField]
    RectTransform m_ClothToggle;

    [SerializeField]
    RectTransform m_ShoppingCart;

    GamePlayer m_BoyPlayer;

    GamePlayer m_GirlPlayer;

    /// <summary>
    /// Ids of goods this window has put into the cart. The full cart view re-adds them all,
    /// HandleDeleteCartGoods drops one when the cart deletes it, and AlreadyHide clears the list.
    /// </summary>
    List<int> m_ShoppingCartAllIdList = new List<int>();

    /// <summary>
    /// Pooled grid slots for the paged view. RefreshView reuses them in order and only instantiates
    /// when a page needs more slots than exist.
    /// </summary>
    List<MallGoodElement> m_ItemList = new List<MallGoodElement>();

    /// <summary>
    /// Pooled slots for the recommended-suit list, reused the same way by RefreshRecommendView and
    /// hidden past the current suit's length.
    /// </summary>
    List<MallGoodElement> m_RecommendClothList = new List<MallGoodElement>();

    /// <summary>
    /// Maps a filter type to the two ends of an inclusive range of "other" detail types: index 0 is
    /// the first value and index 1 the last. Start fills it for Accessories only, so
    /// ShowOtherToggles and the m_IsOther branch of RefreshData need a key that Start registered.
    /// </summary>
    Dictionary<EMomoMallGoodFilterType, List<EMomoMallDetailToggleType>> m_ExistOtherTypes = new Dictionary<EMomoMallGoodFilterType, List<EMomoMallDetailToggleType>>();

    /// <summary>
    /// Goods for the current filter after the other-range, couple and sort steps. RefreshView reads
    /// pages from it, so it must be rebuilt by RefreshData before paging.
    /// </summary>
    List<Protocols.MomoGoods> m_MallGoodList = new List<Protocols.MomoGoods>();

    EMomoMallGoodFilterType m_CurMallGoodFilterType = EMomoMallGoodFilterType.Clothes;
    /// <summary>
    /// Setting the filter through this property also resets the detail type and the recommend flag,
    /// then redraws the right-hand toggles. ShowTag and ReadyToShow write the backing field
    /// directly and skip these side effects.
    /// </summary>
    public EMomoMallGoodFilterType CurMallGoodFilterType
    {
        get { return m_CurMallGoodFilterType; }
        private set
        {
            m_CurMallGoodFilterType = value;

            // Recommend is the only filter that opens the suit view; every other filter starts on
            // the All detail type. The backing field is written instead of
            // IsShowRecommendCollocation, so no RefreshAll runs here.
            if (m_CurMallGoodFilterType == EMomoMallGoodFilterType.Recommend)
            {
                m_CurMallGoodDetailType = EMomoMallDetailToggleType.RecommendCollocation;
                m_IsShowRecommendCollocation = true;
            }
            else
            {
                m_CurMallGoodDetailType = EMomoMallDetailToggleType.All;
                m_IsShowRecommendCollocation = false;
            }
            ShowRightToggles(m_CurMallGoodFilterType, m_CurMallGoodDetailType);
        }
    }

    /// <summary>
    /// Detail sub-filter paired with m_CurMallGoodFilterType when RefreshData queries
    /// MomoMallData.GetGoodsFilter.
    /// </summary>
    EMomoMallDetailToggleType m_CurMallGoodDetailType = EMomoMallDetailToggleType.None;

    bool m_IsCouple = false;

    /// <summary>
    /// True when the Other box was visible at the moment a detail toggle was clicked. Together with
    /// the All detail type, it makes RefreshData keep only goods that match the "other" range.
    /// </summary>
    bool m_IsOther = false;

    int m_CurrentPage = 1;

    int m_TotalPage = 1;

    /// <summary>
    /// One-based position in m_RecommendSuitIdList; RefreshAll subtracts one before indexing.
    /// </summary>
    int m_CurrentSuitIndex = 1;

    int m_TotalSuitCount = 1;

    List<int> m_RecommendSuitIdList;

    /// <summary>
    /// The sex whose preview model is on screen. GetCurPlayer, RefreshCartTips and the goods
    /// queries all read it, while GetMainPlayer follows the logged-in player's own sex.
    /// </summary>
    Protocols.ESex m_CurShowSex;
    Protocols.ESex CurShowSex
    {
        get { return m_CurShowSex; }
        set
        {
            m_CurShowSex = value;
        }
    }

    /// <summary>
    /// Current price ordering, cycled by OnChangeGoodsSort and applied in MonoGoodsSort. CreateRole
    /// resets it to Default on each show.
    /// </summary>
    MomoMallGoodSortType m_CurMallGoodSortType;

    bool m_IsShowRecommendCollocation = false;

    /// <summary>
    /// Writing this flag refreshes the view only after CreateRole has finished, so toggle callbacks
    /// fired while the window is still building do not run RefreshAll on half-built players.
    /// </summary>
    bool IsShowRecommendCollocation
    {
        get { return m_IsShowRecommendCollocation; }
        set
        {
            m_IsShowRecommendCollocation = value;
            if (m_HasInited)
            {
                RefreshAll();
            }
        }
    }

    /// <summary>
    /// Wraps around instead of clamping. For example, with three suits, setting 4 gives 1 and
    /// setting 0 gives 3. m_TotalSuitCount must be updated before this is set.
    /// </summary>
    int CurrentSuitIndex
    {
        get { return m_CurrentSuitIndex; }
        set
        {
            m_CurrentSuitIndex = value;
            if (m_CurrentSuitIndex > m_TotalSuitCount)
            {
                m_CurrentSuitIndex = 1;
            }
            if (m_CurrentSuitIndex < 1)
            {
                m_CurrentSuitIndex = m_TotalSuitCount;
            }
        }
    }

    /// <summary>
    /// Values outside 1..m_TotalPage are ignored, and the page buttons are left as they were. An
    /// accepted value disables the previous-page button on page 1 and the next-page button on the
    /// last page. With m_TotalPage 1, both buttons are disabled.
    /// </summary>
    int CurrentPage
    {
        get { return m_CurrentPage; }
        set
        {
            if (value > 0 && value <= m_TotalPage)
            {
                m_CurrentPage = value;
                if (m_CurrentPage <= 1)
                {
                    m_PrePageButton.interactable = false;
                }
                else
                {
                    m_PrePageButton.interactable = true;
                }

                if (m_CurrentPage >= m_TotalPage)
                {
                    m_NextPageButton.interactable = false;
                }
                else
                {
                    m_NextPageButton.interactable = true;
                }
            }
        }
    }

    /// <summary>
    /// Set at the end of CreateRole and cleared by AlreadyHide and CloseMall. It gates RefreshAll
    /// calls that come from toggles and the sex buttons.
    /// </summary>
    bool m_HasInited = false;
    /// <summary>
    /// False while a recommended suit is being put on the model. The previous-suit and next-suit
    /// buttons refuse to switch until TryOnClothGroup sets it back to true.
    /// </summary>
    bool m_HasFinished = false;
    /// <summary>
    /// The running RefreshView coroutine, kept so that a new page or filter stops it before
    /// starting another one that would write into the same pooled slots.
    /// </summary>
    Coroutine m_CurCoroutine;

    /// <summary>
    /// Good whose element is highlighted, passed to every InitItem call. It is reset to -1 on each
    /// show, before anything is picked.
    /// </summary>
    int m_CurSelectGoodId = -1;

    /// <summary>
    /// Entry point each time the window opens. uiData, when present, must be a List&lt;int&gt;
    /// whose first entry is a filter type and whose second entry is a detail type. The models and
    /// goods are built later, asynchronously, in CreateRole.
    /// </summary>
    protected override void ReadyToShow(object uiData)
    {
        Protocols.GetUpdateGoodsListReq req = new Protocols.GetUpdateGoodsListReq();
        req.version = MomoMallData.Instance.MallVersion;
        ClientNet.SendMessage(req);
        // The version request is sent at once and then every ten seconds, starting one second
        // later. Each reply raises L2U_GetUpdateGoodsListRsp, which rebuilds the current view.
        InvokeRepeating("SendMallVersionReq", 1, 10);
        if (uiData != null)
        {
            List<int> param = (List<int>)uiData;
            m_CurMallGoodFilterType = (EMomoMallGoodFilterType)param[0];
            m_CurMallGoodDetailType = (EMomoMallDetailToggleType)param[1];
        }
        m_TitleToggleGroup.SetAllTogglesOff();
        m_TitleToggleGroup.gameObject.SetActive(false);
        m_BuyAllButtonPoint.gameObject.SetActive(false);
        m_ShoppingCartPoint.gameObject.SetActive(false);
        m_WishListPoint.gameObject.SetActive(false);
        m_WishButton.gameObject.SetActive(ServerSetting.SwitchSetting.wishSetting);

        // The loading indicator stays up until CreateRole finishes building the first preview
        // body.
        CommonUI.Instance.LoadingControl.ShowLoading(true);
        ChangeUIState(EUIState.Loading);

        m_CurSelectGoodId = -1;
        
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);

        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);

        RefreshOwnMoney();
        ReFreshWishPoint();

        // The share-screenshot overlay and the wish panel are instantiated once and kept across
        // shows. Later shows only re-toggle them: the overlay follows the Share switch, and the
        // wish panel stays hidden until opened.
        if (m_CaptureScreenShotToShareElem == null)
        {
            m_CaptureScreenShotToShareElem = Instantiate(m_ScreenShotPrefab).GetComponent<CaptureScreenShotElem>();

            RectTransform view_rect = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
            view_rect.transform.SetParent(transform);
            view_rect.localScale = Vector3.one;
            view_rect.anchoredPosition3D = Vector3.zero;
            view_rect.offsetMin = Vector2.zero;
            view_rect.offsetMax = Vector2.zero;
        }
        m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
        m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.Mall);

        if (m_WishPanelControl == null)
        {
            m_WishPanelControl = Instantiate(m_PreWishPanel).GetComponent<WishPanelControl>();
            m_WishPanelControl.gameObject.SetActive(false);
            var rect = m_WishPanelControl.GetComponent<RectTransform>();
            rect.SetParent(transform);
            rect.offsetMin = new Vector2(0, 0);
            rect.offsetMax = new Vector2(1, 1);
            rect.anchoredPosition3D = Vector3.zero;
            rect.localScale = Vector3.one;
        }
        // Wish data is fetched once per session. The net-wait indicator blocks input until the
        // matching response arrives, and that response refreshes the wish badge through
        // L2U_PlayerGetWishRsp.
        if (!WishLogic.wishLogic.HasInitOwnWishData)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_WISH_RSP);
            WishLogic.wishLogic.RequestOwnWishData(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        }

        m_NoneItemTip.SetActive(false);

        m_JewelryGroup.OnJewelryItemClickAction = OnClickJewelryBtn;

        CurShowSex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
        m_TitleToggleGroup.gameObject.SetActive(true);
        // CreateRole runs as a coroutine because building a player body spans several frames.
        // Fields it sets, such as the two players, are null until it reaches them.
        StartCoroutine(CreateRole());

        GuideData.Instance.Trigger(EGuideStep.Mall_ShowMoney);

        // 触发新手指引用
        EventManager.BroadcastU2UEvent<EWndID, bool>("U2U_UIWindowChanged", WndID, true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Hooks the guide steps and the network and UI events this window reacts to. Each listener
    /// here must have a matching removal in OnDoDisable with the same name and signature.
    /// </summary>
    protected override void OnDoEnable()
    {
        GuideData.Instance.RegisterResponse(EGuideStep.Mall_ShowMoney, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Mall_ClickClothToggle, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Mall_ClickHairToggle, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Mall_ClickGoodItem, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Mall_ClickBuyBtn, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.Mall_ClickShoppingCartBtn, ShowGuide);

        EventManager.AddL2UEventListener<PlayerBuyMerchandiseRsp>("L2U_PlayerBuyMerchandiseRsp", OnHandleMallBuyMerchandiseRSP);
        EventManager.AddU2UEventListener("U2U_RefreshCartTips", RefreshCartTips);
        EventManager.AddL2UEventListener<Dictionary<int, ErrorID>, Dictionary<int, int>>("L2U_Mall_EquipMultiRsp", OnHandleEquipedItem);
        EventManager.AddL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
        EventManager.AddL2UEventListener<PlayerAddWishRsp>("L2U_PlayerAddWishRsp", OnHandleAddWishRsp);
        EventManager.AddL2UEventListener<Protocols.Protocol>("L2U_Wish_PlayerRemoveWishRsp", HandleRemoveWishRsp);
        EventManager.AddU2UEventListener<int>("U2U_DeleteGoods", HandleDeleteCartGoods);
        EventManager.AddL2UEventListener<Protocols.Protocol>("L2U_Wish_PlayerGetWishItemRsp", HandleGetWishItemRsp);

        EventManager.AddL2UEventListener("L2U_PlayerGetWishRsp", ReFreshWishPoint);
        EventManager.AddL2UEventListener("L2U_GetUpdateGoodsListRsp", HandleUdateGoodsListRsp);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerBuyMerchandiseRsp>("L2U_PlayerBuyMerchandiseRsp", OnHandleMallBuyMerchandiseRSP);
        EventManager.RemoveU2UEventListener("U2U_RefreshCartTips", RefreshCartTips);
        EventManager.RemoveL2UEventListener<Dictionary<int, ErrorID>, Dictionary<int, int>>("L2U_Mall_EquipMultiRsp", OnHandleEquipedItem);
        EventManager.RemoveL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
        EventManager.RemoveL2UEventListener<PlayerAddWishRsp>("L2U_PlayerAddWishRsp", OnHandleAddWishRsp);
        EventManager.RemoveL2UEventListener<Protocols.Protocol>("L2U_Wish_PlayerRemoveWishRsp", HandleRemoveWishRsp);
        EventManager.RemoveU2UEventListener<int>("U2U_DeleteGoods", HandleDeleteCartGoods);
        EventManager.RemoveL2UEventListener<Protocols.Protocol>("L2U_Wish_PlayerGetWishItemRsp", HandleGetWishItemRsp);

        EventManager.RemoveL2UEventListener("L2U_PlayerGetWishRsp", ReFreshWishPoint);
        EventManager.RemoveL2UEventListener("L2U_GetUpdateGoodsListRsp", HandleUdateGoodsListRsp);
    }

    /// <summary>
    /// Same request as the one sent in ReadyToShow, and driven by its InvokeRepeating. It reports
    /// the locally known mall version, so the response can carry a newer goods list.
    /// </summary>
    private void SendMallVersionReq()
    {
        Protocols.GetUpdateGoodsListReq req = new Protocols.GetUpdateGoodsListReq();
        req.version = MomoMallData.Instance.MallVersion;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// Undoes ReadyToShow: it detaches the shared panels, destroys both preview players and the
    /// pooled goods elements, stops timed invokes, and clears the cart-id memory, so the next show
    /// starts fresh.
    /// </summary>
    protected override void AlreadyHide()
    {
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.ChangeRemarkName.Free();

        StopCoroutine("CreateRole");

        // Both players are destroyed even though only one is shown, because CreateRole creates
        // both on every show.
        GamePlayer.DestoryPlayer(m_BoyPlayer);
        GamePlayer.DestoryPlayer(m_GirlPlayer);

        m_ModelView.texture = null;

        // Atlases are released inside DestroyAllItems before the element objects are destroyed.
        DestroyAllItems();
        CancelInvoke();

        m_HasInited = false;

        m_ShoppingCartAllIdList.Clear();

        HideGuide();

        CancelInvoke("SendMallVersionReq");
        // 触发新手指引用
        EventManager.BroadcastU2UEvent<EWndID, bool>("U2U_UIWindowChanged", WndID, false, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    /// <summary>
    /// Response to the equip-multi request sent after a purchase. A null errorDict means everything
    /// equipped, so the worn outfit is saved as a collocation. Otherwise, each failed part is
    /// logged with its error and with the item id looked up in equipDict by the same key.
    /// </summary>
    void OnHandleEquipedItem(Dictionary<int, ErrorID> errorDict, Dictionary<int, int> equipDict)
    {
        if (errorDict != null)
        {
            foreach (var errorInfo in errorDict)
            {
                GlobalFunc.Log("Part : "+ ((StaticData.EItemType)errorInfo.Key + "  ErrorID: " + errorInfo.Value + " IitemID:" + equipDict[errorInfo.Key]));
            }
        }
        else
        {
            SaveCurrentCollocation();
        }
    }

    /// <summary>
    /// Stores the outfit on the main-sex model as collocation 0, using bag item ids. It does
    /// nothing when the main model's sex differs from the logged-in player's sex. No request is
    /// sent when no worn part maps to an owned bag item.
    /// </summary>
    void SaveCurrentCollocation()
    {
        GamePlayer player = GetMainPlayer();
        if (player.PlayerAttr.AttrData.Sex != GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
        {
            return;
        }

        Dictionary<int, int> clothesGroup = new Dictionary<int, int>();
        // Walks part-type values from None up to 29. A part is added only when the model wears a
        // cloth whose module name resolves to an item in the bag.
        for (StaticData.EItemType partType = StaticData.EItemType.None; (int)partType < 30; ++partType)
        {
            ClothData clothData = player.RoleFitting.GetCloth(partType);
            string moduleName = clothData == null ? string.Empty : clothData.ItemStaticData.ModuleName;
            if (!string.IsNullOrEmpty(moduleName))
            {
                BasicItem item = ItemBagLogic.Instance.GetItem(partType, moduleName);
                if (item != null)
                {
                    clothesGroup.Add((int)partType, item.m_nId);
                }
            }
        }

        if (clothesGroup.Count > 0)
        {
            SaveClothesGroupReq req = new SaveClothesGroupReq();
            // The group id is fixed at 0, so a collocation without a stored name gets the
            // "Item_CollocationCurrent" tip text as its name.
            req.clothesGroupId = 0;
            req.dictClothesGroup = clothesGroup;

            Collocation collocation = ItemBagLogic.Instance.GetCollocationById(req.clothesGroupId);
            string groupName = string.Empty;
            if (collocation == null)
            {
                switch (req.clothesGroupId)
                {
                    case 0: groupName = SystemTips.GetTipsContent("Item_CollocationCurrent"); break;
                    case 1: groupName = SystemTips.GetTipsContent("Item_CollocationOne"); break;
                    case 2: groupName = SystemTips.GetTipsContent("Item_CollocationTwo"); break;
                    case 3: groupName = SystemTips.GetTipsContent("Item_CollocationThree"); break;
                    case 4: groupName = SystemTips.GetTipsContent("Item_CollocationFour"); break;
                    case 5: groupName = SystemTips.GetTipsContent("Item_CollocationFive"); break;
                }
            }
            else
            {
                groupName = collocation.Name;
            }
            req.clothesGroupName = groupName;

            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_SAVE_CLOTHES_GROUP_RSP);
        }
    }

    /// <summary>
    /// After a successful purchase, only the slots whose equipment changed on the main-sex model
    /// are sent to the server. The reply comes back through L2U_Mall_EquipMultiRsp to
    /// OnHandleEquipedItem.
    /// </summary>
    protected void OnHandleMallBuyMerchandiseRSP(PlayerBuyMerchandiseRsp rsp)
    {
        if (rsp.error == ErrorID.Succeed)
        {
            ItemEquipMultiReq req = new ItemEquipMultiReq();

            req.dictChangedEquipment = GetMainPlayer().RoleFitting.GetChangedEquipedItems();
            if (req.dictChangedEquipment.Count > 0)
            {
                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_EQUIP_MULTI_RSP);
            }
        }
    }

    /// <summary>
    /// StartCoroutine can't run on an inactive object, so guide responses that arrive while the
    /// window is hidden are dropped.
    /// </summary>
    void ShowGuide()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    /// <summary>
    /// Lets every pooled element, in both lists, and the jewelry group free their sprite atlases;
    /// null entries are skipped.
    /// </summary>
    void ReleaseItemAtlas()
    {
        if (m_ItemList != null)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                MallGoodElement element = m_ItemList[i];
                if (element != null)
                {
                    element.ReleaseAtlas();
                }
            }
        } 
        
        if (m_RecommendClothList != null)
        {
            for (int i = 0; i < m_RecommendClothList.Count; i++)
            {
                MallGoodElement element = m_RecommendClothList[i];
                if (element != null)
                {
                    element.ReleaseAtlas();
                }
            }
        }

        m_JewelryGroup.ReleaseJewelryAtlas();
    }

    /// <summary>
    /// The guide overlay is shared by other windows, so it is freed only when it is currently
    /// parented to this window.
    /// </summary>
    void HideGuide()
    {
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf && CommonUI.Instance.CommonGuide.transform.parent == transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    /// <summary>
    /// Highlights the control for the current guide step, using RectTransform positions read one
    /// frame after the step fires.
    /// </summary>
    IEnumerator DrawGuide()
    {
        yield return null;

        // Scrolling is turned off during the two steps that point at m_ItemList[0], so a page
        // swipe cannot move that first item away from the highlight. These steps need at least one
        // pooled element.
        if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickGoodItem ||
            GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickBuyBtn)
        {
            m_PageScrollRect.enabled = false;
        }
        else
        {
            m_PageScrollRect.enabled = true;
        }

        if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ShowMoney)
        {
            RectTransform rect = m_TxtDaiJinQuanNum.gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(rect.position, rect.rect) });
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickClothToggle)
        {
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_ClothToggle.position, m_ClothToggle.rect) });
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickHairToggle)
        {
            // The hair toggle is taken to be entry 1 of the right-hand toggles, so it is
            // highlighted only when more than one toggle exists.
            if (m_RightToggleParent.ToggleItems != null && m_RightToggleParent.ToggleItems.Count > 1)
            {
                RectTransform rect = m_RightToggleParent.ToggleItems[1].GetComponent<RectTransform>();
                CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(rect.position, rect.rect) });
            }
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickGoodItem)
        {
            RectTransform rect = m_ItemList[0].gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(rect.position, rect.rect) });
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickBuyBtn)
        {
            RectTransform rect = m_ItemList[0].BuyBtn;
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(rect.position, rect.rect) });
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickShoppingCartBtn)
        {
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_ShoppingCart.position, m_ShoppingCart.rect) });
        }
    }

    /// <summary>
    /// Sets both filter fields directly, without the CurMallGoodFilterType setter's reset, so a
    /// caller-chosen detail type survives into ShowRightToggles.
    /// </summary>
    public void ShowTag(EMomoMallGoodFilterType filterType, EMomoMallDetailToggleType detailType)
    {
        m_CurMallGoodFilterType = filterType;
        m_CurMallGoodDetailType = detailType;
        ShowRightToggles(m_CurMallGoodFilterType, m_CurMallGoodDetailType);
    }

    /// <summary>
    /// Removes a good from the shared mall data and rebuilds whichever view is showing. The
    /// argument must actually be a MomoGoods, or the cast yields null.
    /// </summary>
    public void Remove(Protocols.Goods goods)
    {
        MomoGoods removeGoods = (goods as MomoGoods);
        MomoMallData.Instance.RemoveGoods(removeGoods);
        RefreshAll();
    }

    /// <summary>
    /// 打开心愿面板
    /// </summary>
    /// <param name="good"></param>
    public void OnShowWishOption(Protocols.MomoGoods good)
    {
        m_WishPanelControl.RefreshData(good);
    }

    public void RefreshOwnMoney()
    {
        m_TxtMBNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_TxtDaiJinQuanNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
        m_TxtGbNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG.ToString();
    }

    /// <summary>
    /// Adds a good to the cart, with three outcomes: a no-sell good shows an OK box; a good already
    /// in the cart shows a duplicate bubble; otherwise the good is added, remembered in
    /// m_ShoppingCartAllIdList and the badges are refreshed. Unknown ids do nothing.
    /// </summary>
    public void PutGoodShoppingCart(int goodId)
    {
        MomoGoods momoGood = MomoMallData.Instance.GetMomoGoodByGoodId(goodId);
        if (momoGood != null)
        {
            if (momoGood.IsNoSell)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_CannotAddtoShoppingCart"), string.Empty, null));
            }
            else
            {
                if (ShoppingCartData.Instance.GetCartGoodByGoodId(goodId) != null)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_DuplicateAddToShoppingCart"));
                }
                else
                {
                    ShoppingCartData.Instance.AddCartGood(goodId);
                    if (!m_ShoppingCartAllIdList.Contains(goodId))
                    {
                        m_ShoppingCartAllIdList.Add(goodId);
                    }
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_SuccessAddtoShoppingCart"));
                    RefreshCartTips();
                }
                // The cart-button guide step fires after the duplicate path as well as after a
                // real add.
                GuideData.Instance.Trigger(EGuideStep.Mall_ClickShoppingCartBtn);
            }
        }
    }

    /// <summary>
    /// Checks the model currently on screen, not necessarily the player's own sex.
    /// </summary>
    public bool IsOnCloth(StaticData.ItemStaticData clothRes)
    {
        return GetCurPlayer().RoleFitting.IsOnCloth(clothRes);
    }

    /// <summary>
    /// Updates two badges. The cart badge shows whenever the cart is non-empty. The buy-all badge
    /// counts cart goods that are equipment worn by the shown model and that are either not owned
    /// or owned with m_nLeftLiveTime above zero.
    /// </summary>
    public void RefreshCartTips()
    {
        List<CartGood> list = ShoppingCartData.Instance.GetCartGoodList();
        int onCount = 0;
        int totalCount = list.Count;

        // The buy-all badge applies only while the shown model has the player's own sex, since the
        // other model's outfit cannot be bought for this player.
        if (m_CurShowSex == GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                var itemStaticData = list[i].itemStaticData;
                if (itemStaticData.IsEquip() && IsOnCloth(itemStaticData))
                {
                    BasicItem item = ItemBagLogic.Instance.GetItem((StaticData.EItemType)itemStaticData.Type, itemStaticData.Id);
                    if (item == null || (item != null && item.m_nLeftLiveTime > 0))
                        ++onCount;
                }
            }

            m_BuyAllButtonPoint.gameObject.SetActive(onCount > 0);
        }
        else
        {
            m_BuyAllButtonPoint.gameObject.SetActive(false);
        }

        m_ShoppingCartPoint.gameObject.SetActive(totalCount > 0);
    }

    //心愿单提示
    public void ReFreshWishPoint()
    {
        // Shows the wish badge as soon as any wish item has reached its needed star count. An
        // empty or null list, or no finished wish, hides the badge.
        if (WishLogic.wishLogic.OwnWishData.WishItems != null &&
            WishLogic.wishLogic.OwnWishData.WishItems.Count > 0)
        {
            for(int i=0;i< WishLogic.wishLogic.OwnWishData.WishItems.Count;i++)
            {
                if (WishLogic.wishLogic.OwnWishData.WishItems[i].wishStar == WishLogic.wishLogic.OwnWishData.WishItems[i].needWishStar)
                {
                    m_WishListPoint.gameObject.SetActive(true);
                    return;
                }
            }
            m_WishListPoint.gameObject.SetActive(false);
        }
        else
        {
            m_WishListPoint.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Picks a try-on animation by body region: ids 1 through 4 cover head, upper body, wing or
    /// shoulder or pet, and lower body. It then puts the cloth on whatever its type. Types not
    /// listed play no animation and leave pending invokes running.
    /// </summary>
    public void OnTryOnCloth(StaticData.ItemStaticData itemStaticData)
    {
        switch ((StaticData.EItemType)itemStaticData.Type)
        {
            case StaticData.EItemType.Accessory_Hat:
            case StaticData.EItemType.Accessory_Face:
            case StaticData.EItemType.Cloth_Hair:
            case StaticData.EItemType.Cloth_Head:
                {
                    CancelInvoke();
                    PlayTryOnAnimation(1);
                }
                break;
            case StaticData.EItemType.Cloth_Coat:
            case StaticData.EItemType.Cloth_Suit:
            case StaticData.EItemType.Accessory_RightCane:
            case StaticData.EItemType.Accessory_LeftCane:
            case StaticData.EItemType.Accessory_Wrist:
            case StaticData.EItemType.Cloth_Hand:
            case StaticData.EItemType.Accessory_Arm:
                {
                    CancelInvoke();
                    PlayTryOnAnimation(2);
                }
                break;
            case StaticData.EItemType.Cloth_Pant:
            case StaticData.EItemType.Cloth_Shoes:
            case StaticData.EItemType.Surface_Shirt:
            case StaticData.EItemType.Surface_Sock:
            case StaticData.EItemType.Accessory_Hip:
            case StaticData.EItemType.Accessory_Leg:
                {
                    CancelInvoke();
                    PlayTryOnAnimation(4);
                }
                break;
            case StaticData.EItemType.Accessory_Wing:
            case StaticData.EItemType.Accessory_Shoulder:
            case StaticData.EItemType.Pet:
                {
                    CancelInvoke();
                    PlayTryOnAnimation(3);
                }
                break;
        }
        StartCoroutine(TryOnCloth(itemStaticData));
    }

    /// <summary>
    /// Wraps the static data in a new ClothData so TryOffCloth can remove it and reset the matching
    /// jewelry slot.
    /// </summary>
    public void OnTryOffCloth(StaticData.ItemStaticData itemStaticData)
    {
        StartCoroutine(TryOffCloth(new ClothData(itemStaticData)));
    }

    /// <summary>
    /// A jewelry slot click removes that piece from the shown model. The buy-all badge is
    /// recomputed only when the shown model has the player's own sex.
    /// </summary>
    public void OnClickJewelryBtn(ClothData itemData)
    {
        StartCoroutine(TryOffCloth(itemData));
        if (GetCurPlayer().PlayerAttr.AttrData.Sex == GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
            RefreshCartTips();
    }

    public void OnClickOtherBoxClose()
    {
        m_OtherBox.SetActive(false);
    }

    /// <summary>
    /// Suit switching waits for m_HasFinished, so a second click cannot start a new try-on while
    /// TryOnClothGroup is still dressing the model.
    /// </summary>
    public void OnClickPreSuitButton()
    {
        if (m_HasFinished)
        {
            // The CurrentSuitIndex setter wraps, so going back from suit 1 lands on the last suit.
            --CurrentSuitIndex;
            RefreshAll();
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Error_ActionTooFast"));
        }
    }

    public void OnClickNextSuitButton()
    {
        if (m_HasFinished)
        {
            ++CurrentSuitIndex;
            RefreshAll();
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Error_ActionTooFast"));
        }
    }

    public void OnClickRechargeBtn()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    /// <summary>
    /// Page changes restart RefreshView on the already filtered list, without re-querying or
    /// re-sorting the goods.
    /// </summary>
    public void OnClickPrePageButton()
    {
        if (CurrentPage > 1)
        {
            --CurrentPage;
            if (m_CurCoroutine != null)
            {
                StopCoroutine(m_CurCoroutine);
            }
            m_CurCoroutine = StartCoroutine(RefreshView());
        }
    }

    public void OnClickNextPageButton()
    {
        if (CurrentPage < m_TotalPage)
        {
            ++CurrentPage;
            if (m_CurCoroutine != null)
            {
                StopCoroutine(m_CurCoroutine);
            }
            m_CurCoroutine = StartCoroutine(RefreshView());
        }
    }

    /// <summary>
    /// Records the selected good and re-marks every element in whichever list is visible, so
    /// exactly the matching element shows the highlight.
    /// </summary>
    public void UpdateGoodsHightLightState(int goodId)
    {
        m_CurSelectGoodId = goodId;
        List<MallGoodElement> showList = m_IsShowRecommendCollocation ? m_RecommendClothList : m_ItemList;
        for (int i = 0; i < showList.Count; ++i)
        {
            showList[i].ChangeHightLightState(m_CurSelectGoodId);
        }

        GuideData.Instance.Trigger(EGuideStep.Mall_ClickBuyBtn);
    }

    /// <summary>
    /// Opens the cart window. With onlySuit true, every piece on the main-sex model that is a mall
    /// good is added first. Owned items with m_nLeftLiveTime below zero are skipped. With onlySuit
    /// false, every id remembered in m_ShoppingCartAllIdList is re-added.
    /// </summary>
    public void OnShowShoppingCart(bool onlySuit)
    {
        if (onlySuit)
        {
            GamePlayer mainPlayer = GetMainPlayer();
            ClothData[] outfits = mainPlayer.RoleFitting.FittingCloths;
            for (int i = 0; i < outfits.Length; ++i)
            {
                if (outfits[i] != null)
                {
                    Protocols.MomoGoods goods = MomoMallData.Instance.GetMomoGoodByItemId(outfits[i].ItemStaticData.Id);
                    if (goods != null)
                    {
                        BasicItem item = ItemBagLogic.Instance.GetItem((StaticData.EItemType)outfits[i].ItemStaticData.Type, outfits[i].ItemStaticData.Id);
                        if (item != null && item.m_nLeftLiveTime < 0)
                            continue;
                        ShoppingCartData.Instance.AddCartGood(goods.Id);
                        m_ShoppingCartAllIdList.Add(goods.Id);
                    }
                }
            }
            RefreshCartTips();
        }
        else
        {
            for (int i = 0; i < m_ShoppingCartAllIdList.Count; ++i)
            {
                ShoppingCartData.Instance.AddCartGood(m_ShoppingCartAllIdList[i]);
            }
        }

        // Each cart entry is flagged as equipped or not according to the shown model, so the cart
        // window can tell worn pieces apart.
        List<CartGood> mallCartGoods = ShoppingCartData.Instance.GetCartGoodList();
        for (int i = 0; i < mallCartGoods.Count; ++i)
        {
            if (IsOnCloth(mallCartGoods[i].itemStaticData))
            {
                mallCartGoods[i].IsEquiped = true;
            }
            else
            {
                mallCartGoods[i].IsEquiped = false;
            }
        }
        UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.MallCart);
    }

    public void OnShowWishPanel()
    {
        CommonUI.Instance.WishView.ShowView(WishLogic.wishLogic.OwnWishData,GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
    }

    /// <summary>
    /// Puts the shown model back into saved clothes. The player's own sex reloads its stored
    /// outfit, while the other sex is stripped of part types None through 29 and re-dressed in
    /// default equipment.
    /// </summary>
    public void OnReturnSaveEquiped()
    {
        GamePlayer player = GetCurPlayer();
        if (player != null)
        {
            if (player.PlayerAttr.AttrData.Sex == GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
            {
                player.RoleFitting.InitClothInfo();
            }
            else
            {
                for (StaticData.EItemType partType = StaticData.EItemType.None; (int)partType < 30; ++partType)
                {
                    player.RoleFitting.ChangeCloth(partType, null);
                }

                Dictionary<StaticData.EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(player.PlayerAttr.AttrData.Sex);
                foreach (var curEquip in defaultEquips)
                {
                    StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(curEquip.Value);
                    player.RoleFitting.ChangeCloth(curEquip.Key, new ClothData(item));
                }
            }
            RefreshCartTips();
            ResetAllJewelryBtn(player);
            // The body rebuild runs on GameMain's coroutine host, so it is not tied to this
            // window's enable state.
            GameMain.maingame.StartCoroutine(player.RoleFitting.InitClothBody());
        }
    }

    /// <summary>
    /// Shared handler for both toggle groups. Only the toggle turning on is handled. Its ToggleType
    /// string is parsed first as a filter type, and otherwise as a detail type. A string that
    /// matches neither enum is ignored.
    /// </summary>
    public void OnClickToggleItem(Toggle toggle)
    {
        if (!toggle.isOn)
        {
            return;
        }

        MallGoodsToggleItem item = toggle.GetComponent<MallGoodsToggleItem>();
        string type = item.ToggleType;
        if (System.Enum.IsDefined(typeof(EMomoMallGoodFilterType), type))
        {
            CurMallGoodFilterType = (EMomoMallGoodFilterType)System.Enum.Parse(typeof(EMomoMallGoodFilterType), type);
            if (m_CurMallGoodFilterType == EMomoMallGoodFilterType.Clothes)
            {
                GuideData.Instance.Trigger(EGuideStep.Mall_ClickHairToggle);
            }
        }
        else if (System.Enum.IsDefined(typeof(EMomoMallDetailToggleType), type))
        {

            // m_IsOther captures whether the Other box was visible when this click happened,
            // before any box change made below.
            m_IsOther = m_OtherBox.activeInHierarchy;
            m_CurMallGoodDetailType = (EMomoMallDetailToggleType)System.Enum.Parse(typeof(EMomoMallDetailToggleType), type);

            if (m_CurMallGoodDetailType == EMomoMallDetailToggleType.Other)
            {

                // Choosing Other only opens the sub-toggle box with All preselected. The goods
                // list is not refreshed until one of those sub-toggles is clicked.
                ShowOtherToggles(this.m_CurMallGoodFilterType, EMomoMallDetailToggleType.All);

            }
            else if (m_CurMallGoodDetailType == EMomoMallDetailToggleType.RecommendCollocation)
            {
                SetCoupleButtonState(false);
                IsShowRecommendCollocation = true;
            }
            else
            {
                SetCoupleButtonState(true);
                IsShowRecommendCollocation = false;
            }
            if (m_CurMallGoodDetailType == EMomoMallDetailToggleType.ClothHair)
            {
                GuideData.Instance.Trigger(EGuideStep.Mall_ClickGoodItem);
            }
        }
    }

    /// <summary>
    /// Flips the couple filter, shows its mark and refreshes. SetCoupleButtonState clears this flag
    /// whenever a filter changes.
    /// </summary>
    public void OnClickCoupleButton()
    {
        m_IsCouple = !m_IsCouple;
        m_CoupleImage.gameObject.SetActive(m_IsCouple);
        RefreshAll();
    }

    public void OnClickItemBagButton()
    {
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (worldScene != null)
            {
                worldScene.ResetCameraInstant();
            }
        }
        UIManager.ShowUISync(EWndID.UI_ItemBag, null, EWndID.UI_MomoMall); // 带上自己的窗口id，关闭时切换

    }

    /// <summary>
    /// Cycles Default, PriceUp, PriceDown and back to Default, updating the sort icon before the
    /// list is re-sorted in RefreshAll.
    /// </summary>
    public void OnChangeGoodsSort()
    {
        if (m_CurMallGoodSortType == MomoMallGoodSortType.Default)
        {
            m_CurMallGoodSortType = MomoMallGoodSortType.PriceUp;
        }
        else if (m_CurMallGoodSortType == MomoMallGoodSortType.PriceUp)
        {
            m_CurMallGoodSortType = MomoMallGoodSortType.PriceDown;
        }
        else if (m_CurMallGoodSortType == MomoMallGoodSortType.PriceDown)
        {
            m_CurMallGoodSortType = MomoMallGoodSortType.Default;
        }
        SetSortBtnImg();
        RefreshAll();
    }

    /// <summary>
    /// Switches the preview to the female model. The buy-suit button shows only when the player's
    /// own sex is female, and the sex button now offers the opposite sex. Both sex handlers work
    /// the same way with the roles swapped.
    /// </summary>
    public void OnClickGirlButton()
    {
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy())
        {
            m_BuySuitButton.gameObject.SetActive(false);
        }
        else
        {
            m_BuySuitButton.gameObject.SetActive(true);
        }
        m_BoyButton.gameObject.SetActive(true);
        m_GirlButton.gameObject.SetActive(false);

        CurShowSex = Protocols.ESex.Female;
        SetRecommendSuitData(CurShowSex);
        ResetAllJewelryBtn(m_GirlPlayer);

        m_GirlPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
        CreateUICamera(m_GirlPlayer);
        m_FittingZoom.TargetPlayer = m_GirlPlayer;

        if (m_HasInited)
        {
            RefreshAll();
        }

        // The second model's body is built lazily the first time it is shown. The loading
        // indicator covers the build, and BuildPlayer hides it. A body that is already built just
        // replays try-on animation 0.
        if (!m_GirlPlayer.BodyReady)
        {
            CommonUI.Instance.LoadingControl.ShowLoading(true);
            StartCoroutine(BuildPlayer(m_GirlPlayer));
        }
        else
        {
            m_GirlPlayer.RoleAni.PlayerMallTryOnAni(false, 0);
        }
        // The hidden model loses its render camera and moves to the scene layer, so only the shown
        // model renders into m_ModelView.
        m_BoyPlayer.DestroyUICamera();
        m_BoyPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
    }

    public void OnClickBoyButton()
    {
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy())
        {
            m_BuySuitButton.gameObject.SetActive(true);
        }
        else
        {
            m_BuySuitButton.gameObject.SetActive(false);
        }
        m_BoyButton.gameObject.SetActive(false);
        m_GirlButton.gameObject.SetActive(true);

        CurShowSex = Protocols.ESex.Male;
        SetRecommendSuitData(CurShowSex);
        ResetAllJewelryBtn(m_BoyPlayer);

        m_BoyPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
        CreateUICamera(m_BoyPlayer);
        m_FittingZoom.TargetPlayer = m_BoyPlayer;

        if (m_HasInited)
        {
            RefreshAll();
        }

        if (!m_BoyPlayer.BodyReady)
        {
            CommonUI.Instance.LoadingControl.ShowLoading(true);
            StartCoroutine(BuildPlayer(m_BoyPlayer));
        }
        else
        {
            m_BoyPlayer.RoleAni.PlayerMallTryOnAni(true, 0);
        }
        m_GirlPlayer.DestroyUICamera();
        m_GirlPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
    }

    /// <summary>
    /// With items still in the cart, a yes/no box offers to record the cart before closing.
    /// Choosing to keep shopping passes null and leaves the window open.
    /// </summary>
    public void OnCloseMall()
    {
        List<CartGood> mallGoods = ShoppingCartData.Instance.GetCartGoodList();
        if (mallGoods.Count > 0)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Mall_CloseShoppigCartTips"), string.Empty, null),
                SystemTips.GetTipsContent("Mall_AddtoFavorites"), RecordAndCloseMall,
                SystemTips.GetTipsContent("Mall_ContinueShopping"), null);
        }
        else
        {
            CloseMall();
        }
    }

    /// <summary>
    /// 将当前列表中的物品穿戴在模型上（保证能显示的情况下）
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    public IEnumerator TryOnClothGroup(List<Protocols.MomoGoods> list)
    {
        // Dresses the shown model in a recommended suit. It strips every part, puts on defaults
        // for that sex, then tries on each listed item over them. The badges and jewelry buttons
        // update before the body rebuild is stepped frame by frame.
        GamePlayer player = GetCurPlayer();

        if (player != null)
        {
            // clean player equips
            for (StaticData.EItemType partType = StaticData.EItemType.None; (int)partType < 30; ++partType)
            {
                player.RoleFitting.ChangeCloth(partType, null);
            }

            // equip default items
            Dictionary<StaticData.EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(player.PlayerAttr.AttrData.Sex);
            foreach (var curEquip in defaultEquips)
            {
                StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(curEquip.Value);
                player.RoleFitting.ChangeCloth(curEquip.Key, new ClothData(item));
            }

            // Items with no static data are skipped, so a suit with unknown ids still shows its
            // remaining pieces.
            for (int i = 0; i < list.Count; i++)
            {
                StaticData.ItemStaticData itemStaticData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(list[i].ItemId);

                if (itemStaticData != null)
                {
                    player.RoleFitting.TryOnClothLogic(itemStaticData);
                }
            }

            RefreshCartTips();
            ResetAllJewelryBtn(player);

            var itor = player.RoleFitting.InitClothBody();
            while (itor.MoveNext())
            {
                yield return null;
            }

            // Reached only after the body rebuild has fully run, which re-enables suit switching.
            // A null player leaves m_HasFinished false.
            m_HasFinished = true;
        }
    }

    /// <summary>
    /// 将当前列表中的物品从模型中脱去
    /// </summary>
    public void TryOffClothGroup()
    {
        // 脱掉东西就重新穿上收藏的物品，不再脱去
        OnReturnSaveEquiped();
    }

    /// <summary>
    /// 显示子筛选[配饰]按钮
    /// </summary>
    /// <param name="filterType"></param>
    /// <param name="detailType"></param>
    public void ShowOtherToggles(EMomoMallGoodFilterType filterType, EMomoMallDetailToggleType detailType)
    {
        // The value 4 always leads the Other list. It is followed by every detail type from the
        // range's first value to its last value, inclusive.
        List<EMomoMallDetailToggleType> otherType = m_ExistOtherTypes[filterType];
        m_OtherBox.SetActive(true);
        List<int> showList = new List<int>();
        showList.Add(4);
        for (EMomoMallDetailToggleType type = otherType[0]; type <= otherType[1]; type++)
        {
            showList.Add((int)type);
        }
        m_OtherToggleParent.ShowView(showList, (int)detailType, OnClickToggleItem);
    }

    /// <summary>
    /// 显示类型按钮
    /// </summary>
    public void ShowRightToggles(EMomoMallGoodFilterType filterType, EMomoMallDetailToggleType type = EMomoMallDetailToggleType.None)
    {
        // m_FilterToggles is indexed by the filter enum's integer value, so its order must match
        // that enum.
        m_FilterToggles[(int)filterType].GetComponent<Toggle>().isOn = true;
        List<int> showList = new List<int>();
        EMomoMallDetailToggleType rightIndex;
        EMomoMallDetailToggleType left;
        EMomoMallDetailToggleType right;
        int select;

        // Each filter maps to an inclusive range of detail types, and Props and the default case
        // also turn off the couple button. For example, Clothes lists 4 followed by ClothHair
        // through ClothShose, and Accessories ends with 5 because it has an Other range.
        switch (filterType)
        {
            case EMomoMallGoodFilterType.Recommend:
                left = EMomoMallDetailToggleType.RecommendCollocation;
                right = EMomoMallDetailToggleType.RecommendUnSell;
                SetCoupleButtonState(true);
                break;
            case EMomoMallGoodFilterType.Clothes:
                left = EMomoMallDetailToggleType.ClothHair;
                right = EMomoMallDetailToggleType.ClothShose;
                SetCoupleButtonState(true);
                break;
            case EMomoMallGoodFilterType.Accessories:
                left = EMomoMallDetailToggleType.AccessoriesWing;
                right = EMomoMallDetailToggleType.AccessoriesBottomshirt;
                SetCoupleButtonState(true);
                break;
            case EMomoMallGoodFilterType.Jewelry:
                left = EMomoMallDetailToggleType.JewelryNecklace;
                right = EMomoMallDetailToggleType.JewelryEarring;
                SetCoupleButtonState(true);
                break;
            case EMomoMallGoodFilterType.Props:
                left = EMomoMallDetailToggleType.PropsConsume;
                right = EMomoMallDetailToggleType.PropsOther;
                SetCoupleButtonState(false);
                break;
            default:
                left = EMomoMallDetailToggleType.ClothHair;
                right = EMomoMallDetailToggleType.ClothShose;
                SetCoupleButtonState(false);
                break;
        }
        // Recommend has no leading 4 entry, so its first toggle is RecommendCollocation.
        if (filterType != EMomoMallGoodFilterType.Recommend)
        {
            showList.Add(4);
        }
        for (rightIndex = left; rightIndex <= right; rightIndex++)
        {
            showList.Add((int)rightIndex);
        }
        if (IsExistOther(filterType))
        {
            showList.Add(5);
        }

        // Without an explicit detail type, the first listed entry is selected.
        if (type != EMomoMallDetailToggleType.None)
        {
            select = (int)type;
        }
        else
        {
            select = showList[0];
        }

        m_RightToggleParent.ShowView(showList, select, OnClickToggleItem);
    }

    /// <summary>
    /// Steps the fitting iterator by hand, one frame per step, so the jewelry slot is reset only
    /// after the piece is actually off.
    /// </summary>
    IEnumerator TryOffCloth(ClothData clothData)
    {
        var itor = GetCurPlayer().RoleFitting.TryOffCloth(clothData);
        while (itor.MoveNext())
        {
            yield return null;
        }

        m_JewelryGroup.ResetJewelryItem((StaticData.EItemType)clothData.ItemStaticData.Type);

    }

    /// <summary>
    /// Same stepping as TryOffCloth; the jewelry slot for the item's type is filled once the try-on
    /// iterator ends.
    /// </summary>
    IEnumerator TryOnCloth(StaticData.ItemStaticData itemStaticData)
    {
        var itor = GetCurPlayer().RoleFitting.TryOnCloth(itemStaticData);
        while (itor.MoveNext())
        {
            yield return null;
        }
        m_JewelryGroup.SetJewelry((StaticData.EItemType)itemStaticData.Type, new ClothData(itemStaticData));
       
    }

    /// <summary>
    /// Registers the Accessories "other" range from OtherAccessoriesHead through
    /// OtherAccessoriesLeg, and routes page swipes to the same handlers as the page buttons.
    /// </summary>
    void Start()
    {
        List<EMomoMallDetailToggleType> otherList = new List<EMomoMallDetailToggleType>();
        otherList.Add(EMomoMallDetailToggleType.OtherAccessoriesHead);
        otherList.Add(EMomoMallDetailToggleType.OtherAccessoriesLeg);
        m_ExistOtherTypes.Add(EMomoMallGoodFilterType.Accessories, otherList);

        m_PageScrollRect.OnGoPrePageAction = OnClickPrePageButton;
        m_PageScrollRect.OnGoNextPageAction = OnClickNextPageButton;
    }

    /// <summary>
    /// Loads the recommended suit ids for a sex and restarts at suit 1. With a single suit, both
    /// suit buttons are disabled. A null or empty suit list keeps the previous ids and count.
    /// </summary>
    void SetRecommendSuitData(ESex sex)
    {
        List<RecommendClothStaticData>  suitData = MomoMallData.Instance.GetClothGroupList(sex);
        if (suitData != null && suitData.Count > 0)
        {
            m_TotalSuitCount = suitData.Count;
            if (m_TotalSuitCount <= 1)
            {
                m_NextRecommendSuitButton.interactable = false;
                m_PreRecommendSuitButton.interactable = false;
            }
            else
            {
                m_NextRecommendSuitButton.interactable = true;
                m_PreRecommendSuitButton.interactable = true;
            }
            // Set after m_TotalSuitCount, because the setter wraps against that count.
            CurrentSuitIndex = 1;
            List<int> idList = new List<int>();
            for (int i = 0; i < suitData.Count; ++i)
            {
                idList.Add(suitData[i].Id);
            }
            m_RecommendSuitIdList = idList;
        }
    }

    /// <summary>
    /// Every call also clears the couple filter and its mark, so changing filters always starts
    /// without it.
    /// </summary>
    void SetCoupleButtonState(bool interactable)
    {
        m_CoupleButton.interactable = interactable;
        m_IsCouple = false;
        m_CoupleImage.gameObject.SetActive(false);
    }

    bool IsExistOther(EMomoMallGoodFilterType type)
    {
        if (m_ExistOtherTypes.ContainsKey(type))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Shows exactly one of the two scroll areas. The recommend branch waits for the cloth-group
    /// data, and it indexes the suit list with the one-based CurrentSuitIndex minus one.
    /// </summary>
    void RefreshAll()
    {
        m_RecommendScrollRect.SetActive(m_IsShowRecommendCollocation);
        m_PageScrollRect.gameObject.SetActive(!m_IsShowRecommendCollocation);
        if (m_IsShowRecommendCollocation)
        {
            if (MomoMallData.Instance.IsClothGroupInited)
            {
                RefreshRecommendCollocation(m_CurShowSex, m_RecommendSuitIdList[m_CurrentSuitIndex - 1]);
            }
        }
        else
        {
            RefreshData();
        }
    }

    /// <summary>
    /// The sort enum's integer value indexes m_SortSprites. A missing or short array is logged, and
    /// the icon keeps its current sprite.
    /// </summary>
    void SetSortBtnImg()
    {
        if (m_SortSprites == null || (int)m_CurMallGoodSortType >= m_SortSprites.Length)
        {
            GlobalFunc.LogError("m_SortSprites is null or miss data");
            return;
        }
        m_SortImage.sprite = m_SortSprites[(int)m_CurMallGoodSortType];
    }

    /// <summary>
    /// Blocks suit switching and loads, sorts and lists the suit's goods. It then dresses the model
    /// on GameMain's coroutine host, and m_HasFinished turns true again when that completes.
    /// </summary>
    void RefreshRecommendCollocation(Protocols.ESex sex, int clothGroupId)
    {
        if (m_IsShowRecommendCollocation)
        {
            m_HasFinished = false;
            List<Protocols.MomoGoods> goodList = MomoMallData.Instance.GetClothGroupItems(sex, clothGroupId);
            m_NoneItemTip.SetActive(goodList.Count == 0);
            MonoGoodsSort(goodList);
            RefreshRecommendView(goodList);
            GameMain.maingame.StartCoroutine(TryOnClothGroup(goodList));
        }
    }

    void OnHandleAddWishRsp(Protocols.PlayerAddWishRsp rsp)
    {
        ReFreshWishPoint();
    }

    void HandleRemoveWishRsp(Protocol protocol)
    {
        ReFreshWishPoint();
    }

    /// <summary>
    /// Keeps the remembered cart ids in step when the cart window deletes a good.
    /// </summary>
    void HandleDeleteCartGoods(int cartGoodId)
    {
        if (m_ShoppingCartAllIdList.Contains(cartGoodId))
        {
            m_ShoppingCartAllIdList.Remove(cartGoodId);
        }
    }

    void HandleGetWishItemRsp(Protocols.Protocol arg1)
    {
        ReFreshWishPoint();
    }

    /// <summary>
    /// A version-check reply rebuilds the current view from whatever goods list MomoMallData now
    /// holds.
    /// </summary>
    void HandleUdateGoodsListRsp()
    {
        RefreshAll();
    }


    /// <summary>
    /// Builds the paged list in order: filter query, optional "other"-range narrowing, empty tip,
    /// couple filter, sort, quest reorder, page count. It then restarts RefreshView on page 1.
    /// </summary>
    void RefreshData()
    {
        List<Protocols.MomoGoods> list = MomoMallData.Instance.GetGoodsFilter(m_CurMallGoodFilterType, m_CurMallGoodDetailType, m_CurShowSex);
        m_MallGoodList.Clear();
        m_MallGoodList.AddRange(list);
        // With Other active and All chosen, a good stays only if it matches at least one detail
        // type in the registered range for the current filter.
        if (m_IsOther && m_CurMallGoodDetailType == EMomoMallDetailToggleType.All)
        {
            List<EMomoMallDetailToggleType> otherList = m_ExistOtherTypes[m_CurMallGoodFilterType];
            if (otherList != null)
            {
                for (int i = 0; i < m_MallGoodList.Count; i++)
                {
                    StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_MallGoodList[i].ItemId);
                    bool isExist = false;
                    for (EMomoMallDetailToggleType type = otherList[0]; type <= otherList[1]; type++)
                    {
                        if (MomoMallData.Instance.JudgeDetailType(m_CurMallGoodFilterType, type, m_MallGoodList[i], itemData))
                        {
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        // Stepping i back after Remove makes the next pass look at the element
                        // that slid into this index.
                        m_MallGoodList.Remove(m_MallGoodList[i]);
                        --i;
                    }
                }
            }
        }
        // The empty tip is judged before the couple filter, so a couple filter that removes
        // everything can still leave the tip hidden.
        m_NoneItemTip.SetActive(m_MallGoodList.Count == 0);
        m_MallGoodList = MomoMallData.Instance.GetGoodsByCouple(m_MallGoodList, m_IsCouple);
        MonoGoodsSort(m_MallGoodList);

        //新手任务：调整发型玩家第一个能够买得起的物品到第一位
        if (QuestLogic.Instance.GetStatusByTemplateId(149) == AcceptedQuestStatus.InProgress &&
            m_CurMallGoodFilterType == EMomoMallGoodFilterType.Clothes && m_CurMallGoodDetailType == EMomoMallDetailToggleType.ClothHair)
        {
            // Moves the first coupon-paid good (PayType 1) whose first price entry fits the
            // player's coupon balance to the front. Only one good moves, and the rest keep their
            // sorted order.
            for (int i = 0; i < m_MallGoodList.Count; i++)
            {
                if (m_MallGoodList[i].PayType == 1 &&
                    m_MallGoodList[i].listTimerOrCountData[0].price <= GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon)
                {
                    Protocols.MomoGoods tmp = m_MallGoodList[i];
                    m_MallGoodList.RemoveAt(i);
                    m_MallGoodList.Insert(0, tmp);
                    break;
                }
            }
        }

        // Always at least one page. For example, 20 goods give ceil(20 / 9) = 3 pages, and 0 goods
        // give 1.
        m_TotalPage = m_MallGoodList.Count == 0 ? 1 : Mathf.CeilToInt(1.0f * m_MallGoodList.Count / ItemCountPerPage);

        // m_TotalPage is updated first, so the setter accepts page 1 and sets both page buttons
        // against the new total.
        CurrentPage = 1;
        if (m_CurCoroutine != null)
        {
            StopCoroutine(m_CurCoroutine);
        }
        m_CurCoroutine = StartCoroutine(RefreshView());
    }

    /// <summary>
    /// Moves the cart into its record and tells other listeners to refresh their badges before
    /// closing.
    /// </summary>
    void RecordAndCloseMall()
    {
        ShoppingCartData.Instance.PutAllCartGoodsIntoRecord();
        Messenger.Broadcast("U2U_RefreshCartTips", MessengerMode.DONT_REQUIRE_LISTENER);
        CloseMall();
    }

    /// <summary>
    /// Clears the init flags, so the next show reloads goods. In the world, it hides the mall and
    /// resets the world camera. Elsewhere, it shows the current scene's window, with the mall's id
    /// passed along.
    /// </summary>
    void CloseMall()
    {
        m_HasInited = false;
        MomoMallData.Instance.IsInitGoods = false;
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            UIManager.HideUI(EWndID.UI_MomoMall);
            WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (worldScene != null)
            {
                worldScene.ResetCamera(EWndID.UI_World, true);
            }
        }
        else
        {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null,EWndID.UI_MomoMall);
        }
    }

    /// <summary>
    /// Builds a model's UI-layer body and its try-on animation controller, in that order, then
    /// hides the loading indicator shown by the sex button.
    /// </summary>
    IEnumerator BuildPlayer(GamePlayer player)
    {
        var itor = player.CreateBody(EGameLayer.Player_UIBody);
        while (itor.MoveNext())
        {
            yield return null;
        }

        itor = PlayerAniData.Instance.LoadMallTryOnController(player, 0);
        while (itor.MoveNext())
        {
            yield return null;
        }

        CommonUI.Instance.LoadingControl.ShowLoading(false);
    }

    /// <summary>
    /// Syncs the jewelry slots with the model: for i from 25 to 28, an empty slot is reset when it
    /// matches one of the four jewelry cases, and a filled slot shows its cloth. A null player or
    /// fitting is ignored.
    /// </summary>
    void ResetAllJewelryBtn(GamePlayer player)
    {
        if (player != null && player.RoleFitting != null)
        {
            for (int i = 25; i <= 28; i++)
            {
                ClothData clothData = player.RoleFitting.GetCloth((StaticData.EItemType)i);
                if (clothData == null)
                {
                    switch ((StaticData.EItemType)i)
                    {
                        case StaticData.EItemType.Jewelry_Neck:
                            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_Neck);
                            break;
                        case StaticData.EItemType.Jewelry_Ear:
                            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_Ear);
                            break;
                        case StaticData.EItemType.Jewelry_LeftFinger:
                            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_LeftFinger);
                            break;
                        case StaticData.EItemType.Jewelry_RightFinger:
                            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_RightFinger);
                            break;
                    }
                }
                else
                {
                    m_JewelryGroup.SetJewelry((StaticData.EItemType)clothData.ItemStaticData.Type, clothData);
                }
            }
        }
    }

    /// <summary>
    /// Builds the preview on each show. It creates both players, draws the toggles, and loads the
    /// body for the player's own sex. It then selects that sex, resets sorting, refreshes the
    /// badges and marks the window ready.
    /// </summary>
    IEnumerator CreateRole()
    {
        m_ModelView.gameObject.SetActive(false);
        IEnumerator itor = null;

        m_GirlPlayer = CreatePlayerLogicData(Protocols.ESex.Female);
        m_BoyPlayer = CreatePlayerLogicData(Protocols.ESex.Male);
        // The toggles are drawn before the body loads, with the filter and detail chosen in
        // ReadyToShow.
        ShowTag(m_CurMallGoodFilterType, m_CurMallGoodDetailType);

        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == Protocols.ESex.Female)
        {
            ResetAllJewelryBtn(m_GirlPlayer);
            itor = m_GirlPlayer.CreateBody(EGameLayer.Player_UIBody);
            while (itor.MoveNext())
            {
                yield return null;
            }
            itor = PlayerAniData.Instance.LoadMallTryOnController(m_GirlPlayer, 0);
            while (itor.MoveNext())
            {
                yield return null;
            }
            // The sex handler runs while m_HasInited is still false, so it skips RefreshAll. The
            // body is already ready, so it only plays the idle try-on animation.
            OnClickGirlButton();
        }
        else
        {
            ResetAllJewelryBtn(m_BoyPlayer);
            itor = m_BoyPlayer.CreateBody(EGameLayer.Player_UIBody);
            while (itor.MoveNext())
            {
                yield return null;
            }
            itor = PlayerAniData.Instance.LoadMallTryOnController(m_BoyPlayer, 0);
            while (itor.MoveNext())
            {
                yield return null;
            }
            OnClickBoyButton();
        }

        m_CurMallGoodSortType = MomoMallGoodSortType.Default;
        SetSortBtnImg();
        RefreshCartTips();

        ChangeUIState(EUIState.Ready);

        CommonUI.Instance.LoadingControl.ShowLoading(false);

        // Suit data is loaded again after selection, then m_HasInited lets later toggles and
        // buttons refresh the view.
        SetRecommendSuitData(CurShowSex);
        m_HasInited = true;
    }

    /// <summary>
    /// The model of the player's own sex is created from the player's attribute data. The other
    /// model gets fresh attributes with only the sex set, and that sex's default equipment tried
    /// on.
    /// </summary>
    GamePlayer CreatePlayerLogicData(ESex sex)
    {
        GamePlayer player = null;
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == sex)
        {
            player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }
        else
        {
            PlayerAttrData attr = new PlayerAttrData();
            attr.Sex = sex;
            player = GamePlayer.CreatePlayer(attr, false);

            Dictionary<StaticData.EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(sex);
            foreach (var curEquip in defaultEquips)
            {
                StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(curEquip.Value);
                player.RoleFitting.TryOnClothLogic(item);
            }
        }
        return player;
    }

    /// <summary>
    /// Creates a camera for the player that frames the area between the two corner markers at the
    /// RawImage's size, then shows its target texture in m_ModelView.
    /// </summary>
    void CreateUICamera(GamePlayer player)
    {
        m_ModelView.gameObject.SetActive(false);
        Vector2 viewSize = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera uiCamera = player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, viewSize);
        m_FittingZoom.TargetPlayer = player;
        m_ModelView.texture = uiCamera.targetTexture;
        m_ModelView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the suit list, reusing pooled elements by index and instantiating new ones under
    /// m_RecommendGrid. Elements past the list length are hidden, so a shorter suit leaves no stale
    /// entries.
    /// </summary>
    void RefreshRecommendView(List<Protocols.MomoGoods> goodList)
    {
        if (m_RecommendClothList == null)
        {
            m_RecommendClothList = new List<MallGoodElement>();
        }
        if (goodList.Count > 0)
        {
            for (int i = 0; i < goodList.Count; i++)
            {
                MallGoodElement item;
                if (i < m_RecommendClothList.Count)
                {
                    item = m_RecommendClothList[i];
                    item.InitItem(goodList[i], this, m_CurShowSex == Protocols.ESex.Male, m_CurSelectGoodId);
                }
                else
                {
                    GameObject obj = Instantiate(m_GoodItemPreb);
                    obj.name = "GoodsItem" + i;
                    obj.transform.SetParent(m_RecommendGrid.transform);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    item = obj.GetComponent<MallGoodElement>();
                    m_RecommendClothList.Add(item);
                }
                item.InitItem(goodList[i], this, m_CurShowSex == Protocols.ESex.Male, m_CurSelectGoodId);
            }
        }
        if (goodList.Count < m_RecommendClothList.Count)
        {
            for (int j = goodList.Count; j < m_RecommendClothList.Count; j++)
            {
                m_RecommendClothList[j].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hides every pooled slot and updates the page label, for example "&lt;&lt;2/3&gt;&gt;". It
    /// waits three frames, then fills the current page's slots from m_MallGoodList.
    /// </summary>
    IEnumerator RefreshView()
    {
        HideAllItems(m_ItemList);
        m_TxtPageNum.text = "<<" + CurrentPage + "/" + m_TotalPage + ">>";
        yield return null;
        yield return null;
        yield return null;
        if (m_ItemList == null)
        {
            m_ItemList = new List<MallGoodElement>();
        }
        if (m_MallGoodList.Count > 0)
        {
            // The slot count is the remainder, capped at the page size. For example, with 20 goods
            // on page 3, startIndex is 18 and showCount is min(20 - 18, 9) = 2, so slots 0 and 1
            // show goods 18 and 19.
            int showCount = (m_MallGoodList.Count - (CurrentPage - 1) * ItemCountPerPage) < ItemCountPerPage ? (m_MallGoodList.Count - (CurrentPage - 1) * ItemCountPerPage) : ItemCountPerPage;
            int startIndex = (CurrentPage - 1) * ItemCountPerPage;
            for (int i = startIndex; i < startIndex + showCount; i++)
            {
                if (i - startIndex < m_ItemList.Count)
                {
                    MallGoodElement item = m_ItemList[i - startIndex];
                    Protocols.MomoGoods model = m_MallGoodList[i];
                    item.InitItem(model, this, m_CurShowSex == Protocols.ESex.Male, m_CurSelectGoodId);
                }
                else
                {
                    GameObject obj = Instantiate(m_GoodItemPreb);
                    obj.name = "GoodsItem" + i;
                    obj.transform.SetParent(m_GoodGrid.transform);
                    obj.transform.localScale = Vector3.one;
                    obj.transform.localPosition = Vector3.zero;
                    MallGoodElement item = obj.GetComponent<MallGoodElement>();
                    Protocols.MomoGoods model = m_MallGoodList[i];
                    item.InitItem(model, this, m_CurShowSex == Protocols.ESex.Male, m_CurSelectGoodId);
                    m_ItemList.Add(item);
                }
            }
        }
    }

    /// <summary>
    /// Sorts in place. Every mode puts new goods first. The price modes then put sellable goods
    /// before no-sell ones and compare the first price entry, multiplied by Discount when
    /// discounted. Default mode orders by Index instead.
    /// </summary>
    void MonoGoodsSort(List<Protocols.MomoGoods> list)
    {
        if (m_CurMallGoodSortType == MomoMallGoodSortType.PriceUp)
        {
            list.Sort((good1, good2) =>
            {
                int ret = 0;
                if (good1.IsNew && !good2.IsNew)
                {
                    ret = -1;
                }
                else if (!good1.IsNew && good2.IsNew)
                {
                    ret = 1;
                }
                else if (good1.IsNoSell && !good2.IsNoSell)
                {
                    ret = 1;
                }
                else if (!good1.IsNoSell && good2.IsNoSell)
                {
                    ret = -1;
                }
                else
                {
                    // Both prices are taken from listTimerOrCountData[0], so every good sorted
                    // here needs at least one price entry.
                    int price1 = !MomoMallData.Instance.IsDiscount(good1) ? good1.listTimerOrCountData[0].price : good1.listTimerOrCountData[0].price * good1.Discount,
                        price2 = !MomoMallData.Instance.IsDiscount(good2) ? good2.listTimerOrCountData[0].price : good2.listTimerOrCountData[0].price * good2.Discount;
                    ret = price1 - price2;
                }
                return ret;
            });
        }
        else if (m_CurMallGoodSortType == MomoMallGoodSortType.PriceDown)
        {
            list.Sort((good1, good2) =>
            {
                int ret = 0;
                if (good1.IsNew && !good2.IsNew)
                {
                    ret = -1;
                }
                else if (!good1.IsNew && good2.IsNew)
                {
                    ret = 1;
                }
                else if (good1.IsNoSell && !good2.IsNoSell)
                {
                    ret = 1;
                }
                else if (!good1.IsNoSell && good2.IsNoSell)
                {
                    ret = -1;
                }
                else
                {
                    int price1 = !MomoMallData.Instance.IsDiscount(good1) ? good1.listTimerOrCountData[0].price : good1.listTimerOrCountData[0].price * good1.Discount,
                        price2 = !MomoMallData.Instance.IsDiscount(good2) ? good2.listTimerOrCountData[0].price : good2.listTimerOrCountData[0].price * good2.Discount;
                    ret = price2 - price1;
                }
                return ret;
            });
        }
        else
        {
            list.Sort((good1, good2) =>
            {
                int ret = 0;
                if (good1.IsNew && !good2.IsNew)
                {
                    ret = -1;
                }
                else if (!good1.IsNew && good2.IsNew)
                {
                    ret = 1;
                }
                else
                {
                    ret = good1.Index - good2.Index;
                }
                return ret;
            });
        }
    }

    void HideAllItems(List<MallGoodElement> list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Releases atlases first, then destroys every pooled element in both lists from the end and
    /// empties the lists. The next RefreshView or RefreshRecommendView instantiates new elements.
    /// </summary>
    void DestroyAllItems()
    {
        ReleaseItemAtlas();
        if (m_ItemList != null)
        {
            for (int i = m_ItemList.Count - 1; i >= 0; i--)
            {
                Destroy(m_ItemList[i].gameObject);
            }
            m_ItemList.Clear();
        }
        if (m_RecommendClothList != null)
        {
            for (int i = m_RecommendClothList.Count - 1; i >= 0; i--)
            {
                Destroy(m_RecommendClothList[i].gameObject);
            }
            m_RecommendClothList.Clear();
        }
    }

    /// <summary>
    /// Only ids 1 through 4 are valid; other values are logged and play nothing. The animation is
    /// played on the shown model, with its sex passed to the animation call.
    /// </summary>
    private void PlayTryOnAnimation(int animationId)
    {
        if (animationId >= 1 && animationId <= 4)
        {
            GetCurPlayer().RoleAni.PlayerMallTryOnAni(GetCurPlayer().PlayerAttr.AttrData.IsBoy(), animationId);
        }
        else
        {
            GlobalFunc.LogError("tryon error   animationId:" + animationId);
        }
    }

    /// <summary>
    /// The preview model of the logged-in player's own sex, used where purchases and saved outfits
    /// apply.
    /// </summary>
    GamePlayer GetMainPlayer()
    {
        return GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy() ? m_BoyPlayer : m_GirlPlayer;
    }

    /// <summary>
    /// The preview model currently on screen, following CurShowSex.
    /// </summary>
    GamePlayer GetCurPlayer()
    {
        return CurShowSex == Protocols.ESex.Male ? m_BoyPlayer : m_GirlPlayer;
    }
}
