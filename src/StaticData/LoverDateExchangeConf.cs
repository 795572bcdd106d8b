/*
 * Read-only record linking an Id to an Items string and a LoveValue, read through protobuf-net.
 */
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
	#region LoverDateExchangeConf.cs
	
	[ProtoContract]
	public class LoverDateExchangeConf
	{
		[ProtoMember(1)]
		public readonly int Id;
		[ProtoMember(2)]
		public readonly string Items = string.Empty;
		[ProtoMember(3)]
		public readonly int LoveValue;
	}
	
	#endregion
}
