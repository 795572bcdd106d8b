/*
 * Describes one emotion animation row as protobuf members: an Id, an animation name and AniId, and
 * icon name and path strings.
 */
using StaticData;
using UnityEngine;
using ProtoBuf;

namespace StaticData
{
	[ProtoContract]
	public class EmotionAnimationEntry
	{
		[ProtoMember(1)]
		public readonly int Id;

		[ProtoMember(2)]
		public readonly string AniName;

		[ProtoMember(3)]
		public readonly string IconName;

		[ProtoMember(4)]
		public readonly string IconPath;

		[ProtoMember(5)]
		public readonly int AniId;
	}
}
