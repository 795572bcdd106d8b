/*
 * Shows a shared item-detail popup that other screens borrow by reparenting it under their own
 * transform. ShowUI attaches the view and looks up the item's static data. It then either hands
 * eggs and wardrobe clothes to the cloth detail control, or calls ShowView to fill in the name,
 * expiry, requirements, description, logo and buy button. ShowView calls ShowModelView, which
 * switches between a wide layout with a 3D preview and a narrow text-only one; the wide layout
 * starts CreateRole, which dresses a preview player and renders it into a RawImage. Hiding the
 * object releases the icon atlas and destroys the preview player, and Free also moves the view
 * back to its previous parent or to the common UI root.
 */
using System;
using System.Collections;
using UnityEngine;
using Protocols;
using UnityEngine.UI;

/// <summary>
/// A single instance kept across scene loads by Awake, moved between screens through AttachTo and
/// Free rather than recreated.
/// </summary>
public class ItemDetailView : MonoBehaviour, IStaticAttachedCommonUI
{
    /// <summary>
    /// 界面布局
    /// </summary>
    [SerializeField]
    RectTransform m_BkgLeft;
    /// <summary>
    /// This and the other layout rects below are repositioned and resized by ShowModelView for the
    /// with-model and without-model layouts.
    /// </summary>
    [SerializeField]
    RectTransform m_BkgRight;
    [SerializeField]
    RectTransform m_ItemInfoView;
    [SerializeField]
    RectTransform m_TitleObj;
    [SerializeField]
    RectTransform m_Highlight;
    /// <summary>
    /// 界面展示信息
    /// </summary>
    [SerializeField]
    Text m_ItemName;
    /// <summary>
    /// 物品图标
    /// </summary>
    [SerializeField]
    CommonItemBase m_ItemIcon;
    [SerializeField]
    Text m_EquipedDemand;
    [SerializeField]
    Text m_TimeText;
    [SerializeField]
    Text m_DescText;
    [SerializeField]
    Text m_TipsInfoText;
    [SerializeField]
    Text m_BuyBtnText;
    [SerializeField]
    Button m_BtnBuy;

    [SerializeField]
    Transform m_TopLeftShowModel;
    [SerializeField]
    Transform m_BottomRightShowModel;
    [SerializeField]
    FittingZoom m_FittingZoom;
    [SerializeField]
    RawImage m_ModelImage;
    [SerializeField]
    GameObject m_ModelViewObj;
    /// <summary>
    /// VIP物品显示
    /// </summary>
    [SerializeField]
    GameObject m_VipLabel;
    //衣柜推荐logo
    [SerializeField]
    Image m_Logo;
    /// <summary>
    /// ShowView uses index 0 for logo type 1 and index 1 for logo type 2, so the array needs at
    /// least two entries.
    /// </summary>
    [SerializeField]
    Sprite[] m_LogoSprites;

    Transform m_Transform;
    RectTransform m_RectTransform;
    /// <summary>
    /// Parent held before the last AttachTo that changed parents; Free moves the view back there
    /// while that parent's GameObject is active.
    /// </summary>
    Transform m_PreParent;
    /// <summary>
    /// Preview player built by CreateRole; it is reused between shows only while its sex matches,
    /// and destroyed whenever the view is hidden or disabled.
    /// </summary>
    GamePlayer m_Player;

