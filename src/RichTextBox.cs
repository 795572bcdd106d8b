using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Chat text with links: each "{type:..|text:..|data:..}" in the message shows as its text and gets
/// a link object (ChatLinkUI) in Links. Emotion codes "#n#" stay in the text as written.
/// </summary>
public class RichTextBox : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private ChatLinkUI m_LinkPrefab;

    private List<GameObject> m_Links = new List<GameObject>();
    private float m_MaxWidth;

    public List<GameObject> Links
    {
        get { return m_Links; }
    }

    public Color TextColor
    {
        get { return m_Text.color; }
        set { m_Text.color = value; }
    }

    public float PreferedWidth
    {
        get { return Mathf.Min(m_Text.preferredWidth, m_MaxWidth); }
    }

    public float PreferedHeight
    {
        get { return m_Text.preferredHeight; }
    }

    /// <summary>
    /// The first extraTextLength characters are a prefix the game put before the player's text and
    /// are shown as they are; links are read only in the rest.
    /// </summary>
    public void RefreshUI(string content, float maxWidth, bool isVoice, int extraTextLength)
    {
        for (int i = 0; i < m_Links.Count; ++i)
            Destroy(m_Links[i]);
        m_Links.Clear();
        m_MaxWidth = maxWidth;
        if (content == null)
            content = string.Empty;
        int start = Mathf.Clamp(extraTextLength, 0, content.Length);
        StringBuilder sb = new StringBuilder(content.Substring(0, start));
        int index = start;
        while (index < content.Length)
        {
            char c = content[index];
            int end = c == '{' ? content.IndexOf('}', index + 1) : -1;
            ChatLinkData data = end == -1 ? null : ChatLinkData.Parse(content.Substring(index + 1, end - index - 1));
            if (data == null)
            {
                sb.Append(c);
                index++;
                continue;
            }
            data.ShowText = data.Text;
            sb.Append(data.Text);
            GameObject link = Instantiate(m_LinkPrefab.gameObject);
            link.transform.SetParent(transform);
            link.transform.localScale = Vector3.one;
            link.SetActive(true);
            link.GetComponent<ChatLinkUI>().RefreshData(data);
            m_Links.Add(link);
            index = end + 1;
        }
        m_Text.text = sb.ToString();
    }
}
