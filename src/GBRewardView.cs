/*
 * Opens the reward window from a DanceGroupWarOpenRewardUIRsp and pairs guild and personal reward
 * lists with their tier elements by index. Lists beyond the element count are skipped. Elements
 * beyond the list count keep their previous contents. Closing clears every element before
 * deactivating. The help panel is built from its prefab on first use.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;

public class GBRewardView : MonoBehaviour
{
	[SerializeField]
	private GBRewardLevelElem[] m_GuildRewardElmes;

	[SerializeField]
	private GBPersonRewardLevelElem[] m_PersonRewardElems;

	[SerializeField]
	private GameObject m_SystemIntroPreb;

	private SystemIntro SystemIntro
	{
		get
		{
			if (m_SystemIntro == null)
			{
				var go = GameObject.Instantiate(m_SystemIntroPreb);
				go.transform.SetParent(transform);
				var rect = go.GetComponent<RectTransform>();
				GlobalFunc.InitialRectTransform(rect);
				// These offsets are set after InitialRectTransform, so they replace whatever that
				// call assigned.
				rect.offsetMin = new Vector2(0.0f, 0.0f);
				rect.offsetMax = new Vector2(1.0f, 1.0f);
				m_SystemIntro = go.GetComponent<SystemIntro>();
			}

			return m_SystemIntro;

		}
	}



	private SystemIntro m_SystemIntro;

	public void ShowView(DanceGroupWarOpenRewardUIRsp rsp)
	{

		// A null list is treated as empty, so no element is touched.
		var personList = (rsp.items == null) ? new List<ItemAddInfoList>() : rsp.items;
		var guildList = (rsp.dancegGroupReward == null) ? new List<ItemAddInfoList>() : rsp.dancegGroupReward;
		for (int i = 0; i < guildList.Count; i++)
		{
			if (i < m_GuildRewardElmes.Length)
			{
				m_GuildRewardElmes[i].Init(guildList[i], rsp.resourceLevel);
			}
		}

		for (int i = 0; i < personList.Count; i++)
		{
			if (i < m_PersonRewardElems.Length)
			{
				m_PersonRewardElems[i].Init(personList[i], rsp.contributeLevel);
			}
		}

		this.gameObject.SetActive(true);
		// Last sibling renders above the parent's other children.
		this.gameObject.transform.SetAsLastSibling();
	}

	public void OnClickTipBtn()
	{
		SystemIntro.ShowView(SystemTips.GetIntroContent("GuildBattle_RewardView"));
	}

	public void OnClickCloseBtn()
	{
		HideView();
	}

	private void HideView()
	{
		for (int i = 0; i < m_PersonRewardElems.Length; i++)
		{
			m_PersonRewardElems[i].Clear();
		}

		for (int i = 0; i < m_GuildRewardElmes.Length; i++)
		{
			m_GuildRewardElmes[i].Clear();
		}

		this.gameObject.SetActive(false);
	}
}
