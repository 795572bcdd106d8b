/*
 * Scores one round. HandleAuRound builds round info from the rank and ball count and gets its mark
 * from AuditionScoreAlgorithm using difficulty, combo and continuous-perfect state. It then
 * updates the main player's round mark, records the rank, and reports the round to the server
 * unless the client is an audience.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class AuditionMatchMark : MatchMarkBase
{
    public AuditionMatchMark()
    {
    }

    public AuditionModeRoundInfo HandleAuRound(ref EMatchBeatRank eBeatRank, int nBallCount)
    {
        // Scoring runs before CollectBeatRank, so the score uses the combo and perfect counts from
        // before this round.
        AuditionModeRoundInfo roundInfo = CalculateAuRound(eBeatRank, nBallCount);
        RefreshRoundMark(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, roundInfo.mark);
        CollectBeatRank(eBeatRank);
        SendAuRoundMark(roundInfo);
        return roundInfo;
    }

    private AuditionModeRoundInfo CalculateAuRound(EMatchBeatRank eBeatRank, int nBallCount)
    {
        AuditionModeRoundInfo pAuInfo = new AuditionModeRoundInfo();
        // Cast by numeric value, so the order of EMatchBeatRank and ERoundRank must line up.
        pAuInfo.rank = (ERoundRank)eBeatRank;
        pAuInfo.ballCount = nBallCount;
        pAuInfo.mark = AuditionScoreAlgorithm.CalculateAuScore(this.m_eDifficulty, ComboCount, ContinuousPCount, pAuInfo);
        return pAuInfo;
    }

    private void SendAuRoundMark(AuditionModeRoundInfo auRoundInfo)
    {
        // The counter advances on audience clients too, keeping it in step with the rounds played.
        ++m_nCheckIndex;
        if (!MatchLogic.matchlogic.IsAudience)
        {
            ReportRoundInfoReq req = new ReportRoundInfoReq();
            req.curRound = m_nCheckIndex;
            req.listInfo.Add(auRoundInfo);
            req.mark = auRoundInfo.mark;
            // The checksum covers the check code, mode, difficulty, play way and music id that are
            // held by the base class.
            req.md5Bytes = req.MD5Encrypt(m_strCheckCode, m_eMode, m_eDifficulty, m_ePlayWay, m_nMusicID);
            ClientNet.SendMessage(req);
        }
    }
}
