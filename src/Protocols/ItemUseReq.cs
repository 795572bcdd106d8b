/*
 * Protobuf-net request body for using an item, carrying column, item id, count and target id as
 * varint fields matched by tag number, not declaration order.
 */
using ProtoBuf;
using Network;

namespace Protocols
{
	[ProtoContract]
	public class ItemUseReq : ProtoBody
	{
		[ProtoMember(1, IsRequired = false, Name = "col", DataFormat = DataFormat.TwosComplement)]
		public int col;

		[ProtoMember(2, IsRequired = false, Name = "itemId", DataFormat = DataFormat.TwosComplement)]
		public int itemId;

		[ProtoMember(4, IsRequired = false, Name = "targetId", DataFormat = DataFormat.TwosComplement)]
		public ulong targetId;

		/// <summary>
		/// When the message has no count field, the initializer leaves count at 1.
		/// </summary>
		[ProtoMember(3, IsRequired = false, Name = "count", DataFormat = DataFormat.TwosComplement)]
		public int count = 1;
	}
}
