/*
 * Read-only entry deserialized by protobuf-net, holding background, item-list and begin and end
 * time strings alongside activity IDs; GetConfID reports Id.
 */
using ProtoBuf;
using UnityEngine;

namespace StaticData
{
	#region MallRecommendConf.cs
	
	[ProtoContract]
	public class MallRecommendConf : ActivityStaticDataObj
	{
		[ProtoMember(1)]
		public readonly int Id;
		[ProtoMember(2)]
		public readonly int ActivityId;
		[ProtoMember(3)]
		public readonly string BackgroundPath;
		[ProtoMember(4)]
		public readonly string BackgroundName;
		[ProtoMember(5)]
		public readonly string MaleItemList;
		[ProtoMember(6)]
		public readonly string FemaleItemList;
		[ProtoMember(7)]
		public readonly string BeginTime;
		[ProtoMember(8)]
		public readonly string EndTime;
        /// <summary>
        /// Tags 9 and 10 follow the first eight, so any added field needs a new, unused tag number.
        /// </summary>
        [ProtoMember(9)]
        public readonly int MaleItemListActivityId;
        [ProtoMember(10)]
        public readonly int FemaleItemListActivityId;

		/// <summary>
		/// Returns Id rather than ActivityId or either item-list activity ID as the entry's key.
		/// </summary>
		public int GetConfID()
		{
			return Id;
		}
	}
	
	#endregion
}
