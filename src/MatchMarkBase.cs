/*
 * Keeps the running score state of one dance match. This covers a per-player list of round marks,
 * team totals or lover-team totals, and combo and consecutive-Perfect counters. InitMatchMark must
 * run first: it records the match settings and seeds a zero mark for each dancer. On guild boss,
 * drama and manual stages that dancer comes from the stage logic; otherwise the waiting room's
 * dancers are used. RefreshRoundMark adds points scored locally and SyncRoundMark applies a
 * received notice. Both keep the list sorted by totalMark, highest first, and outside those three
 * stages they update team totals and broadcast the change. Subclasses feed beat judgements in
 * through CollectBeatRank and CollectMidRank.
 */
using System;
using System.Collections.Generic;
using Protocols;

public abstract class MatchMarkBase
{
    protected int m_nMusicID;
    protected EDifficulty m_eDifficulty;
    protected EPlayWay m_ePlayWay;
    protected EDanceMode m_eMode;
    /// <summary>
    /// Nothing in this class writes it; RoundIndex only reports it.
    /// </summary>
    protected int m_nCheckIndex;
    protected string m_strCheckCode = string.Empty;
    protected EDanceTeamMode m_TeamMode;
    protected int m_nComboCount = 0;
    protected int m_nContinuousPCount = 0;
    /// <summary>
    /// The same list instance is handed to listeners through RoundMarks and every broadcast, so
    /// listeners see later changes and sorts.
    /// </summary>
    protected List<SyncRoundMarkNtf> m_RoundMarks = new List<SyncRoundMarkNtf>();
    /// <summary>
    /// Stays empty unless the match is NORMAL_TEAM, in which case InitMatchMark adds a zero total
    /// for each team.
    /// </summary>
    private Dictionary<TeamId, int> m_TeamMarks = new Dictionary<TeamId, int>();
    private Dictionary<ELoveTeamType, int> m_LoveTeamMarks = new Dictionary<ELoveTeamType, int>();

    public int ComboCount
    {
        get { return m_nComboCount; }
    }

    public int ContinuousPCount
    {
        get { return m_nContinuousPCount; }
    }

    public int RoundIndex
    {
        get { return m_nCheckIndex; }
    }

    public List<SyncRoundMarkNtf> RoundMarks
    {
        get { return m_RoundMarks; }
    }

    public Dictionary<TeamId, int> TeamMarks
    {
        get { return m_TeamMarks; }
    }

    public Dictionary<ELoveTeamType, int> LoveMarks
    {
        get { return m_LoveTeamMarks; }
    }

    /// <summary>
    /// Appends to the lists and dictionaries without clearing them, so it must run once per
    /// instance. A second call duplicates round marks, and the team Add calls throw on keys that
    /// already exist.
    /// </summary>
    public void InitMatchMark(DanceSceneMutableInfo info)
    {
        m_eMode = info.mode;
        m_nMusicID = info.musicId;
        m_eDifficulty = info.difficulty;
        m_ePlayWay = info.playWay;
        m_strCheckCode = info.playCheckCode;
        m_TeamMode = info.team_mode;
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            SyncRoundMarkNtf roundmark = new SyncRoundMarkNtf();
            roundmark.id = GBossStageLogic.Instance.DancePlayer.PlayerStageInfo.playerId;
            roundmark.mark = 0;
            m_RoundMarks.Add(roundmark);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            SyncRoundMarkNtf roundmark = new SyncRoundMarkNtf();
            roundmark.id = DramaStageLogic.Instance.DancePlayer.PlayerStageInfo.playerId;
            roundmark.mark = 0;
            m_RoundMarks.Add(roundmark);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            SyncRoundMarkNtf roundmark = new SyncRoundMarkNtf();
            roundmark.id = ManualStageLogic.Instance.DancePlayer.PlayerStageInfo.playerId;
            roundmark.mark = 0;
            m_RoundMarks.Add(roundmark);
        }
        else
        {
            List<WaitRoomPlayerInfo> players = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            for (int i = 0; i < players.Count; i++)
            {
                SyncRoundMarkNtf roundmark = new SyncRoundMarkNtf();
                roundmark.id = players[i].PlayerInfo.playerId;
                roundmark.mark = 0;
                m_RoundMarks.Add(roundmark);
            }
        }
        
