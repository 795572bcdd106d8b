/*
 * Turns one reported karaoke round into an integer score increment, using the tuning values in the
 * KaraokeModeConfig entry with id 1. CalculateLyricScore builds a base score from the rank and
 * operation scales. It adds combo and consecutive-perfect bonuses through CalcComboScore and
 * CalcCPScore, which pick tier ratios with GetRangeRatio, and scales each part by a difficulty
 * ratio. Long operations add per-tick and end-click parts on top. The combo and perfect counters
 * are value parameters, so the counts reached here only shape this round's bonuses.
 */
using UnityEngine;
using System.Collections.Generic;


public class LyricScoreAlgorithm
{
	/// <summary>
	/// 总分：（段落基础得分*组合分段系数+单次循环基础得分之和*循环基础倍率*循环连击分段系数+长按结尾点击得分*点击基础倍率*点击连击分段系数）*难度系数
    /// 段落基础得分 = 常数A*评价档位分数*段落完成方式分数；
    /// 组合分段系数 = 四种组合分数各自的次数以及对应的分段系数的乘积的和 
    /// 循环基础得分之和 = 常数A*循环内部最大的评价档位分数*循环内部完成方式分数
    /// 长按结尾点击得分 = 常数A*点击评价档位分数
    /// 循环基础倍率 = 常数C
    /// 点击基础倍率 = 常数D
    /// 难度系数 = Ⅰ×困难+Ⅱ×普通+Ⅲ×简单 
    /// 循环连击分段系数 = 各连击档次的次数与分段系数的乘积的和 
    /// 循环完美点击分段系数 = 各完美点击档次的次数与分段系数的乘积的和 
    /// 点击连击分段系数 =各长按结尾点击连击、长按结尾点击完美点击档次的次数与分段系数的乘积的和
	/// </summary>

