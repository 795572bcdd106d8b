/*
 * Holds incoming scene invitations in a queue and shows them one at a time in a popup with a
 * countdown, answering each with an accept or reject message to the server. Push filters each
 * invitation and may answer it at once; otherwise it appends the invitation and calls ShowView,
 * which moves the head of the queue into m_CurrentModel. Update counts down both the queued and
 * the displayed invitations and rejects any that run out. The button handlers and the timeout
 * answer the current invitation and clear m_Showing, and a failed-accept event can put it back on
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BeInvitedSceneControl : MonoBehaviour
{
	[SerializeField]
	private BusinessCardItem m_CardItem;
	[SerializeField]
	private Text m_TimeText;
	[SerializeField]
	private Text m_TipText;
	[SerializeField]
	private GameObject m_ViewObj;
	[SerializeField]
	private GameObject m_PartyGroup;
	[SerializeField]
	private CommonItemBase m_PartyCostIcon;
	[SerializeField]
	private Text m_PartyCostQuantity;
	[SerializeField]
	private GameObject m_NormalBtnGroup;
	/// <summary>
	/// The invitation on screen. It stays set after the popup hides, so the failed-accept handler
	/// can still compare its inviter id and queue it again.
	/// </summary>
	private BeInvitedViewModel m_CurrentModel;
	/// <summary>
	/// True while m_CurrentModel is on screen and still waiting for an answer. ShowView only pulls
	/// the next invitation when this is false.
	/// </summary>
	private bool m_Showing;
	/// <summary>
	/// Waiting invitations in arrival order. The current invitation is removed from this list, so
	/// HideAll and Update handle it separately.
	/// </summary>
	private readonly List<BeInvitedViewModel> m_ModelList = new List<BeInvitedViewModel>();

	public void Push(BeInvitedViewModel model)
	{
		// Invitations from blacklisted players fall through to the reject at the end without being
		// shown.
		Protocols.ERelationType relationById = FriendLogic.Instance.GetRelationById(model.InvitorInfo.id);
		if (relationById != Protocols.ERelationType.Black)
		{
			// This is true when the StrangerInvite setting is on, or when the setting is off and
			// the inviter is a friend. Any other case is rejected.
			if (PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(Protocols.EPlayerSettingType.StrangerInvite) || (!PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(Protocols.EPlayerSettingType.StrangerInvite) && relationById == Protocols.ERelationType.Friend))
			{
				// If the player is not in one of the allowed locations, or another tips box is
				// open, the invitation is rejected at once rather than queued for later.
				if (this.CanShowView())
				{
					if (model.SceneType == Protocols.ESceneTypeDef.WeddingScene)
					{
						CoupleData coupleData = CoupleLogic.Instance.MyCoupleData.GetCoupleData();
						// A wedding invitation from the player's own partner is accepted
						// automatically and never reaches the queue or the popup.
						if (coupleData != null && model.InvitorInfo.id == coupleData.GetLoverId(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
						{
							this.SendPlayerIsInvitedJoinSceneReqNtfRsp(true, model.InvitorInfo.id, model.SceneId, 0);
							return;
						}
					}
					// Appends to the end, so invitations are shown first-in first-out. ShowView
					// does nothing more if one is already on screen.
					this.m_ModelList.Insert(this.m_ModelList.Count, model);
					this.ShowView();
					return;
				}
			}
		}
		this.SendPlayerIsInvitedJoinSceneReqNtfRsp(false, model.InvitorInfo.id, model.SceneId, 0);
	}

	public void HideAll()
	{
		// Detaches the popup content from the operate panel before rejecting everything, mirroring
		// the RegisterAttach call in ShowView.
		CommonUI.Instance.OperatePanel.UnRegisterAttach(base.transform.FindChild("Content"));
		for (int i = 0; i < this.m_ModelList.Count; i++)
		{
			this.SendPlayerIsInvitedJoinSceneReqNtfRsp(false, this.m_ModelList[i].InvitorInfo.id, this.m_ModelList[i].SceneId, 0);
		}
		if (this.m_Showing)
		{
			// The displayed invitation is no longer in m_ModelList, so it needs its own reject.
			this.SendPlayerIsInvitedJoinSceneReqNtfRsp(false, this.m_CurrentModel.InvitorInfo.id, this.m_CurrentModel.SceneId, 0);
		}
		this.m_ModelList.Clear();
		this.m_Showing = false;
		this.SetViewVisible(false);
	}

	public bool IsShowing()
	{
		return this.m_Showing;
	}

	public void OnAcceptBtnClick()
	{
		// Unlike Ignore, accepting does not call ShowView, so queued invitations wait until the
		// next Push, Ignore or timeout.
		this.SendPlayerIsInvitedJoinSceneReqNtfRsp(true, this.m_CurrentModel.InvitorInfo.id, this.m_CurrentModel.SceneId, 0);
		this.SetViewVisible(false);
		this.m_Showing = false;
	}

	public void OnIgnoreBtnClick()
	{
		this.SendPlayerIsInvitedJoinSceneReqNtfRsp(false, this.m_CurrentModel.InvitorInfo.id, this.m_CurrentModel.SceneId, 0);
		this.SetViewVisible(false);
		this.m_Showing = false;
		// After rejecting, m_Showing is already false, so ShowView can bring up the next queued
		// invitation, if there is one.
		this.ShowView();
		CommonUI.Instance.OperatePanel.UnRegisterAttach(base.transform.FindChild("Content"));
	}

	public void OnAudienceEnter()
	{
		// Sends the accept message with status 3. Guest entry sends status 2 and a plain accept
		// sends 0.
		this.SendPlayerIsInvitedJoinSceneReqNtfRsp(true, this.m_CurrentModel.InvitorInfo.id, this.m_CurrentModel.SceneId, 3);
		this.SetViewVisible(false);
		this.m_Showing = false;
	}

	public void OnGuestEnter()
	{
		int createCostItemId = ServerSetting.PartySetting.sandData.CreateCostItemId;
		int createCostItemCount = ServerSetting.PartySetting.sandData.CreateCostItemCount;
		// Passes this method as the callback, so the shopping cart flow can retry guest entry once
		// the missing cost items have been bought.
		Action action = new Action(this.OnGuestEnter);
		// The cost check is skipped when the configured item id is 0 or less. For example, with a
		// cost of 2 and 1 item held, the shop is opened and nothing is sent.
		if (createCostItemId > 0 && ItemBagLogic.Instance.GetItemCount(createCostItemId) < createCostItemCount)
		{
			ShoppingCartLogic.Instance.HandleItemNotEnough(createCostItemId, action);
			return;
		}
		this.SendPlayerIsInvitedJoinSceneReqNtfRsp(true, this.m_CurrentModel.InvitorInfo.id, this.m_CurrentModel.SceneId, 2);
		this.SetViewVisible(false);
		this.m_Showing = false;
	}

	private void Awake()
	{
		// Keeps the controller alive across scene loads, so queued invitations and their timers
		// survive scene changes.
		UnityEngine.Object.DontDestroyOnLoad(this);
		this.m_Showing = false;
		this.SetViewVisible(false);
	}

	private void OnEnable()
	{
		// The matching RemoveL2UEventListener in OnDisable uses a new delegate for the same
		// method. It still matches because delegates to the same target and method compare equal.
		EventManager.AddL2UEventListener<ulong>("L2U_Scene_PlayerAgreeInvitedJoinSceneFailRsp", new Callback<ulong>(this.OnHandleAgreeInvitedJoinSceneFailRsp));
	}

	private void OnDisable()
	{
		EventManager.RemoveL2UEventListener<ulong>("L2U_Scene_PlayerAgreeInvitedJoinSceneFailRsp", new Callback<ulong>(this.OnHandleAgreeInvitedJoinSceneFailRsp));
	}

	private void Update()
	{
		if (this.m_ModelList.Count > 0)
		{
			// Iterates backwards so that RemoveAt(i) only shifts entries that have already been
			// visited.
			for (int i = this.m_ModelList.Count - 1; i >= 0; i--)
			{
				BeInvitedViewModel model = this.m_ModelList[i];
				model.SecondsLeft -= Time.deltaTime;
				// Stores the decremented model back into its slot in the list.
				this.m_ModelList[i] = model;
				// Queued invitations keep expiring while they wait. An expired one is rejected and
				// dropped without ever being displayed.
				if (model.SecondsLeft <= 0f)
				{
					this.SendPlayerIsInvitedJoinSceneReqNtfRsp(false, model.InvitorInfo.id, model.SceneId, 0);
					this.m_ModelList.RemoveAt(i);
				}
			}
		}
		if (this.m_Showing)
		{
			// The countdown text is refreshed every frame while time remains. Once the time
			// reaches zero, the invitation is rejected and the next one is shown.
			if (this.m_CurrentModel.SecondsLeft > 0f)
			{
				this.m_CurrentModel.SecondsLeft -= Time.deltaTime;
				this.ResetTimeText(this.m_CurrentModel.SecondsLeft);
				return;
			}
			this.SendPlayerIsInvitedJoinSceneReqNtfRsp(false, this.m_CurrentModel.InvitorInfo.id, this.m_CurrentModel.SceneId, 0);
			this.SetViewVisible(false);
			this.m_Showing = false;
			this.ShowView();
		}
	}

	private void ShowView()
	{
		// Registers the content transform on every call, even when nothing new gets shown.
		CommonUI.Instance.OperatePanel.RegisterAttach(base.transform.FindChild("Content"));
		if (!this.m_Showing && this.m_ModelList.Count > 0)
		{
			this.m_Showing = true;
			// Takes the oldest queued invitation. Its SecondsLeft already reflects the time it
			// spent waiting in the queue.
			this.m_CurrentModel = this.m_ModelList[0];
			this.m_ModelList.RemoveAt(0);
			BusinessCardItem cardItem = this.m_CardItem;
			BusinessCardInfo businessInfo = new BusinessCardInfo
			{
				IsVIP = this.m_CurrentModel.InvitorInfo.isVIP,
				Level = this.m_CurrentModel.InvitorInfo.level,
				RoleId = this.m_CurrentModel.InvitorInfo.id,
				RoleName = this.m_CurrentModel.InvitorInfo.name,
				Sex = this.m_CurrentModel.InvitorInfo.sex,
				VIPLevel = this.m_CurrentModel.InvitorInfo.vipLevel,
				HeadIcon = this.m_CurrentModel.InvitorInfo.headIcon,
				HeadFrameID = this.m_CurrentModel.InvitorInfo.headFrameID
			};

			cardItem.RefreshUI(businessInfo);
			string roomKind;
			string danceModeName = string.Empty;
			switch (this.m_CurrentModel.SceneType)
			{
			case Protocols.ESceneTypeDef.DanceScene:
				roomKind = SystemTips.GetTipsContent("Match_WaitRoom");
				// The mode tip key is built from the enum's name. danceModeName stays empty for
				// every other scene type.
				danceModeName = SystemTips.GetTipsContent("DanceMode_" + this.m_CurrentModel.DanceMode.ToString());
				break;
			case Protocols.ESceneTypeDef.WeddingScene:
				roomKind = SystemTips.GetTipsContent("Match_WeddingRoom");
				break;
			case Protocols.ESceneTypeDef.PartyScene:
				this.m_PartyCostIcon.InitItem(ServerSetting.PartySetting.sandData.CreateCostItemId, true, true);
				this.m_PartyCostIcon.SetViewVisible(true);
				// Party invitations show the party creation cost, for example "X5" when the
				// configured count is 5.
				this.m_PartyCostQuantity.text = "X" + ServerSetting.PartySetting.sandData.CreateCostItemCount;
				roomKind = SystemTips.GetTipsContent("Match_PartyRoom");
				break;
			default:
				roomKind = SystemTips.GetTipsContent("Match_Room");
				break;
			}
			// A party invitation shows the party group in place of the normal button group. The
			// two groups are always set to opposite states.
			this.m_PartyGroup.SetActive(this.m_CurrentModel.SceneType == Protocols.ESceneTypeDef.PartyScene);
			this.m_NormalBtnGroup.SetActive(this.m_CurrentModel.SceneType != Protocols.ESceneTypeDef.PartyScene);
			// The scene number is zero-padded to three digits, so 7 becomes "007".
			this.m_TipText.text = SystemTips.GetTipsContent("InvitationTip", new string[]
			{
				roomKind,
				this.m_CurrentModel.SceneNo.ToString("D3"),
				danceModeName
			});
			this.ResetTimeText(this.m_CurrentModel.SecondsLeft);
			this.SetViewVisible(true);
		}
	}

	private void ResetTimeText(float secondsLeft)
	{
		// Clamps negative time to 0 so a frame that overshoots zero still shows "00:00".
		if (secondsLeft < 0f)
		{
			secondsLeft = 0f;
		}
		// The value is truncated to whole seconds before dividing. For example, 125.7 becomes 125,
		// giving 2 minutes and 5 seconds, shown as "02:05".
		int minutes = (int)secondsLeft / 60;
		int seconds = (int)secondsLeft - minutes * 60;
		this.m_TimeText.text = new StringBuilder(string.Empty).Append(minutes.ToString("D2")).Append(":").Append(seconds.ToString("D2")).ToString();
	}

	private bool CanShowView()
	{
		// Invitations are only shown in the world, wedding hall, dance lobby or party lobby.
		if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGHALL || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCELOBBY || GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYLOBBY)
		{
			// Any of these open dialogs blocks a new invitation popup.
			bool tipBoxOpen = CommonUI.Instance.QuitTipsBox.gameObject.activeSelf || CommonUI.Instance.TipsBox.gameObject.activeSelf || CommonUI.Instance.ExpressLoveControl.IsShowing() || CommonUI.Instance.ApplyFriendTipsBox.gameObject.activeSelf || CommonUI.Instance.BeApplyFriendTipsBox.gameObject.activeSelf;
			if (!tipBoxOpen)
			{
				return true;
			}
		}
		return false;
	}

	private void SetViewVisible(bool visible)
	{
		this.m_ViewObj.SetActive(visible);
		if (!visible)
		{
			// Hiding also hides the party cost icon, which ShowView only re-enables for party
			// invitations.
			this.m_PartyCostIcon.SetViewVisible(false);
		}
	}

	private void OnHandleAgreeInvitedJoinSceneFailRsp(ulong invitorId)
	{
		// When the server rejects the accept for the last invitation, and nothing else is on
		// screen and showing is allowed, the invitation goes to the front of the queue and is
		// displayed again with its remaining time.
		if (invitorId == this.m_CurrentModel.InvitorInfo.id && !this.m_Showing && this.CanShowView())
		{
			this.m_ModelList.Insert(0, this.m_CurrentModel);
			this.ShowView();
		}
	}

	private void SendPlayerIsInvitedJoinSceneReqNtfRsp(bool agree, ulong inviterPlayerId, int sceneId, int status = 0)
	{
		// The behaviour report is sent at most once per role on this device. The PlayerPrefs key
		// made from the role id plus "InvitedRsp" marks it as done.
		if (SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "InvitedRsp"))
		{
			Protocols.PlayerBehaviourReportReq playerBehaviourReportReq = new Protocols.PlayerBehaviourReportReq();
			playerBehaviourReportReq.behaviourId = 63;
			// param1 is 1 for agree and 0 for reject.
			playerBehaviourReportReq.param1 = ((!agree) ? 0 : 1);
			GlobalFunc.SendPlayerBehavious(playerBehaviourReportReq);
			PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "InvitedRsp", 63);
		}
		Protocols.PlayerIsInvitedJoinSceneReqNtfRsp message = new Protocols.PlayerIsInvitedJoinSceneReqNtfRsp
		{
			agreed = agree,
			inviterPlayerId = inviterPlayerId,
			sceneId = sceneId,
			status = status
		};
		ClientNet.SendMessage(message);
	}
}
