/*
 * Protobuf-net contracts for looking up other players' attributes, one player or many at a time,
 * and for their panel and base information. Each response carries an errorCode, and most also echo
 * their request, so a reply can be matched to the lookup it answers.
 */
using System.Collections.Generic;
using ProtoBuf;
using StaticData;

namespace Protocols
{
    //自己服务器OpenAsk请求
    [ProtoContract]
    public class GetPlayerAttrReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;

        /// <summary>
        /// 0为机器人使用，1为其他玩家使用
        /// </summary>
        [ProtoMember(2)]
        public int useType;
    }

    [ProtoContract]
    public class GetPlayerAttrRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        /// <summary>
        /// ntf holds the attributes as a PlayerAttrClientNtf, and wishMap is sent next to it as a
        /// separate field.
        /// </summary>
        [ProtoMember(2)]
        public PlayerAttrClientNtf ntf;

        [ProtoMember(3)]
        public GetPlayerAttrReq req;


        /// <summary>
        /// Keyed by int; with no initializer, the map arrives as null when it was not sent.
        /// </summary>
        [ProtoMember(4)]
        public Dictionary<int, WishItem> wishMap;


    }

    //自己服务器MultiOpenAsk请求
    [ProtoContract]
    public class GetMultiPlayerAttrReq : ProtoBody
    {
        [ProtoMember(1)]
        public List<ulong> listPlayerId;

        /// <summary>
        /// 0为机器人使用，1为其他玩家使用
        /// </summary>
        [ProtoMember(2)]
        public int useType;
    }

    [ProtoContract]
    public class GetMultiPlayerAttrRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        /// <summary>
        /// Keyed by player id, so it holds at most one entry per id, even if listPlayerId names a
        /// player twice.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<ulong, PlayerAttrClientNtf> dictPlayerAttr;

        [ProtoMember(3)]
        public GetMultiPlayerAttrReq req;
    }

    //自己服务器view用请求
    [ProtoContract]
    public class GetPlayerOpPanelAttrReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;
    }

    [ProtoContract]
    public class GetPlayerOpPanelAttrRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorCode;

        [ProtoMember(2)]
        public PlayerBaseInfo info;

        [ProtoMember(3)]
        public string guildName;
    }

    //玩家几本信息用请求
    [ProtoContract]
    public class GetPlayerBaseInfoReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong playerId;

        /// <summary>
        /// The player is identified by the numeric playerId and also by the puid string.
        /// </summary>
        [ProtoMember(2)]
        public string puid;

    }

    [ProtoContract]
    public class GetPlayerBaseInfoRsp : ProtoBody
    {
        [ProtoMember(1)]
        public GetPlayerBaseInfoReq req;

        [ProtoMember(2)]
        public Error.ErrorID errorCode;

        [ProtoMember(3)]
        public PlayerBaseInfo info;
    }
}
