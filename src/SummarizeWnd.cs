/*
 * Shows the end-of-stage results screen: it takes the stage-end notification, builds the ranking
 * view for the room's team mode, shows song details, selects a player's score to display, shows
 * dancer models, and in free mode lists the local player's rewards. A group-war result arrives
 * wrapping the same notification, and it is kept so the window can return to the guild battle
 * scene afterwards. PrepareToShow fills m_StagePlayerInfo and the team and winner fields, and
 * ReadyToShow, the click handler and the player-leave handler all read them, so ReadyToShow must
 * run after PrepareToShow. Enabling the window starts a countdown whose expiry leaves the dance
 * room, unless the share button stops it.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class SummarizeWnd : UIWindow
{
	#region AUTODESIGNER
	[SerializeField] Text m_SecondsText;
	[SerializeField] Text m_SongNameTxt;
	[SerializeField] Text m_BPMText;
	[SerializeField] Image[] m_SongDifArray = new Image[3];
	[SerializeField] RectTransform m_ItemContainer;
	[SerializeField] GameObject m_RewardItemPrefab;

	[SerializeField] MyScoresInfo m_MyScoreInfo;
	[SerializeField] RankModelView m_RankModelView;
	/// <summary>
	/// Indexed by team mode: 0 free, 1 normal team, 2 lover team; PrepareToShow activates exactly
	/// one.
	/// </summary>
	[SerializeField] GameObject[] m_TitleDesc;
	/// <summary>
	/// Index 0 holds free-mode score rows and index 1 holds team rows, matching the prefabs at the
	/// same index in m_RankItemPrebs.
	/// </summary>
	[SerializeField] RectTransform[] m_RankItemContainers;
	[SerializeField] GameObject[] m_RankItemPrebs;
	[SerializeField] GameObject m_ScreenShotPrefab;
	/// <summary>
	/// Two slots: slot 0 shows the higher-scoring (winning) lover team and slot 1 the other, hidden
	/// when only one team exists.
	/// </summary>
	[SerializeField] TrueLoveRankItem[] m_TrueLoveRankItem;
	#endregion

	/// <summary>
	/// Update only counts down while this is true; OnClickCamera clears it and OnDoEnable sets it
	/// again.
	/// </summary>
	bool autoClose = true; //是否打开倒计时自动关闭

	/// <summary>
	/// Pool of reward views that is only grown, never shrunk; the first m_UpgradeRewards.Count
	/// entries are active and line up by index with m_UpgradeRewards.
	/// </summary>
	private List<CommonItemBrief> m_VipRewardItems = new List<CommonItemBrief>();

	private CaptureScreenShotElem m_CaptureScreenShotToShareElem;

	/// <summary>
	/// Pooled score rows reused by list position; rows beyond the current player count are hidden,
	/// not destroyed.
	/// </summary>
	private List<ScoreRankItem> m_ScoreRankItems = new List<ScoreRankItem>();
	/// <summary>
	/// Team rows keyed by team id, so a team keeps the same row object across shows.
	/// </summary>
	private Dictionary<TeamId,TeamRankItem> m_TeamRankItems = new Dictionary<TeamId, TeamRankItem>();

	private ulong m_CurPlayerId;

	/// <summary>
	/// Rebuilt on every PrepareToShow; holds only players from the notification that the wait room
	/// knows and who are not audience, and RemoveItemByPlayerId drops players who leave.
	/// </summary>
	private Dictionary<ulong, EndStagePlayerInfo> m_StagePlayerInfo; //eg: m_StagePlayerInfo[roleId] = EndStagePlayerInfo

	/// <summary>
	/// Built only in free mode: the role experience entry comes first, followed by any items from
	/// the result.
	/// </summary>
	private List<GameItemBase> m_UpgradeRewards;
	private TeamId m_ShowTeamId;
	private ELoveTeamType m_ShowLoveTeamType;
	/// <summary>
	/// Countdown start time; float.MaxValue means no pending deadline, which is how Update fires
	/// the leave only once.
	/// </summary>
	private float m_fAutoTime = float.MaxValue;
	/// <summary>
	/// Example: with m_fAutoTime 100 the leave fires on the first frame after 110, and at time
	/// 103.4 the label shows (int)(10 - 3.4) = 6.
	/// </summary>
	private float m_fStrTime = 10.0f;//开启倒计时关闭后的时间
	private eStageKind m_StageKind;
	private DanceGroupWarChallengeResultNtf m_GuildBattleResult; //公会对战
	/// <summary>
	/// Taken from the first entry of listTeam, which this window treats as the winning team.
	/// </summary>
	private TeamId m_WinTeamId;
	/// <summary>
	/// Set to the lover team with the higher total score, or to the only team present.
	/// </summary>
	private ELoveTeamType m_WinType;

	void Start ()
	{
		// Restarts the countdown and moves the window to the last sibling so it draws above its
		// siblings; dancers are returned to a standing pose.
		m_fAutoTime = Time.time;
		transform.SetAsLastSibling();
		List<WaitRoomPlayerInfo> dancerList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
		for (int i = 0; i < dancerList.Count; i++)
		{
			dancerList[i].PlayerBody.RoleAni.PlayerJustStand();
		}
	}

	void Update()
	{
		if (!autoClose)
		{
			return;
		}

		// Once fired, m_fAutoTime becomes float.MaxValue, so the deadline is not reached again
		// until OnDoEnable resets it.
		if (Time.time > m_fStrTime + m_fAutoTime)
		{
			OnLeaveDanceRoom();
			m_fAutoTime = float.MaxValue;
		}
        // The cast truncates the remaining seconds toward zero before the localized suffix is
        // appended.
        m_SecondsText.text = (int)((m_fStrTime - (Time.time - m_fAutoTime)))+ SystemTips.GetTipsContent("Match_CountDown");
	}

	public void OnLeaveDanceRoom()
	{
		// Group war: sends a leave request, then enters the guild battle scene using the result
		// stored in PrepareToShow.
		if (m_StageKind == eStageKind.StageKindGroupWar)
		{
			//公会对战返回
			PlayerLeaveSceneReq leaveSceneReq = new PlayerLeaveSceneReq();
			ClientNet.SendMessage(leaveSceneReq);
			GuildBattleLogic.Instance.EnterGBScene(m_GuildBattleResult);
		}
		else
		{
			//普通返回
			GameMain.maingame.StartCoroutine(WaitRoomLogic.waitRoomlogic.EnterWaitingRoom(GlobalDefine.s_CurPlayerLocation));
		}
	}

	protected override void PrepareToShow(System.Object uiData)
	{
		// m_CurPlayerId is reset to 0 so the first OnClickScoreRankItem call in ReadyToShow counts
		// as a change and refreshes the view.
		m_StagePlayerInfo = new Dictionary<ulong, EndStagePlayerInfo>();
		m_CurPlayerId = 0;
		// uiData is either an EndStageNtf or a DanceGroupWarChallengeResultNtf whose stageInfo
		// carries the same data; if it is neither, the player map stays empty.
		EndStageNtf ntfData = uiData as EndStageNtf;
		if (ntfData == null)
		{
			DanceGroupWarChallengeResultNtf tempData = uiData as DanceGroupWarChallengeResultNtf;
			if (tempData != null)
			{
				m_GuildBattleResult = tempData;
				ntfData = m_GuildBattleResult.stageInfo;
			}
		}

		if (ntfData != null)
		{
			// On timeout, if the local player is still a dancer in the room, a single OK tips box
			// is shown.
			if (ntfData.is_time_out)
			{
				WaitRoomPlayerInfo roleInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
				//如果自己没点退出就自动退出
				if (roleInfo != null && roleInfo.IsStatus(EDanceScenePlayerStatus.Dancer))
				{
					CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("SummarizeOverTime"),string.Empty,null,false),null, true);
				}
			} 

			m_StageKind = ntfData.stageKind;

			//m_StagePlayerInfo
			List<EndStagePlayerInfo> playerInfos = ntfData.listPlayer;
			// Dictionary.Add throws if listPlayer contains the same id twice.
			for (int i = 0; i < playerInfos.Count; i++)
			{
				WaitRoomPlayerInfo  dancerInfo = WaitRoomLogic.waitRoomlogic.GetPlayerById(playerInfos[i].id);
				//观众不在排名中显示
				if (dancerInfo != null && !dancerInfo.IsStatus(EDanceScenePlayerStatus.Audiance))
				{
					m_StagePlayerInfo.Add(playerInfos[i].id, playerInfos[i]);
				}
			}

			//排名UI生成
			if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.FREE)
			{
				// In free mode each row's rank is its position in this list.
				CreateScoreRankItems(new List<EndStagePlayerInfo>(m_StagePlayerInfo.Values));
			}
			else if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM && ntfData.listTeam != null)
			{
				CreateTeamRankItems(ntfData.listTeam,m_StagePlayerInfo);
				m_ShowTeamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
				// If the local player is on no team, the models shown are those of the winning
				// team.
				m_WinTeamId = ntfData.listTeam[0].teamId;
				if (m_ShowTeamId == TeamId.None)
				{
					m_ShowTeamId = m_WinTeamId;
				}
			}
			else if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
			{
				CreateTrueLoveItems(ntfData.lover_team1,ntfData.lover_team2);
			}
		}

		// Passing null tells the score panel the local player has no result, as when they are
		// audience.
		if (m_StagePlayerInfo.ContainsKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
		{
			m_MyScoreInfo.InitMyScoreInfo(m_StagePlayerInfo[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId]);
		}
		else
		{
			m_MyScoreInfo.InitMyScoreInfo(null);
		}

		DanceSceneMutableInfo mutableInfo = WaitRoomLogic.waitRoomlogic.BriefInfo.info;
		RoomMusicInfo roomMusicInfo = MatchLogic.matchlogic.MatchMusicInfo;
		if (roomMusicInfo != null)
		{
			m_SongNameTxt.text = roomMusicInfo.MusicName;
			m_BPMText.text = roomMusicInfo.MusicBpm.ToString();
		}
		//歌曲难度
		for (int i = 0; i < m_SongDifArray.Length; i++)
		{
			// The difficulty value sets how many icons are lit: 2 activates icons 0 and 1 and
			// hides icon 2.
			m_SongDifArray[i].gameObject.SetActive(i < (int)mutableInfo.difficulty);
		}
		
		m_TitleDesc[0].SetActive(WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.FREE);
		m_TitleDesc[1].SetActive(WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM);
        m_TitleDesc[2].SetActive(WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM);

		//任务上报
		if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && m_StagePlayerInfo.ContainsKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
		{
			//舞蹈心情
			Protocols.QuestInfoBody body =QuestLogic.Instance.GetQuestInfoBodyByTemplateId( 151 );
			if(null != body && (int)AcceptedQuestStatus.Submitted != body.Status )
			{
				Protocols.PlayerBehaviourReportReq req = new Protocols.PlayerBehaviourReportReq();
				req.behaviourId = 75;
				req.param1 = m_StagePlayerInfo[GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId].mark;
				GlobalFunc.SendPlayerBehavious(req);
			}
		}
	}

	protected override void ReadyToShow(System.Object uiData)
	{
		// Attaches the shared common panels to this window's canvas; AlreadyHide frees or
		// unregisters the same set.
		CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
		CommonUI.Instance.BuffTips.AttachTo(UICanvas.transform, true);
		CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
		CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
		CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
		CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
		CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);


		//默认选中模型
		List<ulong> playerIdList = new List<ulong>(m_StagePlayerInfo.Keys);

		// Lover mode selects the other member of the local player's pair with loveType true; a
		// local player in neither pair gets 0, which shows no other player.
		if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
		{
			//爱情天使恶魔
			if (WaitRoomLogic.waitRoomlogic.AngelTeam != null && WaitRoomLogic.waitRoomlogic.AngelTeam.Contains(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
			{
				if (WaitRoomLogic.waitRoomlogic.AngelTeam.Left == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
				{
					OnClickScoreRankItem(WaitRoomLogic.waitRoomlogic.AngelTeam.Right, true);
				}
				else
				{
					OnClickScoreRankItem(WaitRoomLogic.waitRoomlogic.AngelTeam.Left, true);
				}
			}
			else if (WaitRoomLogic.waitRoomlogic.DemonTeam != null && WaitRoomLogic.waitRoomlogic.DemonTeam.Contains(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
			{
				if (WaitRoomLogic.waitRoomlogic.DemonTeam.Left == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
				{
					OnClickScoreRankItem(WaitRoomLogic.waitRoomlogic.DemonTeam.Right, true);
				}
				else
				{
					OnClickScoreRankItem(WaitRoomLogic.waitRoomlogic.DemonTeam.Left, true);
				}
			}
			else
			{
				OnClickScoreRankItem(0, true);
			}
		}
		else
		{
			//常规
			if (playerIdList.IndexOf(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId) == 0)
			{
				if (playerIdList.Count > 1)
				{
					//默认显示第二名(只有一个的时候显示自己,其他情况都跳过自己)
					OnClickScoreRankItem(playerIdList[1]);
				}
				else
				{
					OnClickScoreRankItem(playerIdList[0]);
				}
			}
			else
			{
				OnClickScoreRankItem(playerIdList.Count > 0 ? playerIdList[0] : 0);
			}
		}


		//模型展示
		if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.FREE)
		{
			ulong playerId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
			PlayerAttrData attrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;

			//升级系统奖励界面
			EndStagePlayerInfo result = null;
			// Recreated on each show, so rewards from a previous stage do not carry over.
			m_UpgradeRewards = new List<GameItemBase>();
			if (m_StagePlayerInfo.TryGetValue(playerId, out result))
			{
				GameResourceItem expItem = new GameResourceItem();
				expItem.amount = result.exp;
				expItem.type = GameResourceTypes.RoleExp;
				m_UpgradeRewards.Add(expItem);

				if (result.listItem != null)
				{
					m_UpgradeRewards.AddRange(RewardItem.CreateAndFill(result.listItem.Cast<ICommonGameItem>
				().ToList()).GetRewardItems(attrData.Sex));
				}
			}

			// Must follow the list build above, because it sizes and fills the reward views from
			// m_UpgradeRewards.
			CheckCreateUpgradeRewardItem();

			List<PlayerAttrData> _models = new List<PlayerAttrData>();
			_models.Add(attrData);
			m_RankModelView.ShowTeamModels(_models, playerIdList.IndexOf(playerId) == 0);
		}
		else if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM && m_ShowTeamId != TeamId.None)
		{
			List<PlayerAttrData> teamAttr = new List<PlayerAttrData>();
			foreach (var pair in m_StagePlayerInfo)
			{
				if (pair.Key == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
				{
					// The local player's own attribute data is used directly; other players'
					// attributes are decoded from their wait-room info and merged into a new
					// object.
					teamAttr.Add(GamePlayer.MainPlayer.PlayerAttr.AttrData);
				}
				else
				{
					if (WaitRoomLogic.waitRoomlogic.GetTeamIdById(pair.Key) == m_ShowTeamId)
					{
						PlayerAttrData attr = new PlayerAttrData();
						PlayerAttrClientNtf cntf = WaitRoomLogic.waitRoomlogic.GetPlayerById(pair.Key).PlayerInfo.attrs;
						cntf.Decode();
						attr.Merge(cntf.AttrsDict);
						teamAttr.Add(attr);
					}
				}
			}

			// The flag tells the model view whether the team shown is the winning team.
			m_RankModelView.ShowTeamModels(teamAttr, m_ShowTeamId == m_WinTeamId);
		}
		//爱情试炼团队模型
		else if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
		{
			List<PlayerAttrData> teamAttr = new List<PlayerAttrData>();
			// Same gathering as normal team mode, but players are matched by lover camp instead of
			// team id.
			foreach (KeyValuePair<ulong, EndStagePlayerInfo> pair in m_StagePlayerInfo)
			{
				if (pair.Key == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
				{
					teamAttr.Add(GamePlayer.MainPlayer.PlayerAttr.AttrData);
				}
				else
				{
					if (WaitRoomLogic.waitRoomlogic.GetLoveTeamTypeById(pair.Key) == m_ShowLoveTeamType)
					{
						PlayerAttrData attr = new PlayerAttrData();
						PlayerAttrClientNtf cntf = WaitRoomLogic.waitRoomlogic.GetPlayerById(pair.Key).PlayerInfo.attrs;
						cntf.Decode();
						attr.Merge(cntf.AttrsDict);
						teamAttr.Add(attr);
					}
				}
			}
			
			m_RankModelView.ShowTeamModels(teamAttr, m_ShowLoveTeamType == m_WinType);
		}
	}

	protected override void AlreadyHide()
	{
		CommonUI.Instance.ItemDetailView.Free();
		CommonUI.Instance.BuffTips.Free();
		CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
		CommonUI.Instance.ClothView.Free();
		CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
		CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
		CommonUI.Instance.ChangeRemarkName.Free();

		// Removes the models ReadyToShow created, so the next show starts from none.
		m_RankModelView.RemoveModels();
	}

	/// <summary>
	/// An id of 0 clears the other player's panel; clicking the current id again does nothing;
	/// otherwise every row's Checked state is recomputed and the matching result, or null if
	/// absent, is shown.
	/// </summary>
	private void OnClickScoreRankItem(ulong playerId,bool loveType = false)
	{
		if (playerId == 0)
		{
			m_MyScoreInfo.RefreshOthersScoreInfo(null, loveType);
			return;
		}

		if (m_CurPlayerId != playerId)
		{
			m_CurPlayerId = playerId;

			for (int i = 0; i < m_ScoreRankItems.Count; i++ )
			{
                m_ScoreRankItems[i].Checked = m_ScoreRankItems[i].PlayerId == m_CurPlayerId;

			}

			EndStagePlayerInfo info = null;
			// An id missing from the map, such as a player who left, refreshes the panel with
			// null.
			if (m_StagePlayerInfo.ContainsKey(m_CurPlayerId))  info = m_StagePlayerInfo[m_CurPlayerId];
			m_MyScoreInfo.RefreshOthersScoreInfo(info, loveType);
		}
	}

    /// <summary>
    /// Handles the player-leave event. The break matters: removing from the dictionary during the
    /// foreach invalidates its enumerator, so the loop must stop right after Remove.
    /// </summary>
    void RemoveItemByPlayerId(ulong playerId)
    {
        foreach (var item in m_StagePlayerInfo)
        {
            if (item.Value.id == playerId)
            {
                m_StagePlayerInfo.Remove(playerId);
                break;
            }
        }

        // Free mode rebuilds the rows so lower ranks move up; normal team mode removes the player
        // from their team row; lover mode changes only the map.
        if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.FREE)
        {
            List<EndStagePlayerInfo> listPlayer = new List<EndStagePlayerInfo>(m_StagePlayerInfo.Values);
            CreateScoreRankItems(listPlayer);
        }
        else if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM)
        {
            TeamId teamId = WaitRoomLogic.waitRoomlogic.GetTeamIdById(playerId);
            if (m_TeamRankItems.ContainsKey(teamId))
            {
                m_TeamRankItems[teamId].RemovePlayer(playerId);
            }
        }
    }

	/// <summary>
	/// Sizes the reward view pool to the reward count. Example: 5 pooled and 3 rewards activate
	/// views 0 to 2 and hide views 3 and 4; 2 pooled and 3 rewards activate both and instantiate a
	/// third.
	/// </summary>
	private void CheckCreateUpgradeRewardItem()
	{
		if (m_VipRewardItems.Count > m_UpgradeRewards.Count)
		{
			for (int i = 0; i < m_UpgradeRewards.Count; i++)
			{
				m_VipRewardItems[i].gameObject.SetActive(true);
			}

			for (int i = m_UpgradeRewards.Count; i < m_VipRewardItems.Count; i++)
			{
				m_VipRewardItems[i].gameObject.SetActive(false);
			}

		}
		else
		{
			// This branch also covers equal counts, where every pooled view is activated.
			int count = m_VipRewardItems.Count;
			for (int i = 0; i < m_UpgradeRewards.Count; i++)
			{
				if (i < count)
				{
					m_VipRewardItems[i].gameObject.SetActive(true);
				}
				else
				{
					GameObject itemGameObject = GameObject.Instantiate(m_RewardItemPrefab.gameObject);
					m_VipRewardItems.Add(itemGameObject.GetComponent<CommonItemBrief>());
				}
			}
		}

		// Active views are the first m_UpgradeRewards.Count entries, so index i in both lists
		// refers to the same reward.
		for (int i = 0; i < m_VipRewardItems.Count; i++)
		{
			if (m_VipRewardItems[i].gameObject.activeSelf)
			{
				CommonItemBrief item = m_VipRewardItems[i];
				Transform itemTransform = item.gameObject.transform;
				itemTransform.SetParent(m_ItemContainer);
				itemTransform.localPosition = Vector3.zero;
				itemTransform.localScale = Vector3.one;

				// Only the NormalItem and Resource catalogs get an InitItem call.
				if (m_UpgradeRewards[i].catalog == EItemCatalogues.NormalItem)
				{
					GameNormalItem info = (GameNormalItem)m_UpgradeRewards[i];
					item.InitItem(new CommonItemInfo() { ItemId = info.ItemId, Count = info.ItemCount, LeftTime = info.ItemDuration }, false, true);
					item.SetViewVisible(true);
				}else if(m_UpgradeRewards[i].catalog == EItemCatalogues.Resource)
				{
					GameResourceItem info = (GameResourceItem)m_UpgradeRewards[i];
					item.InitItem(new CommonItemInfo() { ItemId = info.ItemId, Count = info.ItemCount, LeftTime = info.ItemDuration }, false, true);
					item.SetViewVisible(true);
				}
			}
		}

	}

	/// <summary>
	/// Hides every team row, then reuses or creates one per team in listTeam order; teams not in
	/// this result stay hidden.
	/// </summary>
	private void CreateTeamRankItems(List<EndStageTeamInfo> teamInfos,Dictionary<ulong,EndStagePlayerInfo> playerInfos)
	{
		foreach (TeamRankItem oldItem in m_TeamRankItems.Values)
		{
			oldItem.gameObject.SetActive(false);
		}
		for (int i = 0; i < teamInfos.Count; i++)
		{
			TeamRankItem teamRankItem;
			if (m_TeamRankItems.ContainsKey(teamInfos[i].teamId))
			{
				teamRankItem = m_TeamRankItems[teamInfos[i].teamId];
			}
			else
			{
				GameObject rankItemObj = GameObject.Instantiate(m_RankItemPrebs[1], Vector3.zero, Quaternion.identity);
				rankItemObj.transform.SetParent(m_RankItemContainers[1]);
				rankItemObj.transform.localPosition = Vector3.zero;
				rankItemObj.transform.localScale = Vector3.one;

				teamRankItem = rankItemObj.GetComponent<TeamRankItem>();
				m_TeamRankItems.Add(teamInfos[i].teamId, teamRankItem);
			}

			// Members are matched by their current wait-room team id, not by anything in the team
			// result.
			List<EndStagePlayerInfo> infoTeam = new List<EndStagePlayerInfo>();
			foreach (var pair in playerInfos)
			{
				if(WaitRoomLogic.waitRoomlogic.GetTeamIdById(pair.Key)  == teamInfos[i].teamId)
				{
					infoTeam.Add(pair.Value);
				}
			}

			// The first team in the list is flagged as the winner.
			teamRankItem.RefreshUI(teamInfos[i], infoTeam, i == 0);
			teamRankItem.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The higher total score goes to slot 0 and becomes m_WinType; on a tie the angel team goes
	/// left because the comparison is strict. Example: angel 900 and demon 1200 put the demon team
	/// left.
	/// </summary>
	private void CreateTrueLoveItems(EndStageLoverTeamInfo engel, EndStageLoverTeamInfo demon)
    {
        if (demon != null && engel != null)
		{
			//需要互换左右方
			EndStageLoverTeamInfo leftTeam = engel.total_score < demon.total_score ? demon : engel;
			ELoveTeamType leftTeamType = engel.total_score < demon.total_score ? ELoveTeamType.Demon : ELoveTeamType.Angel;
			EndStageLoverTeamInfo rightTeam = engel.total_score < demon.total_score ? engel : demon;
			ELoveTeamType rightTeamType = engel.total_score < demon.total_score ? ELoveTeamType.Angel : ELoveTeamType.Demon;

			m_TrueLoveRankItem[0].InitUI(leftTeam, leftTeamType, m_StagePlayerInfo);
			m_TrueLoveRankItem[0].SetVisible(true);
			m_TrueLoveRankItem[1].InitUI(rightTeam, rightTeamType, m_StagePlayerInfo);
			m_TrueLoveRankItem[1].SetVisible(true);
			m_WinType = leftTeamType;
		}
		else if (demon == null && engel != null)
		{
			m_TrueLoveRankItem[0].InitUI(engel, ELoveTeamType.Angel, m_StagePlayerInfo);
			m_TrueLoveRankItem[0].SetVisible(true);
			m_TrueLoveRankItem[1].SetVisible(false);
			m_WinType = ELoveTeamType.Angel;
		}
		else if (demon != null && engel == null)
		{
			m_TrueLoveRankItem[0].InitUI(demon, ELoveTeamType.Demon, m_StagePlayerInfo);
			m_TrueLoveRankItem[0].SetVisible(true);
			m_TrueLoveRankItem[1].SetVisible(false);
			m_WinType = ELoveTeamType.Demon;
		}
		else
		{
			// When both teams are null the method returns before m_ShowLoveTeamType is updated.
			GlobalFunc.LogError("engelTeamInfo is null");
			return;
		}

		//默认选中播放的阵营
		m_ShowLoveTeamType = WaitRoomLogic.waitRoomlogic.GetLoveTeamTypeById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);

		if (m_ShowLoveTeamType == ELoveTeamType.None)
		{
			m_ShowLoveTeamType = m_WinType;
		}
	}

	/// <summary>
	/// Reuses rows by index, creates missing rows from prefab 0 under container 0, and hides the
	/// extras. Example: 4 pooled rows and 2 dancers refresh 2 rows and hide 2.
	/// </summary>
	private void CreateScoreRankItems(List<EndStagePlayerInfo> dancerList)
	{
		for (int i = 0; i < dancerList.Count; i++)
		{
            EndStagePlayerInfo result = dancerList[i];
            WaitRoomPlayerInfo playerData = WaitRoomLogic.waitRoomlogic.GetPlayerById(result.id);

            ScoreRankItem item;
			if (i < m_ScoreRankItems.Count)
            {
				item = m_ScoreRankItems[i];
            }
            else
            {
                GameObject rankItemObj = GameObject.Instantiate(m_RankItemPrebs[0], Vector3.zero, Quaternion.identity);
                rankItemObj.transform.SetParent(m_RankItemContainers[0]);
                rankItemObj.transform.localPosition = Vector3.zero;
                rankItemObj.transform.localScale = Vector3.one;

                item = rankItemObj.GetComponent<ScoreRankItem>();

                m_ScoreRankItems.Add(item);
            }

			item.RefreshUI(i, dancerList[i], playerData, false);
			item.gameObject.SetActive(true);
		}

		for(int i=dancerList.Count;i <  m_ScoreRankItems.Count; i++)
		{
			m_ScoreRankItems[i].gameObject.SetActive(false);
		}
	}

	protected override void OnDoEnable()
	{
        // Subscribes here and unsubscribes in OnDoDisable so leave events only reach an enabled
        // window; the countdown and its label are also restored.
        EventManager.AddU2UEventListener<ulong>("U2U_DanceScene_PlayerLeave", RemoveItemByPlayerId);
		autoClose = true;
		m_fAutoTime = Time.time;
		m_SecondsText.transform.localScale = Vector3.one;
		//截图分享
		if (m_CaptureScreenShotToShareElem == null)
		{
			GameObject elem = GameObject.Instantiate(m_ScreenShotPrefab);
			m_CaptureScreenShotToShareElem = elem.GetComponent<CaptureScreenShotElem>();
			RectTransform rt = m_CaptureScreenShotToShareElem.GetComponent<RectTransform>();
			rt.transform.SetParent(transform);
			rt.localScale = Vector3.one;
			rt.anchoredPosition3D = Vector3.zero;
			rt.offsetMin = Vector2.zero;
			rt.offsetMax = Vector2.zero;
            m_CaptureScreenShotToShareElem.m_Btn.onClick.AddListener(OnClickCamera);
		}
		// Shown only when the Share switch is on; its share type is set each time the window is
		// enabled.
		m_CaptureScreenShotToShareElem.gameObject.SetActive(SystemOnOffData.IsOn(SystemOnOffType.Share));
		m_CaptureScreenShotToShareElem.InitType(EPlayerShareType.DanceEnd);
	}
    void OnClickCamera()
    {
        // Stops the auto-close and hides the seconds label by zero scale until OnDoEnable restores
        // both.
        autoClose = false;
		m_SecondsText.transform.localScale = Vector3.zero;
    }
	protected override void OnDoDisable()
	{
        EventManager.RemoveU2UEventListener<ulong>("U2U_DanceScene_PlayerLeave", RemoveItemByPlayerId);
		// Releases each pooled reward view's atlas; the views stay in the pool for reuse.
		for (int i = 0; i < m_VipRewardItems.Count; i++)
		{
			m_VipRewardItems[i].ReleaseAtlas();
		}
	}
}
