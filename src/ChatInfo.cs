/*
 * A chat line record built by one of three constructors, each filling only the fields its source
 * has. Player messages carry sender, voice and speaker data; system messages carry only channel
 * and text; red envelopes carry sender and envelope data. Only IsShowTime and the offline fields
 * can change after construction.
 */
using System;
using Protocols;

/// <summary>
/// One line of the chat views, made from a player message, a system message or a red envelope.
/// </summary>
public class ChatInfo
{
    public EChatChannel Channel { get; private set; }
    public string Message { get; private set; }
    public DateTime ChatTime { get; private set; }
    public bool IsSystem { get; private set; }
    public bool IsVoice { get; private set; }
    public string VoiceUrl { get; private set; }
    public int VoiceSeconds { get; private set; }
    public PlayerBaseInfo PlayerInfo { get; private set; }
    public int XinDongSpeakerCount { get; private set; }
    public int RoomIndex { get; private set; }
    public bool IsEnvelope { get; private set; }
    public int EnvelopeId { get; private set; }
    public string EnvelopeWishes { get; private set; }

    // 是否显示时间
    public bool IsShowTime { get; set; }
    // 离线消息及其说明
    public bool IsOffline { get; set; }
    public string OfflineDesc { get; set; }

    public ChatInfo(PlayerChatNtf ntf, bool isShowTime = true)
    {
        Channel = ntf.req.channel;
        Message = ntf.req.message;
        IsVoice = ntf.req.isVoice;
        VoiceUrl = ntf.req.voiceUrl;
        VoiceSeconds = ntf.req.voiceSeconds;
        PlayerInfo = ntf.info;
        ChatTime = ntf.time;
        XinDongSpeakerCount = ntf.totalXinDongSpeakLouder;
        RoomIndex = ntf.roomIndex;
        IsShowTime = isShowTime;
    }

    public ChatInfo(SystemChatNtf ntf)
    {
        Channel = ntf.channel;
        Message = ntf.message;
        // A system message gets the client's receive time, and its IsShowTime stays false.
        ChatTime = DateTime.Now;
        IsSystem = true;
    }

    /// <summary>
    /// A red envelope shows in the dance group channel, as a message of its sender.
    /// </summary>
    public ChatInfo(RedEnvelopeInfo info)
    {
        Channel = EChatChannel.DanceGroup;
        PlayerInfo = info.baseInfo;
        ChatTime = info.sendTime;
        IsEnvelope = true;
        EnvelopeId = info.redEnvelopeId;
        EnvelopeWishes = info.message;
        // The wishes double as the message, so a view that reads only Message still shows text.
        Message = info.message;
        IsShowTime = true;
    }

    public ulong PlayerId
    {
        // Zero when there is no sender, as for system messages.
        get { return PlayerInfo == null ? 0 : PlayerInfo.id; }
    }

    public bool IsMe
    {
        // False before the main player exists; otherwise it compares the sender id with the main
        // player's role id.
        get { return GamePlayer.MainPlayer != null && PlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId; }
    }
}
