/*
 * Turns one reported bubble-mode round into an integer score increment, using the BubbleModeConfig
 * entry with id 1. CalculateOsuScore forms a base from the rank and operation scales. It adds
 * combo and consecutive-perfect bonuses through CalcComboScore and CalcCPScore, which pick tier
 * ratios with GetRangeRatio, and weights those bonuses by difficulty. Long slips add an end-click
 * part, while long click-downs also add per-tick parts whose streak handling depends on the
 * round's rank. The counters are value parameters, so their updates only shape this round's
 * bonuses.
 */
using UnityEngine;
using System.Collections.Generic;


public class OsuScoreAlgorithm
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

	public static int CalculateOsuScore( Protocols.EDifficulty eLevel, int nComboCount, int nCPCount ,  Protocols.BubbleModeRoundInfo osuRoundInfo )
	{
		// Stays 0 when the rank is INVALID or the config entry is missing.
		int nNewScore = 0;
		// 1.只要报的数据中含有rank，那么就可以按照全套公式进行计算
		bool bCalculate = false;
		if ( osuRoundInfo.rank > Protocols.ERoundRank.INVALID )
		{
			bCalculate = true;
		}

		if ( bCalculate )
		{
			StaticData.BubbleModeConfig osuConfig = GlobalFunc.GetStaticDataById<StaticData.BubbleModeConfig> (1);
			if ( osuConfig != null )
			{
				///     * 段落基础得分 = 常数A*评价档位分数*段落完成方式分数；
				decimal fRankRatio = GetRankRatio( osuRoundInfo.rank, osuConfig );
				decimal operRatio = GetOperRatio( osuRoundInfo.opera, osuConfig );
				// Example: ConstantA 100, rank scale 0.8 and operation ratio 1.5 give a row base
				// of 120.
				decimal scoreRowBase = osuConfig.ConstantA * fRankRatio * operRatio;


				// 记录连击
				nComboCount += 1;
				// The counter is incremented, then checked, so a Miss leaves the combo at 0. The
				// next hit restarts at 1, below the bonus threshold.
				if ( osuRoundInfo.rank == Protocols.ERoundRank.Miss )
				{
					nComboCount = 0;
				}
				
				// 记录完美
				nCPCount += 1;
				// Only Perfect keeps the perfect streak alive.
				if ( osuRoundInfo.rank != Protocols.ERoundRank.Perfect )
				{
					nCPCount = 0;
				}
				
				///     * 组合分段系数 = 四种组合分数各自的次数以及对应的分段系数的乘积的和 
				decimal scoreRowNew = CalcComboScore( nComboCount, scoreRowBase, osuConfig );
				decimal scorePRowNew = CalcCPScore( nCPCount, scoreRowBase, osuConfig );
				
				///     * 循环基础得分之和 = 常数A*循环内部最大的评价档位分数*循环内部完成方式分数
				///     * 长按结尾点击得分 = 常数A*点击评价档位分数
				decimal scorePressBase = new decimal(0);
				decimal scoreEndBase = new decimal(0);
                if ( osuRoundInfo.opera == Protocols.EBubbleOpera.LongSlip ||
                     osuRoundInfo.opera == Protocols.EBubbleOpera.LongClickDown )
				{
                    // Only LongClickDown adds tick parts; LongSlip goes straight to the end click.
                    if ( osuRoundInfo.opera == Protocols.EBubbleOpera.LongClickDown )
                    {
                        // Ticks reuse the round's own row base, so its rank scale and RatioPressB
                        // carry into every tick. Example: row base 120, midRankCount 3 and RatioC
                        // 0.5 give 180.
                        scorePressBase = scoreRowBase * osuRoundInfo.midRankCount * osuConfig.RatioC;

                        // A Perfect round extends both streaks once per tick, and each tick's
                        // bonus is based on the row base.
                        if (osuRoundInfo.rank == Protocols.ERoundRank.Perfect)
                        {
                            for (int i = 0; i < osuRoundInfo.midRankCount; ++i)
                            {
                                nComboCount += 1;
                                nCPCount += 1;

                                scoreRowNew += CalcComboScore(nComboCount, scoreRowBase, osuConfig);
                                scorePRowNew += CalcCPScore(nCPCount, scoreRowBase, osuConfig);
                            }
                        }
                        else
                        {
                            // A non-Perfect round earns no tick perfect bonuses. Ranks whose enum
                            // value is above Miss still extend the combo per tick, while Miss
                            // zeroes it.
                            nCPCount = 0;
                            if (osuRoundInfo.rank > Protocols.ERoundRank.Miss)
                            {
                                for (int i = 0; i < osuRoundInfo.midRankCount; ++i)
                                {
                                    nComboCount += 1;

                                    scoreRowNew += CalcComboScore(nComboCount, scoreRowBase, osuConfig);
                                }
                            }
                            else
                            {
                                nComboCount = 0;
                            }
                        }
                    }

					// The end click has its own rank and uses RatioPressE. A Miss or a non-Perfect
					// end breaks the matching streak after any ticks.
					decimal fEndRankRatio = GetRankRatio( osuRoundInfo.endRank, osuConfig );
					scoreEndBase = osuConfig.ConstantA * fEndRankRatio * osuConfig.RatioPressE;
					
					nComboCount += 1;
					if ( osuRoundInfo.endRank == Protocols.ERoundRank.Miss )
					{
						nComboCount = 0;
					}
					
					// 记录完美
					nCPCount += 1;
					if ( osuRoundInfo.endRank != Protocols.ERoundRank.Perfect )
					{
						nCPCount = 0;
					}
					scoreRowNew += CalcComboScore( nComboCount, scoreEndBase, osuConfig );
					scorePRowNew += CalcCPScore( nCPCount, scoreEndBase, osuConfig );
				}
				
				//难度倍率
				decimal ratioCombo = GetComboRatio( eLevel, osuConfig );
				decimal ratioCP = GetCPRatio( eLevel, osuConfig );
				
				// Base parts are added without a difficulty multiplier; only the bonuses are
				// weighted below.
				decimal fScore = scoreRowBase + scorePressBase + scoreEndBase;


				// Combo and perfect ratios are 0 for an EDifficulty other than Normal, Hard or
				// Easy, leaving only the base parts.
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
	/// Counts of 0 or 1 give no bonus; from 2 on, the tier ratio scales the given base.
	/// </summary>
	static decimal CalcComboScore( int nComboCount, decimal fRankScore, StaticData.BubbleModeConfig osuConfig )
	{
		// 1.先计算连击的基础分数
		decimal result = new decimal(0);
		if ( nComboCount >1 )
		{
			decimal ratio = GetRangeRatio( nComboCount, osuConfig.DictComboRange );
			result = ratio * fRankScore;
		}
		return result;
	}
	
	/// <summary>
	/// Same threshold as the combo bonus, but uses the perfect-streak tiers.
	/// </summary>
	static decimal CalcCPScore( int nCPCount, decimal fRankScore, StaticData.BubbleModeConfig osuConfig )
	{
		// 1.先计算连击的基础分数
		decimal result = new decimal(0);
		if ( nCPCount > 1 )
		{
			decimal ratio = GetRangeRatio( nCPCount, osuConfig.DictCPerfectRange );
			result = ratio * fRankScore;
		}
		
		return result;
	}
	
	/// <summary>
	/// Maps the difficulty to its configured base ratio; unlisted values give 0.
	/// </summary>
	static decimal GetBaseRatio( Protocols.EDifficulty eLevel, StaticData.BubbleModeConfig osuConfig )
	{
		decimal result = new decimal(0);
		switch ( eLevel )
		{
		case Protocols.EDifficulty.Normal:
			result = osuConfig.RatioNormal;
			break;
		case Protocols.EDifficulty.Hard:
			result = osuConfig.RatioHard;
			break;
		case Protocols.EDifficulty.Easy:
			result = osuConfig.RatioEasy;
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Combo bonus weight per difficulty; unlisted values give 0.
	/// </summary>
	static decimal GetComboRatio( Protocols.EDifficulty eLevel, StaticData.BubbleModeConfig osuConfig )
	{
		decimal result = new decimal(0);
		switch ( eLevel )
		{
		case Protocols.EDifficulty.Normal:
			result = osuConfig.RatioNM;
			break;
		case Protocols.EDifficulty.Hard:
			result = osuConfig.RatioHM;
			break;
		case Protocols.EDifficulty.Easy:
			result = osuConfig.RatioEM;
			break;
		}
		
		return result;
	}
	
	/// <summary>
	/// Perfect-streak bonus weight per difficulty; unlisted values give 0.
	/// </summary>
	static decimal GetCPRatio( Protocols.EDifficulty eLevel, StaticData.BubbleModeConfig osuConfig )
	{
		decimal result = new decimal(0);
		switch ( eLevel )
		{
		case Protocols.EDifficulty.Normal:
			result = osuConfig.RatioNN;
			break;
		case Protocols.EDifficulty.Hard:
			result = osuConfig.RatioHN;
			break;
		case Protocols.EDifficulty.Easy:
			result = osuConfig.RatioEN;
			break;
		}
		
		return result;
	}
	/// <summary>
	/// INVALID and any unlisted rank map to 0.
	/// </summary>
	static decimal GetRankRatio( Protocols.ERoundRank eRank, StaticData.BubbleModeConfig osuConfig )
	{
		decimal result = new decimal(0);
		switch ( eRank )
		{
		case Protocols.ERoundRank.Perfect:
			result = osuConfig.ScalePerfect;
			break;
		case Protocols.ERoundRank.Great:
			result = osuConfig.ScaleGreat;
			break;
		case Protocols.ERoundRank.Good:
			result = osuConfig.ScaleGood;
			break;
		case Protocols.ERoundRank.Bad:
			result = osuConfig.ScaleBad;
			break;
		case Protocols.ERoundRank.Miss:
			result = osuConfig.ScaleMiss;
			break;
		}
		
		return result;
	}
	
	
	/// <summary>
	/// An unlisted operation gives 0, zeroing the row base and any ticks built on it.
	/// </summary>
	static decimal GetOperRatio( Protocols.EBubbleOpera eOpera, StaticData.BubbleModeConfig osuConfig )
	{
		decimal result = new decimal(0);
		switch ( eOpera )
		{
        case Protocols.EBubbleOpera.SingleHit:
			result = osuConfig.RatioSClick;
			break;
        case Protocols.EBubbleOpera.MultiHit:
			result = osuConfig.RatioMClick;
			break;
        case Protocols.EBubbleOpera.ShortSlip:
			result = osuConfig.RatioSSlide;
			break;
        case Protocols.EBubbleOpera.LongSlip:
			result = osuConfig.RatioLSlideB;
			break;
        case Protocols.EBubbleOpera.LongClickDown:
			result = osuConfig.RatioPressB;
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Takes the first entry, in enumeration order, whose key is at least the count. With keys
	/// enumerated 3, 8, 15, a count of 8 gets key 8's value. A count above every key gets 0.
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