	public static int CalculateLyricScore( Protocols.EDifficulty eLevel, int nComboCount, int nCPCount ,  Protocols.KaraokeModeRoundInfo lyricRoundInfo )
	{
		// Stays 0 when the round carries no valid rank or the config entry is missing.
		int nNewScore = 0;
		// 1.只要报的数据中含有rank，那么就可以按照全套公式进行计算
		bool bCalculate = false;
		if ( lyricRoundInfo.rank > Protocols.ERoundRank.INVALID )
		{
			bCalculate = true;
		}
        if ( bCalculate )
		{
			StaticData.KaraokeModeConfig lyricConfig = GlobalFunc.GetStaticDataById<StaticData.KaraokeModeConfig> (1);

			if ( lyricConfig != null )
			{
				///     * 段落基础得分 = 常数A*评价档位分数*段落完成方式分数；
				decimal fRankRatio = GetRankRatio( lyricRoundInfo.rank, lyricConfig );
				decimal operRatio = GetOperRatio( lyricRoundInfo.opera, lyricConfig );
				// Example: ConstantA 100, rank scale 1.2 and operation ratio 1.5 give a row base
				// of 180.
				decimal scoreRowBase = lyricConfig.ConstantA * fRankRatio * operRatio;


				// 记录连击
				nComboCount += 1;
				// The counter is incremented before the Miss check, so a Miss leaves 0. The next
				// hit then counts 1, which earns no bonus because CalcComboScore needs more than
				// 1.
				if ( lyricRoundInfo.rank == Protocols.ERoundRank.Miss )
				{
					nComboCount = 0;
				}
			
				// 记录完美
				nCPCount += 1;
				// Any rank other than Perfect, Great included, breaks the perfect streak.
				if ( lyricRoundInfo.rank != Protocols.ERoundRank.Perfect )
				{
					nCPCount = 0;
				}
				
				///     * 组合分段系数 = 四种组合分数各自的次数以及对应的分段系数的乘积的和 
				decimal scoreRowNew = CalcComboScore( nComboCount, scoreRowBase, lyricConfig );
				decimal scorePRowNew = CalcCPScore( nCPCount, scoreRowBase, lyricConfig );

				///     * 循环基础得分之和 = 常数A*循环内部最大的评价档位分数*循环内部完成方式分数
				///     * 长按结尾点击得分 = 常数A*点击评价档位分数
				decimal scorePressBase = new decimal(0);
				decimal scoreEndBase = new decimal(0);
                if ( lyricRoundInfo.opera == Protocols.EKaraokeOpera.LongSingleDirection ||
                     lyricRoundInfo.opera == Protocols.EKaraokeOpera.LongDoubleDirection )
				{
					// Ticks are always scored with the Perfect scale and the round's operation
					// ratio, whatever rank the round itself got.
					decimal fPressRankRatio = GetRankRatio( Protocols.ERoundRank.Perfect, lyricConfig );
					decimal scorePressRowBase = lyricConfig.ConstantA * fPressRankRatio * operRatio;
					// Example: tick row base 100, midRankCount 4 and RatioC 0.5 give 200.
					scorePressBase = scorePressRowBase * lyricRoundInfo.midRankCount * lyricConfig.RatioC;
					// Each tick extends both streaks with no reset check. Each tick's bonus is
					// based on the single-tick base, not on the RatioC product.
					for ( int i = 0; i < lyricRoundInfo.midRankCount; ++i )
					{
						nComboCount += 1;
						nCPCount += 1;

						scoreRowNew += CalcComboScore( nComboCount, scorePressRowBase, lyricConfig );
						scorePRowNew += CalcCPScore( nCPCount, scorePressRowBase, lyricConfig );
					}

					// The end click has its own rank and uses RatioPressE instead of the operation
					// ratio, so it can break either streak after the ticks.
					decimal fEndRankRatio = GetRankRatio( lyricRoundInfo.endRank, lyricConfig );
					scoreEndBase = lyricConfig.ConstantA * fEndRankRatio * lyricConfig.RatioPressE;

					nComboCount += 1;
					if ( lyricRoundInfo.endRank == Protocols.ERoundRank.Miss )
					{
						nComboCount = 0;
					}
				
					// 记录完美
					nCPCount += 1;
					if ( lyricRoundInfo.endRank != Protocols.ERoundRank.Perfect )
					{
						nCPCount = 0;
					}
					scoreRowNew += CalcComboScore( nComboCount, scoreEndBase, lyricConfig );
					scorePRowNew += CalcCPScore( nCPCount, scoreEndBase, lyricConfig );
				}
					
				//难度倍率
				decimal ratioBase = GetBaseRatio( eLevel, lyricConfig );
				decimal ratioCombo = GetComboRatio( eLevel, lyricConfig );
				decimal ratioCP = GetCPRatio( eLevel, lyricConfig );

				// All base parts share one difficulty ratio. An EDifficulty other than Normal,
				// Hard or Easy yields 0 for all three ratios and so a total of 0.
				decimal fScore = ( scoreRowBase + scorePressBase + scoreEndBase ) * ratioBase;



				fScore += scoreRowNew * ratioCombo;

				fScore += scorePRowNew * ratioCP;

				// The decimal-to-int cast drops the fraction toward zero and throws
				// OverflowException beyond the int range.
				nNewScore = (int)fScore;
			}
		}
        return nNewScore;
	}

	/// <summary>
	/// Returns 0 for counts of 0 or 1, so a bonus starts with the second consecutive hit. Otherwise
	/// the result is the tier ratio times the given base.
	/// </summary>
	static decimal CalcComboScore( int nComboCount, decimal fRankScore, StaticData.KaraokeModeConfig lyricConfig )
	{
		decimal result = new decimal(0);
		if ( nComboCount >1 )
		{
			decimal ratio = GetRangeRatio( nComboCount, lyricConfig.DictComboRange );
			result = ratio * fRankScore;
		}

		return result;
	}
	
	static decimal CalcCPScore( int nCPCount, decimal fRankScore, StaticData.KaraokeModeConfig lyricConfig )
	{
		decimal result = new decimal(0);
		if ( nCPCount > 1 )
		{
			decimal ratio = GetRangeRatio( nCPCount, lyricConfig.DictCPerfectRange );
			result = ratio * fRankScore;
		}
		
		return result;
	}

