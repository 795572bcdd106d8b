/*
 * Shows one target row of the daily recharge activity: a title with the recharge amount, reward
 * icons, a status label, and a receive button whose look follows the target's status. The panel
 * calls InitUI on every refresh with the row's config and status. A click sends a claim request
 * and then blocks further sends until Update has counted one second, which limits repeat claims
 * from fast clicks.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DayRechargeElem : MonoBehaviour
{
    #region Field
    [SerializeField]
    private Text m_TxtTitle;

    [SerializeField]
    private Text m_TxtStatus;

    [SerializeField]
    private Text m_TxtBtnDesc;

    [SerializeField]
    private GameObject m_PreCommonRewardItem;

    [SerializeField]
    private RectTransform m_RewardParent;

    [SerializeField]
    private Button m_ReceiveBtn;

    [SerializeField]
    private Sprite m_BtnGraySpr;

    [SerializeField]
    private Sprite m_BtnSpr;

    /// <summary>
    /// Config of the target this row shows. OnClickReceiveBtn reads ActivityId and Id from it, so
    /// InitUI must run before any click.
    /// </summary>
    private StaticData.DayRechargeConf m_DayRechargeConf;
    private List<GameItemBase> m_UpgradeRewards;
    private List<ActivityRewardItem> m_TemplateRewardItems = new List<ActivityRewardItem>();
    /// <summary>
    /// Seconds since the last send, counted only while m_CanSendMessage is false.
    /// </summary>
    private float m_Time;
    private bool m_CanSendMessage=true;
    #endregion

    public void OnClickReceiveBtn()
    {
        if (m_CanSendMessage)
        {
            PlayerActivityClaimRewardReq rewardReq = new PlayerActivityClaimRewardReq();
            rewardReq.activityId = m_DayRechargeConf.ActivityId;
            rewardReq.targetId = m_DayRechargeConf.Id;
            ClientNet.SendMessage(rewardReq);
            // The wait covers either the total recharge state notification or the claim response.
            CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_PLAYER_ACTIVITY_TotalRecharge_STATE_NTF, ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP },false);
            m_CanSendMessage = false;
        }
    }
    public void InitUI(StaticData.DayRechargeConf data,ACTIVITY_TARGET_STATUS_TYPE type)
    {
        this.m_DayRechargeConf = data;
        // The title joins, without spaces, the Activity_AccumulationRecharge tip text, the
        // target's TotalRecharge and the All_MCoin tip text.
        m_TxtTitle.text = SystemTips.GetTipsContent("Activity_AccumulationRecharge") + data.TotalRecharge + SystemTips.GetTipsContent("All_MCoin");
        this.m_UpgradeRewards = RewardItem.CreateAndFill(data.MaleRewardItem, data.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        if (data.RewardResource!=null)
        {
            // Resource rewards go in as both lists, so every player gets them after the
            // sex-specific items.
            m_UpgradeRewards.AddRange(RewardItem.CreateAndFill(data.RewardResource, data.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        }
        CheckCreateUpgradeRewardItem();
        // Both unreached states look the same: grey sprite, disabled button and white text.
        // COMPLETED is the only state with the button enabled and the normal sprite. CLAIMED stays
        // grey and disabled but uses green text and the already-claimed label. Any other status
        // leaves the row as it was.
        switch (type)
        {
            case ACTIVITY_TARGET_STATUS_TYPE.UNOPENED:
                // Disabling the Button component, rather than setting interactable, is what stops
                // clicks in the non-claimable states.
                m_ReceiveBtn.enabled = false;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
                m_TxtStatus.text = SystemTips.GetTipsContent("All_NotComplete");
                m_TxtStatus.color = Color.white;
                m_TxtTitle.color = Color.white;
                m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED:
                m_ReceiveBtn.enabled = false;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
                m_TxtStatus.text = SystemTips.GetTipsContent("All_NotComplete");
                m_TxtStatus.color = Color.white;
                m_TxtTitle.color = Color.white;
                m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.COMPLETED:
                m_ReceiveBtn.enabled = true;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnSpr;
                m_TxtStatus.text = SystemTips.GetTipsContent("All_Complete");
                m_TxtStatus.color = Color.green;
                m_TxtTitle.color = Color.green;
                m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.CLAIMED:
                m_ReceiveBtn.enabled = false;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
                m_TxtStatus.text = SystemTips.GetTipsContent("All_Complete");
                m_TxtStatus.color = Color.green;
                m_TxtTitle.color = Color.green;
                m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_HaveGet");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// At 60 frames a second the flag resets after about 60 frames. Update runs only while the row
    /// is active, so a row hidden before the second is up resumes counting when it is shown again.
    /// </summary>
    void Update()
    {
        if (!m_CanSendMessage)
        {
            m_Time += Time.deltaTime;
            if (m_Time >= 1.0f)
            {
                m_Time = 0.0f;
                m_CanSendMessage = true;
            }
        }
    }

    /// <summary>
    /// Syncs the icon pool to the reward list the same way the other reward rows do. It then
    /// parents each active item under m_RewardParent and fills it from the reward at the same
    /// index. NormalItem and Resource are the only catalogs filled.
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
}
