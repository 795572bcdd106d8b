/*
 * Runs the client side of the guild boss mode. A lazily made singleton registers handlers for the
 * mode's server messages and stores what those messages report: the phase notice, selected boss
 * id, fight and buy counts, scout info, and battle reports grouped by stage. Each successful reply
 * is rebroadcast as an L2U event for the UI, and failed replies go through ShowError. The boss id
 * set by the select and prepare replies drives every lookup below that filters static tables by
 * boss. StartEnterGBossScene's map reply stores the counts and starts the scene coroutine, and
 * BackToWorld leaves the mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Protocols;
using StaticData;
public class GuildBossLogic : LogicModule
{
	/// <summary>
	/// Instance creates this on first read. ClearLogicData sets it back to null, so the next read
	/// builds a fresh object with every property at its default.
	/// </summary>
	private static GuildBossLogic s_Instance;

	/// <summary>
	/// Holds the last phase notice from the server in full. It stays null until the first notice
	/// arrives.
	/// </summary>
	private Protocols.GuildBossPhaseNtf m_GuildBossPhaseNtf;

	//阶段
	public Protocols.GuildBossPhase State
	{
		get
		{
			// Before any phase notice has arrived, State reports None, so callers need no null
			// check.
			if (m_GuildBossPhaseNtf != null)
			{
				return m_GuildBossPhaseNtf.Phase;
			}
			return Protocols.GuildBossPhase.None;
		}
	}
	public Protocols.GuildBossPhaseNtf GuildBossPhaseNtf
	{
		get { return m_GuildBossPhaseNtf; }
	}
	public int BossId
	{
		// Stays 0 until a select-boss, select-open or prepare-open reply sets it. Every
		// boss-filtered table lookup below reads this value.
		get;
		private set;
	}
	//精灵球使用情况（已购买，最大购买数）
	public int AlreayBuyFightTimes
	{
		// Set from the map-UI reply, then raised by one locally on each successful buy reply
		// rather than read from that reply.
		get;
		private set;
	}
	//精灵球使用情况
	public int AlreayUseFightTimes
	{
		// Set from the map-UI reply, then raised by one after each successful fight reply.
		get;
		private set;
	}
	//今日免费次数
	public int FeeFightTimes
	{
		get;
		private set;
	}
	//购买次数上限
	public int MaxBuyFightTimes
	{
		get;
		private set;
	}
	public int VipFairyTimes
	{
		// Copied from the map-UI reply's VipFiryTimes field, and nothing else here changes it.
		get;
		private set;
	}
	//当前阶段的侦察信息 侦查到的情况
	public ScoutInfo ScoutInfo
	{
		// Replaced as a whole by the prepare-open and scout replies.
		get;
		private set;
	}
	/// <summary>
	/// Becomes true only when a report list reply succeeds, not when the request is sent. The phase
	/// handler clears it on SelectBoss, and ClearLogicData clears it too.
	/// </summary>
	bool m_HasReqReports = false;
	public bool HasReqReports
	{
		get { return m_HasReqReports; }
	}
	/// <summary>
	/// Battle reports keyed by stage index. The report list reply replaces the whole map, and
	/// report notices append to it.
	/// </summary>
	Dictionary<int, List<Protocols.BossReport>> m_ReportsDic = new Dictionary<int, List<Protocols.BossReport>>();
	public List<Protocols.BossReport> GetReportsByStageId(int stageId)
	{
		// Returns the stored list itself, so a caller's changes show up in later reads. An unknown
		// stage gets a new empty list that is not stored.
		if (m_ReportsDic.ContainsKey(stageId))
		{
			return m_ReportsDic[stageId];
		}
		return new List<Protocols.BossReport>();
	}
	//Boss的装备属性，防具提升
	public PlayerAttrData BossAttrData
	{
		get
		{
			// BossId must resolve to a GuildBossBossRewardConf row, because conf is read without a
			// null check. A new PlayerAttrData is built on every read.
			GuildBossBossRewardConf conf = BossConf;
			string clothes = conf.Clothes;

			PlayerAttrData bossAttr = new PlayerAttrData();
			Dictionary<string, object> kv = new Dictionary<string, object>();
			// Clothes holds type:value pairs separated by '|'. For "3:100|5:20", kv gets the names
			// of EItemType 3 and 5 mapped to 100 and 20. A piece without ':' or with a non-numeric
			// value is skipped, and an empty string yields no pairs.
			string[] typeVals = clothes.Split(new char[] { '|' });
			if (typeVals.Length > 0)
			{
				for (int i = 0; i < typeVals.Length; i++)
				{
					string[] s_type = typeVals[i].Split(new char[] { ':' });
					if (s_type.Length > 1)
					{
						int value = 0;
						if (int.TryParse(s_type[1], out value))
						{
							// The type part goes through int.Parse, so it must be a whole number.
							// Each type may appear only once, because Dictionary.Add throws on a
							// repeated key.
							EItemType type = (EItemType)int.Parse(s_type[0]);
							kv.Add(type.ToString(), value);
						}
					}

				}
			}

			bossAttr.Merge(kv);

			bossAttr.Name = conf.Name;
			bossAttr.Sex = ESex.Male;

			return bossAttr;
		}
	}
	public static GuildBossLogic Instance
	{
		get
		{
			return s_Instance ?? (s_Instance = new GuildBossLogic());
		}
	}
	/// <summary>
	/// 注册逻辑消息
	/// </summary>
	public override void RegistLogicMsg()
	{
		// Every handler below casts the body to its expected type and ignores the message if the
		// cast gives null. On Succeed a handler updates stored state and broadcasts an L2U event
		// that needs no listener; otherwise it passes the code to ShowError. The phase and report
		// notices have no error check.
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PHASE_NTF,
			OnHandleGuildBossPhaseNtf);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_SELECT_BOSS_RSP,
			OnHandleGuildBossSelectBossRsp);

		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_REWARD_UI_RSP,
			OnHandleGuildBossPlayerOpenRewardUiRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_STAGE_REWARD_RSP,
			OnHandleGuildBossPlayerOpenStageRewardRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_SELECT_BOSS_OPEN_UI_RSP,
			OnHandleGuildBossSelectBossOpenUiRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PREPARE_OPEN_UI_RSP,
			OnHandleGuildBossPrepareOpenUiRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_SCOUNT_RSP,
			OnHandleGuildBossPlayerScountRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_RSP,
			OnHandleGuildBossPlayerOpenBossStageUiRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_RSP,
			OnHandleGuildBossPlayerOpenBossMapUiRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_BOSS_BLOOD_RSP,
			OnHandleGuildBossPlayerBossBloodRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_FIGHT_RSP,
			OnHandleGuildBossPlayerFightRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_BUY_FIGHT_TIMES_RSP,
			OnHandleGuildBossPlayerBuyFightTimesRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_CHANGE_MOD_RSP,
			OnHandleGuildBossPlayerChangeModRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_UP_GRADE_RSP,
			OnHandleGuildBossPlayerUpGradeRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_GET_SOCUNT_REWARD_RSP,
			OnHandleGuildBossPlayerGetSCountRewardRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_GET_PASS_STAGE_REWARD_RSP,
			OnHandleGuildBossPlayerGetPassStageRewardRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_PLAYER_GET_STAGE_DAMGE_REWARD_RSP,
			OnHandleGuildBossPlayerGetStageDamgeRewardRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_BOSS_PLAYER_EXCHANGE_RSP,
			OnHandleGuildBossPlayeExchangeRsp);

		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_OPEN_REPORT_UI_RSP,
			OnHandleGuildBossOpenReportUiRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_REPORT_LIST_RSP,
			OnHandleGuildBossReportListRsp);
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_GUILDBOSS_REPORT_NTF,
			OnHandleGuildBossReportNtf);
	}
	//进入大厅
	public void StartEnterGBossScene()
	{
		// The wait indicator is started for the map reply before the request is sent. That reply's
		// handler stores the fight counts and calls EnterGBossScene, so the scene switch waits for
		// the server's answer.
		CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_MAP_UI_RSP);
		GuildBossPlayerOpenBossMapUiReq protocol = new GuildBossPlayerOpenBossMapUiReq();
		protocol.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
		ClientNet.SendMessage(protocol);
	}

	public override void ClearLogicData()
	{
		m_HasReqReports = false;
		// Dropping the singleton means the next Instance read returns an object with BossId,
		// counts, scout info and reports back at their defaults.
		s_Instance = null;
	}
	/// <summary>
	/// 切换到公会Boss场景
	/// </summary>
	public void EnterGBossScene(object uiData = null)
	{
		// uiData reaches the UI_GuildBoss window once the empty scene has loaded, and the map-UI
		// handler passes its reply here.
		GameMain.maingame.StartCoroutine(LoadGBossScene(uiData));
	}

	public void LocationLinkToWorld()
	{
		// The location is set to WORLD before the coroutine starts, so code that runs during the
		// load already sees WORLD.
		GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
		GameMain.maingame.StartCoroutine(BackToWorld(EWndID.UI_World));
	}
	/// <summary>
	/// 切换到世界地图
	/// </summary>
	public IEnumerator BackToWorld(EWndID lobbyFlag)
	{
		CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
		// Stage state is cleared and all UI destroyed before the world map scene starts loading.
		GBossStageLogic.Instance.ClearLogicData();
		UIManager.DestroyAllUI();
		// The inner enumerator is stepped by hand with one yield per step. The load therefore
		// finishes inside this coroutine before the world scene is looked up.
		IEnumerator itor = SceneLoader.LoadStageScene("NewWorldMap");
		while (itor.MoveNext()) yield return null;
		WorldScene worldScene = MSceneBehaviour.Current.GetComponent<WorldScene>();
		// The current scene behaviour may lack a WorldScene component, in which case the building
		// refresh is skipped.
		if (worldScene != null) worldScene.ReFreshBuildingStaus();
		// Passing EWndID.None loads the world map without opening any window.
		if (lobbyFlag != EWndID.None)
		{
			itor = UIManager.ShowUIAsync(lobbyFlag, null);
			while (itor.MoveNext()) yield return null;
		}
		//发送位置信息
		FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD, true);
	}
	IEnumerator LoadGBossScene(object uiData)
	{
		CommonUI.Instance.SceneLoadingControl.ShowLoading(true);
		// The main player is detached from its parent and its animator controller removed before
		// the UI is destroyed and the empty scene loads.
		GamePlayer.MainPlayer.transform.SetParent(null);
		if (GamePlayer.MainPlayer.RoleAni != null)
		{
			GamePlayer.MainPlayer.RoleAni.RemoveAnimatorCtrl();
		}
		//先释放UI，再释放场景。
		UIManager.DestroyAllUI();
		//这里先跳到过渡场景，释放掉之前的场景资源。
		IEnumerator itor = SceneLoader.LoadEmpty();
		while (itor.MoveNext()) yield return null;

		// The guild boss window opens only after the empty scene has finished loading, and
		// receives uiData.
		itor = UIManager.ShowUIAsync(EWndID.UI_GuildBoss, uiData);
		while (itor.MoveNext()) yield return null;
		//这里加载GBoss场景。
		BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World, 0, false);
		// A location of GUILDBOSSSTAGE means the switch comes from a boss stage, so the stage UI
		// for GBossStageLogic.Instance.StageId is requested again. This check must run before the
		// location is overwritten with GUILDBOSSLOBBY below.
		if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
		{
			CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_OPEN_BOSS_STAGE_RSP);
			GuildBossPlayerOpenBossStageUiReq protocol = new GuildBossPlayerOpenBossStageUiReq();
			protocol.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
			protocol.StageId = GBossStageLogic.Instance.StageId;
			ClientNet.SendMessage(protocol);
		}
		GlobalDefine.s_CurPlayerLocation = EPlayerLocation.GUILDBOSSLOBBY;
		// The loading screen is hidden here even if the stage UI reply is still pending.
		CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
	}
	#region StaticData
	/// <summary>
	/// 玩家侦查奖励
	/// </summary>
	public Dictionary<int, GuildBossPlayerScountRewardConf> PlayerScountRewardConfDic
	{
		get
		{
			// The map is rebuilt on every read by scanning the whole table and keeping rows for
			// the current BossId. Rows are keyed by Id, so two rows sharing an Id would make Add
			// throw.
			Dictionary<int, GuildBossPlayerScountRewardConf> dic = new Dictionary<int, GuildBossPlayerScountRewardConf>();
			System.Collections.IEnumerable enumerable = StaticData.StaticDataVisitor.Instance.GetDataEnumerator<GuildBossPlayerScountRewardConf>();
			System.Collections.IEnumerator itor = enumerable.GetEnumerator();
			while (itor.MoveNext())
			{
				GuildBossPlayerScountRewardConf conf = itor.Current as GuildBossPlayerScountRewardConf;
				if (conf != null && conf.BossId == BossId)
				{
					dic.Add(conf.Id, conf);
				}
			}
			return dic;
		}
	}
	/// <summary>
	/// Boss数据
	/// </summary>
	public GuildBossBossRewardConf BossConf
	{
		get
		{
			// The row is fetched again on each read, so it always follows the latest BossId.
			return StaticData.StaticDataVisitor.Instance.GetDataById<GuildBossBossRewardConf>(BossId);
		}
	}
	/// <summary>
	/// 当前阶段的侦查次数
	/// </summary>
	public GuildBossScountPhaseConf GetScoutPhaseConf(int scoutType)
	{
		// scoutType is used directly as the row id.
		return StaticData.StaticDataVisitor.Instance.GetDataById<GuildBossScountPhaseConf>(scoutType);
	}
	/// <summary>
	/// 团队侦察签到奖励数据表
	/// </summary>
	public GuildBossGroupScountConf GetGroupScoutConfByLevel(int level)
	{
		return StaticData.StaticDataVisitor.Instance.GetDataById<GuildBossGroupScountConf>(level);
	}
	/// <summary>
	/// 玩家侦查升级数据表
	/// </summary>
	public GuildBossPlayerScountLevelConf GetPlayerScoutConfByLevel(int level)
	{
		return StaticData.StaticDataVisitor.Instance.GetDataById<GuildBossPlayerScountLevelConf>(level);
	}
	/// <summary>
	/// BOSS攻击时间配置
	/// </summary>
	/// <param name="bossStar"></param>
	/// <returns></returns>
	public BossMusicBpmConf GetBossMusicBpmConf(int bossStar)
	{
		return StaticData.StaticDataVisitor.Instance.GetDataById<BossMusicBpmConf>(bossStar);
	}
	/// <summary>
	/// 关卡
	/// </summary>
	public GuildBossStageConf GetBossStageConfByStageId(int stageId)
	{
		System.Collections.IEnumerable enumerable = StaticData.StaticDataVisitor.Instance.GetDataEnumerator<GuildBossStageConf>();
		System.Collections.IEnumerator itor = enumerable.GetEnumerator();
		while (itor.MoveNext())
		{
			// stageId is compared with StageIndex, not the row id, for the current boss only. The
			// first matching row wins, and null means none matched.
			GuildBossStageConf conf = itor.Current as GuildBossStageConf;

			if (conf != null && conf.BossId == BossId && conf.StageIndex == stageId)
			{
				return conf;
			}
		}
		return null;
	}
	#region 阶段一
	/// <summary>
	/// 选择Boss阶段
	/// </summary>
	/// <returns></returns>
	public GuildBossSelectPhaseConf GetGuildBossSelectPhaseConf()
	{
		System.Collections.IEnumerable enumerable = StaticData.StaticDataVisitor.Instance.GetDataEnumerator<GuildBossSelectPhaseConf>();
		System.Collections.IEnumerator itor = enumerable.GetEnumerator();
		while (itor.MoveNext())
		{
			GuildBossSelectPhaseConf conf = itor.Current as GuildBossSelectPhaseConf;

			// Returns the table's first row, or null if the table is empty.
			return conf;
		}
		return null;
	}
	#endregion
	/// <summary>
	/// 碎片兑换
	/// </summary>
	Dictionary<int, GuildBossFragmentExchangedConf> mFragmentExchangedConfDic;
	/// <summary>
	/// Records the boss id the cached map was built for. Comparing it with BossId tells the getter
	/// when to rebuild.
	/// </summary>
	int mFragmentExchangedBossId;
	public Dictionary<int, GuildBossFragmentExchangedConf> FragmentExchangedConfDic
	{
		get
		{
			// Filled on the first read using BossConf.Egg, and filled again whenever BossId has
			// changed since then.
			if (mFragmentExchangedConfDic == null || mFragmentExchangedBossId != BossId)
			{
				mFragmentExchangedBossId = BossId;
				mFragmentExchangedConfDic = new Dictionary<int, GuildBossFragmentExchangedConf>();
				System.Collections.IEnumerable enumerable = StaticData.StaticDataVisitor.Instance.GetDataEnumerator<GuildBossFragmentExchangedConf>();
				System.Collections.IEnumerator itor = enumerable.GetEnumerator();
				while (itor.MoveNext())
				{
					GuildBossFragmentExchangedConf conf = itor.Current as GuildBossFragmentExchangedConf;
					// BossConf is looked up again for every row, and a row is kept when its
					// BossEgg equals the current boss's Egg.
					if (conf != null && conf.BossEgg == BossConf.Egg)
					{
						mFragmentExchangedConfDic.Add(conf.Id, conf);
					}
				}
			}
			return mFragmentExchangedConfDic;
		}
	}
	/// <summary>
	/// 战斗
	/// </summary>
	public Dictionary<int, GuildBossStageDamageRewardConf> GetBossStageDamageRewardConfDicByStageId(int stageId)
	{
		// Builds a fresh map on each call with every damage reward row for the current boss whose
		// StageIndex equals stageId, keyed by Id.
		Dictionary<int, GuildBossStageDamageRewardConf> dic = new Dictionary<int, GuildBossStageDamageRewardConf>();
		System.Collections.IEnumerable enumerable = StaticData.StaticDataVisitor.Instance.GetDataEnumerator<GuildBossStageDamageRewardConf>();
		System.Collections.IEnumerator itor = enumerable.GetEnumerator();
		while (itor.MoveNext())
		{
			GuildBossStageDamageRewardConf conf = itor.Current as GuildBossStageDamageRewardConf;

			if (conf != null && conf.BossId == BossId && conf.StageIndex == stageId)
			{
				dic.Add(conf.Id, conf);

			}
		}
		return dic;
	}
	/// <summary>
	/// 战斗规则说明
	/// </summary>
	public GuildBossFightPhaseConf GetBossFightPhaseConf()
	{
		// Always returns the first row by index, and this table is not filtered by boss.
		return StaticData.StaticDataVisitor.Instance.GetDataByIndex<GuildBossFightPhaseConf>(0);
	}
	public GuildBossBuyFightTimesConf GetBossBuyFightTimesConf(int buyTimes)
	{
		// buyTimes is used directly as the row id.
		return StaticData.StaticDataVisitor.Instance.GetDataById<GuildBossBuyFightTimesConf>(buyTimes);
	}
	#endregion

	#region response

	/// <summary>
	/// Lack of the NotEnoughCurrencyM currency gets a yes/no box whose yes button opens the
	/// recharge window, and every other code gets a plain OK box. In both cases the message text is
	/// looked up by the error enum's name.
	/// </summary>
	void ShowError(Protocols.Error.ErrorID error)
	{
		if (error == Protocols.Error.ErrorID.NotEnoughCurrencyM)
		{
			CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(error.ToString()), string.Empty, null, false),
				                                            () => { UIManager.ShowUISync(EWndID.UI_Recharge); });
		}
		else
		{
			CommonUI.Instance.TipsBox.ShowOKTipsBox(
				new TipsBoxContent(SystemTips.GetTipsContent(error.ToString()), string.Empty, null, false));
		}
	}
	private void OnHandleGuildBossPlayerChangeModRsp(Protocol protocol)
	{
		GuildBossPlayerChangeModRsp packet = protocol.GetBody() as GuildBossPlayerChangeModRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerChangeModRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerGetPassStageRewardRsp(Protocol protocol)
	{
		GuildBossPlayerGetPassStageRewardRsp packet = protocol.GetBody() as GuildBossPlayerGetPassStageRewardRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerGetPassStageRewardRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}

	}

	private void OnHandleGuildBossPlayerGetStageDamgeRewardRsp(Protocol protocol)
	{
		GuildBossPlayerGetStageDamgeRewardRsp packet = protocol.GetBody() as GuildBossPlayerGetStageDamgeRewardRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerGetStageDamgeRewardRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerUpGradeRsp(Protocol protocol)
	{
		GuildBossPlayerUpGradeRsp packet = protocol.GetBody() as GuildBossPlayerUpGradeRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerUpGradeRsp", MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerGetSCountRewardRsp(Protocol protocol)
	{
		GuildBossPlayerGetSCountRewardRsp packet = protocol.GetBody() as GuildBossPlayerGetSCountRewardRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerGetSCountRewardRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerBuyFightTimesRsp(Protocol protocol)
	{
		GuildBossPlayerBuyFightTimesRsp packet = protocol.GetBody() as GuildBossPlayerBuyFightTimesRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				AlreayBuyFightTimes++;
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerBuyFightTimesRsp", MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerFightRsp(Protocol protocol)
	{
		GuildBossPlayerFightRsp packet = protocol.GetBody() as GuildBossPlayerFightRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				// The stage logic receives the boss's starting blood and the stage id before the
				// event goes out.
				GBossStageLogic.Instance.GBossBloodValue = packet.OrgBlood;
				GBossStageLogic.Instance.StageId = packet.StageId;
				EventManager.BroadcastL2UEvent("L2U_GuildBossPlayerFightRsp", MessengerMode.DONT_REQUIRE_LISTENER);
				// The use count is raised after the broadcast, so listeners that read
				// AlreayUseFightTimes during the event still see the old value.
				AlreayUseFightTimes++;
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerBossBloodRsp(Protocol protocol)
	{
		GuildBossPlayerBossBloodRsp packet = protocol.GetBody() as GuildBossPlayerBossBloodRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerOpenMapBloodRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerOpenBossMapUiRsp(Protocol protocol)
	{
		GuildBossPlayerOpenBossMapUiRsp packet = protocol.GetBody() as GuildBossPlayerOpenBossMapUiRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				// All counts are overwritten with the server's values, which replaces any local
				// increments made by the buy and fight handlers.
				FeeFightTimes = packet.FeeFightTimes;
				MaxBuyFightTimes = packet.MaxBuyFightTimes;
				AlreayBuyFightTimes = packet.AlreayBuyFightTimes;
				AlreayUseFightTimes = packet.AlreayUseFightTimes;

				VipFairyTimes = packet.VipFiryTimes;

				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerOpenBossMapUiRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
				// The reply becomes the uiData for the UI_GuildBoss window.
				Instance.EnterGBossScene(packet);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}
	private void OnHandleGuildBossPhaseNtf(Protocol protocol)
	{
		GuildBossPhaseNtf packet = protocol.GetBody() as GuildBossPhaseNtf;
		if (packet != null)
		{
			// The notice is stored before the broadcast, so State already gives the new phase to
			// listeners.
			m_GuildBossPhaseNtf = packet;

			EventManager.BroadcastL2UEvent("L2U_GuildBoss_PhaseNtf",
				packet, MessengerMode.DONT_REQUIRE_LISTENER);
			if (Instance.State == GuildBossPhase.Start || Instance.State == GuildBossPhase.Idle)
			{
				// The report list is requested only if none has arrived yet and a main player
				// exists to supply the role id.
				if (!Instance.HasReqReports && GamePlayer.MainPlayer != null)
				{
					CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_REPORT_LIST_RSP);

					GuildBossReportListReq msg = new GuildBossReportListReq();
					msg.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
					ClientNet.SendMessage(msg);
				}
			}
			else if (Instance.State == GuildBossPhase.SelectBoss && Instance.HasReqReports)
			{
				// Entering SelectBoss clears the flag, so the next Start or Idle notice fetches
				// the list again.
				m_HasReqReports = false;
			}


		}
	}
	//选择Boss
	private void OnHandleGuildBossSelectBossRsp(Protocol protocol)
	{
		GuildBossSelectBossRsp packet = protocol.GetBody() as GuildBossSelectBossRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				// BossId is taken from the reply, and listeners receive only packet.Boss rather
				// than the whole reply.
				BossId = packet.Boss.BossId;

				EventManager.BroadcastL2UEvent("L2U_GuildBoss_SelectBossRsp",
					packet.Boss, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}
	//打开选择Boss
	private void OnHandleGuildBossSelectBossOpenUiRsp(Protocol protocol)
	{
		GuildBossSelectBossOpenUiRsp packet = protocol.GetBody() as GuildBossSelectBossOpenUiRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				BossId = packet.Boss.BossId;

				EventManager.BroadcastL2UEvent("L2U_GuildBoss_SelectBossOpenUiRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}
	//打开准备
	private void OnHandleGuildBossPrepareOpenUiRsp(Protocol protocol)
	{
		GuildBossPrepareOpenUiRsp packet = protocol.GetBody() as GuildBossPrepareOpenUiRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				BossId = packet.Boss.BossId;
				// Scout info is stored together with the boss id, so later reads match the
				// prepared boss.
				ScoutInfo = packet.Scount;
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PrepareOpenUiRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}
	private void OnHandleGuildBossPlayerScountRsp(Protocol protocol)
	{
		GuildBossPlayerScountRsp packet = protocol.GetBody() as GuildBossPlayerScountRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				// Only the scout part of the reply is kept and broadcast.
				ScoutInfo = packet.Scount;
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerScountRsp",
					packet.Scount, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerOpenBossStageUiRsp(Protocol protocol)
	{
		GuildBossPlayerOpenBossStageUiRsp packet = protocol.GetBody() as GuildBossPlayerOpenBossStageUiRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerOpenBossStageUiRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerOpenRewardUiRsp(Protocol protocol)
	{
		GuildBossPlayerOpenRewardUiRsp packet = protocol.GetBody() as GuildBossPlayerOpenRewardUiRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerOpenRewardUiRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossPlayerOpenStageRewardRsp(Protocol protocol)
	{
		GuildBossPlayerOpenStageRewardRsp packet = protocol.GetBody() as GuildBossPlayerOpenStageRewardRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerOpenStageRewardRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}
	private void OnHandleGuildBossPlayeExchangeRsp(Protocol protocol)
	{
		GuildBossPlayeExchangeRsp packet = protocol.GetBody() as GuildBossPlayeExchangeRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBossPlayeExchangeRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossOpenReportUiRsp(Protocol protocol)
	{
		GuildBossOpenReportUiRsp packet = protocol.GetBody() as GuildBossOpenReportUiRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				EventManager.BroadcastL2UEvent("L2U_GuildBoss_PlayerOpenReportUiRsp",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}
	private void OnHandleGuildBossReportListRsp(Protocol protocol)
	{
		GuildBossOpenReportListRsp packet = protocol.GetBody() as GuildBossOpenReportListRsp;
		if (packet != null)
		{
			if (packet.ErrorCode == Protocols.Error.ErrorID.Succeed)
			{
				m_HasReqReports = true;
				// The reply's map replaces the stored one entirely, so reports added earlier by
				// notices are dropped.
				m_ReportsDic = packet.report;
			}
			else
			{
				ShowError(packet.ErrorCode);
					
			}
		}
	}

	private void OnHandleGuildBossReportNtf(Protocol protocol)
	{
		GuildBossReportNtf packet = protocol.GetBody() as GuildBossReportNtf;
		if (packet != null)
		{
			// Each notice appends its reports to that stage's list, creating the list for a new
			// stage index. Notices apply even before any list reply has arrived.
			if (m_ReportsDic.ContainsKey(packet.StageIndex))
			{
				m_ReportsDic[packet.StageIndex].AddRange(packet.report);
			}
			else
			{
				m_ReportsDic.Add(packet.StageIndex, new List<Protocols.BossReport>(packet.report));
			}
			EventManager.BroadcastL2UEvent("L2U_GuildBoss_ReportNtf",
					packet, MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}
	#endregion
}
