/*
 * Shows the cumulative-online-time activity panel: one TOnlineElem row per tier, and a running
 * online-time counter. InitUI refreshes from cached data, asks the server for fresh state with an
 * open-UI request, and builds the rows once. HandleActivityTotalOnlineStateNtf pushes the statuses
 * into the rows and decides whether the counter ticks. Update advances the counter locally, and
 * OnDisable writes it back to the shared data so it resumes from there.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class TOnlineContent : ActivityDetailBase
{
	[SerializeField]
	protected RectTransform m_ElemContainer;
	[SerializeField]
	protected TOnlineElem m_ElemPrefab;
	[SerializeField]
	protected Text m_ActivityDescription;
	[SerializeField]
	protected Text m_TimeRange;
	[SerializeField]
	protected Text m_TxtCurOnlineSeconds;
	[SerializeField]
	protected Text m_TxtCurOnline;

	/// <summary>
	/// When true, Update keeps adding frame time to m_CurOnlineSeconds.
	/// </summary>
	protected bool m_UpdateOnlineTime;
	protected float m_CurOnlineSeconds;

	protected List<TOnlineElem> m_Elems = new List<TOnlineElem>();

	protected int m_count;
	/// <summary>
	/// The seconds grow every frame, but the text is rebuilt only when m_count passes 10, which is
	/// once every 11 frames.
	/// </summary>
	protected void Update()
	{
		if (m_UpdateOnlineTime)
		{
			m_CurOnlineSeconds += Time.deltaTime;
			m_count++;
			if(m_count > 10)
			{
				m_count = 0;
				m_TxtCurOnlineSeconds.text = CalOnlineTime((int)m_CurOnlineSeconds);
			}
		}
	}

	protected void OnEnable()
	{
		EventManager.AddL2UEventListener("L2U_PlayerActivityTotalOnlineStateNtf ", HandleActivityTotalOnlineStateNtf);
	}

	protected void OnDisable()
	{
		// The locally advanced seconds are stored back, so the next
		// HandleActivityTotalOnlineStateNtf seeds m_CurOnlineSeconds from them.
		EventManager.RemoveL2UEventListener("L2U_PlayerActivityTotalOnlineStateNtf ", HandleActivityTotalOnlineStateNtf);
		//缓存时长，退出窗口不断更新缓存时长
		ActivityLogic.Instance.GetActivityData().TotalOnlineData.CurTotalOnlineSeconds = (int)m_CurOnlineSeconds;
	}

	//初始化UI
	public override void InitUI()
	{
		// The refresh runs before the rows exist on the first call. On that call the rows get
		// their statuses from the later notification.
		HandleActivityTotalOnlineStateNtf();

		var req = new PlayerActivityTotalOnlineOpenUIReq();
		req.activityId = m_ActivityId;
		ClientNet.SendMessage(req);

		// The rows are built only once. Their order follows the dictionary and must match the
		// TargetStatus indices.
		if (!m_HasInitUI)
		{
			m_HasInitUI = true;
			var staticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
			m_ActivityDescription.text = staticData.Description;
			m_TimeRange.text = staticData.BeginTime + " - " + staticData.EndTime;

			var onlineDic = ActivityLogic.Instance.GetActivityData().TotalOnlineDataDic;
			foreach(var pair in onlineDic)
			{
				var item = Instantiate(m_ElemPrefab.gameObject);
				var elem = item.GetComponent<TOnlineElem>();
				m_Elems.Add(elem);
				elem.InitUI(pair.Value);
				var trans = item.transform;
				trans.SetParent(m_ElemContainer);
				trans.localPosition = Vector3.zero;
				trans.localScale = Vector3.one;
			}
		}
	}

	protected void HandleActivityTotalOnlineStateNtf()
	{
		var data = ActivityLogic.Instance.GetActivityData().TotalOnlineData;
		// The panel counts as finished unless some status mapped to a row is UNOPENED or
		// NOTCOMPLETED. With no rows yet built, no status is checked and it stays true.
		bool isFinished = true;
		if (data != null)
		{
			if (data.TargetStatus != null)
			{
				for (int i = 0; i < data.TargetStatus.Count; i++)
				{
					if (i < m_Elems.Count)
					{
						m_Elems[i].RefreshUI(data.TargetStatus[i]);

						//设置面板完成状态
						if (isFinished && (data.TargetStatus[i] == ACTIVITY_TARGET_STATUS_TYPE.UNOPENED || data.TargetStatus[i] == ACTIVITY_TARGET_STATUS_TYPE.NOTCOMPLETED))
						{
							isFinished = false;
						}
					}
				}
			}

			// While the activity is open, the counter is seeded from the cached seconds. It ticks
			// only while some tier is still unfinished, and otherwise shows the complete text.
			// When the activity is closed, both texts are hidden.
			if (data.IsOpening)
			{
				m_TxtCurOnlineSeconds.gameObject.SetActive(true);
				m_TxtCurOnline.gameObject.SetActive(true);
				m_CurOnlineSeconds = data.CurTotalOnlineSeconds;
				if (!isFinished)
				{
					m_UpdateOnlineTime = true;
					m_TxtCurOnlineSeconds.text = CalOnlineTime(data.CurTotalOnlineSeconds);
				}
				else
				{
					m_UpdateOnlineTime = false;
					m_TxtCurOnlineSeconds.text = SystemTips.GetTipsContent("All_Complete");
				}
			}
			else
			{
				m_UpdateOnlineTime = false;
				m_TxtCurOnlineSeconds.gameObject.SetActive(false);
				m_TxtCurOnline.gameObject.SetActive(false);
			}
		}
		else
		{
			GlobalFunc.LogError("Total Online data is null !");
		}
	}


	/// <summary>
	/// Splits seconds into whole minutes and leftover seconds. For example, 125 gives 2 minutes and
	/// 5 seconds.
	/// </summary>
	private string CalOnlineTime(int totalSeconds)
	{
		int minutes = totalSeconds / 60;
		int seconds = totalSeconds % 60;
		return minutes + SystemTips.GetTipsContent("All_Minute") + seconds + SystemTips.GetTipsContent("All_Second");
	}
}
