/*
 * A protobuf-net serializer for UInt64 values. Read ignores the existing value and returns what
 * ProtoReader.ReadUInt64 reads. Write unboxes the object as UInt64 for ProtoWriter.
 */
using System;
using ProtoBuf.Meta;
using Serializer = ProtoBuf.Meta.TypeModel;
namespace ProtoBuf.Serializers
{
    sealed class UInt64Serializer : IProtoSerializer
    {
        static readonly Type expectedType = typeof(UInt64);
        public UInt64Serializer(TypeModel model)
        {
            
        }
        /// <summary>
        /// No old value is required, and callers take the returned value from Read.
        /// </summary>
        bool IProtoSerializer.RequiresOldValue {get { return false; }}
        bool IProtoSerializer.ReturnsValue {get { return true; }}
        public Type ExpectedType { get { return expectedType; } }
        public object Read(object value, ProtoReader source)
        {
            return source.ReadUInt64();
        }
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt64((UInt64)value, dest);
        }
    }
}
