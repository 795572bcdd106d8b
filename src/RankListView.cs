/*
 * Recycles a fixed set of rank row items so a long info list can scroll through a vertical layout
 * group without needing one row per entry. RefreshData resets the content to the top, sets how
 * many rows to use and fills them from the start of the list. Scroll-change and end-drag events
 * then call RefreshContent, which moves the top row to the bottom or the bottom row to the top and
 * shifts the content by one row so the view does not jump. m_TopIndex and m_BottomIndex track
 * which infos the rows currently show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RankListView : MonoBehaviour
{
    [SerializeField] RectTransform m_VLGTrans;
    [SerializeField] VerticalLayoutGroup m_VerticalLayoutGroup;
    
    [SerializeField] ScrollRect m_ScrollRect;
    [SerializeField] Mask m_ScrollMask;


    /// <summary>
    /// Content y offset above which rows are recycled. A row scrolled further than this past the
    /// top moves to the bottom, and dropping below it brings rows back to the top.
    /// </summary>
    private float m_TopLine = 300f;
    private int m_ItemMaxCount = 15;
    private int m_TopIndex = 0;
    private int m_BottomIndex = 0;
    private List<RankBaseItem> m_ItemPool = new List<RankBaseItem>();
    private List<RankBaseItem> m_ItemList = new List<RankBaseItem>();
    private List<RankBaseInfo> m_InfoList = new List<RankBaseInfo>();
    
    private bool m_InDrag = false;


    public int ItemMaxCount
    {
        get { return m_ItemMaxCount; }
    }

    public void RefreshData(List<RankBaseInfo> infoList,List<RankBaseItem> itemList)
    {
        m_ScrollRect.StopMovement();
        Vector2 pos = m_VLGTrans.anchoredPosition;
        pos.y = 0f;
        m_VLGTrans.anchoredPosition = pos;

        m_ItemList.Clear();
        m_InfoList = infoList;
        m_ItemPool = itemList;

        if (itemList.Count > 0)
        {
            float itemsShowLineLen = m_ScrollMask.GetComponent<RectTransform>().rect.height;
            // Rows needed to cover two viewport heights plus the top margin. With a mask height of
            // 600, spacing 10 and no padding, this is 1200 + 300 - 10 = 1490; rows of height 120
            // give 12.4, rounded up to 13. The cap is only ever lowered here.
            float maxCount = 2*itemsShowLineLen + m_TopLine - m_VerticalLayoutGroup.spacing - m_VerticalLayoutGroup.padding.bottom - m_VerticalLayoutGroup.padding.top;
            maxCount = maxCount / itemList[0].GetPreferredHeight();
            if (maxCount < m_ItemMaxCount)
                m_ItemMaxCount = Mathf.CeilToInt(maxCount);
        }

        m_TopIndex = 0;
        // Shows at most the cap. An empty info list gives -1, so no rows are filled.
        m_BottomIndex = (m_ItemMaxCount <= infoList.Count ? m_ItemMaxCount : infoList.Count) - 1;

        for (int i = 0; i <= m_BottomIndex;i++)
        {
            RankBaseItem item = null;
            if(m_ItemPool.Count > 0)
            {
                item = m_ItemPool[0];
                m_ItemPool.RemoveAt(0);
            }
            m_ItemList.Add(item);
            // Rows take sibling order in the same order as m_ItemList.
            item.transform.SetAsLastSibling();
            item.RefreshData(m_InfoList[i]);
        }
    }


    public void OnScrollContentValueChanged(Vector2 vec)
    {
        if (vec.sqrMagnitude > 0f)
        {
            RefreshContent();
        }
    }

    private void RefreshContent()
    {
        // Does nothing while dragging or when every info already has a row; OnEndDrag catches up
        // after a drag. Example with rows of 100 and spacing 10: at y 420, 420 - 10 - 100 = 310 >
        // 300, so one row moves and y drops to 310, where both loops stop.
        if (!m_InDrag && m_InfoList.Count > m_ItemMaxCount)
        {
            while (m_VLGTrans.anchoredPosition.y - m_VerticalLayoutGroup.spacing - m_ItemList[0].GetPreferredHeight() > m_TopLine
                && m_BottomIndex < m_InfoList.Count - 1)
            {
                MoveTopItemBottom();
            }

            while (m_VLGTrans.anchoredPosition.y < m_TopLine && m_TopIndex > 0)
            {
                MoveBottomItemTop();
            }
        }
    }

    private void MoveTopItemBottom()
    {
        m_TopIndex++;
        m_BottomIndex++;
        Vector2 pos = m_VLGTrans.anchoredPosition;
        RankBaseItem item = m_ItemList[0];
        m_ItemList.RemoveAt(0);
        item.transform.SetAsLastSibling();
        // Moves the content down by the recycled row's height plus spacing so the remaining rows
        // keep their screen position.
        pos.y -= (item.GetPreferredHeight() + m_VerticalLayoutGroup.spacing);
        m_VLGTrans.anchoredPosition = pos;
        item.RefreshData(m_InfoList[m_BottomIndex]);
        m_ItemList.Add(item);
    }

    private void MoveBottomItemTop()
    {
        m_TopIndex --;
        m_BottomIndex --;
        Vector2 pos = m_VLGTrans.anchoredPosition;
        RankBaseItem item = m_ItemList[m_ItemList.Count - 1];
        m_ItemList.RemoveAt(m_ItemList.Count - 1);
        item.transform.SetAsFirstSibling();
        item.RefreshData(m_InfoList[m_TopIndex]);
        pos.y += (item.GetPreferredHeight()+m_VerticalLayoutGroup.spacing);
        m_VLGTrans.anchoredPosition = pos;
        m_ItemList.Insert(0, item);
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        m_InDrag = true;
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        m_InDrag = false;
        RefreshContent();
    }

}
