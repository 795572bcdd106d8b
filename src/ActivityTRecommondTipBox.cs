/*
 * Builds a recommendation popup that picks mall goods whose summed price reaches a given amount,
 * shows them as reward items, and can send them to the shopping cart. InitUI only works while
 * ActivityLogic's m_ConsumptionTip flag is set. GetRecommondItem and MatchMoney step through up to
 * three price tiers, keeping a window of chosen items in m_ItemBases until the cost reaches the
 * amount. CheckCreateUpgradeRewardItem then reuses or creates views for the result. OnClickBuyBtn
 * maps each chosen count back to its tier and adds it to the cart, and closing the popup resets
 * both lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using StaticData;
using Protocols;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

public class ActivityTRecommondTipBox : MonoBehaviour {
    [SerializeField]
    private Text m_TxtTitle;

    [SerializeField]
    private GameObject m_PreCommonRewardItem;

    [SerializeField]
    private RectTransform m_RewardParent;

    [SerializeField]
    private Toggle m_Toggle;

    /// <summary>
    /// The chosen goods shown and bought; GetRecommondItem sets this to the same list object as
    /// m_ItemBases.
    /// </summary>
    private List<GameNormalItem> m_UpgradeRewards = new List<GameNormalItem>();

    /// <summary>
    /// Number of recommended item ids, used as the size of the window in MatchMoney.
    /// </summary>
    private int rewardCount;
    private List<ActivityRewardItem> m_TemplateRewardItems = new List<ActivityRewardItem>();
    private List<GameNormalItem> m_ItemBases = new List<GameNormalItem>();


    /// <summary>
    /// Each chosen good's count is compared with the first three tiers of its mall entry, and the
    /// index of every tier that matches is passed to the cart; every entry must have at least three
    /// tiers.
    /// </summary>
    public void OnClickBuyBtn() {
        for (int i = 0; i < m_UpgradeRewards.Count; i++) {
            ItemStaticData itemSD = GlobalFunc.GetStaticDataById<ItemStaticData>(m_UpgradeRewards[i].ItemId);
            MomoGoods momoGood = MomoMallData.Instance.GetMomoGoodByItemId(itemSD.Id);
            for (int j = 0; j < 3; j++) {
                if (m_UpgradeRewards[i].ItemCount == momoGood.listTimerOrCountData[j].timeOrCount) {
                    ShoppingCartData.Instance.AddCartGoodAndTime(momoGood.Id, j);
                }
            }
        }
        // In the world scene the world camera is reset before the cart window opens.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD) {
            var ws = MSceneBehaviour.Current.GetComponent<WorldScene>();
            if (ws != null) {
                ws.ResetCamera(EWndID.UI_World, true);
            }
        }
        UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart, EWndID.UI_ActivityCenter);
    }

    /// <summary>
    /// Fresh lists are assigned, so the next InitUI starts with an empty window instead of the old
    /// picks.
    /// </summary>
    public void OnClickCloseBtn() {
        gameObject.SetActive(false);
        m_ItemBases = new List<GameNormalItem>();
        m_UpgradeRewards = new List<GameNormalItem>();
    }

    /// <summary>
    /// Turning the toggle on while the popup is shown clears m_ConsumptionTip, so later InitUI
    /// calls leave the popup unfilled.
    /// </summary>
    public void OnClickToggle(Toggle toggle) {
        if (toggle.isOn) {
            if (this.gameObject.activeSelf) {
                ActivityLogic.Instance.m_ConsumptionTip = false;
            }
        }
    }

    public void InitUI(ConsumptionRecommendConf data, int money) {
        if (ActivityLogic.Instance.m_ConsumptionTip) {
            m_TxtTitle.text = SystemTips.GetTipsContent("Activity_ConsumptionRecommond");
            GetRecommondItem(data, money);
            CheckCreateUpgradeRewardItem();
        }
    }

    /// <summary>
    /// The comma-separated id list depends on the player's sex. If money is zero or less, or all
    /// three tiers never reach it, m_UpgradeRewards is not reassigned. The search stops at the
    /// first item whose addition brings the cost to or above money.
    /// </summary>
    private void GetRecommondItem(ConsumptionRecommendConf data, int money) {
        string items = GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy() ? data.RecommendedMaleItems : data.RecommendedFemaleItems;
        string[] itemStrings = items.Split(',');
        int costMoney = 0;
        this.rewardCount= itemStrings.Length;
        if (money > costMoney) {
            for (int i = 0; i < 3; i++) {
                for (int j = 0; j < itemStrings.Length; j++) {
                    costMoney = MatchMoney(itemStrings[j], costMoney, i);
                    if (money <= costMoney) {
                        this.m_UpgradeRewards = m_ItemBases;
                        break;
                    }
                }
                if (money <= costMoney) {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds the item at tier level and adds its price. Once the window holds more than rewardCount
    /// entries, it drops the oldest entry and subtracts that entry's price at the previous tier.
    /// Example: with ids A,B, tier 0 gives cost pA0+pB0. Adding A at tier 1 makes three entries, so
    /// A0 is removed and the cost becomes pB0+pA1. This upgrades one item at a time.
    /// </summary>
    private int MatchMoney(string itemString, int costMoney, int level) {
        StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(int.Parse(itemString));
        MomoGoods momoGood = MomoMallData.Instance.GetMomoGoodByItemId(item.Id);
        List<TimeOrCountData> datas = momoGood.listTimerOrCountData;
        if (item != null) {
            GameNormalItem gameNormalItem = new GameNormalItem {
                itemId = item.Id,
                quantity = datas[level].timeOrCount,
                duration = datas[level].timeOrCount
            };
            m_ItemBases.Add(gameNormalItem);
            costMoney += datas[level].price;
            if (m_ItemBases.Count > this.rewardCount) {
                MomoGoods tempMomoGood = MomoMallData.Instance.GetMomoGoodByItemId(m_ItemBases[0].ItemId);
                List<TimeOrCountData> tempDatas = tempMomoGood.listTimerOrCountData;
                m_ItemBases.RemoveAt(0);
                costMoney -= tempDatas[level - 1].price;
            }
        }
        return costMoney;
    }

    /// <summary>
    /// Extra views are hidden, and existing ones are reactivated before any new view is
    /// instantiated. The fill loop then assumes the active views are exactly the first
    /// m_UpgradeRewards.Count, so index i lines up with the reward list.
    /// </summary>
    private void CheckCreateUpgradeRewardItem() {
        if (m_TemplateRewardItems.Count > m_UpgradeRewards.Count) {
            for (var itemIndex = 0; itemIndex < m_TemplateRewardItems.Count; ++itemIndex) {
                m_TemplateRewardItems[itemIndex].gameObject.SetActive(itemIndex < m_UpgradeRewards.Count);
            }
        }
        else {
            var eCountDiff = m_TemplateRewardItems.Count;
            for (var itemIndex = 0; itemIndex < m_UpgradeRewards.Count; ++itemIndex) {
                if (itemIndex < eCountDiff) {
                    m_TemplateRewardItems[itemIndex].gameObject.SetActive(true);
                }
                else {
                    var go = Instantiate(m_PreCommonRewardItem.gameObject);
                    go.SetActive(true);
                    m_TemplateRewardItems.Add(go.GetComponent<ActivityRewardItem>());
                }
            }
        }
        for (int i = 0; i < m_TemplateRewardItems.Count; i++) {
            if (m_TemplateRewardItems[i].gameObject.activeSelf) {
                ActivityRewardItem tempItem = m_TemplateRewardItems[i];
                Transform t = tempItem.gameObject.transform;
                t.SetParent(m_RewardParent);
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
                // Only normal-item catalog entries are initialised; other catalogs keep whatever
                // the view showed before.
                if (m_UpgradeRewards[i].catalog == EItemCatalogues.NormalItem) {
                    var rewardItem = m_UpgradeRewards[i];
                    tempItem.InitItem(new CommonItemInfo() { ItemId = rewardItem.ItemId, Count = rewardItem.ItemCount, LeftTime = rewardItem.ItemDuration }, false);
                    tempItem.SetViewVisible(true);
                }
            }
        }
    }
}
