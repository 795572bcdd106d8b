/*
 * Messages for the collected-song list. The list request has no fields of its own, and the reply
 * carries song ids as ints. The collect and remove requests each name one int songId, and the
 * collect reply nests the original request next to an ErrorID.
 */
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
    /// <summary>
    /// 客户端请求收藏列表数据
    /// </summary>
    [ProtoContract]
    public class GetCollectedSongListReq : ProtoBody
    {

    }

    /// <summary>
    /// 列表数据回复
    /// </summary>
    [ProtoContract]
    public class GetCollectedSongListRsp : ProtoBody
    {
        /// <summary>
        /// With no initializer, an empty list writes nothing on the wire, so the receiver gets null
        /// here rather than an empty list.
        /// </summary>
        [ProtoMember(1)]
        public List<int> listSong;
    }

    /// <summary>
    /// 收藏请求
    /// </summary>
    [ProtoContract]
    public class CollectSongReq : ProtoBody
    {
        [ProtoMember(1)]
        public int songId;
    }
    
    /// <summary>
    /// 收藏回复
    /// </summary>
    [ProtoContract]
    public class CollectSongRsp : ProtoBody
    {
        [ProtoMember(1)]
        public CollectSongReq req;
        [ProtoMember(2)]
        public ErrorID error;
    }

    /// <summary>
    /// 移除请求
    /// </summary>
    [ProtoContract]
    public class UnCollectSongReq : ProtoBody
    {
        [ProtoMember(1)]
        public int songId;
    }
}
