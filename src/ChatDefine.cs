/*
 * Defines enums naming chat channels, chat element layouts and link kinds, each numbered from zero
 * in declaration order.
 */
using ProtoBuf;

public enum EChatTag
{
	System = 0,//系统
	loudSpeaker,//喇叭频道;
	Multiple,//综合
	Current,//当前场景
	DanceGroup,//舞团
	City,//同城
    MiniMultiple,//小窗口综合频道
    MiniLoudSpeaker,//小窗口喇叭频道
}
public enum EChatElemType
{
	MiniChatElem,
	SystemChatElem,
	HalfChatElemSelf,
	HalfChatElemOther,
    HornMiniChatElem,//综合频道的喇叭聊天面板
}
public enum EChatLinkType
{
	DanceGroupCallOn,//舞团招人
    UgreGuildLeader,//催促会长
}
