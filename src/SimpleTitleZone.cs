/*
 * Lists the quests of one filter type as pooled QuestSimpleItem rows and tracks which row is
 * selected. RefreshTitle sorts the quests by group and then template ID, reuses or grows the pool,
 * and returns the selected ID to QuestUIControl. OnSelectQuest passes a new choice to the
 * controller's content zone and moves the highlight.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SimpleTitleZone : MonoBehaviour {

	[SerializeField] QuestUIControl m_QuestUIControl;
	[SerializeField] QuestSimpleItem m_PreQSimpleItem;
	[SerializeField] RectTransform m_ItemParentRectt;

	List<QuestSimpleItem> m_QuestItemList = new List<QuestSimpleItem>();

	//return current templateId
	public int RefreshTitle(EQuestFIlterType type, int templateId){

		List<QuestInfoTempalteBody> reulstList = QuestLogic.Instance.GetQuestByFilterType(type);
		int curSelectedTemplateId = templateId;
		reulstList.Sort();

		// With no requested ID, the first sorted quest is selected; an empty list leaves 0.
		if(curSelectedTemplateId <= 0 && reulstList.Count > 0){
			curSelectedTemplateId = reulstList[0].InfoBody.TemplateId;
		}

		for(int i = 0; i < m_QuestItemList.Count; ++i){
			m_QuestItemList[i].gameObject.SetActive(false);
		}

		// The pool only grows. With 5 pooled rows, 3 quests create nothing and leave two rows
		// hidden, while 7 quests create two more.
		for(int i = m_QuestItemList.Count; i < reulstList.Count; ++i){
			GameObject itemObj = GameObject.Instantiate(m_PreQSimpleItem.gameObject);
			QuestSimpleItem simpleItem = itemObj.GetComponent<QuestSimpleItem>();
			simpleItem.InitTemplate(m_ItemParentRectt, this);
			simpleItem.gameObject.SetActive(false);
			m_QuestItemList.Add(simpleItem);
		}

		bool bSelect = false;
		for(int i = 0; i < reulstList.Count; ++i){
			QuestSimpleItem simpleItem = m_QuestItemList[i];
			QuestInfoTempalteBody questInfo = reulstList[i];
			simpleItem.RefreshUI(questInfo);
			simpleItem.gameObject.SetActive(true);
			if(curSelectedTemplateId == questInfo.InfoBody.TemplateId){
				bSelect = true;
				simpleItem.ShowSelectedBGImg(true);
			}else {
				simpleItem.ShowSelectedBGImg(false);
			}
		}

		// If the requested ID is not in the list, 0 is returned and the zone hides, so the
		// controller's selection is cleared.
		if(!bSelect && curSelectedTemplateId > 0){
			curSelectedTemplateId = 0;
			GlobalFunc.LogError("have not find the templateid in EQuestFIlterType:" + type);
		}

		if(curSelectedTemplateId <= 0){
			SetViewVisible(false);
		}else {
			SetViewVisible(true);
		}
		return curSelectedTemplateId;
	}

	public void OnSelectQuest(int templateId){
		// The controller stores templateId as its current selection before the highlights change.
		m_QuestUIControl.RefreshContentZone(m_QuestUIControl.m_CurQuestType, templateId);
		for(int i = 0; i < m_QuestItemList.Count; ++i){
			QuestSimpleItem simpleItem = m_QuestItemList[i];
			if(simpleItem.gameObject.activeSelf){
				if(simpleItem.TemplateId == templateId){
					simpleItem.ShowSelectedBGImg(true);
				}else {
					simpleItem.ShowSelectedBGImg(false);
				}
			}
		}
	}

	public void SetViewVisible(bool visible){
		this.gameObject.SetActive(visible);
	}


    /// <summary>
    /// Searches every pooled row, hidden ones included, and returns null when none matches.
    /// </summary>
    public QuestSimpleItem GetQuestTitleByTemplateId(int templateId)
    {
        QuestSimpleItem _item = null;
        for (int i = 0; i < m_QuestItemList.Count; ++i)
        {
            if (m_QuestItemList[i].TemplateId == templateId)
            {
                _item = m_QuestItemList[i];
                break;
            }
        }
        return _item;
    }
}
