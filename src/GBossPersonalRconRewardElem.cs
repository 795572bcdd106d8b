/*
 * One scout reward tier row. It shows the required scout value and that tier's reward items,
 * picked by the player's sex, and has a claim button. InitElem must run first, because LoadAtlas,
 * ReleaseAtlas and RefreshRewardStatus read the reward list and scout value it sets. Its item
 * objects are pooled, with index i showing reward i. The button sends a claim request with the
 * tier's config Id.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Protocols;
using StaticData;

public class GBossPersonalRconRewardElem : MonoBehaviour
{
    [SerializeField]
    Text m_RconTipText;

    [SerializeField]
    GameObject m_PreCommonRewardItem;

    [SerializeField]
    RectTransform m_RewardParent;

    [SerializeField]
    Text m_RewardBtnText;

    [SerializeField]
    Button m_GetRewardButton;

    GuildBossPlayerScountRewardConf m_ScountRewardConf = null;
    /// <summary>
    /// Null until InitElem runs, so calling LoadAtlas or ReleaseAtlas before it throws
    /// NullReferenceException.
    /// </summary>
    List<GameItemBase> m_PreRewards = null;
    int m_ScountValue = 0;

    /// <summary>
    /// Pooled item objects. There can be more of them than rewards; the extra objects are
    /// deactivated.
    /// </summary>
    List<GameObject> m_TemplateRewardItems = new List<GameObject>();

    public void InitElem(GuildBossPlayerScountRewardConf conf)
    {
        m_ScountRewardConf = conf;
        m_ScountValue = conf.ScountValue;

        m_RconTipText.text = SystemTips.GetTipsContent("GuildBoss_DetectionDegreeTo", conf.ScountValue.ToString());

        m_PreRewards = RewardItem.CreateAndFill(conf.MaleRewared, conf.FemaleRewared).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        CheckCreateUpgradeRewardItem();
    }

    /// <summary>
    /// Index-aligned with m_TemplateRewardItems. Rewards that are neither NormalItem nor Resource
    /// leave their view untouched.
    /// </summary>
    public void LoadAtlas()
    {
        for (int i = 0; i < m_PreRewards.Count; ++i)
        {
            CommonItemBrief commonItem = m_TemplateRewardItems[i].GetComponent<CommonItemBrief>();
            if (m_PreRewards[i].catalog == EItemCatalogues.NormalItem)
            {
                GameNormalItem gameItem = (GameNormalItem)m_PreRewards[i];
                commonItem.InitItem(new CommonItemInfo() { ItemId = gameItem.ItemId, Count = gameItem.ItemCount, LeftTime = gameItem.ItemDuration }, false, true);
                commonItem.SetViewVisible(true);

            }
            else if (m_PreRewards[i].catalog == EItemCatalogues.Resource)
            {
                GameResourceItem gameItem = (GameResourceItem)m_PreRewards[i];
                commonItem.InitItem(new CommonItemInfo() { ItemId = gameItem.ItemId, Count = gameItem.ItemCount, LeftTime = gameItem.ItemDuration }, false, true);
                commonItem.SetViewVisible(true);
            }
        }
    }

    /// <summary>
    /// Hides the view of each reward's item. The objects stay parented under m_RewardParent for the
    /// next LoadAtlas.
    /// </summary>
    public void ReleaseAtlas()
    {
        for (int i = 0; i < m_PreRewards.Count; ++i)
        {
            CommonItemBrief commonItem = m_TemplateRewardItems[i].GetComponent<CommonItemBrief>();
            commonItem.SetViewVisible(false);
        }
    }

    /// <summary>
    /// Called from InitElem. On the first call the pool is empty, so one clone is made per reward.
    /// Active objects are then moved under m_RewardParent and their transforms are reset.
    /// </summary>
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
            int ElemCnt = m_TemplateRewardItems.Count;
            for (int i = 0; i < m_PreRewards.Count; ++i)
            {
                if (i < ElemCnt)
                {
                    m_TemplateRewardItems[i].gameObject.SetActive(true);
                }
                else
                {
                    GameObject elem = GameObject.Instantiate(m_PreCommonRewardItem.gameObject);
                    m_TemplateRewardItems.Add(elem);
                }
            }
        }
        for (int i = 0; i < m_TemplateRewardItems.Count; ++i)
        {
            if (m_TemplateRewardItems[i].activeSelf)
            {
                CommonItemBrief elemItem = m_TemplateRewardItems[i].GetComponent<CommonItemBrief>();
                Transform trans = elemItem.gameObject.transform;
                trans.SetParent(m_RewardParent);
                GlobalFunc.InitialTransform(trans);
            }
        }
    }

    /// <summary>
    /// Example with a scout value of 100. At myExp 80 the text is the not-complete tip and the
    /// button is disabled. At myExp 120 and not yet taken, the text is the get tip and the button
    /// is enabled. At myExp 120 and already taken, the button is disabled.
    /// </summary>
    public void RefreshRewardStatus(bool alreadyGet, int myExp)
    {
        if (m_ScountValue > myExp)
        {
            m_RewardBtnText.text = SystemTips.GetTipsContent("All_NotComplete");
        }
        else
        {
            m_RewardBtnText.text = SystemTips.GetTipsContent(alreadyGet ? "All_HaveGet" : "All_Get");
        }

        if (alreadyGet != false || m_ScountValue > myExp)
        {
            m_GetRewardButton.interactable = false;
        }
        else
        {
            m_GetRewardButton.interactable = true;
        }
    }

    public void OnClickReceiveBtn()
    {
        // The wait indicator is started on the response id before sending. The panel's response
        // handler then refreshes this element by the config Id.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_GET_SOCUNT_REWARD_RSP);
        GuildBossPlayerGetSCountRewardReq msg = new GuildBossPlayerGetSCountRewardReq();
        msg.roleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
        msg.Id = m_ScountRewardConf.Id;
        ClientNet.SendMessage(msg);
    }
}
