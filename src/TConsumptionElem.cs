/*
 * Renders one spending tier: its title, its progress text, its claim button and its reward icons.
 * TConsumptionContent creates the row, calls InitUI with the tier's config, and later calls
 * RefreshUI with the tier's status. InitUI builds the reward list for the main player's sex and
 * lays out pooled reward items for it. The claim button sends a claim request for this tier and
 * waits on the network.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class TConsumptionElem : MonoBehaviour 
{
	[SerializeField]
	protected Text m_TxtTitle;
    [SerializeField]
    protected Text m_TxtStatus;
	[SerializeField]
	protected Text m_TxtBtnDesc;
	[SerializeField]
	protected GameObject m_PreCommonRewardItem;
	[SerializeField]
	protected RectTransform m_RewardParent;
	
	[SerializeField]
	protected Button m_ReceiveBtn;
	[SerializeField]
	protected Sprite m_BtnGraySpr;
	[SerializeField]
	protected Sprite m_BtnSpr;

	/// <summary>
	/// This field is public because TConsumptionContent.LocateItem reads its TotalConsumption
	/// threshold.
	/// </summary>
	public StaticData.TotalConsumptionConf m_TotalConsumptionConf;

	protected List<GameItemBase> m_UpgradeRewards;
	protected List<ActivityRewardItem> m_TemplateRewardItems = new List<ActivityRewardItem>();

	/// <summary>
	/// The request identifies the tier by its activity id and its config Id. The wait covers both
	/// the state notification and the claim response, so the refreshed statuses can arrive before
	/// the wait clears.
	/// </summary>
	public void OnClickReceiveBtn()
	{
		var req = new PlayerActivityClaimRewardReq();
		req.activityId = m_TotalConsumptionConf.ActivityId;
		req.targetId = m_TotalConsumptionConf.Id;
		ClientNet.SendMessage(req);
		CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_PLAYER_ACTIVITY_TotalConsumption_STATE_NTF, ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP }, false);
	}

	/// <summary>
	/// Only COMPLETED enables the button. UNOPENED and NOTCOMPLETED share the gray, disabled look,
	/// and CLAIMED is gray with the "already got" label.
	/// </summary>
	public void RefreshUI(ACTIVITY_TARGET_STATUS_TYPE type)
	{
		var data = ActivityLogic.Instance.GetActivityData().TotalConsumptionData;
		switch (type)
		{
			case Protocols.ACTIVITY_TARGET_STATUS_TYPE.UNOPENED :
			case Protocols.ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED :
				m_ReceiveBtn.enabled = false;
				m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
				// Shows live progress against the threshold, for example "(300/1000)" with the
				// target in green.
				m_TxtStatus.text = "(" + data.CurTotalConsumption + "/<color=#00FF00>" + m_TotalConsumptionConf.TotalConsumption + "</color>)" + SystemTips.GetTipsContent("All_NotComplete");
				m_TxtStatus.color = Color.white;
				m_TxtTitle.color = Color.white;
				m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
				break;
			// Both finished states show the threshold over itself instead of the real total, since
			// the target is met.
			case Protocols.ACTIVITY_TARGET_STATUS_TYPE.COMPLETED :
				m_ReceiveBtn.enabled = true;
				m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnSpr;
				m_TxtStatus.text = "<color=#00FF00>(" + m_TotalConsumptionConf.TotalConsumption + "/" + m_TotalConsumptionConf.TotalConsumption + ")" + SystemTips.GetTipsContent("All_Complete") + "</color>";
				m_TxtStatus.color = Color.green;
				m_TxtTitle.color = Color.green;
				m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
				break;
			case Protocols.ACTIVITY_TARGET_STATUS_TYPE.CLAIMED :
				m_ReceiveBtn.enabled = false;
				m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
				m_TxtStatus.text = "<color=#00FF00>(" + m_TotalConsumptionConf.TotalConsumption + "/" + m_TotalConsumptionConf.TotalConsumption + ")" + SystemTips.GetTipsContent("All_Complete") + "</color>";
				m_TxtStatus.color = Color.green;
				m_TxtTitle.color = Color.green;
				m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_HaveGet");
				break;
		}
	}

	/// <summary>
	/// Store the config first, because OnClickReceiveBtn and RefreshUI read it later.
	/// </summary>
	public void InitUI(StaticData.TotalConsumptionConf data)
	{
		m_TotalConsumptionConf = data;
		var rec = ActivityLogic.Instance.GetActivityData().TotalConsumptionData;
		m_TxtTitle.text = SystemTips.GetTipsContent("Activity_CumulativeConsumptionMb", data.TotalConsumption.ToString());
		// The male or female reward set is chosen by the main player's sex.
		m_UpgradeRewards = Protocols.RewardItem.CreateAndFill(data.MaleRewardItem, data.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
		if (data.RewardResource != null)
		{
			// Resource rewards go in as both sets, so every player gets them, and they are added
			// after the item rewards.
			m_UpgradeRewards.AddRange(Protocols.RewardItem.CreateAndFill(data.RewardResource, data.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
		}
		CheckCreateUpgradeRewardItem();
	}

	/// <summary>
	/// Reuses pooled reward items. Each active pooled item i is filled from m_UpgradeRewards[i], so
	/// the two lists line up by index.
	/// </summary>
	private void CheckCreateUpgradeRewardItem()
	{
		// Example: 4 pooled items and 2 rewards leave items 0 and 1 active and hide items 2 and 3.
		if(m_TemplateRewardItems.Count > m_UpgradeRewards.Count)
		{
			for (int i = 0; i < m_TemplateRewardItems.Count; i++)
			{
				m_TemplateRewardItems[i].gameObject.SetActive(i < m_UpgradeRewards.Count);
			}
		}
		else
		{
			// Example: 3 pooled items and 5 rewards activate the 3 existing items and instantiate
			// 2 more.
			int len = m_TemplateRewardItems.Count;
			for (int i = 0; i < m_UpgradeRewards.Count; i++)
			{
				if( i < len )
				{
					m_TemplateRewardItems[i].gameObject.SetActive(true);
				}
				else
				{
					var item = Instantiate(m_PreCommonRewardItem.gameObject);
					m_TemplateRewardItems.Add(item.GetComponent<ActivityRewardItem>());
				}
			}
		}
        // Each active item is parented under m_RewardParent with its position and scale reset.
        // Only Normal and Resource rewards fill an item, and items of any other catalog are left
        // unfilled.
        for (int i = 0; i < m_TemplateRewardItems.Count; i++)
        {
            if (m_TemplateRewardItems[i].gameObject.activeSelf)
            {
                var item = m_TemplateRewardItems[i];
                var trans = item.gameObject.transform;
                trans.SetParent(m_RewardParent);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                if (m_UpgradeRewards[i].catalog == EItemCatalogues.Normal)
                {
                    var normalItem = (GameNormalItem)m_UpgradeRewards[i];
                    item.InitItem(new CommonItemInfo() { ItemId = normalItem.ItemId, Count = normalItem.ItemCount, LeftTime = normalItem.ItemDuration }, false);
                    item.SetViewVisible(true);
                }
                else if (m_UpgradeRewards[i].catalog == EItemCatalogues.Resource)
                {
                    var res = (GameResourceItem)m_UpgradeRewards[i];
                    item.InitItem(new CommonItemInfo() { ItemId = res.ItemId, Count = res.ItemCount, LeftTime = res.ItemDuration }, false);
                    item.SetViewVisible(true);
                }
            }
        }
	}
}
