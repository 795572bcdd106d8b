/*
 * Turns a batch of round results into a flat sequence of beat ranks and runs Perfect and low-rank
 * streak counters over it to pick one emoji for a role. Counters carry over between batches, so a
 * streak can span several calls. Audition mode uses thresholds of 3 and 5 where other modes use 10
 * and 20.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

/// <summary>
/// 连续出现好评时，会自动做出自动表情
/// </summary>
public class MatchAutoEmoji
{
    /// <summary>
    /// Must be set before ranks are collected, since every threshold in CalExpression depends on
    /// it.
    /// </summary>
    public EDanceMode DanceMode { private get; set; }

    /// <summary>
    /// Hold-type rounds expand into start rank, midRankCount Perfects and end rank: rank Good,
    /// midRankCount 2, endRank Great gives Good, Perfect, Perfect, Great. Round types other than
    /// the four handled here add nothing.
    /// </summary>
    public void CollectBeatRank(List<ModeRoundInfo> infos, ulong roleId)
    {
        List<EMatchBeatRank> ranks = new List<EMatchBeatRank>();

        for (int i = 0; i < infos.Count; ++i)
        {
            if (infos[i] is AuditionModeRoundInfo)
            {
                ranks.Add((EMatchBeatRank)(infos[i]).rank);
            }
            else if (infos[i] is BubbleModeRoundInfo)
            {
                BubbleModeRoundInfo info = (BubbleModeRoundInfo)infos[i];
                if (info.opera == EBubbleOpera.SingleHit || 
                    info.opera == EBubbleOpera.MultiHit || 
                    info.opera == EBubbleOpera.ShortSlip)
                {
                    ranks.Add((EMatchBeatRank)info.rank);
                }
                else
                {
                    ranks.Add((EMatchBeatRank)info.rank);
                    for (int j = 0; j < info.midRankCount; ++j)
                    {
                        ranks.Add(EMatchBeatRank.Perfect);
                    }
                    ranks.Add((EMatchBeatRank)info.endRank);
                }
            }
            else if (infos[i] is KaraokeModeRoundInfo)
            {
                KaraokeModeRoundInfo info = (KaraokeModeRoundInfo)infos[i];
                if (info.opera == EKaraokeOpera.SingleDirection || info.opera == EKaraokeOpera.DoubleDirection)
                {
                    ranks.Add((EMatchBeatRank)info.rank);
                }
                else
                {
                    ranks.Add((EMatchBeatRank)info.rank);
                    for (int j = 0; j < info.midRankCount; ++j)
                    {
                        ranks.Add(EMatchBeatRank.Perfect);
                    }
                    ranks.Add((EMatchBeatRank)info.endRank);
                }
            }
            else if (infos[i] is BeatupModeRoundInfo)
            {
                BeatupModeRoundInfo info = (BeatupModeRoundInfo)infos[i];
                if (info.opera == EBeatupOpera.SingleClick)
                {
                    ranks.Add((EMatchBeatRank)info.rank);
                }
                else
                {
                    ranks.Add((EMatchBeatRank)info.rank);
                    for (int j = 0; j < info.midRankCount; ++j)
                    {
                        ranks.Add(EMatchBeatRank.Perfect);
                    }
                    ranks.Add((EMatchBeatRank)info.endRank);
                }
            }
        }
        CalExpression(ranks, roleId);
    }

    private void CalExpression(List<EMatchBeatRank> ranks, ulong roleId)
    {
        List<EAutoEmoji> emojis = new List<EAutoEmoji>();

        for (int i = 0; i < ranks.Count; ++i)
        {
            EMatchBeatRank rank = ranks[i];
            // Reversal checks use the streaks from before this rank: in Audition a Perfect after
            // three or more non-Perfects adds Naughty, and a non-Perfect after three or more
            // Perfects adds Surprised.
            if (rank == EMatchBeatRank.Perfect)
            {
                int count = DanceMode == EDanceMode.Audition ? 3 : 10;
                if (m_ContinuousNoP >= count)
                {
                    emojis.Add(EAutoEmoji.Naughty);
                }
            }
            else
            {
                int count = DanceMode == EDanceMode.Audition ? 3 : 10;
                if (m_ContinuousP >= count)
                {
                    emojis.Add(EAutoEmoji.Surprised);
                }
            }
            {
                if (rank == EMatchBeatRank.Perfect)
                {
                    ++m_ContinuousP;

                }
                else
                {
                    m_ContinuousP = 0;
                }
                {
                    int count = DanceMode == EDanceMode.Audition ? 5 : 20;
                    // Cool is added at every multiple of the threshold, so in Audition the 5th,
                    // 10th and 15th Perfect in a row each add it.
                    if (m_ContinuousP != 0 && m_ContinuousP % count == 0)
                    {
                        emojis.Add(EAutoEmoji.Cool);
                    }
                }
            }
            {
                // m_ContinuousNoP counts any rank below Perfect, while m_ContinuousNoGood counts
                // only Miss and Bad.
                if (rank < EMatchBeatRank.Perfect)
                {
                    ++m_ContinuousNoP;
                }
                else
                {
                    m_ContinuousNoP = 0;
                }
                if (rank < EMatchBeatRank.Good)
                {
                    ++m_ContinuousNoGood;
                }
                else
                {
                    m_ContinuousNoGood = 0;
                }
                {
                    int count = DanceMode == EDanceMode.Audition ? 5 : 20;
                    // Tear follows the same multiple rule, e.g. the 20th Miss or Bad in a row
                    // outside Audition.
                    if (m_ContinuousNoGood != 0 && m_ContinuousNoGood % count == 0)
                    {
                        emojis.Add(EAutoEmoji.Tear);
                    }
                }
            }
        }

        if (DanceMode == EDanceMode.Audition)
        {
            // Audition also broadcasts the batch's first rank with the Perfect streak as it stands
            // after the whole batch.
            EventManager.BroadcastU2UEvent("U2U_Dance_ShowRank", roleId, ranks[0], m_ContinuousP, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        
        // Only one emoji is broadcast per batch: the one with the highest EAutoEmoji value among
        // those added.
        EAutoEmoji finalEmoji = EAutoEmoji.None;
        for (int i = 0; i < emojis.Count; ++i)
        {
            if (emojis[i] > finalEmoji)
            {
                finalEmoji = emojis[i];
            }
        }

        if (finalEmoji != EAutoEmoji.None)
        {
            EventManager.BroadcastU2UEvent("U2U_Dance_ShowAutoEmoji", roleId, finalEmoji, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// These counters change only inside CalExpression.
    /// </summary>
    private int m_ContinuousNoGood;
    private int m_ContinuousNoP;
    private int m_ContinuousP;
}
