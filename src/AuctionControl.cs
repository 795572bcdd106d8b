/*
 * Drives the auction window, which switches between a normal and a dark auction and between the
 * two sexes' item lists. PrepareToShow gets the activity, type and sex from an AuctionShowInfo and
 * sets the tab toggles. It then calls RefreshUI, which fetches the config list for that type and
 * sex, shows one of the two auction views and rebuilds the preview model and goods list. Sex, type
 * and the current activity id live in fields that the toggle, sex and close handlers read back.
 * m_bInit stays false until the first refresh is done, so toggle events raised while the tabs are
 * being set up do nothing.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class AuctionControl : UIWindow {
    [SerializeField] private RankModelView m_ModelView;
    [SerializeField] private Image m_SexImg;
    [SerializeField] private AuctionGoodsGroup m_GoodsGroup;
    /// <summary>
    /// Index 0 holds the normal auction view and index 1 the dark one; RefreshUI and
    /// ChangeCurConfig rely on that order.
    /// </summary>
    [SerializeField] private AuctionViewBase[] m_AuctionViews;
    [SerializeField] private Text m_TxtDaiJinQuanNum;
    [SerializeField] private Text m_TxtMBNum;
    [SerializeField] private Text m_TxtGbNum;
    [SerializeField] private GameObject m_SystemDescriptionPre;
    /// <summary>
    /// Same order as m_AuctionViews: index 0 selects the normal auction and index 1 the dark
    /// auction, and any further entries are ignored by OnClickToggle.
    /// </summary>
    [SerializeField] private List<Toggle> m_Toggles;

    /// <summary>
    /// Rebuilt from scratch on each model refresh.
    /// </summary>
    private PlayerAttrData m_CurAttrData;
    private ESex m_Sex;
    private AUCTION_TYPE m_AuctionType;
    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Sent in the close request; set by RefreshUI and ChangeCurConfig.
    /// </summary>
    private int m_CurActivityId = 0;
    private bool m_bInit = false;

    /// <summary>
    /// Created on first use from m_SystemDescriptionPre, parented under this window with zero
    /// position and unit scale, then reused on later calls.
    /// </summary>
    private SystemIntro SystemIntro {
        get {
            if (m_SystemIntro == null) {
                GameObject obj = Instantiate(m_SystemDescriptionPre);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                RectTransform rt = obj.GetComponent<RectTransform>();
                rt.anchoredPosition3D = Vector3.zero;
                rt.sizeDelta = Vector2.zero;
                m_SystemIntro = obj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    /// <summary>
    /// Stores the sex and puts the other sex's sprite on the sex button, which is the sex
    /// OnClickSexBtn would switch to: for Male it shows the Female sprite.
    /// </summary>
    private ESex Sex {
        set {
            m_Sex = value;
            m_SexImg.sprite = CommonUI.Instance.GetSexBigSprite(m_Sex == ESex.Male ? ESex.Female : ESex.Male);
            m_SexImg.SetNativeSize();
        }
    }

    public void OnClickRechargeBtn() {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    public void OnClickSexBtn() {
        // Any value other than Male, Null included, becomes Male. If RefreshUI finds no auction
        // for the new sex, m_Sex is left as it was.
        ESex sex = m_Sex == ESex.Male ? ESex.Female : ESex.Male;
        RefreshUI(m_AuctionType, sex);
    }

    public void OnClickTipButton() {
        string content = SystemTips.GetIntroContent("Activity_Auction");
        SystemIntro.ShowView(content);
    }

    /// <summary>
    /// Only the view that is active in the hierarchy gets the config, with the normal view checked
    /// first; if neither is active, only the activity id changes.
    /// </summary>
    public void ChangeCurConfig(AuctionConf conf) {
        m_CurActivityId = conf.ActivityId;
        if (m_AuctionViews[0].gameObject.activeInHierarchy) {
            m_AuctionViews[0].Config = conf;
        } else if (m_AuctionViews[1].gameObject.activeInHierarchy) {
            m_AuctionViews[1].Config = conf;
        }
    }

    public void OnClickClose() {
        // The next window is the activity center when a mall recommend cache exists, otherwise the
        // current scene's window.
        if (ActivityLogic.Instance.GetActivityData().MallRecommendCache != null) {
            UIManager.ShowUISync(EWndID.UI_ActivityCenter, null, EWndID.UI_Auction);
        } else {
            UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_Auction);
        }
        // The close request matches the auction type currently shown and carries m_CurActivityId.
        if (m_AuctionType == AUCTION_TYPE.AUCTION) {
            ActivityAuctionCloseUIReq req = new ActivityAuctionCloseUIReq();
            req.activityId = m_CurActivityId;
            ClientNet.SendMessage(req);
        } else {
            ActivityDarkAuctionCloseUIReq req = new ActivityDarkAuctionCloseUIReq();
            req.activityId = m_CurActivityId;
            ClientNet.SendMessage(req);
        }
    }

    /// <summary>
    /// Acts only when a toggle is switched on, and reselecting the type already shown does nothing.
    /// The type field is set before RefreshUI, so it holds the new type even when that type has no
    /// auctions and only a tip appears.
    /// </summary>
    public void OnClickToggle(Toggle toggle) {
        if (!m_bInit)
            return;
        if (toggle.isOn) {
            int indx = m_Toggles.IndexOf(toggle);
            if (indx < 0 || indx > 1)
                return;
            if (indx == 0 && m_AuctionType != AUCTION_TYPE.AUCTION) {
                m_AuctionType = AUCTION_TYPE.AUCTION;
                RefreshUI(AUCTION_TYPE.AUCTION, m_Sex);
            } else if (indx == 1 && m_AuctionType != AUCTION_TYPE.AUCTION_DARK) {
                m_AuctionType = AUCTION_TYPE.AUCTION_DARK;
                RefreshUI(AUCTION_TYPE.AUCTION_DARK, m_Sex);
            }
        }
    }

    protected override void PrepareToShow(object uiData) {
        m_bInit = false;
        SystemIntro.HideView();
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        RefreshOwnMoney();
        // The exact type match means a subclass of AuctionShowInfo, or any other data, leaves the
        // window unfilled and m_bInit false.
        if (uiData != null && uiData.GetType() == typeof(AuctionShowInfo)) {
            AuctionShowInfo showInfo = (AuctionShowInfo)uiData;
            AuctionConf conf = null;
            // Fills conf, m_AuctionType and m_Sex through the ref arguments; a Null sex then falls
            // back to the requested sex.
            AuctionLogic.Instance.GetShowInfoById(showInfo.toShowActivityId, ref conf, ref m_AuctionType, ref m_Sex);
            if (m_Sex == ESex.Null) {
                m_Sex = showInfo.toShowSex;
            }
            // A NULL type means no auction was found for the id, so the window closes itself
            // through OnClickClose and logs the id.
            if (m_AuctionType == AUCTION_TYPE.NULL) {
                OnClickClose();
                GlobalFunc.LogError("the activity are closed: " + showInfo.toShowActivityId);
                return;
            }
            InitToggles();
            RefreshUI(m_AuctionType, m_Sex, conf);
            m_bInit = true;
        }

    }

    protected override void AlreadyHide() {
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.ClothView.Free();
        m_ModelView.RemoveModels();
    }

    /// <summary>
    /// Deactivating and reactivating around the isOn reset clears both toggles before the one for
    /// the current type is switched on; any other type leaves both off.
    /// </summary>
    private void InitToggles() {
        m_Toggles[0].gameObject.SetActive(false);
        m_Toggles[1].gameObject.SetActive(false);
        m_Toggles[0].isOn = false;
        m_Toggles[1].isOn = false;
        m_Toggles[0].gameObject.SetActive(true);
        m_Toggles[1].gameObject.SetActive(true);
        if (m_AuctionType == AUCTION_TYPE.AUCTION) {
            m_Toggles[0].isOn = true;
        } else if (m_AuctionType == AUCTION_TYPE.AUCTION_DARK) {
            m_Toggles[1].isOn = true;
        }
    }

    /// <summary>
    /// When conf is null the first entry of the list is shown.
    /// </summary>
    private void RefreshUI(AUCTION_TYPE type, ESex sex, AuctionConf conf = null) {
        List<AuctionConf> list = AuctionLogic.Instance.GetAuctionConfigList(type, sex);
        if (list.Count > 0) {
            // Must come before UpdateModelAndRightToggles, which reads m_Sex to choose the default
            // clothes.
            Sex = sex;
            AuctionConf shownConf = conf != null ? conf : list[0];
            m_CurActivityId = shownConf.ActivityId;
            if (type == AUCTION_TYPE.AUCTION) {
                m_AuctionViews[0].ShowView(shownConf);
                m_AuctionViews[1].HideView();
            } else {
                m_AuctionViews[1].ShowView(shownConf);
                m_AuctionViews[0].HideView();
            }
            UpdateModelAndRightToggles(list);
            m_GoodsGroup.Refresh(type, list, conf);
        } else {
            // An empty list means nothing is on for this sex and type. The tip names both, and its
            // OK button turns on the other type's toggle: an empty dark list, for example, selects
            // the normal auction tab.
            string sexContent;
            if (sex == ESex.Male) {
                sexContent = SystemTips.GetTipsContent("All_Male");
            } else {
                sexContent = SystemTips.GetTipsContent("All_Female");
            }
            string auctionTypeContent;
            if (type == AUCTION_TYPE.AUCTION) {
                auctionTypeContent = SystemTips.GetTipsContent("Auction_NormalAuction");
            } else {
                auctionTypeContent = SystemTips.GetTipsContent("Auction_DarkAuction");
            }
            string content = SystemTips.GetTipsContent("Auction_CurSexAuctionHasClosed", sexContent, auctionTypeContent);
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content), () => {
                if (type == AUCTION_TYPE.AUCTION_DARK) {
                    m_Toggles[0].isOn = true;
                } else if (type == AUCTION_TYPE.AUCTION) {
                    m_Toggles[1].isOn = true;
                }
            });
        }
    }

    /// <summary>
    /// Builds a map from slot name to item id for the preview model. It starts from the sex's
    /// default clothes, then each config's item overwrites its slot, so when several items share a
    /// slot the last config wins.
    /// </summary>
    private void UpdateModelAndRightToggles(List<AuctionConf> confList) {
        AuctionItemParse itemParse = new AuctionItemParse();
        Dictionary<string, object> attachGoods = new Dictionary<string, object>();
        Dictionary<EItemType, int> clothDefaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(m_Sex);
        // Keys are EItemType names as strings, the same form the config items use below.
        foreach (var pair in clothDefaultEquips) {
            if (!attachGoods.ContainsKey(pair.Key.ToString())) {
                attachGoods.Add(pair.Key.ToString(), pair.Value);
            }
        }
        for (int i = 0; i < confList.Count; i++) {
            itemParse.Parse(confList[i]);
            int itemId = itemParse.ItemId;
            ItemStaticData staticData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
            if (staticData != null) {
                // Non-equip items leave the model unchanged; items without static data are logged
                // and skipped.
                if (staticData.IsEquip()) {
                    EItemType itemType = (EItemType)staticData.Type;
                    if (!attachGoods.ContainsKey(itemType.ToString())) {
                        attachGoods.Add(itemType.ToString(), itemId);
                    } else {
                        attachGoods[itemType.ToString()] = itemId;
                    }
                    // A suit takes the place of coat and pants, so those slots are dropped.
                    // Example: defaults with Cloth_Coat and Cloth_Pant plus a Cloth_Suit config
                    // leave only Cloth_Suit among the three.
                    if (itemType == EItemType.Cloth_Suit) {
                        if (attachGoods.ContainsKey(EItemType.Cloth_Pant.ToString())) {
                            attachGoods.Remove(EItemType.Cloth_Pant.ToString());
                        }
                        if (attachGoods.ContainsKey(EItemType.Cloth_Coat.ToString())) {
                            attachGoods.Remove(EItemType.Cloth_Coat.ToString());
                        }
                    }
                }
            } else {
                GlobalFunc.LogError("the itemId is error: " + itemId);
            }
        }
        // A fresh PlayerAttrData holding just the sex and the merged goods is what the model view
        // receives.
        m_CurAttrData = new PlayerAttrData();
        m_CurAttrData.Sex = m_Sex;
        m_CurAttrData.Merge(attachGoods);
        m_ModelView.ShowModels(m_CurAttrData, null);
    }

    private void OnEnable() {
        // Removed in OnDisable under the same names and handlers.
        EventManager.AddL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
        EventManager.AddU2UEventListener<int>("U2U_AuctionActivityDelete", OnHandleActivityDelete);
    }

    private void OnDisable() {
        EventManager.RemoveL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
        EventManager.RemoveU2UEventListener<int>("U2U_AuctionActivityDelete", OnHandleActivityDelete);
    }

    /// <summary>
    /// Copies the main player's M currency, coupon and G currency into the three labels; also runs
    /// on each refresh-money event.
    /// </summary>
    private void RefreshOwnMoney() {
        m_TxtMBNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_TxtDaiJinQuanNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
        m_TxtGbNum.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG.ToString();
    }

    /// <summary>
    /// Passes the deleted activity id on to the goods list.
    /// </summary>
    private void OnHandleActivityDelete(int acitvityId) {
        m_GoodsGroup.DeleteItem(acitvityId);
    }
}

/// <summary>
/// Data for PrepareToShow: the activity to open and the sex to use when the lookup yields none.
/// </summary>
public class AuctionShowInfo {
    public int toShowActivityId;
    public ESex toShowSex;
}
