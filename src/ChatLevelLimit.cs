using Protocols;

/// <summary>
/// The lowest role level that may speak in each channel, from the server's chat settings: the
/// current channel's limit depends on where the player is, and a private message to someone who
/// is not a friend takes the stranger limit. Too low a level gets a tip and no send.
/// </summary>
public static class ChatLevelLimit
{
    public static bool ChatLevelLimitByChannel(EChatChannel channel, ulong targetId = 0)
    {
        int minLevel = GetMinLevel(channel, targetId);
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Level >= minLevel)
            return true;
        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Chat_LevelLimit", minLevel.ToString()));
        return false;
    }

    // 语音与文字聊天同一等级限制
    public static bool VoiceChatLevelLimitByChannel(EChatChannel channel, ulong targetId = 0)
    {
        return ChatLevelLimitByChannel(channel, targetId);
    }

    private static int GetMinLevel(EChatChannel channel, ulong targetId)
    {
        ChatSetting setting = ServerSetting.ChatSetting;
        switch (channel)
        {
            case EChatChannel.Private:
                return FriendLogic.Instance.GetRelationById(targetId) == ERelationType.Friend ? setting.minLevelReq : setting.minLevelReqInStrangerPrivate;
            case EChatChannel.City:
                return setting.minLevelReqInCity;
            case EChatChannel.DanceGroup:
                return setting.minLevelReqInDanceGroup;
            case EChatChannel.Current:
                switch (GlobalDefine.s_CurPlayerLocation)
                {
                    case EPlayerLocation.WORLD:
                        return setting.minLevelReqInWorldMapCurrent;
                    case EPlayerLocation.DANCELOBBY:
                        return setting.minLevelReqInDanceLobbyCurrent;
                    case EPlayerLocation.DANCEWAITROOM:
                    case EPlayerLocation.DANCESCENE:
                        return setting.minLevelReqInDanceSceneCurrent;
                    case EPlayerLocation.WEDDINGHALL:
                    case EPlayerLocation.WEDDINGROOM:
                    case EPlayerLocation.WEDDINGSCENE:
                        return setting.minLevelReqInWeddingLobbyCurrent;
                    case EPlayerLocation.GBSCENE:
                        return setting.minLevelReqInGroupWarLob;
                }
                return setting.minLevelReq;
            default:
                return setting.minLevelReq;
        }
    }
}
