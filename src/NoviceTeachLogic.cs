/*
 * Drives the novice tutorial for one dance mode: it holds the tutorial step, the dialog text for
 * each mode and a teacher character. It also runs the coroutine that loads the tutorial scene. A
 * server reply to the newbie-teach request stores the tutorial data in NewbieTeachNtf and starts
 * LoadNovieTeach, which reads that data to dress the teacher and pick the stage. Steps move
 * forward through NextStep, and each change is broadcast so the UI can react. ReleaseRes frees
 * what LoadNovieTeach loaded, and ClearLogicData drops the singleton so the next Instance access
 * builds a fresh object.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Protocols;

public class NoviceTeachLogic : LogicModule
{
    /// <summary>
    /// Backing field for Instance; ClearLogicData sets it back to null.
    /// </summary>
    static private NoviceTeachLogic s_NoviceTeachLogic = null;
	/// <summary>
	/// Set by InitDialog so the localized dialog strings are fetched only once per instance.
	/// </summary>
	private bool m_HasInitDialog = false;
	/// <summary>
	/// Created on the first LoadNovieTeach and reused by later loads while it stays non-null.
	/// </summary>
	private GamePlayer m_Teacher;
	private ENoviceTeachStep m_CurrentStep;
	public ENoviceTeachStep CurrentStep
	{
		get { return m_CurrentStep; }
		private set
		{
			// Every assignment broadcasts the change, even when the value is the same, and no
			// listener has to exist.
			m_CurrentStep = value;
			EventManager.BroadcastL2UEvent("U2U_NoviceTeachStepChange", MessengerMode.DONT_REQUIRE_LISTENER);
		}
	}

	private string[] m_BeatupDialogStrs;
	private string[] m_LyricDialogStrs;
	private string[] m_OsuDialogStrs;
	private string[] m_AuditionDialogStrs;

	/// <summary>
	/// Public tutorial flags that other code reads and writes; this class itself only declares
	/// them.
	/// </summary>
	public bool Skip = false;
	public int m_ClickNum = 0;
	/// <summary>
	/// Filled by OnHandleGetNewbieTeachRsp; LoadNovieTeach reads dictDefaultCloth, the teacher name
	/// and sex, and the stage from it.
	/// </summary>
	public NewbieTeachNtf NewbieTeachNtf = null;
	/// <summary>
	/// Selects which dialog array GetDialogStr reads and which end step the match base picks.
	/// </summary>
	public EDanceMode CurNoviceTeachType;
	public static NoviceTeachLogic Instance
	{
		get
		{
			// Lazily created on first access, so code that runs after ClearLogicData gets a new,
			// empty object.
			if(s_NoviceTeachLogic == null)
			{
				s_NoviceTeachLogic = new NoviceTeachLogic();
			}
			return s_NoviceTeachLogic;
		}
	}

	public void NextStep()
	{
		// GetNextStep stops at Max, so calling this repeatedly past the last step still broadcasts
		// but leaves the step at Max.
		CurrentStep = GetNextStep(CurrentStep);
	}

	public void NextStep(ENoviceTeachStep newStep)
	{
		CurrentStep = newStep;
	}

	public string GetDialogStr(int index)
	{
		// The mode picks the array and the index must fall inside it; for example, Bubble with
		// index 10 returns the eleventh Osu line, while index 11 or a mode with no array falls
		// through to the error branch. The arrays come from InitDialog, which LoadNovieTeach runs
		// first.
		if(CurNoviceTeachType == EDanceMode.Audition && index >= 0 && index < m_AuditionDialogStrs.Length)
		{
			return m_AuditionDialogStrs[index];
		}
		else if(CurNoviceTeachType == EDanceMode.Bubble && index >= 0 && index < m_OsuDialogStrs.Length)
		{
			return m_OsuDialogStrs[index];
		}
		else if(CurNoviceTeachType == EDanceMode.Karaoke && index >= 0 && index < m_LyricDialogStrs.Length)
		{
			return m_LyricDialogStrs[index];
		}
		else if(CurNoviceTeachType == EDanceMode.Beatup && index >= 0 && index < m_BeatupDialogStrs.Length)
		{
			return m_BeatupDialogStrs[index];
		}
		else
		{
			GlobalFunc.LogError("NoviceTeachLogic.GetDialogStr() index out of range.");
			// Callers get an empty string rather than an exception for a bad index or mode.
			return string.Empty;
		}

	}

	public GamePlayer Teacher
	{
		get { return m_Teacher; }
	}

	public override void RegistLogicMsg()
	{
		// The handler goes through Instance, so the reply lands on the current singleton even if
		// this module object is a different one.
		AttachLogicMsgProcesser((ushort)ProtoID.CMD_MUSIC_GET_NEWBIE_TEACH_RSP, OnHandleGetNewbieTeachRsp);
	}

	public override void ClearLogicData()
	{
		if(m_Teacher != null)
		{
			// Frees the teacher model before the singleton reference is dropped.
			GamePlayer.DestoryPlayer(m_Teacher);
		}
		s_NoviceTeachLogic = null;
	}

	/// <summary>
	/// 加载新手教学
	/// </summary>
	/// <returns></returns>
	public IEnumerator LoadNovieTeach(PlayerAttrData data, EDanceMode noviceTeachType)
	{
		//对话文本初始化
		if(!m_HasInitDialog)
		{
			// Must run before any GetDialogStr call.
			InitDialog();
		}

		CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

		Instance.CurNoviceTeachType = noviceTeachType;

		//设置玩家所在位置
		GlobalDefine.s_CurPlayerLocation = EPlayerLocation.NOVICETEACH;

		IEnumerator itor = null;

		//初始化教师模型
		if(m_Teacher == null)
		{
			PlayerAttrData teacherAttrData = new PlayerAttrData();
			Dictionary<string, object> attrDic = new Dictionary<string, object>();
			// Only keys that are defined EItemType values are used, and each one becomes an
			// attribute named after the enum member; undefined keys are silently skipped.
			foreach(KeyValuePair<int, int> pair in NewbieTeachNtf.dictDefaultCloth)
			{
				if(System.Enum.IsDefined(typeof(StaticData.EItemType), pair.Key))
				{
					StaticData.EItemType type = (StaticData.EItemType)(int)System.Enum.ToObject(typeof(StaticData.EItemType), pair.Key);
					attrDic.Add(type.ToString(), pair.Value);
				}
			}
			teacherAttrData.Merge(attrDic);
			teacherAttrData.Name = NewbieTeachNtf.teacherName;
			teacherAttrData.Sex = NewbieTeachNtf.teacherSex;
			m_Teacher = GamePlayer.CreatePlayer(teacherAttrData, false);
			// Each inner enumerator below is driven with MoveNext and one yield of null per step,
			// so every inner step takes exactly one frame and whatever the inner enumerator yields
			// is never read.
			itor = m_Teacher.CreateBody(EGameLayer.Player_SceneBody, true);
			while(itor.MoveNext())
			{
				yield return null;
			}
		}

		// Guides and all open UI are cleared before the tutorial window is shown, so nothing from
		// the previous screen stays on top of it.
		CommonUI.Instance.CommonGuide.Free();

		UIManager.DestroyAllUI();

		//加载新手教学动作
		itor = AnimationLoader.LoadNoviceTeachAni(data.IsBoy());
		while(itor.MoveNext())
		{
			yield return null;
		}

		itor = SceneLoader.LoadStageScene("Basketball");
		while (itor.MoveNext())
		{
			yield return null;
		}

		itor = UIManager.ShowUIAsync(EWndID.UI_NoviceTeach, null);
		while (itor.MoveNext())
		{
			yield return null;
		}

		// The match stage and music must be set before OnPrepareMatch and the controller download,
		// because both read them from MatchLogic.
		MatchLogic.matchlogic.MatchStageData = NewbieTeachNtf.stage;
		MatchLogic.matchlogic.MatchMusicInfo = MusicData.NoviceMatchData;

		itor = MatchLogic.matchlogic.OnPrepareMatch();
		while (itor.MoveNext())
		{
			yield return null;
		}

		// The controller is looked up by the song resource name of the novice music just assigned;
		// ReleaseRes releases it by the same name.
		itor = ControllerLoader.DownloadController(MatchLogic.matchlogic.MatchMusicInfo.SongResName);
		while (itor.MoveNext())
		{
			yield return null;
		}

		itor = GamePlayer.MainPlayer.AddTrailAndBodyEffect(null, null);
		while (itor.MoveNext())
		{
			yield return null;
		}

		BgMusicManager.Instance.PlayBgMusic(EBgMusicType.BeforeNoviceTeach, 0, false);
		BeginNewbieTeachNtf ntf = new BeginNewbieTeachNtf();
		ntf.mode = noviceTeachType;
		// The start notification tells the server which mode was loaded, and only then is the
		// loading screen hidden.
		ClientNet.SendMessage(ntf);
		CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
	}

	public void ReleaseRes()
	{
		if(m_Teacher != null)
		{
			GamePlayer.DestoryPlayer(m_Teacher);
		}
		// Undoes the loading steps of LoadNovieTeach; the last call still needs MatchMusicInfo to
		// be set so the controller can be found by name.
		AnimationLoader.ReleaseNoviceTeachAni();
		GamePlayer.MainPlayer.RoleAni.RemoveNoviceTeachAni();
		MatchLogic.matchlogic.ReleaseMatchMusic();
		GamePlayer.MainPlayer.RmvTrailAndBodyEffect();
		ControllerLoader.ReleaseControllerByName(MatchLogic.matchlogic.MatchMusicInfo.SongResName);
	}

	/// <summary>
	/// 获取下一引导步骤
	/// </summary>
	/// <param name="step"></param>
	/// <returns></returns>
	private ENoviceTeachStep GetNextStep(ENoviceTeachStep step)
	{
		// Max is the ceiling: for example, Max stays Max, while any other step moves to the next
		// enum value.
		if(step == ENoviceTeachStep.Max)
		{
			return ENoviceTeachStep.Max;
		}

		ENoviceTeachStep newStep = step + 1;

		return newStep;
	}

	private void OnHandleGetNewbieTeachRsp(Protocol netMsg)
	{
		GetNewbieTeachRsp msg = netMsg.GetBody() as GetNewbieTeachRsp;
		if(msg.error != Protocols.ErrorCode.SUCCESSED)
		{
			// On failure only a tip is shown, and NewbieTeachNtf and the scene stay as they were.
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(msg.error.ToString()), false);
		}
		else
		{
			Instance.NewbieTeachNtf = msg.info;
			// NewbieTeachNtf is stored before the coroutine starts because the coroutine reads it
			// while building the teacher.
			GameMain.maingame.StartCoroutine(Instance.LoadNovieTeach(GamePlayer.MainPlayer.PlayerAttr.AttrData, msg.mode));
			// The PlayerPrefs key is the role id followed by "GetNewTeach", so the behaviour
			// report goes out once per role on this device while the switch is on.
			if(SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !UnityEngine.PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "GetNewTeach"))
			{
				PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
				req.behaviourId = 42;
				GlobalFunc.SendPlayerBehavious(req);
				PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "GetNewTeach", 42);
			}
		}
	}

	private void InitDialog()
	{
		// The counts here bound GetDialogStr: six lines each for Beatup and Lyric, eleven for Osu
		// and five for Audition.
		m_BeatupDialogStrs = new string[]
		{
			SystemTips.GetTipsContent("Guide_BeatUpDialog1"),SystemTips.GetTipsContent("Guide_BeatUpDialog2"),
			SystemTips.GetTipsContent("Guide_BeatUpDialog3"),SystemTips.GetTipsContent("Guide_BeatUpDialog4"),
			SystemTips.GetTipsContent("Guide_BeatUpDialog5"),SystemTips.GetTipsContent("Guide_BeatUpDialog6")
		};
		m_LyricDialogStrs = new string[]
        {
			SystemTips.GetTipsContent("Guide_LyricDialog1"),SystemTips.GetTipsContent("Guide_LyricDialog2"),
			SystemTips.GetTipsContent("Guide_LyricDialog3"),SystemTips.GetTipsContent("Guide_LyricDialog4"),
			SystemTips.GetTipsContent("Guide_LyricDialog5"),SystemTips.GetTipsContent("Guide_LyricDialog6")
		};
		m_OsuDialogStrs = new string[]
        {
			SystemTips.GetTipsContent("Guide_OsuDialog1"),SystemTips.GetTipsContent("Guide_OsuDialog2"),
			SystemTips.GetTipsContent("Guide_OsuDialog3"),SystemTips.GetTipsContent("Guide_OsuDialog4"),
			SystemTips.GetTipsContent("Guide_OsuDialog5"),SystemTips.GetTipsContent("Guide_OsuDialog6"),
			SystemTips.GetTipsContent("Guide_OsuDialog7"),SystemTips.GetTipsContent("Guide_OsuDialog8"),
			SystemTips.GetTipsContent("Guide_OsuDialog9"),SystemTips.GetTipsContent("Guide_OsuDialog10"),
			SystemTips.GetTipsContent("Guide_OsuDialog11")
		};
		m_AuditionDialogStrs = new string[]
        {
			SystemTips.GetTipsContent("Guide_AuditionDialog1"),SystemTips.GetTipsContent("Guide_AuditionDialog2"),
			SystemTips.GetTipsContent("Guide_AuditionDialog3"),SystemTips.GetTipsContent("Guide_AuditionDialog4"),
			SystemTips.GetTipsContent("Guide_AuditionDialog5")
		};

		m_HasInitDialog = true;
	}

	//临时Audition赛段
	public string TempAuditionStage = "#BPM:93\r\n#Offset:13.499\r\n#DanceTime:6.802\r\n#Beat:4/4\r\n#ShowTime:10,14\r\n\r\n#Begin\r\n001:8\r\n002:84\r\n003:248\r\n004:8426\r\n005:48624\r\n006:284284\r\n007:842682\r\n008:428426\r\n009:268248\r\n#Section\r\n015:268426\r\n016:482842\r\n#End";
	//临时Osu赛段
	public string TempOsuStage = "#BPM:172\r\n#Beat:4/4\r\n#Offset:0.325\r\n#DanceTime:3.385\r\n#ShowTime:63.123,72.983\r\n#ShowTime:118.239,128.797\r\n#JudgeLevel:6\r\n#CircleLevel:5\r\n\r\n#Section\r\n0,-224,48,0,7.006\r\n0,-112,120,0,7.704\r\n0,-88,-80,0,8.402\r\n0,-8,-24,0,8.751\r\n0,64,-80,0,9.1\r\n2,152,-32,90,9.448,10.05847,7\r\n2,-208,-32,90,10.146,10.84367,8\r\n0,160,16,0,11.193\r\n0,160,128,0,11.541\r\n0,-144,56,0,11.89\r\n0,-72,56,0,12.065\r\n#End";
	//临时卡拉OK赛段
	public string TempLyricStage = "#BPM:104\r\n#Beat:4/4\r\n#Offset:11.85\r\n#DanceTime:5.862\r\n#ShowTime:21,27\r\n#ShowTime:49,55\r\n\r\n#Section\r\n001:3000000000022000\r\n002:1000201020000000\r\n003:4000900020002000\r\n004:3020300060900000\r\n005:6000000090001020\r\n006:2000000010000000\r\n007:1000200010002000\r\n008:2000200000000000\r\n#End";
	//临时拳击赛段
	public string TempBeatupStage = "#BPM:104\r\n#Beat:4/4\r\n#Offset:11.85\r\n#DanceTime:5.862\r\n#ShowTime:21,28\r\n#ShowTime:49,56\r\n#RoundPulse:16\r\n\r\n#Section\r\n2,1,0\r\n3,1,16\r\n1,1,24\r\n2,1,32\r\n3,1,40\r\n4,1,48\r\n4,1,52\r\n4,1,56\r\n2,1,60\r\n1,1,64\r\n2,1,72\r\n3,1,80\r\n1,1,88\r\n1,1,96\r\n2,1,104\r\n3,1,112\r\n4,1,116\r\n7,1,120,124\r\n#End";
}
