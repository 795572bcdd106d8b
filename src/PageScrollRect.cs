/*
 * Turns a ScrollRect into a pager. It records the pointer position when a drag starts and compares
 * it with the position when the drag ends. If the difference exceeds the threshold, it invokes the
 * next-page or previous-page action. A page-indicator slider is placed by ResetScorllBar. Its
 * threshold, slider and bar length come from PageScrollRectSettings in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class PageScrollRect : ScrollRect
{
    // 开始拖动 的时候的位置  
    [SerializeField]
    private float m_BeginDragPos;

    // 当超过这个距离，自动翻页  
    private int m_DistanceToTurnPage;

    // 是否显示滑动条.  
    private bool m_ShowScrollBar;
    /// <summary>
    /// The setter touches the slider, so a PageScrollRectSettings with a slider must be on the same
    /// object before Awake assigns false.
    /// </summary>
    public bool ShowScrollBar
    {
        get
        {
            return m_ShowScrollBar;
        }
        set
        {
            m_ScrollbarSlider.gameObject.SetActive(value);
            m_ShowScrollBar = value;
        }
    }
    // 滑动条滑块.  
    private Image m_ScrollbarSlider;
    private float m_ScrollbarLength;

    // 翻页重置ScrollBar的一个Actioin事件.  
    public Action OnGoPrePageAction
    {
        get;
        set;
    }
    public Action OnGoNextPageAction
    {
        get;
        set;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        // Only a purely horizontal rect uses x; any other setup, including both axes, uses y.
        if (this.horizontal && !this.vertical)
        {
            m_BeginDragPos = eventData.position.x;
        }
        else
        {
            m_BeginDragPos = eventData.position.y;
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        float delta = 0;
        if (this.horizontal && !this.vertical)
        {
            Vector2 pos = eventData.position;
            delta = m_BeginDragPos - pos.x;
        }
        else
        {
            delta = eventData.position.y - m_BeginDragPos;
        }
        // The int threshold is compared with the float distance.
        if (Mathf.Abs(delta) > m_DistanceToTurnPage)
        {
            // A positive delta (drag left or up) goes to the next page; a distance equal to the
            // threshold turns no page.
            if (delta > 0)
            {
                OnReadyGoNextPage();
            }
            else
            {
                OnReadyGoPrePage();
            }
        }
    }

    /// <summary>
    /// 重置Scrollbar.   
    /// </summary>
    public void ResetScorllBar(int currentPage, int totalPage)
    {
        if (ShowScrollBar)
        {
            // Example: totalPage 3 gives slider x of +length/3 on page 1, 0 on page 2 and
            // -length/3 on page 3; a single page or non-positive input hides the bar instead.
            if (currentPage > 0 && totalPage > 0 && !(currentPage == 1 && totalPage == 1))
            {
                float anchorPoX = (totalPage + 1) / 2f - currentPage;
                anchorPoX = anchorPoX * m_ScrollbarLength / totalPage;
                m_ScrollbarSlider.rectTransform.anchoredPosition3D = new Vector3(anchorPoX, m_ScrollbarSlider.rectTransform.anchoredPosition3D.y, 0);
            }
            else
            {
                ShowScrollBar = false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        GetSettings();
        // The bar stays hidden until code sets ShowScrollBar to true.
        ShowScrollBar = false;
    }

    private void GetSettings()
    {
        // Without a settings component, the threshold stays 0, so any drag with nonzero movement
        // turns a page.
        var settings = this.gameObject.GetComponent<PageScrollRectSettings>();
        if (settings != null)
        {
            m_ScrollbarSlider = settings.ScrollBarSlider;
            m_DistanceToTurnPage = settings.DistanceToTurnPage;
            m_ScrollbarLength = settings.ScrollBarLength;
        }
    }

    /// <summary>
    /// 准备翻页
    /// </summary>
    private void OnReadyGoPrePage()
    {
        if (OnGoPrePageAction != null)
        {
            OnGoPrePageAction();
        }
    }

    /// <summary>
    /// 准备翻页
    /// </summary>
    private void OnReadyGoNextPage()
    {
        if (OnGoNextPageAction != null)
        {
            OnGoNextPageAction();
        }
    }
}
