/*
 * Shows one team's result block: side colour, win or lose mark, total score and a pooled list of
 * TeamPlayerItem rows. RefreshUI stores the player list and lays out the rows. RemovePlayer
 * deletes one entry from that same list and lays them out again. Rows are cloned from the prefab
 * only when the pool is too small, and are hidden rather than destroyed when the list shrinks.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class TeamRankItem : MonoBehaviour
{
    [SerializeField] private Image m_RedImg;
    [SerializeField] private Image m_BlueImg;
    [SerializeField] private Image m_WinImg;
    [SerializeField] private Image m_LoseImg;
    [SerializeField] private Text m_TotalMarkText;
    [SerializeField] private TeamPlayerItem m_TeamPlayerItemPrefab;
    [SerializeField] private RectTransform m_ItemContainer;
    [SerializeField] private LayoutElement m_LayoutElement;

    public List<TeamPlayerItem> TeamPlayerItems
    {
        get
        {
            return m_TeamPlayerItems;
        }
    }

    private int m_TeamExp;

    private List<EndStagePlayerInfo> m_PlayerInfos;

    private List<TeamPlayerItem> m_TeamPlayerItems = new List<TeamPlayerItem>();
	
	public void RefreshUI(EndStageTeamInfo teamInfo,List<EndStagePlayerInfo> playerInfos,bool isWin)
    {
        // Team2 shows the red image and Team1 the blue one; any other team id shows neither.
        m_RedImg.gameObject.SetActive(teamInfo.teamId == TeamId.Team2);
        m_BlueImg.gameObject.SetActive(teamInfo.teamId == TeamId.Team1);
        m_WinImg.gameObject.SetActive(isWin);
        m_LoseImg.gameObject.SetActive(!isWin);
        m_TotalMarkText.text = teamInfo.score.ToString();

        m_TeamExp = teamInfo.exp;

        // The list is kept by reference, so RemovePlayer also removes the entry from the list the
        // caller passed in.
        m_PlayerInfos = playerInfos;

        RefreshTeamPlayerItems(m_PlayerInfos);
    }

    public void RemovePlayer(ulong playerId)
    {
        // An id not in the list removes nothing, but the rows are still refreshed.
        for(int i = 0; i < m_PlayerInfos.Count; i ++)
        {
            if(m_PlayerInfos[i].id == playerId)
            {
                m_PlayerInfos.RemoveAt(i);
                break;
            }
        }
        RefreshTeamPlayerItems(m_PlayerInfos);
    }

    private void RefreshTeamPlayerItems(List<EndStagePlayerInfo> playerInfos)
    {
        int i = 0;
        TeamPlayerItem item;
        for (i = 0; i < playerInfos.Count; i ++)
        {
            if (i < m_TeamPlayerItems.Count)
            {
                item = m_TeamPlayerItems[i];
            }
            else
            {
                GameObject cloneObj = GameObject.Instantiate(m_TeamPlayerItemPrefab.gameObject);
                item = cloneObj.GetComponent<TeamPlayerItem>();
                item.gameObject.transform.SetParent(m_ItemContainer);
                item.gameObject.transform.localScale = Vector3.one;
                m_TeamPlayerItems.Add(item);
            }
            // Rows are placed by hand, 67 units apart starting at y = -32. The third row (i = 2)
            // sits at y = -166.
            item.gameObject.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(255, -32 - 67 * i, 0.0f);
            // Toggling the row inactive and back around RefreshUI re-runs its OnEnable with the
            // new star-light and couple values.
            item.gameObject.SetActive(false);
            item.RefreshUI(playerInfos[i],m_TeamExp);
            item.gameObject.SetActive(true);
        }

        for(int i2 = playerInfos.Count; i2 < m_TeamPlayerItems.Count; i2 ++)
        {
            m_TeamPlayerItems[i2].gameObject.SetActive(false);
        }

        // Height is 65 per player with a floor of 80: one player gives 80, three give 195, and
        // zero still gives 80.
        m_LayoutElement.minHeight = m_LayoutElement.preferredHeight = Mathf.Max(80, 65 * playerInfos.Count);
    }
}
