/*
 * Fills row i from friends[i] and hides the rows that have no friend; friends beyond the number of
 * rows are not shown.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The friends' handbook ranking, one row per friend in the order the server ranked them.
/// </summary>
public class ManualRankView : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_Rows;
    [SerializeField]
    private FaceItem[] m_Faces;
    [SerializeField]
    private Text[] m_Names;
    [SerializeField]
    private Text[] m_Levels;

    public void InitRankUI(List<FriendInfo> friends)
    {
        for (int i = 0; i < m_Rows.Length; ++i)
        {
            // For example, with 3 friends and 5 rows, rows 0 to 2 are filled and rows 3 and 4 are
            // hidden.
            bool show = i < friends.Count;
            m_Rows[i].SetActive(show);
            if (!show)
                continue;
            // m_Faces, m_Names and m_Levels are indexed in step with m_Rows, so each needs at
            // least as many entries.
            FriendInfo friend = friends[i];
            m_Faces[i].InitImageItem(friend.id, friend.sex, friend.headIcon, friend.headFrameID);
            m_Names[i].text = friend.name;
            m_Levels[i].text = friend.manualLevel.ToString();
        }
    }
}
