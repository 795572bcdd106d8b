/*
 * Shows a quick-purchase popup for one goods entry and sends the buy request once the player's
 * balance has been checked. OnQuickBuy resolves the goods id from static quick-goods data or,
 * failing that, from the seven-day activity goods, stores the day and buy type, then makes the
 * view visible and fills it in InitItem. Onpay runs JudgeMoney, which compares the shown price
 * with the matching balance and either calls OnBuy or opens a shortfall prompt that can lead to
 * OpenRechargeUI. AttachTo and Free move the one popup between parents, and m_PreParent remembers
 * where to return it.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuickBuyControl : CommonItemBase
{
    [SerializeField]
    private Text m_TxtOrgPrice;
    [SerializeField]
    private Image m_DiscountImg;
    [SerializeField]
    private Text m_TxtDiscountPrice;
    [SerializeField]
    Text m_MCoinText;
    [SerializeField]
    Text m_CouponText;
    [SerializeField]
    Text m_GCoinText;
    [SerializeField]
    Text m_DurationText;
    [SerializeField]
    Image m_MoneyIconImage;
    [SerializeField]
    Sprite[] m_MIconSprites;
    [SerializeField]
    GameObject[] m_MoneyTypes = new GameObject[3];
    [SerializeField]
    GameObject m_VipLabel;
    [SerializeField]
    GameObject m_TimeLimited;

    Transform m_Transform;
    RectTransform m_RectTransform;
    Protocols.Goods m_Good;
    /// <summary>
    /// The parent the popup had before the last AttachTo that changed its parent. Free returns the
    /// popup there if that object is still active, then resets this field to the UI root.
    /// </summary>
    Transform m_PreParent;
    /// <summary>
    /// Time-or-count value from the goods. For wearable items, -1 means the item never expires.
    /// </summary>
    int m_Duration;
    /// <summary>
    /// Activity day passed to OnQuickBuy and sent as the request id for seven-day goods. The
    /// two-argument overload sets it to 0.
    /// </summary>
    int m_day;
    EQuickBuyType m_BuyType;
    /// <summary>
    /// Copied from the goods in InitItem. JudgeMoney pays type 1 from Coupon (topped up with
    /// CurrencyM), type 2 from CurrencyM and type 3 from CurrencyG.
    /// </summary>
    int m_PayType;

    void Awake()
    {
        // Keeps the popup alive across scene loads so the same instance can be reattached with
        // AttachTo. It starts hidden until a purchase is requested.
        DontDestroyOnLoad(gameObject);
        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();

        SetViewVisible(false);
    }

    void OnDisable()
    {
        base.ReleaseAtlas();
    }

    internal void InitItem()
    {
        // Balances are refreshed on every fill, so the panel shows the player's state when the
        // popup opens rather than when it was created.
        m_GCoinText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG.ToString();
        m_MCoinText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_CouponText.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
        if (m_Good != null)
        {
            // ItemStaticData, read below, is consulted only after this base call with the goods'
            // item id.
            base.InitItem(m_Good.ItemId);
            m_PayType = m_Good.PayType;
            m_MoneyIconImage.sprite = m_MIconSprites[m_PayType - 1];
            // A pay type of 0 or less matches neither branch and leaves the panels as they were.
            if (m_PayType <= 2 && m_PayType > 0)
            {
                m_MoneyTypes[0].SetActive(true);
                m_MoneyTypes[1].SetActive(true);
                m_MoneyTypes[2].SetActive(false);
            }
            else if (m_PayType > 2)
            {
                m_MoneyTypes[0].SetActive(false);
                m_MoneyTypes[1].SetActive(false);
                m_MoneyTypes[2].SetActive(true);
            }
            

            // Both goods types carry TimeOrCount and PriceDiscount and are handled the same way. A
            // PriceDiscount of -1 hides the discount badge and price, so JudgeMoney falls back to
            // the original price.
            var tempData = m_Good as Protocols.QuickGoods;

            if (tempData != null)
            {
                m_Duration = tempData.TimeOrCount;
                if (tempData.PriceDiscount != -1)
                {
                    m_DiscountImg.gameObject.SetActive(true);
                    m_TxtDiscountPrice.gameObject.SetActive(true);
                    m_TxtDiscountPrice.text = tempData.PriceDiscount.ToString();
                }
                else
                {
                    m_DiscountImg.gameObject.SetActive(false);
                    m_TxtDiscountPrice.gameObject.SetActive(false);
                }
            }
            else
            {
                var tempDataSpecial = m_Good as Protocols.SevenDayCrazyGoods;
                if (tempDataSpecial != null)
                {
                    m_Duration = tempDataSpecial.TimeOrCount;
                    if (tempDataSpecial.PriceDiscount != -1)
                    {
                        m_DiscountImg.gameObject.SetActive(true);
                        m_TxtDiscountPrice.gameObject.SetActive(true);
                        m_TxtDiscountPrice.text = tempDataSpecial.PriceDiscount.ToString();
                    }
                    else
                    {
                        m_DiscountImg.gameObject.SetActive(false);
                        m_TxtDiscountPrice.gameObject.SetActive(false);
                    }
                }
            }

            // Wearable items show the duration as whole days, or the forever text when m_Duration
            // is -1. For example, 200000 shows as 2 days. Other items show the raw number.
            if (ItemStaticData != null && (ItemStaticData.IsCloth() || ItemStaticData.IsAccessory() || ItemStaticData.IsJewelry()) )
            {
                if (m_Duration != -1)
                {
                    m_DurationText.text = GetDay(m_Duration) + SystemTips.GetTipsContent("All_Day");
                }
                else
                {
                    m_DurationText.text = SystemTips.GetTipsContent("All_Forever");
                }
            }
            else
            {
                m_DurationText.text = m_Duration.ToString();
            }

            m_TxtOrgPrice.text = m_Good.Price.ToString();
            m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
            m_TimeLimited.SetActive(ItemStaticData != null && !GlobalFunc.IsMaxDateTime(ItemStaticData.Timeout));
        }
        // The popup hides itself whenever no static item data is available, which includes the
        // case where m_Good is null.
        gameObject.SetActive(ItemStaticData != null);
    }

    /// <summary>
    /// Whole days in a span of seconds, rounded down. For 200000, 200000 % 86400 is 27200; 200000
    /// minus 27200 is 172800, and 172800 divided by 86400 gives 2.
    /// </summary>
    private int GetDay(int time)
    {
        return (time - time % (3600 * 24)) / (3600 * 24);
    }

    /// <summary>
    /// Sends the purchase for the current goods and starts the network wait for the matching
    /// response. Seven-day goods send the activity reward request with the stored day, and Normal
    /// goods send the quick-buy request by goods id. Any other buy type sends nothing. The data
    /// argument is not read, so internal callers pass null.
    /// </summary>
    public void OnBuy(object data)
    {
        if (m_BuyType == EQuickBuyType.SevenDayCrazy)
        {
            Protocols.PlayerActivityCrazyRewardReq req = new Protocols.PlayerActivityCrazyRewardReq();
            req.activityId = 9;
            req.id = m_day;
            req.goodsId = m_Good.Id;
            req.isFree = 0;

            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_ACTIVITY_CRAZY_REWARD_RSP);
            HideUI();
        }
        else
        {
            if (m_BuyType == EQuickBuyType.Normal)
            {
                var req = new Protocols.PlayerQuickBuyGoodsReq();
                req.id = m_Good.Id;

                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_MALL_PLAYER_QUICK_BUY_GOODS_RSP);
                HideUI();
            }
        }
    }

    /// <summary>
    /// Hides the popup first, then takes the price from the visible text: the discount price when
    /// its label is active, otherwise the original price. If that text does not parse as an
    /// integer, nothing further happens.
    /// </summary>
    void JudgeMoney()
    {
        HideUI();
        int finalPrice = 0;
        if (m_TxtDiscountPrice.gameObject.activeSelf == true)
        {
            if (int.TryParse(m_TxtDiscountPrice.text, out finalPrice) == true)
            {
                // For coupon payments, a coupon shortfall opens a yes/no box. On yes, the combined
                // Coupon plus CurrencyM balance is checked. For example, a price of 100 with 60
                // coupons passes with 50 M (total 110), but with 30 M it offers a recharge.
                if (m_PayType == 1)
                {
                    int currentCoupon = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon;
                    if (currentCoupon >= finalPrice)
                    {
                        OnBuy(null);
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"), string.Empty, null),
                                           () =>
                                           {
                                               int currentM = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon + (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
                                               if (currentM < finalPrice)
                                               {
                                                   CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty, null),
                                                       OpenRechargeUI);
                                               }
                                               else
                                               {
                                                   OnBuy(null);
                                               }
                                           });
                    }
                }

                // CurrencyM payments offer the recharge screen when the balance is short.
                if (m_PayType == 2)
                {
                    int currentM = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
                    if (currentM >= finalPrice)
                    {
                        OnBuy(null);
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty, null),
                                       OpenRechargeUI);
                    }
                }

                // CurrencyG payments only show an OK notice when the balance is short; no recharge
                // is offered.
                if (m_PayType == 3)
                {
                    int currentG = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG;
                    if (currentG >= finalPrice)
                    {
                        OnBuy(null);
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyG"), string.Empty, null),
                                       null);
                    }
                }
            }
        }
        else
        {
            // Runs the same three pay-type checks as the discount branch, against the original
            // price.
            if (int.TryParse(m_TxtOrgPrice.text, out finalPrice) == true)
            {
                if (m_PayType == 1)
                {
                    int currentCoupon = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon;
                    if (currentCoupon >= finalPrice)
                    {
                        OnBuy(null);
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCoupon"), string.Empty, null),
                                           () =>
                                           {
                                               int currentM = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon + (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
                                               if (currentM < finalPrice)
                                               {
                                                   CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty, null),
                                                       OpenRechargeUI);
                                               }
                                               else
                                               {
                                                   OnBuy(null);
                                               }
                                           });
                    }
                }

                if (m_PayType == 2)
                {
                    int currentM = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
                    if (currentM >= finalPrice)
                    {
                        OnBuy(null);
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyM"), string.Empty, null),
                                       OpenRechargeUI);
                    }
                }

                if (m_PayType == 3)
                {
                    int currentG = (int)GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG;
                    if (currentG >= finalPrice)
                    {
                        OnBuy(null);
                    }
                    else
                    {
                        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("NotEnoughCurrencyG"), string.Empty, null),
                                       null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides this object directly, not through SetViewVisible, before opening the recharge window.
    /// It serves as the yes action of the shortfall boxes.
    /// </summary>
    public void OpenRechargeUI()
    {
        gameObject.SetActive(false);
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    public void Onpay()
    {
        JudgeMoney();
    }

    public void OnClickClose()
    {
        HideUI();
    }

    /// <summary>
    /// Moves the popup under parentTran and resets its anchored position, size delta and scale so
    /// it lays out relative to the new parent. The previous parent is recorded only when the parent
    /// actually changes, so repeated calls with the same parent keep the earlier return target.
    /// When top is true, the popup is drawn above its siblings.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top)
    {
        if (m_Transform.parent != parentTran)
        {
            m_PreParent = m_Transform.parent;
            m_Transform.SetParent(parentTran);
        }

        if (top)
        {
            m_Transform.SetAsLastSibling();
        }

        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Only raises the popup above its siblings; uiData is not read.
    /// </summary>
    public void ShowUI(object uiData = null)
    {
        m_Transform.SetAsLastSibling();
    }

    public void OnQuickBuy(int goodId, EQuickBuyType quickBuyType)
    {
        OnQuickBuy(goodId, 0, quickBuyType);
    }


    /// <summary>
    /// Looks up the goods in static quick-goods data first and falls back to the seven-day activity
    /// goods, so an id found in both resolves to the quick goods. An unknown id logs an error,
    /// leaves m_Good null and leaves the view as it was.
    /// </summary>
    public void OnQuickBuy(int goodId, int days,EQuickBuyType quickBuyType)
    {
        m_Good = GlobalFunc.GetStaticDataById<Protocols.QuickGoods>(goodId);
        if (m_Good == null)
        {
            m_Good = ActivityLogic.Instance.GetActivityData().GetSevenDayCrazyGoodsById(goodId);
        }

        if (m_Good != null)
        {
            m_day = days;
            m_BuyType = quickBuyType;

            ShowItemTips();
        }
        else
        {
            GlobalFunc.LogError("Invalid Goods Id !");
        }
    }

    void ShowItemTips()
    {
        SetViewVisible(true);

        InitItem();
    }

    public void HideUI()
    {
        SetViewVisible(false);
    }

    /// <summary>
    /// Returns the popup to its previous parent if that object is still active, otherwise to the UI
    /// root. Layout is reset only when the popup is not already under the root. m_PreParent is then
    /// set to the root, so a later Free without a new AttachTo lands at the root.
    /// </summary>
    public void Free()
    {
        Transform uiRoot = CommonUI.Instance.GetTransform();
        if (m_Transform.parent != uiRoot)
        {
            if (m_PreParent != null && m_PreParent.gameObject.activeSelf)
            {
                m_Transform.SetParent(m_PreParent);
            }
            else
            {
                m_Transform.SetParent(uiRoot);
            }
            m_RectTransform.anchoredPosition3D = Vector3.zero;
            m_RectTransform.sizeDelta = Vector2.zero;
            m_Transform.localScale = Vector3.one;
        }
        m_PreParent = uiRoot;

        SetViewVisible(false);
    }
}
