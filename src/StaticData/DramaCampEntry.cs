using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// A drama camp: its stages ("id,id,..."), the clothes the player wears in it ("type:id|type:id" per sex)
    /// and the friendship rewards, one per level: FriendshipDegree "degree;degree;..." with the male and
    /// female reward strings ("id,count,lefttime|...") of each level split by ';'.
    /// </summary>
    [ProtoContract]
    public class DramaCampEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name = string.Empty;

        [ProtoMember(3)]
        public readonly int DramaId;

        [ProtoMember(4)]
        public readonly int RankId;

        [ProtoMember(5)]
        public readonly string StageList = string.Empty;

        [ProtoMember(6)]
        public readonly string MaleCloth = string.Empty;

        [ProtoMember(7)]
        public readonly string FemaleCloth = string.Empty;

        [ProtoMember(8)]
        public readonly string FriendshipDegree = string.Empty;

        [ProtoMember(9)]
        public readonly string MaleFriendshipReward = string.Empty;

        [ProtoMember(10)]
        public readonly string FemaleFriendshipReward = string.Empty;

        private List<int> _stageList;

        public List<int> GetStageList()
        {
            if (_stageList == null)
            {
                _stageList = new List<int>();
                if (!string.IsNullOrEmpty(StageList))
                {
                    _stageList.AddRange(StageList.Split(',').Select(token => int.Parse(token)));
                }
            }

            return _stageList;
        }

        /// <summary>
        /// One entry per level: the degree it takes, with the male and female reward strings.
        /// </summary>
        public List<KeyValuePair<int, KeyValuePair<string, string>>> GetFriendshipRewardsList()
        {
            List<KeyValuePair<int, KeyValuePair<string, string>>> list = new List<KeyValuePair<int, KeyValuePair<string, string>>>();
            if (!string.IsNullOrEmpty(FriendshipDegree))
            {
                string[] degrees = FriendshipDegree.Split(';');
                string[] males = (MaleFriendshipReward ?? string.Empty).Split(';');
                string[] females = (FemaleFriendshipReward ?? string.Empty).Split(';');
                for (int i = 0; i < degrees.Length; i++)
                {
                    string male = i < males.Length ? males[i] : string.Empty;
                    string female = i < females.Length ? females[i] : string.Empty;
                    list.Add(new KeyValuePair<int, KeyValuePair<string, string>>(int.Parse(degrees[i]), new KeyValuePair<string, string>(male, female)));
                }
            }

            return list;
        }
    }
}
