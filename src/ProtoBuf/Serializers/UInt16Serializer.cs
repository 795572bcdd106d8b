/*
 * A protobuf-net serializer for UInt16 values. Read ignores the incoming value and returns what
 * ProtoReader.ReadUInt16 reads. Write casts the boxed object to UInt16 before ProtoWriter writes
 * it.
 */
using System;
using ProtoBuf.Meta;
using Serializer = ProtoBuf.Meta.TypeModel;
namespace ProtoBuf.Serializers
{
    class UInt16Serializer : IProtoSerializer
    {
        static readonly Type expectedType = typeof(UInt16);
        /// <summary>
        /// No previous value is needed, and the read value is returned for the caller to assign.
        /// </summary>
        bool IProtoSerializer.RequiresOldValue {get { return false; }}
        bool IProtoSerializer.ReturnsValue {get { return true; }}
        /// <summary>
        /// The model is accepted but not used.
        /// </summary>
        public UInt16Serializer(TypeModel model)
        {
            
        }
        public virtual Type ExpectedType { get { return expectedType; } }
        public virtual object Read(object value, ProtoReader source)
        {
            return source.ReadUInt16();
        }
        public virtual void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt16((UInt16)value, dest);
        }
    }
}
