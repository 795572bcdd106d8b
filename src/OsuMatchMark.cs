/*
 * Scores each finished tap beat and keeps the round's beats; at each round settlement it sends
 * them as a report with their worst rank and summed mark, unless the client is audience.
 * OsuMatchControl calls HandleOsuBeat per beat and HandleOsuRound once per round.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

public class OsuMatchMark : MatchMarkBase
{
    /// <summary>
    /// Beats since the last settlement; HandleOsuRound clears it.
    /// </summary>
    List<BubbleModeRoundInfo> m_OsuRoundBeats = new List<BubbleModeRoundInfo>();

    public BubbleModeRoundInfo HandleOsuBeat(EOsuOperator eOsuBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidCount)
    {
        // Scored before this beat's ranks are collected below.
        BubbleModeRoundInfo osuRoundInfo = CalculateOsuBeat(eOsuBall, eBeatRank, eEndRank, nMidCount);

        RefreshRoundMark(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, osuRoundInfo.mark);
        
        CollectBeatRank(eBeatRank);
        // LineSlide adds its end rank; LongPress adds its mid ranks first, then the end rank.
        if (eOsuBall == EOsuOperator.LineSlide || eOsuBall == EOsuOperator.LongPress)
        {
            if (eOsuBall == EOsuOperator.LongPress)
            {
                CollectMidRank(eBeatRank, nMidCount);
            }
            CollectBeatRank(eEndRank);
        }

        m_OsuRoundBeats.Add(osuRoundInfo);
        return osuRoundInfo;
    }
    
    public EMatchBeatRank HandleOsuRound()
    {
        ERoundRank ePlayerDanceRank = ERoundRank.Max;
        if (m_OsuRoundBeats.Count > 0)
        {
            // Rounds with no beats do not advance the check index; audience clients still advance
            // it.
            ++m_nCheckIndex;
            if (!MatchLogic.matchlogic.IsAudience)
            {
                ReportRoundInfoReq reqRoundBeat = new ReportRoundInfoReq();
                reqRoundBeat.keyRank = ERoundRank.Perfect;
                reqRoundBeat.curRound = m_nCheckIndex;
                for(int i = 0; i < m_OsuRoundBeats.Count; ++i)
                {
                    BubbleModeRoundInfo osuRoundInfo = m_OsuRoundBeats[i];
                    ePlayerDanceRank = GetWorstRank(osuRoundInfo);
                    // keyRank starts at Perfect and drops to the lowest worst-rank among the
                    // beats, lower enum values counting as worse.
                    if (reqRoundBeat.keyRank > ePlayerDanceRank)
                    {
                        reqRoundBeat.keyRank = ePlayerDanceRank;
                    }
                    
                    reqRoundBeat.listInfo.Add(osuRoundInfo);
                    reqRoundBeat.mark += osuRoundInfo.mark;
                }
                // The digest is taken after the list and mark are filled, so it must stay after
                // the loop.
                reqRoundBeat.md5Bytes = reqRoundBeat.MD5Encrypt(m_strCheckCode, EDanceMode.Bubble, m_eDifficulty, m_ePlayWay, m_nMusicID);
                ClientNet.SendMessage(reqRoundBeat);
            }
            
            m_OsuRoundBeats.Clear();
        }
        // Returns the last beat's worst rank, or Max when there were no beats or the client is
        // audience.
        return (EMatchBeatRank)ePlayerDanceRank;
    }

    BubbleModeRoundInfo CalculateOsuBeat(EOsuOperator eOsuBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidCount)
    {
        BubbleModeRoundInfo osuRoundInfo = new BubbleModeRoundInfo();
        // These casts rely on EMatchBeatRank and ERoundRank sharing numeric values.
        osuRoundInfo.rank = (ERoundRank)eBeatRank;
        osuRoundInfo.opera = TransOsuOpera(eOsuBall);
        osuRoundInfo.midRankCount = nMidCount;
        osuRoundInfo.endRank = (ERoundRank)eEndRank;
        osuRoundInfo.mark = OsuScoreAlgorithm.CalculateOsuScore(m_eDifficulty, ComboCount, ContinuousPCount, osuRoundInfo);

        return osuRoundInfo;
    }
    
    /// <summary>
    /// Single-stage operations use the hit rank; every other one, None included, takes whichever of
    /// hit and end rank is lower.
    /// </summary>
    ERoundRank GetWorstRank(BubbleModeRoundInfo osuRoundInfo)
    {
        ERoundRank eWorstRank = ERoundRank.Miss;
        if (osuRoundInfo.opera == EBubbleOpera.SingleHit 
            || osuRoundInfo.opera == EBubbleOpera.MultiHit 
            || osuRoundInfo.opera == EBubbleOpera.ShortSlip)
        {
            eWorstRank = osuRoundInfo.rank;
        }
        else
        {
            eWorstRank = osuRoundInfo.rank <= osuRoundInfo.endRank ? osuRoundInfo.rank : osuRoundInfo.endRank;
        }
        return eWorstRank;
    }
    
    protected EBubbleOpera TransOsuOpera(EOsuOperator eOsuBall)
    {
        // Unlisted types such as CurveSlide stay None.
        EBubbleOpera eOperaType = EBubbleOpera.None;
        switch(eOsuBall)
        {
        case EOsuOperator.OneClick:
            eOperaType = EBubbleOpera.SingleHit;
            break;
        case EOsuOperator.MultiClick:
            eOperaType = EBubbleOpera.MultiHit;
            break;
        case EOsuOperator.OneSlide:
            eOperaType = EBubbleOpera.ShortSlip;
            break;
        case EOsuOperator.LineSlide:
            eOperaType = EBubbleOpera.LongSlip;
            break;
        case EOsuOperator.LongPress:
            eOperaType = EBubbleOpera.LongClickDown;
            break;
        }
        
        return eOperaType;
    }
}
