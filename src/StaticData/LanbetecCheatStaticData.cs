/*
 * Holds one protobuf-serialized row of string settings (name, val, envApply, modeApply, desc),
 * extends ActivityStaticDataObj and exposes its Id through GetConfID.
 */
using ProtoBuf;

namespace StaticData
{
	[ProtoContract]
	public class LanbetecCheatStaticData : ActivityStaticDataObj
	{
		[ProtoMember(1)]
		public readonly int Id;

		[ProtoMember(2)]
		public readonly string name;

		[ProtoMember(3)]
		public readonly string val;

		[ProtoMember(4)]
		public readonly string envApply;

		[ProtoMember(5)]
		public readonly string modeApply;

		[ProtoMember(6)]
		public readonly string desc;

		/// <summary>
		/// Returns the tag 1 Id unchanged, so the config id and Id are always the same value.
		/// </summary>
		public int GetConfID()
		{
			return Id;
		}
	}
}
