/*
 * One selectable title in the main-line quest list. DramaSimpleZone creates it through
 * InitTemplate, keeping the zone for click callbacks, and fills it with RefreshUI, which shows a
 * completed badge from the live status. Clicking an unselected title asks the zone to select its
 * quest; the zone then calls ShowSelectedBGImg, which also sends a read request the first time an
 * unread quest is selected.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class DramaQuestSimpleItem : MonoBehaviour
{
    [SerializeField] Image m_UnReadImg;
    [SerializeField] Image m_CompletedImg;
    [SerializeField] Text m_TxtName;
    [SerializeField] Image m_SelectBGImg;
    private int m_QuestId;
    private DramaSimpleZone m_SimpleTitleZone;
    public int QuestId
    {
        get { return m_QuestId; }
    }

    public void InitTemplate(RectTransform rectt, DramaSimpleZone control)
    {
        m_SimpleTitleZone = control;
        transform.SetParent(rectt);
        GlobalFunc.InitialRectTransform(this.transform.GetComponent<RectTransform>());
    }

    public void RefreshUI(StaticData.DramaQuestEntry questEntry)
    {
        m_QuestId = questEntry.Id;
        DramaQuestItem dQuestInfo = DramaQuestLogic.Instance.GetDramaQuestStatusById(questEntry.Id);
        m_CompletedImg.gameObject.SetActive(dQuestInfo.flag == EDramaQuestFlag.Completed);
        // The unread badge starts hidden on each refresh; only ShowSelectedBGImg sets it again.
        m_UnReadImg.gameObject.SetActive(false);
        m_TxtName.text = questEntry.Name;
    }

    /// <summary>
    /// 选中的任务显示不同的背景图
    /// </summary>
    public void ShowSelectedBGImg(bool show)
    {
        m_SelectBGImg.gameObject.SetActive(show);
        if (show)
        {
            QuestInfoBody questBody = QuestLogic.Instance.GetQuestInfoBodyByTemplateId(QuestId);
            // Runs only for a quest QuestLogic knows and has not marked read; the flag is set
            // locally at once, so the request is sent a single time, and the menu bar icon is
            // refreshed.
            if(questBody != null && !questBody.IsRead)
            {
                QuestLogic.Instance.SendReadQuestReq(questBody.TemplateId);
                questBody.IsRead = true;
                CommonUI.Instance.MenuBar.RefreshQuestIconStatus();
                m_UnReadImg.gameObject.SetActive(!questBody.IsRead);
            }
        }
    }
    
    /// <summary>
    /// 选择当前的任务
    /// </summary>
    public void OnClick()
    {
        // Clicks on the already selected title are ignored, avoiding a repeated content refresh.
        if(!m_SelectBGImg.gameObject.activeSelf)
        {
            m_SimpleTitleZone.OnSelectQuest(m_QuestId);
        }
    }
}
