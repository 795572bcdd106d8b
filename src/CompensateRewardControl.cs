/*
 * A popup that shows one compensation entry for an activity, with its description and reward
 * icons, and lets the player claim it. InitUI loads the entry by activity id, keeps its Id as the
 * claim target, builds the reward list, syncs the pooled icons and shows the popup. The receive
 * button sends the claim request, starts the network wait and closes the popup at once.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CompensateRewardControl : MonoBehaviour
{

    #region  Fields

    [SerializeField]
    private Text m_TxtDescription;

    [SerializeField]
    private GameObject m_PreCommonRewardItem;

    [SerializeField]
    private RectTransform m_RewardParent;

    private int m_ActivityId;

    /// <summary>
    /// Id of the compensation entry, sent as targetId when claiming.
    /// </summary>
    private int m_TargetId;

    private List<GameItemBase> m_UpgradeRewards;

    /// <summary>
    /// Icon pool. Items are only appended and surplus ones hidden, so they are reused across InitUI
    /// calls.
    /// </summary>
    private List<ActivityRewardItem> m_TemplateRewardItems = new List<ActivityRewardItem>();

    #endregion

    #region  Method

    public void InitUI(int activityId)
    {
        var config = ActivityLogic.Instance.GetActivityData().CompensateData.GetCompensateDataById(activityId);
        this.m_TxtDescription.text = config.Description;
        this.m_TargetId = config.Id;
        this.m_ActivityId = activityId;

        this.m_UpgradeRewards = RewardItem.CreateAndFill(config.MaleRewardItem, config.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        m_UpgradeRewards = RewardItem.CreateAndFill(config.MaleRewardItem, config.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        // Resource rewards are passed as both the male and the female list, so they are added
        // whatever the player's sex.
        if (config.RewardResource != null)
        {
            m_UpgradeRewards.AddRange(RewardItem.CreateAndFill(config.RewardResource, config.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        }
        CheckCreateUpgradeRewardItem();
        base.gameObject.SetActive(true);
    }

    public void OnClickReceiveBtn()
    {
        PlayerActivityClaimRewardReq rewardReq = new PlayerActivityClaimRewardReq();
        rewardReq.activityId = this.m_ActivityId;
        rewardReq.targetId = this.m_TargetId;
        ClientNet.SendMessage(rewardReq);
        // The wait covers either the total consumption state notification or the claim response.
        CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_PLAYER_ACTIVITY_TotalConsumption_STATE_NTF, ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP},false);
        // The popup closes right after sending, without waiting for the server reply.
        this.OnCloseUI();
    }

    public void OnCloseUI()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Uses the same pooling as the other reward rows. A pool larger than the reward list hides its
    /// extras; otherwise items are activated or instantiated up to the reward count. Each active
    /// item is then parented under m_RewardParent and filled from the reward at its index. Only
    /// NormalItem and Resource rewards are filled.
    /// </summary>
    private void CheckCreateUpgradeRewardItem()
    {
        if (this.m_TemplateRewardItems.Count > this.m_UpgradeRewards.Count)
        {
            for (var i = 0; i < this.m_TemplateRewardItems.Count; i++)
            {
                this.m_TemplateRewardItems[i].gameObject.SetActive(i < this.m_UpgradeRewards.Count);
            }
        }
        else
        {
            var itemCount = this.m_TemplateRewardItems.Count;
            for (var i = 0; i < this.m_UpgradeRewards.Count; i++)
            {
                if (i < itemCount)
                {
                    this.m_TemplateRewardItems[i].gameObject.SetActive(true);
                }
                else
                {
                    var gridItem = Instantiate(this.m_PreCommonRewardItem.gameObject);
                    this.m_TemplateRewardItems.Add(gridItem.GetComponent<ActivityRewardItem>());
                }
            }
        }

        for (var i = 0; i < this.m_TemplateRewardItems.Count; i++)
        {
            if (this.m_TemplateRewardItems[i].gameObject.activeSelf)
            {
                var control = this.m_TemplateRewardItems[i];
                var itemTransform = control.gameObject.transform;
                itemTransform.SetParent(this.m_RewardParent);
                itemTransform.localPosition = Vector3.zero;
                itemTransform.localScale = Vector3.one;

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
    #endregion
}
