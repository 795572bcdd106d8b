/*
 * Renders one line of the scrolling mini chat: a channel icon followed by a rich text box holding
 * a prefix and the message. RefreshUI picks the icon sprite and builds the prefix. It then lays
 * out the text after the icon offset m_StartX, strips link triggers, and sizes both the
 * RectTransform and the LayoutElement from the text's preferred size.
 */
using Protocols;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class MiniChatElem : ChatElemBase
{
    [SerializeField]
    private Image m_ChannelImg;

    [SerializeField]
    private Sprite[] m_ChannelSprites;

    [SerializeField]
    private float m_StartX;

    protected override void OnDoAwake()
    {
        base.OnDoAwake();
        // The rich text box is created once on awake and reused by every RefreshUI.
        base.CheckCreateRichTextBox(base.transform, EChatChannel.None);
    }

    public override void RefreshUI(ChatInfo info, float lineMaxWidth, float totalWidth)
    {
        // System DanceGroup messages share sprite 3 with player DanceGroup messages; every other
        // system channel uses sprite 0.
        if (info.IsSystem)
        {
            if (info.Channel == EChatChannel.System_DanceGroup)
            {
                this.m_ChannelImg.sprite = this.m_ChannelSprites[3];
            }
            else
            {
                this.m_ChannelImg.sprite = this.m_ChannelSprites[0];
            }
        }
        else
        {
            // Player channels without a case leave the sprite unchanged, so a pooled element keeps
            // its previous icon.
            switch (info.Channel)
            {
                case EChatChannel.Current:
                    this.m_ChannelImg.sprite = this.m_ChannelSprites[1];
                    break;

                case EChatChannel.City:
                    this.m_ChannelImg.sprite = this.m_ChannelSprites[2];
                    break;

                case EChatChannel.DanceGroup:
                    this.m_ChannelImg.sprite = this.m_ChannelSprites[3];
                    break;

                case EChatChannel.XinDongSpeaker:
                    this.m_ChannelImg.sprite = this.m_ChannelSprites[4];
                    break;
            }
        }
        string message = info.Message;
        StringBuilder builder = new StringBuilder();
        if (!info.IsSystem)
        {
            PlayerBaseInfo playerInfo = info.PlayerInfo;
            builder.Append(playerInfo.name);
            if (playerInfo.isVIP)
            {
                // The VIP level becomes a token offset by 1000: level 5 gives "#1005#".
                builder.Append("#" + (1000 + playerInfo.vipLevel) + "#");
            }
            builder.Append("：");
            if (info.IsVoice)
            {
                // Voice messages get a "#0#" token after the name prefix.
                builder.Append("#0#");
            }
        }
        message = builder.ToString() + message;
        base.m_RichTextBox.transform.localPosition = new Vector3(this.m_StartX, 0f, 0f);
        // The text starts at m_StartX, so its width budget shrinks by the same amount: 395 with an
        // offset of 40 leaves 355.
        base.m_RichTextBox.RefreshUI(message, lineMaxWidth - this.m_StartX, info.IsVoice, 0);
        base.m_RichTextBox.TextColor = base.GetMiniColorByChannel(info.Channel);
        for (int i = 0; i < base.m_RichTextBox.Links.Count; i++)
        {
            ChatLinkUI link = base.m_RichTextBox.Links[i].GetComponent<ChatLinkUI>();
            if (link != null)
            {
                // Links keep their text but lose their event trigger and take the mini chat link
                // colour.
                link.RemoveEventTrigger();
                link.SetLinkColor(this.m_MiniChatLinkColor);
            }
        }
        RectTransform elemRect = base.gameObject.GetComponent<RectTransform>();
        // The RectTransform width includes m_StartX, while the LayoutElement's preferred width is
        // the text width alone.
        elemRect.sizeDelta = new Vector2(base.m_RichTextBox.PreferedWidth + this.m_StartX, base.m_RichTextBox.PreferedHeight);
        base.m_LayoutElement.preferredWidth = base.m_RichTextBox.PreferedWidth;
        base.m_LayoutElement.preferredHeight = base.m_RichTextBox.PreferedHeight;
    }
}
