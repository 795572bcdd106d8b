/*
 * Keeps the drama quest definitions from static data and the player's current status for each
 * quest, both keyed by quest id. InitDramaQuestStaticData must run before any status arrives,
 * because UpdateDramqQuestStatus logs and drops ids with no definition. The count and filter
 * methods look up each stored status in the definition dictionary. The list response and the
 * update notification both store statuses through UpdateDramqQuestStatus. The remove notification
 * deletes only Daily quests, and ClearLogicData empties the statuses but keeps the definitions.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

public class DramaQuestLogic : LogicModule
{
    /// <summary>
    /// Created on the first Instance access and shared from then on.
    /// </summary>
    static DramaQuestLogic s_DramaQuestLogic;
    public static DramaQuestLogic Instance
    {
        get
        {
            if (s_DramaQuestLogic == null)
                s_DramaQuestLogic = new DramaQuestLogic();
            return s_DramaQuestLogic;
        }
    }

	/// <summary>
	/// Counts Completed statuses across every catalog; Rewarded and UnGet statuses are not
	/// included.
	/// </summary>
	public int FinishedQuestTotalCount
	{
		get
		{
			int nCount = 0;
			foreach (var item in m_DicDramaQuestStatus)
			{
				if (item.Value.flag == EDramaQuestFlag.Completed)
				{
					nCount++;
				}
			}
			return nCount;
		}
	}

	/// <summary>
	/// The definition lookup cannot miss, because only ids that have a definition are ever stored
	/// as statuses.
	/// </summary>
	public int GetFinishedQuestCount(EDramaQuestCatalog type)
	{
		int nCount = 0;
		foreach (var questStatus in m_DicDramaQuestStatus.Values)
		{
			if (questStatus.flag == EDramaQuestFlag.Completed && m_DicDramaQuestEntry[questStatus.Id].Catalog == (int) type)
			{
				nCount++;
			}
		}
		return nCount;
	}

	/// <summary>
	/// Non-Daily quests are removed when a Rewarded update arrives, so statuses stored through
	/// UpdateDramqQuestStatus match here only for Daily quests.
	/// </summary>
	public int GetRewardedQuestCount(EDramaQuestCatalog type)
	{
		int nCount = 0;
		foreach (var questStatus in m_DicDramaQuestStatus.Values)
		{
			if(questStatus.flag == EDramaQuestFlag.Rewarded && m_DicDramaQuestEntry[questStatus.Id].Catalog == (int) type)
			{
				nCount++;
			}
		}
		return nCount;
	}

    /// <summary>
    /// Quest definitions by id, rebuilt on each InitDramaQuestStaticData call.
    /// </summary>
    private Dictionary<int, DramaQuestEntry> m_DicDramaQuestEntry = new Dictionary<int, DramaQuestEntry>();
    /// <summary>
    /// Current status per quest id; it holds only ids that have a definition in
    /// m_DicDramaQuestEntry.
    /// </summary>
    private Dictionary<int, DramaQuestItem> m_DicDramaQuestStatus = new Dictionary<int, DramaQuestItem>();

    /// <summary>
    /// Main returns only UnGet or Completed quests, Daily returns quests with any flag, and other
    /// catalogs return an empty list. The order follows dictionary enumeration.
    /// </summary>
    public List<DramaQuestEntry> GetDramaQuestByType(EDramaQuestCatalog type)
    {
        List<DramaQuestEntry> lstDramaQuestEntry = new List<DramaQuestEntry>();
        foreach (var item in m_DicDramaQuestStatus)
        {
            DramaQuestItem detailItem = item.Value;
            if (type == EDramaQuestCatalog.Main ) 
            {
                if (detailItem.flag == EDramaQuestFlag.UnGet || detailItem.flag == EDramaQuestFlag.Completed)
                {
                    if (m_DicDramaQuestEntry[detailItem.Id].Catalog == (int)type)
                    {
                        lstDramaQuestEntry.Add(m_DicDramaQuestEntry[detailItem.Id]);
                    }
                }
            }
            else if(type == EDramaQuestCatalog.Daily)
            {
                if (m_DicDramaQuestEntry[detailItem.Id].Catalog == (int)type)
                {
                    lstDramaQuestEntry.Add(m_DicDramaQuestEntry[detailItem.Id]);
                }
            
            }
                 
        }
        return lstDramaQuestEntry;
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    public DramaQuestEntry GetTemplateById(int questId)
    {
        if (m_DicDramaQuestEntry.ContainsKey(questId))
        {
            return m_DicDramaQuestEntry[questId];
        }
        return null;
    }

    public DramaQuestItem GetDramaQuestStatusById(int questId)
    {
        if (m_DicDramaQuestStatus.ContainsKey(questId))
        {
            return m_DicDramaQuestStatus[questId];
        }
        return null;

    }

    public void InitDramaQuestStaticData()
    {
        // Clearing first drops rows that are no longer in static data. For a duplicate id, the
        // last row enumerated wins.
        m_DicDramaQuestEntry.Clear();
        foreach (DramaQuestEntry entry in StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.DramaQuestEntry>())
        {
            if (m_DicDramaQuestEntry.ContainsKey(entry.Id))
            {
                m_DicDramaQuestEntry[entry.Id] = entry;
            }
            else
            {
                m_DicDramaQuestEntry.Add(entry.Id, entry);
            }
        }
    }

    /// <summary>
    /// The reward response only reports errors; status changes reach the dictionary through the
    /// list response and the update notification.
    /// </summary>
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DRAMA_QUEST_LIST_RSP, OnHandleGetDramaQuestRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DRAMA_QUEST_UPDATE_NTF, OnhandleUpdateDramaQuestStatus);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_DRAMA_QUEST_REWARD_RSP, OnHandleDramaQuestRewardRsp);
	    AttachLogicMsgProcesser((ushort) ProtoID.CMD_DRAMA_QUESTS_REMOVE_NTF, OnHandleDramaQuestsRemoveNtf);
    }

	private void OnHandleDramaQuestsRemoveNtf(Protocol netMsg)
	{
		DramaQuestsRemoveNtf ntf = netMsg.GetBody() as DramaQuestsRemoveNtf;
		for (int i = 0; i < ntf.QuestList.Count; ++i)
		{
			// A stub item carrying only the id is enough, because RemoveDailyDramaQuest reads
			// nothing else.
			DramaQuestItem item = new DramaQuestItem
			{
				Id = ntf.QuestList[i]
			};
			RemoveDailyDramaQuest(item);
		}
	}

    private void OnHandleDramaQuestRewardRsp(Protocol netmsg)
    {
        DramaQuestRewardRsp proto = netmsg.GetBody() as DramaQuestRewardRsp;
        // Only the error path does anything: a tip box whose text is looked up by the error code's
        // name.
        if (proto.Error != EErrorCode.EERR_OK)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(proto.Error.ToString()), string.Empty), null);
        }
    }

    private void OnhandleUpdateDramaQuestStatus(Protocol netMsg)
    {
        DramaQuestUpdateNtf ntf = netMsg.GetBody() as DramaQuestUpdateNtf;
        UpdateDramqQuestStatus(ntf.item);
    }

    private void OnHandleGetDramaQuestRsp(Protocol netMsg)
    {
        DramaQuestListRsp proto = netMsg.GetBody() as DramaQuestListRsp;
        // A null list changes nothing, and quests missing from a non-null list keep their old
        // status.
        if (proto.quest_list != null)
        {
            for (int i = 0; i < proto.quest_list.Count; i++)
            {
                DramaQuestItem detailItem = proto.quest_list[i];
                UpdateDramqQuestStatus(detailItem);
            }
        }
    }

    private void RemoveDailyDramaQuest(DramaQuestItem item)
    {
        // Unknown ids and non-Daily quests are ignored.
        if (m_DicDramaQuestEntry.ContainsKey(item.Id) && m_DicDramaQuestEntry[item.Id].Catalog == (int) EDramaQuestCatalog.Daily)
        {
            m_DicDramaQuestStatus.Remove(item.Id);
        }
    }

    private void UpdateDramqQuestStatus(DramaQuestItem item)
    {
        if (item == null)
        {
            return;
        }
        if (m_DicDramaQuestEntry.ContainsKey(item.Id))
        {
            // A Rewarded non-Daily quest is dropped, so it leaves lists and counts; a Rewarded
            // Daily quest is kept. For example, Main quest 5 arriving Rewarded is removed, while
            // Daily quest 9 arriving Rewarded is stored.
            if (item.flag == EDramaQuestFlag.Rewarded && m_DicDramaQuestEntry[item.Id].Catalog != (int)EDramaQuestCatalog.Daily)
            {
                m_DicDramaQuestStatus.Remove(item.Id);

            }
            else if (m_DicDramaQuestStatus.ContainsKey(item.Id))
            {
                // The incoming object replaces the old one outright.
                m_DicDramaQuestStatus[item.Id] = item;
            }
            else
            {
                m_DicDramaQuestStatus.Add(item.Id, item);
            }
        }
        else
        {
            // Unknown ids are logged and never stored.
            GlobalFunc.LogError("unavailable dramaquest id:" + item.Id);
        }
    }

    public override void ClearLogicData()
    {
        // Definitions survive, so no new InitDramaQuestStaticData call is needed afterwards.
        m_DicDramaQuestStatus.Clear();
    }
}