    /// <summary>
    /// 挂接到其他界面
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {
        // The caches are filled lazily so AttachTo still works if it runs before Awake has
        // assigned them.
        if (m_Transform == null)
        {
            m_Transform = transform;
        }
        if (m_RectTransform == null)
        {
            m_RectTransform = transform as RectTransform;
        }

        // The previous parent is recorded only when the parent actually changes, so attaching
        // again to the same parent keeps the earlier record.
        if (m_Transform.parent != parentTran)
        {
            m_PreParent = m_Transform.parent;
            m_Transform.SetParent(parentTran);
        }

        if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        // Zero position and size delta fit the view to its parent's anchor area; unit scale undoes
        // the scale change SetParent makes to keep world scale.
        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 收到打开界面消息
    /// </summary>
    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        // Without a new parent, the top flag alone brings the view in front of its current
        // siblings.
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        //首先隐藏物品信息UI
        m_ItemIcon.SetViewVisible(false);

        if (uiData != null)
        {
            // An exact type check, so a subclass of ItemDetailViewModel would be rejected and
            // logged.
            if (uiData.GetType() == typeof(ItemDetailViewModel))
            {
                ItemDetailViewModel detailViewModel = (ItemDetailViewModel)uiData;
                var itemdata = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(detailViewModel.ItemId);
                // An unknown item id gives null, and the call then does nothing further.
                if (itemdata != null)
                {
                    bool showItemDetail = true;
                    // Boxes with preview data and clothes with a wardrobe entry open the cloth
                    // detail control instead; every other item, including boxes or clothes without
                    // that data, falls through to ShowView.
                    if (itemdata.Type == (int)StaticData.EItemType.Props_Box)
                    {
                        //鸡蛋物品
                        var data = ClothManagerLogic.Instance.GetPackageItemPreviewStaticDataById(itemdata.Id);
                        if (data != null)
                        {
                            showItemDetail = false;
                            CommonUI.Instance.ClothDetailControl.ShowUI(parentTran, EClothDetailType.EggDetail, itemdata);
                        }
                    }
                    else if (itemdata.Type >= (int)StaticData.EItemType.Cloth_Hair && itemdata.Type <= (int)StaticData.EItemType.Hold_Tail)
                    {
                        //衣服
                        if (ClothManagerLogic.Instance.GetTradEquipByClothId(itemdata.Id) != null)
                        {
                            showItemDetail = false;
                            // The cloth path passes the static data wrapped in an object array,
                            // while the egg path above passes it directly.
                            CommonUI.Instance.ClothDetailControl.ShowUI(parentTran, EClothDetailType.ClothDetail, new object[] { itemdata });
                        }
                    }

                    if (showItemDetail)
                    {
                        //设置界面显示信息
                        ShowView(detailViewModel.ItemId, detailViewModel.CanBuy, detailViewModel.ShowModel);
                    }
                }
            }
            else
            {
                GlobalFunc.LogError("Invalid param !");
            }
        }
    }

    public void HideUI()
    {


        // SetViewVisible(false) runs the cleanup, then listeners are told through
        // U2U_ItemTipsEnabled that the tip is closed; ShowView sends true on success.
        SetViewVisible(false);

        EventManager.BroadcastU2UEvent<bool>("U2U_ItemTipsEnabled", false);
    }

    public void Free()
    {
        // The common UI root is where the view sits while no other screen holds it.
        Transform parentTran = CommonUI.Instance.GetTransform();
        if (m_Transform.parent != parentTran)
        {
            // activeSelf checks only the earlier parent's own flag, not its ancestors; if it is
            // inactive or gone, the view falls back to the root.
            if (m_PreParent != null && m_PreParent.gameObject.activeSelf)
            {
                m_Transform.SetParent(m_PreParent);
            }
            else
            {
                m_Transform.SetParent(parentTran);
            }
            m_RectTransform.anchoredPosition3D = Vector3.zero;
            m_RectTransform.sizeDelta = Vector2.zero;
            m_Transform.localScale = Vector3.one;
        }
        // After this the root is the remembered parent, until the next AttachTo that changes
        // parents overwrites it.
        m_PreParent = parentTran;

        HideUI();
    }

    /// <summary>
    /// 关闭物品详情界面
    /// </summary>
    public void OnCloseItemTipsWnd()
    {
        HideUI();
    }

