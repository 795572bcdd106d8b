/*
 * Angel and demon team score panel. Init hides a team's item when the waiting room has no such
 * team, and otherwise passes its two members. RefreshLoveMark updates the visible scores and moves
 * the leading team's item to the win anchor. Init should run first so the visibility checks
 * reflect the current teams.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocols;

public class TrueLoveMarkPanel : MonoBehaviour
{
    [SerializeField]
    TrueLoveMarkItem m_AngelItem;

    [SerializeField]
    TrueLoveMarkItem m_DemonItem;

    [SerializeField]
    Transform m_WinTrans;

    [SerializeField]
    Transform m_LoseTrans;

    public void Init()
    {
        if(WaitRoomLogic.waitRoomlogic.AngelTeam != null)
        {
            m_AngelItem.Init(WaitRoomLogic.waitRoomlogic.AngelTeam.Left, WaitRoomLogic.waitRoomlogic.AngelTeam.Right);
        }
        else
        {
            m_AngelItem.SetVisible(false);
        }

        if(WaitRoomLogic.waitRoomlogic.DemonTeam != null)
        {
            m_DemonItem.Init(WaitRoomLogic.waitRoomlogic.DemonTeam.Left, WaitRoomLogic.waitRoomlogic.DemonTeam.Right);
        }
        else
        {
            m_DemonItem.SetVisible(false);
        }
    }

    public void RefreshLoveMark(Dictionary<ELoveTeamType, int> loveMarks, List<SyncRoundMarkNtf> ntfs)
    {
        // Hidden items skip the score update, but both keys are still read in the comparison
        // below, so loveMarks needs both.
        if(m_AngelItem.IsVisible)
        {
            m_AngelItem.UpdateScore(loveMarks[ELoveTeamType.Angel]);
        }

        if(m_DemonItem.IsVisible)
        {
            m_DemonItem.UpdateScore(loveMarks[ELoveTeamType.Demon]);
        }

        // A tie favours the angel team: with equal scores, the angel item takes the win position.
        if(loveMarks[ELoveTeamType.Angel] >= loveMarks[ELoveTeamType.Demon])
        {
            m_AngelItem.transform.position = m_WinTrans.position;
            m_DemonItem.transform.position = m_LoseTrans.position;
        }
        else
        {
            m_AngelItem.transform.position = m_LoseTrans.position;
            m_DemonItem.transform.position = m_WinTrans.position;
        }
    }
}
