/*
 * Read-only record of an Id with two weights, populated by protobuf-net from tagged fields 1 to 3.
 */
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
	#region IndianaProbalilityRevise.cs
	
	[ProtoContract]
	public class IndianaProbalilityRevise
	{
		[ProtoMember(1)]
		public readonly int Id;
		[ProtoMember(2)]
		public readonly int PriceWeight;
		[ProtoMember(3)]
		public readonly int ModifyWeight;
	}
	
	#endregion
}
