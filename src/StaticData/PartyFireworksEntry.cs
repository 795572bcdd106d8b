/*
 * Holds one protobuf-serialized fireworks row: experience and scene activity modifiers with their
 * interval, maximum and initial shell counts, a shell spawn interval, a dropped item id and a
 * duration in seconds.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
	[ProtoContract]
	public class PartyFireworksEntry
	{
		[ProtoMember(1)]
		public readonly int Id;

		[ProtoMember(2)]
		public readonly int ExpAddModify;

		[ProtoMember(3)]
		public readonly int SceneActivityModify;

		[ProtoMember(4)]
		public readonly int ModifyInterval;

		[ProtoMember(5)]
		public readonly int MaxShellNum;

		[ProtoMember(6)]
		public readonly int DropItemId;

		[ProtoMember(7)]
		public readonly int DurationSec;

		[ProtoMember(8)]
		public readonly int InitShellNum;

		[ProtoMember(9)]
		public readonly int ShellSpawnInterval;
	}
}
