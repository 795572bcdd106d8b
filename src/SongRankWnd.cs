/*
 * Shows a song's score ranking in two stages. SetChampionInfo stores a rank response, puts the
 * first entry's name in the compact window, and shows that window only when the list is non-empty.
 * The show button fills a paged list panel from the stored response, where RefreshView draws five
 * rows per page from a pool of SongerItem instances. The drag callbacks of the page scroll rect
 * step CurrentPage by one page. InitSongRankWnd hooks those callbacks and should run first;
 * ReleaseRes destroys the pool.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SongRankWnd : MonoBehaviour
{
    /// <summary>
    /// Rows per page; also the stride used to turn a page number into a start index into m_InfoList
    /// and m_ItemList.
    /// </summary>
    private const int ItemCountPerPage = 5;

    [SerializeField]
    private Text m_TxtChampionName;
    [SerializeField]
    private Button m_BtnShowRongRank;
    [SerializeField]
    private Text m_TxtModeType;

    [SerializeField]
    private GameObject m_SongRankListWnd;
    [SerializeField]
    private PageScrollRect m_PageScrollRect;
    [SerializeField]
    private SongerItem m_PreSongerItem;
    [SerializeField]
    private Transform m_SongerItemGrid;
    [SerializeField]
    private Text m_TxtMinScore;
    [SerializeField]
    private Text m_TxtSongName;

    [SerializeField]
    private Sprite[] m_ModeSprites;
    [SerializeField]
    private Image m_ModeImage;
    /// <summary>
    /// Set on the first InitSongRankWnd call so the drag callbacks are assigned only once.
    /// </summary>
    private bool m_Inited = false;

    /// <summary>
    /// Last response passed to SetChampionInfo, possibly null or empty; read again when the show
    /// button is clicked.
    /// </summary>
    private GetSongScoreRankListRsp m_ScoreRankList;

    private int m_CurrentPage = 1;
    private int CurrentPage
    {
        get { return m_CurrentPage; }
        set { m_CurrentPage = value; }
    }
    /// <summary>
    /// Example: 12 entries give ceil(12 / 5) = 3 pages; an empty list still counts as 1 page.
    /// </summary>
    private int m_TotalPage = 1;
    /// <summary>
    /// Pool of row instances indexed by entry position, not by slot on the page, so m_ItemList[i]
    /// shows entry i. Pages are reached one step at a time from page 1, so the pool grows in order.
    /// It only shrinks in DestroyAllItems.
    /// </summary>
    private List<SongerItem> m_ItemList = new List<SongerItem>();
    private List<SongScoreRankInfo> m_InfoList = new List<SongScoreRankInfo>();
    //====================================================
    public void InitSongRankWnd()
    {
        // Later calls skip the hookup and only hide the window and the list panel.
        if (false == m_Inited)
        {
            m_Inited = true;
            m_PageScrollRect.OnGoPrePageAction = OnDragPrePage;
            m_PageScrollRect.OnGoNextPageAction = OnDragNextPage;
        }
        gameObject.SetActive(false);
        m_SongRankListWnd.SetActive(false);
    }

    private void OnDragNextPage()
    {
        // Dragging past the last page, or before page 1, leaves the page and the rows unchanged.
        if (CurrentPage < m_TotalPage)
        {
            CurrentPage++;
            RefreshView();
        }
    }
    private void OnDragPrePage()
    {
        if (CurrentPage > 1)
        {
            CurrentPage--;
            RefreshView();
        }
    }

    /// <summary>
    /// The response is stored even when null or empty, so a later show click works from whatever
    /// was last passed in.
    /// </summary>
    public void SetChampionInfo(GetSongScoreRankListRsp rsp)
    {
        m_ScoreRankList = rsp;
        if (null != rsp && null != rsp.rankList && rsp.rankList.Count > 0)
        {
            m_TxtChampionName.text = rsp.rankList[0].playerInfo.name;
            EnableSelf(true);
        }
        else
        {
            EnableSelf(false);
        }
    }

    public void EnableSelf(bool enable)
    {
        gameObject.SetActive(enable);
    }



    public void OnClickHideSongRank()
    {
        m_SongRankListWnd.SetActive(false);
        EventManager.BroadcastU2UEvent("U2U_GuideEnabled", true);
    }
    public void OnClickShowSongRank()
    {
        OnHandleShowSongRank(m_ScoreRankList);
    }

    /// <summary>
    /// A null rankList does nothing: the panel stays hidden and the previous rows are kept.
    /// </summary>
    private void OnHandleShowSongRank(GetSongScoreRankListRsp rsp)
    {
        if (null != rsp.rankList)
        {
            EDanceMode mode = rsp.req.mode;
            if (EDanceMode.Audition == mode)
            {
                m_TxtModeType.text = SystemTips.GetTipsContent("Match_Rank_Audition");
            }
            else if (EDanceMode.Bubble == mode)
            {
                m_TxtModeType.text = SystemTips.GetTipsContent("Match_Rank_Bubble");
            }
            else if (EDanceMode.Karaoke == mode)
            {
                m_TxtModeType.text = SystemTips.GetTipsContent("Match_Rank_Karaoke");
            }
            else if (EDanceMode.AuditionReverse == mode)
            {
                m_TxtModeType.text = SystemTips.GetTipsContent("Match_Rank_AuditionReverse");
            }
            else
            {
                // Any mode other than the four checked above falls back to the People tip text.
                m_TxtModeType.text = SystemTips.GetTipsContent("Match_Rank_People");
            }
            SetModeSprite(mode);
            m_InfoList.Clear();
            m_InfoList.AddRange(rsp.rankList);
            CurrentPage = 1;
            // The page resets to 1 for each new response. Example: 7 entries give 7 / 5 = 1.4,
            // rounded up to 2 pages.
            m_TotalPage = m_InfoList.Count != 0 ? Mathf.CeilToInt(1f * m_InfoList.Count / ItemCountPerPage) : 1;
            RefreshView();
            // Shows the 30th entry's score (index 29) when there are at least 30 entries,
            // otherwise "0"; for example, 12 entries give "0".
            m_TxtMinScore.text = rsp.rankList.Count < 30 ? "0" : rsp.rankList[29].score.ToString();
            m_TxtSongName.text = MusicData.GetMusicNameByID(rsp.req.songId);
            m_SongRankListWnd.SetActive(true);
            // Sent with false while the panel is open; OnClickHideSongRank sends it with true.
            EventManager.BroadcastU2UEvent("U2U_GuideEnabled", false);
        }
    }
    private void SetModeSprite(EDanceMode mode)
    {
        Sprite spr = null;
        // The sprite array is indexed by the mode's integer value; a mode past the end of the
        // array gives null, and the image is then hidden.
        if (m_ModeSprites.Length > (int)mode)
        {
            spr = m_ModeSprites[(int)mode];
        }
        m_ModeImage.sprite = spr;
        m_ModeImage.gameObject.SetActive(null != spr);
    }
    private void RefreshView()
    {
        // Hides every pooled row first so that rows from the previous page, or from a longer
        // earlier list, do not stay visible; RefreshUI shows again each row it fills.
        HideAllItems();
        if (null != m_InfoList)
        {
            // Example: page 2 covers indices 5 to 9, cut short at m_InfoList.Count; with 7 entries
            // only 5 and 6 are drawn.
            int startIndex = (CurrentPage - 1) * ItemCountPerPage;
            for (int index = startIndex; index < startIndex + ItemCountPerPage && index < m_InfoList.Count; index++)
            {
                if (index < m_ItemList.Count)
                {
                    var item = m_ItemList[index];
                    var info = m_InfoList[index];
                    // The displayed rank is the position plus one, not a value taken from the
                    // entry.
                    item.RefreshUI(info, index + 1);
                }
                else
                {
                    var newItemGo = GameObject.Instantiate(m_PreSongerItem.gameObject);
                    // The clone's name gets its rank number appended, for example rank 6 adds "6".
                    newItemGo.name += (index + 1);
                    var item = newItemGo.GetComponent<SongerItem>();
                    item.InitUI(m_SongerItemGrid);
                    item.RefreshUI(m_InfoList[index], index + 1);
                    m_ItemList.Add(item);
                }
            }
        }
    }

    private void HideAllItems()
    {
        if (null != m_ItemList)
        {
            for (int index = 0; index < m_ItemList.Count; index++)
            {
                m_ItemList[index].HideSelf(true);
            }
        }
    }

    private void DestroyAllItems()
    {
        if (null != m_ItemList)
        {
            // Walks backwards, then empties the list, so the pool starts empty on the next
            // RefreshView.
            for (int index = m_ItemList.Count - 1; index >= 0; index--)
            {
                GameObject.Destroy(m_ItemList[index].gameObject);
            }
            m_ItemList.Clear();
        }
    }

    public void ReleaseRes()
    {
        gameObject.SetActive(false);
        HideAllItems();
        DestroyAllItems();
    }
}