	/// <summary>
	/// Multiplier for the summed base parts; unlisted difficulties give 0.
	/// </summary>
	static decimal GetBaseRatio( Protocols.EDifficulty eLevel, StaticData.KaraokeModeConfig lyricConfig )
	{
		decimal result = new decimal(0);
		switch ( eLevel )
		{
		case Protocols.EDifficulty.Normal:
			result = lyricConfig.RatioNormal;
			break;
		case Protocols.EDifficulty.Hard:
			result = lyricConfig.RatioHard;
			break;
		case Protocols.EDifficulty.Easy:
			result = lyricConfig.RatioEasy;
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Multiplier for the summed combo bonuses; unlisted difficulties give 0.
	/// </summary>
	static decimal GetComboRatio( Protocols.EDifficulty eLevel, StaticData.KaraokeModeConfig lyricConfig )
	{
		decimal result = new decimal(0);
		switch ( eLevel )
		{
		case Protocols.EDifficulty.Normal:
			result = lyricConfig.RatioNM;
			break;
		case Protocols.EDifficulty.Hard:
			result = lyricConfig.RatioHM;
			break;
		case Protocols.EDifficulty.Easy:
			result = lyricConfig.RatioEM;
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Multiplier for the summed perfect-streak bonuses; unlisted difficulties give 0.
	/// </summary>
	static decimal GetCPRatio( Protocols.EDifficulty eLevel, StaticData.KaraokeModeConfig lyricConfig )
	{
		decimal result = new decimal(0);
		switch ( eLevel )
		{
		case Protocols.EDifficulty.Normal:
			result = lyricConfig.RatioNN;
			break;
		case Protocols.EDifficulty.Hard:
			result = lyricConfig.RatioHN;
			break;
		case Protocols.EDifficulty.Easy:
			result = lyricConfig.RatioEN;
			break;
		}
		
		return result;
	}
	/// <summary>
	/// INVALID and any unlisted rank map to 0.
	/// </summary>
	static decimal GetRankRatio( Protocols.ERoundRank eRank, StaticData.KaraokeModeConfig lyricConfig )
	{
		decimal result = new decimal(0);
		switch ( eRank )
		{
		case Protocols.ERoundRank.Perfect:
			result = lyricConfig.ScalePerfect;
			break;
		case Protocols.ERoundRank.Great:
			result = lyricConfig.ScaleGreat;
			break;
		case Protocols.ERoundRank.Good:
			result = lyricConfig.ScaleGood;
			break;
		case Protocols.ERoundRank.Bad:
			result = lyricConfig.ScaleBad;
			break;
		case Protocols.ERoundRank.Miss:
			result = lyricConfig.ScaleMiss;
			break;
		}
		
		return result;
	}


	/// <summary>
	/// An unlisted operation gives 0, which zeroes the row base and every bonus built on it.
	/// </summary>
	static decimal GetOperRatio( Protocols.EKaraokeOpera eOpera, StaticData.KaraokeModeConfig lyricConfig )
	{
		decimal result = new decimal(0);
		switch ( eOpera )
		{
        case Protocols.EKaraokeOpera.SingleDirection:
			result = lyricConfig.RatioSClick;
			break;
        case Protocols.EKaraokeOpera.DoubleDirection:
			result = lyricConfig.RatioDClick;
			break;
        case Protocols.EKaraokeOpera.LongSingleDirection:
			result = lyricConfig.RatioSPressB;
			break;
        case Protocols.EKaraokeOpera.LongDoubleDirection:
			result = lyricConfig.RatioDPressB;
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Returns the value of the first entry, in enumeration order, whose key is at least the count,
	/// so keys act as tier upper bounds. With keys enumerated 5, 10, 20, a count of 7 gets key 10's
	/// value. A count above every key gets 0.
	/// </summary>
	static decimal GetRangeRatio( int nRangeCount, Dictionary<int, decimal> dicRangeRatio )
	{
		decimal result = new decimal(0);
		foreach (KeyValuePair<int,decimal> pair in dicRangeRatio)
		{
			if ( nRangeCount <= pair.Key )
			{
				result = pair.Value;
				break;
			}
		}
		return result;
	}
}
