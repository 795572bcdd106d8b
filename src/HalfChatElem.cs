/*
 * Lays out one chat row in a half-width chat list, either for the local player's messages (Self)
 * or another player's (Other), as chosen by ChatElemType. RefreshUI takes a ChatInfo and picks the
 * channel icon and bubble sprites, fills in the name, VIP, honor and sex images, feeds the message
 * to the rich text box, sizes the bubble around it and then positions the title bar, bubble and
 * face. Heights flow down a chain: the bubble's size and y set m_Down's height, ShowTime and
 * IsPrivateChat move m_Down, and RecalculateHeight turns m_Down (or the offline text under it)
 * into the layout element's preferred height. The voice item is created on first need and reused
 * afterwards, and m_PlayerBaseInfo and m_VoiceItem stay on the object between refreshes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using System;
using StaticData;
using System.Linq;
using System.Text;

/// <summary>
/// Sprite arrays are read by fixed index, so m_ChannelSprites needs at least eight entries and
/// m_BgSprites at least six for RefreshUI to reach every sprite it uses.
/// </summary>
public class HalfChatElem : ChatElemBase
{
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Image m_ChannelImg;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Image m_VIP;
    [SerializeField]
    private RectTransform m_Bg;
    [SerializeField]
    private RectTransform m_TitleBar;
    [SerializeField]
    private VoiceItem m_VoiceItemPrefab;
    [SerializeField]
    private Sprite[] m_ChannelSprites;
    [SerializeField]
    private Text m_TimeText;
    [SerializeField]
    private RectTransform m_Down;
    [SerializeField]
    private Text m_OfflineText;
    [SerializeField]
    private Sprite[] m_BgSprites;
    [SerializeField]
    private Image m_QipaoImg;
    [SerializeField]
    private Image m_SexImg;
    [SerializeField]
    private ChatEnvelope m_EnvelopeObj;
    [SerializeField]
    private Text m_XinDongSpeakerCount;
    [SerializeField]
    private GameObject m_XinDongObj;
    /// <summary>
    /// 荣耀图标
    /// </summary>
    [SerializeField]
    private Image m_HonorImg;
    /// <summary>
    /// 荣耀图标数组
    /// </summary>
    [SerializeField]
    private Sprite[] m_HonorSprites;
    /// <summary>
    /// X position the time label is reset to on each refresh.
    /// </summary>
    private float m_TimeTextPosX = 200.0f;
    /// <summary>
    /// Floor for text bubble width, so a very short message still gets a bubble 70 wide.
    /// </summary>
    private float m_MinBgWidth = 70.0f;
    private bool m_IsPrivateChat;
    private PlayerBaseInfo m_PlayerBaseInfo;
    private VoiceItem m_VoiceItem;
    private RectTransform m_ChannelImgRect;
    /// <summary>
    /// Padding inside the bubble; RefreshUI sets both values per side (10 and 10 for Self, 20 and
    /// 10 for Other) before sizing the bubble.
    /// </summary>
    private float m_IntervalX = 0;
    private float m_IntervalY = 0;
    /// <summary>
    /// Runs once on wake: builds the rich text box inside m_Bg through the base class, caches the
    /// channel icon's RectTransform that RefreshUI resizes, and hides the time label, which also
    /// puts m_Down at y 0 and sets the first preferred height.
    /// </summary>
    protected override void OnDoAwake()
    {
        base.OnDoAwake();
        CheckCreateRichTextBox(m_Bg, EChatChannel.None);

        m_XinDongObj.SetActive(false);

        m_ChannelImgRect = m_ChannelImg.gameObject.GetComponent<RectTransform>();

        ShowTime(false, string.Empty);
    }
    /// <summary>
    /// Rebuilds the row from chatInfo; lineMaxWidth limits text and voice width, and totalWidth is
    /// the row width Self rows right-align against. Order matters: the rich text box and voice item
    /// must be refreshed before the bubble is sized from them, and ShowTime must run after m_Down's
    /// height and the offline label are set.
    /// </summary>
    public override void RefreshUI(ChatInfo chatInfo, float lineMaxWidth, float totalWidth)
    {
        m_PlayerBaseInfo = chatInfo.PlayerInfo;

        m_FaceItem.InitImageItem(m_PlayerBaseInfo.id, m_PlayerBaseInfo.sex, m_PlayerBaseInfo.headIcon, m_PlayerBaseInfo.headFrameID);

        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(m_PlayerBaseInfo.sex);
        m_SexImg.SetNativeSize();

        // System messages use the first channel sprite and leave the bubble image untouched.
        if (chatInfo.IsSystem)
        {
            m_ChannelImg.sprite = m_ChannelSprites[0];
            m_ChannelImgRect.sizeDelta = new Vector2(42f, 18f);
        }
        else
        {
            if (chatInfo.IsEnvelope)
            {
                m_ChannelImg.sprite = m_ChannelSprites[3];
                m_ChannelImgRect.sizeDelta = new Vector2(42f, 18f);

                m_QipaoImg.sprite = m_BgSprites[3];

                RectTransform tempPQRect = m_QipaoImg.GetComponent<RectTransform>();
                // A Y rotation of 180 mirrors the bubble; envelopes are mirrored on Self rows,
                // while the loudspeaker channels below are mirrored on Other rows.
                if (ChatElemType == EChatElemType.HalfChatElemSelf)
                {
                    tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    tempPQRect.offsetMax = new Vector2(0, 0);
                    tempPQRect.offsetMin = new Vector2(0, 0);
                }
                else if (ChatElemType == EChatElemType.HalfChatElemOther)
                {
                    tempPQRect.rotation = Quaternion.Euler(Vector3.zero);
                    tempPQRect.offsetMax = new Vector2(0, 0);
                    tempPQRect.offsetMin = new Vector2(0, 0);
                }
            }
            else
            {
                // Bubble sprite, rotation and offsets are first reset to the plain state, so
                // channels that change only part of them start from a known base.
                RectTransform tempPQRect = m_QipaoImg.GetComponent<RectTransform>();
                m_QipaoImg.sprite = m_BgSprites[0];
                tempPQRect.rotation = Quaternion.Euler(Vector3.zero);
                tempPQRect.offsetMax = Vector2.zero;
                tempPQRect.offsetMin = Vector2.zero;

                switch (chatInfo.Channel)
                {
                    case EChatChannel.Current:
                        m_ChannelImg.sprite = m_ChannelSprites[1];
                        m_ChannelImgRect.sizeDelta = new Vector2(42f, 18f);
                        break;
                    case EChatChannel.City:
                        m_ChannelImg.sprite = m_ChannelSprites[2];
                        m_ChannelImgRect.sizeDelta = new Vector2(42f, 18f);
                        break;
                    case EChatChannel.DanceGroup:
                        m_ChannelImg.sprite = m_ChannelSprites[3];
                        m_ChannelImgRect.sizeDelta = new Vector2(42f, 18f);
                        break;
                    case EChatChannel.SmallLoudSpeaker:
                        m_ChannelImg.sprite = m_ChannelSprites[4];
                        // Loudspeaker icons are square, 20 by 20, unlike the 42 by 18 channel
                        // tags.
                        m_ChannelImgRect.sizeDelta = new Vector2(20f, 20f);
                        m_QipaoImg.sprite = m_BgSprites[1];
                        if (ChatElemType == EChatElemType.HalfChatElemSelf)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                        }
                        else if (ChatElemType == EChatElemType.HalfChatElemOther)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                        }
                        break;
                    case EChatChannel.BigLoudSpeaker:
                        m_ChannelImg.sprite = m_ChannelSprites[5];
                        m_ChannelImgRect.sizeDelta = new Vector2(20f, 20f);
                        m_QipaoImg.sprite = m_BgSprites[2];
                        if (ChatElemType == EChatElemType.HalfChatElemSelf)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            // These offsets grow the bubble rect by 5 at the top and by 5 on one
                            // side: the left for Self, the right for Other.
                            tempPQRect.offsetMax = new Vector2(0, 5);
                            tempPQRect.offsetMin = new Vector2(-5, 0);
                        }
                        else if (ChatElemType == EChatElemType.HalfChatElemOther)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                            tempPQRect.offsetMax = new Vector2(5, 5);
                            tempPQRect.offsetMin = new Vector2(0, 0);
                        }
                        break;
                    case EChatChannel.XinDongSpeaker:
                        m_ChannelImg.sprite = m_ChannelSprites[6];
                        m_ChannelImgRect.sizeDelta = new Vector2(42f, 18f);
                        m_QipaoImg.sprite = m_BgSprites[4];
                        if (ChatElemType == EChatElemType.HalfChatElemSelf)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            tempPQRect.offsetMax = new Vector2(0, 5);
                            tempPQRect.offsetMin = new Vector2(-5, 0);
                        }
                        else if (ChatElemType == EChatElemType.HalfChatElemOther)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                            tempPQRect.offsetMax = new Vector2(5, 5);
                            tempPQRect.offsetMin = new Vector2(0, 0);
                        }
                        break;
                    case EChatChannel.ColorfulLoudSpeaker:
                        m_ChannelImg.sprite = m_ChannelSprites[7];
                        m_ChannelImgRect.sizeDelta = new Vector2(20f, 20f);
                        m_QipaoImg.sprite = m_BgSprites[5];
                        if (ChatElemType == EChatElemType.HalfChatElemSelf)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
                            tempPQRect.offsetMax = new Vector2(0, 5);
                            tempPQRect.offsetMin = new Vector2(-5, 0);
                        }
                        else if (ChatElemType == EChatElemType.HalfChatElemOther)
                        {
                            tempPQRect.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                            tempPQRect.offsetMax = new Vector2(5, 5);
                            tempPQRect.offsetMin = new Vector2(0, 0);
                        }
                        break;
                }
            }
        }

        m_NameText.text = m_PlayerBaseInfo.name;
        // The VIP badge is tiled at a fixed 58 by 22 and shown only for VIP players, though its
        // sprite is requested either way.
        m_VIP.sprite = CommonUI.Instance.GetVipSmallSprite(m_PlayerBaseInfo.isVIP, m_PlayerBaseInfo.vipLevel);
        m_VIP.type = Image.Type.Tiled;
        m_VIP.GetComponent<RectTransform>().sizeDelta = new Vector2(58.0f, 22.0f);

        m_VIP.gameObject.SetActive(m_PlayerBaseInfo.isVIP);

        // SetHonorImg runs only for a nonzero honour, so a zero value never reaches the level
        // lookup.
        if (m_PlayerBaseInfo.ManualHonour != 0)
        {
            m_HonorImg.sprite = SetHonorImg();
        };

        //如果为零则不显示图片
        m_HonorImg.gameObject.SetActive(m_PlayerBaseInfo.ManualHonour != 0);
        //设置图片的显示大小
        RectTransform tempHRect = m_HonorImg.GetComponent<RectTransform>();
        tempHRect.sizeDelta = new Vector2(17.0f, 19.0f);
        // The honor icon sits 18 further left on Self rows and at x 0 on Other rows.
        if (ChatElemType == EChatElemType.HalfChatElemSelf)
        {
            tempHRect.anchoredPosition = new Vector2(-18.0f, 0);
        }
        else if (ChatElemType == EChatElemType.HalfChatElemOther)
        {
            tempHRect.anchoredPosition = new Vector2(0.0f, 0f);
        }

        // XinDong speaker messages get a room index text from SystemTips put in front of the
        // message, and that prefix's length is passed to the rich text box as its last argument;
        // other channels pass 0.
        string innerExtraText = chatInfo.Message;
        int extraTextLength = 0;
        StringBuilder extraStrBuilder = new StringBuilder();
        if (chatInfo.Channel == EChatChannel.XinDongSpeaker)
        {
            m_XinDongSpeakerCount.text = chatInfo.XinDongSpeakerCount.ToString();
            m_XinDongObj.SetActive(true);
            string idIndex = SystemTips.GetTipsContent(ETipsCode.WeddingRoom_RoomIndex, chatInfo.RoomIndex.ToString());
            extraTextLength = idIndex.Length;
            extraStrBuilder.Append(idIndex);
            innerExtraText = extraStrBuilder.ToString() + innerExtraText;
        }
        else
        {
            m_XinDongObj.SetActive(false);
        }

        // The rich text box must be refreshed here, before its PreferedWidth and PreferedHeight
        // are read below.
        m_RichTextBox.RefreshUI(innerExtraText, lineMaxWidth, false, extraTextLength);

        m_RichTextBox.TextColor = GetHalfColorByChannel(chatInfo.Channel, false);

        float bgWidth = 0.0f;

        if (ChatElemType == EChatElemType.HalfChatElemSelf)
        {
            m_IntervalX = 10f;
            m_IntervalY = 10f;
            // The voice item is refreshed first because the voice branch below reads its size.
            ProcessVoiceItem(chatInfo, lineMaxWidth, m_Bg, new Vector2(m_IntervalX, -m_IntervalY));

            RectTransform vipTransform = m_VIP.GetComponent<RectTransform>();
            // The VIP badge starts 10 to the right of the name's preferred width; the title bar
            // reaches the badge's right edge when VIP, otherwise only up to where the badge would
            // start.
            vipTransform.anchoredPosition = new Vector2(m_NameText.GetComponent<RectTransform>().anchoredPosition.x + m_NameText.preferredWidth + 10f, vipTransform.anchoredPosition.y);
            if (m_PlayerBaseInfo.isVIP)
            {
                m_TitleBar.sizeDelta = new Vector2(vipTransform.anchoredPosition.x + vipTransform.sizeDelta.x, m_TitleBar.sizeDelta.y);
            }
            else
            {
                m_TitleBar.sizeDelta = new Vector2(vipTransform.anchoredPosition.x, m_TitleBar.sizeDelta.y);
            }

            if (chatInfo.IsVoice)
            {
                // Voice width fits the wider of text and voice item; height stacks both with 2
                // between. Example: text 120x30 and voice 150x40 give a bubble 10*2+150+10 = 180
                // wide and 10*2+72 = 92 high.
                Vector2 voiceSize = m_VoiceItem.gameObject.GetComponent<RectTransform>().sizeDelta;
                float calcWidth = Mathf.Max(m_RichTextBox.PreferedWidth, voiceSize.x);
                float calcHeight = m_RichTextBox.PreferedHeight + voiceSize.y + 2f;

                m_Bg.sizeDelta = new Vector2(m_IntervalX * 2f + calcWidth + 10f, m_IntervalY * 2f + calcHeight);

                m_RichTextBox.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_IntervalX, m_IntervalY);
            }
            else if (chatInfo.IsEnvelope)
            {
                // Envelopes use a fixed bubble size, whatever the text measures.
                m_Bg.sizeDelta = new Vector2(235.0f, 82.0f);
            }
            else
            {
                // Example: text width 100 gives max(20+100+10, 70) = 130, and the text x is
                // (130-100-10)/2 = 10; text width 30 hits the floor of 70 and gets x (70-30-10)/2
                // = 15.
                bgWidth = Mathf.Max(m_IntervalX * 2f + m_RichTextBox.PreferedWidth + 10f, m_MinBgWidth);

                m_Bg.sizeDelta = new Vector2(bgWidth, m_IntervalY * 2f + m_RichTextBox.PreferedHeight);

                m_RichTextBox.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((bgWidth - m_RichTextBox.PreferedWidth - 10f) / 2f, m_IntervalY + 2f);
            }

            // Self rows are right-aligned: the face ends up at totalWidth minus its own width, and
            // the bubble and title bar end at the face. Example: totalWidth 600, face 80, bubble
            // 130, title bar 150 give halfChatWidth 150, anchorBarX 370, title bar x 360, bubble x
            // 390 and face x 520.
            Vector2 bgSize = m_Bg.GetComponent<RectTransform>().sizeDelta;
            float halfChatWidth = Mathf.Max(bgSize.x, m_TitleBar.sizeDelta.x);

            float anchorBarX = totalWidth - m_FaceItem.GetComponent<RectTransform>().sizeDelta.x - halfChatWidth;
            m_TitleBar.anchoredPosition = new Vector2(anchorBarX + halfChatWidth - m_TitleBar.sizeDelta.x - 10f, m_TitleBar.anchoredPosition.y);
            m_Bg.anchoredPosition = new Vector2(anchorBarX + halfChatWidth - m_Bg.sizeDelta.x, m_Bg.anchoredPosition.y);

            m_FaceItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchorBarX + halfChatWidth, m_FaceItem.GetComponent<RectTransform>().anchoredPosition.y);

            // The offline note appears only on Self rows with a nonempty description; it is
            // toggled before ShowTime so that RecalculateHeight sees its state.
            if (chatInfo.IsOffline && !string.IsNullOrEmpty(chatInfo.OfflineDesc))
            {
                m_OfflineText.gameObject.SetActive(true);
                m_OfflineText.text = chatInfo.OfflineDesc;
            }
            else
            {
                m_OfflineText.gameObject.SetActive(false);
            }
        }
        else if (ChatElemType == EChatElemType.HalfChatElemOther)
        {
            // Other rows leave the face, title bar and bubble x positions as they are and move
            // only the VIP badge; the bubble uses 20 padding but takes 5 off the width.
            m_IntervalX = 20f;
            m_IntervalY = 10f;
            ProcessVoiceItem(chatInfo, lineMaxWidth, m_Bg, new Vector2(m_IntervalX, -m_IntervalY));

            Vector2 vipLocalPos = m_VIP.GetComponent<RectTransform>().anchoredPosition;
            Vector2 nameLocalPos = m_NameText.GetComponent<RectTransform>().anchoredPosition;
            vipLocalPos.x = nameLocalPos.x + m_NameText.preferredWidth + 10f;
            m_VIP.GetComponent<RectTransform>().anchoredPosition = vipLocalPos;

            if (chatInfo.IsVoice)
            {
                Vector2 voiceSize = m_VoiceItem.gameObject.GetComponent<RectTransform>().sizeDelta;
                float calcWidth = Mathf.Max(m_RichTextBox.PreferedWidth, voiceSize.x);
                float calcHeight = m_RichTextBox.PreferedHeight + voiceSize.y + 2f;

                m_Bg.sizeDelta = new Vector2(m_IntervalX * 2f + calcWidth - 5f, m_IntervalY * 2f + calcHeight);

                m_RichTextBox.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(m_IntervalX, m_IntervalY);
            }
            else if (chatInfo.IsEnvelope)
            {
                m_Bg.sizeDelta = new Vector2(235.0f, 82.0f);
            }
            else
            {
                // Example: text width 100 gives max(40+100-5, 70) = 135, and the text x is
                // (135-100+5)/2 = 20.
                bgWidth = Mathf.Max(m_IntervalX * 2f + m_RichTextBox.PreferedWidth - 5f, m_MinBgWidth);

                m_Bg.sizeDelta = new Vector2(bgWidth, m_IntervalY * 2f + m_RichTextBox.PreferedHeight);

                m_RichTextBox.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2((bgWidth - m_RichTextBox.PreferedWidth + 5f) / 2f, m_IntervalY + 2f);
            }

            // Other rows never show the offline note.
            m_OfflineText.gameObject.SetActive(false);
        }

        // m_Down must reach below the bubble or the face, whichever is lower; the bubble's y is
        // negative, so subtracting it adds the offset. Example: bubble height 50 at y -16 and face
        // height 60 give max(66, 60) = 66.
        m_Down.sizeDelta = new Vector2(m_Down.sizeDelta.x, Mathf.Max(m_Bg.sizeDelta.y - m_Bg.anchoredPosition.y, m_FaceItem.GetComponent<RectTransform>().sizeDelta.y));

        m_TimeText.rectTransform.anchoredPosition = new Vector2(m_TimeTextPosX, m_TimeText.rectTransform.anchoredPosition.y);
        // ShowTime runs after m_Down is sized because it calls RecalculateHeight.
        ShowTime(chatInfo.IsShowTime, chatInfo.ChatTime.ToString("MM/dd HH:mm"));

        // Envelopes replace the rich text with the envelope view, and other messages restore the
        // text, so a reused row never shows both.
        if (chatInfo.IsEnvelope)
        {
            m_RichTextBox.gameObject.SetActive(false);
            m_EnvelopeObj.gameObject.SetActive(true);
            m_EnvelopeObj.Init(chatInfo.EnvelopeWishes, chatInfo.EnvelopeId);
        }
        else
        {
            m_EnvelopeObj.gameObject.SetActive(false);
            m_RichTextBox.gameObject.SetActive(true);
        }
    }

    /// <summary>
                        /// 确认等级设置荣耀图标
                        /// </summary>
                        /// <returns></returns>
    private Sprite SetHonorImg()
    {
        // Walks the manual icon config keys from highest to lowest and takes the first whose
        // ManualLevel the player's honour reaches; the key also indexes m_HonorSprites. Example:
        // keys 1, 2, 3 with levels 10, 20, 30 and honour 25 skip key 3 and return
        // m_HonorSprites[2]. Returns null when the config is null or no level is reached.
        Sprite tempHonorSprite = null;


        Dictionary<int, ManulEntranceIconConf> tempDics = ManualLogic.Instance.m_DicManualIconConf;
        if (tempDics != null)
        {
            IOrderedEnumerable<KeyValuePair<int, ManulEntranceIconConf>> items = tempDics.OrderByDescending(pair => pair.Key);

            foreach (var item in items)
            {
                if (m_PlayerBaseInfo.ManualHonour >= item.Value.ManualLevel)
                {
                    tempHonorSprite = m_HonorSprites[item.Key];
                    break;
                }
            }
        }

        return tempHonorSprite;
    }
    /// <summary>
    /// Private chat hides the title bar and lifts the bubble to y 0; otherwise the bubble sits 16
    /// lower to leave room for the title bar. m_Down and the preferred height are recomputed at
    /// once because the bubble's y feeds both.
    /// </summary>
    public bool IsPrivateChat
    {
        get
        {
            return m_IsPrivateChat;
        }
        set
        {
            m_IsPrivateChat = value;
            if (m_IsPrivateChat)
            {
                m_TitleBar.gameObject.SetActive(false);
                m_Bg.anchoredPosition = new Vector2(m_Bg.anchoredPosition.x, 0f);
            }
            else
            {
                m_TitleBar.gameObject.SetActive(true);
                m_Bg.anchoredPosition = new Vector2(m_Bg.anchoredPosition.x, -16f);
            }
            m_Down.sizeDelta = new Vector2(m_Down.sizeDelta.x, Mathf.Max(m_Bg.sizeDelta.y - m_Bg.anchoredPosition.y, m_FaceItem.GetComponent<RectTransform>().sizeDelta.y));
            RecalculateHeight();
        }
    }
    /// <summary>
    /// Shows or hides the time label and moves m_Down 15 down when it is shown, then recomputes the
    /// height.
    /// </summary>
    private void ShowTime(bool isShowTime, string timeStr = "")
    {
        m_TimeText.text = timeStr;
        m_TimeText.gameObject.SetActive(isShowTime);
        if (isShowTime)
        {
            m_Down.anchoredPosition = new Vector2(m_Down.anchoredPosition.x, -15f);
        }
        else
        {
            m_Down.anchoredPosition = new Vector2(m_Down.anchoredPosition.x, 0f);
        }

        RecalculateHeight();
    }
    /// <summary>
    /// Uses the player set by the last RefreshUI, so the row needs a refresh before a click can
    /// open the panel.
    /// </summary>
    public void OnClickHead()
    {
        CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Chat, null, m_PlayerBaseInfo.id);
    }
    /// <summary>
    /// The preferred height runs from the row top to the bottom of m_Down, or of the offline note,
    /// which is first placed right under m_Down. Example: m_Down at y -15 with height 66 gives 81.
    /// </summary>
    private void RecalculateHeight()
    {
        if (m_OfflineText.gameObject.activeSelf)
        {
            RectTransform offlineTransform = m_OfflineText.gameObject.GetComponent<RectTransform>();
            offlineTransform.anchoredPosition = new Vector2(offlineTransform.anchoredPosition.x, m_Down.anchoredPosition.y - m_Down.sizeDelta.y);
            m_LayoutElement.preferredHeight = -offlineTransform.anchoredPosition.y + offlineTransform.sizeDelta.y;
        }
        else
        {
            m_LayoutElement.preferredHeight = -m_Down.anchoredPosition.y + m_Down.sizeDelta.y;
        }
    }
    /// <summary>
    /// Creates the voice item once under parent and reuses it on later voice messages; for other
    /// messages an existing item is only hidden.
    /// </summary>
    private void ProcessVoiceItem(ChatInfo chatInfo, float lineWidth, Transform parent, Vector2 pos)
    {
        if (chatInfo.IsVoice)
        {
            GameObject newObj;
            if (m_VoiceItem == null)
            {
                newObj = Instantiate(m_VoiceItemPrefab.gameObject);
                newObj.transform.SetParent(parent);
                newObj.transform.localScale = Vector3.one;
                newObj.transform.localPosition = Vector3.zero;
                m_VoiceItem = newObj.GetComponent<VoiceItem>();
            }
            else
            {
                m_VoiceItem.gameObject.SetActive(true);
            }
            RectTransform tempRect = m_VoiceItem.gameObject.GetComponent<RectTransform>();
            // pos puts the item at the bubble's top-left padding, y being negative to go down.
            tempRect.anchoredPosition = pos;
            m_VoiceItem.RefreshUI(chatInfo, lineWidth);
            // Playing state and unread mark come from ChatLogic by the item's voice URL, so a
            // reused row reflects the current playback and read status.
            if (ChatLogic.Instance.CurPlayingVoiceUrl == m_VoiceItem.VoiceUrl)
            {
                m_VoiceItem.IsPlaying = true;                
            }
            else
            {
                m_VoiceItem.IsPlaying = false;
            }
            m_VoiceItem.Unread = !ChatLogic.Instance.JudgeVoiceReaded(m_VoiceItem.VoiceUrl);
        }
        else
        {
            if (m_VoiceItem != null)
            {
                m_VoiceItem.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Releases the face image when the row is disabled; RefreshUI loads it again through
    /// InitImageItem.
    /// </summary>
    private void OnDisable()
    {
        m_FaceItem.RelaseImage();
    }
}
