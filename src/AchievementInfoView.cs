/*
 * Displays a scrollable list of achievements using at most ten recycled row views over a sorted
 * data list. RefreshView resets the pool, builds and sorts the data, and creates views for the
 * first ten entries. As the content scrolls, UpdateScrollRect moves the top view to the bottom, or
 * the bottom view to the top, and shifts the content by one row height so the rows don't visibly
 * jump. m_TopIndex and m_BottomIndex track which data entries the first and last views show. Views
 * that go out of use are parked under m_UnActiveParent for reuse, and Release destroys them when
 * the view is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Protocols;

//for scrollRect problem
public class AchievementInfoView : MonoBehaviour
{
    [SerializeField]
    private Transform m_Parent;
    [SerializeField]
    private GameObject m_PBItemPreb;
    [SerializeField]
    private ScrollRect m_MyScrollRect;
    [SerializeField]
    private RectTransform m_RectTrans;
    [SerializeField]
    private Transform m_UnActiveParent;
    [SerializeField]
    private GameObject m_SelfTag;

    /// <summary>
    /// Size of the recycled window: no more than this many item views exist at once, however many
    /// data entries there are.
    /// </summary>
    private readonly int m_ItemMaxCount = 10;
    /// <summary>
    /// Data indices shown by the last and first active views. They move together, so the window
    /// spans m_ItemMaxCount consecutive entries, e.g. 0..9, then 1..10 after one recycle.
    /// </summary>
    private int m_BottomIndex = 9;
    private int m_TopIndex = 0;
    /// <summary>
    /// Content anchored y above which the top view is recycled to the bottom, and below which the
    /// bottom view is recycled back to the top.
    /// </summary>
    private float m_TopLine = 300f;

    private bool m_InDrag;
    private bool m_IsSelf;
    /// <summary>
    /// Detached views that CreateItem takes before instantiating. m_ActiveList keeps on-screen
    /// order, with index 0 being the view that shows m_TopIndex.
    /// </summary>
    private List<PBAchivementItem> m_UnActiveList = new List<PBAchivementItem>();
    private List<PBAchivementItem> m_ActiveList = new List<PBAchivementItem>();
    private List<AchievementUnit> m_DataList = new List<AchievementUnit>();

    /// <summary>
    /// Static, so every instance shares the counter and generated names stay distinct across views.
    /// </summary>
    private static int creatIndex;

    private PBAchivementItem CreateItem()
    {
        PBAchivementItem item;
        // Reuses the oldest pooled view first. A new one is instantiated only when the pool is
        // empty.
        if (m_UnActiveList.Count > 0)
        {
            item = m_UnActiveList[0];
            m_UnActiveList.RemoveAt(0);
        }
        else
        {
            GameObject obj = GameObject.Instantiate(m_PBItemPreb);
            item = obj.GetComponent<PBAchivementItem>();
            creatIndex += 1;
            obj.name = "item" + creatIndex;
        }
        m_ActiveList.Add(item);
        item.transform.SetParent(m_Parent);
        GlobalFunc.InitialRectTransform(item.gameObject.GetComponent<RectTransform>());
        return item;
    }

    private void UnActiveItem(PBAchivementItem item)
    {
        m_UnActiveList.Add(item);
        item.transform.SetParent(m_UnActiveParent);
    }

    private float GetItemHeight(PBAchivementItem item)
    {
        float height = 0;
        // A row's vertical footprint is its preferred height plus the layout group's spacing. The
        // content is shifted by this amount when a row moves, so the visible rows stay put.
        height += item.gameObject.GetComponent<LayoutElement>().preferredHeight;
        height += m_Parent.gameObject.GetComponent<VerticalLayoutGroup>().spacing;
        return height;
    }

    private void ReSet()
    {
        // Restores the 0..9 window and returns every active view to the pool. The pool itself is
        // emptied only by Release.
        m_BottomIndex = m_ItemMaxCount  - 1;
        m_TopIndex = 0;
        for (int i = 0; i < m_ActiveList.Count; i++)
        {
            UnActiveItem(m_ActiveList[i]);
        }
        m_ActiveList.Clear();
        m_DataList.Clear();
    }

    private void MoveTopItemBottom()
    {
        // The indices advance first, so m_BottomIndex already names the data entry the recycled
        // view must show. The guard in UpdateScrollRect keeps it within the data list.
        m_TopIndex += 1;
        m_BottomIndex += 1;
        PBAchivementItem move_item = m_ActiveList[0];
        move_item.Hide();
        m_ActiveList.Remove(move_item);
        m_ActiveList.Add(move_item);
        // Moving the top row to the end removes one row above the viewport, so the content is
        // pulled down by that row's height to keep the remaining rows in place.
        Vector2 pos = m_RectTrans.anchoredPosition;
        pos.y -= GetItemHeight(move_item);
        m_RectTrans.anchoredPosition = pos;
        move_item.transform.SetAsLastSibling();
        move_item.Refresh(m_DataList[m_BottomIndex], m_IsSelf);
    }

    private void MoveBottomItemTop()
    {
        m_TopIndex -= 1;
        m_BottomIndex -= 1;
        Vector2 pos = m_RectTrans.anchoredPosition;
        PBAchivementItem move_item = m_ActiveList[m_ActiveList.Count - 1];
        move_item.Hide();
        m_ActiveList.Remove(move_item);
        m_ActiveList.Insert(0, move_item);
        // Mirrors MoveTopItemBottom. A row is inserted above, so the content is pushed up by its
        // height.
        pos.y += GetItemHeight(move_item);
        m_RectTrans.anchoredPosition = pos;
        move_item.transform.SetAsFirstSibling();
        move_item.Refresh(m_DataList[m_TopIndex], m_IsSelf);
    }

    public void OnScrollChanged()
    {
        UpdateScrollRect();
    }

    private void UpdateScrollRect()
    {
        // Recycling is skipped while dragging and when all the data fits in the views; OnEndDrag
        // catches up when the drag finishes. Each branch moves one view per call, e.g. y = 350
        // with more data below moves one row and lowers y by one row height.
        if (!m_InDrag && m_DataList.Count > m_ItemMaxCount)
        {
            Vector3 pos = m_RectTrans.anchoredPosition3D;
            if (pos.y > m_TopLine && m_BottomIndex < m_DataList.Count - 1)
            {
                MoveTopItemBottom();
            }
            // The position is read again because MoveTopItemBottom may have just changed it.
            if (m_RectTrans.anchoredPosition3D.y < m_TopLine && m_TopIndex > 0)
            {
                MoveBottomItemTop();
            }
        }
    }

    public void OnBeginDrag(UnityEngine.EventSystems.BaseEventData eventData)
    {
        m_InDrag = true;
    }

    public void OnEndDrag(UnityEngine.EventSystems.BaseEventData eventData)
    {
        m_InDrag = false;
        UpdateScrollRect();
    }

    public void SetViewVisible(bool visible)
    {
        // Acts only on an actual change. Hiding destroys the pooled views while the active ones
        // stay; showing resets the scroll to the top.
        if (gameObject.activeSelf != visible)
        {
            gameObject.SetActive(visible);
            if (!visible)
            {
                Release();
            }
            else
            {
                BackToTop();
            }
        }
    }

    public void RefreshView(List<AchievementItem> list, bool isSelf)
    {
        ReSet();
        m_IsSelf = isSelf;
        for (int i = 0; i < list.Count; i++)
        {
            AchievementUnit data = new AchievementUnit(list[i]);
            m_DataList.Add(data);
        }
        m_SelfTag.SetActive(!isSelf);
        // Completed entries come before uncompleted ones. Completed entries sort by completeDate
        // ascending, uncompleted ones by priority ascending.
        m_DataList.Sort((a1, a2) =>
        {
            if (a1.flag == EAchievementFlag.Completed && a2.flag == EAchievementFlag.Not_Completed)
                return -1;
            if (a1.flag == EAchievementFlag.Completed && a2.flag == EAchievementFlag.Completed)
                return a1.completeDate.CompareTo(a2.completeDate);
            if (a1.flag == EAchievementFlag.Not_Completed && a2.flag == EAchievementFlag.Not_Completed)
                return a1.priority - a2.priority;
            return 1;
        });

        for (int j = 0; j < m_DataList.Count; j++)
        {
            // Only the first m_ItemMaxCount entries get views. For example, 25 entries create 10
            // views showing 0..9, and the rest are reached by recycling.
            if (j < m_ItemMaxCount)
            {
                PBAchivementItem item = CreateItem();
                item.Refresh(m_DataList[j], isSelf);
                item.gameObject.SetActive(true);
            }
        }
    }

    private void Release()
    {
        for (int i = 0; i < m_UnActiveList.Count; ++i)
        {
            PBAchivementItem item = m_UnActiveList[i];
            GameObject.Destroy(item.gameObject);
        }
        m_UnActiveList.Clear();
    }

    private void BackToTop()
    {
        // Zeroes the content's y and its inertial velocity so the list starts at its first row.
        RectTransform rectTran = m_Parent.gameObject.GetComponent<RectTransform>();
        Vector3 pos = rectTran.anchoredPosition3D;
        pos.y = 0;
        rectTran.anchoredPosition3D = pos;
        m_MyScrollRect.velocity = Vector2.zero;
    }
}
