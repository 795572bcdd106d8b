/*
 * A Unity component that owns the game's logic modules and drives their setup and teardown. Awake
 * and ReAwake register a fixed set of module singletons: each first registers its message
 * handlers, then its event handlers, and is then added to a shared list. That list is walked at
 * the other points. OnDestroy clears every module's data. OnPlayerLogout clears every module's
 * data and its handlers. OnPlayerSwitchLine clears data only for modules whose AutoClear is true.
 */
using System.Collections.Generic;

using UnityEngine;

using Protocols;

public class LogicManager : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so the most recently awakened component replaces any earlier one.
    /// </summary>
    private static LogicManager s_LogicManager = null;

    private List<LogicModule> m_AllLogicModule = new List<LogicModule>();

    /// <summary>
    /// Returns null until some instance has run Awake.
    /// </summary>
    public static LogicManager logicmanager
    {
        get { return LogicManager.s_LogicManager; }
    }

    /// <summary>
    /// The static reference is assigned before modules are registered.
    /// </summary>
    void Awake()
    {
        s_LogicManager = this;

        InitLogicManager();

        RegisterAllLogic();
    }

    /// <summary>
    /// The module list is not cleared here, so each call appends every module again, and later
    /// loops visit a module once per registration.
    /// </summary>
    public void ReAwake()
    {
        InitLogicManager();

        RegisterAllLogic();
    }

    /// <summary>
    /// Only data is cleared here; handlers stay registered and the static reference still points at
    /// this component.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < m_AllLogicModule.Count; ++i)
        {
            LogicModule logicModule = m_AllLogicModule[i];
            logicModule.ClearLogicData();
        }
    }

    void InitLogicManager()
    {

    }

    /// <summary>
    /// The order of these calls fixes the order of the list, and so the order in which the clear
    /// loops visit modules.
    /// </summary>
    void RegisterAllLogic()
    {
        RegisterLogicModule(MatchLogic.matchlogic);

        RegisterLogicModule(LoginLogic.loginLogic);

        RegisterLogicModule(ItemBagLogic.Instance);

        RegisterLogicModule(GuildLogic.Instance);

        RegisterLogicModule(QuestLogic.Instance);

        RegisterLogicModule(CoupleLogic.Instance);
        RegisterLogicModule(CoupleDateLogic.Instance);

        RegisterLogicModule(WaitRoomLogic.waitRoomlogic);

        RegisterLogicModule(ChatLogic.Instance);

        RegisterLogicModule(FriendLogic.Instance);

        RegisterLogicModule(WeddingRoomLogic.Instance);

        RegisterLogicModule(WorldLogic.worldLogic);

        RegisterLogicModule(MailLogic.Instance);

        RegisterLogicModule(VipLogic.Instance);

        RegisterLogicModule(SignInLogic.signInLogic);

        RegisterLogicModule(WishLogic.wishLogic);

        RegisterLogicModule(SceneLogic.Instance);

        RegisterLogicModule(CommonLogic.Instance);

        RegisterLogicModule(MatchMarkLogic.matchMarkLogic);

        RegisterLogicModule(RankLogic.Instance);

        RegisterLogicModule(ShoppingCartLogic.Instance);

        RegisterLogicModule(MallLogic.Instance);

        RegisterLogicModule(ActivityLogic.Instance);

        RegisterLogicModule(PlayerSettingsLogic.Instance);

        RegisterLogicModule(BuffLogic.Instance);

        RegisterLogicModule(ShareLogic.Instance);

        RegisterLogicModule(NoviceTeachLogic.Instance);

        RegisterLogicModule(GuildBattleLogic.Instance);

        RegisterLogicModule(GBossStageLogic.Instance);

        RegisterLogicModule(GuildBossLogic.Instance);

        RegisterLogicModule(AchievementLogic.Instance);

        RegisterLogicModule(AuctionLogic.Instance);

        RegisterLogicModule(BuildLogic.Instance);

        RegisterLogicModule(DramaQuestLogic.Instance);

        RegisterLogicModule(DramaLogic.Instance);

        RegisterLogicModule(DramaStageLogic.Instance);

        RegisterLogicModule(ManualLogic.Instance);
        RegisterLogicModule(ManualStageLogic.Instance);

        RegisterLogicModule(ClothManagerLogic.Instance);

        RegisterLogicModule(HeadFrameLogic.Instance);

        //party
        RegisterLogicModule(PartyLogic.partyLogic);
    }
    /// <summary>
    /// Message handlers are registered before event handlers, and the module is appended only after
    /// both hooks return.
    /// </summary>
    void RegisterLogicModule(LogicModule logicModule)
    {
        logicModule.RegistLogicMsg();
        logicModule.RegisterLogicEvent();

        m_AllLogicModule.Add(logicModule);
    }

    void OnPlayerLogin(Protocol loginMsg)
    {
    }

    /// <summary>
    /// Data is cleared before handlers are detached, so each module is emptied before it stops
    /// receiving messages.
    /// </summary>
    public void OnPlayerLogout()
    {
        for (int i = 0; i < m_AllLogicModule.Count; ++i)
        {
            LogicModule logicModule = m_AllLogicModule[i];
            logicModule.ClearLogicData();
            logicModule.ClearLogicEvent();
        }
    }

    /// <summary>
    /// Handlers are left attached on a line switch, and modules that override AutoClear to false
    /// keep their data.
    /// </summary>
    void OnPlayerSwitchLine(Protocol switchMsg)
    {
        for (int i = 0; i < m_AllLogicModule.Count; ++i)
        {
            LogicModule logicModule = m_AllLogicModule[i];
            if (logicModule.AutoClear)
            {
                logicModule.ClearLogicData();
            }
        }
    }
}
