/*
 * Keeps per-round scoring for lyric mode. Each finished ball becomes a KaraokeModeRoundInfo,
 * scored by LyricScoreAlgorithm with the current combo and perfect streak, counted in the base
 * mark's statistics and buffered. When a round ends, non-audience players send the buffer to the
 * server as a ReportRoundInfoReq. The buffer is then cleared and a rank is returned for the dance
 * animation.
 */
using Protocols;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class LyricMatchMark : MatchMarkBase
{
    private List<KaraokeModeRoundInfo> m_LyricRoundBeats = new List<KaraokeModeRoundInfo>();

    public LyricMatchMark()
    {

    }

    public KaraokeModeRoundInfo HandleLyricBeat(ELyricBallType eLyricBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        // The score reads ComboCount and ContinuousPCount before this ball's ranks are collected
        // below.
        KaraokeModeRoundInfo karaokeModeInfo = CalculateLyricBeat(eLyricBall, eBeatRank, eEndRank, nMidPerfect);

        RefreshRoundMark(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, karaokeModeInfo.mark);
        CollectBeatRank(eBeatRank);

        // Press balls also count their held perfect ticks and end rank, so one long ball
        // contributes its start, middle and end to the statistics.
        if (eLyricBall == ELyricBallType.LeftPress
            || eLyricBall == ELyricBallType.LRMixPress
            || eLyricBall == ELyricBallType.RightPress)
        {
            CollectMidRank(EMatchBeatRank.Perfect, nMidPerfect);
            CollectBeatRank(eEndRank);
        }
        m_LyricRoundBeats.Add(karaokeModeInfo);

        return karaokeModeInfo;
    }

    /// <summary>
    /// With no buffered balls it sends nothing and returns Max cast to a beat rank. Otherwise it
    /// advances the round counter and, for players, builds the report. keyRank keeps the highest
    /// per-ball rank from GetWorstRank, and the marks are summed. A string of each ball's
    /// operation, middle count and end rank is MD5-hashed next to the base-class digest. The
    /// returned value is the last ball's rank, and an audience client skips the loop and returns
    /// Max.
    /// </summary>
    public EMatchBeatRank HandleLyricRound()
    {
        ERoundRank eRankAchieve = ERoundRank.Max;
        if (m_LyricRoundBeats.Count > 0)
        {
            m_nCheckIndex++;
            if (!MatchLogic.matchlogic.IsAudience)
            {
                ReportRoundInfoReq reportMsg = new ReportRoundInfoReq();
                reportMsg.curRound = m_nCheckIndex;
                StringBuilder strProtect = new StringBuilder();
                for (int i = 0; i < m_LyricRoundBeats.Count; ++i)
                {
                    KaraokeModeRoundInfo karaokeModeInfo = m_LyricRoundBeats[i];
                    eRankAchieve = GetWorstRank(karaokeModeInfo);
                    if (reportMsg.keyRank < eRankAchieve)
                    {
                        reportMsg.keyRank = eRankAchieve;
                    }
                    reportMsg.listInfo.Add(karaokeModeInfo);
                    reportMsg.mark += karaokeModeInfo.mark;

                    strProtect.Append((int)karaokeModeInfo.opera);
                    strProtect.Append(karaokeModeInfo.midRankCount);
                    strProtect.Append((int)karaokeModeInfo.endRank);
                }
                reportMsg.md5Bytes = reportMsg.MD5Encrypt(m_strCheckCode, EDanceMode.Karaoke, m_eDifficulty, m_ePlayWay, m_nMusicID);
                MD5 karaokeModeMd5 = new MD5CryptoServiceProvider();
                reportMsg.md5ModeBytes = karaokeModeMd5.ComputeHash(Encoding.UTF8.GetBytes(strProtect.ToString()));
                ClientNet.SendMessage(reportMsg);
            }
            m_LyricRoundBeats.Clear();
        }
        return (EMatchBeatRank)eRankAchieve;
    }

    private KaraokeModeRoundInfo CalculateLyricBeat(ELyricBallType eLyricBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        KaraokeModeRoundInfo karaokeModeInfo = new KaraokeModeRoundInfo();
        karaokeModeInfo.rank = (ERoundRank)eBeatRank;
        karaokeModeInfo.opera = TransLyricOpera(eLyricBall);
        karaokeModeInfo.midRankCount = nMidPerfect;
        karaokeModeInfo.endRank = (ERoundRank)eEndRank;

        karaokeModeInfo.mark = LyricScoreAlgorithm.CalculateLyricScore(m_eDifficulty, ComboCount, ContinuousPCount, karaokeModeInfo);

        return karaokeModeInfo;
    }

    /// <summary>
    /// Click operations have only a start rank; long presses take whichever of start and end rank
    /// has the lower enum value.
    /// </summary>
    private ERoundRank GetWorstRank(KaraokeModeRoundInfo lyricRoundInfo)
    {
        ERoundRank eRankAchieve = ERoundRank.Miss;
        if (lyricRoundInfo.opera == EKaraokeOpera.SingleDirection || lyricRoundInfo.opera == EKaraokeOpera.DoubleDirection)
        {
            eRankAchieve = lyricRoundInfo.rank;
        }
        else
        {
            eRankAchieve = (lyricRoundInfo.rank <= lyricRoundInfo.endRank) ? lyricRoundInfo.rank : lyricRoundInfo.endRank;
        }
        return eRankAchieve;
    }

    /// <summary>
    /// Ball types not listed here map to None.
    /// </summary>
    private EKaraokeOpera TransLyricOpera(ELyricBallType eLyricBall)
    {
        EKaraokeOpera eLyricOpera = EKaraokeOpera.None;
        switch (eLyricBall)
        {
            case ELyricBallType.LeftClick:
            case ELyricBallType.RightClick:
                eLyricOpera = EKaraokeOpera.SingleDirection;
                break;
            case ELyricBallType.LRMixClick:
                eLyricOpera = EKaraokeOpera.DoubleDirection;
                break;
            case ELyricBallType.LeftPress:
            case ELyricBallType.RightPress:
                eLyricOpera = EKaraokeOpera.LongSingleDirection;
                break;
            case ELyricBallType.LRMixPress:
                eLyricOpera = EKaraokeOpera.LongDoubleDirection;
                break;
        }
        return eLyricOpera;
    }
}
