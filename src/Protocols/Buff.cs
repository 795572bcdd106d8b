/*
 * Declares the protobuf-net message contracts for buffs. BuffData is the shared record, and the
 * notification and lookup types carry it in a dictionary, in lists or as a single value. Lookup
 * requests hold the search key, either an id or a type with a sort flag, and each lookup response
 * embeds its request next to the result.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    [ProtoContract]
    public class BuffData
    {
        /// <summary>
        /// The numbers in ProtoMember are the wire tags that identify each value, so an existing
        /// tag must not be renumbered or reused by either side.
        /// </summary>
        [ProtoMember(1)]
        public int Id { get; set; }

        [ProtoMember(2)]
        public DateTime Timeout { get; set; }

        [ProtoMember(3)]
        public bool IsActive { get; set; }

        [ProtoMember(4)]
        public string Desc { get; set; }
    }

    [ProtoContract]
    public class PlayerBuffNtf : PlayerLoginInfo
    {
        /// <summary>
        /// The int key is not tied to BuffData.Id by this code, so senders that fill the map are
        /// the ones who keep the two consistent.
        /// </summary>
        [ProtoMember(1)]
        public Dictionary<int, BuffData> m_dictBuffs;
    }

    [ProtoContract]
    public class PlayerAddBuffNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<BuffData> m_listBuffs;
    }

    [ProtoContract]
    public class PlayerRemoveBuffNtf : ProtoBody
    {
        /// <summary>
        /// Removal carries only int ids, not whole BuffData records.
        /// </summary>
        [ProtoMember(1)]
        public List<int> m_listBuffIds;
    }

    [ProtoContract]
    public class PlayerUpdateBuffNtf : ProtoBody
    {
        [ProtoMember(1)]
        public BuffData buff;
    }

    [ProtoContract]
    public class FindBuffByIdReq : ProtoBody
    {
        [ProtoMember(1)]
        public int id;
    }

    [ProtoContract]
    public class FindBuffByIdRsp : ProtoBody
    {
        /// <summary>
        /// The reply nests the request object, so the id that was searched for travels back with
        /// the found buff.
        /// </summary>
        [ProtoMember(1)]
        public FindBuffByIdReq req;

        [ProtoMember(2)]
        public BuffData buff;
    }

    [ProtoContract]
    public class FindBuffByTypeReq : ProtoBody
    {
        [ProtoMember(1)]
        public int type;

        [ProtoMember(2)]
        public bool needSort;
    }

    [ProtoContract]
    public class FindBuffByTypeRsp : ProtoBody
    {
        [ProtoMember(1)]
        public FindBuffByTypeReq req;

        /// <summary>
        /// The nested req keeps the type and needSort values that produced this list.
        /// </summary>
        [ProtoMember(2)]
        public List<BuffData> listBuff;
    }

}
