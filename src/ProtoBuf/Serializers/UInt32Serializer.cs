/*
 * A protobuf-net serializer for UInt32 values. Read ignores the value passed in and returns what
 * ProtoReader.ReadUInt32 reads. Write unboxes the object as UInt32 for ProtoWriter.
 */
using System;
using ProtoBuf.Meta;
using Serializer = ProtoBuf.Meta.TypeModel;
namespace ProtoBuf.Serializers
{
    sealed class UInt32Serializer : IProtoSerializer
    {
        static readonly Type expectedType = typeof(UInt32);
        public UInt32Serializer(TypeModel model)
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
            return source.ReadUInt32();
        }
        public void Write(object value, ProtoWriter dest)
        {
            ProtoWriter.WriteUInt32((UInt32)value, dest);
        }
    }
}
