/*
 * Attaches one body type to a method, at most once per method, and exposes it through BodyType.
 */
using System;


namespace Protocols
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple=false)]
    public class ProtoBodyAttribute : System.Attribute
    {
        private readonly System.Type bodyType;

        public ProtoBodyAttribute(System.Type inType)
        {
            this.bodyType = inType;
        }

        public System.Type BodyType
        {
            get { return this.bodyType; }
        }
    }
}
