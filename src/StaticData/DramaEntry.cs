/*
 * Declares protobuf-serialisable static data records for drama stages and dramas, whose readonly
 * fields are filled during deserialisation and matched by their ProtoMember tag numbers.
 * DramaEntry also turns its comma-separated CampList text into a cached list of integers on first
 * request.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System.Collections.Generic;
using System.Linq;

namespace StaticData
{
	[ProtoContract]
	public class DramaStageEntry
	{
		[ProtoMember(1)]
		public readonly int Id;

		[ProtoMember(2)]
		public readonly int Type;

		[ProtoMember(3)]
		public readonly string Name = string.Empty;

		[ProtoMember(4)]
		public readonly int ThewCost;

        [ProtoMember(5)]
        public readonly int Quest;

        [ProtoMember(6)]
        public readonly int BossID;

        [ProtoMember(7)]
        public readonly int SceneId;

        [ProtoMember(8)]
        public readonly int Difficulty;

        [ProtoMember(9)]
        public readonly int DanceMode;

        [ProtoMember(10)]
        public readonly int SongId;

        [ProtoMember(11)]
        public readonly int BPM;

		[ProtoMember(12)]
		public readonly int NextStage;

		[ProtoMember(13)]
		public readonly int Star1;

		[ProtoMember(14)]
		public readonly int Star2;

		[ProtoMember(15)]
		public readonly int Star3;

		[ProtoMember(16)]
		public readonly int CampId;

		[ProtoMember(17)]
		public readonly int FriendshipMin;

		[ProtoMember(18)]
		public readonly int FriendshipMax;

		[ProtoMember(19)]
		public readonly int RankId;
	}

    [ProtoContract]
    public class DramaEntry
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string Name = string.Empty;

        [ProtoMember(3)]
        public readonly string CampList;

        [ProtoMember(4)]
        public readonly string Atlas;

        [ProtoMember(5)]
        public readonly string Icon;

        /// <summary>
        /// Parsed form of CampList; it stays null until the first GetCampList call fills it.
        /// </summary>
        private List<int> _campList;

        public List<int> GetCampList()
        {
            // Parsing happens once, and later calls return this same list instance, so changes a
            // caller makes to it are kept.
            if (_campList == null)
            {
                _campList = new List<int>();
                // A null or empty CampList gives an empty list.
                if (!string.IsNullOrEmpty(CampList))
                {
                    // For example, "3,5" gives [3, 5]; int.Parse throws on any token that is not a
                    // number, including the empty token after a trailing comma.
                    int[] item = CampList.Split(',').Select(token => int.Parse(token)).ToArray();
                    _campList.AddRange(item);
                }
            }

            return _campList;
        }
    }
}
