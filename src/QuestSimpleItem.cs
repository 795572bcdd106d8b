using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One quest of the simple quest list: its name, a finished mark (status 3) and the selected
/// background; a click selects it in the zone.
/// </summary>
public class QuestSimpleItem : MonoBehaviour
{
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private GameObject m_SelectedBGImg;
    [SerializeField]
    private GameObject m_FinishMark;

    private SimpleTitleZone m_Zone;

    public int TemplateId { get; private set; }

    public void InitTemplate(RectTransform parent, SimpleTitleZone zone)
    {
        m_Zone = zone;
        transform.SetParent(parent);
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
    }

    public void RefreshUI(QuestInfoTempalteBody quest)
    {
        TemplateId = quest.InfoBody.TemplateId;
        m_NameText.text = quest.TemplateBody.Name;
        m_FinishMark.SetActive(quest.InfoBody.Status == 3);
    }

    public void ShowSelectedBGImg(bool show)
    {
        m_SelectedBGImg.SetActive(show);
    }

    public void OnClickItem()
    {
        m_Zone.OnSelectQuest(TemplateId);
    }
}
