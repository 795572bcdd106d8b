/*
 * Fills one row of the agent task list from a PublishQuest and sends that row's cancel and help
 * requests. InitItem looks up the quest chain template by quest ID. When the template is found, it
 * stores the entry id and fills the reward slots through GetRewardInfo and the private InitItem
 * overload. It then sets the name, time, stars, description, condition text, and the button and
 * mask that depend on the publisher. AgentListView calls InitItem whenever it binds or recycles a
 * row and reads GetPreferredHeight to shift its content.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AgentTaskItem : MonoBehaviour
{
    #region Serialize Field
    [SerializeField] private Text m_NameTxt;
    [SerializeField] private Text m_PushTime;
    [SerializeField] private Image[] m_StarImg;
    [SerializeField] private Sprite[] m_StarSprite;
    [SerializeField] private Text m_DescTxt;
    [SerializeField] private GameObject m_TellFriendBtn;
    [SerializeField] private GameObject m_DanceBtn;
    [SerializeField] private Image m_Mask;
    [SerializeField] private Sprite[] m_MaskSpirte;
    [SerializeField] private CommonItemBrief[] m_RewardItems;
    [SerializeField] private LayoutElement m_LayoutElement;
    [SerializeField] private Text m_ConditionTxt;
    #endregion Serialize Field

    #region Field
    /// <summary>
    /// Id of the bound PublishQuest, read by OnClickCancel and OnClickHelp and sent narrowed to
    /// int.
    /// </summary>
    private long m_Id;
    /// <summary>
    /// Reward entries for the current template; entry i is shown in m_RewardItems[i].
    /// </summary>
    private List<GameItemBase> m_Infos = new List<GameItemBase>();
    #endregion Field

    #region Public
    public void InitItem(PublishQuest info)
    {
        // With no template only the row is activated, so its fields keep whatever an earlier
        // binding put there.
        StaticData.ManulQuestChainTemplate template = ManualLogic.Instance.GetManulQuestChainTemplateById(info.questID);

        if (template != null)
        {
            m_Id = info.id;
            // Star level 3 is the only value for which GetRewardInfo builds a reward list.
            GetRewardInfo(3, template);
            m_NameTxt.text = info.publisherName;
            m_PushTime.text = info.publishTime.ToShortTimeString() + "发布";
            for (int i = 0; i < m_StarImg.Length; i++)
            {
                // Every star image gets the first star sprite.
                m_StarImg[i].sprite = m_StarSprite[0];
            }
            if (template != null)
            {
                m_DescTxt.text = template.Description;
                // The condition value is the third comma-separated field; e.g. "x,y,5" yields 5.
                // Fewer than three fields or a non-number there makes this throw.
                int conditionValue = int.Parse(template.ConditionVaule.Split(',')[2]);
                // The tip key is "Manual_" followed by the enum name of the condition type, with
                // the value filled in.
                m_ConditionTxt.text = SystemTips.GetTipsContent("Manual_" + (EConditionType)template.ConditionType, new string[] { conditionValue.ToString() });
            }
            // The dance button shows only on rows published by someone other than the main player;
            // the mask uses sprite 0 for the player's own tasks and 1 otherwise.
            m_DanceBtn.SetActive(info.publisher != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
            m_Mask.sprite = info.publisher == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId ? m_MaskSpirte[0] : m_MaskSpirte[1];
        }
        gameObject.SetActive(true);
    }

    public float GetPreferredHeight()
    {
        // Returns the LayoutElement's preferredHeight setting rather than a measured rect height.
        return m_LayoutElement.preferredHeight;
    }

    /// <summary>
    /// 获取奖励道具的信息
    /// </summary>
    /// <param name="star"></param>
    /// <param name="info"></param>
    void GetRewardInfo(int star, StaticData.ManulQuestChainTemplate info)
    {
        // Every slot is deactivated before the current rewards are bound.
        for (int i = 0; i < m_RewardItems.Length; i++)
        {
            m_RewardItems[i].gameObject.SetActive(false);
        }

        // For any other star value m_Infos keeps its previous list.
        if (star == 3)
        {
            // Picks the male or female reward set by the main player's sex, then appends resource
            // rewards when present.
            m_Infos = RewardItem.CreateAndFill(info.MaleReward, info.FemaleReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
            if (info.ResourceReward != null)
            {
                m_Infos.AddRange(RewardItem.CreateAndFill(info.ResourceReward, info.ResourceReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
            }
        }

        for (int i = 0; i < m_Infos.Count; i++)
        {
            InitItem(m_Infos[i], m_RewardItems[i]);
        }
    }

    void InitItem(GameItemBase itemBase, CommonItemBrief itemBrief)
    {
        // Normal and resource items are read through their own types; any other catalog leaves the
        // slot untouched.
        if (itemBase.catalog == EItemCatalogues.Normal)
        {
            var normalItem = (GameNormalItem)itemBase;
            itemBrief.InitItem(new CommonItemInfo { ItemId = normalItem.ItemId, Count = normalItem.ItemCount, LeftTime = normalItem.ItemDuration }, false, true);
            itemBrief.SetViewVisible(true);
        }
        else if (itemBase.catalog == EItemCatalogues.Resource)
        {
            var resItem = (GameResourceItem)itemBase;
            itemBrief.InitItem(new CommonItemInfo { ItemId = resItem.ItemId, Count = resItem.ItemCount, LeftTime = resItem.ItemDuration }, false, true);
            itemBrief.SetViewVisible(true);
        }
    }

    public void OnClickTellFriend()
    {

    }

    public void OnClickCancel()
    {
        //二次确认
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
            new TipsBoxContent(SystemTips.GetTipsContent("Manual_CancelAgentTask")),
            () =>
            {
                // Runs only after the player confirms; the wait indicator then runs until the
                // cancel response arrives.
                CancelPublishTaskReq req = new CancelPublishTaskReq() { id = (int)m_Id };
                ClientNet.SendMessage(req);
                CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_CANCEL_PUBLISH_TASK_RSP);
            });
    }

    public void OnClickHelp()
    {
        // m_CanAgent gates the help request; when it is false the player gets a tip instead.
        if (ManualLogic.Instance.m_CanAgent)
        {
            EnterProxyQuestChainStageReq req = new EnterProxyQuestChainStageReq() { proxyQuestID = (int)m_Id };
            ClientNet.SendMessage(req);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("今日代跳次数已用完")));
        }
    }
    #endregion Public
}
