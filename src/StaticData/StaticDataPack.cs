/*
 * Nests records for protobuf-net: a multi-table maps string keys to tables, each table maps int
 * keys to packs, and each pack holds one record.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class StaticDataPack
    {
        /// <summary>
        /// DynamicType makes protobuf-net write the runtime type along with the value, so obj reads
        /// back as its concrete record type.
        /// </summary>
        [ProtoMember(1, DynamicType = true)]
        public object obj;
    }

    [ProtoContract]
    public class StaticDataTableProto
    {
        [ProtoMember(1)]
        public Dictionary<int, StaticDataPack> datas;
    }

    [ProtoContract]
    public class StaticDataMultiTableProto
    {
        [ProtoMember(1)]
        public Dictionary<string, StaticDataTableProto> tables;
    }
}
