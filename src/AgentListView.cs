/*
 * Recycles a small set of AgentTaskItem views to show a longer list of PublishQuest entries in a
 * scroll view. RefreshData must run first: it resets the content offset, takes views from the
 * supplied pool and binds the first entries. Scroll value changes and the end of a drag call
 * RefreshContent. When no drag is active, RefreshContent moves views from top to bottom or from
 * bottom to top and shifts the content's anchored position to match. Only the data window
 * m_TopIndex..m_BottomIndex is bound at any time.
 */
using Protocols;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AgentListView : MonoBehaviour
{
    #region Serialize Field
    [SerializeField] private RectTransform m_VLGTrans;
    [SerializeField] private GridLayoutGroup m_VerticalLayoutGroup;
    [SerializeField] private ScrollRect m_ScrollRect;
    [SerializeField] private Mask m_ScrollMask;
    #endregion Serialze Field

    #region Field
    /// <summary>
    /// Threshold in content space that RefreshContent compares the content's y offset against to
    /// decide when to recycle.
    /// </summary>
    private float m_TopLine = 30;
    /// <summary>
    /// Largest number of item views bound at once; recycling runs only when the data list is longer
    /// than this.
    /// </summary>
    private int m_ItemMaxCount = 10;
    
    /// <summary>
    /// Inclusive data indices of the first and last bound entries, so m_ItemList[k] shows
    /// m_InfoList[m_TopIndex + k].
    /// </summary>
    private int m_TopIndex;
    private int m_BottomIndex;
    /// <summary>
    /// True between OnBeginDrag and OnEndDrag; recycling is held back while it is set.
    /// </summary>
    private bool m_InDrag;
    /// <summary>
    /// RefreshData replaces this with the caller's list and removes views from its front as it
    /// binds them.
    /// </summary>
    private List<AgentTaskItem> m_ItemPool = new List<AgentTaskItem>();
    private List<AgentTaskItem> m_ItemList = new List<AgentTaskItem>();
    private List<PublishQuest> m_InfoList = new List<PublishQuest>();
    #endregion Field

    #region Properties
    public int ItemMaxCount
    {
        get
        {
            return m_ItemMaxCount;
        }
    }
    #endregion Properties

    #region Private
    /// <summary>
    /// 设置Item信息
    /// </summary>
    /// <param name="infoList"></param>
    /// <param name="itemList"></param>
    public void RefreshData(List<PublishQuest> infoList, List<AgentTaskItem> itemList)
    {
        // Stops inertia so the scroll does not keep moving the content after its offset is reset
        // below.
        m_ScrollRect.StopMovement();
        //初始化内容显示,重置偏移
        Vector2 pos = m_VLGTrans.anchoredPosition;
        pos.y = 0;
        m_VLGTrans.anchoredPosition = pos;
        m_ItemList.Clear();
        m_InfoList = infoList;
        m_ItemPool = itemList;

        m_TopIndex = 0;
        // 0~9
        m_BottomIndex = (m_ItemMaxCount <= infoList.Count ? m_ItemMaxCount : infoList.Count) - 1;

        for (int i = 0; i <= m_BottomIndex; i++)
        {
            AgentTaskItem item = null;
            if(m_ItemPool.Count > 0)
            {
                item = m_ItemPool[0];
                m_ItemPool.RemoveAt(0);
            }
            m_ItemList.Add(item);
            // The layout group follows sibling order, so each newly bound view goes last to match
            // its list position.
            item.transform.SetAsLastSibling();
            item.InitItem(m_InfoList[i]);
        }
    }

    /// <summary>
    /// 设置下一项的显示
    /// </summary>
    /// <param name="vec"></param>
    public void OnScrollContentValueChanged(Vector2 vec)
    {
        // A normalized position of exactly (0,0) skips the refresh.
        if(vec.sqrMagnitude > 0)
        {
            //改变层级
            RefreshContent();
        }
    }

    /// <summary>
    /// 刷新可滚动列表的显示逻辑
    /// </summary>
    void RefreshContent()
    {
        if (!m_InDrag && m_InfoList.Count > m_ItemMaxCount)
        {
            // The top view is out of range once the offset minus spacing and its height passes the
            // threshold; e.g. offset 200, spacing 10, height 150 gives 40 > 30, so it is recycled,
            // and the offset drops to 40. This repeats until the test fails or the last entry is
            // bound.
            while (m_VLGTrans.anchoredPosition.y - m_VerticalLayoutGroup.spacing.y - m_ItemList[0].GetPreferredHeight() > m_TopLine && m_BottomIndex < m_InfoList.Count - 1)
            {
                MoveTopItemBottom();
            }
            // When the offset is below the threshold and earlier entries exist, views are pulled
            // back to the top until it rises above it or index 0 is bound.
            while (m_VLGTrans.anchoredPosition.y < m_TopLine && m_TopIndex > 0)
            {
                MoveBottomItemTop();
            }
        }
    }

    /// <summary>
    /// 将最顶部的一条显示移动到最底部
    /// </summary>
    void MoveTopItemBottom()
    {
        //更新滚动区域
        Vector2 vec = m_VLGTrans.anchoredPosition;
        // Subtracting the leaving view's height plus spacing keeps the remaining views in place on
        // screen once the top view is moved.
        vec.y -= (m_ItemList[0].GetPreferredHeight() + m_VerticalLayoutGroup.spacing.y);
        m_VLGTrans.anchoredPosition = vec;

        AgentTaskItem item = null;
        // Each call advances the window by up to two entries and stops early at the end of the
        // data.
        for (int i = 0; i < 2; i++)
        {
            if (m_InfoList.Count - 1 > m_BottomIndex)
            {
                m_TopIndex++;
                m_BottomIndex++;
                item = m_ItemList[0];
                m_ItemList.RemoveAt(0);
                m_ItemList.Add(item);
                item.transform.SetAsLastSibling();
                item.InitItem(m_InfoList[m_BottomIndex]);
                item.gameObject.SetActive(true);
            }else
            {
                //如果到底部则停止移动
                break;
            }
        }
    }
    //由最底部移动到最顶部
    void MoveBottomItemTop()
    {
        //更新滚动区域
        Vector2 vec = m_VLGTrans.anchoredPosition;
        // Adding the current first view's height plus spacing makes room above for the view
        // inserted at the top.
        vec.y += (m_ItemList[0].GetPreferredHeight() + m_VerticalLayoutGroup.spacing.y);
        m_VLGTrans.anchoredPosition = vec;

        AgentTaskItem item = null;
        // Moves back up to two entries per call; once m_TopIndex reaches 0 the remaining pass does
        // nothing.
        for (int i = 0; i < 2; i++)
        {
            if(m_TopIndex > 0)
            {
                m_TopIndex--;
                m_BottomIndex--;
                item = m_ItemList[m_ItemList.Count - 1];
                m_ItemList.RemoveAt(m_ItemList.Count - 1);
                m_ItemList.Insert(0, item);
                item.transform.SetAsFirstSibling();
                item.InitItem(m_InfoList[m_TopIndex]);
                item.gameObject.SetActive(true);
            }
        }
    }
    #endregion Private

    public void OnBeginDrag(BaseEventData eventData)
    {
        m_InDrag = true;
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        // Recycling held back during the drag is applied once the drag ends.
        m_InDrag = false;
        RefreshContent();
    }
}
