/*
 * Hosts a two-page guild-war window that switches between a ranking view and a real-time challenge
 * record view. The CurrentPage setter toggles the tab buttons and the two child views. ShowView
 * feeds both children from one notification, passing true only to the child on the visible page.
 * The tab handlers call RefreshView on a child whose RefreshDone is false. Closing sends a request
 * to the server and resets the page to ranking for the next show. A system intro panel is created
 * on demand for tip text.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class GBRankRecordView : MonoBehaviour 
{
    public enum DefaultPage
    {
        RankPage = 0,
        RealTimeRecordPage = 1,
    }

    /// <summary>
    /// Cast to int to index the FlagSprites arrays used by the rank and record items.
    /// </summary>
    public enum TeamSide
    {
        //0：红队 1：蓝队
        Red,
        Blue,
    }


    const DefaultPage DEFAULTPAGE = DefaultPage.RankPage;

    [SerializeField]
    GBRankView m_RankView;
    [SerializeField]
    GBRealTimeRecordView m_RecordView;

    [SerializeField]
    Button m_BtRecord;
    [SerializeField]
    Button m_BtRank;

    [SerializeField]
    GameObject m_SystemDescriptionPre;
    SystemIntro m_SystemIntro;

    /// <summary>
    /// Instantiates the intro prefab under this object on first use, zeroes its position and
    /// sizeDelta with unit scale, and caches the component.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject go = GameObject.Instantiate(m_SystemDescriptionPre);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;

                RectTransform rect = go.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;

                m_SystemIntro = go.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }

    DefaultPage m_currentPage;
    public DefaultPage CurrentPage
    {
        get
        { 
            return m_currentPage; 
        }
        // The selected page's tab button becomes non-interactable while the other becomes
        // clickable, and the matching child view is shown.
        set
        {
            m_currentPage = value;
            if (m_currentPage == DefaultPage.RankPage)
            {
                m_BtRecord.interactable = true;
                m_BtRank.interactable = false;
                m_RankView.SetActive(true);
                m_RecordView.SetActive(false);
            }
            else if (m_currentPage == DefaultPage.RealTimeRecordPage)
            {
                m_BtRecord.interactable = false;
                m_BtRank.interactable = true;
                m_RankView.SetActive(false);
                m_RecordView.SetActive(true);
            }
        }
    }

    public void ShowView(DanceGroupWarRankingListUIStateNtf ntf)
    {
        // The self-assignment reruns the setter so buttons and views match the stored page; on the
        // first show, the field's default 0 means RankPage.
        CurrentPage = CurrentPage;
        if (CurrentPage == DefaultPage.RankPage)
        {
            // The bool tells each child whether it sits on the visible page; a child that has not
            // refreshed is refreshed later when its tab is clicked.
            m_RankView.InitView(ntf.groupRankingList,true);
            m_RecordView.InitView(ntf.challengeRecords,false);
        }
        else if (CurrentPage == DefaultPage.RealTimeRecordPage)
        {
            m_RankView.InitView(ntf.groupRankingList,false);
            m_RecordView.InitView(ntf.challengeRecords,true);
        }
        SetViewVisible(true);
        // Moved to the last sibling so it draws above the other UI under the same parent.
        gameObject.transform.SetAsLastSibling();
    }

    public void OnClickClose()
    {
        // 关闭界面时发送关闭打开界面的协议
        DanceGroupWarOpenRankingListUIReq msg = new DanceGroupWarOpenRankingListUIReq();
        ClientNet.SendMessage(msg);

        SetViewVisible(false);
        // Resetting to RankPage makes the next ShowView open on the ranking page.
        CurrentPage = DefaultPage.RankPage;
    }

    public void OnClickRecordBtn()
    {
        CurrentPage = DefaultPage.RealTimeRecordPage;
        if (!m_RecordView.RefreshDone)
        {
            m_RecordView.RefreshView();
        }

    }

    public void OnClickRankBtn()
    {
        CurrentPage = DefaultPage.RankPage;
        if (!m_RankView.RefreshDone)
        {
            m_RankView.RefreshView();
        }
    }

    public void SetViewVisible(bool active)
    {
        gameObject.SetActive(active);
    }
    
    public void ShowTipBox(string str)
    {
        this.SystemIntro.ShowView(str);
    }
}
