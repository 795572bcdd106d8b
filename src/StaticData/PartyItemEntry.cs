/*
 * Holds one protobuf-serialized party item row: type, item id, respawn interval, a position index
 * and index count, and a description string.
 */
using System;
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
	[ProtoContract]
	public class PartyItemEntry
	{
		[ProtoMember(1)]
		public readonly int Id;

		[ProtoMember(2)]
		public readonly int Type;

		[ProtoMember(3)]
		public readonly int ItemId;

		[ProtoMember(4)]
		public readonly int RespawnInterval;

		[ProtoMember(5)]
		public readonly int UsePosIndex;

		[ProtoMember(6)]
		public readonly int PosIndexCount;

		[ProtoMember(7)]
		public readonly string Desc;
	}
}
