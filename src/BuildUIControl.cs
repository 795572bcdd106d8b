/*
 * Runs the build hall window: a rendered preview of the main player, top toggles for each resource
 * type, and sub-views for halo crafting and gemstone work. PrepareToShow builds one top toggle per
 * resource type. ReadyToShow refreshes the currency text, selects the first toggle and starts the
 * coroutine that creates the preview player and its UI camera, and AlreadyHide tears all of this
 * down again. Sub-views call back through the public methods to try halos on the preview, show the
 * projected gorgeous value and send changed equipment to the server. Item, currency and production
 * events reach the window only while it is enabled.
 */
using UnityEngine;
using System.Collections;
using StaticData;
using Protocols;
using System.Collections.Generic;
using UnityEngine.UI;

public class BuildUIControl : UIWindow
{
    [SerializeField]
    TryOnHaloView m_TryOnHaloView;
    [SerializeField]
    GemstoneBagView m_GemstoneView;
    [SerializeField]
    GameObject m_SystemInfoPreb;
    [SerializeField]
    RawImage m_RawImage;
    [SerializeField]
    FittingZoom m_FittingZoom;
    [SerializeField]
    Transform m_TopLeft;
    [SerializeField]
    Transform m_BottomRight;
    [SerializeField]
    HalosLevelGroup m_LevelGroup;
    [SerializeField]
    Text m_TxtMBNum;
    [SerializeField]
    Text m_TxtDaiJinQuanNum;
    [SerializeField]
    Text m_TxtGbNum;
    [SerializeField]
    HalosBuildBox m_HalosBuildBox;
    [SerializeField]
    StoneSelectView m_StoneSelectView;
    [SerializeField]
    Text m_Gorgeous;
    [SerializeField]
    Text m_GorgeousUp;
    [SerializeField]
    ItemGetWayView m_ItemGetWayView;
    [SerializeField]
    ToggleGroup m_TopToggleParent;
    [SerializeField]
    GameObject m_TopItemPre;
    [SerializeField]
    ProduceDetailView m_DetialView;

    /// <summary>
    /// Top toggle items created by PrepareToShow; AlreadyHide destroys and clears them, so each
    /// show starts with a fresh set.
    /// </summary>
    List<ProduceTopItem> m_TopItemList = new List<ProduceTopItem>();
    /// <summary>
    /// Preview copy of the main player, created by CreateRole and destroyed in AlreadyHide; the
    /// methods that fit clothes on it expect it to exist.
    /// </summary>
    GamePlayer m_Player;
    SystemIntro m_SystemIntro;
    /// <summary>
    /// Created from m_SystemInfoPreb on first access only, parented to this window and stretched to
    /// it with zero offsets; later reads reuse the same instance.
    /// </summary>
    SystemIntro SystemIntro {
        get {
            if (m_SystemIntro == null)
            {
                GameObject go = Instantiate(m_SystemInfoPreb);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                RectTransform rect = go.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;
                m_SystemIntro = go.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }
    /// <summary>
    /// Resource type of the selected top toggle; -1 means none, so the first OnClickToggle after a
    /// show always counts as a change.
    /// </summary>
    int m_ResType = -1;

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        m_TryOnHaloView.HideView();
        m_GemstoneView.HideView();
        m_DetialView.HideView();
        m_ItemGetWayView.HideUI();
        m_HalosBuildBox.HideView();
        m_StoneSelectView.HideView();
        // The preview player is destroyed and the reference cleared; the raw image is hidden and
        // loses its camera texture until CreateRole runs again.
        GamePlayer.DestoryPlayer(m_Player);
        m_Player = null;
        m_RawImage.gameObject.SetActive(false);
        m_RawImage.texture = null;
        m_LevelGroup.Clear();
        CancelInvoke();
        // Top items are destroyed, not pooled, since PrepareToShow instantiates a full set on
        // every show.
        for (int i = 0; i < m_TopItemList.Count; i++) {
            Destroy(m_TopItemList[i].gameObject);
        }
        m_TopItemList.Clear();
    }

    protected override void PrepareToShow(object uiData) {
        m_ResType = -1;
        m_GorgeousUp.transform.parent.gameObject.SetActive(false);
        List<int> resTypeList = new List<int>(BuildData.Instance.ResToTagDic.Keys);
        // Orders type 0 after every other key and the rest ascending, e.g. keys {0, 2, 1} become
        // 1, 2, 0.
        resTypeList.Sort((int a1, int a2) => {
            return (a1 == 0) ? 1 : (a2 == 0 ? -1 : (a1 - a2));
        });
        for (int i = 0; i < resTypeList.Count;i++ ) {
            GameObject go = Instantiate(m_TopItemPre);
            go.transform.SetParent(m_TopToggleParent.transform);
            GlobalFunc.InitialRectTransform(go.GetComponent<RectTransform>());
            ProduceTopItem uiItem = go.GetComponent<ProduceTopItem>();
            Toggle tog = go.GetComponent<Toggle>();
            tog.group = m_TopToggleParent;
            m_TopItemList.Add(uiItem);
            uiItem.Init(resTypeList[i], this);
        }
    }

    protected override void ReadyToShow(object uiData)
    {
        RefreshOwnMoney();
        InitAll();
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        StartCoroutine(CreateRole());

        // A positive item id passed as uiData opens the stone select view on that item; uiData
        // must then be a boxed int, or the cast throws.
        if (uiData != null) {
            int itemId = (int)uiData;
            if (itemId > 0) {
                m_StoneSelectView.ShowView(itemId);
            }
        }
    }

    #region Public
    public void SetLevelToggle(StaticData.ProduceItemConf conf) {
        m_LevelGroup.SetLevelToggle(conf);
    }

    public void OnReturnSaveEquiped()
    {
        if (m_Player != null)
        {
            m_Player.RoleFitting.InitClothInfo();
            StartCoroutine(m_Player.RoleFitting.InitClothBody());
        }
        m_TryOnHaloView.UpdateGoodsHightLightState(-1);
        m_LevelGroup.SetLevelToggle(null);
    }

    /// <summary>
    /// Shows the total gorgeous value the player would have after the change: with 500 current and
    /// an increase of 40 the text reads 540. Zero or less hides the hint.
    /// </summary>
    public void SetGorgeousUpValue(int gorgeous) {
        if (gorgeous <= 0) {
            m_GorgeousUp.transform.parent.gameObject.SetActive(false);
        } else {
            int targetValue = GamePlayer.MainPlayer.PlayerAttr.AttrData.GorgeousValue + gorgeous;
            m_GorgeousUp.transform.parent.gameObject.SetActive(true);
            m_GorgeousUp.text = targetValue.ToString();
        }
    }
    #endregion

    #region Response from UI
    /// <summary>
    /// Sends only slots whose equipment differs from what is saved; with no changes nothing is sent
    /// and no wait indicator starts.
    /// </summary>
    public void OnSaveBtnClick()
    {
        ItemEquipMultiReq req = new Protocols.ItemEquipMultiReq()
        {
            dictChangedEquipment = m_Player.RoleFitting.GetChangedEquipedItems()
        };

        if (req.dictChangedEquipment.Count > 0)
        {
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_EQUIP_MULTI_RSP);
        }
    }

