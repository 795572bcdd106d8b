/*
 * Popup of actions on another player. InitView records the target id, builds the button list from
 * the caller's ids plus ones derived from relation and location, and sends a panel-attribute
 * request. ShowView later fills the profile and turns on the listed buttons, but only for a model
 * whose id matches CurPlayerId. SetViewVisible moves the panel under the front attach point when
 * showing, and clears the cached FriendInfo and face image when hiding. Handlers hide the panel
 * and send a request, open another UI, or run a one-shot Action that the opener assigned and that
 * is cleared after use and in OnDisable.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class OperatePanel : MonoBehaviour
{
	[SerializeField]
	private RectTransform m_AddBlackBtn;

	[SerializeField]
	private RectTransform m_AppiontDGJob;

	[SerializeField]
	private RectTransform m_ApplyFriendBtn;

	[SerializeField]
	private RectTransform m_AudianceBtn;

	[SerializeField]
	private RectTransform m_ChangeRemarksNameBtn;

	[SerializeField]
	private RectTransform m_DancerBtn;

	[SerializeField]
	private RectTransform m_DeleteBlackBtn;

	[SerializeField]
	private RectTransform m_DeleteFriendBtn;

	[SerializeField]
	private RectTransform m_HostBtn;

	[SerializeField]
	private RectTransform m_InviteDanceGroupBtn;

	[SerializeField]
	private RectTransform m_InviteJoinSceneBtn;

	[SerializeField]
	private RectTransform m_JudgeBtn;

	[SerializeField]
	private RectTransform m_KickMemberBtn;

	[SerializeField]
	private RectTransform m_KickWaitRoomBtn;

	[SerializeField]
	private RectTransform m_NoticeBtn;

	[SerializeField]
	private RectTransform m_PrivateChatBtn;

	[SerializeField]
	private RectTransform m_SeeZoneBtn;

	[SerializeField]
	private RectTransform m_WishBtn;

	[SerializeField]
	private RectTransform m_ApplyMomoFriendBtn;

	[SerializeField]
	private Transform m_OperatePanelTran;

	[SerializeField]
	private RectTransform m_SeeClothesBtn;

	[SerializeField]
	private GridLayoutGroup m_GridLayoutGroup;

	[SerializeField]
	private GameObject m_ClothViewPreb;

	[SerializeField]
	private FaceItem m_FaceItem;

	[SerializeField]
	private Text m_GuildText;

	[SerializeField]
	private Text m_LevelText;

	[SerializeField]
	private Text m_PlayerIdText;

	[SerializeField]
	private Text m_PlayerNameText;

	[SerializeField]
	private Image m_SexImage;

	[SerializeField]
	private Image m_VipLevel;

	/// <summary>
	/// Cached in Awake so reparenting and layout resets don't repeat the component lookups.
	/// </summary>
	private Transform m_Transform;

	private RectTransform m_RectTransform;

	/// <summary>
	/// Built lazily by the FriendInfo getter and reset to null on every hide, so each target gets a
	/// copy taken from its own model.
	/// </summary>
	private FriendInfo m_FriendInfo;

	private OperatePanelModel m_OpPanelModel;

	/// <summary>
	/// Ids of the buttons to show, rebuilt from scratch on each InitView; duplicates are not
	/// removed.
	/// </summary>
	private List<EOperateBtnId> m_BtnIds = new List<EOperateBtnId>();

	/// <summary>
	/// Candidate parents for the panel, most recently registered first; index 0 is where
	/// SetViewVisible(true) places it.
	/// </summary>
	private List<Transform> m_AttachedPointList;

	/// <summary>
	/// Set by InitView; ShowView drops models for other ids, and every request and confirmation
	/// callback targets this id.
	/// </summary>
	public ulong CurPlayerId
	{
		get;
		private set;
	}

	private List<Transform> AttachedPointList
	{
		get
		{
			return this.m_AttachedPointList ?? (this.m_AttachedPointList = new List<Transform>());
		}
	}

	/// <summary>
	/// Copies fields from m_OpPanelModel.BaseInfo, so it may only be read once ShowView has stored
	/// a model; the model is not cleared on hide, so reading after SetViewVisible(false) rebuilds a
	/// fresh copy.
	/// </summary>
	private FriendInfo FriendInfo
	{
		get
		{
			if (this.m_FriendInfo == null)
			{
				this.m_FriendInfo = new FriendInfo();
				this.m_FriendInfo.id = this.m_OpPanelModel.BaseInfo.id;
				this.m_FriendInfo.name = this.m_OpPanelModel.BaseInfo.name;
				this.m_FriendInfo.level = this.m_OpPanelModel.BaseInfo.level;
				this.m_FriendInfo.isVIP = this.m_OpPanelModel.BaseInfo.isVIP;
				this.m_FriendInfo.vipLevel = this.m_OpPanelModel.BaseInfo.vipLevel;
				this.m_FriendInfo.sex = this.m_OpPanelModel.BaseInfo.sex;
				this.m_FriendInfo.headIcon = this.m_OpPanelModel.BaseInfo.headIcon;
				this.m_FriendInfo.puid = this.m_OpPanelModel.BaseInfo.puid;
				this.m_FriendInfo.headFrameID = this.m_OpPanelModel.BaseInfo.headFrameID;
			}
			return this.m_FriendInfo;
		}
	}

	/// <summary>
	/// These callbacks are one-shot: each handler invokes its action, sets it to null, then hides
	/// the panel.
	/// </summary>
	public Action OnKickMemberAction
	{
		get;
		set;
	}

	public Action OnAppiontJobAction
	{
		get;
		set;
	}

	public Action OnAppointJudgeAction
	{
		get;
		set;
	}

	public Action OnAppiontAudianceAction
	{
		get;
		set;
	}

	public Action OnAppiontDancerAction
	{
		get;
		set;
	}

	public Action OnKickWaitRoomAction
	{
		get;
		set;
	}

	public Action OnAppointHostAction
	{
		get;
		set;
	}

	public Action OnInviteJoinDanceGroupAction
	{
		get;
		set;
	}

	public Action OnInviteJoinSceneAction
	{
		get;
		set;
	}

	/// <summary>
	/// Moves an already registered point to the front or inserts a new one there, without
	/// reparenting now; e.g. [B, A] + A gives [A, B], then + C gives [C, A, B]. The change takes
	/// effect at the next SetViewVisible(true).
	/// </summary>
	public void RegisterAttach(Transform attachedPoint)
	{
		if (attachedPoint != null)
		{
			int index = this.AttachedPointList.IndexOf(attachedPoint);
			if (index != -1)
			{
				if (index != 0)
				{
					this.AttachedPointList.RemoveAt(index);
					this.AttachedPointList.Insert(0, attachedPoint);
				}
			}
			else
			{
				this.AttachedPointList.Insert(0, attachedPoint);
			}
		}
	}

	/// <summary>
	/// Removes the point, then reparents to the new front entry, so another attach point must still
	/// be registered when this runs.
	/// </summary>
	public void UnRegisterAttach(Transform attachedPoint)
	{
		if (attachedPoint != null)
		{
			int index = this.AttachedPointList.IndexOf(attachedPoint);
			if (index >= 0)
			{
				this.AttachedPointList.RemoveAt(index);
				this.m_Transform.SetParent(this.AttachedPointList[0]);
				// SetParent keeps world transform by default, so position, size offset and scale
				// are reset to lay the panel out relative to the new parent.
				this.m_RectTransform.anchoredPosition3D = Vector3.zero;
				this.m_RectTransform.sizeDelta = Vector2.zero;
				this.m_Transform.localScale = Vector3.one;
				this.SetViewVisible(false);
			}
		}
	}

	/// <summary>
	/// Hides first so the previous player's content is not shown while the reply is awaited; caller
	/// ids come before the derived ones, and ShowView sorts them anyway.
	/// </summary>
	public void InitView(EOperateFromType fromType, List<EOperateBtnId> btnIds, ulong playerId)
	{
		this.SetViewVisible(false);
		this.m_BtnIds.Clear();
		if (btnIds != null)
		{
			this.m_BtnIds.AddRange(btnIds);
		}
		this.m_BtnIds.AddRange(this.GetBtns(playerId, fromType));
		this.CurPlayerId = playerId;
		// The panel stays hidden until ShowView receives a model with this player id.
		GetPlayerOpPanelAttrReq getPlayerOpPanelAttrReq = new GetPlayerOpPanelAttrReq();
		getPlayerOpPanelAttrReq.playerId = playerId;
		ClientNet.SendMessage(getPlayerOpPanelAttrReq);
	}

	public void ShowView(OperatePanelModel model)
	{
		// Replies for an earlier target, after InitView has moved on to another player, are
		// ignored here.
		if (model.BaseInfo.id == this.CurPlayerId)
		{
			this.m_OpPanelModel = model;
			this.m_FaceItem.InitImageItem(model.BaseInfo.id, model.BaseInfo.sex, model.BaseInfo.headIcon, model.BaseInfo.headFrameID);
			this.m_PlayerIdText.text = model.BaseInfo.id.ToString();
			this.m_PlayerNameText.text = model.BaseInfo.name;
			this.m_LevelText.text = SystemTips.GetTipsContent("All_Level") + model.BaseInfo.level;
			this.m_VipLevel.sprite = CommonUI.Instance.GetVipBigSprite(model.BaseInfo.isVIP, model.BaseInfo.vipLevel);
			this.m_SexImage.sprite = CommonUI.Instance.GetSexSmallSprite(model.BaseInfo.sex);
			// Female and male sex icons get different fixed sizes.
			this.m_SexImage.GetComponent<RectTransform>().sizeDelta = ((model.BaseInfo.sex != ESex.Male) ? new Vector2(16f, 22f) : new Vector2(19f, 20f));
			this.m_GuildText.text = model.GuildName;
			this.SetViewVisible(true);
			// Every button under the grid is switched off first, so only ids in m_BtnIds end up
			// visible.
			Button[] componentsInChildren = this.m_GridLayoutGroup.GetComponentsInChildren<Button>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].gameObject.SetActive(false);
			}
			// Sorting by enum value, then moving each button to the end in turn, makes grid order
			// follow the enum; e.g. [Wish, SeeZone] becomes SeeZone then Wish. Each id must map to
			// a button in GetButtonById, whose default is null.
			this.m_BtnIds.Sort(new Comparison<EOperateBtnId>(this.SortOperateBtnId));
			for (int j = 0; j < this.m_BtnIds.Count; j++)
			{
				this.GetButtonById(this.m_BtnIds[j]).gameObject.SetActive(true);
				this.GetButtonById(this.m_BtnIds[j]).SetAsLastSibling();
			}
			// After SetViewVisible(true) the panel should sit under an attach point, not directly
			// under the CommonUI root.
			if (this.m_Transform.parent == CommonUI.Instance.GetTransform())
			{
				GlobalFunc.LogError("OperatePanel parent is wrong!");
			}
		}
	}

	public void SetViewVisible(bool visible)
	{
		if (visible)
		{
			// Reparents only when the front attach point changed, then resets layout as in
			// UnRegisterAttach.
			if (this.m_Transform.parent != this.AttachedPointList[0])
			{
				this.m_Transform.SetParent(this.AttachedPointList[0]);
				this.m_RectTransform.anchoredPosition3D = Vector3.zero;
				this.m_RectTransform.sizeDelta = Vector2.zero;
				this.m_Transform.localScale = Vector3.one;
			}
			// Last sibling draws above the parent's other children.
			this.m_Transform.SetAsLastSibling();
		}
		else
		{
			// Dropping the cache makes the next FriendInfo read rebuild from the current model.
			this.m_FriendInfo = null;
			this.m_FaceItem.RelaseImage();
		}
		base.gameObject.SetActive(visible);
	}

	public void OnCloseView()
	{
		this.SetViewVisible(false);
	}

	/// <summary>
	/// Hides, requests the target's attributes and shows the network wait until
	/// CMD_PLAYER_GET_ATTR_RSP.
	/// </summary>
	public void OnSeeZone()
	{
		this.SetViewVisible(false);
		ClientNet.SendMessage(new GetPlayerAttrReq
		{
			playerId = this.CurPlayerId
		});
		CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_ATTR_RSP);
	}

	public void OnPrivateChat()
	{
		// For a blacklisted target only a bubble tip appears and the panel stays open.
		if (FriendLogic.Instance.GetRelationById(this.CurPlayerId) == ERelationType.Black)
		{
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Operate_Black"), false);
		}
		else
		{
			this.SetViewVisible(false);
			// Reuses an existing friend window, refreshing it if active or opening UI_Friend
			// otherwise; FriendInfo is still readable after the hide because it rebuilds from the
			// model.
			FriendControl friendControl = UnityEngine.Object.FindObjectOfType<FriendControl>();
			if (friendControl != null)
			{
				if (friendControl.gameObject.activeSelf)
				{
					friendControl.RefreshUI(this.FriendInfo);
				}
				else
				{
					UIManager.ShowUISync(EWndID.UI_Friend, this.FriendInfo, GlobalFunc.GetCurSceneWndID());
				}
			}
			else
			{
				UIManager.ShowUISync(EWndID.UI_Friend, this.FriendInfo, GlobalFunc.GetCurSceneWndID());
			}
		}
	}

	/// <summary>
	/// Any pointer-down routed here closes the panel.
	/// </summary>
	public void OnPointerDown(BaseEventData data)
	{
		this.SetViewVisible(false);
	}

	public void OnWish()
	{
		// The player's own wish data is shown locally once loaded; other players, or own data not
		// yet loaded, go through a PlayerGetWishReq.
		if (this.CurPlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && WishLogic.wishLogic.HasInitOwnWishData)
		{
			CommonUI.Instance.WishView.ShowView(WishLogic.wishLogic.OwnWishData, this.CurPlayerId);
		}
		else
		{
			PlayerGetWishReq playerGetWishReq = new PlayerGetWishReq();
			playerGetWishReq.targetId = this.CurPlayerId;
			ClientNet.SendMessage(playerGetWishReq);
		}
		this.SetViewVisible(false);
	}

	public void OnApplyFriend()
	{
		CommonUI.Instance.ApplyFriendTipsBox.gameObject.SetActive(true);
		CommonUI.Instance.ApplyFriendTipsBox.RefreshUI(this.FriendInfo);
		this.SetViewVisible(false);
	}

	public void OnDeleteFriend()
	{
		this.SetViewVisible(false);
		// Deleting a lover is refused while the couple data has a nonzero CoupleId.
		if (CoupleLogic.Instance.IsMyLover(this.CurPlayerId) && CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId != 0uL)
		{
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Friend_DelCoupleError"), false);
		}
		else
		{
			string tipsContent = SystemTips.GetTipsContent("Friend_DeleteFriendTips", new string[]
			{
				this.m_OpPanelModel.BaseInfo.name
			});
			// The confirmation box calls DeleteFriend_YesCallback only on Yes, which sends the
			// removal request for CurPlayerId.
			CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tipsContent, string.Empty, null, false), new TipsBoxControl.CallBKNoData(this.DeleteFriend_YesCallback), null, false);
		}
	}

	public void OnAddBlack()
	{
		this.SetViewVisible(false);
		string tipsContent = SystemTips.GetTipsContent("Friend_AddBlackTips", new string[]
		{
			this.m_OpPanelModel.BaseInfo.name
		});
		CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tipsContent, string.Empty, null, false), new TipsBoxControl.CallBKNoData(this.AddBlack_YesCallback), null, false);
	}

	public void OnDeleteBlack()
	{
		this.SetViewVisible(false);
		string tipsContent = SystemTips.GetTipsContent("Friend_RemoveBlackTips", new string[]
		{
			this.m_OpPanelModel.BaseInfo.name
		});
		CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tipsContent, string.Empty, null, false), new TipsBoxControl.CallBKNoData(this.RemoveBlack_YesCallback), null, false);
	}

	/// <summary>
	/// Builds a love-expression request from the main player to the target, using the CoupleSayLove
	/// tip as message, and queues it.
	/// </summary>
	public void OnCourtship()
	{
		this.SetViewVisible(false);
		ExpressLoveModel expressLoveModel = default(ExpressLoveModel);
		expressLoveModel.ToId = this.CurPlayerId;
		expressLoveModel.ToName = this.m_OpPanelModel.BaseInfo.name;
		expressLoveModel.FromId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
		expressLoveModel.FromName = GamePlayer.MainPlayer.PlayerAttr.AttrData.Name;
		expressLoveModel.ApplyMsg = SystemTips.GetTipsContent("CoupleSayLove");
		ExpressLoveModel item = expressLoveModel;
		CommonUI.Instance.ExpressLoveControl.Push(item);
	}

	public void OnChangeRemarksName()
	{
		CommonUI.Instance.ChangeRemarkName.RefreshUI(this.FriendInfo);
		// Shown under the panel's current parent; hiding afterwards does not reparent, so the
		// reference stays valid.
		CommonUI.Instance.ChangeRemarkName.ShowUI(base.transform.parent, null, true);
		this.SetViewVisible(false);
	}

	/// <summary>
	/// With no action assigned nothing happens and the panel stays open; the action is cleared
	/// before hiding.
	/// </summary>
	public void OnAppointDGJob()
	{
		if (this.OnAppiontJobAction != null)
		{
			this.OnAppiontJobAction();
			this.OnAppiontJobAction = null;
			this.SetViewVisible(false);
		}
	}

	public void OnKickDGMember()
	{
		if (this.OnKickMemberAction != null)
		{
			this.OnKickMemberAction();
			this.OnKickMemberAction = null;
			this.SetViewVisible(false);
		}
	}

	public void OnAppointJudge()
	{
		if (this.OnAppointJudgeAction != null)
		{
			this.OnAppointJudgeAction();
			this.OnAppointJudgeAction = null;
			this.SetViewVisible(false);
		}
	}

	public void OnAppiontAudiance()
	{
		if (this.OnAppiontAudianceAction != null)
		{
			this.OnAppiontAudianceAction();
			this.OnAppiontAudianceAction = null;
			this.SetViewVisible(false);
		}
	}

	public void OnAppiontDancer()
	{
		if (this.OnAppiontDancerAction != null)
		{
			this.OnAppiontDancerAction();
			this.OnAppiontDancerAction = null;
			this.SetViewVisible(false);
		}
	}

	public void OnKickWaitRoom()
	{
		if (this.OnKickWaitRoomAction != null)
		{
			this.OnKickWaitRoomAction();
			this.OnKickWaitRoomAction = null;
			this.SetViewVisible(false);
		}
	}

	public void OnInviteJoinDanceGroup()
	{
		if (this.OnInviteJoinDanceGroupAction != null)
		{
			this.OnInviteJoinDanceGroupAction();
			this.OnInviteJoinDanceGroupAction = null;
			this.SetViewVisible(false);
		}
	}

	public void OnAppointHost()
	{
		if (this.OnAppointHostAction != null)
		{
			this.OnAppointHostAction();
			this.OnAppointHostAction = null;
			this.SetViewVisible(false);
		}
	}

	/// <summary>
	/// An assigned callback takes precedence; otherwise an invite request for the target is sent,
	/// and the panel hides in both cases.
	/// </summary>
	public void InviteJoinScene()
	{
		if (this.OnInviteJoinSceneAction != null)
		{
			this.OnInviteJoinSceneAction();
			this.OnInviteJoinSceneAction = null;
		}
		else
		{
			PlayerInvitePlayerJoinSceneReq playerInvitePlayerJoinSceneReq = new PlayerInvitePlayerJoinSceneReq();
			playerInvitePlayerJoinSceneReq.inviteePlayerId = this.CurPlayerId;
			ClientNet.SendMessage(playerInvitePlayerJoinSceneReq);
		}
		this.SetViewVisible(false);
	}

	public void OnApplyMomoFriend()
	{
		// Acts only when the target is in WrapFriends with a non-empty puid, passing that puid and
		// an empty string to the platform's applyFriend method.
		if (FriendLogic.Instance.WrapFriends.ContainsKey(this.CurPlayerId))
		{
			WrapFriendInfo wrapFriendInfo = FriendLogic.Instance.WrapFriends[this.CurPlayerId];
			if (wrapFriendInfo != null && !string.IsNullOrEmpty(wrapFriendInfo.friendInfo.puid))
			{
				GlobalFunc.Log("applyFriend   " + wrapFriendInfo.friendInfo.puid);
				PCommonLogic.CallPlatformMethod("applyFriend", new string[]
				{
					wrapFriendInfo.friendInfo.puid,
					string.Empty
				});
			}
		}
		this.SetViewVisible(false);
	}

	/// <summary>
	/// Same attribute request as OnSeeZone but with useType 3, waiting on the same response id.
	/// </summary>
	public void OnShowClothView()
	{
		ClientNet.SendMessage(new GetPlayerAttrReq
		{
			playerId = this.CurPlayerId,
			useType = 3
		});
		CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_ATTR_RSP);
		this.SetViewVisible(false);
	}

	private void Awake()
	{
		// Transforms cached once; DontDestroyOnLoad keeps the panel across scene loads.
		this.m_Transform = base.transform;
		this.m_RectTransform = base.GetComponent<RectTransform>();
		UnityEngine.Object.DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Maps each button id to its serialized button; ids not listed return null.
	/// </summary>
	private RectTransform GetButtonById(EOperateBtnId id)
	{
		EOperateBtnId eOperateBtnId = id;
		switch (eOperateBtnId)
		{
		case EOperateBtnId.SeeZone:
			return this.m_SeeZoneBtn;
		case EOperateBtnId.PrivateChat:
			return this.m_PrivateChatBtn;
		case EOperateBtnId.InviteJoinScene:
			return this.m_InviteJoinSceneBtn;
		case EOperateBtnId.Wish:
			return this.m_WishBtn;
		case EOperateBtnId.ApplyFriend:
			return this.m_ApplyFriendBtn;
		case EOperateBtnId.DeleteFriend:
			return this.m_DeleteFriendBtn;
		case EOperateBtnId.InviteDanceGroup:
			return this.m_InviteDanceGroupBtn;
		case EOperateBtnId.AddBlack:
			return this.m_AddBlackBtn;
		case EOperateBtnId.DeleteBlack:
			return this.m_DeleteBlackBtn;
		case EOperateBtnId.Notice:
			return this.m_NoticeBtn;
		case EOperateBtnId.ChangeRemarkName:
			return this.m_ChangeRemarksNameBtn;
		case EOperateBtnId.AppintJob:
			return this.m_AppiontDGJob;
		case EOperateBtnId.KickDG:
			return this.m_KickMemberBtn;
		case EOperateBtnId.KickWaitRoom:
			return this.m_KickWaitRoomBtn;
		case EOperateBtnId.AppintJudge:
			return this.m_JudgeBtn;
		case EOperateBtnId.AppintAudiance:
			return this.m_AudianceBtn;
		case EOperateBtnId.AppointHost:
			return this.m_HostBtn;
		case EOperateBtnId.AppointDancer:
			return this.m_DancerBtn;
		case EOperateBtnId.ApplyMomoFriend:
			return this.m_ApplyMomoFriendBtn;
		case EOperateBtnId.SeeClothes:
			return this.m_SeeClothesBtn;
		default:
			return null;
		}
	}

	/// <summary>
	/// Orders ids by ascending enum value.
	/// </summary>
	private int SortOperateBtnId(EOperateBtnId id1, EOperateBtnId id2)
	{
		if (id1 > id2)
		{
			return 1;
		}
		if (id1 < id2)
		{
			return -1;
		}
		return 0;
	}

	/// <summary>
	/// Friend gives DeleteFriend and AddBlack, Stranger gives ApplyFriend and AddBlack; Black
	/// returns only DeleteBlack, and any other relation adds no relation buttons.
	/// </summary>
	private List<EOperateBtnId> GetBtns(ulong playerId, EOperateFromType fromType)
	{
		List<EOperateBtnId> list = new List<EOperateBtnId>();
		ERelationType relationById = FriendLogic.Instance.GetRelationById(playerId);
		if (relationById == ERelationType.Friend)
		{
			list.Add(EOperateBtnId.DeleteFriend);
			list.Add(EOperateBtnId.AddBlack);
			// The indexer assumes a Friend-relation id is present in WrapFriends.
			WrapFriendInfo wrapFriendInfo = FriendLogic.Instance.WrapFriends[playerId];
			// The platform-friend button appears on the MOMO platform only when the friend has a
			// puid not yet in MomoFriends.
			if (PCommonLogic.PlatformID == EPID.MOMO && wrapFriendInfo != null && !string.IsNullOrEmpty(wrapFriendInfo.friendInfo.puid) && !FriendLogic.Instance.MomoFriends.ContainsKey(wrapFriendInfo.friendInfo.puid))
			{
				list.Add(EOperateBtnId.ApplyMomoFriend);
			}
		}
		else if (relationById == ERelationType.Stranger)
		{
			list.Add(EOperateBtnId.ApplyFriend);
			list.Add(EOperateBtnId.AddBlack);
		}
		else if (relationById == ERelationType.Black)
		{
			list.Add(EOperateBtnId.DeleteBlack);
			return list;
		}
		list.Add(EOperateBtnId.SeeZone);
		list.Add(EOperateBtnId.PrivateChat);
		if (ServerSetting.SwitchSetting.wishSetting)
		{
			list.Add(EOperateBtnId.Wish);
		}
		// Opened from the player's own dance group, no Notice or SeeClothes is added.
		if (fromType != EOperateFromType.MyDanceGroup)
		{
			if (fromType == EOperateFromType.WaitingRoom || fromType == EOperateFromType.WeddingRoom)
			{
				// Notice is offered only when there is no couple data or the main player's
				// CoupleId is zero.
				if (CoupleLogic.Instance.MyCoupleData.GetCoupleData() == null || GamePlayer.MainPlayer.PlayerAttr.AttrData.CoupleId <= 0uL)
				{
					list.Add(EOperateBtnId.Notice);
				}
				list.Add(EOperateBtnId.SeeClothes);
			}
		}
		// An invite is offered only when opened outside the current room's own list: in a dance
		// wait room to its host, in a wedding room to the bride or groom; e.g. host in
		// DANCEWAITROOM opening from WaitingRoom gets none.
		if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCEWAITROOM && fromType != EOperateFromType.WaitingRoom)
		{
			if (WaitRoomLogic.waitRoomlogic.MyInfo.PlayerInfo.bHost)
			{
				list.Add(EOperateBtnId.InviteJoinScene);
			}
		}
		else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM && fromType != EOperateFromType.WeddingRoom && (WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Bride || WeddingRoomLogic.Instance.m_PlayerStatus == EWeddingScenePlayerStatus.Groom))
		{
			list.Add(EOperateBtnId.InviteJoinScene);
		}
		return list;
	}

	private void DeleteFriend_YesCallback()
	{
		// Runs only on Yes in the delete-friend confirmation.
		ClientNet.SendMessage(new RemoveFriendReq
		{
			friendId = this.CurPlayerId
		});
	}

	private void AddBlack_YesCallback()
	{
		// Runs only on Yes in the add-to-blacklist confirmation.
		ClientNet.SendMessage(new AddBlackReq
		{
			playerId = this.CurPlayerId
		});
	}

	private void RemoveBlack_YesCallback()
	{
		// Runs only on Yes in the remove-from-blacklist confirmation.
		ClientNet.SendMessage(new RemoveBlackReq
		{
			playerId = this.CurPlayerId
		});
	}

	/// <summary>
	/// Every hide deactivates the GameObject and lands here, dropping all nine callbacks; since
	/// InitView hides a visible panel, openers must assign their actions after InitView.
	/// </summary>
	private void OnDisable()
	{
		this.OnKickMemberAction = null;
		this.OnAppiontJobAction = null;
		this.OnAppointJudgeAction = null;
		this.OnAppiontAudianceAction = null;
		this.OnKickWaitRoomAction = null;
		this.OnAppointHostAction = null;
		this.OnInviteJoinDanceGroupAction = null;
		this.OnInviteJoinSceneAction = null;
		this.OnAppiontDancerAction = null;
	}
}
