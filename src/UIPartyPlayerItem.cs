/*
 * One player entry in the party list, with its own business card child. InitTemplate hides the
 * entry, parents it under the given transform with identity local position, rotation and scale,
 * and stores the status control.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class UIPartyPlayerItem : MonoBehaviour
{
	[SerializeField]
	private Text m_TxtGuestStatus;
	[SerializeField]
	private BusinessCardItem m_PreBusinessCardItem;
	[SerializeField]
	private RectTransform m_CardParentRTrans;
	[SerializeField]
	private Transform m_DockTransform;

	private GuestStatusControl m_GuestStatusControl;
	private PartyPlayerInfor m_PlayerInfo;
	private BusinessCardItem m_BusinessCardItem;

	public PartyPlayerInfor PlayerInfo
	{
		get { return m_PlayerInfo; }
		set { m_PlayerInfo = value; }
	}

	public void InitTemplate(Transform pTrans, GuestStatusControl guestStatusControl, UIPartyPlayerManager guestControl)
	{
		gameObject.SetActive(false);
		RectTransform rtrans = GetComponent<RectTransform>();
		rtrans.SetParent(pTrans);
		rtrans.localPosition = Vector3.zero;
		rtrans.localRotation = Quaternion.identity;
		rtrans.localScale = Vector3.one;

		m_GuestStatusControl = guestStatusControl;

		// Because of the null check, calling InitTemplate again does not clone a second business
		// card.
		if(m_BusinessCardItem == null)
		{
			GameObject go = Instantiate(m_PreBusinessCardItem.gameObject);
			m_BusinessCardItem = go.GetComponent<BusinessCardItem>();
			m_BusinessCardItem.InitTemplate(m_CardParentRTrans);
		}
	}

	public void RefreshData(PartyPlayerInfor info)
	{
	}

	public void HideSelf()
	{
		gameObject.SetActive(false);
	}


	public void OnShowStustsList()
	{
	}

	public void OnShowFriendItems()
	{
	}

	public void KickWaitRoom()
	{

	}
}
