/*
 * Fills one compact loudspeaker chat entry: avatar, sex icon, a bubble sprite chosen by channel,
 * and a rich-text line made from an optional room tip, the sender name, a VIP marker, a voice
 * marker and the message. Once the text box has laid out the text, the bubble, the element's own
 * rect and its LayoutElement are sized from the text's preferred size, so a parent layout reads
 * the final height.
 */
using System.Text;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class HornMiniChatElem : ChatElemBase
{
    [SerializeField] private RectTransform m_Bg;
    [SerializeField] private float m_IntervalX;
    [SerializeField] private float m_IntervalY;
    [SerializeField] private Sprite[] m_BgSprites;
    [SerializeField] private Image m_QipaoImg;
    [SerializeField] private FaceItem m_FaceItem;
    [SerializeField] private Image m_SexImg;
    [SerializeField] private GameObject m_SpeakerCount;
    [SerializeField] private Text m_SpeakerCountText;

    protected override void OnDoAwake()
    {
        base.OnDoAwake();
        CheckCreateRichTextBox(m_Bg, EChatChannel.XinDongSpeaker);
    }

    public override void RefreshUI(ChatInfo info, float lineMaxWidth, float totalWidth)
    {
        int tipsLength = 0;
        m_FaceItem.InitImageItem(info.PlayerId, info.PlayerInfo.sex, info.PlayerInfo.headIcon,info.PlayerInfo.headFrameID);
        // The +count badge is cleared on every refresh, and only XinDongSpeaker turns it back on.
        m_SpeakerCountText.text = string.Empty;
        m_SpeakerCount.gameObject.SetActive(false);
        RectTransform bgRect = m_QipaoImg.gameObject.GetComponent<RectTransform>();
        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(info.PlayerInfo.sex);
        m_SexImg.SetNativeSize();
        // Sprite index per channel is 2 XinDong, 3 colorful, 0 big and 1 small, with the small one
        // inset 5 units at the top right; any other channel keeps the previous sprite and offsets.
        if (info.Channel == EChatChannel.XinDongSpeaker)
        {
            m_QipaoImg.sprite = m_BgSprites[2];
            bgRect.offsetMax = Vector2.zero;
            bgRect.offsetMin = new Vector2(0f, 0f);
            m_SpeakerCountText.text = "+" + info.XinDongSpeakerCount;
            m_SpeakerCount.gameObject.SetActive(true);
        }
        else if (info.Channel == EChatChannel.ColorfulLoudSpeaker)
        {
            m_QipaoImg.sprite = m_BgSprites[3];
            bgRect.offsetMax = Vector2.zero;
            bgRect.offsetMin = new Vector2(0f, 0f);
        }
        else if (info.Channel == EChatChannel.BigLoudSpeaker)
        {
            m_QipaoImg.sprite = m_BgSprites[0];
            bgRect.offsetMax = Vector2.zero;
            bgRect.offsetMin = new Vector2(0f, 0f);
        }
        else if (info.Channel == EChatChannel.SmallLoudSpeaker)
        {
            m_QipaoImg.sprite = m_BgSprites[1];
            bgRect.offsetMax = new Vector2(-5f, -5f);
            bgRect.offsetMin = new Vector2(0f, 0f);
        }
        string msg = info.Message;
        StringBuilder strBuilder = new StringBuilder();
        if (!info.IsSystem)
        {
            PlayerBaseInfo player = info.PlayerInfo;
            if (info.Channel == EChatChannel.XinDongSpeaker)
            {
                string tips = SystemTips.GetTipsContent(ETipsCode.WeddingRoom_RoomIndex, info.RoomIndex.ToString());
                strBuilder.Append(tips);
                // The text box receives how many leading characters belong to the room tip.
                tipsLength = tips.Length;
            }
            strBuilder.Append(player.name);
            if (player.isVIP)
            {
                // The markers use LineImageControl's id ranges: 1000 + vipLevel lands in its VIP
                // range 1001–1020 for levels 1 to 20, and #0# below is its wave id.
                strBuilder.Append("#" + (1000 + player.vipLevel) + "#");
            }
            strBuilder.Append("：");
            if (info.IsVoice)
            {
                strBuilder.Append("#0#");
            }
        }
        msg = strBuilder.ToString() + msg;

        RectTransform textRect = m_RichTextBox.gameObject.GetComponent<RectTransform>();
        textRect.anchoredPosition = new Vector2(m_IntervalX, m_IntervalY);
        // For example, lineMaxWidth 275 with the bubble at x 60 and m_IntervalX 10 leaves 275 − 60
        // − 10 − 15 = 190 for the text.
        m_RichTextBox.RefreshUI(msg, lineMaxWidth - m_Bg.anchoredPosition.x - m_IntervalX - 15f, info.IsVoice,tipsLength);
        m_RichTextBox.TextColor = GetMiniColorByChannel(info.Channel);
        // Links in this compact entry lose their event trigger and take the mini link color.
        for (int i = 0; i < m_RichTextBox.Links.Count; ++i)
        {
            ChatLinkUI link = m_RichTextBox.Links[i].GetComponent<ChatLinkUI>();
            if (link != null)
            {
                link.RemoveEventTrigger();
                link.SetLinkColor(m_MiniChatLinkColor);
            }
        }
        m_Bg.sizeDelta = new Vector2(m_RichTextBox.PreferedWidth + m_IntervalX + 30f, m_RichTextBox.PreferedHeight + 20f);
        RectTransform selfRect = gameObject.GetComponent<RectTransform>();
        RectTransform faceRect = m_FaceItem.gameObject.GetComponent<RectTransform>();
        // Height is the larger of the bubble's top edge and the avatar's extent, so a one-line
        // message still fits the avatar.
        selfRect.sizeDelta = new Vector2(m_Bg.anchoredPosition.x + m_Bg.sizeDelta.x, Mathf.Max(m_Bg.anchoredPosition.y + m_Bg.sizeDelta.y, faceRect.sizeDelta.y - faceRect.anchoredPosition.y));
        m_LayoutElement.preferredWidth = selfRect.sizeDelta.x;
        m_LayoutElement.preferredHeight = selfRect.sizeDelta.y;
    }

    void OnDisable()
    {
        m_FaceItem.RelaseImage();
    }
}
