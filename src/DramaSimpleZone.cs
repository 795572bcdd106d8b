/*
 * Builds the main-line quest title list and tracks which title is selected. RefreshTitle takes a
 * requested quest id, falls back to the first entry when it is 0 or less, reuses a pool of title
 * items, shows only quests that have a status and are not Rewarded, and highlights the one
 * matching the id. It returns the id actually shown, or 0 when that quest is not shown, and the
 * window passes the result to the content panel. OnSelectQuest sends the new id to the window's
 * content zone and moves the highlight among active titles.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DramaSimpleZone : MonoBehaviour
{
    [SerializeField] DramaQuestControl m_QuestUIControl;
    [SerializeField] DramaQuestSimpleItem m_PreQSimpleItem;
    [SerializeField] RectTransform m_ItemParentRectt;
    private EDramaQuestCatalog m_QuestType;
    /// <summary>
    /// Pool that only grows; items beyond the current list stay hidden.
    /// </summary>
    List<DramaQuestSimpleItem> m_QuestItemList = new List<DramaQuestSimpleItem>();

    public int RefreshTitle(EDramaQuestCatalog type, int questId)
    {
        int result = questId;
         m_QuestUIControl.SetEmptyView(false);
         m_QuestType = type;
        List<StaticData.DramaQuestEntry> InfoList = DramaQuestLogic.Instance.GetDramaQuestByType(type);
        // A requested id of 0 or below becomes the first entry's id, e.g. 0 with entries 101 and
        // 102 yields 101.
        if(result <= 0 && InfoList.Count>0)
        {
            result = InfoList[0].Id;
        }

        if (InfoList != null)
        {
            bool selected = false;
            
            for (int i = 0; i < m_QuestItemList.Count; i++)
            {
                    m_QuestItemList[i].gameObject.SetActive(false);
            }
            for (int i = m_QuestItemList.Count; i < InfoList.Count; i++)
            {
                    GameObject quest = GameObject.Instantiate(m_PreQSimpleItem.gameObject);
                    DramaQuestSimpleItem questElem = quest.GetComponent<DramaQuestSimpleItem>();
                    questElem.InitTemplate(m_ItemParentRectt, this);
                    questElem.gameObject.SetActive(false);
                    m_QuestItemList.Add(questElem);
            }
            for (int i = 0; i < InfoList.Count; i++)
            {
                DramaQuestSimpleItem QSItem = m_QuestItemList[i];
                StaticData.DramaQuestEntry dQuestInfo = InfoList[i];
                DramaQuestItem iQuestInfo = DramaQuestLogic.Instance.GetDramaQuestStatusById(dQuestInfo.Id);
                // Quests without a status or already Rewarded stay hidden, so even a listed id may
                // end up unselected.
                if (iQuestInfo != null && iQuestInfo.flag != EDramaQuestFlag.Rewarded)
                {

                    QSItem.RefreshUI(dQuestInfo);
                    QSItem.gameObject.SetActive(true);
                    if (result == dQuestInfo.Id)
                    {
                        selected = true;
                        QSItem.ShowSelectedBGImg(true);
                    }
                    else
                    {
                        QSItem.ShowSelectedBGImg(false);
                    }
                }
            }
            // If the chosen quest was not shown, 0 tells the caller there is nothing to display;
            // e.g. 101 already Rewarded returns 0.
            if(!selected && result>0)
            {
                result = 0;
            }
            
            // With no selected quest the zone hides, which for Main also raises the window's empty
            // view.
            this.SetViewVisible(result > 0);
        }
        else
        {
            SetViewVisible(false);
        }
      return result;
    }

    /// <summary>
    /// 选择当前任务
    /// </summary>
    public void OnSelectQuest(int templateId)
    {
        // The content zone is refreshed first, which also records templateId as the window's
        // current quest.
        m_QuestUIControl.RefreshContentZone(m_QuestUIControl.m_CurQuestType, templateId);
        for (int i = 0; i < m_QuestItemList.Count; i++)
        {
            DramaQuestSimpleItem item = m_QuestItemList[i];
            if(item.gameObject.activeSelf)
            {
                if (item.QuestId == templateId)
                {
                    item.ShowSelectedBGImg(true);
                }
                else
                {
                    item.ShowSelectedBGImg(false);
                }
            }
        }
    }

    public void SetViewVisible(bool visible)
    {
        // Only Main raises the empty view here; Daily sets it through DramaDetailZone.ShowView.
        if(!visible && m_QuestType == EDramaQuestCatalog.Main)
        {
            m_QuestUIControl.SetEmptyView(true);
        }
        this.gameObject.SetActive(visible);
    }
}
