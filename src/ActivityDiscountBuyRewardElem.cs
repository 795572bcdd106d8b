/*
 * Shows one discount-buy row: the goods name, the price in the activity currency, an optional
 * discount badge, the bought and limit counts, reward icons and a buy button. InitUI fills the row
 * from static data, the player's purchase counts and the currency balance, and decides whether the
 * button can be used. A click checks that the activity is open and asks for confirmation. Only the
 * confirm callback sends the claim request, which carries this row's Id and activity id. Start
 * attaches the button listener once.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class ActivityDiscountBuyRewardElem : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private Text m_GoodsName;

    [SerializeField]
    private Text m_CurrencyCount;

    [SerializeField]
    private Text m_BuyTimes;

    [SerializeField]
    private Button m_BuyButton;

    [SerializeField]
    private GameObject m_PreCommonRewardItem;

    [SerializeField]
    private RectTransform m_ItemContainer;

    [SerializeField]
    private CommonItemBase m_MoneyTypeImg;

    [SerializeField]
    private GameObject m_DiscountObj;

    [SerializeField]
    private Image m_DiscountImg;

    /// <summary>
    /// Indexed by Discount - 1, so Discount 8 uses the eighth sprite. Discount 10 shows no badge
    /// and uses no sprite.
    /// </summary>
    [SerializeField]
    private Sprite[] m_DiscountSprites;

    [SerializeField]
    private Text m_OriginalPriceTxt;
    #endregion
    #region Method
    private int m_Id;

    private int m_ActivityId;
    private readonly List<ActivityRewardItem> m_DiscountBuyRewardItems = new List<ActivityRewardItem>();

    private List<GameItemBase> m_UpgradeRewards;

    private ItemStaticData m_NeedItem;

    /// <summary>
    /// Number of times this goods entry has been bought, read from DiscountBuyData in InitUI.
    /// maxCount is the purchase limit for the same Id.
    /// </summary>
    public int currentCount;

    private int maxCount;
    /// <summary>
    /// Chooses the tip text of the confirmation box. InitUI resets it to false on every fill.
    /// </summary>
    private bool notEnoughGreenM;

    private int m_CurrencyId;
    public int Id
    {
        get { return this.m_Id; }
    }

    /// <summary>
    /// If the activity is OPENING, a yes/no box asks for confirmation and OnClickOk sends the
    /// request. Otherwise an OK box shows the activity's begin and end dates and nothing is sent.
    /// </summary>
    public void OnClickBuyButton()
    {
        PlayerActivityStatus playerActivity = ActivityLogic.Instance.GetActivityData().GetActivityStatusById(m_ActivityId);
        if (playerActivity.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
        {
            string str = string.Empty;
            if (notEnoughGreenM)
            {
                str = SystemTips.GetTipsContent("NotEnoughCoupon");
            }
            else
            {
                str = SystemTips.GetTipsContent("Activity_DiscountBuy_Tip");
            }
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(str),
                OnClickOk);
        }
        else
        {
            var config = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
            string sDate = config.BeginTime;
            string eDate = config.EndTime;
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ActivityUnOpened", sDate, eDate)));
        }

    }

    public void InitUI(StaticData.DiscountBuyStaticData data)
    {
        notEnoughGreenM = false;
        // A null entry is logged, and the row keeps whatever it showed before.
        if (data == null)
        {
            GlobalFunc.LogError("DiscountBuyStaticData is null");
            return;
        }
        // Discount 10 hides the badge together with the original price; any other value shows
        // both.
        if (data.Discount == 10)
        {
            m_DiscountObj.SetActive(false);
        }
        else 
        {
            m_DiscountImg.sprite = m_DiscountSprites[data.Discount-1];
            m_OriginalPriceTxt.text = data.OriginalPrice.ToString();
            m_DiscountObj.SetActive(true);
        }
        m_ActivityId = data.ActivityId;
        this.m_Id = data.Id;
        this.m_GoodsName.text = data.GoodsGroupName;
        currentCount = ActivityLogic.Instance.GetActivityData().DiscountBuyData.GetInfoById(this.m_Id);
        maxCount = ActivityLogic.Instance.GetActivityData().DiscountBuyData.GetMaxInfoById(this.m_Id);
        // The player's balance of the activity currency, which is separate from the purchase count
        // held in currentCount.
        var cuurentCount =
            GamePlayer.MainPlayer.PlayerAttr.AttrData.GetCurrencyCount(data.ActivityCurrencyID);
        m_MoneyTypeImg.InitItem(data.ActivityCurrencyID);
        this.m_CurrencyId = data.ActivityCurrencyID;
        this.m_MoneyTypeImg.SetViewVisible(true);
        this.m_CurrencyCount.text =
        data.NeedActivityCurrency.ToString();
        this.InitDataUI(data);

        // While purchases are left, only the limit is green, e.g. "(2/5)" with 5 in green. Once
        // the limit is reached, the whole fraction, e.g. "(5/5)", is green.
        if (maxCount > currentCount)
        {
            m_BuyTimes.text = "(" + currentCount + "/<color=#00ff00>" + maxCount.ToString() + "</color>)"; ;
        }
        else
        {
            m_BuyTimes.text = "(<color=#00ff00>" + currentCount + "/" + maxCount.ToString() + "</color>)";
        }


        // Purchases remaining. Zero or less takes the sold-out branch.
        var canBuyCount = maxCount - currentCount;
        if (canBuyCount > 0)
        {
            var text = m_BuyButton.gameObject.GetComponentInChildren<Text>();
            if (text != null)
            {
                text.text = SystemTips.GetTipsContent("Activity_DiscountBuy_Buy");
            }

            // Enough of the activity currency on its own enables the button.
            if (cuurentCount >= data.NeedActivityCurrency)
            {
                notEnoughGreenM = false;
                m_BuyButton.interactable = true;
            }
            else if (data.ActivityCurrencyID == 3)
            {
                // For currency id 3, the balance of currency id 2 also counts. Needing 100 while
                // holding 60 and 50 gives 110, so the button is enabled.
                m_BuyButton.interactable = cuurentCount + GamePlayer.MainPlayer.PlayerAttr.AttrData.GetCurrencyCount(2) >= data.NeedActivityCurrency;
            }
            else
            {
                    m_BuyButton.interactable = false;
            }

        }
        else
        {
            // When sold out, the button is disabled whatever the balance, and its label changes to
            // the sell-out text.
            var text = this.m_BuyButton.gameObject.GetComponentInChildren<Text>();
            this.m_BuyButton.interactable = false;
            if (text != null)
            {
                text.text = SystemTips.GetTipsContent("Activity_DiscountBuy_SellOut");
            }
        }

    }
    /// <summary>
    /// Opens the item detail view for the activity currency, without a buy option, only when that
    /// id has item static data.
    /// </summary>
    void OnClickShowItem()
    {
        var ItemData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_CurrencyId);
        if (ItemData != null)
        {
            ItemDetailViewModel viewModel = new ItemDetailViewModel();
            viewModel.ItemId = m_CurrencyId;
            viewModel.CanBuy = false;
            viewModel.ShowModel = true;
            CommonUI.Instance.ItemDetailView.ShowUI(null, viewModel);
        }
    }

    public void InitDataUI(StaticData.DiscountBuyStaticData data)
    {
        // Rewards are chosen by the player's sex from the male and female reward lists. The icon
        // pool is then synced to their count.
        this.m_UpgradeRewards = RewardItem.CreateAndFill(data.MaleReward, data.FemaleReward).GetRewardItems(
                              GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        this.CheckCreateUpgradeRewardItem();
    }

    /// <summary>
    /// Syncs the icon pool to m_UpgradeRewards. A larger pool hides its extra items; otherwise
    /// existing items are activated and new ones are instantiated from m_PreCommonRewardItem. Each
    /// active item is then parented under m_ItemContainer and filled from the reward at the same
    /// index, which lines up because the active items are the first ones in the pool.
    /// </summary>
    private void CheckCreateUpgradeRewardItem()
    {
        if (this.m_DiscountBuyRewardItems.Count > this.m_UpgradeRewards.Count)
        {
            for (var i = 0; i < this.m_DiscountBuyRewardItems.Count; i++)
            {
                this.m_DiscountBuyRewardItems[i].gameObject.SetActive(i < this.m_UpgradeRewards.Count);
            }
        }
        else
        {
            var itemCount = this.m_DiscountBuyRewardItems.Count;
            for (var i = 0; i < this.m_UpgradeRewards.Count; i++)
            {
                if (i < itemCount)
                {
                    this.m_DiscountBuyRewardItems[i].gameObject.SetActive(true);
                }
                else
                {
                    var gridItem = Instantiate(this.m_PreCommonRewardItem.gameObject);
                    if (gridItem != null)
                    {
                        this.m_DiscountBuyRewardItems.Add(gridItem.GetComponent<ActivityRewardItem>());
                    }
                }
            }
        }

        // Newly instantiated items are filled here only if they are active right after
        // instantiation, since this pass checks activeSelf.
        for (var i = 0; i < this.m_DiscountBuyRewardItems.Count; i++)
        {
            if (this.m_DiscountBuyRewardItems[i].gameObject.activeSelf)
            {
                var control = this.m_DiscountBuyRewardItems[i];
                var itemTransform = control.gameObject.transform;
                itemTransform.SetParent(this.m_ItemContainer);
                itemTransform.localPosition = Vector3.zero;
                itemTransform.localScale = Vector3.one;

                // Only NormalItem and Resource rewards are filled. An item for any other catalog
                // is placed but not filled.
                if (this.m_UpgradeRewards[i].catalog == EItemCatalogues.NormalItem)
                {
                    var item = (GameNormalItem)this.m_UpgradeRewards[i];
                    control.InitItem(new CommonItemInfo() { ItemId = item.ItemId, Count = item.ItemCount, LeftTime = item.ItemDuration });
                    control.SetViewVisible(true);
                }
                else if (this.m_UpgradeRewards[i].catalog == EItemCatalogues.Resource)
                {
                    var item = (GameResourceItem)this.m_UpgradeRewards[i];
                    control.InitItem(new CommonItemInfo() { ItemId = item.ItemId, Count = item.ItemCount, LeftTime = item.ItemDuration });
                    control.SetViewVisible(true);
                }
            }
        }
    }

    void Update()
    {

    }

    void Start()
    {
        m_BuyButton.onClick.AddListener(OnClickBuyButton);
    }
    #endregion
    /// <summary>
    /// Runs only from the confirmation box. targetId is this row's goods Id.
    /// </summary>
    void OnClickOk()
    {
        PlayerActivityClaimRewardReq rewardReq = new PlayerActivityClaimRewardReq();
        rewardReq.targetId = Id;
        rewardReq.activityId = m_ActivityId;
        ClientNet.SendMessage(rewardReq);
    }
}
