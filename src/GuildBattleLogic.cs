/*
 * Keeps the client's guild battle state and routes the battle's server messages to the UI. A
 * private-constructed singleton registers one handler per message ID. Each handler casts the body,
 * drops it if the type does not match, and then updates cached state (phase and its time windows,
 * challenge counts, stage icon names, current dance mode). It then sends an L2U event to the UI,
 * or turns a failing error code into a tips box. Separate coroutines load the "GVG" battle scene
 * or go back to the world map, with the loading screen shown while they run.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using System;
using UnityEngine;

public class GuildBattleLogic : LogicModule
{
    #region Instance
    private static GuildBattleLogic s_Instance;
    public static GuildBattleLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GuildBattleLogic();
            }
            return s_Instance;
        }
    }
    /// <summary>
    /// Only State gets a starting value. Times, enroll flag, job and challenge counts keep their
    /// type defaults until the first phase or main-UI notification.
    /// </summary>
    private GuildBattleLogic()
    {
        //设置为默认值
        State = DanceGroupWarPhase.UnOpened;
    }
    #endregion Instance

    #region Property
    public Protocols.DanceGroupWarPhase State { get; set; }
    public DateTime EnrollBeginTime { get; private set; }
    public DateTime EnrollEndTime { get; private set; }
    public DateTime PrepareBeginTime { get; private set; }
    public DateTime PrepareEndTime { get; private set; }
    public DateTime StartBeginTime { get; private set; }
    public DateTime StartEndTime { get; private set; }
    public bool IsEnroll { get; private set; }
    public EDGJob Job { get; private set; }
    public int TotalChallengeTimes { get; private set; }
    public int LeftChallengeTimes { get; private set; }

    #endregion Property

    #region Icon
    /// <summary>
    /// Both maps are filled only by OnHandleWarMainUIStateNtf, and ClearLogicData does not empty
    /// them, so entries carry across resets.
    /// </summary>
    private Dictionary<int, string> m_IconNameByIdDic = new Dictionary<int, string>();
    private Dictionary<string, string> m_IconNameByStageNameDic = new Dictionary<string, string>();
   
    #endregion Icon

    /// <summary>
    /// 记录当前关卡的模式
    /// </summary>
    public EDanceMode CurrentDanceMode { get; private set; }

    #region LogicMessage
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarPhaseStateNtf, OnHandleWarPhaseStateNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarOpenEnrollUIRsp, OnHandleWarOpenEnrollUIRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarEnrollRsp, OnHandleWarEnrollRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarPushPresidentRsp, OnHandleWarPushPresidentRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarParticipateMemberListStateNtf, OnHandleWarParticipateMemberNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarPrepareUIStateNtf, OnHandleWarPrepareNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarOpenRewardUIRsp, OnHandleOpenRewardUIRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarMainUIStateNtf, OnHandleWarMainUIStateNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarStageInfoUIStateNtf, OnHandleWarStageInfoUIStateNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarChallengeRsp, OnHandleWarChallengeRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarStartChallengeRsp, OnHandleStartChallengeRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarRankingListUIStateNtf, OnHandleRankingListUIStateNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarOpenMainUIRsp, OnHandleOpenMainUIRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarEditParticipateMemberRsp, OnHandleEditParticipateMemberRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WAR_CHALLENGE_RESULT_NTF, OnHandleChallengeResultNtf);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_DANCEGROUP_WarSettingRsp, OnHandleWarSettingRsp);
    }
    #endregion LogicMessage

    /// <summary>
    /// Only the phase is reset. Times, counts, icon maps and CurrentDanceMode keep their last
    /// values.
    /// </summary>
    public override void ClearLogicData()
    {
        State = DanceGroupWarPhase.UnOpened;
    }

    #region Scene
    /// <summary>
    /// uiData is passed unchanged to the UI_GuildBattle window. The UI camera is destroyed and the
    /// main player is detached from its parent before all UI is torn down and "GVG" is loaded.
    /// Background music starts only after the window has finished loading.
    /// </summary>
    IEnumerator LoadGBScene(object uiData)
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        //隐藏UICamera 这样就黑屏了
        GamePlayer.MainPlayer.DestroyUICamera();
        GamePlayer.MainPlayer.transform.SetParent(null);

        UIManager.DestroyAllUI();

        IEnumerator itor = SceneLoader.LoadStageScene("GVG");
        while (itor.MoveNext())
        {
            yield return null;
        }

        //加载公会战UI
        itor = UIManager.ShowUIAsync(EWndID.UI_GuildBattle, uiData);
        while (itor.MoveNext())
        {
            yield return null;
        }
        //进入公会战展厅，播放背景音乐
        BgMusicManager.Instance.PlayBgMusic(EBgMusicType.World);
        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);
    }
    /// <summary>
    /// The location is set before the coroutine starts, so it reads WORLD while the scene is still
    /// loading.
    /// </summary>
    public void LocationLinkToWorld()
    {
        GlobalDefine.s_CurPlayerLocation = EPlayerLocation.WORLD;
        GameMain.maingame.StartCoroutine(BackToWorld(EWndID.UI_World));
    }
    /// <summary>
    /// Passing EWndID.UI_None loads the world map without opening a window. The friend location
    /// check always runs last, after the building status refresh and any window.
    /// </summary>
    public IEnumerator BackToWorld(EWndID lobbyFlag)
    {
        CommonUI.Instance.SceneLoadingControl.ShowLoading(true);

        UIManager.DestroyAllUI();

        IEnumerator itor = SceneLoader.LoadStageScene("NewWorldMap");
        while (itor.MoveNext())
        {
            yield return null;
        }

        WorldScene sceneWorld = MSceneBehaviour.Current.GetComponent<WorldScene>();
        if (sceneWorld != null)
        {
            sceneWorld.ReFreshBuildingStaus();
        }

        if (lobbyFlag != EWndID.UI_None)
        {
            itor = UIManager.ShowUIAsync(lobbyFlag);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        FriendLogic.Instance.LocationLinkData.JudgeAfterWorldSceneLoaded(EPlayerLocation.WORLD, true);
    }

    public void EnterGBScene(object uiData = null)
    {
        GameMain.maingame.StartCoroutine(LoadGBScene(uiData));
    }

    /// <summary>
    /// Returns string.Empty for any id not yet sent in a main-UI notification, including every id
    /// before the first one arrives.
    /// </summary>
    public string GetStageIconNameByStageId(int stageId)
    {
        string iconName = string.Empty;
        if (m_IconNameByIdDic.ContainsKey(stageId))
        {
            iconName = m_IconNameByIdDic[stageId];
        }
        return iconName;
    }
    /// <summary>
    /// Same lookup keyed by stage name. If two stages share a name, the one sent last in the
    /// notification wins.
    /// </summary>
    public string GetStageIconNameByStageName(string stageName)
    {
        string iconName = string.Empty;
        if (m_IconNameByStageNameDic.ContainsKey(stageName))
        {
            iconName = m_IconNameByStageNameDic[stageName];
        }
        return iconName;
    }

    /// <summary>
    /// 获取当前阶段和阶段的开始时间和结束时间
    /// </summary>
    private void OnHandleWarPhaseStateNtf(Protocols.Protocol protocol)
    {
        // Every field is replaced from the message, so a phase notification fully sets the window
        // times, enroll flag and job. The event has no payload, and listeners read these
        // properties.
        Protocols.DanceGroupWarPhaseNtf msg = protocol.GetBody() as Protocols.DanceGroupWarPhaseNtf;
        if (null != msg)
        {
            State = msg.phase;
            EnrollBeginTime = msg.enrollBeginTime;
            EnrollEndTime = msg.enrollEndTime;
            PrepareBeginTime = msg.prepareBeginTime;
            PrepareEndTime = msg.prepareEndTime;
            StartBeginTime = msg.startBeginTime;
            StartEndTime = msg.startEndTime;
            IsEnroll = msg.enroll;
            Job = msg.job;            

            EventManager.BroadcastL2UEvent("L2U_GuildBattle_WarPhaseNtf", MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    /// <summary>
    /// 打开会长报名UI接口返回
    /// </summary>
    private void OnHandleWarOpenEnrollUIRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarOpenEnrollUIRsp msg = protocol.GetBody() as Protocols.DanceGroupWarOpenEnrollUIRsp;
        if (null != msg)
        {
            // War_EnrollClosed is not shown as an error tip; it goes to the enroll UI like a
            // success so the UI can show the closed state.
            if (msg.errCode == Protocols.Error.ErrorID.ERR_SUCCESS || msg.errCode == Protocols.Error.ErrorID.War_EnrollClosed)
            {
                EventManager.BroadcastL2UEvent("L2U_GuildBattle_WarOpenEnrollUIRsp", msg, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.errCode);
            }
        }
    }
    /// <summary>
    /// Success raises no event here; only failures are shown, as a tips box.
    /// </summary>
    private void OnHandleWarEnrollRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarEnrollRsp msg = protocol.GetBody() as Protocols.DanceGroupWarEnrollRsp;
        if (null != msg)
        {
            if (msg.errCode != Protocols.Error.ErrorID.ERR_SUCCESS)
            {
                ShowError(msg.errCode);
            }
        }
    }
    /// <summary>
    /// Like the enroll response, only a failing error code has any effect.
    /// </summary>
    private void OnHandleWarPushPresidentRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarPushPresidentRsp msg = protocol.GetBody() as Protocols.DanceGroupWarPushPresidentRsp;
        if (null != msg)
        {
            if (msg.errCode != Protocols.Error.ErrorID.ERR_SUCCESS)
            {
                ShowError(msg.errCode);
            }
        }
    }
    private void OnHandleWarParticipateMemberNtf(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarParticipateMemberListStateNtf msg = protocol.GetBody() as Protocols.DanceGroupWarParticipateMemberListStateNtf;
        if (null != msg)
        {
            EventManager.BroadcastL2UEvent("L2U_GuildBattle_WarParticipateMemberListStateNtf", msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    /// <summary>
    /// Only a successful notification reaches the UI; any other code becomes a tips box.
    /// </summary>
    private void OnHandleWarPrepareNtf(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarPrepareUIStateNtf msg = protocol.GetBody() as Protocols.DanceGroupWarPrepareUIStateNtf;
        if (null != msg)
        {
            if (msg.errCode == Error.ErrorID.ERR_SUCCESS)
            {
                EventManager.BroadcastL2UEvent("L2U_GuildBattle_WarPrepareUIStateNtf", msg, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.errCode);
            }
        }
    }
    private void OnHandleOpenRewardUIRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarOpenRewardUIRsp msg = protocol.GetBody() as Protocols.DanceGroupWarOpenRewardUIRsp;
        if (null != msg)
        {
            EventManager.BroadcastL2UEvent("L2U_GuildBattle_DanceGroupWarOpenRewardUIRsp", msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    /// <summary>
    /// Left challenges are total minus used, floored at zero. For example, 5 total and 2 used gives
    /// 3, and 5 total and 7 used gives 0.
    /// </summary>
    private void OnHandleWarMainUIStateNtf(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarMainUIStateNtf msg = protocol.GetBody() as Protocols.DanceGroupWarMainUIStateNtf;
        if (null != msg)
        {
            TotalChallengeTimes = msg.myTotalChallengeTimes;
            LeftChallengeTimes = Mathf.Max(msg.myTotalChallengeTimes - msg.myChallengeTimes, 0);

            // Each stage overwrites or adds its resource name under both its id and its name, so a
            // later notification replaces the names for stages it lists and keeps names for stages
            // it leaves out.
            for (int i = 0; i < msg.stages.Count; i++)
            {
                if (m_IconNameByIdDic.ContainsKey(msg.stages[i].stageId))
                {
                    m_IconNameByIdDic[msg.stages[i].stageId] = msg.stages[i].stageResourceName;
                }
                else
                {
                    m_IconNameByIdDic.Add(msg.stages[i].stageId, msg.stages[i].stageResourceName);
                }

                if (m_IconNameByStageNameDic.ContainsKey(msg.stages[i].stageName))
                {
                    m_IconNameByStageNameDic[msg.stages[i].stageName] = msg.stages[i].stageResourceName;
                }
                else
                {
                    m_IconNameByStageNameDic.Add(msg.stages[i].stageName, msg.stages[i].stageResourceName);
                }
            }

            EventManager.BroadcastL2UEvent("L2U_GuildBattle_WarMainUIStateNtf", msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    private void OnHandleWarStageInfoUIStateNtf(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarStageInfoUIStateNtf msg = protocol.GetBody() as Protocols.DanceGroupWarStageInfoUIStateNtf;
        if (null != msg)
        {
            // The int from the message is cast straight to EDanceMode and stored before the UI is
            // told.
            CurrentDanceMode = (EDanceMode)msg.danceMode;
            EventManager.BroadcastL2UEvent("L2U_GuildBattle_WarStageInfoUIStateNtf", msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    /// <summary>
    /// The challenge and start-challenge responses have no success path here; only errors are acted
    /// on.
    /// </summary>
    private void OnHandleWarChallengeRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarChallengeRsp msg = protocol.GetBody() as Protocols.DanceGroupWarChallengeRsp;
        if (null != msg)
        {
            if (msg.errCode != Protocols.Error.ErrorID.ERR_SUCCESS)
            {
                ShowError(msg.errCode);
            }
        }
    }
    private void OnHandleStartChallengeRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarStartChallengeRsp msg = protocol.GetBody() as Protocols.DanceGroupWarStartChallengeRsp;
        if (null != msg)
        {
            if (msg.errCode != Protocols.Error.ErrorID.ERR_SUCCESS)
            {
                ShowError(msg.errCode);
            }
        }
    }
    private void OnHandleRankingListUIStateNtf(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarRankingListUIStateNtf msg = protocol.GetBody() as Protocols.DanceGroupWarRankingListUIStateNtf;
        if (null != msg)
        {
            EventManager.BroadcastL2UEvent("L2U_GUildBattle_WarRankingListUIStateNtf", msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    private void OnHandleOpenMainUIRsp(Protocols.Protocol protocol)
    {
        // Success is not acted on here; a failure, or a body of another type, shows nothing unless
        // msg is non-null with a failing code.
        Protocols.DanceGroupWarMainUIRsp msg = protocol.GetBody() as Protocols.DanceGroupWarMainUIRsp;
        if (null != msg && msg.errCode != Protocols.Error.ErrorID.ERR_SUCCESS)
        {
            ShowError(msg.errCode);
        }
    }
    /// <summary>
    /// Editing the member list reports only failures; the member list itself arrives through
    /// OnHandleWarParticipateMemberNtf.
    /// </summary>
    private void OnHandleEditParticipateMemberRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarEditParticipateMemberRsp msg = protocol.GetBody() as Protocols.DanceGroupWarEditParticipateMemberRsp;
        if (null != msg)
        {
            if (msg.errCode != Protocols.Error.ErrorID.ERR_SUCCESS)
            {
                ShowError(msg.errCode);
            }
        }
    }
    private void OnHandleChallengeResultNtf(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarChallengeResultNtf msg = protocol.GetBody() as Protocols.DanceGroupWarChallengeResultNtf;
        if (null != msg)
        {
            EventManager.BroadcastL2UEvent("L2U_GuildBattle_DanceGroupWarChallengeResultNtf", msg, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }
    /// <summary>
    /// 处理工会战配置完成后返回
    /// </summary>
    private void OnHandleWarSettingRsp(Protocols.Protocol protocol)
    {
        Protocols.DanceGroupWarSettingRsp msg = protocol.GetBody() as Protocols.DanceGroupWarSettingRsp;
        if (null != msg)
        {
            // Only a successful settings response reaches the UI; failures become a tips box.
            if (msg.errCode == Protocols.Error.ErrorID.ERR_SUCCESS)
            {
                EventManager.BroadcastL2UEvent("L2U_GuildBattle_WarSettingRsp", msg, MessengerMode.DONT_REQUIRE_LISTENER);
            }
            else
            {
                ShowError(msg.errCode);
            }
        }
    }
    /// <summary>
    /// The error enum's member name, from ToString, is the key used to look up the tip text.
    /// </summary>
    private void ShowError(Protocols.Error.ErrorID error)
    {
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(error.ToString())));
    }
    #endregion
}
