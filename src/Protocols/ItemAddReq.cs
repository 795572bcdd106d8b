/*
 * Defines the protobuf messages for adding items and for managing saved outfit groups. ItemAddReq
 * and ItemAddNtf both carry a list of ItemAddInfo with an action source and a dress-now flag, and
 * only the request adds a source module byte. An outfit group maps a wear slot to an item id.
 * GetClothesGroupRsp returns every group keyed by group id, SaveClothesGroupReq creates or updates
 * one, and the save and rename replies echo their request beside their error codes.
 */
using System.Collections.Generic;

namespace Protocols
{
    [ProtoBuf.ProtoContract]
    public class ItemAddReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public List<ItemAddInfo> listItems;      // 道具列表

        [ProtoBuf.ProtoMember(2)]
        public EItemActionSrc actionSrc;         // 使用来源

        [ProtoBuf.ProtoMember(3)]
        public byte moduleID;                    // 道具来源模块 EItemModuleSrc

        [ProtoBuf.ProtoMember(4)]
        public bool needDressNow;                // 立即装扮
    }

    [ProtoBuf.ProtoContract]
    public class ItemAddNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public List<ItemAddInfo> listItems;

        [ProtoBuf.ProtoMember(2)]
        public EItemActionSrc actionSrc;

        [ProtoBuf.ProtoMember(3)]
        public bool needDressNow;                // 立即装扮
    }


    [ProtoBuf.ProtoContract]
    public class ClothesGroupInfo
    {
        [ProtoBuf.ProtoMember(1)]
        public string clothesGroupName; //套装名

        [ProtoBuf.ProtoMember(2)]
        public Dictionary<int, int> dictClothesGroup = new Dictionary<int, int>(); //key是穿戴槽位, value是穿戴道具ID
    }

    /// <summary>
    /// 获取套装请求
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class GetClothesGroupReq : ProtoBody
    {

    }

    [ProtoBuf.ProtoContract]
    public class GetClothesGroupRsp : ProtoBody
    {
        //key: 套装ID
        //value:套装服装列表
        [ProtoBuf.ProtoMember(1)]
        public Dictionary<int, ClothesGroupInfo> dictClothesGroup;
    }

    /// <summary>
    /// 保存套装
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class SaveClothesGroupReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int clothesGroupId; //套装编号(用于修改套装) 0表示添加套装

        [ProtoBuf.ProtoMember(2)]
        public Dictionary<int, int> dictClothesGroup;

        [ProtoBuf.ProtoMember(3)]
        public string clothesGroupName;
    }

    [ProtoBuf.ProtoContract]
    public class SaveClothesGroupRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public SaveClothesGroupReq req;

        [ProtoBuf.ProtoMember(2)]
        public Dictionary<int, Protocols.Error.ErrorID> dictErrors;   //套装中每个ID错误值

        [ProtoBuf.ProtoMember(3)]
        public Protocols.Error.ErrorID error;                         //保存套装总体错误值

    }

    /// <summary>
    /// 修改套装名称
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class ChangeClothesGroupNameReq : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int clothesGroupId; //套装编号

        [ProtoBuf.ProtoMember(2)]
        public string groupName; //套装名
    }

    [ProtoBuf.ProtoContract]
    public class ChangeClothesGroupNameRsp : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public Error.ErrorID errorCode;

        /// <summary>
        /// Echoes the rename request, so the reply carries back the group id and the new name.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public ChangeClothesGroupNameReq req;
    }

    [ProtoBuf.ProtoContract]
    public class ItemXinDongLoudSpeakerUseNtf : ProtoBody
    {
        [ProtoBuf.ProtoMember(1)]
        public int count;                               //剩余数量
    }

}
