/*
 * Shows the party guest list using a pool of PartyGuestItem objects. ShowGuests first returns
 * every shown item to the pool. It then takes one pooled or newly instantiated item for each
 * player from PartyLogic, refreshes it with that player's info and opens the panel. IsShow mirrors
 * whether the panel object is enabled.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;

public class UIPartyGuestManager : MonoBehaviour
{
	[SerializeField]
	private Transform m_ParentTrans;
	[SerializeField]
	private GameObject m_PartyGustPre;
	[SerializeField]
	private PartyGuestStatusControl m_GuestStatusControl;

	private bool m_IsShow;

	private List<PartyGuestItem> m_PartyGuestPool = new List<PartyGuestItem>();
	private List<PartyGuestItem> m_PartyGuestList = new List<PartyGuestItem>();

	public bool IsShow
	{
		get { return m_IsShow; }
		set { m_IsShow = value; }
	}

	public void ShowGuests()
	{
		m_GuestStatusControl.gameObject.SetActive(false);

		List<PartyPlayerInfor> infos = PartyLogic.partyLogic.GetAllPlayer();
		// Each recycled item is hidden and moved to the last sibling, so the active entries stay
		// ahead of the hidden ones under the parent.
		while(m_PartyGuestList.Count > 0)
		{
			PartyGuestItem item = m_PartyGuestList[0];
			m_PartyGuestList.RemoveAt(0);

			item.HideSelf();
			item.transform.SetAsLastSibling();
			m_PartyGuestPool.Add(item);
		}

		for (int i = 0; i < infos.Count; ++i)
		{
			PartyGuestItem item = null;
			if(m_PartyGuestPool.Count > 0)
			{
				item = m_PartyGuestPool[0];
				m_PartyGuestPool.RemoveAt(0);
			}
			else
			{
				// Only newly instantiated items go through InitTemplate; pooled items are reused
				// as they are.
				GameObject go = Instantiate(m_PartyGustPre);
				item= go.GetComponent<PartyGuestItem>();
				item.InitTemplate(m_ParentTrans, m_GuestStatusControl, this);
			}

			item.RefreshData(infos[i]);
			m_PartyGuestList.Add(item);
		}

		gameObject.SetActive(true);
	}

	public void OnCloseGusetList()
	{
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		m_IsShow = true;
	}

	private void OnDisable()
	{
		m_IsShow = false;
	}
}
