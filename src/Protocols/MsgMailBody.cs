/*
 * Defines the protobuf messages for a role's mailbox: listing, reading, deleting, claiming
 * attachments and sending. It also defines notices for a new mail, removed mails, and the unread
 * and total counts. Every request carries a ManagerIdentityBody with a game id and a zone id.
 * Mails are referred to by long ids. The list reply gives MailBriefBody summaries, while
 * ReadMailRsp returns the full MailItemBody with its attachment. An attachment splits into
 * resources, each a type byte and an int amount, and game items, each an id, a name, an Int16
 * amount and a duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Protocols
{
    /// <summary>
    /// 管理器的身份
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ManagerIdentityBody : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int gameId;
        [ProtoBuf.ProtoMember(2)]
        public int zoneId;
    }

    /// <summary>
    /// 角色请求邮件列表
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class GetRoleMailListReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ManagerIdentityBody managerId;
    }

    /// <summary>
    /// 角色请求邮件列表应答
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class GetRoleMailListRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID error;
        [ProtoBuf.ProtoMember(2)]
        public MailBriefBody[] mails;
        /// <summary>
        /// Declared as Int16, so the value cannot exceed 32767.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public Int16 mailMaxCount;
    }

    /// <summary>
    /// 阅读邮件请求
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ReadMailReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ManagerIdentityBody managerId;
        /// <summary>
        /// Uses the same long id space as MailBriefBody.mailItemId and the id lists of the delete
        /// and claim requests.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public long mailItemId;
    }

    /// <summary>
    /// 阅读邮件应答
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ReadMailRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID error;
        [ProtoBuf.ProtoMember(2)]
        public MailItemBody mailItem;
    }

    /// <summary>
    /// 删除邮件请求
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class DeleteMailReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ManagerIdentityBody managerId;
        /// <summary>
        /// Takes an array, so several mails can be deleted in one request.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public long[] mailItemIds;
    }

    /// <summary>
    /// 删除邮件应答
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class DeleteMailRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID error;
        /// <summary>
        /// Kept apart from allMailItemIds, so the reply carries both the ids it reports as deleted
        /// and a second full id list.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public long[] succeededMailItemIds;
        [ProtoBuf.ProtoMember(3)]
        public long[] allMailItemIds;
    }


    /// <summary>
    /// 领取附件请求
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class DrawMailAttacherReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ManagerIdentityBody managerId;
        [ProtoBuf.ProtoMember(2)]
        public List<long> mailItemIdList;
    }


    /// <summary>
    /// 领取附件应答
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class DrawMailAttacherRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID error;
        [ProtoBuf.ProtoMember(2)]
        public List<long> mailItemIdList;
        /// <summary>
        /// Holds a per-mail error keyed by mail id beside the overall error, so the outcome of one
        /// claim request can differ from mail to mail.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public Dictionary<long, Error.ErrorID> errorMap;
    }

    /// <summary>
    /// 发送邮件请求
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SendMailReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public ManagerIdentityBody managerId;
        [ProtoBuf.ProtoMember(2)]
        public ulong senderId;
        [ProtoBuf.ProtoMember(3)]
        public string senderName;
        /// <summary>
        /// Takes an array, so one send can address several role ids.
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public ulong[] receiverIds;
        [ProtoBuf.ProtoMember(5)]
        public string title;
        [ProtoBuf.ProtoMember(6)]
        public string contents;
        /// <summary>
        /// Same byte as MailBriefBody.mailItemType.
        /// </summary>
        [ProtoBuf.ProtoMember(7)]
        public byte mailItemType;
        [ProtoBuf.ProtoMember(8)]
        public MailAttacherBody attacher;
    }

    /// <summary>
    /// 发送邮件应答
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SendMailRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID error;
    }


    /// <summary>
    /// 邮件体
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class MailBriefBody : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public long mailItemId;
        [ProtoBuf.ProtoMember(2)]
        public byte mailItemType;
        [ProtoBuf.ProtoMember(3)]
        public string mailTitle;
        [ProtoBuf.ProtoMember(4)]
        public string senderName;
        [ProtoBuf.ProtoMember(5)]
        public DateTime sentTime;
        [ProtoBuf.ProtoMember(6)]
        public int validDuration;
        [ProtoBuf.ProtoMember(7)]
        public byte status;
        [ProtoBuf.ProtoMember(8)]
        public bool hasAttacher;
        [ProtoBuf.ProtoMember(9)]
        public ulong senderId;//发送者
        /// <summary>
        /// Brief-form counterpart of MailItemBody.isAttachDrawn, kept separate from hasAttacher.
        /// </summary>
        [ProtoBuf.ProtoMember(10)]
        public bool IsDrawAttachedItems;
    }

    [ProtoBuf.ProtoContract]
    public class MailItemBody : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public long mailItemId;
        [ProtoBuf.ProtoMember(2)]
        public string title;
        [ProtoBuf.ProtoMember(3)]
        public string contents;
        [ProtoBuf.ProtoMember(4)]
        public MailAttacherBody attacher;
        [ProtoBuf.ProtoMember(5)]
        public bool isAttachDrawn;
    }

    [ProtoBuf.ProtoContract]
    public class MailAttacherBody : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public MailAttacherResourceBody[] resources;
        [ProtoBuf.ProtoMember(2)]
        public MailAttacherGameItemBody[] gameItems;
    }

    [ProtoBuf.ProtoContract]
    public class MailAttacherResourceBody : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public byte type;
        [ProtoBuf.ProtoMember(2)]
        public int amount;
    }

    [ProtoBuf.ProtoContract]
    public class MailAttacherGameItemBody : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Int32 gameItemId;
        [ProtoBuf.ProtoMember(2)]
        public string gameItemName;
        /// <summary>
        /// Declared as Int16, so one game item entry holds at most 32767, while resource amounts
        /// are full ints.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public Int16 amount;
        /// <summary>
        /// An auto-property rather than a field, and protobuf-net still writes it under tag 4.
        /// </summary>
        [ProtoBuf.ProtoMember(4)]
        public Int32 duration { get; set; }
    }


    /// <summary>
    /// 新邮件通知应答
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class MailReceivingNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public MailBriefBody briefBody;
    }

    /// <summary>
    /// 邮件过期被移除通知
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class MailRemovingNtf : ProtoBody
    {
        /// <summary>
        /// Takes a list, so one notice can remove several mails at once.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public List<long> removingMailItemIds;
    }


    /// <summary>
    /// 所有邮件的信息
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class MailListBriefInfoNtf : ProtoBody
    {
        /// <summary>
        /// 未读邮件数
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public int UnReadCount { get; set; }
        /// <summary>
        /// 全部邮件数
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public int TotalCount { get; set; }



    }
}
