/*
 * Runs the dance group half-screen chat panel: Refresh fills the layout with stored dance group
 * messages, loads the emotion atlas and shows the panel, while OnEnable and OnDisable register and
 * remove the chat, popup and voice listeners together. Incoming player and system notifications
 * are kept only when the DanceGroup tag covers their channel and are forwarded to
 * m_HalfChatLayout. Text picked in the emotion popup is appended to the input, and OnSend filters
 * it and sends it on the dance group channel, also storing it as a nearest chat line. Update
 * assigns the icon sprite once the atlas has loaded.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Protocols;
using System.Text.RegularExpressions;

public class GuildChatControl : MonoBehaviour
{
	[SerializeField]
	private InputField m_SendText;
	[SerializeField]
	private Image m_ImgIcon;
	[SerializeField]
	private HalfChatLayout m_HalfChatLayout;

	private Protocols.EChatChannel m_CurrentChannel = Protocols.EChatChannel.DanceGroup;

	private AtlasLoader m_AtlasLoader;
	private string m_EmotionIcon = "em101@2x";

	private bool m_IconSet = false;

    private bool m_IsEventsRegistered;


    #region MonoCallbacks

	void Awake()
	{
        m_IsEventsRegistered = false;
	    // Caps the layout at 20 items and marks it as non-private.
	    m_HalfChatLayout.ItemMaxCount = 20;
	    m_HalfChatLayout.IsPrivateChat = false;
	}

	void OnEnable()
	{
		// While the panel is open, the brief info UI and guide are switched off and the record
		// button's check points at this channel's voice level limit; OnDisable reverses both.
		Messenger<bool>.Broadcast("U2U_Role_BriefInfoUI", false, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<bool>.Broadcast("U2U_GuideEnabled", false, MessengerMode.DONT_REQUIRE_LISTENER);

	    RegisterEvents();

        CommonUI.Instance.CommonRecord.JudgeRecordAction = this.JudgeRecord;
    }

	void OnDisable()
	{
		Messenger<bool>.Broadcast("U2U_Role_BriefInfoUI", true, MessengerMode.DONT_REQUIRE_LISTENER);
		Messenger<bool>.Broadcast("U2U_GuideEnabled", true, MessengerMode.DONT_REQUIRE_LISTENER);

        UnRegisterEvents();

		// Hands the record check back to the mini chat; in the dance scene the dance mini chat, if
		// one exists, is reset too.
		CommonUI.Instance.MiniChatControl.ResetJudgeRecord();
		if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
        {
			DanceMiniChatControl miniChat = FindObjectOfType<DanceMiniChatControl>();
			if(miniChat!=null)
				miniChat.ResetJudgeRecord();
	    }

		// Releasing the atlas here means the next Refresh loads it again.
		if (m_AtlasLoader != null)
		{
			m_AtlasLoader.ReleaseAtlas();
			m_AtlasLoader = null;
		}
	}

	void RegisterEvents()
	{
		if(!this.m_IsEventsRegistered)
		{
			m_IsEventsRegistered = true;

			EventManager.AddL2UEventListener<PlayerChatNtf>("L2U_Chat_PlayerChatNtf", HandleChatPlayerNtf);
			EventManager.AddL2UEventListener<SystemChatNtf>("L2U_Chat_SystemChatNtf", HandleChatSystemNtf);
			
			EventManager.AddU2UEventListener<string>("U2U_Chat_ClickEmotion", this.OnClickEmotion);
			EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNormalChat", this.OnClickNormalChat);
			EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNearestChat", this.OnClickNearestChat);
			
			EventManager.AddU2UEventListener<PlayerChatReq>("U2U_Chat_SendVoice", this.OnSendVoice);

			EventManager.AddU2UEventListener<Protocols.RedEnvelopeInfo>("U2U_Chat_HandleRedEnvelope", this.OnHandleRedEnvelope);
		}
	}

	void UnRegisterEvents()
	{
		if (m_IsEventsRegistered)
		{
			m_IsEventsRegistered = false;
			
			EventManager.RemoveL2UEventListener<PlayerChatNtf>("L2U_Chat_PlayerChatNtf", HandleChatPlayerNtf);
			EventManager.RemoveL2UEventListener<SystemChatNtf>("L2U_Chat_SystemChatNtf", HandleChatSystemNtf);
			
			EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickEmotion", this.OnClickEmotion);
			EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNormalChat", this.OnClickNormalChat);
			EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNearestChat", this.OnClickNearestChat);
			
			EventManager.RemoveU2UEventListener<PlayerChatReq>("U2U_Chat_SendVoice", this.OnSendVoice);

			EventManager.RemoveU2UEventListener<Protocols.RedEnvelopeInfo>("U2U_Chat_HandleRedEnvelope", this.OnHandleRedEnvelope);
		}
	}

	void Update()
	{
		// Runs once per load: Refresh clears m_IconSet, so the sprite is assigned on the first
		// frame the atlas reports ready.
		if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
		{
			SetIconSprite(m_AtlasLoader.GetSprite(m_EmotionIcon));
			m_IconSet = true;
		}

		// Checked every frame: as soon as the input holds text during the input step, the guide is
		// moved to the send-button step.
		if (GuideData.Instance.CurrentStep == EGuideStep.HornChat_InputText && m_SendText.text != string.Empty)
		{
			GuideData.Instance.Trigger(EGuideStep.HornChat_ClickSendBtn);
		}
	}

    #endregion

	private bool JudgeRecord()
	{
        return ChatLevelLimit.VoiceChatLevelLimitByChannel(m_CurrentChannel, 0);
	}

	// 处理聊天系统通知
	void HandleChatSystemNtf(SystemChatNtf ntf)
	{
		if (ChatLogic.GetTagContainsChannel(EChatTag.DanceGroup, ntf.channel))
		{
			m_HalfChatLayout.HandleChatNtf(new ChatInfo(ntf));
		}
	}

	// 处理聊天人物通知
	void HandleChatPlayerNtf(PlayerChatNtf ntf)
	{
		if (ChatLogic.GetTagContainsChannel(EChatTag.DanceGroup, ntf.req.channel))
		{
			m_HalfChatLayout.HandleChatNtf(new ChatInfo(ntf, false));
		}
	}

    private void OnHandleRedEnvelope(Protocols.RedEnvelopeInfo info)
    {
        m_HalfChatLayout.HandleChatNtf(new ChatInfo(info));
    }

	/// <summary>
	/// 发送语音
	/// </summary>
	/// <param name="req"></param>
	void OnSendVoice(PlayerChatReq req)
	{
		// Keeps the message, URL and duration from the request but sends it on this panel's
		// channel with the voice flag set.
		ChatLogic.Instance.SendPlayerChatReq(m_CurrentChannel, true, 0, req.message, req.voiceUrl, req.voiceSeconds);
	}

	/// <summary>
	/// All three popup handlers append at the end of the input text rather than at the caret.
	/// </summary>
	void OnClickNearestChat(string str)
	{
		this.m_SendText.text += str;
	}

	void OnClickEmotion(string str)
	{
		this.m_SendText.text += str;
	}

	void OnClickNormalChat(string str)
	{
		this.m_SendText.text += str;
	}

    public void OnShowPopupPanel()
    {
        // A null parent keeps the shared popup where it is attached and only brings it to front.
        CommonUI.Instance.EmotionPopupControl.ShowUI(null, null, true);
    }

	public void OnHideHalfChat(UnityEngine.EventSystems.BaseEventData data)
	{
        this.HideUI();

        // Outside the dance scene the mini chat is brought back on top; the parameterless overload
        // only hides.
        if (GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DANCESCENE)
        {
            CommonUI.Instance.MiniChatControl.ShowUI(null, null, true);
        }
	}

    public void OnHideHalfChat()
    {
        this.HideUI();
    }

	#region low experience functions
	/// <summary>
	/// Turns each byte into two uppercase hex digits, high nibble first; {0x0A, 0xFF} gives "0AFF",
	/// and an empty array gives an empty string.
	/// </summary>
	public static string bytes2Hex(Byte[] src)  
	{  
		char[] res = new char[src.Length*2];  
		char[] Tab = {'0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F'}; 
		for(int i = 0,j=0; i < src.Length; i++) {  
			res[j++] = Tab[(src[i]>>4) & 0x0f];  
			res[j++] = Tab[src[i] & 0x0f];  
		}
		return new string(res);  
	} 
	#endregion

	public void OnSend()
	{
		// Matches a UTF-16 surrogate pair, that is any character outside the Basic Multilingual
		// Plane, which covers most emoji; these are stripped before any check.
		string pattern = @"[\uD800-\uDBFF][\uDC00-\uDFFF]";
		//正则表达式除去emoji表情
		string res = m_SendText.text;
		res = Regex.Replace(res, pattern, string.Empty, RegexOptions.IgnoreCase);

        // GM commands skip the channel level check; other text returns here when the check fails,
        // and the input is left as typed.
        if (!ChatLinkData.JudgeGMCommand(res) && !ChatLevelLimit.ChatLevelLimitByChannel(m_CurrentChannel, 0))
        {
            return;
        }

		// Text made only of stripped characters is empty by now, so an emoji-only message shows
		// the tip instead of being sent.
		if (res == "" || res == null)
		{
			//弹系统tip
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("HalfChat_Input"), false);
			m_SendText.text = "";
		} else
		{
			// This command toggles the debug panel and is neither sent nor stored as a nearest
			// chat line.
			if (res == "//log")
			{
				GameMain.maingame.DebugPanel.enabled = !GameMain.maingame.DebugPanel.enabled;
				m_SendText.text = "";
				return;
			}

			ChatLogic.Instance.SendPlayerChatReq(m_CurrentChannel, false, 0, res, "", 0);
			// Stored lines feed the popup's nearest-chat tab, which lists up to 8 of them.
			ChatLogic.Instance.AddNearestChat(res);
			m_SendText.text = "";
		}
	}

	public void Refresh()
	{
		m_HalfChatLayout.RefreshChatNtf(ChatLogic.Instance.GetChatTagData(EChatTag.DanceGroup));

		// The loaded atlas is reused only when it has the expected name; otherwise it is released
		// and replaced. Resetting m_IconSet lets Update set the icon again even when the atlas is
		// already ready.
		if (m_AtlasLoader != null)
		{
			if (m_AtlasLoader.AtlasName != "biaoqing")
			{
				// 不同的atlas，释放，然后再下面重新加载
				m_AtlasLoader.ReleaseAtlas();
				m_AtlasLoader = null;
			}
		}
		if (m_AtlasLoader == null)
		{
			m_AtlasLoader = AtlasLoader.LoadAtlas("biaoqing");
		}

		m_IconSet = false;

		this.gameObject.SetActive(true);
	}

		
	public void HideUI()
	{
        this.gameObject.SetActive(false);
	}

	private void SetIconSprite(Sprite sprite)
	{
		if (sprite != null)
		{
			// Compares by name so an equal sprite is not reassigned on every refresh.
			if (m_ImgIcon.sprite == null || m_ImgIcon.sprite.name != sprite.name)
			{
				m_ImgIcon.sprite = sprite;
			}
		}
	}
}
