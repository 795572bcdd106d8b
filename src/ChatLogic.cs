/*
 * Receives chat traffic from the server and keeps it sorted for the chat UI. Incoming player,
 * system and red-envelope messages become ChatInfo entries that AddChatNtf files into per-tag
 * lists, and the UI reads those lists through GetChatTagData. Sender details are cached in
 * m_PlayerInfos so the UI can look them up by id. Outgoing chat goes through SendPlayerChatReq,
 * which stops any playing voice and remaps the Current channel while a guild battle or guild boss
 * window is open. Handlers are attached only by RegistLogicMsg, so it must run before any chat
 * traffic is processed.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using Network;
using UnityEngine;

public class ChatLogic : LogicModule
{
	/// <summary>
	/// Created lazily by Instance and set back to null by ClearLogicData, so the next access after
	/// a clear builds a fresh instance with empty lists and caches.
	/// </summary>
	private static ChatLogic s_ChatLogic;

	//存储附近聊天记录信息
	private List<string> m_NearestChatList = new List<string>();

	//媒体相关
	public bool IsRecording { get; set; }
	public string CurPlayingVoiceUrl = null;
	/// <summary>
	/// Voice URLs marked as heard through AddReadedVoice; entries are never removed, so only a
	/// fresh instance starts with an empty set.
	/// </summary>
	private HashSet<string> m_VoiceUrls = new HashSet<string>();

	public bool m_ClickText = false;
	public float m_StartTime = 0;

	/// <summary>
	/// One list per EChatTag that AddChatNtf fills; a single message can sit in several of these
	/// lists at once, and CheckChatNtfLen keeps each one at 50 entries or fewer.
	/// </summary>
	private List<ChatInfo> m_MultipleTagChatNtfs = new List<ChatInfo>();
	private List<ChatInfo> m_CurrentTagChatNtfs = new List<ChatInfo>();
	private List<ChatInfo> m_DanceGroupTagChatNtfs = new List<ChatInfo>();
	private List<ChatInfo> m_CityTagChatNtfs = new List<ChatInfo>();
	private List<ChatInfo> m_LoudSpeakerTagChatNtfs = new List<ChatInfo>();
	private List<ChatInfo> m_SystemTagChatNtfs = new List<ChatInfo>();
	private List<ChatInfo> m_MiniLoudSpeakerTagChatNtfs = new List<ChatInfo>();
	private List<ChatInfo> m_MiniMultipleTagChatNtfs = new List<ChatInfo>();

	//当前聊天场景的玩家信息
	private Dictionary<ulong, PlayerBaseInfo> m_PlayerInfos = new Dictionary<ulong,PlayerBaseInfo>();

	#region 获取相关
	//Some get
	public List<string> NearestChatList { get { return m_NearestChatList; } }
	
	public static ChatLogic Instance
	{
		get
		{
			if (null == s_ChatLogic)
				s_ChatLogic = new ChatLogic();
			return s_ChatLogic;
		}
	}

	/// <summary>
	/// 根据Id获取相关的玩家数据，如果没有数据，则返回null
	/// </summary>
	/// <param name="id"></param>
	/// <returns></returns>
	public PlayerBaseInfo GetPlayerInfoById(ulong id)
	{
		if (m_PlayerInfos.ContainsKey(id))
			return m_PlayerInfos[id];
		return null;
	}

	#endregion

	#region 打开UI相关
	//Init
	public override void RegistLogicMsg()
	{
		// Binds the three chat protocol ids to their handlers.
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_CHAT_PLAYER_Ntf, OnHandlePlayerNtf);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_CHAT_PLAYER_RSP, OnHandlePlayerRSP);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_CHAT_SYSTEM_Ntf, OnHandleSystemNtf);
	}

	//Handle
	private void OnHandlePlayerNtf(Protocol protocol)
	{
		if (GamePlayer.MainPlayer == null)
			return;

		// Guild boss and guild war chat is shown under Current on the client, so the channel is
		// rewritten before the message is cached and filed.
		PlayerChatNtf ntf = (protocol.GetBody() as PlayerChatNtf);
		//帮派战和帮派BOSS 把其它同屏的玩家聊天转换到Current
		if (ntf.req.channel == EChatChannel.GuildBoss || ntf.req.channel == EChatChannel.GuildWar)
			ntf.req.channel = EChatChannel.Current;

		// Keeps the newest sender details; a repeat sender replaces the old entry instead of
		// adding a second one.
		if (m_PlayerInfos.ContainsKey(ntf.info.id))
			m_PlayerInfos[ntf.info.id] = ntf.info;
		else
			m_PlayerInfos.Add(ntf.info.id, ntf.info);

		// Private messages go to FriendLogic and never enter the tag lists; other channels are
		// dropped if the sender is on the blacklist, except for small and big loudspeaker
		// messages, which are always shown.
		if (ntf.req.channel != EChatChannel.Private)
		{
            //如果在黑名单中则不显示
			//如果为大小喇叭，则总是显示
			if ((ntf.req.channel == EChatChannel.SmallLoudSpeaker) || 
                (ntf.req.channel == EChatChannel.BigLoudSpeaker) || 
                !FriendLogic.Instance.WrapBlacks.ContainsKey(ntf.info.id))
			{
				AddChatNtf(new ChatInfo(ntf));
				Messenger<PlayerChatNtf>.Broadcast("L2U_Chat_PlayerChatNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
			}
		}
		else
		{
			FriendLogic.Instance.OnHandleChatPlayerNtf(ntf);
		}
	}

	void OnHandlePlayerRSP(Protocol protocol)
	{
		PlayerChatRsp rsp = (protocol.GetBody() as PlayerChatRsp);
        if (rsp.errCode == Protocols.Error.ErrorID.Success)
		{
            return;
		}
		else if (rsp.errCode == Protocols.Error.ErrorID.Filter_CheckFailed)
		{
			if (GamePlayer.MainPlayer == null)
				return;
			// On Filter_CheckFailed the rejected message is rebuilt as a notification from the
			// main player and sent down the same path as OnHandlePlayerNtf, so the sender still
			// sees their own line.
			PlayerChatNtf ntf = new PlayerChatNtf
			{
				info = new PlayerBaseInfo
				{
					id = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId,
					headIcon = GamePlayer.MainPlayer.PlayerAttr.AttrData.Avatar,
					name = GamePlayer.MainPlayer.PlayerAttr.AttrData.Name,
					sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex,
					isVIP = GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip,
					vipLevel = GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel
				},
				req = new PlayerChatReq
				{
					channel = rsp.channel,
					message = rsp.message,
					targetID = rsp.targetID
				}
			};
			//帮派战和帮派BOSS 把其它同屏的玩家聊天转换到Current
			if (ntf.req.channel == EChatChannel.GuildBoss || ntf.req.channel == EChatChannel.GuildWar)
				ntf.req.channel = EChatChannel.Current;

			if (m_PlayerInfos.ContainsKey(ntf.info.id))
				m_PlayerInfos[ntf.info.id] = ntf.info;
			else
				m_PlayerInfos.Add(ntf.info.id, ntf.info);

			if (ntf.req.channel != EChatChannel.Private)
			{
                //同上
                if ((ntf.req.channel == EChatChannel.SmallLoudSpeaker) ||
                    (ntf.req.channel == EChatChannel.BigLoudSpeaker) ||
				    !FriendLogic.Instance.WrapBlacks.ContainsKey(ntf.info.id))
				{
					AddChatNtf(new ChatInfo(ntf));
					Messenger<PlayerChatNtf>.Broadcast("L2U_Chat_PlayerChatNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
				}
			}
			else
			{
				FriendLogic.Instance.OnHandleChatPlayerNtf(ntf);
			}
		}
		else if (rsp.errCode == Protocols.Error.ErrorID.Filter_ViolatePolicy)
		{
			// For this code the bubble text is looked up under the Filter_CheckFailed key.
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Filter_CheckFailed"));
		}
		else if (rsp.errCode == Protocols.Error.ErrorID.ItemNotEnough)
		{
			// Leaves the reaction to UI listeners. This is the only broadcast in the file sent
			// without DONT_REQUIRE_LISTENER.
			Messenger<EChatChannel>.Broadcast("L2U_Chat_PlayerChatRsp", rsp.channel);

		}
		else
		{
			// Any other error code is shown by using the enum name as the tips key.
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errCode.ToString()));

		}
	}
	private void OnHandleSystemNtf(Protocol protocol)
	{
		SystemChatNtf ntf = (protocol.GetBody() as SystemChatNtf);
		if (ntf != null)
		{
			// Dance group war notices are dropped when the player's DanceGroupId is 0.
			if (ntf.tag == EFilterTag.DanceGroupWar)
			{
				if (GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId == 0)
					return;
			}

			// The message is filed into the tag lists before the announce banner and broadcast, so
			// UI listeners can already find it in the lists.
			ProcessSystemChatNtf(ntf);


			if (ntf.tag != EFilterTag.NotNotify)
				CommonUI.Instance.AnnounceTips.Push(EAnnounceType.Normal, ntf.message);

			if (ntf.channel == EChatChannel.System_DanceGroup)
			{
				// Dance group system messages also go to the TieshiTips queue, stamped with the
				// local receive time.
				CommonUI.Instance.TieshiTips.Push(ntf.message, new MsgBoxItemModel
				{
					MsgText = ntf.message,
					IconType = EMsgBoxItemIconType.DanceGroup,
					MsgType = EMsgBoxItemMsgType.Notification,
					OnCheckAction = null,
					OnIgnoreAction = null,
					ReceivedTime = DateTime.Now
				});
			}
			Messenger<SystemChatNtf>.Broadcast("L2U_Chat_SystemChatNtf", ntf, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	public void ProcessSystemChatNtf(SystemChatNtf ntf)
	{
		AddChatNtf(new ChatInfo(ntf));
	}

	public void ProcessRedEnvelope(RedEnvelopeInfo info)
	{
		// The red envelope sender is cached the same way as chat senders, so GetPlayerInfoById can
		// resolve it.
		if (m_PlayerInfos.ContainsKey(info.baseInfo.id))
			m_PlayerInfos[info.baseInfo.id] = info.baseInfo;
		else
			m_PlayerInfos.Add(info.baseInfo.id, info.baseInfo);
		AddChatNtf(new ChatInfo(info));
	}
	#endregion

	#region UI跳转
	//UI->逻辑
	public void SendPlayerChatReq(EChatChannel channel, bool isVoice, ulong targetID, string message, string voiceUrl = "", int voiceSeconds = 0)
	{
		// Stops any voice that is playing before a new message is sent.
		StopVoice();

		PlayerChatReq req = new PlayerChatReq
		{
			channel = channel,
			isVoice = isVoice,
			targetID = targetID,
			message = message,
			voiceUrl = voiceUrl,
			voiceSeconds = voiceSeconds
		};
		//帮派战和帮派BOSS 把其它同屏的玩家聊天转换到Current
		if (channel == EChatChannel.Current)
		{
			// Reverses the rewrite done by the handlers. If both windows are open, GuildBoss wins
			// because it is checked second.
			if (UIManager.uimanager.IsUIShowing(EWndID.UI_GuildBattle))
			{
				req.channel = EChatChannel.GuildWar;
			}
			if (UIManager.uimanager.IsUIShowing(EWndID.UI_GuildBoss))
			{
				req.channel = EChatChannel.GuildBoss;
			}
		}
		ClientNet.SendMessage(req);
	}
	#endregion

	//Clear
	public override void ClearLogicData()
	{
		s_ChatLogic = null;
	}

	public void StopVoice()
	{
		// Only acts while a voice is playing. It tells listeners which URL ended, then clears the
		// field so a second call does nothing.
		if (CurPlayingVoiceUrl != null)
		{
			PSpeechLogic.StopSpeech();
			Messenger<string>.Broadcast("U2U_Chat_PlayVoiceEnd", CurPlayingVoiceUrl, MessengerMode.DONT_REQUIRE_LISTENER);
			CurPlayingVoiceUrl = null;
		}
	}

	public void AddReadedVoice(string url)
	{
		m_VoiceUrls.Add(url);
	}

	public bool JudgeVoiceReaded(string url)
	{
		return m_VoiceUrls.Contains(url);
	}

	#region Something Helper

	//获取聊天表情
	public string GetEmotionIconById(int id)
	{
		ChatEmotionStaticData data = StaticDataVisitor.Instance.GetDataById<ChatEmotionStaticData>(id);
		if (data != null)
			return data.Icon;
		// Icon name used when the id has no static data row.
		return "em101@2x";
	}

	//附近聊天添加聊天记录
	public void AddNearestChat(string str)
	{
		// A string already in the list is ignored. New strings go to the front, so index 0 is the
		// most recent one. The list has no size cap.
		for (int i = 0; i < m_NearestChatList.Count; i++)
		{
			if (str == m_NearestChatList[i])
				return;
		}
		m_NearestChatList.Insert(0,str);
	}

	public static string GetChannelName(EChatChannel channel)
	{
		// Both None and Max are excluded. For example, City yields the tips key "Chat_City".
		if (channel > EChatChannel.None && 
            channel < EChatChannel.Max)
		{
			return SystemTips.GetTipsContent("Chat_" + channel.ToString());
		}

		return null;
	}

    //Static
	public static bool GetTagContainsChannel(EChatTag tag, EChatChannel channel)
	{
		// Decides which tag lists a channel belongs to. Tags not listed here return false, so
		// AddChatNtf never asks GetChatTagData for their missing list.
		switch (tag)
		{
			case EChatTag.System:
				{
                    if (channel == EChatChannel.System_News || 
                        channel == EChatChannel.System_Emergent || 
                        channel == EChatChannel.System_Prompt || 
                        channel == EChatChannel.System_DanceGroup || 
                        channel == EChatChannel.System_Maintenance)
						return true;
				}
				break;
			case EChatTag.loudSpeaker:
			case EChatTag.MiniLoudSpeaker:
				{
                    if (channel == EChatChannel.SmallLoudSpeaker || 
                        channel == EChatChannel.BigLoudSpeaker || 
                        channel == EChatChannel.XinDongSpeaker || 
                        channel == EChatChannel.ColorfulLoudSpeaker)
						return true;
				}
				break;
			case EChatTag.Multiple:
				{
					// Every channel belongs to Multiple, so each filed message lands there.
					return true;
				}
			case EChatTag.Current:
				{
                    if (channel == EChatChannel.Current || 
                        channel == EChatChannel.System_Emergent || 
                        channel == EChatChannel.System_Maintenance || 
                        channel == EChatChannel.System_Prompt)
						return true;
				}
				break;
			case EChatTag.DanceGroup:
				{
                    if (channel == EChatChannel.DanceGroup || 
                        channel == EChatChannel.System_Emergent || 
                        channel == EChatChannel.System_DanceGroup)
						return true;
				}
				break;
			case EChatTag.City:
				{
                    if (channel == EChatChannel.City || 
                        channel == EChatChannel.System_Emergent || 
                        channel == EChatChannel.System_Maintenance)
						return true;
				}
				break;
			case EChatTag.MiniMultiple:
				{
                    // MiniMultiple takes everything except the four loudspeaker channels. For
                    // example, SmallLoudSpeaker goes to loudSpeaker, MiniLoudSpeaker and Multiple,
                    // but not to MiniMultiple.
                    if (channel != EChatChannel.BigLoudSpeaker && 
                        channel != EChatChannel.SmallLoudSpeaker && 
                        channel != EChatChannel.XinDongSpeaker && 
                        channel != EChatChannel.ColorfulLoudSpeaker)
						return true;
				}
				break;
		}
		return false;
	}

	public List<ChatInfo> GetChatTagData(EChatTag tag)
	{
		switch (tag)
		{
			case EChatTag.System:
				return m_SystemTagChatNtfs;
			case EChatTag.loudSpeaker:
				return  m_LoudSpeakerTagChatNtfs;
			case EChatTag.Multiple:
				return m_MultipleTagChatNtfs;
			case EChatTag.Current:
				return m_CurrentTagChatNtfs;
			case EChatTag.DanceGroup:
				return m_DanceGroupTagChatNtfs;
			case EChatTag.City:
				return m_CityTagChatNtfs;
			case EChatTag.MiniLoudSpeaker:
				return m_MiniLoudSpeakerTagChatNtfs;
			case EChatTag.MiniMultiple:
				return m_MiniMultipleTagChatNtfs;
		}
		// Returns null for a tag with no list.
		return null;

	}

	private void AddChatNtf(ChatInfo chatNtf)
	{
		// Checks each tag in turn. For example, System_Emergent lands in System, Current,
		// DanceGroup, City, Multiple and MiniMultiple, and the same ChatInfo object is shared by
		// all six lists.
		foreach (EChatTag tag in Enum.GetValues(typeof(EChatTag)))
		{
			if (GetTagContainsChannel(tag, chatNtf.Channel))
			{
				List<ChatInfo> chatNtfs = GetChatTagData(tag);
				chatNtfs.Add(chatNtf);
				CheckChatNtfLen(chatNtfs);
			}
		}
	}

	/// <summary>
	/// Items are added one at a time and trimmed right after each add, so removing only the oldest
	/// entry at index 0 is enough: a list that reaches 51 drops back to 50.
	/// </summary>
	private void CheckChatNtfLen(List<ChatInfo> ntfs)
	{
		if (ntfs == m_MiniLoudSpeakerTagChatNtfs)
		{
			if (ntfs.Count > 50)
				ntfs.RemoveAt(0);
		}
		else if (ntfs == m_MiniMultipleTagChatNtfs)
		{
			if (ntfs.Count > 50)
				ntfs.RemoveAt(0);
		}
		else
		{
			if (ntfs.Count > 50)
				ntfs.RemoveAt(0);
		}
	}
	#endregion

}
