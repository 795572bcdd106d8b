/*
 * ShowUI is the way in: it optionally re-parents the panel, makes it visible and calls Refresh.
 * Refresh reads the main player's attributes and the VIP static rows, fills the badge, experience,
 * privilege ads and the shown level's level-up rewards, and asks the server whether that reward is
 * taken. Server answers come back as events that are heard only while the object is enabled. An
 * attribute change reruns Refresh in full, while the check and claim answers only re-judge the
 * upgrade button from VipLogic's claimed table. Hiding also closes the three sub-pages, and Free
 * puts the hidden panel back under the common UI root.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The VIP panel: the player's VIP level (its badge) and experience, the privileges and level-up reward of the level
/// shown (the player's, or level 1 before any), and the pages it opens: the daily reward, opening VIP with a card and
/// the VIP fairy.
/// </summary>
public class VipControl : MonoBehaviour, IStaticAttachedCommonUI
{
    [SerializeField]
    private GameObject m_View;
    [SerializeField]
    private Text m_VipLevelText;
    [SerializeField]
    private Text m_VipExpText;
    [SerializeField]
    private Image m_VipImg;
    [SerializeField]
    private VipAdBaseElem[] m_AdElems;
    [SerializeField]
    private GameObject m_RewardPrefab;
    [SerializeField]
    private RectTransform m_UpgradeRewardContainer;
    [SerializeField]
    private Button m_UpgradeRewardBtn;
    [SerializeField]
    private VipDailyRewardInfo m_DailyRewardInfo;
    [SerializeField]
    private VipOpenControl m_OpenControl;
    [SerializeField]
    private VipFairyControl m_FairyControl;

    private int m_ShowLevel;
    private readonly List<VipRewardItem> m_UpgradeRewardItems = new List<VipRewardItem>();

    public void InitVipControl()
    {
        // Only the view and the fairy page start hidden here; the component's own object stays as
        // it is.
        m_View.SetActive(false);
        m_FairyControl.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        // Because SetViewVisible(false) deactivates this object, OnDisable drops these listeners,
        // so a hidden panel no longer refreshes on attribute changes.
        EventManager.AddL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", Refresh);
        EventManager.AddL2UEventListener<EVipRewardType>("L2U_Vip_PlayerCheckGetRewardRsp", HandleCheckGetRewardRsp);
        EventManager.AddL2UEventListener("L2U_Vip_PlayerGetVipUpGradeRewardRsp", RefreshUpgradeRewardBtn);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_PlayerAttr_ChangeAttrRsp", Refresh);
        EventManager.RemoveL2UEventListener<EVipRewardType>("L2U_Vip_PlayerCheckGetRewardRsp", HandleCheckGetRewardRsp);
        EventManager.RemoveL2UEventListener("L2U_Vip_PlayerGetVipUpGradeRewardRsp", RefreshUpgradeRewardBtn);
    }

    public void AttachTo(Transform parentTran, bool top = false)
    {
        transform.SetParent(parentTran);
        // The last sibling is drawn above the others under the same parent in Unity UI.
        if (top)
        {
            transform.SetAsLastSibling();
        }
        GlobalFunc.InitialTransform(transform);
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        // With no parent given, the panel stays where it is and may only be brought to the front.
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            transform.SetAsLastSibling();
        }
        SetViewVisible(true);
        Refresh();
    }

    public void HideUI()
    {
        SetViewVisible(false);
    }

    public void Free()
    {
        Transform commonRootTran = CommonUI.Instance.GetTransform();
        // The panel is re-parented only when it is not already under the root, then always hidden.
        if (transform.parent != commonRootTran)
        {
            transform.SetParent(commonRootTran);
        }
        SetViewVisible(false);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        m_View.SetActive(visible);
        if (!visible)
        {
            // The sub-pages are closed on hide so the next ShowUI opens only the main view.
            m_FairyControl.gameObject.SetActive(false);
            m_DailyRewardInfo.gameObject.SetActive(false);
            m_OpenControl.gameObject.SetActive(false);
        }
    }

    public void OnClickFairy()
    {
        m_FairyControl.SetVisible(true);
    }

    /// <summary>
    /// Shows the daily reward of the player's level and asks whether today's is taken.
    /// </summary>
    public void OnClickDailyReward()
    {
        m_DailyRewardInfo.SetVisible(true);
        // Only the reward type is set, so vipLevel keeps its default value.
        ClientNet.SendMessage(new PlayerCheckGetRewardReq { rewardType = EVipRewardType.EveryDay });
    }

    public void OnClickOpenVip()
    {
        m_OpenControl.ShowUI();
    }

    public void OnClickUpgradeReward()
    {
        // This claims the reward of the level on show, which is the one the button was judged for.
        ClientNet.SendMessage(new PlayerGetVipUpGradeRewardReq { vipLevel = m_ShowLevel });
    }

    public void OnClickClose()
    {
        HideUI();
    }

    private void Refresh()
    {
        PlayerAttrData attr = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        // A player who is not a VIP sees 0, whatever VipLevel holds.
        m_VipLevelText.text = attr.IsVip ? attr.VipLevel.ToString() : "0";
        m_VipImg.sprite = CommonUI.Instance.GetVipBigSprite(attr.IsVip, attr.VipLevel);
        // For example, VipLevel 0 shows level 1, VipLevel 5 shows 5, and a level above
        // Max_Vip_Level is clamped to it.
        m_ShowLevel = attr.VipLevel > 0 ? Mathf.Min(attr.VipLevel, VipLogic.Max_Vip_Level) : 1;

        // The next level's row gives the experience target. For example, 250 exp at level 3 with
        // row 4 needing 500 shows "250/500"; at the top there is no row and the exp shows alone.
        VIPStaticData next = StaticDataVisitor.Instance.GetDataById<VIPStaticData>(attr.VipLevel + 1);
        m_VipExpText.text = next != null ? attr.VipExp + "/" + next.VipExp : attr.VipExp.ToString();

        VIPStaticData shown = StaticDataVisitor.Instance.GetDataById<VIPStaticData>(m_ShowLevel);
        // Up to three privilege lines come from the shown row; elements past them, or whose line
        // is empty, are hidden.
        string[] ads = { shown.Advertisement1, shown.Advertisement2, shown.Advertisement3 };
        for (int i = 0; i < m_AdElems.Length; i++)
        {
            bool show = i < ads.Length && !string.IsNullOrEmpty(ads[i]);
            m_AdElems[i].gameObject.SetActive(show);
            if (show)
            {
                m_AdElems[i].RefreshUI(ads[i]);
            }
        }
        // The reward list is the one for the player's sex, taken from the shown row's male and
        // female rewards.
        RefreshUpgradeRewards(RewardItem.CreateAndFill(shown.VipLevelupRewardMale, shown.VipLevelupRewardFemale).GetRewardItems(attr.Sex));
        // The button is judged now from what VipLogic already knows, and judged again when the
        // answer to the request below arrives.
        RefreshUpgradeRewardBtn();
        ClientNet.SendMessage(new PlayerCheckGetRewardReq { rewardType = EVipRewardType.UpGrade, vipLevel = m_ShowLevel });
    }

    /// <summary>
    /// The pooled items show the rewards in order; the ones past them are hidden.
    /// </summary>
    private void RefreshUpgradeRewards(List<GameItemBase> rewards)
    {
        // The loop runs to the larger of the two counts. With 2 rewards and 4 pooled items, items
        // 2 and 3 are hidden; with 5 rewards and 3 pooled items, two new items are made.
        for (int i = 0; i < Mathf.Max(rewards.Count, m_UpgradeRewardItems.Count); i++)
        {
            // The pool grows by at most one per step, so i reaches its count exactly when a new
            // item is needed.
            if (i == m_UpgradeRewardItems.Count)
            {
                GameObject go = Instantiate(m_RewardPrefab);
                go.transform.SetParent(m_UpgradeRewardContainer);
                // SetParent keeps the world transform by default, so the scale is reset to one
                // under the container.
                go.transform.localScale = Vector3.one;
                m_UpgradeRewardItems.Add(go.GetComponent<VipRewardItem>());
            }
            m_UpgradeRewardItems[i].gameObject.SetActive(i < rewards.Count);
            GameNormalItem item = i < rewards.Count ? rewards[i] as GameNormalItem : null;
            GameResourceItem resource = i < rewards.Count ? rewards[i] as GameResourceItem : null;
            if (item != null)
            {
                m_UpgradeRewardItems[i].InitItem(new CommonItemInfo { ItemId = item.ItemId, Count = item.ItemCount, LeftTime = item.ItemDuration }, true, false);
            }
            else if (resource != null)
            {
                m_UpgradeRewardItems[i].InitItem(new CommonItemInfo { ItemId = resource.ItemId, Count = resource.ItemCount, LeftTime = resource.ItemDuration }, true, false);
            }
        }
    }

    /// <summary>
    /// The level-up reward of the shown level can be taken once the player has reached it and not taken it yet.
    /// </summary>
    private void RefreshUpgradeRewardBtn()
    {
        bool claimed;
        // A level that has no entry in the table yet leaves the button off. For example, at
        // VipLevel 3 with the level on show also 3 and an entry {3: false}, the button is on.
        m_UpgradeRewardBtn.interactable = GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel >= m_ShowLevel
            && VipLogic.Instance.VipUpgradeRewardDic.TryGetValue(m_ShowLevel, out claimed) && !claimed;
    }

    private void HandleCheckGetRewardRsp(EVipRewardType rewardType)
    {
        // Answers about the daily reward leave the button alone.
        if (rewardType == EVipRewardType.UpGrade)
        {
            RefreshUpgradeRewardBtn();
        }
    }
}