    public void OnTryOnCloth(StaticData.ItemStaticData item)
    {
        StartCoroutine(TryOnCloth(item));
    }

    /// <summary>
    /// Takes off whatever sits in the preview's halo slot rather than a given item, then clears the
    /// level toggle and every halo highlight.
    /// </summary>
    public void OnTryOffCloth(StaticData.ItemStaticData item)
    {
        StartCoroutine(TryOffHalos());
        m_LevelGroup.SetLevelToggle(null);
        m_TryOnHaloView.UpdateGoodsHightLightState(-1);
    }

    /// <summary>
    /// Only resource types 1 and 0 have intro text; any other type shows nothing.
    /// </summary>
    public void OnClickTipBtn() {
        if (m_ResType == 1) {
            SystemIntro.ShowView(SystemTips.GetIntroContent("Build_BuildHalos"));
        } else if (m_ResType == 0){
            SystemIntro.ShowView(SystemTips.GetIntroContent("Build_SynthetizeGemstone"));
        }
    }

    public void ShowDetailView(int itemId) {
        m_DetialView.ShowView(itemId);
    }

    public void ShowSynView(int itemId) {
        m_StoneSelectView.ShowView(itemId);
    }
    #endregion

    #region Call Back From UI

    public void ClickGorgeousTipBtn() {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Build_GorgeousUp"));
    }

