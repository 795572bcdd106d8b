/*
 * Lists the quests of one catalog as a pooled column of DramaQuestElem rows under
 * m_ItemParentRect. ShowView asks DramaQuestLogic for the catalog's static entries, hides every
 * pooled row, instantiates only the rows the pool lacks, then fills and shows one row per entry
 * together with its live status. When the catalog has no entries it turns on the owning
 * DramaQuestControl's empty view and hides itself. Rows call back into OnShowTips, which forwards
 * to the shared tip panel.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DramaDetailZone : MonoBehaviour
{
    [SerializeField] DramaQuestControl m_QuestUIControl;
    [SerializeField] GameObject m_PreQDetailItem;
    [SerializeField] RectTransform m_ItemParentRect;
    [SerializeField] DramaQuestTipUI m_QuestTipsUI;
    /// <summary>
    /// Row pool; it grows but never shrinks, so rows beyond the current entry count stay hidden
    /// after a refresh.
    /// </summary>
    List<DramaQuestElem> m_QuestItemList = new List<DramaQuestElem>();

    public void ShowView(EDramaQuestCatalog type)
    {
       var dQuestList = DramaQuestLogic.Instance.GetDramaQuestByType(type);
        
        if (dQuestList.Count > 0)
        {
            m_QuestUIControl.SetEmptyView(false);
            for (int i = 0;i< m_QuestItemList.Count;i++)
            {
                m_QuestItemList[i].gameObject.SetActive(false);
            }
            // Starts at the pool size so only the shortfall is created; e.g. 3 pooled rows and 5
            // entries instantiate 2 new rows.
            for (int i = m_QuestItemList.Count; i < dQuestList.Count; i++)
            {
                GameObject quest = GameObject.Instantiate(m_PreQDetailItem.gameObject);
                DramaQuestElem questElem = quest.GetComponent<DramaQuestElem>();
                questElem.InitRect(m_ItemParentRect, this);
                questElem.gameObject.SetActive(false);
                m_QuestItemList.Add(questElem);
            }
            for (int i = 0; i < dQuestList.Count; i++)
            {
                DramaQuestElem dQuestElem = m_QuestItemList[i];
                StaticData.DramaQuestEntry dQuestInfo = dQuestList[i];
                DramaQuestItem info = DramaQuestLogic.Instance.GetDramaQuestStatusById(dQuestInfo.Id);
                dQuestElem.RefreshUI(dQuestInfo, info);
                dQuestElem.gameObject.SetActive(true);
            }
        }
        else
        {
            m_QuestUIControl.SetEmptyView(true);
            SetViewVisible(false);
        }
    }
    
    /// <summary>
    /// 显示tips
    /// </summary>
    public void OnShowTips(int templateId, Transform trans)
    {
        m_QuestTipsUI.ShowTips(templateId, trans);
    }

    /// <summary>
    /// Hiding first hides each row's reward widgets through the row's own SetViewVisible; showing
    /// only reactivates this object and leaves the rows as ShowView last set them.
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        if (!visible)
        {
            for (int i = 0; i < m_QuestItemList.Count; i++)
            {
                m_QuestItemList[i].SetViewVisible(false);
            }
        }
        this.gameObject.SetActive(visible);
    }
}
