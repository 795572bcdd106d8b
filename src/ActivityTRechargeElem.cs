/*
 * Shows one row of the total-recharge activity. InitUI binds a recharge tier config, builds that
 * tier's reward list for the main player's sex, and lays out reward views. It reuses earlier views
 * and clones more from a prefab when needed. RefreshUI takes the tier's status and sets the claim
 * button and its sprite, the title colour and a progress text. Only the COMPLETED status enables
 * the button, and CanGot reports that state. Clicking the button sends a claim request and starts
 * the network wait overlay until the state notification or the claim response arrives.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityTRechargeElem :MonoBehaviour
{
    [SerializeField] Text m_TxtTitle;
    [SerializeField] Text m_TxtStatus;
    [SerializeField] Text m_TxtBtnDesc;
    [SerializeField] GameObject m_PreCommonRewardItem;
    [SerializeField] RectTransform m_RewardParent;
    [SerializeField] Button m_ReceiveBtn;
    [SerializeField] Sprite m_BtnGraySpr;
    [SerializeField] Sprite m_BtnSpr;

    /// <summary>
    /// Read by the containing list, which compares each row's threshold with the player's current
    /// total.
    /// </summary>
    public StaticData.TotalRechargeConf m_TotalRechargeConf;

    List<Protocols.GameItemBase>          m_UpgradeRewards;
    /// <summary>
    /// A pool of reward views kept across InitUI calls. Entries line up by index with
    /// m_UpgradeRewards.
    /// </summary>
    List< ActivityRewardItem> m_TemplateRewardItems = new List<ActivityRewardItem>();
    
    #region public methods
    
    public bool CanGot()
    {
        // The button's enabled flag doubles as the claimable state, because RefreshUI sets it true
        // only for COMPLETED.
        return m_ReceiveBtn.enabled;
    }

    public void OnClickReceiveBtn()
    {
        Protocols.PlayerActivityClaimRewardReq req = new Protocols.PlayerActivityClaimRewardReq();
        // The activity id and this tier's id together identify which target reward is claimed.
        req.activityId = m_TotalRechargeConf.ActivityId;
        req.targetId   = m_TotalRechargeConf.Id;
        ClientNet.SendMessage(req);

        // Waits on both the state notification and the claim response protocol ids.
        CommonUI.Instance.NetWaitControl.StartWaiting(new Protocols.ProtoID[] { Protocols.ProtoID.CMD_PLAYER_ACTIVITY_TotalRecharge_STATE_NTF, Protocols.ProtoID.CMD_PLAYER_ACTIVITY_CLAIM_REWARD_RSP });
    }

    public void RefreshUI(ACTIVITY_TARGET_STATUS_TYPE type)
    {
        var data = ActivityLogic.Instance.GetActivityData().TotalRechargeData;
        // UNOPENED and NOTCOMPLETED render identically. CLAIMED differs from COMPLETED only by the
        // disabled grey button and the already-claimed label. Any other value leaves the row
        // unchanged.
        switch (type)
        {
            case ACTIVITY_TARGET_STATUS_TYPE.UNOPENED:
                m_ReceiveBtn.enabled = false;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
                ShowProcess(data.CurTotalRecharge, m_TotalRechargeConf.TotalRecharge, SystemTips.GetTipsContent("All_NotComplete"), m_TxtStatus);
                m_TxtTitle.color = Color.white;
                m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED:
                m_ReceiveBtn.enabled = false;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
                ShowProcess(data.CurTotalRecharge, m_TotalRechargeConf.TotalRecharge, SystemTips.GetTipsContent("All_NotComplete"), m_TxtStatus);
               m_TxtTitle.color = Color.white;
               m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
               break;
            case ACTIVITY_TARGET_STATUS_TYPE.COMPLETED:
                m_ReceiveBtn.enabled = true;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnSpr;
                ShowProcess(data.CurTotalRecharge, m_TotalRechargeConf.TotalRecharge, SystemTips.GetTipsContent("All_Complete"), m_TxtStatus);
                m_TxtTitle.color = Color.green;
                m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_Get");
                break;
            case ACTIVITY_TARGET_STATUS_TYPE.CLAIMED:
                m_ReceiveBtn.enabled = false;
                m_ReceiveBtn.GetComponent<Image>().sprite = m_BtnGraySpr;
                ShowProcess(data.CurTotalRecharge, m_TotalRechargeConf.TotalRecharge, SystemTips.GetTipsContent("All_Complete"), m_TxtStatus);
                m_TxtTitle.color = Color.green;
                m_TxtBtnDesc.text = SystemTips.GetTipsContent("All_HaveGet");
                break;
            default:
                break;
        }

    }

    public void InitUI(StaticData.TotalRechargeConf data)
    {
        m_TotalRechargeConf = data;
        m_TxtTitle.text = SystemTips.GetTipsContent("Activity_CumulativeConsumptionMb", new string[]{ data.TotalRecharge.ToString()});
        // Picks the male or female reward list according to the main player's sex.
        m_UpgradeRewards     = Protocols.RewardItem.CreateAndFill(data.MaleRewardItem, data.FemaleRewardItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        if (data.RewardResource!=null)
        {
            // Resource rewards are the same for both sexes, so one list is passed for both. They
            // are appended after the item rewards.
            m_UpgradeRewards.AddRange(Protocols.RewardItem.CreateAndFill(data.RewardResource, data.RewardResource).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
        }

        CheckCreateUpgradeRewardItem();
    }

    #endregion

    #region private methods
    
    private void CheckCreateUpgradeRewardItem()
    {
        // If the pool is larger than the reward count, only the views past that count are hidden.
        // Otherwise existing views are activated and missing ones are cloned. Either way, view i
        // is meant for reward i.
        if (m_TemplateRewardItems.Count > m_UpgradeRewards.Count)
        {
            for (int i = m_UpgradeRewards.Count; i < m_TemplateRewardItems.Count; ++i)
            {
                m_TemplateRewardItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int itemCnt = m_TemplateRewardItems.Count;
            for (int i = 0; i < m_UpgradeRewards.Count; ++i)
            {
                if (i<itemCnt)
                {
                    m_TemplateRewardItems[i].gameObject.SetActive(true);
                    continue;
                }

                // New clones keep the prefab's own active state. The layout loop below skips any
                // clone that is inactive.
                GameObject rewardItemGo = GameObject.Instantiate(m_PreCommonRewardItem.gameObject);
                m_TemplateRewardItems.Add(rewardItemGo.GetComponent<ActivityRewardItem>());
            }
        }

        // Only active views are reparented under m_RewardParent, reset to the origin at unit
        // scale, and filled. The index i is shared with m_UpgradeRewards.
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

            // The catalog field decides which cast is used. A reward of any other catalog leaves
            // its view as it was.
            if (m_UpgradeRewards[i].catalog == Protocols.EItemCatalogues.Normal)
            {
                var itemInfo = (Protocols.GameNormalItem)m_UpgradeRewards[i];
                rewardItem.InitItem( new CommonItemInfo()
                {
                    ItemId = itemInfo.ItemId,
                    Count = itemInfo.ItemCount,
                    LeftTime = itemInfo.ItemDuration,
                },false);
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
                },false);
                rewardItem.SetViewVisible(true);
            }

        }
    }

    private void ShowProcess(int cur, int total, string str, Text txt)
    {
        // A current value at or above the target is clamped and printed all in green: cur 120 with
        // total 100 gives "(100/100) " followed by the text. Below the target, for example cur 30
        // of 100, the count and brackets are white and only the 100 is green.
        if (cur >= total)
        {
            cur = total;
            txt.text = "<color=#2ef558>" + "(" + cur.ToString() + "/" + total.ToString() + ") " + str + "</color>";
        }
        else
        {
            txt.text = "<color=white>(" + cur.ToString() + "/</color>" + "<color=#2ef558>" + total.ToString() + "</color>" + " <color=white>)" + str + "</color>";
        }
    }
    #endregion
}
