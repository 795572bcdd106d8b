/*
 * Uses the same pooling scheme as the guest list, but driven by WeddingRoomLogic's players.
 * ShowGuests hides every listed item and returns it to the pool. It then pulls a pooled or new
 * UIPartyPlayerItem for each player and opens the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPartyPlayerManager : MonoBehaviour
{
	[SerializeField]
	private Transform m_ParentTrans;
	[SerializeField]
	private GameObject m_WeddingGustPre;

	private bool m_IsShow;
	/// <summary>
	/// The pool is serialized, so items assigned in the Inspector are reused before any new
	/// instance is made.
	/// </summary>
	[SerializeField]
	private List<UIPartyPlayerItem> m_PartyPlayerItemPool = new List<UIPartyPlayerItem>();
	private List<UIPartyPlayerItem> m_PartyPlayerItemList = new List<UIPartyPlayerItem>();

	public bool IsShow
	{
		get { return m_IsShow; }
		set { m_IsShow = value; }
	}

	public void ShowGuests()
	{

		List<WeddingRoomPlayer> infos = WeddingRoomLogic.Instance.GetAllPlayer();
		while(m_PartyPlayerItemList.Count > 0)
		{
			UIPartyPlayerItem item = m_PartyPlayerItemList[0];
			m_PartyPlayerItemList.RemoveAt(0);

			item.HideSelf();
			item.transform.SetAsLastSibling();
			m_PartyPlayerItemPool.Add(item);
		}

		for (int i = 0; i < infos.Count; ++i)
		{
			UIPartyPlayerItem item = null;
			if(m_PartyPlayerItemPool.Count > 0)
			{
				item = m_PartyPlayerItemPool[0];
				m_PartyPlayerItemPool.RemoveAt(0);
			}
			else
			{
				GameObject go = Instantiate(m_WeddingGustPre);
				item= go.GetComponent<UIPartyPlayerItem>();
			}

			m_PartyPlayerItemList.Add(item);
		}

		gameObject.SetActive(true);
	}

	public void OnCloseGusetList()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// IsShow follows the object's enabled state through OnEnable and OnDisable.
	/// </summary>
	private void OnEnable()
	{
		m_IsShow = true;
	}

	private void OnDisable()
	{
		m_IsShow = false;
	}
}
