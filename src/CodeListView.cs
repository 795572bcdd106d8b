/*
 * Shows a long list of code entries using at most 50 pooled CodeItem rows, recycling them as the
 * content scrolls. RefreshData takes rows from the caller's pool and binds them to the first
 * entries. Scroll events then move rows from one end to the other and shift the content's anchored
 * position to make up for them. Recycling only happens when entries outnumber rows; it pauses
 * during a drag and runs once when the drag ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CodeListView : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_VLGTrans;
	[SerializeField]
	private GridLayoutGroup m_VerticalLayoutGroup;
	[SerializeField]
	private ScrollRect m_ScrollRect;
	[SerializeField]
	private Mask m_ScrollMask;

	private int m_TopIndex;
	private int m_BottomIndex;
	private float m_TopLine = 30f;
	/// <summary>
	/// Row cap; also the most rows RefreshData takes from the pool.
	/// </summary>
	private int m_ItemMaxCount = 50;
	private bool m_InDrag = false;
	private List<CodeItem> m_ItemPool = new List<CodeItem>();
	private List<CodeItem> m_ItemList = new List<CodeItem>();
	/// <summary>
	/// Each pair is a code and a flag; a value of 1 shows the row's success image.
	/// </summary>
	private List<KeyValuePair<string, int>> m_InfoList = new List<KeyValuePair<string, int>>();

	public int ItemMaxCount
	{
		get{ return m_ItemMaxCount;}
	}

	public void RefreshData(List<KeyValuePair<string, int>> infoList, List<CodeItem> itemList)
    {
        m_ScrollRect.StopMovement();
        Vector2 pos = m_VLGTrans.anchoredPosition;
        pos.y = 0f;
        m_VLGTrans.anchoredPosition = pos;
        m_ItemList.Clear();
        m_InfoList = infoList;
        m_ItemPool = itemList;
		
        m_TopIndex = 0;
        // Index of the last bound entry: 120 entries give 49, 10 entries give 9, and an empty list
        // gives -1, so no row is bound.
        m_BottomIndex = (m_ItemMaxCount <= infoList.Count ? m_ItemMaxCount : infoList.Count) - 1;

        for(int i = 0; i <= m_BottomIndex; i++)
        {
            CodeItem item = null;
            if (m_ItemPool.Count > 0) {
                item = m_ItemPool[0];
                m_ItemPool.RemoveAt(0);
            }
            m_ItemList.Add(item);
            // Appending each row keeps sibling order equal to list order, which sets where the
            // layout group places the rows.
            item.transform.SetAsLastSibling();
            item.InitItem(m_InfoList[i].Key, m_InfoList[i].Value == 1);
        }
    }

    public void OnScrollContentValueChanged(Vector2 vec)
    {
        // ScrollRect passes its normalized position, so a position of exactly (0,0) skips
        // recycling.
        if (vec.sqrMagnitude > 0)
        {
            RefreshContent();
        }
    }

    private void RefreshContent()
    {
        if (!m_InDrag && m_InfoList.Count > m_ItemMaxCount)
        {
            // Recycles while the top row plus spacing lies fully above m_TopLine. With a row
            // height of 40, spacing of 10 and y of 90: 90-10-40 is 40, which is above 30, so rows
            // move and y drops by 50 to 40. Then 40-10-40 is -10, and the loop stops.
            while (m_VLGTrans.anchoredPosition.y - m_VerticalLayoutGroup.spacing.y - m_ItemList[0].GetPreferredHeight() > m_TopLine 
                && m_BottomIndex < m_InfoList.Count - 1)
            {
                MoveTopItemBottom();
            }
            while (m_VLGTrans.anchoredPosition.y < m_TopLine
                && m_TopIndex > 0)
            {
                MoveBottomItemTop();
            }
        }
    }

    private void MoveTopItemBottom()
    {
        Vector2 pos = m_VLGTrans.anchoredPosition;
        pos.y -= m_ItemList[0].GetPreferredHeight() + m_VerticalLayoutGroup.spacing.y;
        m_VLGTrans.anchoredPosition = pos;

        CodeItem item = null;
		// Up to three rows move per call, stopping once the last entry is bound.
		for(int i = 0; i < 3; i++)
		{
			if (m_InfoList.Count - 1 > m_BottomIndex)
			{
				m_TopIndex++;
				m_BottomIndex++;
				item = m_ItemList[0];
				m_ItemList.RemoveAt(0);
				item.transform.SetAsLastSibling();
				item.InitItem(m_InfoList[m_BottomIndex].Key, m_InfoList[m_BottomIndex].Value == 1);
				item.gameObject.SetActive(true);
				m_ItemList.Add(item);
			}
			else
			{
				break;
			}
		}
    }

    private void MoveBottomItemTop()
    {
        Vector2 pos = m_VLGTrans.anchoredPosition;
        pos.y += m_ItemList[0].GetPreferredHeight() + m_VerticalLayoutGroup.spacing.y;
        m_VLGTrans.anchoredPosition = pos;


        CodeItem item = null;
		// Up to three rows move per call; once m_TopIndex reaches 0, the remaining passes do
		// nothing.
		for(int i = 0; i < 3;i++)
		{
			if (m_TopIndex > 0)
			{
				m_TopIndex--;
				m_BottomIndex--;
				item = m_ItemList[m_ItemList.Count - 1];
				m_ItemList.RemoveAt(m_ItemList.Count - 1);
				item.transform.SetAsFirstSibling();
				item.InitItem(m_InfoList[m_TopIndex].Key, m_InfoList[m_TopIndex].Value == 1);
				m_ItemList.Insert(0, item);

				item.gameObject.SetActive(true);
			}
		}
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
