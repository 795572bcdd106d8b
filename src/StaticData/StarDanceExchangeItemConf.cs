/*
 * Read-only exchange entry deserialized by protobuf-net, giving male and female item strings, a
 * MaxTimes limit and a Cost.
 */
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
	#region StarDanceExchangeItemConf.cs
	
	[ProtoContract]
	public class StarDanceExchangeItemConf
	{
		[ProtoMember(1)]
		public readonly int Id;
		[ProtoMember(2)]
		public readonly string MaleItem;
		[ProtoMember(3)]
		public readonly string FemaleItem;
		[ProtoMember(4)]
		public readonly int MaxTimes;
		[ProtoMember(5)]
		public readonly int Cost;
	}
	
	#endregion
}
