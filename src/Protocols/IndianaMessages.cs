using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    /// <summary>
    /// One lucky treasure entry of the current turn: codes sold so far and the player's own.
    /// </summary>
    [ProtoContract]
    public class IndianaItem
    {
        [ProtoMember(1)]
        public int entryId;
        [ProtoMember(2)]
        public int turn;
        [ProtoMember(3)]
        public int count;
        [ProtoMember(4)]
        public int myCodeNum;
        [ProtoMember(5)]
        public EIndianaState state;
    }

    /// <summary>A player who bought codes of a treasure turn.</summary>
    [ProtoContract]
    public class IndianaPlayer
    {
        [ProtoMember(1)]
        public ulong roleId;
        [ProtoMember(2)]
        public string name;
        [ProtoMember(3)]
        public ESex Sex;
        [ProtoMember(4)]
        public string headIcon;
        [ProtoMember(5)]
        public uint headFrameID;
        [ProtoMember(6)]
        public int level;
        [ProtoMember(7)]
        public int vipLevel;
        [ProtoMember(8)]
        public int codeNum;
    }

    [ProtoContract]
    public class PlayerIndianaListReq : ProtoBody
    {
    }

    /// <summary>All treasure entries by entry id, or IsClosed when the activity is over.</summary>
    [ProtoContract]
    public class PlayerIndianaListNtf : ProtoBody
    {
        [ProtoMember(1)]
        public bool IsClosed;
        [ProtoMember(2)]
        public Dictionary<int, IndianaItem> IndianaList = new Dictionary<int, IndianaItem>();
    }

    [ProtoContract]
    public class IndianaItemUpdate : ProtoBody
    {
        [ProtoMember(1)]
        public IndianaItem item;
    }

    /// <summary>Buys codes of a treasure entry: count of them, or all left.</summary>
    [ProtoContract]
    public class PlayerIndianaReq : ProtoBody
    {
        [ProtoMember(1)]
        public int entryId;
        [ProtoMember(2)]
        public int count;
        [ProtoMember(3)]
        public bool isBuyAllLeft;
    }

    [ProtoContract]
    public class PlayerIndianaRsp : ProtoBody
    {
        [ProtoMember(1)]
        public Error.ErrorID errorId;
        [ProtoMember(2)]
        public int realBuyCount;
    }

    [ProtoContract]
    public class PlayerIndianaResultQueryReq : ProtoBody
    {
        [ProtoMember(1)]
        public int entryId;
        [ProtoMember(2)]
        public int turn;
    }
}
