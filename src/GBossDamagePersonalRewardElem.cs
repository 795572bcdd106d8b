/*
 * Shows one cumulative-damage reward tier as a row with its item icons, its claim state and a
 * claim button. InitElem must run first: it stores the tier's damage threshold, fills the tip
 * text, picks the reward list for the main player's sex and sizes the pool of item views to match.
 * LoadAtlas and ReleaseAtlas then fill or hide those views, indexing the pool by the reward list.
 * RefreshRewardStatus sets the button label and whether it can be pressed from the claim flag and
 * the player's damage. OnClickReceiveBtn starts a network wait and sends the claim request.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GBossDamagePersonalRewardElem : MonoBehaviour
{
    [SerializeField]
    Text m_RconTipText;
    [SerializeField]
    GameObject m_PreCommonRewardItem;
    [SerializeField]
    RectTransform m_RewardParent;

    [SerializeField]
    Button m_GetRewardButton;
    [SerializeField]
    Text m_RewardBtnText;

    GuildBossStageDamageRewardConf m_BossStageRewardConf;
    /// <summary>
    /// Pool of item views reused across InitElem calls; it only grows, and views beyond the current
    /// reward count are deactivated rather than destroyed.
    /// </summary>
    List<GameObject> m_TemplateRewardItems = new List<GameObject>();
    List<GameItemBase> m_PreRewards;
    int m_DamageValue;

    public void InitElem(GuildBossStageDamageRewardConf conf)
    {
        m_BossStageRewardConf = conf;
        m_DamageValue = conf.DamgeValue;
        m_RconTipText.text = SystemTips.GetTipsContent("GuildBoss_CumulativeDamage") + conf.DamgeValue;
        // The length of this list decides how many pooled views are shown, and LoadAtlas and
        // ReleaseAtlas walk it by index.
        m_PreRewards = RewardItem.CreateAndFill(conf.MaleReward, conf.FemaleReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        CheckCreateUpgradeRewardItem();
    }
    public void LoadAtlas()
    {
        // Relies on the pool holding at least m_PreRewards.Count views, which
        // CheckCreateUpgradeRewardItem ensures whenever InitElem has run.
        for (int i = 0; i < m_PreRewards.Count; ++i)
        {
            CommonItemBrief photoHandle = m_TemplateRewardItems[i].GetComponent<CommonItemBrief>();
            // Only the General and Resource catalogues fill a view; a reward in any other
            // catalogue leaves its view as it was.
            if (m_PreRewards[i].catalog == EItemCatalogues.General)
            {
                GameNormalItem item = (GameNormalItem)m_PreRewards[i];
                photoHandle.InitItem(new CommonItemInfo { ItemId = item.ItemId, Count = item.ItemCount, LeftTime = item.ItemDuration }, false, true);
                photoHandle.SetViewVisible(true);
            }
            else if (m_PreRewards[i].catalog == EItemCatalogues.Resource)
            {
                GameResourceItem item = (GameResourceItem)m_PreRewards[i];
                photoHandle.InitItem(new CommonItemInfo { ItemId = item.ItemId, Count = item.ItemCount, LeftTime = item.ItemDuration }, false, true);
                photoHandle.SetViewVisible(true);
            }
        }
    }
    public void ReleaseAtlas()
    {
        for (int i = 0; i < m_PreRewards.Count; ++i)
        {
            CommonItemBrief photoHandle = m_TemplateRewardItems[i].GetComponent<CommonItemBrief>();
            photoHandle.SetViewVisible(false);
        }
    }

    private void CheckCreateUpgradeRewardItem()
    {
        if (m_TemplateRewardItems.Count > m_PreRewards.Count)
        {
            for (int i = m_PreRewards.Count; i < m_TemplateRewardItems.Count; ++i)
            {
                m_TemplateRewardItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Example: a pool of 2 and 4 rewards reactivates views 0 and 1 and instantiates two
            // new views from m_PreCommonRewardItem.
            int curCount = m_TemplateRewardItems.Count;
            for (int i = 0; i < m_PreRewards.Count; ++i)
            {
                if (i < curCount)
                    m_TemplateRewardItems[i].gameObject.SetActive(true);
                else
                {
                    var obj = Instantiate(m_PreCommonRewardItem.gameObject);
                    m_TemplateRewardItems.Add(obj);
                }
            }
        }
        // Only active views are reparented under m_RewardParent and reset, so hidden extras are
        // left where they are.
        for (int i = 0; i < m_TemplateRewardItems.Count; ++i)
        {
            if (!m_TemplateRewardItems[i].activeSelf)
                continue;
            Transform trans = m_TemplateRewardItems[i].transform;
            trans.SetParent(m_RewardParent);
            GlobalFunc.InitialTransform(trans);
        }
    }
    public void RefreshRewardStatus(bool alreadyGet,int myExp)
    {
        // Example: a threshold of 1000 and myExp of 800 shows the not-complete text whatever
        // alreadyGet is, while myExp of exactly 1000 meets the threshold.
        if (m_DamageValue > myExp)
        {
            //Not Complete
            m_RewardBtnText.text = SystemTips.GetTipsContent("All_NotComplete");
        }
        else
        m_RewardBtnText.text = SystemTips.GetTipsContent(alreadyGet ? "All_HaveGet" : "All_Get");

        // The button is enabled only when the tier is unclaimed and myExp is at least the
        // threshold.
        m_GetRewardButton.interactable = !alreadyGet && !(myExp < m_DamageValue);
    }

    public void OnClickReceiveBtn()
    {
        // The wait is keyed to the response ID and is started before the request goes out.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_GET_STAGE_DAMGE_REWARD_RSP);
        GuildBossPlayerGetStageDamgeRewardReq req = new GuildBossPlayerGetStageDamgeRewardReq();
        req.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        req.Id = m_BossStageRewardConf.Id;
        req.StageId = m_BossStageRewardConf.StageIndex;
        ClientNet.SendMessage(req);
    }
}
