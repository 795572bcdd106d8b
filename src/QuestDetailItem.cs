/*
 * Fills one row of a quest list from a QuestInfoTempalteBody, pairing the template's fixed text
 * and goals with the player's progress. InitTemplate must run first, because it parents the row
 * and stores the DetailTitleZone that OnClickTips later calls.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One quest of the detailed quest list: name, description and the progress of each condition;
/// the tips button shows the quest's tips beside it.
/// </summary>
public class QuestDetailItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_DescText;
    [SerializeField]
    private Text m_ProgressText;
    [SerializeField]
    private GameObject m_FinishMark;

    private DetailTitleZone m_Zone;

    public int TemplateId { get; private set; }

    public void InitTemplate(RectTransform parent, DetailTitleZone zone)
    {
        m_Zone = zone;
        transform.SetParent(parent);
        // SetParent keeps the world transform by default, so scale and local position are reset to
        // make the row follow its parent's layout.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
    }

    public void RefreshUI(QuestInfoTempalteBody quest)
    {
        TemplateId = quest.InfoBody.TemplateId;
        m_NameText.text = quest.TemplateBody.Name;
        m_DescText.text = quest.TemplateBody.Description;
        // Status 3 is the only value that shows the finish mark.
        m_FinishMark.SetActive(quest.InfoBody.Status == 3);
        // Each condition as reached/needed, matched by item type.
        StringBuilder sb = new StringBuilder();
        if (quest.TemplateBody.ReachItemSet != null)
        {
            foreach (Protocols.QuestReachItemTemplateBody need in quest.TemplateBody.ReachItemSet)
            {
                int reached = 0;
                if (quest.InfoBody.ReachItemSet != null)
                {
                    foreach (Protocols.QuestReachItemInfoBody info in quest.InfoBody.ReachItemSet)
                    {
                        // If several entries share an item type, the last one wins; if none match,
                        // reached stays 0.
                        if (info.ItemType == need.ItemType)
                            reached = info.ReachedNum;
                    }
                }
                if (sb.Length > 0)
                    sb.Append('\n');
                // reached is capped at the need, so 7 reached of 5 needed shows as 5/5.
                sb.Append(need.Description).Append(' ').Append(Mathf.Min(reached, need.ReachNum)).Append('/').Append(need.ReachNum);
            }
        }
        m_ProgressText.text = sb.ToString();
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnClickTips()
    {
        // The row passes its own transform so the tips can be placed beside it; m_Zone stays null
        // until InitTemplate has run.
        m_Zone.OnShowTips(TemplateId, transform);
    }
}
