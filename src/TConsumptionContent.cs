/*
 * Shows the cumulative-spending activity panel: the description, the time range, one
 * TConsumptionElem row per reward tier, and the player's current total spending. InitUI builds the
 * rows once from the tier table and then pushes each tier's status into them.
 * HandleActivityTotalConsumptionStateNtf runs again whenever the state notification fires while
 * the panel is enabled. Each enable also starts LocateItem, which scrolls the list to the first
 * relevant tier after a short delay. ShowRecommondBox may open a tip box when the player is close
 * to the top tier.
 */
using UnityEngine;
using System;
using System.Collections;
using Protocols;
using System.Collections.Generic;
using UnityEngine.UI;

public class TConsumptionContent : ActivityDetailBase
{
	[SerializeField]
	protected RectTransform m_ElemContainer;
	[SerializeField]
	protected TConsumptionElem m_ElemPrefab;
	[SerializeField]
	protected Text m_ActivityDescription;
	[SerializeField]
	protected Text m_TimeRange;
	[SerializeField]
	protected Text m_TxtCurConsumption;
	[SerializeField]
	protected ActivityTRecommondTipBox m_ActivityTRecommondTipBox;

	/// <summary>
	/// Rows are kept in creation order, so index i here must match index i of
	/// TotalConsumptionData.TargetStatus.
	/// </summary>
	protected List<TConsumptionElem> m_Elems = new List<TConsumptionElem>();

	protected void OnEnable()
	{
		// The listener is paired with removal in OnDisable, so state updates only reach the panel
		// while it is enabled.
		EventManager.AddL2UEventListener("L2U_PlayerActivityTotalConsumptionStateNtf", HandleActivityTotalConsumptionStateNtf);
		StartCoroutine(LocateItem());
	}

	protected void OnDisable()
	{
		EventManager.RemoveL2UEventListener("L2U_PlayerActivityTotalConsumptionStateNtf", HandleActivityTotalConsumptionStateNtf);
	}

	//初始化UI
	public override void InitUI()
	{
		// The rows are instantiated only on the first call. Later calls skip to the refresh, so no
		// duplicate rows are created.
		if (!m_HasInitUI)
		{
			m_HasInitUI = true;
			var staticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
			m_ActivityDescription.text = staticData.Description;
			m_TimeRange.text = staticData.BeginTime + " - " + staticData.EndTime;

			var conDic = ActivityLogic.Instance.GetActivityData().TotalConsumptionDataDic;
			foreach (var pair in conDic)
			{
				var item = Instantiate(m_ElemPrefab.gameObject);
				var elem = item.GetComponent<TConsumptionElem>();
				m_Elems.Add(elem);
				elem.InitUI(pair.Value);
				var trans = item.transform;
				trans.SetParent(m_ElemContainer);
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one;
			}
		}

		// This runs on every call, so reopening the panel repaints the statuses from the latest
		// cached data.
		HandleActivityTotalConsumptionStateNtf();

		//根据条件判定是否出现推荐提示
		ShowRecommondBox();
	}

	/// <summary>
	/// Statuses are matched to rows by position. Statuses beyond the number of rows are ignored.
	/// </summary>
	protected void HandleActivityTotalConsumptionStateNtf()
	{
		var data = ActivityLogic.Instance.GetActivityData().TotalConsumptionData;
		if (data.TargetStatus != null)
		{
			for (int i = 0; i < data.TargetStatus.Count; i++)
			{
				if (i < m_Elems.Count)
				{
					m_Elems[i].RefreshUI(data.TargetStatus[i]);
				}
			}
		}
		else
		{
			GlobalFunc.LogError("have not get the TotalConsumptionData status");
		}

		// The display is capped at the top tier. For example, 1500 spent against a top tier of
		// 1000 shows "1000+".
		if (data.CurTotalConsumption > data.GetMaxLevelConsumption())
		{
			m_TxtCurConsumption.text = data.GetMaxLevelConsumption() + "+";
		}
		else
		{
			m_TxtCurConsumption.text = data.CurTotalConsumption.ToString();
		}
	}

	/// <summary>
	/// Picks the first row whose threshold is at least the current spending, or whose status is
	/// COMPLETED. It then scrolls the content so that row sits near the viewport. If no row
	/// matches, nothing moves.
	/// </summary>
	protected IEnumerator LocateItem()
	{
		//因为content动态变化需要过0.2秒才更新
		yield return new WaitForSeconds(0.2f);
		var selfRect = transform as RectTransform;
		var pRect = m_ScrollContent.transform.parent as RectTransform;
		var height = selfRect.sizeDelta;
		var halfY = (height.y + pRect.sizeDelta.y) / 2.0f;

		var idx = -1;
		var data = ActivityLogic.Instance.GetActivityData().TotalConsumptionData;
		for (int i = 0; i < m_Elems.Count; i++)
		{
			if (m_Elems[i].m_TotalConsumptionConf.TotalConsumption >= data.CurTotalConsumption)
			{
				idx = i;
				break;
			}
			else if (data.TargetStatus[i] == Protocols.ACTIVITY_TARGET_STATUS_TYPE.COMPLETED)
			{
				idx = i;
				break;
			}
		}
		if (idx != -1)
		{
			var m_Pos = ((RectTransform)m_Elems[idx].transform).anchoredPosition3D;
			var rect = m_ScrollContent.transform as RectTransform;
			var pos = rect.anchoredPosition3D;
			// Worked example: a self height of 600 and a parent height of 400 give halfY 500. A
			// row at y -300 gives 500+300-40=760. With a content height of 1200, maxY is 200, so
			// pos.y is clamped to 200.
			pos.y = halfY + Mathf.Abs(m_Pos.y) - 40.0f;
			var maxY = rect.sizeDelta.y - halfY * 2.0f;
			if (pos.y > maxY)
			{
				pos.y = maxY;
			}
			rect.anchoredPosition3D = pos;
		}
	}

	/// <summary>
	/// 推荐提示消费累积的条件是，距最大等级的差额占最大等级的比例不超过配置的百分比时，显示推荐提示
	/// </summary>
	private void ShowRecommondBox()
	{
		var totalConsumptionDataDic = ActivityLogic.Instance.GetActivityData().TotalConsumptionDataDic;
		var list = new List<int>(totalConsumptionDataDic.Keys);
		if (list.Count == 0) return;

		// The entry under the last key in the dictionary's key order is treated as the top tier.
		var maxRecord = totalConsumptionDataDic[list[list.Count - 1]];
		var data = ActivityLogic.Instance.GetActivityData().TotalConsumptionData;
		var recommendData = ActivityLogic.Instance.GetActivityData().ConsumptionRecommend;

		var diff = maxRecord.TotalConsumption - data.CurTotalConsumption;
		// Example: a top tier of 1000, spending of 900 and a percentage of 20 give 0.1 ≤ 0.2, so
		// the box shows. The box is never hidden here, and it needs the m_ConsumptionTip flag as
		// well.
		if (diff > 0 && diff / (float)(maxRecord.TotalConsumption) <= (recommendData.percentage / 100.0f) && ActivityLogic.Instance.m_ConsumptionTip)
		{
			m_ActivityTRecommondTipBox.gameObject.SetActive(true);
			m_ActivityTRecommondTipBox.InitUI(recommendData, diff);
		}
	}
}
