using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chosen quest's content: name, description, reward items and the submit button, which works
/// once the quest is finished (status 3).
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

    private int m_TemplateId;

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

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnClickSubmit()
    {
        QuestLogic.Instance.SendSubmitQuestReq(m_TemplateId);
    }
}
