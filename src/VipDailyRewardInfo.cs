/*
 * Shows a panel with the daily VIP reward for the main player's VIP level and lets a VIP claim it.
 * SetVisible picks the level to display, and RefreshDailyRewardInfo then rebuilds the reward item
 * views from static data and sets the claim button state. Clicking the button sends a claim
 * request and starts a network wait keyed on the response ID. The reward-response event stops that
 * wait and refreshes the button, while the check-reward event refreshes it only for daily rewards.
 * OnEnable adds the listeners and OnDisable removes them, guarded by a flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine.UI;

public class VipDailyRewardInfo : MonoBehaviour
{
    #region -> Inspector
    [SerializeField]
    private GameObject m_RewardPrefab;
    [SerializeField]
    private RectTransform m_ItemContainer;
    [SerializeField]
    private Image m_VipImg;
    [SerializeField]
    private Image m_VipDailyRewardImg;
    [SerializeField]
    private Button m_VipDailyRewardBtn;
    [SerializeField]
    private Text m_OpenVipTipText;
    [SerializeField]
    private Text m_VipDailyRewardBtnText;
    [SerializeField]
    private Text m_TitleText;
    #endregion -> Inspector


    #region -> 临时数据
    /// <summary>
    /// True while the two event listeners are registered, so that OnEnable and OnDisable never add
    /// or remove them twice.
    /// </summary>
    private bool m_IsEventsRegistered = false;

    /// <summary>
    /// VIP level whose rewards are displayed, capped at 20 by SetVisible. It is used both as the
    /// static data ID and as the sprite level.
    /// </summary>
    private int m_CurShowVipLevel = 0;
    #endregion -> 临时数据
    public void SetVisible(bool visible)
    {
        if(visible)
        {
            m_TitleText.text = SystemTips.GetTipsContent("Vip_DailyRewardInfoTitle");
            // A player who is a VIP or has a nonzero VIP level sees their own level, capped at 20
            // (level 23 shows 20). Anyone else sees level 1 as a preview.
            if(GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip || GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel != 0)
            {
                m_CurShowVipLevel = GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel <= 20 ? GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel : 20;
            }
            else
            {
                m_CurShowVipLevel = 1;
            }

            // Data is refreshed before the SetActive call below, so the panel shows current
            // rewards as soon as it becomes active.
            RefreshDailyRewardInfo();
        }
        else        //关闭释放图集
        {
            // On hide, each created item releases its atlas. The items stay in the list so they
            // can be reused the next time the panel opens.
            for (int i = 0; i < m_VipDailyRewardItems.Count; i++)
            {
                m_VipDailyRewardItems[i].ReleaseAtlas();
            }
        }
        gameObject.SetActive(visible);
    }

    public void OnCloseView()
    {
        gameObject.SetActive(false);
    }

    public void OnClickVipDailyRewardBtn()
    {
        PlayerGetVipEveryDayRewardReq msg = new PlayerGetVipEveryDayRewardReq();
        ClientNet.SendMessage(msg);
        // Shows the wait overlay until the reward response arrives; HandleVipEveryDayRewardRsp
        // stops it.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_VIPEVERYDAY_REWARD_RSP);
    }

    void OnEnable()
    {
        if (!m_IsEventsRegistered)
        {
            m_IsEventsRegistered = true;
            EventManager.AddL2UEventListener("L2U_Vip_PlayerGetVipEveryDayRewardRsp", HandleVipEveryDayRewardRsp);
            EventManager.AddL2UEventListener<EVipRewardType>("L2U_Vip_PlayerCheckGetRewardRsp", HandleCheckGetRewardRsp);
        }
    }

    void OnDisable()
    {
        if (m_IsEventsRegistered)
        {
            m_IsEventsRegistered = false;
            EventManager.RemoveL2UEventListener("L2U_Vip_PlayerGetVipEveryDayRewardRsp", HandleVipEveryDayRewardRsp);
            EventManager.RemoveL2UEventListener<EVipRewardType>("L2U_Vip_PlayerCheckGetRewardRsp", HandleCheckGetRewardRsp);
        }
    }

    private void RefreshDailyRewardInfo()
    {
        // The item views are rebuilt first, then the button state is set.
        RefreshDaliyRewardItems(m_CurShowVipLevel);
        RefreshGetRewardStatus();

        m_VipImg.sprite = CommonUI.Instance.GetVipSmallSprite(true, m_CurShowVipLevel);
        m_VipImg.SetNativeSize();

        // The tip to open VIP is shown only to non-VIPs, whose claim button RefreshGetRewardStatus
        // disables.
        if (!GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
        {
            m_OpenVipTipText.text = SystemTips.GetTipsContent("Vip_OpenVipToGetDailyRewardTip");
            m_OpenVipTipText.gameObject.SetActive(true);
        }
        else
        {
            m_OpenVipTipText.gameObject.SetActive(false);
        }

    }
    #region -- 升级奖励
    /// <summary>
    /// Pooled reward item views. The list grows to the largest reward count shown so far and never
    /// shrinks; entries past the current count are hidden.
    /// </summary>
    private List<VipRewardItem> m_VipDailyRewardItems = new List<VipRewardItem>();

    private void RefreshDaliyRewardItems(int curShowVipLevel)
    {
        VIPStaticData vipStaticData = StaticDataVisitor.Instance.GetDataById<VIPStaticData>(curShowVipLevel);
        // Picks the reward list for the player's sex from the male and female daily reward entries
        // of that VIP row.
        m_UpgradeRewards = RewardItem.CreateAndFill(vipStaticData.VipDailyRewardMale, vipStaticData.VipDailyRewardFemale).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);


        CheckCreateUpgradeRewardItem();
    }

    private void CheckCreateUpgradeRewardItem()
    {
        // Items past the current reward count are hidden: 5 pooled and 3 rewards hides indices 3
        // and 4. Otherwise only the missing items are instantiated: 2 pooled and 4 rewards creates
        // 2.
        if (m_VipDailyRewardItems.Count > m_UpgradeRewards.Count)
        {
            for (int i = m_UpgradeRewards.Count; i < m_VipDailyRewardItems.Count; i++)
            {
                m_VipDailyRewardItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int curCount = m_VipDailyRewardItems.Count;
            for (int i = curCount; i < m_UpgradeRewards.Count; ++i)
            {
                GameObject go = GameObject.Instantiate(m_RewardPrefab);
                m_VipDailyRewardItems.Add(go.GetComponent<VipRewardItem>());
            }
        }



        for (int i = 0; i < m_UpgradeRewards.Count; i++)
        {
            VipRewardItem item = m_VipDailyRewardItems[i];
            item.gameObject.SetActive(true);
            Transform tf = item.gameObject.transform;
            // Reparenting under the container each pass, then resetting position to zero and scale
            // to one, places new instances in the layout.
            tf.SetParent(m_ItemContainer);
            tf.localPosition = Vector3.zero;
            tf.localScale = Vector3.one;

            // Only Normal and Resource catalog entries are initialised. An item of any other
            // catalog stays active with whatever it showed before.
            if (m_UpgradeRewards[i].catalog == EItemCatalogues.Normal)
            {
                GameNormalItem normalItem = (GameNormalItem)m_UpgradeRewards[i];
                item.InitItem(new CommonItemInfo() { ItemId = normalItem.ItemId, Count = normalItem.ItemCount, LeftTime = normalItem.ItemDuration },true,false);
                item.SetViewVisible(true);
            }
            else if (m_UpgradeRewards[i].catalog == EItemCatalogues.Resource)
            {
                GameResourceItem resItem = (GameResourceItem)m_UpgradeRewards[i];
                item.InitItem(new CommonItemInfo() { ItemId = resItem.ItemId, Count = resItem.ItemCount, LeftTime = resItem.ItemDuration },true,false);
                item.SetViewVisible(true);
            }
        }
    }

    private List<GameItemBase> m_UpgradeRewards = null;

    #endregion -- 升级奖励 --

    private void RefreshGetRewardStatus()
    {
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
        {
            // For a VIP, the button is clickable only while today's reward is unclaimed. The label
            // and the ButtonScale effect follow the same flag.
            m_VipDailyRewardBtn.interactable = !VipLogic.Instance.VipGetDailyReward;
            if (VipLogic.Instance.VipGetDailyReward)
            {
                m_VipDailyRewardBtnText.text = SystemTips.GetTipsContent("All_HaveGet");
                m_VipDailyRewardBtn.gameObject.GetComponent<ButtonScale>().enabled = false;
            }
            else
            {
                m_VipDailyRewardBtnText.text = SystemTips.GetTipsContent("Vip_GetDailyRewardText");
                m_VipDailyRewardBtn.gameObject.GetComponent<ButtonScale>().enabled = true;
            }
        }
        else
        {
            // Non-VIPs see the claim label on a disabled button without the scale effect.
            m_VipDailyRewardBtn.interactable = false;
            m_VipDailyRewardBtnText.text = SystemTips.GetTipsContent("Vip_GetDailyRewardText");
            m_VipDailyRewardBtn.gameObject.GetComponent<ButtonScale>().enabled = false;
        }
    }

    private void HandleVipEveryDayRewardRsp()
    {
        CommonUI.Instance.NetWaitControl.StopWaiting();
        RefreshGetRewardStatus();
    }

    private void HandleCheckGetRewardRsp(EVipRewardType vipRewardType)
    {
        // Only daily-type check responses affect this panel.
        if( vipRewardType  == EVipRewardType.Daily)
        {
            RefreshGetRewardStatus();
        }
    }
}
