using Protocols;
using UnityEngine;

/// <summary>
/// A system message line of the half-screen chat: the text alone, coloured by its channel.
/// </summary>
public class SystemChatElem : ChatElemBase
{
    protected override void OnDoAwake()
    {
        base.OnDoAwake();
        CheckCreateRichTextBox(transform, EChatChannel.System_News);
    }

    public override void RefreshUI(ChatInfo info, float lineMaxWidth, float totalWidth)
    {
        m_RichTextBox.RefreshUI(info.Message, lineMaxWidth, false, 0);
        m_RichTextBox.TextColor = GetHalfColorByChannel(info.Channel, false);
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(lineMaxWidth, m_RichTextBox.PreferedHeight);
        m_LayoutElement.preferredWidth = lineMaxWidth;
        m_LayoutElement.preferredHeight = m_RichTextBox.PreferedHeight;
    }
}
