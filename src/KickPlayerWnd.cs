/*
 * Confirms closing a dancer position in the waiting room by showing the card of the player at that
 * position. On OK it sends a close request for that position. The business card is created once
 * from the template and reused for later calls.
 */
using System;
using Protocols;
using UnityEngine;

public class KickPlayerWnd : MonoBehaviour
{
	[SerializeField]
	private BusinessCardItem m_PreCardItem;
	[SerializeField]
	private RectTransform m_CardParent;
	private BusinessCardItem m_CardItem;
	private int m_PositionId;

	public void Show(int positionId)
	{
		this.m_PositionId = positionId;
		// Only dancer slots are looked up. An empty position logs an error and keeps the window
		// hidden.
		WaitRoomPlayerInfo playerByPosition = WaitRoomLogic.waitRoomlogic.GetPlayerByPosition(EDanceScenePlayerStatus.Dancer, positionId);
		if (playerByPosition != null)
		{
			// The card is instantiated from the template on first use and then reused.
			if (this.m_CardItem == null)
			{
				this.m_CardItem = UnityEngine.Object.Instantiate(this.m_PreCardItem.gameObject).GetComponent<BusinessCardItem>();
				this.m_CardItem.InitTemplate(this.m_CardParent);
			}
			this.m_CardItem.RefreshUI(playerByPosition.ConverToBusinessCardInfo());
			base.gameObject.SetActive(true);
		}
		else
		{
			GlobalFunc.LogError("the position:" + positionId + "  do not have player");
			base.gameObject.SetActive(false);
		}
	}

	public void OnClickOk()
	{
		CloseDancePositionReq message = new CloseDancePositionReq
		{
			pos = this.m_PositionId
		};
		ClientNet.SendMessage(message);
		base.gameObject.SetActive(false);
	}

	public void OnClickCancel()
	{
		base.gameObject.SetActive(false);
	}
}
