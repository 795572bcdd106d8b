/*
 * Shows one quest chain's stars and rewards from an OpenQuestChainBranchUIRsp and sends the claim
 * requests. InitView stores that response in m_Rsp and redraws everything from it. The two
 * response handlers are attached only while the view is enabled; on success they patch m_Rsp and
 * call InitView again. Click handlers turn a button index into an id through m_QuestIds or
 * m_StarRewards, so InitView must run before any click. After sending a claim, the view starts the
 * shared net wait for the matching response id.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quests of one handbook chain: a button per quest with its stars, in quest id order, and a
/// claim for the stars it won since its last reward; a click opens the quest's detail view. Below,
/// the chain's star rewards with the stars each needs, an item it shows and a claim while ready.
/// </summary>
public class QuestMessageView : UINetBehaviour
{
    [SerializeField]
    private Text m_TotalStarText;
    [SerializeField]
    private Button[] m_QuestBtns;
    [SerializeField]
    private Text[] m_QuestStarTexts;
    [SerializeField]
    private Button[] m_QuestRewardBtns;
    [SerializeField]
    private Text[] m_StarRewardTexts;
    [SerializeField]
    private CommonItemBrief[] m_StarRewardItems;
    [SerializeField]
    private Button[] m_StarRewardBtns;
    [SerializeField]
    private QuestChainDetailView m_DetailView;

    /// <summary>
    /// Quest ids sorted ascending, so button i always shows the i-th id.
    /// </summary>
    private List<int> m_QuestIds = new List<int>();
    private List<ManulQuestChainSartReward> m_StarRewards = new List<ManulQuestChainSartReward>();
    /// <summary>
    /// The last response given to InitView; both handlers edit it in place before redrawing.
    /// </summary>
    private OpenQuestChainBranchUIRsp m_Rsp;

    protected override void OnDoEnable()
    {
        AttachUIMsgProcessor((ushort)ProtoID.CMD_GET_QUEST_LEVEL_REWARD_RSP, OnHandleQuestRewardRsp);
        AttachUIMsgProcessor((ushort)ProtoID.CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP, OnHandleStarRewardRsp);
    }

    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_GET_QUEST_LEVEL_REWARD_RSP);
        DetachUIMsgProcessor((ushort)ProtoID.CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP);
    }

    private void OnHandleQuestRewardRsp(Protocol netmsg)
    {
        GetQuestLevelRewardRsp rsp = netmsg.GetBody() as GetQuestLevelRewardRsp;
        // A reply for a quest that is not in the current dictionary is ignored, so it never adds a
        // quest to the view.
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS && m_Rsp.dictQuestInfo.ContainsKey(rsp.questID))
        {
            m_Rsp.dictQuestInfo[rsp.questID] = rsp.questInfo;
            InitView(m_Rsp);
        }
    }

    private void OnHandleStarRewardRsp(Protocol netmsg)
    {
        GetQuestChainStarRewardRsp rsp = netmsg.GetBody() as GetQuestChainStarRewardRsp;
        // Only a reply for the shown chain type updates the view, and it replaces the whole
        // getRewardSate list.
        if (rsp.error_code == Protocols.Error.ErrorID.SUCCESS && rsp.questChainType == m_Rsp.questChainTypeID)
        {
            m_Rsp.getRewardSate = rsp.getRewardSate;
            InitView(m_Rsp);
        }
    }

    public void InitView(OpenQuestChainBranchUIRsp rsp)
    {
        m_Rsp = rsp;
        m_QuestIds.Clear();
        if (rsp.dictQuestInfo != null)
            m_QuestIds.AddRange(rsp.dictQuestInfo.Keys);
        // A dictionary's key order is not defined, so the ids are sorted to keep each button bound
        // to the same quest across redraws.
        m_QuestIds.Sort();
        m_TotalStarText.text = rsp.totalStar.ToString();
        // m_QuestStarTexts and m_QuestRewardBtns are read with the same index, so they need at
        // least as many entries as m_QuestBtns. Buttons past the quest count are hidden.
        for (int i = 0; i < m_QuestBtns.Length; ++i)
        {
            bool show = i < m_QuestIds.Count;
            m_QuestBtns[i].gameObject.SetActive(show);
            m_QuestRewardBtns[i].gameObject.SetActive(show);
            if (show)
            {
                QuestChainInfo info = rsp.dictQuestInfo[m_QuestIds[i]];
                m_QuestStarTexts[i].text = info.star.ToString();
                // The claim is enabled while star exceeds getRewardID: star 3 with getRewardID 1
                // enables it, and star 3 with getRewardID 3 disables it.
                m_QuestRewardBtns[i].interactable = info.star > info.getRewardID;
            }
        }
        m_StarRewards = ManualLogic.Instance.GetChainSartRewardsByQuestId(rsp.questChainTypeID);
        // Index i is used for getRewardSate[i] and i + 1 for the cloth lookup, so the rewards are
        // ordered by Id to keep those positions consistent.
        m_StarRewards.Sort((a, b) => a.Id.CompareTo(b.Id));
        for (int i = 0; i < m_StarRewardBtns.Length; ++i)
        {
            bool show = i < m_StarRewards.Count;
            m_StarRewardBtns[i].gameObject.SetActive(show);
            m_StarRewardTexts[i].gameObject.SetActive(show);
            m_StarRewardItems[i].gameObject.SetActive(show);
            if (show)
            {
                m_StarRewardTexts[i].text = m_StarRewards[i].Star.ToString();
                // The item shown is the first id in the cloth list for this chain at position i +
                // 1, so reward 0 reads position 1.
                m_StarRewardItems[i].InitItem(new CommonItemInfo { ItemId = ManualLogic.Instance.GetClothListByQuestId(rsp.questChainTypeID, i + 1)[0] }, false, false);
                // A null or short getRewardSate leaves the claim disabled instead of indexing past
                // its end.
                m_StarRewardBtns[i].interactable = rsp.getRewardSate != null && i < rsp.getRewardSate.Count
                    && rsp.getRewardSate[i] == (int)EManualRewardStatus.ReadyForReward;
            }
        }
        gameObject.SetActive(true);
    }

    public void OnClickQuest(int index)
    {
        int id = m_QuestIds[index];
        m_DetailView.ShowView(m_Rsp.dictQuestInfo[id], id);
    }

    public void OnClickQuestReward(int index)
    {
        GetQuestLevelRewardReq req = new GetQuestLevelRewardReq();
        req.questID = m_QuestIds[index];
        req.chainQuestType = m_Rsp.questChainTypeID;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_QUEST_LEVEL_REWARD_RSP);
    }

    public void OnClickStarReward(int index)
    {
        GetQuestChainStarRewardReq req = new GetQuestChainStarRewardReq();
        // The request sends the reward record's Id, not its position in the list.
        req.id = m_StarRewards[index].Id;
        req.chainQuestType = m_Rsp.questChainTypeID;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GET_QUEST_CHAIN_STAR_REWARD_RSP);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
}
