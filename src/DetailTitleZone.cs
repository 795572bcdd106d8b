/*
 * Shows the quest list for one filter type, keeps the caller's selection if it is still listed,
 * and decides whether the zone is visible. RefreshTitle gets the quests from QuestLogic and sorts
 * them. It reuses a pool of QuestDetailItem copies made from the prefab and adds copies when there
 * are more quests than items. It returns the chosen template id to the caller.
 * GetQuestTitleByTemplateId reads the same pool afterwards, so it finds only items that a
 * RefreshTitle call has filled. OnShowTips forwards tip requests to the tips panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DetailTitleZone : MonoBehaviour
{
    #region public method
    [SerializeField]
    private QuestUIControl m_QuestUIControl;

    [SerializeField]
    private QuestDetailItem m_PreQDetailItem;

    [SerializeField]
    private RectTransform m_ItemParentRectt;

    [SerializeField]
    private QuestTipsUI m_QuestTipsUI;

    /// <summary>
    /// Returns the template id that ends up selected, or 0 when a positive id is no longer in the
    /// list; that 0 also hides the whole zone.
    /// </summary>
    public int RefreshTitle(EQuestFIlterType type, int templateId)
    {
        List<QuestInfoTempalteBody> tempBodyList = QuestLogic.Instance.GetQuestByFilterType(type);
        int selectedTemplateId = templateId;
        // Sorts the returned list in place using the element type's own ordering. With no
        // requested id, the first sorted quest is chosen.
        tempBodyList.Sort();
        if (selectedTemplateId <= 0 && tempBodyList.Count > 0)  
            selectedTemplateId = tempBodyList[0].InfoBody.TemplateId;

        // Hides every pooled item first, so items left over from a longer earlier list stay
        // hidden.
        for (int i = 0; i < m_QuestItemList.Count; i++)
        {
            m_QuestItemList[i].gameObject.SetActive(false);
        }

        // Grows the pool only up to the list size and never shrinks it. For example, with 3 pooled
        // items and 5 quests, two new items are made, each given this zone and the parent rect.
        for (int i = m_QuestItemList.Count; i < tempBodyList.Count; i++)
        {   
            var tmpObj = Instantiate(m_PreQDetailItem.gameObject);
            var tmpQuestDetailItem = tmpObj.GetComponent<QuestDetailItem>();

            tmpQuestDetailItem.InitTemplate(m_ItemParentRectt,this);
            tmpObj.SetActive(false);
            m_QuestItemList.Add(tmpQuestDetailItem);                           
        }

        bool bIsFindSelectedQuest = false;

        // Indexing the pool by i is valid because the loop above made the pool at least as long as
        // the list.
        for (var i = 0; i < tempBodyList.Count; i++)
        {
            var curDetailItem = m_QuestItemList[i];
            QuestInfoTempalteBody tempBody = tempBodyList[i];
            curDetailItem.RefreshUI(tempBody);
            curDetailItem.gameObject.SetActive(true);

            if (selectedTemplateId == tempBody.InfoBody.TemplateId)
            {
                bIsFindSelectedQuest = true;
            }

        }
        //如果找不到上次记录的quest，则默认为空
        if (!bIsFindSelectedQuest && selectedTemplateId > 0)
        {
            selectedTemplateId = 0;
            GlobalFunc.LogError("have not find the templateid in EQuestFIlterType:" + type);
        }

        // A hidden zone also tells each pooled item to hide its own view, not only this
        // GameObject.
        if (selectedTemplateId == 0)
        {
            SetViewVisible(false);

        }
        else
        {
            SetViewVisible(true);
        }

        return selectedTemplateId;
    }

    public void OnShowTips(int templateId,Transform trans)
    {
        m_QuestTipsUI.ShowTips(templateId,trans);
    }

    public void SetViewVisible(bool visible)
    {
        if (!visible)
        {
            for (int i = 0; i < m_QuestItemList.Count; i++ )
            {
                m_QuestItemList[i].SetViewVisible(false);
            }
        }
        this.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Scans the pool in order, hidden items included, and returns the first item whose TemplateId
    /// matches, or null if none does.
    /// </summary>
    public QuestDetailItem GetQuestTitleByTemplateId(int templateId)
    {
        QuestDetailItem itemDetail = null;
        for (int i = 0; i < m_QuestItemList.Count; i++)
        {
            if (m_QuestItemList[i].TemplateId == templateId)
            {
                itemDetail = m_QuestItemList[i];
                break;
            }
        }
        return itemDetail;
    }

    #endregion

    #region private method and variable

    /// <summary>
    /// Pool of title items, shared by RefreshTitle, SetViewVisible and GetQuestTitleByTemplateId;
    /// its index i matches the i-th sorted quest after a refresh.
    /// </summary>
    private List<QuestDetailItem> m_QuestItemList = new List<QuestDetailItem>();


    #endregion
}
