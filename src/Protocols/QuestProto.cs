/*
 * Drama quest messages: a list request with no fields, a reply listing DramaQuestItem entries, a
 * reward request and reply keyed by Id, an update notice with one item, and a removal notice
 * listing quest ids.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    /// <summary>
    /// Unlike the other messages, this class does not derive from ProtoBody. In this file it
    /// appears only nested inside DramaQuestListRsp and DramaQuestUpdateNtf.
    /// </summary>
    [ProtoContract]
    public class DramaQuestItem
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public int count;

        [ProtoMember(3)]
        public EDramaQuestFlag flag;

        [ProtoMember(4)]
        public DateTime complete_date;

    }

    [ProtoContract]
    public class DramaQuestListReq : ProtoBody
    {

    }

    [ProtoContract]
    public class DramaQuestListRsp : ProtoBody
    {
        /// <summary>
        /// The initializer means an empty quest list arrives as an empty list, not null.
        /// </summary>
        [ProtoMember(1)]
        public List<DramaQuestItem> quest_list = new List<DramaQuestItem>();
    }

    [ProtoContract]
    public class DramaQuestRewardReq : ProtoBody
    {
        [ProtoMember(1)]
        public int Id;
    }

    [ProtoContract]
    public class DramaQuestRewardRsp : ProtoBody
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public Protocols.Error.ErrorID Error;
    }

    [ProtoContract]
    public class DramaQuestUpdateNtf : ProtoBody
    {
        [ProtoMember(1)]
        public DramaQuestItem item;
    }

    [ProtoContract]
    public class DramaQuestsRemoveNtf:ProtoBody
    {
        /// <summary>
        /// QuestList has no initializer, so an empty list of ids arrives as null.
        /// </summary>
        [ProtoMember(1)]
        public List<int> QuestList;
    }
}
