/*
 * Shows a drama quest's description in a panel aligned vertically with a given transform, and
 * hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class DramaQuestTipUI : MonoBehaviour
{
    
    [SerializeField]
    private Text m_TxtDesc;
    [SerializeField]
    private RectTransform m_BodyRectt;

    public void ShowTips(int templateId,Transform trans)
    {
        StaticData.DramaQuestEntry detail = DramaQuestLogic.Instance.GetTemplateById(templateId);
        // If no template matches, the previous text stays.
        if (detail != null)
        {
            // Strips leading line breaks, then indents with two spaces.
            m_TxtDesc.text = "  "+detail.DetailDesc.TrimStart(new char[] {'\r', '\n'});
        }
        // Only y is copied, so the panel keeps its own x and z.
        Vector3 pos = m_BodyRectt.position;
        pos.y = trans.position.y;
        m_BodyRectt.position = pos;
    
        gameObject.SetActive(true);
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
