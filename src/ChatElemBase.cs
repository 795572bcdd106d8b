/*
 * Base class for the chat line views. Awake forwards to OnDoAwake so that subclasses can set
 * themselves up, and each subclass fills its line in RefreshUI. The text box is cloned from the
 * prefab the first time a subclass asks for one, then reused, so a pooled line keeps one box
 * across refreshes. The colour helpers pick the text colour per channel; system channels use the
 * same colour in both views.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the pooled chat lines: holds the rich text box the line writes its message into and the
/// layout element whose preferred size the chat lists stack by.
/// </summary>
public abstract class ChatElemBase : MonoBehaviour
{
    [SerializeField]
    protected RichTextBox m_RichTextBoxPrefab;
    [SerializeField]
    protected LayoutElement m_LayoutElement;
    [SerializeField]
    protected Color m_MiniChatLinkColor = Color.white;

    protected RichTextBox m_RichTextBox;

    /// <summary>
    /// Set by ChatElemPool when the line is handed out and read back when it is recovered, to find
    /// the right pool.
    /// </summary>
    public EChatElemType ChatElemType { get; set; }

    /// <summary>
    /// The chat lists stack lines by this value, which is only as current as the layout element's
    /// last preferred height.
    /// </summary>
    public float PreferedHeight
    {
        get { return m_LayoutElement.preferredHeight; }
    }

    private void Awake()
    {
        OnDoAwake();
    }

    protected virtual void OnDoAwake()
    {
    }

    public abstract void RefreshUI(ChatInfo info, float lineMaxWidth, float totalWidth);

    /// <summary>
    /// Makes the line's text box under parent once, coloured for the channel.
    /// </summary>
    protected void CheckCreateRichTextBox(Transform parent, EChatChannel channel)
    {
        // Once created, the box keeps its first parent and colour; a later call with another
        // channel does not recolour it.
        if (m_RichTextBox != null)
            return;
        GameObject go = Instantiate(m_RichTextBoxPrefab.gameObject);
        go.transform.SetParent(parent);
        // Scale and position are reset after reparenting, so the prefab's values do not carry
        // over.
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(true);
        m_RichTextBox = go.GetComponent<RichTextBox>();
        m_RichTextBox.TextColor = GetMiniColorByChannel(channel);
    }

    // 小窗口：各频道文字颜色
    protected Color GetMiniColorByChannel(EChatChannel channel)
    {
        switch (channel)
        {
            case EChatChannel.System_News:
            case EChatChannel.System_Maintenance:
            case EChatChannel.System_Emergent:
            case EChatChannel.System_Prompt:
            case EChatChannel.System_DanceGroup:
                return new Color(1f, 0.85f, 0.3f);
            case EChatChannel.Private:
                return new Color(1f, 0.55f, 0.8f);
            case EChatChannel.City:
                return new Color(0.5f, 1f, 0.5f);
            case EChatChannel.DanceGroup:
            case EChatChannel.GuildWar:
            case EChatChannel.GuildBoss:
                return new Color(0.45f, 0.8f, 1f);
            case EChatChannel.SmallLoudSpeaker:
            case EChatChannel.BigLoudSpeaker:
            case EChatChannel.XinDongSpeaker:
            case EChatChannel.ColorfulLoudSpeaker:
                return new Color(1f, 0.6f, 0.2f);
            default:
                return Color.white;
        }
    }

    // 半屏聊天：气泡内文字颜色，系统消息沿用小窗口颜色
    protected Color GetHalfColorByChannel(EChatChannel channel, bool isSelf)
    {
        // The range test relies on the system channels being declared in a row from System_News to
        // System_DanceGroup. Example: System_Prompt falls inside and keeps its small-window
        // colour, while City gets white for the player's own messages and dark grey for others.
        if (channel >= EChatChannel.System_News && channel <= EChatChannel.System_DanceGroup)
            return GetMiniColorByChannel(channel);
        return isSelf ? Color.white : new Color(0.25f, 0.25f, 0.25f);
    }
}
