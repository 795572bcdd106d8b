using System;
using System.Collections.Generic;
using ProtoBuf;
using Protocols;

namespace StaticData
{
    /// <summary>
    /// A kind of scouting in the guild boss scout phase (keyed by the scout type): its price (PayType,
    /// CostMoneyNum), the scouting points it adds and the resources it gives ("id,amount|id,amount").
    /// </summary>
    [ProtoContract]
    public class GuildBossScountPhaseConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly int PayType;

        [ProtoMember(3)]
        public readonly int CostMoneyNum;

        [ProtoMember(4)]
        public readonly int AddScountNum;

        [ProtoMember(5)]
        public readonly string RewardResource = string.Empty;

        public List<GameResourceItem> GetRewardGameResourceItem()
        {
            List<GameResourceItem> list = new List<GameResourceItem>();
            if (!string.IsNullOrEmpty(RewardResource))
            {
                foreach (string each in RewardResource.Split('|'))
                {
                    string[] idAmount = each.Split(',');
                    if (idAmount.Length > 1)
                    {
                        GameResourceItem item = new GameResourceItem();
                        item.type = (GameResourceTypes)(Int16)int.Parse(idAmount[0]);
                        item.amount = int.Parse(idAmount[1]);
                        list.Add(item);
                    }
                }
            }

            return list;
        }
    }
}
