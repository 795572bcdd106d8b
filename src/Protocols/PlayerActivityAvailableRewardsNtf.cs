/*
 * Protobuf message carrying a list of activity IDs that have rewards available to claim.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace Protocols
{
    [ProtoContract]
    public class PlayerActivityAvailableRewardsNtf : ProtoBody
    {
        [ProtoMember(1)]
        public List<int> AvailableRewardsActivityIds = new List<int>();  //不能领取时服务器清空
    }
}
