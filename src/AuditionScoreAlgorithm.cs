/*
 * Scores one Audition-mode round from the stage config with id 1. It returns 0 for a Miss or lower
 * rank, or when that config is absent. The base score grows with the round's ball count and is
 * scaled by the rank ratio. A streak bonus is added only from the second consecutive Perfect on.
 * Both parts are weighted by per-difficulty ratios and the sum is truncated to int. The streak
 * counts come in by value, so changes made here stay local and the caller keeps the running
 * streaks.
 */
using Protocols;
using StaticData;

public class AuditionScoreAlgorithm
{
    public static int CalculateAuScore(EDifficulty eLevel, int nComboCount, int nCPCount, AuditionModeRoundInfo auRoundInfo)
    {
        int nScore = 0;
        if (auRoundInfo.rank > ERoundRank.Miss)
        {
            AuditionModeConfig auConfig = GlobalFunc.GetStaticDataById<AuditionModeConfig>(1);
            if (auConfig != null)
            {
                decimal decRankRatio = GetRankRatio(auRoundInfo.rank, auConfig);
                // Quadratic in ball count: with RatioB 0.5 and 4 balls this is 0.5*4*3+1 = 7,
                // while 0 or 1 ball gives 1.
                decimal upperValue = auConfig.RatioB * auRoundInfo.ballCount * (auRoundInfo.ballCount - 1) + 1;
                decimal decBaseScore = upperValue * auConfig.ConstantA * decRankRatio;

                decimal decBonusScore = 0m;
                if (auRoundInfo.rank > ERoundRank.Bad)
                {
                    ++nComboCount;

                    if (auRoundInfo.rank == ERoundRank.Perfect)
                    {
                        // The incoming count is the streak before this round, so the increment
                        // includes this Perfect; an incoming 1 becomes 2 and yields base*(K^2 -
                        // J).
                        ++nCPCount;
                        if (nCPCount >= 2)
                        {
                            decBonusScore = decBaseScore *
                                ((decimal)System.Math.Pow((double)auConfig.RatioK, nCPCount) - auConfig.RatioJ);
                        }
                    }
                }

                decimal decBaseRatio = GetBaseRatio(eLevel, auConfig);
                decimal decCPRatio = GetCPRatio(eLevel, auConfig);

                // The decimal-to-int cast truncates toward zero and throws OverflowException if
                // the sum exceeds int range.
                nScore = (int)(decBaseScore * decBaseRatio + decBonusScore * decCPRatio);
            }
        }
        
        return nScore;
    }

    static decimal GetBaseRatio(EDifficulty eLevel, AuditionModeConfig auConfig)
    {
        // Difficulties outside the three cases keep 0, which zeroes that part of the score.
        decimal decBaseRatio = 0m;
        switch (eLevel)
        {
            case EDifficulty.Normal: decBaseRatio = auConfig.ScaleNormal; break;
            case EDifficulty.Hard: decBaseRatio = auConfig.ScaleHard; break;
            case EDifficulty.Easy: decBaseRatio = auConfig.ScaleEasy; break;
        }
        return decBaseRatio;
    }

    static decimal GetComboRatio(EDifficulty eLevel, AuditionModeConfig auConfig)
    {
        decimal decComboRatio = 0m;
        switch (eLevel)
        {
            case EDifficulty.Normal: decComboRatio = auConfig.RatioNM; break;
            case EDifficulty.Hard: decComboRatio = auConfig.RatioHM; break;
            case EDifficulty.Easy: decComboRatio = auConfig.RatioEM; break;
        }
        return decComboRatio;
    }

    static decimal GetCPRatio(EDifficulty eLevel, AuditionModeConfig auConfig)
    {
        decimal decCPRatio = 0m;
        switch (eLevel)
        {
            case EDifficulty.Normal: decCPRatio = auConfig.RatioNN; break;
            case EDifficulty.Hard: decCPRatio = auConfig.RatioHN; break;
            case EDifficulty.Easy: decCPRatio = auConfig.RatioEN; break;
        }
        return decCPRatio;
    }

    static decimal GetRankRatio(ERoundRank eRank, AuditionModeConfig auConfig)
    {
        decimal decRankScore = 0m;
        switch (eRank)
        {
            case ERoundRank.Perfect: decRankScore = auConfig.ScalePerfect; break;
            case ERoundRank.Great: decRankScore = auConfig.ScaleGreat; break;
            case ERoundRank.Good: decRankScore = auConfig.ScaleGood; break;
            case ERoundRank.Bad: decRankScore = auConfig.ScaleBad; break;
            case ERoundRank.Miss: decRankScore = auConfig.ScaleMiss; break;
        }
        return decRankScore;
    }
}
