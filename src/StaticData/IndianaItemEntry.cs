/*
 * Holds one read-only record of static item data, filled by protobuf-net deserialization; each
 * field's ProtoMember number is its key in the serialized data, so renumbering a field breaks
 * reading of existing data.
 */
using System;
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
	#region IndianaItemEntry.cs
	
	[ProtoContract]
	public class IndianaItemEntry
	{
		[ProtoMember(1)]
		public readonly int Id;
		[ProtoMember(2)]
		public readonly int Type;
		[ProtoMember(3)]
		public readonly string MaleItem;
		[ProtoMember(4)]
		public readonly string FemaleItem;
		[ProtoMember(5)]
		public readonly int IsRecommend;
		[ProtoMember(6)]
		public readonly int CodeNum;
		[ProtoMember(7)]
		public readonly int OpenMinCodeNum;
		[ProtoMember(8)]
		public readonly int TurnNum;
		[ProtoMember(9)]
		public readonly string CompensateItem;
		[ProtoMember(10)]
		public readonly int Price;
	}
	
	#endregion
}