        if (m_TeamMode == EDanceTeamMode.NORMAL_TEAM)
        {
            // Every TeamId except the Count value gets a zero starting total.
            foreach (TeamId tid in Enum.GetValues(typeof(TeamId)))
            {
                if (tid != TeamId.Count)
                {
                    m_TeamMarks.Add(tid, 0);
                }
            }
        }
        else if (m_TeamMode == EDanceTeamMode.LOVER_TEAM)
        {
            m_LoveTeamMarks.Add(ELoveTeamType.Demon, 0);
            m_LoveTeamMarks.Add(ELoveTeamType.Angel, 0);
        }
    }

    /// <summary>
    /// Audience clients skip scoring entirely. Only the first entry with a matching id gains
    /// nRoundMark. In NORMAL_TEAM mode the team indexer throws if the player's team was never
    /// seeded; in lover mode a missing type is logged and the method returns without broadcasting.
    /// </summary>
    public void RefreshRoundMark(UInt64 nRoleID, int nRoundMark)
    {
        if (MatchLogic.matchlogic.IsAudience) return;

        for (int i = 0; i < m_RoundMarks.Count; i++)
        {
            if (m_RoundMarks[i].id == nRoleID)
            {
                m_RoundMarks[i].totalMark += nRoundMark;
                break;
            }
        }
        SortRoundMark(m_RoundMarks);

        // On single-dancer stages the list is still updated and sorted, but no team totals change
        // and nothing is broadcast.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            return;
        }

        if (WaitRoomLogic.waitRoomlogic.TeamMode == Protocols.EDanceTeamMode.NO_TEAM)
        {
            Messenger<List<SyncRoundMarkNtf>>.Broadcast("L2U_MatchMark_ScoreChanged", m_RoundMarks, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            if (WaitRoomLogic.waitRoomlogic.TeamMode == Protocols.EDanceTeamMode.NORMAL_TEAM)
            {
                Protocols.TeamId teamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(nRoleID);
                m_TeamMarks[teamId] += nRoundMark;
                Messenger<Dictionary<Protocols.TeamId, int>, List<SyncRoundMarkNtf>>.Broadcast("L2U_MatchMark_TeamScoreChanged", m_TeamMarks, m_RoundMarks, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ELoveTeamType loveTeamType = WaitRoomLogic.waitRoomlogic.GetLoveTeamTypeById(nRoleID);
                if (!m_LoveTeamMarks.ContainsKey(loveTeamType))
                {
                    GlobalFunc.LogError("loveTeamMark is not include this type" + loveTeamType);
                    return;
                }
                m_LoveTeamMarks[loveTeamType] += nRoundMark;
                Messenger<Dictionary<ELoveTeamType, int>>.Broadcast("L2U_MatchMark_LoveTeamScoreChanged", m_LoveTeamMarks, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    /// <summary>
    /// Each matching entry is replaced by the received notice object itself, so its totalMark
    /// overrides the local sum. Team totals add only ntf.mark. An unknown id changes no entry but
    /// still causes a sort and a broadcast. A missing team is logged and the broadcast still goes
    /// out.
    /// </summary>
    public void SyncRoundMark(SyncRoundMarkNtf ntf)
    {
        for (int i = 0; i < m_RoundMarks.Count; i++)
        {
            if (ntf.id == m_RoundMarks[i].id)
            {
                m_RoundMarks[i] = ntf;
            }
        }
        SortRoundMark(m_RoundMarks);

        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            return;
        }

        if (WaitRoomLogic.waitRoomlogic.TeamMode == Protocols.EDanceTeamMode.NO_TEAM)
        {
            Messenger<List<SyncRoundMarkNtf>>.Broadcast("L2U_MatchMark_ScoreChanged", m_RoundMarks, MessengerMode.DONT_REQUIRE_LISTENER);
        }
        else
        {
            if (WaitRoomLogic.waitRoomlogic.TeamMode == Protocols.EDanceTeamMode.NORMAL_TEAM)
            {
                Protocols.TeamId teamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(ntf.id);
                if (m_TeamMarks.ContainsKey(teamId))
                {
                    m_TeamMarks[teamId] += ntf.mark;
                }
                else
                {
                    GlobalFunc.LogError("this teamId is no in m_TeamMarks" + teamId);
                }
                Messenger<Dictionary<Protocols.TeamId, int>, List<SyncRoundMarkNtf>>.Broadcast("L2U_MatchMark_TeamScoreChanged", m_TeamMarks, m_RoundMarks, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ELoveTeamType loveTeamType = WaitRoomLogic.waitRoomlogic.GetLoveTeamTypeById(ntf.id);
                if (m_LoveTeamMarks.ContainsKey(loveTeamType))
                {
                    m_LoveTeamMarks[loveTeamType] += ntf.mark;
                }
                else
                {
                    GlobalFunc.LogError("this teamType is no in m_LoveTeamMarks" + loveTeamType);
                }
                Messenger<Dictionary<ELoveTeamType, int>>.Broadcast("L2U_MatchMark_LoveTeamScoreChanged", m_LoveTeamMarks, MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }

    /// <summary>
    /// Perfect extends the consecutive-Perfect run and any other rank resets it. Every rank except
    /// Miss and Bad extends the combo. For example, Perfect, Good, Perfect gives combo 3 and run 1;
    /// a Bad after that sets both to 0.
    /// </summary>
    protected void CollectBeatRank(EMatchBeatRank eBeatRank)
    {
        if (eBeatRank == EMatchBeatRank.Perfect)
        {
            ++m_nContinuousPCount;
        }
        else
        {
            m_nContinuousPCount = 0;
        }

        if (eBeatRank != EMatchBeatRank.Miss && eBeatRank != EMatchBeatRank.Bad)
        {
            ++m_nComboCount;
        }
        else
        {
            m_nComboCount = 0;
        }
    }

    /// <summary>
    /// Applies one rank nMidCount times, so Perfect with a count of 3 adds 3 to both counters. A
    /// count of zero or less does nothing.
    /// </summary>
    protected void CollectMidRank(EMatchBeatRank eMidRank, int nMidCount)
    {
        for (int i = 0; i < nMidCount; i++)
        {
            CollectBeatRank(eMidRank);
        }
    }

    /// <summary>
    /// Returns -1 when lhs has the higher total, which puts higher totals first in a sort.
    /// </summary>
    int SortRoundMark(SyncRoundMarkNtf lhs, SyncRoundMarkNtf rhs)
    {
        if (lhs.totalMark > rhs.totalMark)
            return -1;
        else if (lhs.totalMark < rhs.totalMark)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Descending sort by bubble algorithm
    /// </summary>
    void SortRoundMark(List<SyncRoundMarkNtf> list)
    {
        if (list == null)
        {
            return;
        }
        else if (list.Count <= 1)
        {
            return;
        }

        // The flag is never reset between passes. The early exit therefore happens only when no
        // pass has swapped yet, so an already sorted list costs just one pass.
        bool bLoopSign = false;
        for (int i = 0; i < list.Count - 1; i++)
        {
            for (int j = 0; j < list.Count - 1 - i; j++)
            {
                // Strict comparison: equal totals are never swapped, so players with the same
                // total keep their relative order.
                if (list[j + 1].totalMark > list[j].totalMark)
                {
                    bLoopSign = true;

                    // The swap writes a new notice that copies only id, mark and totalMark into
                    // the right-hand slot. Outside references to the original object no longer
                    // point into the list.
                    SyncRoundMarkNtf smn = new SyncRoundMarkNtf();
                    smn.id = list[j].id;
                    smn.mark = list[j].mark;
                    smn.totalMark = list[j].totalMark;
                    list[j] = list[j + 1];
                    list[j + 1] = smn;
                }
            }

            if (!bLoopSign)
            {
                break;
            }
        }
    }
}
