/*
 * Drives the seven-day login panel: one element per configured day, sign-in markers, a discount
 * percentage per day, and a discounted purchase whose price is drawn as digit sprites. InitUI
 * builds everything once from ActivityLogic's SevenDayLoginData, guarded by m_HasInitUI. Network
 * events then update it. A claim response stores the target and refreshes the day just claimed
 * with a price-swap tween. A buy response locks the buy button. A login notice either enables the
 * next day's button or rebuilds the panel when the login count is zero. Confirming a purchase
 * sends m_ActivityId and m_TargetId.
 */
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SevenDaySignInControl : MonoBehaviour {
    [SerializeField]
    private Text[] m_Discounts;

    [SerializeField]
    private Text m_ActivityTime;

    [SerializeField]
    private SevenDayLoginRewardItem m_ItemInfo;

    [SerializeField]
    private Text m_ItemName;

    [SerializeField]
    private Text m_ItemTimeCount;

    [SerializeField]
    private Text m_SignInTimes;

    [SerializeField]
    private GameObject[] m_SignInGameObjects;
    [SerializeField]
    private Sprite[] m_PriceSprites;
    [SerializeField]
    private Image[] m_PriceImages;
    [SerializeField]
    private Image[] m_DiscountPriceImages;
    [SerializeField]
    private CommonItemBase m_PriceMoneyType;
    [SerializeField]
    private CommonItemBase m_DiscountPriceMoneyType;

    [SerializeField]
    private RectTransform m_EveryDayRewardsContainer;

    [SerializeField]
    private GameObject m_PriceObject;
    [SerializeField]
    private GameObject m_DiscountPriceObject;
    [SerializeField]
    private GameObject m_LoginRewardElem;

    [SerializeField]
    private Button m_BuyBtn;

    [SerializeField]
    private Text m_BtnText;

    /// <summary>
    /// Day elements, reused across rebuilds; other code indexes this list by day key.
    /// </summary>
    private List<SevenDaySignInElement> m_Elems = new List<SevenDaySignInElement>();

    private int m_LoginTime;
    /// <summary>
    /// Target sent with the buy request; counted up from sign-in data and overwritten by claim
    /// responses.
    /// </summary>
    private int m_TargetId;
    private int m_ActivityId;

    private SevenDayLoginData m_LoginData = new SevenDayLoginData();
    private bool m_HasInitUI = false;
    /// <summary>
    /// Tween that shrinks the full price. While it is non-null, StartTween does nothing.
    /// </summary>
    private TweenScale m_TweenScale;

    /// <summary>
    /// InitUI runs before the object is activated, so OnEnable registers the event listeners after
    /// the first build.
    /// </summary>
    public void ShowView() {
        InitUI();
        gameObject.SetActive(true);
        gameObject.transform.SetAsLastSibling();
        EventManager.BroadcastU2UEvent("U2U_HideCamera", true);
    }

    /// <summary>
    /// The tween is stopped before deactivation so the next StartTween is free to run.
    /// </summary>
    public void HideView() {
        EventManager.BroadcastU2UEvent("U2U_HideCamera", false);
        StopTween();
        gameObject.SetActive(false);
    }

    private void InitUI() {
        m_LoginData = ActivityLogic.Instance.GetActivityData().SevenDayLoginData;
        var dic = m_LoginData.m_SevenDayLoginConfs;
        if (!m_HasInitUI) {
            m_HasInitUI = true;
            m_ActivityId = m_LoginData.m_ActivityId;
            var data = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
            m_ActivityTime.text = SystemTips.GetTipsContent("Activity_TimeLimit") + data.BeginTime + " - " + data.EndTime;

            foreach (var i in dic) {
                if (i.Key <= dic.Count) {
                    // Discount relative to day 0's full price, so key 0 must exist. Example: Price
                    // 200 on day 0 and PriceDiscount 150 gives 75%.
                    var discount = (i.Value.PriceDiscount / (float)dic[0].Price) * 100f;
                    m_Discounts[i.Key].text = System.Math.Round(discount, 0) + "%" ;
                    
                }
            }

            CheckCreateActivityDailyRewardItems(dic);

            m_LoginTime = m_LoginData.m_LoginTimes;
            var signInfo = m_LoginData.m_DicSignInfo;
            // A non-zero value means that day is signed: the marker shows and its button is
            // hidden. For a zero day while the player has not logged in today, the target becomes
            // m_LoginTime and that day's button is enabled.
            foreach (var i in signInfo) {
                if (i.Key <= signInfo.Count) {
                    if (i.Value != 0) {
                        m_TargetId++;
                        m_SignInGameObjects[i.Key].SetActive(true);
                        m_Elems[i.Key].RefreshUI(true);

                    }
                    else {
                        m_SignInGameObjects[i.Key].SetActive(false);
                        m_Elems[i.Key].RefreshUI(false);
                        if (m_LoginData.m_HasLogin == false) {
                            m_TargetId = m_LoginTime;
                            m_Elems[m_LoginTime].m_SignInBtn.interactable = true;
                            
                        }
                    }
                }
                // Markers beyond the number of sign-in entries are hidden.
                for (int j = m_SignInGameObjects.Length - 1; j >= signInfo.Count; j--) {
                    m_SignInGameObjects[j].SetActive(false);
                }

            }

            // When days remain, both prices are shown. The discount object is collapsed to zero
            // height and the full price to full size, which is the starting state the swap tween
            // expects.
            if (m_LoginTime < dic.Count) {
                SetPriceShow(dic[m_LoginTime].Price, m_PriceImages);
                SetPriceShow(dic[m_LoginTime].PriceDiscount, m_DiscountPriceImages);
                var itemInfo = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male ? dic[m_LoginTime].MaleItemInfo : dic[m_LoginTime].FemaleItemInfo;
                InitItemInfo(itemInfo);
                m_DiscountPriceObject.transform.localScale = new Vector3(1,0,1);
                m_PriceObject.transform.localScale = Vector3.one;
                m_PriceMoneyType.InitItem(GlobalFunc.GetResIdByPayType(dic[m_LoginTime].PayType), true, true);                
            }
            m_PriceMoneyType.SetViewVisible(true);
            m_SignInTimes.text = m_LoginTime + " / 7";

            // Buying is allowed only while m_CanBuyItem is zero; any other value shows the
            // already-bought label.
            m_BuyBtn.interactable = m_LoginData.m_CanBuyItem == 0;
            if (m_LoginData.m_CanBuyItem != 0) {
                m_BtnText.text = SystemTips.GetTipsContent("Activity_DiscountBuy_Already buy");
            }
        }
    }

    public void OnClickBuyBtn() {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Activity_SevenDaySignInTip")), OnClickOk);
    }

    public void OnClickExitBtn() {
        HideView();
    }

    #region Net Message

    void OnEnable() {
        EventManager.AddL2UEventListener("L2U_PlayerActivitySevenDayLoginNtf", OnHandlePlayerActivitySevenDayLoginNtf);
        EventManager.AddU2UEventListener<PlayerActivityClaimRewardRsp>("L2U_PlayerActivityClaimRewardRsp", HandlePlayerActivityClaimRewardRsp);
        EventManager.AddU2UEventListener("L2U_PlayerActivitySevenDayLoginBuyRsp", HandlePlayerActivityLoginBuyRsp);
    }

    void OnDisable() {
        EventManager.RemoveL2UEventListener("L2U_PlayerActivitySevenDayLoginNtf", OnHandlePlayerActivitySevenDayLoginNtf);
        EventManager.RemoveL2UEventListener<PlayerActivityClaimRewardRsp>("L2U_PlayerActivityClaimRewardRsp", HandlePlayerActivityClaimRewardRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerActivitySevenDayLoginBuyRsp", HandlePlayerActivityLoginBuyRsp);
    }
    private void HandlePlayerActivityClaimRewardRsp(PlayerActivityClaimRewardRsp rsp) {
        m_TargetId = rsp.targetId;
        RefreshPartUI();

    }

    private void HandlePlayerActivityLoginBuyRsp() {
        m_BuyBtn.interactable = false;
        m_BtnText.text = SystemTips.GetTipsContent("Activity_DiscountBuy_Already buy");
    }

    void OnHandlePlayerActivitySevenDayLoginNtf() {
        RefreshUI();
    }

    #endregion

    #region UI

    /// <summary>
    /// m_LoginTime is a count, so the day just claimed sits at index m_LoginTime - 1; it must be at
    /// least 1 here.
    /// </summary>
    private void RefreshPartUI() {
        var dic = m_LoginData.m_SevenDayLoginConfs;
        m_LoginTime = ActivityLogic.Instance.GetActivityData().SevenDayLoginData.m_LoginTimes;
        m_Elems[m_LoginTime - 1].RefreshUI(true);
        m_SignInTimes.text = m_LoginTime + " / 7";
        m_SignInGameObjects[m_LoginTime - 1].SetActive(true);
        SetPriceShow(dic[m_LoginTime - 1].Price, m_PriceImages);
        SetPriceShow(dic[m_LoginTime - 1].PriceDiscount, m_DiscountPriceImages);
        PlayChangePriceAni();
    }

    /// <summary>
    /// A zero login count forces a full rebuild by clearing m_HasInitUI. Otherwise the button at
    /// index m_LoginTimes, the next unsigned day, is enabled if the player has not logged in today.
    /// </summary>
    public void RefreshUI() {
        var data = ActivityLogic.Instance.GetActivityData().SevenDayLoginData;
        if (data.m_LoginTimes != 0) {
            if (data.m_HasLogin == false) {
                m_Elems[data.m_LoginTimes].m_SignInBtn.interactable = true;

            }
        }
        else {
            m_HasInitUI = false;
            InitUI();
        }
    }

    /// <summary>
    /// All digit images are hidden first, then one is shown per digit from the left. Each sprite
    /// index equals the digit value, and there must be at least as many images as digits.
    /// </summary>
    private void SetPriceShow(int price, Image[] priceImages) {
        for (int i = 0; i < priceImages.Length; i++) {
            priceImages[i].gameObject.SetActive(false);
        }
        var priceCount = GetPriceCount(price);
        for (int i = 0; i < priceCount.Count; i++) {
            priceImages[i].sprite = m_PriceSprites[priceCount[i]];
            priceImages[i].gameObject.SetActive(true);
        }
    }

    // 需要分割的价格数
    private List<int> GetPriceCount(int price) {
        // Splits the price into decimal digits, most significant first. Example: 1234 gives
        // [1,2,3,4] and 7 gives [7]. At 100000 or more, the first entry is price/10000, so 123456
        // gives [12,3,4,5,6].
        var priceCount = new List<int>();
        if (price >= 10000) {
            int PriceOne = (price - (price % 10000)) / 10000;
            int PriceTwo = ((price % 10000) - ((price % 10000) % 1000)) / 1000;
            int PriceThree = ((price % 1000) - ((price % 1000) % 100)) / 100;
            int PriceFour = ((price % 100) - ((price % 100) % 10)) / 10;
            int PriceFive = price % 10;
            priceCount.Add(PriceOne);
            priceCount.Add(PriceTwo);
            priceCount.Add(PriceThree);
            priceCount.Add(PriceFour);
            priceCount.Add(PriceFive);
        }
        if (price >= 1000 && price < 10000) {
            int PriceOne = (price - (price % 1000)) / 1000;
            int PriceTwo = ((price % 1000) - ((price % 1000) % 100)) / 100;
            int PriceThree = ((price % 100) - ((price % 100) % 10)) / 10;
            int PriceFour = price % 10;
            priceCount.Add(PriceOne);
            priceCount.Add(PriceTwo);
            priceCount.Add(PriceThree);
            priceCount.Add(PriceFour);
        }
        if (price >= 100 && price < 1000) {
            int PriceOne = (price - (price % 100)) / 100;
            int PriceTwo = ((price % 100) - ((price % 100) % 10)) / 10;
            int PriceThree = price % 10;
            priceCount.Add(PriceOne);
            priceCount.Add(PriceTwo);
            priceCount.Add(PriceThree);
        }
        if (price < 100 && price >= 10) {
            int PriceOne = (price - (price % 10)) / 10;
            int PriceTwo = price % 10;
            priceCount.Add(PriceOne);
            priceCount.Add(PriceTwo);
        }
        if (price < 10) {
            int PriceOne = price % 10;
            priceCount.Add(PriceOne);
        }
        return priceCount;
    }

    // 播放价格切换动画
    private void PlayChangePriceAni() {
        StartTween();
    }

    /// <summary>
    /// The full price shrinks to zero height over 0.15 seconds, then the discount price grows to
    /// full size over 0.15 seconds. Only the first tween is stored.
    /// </summary>
    void StartTween() {
        if (m_TweenScale == null) {
            m_DiscountPriceObject.transform.localScale = new Vector3(1, 0 ,1);
            m_TweenScale = TweenScale.Tween(m_PriceObject.gameObject, new Vector3(1, 0, 1), EaseType.Linear, LoopType.None, 0.15f, () => {
                TweenScale.Tween(m_DiscountPriceObject, Vector3.one, EaseType.Linear, LoopType.None, 0.15f, null);
                
            });
        }
    }

    #endregion

    #region 动态创建

    /// <summary>
    /// Extra elements are hidden, and missing ones are instantiated. Elements are paired with
    /// entries in enumeration order, while InitUI indexes m_Elems by key, so the two line up only
    /// when keys run 0 to Count-1 in that order.
    /// </summary>
    void CheckCreateActivityDailyRewardItems(Dictionary<int, SevenDayLoginConf> dic) {
        if (m_Elems.Count > dic.Count) {
            for (var itemIndex = dic.Count; itemIndex < m_Elems.Count; ++itemIndex) {
                m_Elems[itemIndex].gameObject.SetActive(false);
            }
        }
        else {
            var eCountDiff = m_Elems.Count;
            for (var itemIndex = 0; itemIndex < dic.Count; ++itemIndex) {
                if (itemIndex < eCountDiff) {
                    m_Elems[itemIndex].gameObject.SetActive(true);
                }
                else {
                    GameObject go = Instantiate(m_LoginRewardElem.gameObject);
                    m_Elems.Add(go.GetComponent<SevenDaySignInElement>());
                }

            }
        }
        int index = 0;
        foreach (var i in dic) {
            SevenDaySignInElement element = m_Elems[index++];
            Transform t = element.gameObject.transform;
            t.SetParent(m_EveryDayRewardsContainer);
            GlobalFunc.InitialTransform(t);
            element.RefreshUI(i.Key, i.Value);

        }

    }

    /// <summary>
    /// Clearing the field lets the next StartTween run again.
    /// </summary>
    private void StopTween() {
        if (m_TweenScale != null) {
            TweenScale.Deactive(m_DiscountPriceObject);
            TweenScale.Deactive(m_DiscountPriceObject);
            Destroy(m_TweenScale);
            m_TweenScale = null;
        }
    }
    #endregion

    /// <summary>
    /// Expects at least three comma-separated fields: id, count, time. If any field fails to parse,
    /// the item view is left unchanged.
    /// </summary>
    private void InitItemInfo(string itemInfo) {
        var itemInfos = itemInfo.Split(',');
        int itemId = 0;
        int count = 0;
        int time = 0;
        if (int.TryParse(itemInfos[0], out itemId) && int.TryParse(itemInfos[2], out time) && int.TryParse(itemInfos[1], out count)) {
            m_ItemInfo.InitItem(new CommonItemInfo() { ItemId = itemId, Count = count, LeftTime = time });
            m_ItemInfo.SetViewVisible(true);
        }
    }

    /// <summary>
    /// Starts a wait keyed to the buy response before sending; HandlePlayerActivityLoginBuyRsp then
    /// locks the button.
    /// </summary>
    private void OnClickOk() {
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_SEVENDAYLOGIN_BUY_RSP);
        PlayerActivitySevenDayLoginBuyReq req = new PlayerActivitySevenDayLoginBuyReq();
        req.activityId = m_ActivityId;
        req.targetId = m_TargetId;
        ClientNet.SendMessage(req);
    }
}
