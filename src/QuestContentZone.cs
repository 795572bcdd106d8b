using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chosen quest's content: name, description, conditions (one row each, reached/needed), reward items
/// and the submit button, which works once the quest is finished (status 3).
/// </summary>
public class QuestContentZone : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private RectTransform m_ContentDescRectt;
    [SerializeField]
    private RectTransform m_ButSubmitRectt;
    [SerializeField]
    private Button m_SubmitBtn;
    [SerializeField]
    private CommonItemBase[] m_RewardItems;
    [SerializeField]
    private QuestConditionItem m_PreQuestConditionItem;
    [SerializeField]
    private RectTransform m_ConditionParentRectt;

    private int m_TemplateId;
    private List<QuestConditionItem> m_ConditionItems = new List<QuestConditionItem>();

    public RectTransform ContentDescRectt
    {
        get { return m_ContentDescRectt; }
    }

    public RectTransform ButSubmitRectt
    {
        get { return m_ButSubmitRectt; }
    }

    /// <summary>
    /// A quest the player doesn't have hides the zone.
    /// </summary>
    public void RefreshContent(int templateId)
    {
        m_TemplateId = templateId;
        QuestTemplateBody template = QuestLogic.Instance.GetQuestTemplateByTempId(templateId);
        QuestInfoBody info = QuestLogic.Instance.GetQuestInfoBodyByTemplateId(templateId);
        if (template == null || info == null)
        {
            SetViewVisible(false);
            return;
        }
        m_NameText.text = template.Name;
        m_DescText.text = template.Description;
        m_SubmitBtn.interactable = info.Status == 3;
        RefreshConditions(template.ReachItemSet, info.ReachItemSet);
        List<GameNormalItem> items = template.Reward == null ? null : template.Reward.GameItemSet;
        int count = items == null ? 0 : items.Count;
        for (int i = 0; i < m_RewardItems.Length; ++i)
        {
            m_RewardItems[i].gameObject.SetActive(i < count);
            if (i < count)
                m_RewardItems[i].InitItem(items[i].itemId, false, false);
        }
        SetViewVisible(true);
    }

    /// <summary>
    /// One row per condition of the template, with the role's reached count of the same item type (0 if the role
    /// has none yet); pooled rows beyond them are hidden.
    /// </summary>
    private void RefreshConditions(List<QuestReachItemTemplateBody> needs, List<QuestReachItemInfoBody> reached)
    {
        int count = needs == null ? 0 : needs.Count;
        for (int i = m_ConditionItems.Count; i < count; ++i)
        {
            QuestConditionItem item = Instantiate(m_PreQuestConditionItem.gameObject).GetComponent<QuestConditionItem>();
            item.InitQuestConditionItem(m_ConditionParentRectt);
            m_ConditionItems.Add(item);
        }
        for (int i = 0; i < m_ConditionItems.Count; ++i)
        {
            if (i >= count)
            {
                m_ConditionItems[i].HideSelf();
                continue;
            }
            QuestReachItemTemplateBody need = needs[i];
            QuestReachItemInfoBody info = reached == null ? null : reached.Find(r => r.ItemType == need.ItemType);
            m_ConditionItems[i].RefreshItemData(i + 1, info ?? new QuestReachItemInfoBody { ItemType = need.ItemType }, need);
        }
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnClickSubmit()
    {
        QuestLogic.Instance.SendSubmitQuestReq(m_TemplateId);
    }
}
