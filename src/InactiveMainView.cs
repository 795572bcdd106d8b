/*
 * Shows the panel for a manual that is not yet active. It lists level-1 rewards and special
 * rewards in two containers and counts down to the reward end time. InitInactiveUI collects reward
 * data for the main player's sex. The two CheckAndReuse methods then fill pooled item views,
 * instantiating only the missing ones. Update rewrites the countdown text every frame from server
 * time, and the intro and confirm boxes are created from prefabs on first use.
 */
using System;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class InactiveMainView : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_RewardContainer;

	[SerializeField]
	private RectTransform m_SpecialRewardContainer;

	[SerializeField]
	private GameObject m_ItemPreb;

	[SerializeField]
	private GameObject m_BuyTipsPreb;

	[SerializeField]
	private GameObject m_SystemInfoPreb;

	[SerializeField]
	private BuyManualBox m_BuyManualBox;

	[SerializeField]
	private GameObject m_Effect;

	[SerializeField]
	private Text m_TimeTxt;

	[SerializeField]
	private GameObject m_ActiveBtn;

	private ManualControl m_Ctrl;

	private List<GameItemBase> m_Infos = new List<GameItemBase>();

	private List<string> m_SpecialInfos = new List<string>();

	/// <summary>
	/// Always the level-1 config, read once when the component is constructed; if it is null,
	/// InitInactiveUI skips all reward setup and the view stays hidden.
	/// </summary>
	private StaticData.ManulLevelConf m_LevelConf = ManualLogic.Instance.GetManualLevelConfByLevel(1);

	private ManualBuyConfirmBox m_ManualBuyConfirmBox;

	private SystemIntro m_SystemIntro;

	private List<InactiveRewardItem> m_RewardItems = new List<InactiveRewardItem>();

	private List<InactiveRewardItem> m_SpecialItems = new List<InactiveRewardItem>();

	private SystemIntro SystemIntro
	{
		get
		{
			// Created once on first access and parented to this view's parent, so it sits beside
			// the panel rather than inside it.
			if (m_SystemIntro == null)
			{
				GameObject obj = UnityEngine.Object.Instantiate(m_SystemInfoPreb);
				obj.transform.SetParent(base.transform.parent);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				RectTransform rectTransform = obj.GetComponent<RectTransform>();
				rectTransform.anchoredPosition3D = Vector3.zero;
				rectTransform.sizeDelta = Vector2.zero;
				m_SystemIntro = obj.GetComponent<SystemIntro>();
			}
			return m_SystemIntro;
		}
	}

	public ManualBuyConfirmBox ManualBuyConfirmBox
	{
		get
		{
			// Unlike SystemIntro, the confirm box is parented under this view itself and keeps the
			// prefab's sizeDelta.
			if (m_ManualBuyConfirmBox == null)
			{
				GameObject boxObj = UnityEngine.Object.Instantiate(m_BuyTipsPreb.gameObject);
				boxObj.transform.SetParent(base.transform);
				boxObj.transform.localPosition = Vector3.zero;
				boxObj.transform.localScale = Vector3.one;
				RectTransform rectTransform = boxObj.GetComponent<RectTransform>();
				rectTransform.anchoredPosition3D = Vector3.zero;
				m_ManualBuyConfirmBox = boxObj.GetComponent<ManualBuyConfirmBox>();
			}
			return m_ManualBuyConfirmBox;
		}
	}

	public void InitInactiveUI(ManualControl ctrl)
	{
		m_Ctrl = ctrl;
		StaticData.ManulConf manulConf = ManualLogic.Instance.m_DicManulConf[1];
		if (manulConf != null && m_LevelConf != null)
		{
			// m_Infos is replaced on every call, so repeated initialisation does not duplicate the
			// regular rewards.
			m_Infos = RewardItem.CreateAndFill(m_LevelConf.MaleReward, m_LevelConf.FemaleReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
			if (m_LevelConf.ResourceReward != null)
			{
				// The same resource list is passed for both sexes, so these items are identical
				// for every player.
				m_Infos.AddRange(RewardItem.CreateAndFill(m_LevelConf.ResourceReward, m_LevelConf.ResourceReward).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex));
			}
			// m_SpecialInfos persists across calls and is filled only while empty, which keeps
			// repeated calls from appending the same entries again.
			if (m_SpecialInfos == null || m_SpecialInfos.Count == 0)
			{
				string text = ((GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex != ESex.Male) ? manulConf.UnactivateManulFemaleReward : manulConf.UnactivateManulMaleReward);
				// The reward string is a '|'-separated list, so "a|b" yields two entries; an empty
				// string still yields one empty entry.
				string[] rewards = text.Split('|');
				for (int i = 0; i < rewards.Length; i++)
				{
					m_SpecialInfos.Add(rewards[i]);
				}
			}
			CheckAndReuseRewardItem();
			CheckAndReuseSpecialItem();
			base.gameObject.SetActive(true);
		}
		// Runs even when the configs are missing, so the button always reflects the current
		// activity status.
		m_ActiveBtn.SetActive(ManualLogic.Instance.m_ActivityStatus);
	}

	private void CheckAndReuseRewardItem()
	{
		for (int i = 0; i < m_RewardItems.Count; i++)
		{
			m_RewardItems[i].gameObject.SetActive(false);
		}
		// A nonzero UnlockTaskType reserves an extra leading slot. With 3 infos that gives 4
		// items: slot 0 shows the unlock task and the infos fill slots 1 to 3.
		int neededCount = ((m_LevelConf.UnlockTaskType != 0) ? (m_Infos.Count + 1) : m_Infos.Count);
		// The pool only grows; every item is hidden first, and items beyond neededCount stay
		// hidden for later reuse.
		for (int j = m_RewardItems.Count; j < neededCount; j++)
		{
			GameObject item = UnityEngine.Object.Instantiate(m_ItemPreb);
			m_RewardItems.Add(item.GetComponent<InactiveRewardItem>());
			Transform itemTrans = item.gameObject.transform;
			itemTrans.SetParent(m_RewardContainer);
			itemTrans.localPosition = Vector3.zero;
			itemTrans.localScale = Vector3.one;
		}
		if (m_LevelConf.UnlockTaskType != 0)
		{
			m_RewardItems[0].InitUI(null, m_LevelConf.UnlockTaskType, m_LevelConf.Id, null);
			m_RewardItems[0].gameObject.SetActive(true);
			for (int k = 0; k < m_Infos.Count; k++)
			{
				m_RewardItems[k + 1].InitUI(m_Infos[k], 0, 1, null);
				m_RewardItems[k + 1].gameObject.SetActive(true);
			}
		}
		else
		{
			for (int l = 0; l < m_Infos.Count; l++)
			{
				m_RewardItems[l].InitUI(m_Infos[l], 0, 1, null);
				m_RewardItems[l].gameObject.SetActive(true);
			}
		}
	}

	private void CheckAndReuseSpecialItem()
	{
		for (int i = 0; i < m_SpecialItems.Count; i++)
		{
			m_SpecialItems[i].gameObject.SetActive(false);
		}
		for (int j = m_SpecialItems.Count; j < m_SpecialInfos.Count; j++)
		{
			GameObject item = UnityEngine.Object.Instantiate(m_ItemPreb);
			m_SpecialItems.Add(item.GetComponent<InactiveRewardItem>());
			Transform itemTrans = item.gameObject.transform;
			itemTrans.SetParent(m_SpecialRewardContainer);
			itemTrans.localPosition = Vector3.zero;
			itemTrans.localScale = Vector3.one;
		}
		for (int k = 0; k < m_SpecialInfos.Count; k++)
		{
			// Special entries carry only their string; no item data or task type is passed.
			m_SpecialItems[k].InitUI(null, 0, 0, m_SpecialInfos[k]);
			m_SpecialItems[k].gameObject.SetActive(true);
		}
	}

	public void HideUI()
	{
		base.gameObject.SetActive(false);
	}

	public void OnClickToQuest()
	{
		m_Ctrl.OnClickExchangeQuest();
	}

	public void OnClickManualImg()
	{
		SystemIntro.ShowView(SystemTips.GetIntroContent("Manual_InactivedManualTips"));
	}

	public void OnClickBuyManual()
	{
		m_BuyManualBox.ShowView();
	}

	private void Update()
	{
		if (ManualLogic.Instance.m_RewardInfo != null)
		{
			// A past EndTime gives a negative span, which SetTimeToShow shows as ended. An EndTime
			// that DateTime.Parse cannot read throws here on every frame.
			TimeSpan timeSpan = DateTime.Parse(ManualLogic.Instance.m_RewardInfo.EndTime) - ServerTime.Instance.CurServerTime;
			float dueTime = (float)timeSpan.TotalSeconds;
			SetTimeToShow(dueTime, m_TimeTxt);
		}
		else if (!ManualLogic.Instance.m_ActivityStatus)
		{
			m_TimeTxt.text = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + SystemTips.GetTipsContent("All_Over");
		}
		else
		{
			m_TimeTxt.text = string.Empty;
		}
	}

	private void SetTimeToShow(float dueTime, Text UIText)
	{
		string text = string.Empty;
		// Each range shows only its two largest units. For 125 s the output is 2 minutes 5
		// seconds. For 3725 s it is 1 hour 2 minutes, and the seconds are dropped.
		if (dueTime <= 0f)
		{
			text = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + SystemTips.GetTipsContent("All_Over");
		}
		else if (dueTime <= 60f)
		{
			text = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + Math.Ceiling(dueTime) + SystemTips.GetTipsContent("All_Second");
		}
		else if (dueTime <= 3600f && dueTime > 60f)
		{
			float minute = GetMinute(dueTime);
			// Seconds round up, so 60.5 s shows as 1 minute 1 second.
			double seconds = Math.Ceiling(dueTime % 60f);
			text = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + minute + SystemTips.GetTipsContent("All_Minute") + seconds + SystemTips.GetTipsContent("All_Second");
		}
		else if (dueTime <= 86400f && dueTime > 3600f)
		{
			float hour = GetHour(dueTime);
			float minute = GetMinute(dueTime % 3600f);
			text = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + hour + SystemTips.GetTipsContent("All_Hour") + minute + SystemTips.GetTipsContent("All_Minute");
		}
		else if (dueTime > 86400f)
		{
			float day = GetDay(dueTime);
			float hour = GetHour(dueTime % 86400f);
			text = SystemTips.GetTipsContent("Activity7DayTarget_EndTime") + day + SystemTips.GetTipsContent("All_Day") + hour + SystemTips.GetTipsContent("All_Hour");
		}
		UIText.text = text;
	}

	private float GetMinute(float time)
	{
		// Subtracting the remainder before dividing gives whole units as a float, e.g. (125 - 5) /
		// 60 = 2; GetHour and GetDay do the same with 3600 and 86400.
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
}
