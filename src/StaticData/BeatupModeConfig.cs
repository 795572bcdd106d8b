/*
 * Carries a mode's scoring configuration as protobuf members: an Id, ConstantA, decimal scale and
 * ratio values, and two range strings. Decode passes each range string to the base class's
 * DecodeRangeRatio together with its matching dictionary. The dictionaries are not protobuf
 * members, so Decode fills them from the strings, and it has to run after those strings are
 * loaded.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace StaticData
{
    [ProtoContract]
    public class BeatupModeConfig : ModeConfig
    {
		[ProtoMember(1)]
		public readonly int Id;

		/// <summary>
		/// Initializers such as 300 here are the values a field holds when the constructor runs and
		/// the loaded data does not set that tag.
		/// </summary>
		[ProtoMember(2)]
		public readonly int ConstantA = 300;

		[ProtoMember(3)]
		public readonly decimal ScaleMiss;

		[ProtoMember(4)]
		public readonly decimal ScaleBad = 0.5m;

		[ProtoMember(5)]
		public readonly decimal ScaleGood = 0.6m;

		[ProtoMember(6)]
		public readonly decimal ScaleGreat = 0.85m;

		[ProtoMember(7)]
		public readonly decimal ScalePerfect = 1.0m;

		[ProtoMember(8)]
		public readonly decimal RatioEasy = 1.0m;

		[ProtoMember(9)]
		public readonly decimal RatioNormal = 1.5m;

		[ProtoMember(10)]
		public readonly decimal RatioHard = 2.0m;

		[ProtoMember(11)]
		public readonly decimal RatioClick = 1.0m;

		[ProtoMember(12)]
		public readonly decimal RatioPressB = 1.0m;

		[ProtoMember(13)]
		public readonly decimal RatioPressE = 1.5m;

		[ProtoMember(14)]
		public readonly decimal RatioC = 0.1m;

		[ProtoMember(15)]
		public readonly decimal RatioEM = 0.8m;

		[ProtoMember(16)]
		public readonly decimal RatioNM = 1.0m;

		[ProtoMember(17)]
		public readonly decimal RatioHM = 1.2m;

		[ProtoMember(18)]
		public readonly decimal RatioEN = 0.8m;

		[ProtoMember(19)]
		public readonly decimal RatioNN = 1.0m;

		[ProtoMember(20)]
		public readonly decimal RatioHN = 1.2m;

		[ProtoMember(21)]
		public readonly string ComboRange = "9:0.1|29:0.2";

		[ProtoMember(22)]
		public readonly string CPerfectRange = "9:0.1|29:0.2";

		/// <summary>
		/// Not part of the contract; Decode fills it from ComboRange in the format DecodeRangeRatio
		/// expects.
		/// </summary>
		public Dictionary<int, decimal> DictComboRange = new Dictionary<int, decimal>();

		/// <summary>
		/// Not part of the contract; Decode fills it from CPerfectRange.
		/// </summary>
		public Dictionary<int, decimal> DictCPerfectRange = new Dictionary<int, decimal>();

		public override void Decode()
        {
            DecodeRangeRatio(ComboRange, DictComboRange);
            DecodeRangeRatio(CPerfectRange, DictCPerfectRange);
        }
    }
}
