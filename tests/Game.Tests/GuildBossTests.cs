using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The guild boss: a new guild's leader selects its boss in the selection phase; in the fight phase its first stage is
/// fought as a dance match to the boss summary, and back on the boss map the stage has lost that blood.
/// </summary>
[Collection("ClientNet")]
public class GuildBossTests
{

    [Fact]
    public void ABossIsSelectedAndItsFirstStageFoughtToTheSummary()
    {
        // Setting is shared server state: the values changed below would otherwise carry over into
        // later tests.
        GameServer.GuildBossSetting setting = GameServer.GuildBossHandlers.Setting;
        // mark is filled in by the match-ended hook, so it stays 0 until the server ends the
        // match.
        int select = setting.SelectSeconds, scout = setting.ScoutSeconds, mark = 0;
        // Records the first listed player's mark from the server's end-of-stage notice, so the
        // summary's damage can be computed here.
        System.Action<GameServer.Server, GameServer.Scene, GameServer.MatchHandlers.Match, EndStageNtf> ended = (server, scene, match, results) => mark = results.listPlayer[0].mark;
        // MatchEnded is a shared list; the hook is removed in the finally block so no later match
        // writes into this test's variable.
        GameServer.MatchHandlers.MatchEnded.Add(ended);
        try
        {
            // Serve disconnects the client, stops the server and resets the engine even if an
            // assertion fails, before the finally below restores the settings.
            Serve(server =>
            {
                EnterWorld("boss1");
                Click("NewWorldMap/DanceGroupLobby_2");
                FramesUntil(() => Showing(EWndID.UI_GuildLobby), "the guild lobby");
                // The item goes into the role's bag through the server's bag handlers, not through
                // the UI. The role is taken with Single because the server holds only this test's
                // role.
                GameServer.ItemBagHandlers.Give(server.World.Roles.Values.Single(), EItemActionSrc.DanceGroup, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200501, itemCount = 1 } });
                Click("UI_GuildLobby/m_GuildLobbyView/m_CreateGuildBtn");
                Write("UI_GuildLobby/CreateGuildView/m_GuildNameInput", "Stars");
                Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
                // The guild is created only once the server answers, so the wait is for the
                // client's phase, not for a window.
                FramesUntil(() => GuildBossLogic.Instance.State == GuildBossPhase.SelectBoss, "the selection phase");
                Click("UI_GuildLobby/m_CloseBtn");
                FramesUntil(() => Showing(EWndID.UI_World), "the world");

                Click("UI_World/m_TopRightUI/m_GuildBossBtn");
                // The unselected box appears only after the button's request is answered; until
                // then Find returns null.
                FramesUntil(() => ScreenConsole.Find("UI_World/m_GBossBoxPreb(Clone)/m_UnSelectPreb(Clone)") != null, "no boss yet");
                Click("UI_World/m_GBossBoxPreb(Clone)/m_UnSelectPreb(Clone)/BtnSelect");
                FramesUntil(() => ScreenConsole.Find("UI_World/m_GBossBoxPreb(Clone)/m_SelectedPreb(Clone)") != null, "the boss selected");
                Assert.Equal("Fire boss", TextAt("UI_World/m_GBossBoxPreb(Clone)/m_SelectedPreb(Clone)/m_EggName"));
                Click("UI_World/m_GBossBoxPreb(Clone)/m_SelectedPreb(Clone)/BtnClose");

                // The week goes on to the fight phase.
                setting.SelectSeconds = setting.ScoutSeconds = 0;
                // With both durations zeroed, the server moves the guild on from selection to the
                // fight phase, and the client's phase follows.
                FramesUntil(() => GuildBossLogic.Instance.State == GuildBossPhase.Start, "the fight phase");
                Click("UI_World/m_TopRightUI/m_GuildBossBtn");
                FramesUntil(() => ScreenConsole.Find("UI_World/m_GBossBoxPreb(Clone)/m_PreparePreb(Clone)") != null, "the preparation");
                Assert.Equal("Fire Boss", TextAt("UI_World/m_GBossBoxPreb(Clone)/m_PreparePreb(Clone)/m_BossName"));
                Click("UI_World/m_GBossBoxPreb(Clone)/m_PreparePreb(Clone)/BtnEnterMap");
                FramesUntil(() => Showing(EWndID.UI_GuildBoss), "the boss map");
                Assert.Equal("Challenge remaining count: 3", TextAt("UI_GuildBoss/m_LeftTimes"));
                // A stage that has not been fought shows full blood as a percentage on the map;
                // the fight view below shows it as current/maximum.
                Assert.Equal("100%", TextAt("UI_GuildBoss/m_Positions[0]/m_GBossMapStageItemPreb(Clone)/m_BossBloodText"));
                Click("UI_GuildBoss/m_Positions[0]/m_GBossMapStageItemPreb(Clone)");
                FramesUntil(() => ScreenConsole.Find("UI_GuildBoss/m_GBossFightViewPreb(Clone)") != null, "the stage");
                Assert.Equal("1000/1000", TextAt("UI_GuildBoss/m_GBossFightViewPreb(Clone)/m_BossBloodText"));
                Click("UI_GuildBoss/m_GBossFightViewPreb(Clone)/m_StartFightBtn");

                // One perfect round of one arrow, then the match is ended.
                FramesUntil(() => ScreenConsole.Find("UI_AuditionMode/m_AuMatchRound/m_AuBallRoot/m_AuBallPrefab[0](Clone)") != null, "round 1's arrow");
                // The transform is captured once so the wait below can poll its position every
                // frame without a fresh path lookup.
                Transform ball = At("UI_AuditionMode/m_CheckBall").transform;
                Click("UI_AuditionMode/m_OperatorArea/BtnLeft");
                // Space is pressed only once the ball has moved to an x of at least 190.
                FramesUntil(() => ball.localPosition.x >= 190, "the ball at the check centre");
                // The key press is the hit; one second of frames lets its result reach the match
                // before it is skipped to its end.
                Enter("key Space");
                Frames(1);
                // The skip button ends the match early, which is what makes the server fire
                // MatchEnded and send the summary.
                Click("UI_AuditionMode/m_SikpBtn");
                FramesUntil(() => Showing(EWndID.UI_SummarizeBoss), "the boss summary");
                // A positive mark shows that the hook ran and that the hit scored.
                Assert.True(mark > 0);
                // The mark by the normal difficulty's 1.2, seven tenths more for the grade SSS, a percent for scout level 1.
                int score = (int)(mark * 1.2), damage = score + score * 7 / 10 + score / 100;
                Assert.Equal("+" + score, TextAt("UI_SummarizeBoss/m_ScoreHurtTxt"));
                Assert.Equal("+" + score * 7 / 10, TextAt("UI_SummarizeBoss/m_EvaluationHurtTxt"));
                Assert.Equal("+" + score / 100, TextAt("UI_SummarizeBoss/m_ZCHurtTxt"));
                Assert.Equal(damage.ToString(), TextAt("UI_SummarizeBoss/m_CurHurtTxt"));
                Assert.Equal((1000 - damage).ToString(), TextAt("UI_SummarizeBoss/m_BossCurBloodTxt"));
                // Only this guild's one role has fought, so it ranks first in damage.
                Assert.Equal("1", TextAt("UI_SummarizeBoss/m_HurtRank/m_HurtRankTxt"));

                // Ten seconds later the summary leaves the stage for the boss map, on the stage fought.
                FramesUntil(() => Showing(EWndID.UI_GuildBoss) && ScreenConsole.Find("UI_GuildBoss/m_GBossFightViewPreb(Clone)") != null, "back on the boss map");
                // The blood text may update after the view reappears, so it is polled instead of
                // read once.
                FramesUntil(() => TextAt("UI_GuildBoss/m_GBossFightViewPreb(Clone)/m_BossBloodText") == (1000 - damage) + "/1000", "the stage's blood left");
                // The fight used one of the three challenges shown before it.
                Assert.Equal("Challenge remaining count: 2", TextAt("UI_GuildBoss/m_LeftTimes"));
            });
        }
        finally
        {
            // Restored after Serve has stopped the server, so the next test starts with the
            // default phase lengths.
            setting.SelectSeconds = select;
            setting.ScoutSeconds = scout;
            GameServer.MatchHandlers.MatchEnded.Remove(ended);
        }
    }

    /// <summary>
    /// A guild whose selection passed without a choice fights the first boss, whose reports the game asks for in its
    /// role's name; its second stage can't be fought while the first lives.
    /// </summary>
    [Fact]
    public void AnUnselectedBossIsTheFirstAndAStageWaitsForTheOnesBeforeIt()
    {
        // Same shared settings as the first test; here they are zeroed before the server starts,
        // so the selection phase passes with no boss chosen.
        GameServer.GuildBossSetting setting = GameServer.GuildBossHandlers.Setting;
        int select = setting.SelectSeconds, scout = setting.ScoutSeconds;
        setting.SelectSeconds = setting.ScoutSeconds = 0;
        try
        {
            Serve(server =>
            {
                // Recording starts before login so that every report request of this run is
                // captured; Serve puts the original handler back at the end.
                List<ProtoBody> asks = Record(ProtoID.CMD_GUILD_BOSS_REPORT_LIST_REQ);
                EnterWorld("boss2");
                Click("NewWorldMap/DanceGroupLobby_2");
                FramesUntil(() => Showing(EWndID.UI_GuildLobby), "the guild lobby");
                GameServer.ItemBagHandlers.Give(server.World.Roles.Values.Single(), EItemActionSrc.DanceGroup, new List<ItemAddInfo> { new ItemAddInfo { itemId = 200501, itemCount = 1 } });
                Click("UI_GuildLobby/m_GuildLobbyView/m_CreateGuildBtn");
                Write("UI_GuildLobby/CreateGuildView/m_GuildNameInput", "Moons");
                Click("UI_GuildLobby/CreateGuildView/m_CreateBtn");
                FramesUntil(() => asks.Count > 0, "the reports asked for");
                // The request carries the role id of the one role on the server.
                Assert.Equal(server.World.Roles.Values.Single().RoleId, ((GuildBossReportListReq)asks[0]).RoleId);
                // With no selection time, the client reaches the fight phase without the selection
                // box ever being used.
                FramesUntil(() => GuildBossLogic.Instance.State == GuildBossPhase.Start, "the fight phase");
                Click("UI_GuildLobby/m_CloseBtn");
                FramesUntil(() => Showing(EWndID.UI_World), "the world");
                // Runs 75 frames of 0.02 seconds each before the button is clicked.
                Frames(1.5f);
                Click("UI_World/m_TopRightUI/m_GuildBossBtn");
                FramesUntil(() => ScreenConsole.Find("UI_World/m_GBossBoxPreb(Clone)/m_PreparePreb(Clone)") != null, "the preparation");
                Assert.Equal("Fire Boss", TextAt("UI_World/m_GBossBoxPreb(Clone)/m_PreparePreb(Clone)/m_BossName"));
                Click("UI_World/m_GBossBoxPreb(Clone)/m_PreparePreb(Clone)/BtnEnterMap");
                FramesUntil(() => Showing(EWndID.UI_GuildBoss), "the boss map");
                // Position 1 is the second stage, while the first at position 0 still has all its
                // blood.
                Click("UI_GuildBoss/m_Positions[1]/m_GBossMapStageItemPreb(Clone)");
                FramesUntil(() => ScreenConsole.Find("UI_GuildBoss/m_GBossFightViewPreb(Clone)") != null, "stage 2");
                // Stage 2 has a maximum of 2000 blood, against the first stage's 1000.
                Assert.Equal("2000/2000", TextAt("UI_GuildBoss/m_GBossFightViewPreb(Clone)/m_BossBloodText"));
                Click("UI_GuildBoss/m_GBossFightViewPreb(Clone)/m_StartFightBtn");
                // The refusal shows only as a tip on screen, so the wait looks for its text in any
                // active root.
                FramesUntil(() => ScreenShows("That is not possible now"), "the fight refused");
                // A refused fight uses no challenge, and the audition mode never opens.
                Assert.Equal("Challenge remaining count: 3", TextAt("UI_GuildBoss/m_LeftTimes"));
                Assert.False(Showing(EWndID.UI_AuditionMode));
            });
        }
        finally
        {
            setting.SelectSeconds = select;
            setting.ScoutSeconds = scout;
        }
    }
}
