/*
 * Looks up a quest template's description, shows it in a panel moved level with a given transform,
 * and hides the panel on close.
 */
using UnityEngine;
using UnityEngine.UI;

using Protocols;

public class QuestTipsUI : MonoBehaviour
{
    [SerializeField] private Text m_TxtDesc;
    [SerializeField] private RectTransform m_BodyRectt;

    public void ShowTips( int templateId, Transform trans )
    {
        QuestTemplateBody template = QuestLogic.Instance.GetQuestTemplateByTempId( templateId );

        // Leading line breaks are trimmed before the two-space indent is added.
        m_TxtDesc.text = "  " + template.Description.TrimStart( new char[] { '\r', '\n' } );
        Vector3 pos = m_BodyRectt.position;
        // Only y follows the transform, so the panel keeps its x and z.
        pos.y = trans.position.y;
        m_BodyRectt.position = pos;
        gameObject.SetActive( true );
    }

    public void OnClose()
    {
        gameObject.SetActive( false );
    }
}
