/*
 * Keeps the main player's scoring for this mode. Each judged note becomes a round info entry that
 * is scored, counted into the combo statistics and buffered. At each round close the buffer is
 * summed into a report, sent to the server unless the client is an audience, and then cleared.
 * BeatupMatchControl calls HandleBeatupBeat for each note and HandleBeatupRound once per round.
 */
using System.Collections.Generic;
using Protocols;

public class BeatupMatchMark : MatchMarkBase
{
    #region PrivateMember
    private List<BeatupModeRoundInfo> m_BeatupRoundBeats = new List<BeatupModeRoundInfo>();
    #endregion

    #region PublicMethod
    public BeatupModeRoundInfo HandleBeatupBeat(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank,int nMidPerfect)
    {
        // The score is computed from ComboCount and ContinuousPCount before this note's ranks are
        // collected, so it uses the counts left by earlier notes.
        BeatupModeRoundInfo _roundInfo = CalculateBeatupBeat(eBeatupElem, eBeatRank, eEndRank, nMidPerfect);
        RefreshRoundMark(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, _roundInfo.mark);   
        CollectBeatRank(eBeatRank);
        
        // A long press adds its held perfects and then its end rank, so one press feeds the
        // statistics more than once.
        if (eBeatupElem == EBeatupElemType.Press)
        {
            // 这里需要手动维护连击和连p
            CollectMidRank(EMatchBeatRank.Perfect, nMidPerfect);
            CollectBeatRank(eEndRank);
        }

        m_BeatupRoundBeats.Add(_roundInfo);
        return _roundInfo;
    }
    public EMatchBeatRank HandleBeatupRound()
    {
        ERoundRank roundRank = ERoundRank.Max;
        if (m_BeatupRoundBeats.Count > 0)
        {
            m_nCheckIndex++;
            GlobalFunc.LogError("round index = " + m_nCheckIndex);
            if (!MatchLogic.matchlogic.IsAudience)
            {
                ReportRoundInfoReq req = new ReportRoundInfoReq();
                req.curRound = m_nCheckIndex;
                // 轮次数据处理
                for (int i = 0; i < m_BeatupRoundBeats.Count; i++)
                {
                    BeatupModeRoundInfo _subInfo = m_BeatupRoundBeats[i];
                    // keyRank keeps the largest per-entry rank value and mark is the sum. The
                    // returned roundRank is the value from the last entry, or Max when the buffer
                    // was empty or the client is an audience.
                    roundRank = GetWorstRank(_subInfo);
                    if (req.keyRank < roundRank)
                    {
                        req.keyRank = roundRank;
                    }
                    req.listInfo.Add(_subInfo);
                    req.mark += _subInfo.mark;
                }
                // 请求到网络
                req.md5Bytes = req.MD5Encrypt(m_strCheckCode, EDanceMode.Beatup, m_eDifficulty, m_ePlayWay, m_nMusicID);
                ClientNet.SendMessage(req);
            }
            // 成绩检查结束后清空
            m_BeatupRoundBeats.Clear();
        }
        return (EMatchBeatRank)roundRank;
    }
    #endregion

    #region PrivateMethod
    /// <summary>
    /// 计算舞王的分数
    /// </summary>
    /// <returns></returns>
    private BeatupModeRoundInfo CalculateBeatupBeat(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        BeatupModeRoundInfo _roundInfo = new BeatupModeRoundInfo();
        _roundInfo.rank = (ERoundRank)eBeatRank;
        _roundInfo.opera = TransBeatupOpera(eBeatupElem);
        // 当普通点击时，无连p
        _roundInfo.midRankCount = nMidPerfect;
        _roundInfo.endRank = (ERoundRank)eEndRank;
        _roundInfo.mark = BeatupScoreAlgorithm.CalculateBeatupScore(m_eDifficulty, ComboCount, ContinuousPCount, _roundInfo);
        return _roundInfo;
    }

    private ERoundRank GetWorstRank(BeatupModeRoundInfo beatupRoundInfo)
    {
        ERoundRank roundRank = ERoundRank.Miss;
        // A single click is judged by its one rank; a long press by the lower enum value of its
        // start and end ranks.
        if (beatupRoundInfo.opera == EBeatupOpera.SingleClick)
        {
            roundRank = beatupRoundInfo.rank;
        }
        else
        {
            roundRank = beatupRoundInfo.rank <= beatupRoundInfo.endRank 
                ? beatupRoundInfo.rank : beatupRoundInfo.endRank;
        }
        return roundRank;
    }
    private EBeatupOpera TransBeatupOpera(EBeatupElemType eBeatupElem)
    {
        // Element types other than Click and Press map to None.
        EBeatupOpera eOperator = EBeatupOpera.None;
        switch (eBeatupElem)
        {
            case EBeatupElemType.Click:
                eOperator = EBeatupOpera.SingleClick;
                break;
            case EBeatupElemType.Press:
                eOperator = EBeatupOpera.LongPress;
                break;
            default:
                break;
        }
        return eOperator;
    }
    #endregion
}
