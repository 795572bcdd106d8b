/*
 * Runs the world-scene main screen window. On show it moves the shared CommonUI widgets into this
 * window, creates a music player and refreshes badges: compensation count, activity-center reward,
 * drama tips, daily chest and the manual icon. On hide it frees those widgets and destroys the
 * music player. While enabled it subscribes to local events and protocol messages, and their
 * handlers re-run the same refresh methods. Several sub-panels are built from prefabs on first use
 * and then reused. Guide highlights are drawn one frame after a trigger, and Update finishes the
 * manual icon once its atlas has loaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public class WorldUIControl : UIWindow
{
	//Public member data
	[SerializeField] LinesCtrl m_LineCtrl;
	[SerializeField] SevenDayCarnivalActivityControl m_SevemDayCarnivalCtrl;
	[SerializeField] Transform m_MsgboxAttachPoint;
	[SerializeField] Transform m_MenuBarAttachPoint;
	[SerializeField] Transform m_ChatAttachPoint;
	[SerializeField] Transform m_GuideAttachPoint;
	[SerializeField] RightTopUI m_TopRightUI;
	[SerializeField] RectTransform m_GameHallGuidePoint;
	[SerializeField] RectTransform m_ACGuidePoint;
	[SerializeField] RectTransform m_MallGuidePoint;
	[SerializeField] RectTransform m_MusicPlayerPoint;
	[SerializeField] GameObject m_BtnCompensate;
	[SerializeField] UnityEngine.UI.Text m_TxtCompensateNum;
	[SerializeField] RectTransform m_CompensateUIAttachPoint;
	/// <summary>
	/// Template only; the live compensation panel is held in m_CompenstateRewardControl, which is
	/// created and destroyed at runtime.
	/// </summary>
	[SerializeField] CompensateRewardControl m_PreCompensateUI;
	[SerializeField] RectTransform m_SignInBtn;
	[SerializeField] ShoppingStreetBox m_ShoppingStreetBox;
	[SerializeField] SevenDaySignInControl m_SevenDayLoginCtrl;
	[SerializeField] RectTransform m_SevenDayLoginUIAttachPoint;
	[SerializeField] GameObject m_ActivityCenterRewardIcon;
	[SerializeField] GameObject m_HasRecord;
	[SerializeField] GameObject m_HasDailyActivityReward;
	[SerializeField] RectTransform m_SetBtn;
	[SerializeField] GameObject m_GBBoxPreb;
	[SerializeField] MusicPlayer m_PreMusicPlayer;
	[SerializeField] MonthCardBtn m_MonthCardBtn;
	[SerializeField] GameObject m_GBossBoxPreb;
	[SerializeField] GameObject m_DramaTipsIcon;
	[SerializeField] UnityEngine.UI.Image m_DramaChangeIcon;
	[SerializeField] UnityEngine.UI.Image m_ManualIcon;
	[SerializeField] GameObject m_ManualTips;
	/// <summary>
	/// Created from m_PreMusicPlayer in PrepareToShow and destroyed in AlreadyHide. Unity's
	/// overloaded null check then reports it as null, so the next show creates a new one.
	/// </summary>
	MusicPlayer m_MusicPlayer = null;
	/// <summary>
	/// Shared by RefreshManualIcon and Update. RefreshManualIcon stores the loader and sprite name
	/// and clears m_IconSet. Update polls until the atlas is ready, applies the sprite once and
	/// sets m_IconSet so it stops.
	/// </summary>
	AtlasLoader m_AtlasLoader;
	bool m_IconSet = false;
	string m_IconName;
	SevenDaySignInControl m_SevenDaySignInControl;
	/// <summary>
	/// The first access clones the m_SevenDayLoginCtrl template under m_SevenDayLoginUIAttachPoint
	/// with zero offset and unit scale, zeroes sizeDelta and leaves the clone inactive. Later
	/// accesses return that same instance. A seven-day login notification that arrives before any
	/// click also creates the hidden instance.
	/// </summary>
	SevenDaySignInControl SevenDaySignInControl
	{
		get
		{
			if (m_SevenDaySignInControl == null)
			{
				m_SevenDaySignInControl = Object.Instantiate(m_SevenDayLoginCtrl.gameObject).GetComponent<SevenDaySignInControl>();
				var t = m_SevenDaySignInControl.transform;
				t.SetParent(m_SevenDayLoginUIAttachPoint);
				t.localPosition = Vector3.zero;
				t.localScale = Vector3.one;
				var rt = m_SevenDaySignInControl.GetComponent<RectTransform>();
				rt.sizeDelta = Vector2.zero;
				
				m_SevenDaySignInControl.gameObject.SetActive(false);
			}
			return m_SevenDaySignInControl;
			
		}
	}
	//Private member data
	CompensateRewardControl m_CompenstateRewardControl;
	GBBox m_GBBox;
	/// <summary>
	/// Built on first access from m_GBBoxPreb as a child of this window, then offsets are set and
	/// GlobalFunc.InitialRectTransform is applied. If the instance is destroyed, Unity's null check
	/// makes the next access build a new one.
	/// </summary>
	GBBox GBBox
	{
		get
		{
			if (m_GBBox == null)
			{
				GameObject go = Object.Instantiate(m_GBBoxPreb);
				go.transform.SetParent(transform);
				RectTransform rt = go.GetComponent<RectTransform>();
				rt.offsetMin = new Vector2(0, 0);
				rt.offsetMax = new Vector2(1, 1);
				GlobalFunc.InitialRectTransform(rt);
				m_GBBox = go.GetComponent<GBBox>();
			}
			return m_GBBox;
		}
	}
	
	GBossBox m_GBossBox;
	/// <summary>
	/// Same lazy pattern as GBBox, using m_GBossBoxPreb.
	/// </summary>
	GBossBox GBossBox
	{
		get
		{
			if (m_GBossBox == null)
			{
				GameObject go = Object.Instantiate(m_GBossBoxPreb);
				go.transform.SetParent(transform);
				RectTransform rt = go.GetComponent<RectTransform>();
				rt.offsetMin = new Vector2(0, 0);
				rt.offsetMax = new Vector2(1, 1);
				GlobalFunc.InitialRectTransform(rt);
				m_GBossBox = go.GetComponent<GBossBox>();
			}
			return m_GBossBox;
		}
	}
	
	/// <summary>
	/// Parents the shared CommonUI widgets into this window: some under dedicated attach points,
	/// others under UICanvas or this transform. It also sets the global player location to WORLD,
	/// which HideWorldUI checks before it hides anything.
	/// </summary>
	protected override void PrepareToShow(object uiData)
	{
		// avoid ui missing, so prepare to show other ui first
		CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
		CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
		CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
		
		CommonUI.Instance.MsgBoxBtn.AttachTo(m_MsgboxAttachPoint, false);
		CommonUI.Instance.MsgBox.AttachTo(transform, true);

		CommonUI.Instance.MenuBar.AttachTo(m_MenuBarAttachPoint, false);
		CommonUI.Instance.MiniChatControl.AttachTo(m_ChatAttachPoint, false);
		CommonUI.Instance.HalfChatControl.AttachTo(UICanvas.transform); // attach to UICanvas for interacting correctly
		CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform); // attach to UICanvas for interacting correctly
		CommonUI.Instance.CommonRecord.AttachTo(UICanvas.transform);
		CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform);
		CommonUI.Instance.VipEntry.AttachTo(UICanvas.transform);
		CommonUI.Instance.BuffTips.AttachTo(UICanvas.transform);
		CommonUI.Instance.QuickBuyControl.AttachTo(UICanvas.transform, false);
		CommonUI.Instance.RoleBrifeInfoUI.AttachTo(transform, false);
		CommonUI.Instance.VipControl.AttachTo(UICanvas.transform, false);
		CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
		CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);


		// The player is created once and kept. InitUI runs on every show to bind it to
		// m_MusicPlayerPoint again.
		if (m_MusicPlayer == null)
		{
			m_MusicPlayer = Object.Instantiate(m_PreMusicPlayer.gameObject).GetComponent<MusicPlayer>();
		}
		if (m_MusicPlayer != null) 
		{
			m_MusicPlayer.InitUI(m_MusicPlayerPoint);
			m_MusicPlayer.RefreshUI();
		}


		// Both start hidden. The line list appears only after the line-list response arrives, and
		// ReadyToShow's RefreshCompensateTips turns the button back on if any compensations exist.
		m_LineCtrl.gameObject.SetActive(false);
		m_BtnCompensate.SetActive(false);

		GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
	}
	//---
	protected override void ReadyToShow(object uiData)
	{
		// Shows the widgets attached in PrepareToShow. VipEntry becomes the first sibling, so
		// later siblings draw over it. RoleBrifeInfoUI gets OnShowAllLines as its callback, which
		// requests the line list.
		CommonUI.Instance.MsgBoxBtn.ShowUI(null, null, false);
		CommonUI.Instance.MenuBar.ShowUI(null, null, false);
		CommonUI.Instance.MiniChatControl.ShowUI(null, null, false);
		CommonUI.Instance.VipEntry.ShowUI(null);
		CommonUI.Instance.VipEntry.gameObject.transform.SetAsFirstSibling();
		CommonUI.Instance.RoleBrifeInfoUI.ShowUI(transform, (System.Action)OnShowAllLines, false);
		
		// The activity center opens by itself only while GlobalDefine.FirstTimeEnterWorld is set.
		// The flag is cleared right after, so later shows skip this.
		if(GlobalDefine.FirstTimeEnterWorld)
		{
			OnClickActivityCenter();
			GlobalDefine.FirstTimeEnterWorld = false;
		}

		RefreshCompensateTips();

		// Triggers the guide steps whose responses OnDoEnable routed to ShowGuide. DrawGuide then
		// chooses the target from GuideData's current step.
		GuideData.Instance.Trigger(EGuideStep.SignIn_ClickSignInIcon);
		GuideData.Instance.Trigger(EGuideStep.SevenDayTarget_ClickAC);
		GuideData.Instance.Trigger(EGuideStep.Mall_ClickMall);
		GuideData.Instance.Trigger(EGuideStep.DanceLobby_ClickLobby);
		GuideData.Instance.Trigger(EGuideStep.MatchTeach_ClickSetIcon);
		m_MonthCardBtn.RefreshIcon();
		RefreshActivityCenterRewardIcon();
		RefreshDramaIcon();

		// The badge starts from ActivityLogic's cached flag. The CMD_PLAYER_INDIANA_REWARDABLE_NTF
		// handler only ever sets it to true.
		m_TopRightUI.m_LuckTreasureBtn.HasRewardToGet(ActivityLogic.Instance.m_IndianaRewardable);

		// Calls the notification handlers directly so the chest badge and the system switches are
		// current on show.
		OnHandlePlayerActivityDailyActivityStateNtf();
		SetSystemOnOff();
		// A closed manual icon stays hidden even if SetSystemOnOff has just enabled it. Update
		// also skips applying the sprite while m_CloseIconStatus is set.
		if(ManualLogic.Instance.m_CloseIconStatus)
		{
			m_ManualIcon.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Undoes PrepareToShow. It unregisters the three attach registrations and frees the widgets
	/// attached there. It hides the guide only if the guide is still under this window, and
	/// destroys the music player so the next show creates a fresh one.
	/// </summary>
	protected override void AlreadyHide()
	{
		CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
		CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
		CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
		CommonUI.Instance.MiniChatControl.Free();
		CommonUI.Instance.HalfChatControl.Free();
		CommonUI.Instance.EmotionPopupControl.Free();
		CommonUI.Instance.CommonRecord.Free();
		CommonUI.Instance.ItemDetailView.Free();
		CommonUI.Instance.QuickBuyControl.Free();
		CommonUI.Instance.VipEntry.Free();
		CommonUI.Instance.BuffTips.Free();
		CommonUI.Instance.RoleBrifeInfoUI.Free();
		CommonUI.Instance.VipControl.Free();
		CommonUI.Instance.MsgBoxBtn.Free();
		CommonUI.Instance.MsgBox.Free();
		CommonUI.Instance.MenuBar.Free();
		CommonUI.Instance.ClothView.Free();
		CommonUI.Instance.ChangeRemarkName.Free();

		HideGuide();
		// Unity's overloaded null check skips a player that has already been destroyed.
		if(m_MusicPlayer != null && m_MusicPlayer.gameObject != null)
		{
			Destroy(m_MusicPlayer.gameObject);
		}
	}
	//---
	protected override void OnDoEnable()
	{
		// All five guide responses go to ShowGuide, which returns early while this window is
		// inactive in the hierarchy.
		GuideData.Instance.RegisterResponse(EGuideStep.SignIn_ClickSignInIcon, ShowGuide);
		GuideData.Instance.RegisterResponse(EGuideStep.SevenDayTarget_ClickAC, ShowGuide);
		GuideData.Instance.RegisterResponse(EGuideStep.Mall_ClickMall, ShowGuide);
		GuideData.Instance.RegisterResponse(EGuideStep.DanceLobby_ClickLobby, ShowGuide);
		GuideData.Instance.RegisterResponse(EGuideStep.MatchTeach_ClickSetIcon, ShowGuide);

		//注册全局消息事件
		EventManager.AddL2UEventListener("L2U_World_PlayerGetLineListRsp", OnHandleGetLineListRSP);
		EventManager.AddU2UEventListener<bool>("U2U_GuideEnabled", HandleGuideEnabled);
		EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandlePlayerActivityListStateNtf);
		EventManager.AddL2UEventListener("L2U_Activity_PlayerActivityAvailableRewardsNtf", OnHandlePlayerActivityAvailableRewardsNtf);
		EventManager.AddL2UEventListener("L2U_Activity_PlayerCrazyInfoRsp", HandleActivityGetInfoListRsp);
		EventManager.AddU2UEventListener("U2U_DailyActivity_GoShoppingStreet", OnHandleGoShoppingStreet);
		EventManager.AddL2UEventListener("L2U_PlayerActivityDailyActivityStateNtf", OnHandlePlayerActivityDailyActivityStateNtf);
		EventManager.AddU2UEventListener("U2U_World_OnShowPhotoStudio", OnHandleShowPhotoStudio);
		EventManager.AddU2UEventListener("U2U_World_OnShowExhibitionHall", OnHandleShowExhibitionHall);
		EventManager.AddU2UEventListener("U2U_World_OnShowPlayField", OnHandleShowPlayField);
		EventManager.AddL2UEventListener("U2U_GuildBattle_OpenGBUI", OnHandleOpenGBUI);
		EventManager.AddL2UEventListener("U2U_GuildBoss_OpenGBUI", OnHandleOpenGBossUI);
		EventManager.AddL2UEventListener("L2U_PlayerActivitySevenDayLoginNtf", OnHandlePlayerActivitySevenDayLoginNtf);
		EventManager.AddU2UEventListener<bool>("U2U_PersonalBoard_OpenClose", HideWorldUI);
		EventManager.AddL2UEventListener("L2U_DanceGroup_PlayerKickMemberNtf", HandleKickDGMemberNtf);
		EventManager.AddL2UEventListener("L2U_Activity_RefreshCompensateTips ", RefreshCompensateTips);
		EventManager.AddL2UEventListener<int>("L2U_PlayerActivityCompensateOpenUIRsp", OnHandleShowCompensateUI);
		// Protocol handlers attached here by ID are detached in OnDoDisable by the same ID.
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_PLAYER_INDIANA_REWARDABLE_NTF, OnHandleIndianaRewardableNtf);
		EventManager.AddL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", OnHandleSystemOnOff);
		
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_PLAYER_STAGE_INFO_NTF, OnHandlePlayerStageInfoNtf);
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_CAMP_UPDATE_NTF, OnHandleCampUpdateNtf);
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_PLAYER_STAGE_RUSH_UPDATE_NTF, OnHanleStageRushUpdateNtf);
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_DRAMA_THEW_NTF, OnHandleDramaThewNtf);
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_DRAMA_QUEST_UPDATE_NTF, OnHandleDramaQuestUpdateNtf);
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_DRAMA_THEW_COUNTDOWN_RESET_NTF, OnHandleThewCountDownResetNtf);
		
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_ADD_MANUAL_EXP_BY_MONEY_RSP, OnHandleManualLevelRsp);
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_MANUAL_OPEN_MAIN_UI_RSP, OnHandleManualLevelRsp);
		AttachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_MANUL_TIPS_CHANGE_INFO_NTF, OnHandleManualTipsChangeInfoNtf);
		// When the manual system is on, the red dot is set from ManualLogic's cached reward info
		// at enable time, before any tips notification arrives.
		if(SystemOnOffData.IsOn(Protocols.SystemOnOffType.Manual))
		{
			SetManualIconStatus();
		}
	} 

	//---
	protected override void OnDoDisable()
	{
		//移除全局消息监听事件
		EventManager.RemoveL2UEventListener("L2U_World_PlayerGetLineListRsp", OnHandleGetLineListRSP);
		EventManager.RemoveU2UEventListener<bool>("U2U_GuideEnabled", HandleGuideEnabled);
		EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityListStateNtf", OnHandlePlayerActivityListStateNtf);
		EventManager.RemoveL2UEventListener("L2U_Activity_PlayerActivityAvailableRewardsNtf", OnHandlePlayerActivityAvailableRewardsNtf);
		EventManager.RemoveL2UEventListener("L2U_Activity_PlayerCrazyInfoRsp", HandleActivityGetInfoListRsp);
		EventManager.RemoveU2UEventListener("U2U_DailyActivity_GoShoppingStreet", OnHandleGoShoppingStreet);
		EventManager.RemoveL2UEventListener("L2U_PlayerActivityDailyActivityStateNtf", OnHandlePlayerActivityDailyActivityStateNtf);
		EventManager.RemoveU2UEventListener("U2U_World_OnShowPhotoStudio", OnHandleShowPhotoStudio);
		EventManager.RemoveU2UEventListener("U2U_World_OnShowExhibitionHall", OnHandleShowExhibitionHall);
		EventManager.RemoveU2UEventListener("U2U_World_OnShowPlayField", OnHandleShowPlayField);
		EventManager.RemoveL2UEventListener("U2U_GuildBattle_OpenGBUI", OnHandleOpenGBUI);
		EventManager.RemoveL2UEventListener("U2U_GuildBoss_OpenGBUI", OnHandleOpenGBossUI);
		EventManager.RemoveL2UEventListener("L2U_PlayerActivitySevenDayLoginNtf", OnHandlePlayerActivitySevenDayLoginNtf);
		EventManager.RemoveU2UEventListener<bool>("U2U_PersonalBoard_OpenClose", HideWorldUI);
		EventManager.RemoveL2UEventListener("L2U_DanceGroup_PlayerKickMemberNtf", HandleKickDGMemberNtf);
		EventManager.RemoveL2UEventListener("L2U_Activity_RefreshCompensateTips ", RefreshCompensateTips);
		EventManager.RemoveL2UEventListener<int>("L2U_PlayerActivityCompensateOpenUIRsp", OnHandleShowCompensateUI);
		EventManager.RemoveL2UEventListener("L2U_System_PlayerExpandStaticDataNtf", OnHandleSystemOnOff);
		
		// DetachUIMsgProcessor takes only the ID, so each ID attached in OnDoEnable needs a
		// matching line here.
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_PLAYER_INDIANA_REWARDABLE_NTF);
		
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_PLAYER_STAGE_INFO_NTF);
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_CAMP_UPDATE_NTF);
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_PLAYER_STAGE_RUSH_UPDATE_NTF);
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_DRAMA_THEW_NTF);
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_DRAMA_QUEST_UPDATE_NTF);
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_DRAMA_THEW_COUNTDOWN_RESET_NTF);

		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_ADD_MANUAL_EXP_BY_MONEY_RSP);
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_MANUAL_OPEN_MAIN_UI_RSP);
		DetachUIMsgProcessor((ushort)Protocols.ProtoID.CMD_MANUL_TIPS_CHANGE_INFO_NTF);
	} 
	/// <summary>
	/// The tip dot changes only while activityStatus is true; otherwise it keeps its last state.
	/// Icon visibility follows isActivityIconClose in every case.
	/// </summary>
	void OnHandleManualTipsChangeInfoNtf(Protocols.Protocol netmsg)
	{
		Protocols.ManualTipsInfoNtf msg = netmsg.GetBody() as Protocols.ManualTipsInfoNtf;
		if(msg != null)
		{
			if(msg.activityStatus == true)
			{
				m_ManualTips.SetActive(msg.info.canGetLevelReward || msg.info.exchangeQuestChanged || msg.info.canGetRewardChainTypeList.Count > 0);
			}
			m_ManualIcon.gameObject.SetActive(!msg.isActivityIconClose);
		}
	}
	/// <summary>
	/// Both the add-exp response and the open-main-UI response come here, so the icon is chosen
	/// again for the manual level that may have changed.
	/// </summary>
	void OnHandleManualLevelRsp(Protocols.Protocol netmsg)
	{
		RefreshManualIcon();
	}
	void OnHandleThewCountDownResetNtf(Protocols.Protocol netmsg)
	{
	}
	/// <summary>
	/// The stage info, camp, stage rush, thew and drama quest notifications all just recompute the
	/// drama tip icon's position and visibility. The message body is not read.
	/// </summary>
	void OnHandleDramaQuestUpdateNtf(Protocols.Protocol netmsg)
	{
		RefreshDramaIcon();
	}
	void OnHandleDramaThewNtf(Protocols.Protocol netmsg)
	{
		RefreshDramaIcon();
	}
	void OnHanleStageRushUpdateNtf(Protocols.Protocol netmsg)
	{
		RefreshDramaIcon();
	}
	void OnHandleCampUpdateNtf(Protocols.Protocol netmsg)
	{
		RefreshDramaIcon();
	}
	void OnHandlePlayerStageInfoNtf(Protocols.Protocol netmsg)
	{
		RefreshDramaIcon();
	}
	/// <summary>
	/// Turns the badge on without reading the message body.
	/// </summary>
	void OnHandleIndianaRewardableNtf(Protocols.Protocol netmsg)
	{
		m_TopRightUI.m_LuckTreasureBtn.HasRewardToGet(true);
	}
	/// <summary>
	/// Reading the property creates the hidden sign-in panel if it does not exist yet.
	/// </summary>
	void OnHandlePlayerActivitySevenDayLoginNtf()
	{
		SevenDaySignInControl.RefreshUI();
	}
	/// <summary>
	/// Reads ActivityLogic's cached crazy info, not an event payload. m_HasRecord is read only
	/// after UpdateRewardStatus has received the new days and records, and that value drives the
	/// badge.
	/// </summary>
	void HandleActivityGetInfoListRsp()
	{
		Protocols.PlayerActivityCrazyInfoRsp crazyInfo = ActivityLogic.Instance.GetActivityData().CrazyInfo;
		m_SevemDayCarnivalCtrl.UpdateRewardStatus(crazyInfo.days, crazyInfo.records);
		if(m_SevemDayCarnivalCtrl.m_HasRecord)
		{
			m_HasRecord.SetActive(true);
		}
		else
		{
			m_HasRecord.SetActive(false);
		}
	}
	void OnHandleGoShoppingStreet()
	{
		m_ShoppingStreetBox.SetViewVisble(true);
	}
	void HandleGuideEnabled(bool guideEnabled)
	{
		if(guideEnabled)
		{
			ShowGuide();
		}
		else
		{
			HideGuide();
		}
	}
	/// <summary>
	/// Handles the personal board open/close event. With hide true, it hides the top-right UI, role
	/// brief info, message box, menu bar and mini chat, but only while the player location is
	/// WORLD. With hide false, it restores them without that check.
	/// </summary>
	void HideWorldUI(bool hide)
	{
		if(hide)
		{
			if(GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WORLD)
			{
				SetWorldUI(!hide);
				CommonUI.Instance.MsgBox.HideUI();
				CommonUI.Instance.MenuBar.HideUI();
				CommonUI.Instance.MiniChatControl.HideUI();
			}
		}
		else
		{
			SetWorldUI(!hide);

			CommonUI.Instance.MsgBoxBtn.ShowUI(null, null, false);
			CommonUI.Instance.MenuBar.ShowUI(null, null, false);
			CommonUI.Instance.MiniChatControl.ShowUI(null, null, false);
		}
	}
	/// <summary>
	/// Role brief info is toggled by broadcasting an event, sent in DONT_REQUIRE_LISTENER mode,
	/// instead of calling it directly.
	/// </summary>
	void SetWorldUI(bool visible)
	{
		EventManager.BroadcastU2UEvent<bool>("U2U_Role_BriefInfoUI",visible, MessengerMode.DONT_REQUIRE_LISTENER);
		m_TopRightUI.SetViewVisible(visible);
	}
	void HandleKickDGMemberNtf()
	{
		CommonUI.Instance.MenuBar.RefreshDGIconStatus();
	}
	/// <summary>
	/// The dot is on if a level reward can be claimed, exchange quests have changed or any reward
	/// chain can be claimed. A null chain list counts as empty, and null reward info leaves the dot
	/// off. Example: false, false and a list with 2 entries gives true.
	/// </summary>
	void SetManualIconStatus()
	{
		bool statues = false;
		if (ManualLogic.Instance.m_RewardInfo != null)
		{
			if (ManualLogic.Instance.m_RewardInfo.canGetRewardChainTypeList != null)
			{
				statues = ManualLogic.Instance.m_RewardInfo.canGetLevelReward || ManualLogic.Instance.m_RewardInfo.exchangeQuestChanged || ManualLogic.Instance.m_RewardInfo.canGetRewardChainTypeList.Count > 0;
			}
			else
			{
				statues = ManualLogic.Instance.m_RewardInfo.canGetLevelReward || ManualLogic.Instance.m_RewardInfo.exchangeQuestChanged ? true : false;
			}

		}

		m_ManualTips.SetActive(statues);
	}
	//---
	public void OnClickSignInBtn()
	{
		// Reports behaviour id 6 at most once per role, and only while the guide's current step is
		// the sign-in click. The PlayerPrefs key is the role id followed by the step name; for
		// example, role 1001 gives "1001SignIn_ClickSignInIcon". The sign-in window opens whether
		// or not a report was sent.
		if(SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour))
		{
			if(!PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SignIn_ClickSignInIcon"))
			{
				if(GuideData.Instance.CurrentStep == EGuideStep.SignIn_ClickSignInIcon)
				{
					Protocols.PlayerBehaviourReportReq req = new Protocols.PlayerBehaviourReportReq();
					req.behaviourId = 6;
					GlobalFunc.SendPlayerBehavious(req);
					PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SignIn_ClickSignInIcon", 6);
				}
			}
		}
		
		UIManager.ShowUISync(EWndID.UI_SignIn, null, EWndID.UI_World);
	}
	//---
	public void OnClickSettingBtn()
	{
		// The same once-per-role report as the sign-in button, with key suffix "ClickSetIcon" and
		// id 39. Here the guide step is checked before PlayerPrefs; the result is the same either
		// way.
		if(SystemOnOffData.IsOn(Protocols.SystemOnOffType.PlayerBehaviour))
		{
			if(GuideData.Instance.CurrentStep == EGuideStep.MatchTeach_ClickSetIcon)
			{
				if(!PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClickSetIcon"))
				{
					Protocols.PlayerBehaviourReportReq req = new Protocols.PlayerBehaviourReportReq();
					req.behaviourId = 39;
					GlobalFunc.SendPlayerBehavious(req);
					PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "ClickSetIcon", 39);
				}
			}
		}
		
		UIManager.ShowUISync(EWndID.UI_GameSetting);
	}
	//---
	public void OnMailBtnClick()
	{
		// With email switched off, a not-available tip is shown and no window opens.
		if(!SystemOnOffData.IsOn(Protocols.SystemOnOffType.Email))
		{
			SystemOnOffData.NotAvailableTip();
			return;
		}

		UIManager.ShowUISync(EWndID.UI_Mail, null, GlobalFunc.GetCurSceneWndID());
	}
	//---
	public void OnClickShowExpDouble()
	{
		// Opens the activity center with the double-reward activity preselected through the
		// "SelectedActivity" key.
		Dictionary<string, int> uiData = new Dictionary<string, int>();
		uiData.Add("SelectedActivity", ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.DoubleReward));
		UIManager.ShowUISync(EWndID.UI_ActivityCenter, uiData);
	}
	//---
	public void OnClickShowPawnShopView()
	{
		UIManager.ShowUISync(EWndID.UI_HockShop, null, EWndID.UI_World);
	}
	//---
	public void OnClickOnLineGiftBtn()
	{
		// Same preselection as OnClickShowExpDouble, using the online gift activity's id.
		Dictionary<string, int> uiData = new Dictionary<string, int>();
		int activityId = ActivityLogic.Instance.GetActivityData().TotalOnlineGiftData.ActivityId;
		uiData.Add("SelectedActivity", activityId);
		UIManager.ShowUISync(EWndID.UI_ActivityCenter, uiData);
	}
	//---
	public void OnClickShoppingStreet()
	{
		m_ShoppingStreetBox.SetViewVisble(true);
	}
	//---
    public void OnClickSevenDayLoginBtn()
    {
        // Uses the lazily created sign-in panel, so the first click builds it.
        SevenDaySignInControl.ShowView();
    }
    //---
    public void OnClickRechargeBtn()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }
	//---
	public void OnShowFirstRechargePanel()
	{
		UIManager.ShowUISync(EWndID.UI_ActivityFirstRecharge);
	}
    //--- 
    public void OnClickRouletteBtn()
    {
        UIManager.ShowUISync(EWndID.UI_Roulette, null, EWndID.UI_World);
    }
	
	public void OnClickSecretZoneBtn()
	{
		UIManager.ShowUISync(EWndID.UI_SecretZone, null, EWndID.UI_World);
	}
	//---
	public void OnClickDailyActivityBtn()
	{
		UIManager.ShowUISync(EWndID.UI_DailyActivity, null , EWndID.UI_World);
	}
	//--- 
	public void OnClickPuzzleBtn()
	{
		UIManager.ShowUISync(EWndID.UI_Puzzle, null, EWndID.UI_World);
	}
	//---
	public void OnClickManualBtn()
	{
		// Only sends the request and waits for the open-main-UI response. In this class, that
		// response is handled by OnHandleManualLevelRsp, which refreshes the icon.
		Protocols.ManualOpenMainUIReq req = new Protocols.ManualOpenMainUIReq();
		req.isOpen = true;
		ClientNet.SendMessage(req);
		CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_MANUAL_OPEN_MAIN_UI_RSP);
	}
	//---
	void OnClickActivityCenter()
	{
		UIManager.ShowUISync(EWndID.UI_ActivityCenter);
	}
	//
	void OnHandleGetLineListRSP()
	{
		m_LineCtrl.PrepareShowLineList();
		m_LineCtrl.transform.SetAsLastSibling();
	}
	void OnHandlePlayerActivityListStateNtf()
	{
		RefreshActivityCenterRewardIcon();
	}
	void OnHandlePlayerActivityAvailableRewardsNtf()
	{
		RefreshActivityCenterRewardIcon();
	}
	//获取直连列表
	void OnShowAllLines()
	{
		// Runs as the RoleBrifeInfoUI callback. The reply comes back as
		// L2U_World_PlayerGetLineListRsp and is handled by OnHandleGetLineListRSP.
		Protocols.PlayerGetLineListReq req = new Protocols.PlayerGetLineListReq();
		ClientNet.SendMessage(req);
		CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_SCENE_PLAYER_GET_LINE_LIST_RSP);
	}
	
	public void OnClickDramaTips()
	{
		// Does nothing unless the current scene has a WorldScene component.
		WorldScene scene = MSceneBehaviour.Current.GetComponent<WorldScene>();
		if(scene != null)
		{
			scene.OnShowPlayField();
		}
	}
	
	public void OnClickCanvinalActivityBtn()
	{
		m_SevemDayCarnivalCtrl.PrepareShowView();
		m_SevemDayCarnivalCtrl.transform.SetAsLastSibling();
	}
	
	/// <summary>
	/// Unity does not start a coroutine on an inactive object, hence the early return.
	/// </summary>
	void ShowGuide()
	{
		if(gameObject.activeInHierarchy == false)
		{
			return;
		}
		StartCoroutine(DrawGuide());
	}
	/// <summary>
	/// Frees the shared guide only if this window owns it, meaning it is active and parented to
	/// m_GuideAttachPoint. A guide shown by another window is left alone.
	/// </summary>
	void HideGuide()
	{
		if(CommonUI.Instance.CommonGuide.gameObject.activeSelf && 
			CommonUI.Instance.CommonGuide.transform.parent == m_GuideAttachPoint)
		{
			CommonUI.Instance.CommonGuide.Free();
		}
	}
	/// <summary>
	/// After waiting one frame, the targets' position and rect are read on the next frame, not
	/// inside the triggering call. Each known step maps to one target; any other step draws
	/// nothing.
	/// </summary>
	System.Collections.IEnumerator DrawGuide()
	{
		yield return null;
		if(GuideData.Instance.CurrentStep == EGuideStep.DanceLobby_ClickLobby)
		{
			CommonUI.Instance.CommonGuide.ShowUI(m_GuideAttachPoint, new GuidePosData[] { new GuidePosData(m_GameHallGuidePoint.position, m_GameHallGuidePoint.rect) }, true);
		}
		else if(GuideData.Instance.CurrentStep == EGuideStep.SignIn_ClickSignInIcon)
		{
			CommonUI.Instance.CommonGuide.ShowUI(m_GuideAttachPoint, new GuidePosData[] { new GuidePosData(m_SignInBtn.position, m_SignInBtn.rect) }, true);
		}
		else if(GuideData.Instance.CurrentStep == EGuideStep.SevenDayTarget_ClickAC)
		{
			CommonUI.Instance.CommonGuide.ShowUI(m_GuideAttachPoint, new GuidePosData[] { new GuidePosData(m_ACGuidePoint.position, m_ACGuidePoint.rect) }, true);
		}
		else if(GuideData.Instance.CurrentStep == EGuideStep.Mall_ClickMall)
		{
			CommonUI.Instance.CommonGuide.ShowUI(m_GuideAttachPoint, new GuidePosData[] { new GuidePosData(m_MallGuidePoint.position, m_MallGuidePoint.rect) }, true);
		}
		else if(GuideData.Instance.CurrentStep == EGuideStep.MatchTeach_ClickSetIcon)
		{
			CommonUI.Instance.CommonGuide.ShowUI(m_GuideAttachPoint, new GuidePosData[] { new GuidePosData(m_SetBtn.position, m_SetBtn.rect) }, true);
		}
	}
	public void OnExchangeBtn()
	{
		UIManager.ShowUISync(EWndID.UI_Exchange);
	}
	/// <summary>
	/// Acts only on the platform ID checked here; elsewhere the click does nothing. Reward data is
	/// requested first if it is not yet initialised, and the window opens without waiting for the
	/// reply.
	/// </summary>
	public void OnMMVIPViewBtn()
	{
		if(PCommonLogic.PlatformID == Protocols.EPID.MOMO)
		{
			if(!VipLogic.Instance.IsInitedMMVIPReward)
			{
				LoginLogic.loginLogic.RequestMMVipReward();
			}
			UIManager.ShowUISync(EWndID.UI_MMVIP);
		}
		
	}
	/// <summary>
	/// A null or empty list hides the button and destroys any compensation panel that exists.
	/// Otherwise the button shows the count, so 3 ids give "X3".
	/// </summary>
	void RefreshCompensateTips()
	{
		List<int> activityIds = ActivityLogic.Instance.GetActivityData().CompensateData.GetCompensateList();
	
		if(activityIds == null || activityIds.Count == 0)
		{
			m_BtnCompensate.SetActive(false);
			if(m_CompenstateRewardControl != null)
			{
				Destroy(m_CompenstateRewardControl.gameObject);
				m_CompenstateRewardControl = null;
			}
		}
		else
		{
			m_BtnCompensate.SetActive(true);
			m_TxtCompensateNum.text = "X"+activityIds.Count;
		}
	}
	/// <summary>
	/// Each click handles only the first id. If its data is cached, the panel opens at once.
	/// Otherwise the open-UI request is sent, and the L2U_PlayerActivityCompensateOpenUIRsp event
	/// later calls OnHandleShowCompensateUI with the id.
	/// </summary>
	public void OnClickCompensate()
	{
		List<int> activityIds = ActivityLogic.Instance.GetActivityData().CompensateData.GetCompensateList();
	
		if(activityIds != null && activityIds.Count > 0)
		{
			int activityId = activityIds[0];
			if(ActivityLogic.Instance.GetActivityData().CompensateData.HasTheCompensate(activityId))
			{
				OnHandleShowCompensateUI(activityId);
			}
			else
			{
				//Request Gift
				Protocols.PlayerActivityCompensateOpenUIReq req = new Protocols.PlayerActivityCompensateOpenUIReq();
				req.activityId = activityIds[0];
				ClientNet.SendMessage(req);
				CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PLAYER_ACTIVITY_Compensate_OpenUI_RSP);
			}
		}
	}
	/// <summary>
	/// The panel is created once under m_CompensateUIAttachPoint and reused. RefreshCompensateTips
	/// destroys it when the list becomes empty, and the next call here creates it again.
	/// </summary>
	public void OnHandleShowCompensateUI(int activityId)
	{
		if(m_CompenstateRewardControl == null)
		{
			m_CompenstateRewardControl = Object.Instantiate(m_PreCompensateUI);
			m_CompenstateRewardControl.transform.SetParent(m_CompensateUIAttachPoint);
			GlobalFunc.InitialTransform(m_CompenstateRewardControl.transform);
		}
	
		if(m_CompenstateRewardControl != null)
		{
			m_CompenstateRewardControl.InitUI(activityId);
		}
		else
		{
			GlobalFunc.LogError("m_CompenstateRewardControl is null");
		}
	}
	void OnHandleSystemOnOff()
	{
		SetSystemOnOff();
	}

	/// <summary>
	/// Month card and manual icon visibility follow the server switches. When the manual is on and
	/// a matching icon entry exists, RefreshManualIcon hides the icon again until Update applies
	/// the loaded sprite.
	/// </summary>
	void SetSystemOnOff()
	{
		m_MonthCardBtn.gameObject.SetActive(SystemOnOffData.IsOn(Protocols.SystemOnOffType.MonthCard));
		m_ManualIcon.gameObject.SetActive(SystemOnOffData.IsOn(Protocols.SystemOnOffType.Manual));
		if(SystemOnOffData.IsOn(Protocols.SystemOnOffType.Manual))
		{
			RefreshManualIcon();

		}
	}
	/// <summary>
	/// Places the badge over the scene object named "ActivityCenter_6". Its world position is
	/// projected into canvas coordinates, shifted by (-65, 35) and bobbed toward a point 10 units
	/// higher with a looping ping-pong tween. The badge is hidden if there are no rewards or no
	/// such active object.
	/// </summary>
	void RefreshActivityCenterRewardIcon()
	{
		if(ActivityLogic.Instance.GetActivityData().HasAvailableRewardsInCenter())
		{
			WorldItem[] items = GameObject.FindObjectsOfType<WorldItem>();
			for(int i=0;i<items.Length;++i)
			{
				if(items[i].name.Equals("ActivityCenter_6"))
				{
					m_ActivityCenterRewardIcon.GetComponent<RectTransform>().anchoredPosition = GlobalFunc.WorldToCanvasPos(MSceneBehaviour.Current.CurSceneCamera, UICanvas, items[i].transform.position)
						+ new Vector2(-65, 35);
					TweenPosition.Tween(m_ActivityCenterRewardIcon, m_ActivityCenterRewardIcon.GetComponent<RectTransform>().anchoredPosition3D + new Vector3(0f, 10f, 0f), true, EaseType.Linear, LoopType.Pingpong, 0.8f);
					m_ActivityCenterRewardIcon.SetActive(true);
					return;
				}
			}
		}
		m_ActivityCenterRewardIcon.SetActive(false);
	}
	/// <summary>
	/// Walks the entries from the highest key down and takes the first one whose ManualLevel is
	/// reached by the logic level or the player attribute level. Example: keys 1, 2, 3 with levels
	/// 0, 10, 20 and a player level of 12 pick key 2. Selection follows key order, not level order.
	/// If no entry matches, nothing changes.
	/// </summary>
	void RefreshManualIcon()
	{
		Dictionary<int, StaticData.ManulEntranceIconConf> iconConf = ManualLogic.Instance.m_DicManualIconConf;
		if(iconConf != null)
		{
			var result = (from pair in iconConf orderby pair.Key descending select pair);
			foreach (var pair in result)
			{
				if(ManualLogic.Instance.m_ManualLevel >= pair.Value.ManualLevel || GamePlayer.MainPlayer.PlayerAttr.AttrData.ManualLevel >= pair.Value.ManualLevel)
				{
					// The previous atlas is released only after the new one is requested. If the
					// matching entry has an empty path or name, no loader is kept.
					var oldLoader = m_AtlasLoader;
					m_AtlasLoader = null;
					if (!string.IsNullOrEmpty(pair.Value.LittleIconPath) && !string.IsNullOrEmpty(pair.Value.LittleIconName))
					{
						m_AtlasLoader = AtlasLoader.LoadAtlas(pair.Value.LittleIconPath);
						m_IconName = pair.Value.LittleIconName;
					}
					if (oldLoader != null)
					{
						oldLoader.ReleaseAtlas();
					}
					m_ManualIcon.gameObject.SetActive(false);
					m_IconSet = false;
					
					break;
				}
			}
		}
	}
	/// <summary>
	/// Uses the same placement as the activity-center badge, for "PlayField_9". With viewport y
	/// below 0.6 (near the bottom), the icon sits on the projected point; otherwise it is offset by
	/// (-65, -35). Alpha is reset to 1 before the ping-pong fade to 0, so every refresh starts
	/// fully visible.
	/// </summary>
	void RefreshDramaIcon()
	{
		if(DramaLogic.Instance.HasTipsToShow())
		{
			WorldItem[] items = GameObject.FindObjectsOfType<WorldItem>();
			for(int i=0;i<items.Length;++i)
			{
				if(items[i].name.Equals("PlayField_9"))
				{
					//处理世界采矿场入口图标位置错误问题
					Vector2 tempWVP = MSceneBehaviour.Current.CurSceneCamera.WorldToViewportPoint(items[i].transform.position);
					if(tempWVP.y < 0.6f)
					{
						//底部
						m_DramaTipsIcon.GetComponent<RectTransform>().anchoredPosition = GlobalFunc.WorldToCanvasPos(MSceneBehaviour.Current.CurSceneCamera, UICanvas, items[i].transform.position);
					}
					else
					{
					m_DramaTipsIcon.GetComponent<RectTransform>().anchoredPosition = GlobalFunc.WorldToCanvasPos(MSceneBehaviour.Current.CurSceneCamera, UICanvas, items[i].transform.position)
						+ new Vector2(-65, -35);
					}
					Color oldColor = m_DramaChangeIcon.color;
					oldColor.a = 1;
					m_DramaChangeIcon.color = oldColor;
					TweenAlpha.Tween(m_DramaChangeIcon.gameObject, 0f, EaseType.Linear, LoopType.Pingpong, 1f);
					m_DramaTipsIcon.SetActive(true);
					return;
				}
			}
		}
		m_DramaTipsIcon.SetActive(false);
	}
	/// <summary>
	/// The badge shows when any chest has the ALLOW_REWARD status. A null chest list leaves it off.
	/// ReadyToShow also calls this directly.
	/// </summary>
	void OnHandlePlayerActivityDailyActivityStateNtf()
	{
		DailyActivityData m_Data = ActivityLogic.Instance.GetActivityData().DailyActivityData;
		
		List<Protocols.DailyActivityChest> Chests = m_Data.Chests;
		bool HasReward = false;
		if(Chests != null)
		{
			for(int i=0;i<Chests.Count;i++)
			{
				if(Chests[i].status == (int)EDailyActivityChestStatus.ALLOW_REWARD)
				{
					HasReward = true;
					break;
				}
			} 
		}
		
		m_HasDailyActivityReward.gameObject.SetActive(HasReward);
	}
	/// <summary>
	/// These three buildings only show an OK tip box, with text built from two SystemTips entries.
	/// </summary>
	void OnHandleShowPhotoStudio()
	{
		CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("World_Building_UnderConstruction", SystemTips.GetTipsContent("World_Building_PhotoStudio")), string.Empty), null);
	}
	void OnHandleShowExhibitionHall()
	{
		CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("World_Building_UnderConstruction", SystemTips.GetTipsContent("World_Building_ExhibitionHall")), string.Empty), null);
	}
	void OnHandleShowPlayField()
	{
		CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("World_Building_UnderConstruction", SystemTips.GetTipsContent("World_Building_PlayField")), string.Empty), null);
	}
	//
	void OnHandleOpenGBUI()
	{
		// The first event creates the box through the lazy property; later events reuse it.
		GBBox.ShowView();
	}
	void OnHandleOpenGBossUI()
	{
		GBossBox.ShowView();
	}
	/// <summary>
	/// Polls every frame until the atlas requested by RefreshManualIcon is ready. It then applies
	/// the sprite once, or hides the icon and logs if the name is missing, and sets m_IconSet to
	/// stop polling. Nothing happens while the icon is closed or no loader is held.
	/// </summary>
	void Update()
	{
		if(!ManualLogic.Instance.m_CloseIconStatus)
		{
			if(!m_IconSet)
			{
				if(m_AtlasLoader != null && m_AtlasLoader.AssetReady)
				{
					var sp = m_AtlasLoader.GetSprite(m_IconName);
					if (sp != null)
					{
						m_ManualIcon.sprite = sp;
						m_ManualIcon.gameObject.SetActive(true);
						m_ManualIcon.SetNativeSize();
					}
					else
					{
						m_ManualIcon.gameObject.SetActive(false);
						GlobalFunc.LogError(m_IconName + " is not exist in atlas:" + m_AtlasLoader.AtlasName);
					}
					m_IconSet = true;
				}
			}
		}
	}
}
