/*
 * Defines the static-data records that protobuf-net deserializes for items, animations, levels,
 * the manual reward and quest tables, and the scoring settings of play modes. The tagged fields
 * are readonly, so a value comes either from a field initializer or from the deserializer. Several
 * records also carry untagged members that are worked out from the loaded strings and ids by an
 * explicit call afterwards. These calls are ItemStaticData.OnInit,
 * ManulLevelConf.GetNextRewardTime, ManulLevelLimitRewardConf.ParseTime,
 * ManulQuestChainTemplate.Parse and ModeConfig.OnInit. Those untagged members are never
 * serialized, so they stay empty or default until that call runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ProtoBuf;
using Protocols;
using UnityEngine;
using System.Xml.Serialization;
namespace StaticData
{
	/// <summary>
	/// Item静态数据定义
	/// </summary>
	[ProtoContract]
	public class ItemStaticData
	{
		/// <summary>
		/// The number in each ProtoMember is the field's tag in the encoded data, not its position
		/// in the class; renumbering or reusing a tag makes previously encoded data load into the
		/// wrong field.
		/// </summary>
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			Type;
		
		[ProtoMember(3)]
		public readonly String
			Name;
		
		[ProtoMember(4)]
		public readonly String
			Icon;
		
		[ProtoMember(5)]
		public readonly String
			IconPath;
		
		[ProtoMember(6)]
		public readonly Int32
			CanUse;
		
		[ProtoMember(7)]
		public readonly String
			ItemUseScript;
		
		[ProtoMember(8)]
		public readonly String
			ScriptParam;
		
		[ProtoMember(9)]
		public readonly Int32
			MaxCarryCount;
		
		[ProtoMember(10)]
		public readonly Int32
			BagMaxStackCount;
		
		[ProtoMember(11)]
		public readonly Int32
			Sex;
		
		[ProtoMember(12)]
		public readonly String
			ModuleName;
		
		[ProtoMember(13)]
		public readonly Int32
			LevelReq;
		
		[ProtoMember(14)]
		public readonly Int32
			VIPLevelReq;
		
		[ProtoMember(15)]
		public readonly Int32
			PopularReq;
		
		/// <summary>
		/// Unlike its neighbours this member is protected, so code outside the class hierarchy
		/// cannot read it, yet the tag still maps it during deserialization.
		/// </summary>
		[ProtoMember(16)]
		protected readonly Int32
			CostCount;
		
		[ProtoMember(17)]
		public readonly DateTime
			Timeout;
		
		[ProtoMember(18)]
		public readonly Int32
			StackType;
		
		[ProtoMember(19)]
		public readonly Int32
			CooldownType;
		
		[ProtoMember(20)]
		public readonly Int32
			CooldownDuration;
		
		[ProtoMember(21)]
		public readonly String
			Desc;
		
		[ProtoMember(22)]
		public readonly String
			Tips;
		
		[ProtoMember(23)]
		public readonly Int32
			SuitId;
		
		/// <summary>
		/// BuffIdN and BuffTimeN form five fixed pairs; OnInit turns the pairs whose id is positive
		/// into ListBuff entries.
		/// </summary>
		[ProtoMember(24)]
		public readonly Int32
			BuffId1;
		
		[ProtoMember(25)]
		public readonly Int32
			BuffTime1;
		
		[ProtoMember(26)]
		public readonly Int32
			BuffId2;
		
		[ProtoMember(27)]
		public readonly Int32
			BuffTime2;
		
		[ProtoMember(28)]
		public readonly Int32
			BuffId3;
		
		[ProtoMember(29)]
		public readonly Int32
			BuffTime3;
		
		[ProtoMember(30)]
		public readonly Int32
			BuffId4;
		
		[ProtoMember(31)]
		public readonly Int32
			BuffTime4;
		
		[ProtoMember(32)]
		public readonly Int32
			BuffId5;
		
		[ProtoMember(33)]
		public readonly Int32
			BuffTime5;
		
		[ProtoMember(34)]
		public readonly Int32
			IsCoupleItem;
		
		[ProtoMember(35)]
		public readonly Int32
			IsCoupleCloth;
		
		[ProtoMember(36)]
		public readonly String
			EffectInfo;
		
		[ProtoMember(37)]
		public readonly Int32
			IsMaskSex;
		
		[ProtoMember(38)]
		public readonly String
			VersionNumber;
		
		[ProtoMember(39)]
		public readonly Int32
			Resource;
		
		[ProtoMember(40)]
		public readonly Int32
			Quality;
		
		/// <summary>
		/// Not tagged, so it is empty after loading until OnInit fills it.
		/// </summary>
		public List<BuffTemplate> ListBuff = new List<BuffTemplate>();
		
		public ItemStaticData()
		{
		}
		
		/// <summary>
		/// Collects the five buff id/time pairs into ListBuff, keeping slot order and dropping any
		/// pair whose id is zero or negative, even when its time is set.
		/// </summary>
		public void OnInit()
		{
			// The empty-list check keeps a repeated call from adding the same buffs twice; if
			// every id is non-positive the list stays empty and a later call simply rebuilds
			// nothing again.
			if (ListBuff.Count == 0)
			{
				BuffTemplate[] buffs = new BuffTemplate[]
				{
					new BuffTemplate { Id = this.BuffId1, Time = this.BuffTime1 },
					new BuffTemplate { Id = this.BuffId2, Time = this.BuffTime2 },
					new BuffTemplate { Id = this.BuffId3, Time = this.BuffTime3 },
					new BuffTemplate { Id = this.BuffId4, Time = this.BuffTime4 },
					new BuffTemplate { Id = this.BuffId5, Time = this.BuffTime5 }
				};
				foreach (BuffTemplate current in buffs)
				{
					// Example: ids 101, 0, 205, 0, -1 give a list of two entries, 101 and then
					// 205, each with its own time.
					if (current.Id > 0)
					{
						this.ListBuff.Add(current);
					}
				}
			}
		}
		
		/// <summary>
		/// Each Is* check casts the raw Type number to EItemType and hands it to ItemTypeFilter; a
		/// number with no matching enum member is still cast and passed on.
		/// </summary>
		public bool IsEquip()
		{
			return ItemTypeFilter.IsEquip((EItemType)this.Type);
		}
		
		public bool IsCloth()
		{
			return ItemTypeFilter.IsCloth((EItemType)this.Type);
		}
		
		public bool IsAccessory()
		{
			return ItemTypeFilter.IsAccessory((EItemType)this.Type);
		}
		
		public bool IsJewelry()
		{
			return ItemTypeFilter.IsJewelry((EItemType)this.Type);
		}
		
		public bool IsProps()
		{
			return ItemTypeFilter.IsProps((EItemType)this.Type);
		}
	}
	
	/// <summary>
	/// One animation row keyed by Id with up to three animation name strings.
	/// </summary>
	[ProtoContract]
	public class AccessoryAnimaStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly String
			Animation1;
		
		[ProtoMember(3)]
		public readonly String
			Animation2;
		
		[ProtoMember(4)]
		public readonly String
			Animation3;
		
		public AccessoryAnimaStaticData()
		{
		}
	}

	[ProtoContract]
	public class PlayerAnimaStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly String
			Animation;
		
		public PlayerAnimaStaticData()
		{
		}
	}

	[ProtoContract]
	public class HandEffectStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly String
			EffectName;
		
		public HandEffectStaticData()
		{
		}
	}

	[ProtoContract]
	public class SpecialItemResStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly String
			Icon;
		
		[ProtoMember(3)]
		public readonly String
			IconPath;
		
		[ProtoMember(4)]
		public readonly String
			Res;
		
		public SpecialItemResStaticData()
		{
		}
	}

	/// <summary>
	/// Links an item id to a Gorgeous value under its own row Id.
	/// </summary>
	[ProtoContract]
	public class HalosGorgeousConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			ItemId;
		
		[ProtoMember(3)]
		public readonly Int32
			Gorgeous;
		
		public HalosGorgeousConf()
		{
		}
	}

	[ProtoContract]
	public class ItemAutoDownloadStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly String
			VersionNumber;

		public ItemAutoDownloadStaticData()
		{
		}
	}


	[ProtoContract]
	public class LevelStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			Exp;
		
		[ProtoMember(3)]
		public readonly Int32
			TotalExp;
		
		public LevelStaticData()
		{
		}
	}
	

	[ProtoContract]
	public class LevelUpRewardConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Level;
		
		[ProtoMember(2)]
		public readonly String
			MaleRewardItem;
		
		[ProtoMember(3)]
		public readonly String
			FemaleRewardItem;
		
		[ProtoMember(4)]
		public readonly String
			ResourceReward;
		
		[ProtoMember(5)]
		public readonly String
			VipMaleRewardItem;
		
		[ProtoMember(6)]
		public readonly String
			VipFemaleRewardItem;
		
		[ProtoMember(7)]
		public readonly String
			VipResourceReward;
		
		[ProtoMember(8)]
		public readonly String
			LevelDesc;
		
		public LevelUpRewardConf()
		{
		}
	}
	

	/// <summary>
	/// Same layout as LevelStaticData, but the experience values are unsigned 32-bit numbers.
	/// </summary>
	[ProtoContract]
	public class ShowOffLevelStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly UInt32
			Exp;
		
		[ProtoMember(3)]
		public readonly UInt32
			TotalExp;
		
		public ShowOffLevelStaticData()
		{
		}
	}
	
	[ProtoContract]
	public class LocationStaticData
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly String
			Name;
		
		public LocationStaticData()
		{
		}
	}
	
	[ProtoContract]
	public class ManulEntranceIconConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			ManualLevel;
		
		[ProtoMember(3)]
		public readonly String
			LittleIconPath;
		
		[ProtoMember(4)]
		public readonly String
			LittleIconName;
		
		public ManulEntranceIconConf()
		{
		}
	}
	
	[ProtoContract]
	public class ManulLevelConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			ManualLevel;
		
		[ProtoMember(3)]
		public readonly Int32
			LevleUpNeedExp;
		
		[ProtoMember(4)]
		public readonly Int32
			TotalExp;
		
		[ProtoMember(5)]
		public readonly Int32
			UnlockTaskType;
		
		[ProtoMember(6)]
		public readonly String
			MaleReward;
		
		[ProtoMember(7)]
		public readonly String
			FemaleReward;
		
		[ProtoMember(8)]
		public readonly String
			ResourceReward;
		
		[ProtoMember(9)]
		public readonly Int32
			RewardNum;
		
		[ProtoMember(10)]
		public readonly String
			RewardTime;
		
		/// <summary>
		/// Untagged cache for the parsed RewardTime; it stays DateTime.MinValue until
		/// GetNextRewardTime parses a non-empty string or other code assigns it.
		/// </summary>
		public DateTime NextRewardTime = DateTime.MinValue;
		
		public ManulLevelConf()
		{
		}
		
		/// <summary>
		/// With an empty or null RewardTime this returns the cached value, which is
		/// DateTime.MinValue unless something assigned it. Otherwise it parses RewardTime again on
		/// every call, using the current culture, and stores the result before returning it. Text
		/// that DateTime.Parse cannot read throws FormatException.
		/// </summary>
		public DateTime GetNextRewardTime()
		{
			if (string.IsNullOrEmpty(this.RewardTime))
			{
				return this.NextRewardTime;
			}
			this.NextRewardTime = DateTime.Parse(this.RewardTime);
			return this.NextRewardTime;
		}
	}
	
	[ProtoContract]
	public class ManulLevelLimitRewardConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			ManualLevel;
		
		[ProtoMember(3)]
		public readonly Int32
			Num;
		
		[ProtoMember(4)]
		public readonly String
			BeginTime;
		
		/// <summary>
		/// Untagged; holds default(DateTime) until ParseTime runs.
		/// </summary>
		public DateTime dtBeginTime;
		
		public ManulLevelLimitRewardConf()
		{
		}
		
		/// <summary>
		/// Parses BeginTime with the current culture; a null BeginTime throws
		/// ArgumentNullException, and unreadable text throws FormatException.
		/// </summary>
		public void ParseTime()
		{
			dtBeginTime = DateTime.Parse(BeginTime);
		}
	}
	
	[ProtoContract]
	public class ManulExchangeConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly String
			MaleReward;
		
		[ProtoMember(3)]
		public readonly String
			FemaleReward;
		
		[ProtoMember(4)]
		public readonly String
			ResourceReward;
		
		[ProtoMember(5)]
		public readonly Int32
			CostItemNum;
		
		[ProtoMember(6)]
		public readonly Int32
			MaxExchangeNum;
		
		public ManulExchangeConf()
		{
		}
	}
	
	[ProtoContract]
	public class ManulConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			ActivatedManualPayType;
		
		[ProtoMember(3)]
		public readonly Int32
			ActivatedManualPayNum;
		
		[ProtoMember(4)]
		public readonly Int32
			BuyManualExpNum;
		
		[ProtoMember(5)]
		public readonly Int32
			BuyManualExpPayType;
		
		[ProtoMember(6)]
		public readonly Int32
			BuyManualExpPayNum;
		
		[ProtoMember(7)]
		public readonly String
			HonourTime;
		
		[ProtoMember(8)]
		public readonly Int32
			ActivatedManualNeedPoints;
		
		[ProtoMember(9)]
		public readonly Int32
			BuyManualPointsPayType;
		
		[ProtoMember(10)]
		public readonly Int32
			BuyManualPointsPayNum;
		
		[ProtoMember(11)]
		public readonly Int32
			ManualPointsItemID;
		
		[ProtoMember(12)]
		public readonly String
			UnactivateManulMaleReward;
		
		[ProtoMember(13)]
		public readonly String
			UnactivateManulFemaleReward;
		
		[ProtoMember(14)]
		public readonly Int32
			MaxComplateQuestForOtherOneDay;
		
		[ProtoMember(15)]
		public readonly String
			BuyPointsTipNums;
		
		[ProtoMember(16)]
		public readonly String
			BuyExpTipNums;
		
		[ProtoMember(17)]
		public readonly Int32
			MaxBuyPointsNum;
		
		[ProtoMember(18)]
		public readonly String
			CloseIconTime;
		
		[ProtoMember(19)]
		public readonly String
			EndTime;

		[ProtoMember(20)]
		public readonly String
			MailTitle;

		[ProtoMember(21)]
		public readonly String
			MailContext;

		/// <summary>
		/// Untagged, so after loading it holds default(DateTime) until other code sets it.
		/// </summary>
		public DateTime dtHonour;
		
		public ManulConf()
		{
		}
	}
	
	[ProtoContract]
	public class ManulPointsRewardConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			NeedPoints;
		
		[ProtoMember(3)]
		public readonly Int32
			RewardType;
		
		[ProtoMember(4)]
		public readonly String
			MaleReward;
		
		[ProtoMember(5)]
		public readonly String
			FemaleReward;
		
		[ProtoMember(6)]
		public readonly String
			ResourceReward;
		
		public ManulPointsRewardConf()
		{
		}
	}
	
	
	[ProtoContract]
	public class ManulExchangeQuestTemplate
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			MusicId;
		
		[ProtoMember(3)]
		public readonly Int32
			Mode;
		
		[ProtoMember(4)]
		public readonly Int32
			Difficulty;
		
		[ProtoMember(5)]
		public readonly Int32
			PlayerNum;
		
		[ProtoMember(6)]
		public readonly Int32
			Relationship;
		
		[ProtoMember(7)]
		public readonly Int32
			ComboNum;
		
		[ProtoMember(8)]
		public readonly Int32
			PerfectNum;
		
		[ProtoMember(9)]
		public readonly Int32
			ContinuePerfectNum;
		
		[ProtoMember(10)]
		public readonly Int32
			Score;
		
		[ProtoMember(11)]
		public readonly String
			Description;
		
		[ProtoMember(12)]
		public readonly Int32
			RewardPoints;
		
		public ManulExchangeQuestTemplate()
		{
		}
	}
	
	[ProtoContract]
	public class ManulQuestChainConf
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			QuestListId;
		
		[ProtoMember(3)]
		public readonly String
			QuestChainName;
		
		[ProtoMember(4)]
		public readonly Int32
			UnlockLevel;
		
		public ManulQuestChainConf()
		{
		}
	}
	
	[ProtoContract]
	public class ManulQuestChainTemplate
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			QuestTypeID;
		
		[ProtoMember(3)]
		public readonly Int32
			UnlockQuestID;
		
		[ProtoMember(4)]
		public readonly Int32
			MusicID;
		
		[ProtoMember(5)]
		public readonly Int32
			Difficulty;
		
		[ProtoMember(6)]
		public readonly Int32
			Mode;
		
		[ProtoMember(7)]
		public readonly Int32
			ConditionType;
		
		[ProtoMember(8)]
		public readonly String
			ConditionVaule;
		
		[ProtoMember(9)]
		public readonly String
			Reward;
		
		[ProtoMember(10)]
		public readonly Int32
			PublishPayType;
		
		[ProtoMember(11)]
		public readonly Int32
			PublishPayValue;
		
		[ProtoMember(12)]
		public readonly String
			QuestName;
		
		[ProtoMember(13)]
		public readonly String
			Description;
		
		[ProtoMember(14)]
		public readonly String
			MaleReward;
		
		[ProtoMember(15)]
		public readonly String
			FemaleReward;
		
		[ProtoMember(16)]
		public readonly String
			ResourceReward;
		
		/// <summary>
		/// The three lists are untagged and stay null until Parse creates them.
		/// </summary>
		public List<Int32> ConditionVauleList;
		
		public List<Int32> RewardList;
		
		public List<Int32> PublishPayValueList;
		
		public ManulQuestChainTemplate()
		{
		}
		
		/// <summary>
		/// Splits the comma-separated ConditionVaule and Reward strings into integer lists. For
		/// example, "3,10,25" becomes [3, 10, 25]. Reward is parsed only inside the ConditionVaule
		/// branch, so a row with an empty ConditionVaule leaves both lists untouched, and an empty
		/// Reward leaves RewardList as it was.
		/// </summary>
		public void Parse()
		{
			if (!string.IsNullOrEmpty(this.ConditionVaule))
			{
				// Reusing and clearing an existing list lets Parse run more than once without
				// piling up duplicate values.
				if (this.ConditionVauleList == null)
				{
					this.ConditionVauleList = new List<int>();
				}
				else
				{
					this.ConditionVauleList.Clear();
				}
				string[] conditionValues = this.ConditionVaule.Split(new char[]
				{
					','
				});
				for (int i = 0; i < conditionValues.Length; i++)
				{
					string value = conditionValues[i];
					// int.Parse throws FormatException on an empty piece, such as the one a
					// trailing comma produces ("1,2," yields "1", "2", ""), and OverflowException
					// outside the Int32 range.
					this.ConditionVauleList.Add(int.Parse(value));
				}
				if (!string.IsNullOrEmpty(this.Reward))
				{
					if (this.RewardList == null)
					{
						this.RewardList = new List<int>();
					}
					else
					{
						this.RewardList.Clear();
					}
					string[] rewardValues = this.Reward.Split(new char[]
					{
						','
					});
					for (int j = 0; j < rewardValues.Length; j++)
					{
						string rewardValue = rewardValues[j];
						this.RewardList.Add(int.Parse(rewardValue));
					}
				}
			}
		}
	}
	
	[ProtoContract]
	public class ManulQuestChainSartReward
	{
		[ProtoMember(1)]
		public readonly Int32
			Id;
		
		[ProtoMember(2)]
		public readonly Int32
			QuestTypeID;
		
		[ProtoMember(3)]
		public readonly Int32
			Star;
		
		[ProtoMember(4)]
		public readonly String
			MaleRewardItem;
		
		[ProtoMember(5)]
		public readonly String
			FemaleRewardItem;
		
		[ProtoMember(6)]
		public readonly String
			ShowMaleRewardItem;
		
		[ProtoMember(7)]
		public readonly String
			ShowFemaleRewardItem;
		
		public ManulQuestChainSartReward()
		{
		}
	}
	
	/// <summary>
	/// Each ProtoInclude number is a tag in the base message that says which subclass follows.
	/// Deserializing as ModeConfig therefore builds the right subtype, and changing these numbers
	/// breaks data already encoded. Subclass member tags live in each subclass's own message, so
	/// they do not clash with 50 to 80.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(50, typeof(AuditionModeConfig))]
	[ProtoInclude(60, typeof(BubbleModeConfig))]
	[ProtoInclude(70, typeof(KaraokeModeConfig))]
	[ProtoInclude(80, typeof(BeatupModeConfig))]
	public class ModeConfig : ProtoBody
	{
		public ModeConfig()
		{
		}
		
		/// <summary>
		/// Entry point after loading; Decode is virtual, so this runs the subclass's override, and
		/// for AuditionModeConfig, which has no override, it does nothing.
		/// </summary>
		public void OnInit()
		{
			Decode();
		}
		
		public virtual void Decode()
		{
		}

		/// <summary>
		/// Format is "key:ratio" pairs separated by '|'. For example, "9:0.1|29:0.2" gives {9: 0.1,
		/// 29: 0.2}. A piece without ':' is skipped, and anything after a second ':' is ignored.
		/// Parsing uses the invariant culture, so the decimal separator is '.'. Dictionary.Add throws
		/// ArgumentException on a repeated key, and that includes a second call into the same
		/// dictionary, because the target is not cleared first. A null source string throws
		/// NullReferenceException.
		/// </summary>
		protected void DecodeRangeRatio(String from, Dictionary<int, decimal> to)
		{
			// An empty source gives one empty piece with no ':', so the dictionary is left empty.
			// A trailing '|' likewise adds an empty piece that is skipped.
			string[] tempRanges = from.Split('|');
			foreach (string value in tempRanges)
			{
				string[] temp = value.Split(':');
				if (temp.Length > 1)
				{
					// The key is parsed with the current culture, while the ratio on the next line
					// is forced to the invariant culture; both tolerate surrounding spaces, but a
					// non-numeric key or ratio throws FormatException.
					int constant = int.Parse(temp[0]);
					decimal ratio = decimal.Parse(temp[1], System.Globalization.CultureInfo.InvariantCulture);
					to.Add(constant, ratio);
				}
			}
		}
	}
	
	/**初审*/
	[ProtoContract]
	public class AuditionModeConfig : ModeConfig
	{
		/// <summary>
		/// ScaleMiss has no initializer, so it is 0 unless the data sets it. The other settings
		/// keep the values written here when the data supplies none for that tag.
		/// </summary>
		[ProtoMember(1)] public readonly Int32 Id;
		[ProtoMember(4)] public readonly decimal ScaleMiss;

		/// <summary>
		/// Source order differs from tag order: RatioB is tag 2 and ConstantA tag 3, while
		/// ScaleMiss above is tag 4.
		/// </summary>
		[ProtoMember(2)] public readonly decimal RatioB = 0.1m;
		[ProtoMember(3)] public readonly Int32 ConstantA = 300;
		[ProtoMember(5)] public readonly decimal ScaleBad = 0.5m;
		[ProtoMember(6)] public readonly decimal ScaleGood = 0.6m;
		[ProtoMember(7)] public readonly decimal ScaleGreat = 0.85m;
		[ProtoMember(8)] public readonly decimal ScalePerfect = 1.0m;
		
		/// <summary>
		/// Difficulty scales for easy, normal and hard, followed by the RatioK and RatioJ
		/// constants.
		/// </summary>
		[ProtoMember(9)] public readonly decimal ScaleEasy = 1.0m;
		[ProtoMember(10)] public readonly decimal ScaleNormal = 1.5m;
		[ProtoMember(11)] public readonly decimal ScaleHard = 2.0m;
		[ProtoMember(12)] public readonly decimal RatioK = 1.015m;
		[ProtoMember(13)] public readonly decimal RatioJ = 0.85m;
		                
		/// <summary>
		/// Six ratios named by difficulty letter pairs, with defaults 0.8, 1.0 and 1.2 repeated for
		/// the M and N groups.
		/// </summary>
		[ProtoMember(14)] public readonly decimal RatioEM = 0.8m;
		[ProtoMember(15)] public readonly decimal RatioNM = 1.0m;
		[ProtoMember(16)] public readonly decimal RatioHM = 1.2m;
		[ProtoMember(17)] public readonly decimal RatioEN = 0.8m;
		[ProtoMember(18)] public readonly decimal RatioNN = 1.0m;
		[ProtoMember(19)] public readonly decimal RatioHN = 1.2m;
		
		[ProtoMember(20)] public readonly int MaxBallCount = 20;//单曲小球数目最大值
		
		public AuditionModeConfig()
		{
		}
	}
	
	[ProtoContract]
	public class BubbleModeConfig : ModeConfig
	{
		/// <summary>
		/// BubbleModeConfig numbers its members independently of AuditionModeConfig; here ConstantA
		/// is tag 2 and ScaleMiss tag 3.
		/// </summary>
		[ProtoMember(1)] public readonly Int32 Id;
		[ProtoMember(3)] public readonly decimal ScaleMiss;
		
		[ProtoMember(2)] public readonly Int32 ConstantA = 300;
		[ProtoMember(4)] public readonly decimal ScaleBad = 0.5m;
		[ProtoMember(5)] public readonly decimal ScaleGood = 0.6m;
		[ProtoMember(6)] public readonly decimal ScaleGreat = 0.85m;
		[ProtoMember(7)] public readonly decimal ScalePerfect = 1.0m;
		
		[ProtoMember(8)] public readonly decimal RatioEasy = 1.0m;
		[ProtoMember(9)] public readonly decimal RatioNormal = 1.5m;
		[ProtoMember(10)] public readonly decimal RatioHard = 2.0m;
		
		/// <summary>
		/// Per-note-kind ratios; for the slide and press kinds the B and E suffixes give two
		/// separate values, each defaulting to 1.5.
		/// </summary>
		[ProtoMember(11)] public readonly decimal RatioSClick = 1.0m;
		
		[ProtoMember(12)] public readonly decimal RatioMClick = 1.0m;
		
		[ProtoMember(13)] public readonly decimal RatioSSlide = 1.5m;
		
		[ProtoMember(14)] public readonly decimal RatioLSlideB = 1.5m;
		[ProtoMember(15)] public readonly decimal RatioLSlideE = 1.5m;
		
		[ProtoMember(16)] public readonly decimal RatioPressB = 1.5m;
		[ProtoMember(17)] public readonly decimal RatioPressE = 1.5m;
		
		[ProtoMember(18)] public readonly decimal RatioC = 0.1m;
		[ProtoMember(19)] public readonly decimal RatioEM = 0.8m;
		[ProtoMember(20)] public readonly decimal RatioNM = 1.0m;
		[ProtoMember(21)] public readonly decimal RatioHM = 1.2m;
		
		[ProtoMember(22)] public readonly decimal RatioEN = 0.8m;
		[ProtoMember(23)] public readonly decimal RatioNN = 1.0m;
		[ProtoMember(24)] public readonly decimal RatioHN = 1.2m;
		
		/// <summary>
		/// Tagged raw string; the decoded form in DictComboRange is untagged and exists only after
		/// OnInit has run Decode.
		/// </summary>
		[ProtoMember(25)] public readonly string ComboRange = "9:0.1|29:0.2";
		public Dictionary<int, decimal> DictComboRange = new Dictionary<int, decimal>();
		
		
		[ProtoMember(26)] public readonly string CPerfectRange = "9:0.1|29:0.2";
		public Dictionary<int, decimal> DictCPerfectRange = new Dictionary<int, decimal>();
		
		public BubbleModeConfig()
		{
		}

		/// <summary>
		/// Fills each untagged dictionary from its own tagged source string through the shared base
		/// helper; call it through OnInit after deserialization.
		/// </summary>
		public override void Decode()
		{
			DecodeRangeRatio(ComboRange, DictComboRange);
			DecodeRangeRatio(CPerfectRange, DictCPerfectRange);
		}
	}
	
	/**卡拉OK*/
	[ProtoContract]
	public class KaraokeModeConfig : ModeConfig
	{
		/// <summary>
		/// Same shape as BubbleModeConfig but with different note kinds (single/double click and
		/// press), so from tag 12 onward the numbers do not line up with the bubble class;
		/// ComboRange is tag 23 here rather than 25.
		/// </summary>
		[ProtoMember(1)] public readonly Int32 Id;
		[ProtoMember(3)] public readonly decimal ScaleMiss;
		
		[ProtoMember(2)] public readonly Int32 ConstantA = 300;
		[ProtoMember(4)] public readonly decimal ScaleBad = 0.5m;
		[ProtoMember(5)] public readonly decimal ScaleGood = 0.6m;
		[ProtoMember(6)] public readonly decimal ScaleGreat = 0.85m;
		[ProtoMember(7)] public readonly decimal ScalePerfect = 1.0m;
		
		[ProtoMember(8)] public readonly decimal RatioEasy = 1.0m;
		[ProtoMember(9)] public readonly decimal RatioNormal = 1.5m;
		[ProtoMember(10)] public readonly decimal RatioHard = 2.0m;
		
		[ProtoMember(11)] public readonly decimal RatioSClick = 1.0m;
		
		[ProtoMember(12)] public readonly decimal RatioDClick = 1.5m;
		
		[ProtoMember(13)] public readonly decimal RatioSPressB = 1.0m;
		[ProtoMember(14)] public readonly decimal RatioDPressB = 1.5m;
		
		[ProtoMember(15)] public readonly decimal RatioPressE = 1.5m;
		
		[ProtoMember(16)] public readonly decimal RatioC = 0.1m;
		[ProtoMember(17)] public readonly decimal RatioEM = 0.8m;
		[ProtoMember(18)] public readonly decimal RatioNM = 1.0m;
		[ProtoMember(19)] public readonly decimal RatioHM = 1.2m;
		
		[ProtoMember(20)] public readonly decimal RatioEN = 0.8m;
		[ProtoMember(21)] public readonly decimal RatioNN = 1.0m;
		[ProtoMember(22)] public readonly decimal RatioHN = 1.2m;
		
		/// <summary>
		/// As in BubbleModeConfig, the string is what gets serialized and DictComboRange is built
		/// from it by Decode.
		/// </summary>
		[ProtoMember(23)] public readonly string ComboRange = "9:0.1|29:0.2";
		public Dictionary<int, decimal> DictComboRange = new Dictionary<int, decimal>();

		[ProtoMember(24)] public readonly string CPerfectRange = "9:0.1|29:0.2";
		public Dictionary<int, decimal> DictCPerfectRange = new Dictionary<int, decimal>();
		
		public KaraokeModeConfig()
		{
		}

		/// <summary>
		/// Same decoding as the bubble mode, applied to this class's own ComboRange and
		/// CPerfectRange strings.
		/// </summary>
		public override void Decode()
		{
			DecodeRangeRatio(ComboRange, DictComboRange);
			DecodeRangeRatio(CPerfectRange, DictCPerfectRange);
		}
	}
}
