/*
 * Displays one member tier's reward list and its claim buttons. InitUI turns static reward data
 * into game items chosen by the main player's sex, then reuses, hides or clones reward views so
 * the active views line up with the rewards. RefreshRewardState later switches between the
 * received and claim buttons, enables claiming by the player's MOMO VIP level and this tier, and
 * marks active views as drawn. Clicking claim sends a request through VipLogic for this group's
 * memberType.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class MMVIPRewardGroup : MonoBehaviour
{
    [SerializeField]
    private GameObject m_PreCommonRewardItem;
    [SerializeField]
    private RectTransform m_RewardParent;
    [SerializeField]
    private GameObject m_ReceivedBtn;
    [SerializeField]
    private GameObject m_GetRewardBtn;
    /// <summary>
    /// Public so the parent window can match this group against static data and server state by
    /// type.
    /// </summary>
    public EMomoMemberType memberType;
    /// <summary>
    /// Views grow but never shrink; surplus views are deactivated and may be reused by a later
    /// InitUI.
    /// </summary>
    private List<MMVIPRewardItem> m_TemplateRewardItems = new List<MMVIPRewardItem>();
    /// <summary>
    /// Assigned by InitUI; CheckCreateUpgradeRewardItem reads it, so it must only run after that
    /// assignment.
    /// </summary>
    private List<GameItemBase> m_UpgradeRewards;

    private void CheckCreateUpgradeRewardItem()
    {
        // Example: 5 existing views and 3 rewards hide views 3 and 4 and leave views 0 to 2
        // untouched.
        if (this.m_TemplateRewardItems.Count > this.m_UpgradeRewards.Count)
        {
            for (int j = this.m_UpgradeRewards.Count; j < this.m_TemplateRewardItems.Count; j++)
            {
                this.m_TemplateRewardItems[j].gameObject.SetActive(false);
            }
        }
        else
        {
            // Example: 2 existing views and 4 rewards reactivate views 0 and 1 and clone two more
            // from the prefab; clones keep the prefab's own active state.
            int count = this.m_TemplateRewardItems.Count;
            for (int k = 0; k < this.m_UpgradeRewards.Count; k++)
            {
                if (k < count)
                {
                    this.m_TemplateRewardItems[k].gameObject.SetActive(true);
                }
                else
                {
                    GameObject item = Object.Instantiate(this.m_PreCommonRewardItem.gameObject);
                    this.m_TemplateRewardItems.Add(item.GetComponent<MMVIPRewardItem>());
                }
            }
        }
        // Active views are paired with rewards by the same index.
        for (int i = 0; i < this.m_TemplateRewardItems.Count; i++)
        {
            if (this.m_TemplateRewardItems[i].gameObject.activeSelf)
            {
                MMVIPRewardItem rewardItem = this.m_TemplateRewardItems[i];
                Transform rewardTrans = rewardItem.gameObject.transform;
                // Every active view is reparented under the reward container and reset to the
                // origin and unit scale, including fresh clones that had no parent yet.
                rewardTrans.SetParent(this.m_RewardParent);
                rewardTrans.localPosition = Vector3.zero;
                rewardTrans.localScale = Vector3.one;
                // Only Normal and Resource catalogues are filled in; a view for any other
                // catalogue stays active but unset.
                if (this.m_UpgradeRewards[i].catalog == EItemCatalogues.Normal)
                {
                    GameNormalItem normalItem = (GameNormalItem) this.m_UpgradeRewards[i];
                    rewardItem.InitItem(new CommonItemInfo { ItemId = normalItem.ItemId, Count = normalItem.ItemCount, LeftTime = normalItem.ItemDuration }, false);
                    rewardItem.SetViewVisible(true);
                }
                else if (this.m_UpgradeRewards[i].catalog == EItemCatalogues.Resource)
                {
                    GameResourceItem resourceItem = (GameResourceItem) this.m_UpgradeRewards[i];
                    rewardItem.InitItem(new CommonItemInfo { ItemId = resourceItem.ItemId, Count = resourceItem.ItemCount, LeftTime = resourceItem.ItemDuration }, false);
                    rewardItem.SetViewVisible(true);
                }
            }
        }
    }

    public void InitUI(MomoMemberStaticData data)
    {
        // Rewards are picked for the main player's sex from the male and female lists.
        this.m_UpgradeRewards = RewardItem.CreateAndFill(data.MaleRewardItem, data.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        if (data.RewardResource != null)
        {
            // The same resource data is passed as both male and female, so resource rewards match
            // for either sex and are appended after the item rewards.
            this.m_UpgradeRewards.AddRange(RewardItem.CreateAndFill(data.RewardResource, data.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        }
        this.CheckCreateUpgradeRewardItem();
    }

    public void OnClickGetReward()
    {
        VipLogic.Instance.MomoMemberRewardReq(this.memberType);
    }

    public void RefreshRewardState(bool hasReward)
    {
        // hasReward true means still claimable: the claim button shows and the received marker
        // hides; false shows only the received marker.
        this.m_ReceivedBtn.SetActive(!hasReward);
        if (hasReward)
        {
            this.m_GetRewardBtn.SetActive(true);
            // Enablement by level: 4 enables every tier, 3 enables Flagship and Normal, 2 enables
            // Annual and Normal, 1 enables Normal only, and any other level or a non-VIP player
            // disables the button. Example: level 2 with memberType Flagship leaves the button
            // visible but not clickable.
            if (LoginLogic.loginLogic.MMUseData.IsMMVIP)
            {
                if (LoginLogic.loginLogic.MMUseData.MMVIPLevel == 4)
                {
                    this.m_GetRewardBtn.GetComponent<Button>().interactable = true;
                }
                else if (LoginLogic.loginLogic.MMUseData.MMVIPLevel == 3)
                {
                    if ((this.memberType == EMomoMemberType.Flagship) || (this.memberType == EMomoMemberType.Normal))
                    {
                        this.m_GetRewardBtn.GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        this.m_GetRewardBtn.GetComponent<Button>().interactable = false;
                    }
                }
                else if (LoginLogic.loginLogic.MMUseData.MMVIPLevel == 2)
                {
                    if ((this.memberType == EMomoMemberType.Annual) || (this.memberType == EMomoMemberType.Normal))
                    {
                        this.m_GetRewardBtn.GetComponent<Button>().interactable = true;
                    }
                    else
                    {
                        this.m_GetRewardBtn.GetComponent<Button>().interactable = false;
                    }
                }
                else if (LoginLogic.loginLogic.MMUseData.MMVIPLevel == 1)
                {
                    this.m_GetRewardBtn.GetComponent<Button>().interactable = this.memberType == EMomoMemberType.Normal;
                }
                else
                {
                    this.m_GetRewardBtn.GetComponent<Button>().interactable = false;
                }
            }
            else
            {
                this.m_GetRewardBtn.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            this.m_GetRewardBtn.SetActive(false);
        }
        // Only active views are marked, so hidden surplus views keep their old drawn flag.
        for (int i = 0; i < this.m_TemplateRewardItems.Count; i++)
        {
            if (this.m_TemplateRewardItems[i].gameObject.activeSelf)
            {
                this.m_TemplateRewardItems[i].IsDrawn = !hasReward;
            }
        }
    }
}
