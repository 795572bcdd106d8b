/*
 * Renders one fragment-exchange entry in a scrolling list: the reward item, two cost items with
 * held and needed counts, the exchanges left, and an exchange button. The list calls RefreshUI,
 * which first runs the one-time InitUI (reward lookup and item icons) and then recomputes the
 * exchanges left and the button state. Clicking the button sends an exchange request to the
 * server. While the object is enabled, it listens for the response; on success it decrements its
 * own counter if the id matches, then refreshes the counts and the button.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class FragmentExchangeElem : MonoBehaviour, IScrollItem
{
    [SerializeField] Text m_NeedCount1;
    [SerializeField] Text m_CurrentCount1;
    [SerializeField] Text m_LeftTimes;
    [SerializeField] Text m_RewardItemName;
    [SerializeField] Button m_ExchangeButton;
    [SerializeField] CommonItemBrief m_TargetItem;
    [SerializeField] CommonItemBrief m_NeedItem1;
    [SerializeField] Text m_NeedCount2;
    [SerializeField] Text m_CurrentCount2;
    [SerializeField] CommonItemBrief m_NeedItem2;
    [SerializeField] Text m_ExchangeBtnText;
    [SerializeField] LayoutElement m_LE;
    private List<GameItemBase> m_TargetItems;
    private GuildBossFragmentExchangedConf m_FragmentExchangedConf;
    private int m_LeftExchangeTime;
    private ItemStaticData m_RewardSD;
    private bool m_Inited;

    /// <summary>
    /// A request is sent only when InitUI resolved reward static data. If the player already holds
    /// that reward as equipment with a negative m_nLeftLiveTime, a tips box is shown and nothing is
    /// sent.
    /// </summary>
    public void OnClickExchangeButton()
    {
        if (null != m_RewardSD)
        {
            BasicItem item = ItemBagLogic.Instance.GetItem(m_RewardSD.Id);
            if (null != item
                && item.m_nLeftLiveTime < 0
                && item.ItemInfo.IsEquip())
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("GuildBoss_AlreadyHasForeverEquip")), null, false);
            }
            else
            {
                GuildBossPlayeExchangeReq t = new GuildBossPlayeExchangeReq
                {
                    roleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId,
                    Id = m_FragmentExchangedConf.Id
                };
                ClientNet.SendMessage(t);
            }
        }
    }

    private void InitUI(GuildBossFragmentExchangedConf conf)
    {
        // Runs once per instance, so a later RefreshUI with a different conf keeps the first conf
        // and only updates the exchanges left.
        if (m_Inited)
        {
            return;
        }

        if (null == conf)
        {
            GlobalFunc.LogError("GoodsExchangeConf is null");
            return;
        }

        m_FragmentExchangedConf = conf;
        // The reward is chosen by the main player's sex from the male and female reward lists.
        // Only the first resulting item is used for the name and icon.
        m_TargetItems = RewardItem.CreateAndFill(conf.MaleReward, conf.FemaleReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);

        if (m_TargetItems.Count > 0)
        {
            // Exact type checks are used, so a subclass of either item type matches neither branch
            // and leaves m_RewardSD null.
            if (m_TargetItems[0].GetType() == typeof(GameNormalItem))
            {
                m_RewardSD = GlobalFunc.GetStaticDataById<ItemStaticData>(((GameNormalItem)m_TargetItems[0]).itemId);
            }
            else if (m_TargetItems[0].GetType() == typeof(GameResourceItem))
            {
                m_RewardSD = GlobalFunc.GetStaticDataById<ItemStaticData>(((GameResourceItem)m_TargetItems[0]).ItemId);
            }

            if (null != m_RewardSD)
            {
                m_RewardItemName.text = m_RewardSD.Name;
            }
            else
            {
                // Clears the name so a missing static-data entry shows a blank label instead of
                // stale text.
                m_RewardItemName.text = string.Empty;
            }
        }

        LoadAtlas();

        m_Inited = true;
    }

    private void LoadAtlas()
    {
        // One info object is reused for all three icons, so each block sets ItemId, Count and
        // LeftTime before passing it on.
        CommonItemInfo briefItemInfo = new CommonItemInfo();

        // 兑换后的装备
        if (m_TargetItems.Count > 0)
        {
            GameItemBase itemBase = m_TargetItems[0];
            if (itemBase.GetType() == typeof(GameNormalItem))
            {
                briefItemInfo.ItemId = ((GameNormalItem)itemBase).itemId;
                briefItemInfo.Count = ((GameNormalItem)itemBase).quantity;
                briefItemInfo.LeftTime = ((GameNormalItem)itemBase).duration;
            }
            else if (itemBase.GetType() == typeof(GameResourceItem))
            {
                briefItemInfo.ItemId = ((GameResourceItem)itemBase).ItemId;
                briefItemInfo.Count = ((GameResourceItem)itemBase).amount;
                briefItemInfo.LeftTime = 0;
            }

            m_TargetItem.InitItem(briefItemInfo, true);
            m_TargetItem.SetViewVisible(true);
        }

        briefItemInfo.ItemId = m_FragmentExchangedConf.CostItemId1;
        // Cost icons show count 0, because the held and needed amounts are drawn in the separate
        // count texts.
        briefItemInfo.Count = 0;
        briefItemInfo.LeftTime = 0;
        m_NeedItem1.InitItem(briefItemInfo, true);
        m_NeedItem1.SetViewVisible(true);

        briefItemInfo.ItemId = m_FragmentExchangedConf.CostItemId2;
        briefItemInfo.Count = 0;
        briefItemInfo.LeftTime = 0;
        m_NeedItem2.InitItem(briefItemInfo, true);
        m_NeedItem2.SetViewVisible(true);
    }

    #region MonoBehaviour functions
    void OnEnable()
    {
        // The listener exists only while enabled, so responses that arrive while the object is
        // hidden are not counted.
        EventManager.AddL2UEventListener<GuildBossPlayeExchangeRsp>("L2U_GuildBossPlayeExchangeRsp", OnHandleGuildBossPlayeExchangeRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPlayeExchangeRsp>("L2U_GuildBossPlayeExchangeRsp", OnHandleGuildBossPlayeExchangeRsp);
    }

    void OnDestroy()
    {
        Release();
    }
    #endregion

    #region NetEvent
    private void OnHandleGuildBossPlayeExchangeRsp(GuildBossPlayeExchangeRsp rsp)
    {
        // The button is refreshed on any successful exchange, not just this entry's, because the
        // bag counts are re-read each time.
        if (Error.ErrorID.Success == rsp.ErrorCode)
        {
            if (m_FragmentExchangedConf.Id == rsp.Id)
            {
                --m_LeftExchangeTime;
            }

            RefreshExchangeBtn();
        }
    }
    #endregion

    #region Refresh
    /// <summary>
    /// Example: MaxExchangeTimes 5 with 3 already done leaves 2. With 7 done, the result clamps to
    /// 0 and the button shows the already-exchanged text.
    /// </summary>
    private void RefreshLeftTimes(int alreadyExchangedTimes)
    {
        int leftTimes = UnityEngine.Mathf.Max(m_FragmentExchangedConf.MaxExchangeTimes - alreadyExchangedTimes, 0);
        m_LeftExchangeTime = leftTimes;
        RefreshExchangeBtn();
    }

    private void RefreshExchangeBtn()
    {
        // Held and needed counts go into separate texts. For example, holding 3 of 10 fragments
        // shows "3/" next to "10".
        m_CurrentCount1.text = ItemBagLogic.Instance.GetItemCount(m_FragmentExchangedConf.CostItemId1) + "/";
        m_NeedCount1.text = m_FragmentExchangedConf.CostItemNum1.ToString();
        m_CurrentCount2.text = ItemBagLogic.Instance.GetItemCount(m_FragmentExchangedConf.CostItemId2) + "/";
        m_NeedCount2.text = m_FragmentExchangedConf.CostItemNum2.ToString();
        m_LeftTimes.text = SystemTips.GetTipsContent("GuildBoss_RemainingNumber") + m_LeftExchangeTime;

        // The button is enabled only when exchanges remain and both cost items meet their required
        // amounts.
        if (m_LeftExchangeTime > 0)
        {
            if (ItemBagLogic.Instance.GetItemCount(m_FragmentExchangedConf.CostItemId1) >= m_FragmentExchangedConf.CostItemNum1
                && ItemBagLogic.Instance.GetItemCount(m_FragmentExchangedConf.CostItemId2) >= m_FragmentExchangedConf.CostItemNum2)
            {
                m_ExchangeButton.interactable = true;
                m_ExchangeBtnText.text = SystemTips.GetTipsContent("All_Convertible");
            }
            else
            {
                m_ExchangeButton.interactable = false;
                m_ExchangeBtnText.text = SystemTips.GetTipsContent("GuildBoss_InsufficientDebris");
            }
        }
        else
        {
            m_ExchangeButton.interactable = false;
            m_ExchangeBtnText.text = SystemTips.GetTipsContent("All_AlreadyConvertible");
        }
    }
    #endregion

    #region IScrollItem
    public void RefreshUI(object uiData)
    {
        BossExchangeUIData data = uiData as BossExchangeUIData;
        // InitUI must run before RefreshLeftTimes, which reads m_FragmentExchangedConf.
        InitUI(data.conf);
        RefreshLeftTimes(data.leftTimes);
    }

    /// <summary>
    /// Hides the three item views. It is called by the scroll list and also from OnDestroy.
    /// </summary>
    public void Release()
    {
        m_TargetItem.SetViewVisible(false);
        m_NeedItem1.SetViewVisible(false);
        m_NeedItem2.SetViewVisible(false);
    }
    #endregion
}
