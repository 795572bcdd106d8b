/*
 * Per-player score board UI. MarkPanelBasic walks the round mark notifications and fills its fixed
 * rows in order. Each MarkItemBasic shows a name, a score, a self highlight and a gender tag.
 * Player details come from the waiting room, with the drama-stage or manual-stage dancer as
 * fallbacks. MarkPanelExtra shows the combo and perfect counters, hiding each one when its count
 * is not positive.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MarkItemBasic : MonoBehaviour
{
    [SerializeField]
    Text m_PlayerName;

    [SerializeField]
    Text m_PlayerScore;

    [SerializeField]
    Image m_SelfTag;

    /// <summary>
    /// 男标签
    /// </summary>
    [SerializeField]
    Image m_BoyTag;

    /// <summary>
    /// 女标签
    /// </summary>
    [SerializeField]
    Image m_GirlTag;

    /// <summary>
    /// The local player's row, where the id equals the main player's role id, gets a white name and
    /// the self tag; other rows get cyan and no tag. A sex value of 2 shows the girl tag, and any
    /// other value shows the boy tag.
    /// </summary>
    public void RefreshMarkItem(ulong nPlayerID, string strPlayerName, int nPlayerSex, int nMark)
    {
        m_PlayerName.text = strPlayerName;
        m_PlayerScore.text = nMark.ToString();

        if(nPlayerID == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_PlayerName.color = Color.white;
            m_SelfTag.gameObject.SetActive(true);
        }
        else
        {
            m_PlayerName.color = Color.cyan;
            m_SelfTag.gameObject.SetActive(false);
        }

        if (nPlayerSex == 2)
        {
            m_BoyTag.gameObject.SetActive(false);
            m_GirlTag.gameObject.SetActive(true);
        }
        else
        {
            m_BoyTag.gameObject.SetActive(true);
            m_GirlTag.gameObject.SetActive(false);
        }
    }
}

public class MarkPanelBasic : MonoBehaviour
{
    [SerializeField]
    MarkItemBasic[] m_Items;

    /// <summary>
    /// One cursor into roundMarks is shared across all items, so each notification is consumed by
    /// at most one row.
    /// </summary>
    public void RefreshBasicMark(List<SyncRoundMarkNtf> roundMarks)
    {
        int nRoundMarkIndex = 0;
        bool bSearchIndex = false;
        for(int nItemIndex = 0; nItemIndex < m_Items.Length; ++nItemIndex)
        {
            bSearchIndex = false;
            MarkItemBasic item = m_Items[nItemIndex];
            // The waiting-room player is tried first. Otherwise, the drama-stage dancer's info is
            // shown with this notification's mark, and then the manual-stage dancer's. A
            // notification that matches none of these is skipped. For example, with 3 items and 2
            // resolvable notifications, items 0 and 1 are filled and item 2 finds nothing left.
            while(nRoundMarkIndex < roundMarks.Count)
            {
                SyncRoundMarkNtf roundMarkNtf = roundMarks[nRoundMarkIndex];
                ++nRoundMarkIndex;
                if (null != WaitRoomLogic.waitRoomlogic.GetPlayerById(roundMarkNtf.id))
                {
                    bSearchIndex = true;
                    DanceScenePlayerDetailInfo danceScenePlayerInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(roundMarkNtf.id).PlayerInfo;
                    item.RefreshMarkItem(danceScenePlayerInfo.playerId, danceScenePlayerInfo.playerName, danceScenePlayerInfo.sex, roundMarkNtf.totalMark);
                    break;
                }
                else if(null != DramaStageLogic.Instance.DancePlayer.Player)
                {
                    bSearchIndex = true;
                    DanceScenePlayerDetailInfo danceScenePlayerInfo = DramaStageLogic.Instance.DancePlayer.PlayerStageInfo;
                    item.RefreshMarkItem(danceScenePlayerInfo.playerId, danceScenePlayerInfo.playerName, danceScenePlayerInfo.sex, roundMarkNtf.totalMark);
                    break;
                }
                else if(null != ManualStageLogic.Instance.DancePlayer.Player)
                {
                    bSearchIndex = true;
                    DanceScenePlayerDetailInfo danceScenePlayerInfo = ManualStageLogic.Instance.DancePlayer.PlayerStageInfo;
                    item.RefreshMarkItem(danceScenePlayerInfo.playerId, danceScenePlayerInfo.playerName, danceScenePlayerInfo.sex, roundMarkNtf.totalMark);
                    break;
                }
            }//end while

            // A row is shown only if a notification was resolved for it. Leftover rows are hidden
            // so stale entries from an earlier refresh disappear.
            if(nRoundMarkIndex <= roundMarks.Count && bSearchIndex == true)
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }//end for
    }
}

public class MarkPanelExtra : MonoBehaviour
{
    [SerializeField]
    GameObject m_ComboRoot;

    [SerializeField]
    Text m_ComboCount;

    [SerializeField]
    GameObject m_PerfectRoot;

    [SerializeField]
    Text m_PerfectCount;

    /// <summary>
    /// A zero or negative count hides its root and empties its text.
    /// </summary>
    public void RefreshMarkExtra(int nComboCount, int nPerfectCount)
    {
        if(0 < nComboCount)
        {
            m_ComboCount.text = nComboCount.ToString();
            m_ComboRoot.SetActive(true);
        }
        else
        {
            m_ComboRoot.SetActive(false);
            m_ComboCount.text = string.Empty;
        }

        if(0 < nPerfectCount)
        {
            m_PerfectCount.text = nPerfectCount.ToString();
            m_PerfectRoot.SetActive(true);
        }
        else
        {
            m_PerfectRoot.SetActive(false);
            m_PerfectCount.text = string.Empty;
        }
    }
}
