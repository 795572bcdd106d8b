/*
 * Scores lyric beats in the tutorial. Each finished beat adds its ranks to the base class's counts
 * and stores a record for the current round. Each finished round turns those records into one rank
 * and clears them, so HandleLyricBeat may run several times between calls to HandleLyricRound.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class NoviceTeachLyricMark : MatchMarkBase
{
    /// <summary>
    /// Beats of the round in progress; HandleLyricRound empties it.
    /// </summary>
    private List<KaraokeModeRoundInfo> m_LyricRoundBeats = new List<KaraokeModeRoundInfo>();
    public void HandleLyricBeat(ELyricBallType eLyricBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        KaraokeModeRoundInfo lyricRoundInfo = CalculateLyricBeat(eLyricBall, eBeatRank, eEndRank, nMidPerfect);
        CollectBeatRank(eBeatRank);
        // Press balls also record their mid-hold Perfect count and the release rank; click balls
        // add only the start rank.
        switch (eLyricBall)
        {
            case ELyricBallType.LeftPress:
            case ELyricBallType.LRMixPress:
            case ELyricBallType.RightPress:
                {
                    CollectMidRank(EMatchBeatRank.Perfect, nMidPerfect);
                    CollectBeatRank(eEndRank);
                }
                break;
        }
        m_LyricRoundBeats.Add(lyricRoundInfo);
    }
    public EMatchBeatRank HandleLyricRound()
    {
        // With no beats, this Max value is returned cast to EMatchBeatRank, and m_nCheckIndex
        // stays unchanged.
        ERoundRank eLyricRank = ERoundRank.Max;
        if (m_LyricRoundBeats.Count > 0)
        {
            m_nCheckIndex++;
        }
        // Each pass overwrites eLyricRank, so the rank returned is that of the last beat in the
        // list.
        for (int i = 0; i < m_LyricRoundBeats.Count; i++)
        {
            KaraokeModeRoundInfo lyricRoundInfo = m_LyricRoundBeats[i];
            eLyricRank = GetWorstRank(lyricRoundInfo);
        }
        if (m_LyricRoundBeats.Count > 0)
        {
            m_LyricRoundBeats.Clear();
        }
        return (EMatchBeatRank)eLyricRank;
    }

    private KaraokeModeRoundInfo CalculateLyricBeat(ELyricBallType eLyricBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        KaraokeModeRoundInfo lyricRoundInfo = new KaraokeModeRoundInfo(); ;
        // Ranks are converted between the two enums by integer value.
        lyricRoundInfo.rank = (ERoundRank)eBeatRank;
        lyricRoundInfo.opera = TransLyricOpera(eLyricBall);
        lyricRoundInfo.midRankCount = nMidPerfect;
        lyricRoundInfo.endRank = (ERoundRank)(eEndRank);
        return lyricRoundInfo;
    }
    private ERoundRank GetWorstRank(KaraokeModeRoundInfo lyricRoundInfo)
    {
        ERoundRank eRoundRank = ERoundRank.Miss;
        // Click operations use the start rank. Holds keep whichever of the start and release ranks
        // has the lower integer value, so values 1 and 3 give 1. An operation of None also takes
        // this branch.
        if (lyricRoundInfo.opera == EKaraokeOpera.SingleDirection || lyricRoundInfo.opera == EKaraokeOpera.DoubleDirection)
        {
            eRoundRank = lyricRoundInfo.rank;
        }
        else
        {
            //lyric中panel運用rank作為starrank
            eRoundRank = (int)lyricRoundInfo.rank <= (int)lyricRoundInfo.endRank ? lyricRoundInfo.rank : lyricRoundInfo.endRank;
        }
        return eRoundRank;
    }
    private EKaraokeOpera TransLyricOpera(ELyricBallType eLyricBall)
    {
        EKaraokeOpera eKaraokeOpera = EKaraokeOpera.None;
        switch (eLyricBall)
        {
            case ELyricBallType.LeftClick:
            case ELyricBallType.RightClick:
                eKaraokeOpera = EKaraokeOpera.SingleDirection;
                break;
            case ELyricBallType.LRMixClick:
                eKaraokeOpera = EKaraokeOpera.DoubleDirection;
                break;
            case ELyricBallType.LeftPress:
            case ELyricBallType.RightPress:
                eKaraokeOpera = EKaraokeOpera.LongSingleDirection;
                break;
            case ELyricBallType.LRMixPress:
                eKaraokeOpera = EKaraokeOpera.LongDoubleDirection;
                break;
        }
        return eKaraokeOpera;
    }
}
