/*
 * Shows published quests with the count of agent uses left, and switches between all quests and
 * only the main player's own through two toggles. ShowView fills m_Infos, which both toggle
 * handlers read; RefreshList pools earlier rows and draws at most the list view's maximum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class AgentTaskView : MonoBehaviour
{
    [SerializeField]
    GameObject m_AgentTaskPreb;
    [SerializeField]
    RectTransform m_ItemContainer;
    [SerializeField]
    AgentListView m_AgentListView;
    [SerializeField]
    Text m_AgentTimes;
    [SerializeField]
    Toggle[] m_Toggles;
    [SerializeField]
    Text[] m_ToggleTxt;

    List<AgentTaskItem> m_ElemsPool = new List<AgentTaskItem>();
    List<AgentTaskItem> m_Elems = new List<AgentTaskItem>();
    List<PublishQuest> m_Infos = new List<PublishQuest>();

    public void ShowView(List<PublishQuest> infoList, int leftNum)
    {
        m_AgentTimes.text = SystemTips.GetTipsContent("Manual_AgentTimes") + leftNum;        
        // Agenting is allowed only while at least one use remains; zero or a negative count turns
        // it off.
        ManualLogic.Instance.m_CanAgent = leftNum <= 0 ? false : true;
        if (infoList != null)
        {
            m_Toggles[0].isOn = true;
            m_Toggles[1].isOn = false;
            m_Infos.Clear();
            // m_Infos is cleared first because SortInfoList appends into it rather than replacing
            // it.
            SortInfoList(infoList);
            RefreshList(m_Infos);
        }
        else
            HideRankItems();
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills m_Infos with the given quests, the main player's own ones first; both groups keep
    /// their incoming order.
    /// </summary>
    void SortInfoList(List<PublishQuest> list)
    {
        List<PublishQuest> mySavedQuest = new List<PublishQuest>();
        for (int i = 0; i < list.Count;i++)
        {
            if (list[i].publisher == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                mySavedQuest.Add(list[i]);
            }
            else
                m_Infos.Add(list[i]);
        }
        if (mySavedQuest.Count > 0)
        {
            // Inserting backward to index 0 keeps order: [A(other), B(mine), C(mine)] becomes [B,
            // C, A].
            for(int i = mySavedQuest.Count-1; i >= 0;i--)
            {
                m_Infos.Insert(0, mySavedQuest[i]);
            }
        }
    }

    public void OnClickTotalToggle(Toggle toggle)
    {
        if(toggle.isOn && toggle.gameObject.activeSelf)
        {
            m_ToggleTxt[0].color = new Color(1, 0.22f, 0.18f);
            m_ToggleTxt[1].color = new Color(1, 1, 1);
            RefreshList(m_Infos);
        }
    }

    public void OnClickMyAgentToggle(Toggle toggle)
    {
        List<PublishQuest> mySavedQuest = new List<PublishQuest>();
        for (int i = 0; i < m_Infos.Count; i++)
        {
            if (m_Infos[i].publisher == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                mySavedQuest.Add(m_Infos[i]);
            }
        }
        if (toggle.isOn && toggle.gameObject.activeSelf)
        {
            m_ToggleTxt[1].color = new Color(1, 0.22f, 0.18f);
            m_ToggleTxt[0].color = new Color(1, 1, 1);
            RefreshList(mySavedQuest);
        }
    }

    /// <summary>
    /// Earlier rows return to the pool first, so rows don't pile up across refreshes.
    /// </summary>
    public void RefreshList(List<PublishQuest> infoList)
    {
        HideRankItems();
        List<AgentTaskItem> itemList = new List<AgentTaskItem>();
        // Rows are capped at ItemMaxCount: 30 quests with a maximum of 10 give 10 rows, and the
        // whole list still goes to RefreshData.
        for (int i = 0; i < infoList.Count && i < m_AgentListView.ItemMaxCount; ++i)
        {
            AgentTaskItem item = CreateElems();
            m_Elems.Add(item);
            itemList.Add(item);
        }
        m_AgentListView.RefreshData(infoList, itemList);
    }

    AgentTaskItem CreateElems()
    {
        AgentTaskItem taskItem = null;
        // Reuses the oldest pooled row when there is one; otherwise a new copy of the prefab is
        // parented to the container and its transform reset.
        if (m_ElemsPool.Count > 0)
        {
            taskItem = m_ElemsPool[0];
            m_ElemsPool.RemoveAt(0);
        }
        else
        {
            GameObject go = Instantiate(m_AgentTaskPreb);
            taskItem = go.GetComponent<AgentTaskItem>();
            Transform nt = go.gameObject.transform;
            nt.SetParent(m_ItemContainer);
            GlobalFunc.InitialTransform(nt);
        }
        return taskItem;
    }

    void HideRankItems()
    {
        while (m_Elems.Count > 0)
        {
            AgentTaskItem item = m_Elems[0];
            m_Elems.RemoveAt(0);
            // Rows destroyed elsewhere compare equal to null in Unity and are dropped rather than
            // pooled.
            if (item != null)
            {
                m_ElemsPool.Add(item);
                item.gameObject.SetActive(false);
            }
        }
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }

}
