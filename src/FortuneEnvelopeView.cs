/*
 * Shows the dance group's envelope list in pages of three, using a fixed set of
 * FortuneEnvelopeElem rows. ReFreshEnvelope() reads the full list from the group data, works out
 * the page count and cuts out the current page. The list overload then fills the rows. The CurPage
 * and TotalPage setters both run RefreshButtonState, which clamps the current page into range and
 * enables or disables the previous and next buttons. RefreshOwnMoney is separate and only shows
 * the player's currency.
 */
using System.Collections.Generic;

using Protocols;

using StaticData;

using UnityEngine;
using UnityEngine.UI;

public class FortuneEnvelopeView : MonoBehaviour
{
    [SerializeField]
    Text m_Page = null;

    [SerializeField]
    FortuneEnvelopeElem[] m_EnvelopeElems = null;

    [SerializeField]
    Text m_MbQuantity = null;

    [SerializeField]
    Button m_PreButton = null;

    [SerializeField]
    Button m_NextButton = null;

    int m_CurPage = 1;
    int m_TotalPage = 1;
    int m_EveryPageCount = 3;

    int CurPage
    {
        get { return m_CurPage; }
        // Setting either page value runs the clamp, so m_CurPage stays between 1 and the total
        // after every change.
        set { m_CurPage = value; RefreshButtonState(); }
    }
    int TotalPage
    {
        set { m_TotalPage = value; RefreshButtonState(); }
    }

    /// <summary>
    /// The page only moves while it is below the total. A rebuild runs either way, which picks up
    /// changes to the envelope list.
    /// </summary>
    public void OnClickNextPage ()
    {
        if(CurPage < m_TotalPage)
        {
            CurPage += 1;
        }
        ReFreshEnvelope ();
    }

    public void OnClickPrePage ()
    {
        if (CurPage > 1)
        {
            CurPage -= 1;
        }
        ReFreshEnvelope();
    }

    public void ReFreshEnvelope(List<RedEnvelopeInfo> list)
    {
        if(list != null)
        {
            // Items past the number of rows are dropped, and rows past the end of the list are
            // hidden. An empty list hides every row, and a null list leaves the rows as they were.
            for(int i = 0; i < list.Count; ++i)
            {
                if (i < m_EnvelopeElems.Length)
                {
                    m_EnvelopeElems[i].ReFresh(list[i]);
                    m_EnvelopeElems[i].gameObject.SetActive(true);
                }
            }
            if(list.Count < m_EnvelopeElems.Length)
            {
                for(int i = list.Count; i < m_EnvelopeElems.Length; ++i)
                {
                    m_EnvelopeElems[i].gameObject.SetActive(false);
                }
            }
        }
    }

    public void ReFreshEnvelope ()
    {
        List<RedEnvelopeInfo> envelopInfo = MyDanceGroupData.s_MyDanceGroupData.EnvelopeData.EnvelopeList;
        // This is ceiling division: 7 envelopes give 7/3 = 2 plus 1 for the remainder, so 3 pages.
        // 0 envelopes give 0, and the next check raises that to 1.
        TotalPage = envelopInfo.Count / m_EveryPageCount + (envelopInfo.Count % m_EveryPageCount <= 0 ? 0 : 1);
        if(m_TotalPage <= 1)
        {
            TotalPage = 1;
        }
        SetPageText ();
        List<RedEnvelopeInfo> pageInfo = new List<RedEnvelopeInfo>();
        if (m_CurPage >= 1 && m_CurPage <= m_TotalPage)
        {
            int pageStart = (m_CurPage - 1) * m_EveryPageCount;
            // The end index is clamped to the list size: page 3 of 7 envelopes starts at 6 and
            // ends at min(9, 7) = 7, which gives one row.
            int pageEnd = pageStart + m_EveryPageCount >= envelopInfo.Count ? envelopInfo.Count : pageStart + m_EveryPageCount;
            for (int i = pageStart; i < pageEnd; ++i)
            {
                pageInfo.Add(envelopInfo[i]);
            }
            ReFreshEnvelope(pageInfo);
        }
    }

    public void RefreshOwnMoney()
    {
        m_MbQuantity.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
    }

    void Start ()
    {
        // Setting the page here also sets the initial button states through the setter.
        CurPage = 1;
    }

    void SetPageText ()
    {
        m_Page.text = m_CurPage + "/" + m_TotalPage;
    }

    void RefreshButtonState()
    {
        // Clamps to 1 first and then to the total. If the total is 0 the page drops to 0, but the
        // later TotalPage = 1 in ReFreshEnvelope brings it back to 1.
        if(m_CurPage <= 1)
        {
            m_CurPage = 1;
        }
        m_PreButton.interactable = m_CurPage > 1;

        if(m_CurPage >= m_TotalPage)
        {
            m_CurPage = m_TotalPage;
        }
        m_NextButton.interactable = m_CurPage < m_TotalPage;
    }
}
