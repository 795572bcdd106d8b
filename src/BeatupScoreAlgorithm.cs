/*
 * Scores one Beatup round from the stage config with id 1, returning 0 for a Miss or lower rank or
 * a missing config. A round's base score is ConstantA times its rank ratio and operation ratio.
 * Combo and consecutive-Perfect streaks each add tiered bonuses looked up from config range
 * tables. Long presses add mid ticks, each treated as a Perfect that extends both streaks, plus an
 * end judgment with its own rank. Base, combo and Perfect-streak totals are weighted by
 * per-difficulty ratios and truncated to int, with streak counts passed by value.
 */
using Protocols;
using StaticData;

public class BeatupScoreAlgorithm
{
    public static int CalculateBeatupScore(EDifficulty eLevel, int nComboCount, int nCPCount, BeatupModeRoundInfo beatupRoundInfo)
    {
        int nScore = 0;
        if (beatupRoundInfo.rank > ERoundRank.Miss)
        {
            BeatupModeConfig beatupConfig = GlobalFunc.GetStaticDataById<BeatupModeConfig>(1);
            if (beatupConfig != null)
            {
                decimal decRankRatio = GetRankRatio(beatupRoundInfo.rank, beatupConfig);
                decimal decOperRatio = GetOperRatio(beatupRoundInfo.opera, beatupConfig);
                decimal decBaseScore = beatupConfig.ConstantA * decRankRatio * decOperRatio;
                // A Bad breaks the combo by resetting it to 0 while still earning base score;
                // Great or better extends it. The Perfect streak resets on anything but Perfect.
                nComboCount = beatupRoundInfo.rank > ERoundRank.Bad ?
                    nComboCount + 1 : 0;
                nCPCount = beatupRoundInfo.rank == ERoundRank.Perfect ?
                    nCPCount + 1 : 0;

                decimal decComboScore = CalcComboScore(nComboCount, decBaseScore, beatupConfig);
                decimal decCPScore = CalcCPScore(nCPCount, decBaseScore, beatupConfig);

                if (beatupRoundInfo.opera == EBeatupOpera.LongPress)
                {
                    // Mid ticks always score at the Perfect ratio with the long-press operation
                    // ratio. The added base is scaled by RatioC, while the streak bonuses below
                    // use the unscaled tick score.
                    decimal decMidRankRatio = GetRankRatio(ERoundRank.Perfect, beatupConfig);
                    decimal decMidBaseScore = beatupConfig.ConstantA * decMidRankRatio * decOperRatio;
                    decBaseScore += decMidBaseScore * beatupRoundInfo.midRankCount * beatupConfig.RatioC;

                    // Each tick adds one to both streaks, so with a head taking the combo to 2 and
                    // three ticks, the combo reaches 5 before the end judgment.
                    for (int i = 0; i < beatupRoundInfo.midRankCount; ++i)
                    {
                        ++nComboCount;
                        ++nCPCount;
                        decComboScore += CalcComboScore(nComboCount, decMidBaseScore, beatupConfig);
                        decCPScore += CalcCPScore(nCPCount, decMidBaseScore, beatupConfig);
                    }

                    decimal decEndRankRatio = GetRankRatio(beatupRoundInfo.endRank, beatupConfig);
                    // The end judgment uses RatioPressE in place of the operation ratio. A
                    // non-Perfect end resets the Perfect streak built up by the ticks.
                    decimal decEndBaseScore = beatupConfig.ConstantA * decEndRankRatio * beatupConfig.RatioPressE;
                    decBaseScore += decEndBaseScore;
                    nComboCount = beatupRoundInfo.endRank > ERoundRank.Bad ?
                        nComboCount + 1 : 0;
                    nCPCount = beatupRoundInfo.endRank == ERoundRank.Perfect ?
                        nCPCount + 1 : 0;

                    decComboScore += CalcComboScore(nComboCount, decEndBaseScore, beatupConfig);
                    decCPScore += CalcCPScore(nCPCount, decEndBaseScore, beatupConfig);
                }

                decimal decBaseRatio = GetBaseRatio(eLevel, beatupConfig);
                decimal decComboRatio = GetComboRatio(eLevel, beatupConfig);
                decimal decCPRatio = GetCPRatio(eLevel, beatupConfig);
                decimal decTotalScore = decBaseScore * decBaseRatio;
                decTotalScore += decComboScore * decComboRatio;
                decTotalScore += decCPScore * decCPRatio;
                // Truncates toward zero; a total beyond int range makes the cast throw
                // OverflowException.
                nScore = (int)decTotalScore;
            }
        }

        return nScore;
    }

