/*
 * Read-only suit record keyed by Id, deserialized with protobuf-net.
 */
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
	#region LoverDateSuitConf.cs
	
	[ProtoContract]
	public class LoverDateSuitConf
	{
		[ProtoMember(1)]
		public readonly int Id;
		/// <summary>
		/// Name, unlike the suit strings, is null when absent.
		/// </summary>
		[ProtoMember(2)]
		public readonly string Name;
		[ProtoMember(3)]
		public readonly string MaleSuit = string.Empty;
		[ProtoMember(4)]
		public readonly string FemaleSuit = string.Empty;
	}
	
	#endregion
}
