using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bubble text of a guide step; its size follows the text.
/// </summary>
public class GuideText : MonoBehaviour
{
    [SerializeField]
    private Text m_Text;
    [SerializeField]
    private RectTransform m_Bg;
    [SerializeField]
    private Vector2 m_Padding = new Vector2(20f, 20f);

    public Vector2 Size
    {
        get { return m_Bg.sizeDelta; }
    }

    public void SetText(string text)
    {
        m_Text.text = text;
        m_Bg.sizeDelta = new Vector2(m_Text.preferredWidth, m_Text.preferredHeight) + m_Padding;
    }

    /// <summary>
    /// Centres the text in its bubble.
    /// </summary>
    public void AdjustPosition()
    {
        m_Text.rectTransform.anchoredPosition = Vector2.zero;
        m_Text.rectTransform.sizeDelta = m_Bg.sizeDelta - m_Padding;
    }
}
