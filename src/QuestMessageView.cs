using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quests of one handbook chain: a button per quest with its stars, in quest id order; a click
/// opens the quest's detail view.
/// </summary>
public class QuestMessageView : MonoBehaviour
{
    [SerializeField]
    private Text m_TotalStarText;
    [SerializeField]
    private Button[] m_QuestBtns;
    [SerializeField]
    private Text[] m_QuestStarTexts;
    [SerializeField]
    private QuestChainDetailView m_DetailView;

    private List<int> m_QuestIds = new List<int>();
    private OpenQuestChainBranchUIRsp m_Rsp;

    public void InitView(OpenQuestChainBranchUIRsp rsp)
    {
        m_Rsp = rsp;
        m_QuestIds.Clear();
        if (rsp.dictQuestInfo != null)
            m_QuestIds.AddRange(rsp.dictQuestInfo.Keys);
        m_QuestIds.Sort();
        m_TotalStarText.text = rsp.totalStar.ToString();
        for (int i = 0; i < m_QuestBtns.Length; ++i)
        {
            bool show = i < m_QuestIds.Count;
            m_QuestBtns[i].gameObject.SetActive(show);
            if (show)
                m_QuestStarTexts[i].text = rsp.dictQuestInfo[m_QuestIds[i]].star.ToString();
        }
        gameObject.SetActive(true);
    }

    public void OnClickQuest(int index)
    {
        int id = m_QuestIds[index];
        m_DetailView.ShowView(m_Rsp.dictQuestInfo[id], id);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
}
