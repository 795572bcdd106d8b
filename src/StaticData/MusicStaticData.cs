/*
 * Describes one music track as protobuf members: id, music and singer names, type, zone, label,
 * time, BPM, resource, cover and icon paths, a flag and a pas de deux count.
 */
using ProtoBuf;

namespace StaticData
{
    [ProtoContract]
    public class MusicStaticData 
    {
        [ProtoMember(1)]
        public readonly int MusicId;

        [ProtoMember(2)]
        public readonly string MusicName;

        [ProtoMember(3)]
        public readonly string SongerName;

        [ProtoMember(4)]
        public readonly int MusicType;

        [ProtoMember(5)]
        public readonly int MusicZone;

        [ProtoMember(6)]
        public readonly int Lable;

        [ProtoMember(7)]
        public readonly int Time;

        /// <summary>
        /// BPM is the only float member; every other numeric field here is an int.
        /// </summary>
        [ProtoMember(8)]
        public readonly float BPM;

        [ProtoMember(9)]
        public readonly string MusicResource;

        [ProtoMember(10)]
        public readonly string Cover;

        [ProtoMember(11)]
        public readonly string IconPath;

        [ProtoMember(12)]
        public readonly int Flag;
        
        [ProtoMember(13)]
        public readonly int PasDeDeuxNum;

    }
}
