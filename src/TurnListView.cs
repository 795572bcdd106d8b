/*
 * Recycles a small set of turn rows in a vertical scroll list, so only a window of the turn data
 * is bound at a time. RefreshData takes rows from a caller-supplied pool, sizes the window from
 * the mask height and binds rows starting at the current turn. When the scroll value changes or a
 * drag ends, RefreshContent moves rows from top to bottom or back, shifting the content's anchored
 * y by each row's length plus spacing so the visible position does not jump, and tells the owning
 * view about the moves. No recycling happens during a drag or when all turns fit in the rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TurnListView : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_VLGTrans;
    [SerializeField]
    private VerticalLayoutGroup m_VerticalLayoutGroup;
    [SerializeField]
    private ScrollRect m_ScrollRect;
    [SerializeField]
    private Mask m_ScrollMask;
    private int m_TopIndex;
    private int m_BottomIndex;
    /// <summary>
    /// Content y that the window tries to keep above the visible top; rows are recycled around this
    /// line.
    /// </summary>
    private float m_TopLine = 100f;
    private InvolvedPlayersView m_View;
    /// <summary>
    /// Starts at 10 and can only be lowered by RefreshData, never raised again on the same
    /// instance.
    /// </summary>
    private int m_ItemMaxCount = 10;
    private bool m_InDrag;
    /// <summary>
    /// The caller's own list; RefreshData removes rows from it as it binds them.
    /// </summary>
    private List<IndianaTurnItem> m_ItemPool = new List<IndianaTurnItem>();
    private List<IndianaTurnItem> m_ItemList = new List<IndianaTurnItem>();
    private List<object> m_InfoList = new List<object>();
    private int m_CurTurn;

    public int ItemMaxCount
    {
        get
        {
            return this.m_ItemMaxCount;
        }
    }

    private void MoveBottomItemTop()
    {
        // Both indices shift up by one, and the bottom row is rebound to the new top entry and
        // placed first among siblings.
        this.m_TopIndex--;
        this.m_BottomIndex--;
        Vector2 anchoredPosition = this.m_VLGTrans.anchoredPosition;
        int index = this.m_ItemList.Count - 1;
        IndianaTurnItem item = this.m_ItemList[index];
        this.m_ItemList.RemoveAt(index);
        item.Release();
        item.transform.SetAsFirstSibling();
        item.RefreshUI(this.m_InfoList[this.m_TopIndex]);
        // Length is measured after rebinding, so y grows by the new row's height plus spacing.
        anchoredPosition.y += item.GetPreferredLength() + this.m_VerticalLayoutGroup.spacing;
        this.m_VLGTrans.anchoredPosition = anchoredPosition;
        this.m_ItemList.Insert(0, item);
        // The owning view is notified with true on every upward move, while MoveTopItemBottom
        // notifies with false only on reaching the last entry.
        this.m_View.OnScrollContentValueChanged(true);
    }

    private void MoveTopItemBottom()
    {
        this.m_TopIndex++;
        this.m_BottomIndex++;
        Vector2 anchoredPosition = this.m_VLGTrans.anchoredPosition;
        IndianaTurnItem item = this.m_ItemList[0];
        this.m_ItemList.RemoveAt(0);
        item.transform.SetAsLastSibling();
        // Length is measured before rebinding, so y drops by the row's old height plus spacing.
        anchoredPosition.y -= item.GetPreferredLength() + this.m_VerticalLayoutGroup.spacing;
        this.m_VLGTrans.anchoredPosition = anchoredPosition;
        item.RefreshUI(this.m_InfoList[this.m_BottomIndex]);
        this.m_ItemList.Add(item);
        if (this.m_BottomIndex == (this.m_InfoList.Count - 1))
        {
            this.m_View.OnScrollContentValueChanged(false);
        }
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        this.m_InDrag = true;
    }

    public void OnEndDrag(BaseEventData eventData)
    {
        this.m_InDrag = false;
        this.RefreshContent();
    }

    /// <summary>
    /// Any scroll change runs the same recycling as a drag end, but RefreshContent skips it
    /// mid-drag.
    /// </summary>
    public void OnScrollContentValueChanged(Vector2 vec)
    {
        this.RefreshContent();
    }

    private void RefreshContent()
    {
        if (!this.m_InDrag && (this.m_InfoList.Count > this.m_ItemMaxCount))
        {
            // Example: spacing 5 and a first row of length 40 move rows down while content y
            // exceeds 145 and the last entry isn't bound yet; the next loop moves rows up while y
            // is below 100 and an earlier entry exists.
            while ((((this.m_VLGTrans.anchoredPosition.y - this.m_VerticalLayoutGroup.spacing) - this.m_ItemList[0].GetPreferredLength()) > this.m_TopLine) && (this.m_BottomIndex < (this.m_InfoList.Count - 1)))
            {
                this.MoveTopItemBottom();
            }
            while (this.m_VLGTrans.anchoredPosition.y < this.m_TopLine)
            {
                if (this.m_TopIndex <= 0)
                {
                    // Stops at the first entry even if y stays below the line.
                    return;
                }
                this.MoveBottomItemTop();
            }
        }
    }

    public void RefreshData(List<object> infoList, List<IndianaTurnItem> itemList, InvolvedPlayersView view, int curTurn)
    {
        this.m_View = view;
        this.m_InfoList = infoList;
        // Inertia is stopped and content y reset to 0 before rows are rebound.
        this.m_ScrollRect.StopMovement();
        this.m_CurTurn = curTurn;
        Vector2 anchoredPosition = this.m_VLGTrans.anchoredPosition;
        anchoredPosition.y = 0f;
        this.m_VLGTrans.anchoredPosition = anchoredPosition;
        this.m_ItemList.Clear();
        this.m_ItemPool = itemList;
        if (itemList.Count > 0)
        {
            float height = this.m_ScrollMask.GetComponent<RectTransform>().rect.height;
            float coverLength = (((2f * height) + this.m_TopLine) - this.m_VerticalLayoutGroup.spacing) - this.m_VerticalLayoutGroup.padding.bottom;
            float rowCount = (coverLength - this.m_VerticalLayoutGroup.padding.top) / itemList[0].GetPreferredLength();
            if (rowCount < this.m_ItemMaxCount)
            {
                this.m_ItemMaxCount = Mathf.CeilToInt(rowCount);
            }
        }
        // The window starts at the current turn, which is 1-based, unless every turn fits in the rows.
        this.m_TopIndex = (this.m_ItemMaxCount <= this.m_InfoList.Count) ? (curTurn - 1) : 0;
        // Example: 20 turns, 6 rows and turn 3 give indices 2 to 7; with 4 turns and 6 rows the
        // window is 0 to 3.
        this.m_BottomIndex = ((this.m_ItemMaxCount <= this.m_InfoList.Count) ? ((this.m_ItemMaxCount + curTurn) - 1) : this.m_InfoList.Count) - 1;
        // A window past the end is pulled back to the last rows, e.g. 20 turns, 6 rows and turn 18
        // give 17 to 22, clamped to 14 to 19.
        if (this.m_BottomIndex > (infoList.Count - 1))
        {
            this.m_TopIndex = infoList.Count - this.m_ItemMaxCount;
            this.m_BottomIndex = infoList.Count - 1;
        }
        // Each row is taken from the front of the pool, placed last among siblings and bound to
        // its entry, so sibling order follows index order.
        for (int i = this.m_TopIndex; i <= this.m_BottomIndex; i++)
        {
            IndianaTurnItem item = null;
            if (this.m_ItemPool.Count > 0)
            {
                item = this.m_ItemPool[0];
                this.m_ItemPool.RemoveAt(0);
            }
            this.m_ItemList.Add(item);
            item.transform.SetAsLastSibling();
            item.RefreshUI(infoList[i]);
        }
    }
}
