/*
 * Mirrors waiting-room dance positions in the scene. On the refresh event, it reads the
 * position-state dictionary from WaitRoomLogic. For each position index, it shows either the open
 * or closed marker and sets the team particle from the dancer standing there. The listener is
 * active only while this component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;

public class WaitRoomScene : MonoBehaviour 
{
    /// <summary>
    /// 打开的位置
    /// </summary>
    [SerializeField]
    private GameObject[] m_OpenHoleList;
    /// <summary>
    /// 关闭的位置
    /// </summary>
    [SerializeField]
    private GameObject[] m_CloseHoleList;
    /// <summary>
    /// 队伍颜色
    /// </summary>
    [SerializeField]
    private TeamParticle[] m_TeamParticles; 

    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_WaitingRoom_RefreshDancePositionStatus", RefreshHoleStatus);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_WaitingRoom_RefreshDancePositionStatus", RefreshHoleStatus);
    }

    //刷新位置状态
    public void RefreshHoleStatus()
    {
        Dictionary<int, EPositionState> posData = WaitRoomLogic.waitRoomlogic.GetPositionData();
        foreach (KeyValuePair<int, EPositionState> pair in posData)
        {
            // Any state other than Closed counts as open. Dictionary keys index the three arrays
            // directly, so each array must cover every key.
            if (pair.Value != EPositionState.Closed)
            {
                m_OpenHoleList[pair.Key].gameObject.SetActive(true);
                m_CloseHoleList[pair.Key].gameObject.SetActive(false);
            }
            else
            {
                m_OpenHoleList[pair.Key].gameObject.SetActive(false);
                m_CloseHoleList[pair.Key].gameObject.SetActive(true);
            }

            //以颜色区分队伍
            WaitRoomPlayerInfo info = WaitRoomLogic.waitRoomlogic.GetPlayerByPosition(EDanceScenePlayerStatus.Dancer, pair.Key);
            if (info != null)
            {
                TeamId teamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(info.PlayerInfo.playerId);
                // The particle is hidden for TeamId.None; Team1 gets blue and Team2 pink, and any
                // other team keeps its previous color.
                m_TeamParticles[pair.Key].gameObject.SetActive(teamId != TeamId.None);
                if (teamId == TeamId.Team1)
                {
                    m_TeamParticles[pair.Key].SetStartColor(new Color32(68, 169, 255, 255));
                }
                else if (teamId == TeamId.Team2)
                {
                    m_TeamParticles[pair.Key].SetStartColor(new Color32(241, 107, 255, 255));
                }
            }
            else
            {
                // A position with no dancer shows no team particle.
                m_TeamParticles[pair.Key].gameObject.SetActive(false);
            }
        }
    }
}