    /// <summary>
    /// 立即购买按钮事件
    /// </summary>
    public void OnBuyItemButton()
    {
        // Reads the item from the icon, so this relies on ShowView having initialised it.
        MomoGoods data = MomoMallData.Instance.GetMomoGoodByItemId(m_ItemIcon.ItemStaticData.Id);
        if (data != null)
        {
            // The good is added to the cart even when it is marked no-sell; only the success
            // bubble is skipped in that case.
            ShoppingCartData.Instance.AddCartGood(data.Id);
            if (!data.IsNoSell)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Mall_SuccessAddtoShoppingCart"), false);
            }
            Messenger.Broadcast("U2U_RefreshCartTips");
            //打开或刷新购物车界面
            if (!UIManager.uimanager.IsUIShowing(EWndID.UI_MomoMall))
            {
                UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
            }
        }
        // The popup closes whether or not the item was found in the mall.
        HideUI();
    }

    void ShowView(int itemId, bool canBuy, bool showModel)
    {
        // InitItem fills ItemStaticData, which every later step reads; if it stays null, only the
        // VIP label is reset.
        m_ItemIcon.InitItem(itemId, true, true);
        m_ItemIcon.SetViewVisible(true);

        if (m_ItemIcon.ItemStaticData != null)
        {
            SetViewVisible(true);
            // The 3D preview appears only when the caller asks for it and the item type counts as
            // equipment.
            ShowModelView(showModel && ItemTypeFilter.IsEquip((StaticData.EItemType)m_ItemIcon.ItemStaticData.Type));

            m_ItemName.text = m_ItemIcon.ItemStaticData.Name;

            m_VipLabel.SetActive(m_ItemIcon.ItemStaticData.VIPLevelReq > 0);

            // Max date means no expiry and hides the time text. A minimum date also hides it.
            if (!GlobalFunc.IsMaxDateTime(m_ItemIcon.ItemStaticData.Timeout))
            {
                if (m_ItemIcon.ItemStaticData.Timeout > DateTime.Parse("0001/01/01 00:00:00"))
                {
                    // Shows the validity label with year, month and day on one line, then hour,
                    // minute and second on the next.
                    m_TimeText.enabled = true;
                    var time = m_ItemIcon.ItemStaticData.Timeout;
                    m_TimeText.text = SystemTips.GetTipsContent("Item_ValidDates") + SystemTips.GetTipsContent("All_YYYYMMDD", time.Year.ToString(), time.Month.ToString(), time.Day.ToString()) + "\n" + SystemTips.GetTipsContent("All_HHMMSS", time.Hour.ToString(), time.Minute.ToString(), time.Second.ToString());
                }
                else
                {
                    m_TimeText.enabled = false;
                }
            }
            else
            {
                m_TimeText.enabled = false;
            }
            // Each requirement part is empty when its value is zero or less; for example, level
            // 10, popular 0 and VIP 3 give the level line, then a newline and the VIP line.
            string level = m_ItemIcon.ItemStaticData.LevelReq > 0 ? SystemTips.GetTipsContent("Item_LevelRequire") + m_ItemIcon.ItemStaticData.LevelReq : string.Empty;
            string popular = m_ItemIcon.ItemStaticData.PopularReq > 0 ? SystemTips.GetTipsContent("Item_PopularRequire") + m_ItemIcon.ItemStaticData.PopularReq : string.Empty;
            string vip = m_ItemIcon.ItemStaticData.VIPLevelReq > 0 ? SystemTips.GetTipsContent("Item_VipLevelRequire") + m_ItemIcon.ItemStaticData.VIPLevelReq : string.Empty;
            // Popular and VIP get a leading newline only when non-empty, so with no level
            // requirement the text starts with a newline.
            m_EquipedDemand.text = level + (!string.IsNullOrEmpty(popular) ? ("\n" + popular) : string.Empty) + (!string.IsNullOrEmpty(vip) ? ("\n" + vip) : string.Empty);
            m_DescText.text = m_ItemIcon.ItemStaticData.Desc.Trim();
            m_TipsInfoText.text = m_ItemIcon.ItemStaticData.Tips.Trim();
            //衣柜logo
            var tpEquip = ClothManagerLogic.Instance.GetTradEquipByClothId(m_ItemIcon.ItemStaticData.Id);
            // The logo is hidden first, so no wardrobe entry, or any logo type other than 1 or 2,
            // leaves it hidden.
            m_Logo.gameObject.SetActive(false);
            if (tpEquip != null)
            {
                if (tpEquip.LogoType == 1)
                {
                    m_Logo.gameObject.SetActive(true);
                    m_Logo.sprite = m_LogoSprites[0];
                }
                else if (tpEquip.LogoType == 2)
                {
                    m_Logo.gameObject.SetActive(true);
                    m_Logo.sprite = m_LogoSprites[1];
                }
            }
            m_BtnBuy.gameObject.SetActive(canBuy);

            // Sent only when static data was found; HideUI sends the matching false.
            EventManager.BroadcastU2UEvent<bool>("U2U_ItemTipsEnabled", true);
        }
        else
        {
            m_VipLabel.SetActive(false);
        }
    }

    private void ShowModelView(bool visible)
    {
        // The layouts use fixed numbers: with the model, each background is 304 wide (608 in
        // total) and the info panel shifts 140 to the right; without it, each is 168 wide (336 in
        // total) and centred.
        if (visible)
        {
            m_ModelViewObj.SetActive(true);

            m_TitleObj.anchoredPosition3D = new Vector3(0f, 172f, 0f);

            m_BkgLeft.anchoredPosition3D = new Vector3(-152f, -20f, 0f);
            m_BkgLeft.sizeDelta = new Vector2(304f, 445f);
            m_BkgRight.anchoredPosition3D = new Vector3(152f, -20f, 0f);
            m_BkgRight.sizeDelta = new Vector2(304f, 445f);

            m_ItemInfoView.anchoredPosition3D = new Vector3(140f, 10f, 0f);

            m_BtnBuy.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(61f, -218f, 0f);

            m_Highlight.anchoredPosition3D = new Vector3(66f, -246f, 0f);

            // The coroutine runs on this MonoBehaviour, so deactivating the view stops a build
            // still in progress.
            StartCoroutine(CreateRole());
        }
        else
        {
            m_ModelViewObj.SetActive(false);

            m_TitleObj.anchoredPosition3D = new Vector3(0f, 170f, 0f);

            m_BkgLeft.anchoredPosition3D = new Vector3(-84f, 0f, 0f);
            m_BkgLeft.sizeDelta = new Vector2(168f, 400f);
            m_BkgRight.anchoredPosition3D = new Vector3(84f, 0f, 0f);
            m_BkgRight.sizeDelta = new Vector2(168f, 400f);

            m_ItemInfoView.anchoredPosition3D = new Vector3(0f, 0f, 0f);

            m_BtnBuy.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -162f, 0f);

            m_Highlight.anchoredPosition3D = new Vector3(5f, -193f, 0f);
        }
    }

    private void Awake()
    {
        // The shared popup survives scene loads and starts hidden until ShowUI fills it.
        DontDestroyOnLoad(gameObject);

        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();

        SetViewVisible(false);
    }

    /// <summary>
    /// Repeats the hide cleanup, so disabling by any route, including a parent being deactivated,
    /// frees the atlas and preview player and resets the description.
    /// </summary>
    private void OnDisable()
    {
        m_ItemIcon.ReleaseAtlas();
        GamePlayer.DestoryPlayer(m_Player);
        m_ModelImage.texture = null;
        m_ModelImage.gameObject.SetActive(false);
        RectTransform rt = m_DescText.GetComponent<RectTransform>();
        // Only y is reset, so the description scrolls back to the top while its horizontal
        // position is kept.
        rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, 0f, 0f);
    }

    private void SetViewVisible(bool visible)
    {
        // Cleanup runs only on hide; showing just activates the object and leaves content to
        // ShowView.
        gameObject.SetActive(visible);
        if (!visible)
        {
            m_ItemIcon.ReleaseAtlas();
            GamePlayer.DestoryPlayer(m_Player);
            m_ModelImage.texture = null;
            m_ModelImage.gameObject.SetActive(false);
            RectTransform rt = m_DescText.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, 0f, 0f);
        }
    }

    IEnumerator CreateRole()
    {
        // An existing preview player is reused only while it has the sex this item is shown on.
        Protocols.ESex sex = m_ItemIcon.ItemStaticData.Sex == (int)Protocols.ESex.None ? GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex : (Protocols.ESex)m_ItemIcon.ItemStaticData.Sex;
        if (m_Player != null && m_Player.PlayerAttr.AttrData.Sex != sex)
        {
            GamePlayer.DestoryPlayer(m_Player);
            m_Player = null;
        }

        // For an unset or matching sex, the player is built from the main player's attribute data;
        // otherwise a fresh player of the item's sex is built and dressed in that sex's default
        // clothes.
        if (m_ItemIcon.ItemStaticData.Sex == (int)Protocols.ESex.None || m_ItemIcon.ItemStaticData.Sex == (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex)
        {
            if (m_Player == null)
            {
                m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
            }
        }
        else
        {
            PlayerAttrData AttrData = new PlayerAttrData();
            AttrData.Sex = (Protocols.ESex)m_ItemIcon.ItemStaticData.Sex;

            if (m_Player == null)
            {
                m_Player = GamePlayer.CreatePlayer(AttrData, false);
            }
            // The defaults are tried on each time, including on a reused player, and the item
            // itself is tried on after them.
            var defaultColthDict = ItemBagLogic.Instance.GetAllDefaultClothEquips(AttrData.Sex);
            // The keys are copied into a list so they can be walked by index.
            var typeKeys = new System.Collections.Generic.List<StaticData.EItemType>(defaultColthDict.Keys);
            for (int index = 0; index < typeKeys.Count; ++index)
            {
                var itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(defaultColthDict[typeKeys[index]]);
                if (itemData != null)
                {
                    m_Player.RoleFitting.TryOnClothLogic(itemData);
                }
            }
        }

        // m_Player is non-null here on both branches, so the shown item is always tried on last.
        m_Player.RoleFitting.TryOnClothLogic(m_ItemIcon.ItemStaticData);

        // Body creation advances one step per frame; the camera and texture are set only after it
        // completes.
        var itor = m_Player.CreateBody(EGameLayer.Player_UIBody);
        while (itor.MoveNext())
        {
            yield return null;
        }

        Vector2 sizeDelta = m_ModelImage.transform.GetComponent<RectTransform>().rect.size;
        // The camera is framed between the two marker transforms and sized to the RawImage's rect,
        // so its target texture matches the displayed area.
        Camera roleCamera = m_Player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, sizeDelta);//创建显示模型相机

        m_FittingZoom.TargetPlayer = m_Player;
        m_Player.RoleAni.PlayerJustStand();
        m_ModelImage.texture = roleCamera.targetTexture;
        m_ModelImage.gameObject.SetActive(true);
    }
}
