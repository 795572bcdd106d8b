/*
 * Read-only entry filled by protobuf-net from fields tagged 1 to 12; the tag numbers, not the
 * names, identify each value.
 */
using System;
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
	#region LoverDateQuestConf.cs
	
	[ProtoContract]
	public class LoverDateQuestConf
	{
		[ProtoMember(1)]
		public readonly int Id;
		[ProtoMember(2)]
		public readonly int Catalog;
		[ProtoMember(3)]
		public readonly int Type;
		/// <summary>
		/// Unlike Name, Desc and the reward strings, Filter has no empty default, so it stays null
		/// when absent.
		/// </summary>
		[ProtoMember(4)]
		public readonly string Filter;
		[ProtoMember(5)]
		public readonly int Param;
		[ProtoMember(6)]
		public readonly string Name = string.Empty;
		[ProtoMember(7)]
		public readonly string Desc = string.Empty;
		[ProtoMember(8)]
		public readonly int Reward1;
		[ProtoMember(9)]
		public readonly int Reward2;
		[ProtoMember(10)]
		public readonly string MaleReward = string.Empty;
		[ProtoMember(11)]
		public readonly string FemaleReward = string.Empty;
		[ProtoMember(12)]
		public readonly int CountType;
	}
	
	#endregion
}
