/*
 * Scoring for the tutorial rhythm match. Each hit passed to HandleBeatupBeat is counted into the
 * base rank totals and queued as a BeatupModeRoundInfo. HandleBeatupRound, called once per round,
 * turns that queue into one round rank and empties it. Ranks move between EMatchBeatRank and
 * ERoundRank by plain casts, so the numeric values of the two enums must line up.
 */
using System.Collections.Generic;
using Protocols;

public class NoviceTeachBeatupMark : MatchMarkBase
{
    #region 统计
    private List<BeatupModeRoundInfo> m_BeatupRoundBeats = new List<BeatupModeRoundInfo>();
    #endregion

    #region 外部方法
    /// <summary>
    /// 处理Beatup节拍
    /// </summary>
    public void HandleBeatupBeat(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        BeatupModeRoundInfo beatupRoundInfo = CalculateBeatupBeat(eBeatupElem, eBeatRank, eEndRank, nMidPerfect);

        // A click counts only its start rank. A press also adds nMidPerfect Perfect mid-ranks and
        // its end rank.
        CollectBeatRank(eBeatRank);

        if (eBeatupElem == EBeatupElemType.Press)
        {
            CollectMidRank(EMatchBeatRank.Perfect, nMidPerfect);
            CollectBeatRank(eEndRank);
        }

        m_BeatupRoundBeats.Add(beatupRoundInfo);
    }

    /// <summary>
    /// 处理Beatup回合
    /// </summary>
    public EMatchBeatRank HandleBeatupRound()
    {
        ERoundRank eRoundRank = ERoundRank.Max;
        // With nothing queued, ERoundRank.Max is cast and returned, and m_nCheckIndex is not
        // advanced.
        if (m_BeatupRoundBeats.Count > 0)
        {
            m_nCheckIndex++;
            for (int i = 0; i < m_BeatupRoundBeats.Count; i++)
            {
                BeatupModeRoundInfo beatupModeRoundInfo = m_BeatupRoundBeats[i];
                eRoundRank = GetWorstRank(beatupModeRoundInfo);
            }
            // Cleared so each round settles only the hits recorded since the previous one.
            m_BeatupRoundBeats.Clear();
        }


        return (EMatchBeatRank)eRoundRank;
    }
    #endregion


    #region 内部逻辑
    /// <summary>
    /// 计算回合节拍数据
    /// </summary>
    private BeatupModeRoundInfo CalculateBeatupBeat(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        BeatupModeRoundInfo beatupRoundInfo = new BeatupModeRoundInfo();
        // Both ranks are converted by numeric value from EMatchBeatRank to ERoundRank.
        beatupRoundInfo.rank = (ERoundRank)eBeatRank;
        beatupRoundInfo.opera = TransBeatupOpera(eBeatupElem);
        beatupRoundInfo.midRankCount = nMidPerfect;
        beatupRoundInfo.endRank = (ERoundRank)eEndRank;

        return beatupRoundInfo;
    }

    /// <summary>
    /// 获得最差的回合结算
    /// </summary>
    private ERoundRank GetWorstRank(BeatupModeRoundInfo beatupRoundInfo)
    {
        // For a click the start rank is used. Otherwise the lower enum value of rank and endRank
        // is taken, so a hold counts its release.
        ERoundRank eRoundRank = ERoundRank.Miss;
        if (beatupRoundInfo.opera == EBeatupOpera.SingleClick)
        {
            eRoundRank = beatupRoundInfo.rank;
        }
        else
        {
            eRoundRank = (int)beatupRoundInfo.rank <= (int)beatupRoundInfo.endRank ? beatupRoundInfo.rank : beatupRoundInfo.endRank;
        }
        return eRoundRank;
    }

    private EBeatupOpera TransBeatupOpera(EBeatupElemType eBeatupElem)
    {
        // Element types other than Click and Press give None, which GetWorstRank treats like a
        // press.
        EBeatupOpera eBeatupOpera = EBeatupOpera.None;
        switch (eBeatupElem)
        {
            case EBeatupElemType.Click:
                eBeatupOpera = EBeatupOpera.SingleClick;
                break;
            case EBeatupElemType.Press:
                eBeatupOpera = EBeatupOpera.LongPress;
                break;
        }
        return eBeatupOpera;
    }
    #endregion
}
