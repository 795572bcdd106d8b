/*
 * Shows a horizontally scrolling list of level rewards using at most m_ItemMaxCount element
 * objects. RefreshData binds pooled elements to the data window m_TopIndex..m_BottomIndex. When
 * the user is not dragging, scrolling moves the first element to the end or the last element to
 * the front. The content is then shifted by that element's width plus spacing so the visible items
 * stay in place, and m_TopLine is the left threshold that triggers this recycling.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManualListView : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_VLGTrans;

	[SerializeField]
	private HorizontalLayoutGroup m_HorizontalLayoutGroup;

	[SerializeField]
	private ScrollRect m_ScrollRect;

	[SerializeField]
	private Mask m_ScrollMask;

	[SerializeField]
	private GameObject m_ManualRewardElemPreb;

	private int m_ItemMaxCount = 20;

	private int m_TopIndex;

	private int m_BottomIndex;

	/// <summary>
	/// Set to -100 minus the width of the front element.
	/// </summary>
	private float m_TopLine = -1800f;

	private bool m_InDrag;

	private List<ManualRewardElem> m_ItemPool = new List<ManualRewardElem>();

	/// <summary>
	/// Elements currently bound to data, with index 0 leftmost; m_ItemPool also holds the unused
	/// ones.
	/// </summary>
	private List<ManualRewardElem> m_ItemList = new List<ManualRewardElem>();

	private List<StaticData.ManulLevelConf> m_InfoList = new List<StaticData.ManulLevelConf>();

	public int ItemMaxCount
	{
		get
		{
			return m_ItemMaxCount;
		}
	}

	/// <summary>
	/// A topindex of -1 starts at entry 0. The window is clamped to the end of the data: with 30
	/// entries and topindex 15 the bottom would be 34, so the window becomes 10..29. SetPosition
	/// then shifts the strip by the widths of entries 10 to 14, and unneeded pooled elements are
	/// deactivated.
	/// </summary>
	public void RefreshData(List<StaticData.ManulLevelConf> infoList, int topindex, bool select)
	{
		List<ManualRewardElem> list = new List<ManualRewardElem>();
		m_ScrollRect.StopMovement();
		Vector2 anchoredPosition = m_VLGTrans.anchoredPosition;
		anchoredPosition.x = 0f;
		m_VLGTrans.anchoredPosition = anchoredPosition;
		m_TopIndex = ((topindex != -1) ? topindex : 0);
		m_ItemList.Clear();
		m_InfoList = infoList;
		// The pool grows as needed to cover the current data set, up to m_ItemMaxCount elements.
		if (m_ItemPool != null)
		{
			for (int i = m_ItemPool.Count; i < infoList.Count && i < ItemMaxCount; i++)
			{
				ManualRewardElem item = CreateElems();
				m_ItemPool.Add(item);
			}
		}
		for (int j = 0; j < m_ItemPool.Count; j++)
		{
			list.Add(m_ItemPool[j]);
		}
		m_BottomIndex = ((m_ItemMaxCount <= infoList.Count) ? (m_ItemMaxCount + m_TopIndex) : infoList.Count) - 1;
		if (m_BottomIndex >= infoList.Count)
		{
			m_TopIndex = infoList.Count - m_ItemMaxCount;
			m_BottomIndex = infoList.Count - 1;
		}
		for (int k = m_TopIndex; k <= m_BottomIndex; k++)
		{
			// The pool holds an element for each entry of the window.
			ManualRewardElem manualRewardElem = null;
			if (list.Count > 0)
			{
				manualRewardElem = list[0];
				list.RemoveAt(0);
			}
			m_ItemList.Add(manualRewardElem);
			manualRewardElem.gameObject.SetActive(true);
			manualRewardElem.transform.SetAsLastSibling();
			manualRewardElem.InitItems(m_InfoList[k]);
			if (k == m_TopIndex)
			{
				m_TopLine = -100f - manualRewardElem.GetPreferredWidth();
			}
		}
		for (int n = 0; n < list.Count; n++)
		{
			list[n].gameObject.SetActive(false);
		}
		SetPosition(topindex);
		ShowSelected(topindex, select);
	}

	/// <summary>
	/// Acts only when clamping moved the window start before the requested entry, and shifts left
	/// by the widths plus 5 of the elements in between.
	/// </summary>
	private void SetPosition(int topindex)
	{
		if (topindex > m_TopIndex)
		{
			float offsetX = 0f;
			for (int i = 0; i < topindex - m_TopIndex; i++)
			{
				offsetX += m_ItemList[i].GetPreferredWidth() + 5f;
			}
			RectTransform rectTransform = m_HorizontalLayoutGroup.transform as RectTransform;
			Vector3 anchoredPosition3D = rectTransform.anchoredPosition3D;
			anchoredPosition3D.x = (0f - offsetX);
			rectTransform.anchoredPosition = anchoredPosition3D;
		}
	}

	/// <summary>
	/// The shared highlight is hidden first. It is then placed under the element whose level
	/// matches the requested entry and sized to that element's width plus 5 by 195. A negative
	/// topindex with selection requested shows a no-reward tip instead.
	/// </summary>
	private void ShowSelected(int topindex, bool selected)
	{
		CommonUI.Instance.HideActivityItemSelected();
		if (topindex != -1 && selected)
		{
			SetPosition(topindex);
			for (int i = 0; i < m_ItemList.Count; i++)
			{
				if (m_ItemList[i].m_Level == m_InfoList[topindex].ManualLevel)
				{
					CommonUI.Instance.ActivityItemSelected.SetParent(m_ItemList[i].transform);
					CommonUI.Instance.ActivityItemSelected.localScale = Vector3.one;
					CommonUI.Instance.ActivityItemSelected.localPosition = new Vector3(-3f, 127f, 0f);
					(CommonUI.Instance.ActivityItemSelected as RectTransform).sizeDelta = new Vector2(m_ItemList[i].GetPreferredWidth() + 5f, 195f);
					CommonUI.Instance.ActivityItemSelected.gameObject.SetActive(true);
					CommonUI.Instance.ActivityItemSelected.transform.SetAsFirstSibling();
				}
			}
		}
		if (selected && topindex < 0)
		{
			CommonUI.Instance.ActivityItemSelected.gameObject.SetActive(false);
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Manual_NoRewardToGet"), false);
		}
	}

	private ManualRewardElem CreateElems()
	{
		GameObject elemObj = UnityEngine.Object.Instantiate(m_ManualRewardElemPreb);
		ManualRewardElem result = elemObj.GetComponent<ManualRewardElem>();
		Transform elemTran = elemObj.gameObject.transform;
		elemTran.SetParent(m_HorizontalLayoutGroup.transform);
		GlobalFunc.InitialTransform(elemTran);
		return result;
	}

	public void OnScrollContentValueChanged(Vector2 vec)
	{
		if (vec.sqrMagnitude > 0f)
		{
			RefreshContent();
		}
	}

	/// <summary>
	/// Runs only when the user is not dragging and the data outnumber the pool. The first loop
	/// recycles front elements once they pass m_TopLine while later data remain. The second loop
	/// brings elements back to the front while the strip is right of m_TopLine and earlier data
	/// exist.
	/// </summary>
	private void RefreshContent()
	{
		if (!m_InDrag && m_InfoList.Count > m_ItemMaxCount)
		{
			while (m_VLGTrans.anchoredPosition.x + m_HorizontalLayoutGroup.spacing + m_ItemList[0].GetPreferredWidth() < m_TopLine && m_BottomIndex < m_InfoList.Count - 1)
			{
				MoveTopItemBottom();
				CommonUI.Instance.HideActivityItemSelected();
			}
			while (m_VLGTrans.anchoredPosition.x > m_TopLine && m_TopIndex > 0)
			{
				MoveBottomItemTop();
			}
		}
	}

	/// <summary>
	/// The width is read before rebinding, so the strip moves right by exactly the space vacated at
	/// the front.
	/// </summary>
	private void MoveTopItemBottom()
	{
		m_TopIndex++;
		m_BottomIndex++;
		Vector2 anchoredPosition = m_VLGTrans.anchoredPosition;
		ManualRewardElem manualRewardElem = m_ItemList[0];
		m_ItemList.RemoveAt(0);
		manualRewardElem.transform.SetAsLastSibling();
		anchoredPosition.x += manualRewardElem.GetPreferredWidth() + m_HorizontalLayoutGroup.spacing;
		m_VLGTrans.anchoredPosition = anchoredPosition;
		manualRewardElem.InitItems(m_InfoList[m_BottomIndex]);
		m_ItemList.Add(manualRewardElem);
	}

	/// <summary>
	/// Rebinding happens first so the new width is the one the strip is shifted by. m_TopLine moves
	/// up to -100 minus this element's width when it currently sits below that value.
	/// </summary>
	private void MoveBottomItemTop()
	{
		m_TopIndex--;
		m_BottomIndex--;
		Vector2 anchoredPosition = m_VLGTrans.anchoredPosition;
		ManualRewardElem manualRewardElem = m_ItemList[m_ItemList.Count - 1];
		m_ItemList.RemoveAt(m_ItemList.Count - 1);
		manualRewardElem.transform.SetAsFirstSibling();
		manualRewardElem.InitItems(m_InfoList[m_TopIndex]);
		anchoredPosition.x -= manualRewardElem.GetPreferredWidth() + m_HorizontalLayoutGroup.spacing;
		m_VLGTrans.anchoredPosition = anchoredPosition;
		if (m_TopLine + manualRewardElem.GetPreferredWidth() < -100f)
		{
			m_TopLine = -100f - manualRewardElem.GetPreferredWidth();
		}
		m_ItemList.Insert(0, manualRewardElem);
	}

	public void OnBeginDrag(BaseEventData eventData)
	{
		m_InDrag = true;
	}

	/// <summary>
	/// RefreshContent does nothing while dragging, so recycling catches up here.
	/// </summary>
	public void OnEndDrag(BaseEventData eventData)
	{
		m_InDrag = false;
		RefreshContent();
	}
}
