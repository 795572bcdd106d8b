/*
 * Drives the half-screen chat panel: channel tags, a channel combo box, text and voice sending,
 * emotion input, and the new-player guide steps for horn chat. ShowUI activates the panel, which
 * fires OnEnable; OnEnable registers guide responses and chat events and refreshes the message
 * list for the current tag. Incoming chat notifications are shown only when their channel belongs
 * to the current tag. OnSend filters and length-checks the input before passing it to ChatLogic.
 * The server's reply to a send goes to ItemNotEnoughTips, which may offer a buy or exchange
 * dialog. The panel is reparented by AttachTo and returned to the CommonUI root by Free.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using EventObject = UnityEngine.EventSystems.BaseEventData;

using System;
using StaticData;

/// <summary>
/// Kept across scene loads and reused; its active state follows ShowUI and HideUI, and event
/// registration follows OnEnable and OnDisable.
/// </summary>
public class HalfChatControl : MonoBehaviour, IStaticAttachedCommonUI
{
    #region public
    [SerializeField] private List<Toggle> m_ChatTagToggles;         //聊天频道
    [SerializeField] private InputField m_SendText;                 //发送文本
    [SerializeField] private CustomComboBox m_ComboBox;             //当前频道文本框及下拉框
    [SerializeField] private Image m_ImgIcon;                       //表情图片
    [SerializeField] private HalfChatLayout m_HalfChatLayout;       //滚动主界面
    [SerializeField] private RectTransform m_SendBtn;               // 发送按钮，用于新手引导
    [SerializeField] private GameObject m_ExchangeViewPreb;         // 积分兑换预制件
    /// <summary>
    /// Sprite name looked up in the loaded atlas by Update and shown on m_ImgIcon.
    /// </summary>
    private string m_EmotionIcon = "em101@2x";
    private AtlasLoader m_AtlasLoader;

    #endregion

    #region private

    /// <summary>
    /// Reset by every ShowUI so Update applies the icon sprite once per showing, after the atlas
    /// reports AssetReady.
    /// </summary>
    private bool m_IconSet = false;
    /// <summary>
    /// Stops a nested OnClickTag call from starting a second tag switch while one is in progress.
    /// </summary>
    private bool m_IsChanging = false;
    /// <summary>
    /// Set to true when HideGuide releases the shared guide from this panel.
    /// </summary>
    private bool m_IsGuiding = false;
    private bool m_IsFirstEnable = true;                            // 第一次激活图标默认定位到【现场】上
    /// <summary>
    /// Cast from the toggle's index in m_ChatTagToggles, so the toggle order must match the
    /// EChatTag values.
    /// </summary>
    private EChatTag m_CurrentTag;                                  //当前频道
    /// <summary>
    /// The channel used for sending and for the voice level check; it comes from the combo box
    /// index through m_ComboBoxData.
    /// </summary>
    private EChatChannel m_CurrentChannel;

    private bool m_IsEventsRegistered = false;
    /// <summary>
    /// Rebuilt on each tag switch; its key order gives combo box index to channel.
    /// </summary>
    private Dictionary<EChatChannel, string> m_ComboBoxData;
    /// <summary>
    /// The running message-list refresh; at most one is kept so a new tag or a disable stops the
    /// old one.
    /// </summary>
    private Coroutine m_Coroutine;
    private RltPointsExchangeView m_ExchangeView;                                   // 积分兑换界面

    private RltPointsExchangeView ExchangeView                                      // 积分兑换界面属性访问器
    {
        // Creates the view on first access as a child of this panel, with zero anchored position,
        // zero sizeDelta and unit scale, then reuses it.
        get
        {
            if (m_ExchangeView == null)
            {
                GameObject go = Instantiate(m_ExchangeViewPreb);
                go.name = "ExchangeView";
                go.transform.SetParent(gameObject.transform);
                go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                go.transform.localScale = Vector3.one;
                m_ExchangeView = go.GetComponent<RltPointsExchangeView>();
            }
            return m_ExchangeView;
        }
    }
    #endregion

    #region Mono
    /// <summary>
    /// Deactivates itself at once, so OnEnable first runs when ShowUI activates the panel.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this);
        m_IsEventsRegistered = false;
        gameObject.SetActive(false);
        // Caps the scrolling list at 20 items and marks it as a non-private chat layout.
        m_HalfChatLayout.ItemMaxCount = 20;
        m_HalfChatLayout.IsPrivateChat = false;
        // Picking a channel in the drop-down sets the send channel, reports behaviour 84 only
        // while the guide is at the channel-button step, then moves the guide to the input-text
        // step.
        m_ComboBox.OnClickChannelAction = (i) =>
        {
            m_CurrentChannel = GetChatChannelByIndex(i);
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickChannelBtn)
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 84;
                GlobalFunc.SendPlayerBehavious(req);
            }
            GuideData.Instance.Trigger(EGuideStep.HornChat_InputText);
        };
        // The guide is moved to the channel-button step before the check, so behaviour 83 is
        // reported only when that trigger leaves the guide at that step.
        m_ComboBox.OnClickCurTextAction = () =>
        {
            GuideData.Instance.Trigger(EGuideStep.HornChat_ClickChannelBtn);
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickChannelBtn)
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 83;
                GlobalFunc.SendPlayerBehavious(req);
            }
        };
    }

    private void OnEnable()
    {
        // All four horn-chat guide steps redraw through ShowGuide; the registrations are repeated
        // on every enable.
        GuideData.Instance.RegisterResponse(EGuideStep.HornChat_ClickCurChannelText, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.HornChat_ClickChannelBtn, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.HornChat_InputText, ShowGuide);
        GuideData.Instance.RegisterResponse(EGuideStep.HornChat_ClickSendBtn, ShowGuide);
        Messenger<bool>.Broadcast("U2U_GuideEnabled", false, MessengerMode.DONT_REQUIRE_LISTENER);
        // After the first enable, re-enabling keeps the last tag and only reloads its messages.
        if (m_IsFirstEnable)
        {
            m_ChatTagToggles[3].isOn = true;                    // 第一次激活图标默认定位到【现场】上
            OnClickTag(m_ChatTagToggles[3]);
            m_IsFirstEnable = false;
        }
        else
        {
            RefreshTag(m_CurrentTag);
        }
        // Safe to call on every enable, because the flag in RegisterEvents prevents double
        // subscription.
        RegisterEvents();
        // The shared voice recorder asks JudgeRecord, and so the current channel's voice level
        // limit, while this panel is enabled.
        CommonUI.Instance.CommonRecord.JudgeRecordAction = JudgeRecord;
    }

    private void OnDisable()
    {
        // Stops any list refresh still running before the panel goes inactive.
        ClearCoroutine();
        Messenger<bool>.Broadcast("U2U_GuideEnabled", true, MessengerMode.DONT_REQUIRE_LISTENER);
        UnRegisterEvents();
        // Hands the recorder check back to the mini chat, and also to the dance mini chat when the
        // player is in the dance scene.
        CommonUI.Instance.MiniChatControl.ResetJudgeRecord();
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
        {
            DanceMiniChatControl controlLogic = FindObjectOfType<DanceMiniChatControl>();
            if (controlLogic != null)
            {
                controlLogic.ResetJudgeRecord();
            }
        }
        // Releases the atlas so the next ShowUI loads it again.
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }
    #endregion
    /// <summary>
    /// Each handler is added once per enable/disable cycle; UnRegisterEvents must remove exactly
    /// the same event names and delegates.
    /// </summary>
    private void RegisterEvents()
    {
        if (!m_IsEventsRegistered)
        {
            m_IsEventsRegistered = true;
            EventManager.AddL2UEventListener<PlayerChatNtf>("L2U_Chat_PlayerChatNtf", HandleChatPlayerNtf);
            EventManager.AddL2UEventListener<SystemChatNtf>("L2U_Chat_SystemChatNtf", HandleChatSystemNtf);
            EventManager.AddU2UEventListener<string>("U2U_Chat_ClickEmotion", OnClickEmotion);
            EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNormalChat", OnClickNormalChat);
            EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNearestChat", OnClickNearestChat);
            EventManager.AddU2UEventListener<PlayerChatReq>("U2U_Chat_SendVoice", OnSendVoice);
            EventManager.AddL2UEventListener<int, List<ItemAddInfo>, List<int>>("L2U_PlayerActivityRouletteOpenExchangeUIRsp", OnHandleOpenExchangeViewRsp);
            EventManager.AddL2UEventListener<EChatChannel>("L2U_Chat_PlayerChatRsp", OnHandlePlayerChatRsp);
        }
    }

    private void UnRegisterEvents()
    {
        if (m_IsEventsRegistered)
        {
            m_IsEventsRegistered = false;
            EventManager.RemoveL2UEventListener<PlayerChatNtf>("L2U_Chat_PlayerChatNtf", HandleChatPlayerNtf);
            EventManager.RemoveL2UEventListener<SystemChatNtf>("L2U_Chat_SystemChatNtf", HandleChatSystemNtf);
            EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickEmotion", OnClickEmotion);
            EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNormalChat", OnClickNormalChat);
            EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNearestChat", OnClickNearestChat);
            EventManager.RemoveU2UEventListener<PlayerChatReq>("U2U_Chat_SendVoice", OnSendVoice);
            EventManager.RemoveL2UEventListener<int, List<ItemAddInfo>, List<int>>("L2U_PlayerActivityRouletteOpenExchangeUIRsp", OnHandleOpenExchangeViewRsp);
            EventManager.RemoveL2UEventListener<EChatChannel>("L2U_Chat_PlayerChatRsp", OnHandlePlayerChatRsp);
        }
    }

    /// <summary>
    /// Runs when the server answers a chat send, so that a missing item or dance group can be
    /// reported for that channel.
    /// </summary>
    private void OnHandlePlayerChatRsp(EChatChannel channel)
    {
        ItemNotEnoughTips(channel);
    }

    /// <summary>
    /// The reply to OnExchangeBtnClick; it opens the lazily created exchange view with the returned
    /// points and item lists.
    /// </summary>
    private void OnHandleOpenExchangeViewRsp(int rltPoints, List<ItemAddInfo> itemList, List<int> rltPointsList)
    {
        ExchangeView.ShowView(rltPoints, itemList, rltPointsList, true);
    }

    /// <summary>
    /// Polled each frame: applies the icon once the atlas is ready, flags ChatLogic while the input
    /// has focus, and moves the guide on once text has been typed.
    /// </summary>
    private void Update()
    {
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            SetIconSprite(m_AtlasLoader.GetSprite(m_EmotionIcon));
            m_IconSet = true;
        }
        if (m_SendText.isFocused)
        {
            ChatLogic.Instance.m_ClickText = true;
        }
        // The guide moves to the send-button step as soon as the input is non-empty; DrawGuide
        // sends it back if the length is out of range.
        if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_InputText && m_SendText.text != string.Empty)
        {
            GuideData.Instance.Trigger(EGuideStep.HornChat_ClickSendBtn);
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickSendBtn)
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 85;
                GlobalFunc.SendPlayerBehavious(req);
            }
        }
    }

    /// <summary>
    /// Returns the voice permission for m_CurrentChannel, so a change of channel takes effect
    /// without reassigning the recorder callback.
    /// </summary>
    private bool JudgeRecord()
    {
        return ChatLevelLimit.VoiceChatLevelLimitByChannel(m_CurrentChannel);
    }

    private void HandleChatSystemNtf(SystemChatNtf ntf)
    {
        // Ignores system messages whose channel the current tag does not include; a tag switch
        // reloads the full list through RefreshTag.
        if (ChatLogic.GetTagContainsChannel(m_CurrentTag, ntf.channel))
        {
            m_HalfChatLayout.HandleChatNtf(new ChatInfo(ntf));
        }
    }

    private void HandleChatPlayerNtf(PlayerChatNtf ntf)
    {
        // Same filter as for system messages, using the channel taken from the player's original
        // request.
        if (ChatLogic.GetTagContainsChannel(m_CurrentTag, ntf.req.channel))
        {
            m_HalfChatLayout.HandleChatNtf(new ChatInfo(ntf));
        }
    }

    private void OnSendVoice(PlayerChatReq req)
    {
        // Re-sends a recorded voice message on the panel's current channel, marked as voice, with
        // the text, URL and duration from the event.
        ChatLogic.Instance.SendPlayerChatReq(m_CurrentChannel, true, 0, req.message, req.voiceUrl, req.voiceSeconds);
    }

    private void OnClickNearestChat(string str)
    {
        // Recent-chat, emotion and normal-chat picks are all appended to the end of the input
        // text; none of them replace it.
        m_SendText.text += str;
    }

    private void OnClickEmotion(string str)
    {
        m_SendText.text += str;
    }

    private void OnClickNormalChat(string str)
    {
        m_SendText.text += str;
    }

    #region operator

    /// <summary>
    /// Asks the server for the roulette exchange data, using the roulette activity id, and waits
    /// for the matching response id; the reply is handled by OnHandleOpenExchangeViewRsp.
    /// </summary>
    public void OnExchangeBtnClick()
    {
        // 请求兑换界面信息
        PlayerActivityRouletteOpenExchangeUIReq req = new PlayerActivityRouletteOpenExchangeUIReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.Roulette);
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_Roulette_OpenExchangeUI_Rsp);
    }

    public void OnShowPopupPanel()
    {
        // Folds the channel drop-down before opening the emotion popup under this panel.
        OnClickHalfChatBg(null);
        CommonUI.Instance.EmotionPopupControl.ShowUI(transform, null, true);
    }

    /// <summary>
    /// Reports behaviour 88 only once per role, since the PlayerPrefs key made from the role id and
    /// "CloseChatWin" is set after the first report.
    /// </summary>
    public void OnHideHalfChat(EventObject data)
    {
        //关闭聊天界面
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "CloseChatWin"))
        {
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = 88;
            GlobalFunc.SendPlayerBehavious(req);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "CloseChatWin", 88);
        }
        HideUI();
        // The mini chat comes back after closing, except in the dance scene and the drama, manual
        // and guild boss stages.
        if (GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DANCESCENE &&
            GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DRAMASTAGE &&
            GlobalDefine.s_CurPlayerLocation != EPlayerLocation.MANUALSTAGE &&
            GlobalDefine.s_CurPlayerLocation != EPlayerLocation.GUILDBOSSSTAGE)
        {
            CommonUI.Instance.MiniChatControl.ShowUI(null, null, true);
        }
    }

    public void OnClickHalfChatBg(EventObject data)
    {
        m_ComboBox.IsUnfloded = false;
    }

    public void OnHideHalfChat()
    {
        HideUI();
    }

    /// <summary>
    /// Upper-case hex with two characters per byte, high nibble first; for example {0x1F, 0xA0}
    /// gives "1FA0". An empty array gives an empty string.
    /// </summary>
    public static string bytes2Hex(byte[] src)
    {
        char[] res = new char[src.Length * 2];
        char[] hexDigits = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
        for (int i = 0, j = 0; i < src.Length; i++)
        {
            res[j++] = hexDigits[(src[i] >> 4) & 0x0f];
            res[j++] = hexDigits[src[i] & 0x0f];
        }
        return new string(res);
    }

    /// <summary>
    /// Send order: report behaviour, strip characters, fold the drop-down, update the guide, check
    /// the channel level, then handle an empty message, the debug command, or length-check and
    /// send.
    /// </summary>
    public void OnSend()
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
        {
            //发送
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = 86;
            // Elapsed seconds since ChatLogic's start time divided by 100 and rounded; for
            // example, 250 s gives 2.5, which Math.Round rounds to even, so 2.
            req.param1 = (int)Math.Round((Time.realtimeSinceStartup - ChatLogic.Instance.m_StartTime) / 100f);
            GlobalFunc.SendPlayerBehavious(req);
            PlayerBehaviourReportReq req1 = new PlayerBehaviourReportReq();
            req1.behaviourId = 87;
            GlobalFunc.SendPlayerBehavious(req1);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "message", 86);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClickSend", 87);
        }
        // Matches a UTF-16 high surrogate followed by a low surrogate, so only characters outside
        // the Basic Multilingual Plane are removed; other symbols stay.
        string pattern = "[\\uD800-\\uDBFF][\\uDC00-\\uDFFF]";
        string msg = m_SendText.text;
        // 将emoji表情过滤掉
        msg = System.Text.RegularExpressions.Regex.Replace(msg, pattern, string.Empty, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        OnClickHalfChatBg(null);
        // The guide is updated before the level check, so a message that is then blocked by the
        // level limit still moves the guide.
        if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickSendBtn)
        {
            // Uses the same rules as DrawGuide: a GM command, an empty message or more than 30
            // display units sends the guide back to text input.
            if (ChatLinkData.JudgeGMCommand(msg) || msg == string.Empty || ChatLinkData.GetShowLength(msg) > 30)
            {
                GuideData.Instance.Trigger(EGuideStep.HornChat_InputText);
            }
            else
            {
                HideGuide();
            }
        }
        // GM commands skip the channel level check; other messages stop here when the level limit
        // fails.
        if (!ChatLinkData.JudgeGMCommand(msg) && !ChatLevelLimit.ChatLevelLimitByChannel(m_CurrentChannel))
            return;
        if (msg == string.Empty || msg == null)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("HalfChat_Input"));
            m_SendText.text = string.Empty;
        }
        else if (msg == "//log")
        {
            GameMain.maingame.DebugPanel.enabled = !GameMain.maingame.DebugPanel.enabled;
            m_SendText.text = string.Empty;

        }
        else
        {
            int length = ChatLinkData.GetShowLength(msg);
            // Loudspeaker channels allow 30 display units and the others 60; for example, 45 units
            // pass on City but are rejected on BigLoudSpeaker with "45/30".
            if (m_CurrentChannel == EChatChannel.BigLoudSpeaker
                || m_CurrentChannel == EChatChannel.SmallLoudSpeaker
                || m_CurrentChannel == EChatChannel.ColorfulLoudSpeaker)
            {
                if (length > 30)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("HalfChat_LoudSpeakerContentLong", length + "/30"), true);
                    return;
                }
            }
            else if (length > 60)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("HalfChat_NotSendLong"), true);
                return;
            }
            // Sent as text (not voice) on the current channel; the text is also added to the
            // recent-chat list before the input is cleared.
            ChatLogic.Instance.SendPlayerChatReq(m_CurrentChannel, false, 0, msg);
            ChatLogic.Instance.AddNearestChat(msg);
            m_SendText.text = string.Empty;
        }
    }

    /// <summary>
    /// Called by the toggles and by OnEnable/ShowUI after they set isOn; unchecked toggles and
    /// re-selecting the current tag are ignored.
    /// </summary>
    public void OnClickTag(Toggle toggle)
    {
        if (toggle.isOn)
        {
            OnClickHalfChatBg(null);
            // The toggle's position in the list becomes the tag value.
            int tagIndex = m_ChatTagToggles.IndexOf(toggle);
            if ((int)m_CurrentTag != tagIndex && !m_IsChanging)
            {
                m_IsChanging = true;
                m_CurrentTag = (EChatTag)tagIndex;
                RefreshTag(m_CurrentTag);
                // The Multiple and loudSpeaker tags offer only the three loudspeaker channels. Other
                // tags list Current, DanceGroup and City first, so indexes 1 and 2 below point at
                // DanceGroup and City. The insertion order of this dictionary is what
                // GetChatChannelByIndex relies on.
                if (m_CurrentTag == EChatTag.Multiple || m_CurrentTag == EChatTag.loudSpeaker)
                {
                    m_ComboBoxData = new Dictionary<EChatChannel, string>();
                    m_ComboBoxData.Add(EChatChannel.BigLoudSpeaker, ChatLogic.GetChannelName(EChatChannel.BigLoudSpeaker));
                    m_ComboBoxData.Add(EChatChannel.SmallLoudSpeaker, ChatLogic.GetChannelName(EChatChannel.SmallLoudSpeaker));
                    m_ComboBoxData.Add(EChatChannel.ColorfulLoudSpeaker, ChatLogic.GetChannelName(EChatChannel.ColorfulLoudSpeaker));
                }
                else
                {
                    m_ComboBoxData = new Dictionary<EChatChannel, string>();
                    m_ComboBoxData.Add(EChatChannel.Current, ChatLogic.GetChannelName(EChatChannel.Current));
                    m_ComboBoxData.Add(EChatChannel.DanceGroup, ChatLogic.GetChannelName(EChatChannel.DanceGroup));
                    m_ComboBoxData.Add(EChatChannel.City, ChatLogic.GetChannelName(EChatChannel.City));
                    m_ComboBoxData.Add(EChatChannel.BigLoudSpeaker, ChatLogic.GetChannelName(EChatChannel.BigLoudSpeaker));
                    m_ComboBoxData.Add(EChatChannel.SmallLoudSpeaker, ChatLogic.GetChannelName(EChatChannel.SmallLoudSpeaker));
                    m_ComboBoxData.Add(EChatChannel.ColorfulLoudSpeaker, ChatLogic.GetChannelName(EChatChannel.ColorfulLoudSpeaker));
                }
                // The drop-down shows the names in the same order as the dictionary keys, which
                // keeps index-to-channel lookups consistent.
                m_ComboBox.Data = new List<string>(m_ComboBoxData.Values);
                // DanceGroup and City tags preselect their own channel (index 1 and 2 of the
                // six-entry list); other tags keep whatever CurIdx the combo box has after Data is
                // assigned.
                if (m_CurrentTag == EChatTag.DanceGroup)
                {
                    m_ComboBox.CurIdx = 1;
                }
                else if (m_CurrentTag == EChatTag.City)
                {
                    m_ComboBox.CurIdx = 2;
                }
                // Falls back to Current when the index is beyond the list, for example index 4 on
                // a three-entry loudspeaker list.
                m_CurrentChannel = GetChatChannelByIndex(m_ComboBox.CurIdx);
                m_IsChanging = false;
            }
        }
    }
    #endregion

    #region private
    /// <summary>
    /// Restarts the asynchronous refill of the list from the tag's stored chat data, stopping any
    /// earlier refill first.
    /// </summary>
    private void RefreshTag(EChatTag tag)
    {
        ClearCoroutine();
        m_Coroutine = StartCoroutine(m_HalfChatLayout.RefreshChatNtf_Async(ChatLogic.Instance.GetChatTagData(tag)));
    }

    private void ClearCoroutine()
    {
        if (m_Coroutine != null)
        {
            StopCoroutine(m_Coroutine);
            m_Coroutine = null;
        }
    }

    /// <summary>
    /// Copies the keys on each call; any index at or past the count maps to EChatChannel.Current.
    /// </summary>
    private EChatChannel GetChatChannelByIndex(int index)
    {
        List<EChatChannel> channels = new List<EChatChannel>(m_ComboBoxData.Keys);
        return index < channels.Count ? channels[index] : EChatChannel.Current;
    }

    /// <summary>
    /// Stretches the panel to fill the new parent: anchors 0 to 1, zero offsets, centred pivot,
    /// unit scale and z set to 0.
    /// </summary>
    public void AttachTo(Transform parentTran, bool top = false)
    {
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.SetParent(parentTran);
        if (top)
        {
            rect.SetAsLastSibling();
        }
        rect.localScale = Vector3.one;
        rect.pivot = Vector3.one * 0.5f;
        Vector3 pos = rect.anchoredPosition3D;
        pos.z = 0;
        rect.anchoredPosition3D = pos;
        rect.anchorMax = Vector2.one;
        rect.anchorMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;
        // Runs on the main game object rather than this panel, and waits one frame before reading
        // the parent canvases.
        GameMain.maingame.StartCoroutine(SetSortingOrder());
    }

    /// <summary>
    /// Order matters: the atlas is prepared and the panel activated first, so the default tag
    /// chosen in OnEnable can be overridden by the quest or the uiData below.
    /// </summary>
    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
        {
            AttachTo(parentTran, top);
        }
        else if (top)
        {
            transform.SetAsLastSibling();
        }
        // Keeps an existing loader only when it already holds the "biaoqing" atlas; any other
        // loader is released and replaced.
        if (m_AtlasLoader != null && m_AtlasLoader.AtlasName != "biaoqing")
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        if (m_AtlasLoader == null)
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas("biaoqing");
        }
        m_IconSet = false;
        gameObject.SetActive(true);
        //打开聊天，并指定频道
        QuestInfoBody questInfo = QuestLogic.Instance.GetQuestInfoBodyByTemplateId(152);
        // While quest template 152 exists and is not committed, the third toggle is forced and
        // uiData is ignored.
        if (questInfo != null && questInfo.Status != (int)EQuestStatus.COMMIT)
        {
            m_ChatTagToggles[2].isOn = true;
            OnClickTag(m_ChatTagToggles[2]);
        }
        else if (uiData != null && uiData is int)
        {
            int idx = (int)uiData;
            if (idx >= 0 && idx < m_ChatTagToggles.Count)
            {
                m_ChatTagToggles[(int)uiData].isOn = true;
                OnClickTag(m_ChatTagToggles[(int)uiData]);
            }
        }
        // Moves the horn-chat guide to its first step each time the panel is shown.
        GuideData.Instance.Trigger(EGuideStep.HornChat_ClickCurChannelText);
    }

    /// <summary>
    /// Folds the drop-down and releases the guide if this panel owns it; deactivating also runs
    /// OnDisable.
    /// </summary>
    public void HideUI()
    {
        m_ComboBox.IsUnfloded = false;
        gameObject.SetActive(false);
        HideGuide();
    }
    /// <summary>
    /// Turns off sorting override, moves the panel back under the CommonUI root if needed, and
    /// hides it.
    /// </summary>
    public void Free()
    {
        ClearSortingOrder();
        Transform parent = CommonUI.Instance.GetTransform();
        if (transform.parent != parent)
        {
            transform.SetParent(parent);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignores a null sprite and skips reassignment when a sprite with the same name is already
    /// shown.
    /// </summary>
    private void SetIconSprite(Sprite sprite)
    {
        if (null != sprite)
        {
            if (null == m_ImgIcon.sprite || (m_ImgIcon.sprite).name != sprite.name)
            {
                m_ImgIcon.sprite = sprite;
            }
        }
    }

    private void ClearSortingOrder()
    {
        Canvas cav = gameObject.GetComponent<Canvas>();
        if (cav != null)
        {
            cav.overrideSorting = false;
            cav.sortingOrder = 0;
        }
    }

    /// <summary>
    /// GetComponentsInParent also returns this panel's own canvas, which is skipped; because the
    /// loop overwrites each time, the order kept is that of the last other canvas in the array.
    /// </summary>
    private IEnumerator SetSortingOrder()
    {
        yield return null;
        Canvas cav = gameObject.GetComponent<Canvas>();
        if (cav != null && transform.parent != null)
        {
            Canvas[] parentCav = gameObject.GetComponentsInParent<Canvas>();
            for (int i = 0; i < parentCav.Length; i++)
            {
                if (parentCav[i] != cav)
                {
                    cav.sortingOrder = parentCav[i].sortingOrder;
                }
            }
        }
    }

    /// <summary>
    /// Starts the drawing coroutine only while the panel is active and enabled, since Unity cannot
    /// start coroutines on an inactive object.
    /// </summary>
    private void ShowGuide()
    {
        if (isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    private void HideGuide()
    {
        // Frees the shared guide only when it is visible and parented to this panel, so guides
        // shown by other windows are left alone.
        if (CommonUI.Instance.CommonGuide.gameObject.activeSelf && CommonUI.Instance.CommonGuide.transform.parent == transform)
        {
            m_IsGuiding = true;

            CommonUI.Instance.CommonGuide.Free();
        }
    }

    /// <summary>
    /// Waits one frame so that positions are current, then highlights the widget for the current
    /// guide step: the input field, the current channel text, the fourth channel button, or the
    /// send button.
    /// </summary>
    private IEnumerator DrawGuide()
    {
        yield return null;
        RectTransform rectTransform;
        if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_InputText)
        {
            rectTransform = m_SendText.gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(rectTransform.position, rectTransform.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickCurChannelText)
        {
            rectTransform = m_ComboBox.m_CurText.gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(rectTransform.position, rectTransform.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickChannelBtn)
        {
            rectTransform = m_ComboBox.m_SelectBtns[3].gameObject.GetComponent<RectTransform>();
            CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(rectTransform.position, rectTransform.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_ClickSendBtn)
        {
            // Text longer than 30 units or empty sends the guide back to the input step and
            // redraws the highlight in a new coroutine.
            if (ChatLinkData.GetShowLength(m_SendText.text) > 30 || ChatLinkData.GetShowLength(m_SendText.text) <= 0)
            {
                GuideData.Instance.CurrentStep = EGuideStep.HornChat_InputText;
                StartCoroutine(DrawGuide());
            }
            else
            {
                CommonUI.Instance.CommonGuide.ShowUI(transform, new GuidePosData[] { new GuidePosData(m_SendBtn.position, m_SendBtn.rect) }, true);
            }
        }
    }

    /// <summary>
    /// Needs a parent transform; for example, a parent canvas at order 5 puts this panel at 6 with
    /// override on, and a parent at 0 or without a canvas leaves override off.
    /// </summary>
    private void SetCanvas()
    {
        //让半聊天的层级在父界面的上面
        Canvas cav = gameObject.GetComponent<Canvas>();
        Canvas parent = transform.parent.GetComponent<Canvas>();
        cav.overrideSorting = false;
        if (null != parent && parent.sortingOrder > 0)
        {
            cav.overrideSorting = true;
            cav.sortingOrder = parent.sortingOrder + 1;
        }
    }

    /// <summary>
    /// 道具不足提示
    /// </summary>
    private void ItemNotEnoughTips(EChatChannel channel)
    {
        // Called for every chat reply; channels without a case here produce no prompt.
        switch (channel)
        {
            case EChatChannel.DanceGroup:
                {
                    if (!GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
                    {
                        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Chat_NoDanceGroup"));
                    }
                }
                break;
            case EChatChannel.BigLoudSpeaker:
                {
                    //喇叭不足
                    if (ItemBagLogic.Instance.GetItemCount(ServerSetting.ChatSetting.bigLoudSpeakerItemId) < ServerSetting.ChatSetting.bigLoudSpeakerItemCount)
                    {
                        OnClickBuy(ServerSetting.ChatSetting.bigLoudSpeakerItemId);
                    }
                }
                break;
            case EChatChannel.SmallLoudSpeaker:
                {
                    if (ItemBagLogic.Instance.GetItemCount(ServerSetting.ChatSetting.smallLoudSpeakerItemId) < ServerSetting.ChatSetting.smallLoudSpeakerItemCount)
                    {
                        OnClickBuy(ServerSetting.ChatSetting.smallLoudSpeakerItemId);
                    }
                }
                break;
            case EChatChannel.XinDongSpeaker:
                {
                    if (ItemBagLogic.Instance.GetItemCount(ServerSetting.ChatSetting.xinDongLoudSpeakerItemId) < ServerSetting.ChatSetting.xinDongLoudSpeakerItemCount)
                    {

                        // Without enough XinDong speakers, the buy offer appears only while a
                        // wedding room or wedding start window is shown; otherwise an OK tip
                        // appears.
                        if (UIManager.uimanager.IsUIShowing(EWndID.UI_WeddingRoom) || UIManager.uimanager.IsUIShowing(EWndID.UI_WeddingStart))
                        {
                            OnClickBuy(ServerSetting.ChatSetting.xinDongLoudSpeakerItemId);
                        }
                        else
                        {
                            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Chat_NotInWeddingScene")), null);
                        }
                    }
                }
                break;
            case EChatChannel.ColorfulLoudSpeaker:
                {
                    // Colourful speakers are obtained by exchange, not purchase, so "yes" reuses
                    // the roulette exchange request.
                    if (ItemBagLogic.Instance.GetItemCount(ServerSetting.ChatSetting.ColorfulLoudSpeakerItemId) < ServerSetting.ChatSetting.ColorfulSpeakerItemCount)
                    {
                        ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.ChatSetting.ColorfulLoudSpeakerItemId);
                        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedExchangeItem", item.Name)), SystemTips.GetTipsContent("Item_ExchangeNowTip"), () =>
                        {
                            OnExchangeBtnClick();
                        });
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Looks up the item's static data for its name and offers a quick buy of that id when the
    /// player confirms.
    /// </summary>
    private void OnClickBuy(int id)
    {
        ItemStaticData item = GlobalFunc.GetStaticDataById<ItemStaticData>(id);
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", item.Name)), SystemTips.GetTipsContent("Item_BuyNowTip"), () =>
        {
            ShoppingCartLogic.Instance.OnQuickBuyItem(id);
        });
    }
    #endregion
}
