/*
 * Shows one candidate player in the invitation list: name, level, face, sex, VIP badge and an
 * optional in-scene status icon. It sends an invite request when the invite control is used. The
 * owning InvitationView is passed in on each InitItem, and it gates invites through its per-player
 * cooldown.
 */
using System;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class InvitationItem : MonoBehaviour
{
	[SerializeField]
	private FaceItem m_FaceItem;
	[SerializeField]
	private Text m_NameText;
	[SerializeField]
	private Text m_LevelText;
	[SerializeField]
	private Image m_VipLevelImg;
	[SerializeField]
	private Image m_SexImg;
	[SerializeField]
	private Image m_StatusImage;
	/// <summary>
	/// Index 0 is used for inSceneState 2 and index 1 for inSceneState 4.
	/// </summary>
	public Sprite[] m_StatusSprites = new Sprite[2];
	/// <summary>
	/// Set by every InitItem call. It supplies the cooldown check used by OnInviteBtnClick.
	/// </summary>
	private InvitationView m_InvitationView;
	private PlayerBaseInfo m_PlayerInfo;

	public void InitItem(int index, PlayerBaseInfo playerInfo, InvitationView invitationView)
	{
		this.m_PlayerInfo = playerInfo;
		this.m_InvitationView = invitationView;
		this.m_NameText.text = playerInfo.name;
		this.m_LevelText.text = SystemTips.GetTipsContent("All_Level") + playerInfo.level;
		this.m_FaceItem.InitImageItem(playerInfo.id, playerInfo.sex, playerInfo.headIcon, playerInfo.headFrameID);
		this.m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(playerInfo.sex);
		this.m_SexImg.SetNativeSize();
		if (playerInfo.isVIP)
		{
			this.m_VipLevelImg.gameObject.SetActive(true);
			this.m_VipLevelImg.sprite = CommonUI.Instance.GetVipBigSprite(playerInfo.isVIP, playerInfo.vipLevel);
		}
		else
		{
			// Hidden for non-VIP players; the VIP branch shows it again when the row is reused.
			this.m_VipLevelImg.gameObject.SetActive(false);
		}
		// The status icon is only considered when sceneIndex is nonzero and sceneType is 2. Other
		// inSceneState values hide the icon, so a reused row never keeps an old sprite.
		if (playerInfo.position.sceneIndex != 0 && playerInfo.position.sceneType == 2)
		{
			this.m_StatusImage.gameObject.SetActive(true);
			if (playerInfo.position.inSceneState == 2)
			{
				this.m_StatusImage.sprite = this.m_StatusSprites[0];
			}
			else if (playerInfo.position.inSceneState == 4)
			{
				this.m_StatusImage.sprite = this.m_StatusSprites[1];
			}
			else
			{
				this.m_StatusImage.gameObject.SetActive(false);
			}
		}
		else
		{
			this.m_StatusImage.gameObject.SetActive(false);
		}
	}

	public void OnExpandBtnClick()
	{
		FriendInfo operateTargetInfo = new FriendInfo
		{
			id = this.m_PlayerInfo.id,
			name = this.m_PlayerInfo.name,
			headIcon = this.m_PlayerInfo.headIcon,
			sex = this.m_PlayerInfo.sex,
			isVIP = this.m_PlayerInfo.isVIP,
			vipLevel = this.m_PlayerInfo.vipLevel,
			level = this.m_PlayerInfo.level,
			headFrameID = this.m_PlayerInfo.headFrameID
		};
		// Opens the shared operate panel for this player and routes its invite action back into
		// OnInviteBtnClick on this row.
		CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Invitation, null, operateTargetInfo.id);
		CommonUI.Instance.OperatePanel.OnInviteJoinSceneAction = new Action(this.OnInviteBtnClick);
	}

	public void OnInviteBtnClick()
	{
		// Within the view's cooldown for this player id, the invite is refused and a time-limit
		// bubble is shown instead.
		if (this.m_InvitationView.CanInvite(this.m_PlayerInfo.id))
		{
			// Records the time before sending, so repeated clicks within the interval hit the
			// cooldown.
			this.m_InvitationView.MarkPlayerInvited(this.m_PlayerInfo.id);
			PlayerInvitePlayerJoinSceneReq message = new PlayerInvitePlayerJoinSceneReq
			{
				inviteePlayerId = this.m_PlayerInfo.id
			};
			ClientNet.SendMessage(message);
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("InviteSceneSendSuccess"), false);
			return;
		}
		CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("InviteSceneTimeLimit"), false);
	}

	public void SetViewVisible(bool visible)
	{
		base.gameObject.SetActive(visible);
		if (!visible)
		{
			// Releases the face image whenever the row is hidden. InitItem loads it again when the
			// row is reused.
			this.m_FaceItem.RelaseImage();
		}
	}
}
