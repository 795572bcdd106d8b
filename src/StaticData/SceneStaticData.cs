/*
 * Describes one scene record of string and integer columns, filled as readonly fields by
 * StaticDataLoader through reflection and serialized by protobuf-net under tags one to eight.
 */
using System;
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class SceneStaticData
    {

        [ProtoMember(1)]
        public readonly Int32 Id;

        [ProtoMember(2)]
        public readonly String Desc;

        [ProtoMember(3)]
        public readonly String ResName;

        [ProtoMember(4)]
        public readonly String StageAtlas;

        [ProtoMember(5)]
        public readonly String StageIcon;

        [ProtoMember(6)]
        public readonly String ScreenAtlas;

        [ProtoMember(7)]
        public readonly String ScreenIcon;

        [ProtoMember(8)]
        public readonly Int32 OpenInWaitroom;

    }
}
