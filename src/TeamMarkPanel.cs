/*
 * Team match scoreboard. It shows totals for Team1 in blue and Team2 in red, with the leader's
 * total drawn larger. Per-player rows are filled from round notifications in list order, sorted
 * into each team's rows by the team the waiting room reports.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class TeamMarkItemBasic : MonoBehaviour
{
    [SerializeField]
    Text m_NameText;

    [SerializeField]
    Text m_ScoreText;

    public void RefreshUI(string name, int mark)
    {
        m_NameText.text = name;
        m_ScoreText.text = mark.ToString();
    }

    public void Clear()
    {
        m_NameText.text = string.Empty;
        m_ScoreText.text = string.Empty;
    }
}

public class TeamMarkPanelBasic : MonoBehaviour
{
    [SerializeField]
    Text m_BlueScore;

    [SerializeField]
    Text m_RedScore;

    [SerializeField]
    TeamMarkItemBasic[] m_RedItems;

    [SerializeField]
    TeamMarkItemBasic[] m_BlueItems;

    /// <summary>
    /// Font size for the leading team's total; a tie gives both totals the small size.
    /// </summary>
    int bigFontSize = 24;
    int smallFontSize = 18;

    public void RefreshTeamMark(Dictionary<TeamId, int> teamMarks, List<SyncRoundMarkNtf> ntfs)
    {
        // Both team keys must be present, since the dictionary indexer throws KeyNotFoundException
        // for a missing key.
        m_BlueScore.text = teamMarks[TeamId.Team1].ToString();
        m_RedScore.text = teamMarks[TeamId.Team2].ToString();

        if(teamMarks[TeamId.Team1] > teamMarks[TeamId.Team2])
        {
            m_BlueScore.fontSize = bigFontSize;
            m_RedScore.fontSize = smallFontSize;
        }
        else if(teamMarks[TeamId.Team1] < teamMarks[TeamId.Team2])
        {
            m_BlueScore.fontSize = smallFontSize;
            m_RedScore.fontSize = bigFontSize;
        }
        else
        {
            m_BlueScore.fontSize = smallFontSize;
            m_RedScore.fontSize = smallFontSize;
        }

        int i = 0;
        // Both arrays are cleared using the red array's length, so m_BlueItems must be at least as
        // long as m_RedItems.
        for(i = 0; i < m_RedItems.Length; i++)
        {
            m_RedItems[i].Clear();
            m_BlueItems[i].Clear();
        }

        int redIndex = 0;
        int blueIndex = 0;
        // Each player takes the next free row of their team. Unknown players, other teams, and
        // full teams are skipped. For example, with A in Team1, B in Team2 and C in Team1, the
        // rows become blue 0 A, red 0 B, blue 1 C.
        for(int j = 0; j < ntfs.Count; j++)
        {
            WaitRoomPlayerInfo playerInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(ntfs[j].id);
            if(null != playerInfo)
            {
                DanceScenePlayerDetailInfo player = playerInfo.PlayerInfo;
                TeamId id = WaitRoomLogic.waitRoomlogic.GetTeamIdById(ntfs[j].id);
                if(id == TeamId.Team1 && blueIndex < m_BlueItems.Length)
                {
                    m_BlueItems[blueIndex].RefreshUI(player.playerName, ntfs[j].totalMark);
                    blueIndex++;
                }
                else if(id == TeamId.Team2 && redIndex < m_RedItems.Length)
                {
                    m_RedItems[redIndex].RefreshUI(player.playerName, ntfs[j].totalMark);
                    redIndex++;
                }
            }
        }
    }
}
