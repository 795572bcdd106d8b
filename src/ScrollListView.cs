/*
 * Shows a long data list in a ScrollRect while keeping at most m_ItemMaxCount item views alive,
 * recycling them as the content scrolls. RefreshData destroys old views, creates one view per
 * entry in the first window, and sets m_TopIndex..m_BottomIndex as the data range that m_ItemList
 * shows in order. RefreshContent runs from the ScrollRect value listener and at drag end. It moves
 * the first view to the end, or the last to the front, once the content passes m_TopLine, and
 * shifts the content's anchored position by one item plus spacing so nothing on screen jumps. The
 * optional m_ScrollBar is set by hand from that same window and offset.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Mask))]
[RequireComponent(typeof(Image))]
[RequireComponent(typeof(ScrollRect))]
public class ScrollListView : MonoBehaviour,IBeginDragHandler,IEndDragHandler {

    /// <summary>
    /// The prefab needs a component implementing IScrollItem; CreateScorllItem looks for it after
    /// instantiating.
    /// </summary>
    [SerializeField]
    private MonoBehaviour m_ScrollItemPrefab;
    [SerializeField]
    private Scrollbar m_ScrollBar;
    /// <summary>
    /// Scroll offset of the content, along the scroll axis, used as the threshold for moving views
    /// between the ends.
    /// </summary>
    public float m_TopLine = 100;
    /// <summary>
    /// When the data has no more entries than this, every entry already has a view and
    /// RefreshContent does nothing.
    /// </summary>
    public int m_ItemMaxCount = 8;
    public ScrollAxis m_ScrollAxis = ScrollAxis.Vertical;
    /// <summary>
    /// Inactive views waiting for reuse; CreateScorllItem takes from the front.
    /// </summary>
    private List<MonoBehaviour> m_ItemPool = new List<MonoBehaviour>();
    /// <summary>
    /// Live views in sibling order: index 0 shows m_InfoList[m_TopIndex] and the last shows
    /// m_InfoList[m_BottomIndex].
    /// </summary>
    private List<MonoBehaviour> m_ItemList = new List<MonoBehaviour>();
    private List<System.Object> m_InfoList;
    private HorizontalOrVerticalLayoutGroup m_LayoutGroup;
    private RectTransform m_ContentTrans;
    private ScrollRect m_ScrollRect;
    private int m_TopIndex;
    private int m_BottomIndex;
    /// <summary>
    /// Recycling is held off during a drag; OnEndDrag runs RefreshContent once the drag is over.
    /// </summary>
    private bool m_InDrag = false;
    private bool m_Inited = false;
    /// <summary>
    /// Full content length as if every entry had a view, computed once per RefreshData for the
    /// scrollbar maths.
    /// </summary>
    private float m_ScrollBarSize;

    public void RefreshData(List<System.Object> infoList)
    {
        // Old views are destroyed first, so a null or empty list leaves the view empty.
        Release();

        if (infoList == null || infoList.Count <= 0)
        {
            return;
        }
        Init();

        // Stops leftover inertia from the previous list scrolling the new one.
        m_ScrollRect.StopMovement();
        m_InfoList = infoList;
        Vector2 anchoredPosition = m_ContentTrans.anchoredPosition;
        if (m_ScrollAxis == ScrollAxis.Vertical)
            anchoredPosition.y = 0;
        else
            anchoredPosition.x = 0;
        m_ContentTrans.anchoredPosition = anchoredPosition;
       
        m_TopIndex = 0;
        // Inclusive last index of the first window. With 20 entries and a maximum of 8 it is 7;
        // with 5 entries it is 4.
        m_BottomIndex = (m_ItemMaxCount <= infoList.Count ? m_ItemMaxCount : infoList.Count)- 1;

        for (int i = 0; i <= m_BottomIndex; i++)
        {
            MonoBehaviour scrollItem = CreateScorllItem(m_InfoList[i]);
        }

        if (m_ScrollBar != null)
        {
            float theSize = 0;
            if (m_ScrollAxis == ScrollAxis.Vertical)
            {
                theSize += m_LayoutGroup.padding.top;
                theSize += m_LayoutGroup.padding.bottom;
            }
            else
            {
                theSize += m_LayoutGroup.padding.left;
                theSize += m_LayoutGroup.padding.right;
            }
            // Every entry is assumed to be as long as the first view. With padding 10+10, 20
            // entries of 100 and spacing 5, the length is 20 + 2000 + 95 = 2115.
            theSize += infoList.Count* GetPreferredLength(m_ItemList[0].gameObject) + (infoList.Count - 1) * m_LayoutGroup.spacing;
            m_ScrollBarSize = theSize;
            // Handle size is the viewport's sizeDelta.y over the full length, so for 600 over 2115
            // it is about 0.28.
            this.m_ScrollBar.size = m_ScrollRect.GetComponent<RectTransform>().sizeDelta.y / theSize;
            UpdateScrollBar();
        }
    }

    public void SetViewVisable(bool visible)
    {
        this.gameObject.SetActive(visible);
    }

    public void Release()
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            IScrollItem scrollItem = m_ItemList[i] as IScrollItem;
            scrollItem.Release();
            UnityEngine.Object.Destroy(m_ItemList[i].gameObject);
        }
        m_ItemList.Clear();

        for(int i = 0;i < m_ItemPool.Count; ++i)
        {
            IScrollItem scrollItem = m_ItemPool[i] as IScrollItem;
            scrollItem.Release();
            UnityEngine.Object.Destroy(m_ItemPool[i].gameObject);
        }
        m_ItemPool.Clear();
    }
    /// <summary>
    /// Registered in Init and called by the ScrollRect with its normalized position; recycling only
    /// runs when that vector is nonzero.
    /// </summary>
    public void OnScrollContentValueChanged(Vector2 vec)
    {
        if (vec.sqrMagnitude > 0)
        {
            this.RefreshContent();
        }
        this.UpdateScrollBar();
    }

    private void UpdateScrollBar()
    {
        if (m_ScrollBar != null)
        {
            // Scrollable range, meaning full length minus viewport height: 2115 - 600 = 1515 in
            // the RefreshData example.
            float tempValue = m_ScrollBarSize - m_ScrollRect.GetComponent<RectTransform>().sizeDelta.y;
            float theSize = 0;
            if (m_ScrollAxis == ScrollAxis.Vertical)
            {
                theSize += m_LayoutGroup.padding.top;
                theSize += m_LayoutGroup.padding.bottom;
            }
            else
            {
                theSize += m_LayoutGroup.padding.left;
                theSize += m_LayoutGroup.padding.right;
            }
            // The offset scrolled so far is estimated as padding, plus the content's anchored y,
            // plus the length of entries already recycled past the top.
            theSize +=m_LayoutGroup.gameObject.GetComponent<RectTransform>().anchoredPosition3D.y;
            if (m_TopIndex > 0)
                theSize += m_TopIndex * GetPreferredLength(m_ItemList[0].gameObject) + (m_TopIndex-1) * m_LayoutGroup.spacing;
            float scrollValue = tempValue - theSize;
            scrollValue = Mathf.Clamp(scrollValue, 0, tempValue);
            // With range 1515, padding 20, anchored y 300 and 310 recycled, the value is (1515 -
            // 630) / 1515 ≈ 0.58. It is clamped so the value stays between 0 and 1.
            this.m_ScrollBar.value = scrollValue / tempValue;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        m_InDrag = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        m_InDrag = false;
        this.RefreshContent();
    }

    private void RefreshContent()
    {
        // Only runs outside drags and when there are more entries than views.
        if (!m_InDrag && m_InfoList != null && m_InfoList.Count > m_ItemMaxCount)
        {
            var itemLength = GetPreferredLength(m_ItemList[0].gameObject);

            if (m_ScrollAxis == ScrollAxis.Vertical)
            {
                // Each move lowers y by one item plus spacing, so the loop ends. With m_TopLine
                // 100, item 100 and spacing 5, y = 320 moves once to 215, and 215 - 105 = 110 is
                // not above 100.
                while (m_ContentTrans.anchoredPosition.y - m_LayoutGroup.spacing - itemLength > m_TopLine && m_BottomIndex < m_InfoList.Count - 1)
                {
                    this.MoveTopItemBottom();
                }
                // The mirror case: scrolling back above m_TopLine pulls the last view to the front
                // until y reaches it or the data start is shown.
                while (m_ContentTrans.anchoredPosition.y < m_TopLine && m_TopIndex > 0)
                {
                    this.MoveBottomItemTop();
                }
            }
            else
            {
                // Horizontal content moves to negative x as it scrolls, so x is negated to compare
                // like the vertical case.
                while (-m_ContentTrans.anchoredPosition.x - m_LayoutGroup.spacing - itemLength > m_TopLine && m_BottomIndex < m_InfoList.Count - 1)
                {
                    this.MoveTopItemBottom();
                }
                while (-m_ContentTrans.anchoredPosition.x < m_TopLine && m_TopIndex > 0)
                {
                    this.MoveBottomItemTop();
                }
            }
        }
    }

    private void MoveTopItemBottom()
    {
        ++m_TopIndex;
        ++m_BottomIndex;
        MonoBehaviour topItem = m_ItemList[0];
        // Moving the view to the end of the layout removes its length from the top. The
        // anchored-position shift below compensates so visible items keep their screen place.
        topItem.transform.SetAsLastSibling();
        IScrollItem item = topItem as IScrollItem;
        Vector2 anchoredPosition = m_ContentTrans.anchoredPosition;
        if (m_ScrollAxis == ScrollAxis.Vertical)
            anchoredPosition.y -=(GetPreferredLength(topItem.gameObject) + m_LayoutGroup.spacing);
        else
            anchoredPosition.x +=(GetPreferredLength(topItem.gameObject) + m_LayoutGroup.spacing);
        m_ContentTrans.anchoredPosition = anchoredPosition;
        // m_BottomIndex was already advanced, so the recycled view shows the entry just after the
        // old bottom.
        item.RefreshUI(m_InfoList[m_BottomIndex]);
        // Keeps m_ItemList in the same order as the layout siblings.
        m_ItemList.RemoveAt(0);
        m_ItemList.Add(topItem);
    }

    private void MoveBottomItemTop()
    {
        --m_TopIndex;
        --m_BottomIndex;
        MonoBehaviour bottomItem = m_ItemList[m_ItemList.Count - 1];
        bottomItem.transform.SetAsFirstSibling();
        IScrollItem item = bottomItem as IScrollItem;
        // m_TopIndex was already lowered, so the view shows the entry just before the old top.
        item.RefreshUI(m_InfoList[m_TopIndex]);
        Vector2 anchoredPosition = m_ContentTrans.anchoredPosition;
        if(m_ScrollAxis == ScrollAxis.Vertical)
            anchoredPosition.y += (GetPreferredLength(bottomItem.gameObject) + m_LayoutGroup.spacing);
        else
            anchoredPosition.x -=(GetPreferredLength(bottomItem.gameObject) + m_LayoutGroup.spacing);
        m_ContentTrans.anchoredPosition = anchoredPosition;
        m_ItemList.RemoveAt(m_ItemList.Count - 1);
        m_ItemList.Insert(0, bottomItem);
    }

    /// <summary>
    /// Deactivates every live view and moves it to the pool, so CreateScorllItem can reuse it
    /// instead of instantiating.
    /// </summary>
    private void RecycleItems()
    {
        while (m_ItemList.Count > 0)
        {
            MonoBehaviour item = m_ItemList[0];
            m_ItemList.RemoveAt(0);
            item.gameObject.SetActive(false);
            m_ItemPool.Add(item);
        }
    }

    /// <summary>
    /// Uses the LayoutElement's preferred size along the scroll axis when present, else the
    /// RectTransform's sizeDelta on that axis.
    /// </summary>
    private float GetPreferredLength(GameObject obj)
    {
        float length = 0;
        LayoutElement layoutElement = obj.GetComponent<LayoutElement>();
        if(m_ScrollAxis == ScrollAxis.Vertical)
        {
            if (layoutElement == null)
            {
                Vector2 sizeDelta = obj.GetComponent<RectTransform>().sizeDelta;
                length = sizeDelta.y;
            }
            else
            {
                length = layoutElement.preferredHeight;
            }
        }
        else
        {
            if (layoutElement == null)
            {
                length = obj.GetComponent<RectTransform>().sizeDelta.x;
            }
            else
            {
                length = layoutElement.preferredWidth;
            }
        }
        return length;
    }

    private MonoBehaviour CreateScorllItem(System.Object uiData)
    {
        MonoBehaviour retItem = null;

        // Pooled views are reactivated and refilled; their parent and sibling place stay as they
        // were.
        if (m_ItemPool.Count > 0)
        {
            retItem = m_ItemPool[0];
            m_ItemPool.RemoveAt(0);
            retItem.gameObject.SetActive(true);
            IScrollItem item = retItem as IScrollItem;
            item.RefreshUI(uiData);
        }
        else
        {
            MonoBehaviour[] items = GameObject.Instantiate(m_ScrollItemPrefab.gameObject).GetComponents<MonoBehaviour>();
            // Every component implementing IScrollItem is parented, reset and refreshed; if there
            // are several, the last one is returned.
            for (int i = 0; i < items.Length; i++)
            {
                IScrollItem item = items[i] as IScrollItem;
                if (item != null)
                {
                    retItem = items[i];
                    retItem.transform.SetParent(m_LayoutGroup.transform);
                    retItem.transform.localScale = Vector3.one;
                    retItem.transform.localPosition = Vector3.zero;
                    retItem.transform.SetAsLastSibling();
                    item.RefreshUI(uiData);
                }
            }
        }

        // With no IScrollItem on the prefab, the error is logged and nothing joins m_ItemList.
        if (retItem == null)
        {
            Debug.LogError("CreateScorllItem error ");
        }
        else
        {
            this.m_ItemList.Add(retItem);
        }
        return retItem;
    }
    
    /// <summary>
    /// Runs once, and needs the ScrollRect's content to carry a horizontal or vertical layout
    /// group.
    /// </summary>
    private void Init()
    {
        if (!m_Inited)
        {
            m_ScrollRect = GetComponent<ScrollRect>();
            // Detaching the ScrollRect's own scrollbars leaves m_ScrollBar driven only by
            // UpdateScrollBar.
            m_ScrollRect.horizontalScrollbar = null;
            m_ScrollRect.verticalScrollbar = null;
            m_ScrollRect.onValueChanged.AddListener(OnScrollContentValueChanged);
            m_ContentTrans = m_ScrollRect.content.GetComponent<RectTransform>();
            m_LayoutGroup = m_ContentTrans.GetComponent<HorizontalOrVerticalLayoutGroup>();
            m_Inited = true;
        }
    }
}
