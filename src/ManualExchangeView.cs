/*
 * Drives a points-and-rewards panel with two layouts chosen by ManualLogic.Instance.m_ManualLevel.
 * Above zero, it shows a list of exchange entries paid for with points. Otherwise it shows a
 * progress slider, reward chests placed along a line by point cost, and a quest view. InitUI and
 * InitInactivedUI build the layouts, and RefreshUI and RefreshRewardStatus update them. rewardSet
 * carries the claimed reward ids from the chest layout to the auto-scroll, and every frame the
 * countdown to the configured HonourTime is redrawn.
 */
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManualExchangeView : MonoBehaviour
{
	[SerializeField]
	private GameObject m_ExchangePreb;

	[SerializeField]
	private GameObject m_SystemInfoPreb;

	[SerializeField]
	private RectTransform m_ItemContainer;

	[SerializeField]
	private GameObject m_BuyPieceBox;

	[SerializeField]
	private ExchangeQuestView m_QuestView;

	[SerializeField]
	private ExchangeQuestView m_InactivedQuestView;

	[SerializeField]
	private GameObject m_ActivedView;

	[SerializeField]
	private GameObject m_InactivedView;

	[SerializeField]
	private GameObject m_RewardPreb;

	[SerializeField]
	private RectTransform m_Line1;

	[SerializeField]
	private Text m_CurPointDesc;

	[SerializeField]
	private Text m_CurPoints;

	[SerializeField]
	private GameObject m_BuyPieceBtn;

	[SerializeField]
	private RectTransform m_PointImg;

	[SerializeField]
	private Slider m_PointsSlider;

	[SerializeField]
	private BuyManualBox m_BuyManualBox;

	[SerializeField]
	private RectTransform m_Content;

	[SerializeField]
	private Text m_TimeTxt;

	[SerializeField]
	private Text m_DescTxt;

	[SerializeField]
	private GameObject m_Effect;

	[SerializeField]
	private GameObject m_ActiveBtn;

	private ManualBuyPointBox m_ManualBuyPointBox;

	private EExchangeQuestState m_CurStatus;

	private List<ChestItemElement> m_InactivedElems = new List<ChestItemElement>();

	private List<StaticData.ManulExchangeConf> m_Infos = new List<StaticData.ManulExchangeConf>();

	private List<ManualExchangeItem> m_RewardList = new List<ManualExchangeItem>();

	/// <summary>
	/// Claimed points-reward ids, where element i of m_InactivedElems stands for id i + 1.
	/// SetContentPosition reads it to pick the scroll target.
	/// </summary>
	private List<int> rewardSet;

	private int m_CurPoint;

	private int m_Speed = 200;

	private Vector3 m_TargetPosition;

	private SystemIntro m_SystemIntro;

	public ManualBuyPointBox ManualBuyPointBox
	{
		// On first access the box is created from m_BuyPieceBox as a sibling of this view,
		// stretched to zero offset and zero size, and then cached for later calls.
		get
		{
			if (m_ManualBuyPointBox == null)
			{
				GameObject boxObj = UnityEngine.Object.Instantiate(m_BuyPieceBox.gameObject);
				boxObj.transform.SetParent(base.transform.parent);
				boxObj.transform.localPosition = Vector3.zero;
				boxObj.transform.localScale = Vector3.one;
				RectTransform boxRect = boxObj.GetComponent<RectTransform>();
				boxRect.anchoredPosition3D = Vector3.zero;
				boxRect.sizeDelta = Vector2.zero;
				m_ManualBuyPointBox = boxObj.GetComponent<ManualBuyPointBox>();
			}
			return m_ManualBuyPointBox;
		}
	}

	private SystemIntro SystemIntro
	{
		get
		{
			if (m_SystemIntro == null)
			{
				GameObject introObj = UnityEngine.Object.Instantiate(m_SystemInfoPreb);
				introObj.transform.SetParent(base.transform.parent.parent);
				introObj.transform.localPosition = Vector3.zero;
				introObj.transform.localScale = Vector3.one;
				RectTransform introRect = introObj.GetComponent<RectTransform>();
				introRect.anchoredPosition3D = Vector3.zero;
				introRect.sizeDelta = Vector2.zero;
				m_SystemIntro = introObj.GetComponent<SystemIntro>();
			}
			return m_SystemIntro;
		}
	}

	private void Update()
	{
		// Each frame, HonourTime of entry 1 of m_DicManulConf is parsed and compared with server
		// time. Once that time has passed, the All_Over text is shown together with the expired
		// description.
		if ((float)(DateTime.Parse(ManualLogic.Instance.m_DicManulConf[1].HonourTime) - ServerTime.Instance.CurServerTime).TotalSeconds > 0f)
		{
			SetTimeToShow((float)(DateTime.Parse(ManualLogic.Instance.m_DicManulConf[1].HonourTime) - ServerTime.Instance.CurServerTime).TotalSeconds, m_TimeTxt);
			m_DescTxt.text = SystemTips.GetTipsContent("Manual_PointRewardTxt");
		}
		else
		{
			SetTimeToShow(0f, m_TimeTxt);
			m_DescTxt.text = SystemTips.GetTipsContent("Manual_OutTimePointRewardTxt");
		}
	}

	/// <summary>
	/// Shows at most two units. For example, 45.2 gives 46 seconds (rounded up), 125 gives 2
	/// minutes 5 seconds, 7500 gives 2 hours 5 minutes, and 90000 gives 1 day 1 hour. Exactly 3600
	/// falls in the minute branch as 60 minutes 0 seconds.
	/// </summary>
	private void SetTimeToShow(float dueTime, Text UIText)
	{
		string text = string.Empty;
		if (dueTime <= 0f)
		{
			text = SystemTips.GetTipsContent("All_Over");
		}
		else if (dueTime <= 60f)
		{
			text = Math.Ceiling(dueTime) + SystemTips.GetTipsContent("All_Second");
		}
		else if (dueTime <= 3600f && dueTime > 60f)
		{
			float minute = GetMinute(dueTime);
			double seconds = Math.Ceiling(dueTime % 60f);
			text = minute + SystemTips.GetTipsContent("All_Minute") + seconds + SystemTips.GetTipsContent("All_Second");
		}
		else if (dueTime <= 86400f && dueTime > 3600f)
		{
			float hour = GetHour(dueTime);
			float minuteOfHour = GetMinute(dueTime % 3600f);
			text = hour + SystemTips.GetTipsContent("All_Hour") + minuteOfHour + SystemTips.GetTipsContent("All_Minute");
		}
		else if (dueTime > 86400f)
		{
			float day = GetDay(dueTime);
			float hourOfDay = GetHour(dueTime % 86400f);
			text = day + SystemTips.GetTipsContent("All_Day") + hourOfDay + SystemTips.GetTipsContent("All_Hour");
		}
		UIText.text = text;
	}

	/// <summary>
	/// Whole minutes with the remainder dropped: 150 gives (150 - 30) / 60 = 2.
	/// </summary>
	private float GetMinute(float time)
	{
		return (time - time % 60f) / 60f;
	}

	private float GetHour(float time)
	{
		return (time - time % 3600f) / 3600f;
	}

	private float GetDay(float time)
	{
		return (time - time % 86400f) / 86400f;
	}

	/// <summary>
	/// The exchange list and quest view are rebuilt only when the manual level is above zero, but
	/// the panel is activated either way.
	/// </summary>
	public void InitUI(int curPoints, EExchangeQuestState state, ExchangeQuestTemplate template)
	{
		m_CurPointDesc.text = SystemTips.GetTipsContent("Manual_PointsTxt");
		m_CurPoints.text = curPoints.ToString();
		m_CurPoint = curPoints;
		m_CurStatus = state;
		if (ManualLogic.Instance.m_ManualLevel > 0)
		{
			CheckAndReuseItem();
			m_QuestView.ShowView(template, state);
			m_ActivedView.SetActive(true);
			m_BuyPieceBtn.SetActive(false);
			m_InactivedView.SetActive(false);
		}
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// CheckAndReusePointRewardItem must run before SetContentPosition, because SetContentPosition
	/// reads the chest positions and the rewardSet that it sets. The GameObject is activated before
	/// StartCoroutine because Unity cannot start a coroutine on an inactive object.
	/// </summary>
	public void InitInactivedUI(OpenPointsRewardUIRsp rsp)
	{
		m_CurStatus = rsp.curExchangeQuestState;
		m_CurPoint = rsp.cur_points;
		m_CurPointDesc.text = SystemTips.GetTipsContent("Manual_PiecesTxt");
		m_CurPoints.text = "<color=#3AFF00>" + m_CurPoint + "</color>/" + ManualLogic.Instance.m_DicPointsRewardConf[12].NeedPoints;
		// For example, 300 points against a NeedPoints of 1200 on entry 12 fills the slider to
		// 0.25.
		m_PointsSlider.value = m_CurPoint / (float)ManualLogic.Instance.m_DicPointsRewardConf[12].NeedPoints;
		m_InactivedQuestView.ShowView(rsp.template, rsp.curExchangeQuestState);
		CheckAndReusePointRewardItem(rsp.alreadyGetRewardIdSet);
		SetContentPosition();
		m_InactivedView.SetActive(true);
		m_ActivedView.SetActive(false);
		m_BuyPieceBtn.SetActive(true);
		if (!ManualLogic.Instance.m_ActivityStatus)
		{
			m_BuyPieceBtn.SetActive(false);
			m_ActiveBtn.SetActive(false);
		}
		base.gameObject.SetActive(true);
		StartCoroutine(LocatedView());
	}

	/// <summary>
	/// The activated layout is rebuilt through InitUI. The inactive layout only refreshes the
	/// slider, the text, the chests (with claimed ids from ManualLogic.Instance.m_PointsReward) and
	/// the quest view, and does not re-target the scroll.
	/// </summary>
	public void RefreshUI(int curPoints, ExchangeQuestTemplate template, EExchangeQuestState state)
	{
		m_CurPoint = curPoints;
		m_CurStatus = state;
		if (ManualLogic.Instance.m_ManualLevel > 0)
		{
			InitUI(curPoints, m_CurStatus, template);
		}
		else
		{
			m_PointsSlider.value = m_CurPoint / (float)ManualLogic.Instance.m_DicPointsRewardConf[12].NeedPoints;
			m_CurPointDesc.text = SystemTips.GetTipsContent("Manual_PiecesTxt");
			m_CurPoints.text = "<color=#3AFF00>" + m_CurPoint + "</color>/" + ManualLogic.Instance.m_DicPointsRewardConf[12].NeedPoints;
			CheckAndReusePointRewardItem(ManualLogic.Instance.m_PointsReward);
			m_InactivedQuestView.ShowView(template, state);
		}
	}

	public void OnClickAddPoints()
	{
		ManualBuyPointBox.RefreshTimes();
	}

	public void RefreshRewardStatus(List<int> rewarHashSet)
	{
		rewardSet = rewarHashSet;
		if (ManualLogic.Instance.m_ManualLevel > 0)
		{
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Manual_ExchangeManualSuccess"), false);
			RefreshUI(m_CurPoint, ManualLogic.Instance.m_ExchangeTemplate, m_CurStatus);
		}
		// Chest i is marked claimed when id i + 1 is in the list.
		for (int i = 0; i < m_InactivedElems.Count; i++)
		{
			if (rewarHashSet.Contains(i + 1))
			{
				m_InactivedElems[i].RefreshStatus(true);
			}
			else
			{
				m_InactivedElems[i].RefreshStatus(false);
			}
		}
	}

	public void HideUI()
	{
		SetViewVisible(false);
	}

	private void SetViewVisible(bool visible)
	{
		base.gameObject.SetActive(visible);
		if (!visible)
		{
			TweenPosition.Deactive(m_Content.gameObject);
			StopCoroutine(LocatedView());
			for (int i = 0; i < m_InactivedElems.Count; i++)
			{
				m_InactivedElems[i].ReleaseAtlas();
			}
		}
	}

	/// <summary>
	/// Clicking an unselected entry selects only that entry, while clicking the already selected
	/// entry changes nothing.
	/// </summary>
	public void OnItemClick(ManualExchangeItem item)
	{
		if (!item.IsSelected)
		{
			for (int i = 0; i < m_RewardList.Count; i++)
			{
				m_RewardList[i].IsSelected = (m_RewardList[i] == item);
			}
		}
	}

	/// <summary>
	/// The cost check uses the points stored by the last InitUI, InitInactivedUI or RefreshUI call.
	/// The request with this id is sent only after the yes/no box is confirmed.
	/// </summary>
	public void OnExgBtnClick(int index, int points, string name)
	{
		if (points > m_CurPoint)
		{
			CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ETipsCode.Manual_ExchangeIsNotEnough), string.Empty, null, false), null, false);
			return;
		}
		CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ETipsCode.Manual_ReadyToExchange, name), string.Empty, null, false), delegate
		{
			ManualExchangeReq manualExchangeReq = new ManualExchangeReq();
			manualExchangeReq.id = index;
			ClientNet.SendMessage(manualExchangeReq);
		}, null, false);
	}

	/// <summary>
	/// Hides every chest and creates more until there is one per points-reward entry. It then
	/// places and initialises each entry's chest at index Key - 1, so keys must run from 1 to
	/// Count. A null hashSet marks all chests unclaimed and keeps the previous rewardSet.
	/// </summary>
	private void CheckAndReusePointRewardItem(List<int> hashSet)
	{
		for (int i = 0; i < m_InactivedElems.Count; i++)
		{
			m_InactivedElems[i].gameObject.SetActive(false);
		}
		for (int j = m_InactivedElems.Count; j < ManualLogic.Instance.m_DicPointsRewardConf.Count; j++)
		{
			GameObject elemObj = UnityEngine.Object.Instantiate(m_RewardPreb);
			ChestItemElement elem = elemObj.GetComponent<ChestItemElement>();
			m_InactivedElems.Add(elem);
			Transform elemTran = elem.transform;
			elemTran.SetParent(m_Line1);
			elemTran.localScale = Vector3.one;
		}
		int needPoints = ManualLogic.Instance.m_DicPointsRewardConf.Last().Value.NeedPoints;
		using (Dictionary<int, StaticData.ManulPointsRewardConf>.Enumerator enumerator = ManualLogic.Instance.m_DicPointsRewardConf.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, StaticData.ManulPointsRewardConf> current = enumerator.Current;
				bool hadReward = false;
				if (hashSet != null)
				{
					rewardSet = hashSet;
					hadReward = hashSet.Contains(current.Key);
				}
				Transform elemTran = m_InactivedElems[current.Key - 1].transform;
				// Chests sit along a 1546-unit line according to their cost relative to the last
				// entry. With a last cost of 1200, a cost of 300 lands at x = 386.5.
				float posX = 1546f * (current.Value.NeedPoints / (float)needPoints);
				elemTran.localPosition = new Vector3(posX, 37f, 0f);
				m_InactivedElems[current.Key - 1].IntiItemElem(current.Value, hadReward, m_CurPoint);
				m_InactivedElems[current.Key - 1].gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// m_Infos only grows, adding configs that are not already present, so earlier configs keep
	/// their order across calls. Items are pooled the same way as the chests, and each is
	/// initialised with its config and its current exchange count.
	/// </summary>
	private void CheckAndReuseItem()
	{
		using (Dictionary<int, StaticData.ManulExchangeConf>.Enumerator enumerator = ManualLogic.Instance.m_DicManualExchangeConf.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<int, StaticData.ManulExchangeConf> current = enumerator.Current;
				if (!m_Infos.Contains(current.Value))
				{
					m_Infos.Add(current.Value);
				}
			}
		}
		for (int i = 0; i < m_RewardList.Count; i++)
		{
			m_RewardList[i].gameObject.SetActive(false);
		}
		for (int j = m_RewardList.Count; j < m_Infos.Count; j++)
		{
			GameObject itemObj = UnityEngine.Object.Instantiate(m_ExchangePreb);
			ManualExchangeItem item = itemObj.GetComponent<ManualExchangeItem>();
			m_RewardList.Add(item);
			Transform itemTran = item.transform;
			itemTran.SetParent(m_ItemContainer);
			itemTran.localPosition = Vector3.zero;
			itemTran.localScale = Vector3.one;
		}
		for (int k = 0; k < m_Infos.Count; k++)
		{
			m_RewardList[k].InitItem(m_Infos[k], this, ManualLogic.Instance.GetExchangeCountById(m_Infos[k].Id));
		}
	}

	public void OnClickDescBtn()
	{
		SystemIntro.ShowView(SystemTips.GetIntroContent("Manual_ExchangeInfo"));
	}

	public void OnBuyManual()
	{
		m_BuyManualBox.ShowView();
	}

	public void OnClickScroll(BaseEventData data)
	{
		StopCoroutine(LocatedView());
	}

	/// <summary>
	/// The duration is the distance from x = -405 at m_Speed units per second. A target of 222.5
	/// takes (222.5 + 405) / 200 = 3.1375 seconds, after the one-second pause.
	/// </summary>
	private IEnumerator LocatedView()
	{
		yield return new WaitForSeconds(1f);
		float time = (m_TargetPosition.x + 405f) / m_Speed;
		TweenPosition.Tween(m_Content.gameObject, m_TargetPosition, true, EaseType.Linear, LoopType.None, time, null);
	}

	/// <summary>
	/// targetIndex ends on the first chest whose id is not in rewardSet. It ends on index 0 when
	/// rewardSet is null and on the last chest when all are claimed. It stays -1 only when there
	/// are no chests, which keeps the old target.
	/// </summary>
	private void SetContentPosition()
	{
		RectTransform content = m_Content;
		Vector3 a = content.anchoredPosition3D;
		a.x = -404f;
		content.anchoredPosition3D = a;
		int targetIndex = -1;
		for (int i = 0; i < m_InactivedElems.Count; i++)
		{
			if (rewardSet != null)
			{
				if (!rewardSet.Contains(i + 1))
				{
					targetIndex++;
					break;
				}
				targetIndex++;
			}
			else
			{
				targetIndex++;
				break;
			}
		}
		if (targetIndex != -1)
		{
			// A chest at 0 gives 445, one at 773 gives 222.5, and one at the line end (1546) gives
			// 0.
			float x = 445f * (1f - m_InactivedElems[targetIndex].transform.localPosition.x / 1546f);
			m_TargetPosition = new Vector3(x, 0f, 0f);
		}
	}
}
