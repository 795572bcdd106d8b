/*
 * Head frame messages: a record type, a list request and reply, add, remove and select requests, a
 * select reply, and add and remove notices. The add, remove and select requests and both notices
 * all carry roleID, headFrameID and headFrameRefValue at tags 1, 2 and 3. Because they share those
 * types and tags, bytes of one would read as any of the others, and only the message type the
 * receiver picks tells them apart.
 */
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    /// <summary>
    /// 头像框记录
    /// </summary>
    [ProtoContract]
    public class HeadFrameRecord : ProtoBody
    {
        /// <summary>
        /// Here headFrameID is tag 1 and headFrameRefValue is tag 2, not 2 and 3 as in the
        /// requests, so a record is not wire-compatible with them.
        /// </summary>
        [ProtoMember(1)]
        public uint headFrameID;
        [ProtoMember(2)]
        public uint headFrameRefValue;
        [ProtoMember(3)]
        public bool isDefaule; //是否是默认获取的，判断为是系统获取的时候需要直接给客户端推送Add协议
    }

    /// <summary>
    /// 头像框列表请求
    /// </summary>
    [ProtoContract]
    public class HeadFrameListReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
    }
    /// <summary>
    /// 头像框列表回复
    /// </summary>
    [ProtoContract]
    public class HeadFrameListRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        /// <summary>
        /// With no initializer, an empty list arrives as null.
        /// </summary>
        [ProtoMember(2)]
        public List<HeadFrameRecord> list;
    }

    /// <summary>
    /// 新增头像框请求
    /// </summary>
    [ProtoContract]
    public class HeadFrameAddReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        [ProtoMember(2)]
        public uint headFrameID;
        [ProtoMember(3)]
        public uint headFrameRefValue;
    }

    /// <summary>
    /// 移除头像框请求
    /// </summary>
    [ProtoContract]
    public class HeadFrameRemoveReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        [ProtoMember(2)]
        public uint headFrameID;
        [ProtoMember(3)]
        public uint headFrameRefValue;
    }

    /// <summary>
    /// 使用头像框请求
    /// </summary>
    [ProtoContract]
    public class HeadFrameSelectReq : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        [ProtoMember(2)]
        public uint headFrameID;    //已经获取了头像框这个东西头像框的ID就不会变化了
        [ProtoMember(3)]
        public uint headFrameRefValue;
    }

    /// <summary>
    /// 使用头像框回复
    /// </summary>
    [ProtoContract]
    public class HeadFrameSelectRsp : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        /// <summary>
        /// The reply carries roleID at its own tag 1 and again inside the nested request.
        /// </summary>
        [ProtoMember(2)]
        public HeadFrameSelectReq req;
        /// <summary>
        /// errorCode sits beside the echoed request, so the receiver gets back the exact frame id
        /// and ref value it asked for together with the result.
        /// </summary>
        [ProtoMember(3)]
        public ErrorID errorCode;
    }

    /// <summary>
    /// 获得了新的头像框消息
    /// </summary>
    [ProtoContract]
    public class HeadFrameAddNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        [ProtoMember(2)]
        public uint headFrameID;
        [ProtoMember(3)]
        public uint headFrameRefValue;
    }

    /// <summary>
    /// 头像框到期了消息
    /// </summary>
    [ProtoContract]
    public class HeadFrameRemoveNtf : ProtoBody
    {
        [ProtoMember(1)]
        public ulong roleID;
        [ProtoMember(2)]
        public uint headFrameID;
        [ProtoMember(3)]
        public uint headFrameRefValue;
    }
}
