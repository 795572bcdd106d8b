/*
 * Defines the protobuf-net message contracts for chat between a player and the lobby: the player
 * chat request, reply and broadcast notification, the system chat request and reply, system and
 * server text notifications, a chat-ban notification, and the player profile record that goes with
 * broadcast chat. PlayerChatNtf and SystemChatRsp nest the request objects whole, so a field added
 * to a request also travels inside those messages. Each ProtoMember number is the wire identity of
 * its field, and renumbering or reusing one breaks compatibility with peers that use the old
 * layout.
 */
using System;
using ProtoBuf;
using Protocols;

namespace Protocols
{
    #region 玩家聊天（玩家 <=> 大厅）
    /// <summary>
    /// One shape serves both text and voice messages. The same instance is nested as
    /// PlayerChatNtf.req, so listeners receive every field set here.
    /// </summary>
    [ProtoContract]
    public class PlayerChatReq : ProtoBody
    {
        //频道
        [ProtoMember(1)]
        public EChatChannel channel;
        //是否为语音
        [ProtoMember(2)]
        public bool isVoice;
        //否是私聊（targetID是私聊对象的 “角色ID” ，否则传0）
        [ProtoMember(3)]
        public UInt64 targetID;
        //聊天内容
        [ProtoMember(4)]
        public string message;
        //语音Url
        [ProtoMember(5)]
        public string voiceUrl;
        //语音时长
        [ProtoMember(6)]
        public int voiceSeconds;
    }

    /// <summary>
    /// Besides channel, target and text, it carries a GateGroupCatagory with an integer beside it
    /// and an EFilterTag. The whole object is returned nested in SystemChatRsp.
    /// </summary>
    [ProtoContract]
    public class SystemChatReq : ProtoBody
    {
        //频道
        [ProtoMember(1)]
        public GateGroupCatagory Catagory;

        [ProtoMember(2)]
        public int CatagoryValue;

        //频道
        [ProtoMember(3)]
        public EChatChannel channel;
        //否是私聊（targetID是私聊对象的 “角色ID” ，否则传0）
        [ProtoMember(4)]
        public UInt64 targetID;
        //聊天内容
        [ProtoMember(5)]
        public string message;

        [ProtoMember(6)]
        public EFilterTag Tag;
    }

    /// <summary>
    /// Echoes channel, message and targetID from the request next to the error code.
    /// </summary>
    [ProtoContract]
    public class PlayerChatRsp : ProtoBody
    {
        //错误码
        [ProtoMember(1)]
        public Error.ErrorID errCode;
        //频道
        [ProtoMember(2)]
        public EChatChannel channel;
        //聊天内容
        [ProtoMember(3)]
        public string message;
        //否是私聊（targetID是私聊对象的 “角色ID” ，否则传0）
        [ProtoMember(4)]
        public UInt64 targetID;
    }

    [ProtoContract]
    public class SystemChatRsp : ProtoBody
    {
        //错误码
        [ProtoMember(1)]
        public Error.ErrorID errCode;

        [ProtoMember(2)]
        public SystemChatReq req;
    }



    /// <summary>
    /// DateTime is not a native protobuf type. protobuf-net writes it in its own encoding, so any
    /// peer reading time must decode it the same way.
    /// </summary>
    [ProtoContract]
    public class PlayerChatNtf : ProtoBody
    {
        //请求 res.targetID利用做世界聊天和战队聊天的频道消息
        [ProtoMember(1)]
        public PlayerChatReq req;
        //玩家信息
        [ProtoMember(2)]
        public PlayerBaseInfo info;
        //时间
        [ProtoMember(3)]
        public DateTime time;
        //总点亮响逗（用来显示音量）
        [ProtoMember(4)]
        public int totalXinDongSpeakLouder;
        //房间表索引
        [ProtoMember(5)]
        public int roomIndex;
    }

    [ProtoContract]
    public class SystemChatNtf : ProtoBody
    {
        //频道
        [ProtoMember(1)]
        public EChatChannel channel;
        //聊天语句
        [ProtoMember(2)]
        public string message;
        //屏蔽词标记
        [ProtoMember(3)]
        public EFilterTag tag;
    }

    /// <summary>
    /// announceType is a byte, which protobuf-net writes as a varint like other integers.
    /// </summary>
    [ProtoContract]
    public class ServerTextNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ETipType tipType;
        [ProtoMember(2)]
        public byte announceType;
        [ProtoMember(3)]
        public string message;
    }

    /// <summary>
    /// Tag 2 is not used; the numbering jumps from 1 to 3.
    /// </summary>
    [ProtoContract]
    public class PlayerChatForbiddenNft : ProtoBody
    {
        [ProtoMember(1)]
        public UInt64 roleID;
        [ProtoMember(3)]
        public bool isForbidden;//true 禁止，false 解禁
        [ProtoMember(4)]
        public Int64 forbiddenTime;//剩余禁言时间，以分钟计
        [ProtoMember(5)]
        public string reason;//解禁原因                        
    }

    /// <summary>
    /// Unlike the other classes here, it does not derive from ProtoBody. In this file it appears
    /// only nested as PlayerChatNtf.info.
    /// </summary>
    [ProtoContract]
    public class PlayerBaseInfo
    {
        //角色ID
        [ProtoMember(1)]
        public UInt64 id;
        //角色名字
        [ProtoMember(2)]
        public string name;
        //角色性别
        [ProtoMember(3)]
        public ESex sex;
        //角色头像
        [ProtoMember(4)]
        public string headIcon;
        //是否VIP
        [ProtoMember(5)]
        public bool isVIP;
        //VIP等级
        [ProtoMember(6)]
        public int vipLevel;
        //等级
        [ProtoMember(7)]
        public int level;
        //是否GM
        [ProtoMember(8)]
        public bool isGM;
        //地点
        [ProtoMember(9)]
        public int location;
        //PlayerId
        [ProtoMember(10)]
        public string puid;
        //身份
        [ProtoMember(11)]
        public FriendPosition position;
        //头像框
        [ProtoMember(12)]
        public UInt32 headFrameID;
        //手德信息
        [ProtoMember(13)]
        public int ManualHonour;
    }
    #endregion
}
