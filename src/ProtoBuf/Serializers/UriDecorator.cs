/*
 * Wraps a string serializer so that Uri values are stored as text: writing passes AbsoluteUri to
 * the tail, and reading rebuilds a Uri from the tail's string.
 */
using System;
using ProtoBuf.Meta;
using Serializer = ProtoBuf.Meta.TypeModel;
namespace ProtoBuf.Serializers
{
    sealed class UriDecorator : ProtoDecoratorBase
    {
        static readonly Type expectedType = typeof(Uri);
        public UriDecorator(TypeModel model, IProtoSerializer tail) : base(tail) {}
        public override Type ExpectedType { get { return expectedType; } }
        public override bool RequiresOldValue { get { return false; } }
        public override bool ReturnsValue { get { return true; } }
        public override void Write(object value, ProtoWriter dest)
             => Tail.Write(((Uri)value).AbsoluteUri, dest);
        public override object Read(object value, ProtoReader source)
        {
            string s = (string)Tail.Read(null, source);
            // An empty string reads back as null instead of a Uri.
            return s.Length == 0 ? null : new Uri(s);
        }
    }
}
