/*
 * Holds one item grant as a protobuf contract: an item id, a count that defaults to 1, and a
 * duration. It exposes these through the ICommonGameItem properties. Its subclass SecretZoneReward
 * is serialized under include tag 10.
 */
namespace Protocols
{
    [ProtoBuf.ProtoInclude(10, typeof(SecretZoneReward))]
    [ProtoBuf.ProtoContract]
    public class ItemAddInfo : ICommonGameItem
    {
        [ProtoBuf.ProtoMember(1)]
        public int itemId; //道具id

        [ProtoBuf.ProtoMember(2)]
        public int itemCount = 1; //道具数量

        [ProtoBuf.ProtoMember(3)]
        public int itemDuration; //duration: 物品时效

        public int ItemId
        {
            get { return itemId; }
            set { itemId = value; }
        }

        public int ItemCount
        {
            get { return itemCount; }
            set { itemCount = value; }
        }

        public int ItemDuration
        {
            get { return itemDuration;}
            set { itemDuration = value; }
        }

        public bool IsGameRes()
        {
            // Ids below 10000 count as game resources, so 9999 returns true and 10000 returns
            // false.
            return itemId < 10000;
        }
    }
}
