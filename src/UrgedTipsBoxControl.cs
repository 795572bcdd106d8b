using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The box that urges the player (e.g. to get ready in the wait room); one message of a type at a
/// time, the newest replacing the older, closed by its button.
/// </summary>
public class UrgedTipsBoxControl : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Box;
    [SerializeField]
    private Text m_TipsText;

    private readonly List<KeyValuePair<EAnnounceType, string>> m_Tips = new List<KeyValuePair<EAnnounceType, string>>();

    public void Push(EAnnounceType type, string message)
    {
        m_Tips.RemoveAll(t => t.Key == type);
        m_Tips.Add(new KeyValuePair<EAnnounceType, string>(type, message));
        Refresh();
    }

    public void ClearAllTips()
    {
        m_Tips.Clear();
        Refresh();
    }

    public void OnClickClose()
    {
        if (m_Tips.Count > 0)
            m_Tips.RemoveAt(m_Tips.Count - 1);
        Refresh();
    }

    private void Refresh()
    {
        if (m_Tips.Count == 0)
        {
            m_Box.SetActive(false);
            return;
        }
        m_TipsText.text = m_Tips[m_Tips.Count - 1].Value;
        m_Box.SetActive(true);
    }
}
