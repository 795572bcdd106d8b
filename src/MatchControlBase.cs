/*
 * Runs the screen for one dance match inside a Unity UI window. On awake it builds the info,
 * score, chat and mark panels that suit the player's stage location and team mode, plus one
 * auto-emoji tracker per dancer. When the window is shown, a coroutine loads match data, parses
 * stage and score data, loads each dancer's animations, then asks the scene to move to the start
 * state; the start-match event then starts the music, the clock and the camera. While the match
 * runs, Update measures time from the music start, fires timed events that are due, tracks lover
 * sections and ends the match once the clip length has passed. Server notifications refresh marks
 * and dancer animations, result notifications open a summary window, and subclasses supply stage
 * and mark data through the abstract and virtual members.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Protocols;

/// <summary>
/// Subclasses must return non-null MatchStageDetail and MatchMarkData before PrepareMatch runs,
/// because it and the notification handlers read both without null checks.
/// </summary>
public abstract class MatchControlBase : UIWindow
{
    /// <summary>
    /// Prefab references in this block are optional: OnDoAwake builds a panel only when its prefab,
    /// and its root where one is used, is assigned, and each panel field otherwise stays null,
    /// which later code checks before use.
    /// </summary>
    [SerializeField]
    private Transform m_MatchBasicRoot = null;

    [SerializeField]
    private GameObject m_MatchBasicPreb = null;

    [SerializeField]
    private Transform m_MarkBasicRoot = null;

    [SerializeField]
    private GameObject m_MarkBasicPreb = null;

    [SerializeField]
    private GameObject m_TeamMarkBasicPreb = null;

    [SerializeField]
    private GameObject m_GuildBossPanelPreb = null;

    [SerializeField]
    private GameObject m_TrueLoveMarkPreb = null;

    [SerializeField]
    private GameObject m_DramaStarPreb = null;

    [SerializeField]
    private Transform m_MarkExtraRoot = null;

    [SerializeField]
    private GameObject m_MarkExtraPreb = null;

    [SerializeField]
    private GameObject m_DanceMiniChatPreb = null;

    /// <summary>
    /// Shown in OnDoAwake only when the platform id is Internal; OnClickSkip ends the match at
    /// once.
    /// </summary>
    [SerializeField]
    private RectTransform m_SikpBtn = null;

    /// <summary>
    /// Played as a one-shot on the match audio source by ShowTimeClipPlay, so it overlays the music
    /// instead of replacing the clip.
    /// </summary>
    [SerializeField]
    private AudioClip m_ShowTimeClip = null;

    /// <summary>
    /// Hidden on awake, shown by EndMatch while a shared room with several dancers waits for
    /// results, and hidden again by each result handler.
    /// </summary>
    [SerializeField]
    private GameObject m_WaittingTip = null;

    /// <summary>
    /// Turned on by PlayLoveEffect and turned off three seconds later by STopLoveEffect.
    /// </summary>
    [SerializeField]
    private GameObject m_LoveEffect = null;

    /// <summary>
    /// Set at the end of OnDoAwake and cleared in OnDoDestroy, so matchacontrol is null before
    /// awake and after destruction; a later awakened instance overwrites an earlier one.
    /// </summary>
    private static MatchControlBase s_MatchControl = null;
    public static MatchControlBase matchacontrol
    {
        get { return s_MatchControl; }
    }

    /// <summary>
    /// m_bHasStart is set by StartMatch and m_bHasEnd by Update or OnClickSkip; Update advances the
    /// match only while it has started and not ended, so ending stops the clock and all timed
    /// events.
    /// </summary>
    private bool m_bHasStart = false;
    private bool m_bHasEnd = false;
    /// <summary>
    /// m_IsLoveSection records whether the current round lies inside a lover section;
    /// m_HasLoveEffectPlay limits the love effect to one play per section.
    /// </summary>
    private bool m_IsLoveSection = false;
    private bool m_HasLoveEffectPlay = false;

    /// <summary>
    /// m_fStartTime is Time.time when the music started, m_fMatchTime is the clip length in
    /// seconds, and m_fCurrentTime is the seconds elapsed since the start, recomputed each frame in
    /// Update.
    /// </summary>
    private float m_fStartTime = 0f;
    private float m_fMatchTime = 0f;  
    private float m_fCurrentTime = 0f;
    protected float CurrentTime { get { return m_fCurrentTime; } }

    /// <summary>
    /// Seconds between the previous and the current Update frame, measured on the match clock.
    /// </summary>
    private float m_fDeltaTime = 0f;
    protected float DeltaTime { get { return m_fDeltaTime; } }

    private MatchBasicInfo m_MatchBasic = null;
    private MarkPanelBasic m_MarkBasic = null;
    private GuildBossPanel m_GuildBossPanel = null;
    private TeamMarkPanelBasic m_TeamMarkBasic = null;
    private TrueLoveMarkPanel m_TrueLoveMarkBasic = null;
    private DramaStarPanel mDramaStarPanel = null;
    private MarkPanelExtra m_MarkExtera = null;
    private AudioSource m_MatchAudio = null;
    /// <summary>
    /// Timed events are run by UpdateMatchEvent against m_fCurrentTime; the queue keeps its content
    /// until it is drained or ClearMatchEvent is called.
    /// </summary>
    private TimeEventQueue m_MatchEvent = new TimeEventQueue();

    /// <summary>
    /// Holds one auto-emoji tracker per dancing player id; it is filled in OnDoAwake and read
    /// through GetAutoExpression.
    /// </summary>
    protected Dictionary<UInt64, MatchAutoEmoji> m_Expressions = new Dictionary<UInt64, MatchAutoEmoji>();

    /// <summary>
    /// Supplies the BPM, the dance start time and the parsed stage data; PrepareMatch sets it up
    /// before anything else here reads it.
    /// </summary>
    protected abstract MatchStageBase MatchStageDetail { get; }

    //一般比赛取得得分信息，继承种情侣模式
    protected abstract MatchMarkBase MatchMarkData { get; }

    /// <summary>
    /// Called from PrepareMatch after scores and panels are set up, and before ShowTimeIndex is
    /// reset and OnPrepareOperator runs.
    /// </summary>
    protected abstract void OnPrepareMatch();

    protected abstract void OnPrepareOperator();

    public bool IsLoveSection
    {
        get { return m_IsLoveSection; }
        // Acts only on a change of value. Entering a section shows the scene hearts; leaving hides
        // them and clears m_HasLoveEffectPlay so the next section's effect can play. Setting the
        // same value again does nothing.
        set
        {
            if (m_IsLoveSection != value)
            {
                m_IsLoveSection = value;

                if (m_IsLoveSection)
                {
                    MSceneBehaviour.Current.InitHeart();
                }
                else
                {
                    MSceneBehaviour.Current.HideAllHeart();
                    m_HasLoveEffectPlay = false;
                }
            }
        }
    }

    protected int ShowTimeIndex { get; set; } //现场炫技Index、现场炫技通知与玩家手动点击按钮的index必须同步

    /// <summary>
    /// Builds the panels once per window. The location picks the guild boss, drama or waiting-room
    /// layout; in the waiting room the team mode selects at most one of the single, normal-team or
    /// lover mark panels.
    /// </summary>
    protected override void OnDoAwake()
    {
        // Match panel
        if (m_MatchBasicPreb != null && m_MatchBasicRoot != null)
        {
            GameObject obj = GameObject.Instantiate(m_MatchBasicPreb);
            obj.transform.SetParent(m_MatchBasicRoot);
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-280, 0, 0);
            m_MatchBasic = obj.GetComponent<MatchBasicInfo>();
        }

        // Mark basic panel
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            if (m_MarkBasicRoot != null && m_GuildBossPanelPreb != null)
            {
                GameObject obj = GameObject.Instantiate(m_GuildBossPanelPreb);
                obj.transform.SetParent(m_MarkBasicRoot);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                m_GuildBossPanel = obj.GetComponent<GuildBossPanel>();
            }
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            // In the drama stage the basic mark panel, raised 5 units, is built only when the
            // drama star prefab is also set; both panels share the same root.
            if (m_DramaStarPreb != null && m_MarkBasicRoot != null)
            {
                if (m_MarkBasicPreb != null && m_MarkBasicRoot != null)
                {
                    GameObject basicObj = GameObject.Instantiate(m_MarkBasicPreb);
                    basicObj.transform.SetParent(m_MarkBasicRoot);
                    basicObj.transform.localPosition = new Vector3(0, 5, 0);
                    basicObj.transform.localScale = Vector3.one;
                    m_MarkBasic = basicObj.GetComponent<MarkPanelBasic>();
                }

                GameObject obj = GameObject.Instantiate(m_DramaStarPreb);
                obj.transform.SetParent(m_MarkBasicRoot);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                obj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-155, -42, 0);
                mDramaStarPanel = obj.GetComponent<DramaStarPanel>();
            }
        }
        else
        {
            // Team mode is read from the waiting-room logic, so that logic must be ready before
            // this window awakes.
            if (m_MarkBasicPreb != null && m_MarkBasicRoot != null && WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.SINGLE_TEAM)
            {
                GameObject obj = GameObject.Instantiate(m_MarkBasicPreb);
                obj.transform.SetParent(m_MarkBasicRoot);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                m_MarkBasic = obj.GetComponent<MarkPanelBasic>();
            }

            if (m_TeamMarkBasicPreb != null && m_MarkBasicRoot != null && WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.NORMAL_TEAM)
            {
                GameObject obj = GameObject.Instantiate(m_TeamMarkBasicPreb);
                obj.transform.SetParent(m_MarkBasicRoot);
                obj.transform.localPosition = new Vector3(0, -40, 0);
                obj.transform.localScale = Vector3.one;
                m_TeamMarkBasic = obj.GetComponent<TeamMarkPanelBasic>();
            }

            if (m_TrueLoveMarkPreb != null && m_MarkBasicRoot != null && WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
            {
                GameObject obj = GameObject.Instantiate(m_TrueLoveMarkPreb);
                obj.transform.SetParent(m_MarkBasicRoot);
                obj.transform.localPosition = new Vector3(0, -40, 0);
                obj.transform.localScale = Vector3.one;
                m_TrueLoveMarkBasic = obj.GetComponent<TrueLoveMarkPanel>();
                // The lover panel is initialised here, before PrepareMatch makes its first
                // RefreshLoveMark call.
                m_TrueLoveMarkBasic.Init();
            }
        }

        //Cal extro mark panel
        if (m_MarkExtraPreb != null && m_MarkExtraRoot != null)
        {
            // The extra panel shows the combo and continuous counts and is refreshed only by
            // UpdateMarkInfo.
            GameObject extraObj = GameObject.Instantiate(m_MarkExtraPreb);
            extraObj.transform.SetParent(m_MarkExtraRoot);
            extraObj.transform.localPosition = Vector3.zero;
            extraObj.transform.localScale = Vector3.one;
            m_MarkExtera = extraObj.GetComponent<MarkPanelExtra>();
        }

        //mini chat
        if (m_DanceMiniChatPreb != null)
        {
            // The mini chat is parented straight to the window canvas instead of a panel root, and
            // no field keeps a reference to it.
            GameObject chatObj = GameObject.Instantiate(m_DanceMiniChatPreb);
            chatObj.transform.SetParent(UICanvas.transform);
            chatObj.transform.localPosition = Vector3.zero;
            chatObj.transform.localScale = Vector3.one;
            chatObj.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(75, -5, 0);
            chatObj.SetActive(true);
        }

        // Stage locations track only their single dancer, while the waiting room tracks every
        // player whose status is Dancer. Dictionary.Add throws on a repeated key, so each dancer
        // id must be unique.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            GBossStagePlayerInfo playerInfo = GBossStageLogic.Instance.DancePlayer;
            MatchAutoEmoji autoEmoji = new MatchAutoEmoji();
            autoEmoji.DanceMode = GBossStageLogic.Instance.SceneBriefInfo.mode;
            m_Expressions.Add(playerInfo.PlayerStageInfo.playerId, autoEmoji);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            DramaStagePlayerInfo playerInfo = DramaStageLogic.Instance.DancePlayer;
            MatchAutoEmoji autoEmoji = new MatchAutoEmoji();
            autoEmoji.DanceMode = DramaStageLogic.Instance.SceneBriefInfo.mode;
            m_Expressions.Add(playerInfo.PlayerStageInfo.playerId, autoEmoji);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            ManualStagePlayerInfo playerInfo = ManualStageLogic.Instance.DancePlayer;
            MatchAutoEmoji autoEmoji = new MatchAutoEmoji();
            autoEmoji.DanceMode = ManualStageLogic.Instance.SceneBriefInfo.mode;
            m_Expressions.Add(playerInfo.PlayerStageInfo.playerId, autoEmoji);
        }
        else
        {
            List<WaitRoomPlayerInfo> aliveList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            for (int i = 0; i < aliveList.Count; i++)
            {
                MatchAutoEmoji autoEmoji = new MatchAutoEmoji();
                autoEmoji.DanceMode = WaitRoomLogic.waitRoomlogic.BriefInfo.info.mode;
                m_Expressions.Add(aliveList[i].PlayerInfo.playerId, autoEmoji);
            }
        }

        // skip btn
        m_SikpBtn.gameObject.SetActive(PCommonLogic.PlatformID == EPID.Internal);

        // Others
        m_WaittingTip.SetActive(false);
        m_LoveEffect.SetActive(false);
        // The instance is published only after all panels and trackers exist, and OnInitDance then
        // gives subclasses the last step of awake.
        s_MatchControl = this;
        OnInitDance();
    }

    /// <summary>
    /// Enters the Loading state and starts PrepareData, which later moves the window to Ready. The
    /// shared chat, record and emotion widgets are attached to this canvas and released in
    /// OnDoDisable.
    /// </summary>
    protected override void ReadyToShow(System.Object uiData)
    {
        ChangeUIState(EUIState.Loading);
        StartCoroutine(PrepareData());

        CommonUI.Instance.HalfChatControl.AttachTo(UICanvas.transform);
        CommonUI.Instance.CommonRecord.AttachTo(UICanvas.transform);
        CommonUI.Instance.EmotionPopupControl.AttachTo(UICanvas.transform);
    }

    /// <summary>
    /// Drives each inner routine by hand with MoveNext and yields null between steps, so each inner
    /// step takes one frame whatever the inner routine yields. The order matters: match data must
    /// be loaded before PrepareMatch parses it, and the animation speed needs the parsed BPM.
    /// </summary>
    private IEnumerator PrepareData()
    {
        IEnumerator itor = MatchLogic.matchlogic.OnPrepareMatch();
        while (itor.MoveNext())
        { yield return null; }

        PrepareMatch();

        itor = PreparePlayerAnimaiton();
        while (itor.MoveNext())
        { yield return null; }

        ChangeUIState(EUIState.Ready);
        // Waits until the window system moves from Ready to Show, then tells the scene logic that
        // this player is moving to the start state.
        while (UIState != EUIState.Show)
        { yield return null; }

        SceneLogic.Instance.PlayerChangeStateInSceneReq(EDanceScenePlayerState.ToStart);
    }

    /// <summary>
    /// Builds a list of two-slot teams: lover mode takes its pairs from the waiting room, and every
    /// other mode pairs each dancer with null. For each team it loads the song's animator
    /// controller at a speed scaled to the stage BPM, then loads and swaps in the equipment
    /// replacement animations; the second slot gets the same set only when it is present.
    /// </summary>
    public IEnumerator PreparePlayerAnimaiton()
    {
        IEnumerator itor = null;
        List<GamePlayer[]> teamList = new List<GamePlayer[]>();
        if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
        {
            teamList.AddRange(WaitRoomLogic.waitRoomlogic.GetLoveTeamPlayers());
        }
        else
        {
            List<GamePlayer> players = GetDancePlayers();
            for (int i = 0; i < players.Count; i++)
		    {
                teamList.Add(new GamePlayer[] { players[i], null });
		    }
        }

        for (int i = 0; i < teamList.Count; i++)
        {
            GamePlayer[] team = teamList[i];

            PlayerAttrData leftMaleAttr = team[0] == null ? null : team[0].PlayerAttr.AttrData;
            PlayerAttrData rightFemaleAttr = team[1] == null ? null : team[1].PlayerAttr.AttrData;
            // The replacement map is computed once per team from both slots' attributes, either of
            // which may be null. It covers the start action and the single and couple show-time
            // actions.
            Dictionary<string, string> dicAni = ClothManagerLogic.Instance.GetReplacingAnimations(leftMaleAttr, rightFemaleAttr, new StaticData.ETradEquipModifyType[] 
            { StaticData.ETradEquipModifyType.Start_Action, 
              StaticData.ETradEquipModifyType.Single_Showtime_Action, 
              StaticData.ETradEquipModifyType.Couple_Showtime_Action
            });

            // 动画加载，加载成功标志位(男)
            float speed = MatchStageDetail.BPM / PlayerAni.s_AniBpm;
            // Example: a stage BPM of 200 against an s_AniBpm of 100 gives a speed of 2, so both
            // dancers of a team play at twice the base rate.
            itor = team[0].RoleAni.LoadAnimatorCtrl(MatchLogic.matchlogic.MatchMusicInfo.SongResName, speed);
            while (itor.MoveNext()) { yield return null; }

            // The animation clips named by the map are loaded before ReplaceAni, so the swap
            // refers to clips that are already present.
            itor = team[0].RoleAni.LoadETradEquipModifyAni(new List<string>(dicAni.Values));
            while (itor.MoveNext()) { yield return null; }

            team[0].RoleAni.ReplaceAni(dicAni);

            // 动画加载，加载成功标志位(女)
            if (team[1] != null)
            {
                itor = team[1].RoleAni.LoadAnimatorCtrl(MatchLogic.matchlogic.MatchMusicInfo.SongResName, speed);
                while (itor.MoveNext()) { yield return null; }

                itor = team[1].RoleAni.LoadETradEquipModifyAni(new List<string>(dicAni.Values));
                while (itor.MoveNext()) { yield return null; }

                team[1].RoleAni.ReplaceAni(dicAni);
            }
        }
    }
    
    protected override void OnDoDestroy()
    {
        // Clears the static instance so that matchacontrol no longer returns a destroyed window.
        s_MatchControl = null;
    }
    /// <summary>
    /// Each listener added here has a removal with the same event name and handler in OnDoDisable,
    /// and the two lists must stay in step. StartMatch runs only through the U2U start-match event
    /// registered here.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddL2UEventListener<GuildBossChallengeResultNtf>("L2U_GuildBossChallengeResultNTF", OnHandleEndBossStageNtf);
        EventManager.AddL2UEventListener<EndStageNtf>("L2U_Common_EndStageNtf", OnHandleEndStageNtf);
        EventManager.AddL2UEventListener<SyncRoundMarkNtf>("L2U_MatchMark_SyncRoundMarkNtf", OnHandleSyncRoundMarkNtf);
        EventManager.AddL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", OnHandlePlayerSettingRsp);
        EventManager.AddL2UEventListener("L2U_PlayerSettings_PlayerSettingNtf", OnHandlePlayerSettingNtf);
        EventManager.AddL2UEventListener<UInt64>("L2U_Scene_PlayerLeaveSceneNtf", OnHandlePlayerLeaveNTF);
        EventManager.AddL2UEventListener<DanceGroupWarChallengeResultNtf>("L2U_GuildBattle_DanceGroupWarChallengeResultNtf", OnHandleGuildBattleResultNtf);
        EventManager.AddL2UEventListener("L2U_DanceGroup_PlayerKickMemberNtf", HandleKickDGMemberNtf);
        EventManager.AddU2UEventListener("U2U_WaitingRoom_StartMatch", StartMatch);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_MANUAL_SCORE_NTF, OnHandleEndManualStageNtf);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_PLAYER_DRAMA_STAGE_END_NTF, OnHandleEndDramaStageNtf);
        AttachUIMsgProcessor((UInt16)ProtoID.CMD_STAGE_SCENE_STAR_ITEM_UPDATE, OnHandleSceneStarUpdate);
    }
    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossChallengeResultNtf>("L2U_GuildBossChallengeResultNTF", OnHandleEndBossStageNtf);
        EventManager.RemoveL2UEventListener<EndStageNtf>("L2U_Common_EndStageNtf", OnHandleEndStageNtf);
        EventManager.RemoveL2UEventListener<SyncRoundMarkNtf>("L2U_MatchMark_SyncRoundMarkNtf", OnHandleSyncRoundMarkNtf);
        EventManager.RemoveL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", OnHandlePlayerSettingRsp);
        EventManager.RemoveL2UEventListener("L2U_PlayerSettings_PlayerSettingNtf", OnHandlePlayerSettingNtf);
        EventManager.RemoveL2UEventListener<UInt64>("L2U_Scene_PlayerLeaveSceneNtf", OnHandlePlayerLeaveNTF);
        EventManager.RemoveL2UEventListener<DanceGroupWarChallengeResultNtf>("L2U_GuildBattle_DanceGroupWarChallengeResultNtf", OnHandleGuildBattleResultNtf);
        EventManager.RemoveL2UEventListener("L2U_DanceGroup_PlayerKickMemberNtf", HandleKickDGMemberNtf);
        EventManager.RemoveU2UEventListener("U2U_WaitingRoom_StartMatch", StartMatch);
        CommonUI.Instance.HalfChatControl.Free();
        CommonUI.Instance.CommonRecord.Free();
        CommonUI.Instance.EmotionPopupControl.Free();
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_MANUAL_SCORE_NTF);
        DetachUIMsgProcessor((UInt16)Protocols.ProtoID.CMD_PLAYER_DRAMA_STAGE_END_NTF);
        DetachUIMsgProcessor((UInt16)ProtoID.CMD_STAGE_SCENE_STAR_ITEM_UPDATE);
    }

    /// <summary>
    /// Returns null for an id that has no tracker, such as a player who was not a Dancer at awake.
    /// </summary>
    protected MatchAutoEmoji GetAutoExpression(UInt64 roleId)
    {
        if (!m_Expressions.ContainsKey(roleId)) return null;

        return m_Expressions[roleId];
    }
    /// <summary>
    /// A kick notification only has an effect in the guild boss stage, where it takes this player
    /// out of the scene.
    /// </summary>
    private void HandleKickDGMemberNtf()
    {
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            SceneLogic.Instance.PlayerLeaveSceneReq(false);
        }
    }

    /// <summary>
    /// Hearts follow notifications about every player, the local one included. The mark, emoji and
    /// animation updates further down run only for notifications about other players.
    /// </summary>
    private void OnHandleSyncRoundMarkNtf(SyncRoundMarkNtf ntf)
    {
        if (IsLoveSection)
        {
            if (ntf.lover_section_mark_info != null)
            {
                MSceneBehaviour.Current.SetLoveHearPesent(ntf.lover_section_mark_info.cur_score_per, ntf.id);
            }
        }

        if (ntf.id != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            // The mark data is updated first so that every panel below redraws from the new round
            // marks.
            MatchMarkData.SyncRoundMark(ntf);

            MatchAutoEmoji autoEmoji = GetAutoExpression(ntf.id);
            if (autoEmoji != null)
            {
                autoEmoji.CollectBeatRank(ntf.listInfo,ntf.id);
            }

            if (m_MarkBasic != null)
            {
                m_MarkBasic.RefreshBasicMark(MatchMarkData.RoundMarks);
            }
            if (m_TeamMarkBasic != null)
            {
                m_TeamMarkBasic.RefreshTeamMark(MatchMarkData.TeamMarks, MatchMarkData.RoundMarks);
            }
            if (m_TrueLoveMarkBasic != null)
            {
                m_TrueLoveMarkBasic.RefreshLoveMark(MatchMarkData.LoveMarks, MatchMarkData.RoundMarks);
            }
            if (m_GuildBossPanel != null)
            {
                 m_GuildBossPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
            }
            if (mDramaStarPanel != null)
            {
                mDramaStarPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
            }

            // ntf.mark == 0 is passed as the same flag that UpdateDanceAni derives from a Miss
            // rank for the local player, and only the dancer whose id matches the notification is
            // animated.
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
            {
                GBossStagePlayerInfo playerInfo = GBossStageLogic.Instance.DancePlayer;

                if (playerInfo.PlayerStageInfo.playerId == ntf.id)
                {
                    // 男角挥舞动作，打到节拍恢复跳舞动作
                    playerInfo.Player.RoleAni.UpdateDanceAni (ntf.mark == 0);
                }
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
            {
                DramaStagePlayerInfo playerInfo = DramaStageLogic.Instance.DancePlayer;

                if (playerInfo.PlayerStageInfo.playerId == ntf.id)
                {
                    // 男角挥舞动作，打到节拍恢复跳舞动作
                    playerInfo.Player.RoleAni.UpdateDanceAni(ntf.mark == 0);
                }
            }
            else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
            {
                ManualStagePlayerInfo playerInfo = ManualStageLogic.Instance.DancePlayer;
                if (playerInfo.PlayerStageInfo.playerId == ntf.id)
                {
                    // 男角挥舞动作，打到节拍恢复跳舞动作
                    playerInfo.Player.RoleAni.UpdateDanceAni(ntf.mark == 0);
                }
            }
            else
            {
                // In the waiting room the dancers are searched one by one, and the loop stops at
                // the first id that matches.
                List<WaitRoomPlayerInfo> aliveList = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
                for (int i = 0; i < aliveList.Count; i++)
                {
                    WaitRoomPlayerInfo playerInfo = aliveList[i];

                    if (playerInfo.PlayerInfo.playerId == ntf.id)
                    {
                        // 男角挥舞动作，打到节拍恢复跳舞动作
                        playerInfo.PlayerBody.RoleAni.UpdateDanceAni(ntf.mark == 0);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Example: with a start at Time.time 10.0, a frame at 12.52 that follows one at 12.50 gives a
    /// current time of 2.52 and a delta of 0.02. Subclass logic runs before the time display and
    /// the timed events, and the end check comes last, so the frame that passes the clip length
    /// still runs its events.
    /// </summary>
    void Update()
    {
        if (m_bHasStart && !m_bHasEnd)
        {
            float lastTime = m_fCurrentTime;
            m_fCurrentTime = Time.time - m_fStartTime;
            m_fDeltaTime = m_fCurrentTime - lastTime;

            OnDoUpdate();
            UpdateTimeInfo();
            UpdateMatchEvent();
            if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM)
            {
                UpdateLoveSetion();
            }

            // m_bHasEnd is set before EndMatch, so no later frame repeats the end.
            if (m_fMatchTime < m_fCurrentTime)
            {
                m_bHasEnd = true;
                EndMatch();
            }
        }
    }

    /// <summary>
    /// Plays at most once until IsLoveSection turns false, which clears the flag again.
    /// </summary>
    private void PlayLoveEffect()
    {
        if (!m_HasLoveEffectPlay)
        {
            m_LoveEffect.SetActive(true);
            m_LoveEffect.transform.localPosition = Vector3.zero;
            m_LoveEffect.transform.localScale = Vector3.one;
            // Invoke finds the method by its string name, so renaming STopLoveEffect without
            // changing this string leaves the effect switched on.
            Invoke("STopLoveEffect", 3f);
            m_HasLoveEffectPlay = true;
        }
    }

    private void STopLoveEffect()
    {
        m_LoveEffect.SetActive(false);
    }

    /// <summary>
    /// Treats LoverSectionList as a queue ordered by round: the head section is dropped once the
    /// round passes its end index, and only the new head is tested, so the sections must be in
    /// round order. Example: with a head of begin 4 and end 7, round 3 plays the love effect,
    /// rounds 4 to 7 set IsLoveSection, and round 8 drops the head. Removing items changes the
    /// shared list for the rest of the match.
    /// </summary>
    private void UpdateLoveSetion()
    {
        List<LoverSection> loverList =  MatchLogic.matchlogic.LoverSectionList;
        if (loverList != null && loverList.Count > 0)
        {
            //先移除已经播放过即下标已过时的Secion
            LoverSection ls = loverList[0];
            if (MatchMarkData.RoundIndex > ls.end_index)
            {
                // At most one section is removed per frame, so a round that jumps past several
                // sections drops them over successive frames.
                loverList.RemoveAt(0);
            }

            //重新拿，如果还有就判断开始的片段
            if (loverList.Count > 0)
            {
                ls = loverList[0];

                //出现在小节的开始出现爱心
                if (MatchMarkData.RoundIndex == ls.begin_index - 1)
                {
                    PlayLoveEffect();
                }

                if (MatchMarkData.RoundIndex >= ls.begin_index  && MatchMarkData.RoundIndex <= ls.end_index)
                {
                    IsLoveSection = true;
                }
                else
                {
                    IsLoveSection = false;
                }
            }
            else//没有了，重置为无
            {
                IsLoveSection = false;
            }
        }
        else
        {
            IsLoveSection = false;
        }
    }

    /// <summary>
    /// Steps run in a fixed order: special-mode data, seed, stage data, mark data, panels, audience
    /// flag, then the subclass hooks. The seed goes into Unity's global generator so that every
    /// client draws the same sequence; any other Random call made before the special-mode draws
    /// would shift this client's sequence.
    /// </summary>
    public void PrepareMatch()
    {
        // 准备比赛期间，加载服务器随机金光数组、关灯数配置数据。
        SpecialModeData.Instance.LoadAuctionInverseData();

        // 同步随机数种子，保证所有客户端随机金光与关灯一致
        UnityEngine.Random.seed = MatchLogic.matchlogic.SpecialModeRandomSeed;

        // 解析舞台配置数据
        MatchStageDetail.DanceMode = MatchLogic.matchlogic.DanceMode;
        MatchStageDetail.ParseStageData(MatchLogic.matchlogic.MatchStageData);

        // 解析得分数据        
        DanceSceneMutableInfo info = null;
        // Each stage location keeps its own scene brief; the waiting room's brief is the fallback
        // for every other location.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            info = GBossStageLogic.Instance.SceneBriefInfo;
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            info = DramaStageLogic.Instance.SceneBriefInfo;
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            info = ManualStageLogic.Instance.SceneBriefInfo;
        }
        else
        {
            info = WaitRoomLogic.waitRoomlogic.BriefInfo.info;
        }
        // InitMatchMark must run before any panel below reads RoundMarks, TeamMarks or LoveMarks.
        MatchMarkData.InitMatchMark(info);

        // 刷新比赛界面
        if (m_MatchBasic != null)
        {
            m_MatchBasic.SetBasicInfo(MatchLogic.matchlogic.MatchMusicInfo.MusicName, MatchLogic.matchlogic.MatchMusicInfo.SongerName, MatchStageDetail.BPM);
        }
        if (m_MarkBasic != null)
        {
            m_MarkBasic.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
        if (m_TeamMarkBasic != null)
        {
            m_TeamMarkBasic.RefreshTeamMark(MatchMarkData.TeamMarks, MatchMarkData.RoundMarks);
        }
        if (m_TrueLoveMarkBasic != null)
        {
            m_TrueLoveMarkBasic.RefreshLoveMark(MatchMarkData.LoveMarks, MatchMarkData.RoundMarks);
        }
        if (m_GuildBossPanel != null)
        {
            // The boss and drama panels get their init call before their first refresh.
            m_GuildBossPanel.InitBossPanel();
            m_GuildBossPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
        if (mDramaStarPanel != null)
        {
            mDramaStarPanel.InitDramaStarPanel();
            mDramaStarPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
        // The local player counts as audience only in a waiting-room match where they are not a
        // Dancer; in stage locations they always play. IsAudience later makes UpdateDanceAni
        // return without doing anything.
        if (GlobalDefine.s_CurPlayerLocation != EPlayerLocation.GUILDBOSSSTAGE && GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DRAMASTAGE && GlobalDefine.s_CurPlayerLocation != EPlayerLocation.MANUALSTAGE && !WaitRoomLogic.waitRoomlogic.MyInfo.IsStatus(EDanceScenePlayerStatus.Dancer))
        {
            MatchLogic.matchlogic.IsAudience = true;
        }
        else
        {
            MatchLogic.matchlogic.IsAudience = false;
        }

        OnPrepareMatch();
        // ShowTimeIndex restarts at 0 for each match, after OnPrepareMatch and before
        // OnPrepareOperator.
        ShowTimeIndex = 0;
        OnPrepareOperator();
    }

    /// <summary>
    /// Reuses or adds an AudioSource, plays the match clip and starts the clock, so the match lasts
    /// exactly as long as the clip. The dance animations are queued as timed events measured from
    /// this start.
    /// </summary>
    public void StartMatch()
    {
        CommonUI.Instance.AnnounceTips.HideCurTips();
        CommonUI.Instance.SceneLoadingControl.ShowLoading(false);

        // An AudioSource found on the object is reused, so a later start only changes its clip and
        // settings.
        m_MatchAudio = gameObject.GetComponent<AudioSource>();
        if (m_MatchAudio == null)
        {
            m_MatchAudio = gameObject.AddComponent<AudioSource>();
        }
        // These flags hide the generated source from the hierarchy and keep it out of saved scenes
        // in the editor.
        m_MatchAudio.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInEditor | HideFlags.NotEditable;
        m_MatchAudio.volume = 1.0f;
        m_MatchAudio.pitch = 1.0f;
        m_MatchAudio.clip = MatchLogic.matchlogic.MatchMusicClip;
        m_MatchAudio.Play();

        m_bHasStart = true;
        m_bHasEnd = false;
        m_fStartTime = Time.time;
        // Example: a 185-second clip ends the match on the first frame where more than 185 seconds
        // have passed since the start.
        m_fMatchTime = m_MatchAudio.clip.length;
        UpdateTimeInfo();

        AddPlayDanceAnimation();

        if (MSceneBehaviour.Current != null && MSceneBehaviour.Current.SceneCameraCtrl!=null)
        {
            // Lover teams use the TrueLove state and count love teams; other modes use the
            // Perspective state and count dancers. An enabled DancePerspective setting replaces
            // the state with FixedPerspective but keeps that count.
            ESceneCameraState state = WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM? ESceneCameraState.TrueLove : ESceneCameraState.Perspective;
            var togetherCount = state != ESceneCameraState.TrueLove ? WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer).Count : WaitRoomLogic.waitRoomlogic.LoveTeamCount;
            state = PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.DancePerspective) ? ESceneCameraState.FixedPerspective : state;
            MSceneBehaviour.Current.SceneCameraCtrl.ChangeState(state, togetherCount);
        }
         
        OnStartMatch();
        // BgMusicManager receives the source only after OnStartMatch, and EndMatch clears it
        // again.
        BgMusicManager.Instance.MatchAudioSource = m_MatchAudio;
    }

    /// <summary>
    /// Runs the subclass hook first, then leaves the match. Stage locations and shared rooms
    /// request the end state and wait for a result notification, while a standalone room returns
    /// straight to the lobby.
    /// </summary>
    public void EndMatch()
    {
        OnEndMatch();
        BgMusicManager.Instance.MatchAudioSource = null;

        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE ||
            GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE ||
            GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            SceneLogic.Instance.PlayerChangeStateInSceneReq(EDanceScenePlayerState.ToEnd);
        }
        else
        {
            // The waiting tip shows only in a shared room with more than one dancer, and a result
            // handler hides it again.
            m_WaittingTip.SetActive(!WaitRoomLogic.waitRoomlogic.IsStandalone && WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer).Count > 1);

            if (WaitRoomLogic.waitRoomlogic.IsStandalone)
            {
                WaitRoomLogic.waitRoomlogic.EnterLobby();
            }
            else
            {
                SceneLogic.Instance.PlayerChangeStateInSceneReq(EDanceScenePlayerState.ToEnd);
            }
        }
    }

    public void OnQuitClick()
    {
        // Asks for confirmation first; leaving happens only in QuitMatchConfirm.
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
            new TipsBoxContent(SystemTips.GetTipsContent("WaitRoom_WhetherToExitTheCurrentMode")),
            QuitMatchConfirm);
    }

    public void OnClickSkip()
    {
        m_bHasEnd = true;
        EndMatch();
    }

    /// <summary>
    /// The behaviour report is sent at most once per role on this device, only while the
    /// PlayerBehaviour switch is on; a PlayerPrefs key made of the role id followed by
    /// QuitMatchConfirm records that it was sent.
    /// </summary>
    private void QuitMatchConfirm()
    {
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "QuitMatchConfirm"))
        {
            PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
            req.behaviourId = 76;
            GlobalFunc.SendPlayerBehavious(req);
            PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "QuitMatchConfirm", 76);
        }

        // Any stage location or shared room leaves through the scene logic after copying the
        // current quest chain id into the manual stage logic; only a standalone room enters the
        // lobby directly.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE ||
           GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE ||
           GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE ||
            !WaitRoomLogic.waitRoomlogic.IsStandalone)
        {
            ManualStageLogic.Instance.mCurManualQuestId = ManualLogic.Instance.m_CurQuestChainId;
            SceneLogic.Instance.PlayerLeaveSceneReq(false);
        }
        else
        {
            WaitRoomLogic.waitRoomlogic.EnterLobby();
        }
    }

    /// <summary>
    /// Needs m_MatchAudio, which exists only after StartMatch has run.
    /// </summary>
    protected void ShowTimeClipPlay()
    {
        m_MatchAudio.PlayOneShot(m_ShowTimeClip);
    }

    protected void AddMatchEvent(TimeEventElement matchEvent)
    {
        // Times are read against m_fCurrentTime, so they count seconds from the music start.
        m_MatchEvent.Enqueue(matchEvent);
    }

    protected void ClearMatchEvent()
    {
        m_MatchEvent.Clear();
    }

    /// <summary>
    /// Runs every event whose time has been reached, so several events due in one frame all fire in
    /// queue order; a next time of -1 ends the loop. Example: with events at 1.0 and 1.5 and a
    /// frame at 1.6, both run in that frame.
    /// </summary>
    private void UpdateMatchEvent()
    {
        while (m_MatchEvent.NextEventTime() != -1 && m_fCurrentTime >= m_MatchEvent.NextEventTime())
        {
            TimeEventElement curBase = m_MatchEvent.Dequeue();
            if (curBase != null)
            {
                curBase.EventHandler(curBase);
            }
        }
    }

    /// <summary>
    /// Guild boss and drama stages return the dancer followed by the boss player, the manual stage
    /// returns only its dancer, and the waiting room returns the body of every Dancer.
    /// </summary>
    private List<GamePlayer> GetDancePlayers()
    {
        List<GamePlayer> playerList = new List<GamePlayer>();

        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.GUILDBOSSSTAGE)
        {
            playerList.Add(GBossStageLogic.Instance.DancePlayer.Player);
            playerList.Add(GBossStageLogic.Instance.BossPlayer);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
        {
            playerList.Add(DramaStageLogic.Instance.DancePlayer.Player);
            playerList.Add(DramaStageLogic.Instance.DramaBossPlayer);
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
        {
            playerList.Add(ManualStageLogic.Instance.DancePlayer.Player);
        }
        else
        {
            List<WaitRoomPlayerInfo> listDancePlayer = WaitRoomLogic.waitRoomlogic.GetPlayerByStatus(EDanceScenePlayerStatus.Dancer);
            for (int i = 0; i < listDancePlayer.Count; i++)
            {
                playerList.Add(listDancePlayer[i].PlayerBody);
            }
        }

        return playerList;
    }

    /// <summary>
    /// Queues one PlayDanceAni event per dancer at the stage's Dance time. Parameters are pushed as
    /// the sex flag and then the player, and PlayDanceAni reads them back by those positions.
    /// </summary>
    protected void AddPlayDanceAnimation()
    {
        List<GamePlayer> playerList = GetDancePlayers();

        for (int i = 0; i < playerList.Count; i++)
        {
            GamePlayer player = playerList[i];
            bool isMan = player.PlayerAttr.AttrData.Sex == ESex.Male;
            float time = MatchStageDetail.Dance;
            TimeEventElement eventEle = new TimeEventElement(time, PlayDanceAni);
            eventEle.PushParam(isMan);
            eventEle.PushParam(player);
            AddMatchEvent(eventEle);
        }
    }

    protected void PlayDanceAni(TimeEventElement eventEle)
    {
        bool isAngel = true;
        bool isMan = (bool)eventEle.EventParam[0];
        GamePlayer player = (GamePlayer)eventEle.EventParam[1];
        // A null player makes the event do nothing.
        if (player == null)
        {
            return;
        }
        // In couple dances on a lover team, the partner in the right seat plays the female and
        // demon variant, and everyone else plays the male and angel variant. In all other cases
        // the flags keep the dancer's actual sex. The song is the match's (a room's random song has no id of its own).
        if (WaitRoomLogic.waitRoomlogic.TeamMode == EDanceTeamMode.LOVER_TEAM && MatchLogic.matchlogic.MatchMusicInfo.IsPasDeDeux)
        {
            UInt64 roleId = player.PlayerAttr.AttrData.RoleId;

            LoveTeamInfo angelTeam = WaitRoomLogic.waitRoomlogic.AngelTeam;
            LoveTeamInfo demonTeam = WaitRoomLogic.waitRoomlogic.DemonTeam;
            if ((angelTeam != null && roleId == angelTeam.Right) || (demonTeam != null && roleId == demonTeam.Right))
            {
                isAngel = false;
                isMan = false;
            }
            else
            {
                isAngel = true;
                isMan = true;
            }
        }

        // Outside lover couple dances, isAngel stays true.
        player.RoleAni.PlayDanceAni(isAngel, isMan);
    }

    /// <summary>
    /// Shows elapsed time against the clip length on the info panel, when that panel exists.
    /// </summary>
    protected void UpdateTimeInfo()
    {
        if (m_MatchBasic != null)
        {
            m_MatchBasic.UpdateTime(m_fCurrentTime, m_fMatchTime);
        }
    }

    /// <summary>
    /// Called by subclasses to show section progress; it does nothing when there is no info panel.
    /// </summary>
    protected void UpdateSectionInfo(int nCurSection, int nMatchSection)
    {
        if (m_MatchBasic != null)
        {
            m_MatchBasic.UpdateSection(nCurSection, nMatchSection);
        }
    }

    /// <summary>
    /// Redraws every panel that was built from the current mark data. Unlike the notification
    /// handlers, it also refreshes the extra combo panel.
    /// </summary>
    protected void UpdateMarkInfo()
    {
        if (m_MarkBasic != null)
        {
            m_MarkBasic.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
        if (m_TeamMarkBasic != null)
        {
            m_TeamMarkBasic.RefreshTeamMark(MatchMarkData.TeamMarks, MatchMarkData.RoundMarks);
        }
        if (m_TrueLoveMarkBasic != null)
        {
            m_TrueLoveMarkBasic.RefreshLoveMark(MatchMarkData.LoveMarks, MatchMarkData.RoundMarks);
        }
        if (m_GuildBossPanel != null)
        {
            m_GuildBossPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
        if (mDramaStarPanel != null)
        {
            mDramaStarPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
        if (m_MarkExtera != null)
        {
            m_MarkExtera.RefreshMarkExtra(MatchMarkData.ComboCount, MatchMarkData.ContinuousPCount);
        }
    }

    /// <summary>
    /// Ranks at or above Max are ignored. The animated player is the main player, except in the
    /// drama and manual stages where it is the stage's dancer; the flag passed is true only for a
    /// Miss.
    /// </summary>
    protected void UpdateDanceAni(EMatchBeatRank eBeatRank)
    {
        if (MatchLogic.matchlogic.IsAudience) { return; }

        if (eBeatRank < EMatchBeatRank.Max)
        {
            GamePlayer player = GamePlayer.MainPlayer;
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DRAMASTAGE)
            {
                player = DramaStageLogic.Instance.DancePlayer.Player;
            }
            if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.MANUALSTAGE)
            {
                player = ManualStageLogic.Instance.DancePlayer.Player;
            }
            player.RoleAni.UpdateDanceAni(eBeatRank == EMatchBeatRank.Miss);
        }
    }

    /// <summary>
    /// Each result handler opens its summary window with this window's id as the owner, passes the
    /// notification as the window data and hides the waiting tip.
    /// </summary>
    private void OnHandleEndStageNtf(EndStageNtf ntf)
    {
        UIManager.ShowUISync(EWndID.UI_Summarize, ntf, WndID);
        m_WaittingTip.SetActive(false);
    }

    //工会舞团级战
    private void OnHandleGuildBattleResultNtf(DanceGroupWarChallengeResultNtf ntf)
    {
        UIManager.ShowUISync(EWndID.UI_Summarize, ntf, WndID);
        m_WaittingTip.SetActive(false);
    }

    private void OnHandleEndBossStageNtf(GuildBossChallengeResultNtf ntf)
    {
        UIManager.ShowUISync(EWndID.UI_SummarizeBoss, ntf, WndID);
        m_WaittingTip.SetActive(false);
    }

    private void OnHandleEndDramaStageNtf(Protocol netMsg)
    {
        DramaStageEndNtf ntf = netMsg.GetBody() as DramaStageEndNtf;
        UIManager.ShowUISync(EWndID.UI_SummarizeDrama, ntf, WndID);
        m_WaittingTip.SetActive(false);
    }

    private void OnHandleEndManualStageNtf(Protocol netMsg)
    {
        ManualScoreNtf ntf = netMsg.GetBody() as ManualScoreNtf;
        UIManager.ShowUISync(EWndID.UI_SummarizeManual, ntf, WndID);
        m_WaittingTip.SetActive(false);
    }

    /// <summary>
    /// Star item changes only matter when the drama star panel exists.
    /// </summary>
    private void OnHandleSceneStarUpdate(Protocol netMsg)
    {
        StageSceneStarItemUpdate ntf = netMsg.GetBody() as StageSceneStarItemUpdate;

        if (mDramaStarPanel != null)
        {
            mDramaStarPanel.RefreshStarStatus(ntf.Item);
        }
    }

    /// <summary>
    /// Sends a leave request straight to the network instead of going through SceneLogic.
    /// </summary>
    private void OnLeaveDanceRoom()
    {
        PlayerLeaveSceneReq req = new PlayerLeaveSceneReq();
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// A response refreshes only the setting it names: CloseScene empties the scene and
    /// DancePerspective fixes the camera, each using the stored setting value.
    /// </summary>
    private void OnHandlePlayerSettingRsp(EPlayerSettingType settingType)
    {
        if (settingType == EPlayerSettingType.CloseScene)
        {
            SetEmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
        }
        else if (settingType == EPlayerSettingType.DancePerspective)
        {
            FixCamera(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.DancePerspective));
        }
    }

    /// <summary>
    /// A notification applies both stored settings again at once.
    /// </summary>
    private void OnHandlePlayerSettingNtf()
    {
        SetEmptyScene(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.CloseScene));
        FixCamera(PlayerSettingsLogic.Instance.GetPlayerSettingsData().GetPlayerSettingsByType(EPlayerSettingType.DancePerspective));
    }
    /// <summary>
    /// The id of the leaving player is not used; the panels are simply redrawn from the current
    /// mark data, without the extra panel.
    /// </summary>
    private void OnHandlePlayerLeaveNTF(UInt64 id)
    {
        if (m_MarkBasic != null)
        {
            m_MarkBasic.RefreshBasicMark(MatchMarkData.RoundMarks);
        }

        if (m_TeamMarkBasic != null)
        {
            m_TeamMarkBasic.RefreshTeamMark(MatchMarkData.TeamMarks, MatchMarkData.RoundMarks);
        }

        if (m_TrueLoveMarkBasic != null)
        {
            m_TrueLoveMarkBasic.RefreshLoveMark(MatchMarkData.LoveMarks, MatchMarkData.RoundMarks);
        }

        if (m_GuildBossPanel != null)
        {
            m_GuildBossPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
        }

        if (mDramaStarPanel != null)
        {
            mDramaStarPanel.RefreshBasicMark(MatchMarkData.RoundMarks);
        }
    }

    /// <summary>
    /// Does nothing when no scene behaviour is current; FixCamera below follows the same rule.
    /// </summary>
    private void SetEmptyScene(bool isEmpty)
    {
        if (MSceneBehaviour.Current != null)
        {
            MSceneBehaviour.Current.EmptyScene(isEmpty);
        }
    }

    private void FixCamera(bool isFix)
    {
        if (MSceneBehaviour.Current != null)
        {
            MSceneBehaviour.Current.FixCamera(isFix);
        }
    }

    //virtual 多人
    protected virtual void OnDoUpdate()
    {

    }

    /// <summary>
    /// Called as the last step of OnDoAwake, after the panels and emoji trackers exist.
    /// </summary>
    protected virtual void OnInitDance()
    {

    }

    /// <summary>
    /// Called in StartMatch after the music, clock and camera are set, and before BgMusicManager
    /// receives the audio source.
    /// </summary>
    protected virtual void OnStartMatch()
    {

    }

    /// <summary>
    /// Called first in EndMatch, before the audio source is released and before the end request or
    /// the return to the lobby.
    /// </summary>
    protected virtual void OnEndMatch()
    {

    }
}
