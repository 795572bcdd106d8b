/*
 * Shows a pop-up that tells the player how much more recharge is needed to reach a total-recharge
 * tier and previews that tier's rewards. InitUI takes the tier config and the remaining amount,
 * builds the reward list for the main player's sex, and lays out reward views from a reusable
 * pool. The buttons close the pop-up or open the recharge window. The toggle switches off the
 * shared flag that lets the pop-up appear.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityTRechargeTipBox :MonoBehaviour
{
    [SerializeField] Text m_TxtTitle;
    [SerializeField] GameObject m_PreCommonRewardItem;
    [SerializeField] RectTransform m_RewardParent;
    [SerializeField] Toggle m_Toggle;

    private StaticData.TotalRechargeConf m_TotalRechargeConf;
    List<Protocols.GameItemBase> m_UpgradeRewards;
    List<ActivityRewardItem> m_TemplateRewardItems = new List<ActivityRewardItem>();

    #region public methods

    public void OnClickRechargeBtn()
    {
        gameObject.SetActive(false);
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    public void OnClickCloseBtn()
    {
        gameObject.SetActive(false);
    }

    public void OnClickToggle(Toggle toggle)
    {
        // The flag is cleared only when the toggle is turned on while the box is visible. From
        // then on the list's TipBox returns early. Turning the toggle off again does not restore
        // the flag.
        if(toggle.isOn && gameObject.activeSelf)
        {
            ActivityLogic.Instance.GetActivityData().TotalRechargeTipShow = false;
        }
    }

    public void InitUI(StaticData.TotalRechargeConf data, int money)
    {
        m_TotalRechargeConf = data;
        // The remaining amount is inserted, highlighted, into a fixed sentence that names the
        // currency.
        m_TxtTitle.text = "你还差<color=#eea95a>" + money.ToString() + "</color>萌币便可领取以下物品~";
        m_UpgradeRewards = Protocols.RewardItem.CreateAndFill(data.MaleRewardItem, data.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        if (data.RewardResource != null)
        {
            m_UpgradeRewards.AddRange(Protocols.RewardItem.CreateAndFill(data.RewardResource, data.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        }

        CheckCreateUpgradeRewardItem();
    }

    #endregion

    #region private methods

    private void CheckCreateUpgradeRewardItem()
    {
        // This branch both shows the views below the reward count and hides the rest. With 5
        // pooled views and 3 rewards, views 0 to 2 are active and views 3 and 4 are hidden.
        if (m_TemplateRewardItems.Count > m_UpgradeRewards.Count)
        {
            for (int i = 0; i < m_TemplateRewardItems.Count; ++i)
            {
                m_TemplateRewardItems[i].gameObject.SetActive(i < m_UpgradeRewards.Count);
            }
        }
        else
        {
            int itemCnt = m_TemplateRewardItems.Count;
            for (int i = 0; i < m_UpgradeRewards.Count; ++i)
            {
                if (i < itemCnt)
                {
                    m_TemplateRewardItems[i].gameObject.SetActive(true);
                    continue;
                }

                GameObject rewardItemGo = GameObject.Instantiate(m_PreCommonRewardItem.gameObject);
                // Clones are activated explicitly so that the layout loop below, which skips
                // inactive views, fills them.
                rewardItemGo.SetActive(true);
                m_TemplateRewardItems.Add(rewardItemGo.GetComponent<ActivityRewardItem>());
            }
        }

        // Active views line up by index with m_UpgradeRewards. Each one is reparented under
        // m_RewardParent, reset to the origin at unit scale, and filled from its reward.
        for (int i = 0; i < m_TemplateRewardItems.Count; ++i)
        {
            if (!m_TemplateRewardItems[i].gameObject.activeSelf)
            {
                continue;
            }

            ActivityRewardItem rewardItem = m_TemplateRewardItems[i];
            var rTransform = rewardItem.gameObject.transform;
            rTransform.SetParent(m_RewardParent);
            rTransform.localPosition = Vector3.zero;
            rTransform.localScale = Vector3.one;

            if (m_UpgradeRewards[i].catalog == Protocols.EItemCatalogues.Normal)
            {
                var itemInfo = (Protocols.GameNormalItem)m_UpgradeRewards[i];
                rewardItem.InitItem(new CommonItemInfo()
                {
                    ItemId = itemInfo.ItemId,
                    Count = itemInfo.ItemCount,
                    LeftTime = itemInfo.ItemDuration,
                }, false);
                rewardItem.SetViewVisible(true);
            }
            else if (m_UpgradeRewards[i].catalog == Protocols.EItemCatalogues.Resource)
            {
                var info = (Protocols.GameResourceItem)m_UpgradeRewards[i];
                rewardItem.InitItem(new CommonItemInfo()
                {
                    ItemId = info.ItemId,
                    Count = info.ItemCount,
                    LeftTime = info.ItemDuration,
                }, false);
                rewardItem.SetViewVisible(true);
            }
        }
    }
    #endregion
}
