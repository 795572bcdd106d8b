/*
 * Declares the protobuf-net contracts for the Indiana messages. They cover a result-query reply
 * with per-player entries keyed by ulong, a reply with the player's own records and announcement
 * items, three signal messages with no members, and a code-purchase notification. Many collections
 * and strings are set at declaration, so a newly constructed instance holds empty values instead
 * of null.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols.Error;

namespace Protocols
{
	[ProtoContract]
	public class PlayerIndianaResultQueryRsp : ProtoBody
	{
		/// <summary>
		/// Tags 4 and 5 are declared before 1, 2 and 3. Only the tag numbers matter on the wire, so
		/// declaration order can change freely, but the numbers cannot.
		/// </summary>
		[ProtoMember(4)]
		public ulong RewardRoleId;
		[ProtoMember(5)]
		public string RewardCode = string.Empty;

		[ProtoMember(1)]
		public ErrorID errorId;

		[ProtoMember(2)]
		public int entryId;

		[ProtoMember(3)]
		public Dictionary<ulong, IndianaPlayer> playerList = new Dictionary<ulong, IndianaPlayer>();

		[ProtoMember(6)]
		public int Turn;
	}

	[ProtoContract]
	public class PlayerMyIndianaRecordReq : ProtoBody
	{
	}

	[ProtoContract]
	public class MyIndianaRecordItem : ProtoBody
	{
		[ProtoMember(1)]
		public DateTime dtPhase;

		[ProtoMember(2)]
		public int turn;

		[ProtoMember(3)]
		public string item;

		/// <summary>
		/// A list of pairs rather than a dictionary, so the same string can appear more than once
		/// with different counts.
		/// </summary>
		[ProtoMember(4)]
		public List<KeyValuePair<string, int>> records = new List<KeyValuePair<string, int>>();
	}

	[ProtoContract]
	public class IndianaAnnouncementItem : ProtoBody
	{
		[ProtoMember(1)]
		public DateTime dtPhase;

		[ProtoMember(2)]
		public int turn;

		[ProtoMember(3)]
		public int entryId;

		[ProtoMember(4)]
		public ulong rewardRoleId;

		[ProtoMember(5)]
		public string rewardRoleName;

		[ProtoMember(6)]
		public string rewardItem = string.Empty;
	}

	[ProtoContract]
	public class PlayerMyIndianaRecordRsp : ProtoBody
	{
		[ProtoMember(1)]
		public ErrorID errorId;

		[ProtoMember(2)]
		public List<MyIndianaRecordItem> recordList = new List<MyIndianaRecordItem>();

		[ProtoMember(3)]
		public List<IndianaAnnouncementItem> announcementList = new List<IndianaAnnouncementItem>();
	}

	[ProtoContract]
	public class IndianaClientCloseUI : ProtoBody
	{
	}

	[ProtoContract]
	public class IndianaCloseNtf : ProtoBody
	{
	}

	[ProtoContract]
	public class IndianaRewardableNtf : ProtoBody
	{
	}

	[ProtoContract]
	public class IndianaCodeBuyNtf : ProtoBody
	{
		[ProtoMember(1)]
		public int EntryId;

		[ProtoMember(2)]
		public string RoleName;

		[ProtoMember(3)]
		public List<string> CodeList = new List<string>();

		/// <summary>
		/// ESex is written as its integer value, so renumbering that enum changes what existing
		/// messages decode to.
		/// </summary>
		[ProtoMember(4)]
		public ESex Sex;
	}
}
