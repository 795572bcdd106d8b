/*
 * Lays out UI children by hand. A layout holds an ordered element list, and RefreshLayout first
 * has each element measure itself through RefreshElem into Width and Height. The subclass then
 * sets each element's anchoredPosition3D and records the layout's own size. HorizontalAutoLayout
 * and VerticalAutoLayout keep one spacing per gap in m_Spaces, which AddElem and RemoveElem keep
 * in step with the list. GridAutoLayout wraps items into rows no wider than m_PreferredWidth.
 * Element subclasses measure from an Image, Text, InputField or nested GridAutoLayout on the same
 * object, so a grid can sit inside a row or a column.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region BaseAutoLayout

/// <summary>
/// 自动布局
/// </summary>
public class BaseAutoLayout : MonoBehaviour
{
    #region Members

    /// <summary>
    /// List order is layout order; it is filled in the inspector or through AddElem.
    /// </summary>
    [SerializeField]
    private List<BaseAutoLayoutElem> m_ElemList;

    #endregion Members


    #region Properties

    /// <summary>
    /// 布局元素
    /// </summary>
    protected List<BaseAutoLayoutElem> ElemList
    {
        get { return m_ElemList; }
    }

    /// <summary>
    /// 布局宽度
    /// </summary>
    protected float Width { get; set; }

    /// <summary>
    /// 布局高度
    /// </summary>
    protected float Height { get; set; }

    #endregion Properties


    #region Public Functions

    /// <summary>
    /// 刷新布局
    /// </summary>
    public virtual void RefreshLayout()
    {
        // A null list refreshes nothing, and null entries are skipped. Subclasses call this first,
        // so every element's size is current before positions are worked out.
        if (m_ElemList != null)
        {
            for (int i = 0; i < m_ElemList.Count; i++)
            {
                BaseAutoLayoutElem item = m_ElemList[i];
                if (item != null)
                {
                    item.RefreshElem();
                }
            }
        }
    }

    /// <summary>
    /// 添加布局元素
    /// </summary>
    /// <param name="elem"></param>
    public virtual void AddElem(BaseAutoLayoutElem elem)
    {
        // Appends at the end and lays out again at once; the serialized list must already exist.
        m_ElemList.Add(elem);
        RefreshLayout();
    }

    /// <summary>
    /// 移除布局元素
    /// </summary>
    /// <param name="elem"></param>
    public virtual void RemoveElem(BaseAutoLayoutElem elem)
    {
        // Removed by index, so a layout that keeps a spacing per gap drops that spacing too.
        int index = m_ElemList.IndexOf(elem);
        // An element that is not in the list is ignored.
        if (index >= 0)
        {
            RemoveElem(index);
        }
    }

    /// <summary>
    /// 移除布局元素
    /// </summary>
    /// <param name="index"></param>
    public virtual void RemoveElem(int index)
    {
        // An out-of-range index throws ArgumentOutOfRangeException before any layout happens.
        m_ElemList.RemoveAt(index);
        RefreshLayout();
    }

    /// <summary>
    /// 得到布局宽度
    /// </summary>
    /// <returns></returns>
    public virtual float GetWidth()
    {
        // Only subclass RefreshLayout overrides set Width and Height, so a plain base layout
        // reports 0 for both.
        return Width;
    }

    /// <summary>
    /// 得到布局高度
    /// </summary>
    /// <returns></returns>
    public virtual float GetHeight()
    {
        return Height;
    }

    #endregion Public Functions


    #region MonoBehaviour

    protected virtual void Start()
    {
        // Lays out once at Start, so elements set in the inspector are placed without an explicit
        // call.
        RefreshLayout();
    }

    #endregion MonoBehaviour
}

#endregion BaseAutoLayout

#region BaseAutoLayoutElem

/// <summary>
/// 自动布局单个元素
/// </summary>
public class BaseAutoLayoutElem : MonoBehaviour
{
    #region Members

    [SerializeField]
    private EAutoLayoutElemType m_ElemType;

    /// <summary>
    /// Looked up once by MyRectTran and reused after that.
    /// </summary>
    private RectTransform m_RectTran;

    #endregion Members


    #region Properties

    /// <summary>
    /// RectTransform组件
    /// </summary>
    protected RectTransform MyRectTran
    {
        get
        {
            if (m_RectTran == null)
            {
                m_RectTran = GetComponent<RectTransform>();
            }
            return m_RectTran;
        }
    }

    /// <summary>
    /// 元素类型
    /// </summary>
    protected EAutoLayoutElemType ElemType
    {
        get { return m_ElemType; }
    }

    /// <summary>
    /// 布局宽度
    /// </summary>
    protected float Width { get; set; }

    /// <summary>
    /// 布局高度
    /// </summary>
    protected float Height { get; set; }

    #endregion Properties


    #region Public Functions

    /// <summary>
    /// 刷新元素
    /// </summary>
    public virtual void RefreshElem()
    {
    }

    /// <summary>
    /// 取得布局宽度
    /// </summary>
    /// <returns></returns>
    public virtual float GetWidth()
    {
        // Returns the size from the last RefreshElem, which is 0 before the first one or when the
        // element type sets nothing.
        return Width;
    }

    /// <summary>
    /// 取得布局高度
    /// </summary>
    /// <returns></returns>
    public virtual float GetHeight()
    {
        return Height;
    }

    #endregion Public Functions
}

#endregion BaseAutoLayoutElem

#region GridAutoLayout

/// <summary>
/// 网格布局
/// </summary>
public class GridAutoLayout : BaseAutoLayout
{
    #region Members

    /// <summary>
    /// 顶部距离
    /// </summary>
    [SerializeField]
    private float m_TopPadding;
    /// <summary>
    /// 底部距离
    /// </summary>
    [SerializeField]
    private float m_BottomPadding;

    /// <summary>
    /// 左边距离
    /// </summary>
    [SerializeField]
    private float m_LeftPadding;
    /// <summary>
    /// 右边距离
    /// </summary>
    [SerializeField]
    private float m_RightPadding;

    /// <summary>
    /// 水平间距
    /// </summary>
    [SerializeField]
    private float m_HSpace;
    /// <summary>
    /// 竖直间距
    /// </summary>
    [SerializeField]
    private float m_VSpace;

    /// <summary>
    /// 最理想宽度
    /// </summary>
    [SerializeField]
    private float m_PreferredWidth;

    #endregion Members


    #region Public Functions

    /// <summary>
    /// Worked example: left and right padding 10, m_HSpace 5, m_PreferredWidth 100, and four items
    /// 30 wide. The first two go at x 10 and 45. The third would end at 80+30+10=120, so it wraps
    /// to x 10 and the closed row measures 80-5+10=85. The fourth sits at 45, the last row also
    /// measures 85, and Width is 85.
    /// </summary>
    public override void RefreshLayout()
    {
        base.RefreshLayout();

        // Width restarts at 0 on each pass; with an empty list Height keeps its previous value.
        Width = 0f;
        if (ElemList.Count > 0)
        {
            float x = m_LeftPadding;
            float y = -m_TopPadding;
            int lines = 1;
            // Height assumes every row is as tall as the first item, while the wrap step moves
            // down by the wrapping item's own height.
            float itemHeight = ElemList[0].GetHeight();
            for (int i = 0; i < ElemList.Count; i++)
            {
                // Every element must be a GridAutoLayoutElem, or this cast throws
                // InvalidCastException.
                GridAutoLayoutElem elem = (GridAutoLayoutElem)ElemList[i];
                float itemWidth = elem.GetWidth();

                // The test includes right padding, so an item must end before the right edge. An
                // item too wide even at m_LeftPadding still wraps and counts a new row.
                if (x + itemWidth + m_RightPadding > m_PreferredWidth)
                {
                    y -= elem.GetHeight();
                    y -= m_VSpace;

                    //裁减右侧空白
                    x -= m_HSpace;
                    // Takes back the m_HSpace added after the row's last item and adds right
                    // padding, which gives that row's full width.
                    x += m_RightPadding;
                    if (x > Width)
                    {
                        Width = x;
                    }
                    x = m_LeftPadding;

                    lines++;
                }
                RectTransform rect = elem.GetComponent<RectTransform>();
                // y starts at minus the top padding and only decreases, so rows step downward.
                rect.anchoredPosition3D = new Vector3(x, y, 0);
                x += elem.GetWidth();
                x += m_HSpace;
            }

            // The loop never closes the last row, so it is measured here the same way.
            x -= m_HSpace;
            x += m_RightPadding;
            if (x > Width)
            {
                Width = x;
            }
            // For example, top and bottom padding 0, item height 20, m_VSpace 4 and two rows give
            // 20*2 + 4*1 = 44.
            Height = m_TopPadding + itemHeight * lines + m_VSpace * (lines - 1) + m_BottomPadding;
        }
    }

    #endregion Public Functions
}

#endregion GridAutoLayout

#region GridAutoLayoutElem

/// <summary>
/// 网格元素
/// </summary>
public class GridAutoLayoutElem : BaseAutoLayoutElem
{
    #region Members

    /// <summary>
    /// When true, the sizeDelta set in the editor is kept. When false, it is reset to the Image's
    /// preferred size.
    /// </summary>
    [SerializeField]
    private bool m_FixedWidth = false;

    #endregion Members


    #region Public Functions

    /// <summary>
    /// 刷新元素
    /// </summary>
    public override void RefreshElem()
    {
        base.RefreshElem();

        if (m_FixedWidth == false)
        {
            // An Image component is required on the same object when the width is not fixed.
            Image image = GetComponent<Image>();
            MyRectTran.sizeDelta = new Vector2(image.preferredWidth, image.preferredHeight);
        }

        Width = MyRectTran.sizeDelta.x;
        Height = MyRectTran.sizeDelta.y;
    }

    #endregion Public Functions
}

#endregion GridAutoLayoutElem

#region HorizontalAutoLayout

/// <summary>
/// 自动布局水平排布布局
/// </summary>
public class HorizontalAutoLayout : BaseAutoLayout
{
    #region Members

    /// <summary>
    /// 左边距离
    /// </summary>
    [SerializeField]
    private float m_LeftPadding = 0f;

    /// <summary>
    /// 右边距离
    /// </summary>
    [SerializeField]
    private float m_RightPadding = 0f;

    /// <summary>
    /// m_Spaces[i] is the gap after element i, so it must hold exactly one entry fewer than the
    /// element list.
    /// </summary>
    [SerializeField]
    private List<float> m_Spaces;

    #endregion Members


    #region Public Functions

    public override void RefreshLayout()
    {
        base.RefreshLayout();

        // A mismatch logs an error and leaves positions and Width unchanged. With no elements the
        // expected count is -1, so an empty layout always takes this branch.
        if (m_Spaces.Count != ElemList.Count - 1)
        {
            GlobalFunc.LogError("Space not set !");
            return;
        }

        // For example, left padding 5, widths 40 and 60, m_Spaces [10] and right padding 5 place
        // the elements at x 5 and 55 and give Width 120.
        float x = m_LeftPadding;
        for (int i = 0; i < ElemList.Count; i++)
        {
            HorizontalAutoLayoutElem elem = (HorizontalAutoLayoutElem)ElemList[i];
            RectTransform rect = elem.GetComponent<RectTransform>();
            // y is always 0, so each element's vertical position comes from its own anchors and
            // pivot.
            rect.anchoredPosition3D = new Vector3(x, 0, 0);

            x += elem.GetWidth();
            if (i == ElemList.Count - 1)
            {
                x += m_RightPadding;
            }
            else
            {
                x += m_Spaces[i];
            }
        }
        Width = x;
    }

    public override void RemoveElem(int index)
    {
        if (ElemList.Count > 1)
        {
            // Removing index 0 drops the gap after it; any other index drops the gap before it.
            // With three elements and gaps [a, b], removing index 1 drops a and leaves b between
            // the two that remain. This runs before the base removal, because that removal lays
            // out again and checks the counts.
            m_Spaces.RemoveAt(index == 0 ? 0 : index - 1);
        }
        base.RemoveElem(index);
    }

    /// <summary>
    /// 得到布局高度
    /// </summary>
    /// <returns></returns>
    public override float GetHeight()
    {
        // Takes the tallest element from their last RefreshElem, or 0 when empty; this layout
        // never stores Height itself.
        float height = 0f;
        for (int i = 0; i < ElemList.Count; i++)
        {
            float itemHeight = ElemList[i].GetHeight();
            if (height < itemHeight)
            {
                height = itemHeight;
            }
        }
        return height;
    }

    public override void AddElem(BaseAutoLayoutElem elem)
    {
        // Uses a gap of 0 when none is given.
        AddElem(elem, 0);
    }

    public void AddElem(BaseAutoLayoutElem elem, float space)
    {
        // The first element gets no gap before it. The gap is added before base.AddElem, because
        // that call lays out at once and requires the counts to match.
        if (ElemList.Count != 0)
        {
            m_Spaces.Add(space);
        }

        base.AddElem(elem);
    }

    #endregion Public Functions
}

#endregion HorizontalAutoLayout

#region HorizontalAutoLayoutElem

/// <summary>
/// 自动布局水平排布元素
/// </summary>
public class HorizontalAutoLayoutElem : BaseAutoLayoutElem
{
    #region Members

    /// <summary>
    /// When true, the editor-set sizeDelta is kept; when false, the width follows the content.
    /// </summary>
    [SerializeField]
    private bool m_FixedWidth = false;

    #endregion Members


    #region Public Functions

    /// <summary>
    /// 刷新元素
    /// </summary>
    public override void RefreshElem()
    {
        base.RefreshElem();

        // A type not listed here leaves Width and Height as they were after the previous refresh.
        switch (ElemType)
        {
            case EAutoLayoutElemType.Image:
                {
                    if (m_FixedWidth == false)
                    {
                        Image image = GetComponent<Image>();
                        MyRectTran.sizeDelta = new Vector2(image.preferredWidth, image.preferredHeight);
                    }
                    Width = MyRectTran.sizeDelta.x;
                    Height = MyRectTran.sizeDelta.y;
                } break;
            case EAutoLayoutElemType.Text:
                {
                    if (m_FixedWidth == false)
                    {
                        Text text = GetComponent<Text>();
                        // Only the width follows the text's preferred width, plus 1; the height
                        // stays as set on the RectTransform.
                        MyRectTran.sizeDelta = new Vector2(text.preferredWidth + 1f, MyRectTran.sizeDelta.y);
                    }
                    Width = MyRectTran.sizeDelta.x;
                    Height = MyRectTran.sizeDelta.y;
                } break;
            case EAutoLayoutElemType.InputField:
                {
                    if (m_FixedWidth == false)
                    {
                        InputField inputField = GetComponent<InputField>();
                        // Measures the InputField's text component, not the field's own rect.
                        MyRectTran.sizeDelta = new Vector2(inputField.textComponent.preferredWidth + 1f, MyRectTran.sizeDelta.y);
                    }
                    Width = MyRectTran.sizeDelta.x;
                    Height = MyRectTran.sizeDelta.y;
                } break;
            case EAutoLayoutElemType.GridLayout:
                {
                    if (m_FixedWidth == false)
                    {
                        GridAutoLayout gridLayout = GetComponent<GridAutoLayout>();
                        // The nested grid is laid out now and its size is taken directly;
                        // sizeDelta is left unchanged in this case.
                        gridLayout.RefreshLayout();
                        Height = gridLayout.GetHeight();
                        Width = gridLayout.GetWidth();
                    }
                    else
                    {
                        Width = MyRectTran.sizeDelta.x;
                        Height = MyRectTran.sizeDelta.y;
                    }
                } break;
        }
    }

    #endregion Public Functions
}

#endregion HorizontalAutoLayoutElem

#region VerticalAutoLayout

/// <summary>
/// 自动布局垂直排布布局
/// </summary>
public class VerticalAutoLayout : BaseAutoLayout
{
    #region Members

    /// <summary>
    /// 顶部距离
    /// </summary>
    [SerializeField]
    private float m_TopPadding;
    /// <summary>
    /// 底部距离
    /// </summary>
    [SerializeField]
    private float m_BottomPadding;

    /// <summary>
    /// m_Spaces[i] is the gap below element i, so it must hold one entry fewer than the element
    /// list.
    /// </summary>
    [SerializeField]
    private List<float> m_Spaces;

    #endregion Members


    #region Public Functions

    /// <summary>
    /// 刷新布局
    /// </summary>
    public override void RefreshLayout()
    {
        base.RefreshLayout();

        // A mismatch logs an error and skips layout. As in the horizontal case, an empty list
        // always lands here.
        if (m_Spaces.Count != ElemList.Count - 1)
        {
            GlobalFunc.LogError("Space not set !");
            return;
        }

        // For example, top padding 10, heights 30 and 20, m_Spaces [5] and bottom padding 10 place
        // the elements at y -10 and -45, and Height ends at 75.
        float y = -m_TopPadding;
        for (int i = 0; i < ElemList.Count; i++)
        {
            VerticalAutoLayoutElem elem = (VerticalAutoLayoutElem)ElemList[i];
            RectTransform rect = elem.GetComponent<RectTransform>();
            // x is always 0, so horizontal placement comes from each element's anchors and pivot.
            rect.anchoredPosition3D = new Vector3(0, y, 0);

            y -= elem.GetHeight();
            if (i == ElemList.Count - 1)
            {
                y -= m_BottomPadding;
            }
            else
            {
                y -= m_Spaces[i];
            }

            // This is reassigned on every pass; only the last pass includes the bottom padding, so
            // the final value is the full height.
            Height = Mathf.Abs(y);
        }
    }

    public override void RemoveElem(int index)
    {
        if (ElemList.Count > 1)
        {
            // Uses the same gap-removal rule as HorizontalAutoLayout, and for the same reason it
            // runs before the base removal.
            m_Spaces.RemoveAt(index == 0 ? 0 : index - 1);
        }
        base.RemoveElem(index);
    }

    /// <summary>
    /// 取得布局宽度
    /// </summary>
    /// <returns></returns>
    public override float GetWidth()
    {
        // Takes the widest element from the last RefreshElem, or 0 when empty.
        float width = 0f;
        for (int i = 0; i < ElemList.Count; i++)
        {
            float itemWidth = ElemList[i].GetWidth();
            if (width < itemWidth)
            {
                width = itemWidth;
            }
        }
        return width;
    }

    public override void AddElem(BaseAutoLayoutElem elem)
    {
        AddElem(elem, 0);
    }

    public void AddElem(BaseAutoLayoutElem elem, float space)
    {
        if (ElemList.Count != 0)
        {
            // The new gap sits above the new element; the first element gets none.
            m_Spaces.Add(space);
        }

        base.AddElem(elem);
    }

    #endregion Public Functions
}

#endregion VerticalAutoLayout

#region VerticalAutoLayoutElem

/// <summary>
/// 自动布局垂直排布元素
/// </summary>
public class VerticalAutoLayoutElem : BaseAutoLayoutElem
{
    #region Members

    [SerializeField]
    private bool m_FixedHeight = false;

    #endregion Members


    #region Public Functions

    /// <summary>
    /// 刷新元素
    /// </summary>
    public override void RefreshElem()
    {
        base.RefreshElem();

        switch (ElemType)
        {
            case EAutoLayoutElemType.Image:
                {
                    if (m_FixedHeight == false)
                    {
                        Image image = GetComponent<Image>();
                        MyRectTran.sizeDelta = new Vector2(image.preferredWidth, image.preferredHeight);
                    }
                    Width = MyRectTran.sizeDelta.x;
                    Height = MyRectTran.sizeDelta.y;
                } break;
            case EAutoLayoutElemType.Text:
                {
                    if (m_FixedHeight == false)
                    {
                        Text text = GetComponent<Text>();
                        // Only the height follows the text's preferred height, plus 1; the width
                        // stays as set.
                        MyRectTran.sizeDelta = new Vector2(MyRectTran.sizeDelta.x, text.preferredHeight + 1f);
                    }
                    Width = MyRectTran.sizeDelta.x;
                    Height = MyRectTran.sizeDelta.y;
                } break;
            case EAutoLayoutElemType.InputField:
                {
                    if (m_FixedHeight == false)
                    {
                        InputField inputField = GetComponent<InputField>();
                        MyRectTran.sizeDelta = new Vector2(MyRectTran.sizeDelta.x, inputField.textComponent.preferredHeight + 1f);
                    }
                    Width = MyRectTran.sizeDelta.x;
                    Height = MyRectTran.sizeDelta.y;
                } break;
            case EAutoLayoutElemType.GridLayout:
                {
                    if (m_FixedHeight == false)
                    {
                        GridAutoLayout gridLayout = GetComponent<GridAutoLayout>();
                        // The nested grid is laid out now and its size is taken directly, without
                        // changing sizeDelta.
                        gridLayout.RefreshLayout();
                        Height = gridLayout.GetHeight();
                        Width = gridLayout.GetWidth();
                    }
                    else
                    {
                        Width = MyRectTran.sizeDelta.x;
                        Height = MyRectTran.sizeDelta.y;
                    }
                } break;
        }
    }

    #endregion Public Functions
}

#endregion VerticalAutoLayoutElem