    public void OnClickCloseBtn()
    {
        UIManager.uimanager.RemoveRelation(EWndID.UI_Drama);
        // In the world scene the window is hidden and the world camera reset; elsewhere the
        // current scene's own window is shown synchronously instead.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
        {
            UIManager.HideUI(EWndID.UI_BuildHall);
            WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (worldScene != null)
            {
                worldScene.ResetCamera(EWndID.UI_World, true);
            }
        }
        else
        {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_BuildHall);
        }

    }

    /// <summary>
    /// Reselecting the active type does nothing; a new type clears the gorgeous hint and level
    /// toggle before switching views.
    /// </summary>
    public void OnClickToggle(int resType) {

        if (m_ResType != resType) {
            SetGorgeousUpValue(0);
            m_ResType = resType;
            m_LevelGroup.SetLevelToggle(null);
            // The Grade type uses the gemstone bag; every other type goes to the halo view, which
            // receives the type to build its tags.
            if (resType != (int)ProduceResType.Grade) {
                m_TryOnHaloView.ShowView(m_ResType);
                m_GemstoneView.HideView();
            } else {
                m_TryOnHaloView.HideView();
                m_GemstoneView.ShowView();
            }
        }
    }

    public void ShowQuickBuyView(int itemId) {
        ShoppingCartLogic.Instance.OnQuickBuyItem(itemId);
    }
    #endregion

    #region function

    /// <summary>
    /// Keeps the raw image hidden while the body is built, stepping the body iterator once per
    /// frame, and only then creates the camera and plays the idle pose.
    /// </summary>
    IEnumerator CreateRole()
    {
        m_RawImage.gameObject.SetActive(false);
        m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        var itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }

        // camera
        CreateUiRoleCamera(m_Player);
        m_Player.RoleAni.PlayerJustStand();
    }

    private void CreateUiRoleCamera(GamePlayer player)
    {
        // The camera frames the area between the two corner transforms and renders at the raw
        // image's rect size; its target texture becomes the image's texture.
        Vector2 size = m_RawImage.transform.GetComponent<RectTransform>().rect.size;
        Camera uiCamera = player.CreateUICamera(m_TopLeft.position, m_BottomRight.position, size);
        m_RawImage.texture = uiCamera.targetTexture;
        m_FittingZoom.TargetPlayer = player;

        // The image is shown only when the camera produced a target texture.
        if (m_RawImage.texture != null)
            m_RawImage.gameObject.SetActive(true);
    }

    void InitAll()
    {
        
        InitToggles();
        m_LevelGroup.Init();
    }

    /// <summary>
    /// With the group inactive, every toggle is cleared and the first is set on, so the group ends
    /// with exactly the first type selected before it becomes active again.
    /// </summary>
    void InitToggles() {
        if (m_TopItemList.Count > 0) {
            m_TopToggleParent.gameObject.SetActive(false);
            for (int i = 0; i < m_TopItemList.Count; i++) {
                m_TopItemList[i].GetComponent<Toggle>().isOn = false;
            }
            m_TopItemList[0].GetComponent<Toggle>().isOn = true;
            m_TopToggleParent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Listeners are added here and removed in OnDisable with the same handlers, so events only
    /// arrive while the window is active.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
        EventManager.AddL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
        EventManager.AddL2UEventListener("L2U_ProduceHalosRsp", OnProduceHalosRsp);
        EventManager.AddL2UEventListener("L2U_SynthesizeJewelRsp", OnHandleSynthesizeJewelRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
        EventManager.RemoveL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
        EventManager.RemoveL2UEventListener("L2U_ProduceHalosRsp", OnProduceHalosRsp);
        EventManager.RemoveL2UEventListener("L2U_SynthesizeJewelRsp", OnHandleSynthesizeJewelRsp);
    }

    /// <summary>
    /// Forwards the bag update only to sub-views that are currently active in the hierarchy.
    /// </summary>
    void OnUpdateItemNtf(List<Protocols.GridItem> list) {
        if (m_HalosBuildBox.gameObject.activeInHierarchy) {
            m_HalosBuildBox.OnUpdateItemNtf();
        }
        if (m_GemstoneView.gameObject.activeInHierarchy) {
            m_GemstoneView.OnUpdateItemNtf();
        }
		if(m_StoneSelectView.gameObject.activeInHierarchy){
			m_StoneSelectView.OnUpdateItemNtf();
		}
    }

    /// <summary>
    /// Steps the fitting iterator once per frame until the item is on the preview.
    /// </summary>
    IEnumerator TryOnCloth(ItemStaticData item)
    {
        var itor = m_Player.RoleFitting.TryOnCloth(new ClothData(item));
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    IEnumerator TryOffHalos() {
        // Reads the cloth in the halo slot of the fitting array, indexed by the halo item type.
        ClothData item = m_Player.RoleFitting.FittingCloths[(int)StaticData.EItemType.Jewelry_Halos];
        var itor = m_Player.RoleFitting.TryOffCloth(item);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    void RefreshOwnMoney()
    {
        m_TxtMBNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_TxtDaiJinQuanNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
        m_TxtGbNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG.ToString();
        m_Gorgeous.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.GorgeousValue.ToString();
    }

    /// <summary>
    /// After a halo is produced the hint is cleared and the halo view moves the selected item to
    /// its next level; any changed equipment on the preview is then sent the same way as in
    /// OnSaveBtnClick.
    /// </summary>
    void OnProduceHalosRsp() {
        SetGorgeousUpValue(0);
        m_TryOnHaloView.OnProduceHalosRsp();
        ItemEquipMultiReq req = new Protocols.ItemEquipMultiReq() {
            dictChangedEquipment = m_Player.RoleFitting.GetChangedEquipedItems()
        };

        if (req.dictChangedEquipment.Count > 0) {
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_EQUIP_MULTI_RSP);
        }
    }

    void OnHandleSynthesizeJewelRsp() {
        if (m_StoneSelectView.gameObject.activeInHierarchy) {
            m_StoneSelectView.OnHandleSynthesizeJewelRsp();
        }
    }

    /// <summary>
    /// Activates the get-way view before asking it to show the item's sources.
    /// </summary>
    void HandleShowItemGetWayView(int itemId) {
        m_ItemGetWayView.gameObject.SetActive(true);
        m_ItemGetWayView.ShowUI(itemId);
    }
    #endregion
}