    static decimal CalcComboScore(int nComboCount, decimal fRankScore, BeatupModeConfig beatupConfig)
    {
        decimal decComboScore = 0m;

        // A streak of 1 earns nothing, so bonuses start at the second consecutive hit.
        if (nComboCount > 1)
        {
            decimal decComboRatio = GetRangeRatio(nComboCount, beatupConfig.DictComboRange);
            decComboScore = decComboRatio * fRankScore;
        }

        return decComboScore;
    }

    static decimal CalcCPScore(int nCPCount, decimal fRankScore, BeatupModeConfig beatupConfig)
    {
        decimal decCPScore = 0m;

        if (nCPCount > 1)
        {
            decimal decCPRatio = GetRangeRatio(nCPCount, beatupConfig.DictCPerfectRange);
            decCPScore = decCPRatio * fRankScore;
        }

        return decCPScore;
    }

    static decimal GetBaseRatio(EDifficulty eLevel, BeatupModeConfig beatupConfig)
    {
        decimal decBaseRatio = 0m;
        switch (eLevel)
        {
            case EDifficulty.Normal: decBaseRatio = beatupConfig.RatioNormal; break;
            case EDifficulty.Hard: decBaseRatio = beatupConfig.RatioHard; break;
            case EDifficulty.Easy: decBaseRatio = beatupConfig.RatioEasy; break;
        }
        return decBaseRatio;
    }

    static decimal GetComboRatio(EDifficulty eLevel, BeatupModeConfig beatupConfig)
    {
        decimal decComboRatio = 0m;
        switch (eLevel)
        {
            case EDifficulty.Normal: decComboRatio = beatupConfig.RatioNM; break;
            case EDifficulty.Hard: decComboRatio = beatupConfig.RatioHM; break;
            case EDifficulty.Easy: decComboRatio = beatupConfig.RatioEM; break;
        }
        return decComboRatio;
    }

    static decimal GetCPRatio(EDifficulty eLevel, BeatupModeConfig beatupConfig)
    {
        decimal decCPRatio = 0m;
        switch (eLevel)
        {
            case EDifficulty.Normal: decCPRatio = beatupConfig.RatioNN; break;
            case EDifficulty.Hard: decCPRatio = beatupConfig.RatioHN; break;
            case EDifficulty.Easy: decCPRatio = beatupConfig.RatioEN; break;
        }
        return decCPRatio;
    }

    static decimal GetRankRatio(ERoundRank eRank, BeatupModeConfig beatupConfig)
    {
        decimal decRankScore = 0m;
        switch (eRank)
        {
            case ERoundRank.Perfect: decRankScore = beatupConfig.ScalePerfect; break;
            case ERoundRank.Great: decRankScore = beatupConfig.ScaleGreat; break;
            case ERoundRank.Good: decRankScore = beatupConfig.ScaleGood; break;
            case ERoundRank.Bad: decRankScore = beatupConfig.ScaleBad; break;
            case ERoundRank.Miss: decRankScore = beatupConfig.ScaleMiss; break;
        }
        return decRankScore;
    }

    static decimal GetOperRatio(EBeatupOpera eOpera, BeatupModeConfig beatupConfig)
    {
        // Unlisted operations give 0, which zeroes the round's base score and every bonus computed
        // from it.
        decimal decOperRatio = 0m;
        switch (eOpera)
        {
            case EBeatupOpera.SingleClick: decOperRatio = beatupConfig.RatioClick; break;
            case EBeatupOpera.LongPress: decOperRatio = beatupConfig.RatioPressB; break;
        }
        return decOperRatio;
    }

    static decimal GetRangeRatio(int nRangeCount, System.Collections.Generic.Dictionary<int, decimal> dicRangeRatio)
    {
        decimal decRangeRatio = 0m;
        // Returns the value of the first entry in enumeration order whose key is at least the
        // count, so keys act as tier upper bounds only when they enumerate in ascending order.
        // With {5: 0.1, 10: 0.2}, a count of 7 gives 0.2, while 12 gives 0, as does an empty
        // table.
        foreach (var pair in dicRangeRatio)
        {
            if (nRangeCount <= pair.Key)
            {
                decRangeRatio = pair.Value;
                break;
            }
        }

        return decRangeRatio;
    }
}
