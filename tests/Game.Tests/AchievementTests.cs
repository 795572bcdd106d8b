using System.Linq;
using Protocols;
using UnityEngine;
using Xunit;
using static GameDriver;

/// <summary>
/// Achievements, medals and head frames through the game's own code: the menu bar's achievement
/// button, the catalogs of the achievement table, medals worn (the Medal attribute comes back), the
/// ninth head medal refused, and a head frame picked from the own portrait on the personal board; a danced match
/// completes "First Dance" with its tip, and the personal board's achievement tab lists the board role's achievements.
/// </summary>
[Collection("ClientNet")]
public class AchievementTests
{
    /// <summary>
    /// The bare path is the first medal item. The loop reaches the second to eighth with a "#n"
    /// suffix, so eight medals are picked before OK, which gives the expected "1|2|3|4|5|6|7|8".
    /// </summary>
    private const string Medals = "UI_Achievement/m_MedalPanel/m_MyMediaItemsParent/m_MedalItemPrefab(Clone)";

    [Fact]
    public void AchievementsListTheTableAndTheRoleWearsMedalsAndAHeadFrame()
    {
        Serve(server =>
        {
            EnterWorld("achiever1");
            // EnterWorld made the only role the server holds, so Single finds it.
            GameServer.World.Role role = server.World.Roles.Values.Single();

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_AchievementBtn");
            FramesUntil(() => Showing(EWndID.UI_Achievement), "achievement window");
            // Panel toggle 1 is the catalog view; "0/5" is the progress shown before anything is
            // done.
            Enter("toggle UI_Achievement/m_PanelToggles[1]");
            Assert.True(ScreenShows("First Dance") && ScreenShows("0/5") && !ScreenShows("Guild Member"), "the person catalog with its progress");
            Enter("toggle UI_Achievement/m_Toggles[1]");
            Assert.True(ScreenShows("Guild Member") && !ScreenShows("First Dance"), "the guild catalog");

            Enter("toggle UI_Achievement/m_PanelToggles[0]");
            Click(Medals);
            for (int i = 2; i <= 8; i++)
            {
                Click(Medals + "#" + i);
            }
            Click("UI_Achievement/m_MedalPanel/m_OkBtn");
            // Wait for the client first: its attribute changes only when the server's answer
            // arrives, so by then the server-side Attrs below are set too.
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.Medal == "1|2|3|4|5|6|7|8", "the worn medals come back as the Medal attribute");
            Assert.Equal("1|2|3|4|5|6|7|8", role.Attrs["Medal"]);
            // Eight medals are already worn, so a ninth has to be refused with the tip and leave
            // the worn set unchanged.
            Click(Medals + "#9");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("Medal_HeadFull")), "a ninth head medal is refused");

            Click("UI_Achievement/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "world window");
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            // The board is a prefab instance made on demand, so the click has to wait until the
            // face item exists.
            FramesUntil(() => ScreenConsole.Find("UI_World/m_PersonalBoardControl(Clone)/m_PersonalInfoView/m_FaceItem") != null, "the personal board");
            Click("UI_World/m_PersonalBoardControl(Clone)/m_PersonalInfoView/m_FaceItem");
            FramesUntil(() => ScreenConsole.Find("UI_ShowBigPhoto/m_Layout/HeadFrame1") != null, "the role's head frames");
            Click("UI_ShowBigPhoto/m_Layout/HeadFrame1");
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID == 1, "the frame picked is worn");
            Assert.Equal(1u, role.Attrs["HeadFrameID"]);
            Assert.True(ScreenShows("Worn"));
        });
    }

    [Fact]
    public void ADancedMatchCompletesAnAchievementAndTheBoardsListTheRolesAchievements()
    {
        Serve(server =>
        {
            EnterWorld("achiever2");
            // A second role is added straight into the server's world with no connection, only so
            // there is another player whose board can be opened.
            server.World.Roles.Add(1, new GameServer.World.Role { RoleId = 1, Name = "Other" });
            QuestTests.DanceMatches(1);
            // The tip row "0" is the first one the achievement tips list makes.
            FramesUntil(() => ScreenConsole.Find("UI_Common/m_AchievementTips/m_RootNode/0") != null, "the completed achievement's tip");
            Assert.Equal("First Dance", TextAt("UI_Common/m_AchievementTips/m_RootNode/0/m_TitleTxt"));
            Assert.True(AchievementLogic.Instance.IsCompleted(10101));
            // The tip has to be gone first, or it would satisfy the ScreenShows checks on the
            // windows below.
            FramesUntil(() => !ScreenShows("First Dance"), "the tip goes");

            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_AchievementBtn");
            FramesUntil(() => Showing(EWndID.UI_Achievement), "achievement window");
            Enter("toggle UI_Achievement/m_PanelToggles[1]");
            // "1/1" is the person catalog with its one achievement done, and the total starting
            // "10/" means First Dance's points were added.
            Assert.True(ScreenShows("1/1") && TextAt("UI_Achievement/m_AchievementPanel/m_ProgressPercent").StartsWith("10/"), "First Dance done, its points counted");
            Click("UI_Achievement/m_CloseBtn");
            FramesUntil(() => Showing(EWndID.UI_World), "world window");

            const string Board = "UI_World/m_PersonalBoardControl(Clone)";
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => ScreenConsole.Find(Board + "/m_AchievementBtn") != null, "the own board");
            Click(Board + "/m_AchievementBtn");
            FramesUntil(() => ScreenShows("First Dance") && ScreenShows("1/1") && ScreenShows("Sweethearts"), "the own achievements");
            Click(Board + "/m_CloseBtn");

            // The request goes out directly for role 1, and the client opens the board for "Other"
            // on the reply; the wait checks the name so that the own board, still on screen, is
            // not taken for it.
            ClientNet.SendMessage(new GetPlayerAttrReq { playerId = 1 });
            FramesUntil(() => ScreenConsole.Find(Board + "/m_PersonalInfoView/m_PlayerNameText") != null && TextAt(Board + "/m_PersonalInfoView/m_PlayerNameText") == "Other", "the other role's board");
            Click(Board + "/m_AchievementBtn");
            // The same achievement reads "0/1" for a role that has done nothing, and no "1/1" is
            // left over from the own list.
            FramesUntil(() => ScreenShows("0/1") && !ScreenShows("1/1"), "the other role's achievements, none done");
        });
    }

    /// <summary>
    /// The board lists the completed achievements first, whatever the table's order: a guild joined puts "Guild
    /// Member" above the table's first, "First Dance", not yet done.
    /// </summary>
    [Fact]
    public void TheBoardListsACompletedAchievementAboveTheOthers()
    {
        Serve(server =>
        {
            EnterWorld("achiever3");
            // Completes the guild achievement on the server side, with no guild UI involved.
            GameServer.AchievementHandlers.Act(server.World.Roles.Values.Single(), "Guild");
            FramesUntil(() => AchievementLogic.Instance.IsCompleted(20101), "Guild Member completed");
            // The completion tip shows "Guild Member" too, so it has to go before that text can
            // prove the board's list.
            FramesUntil(() => !ScreenShows("Guild Member"), "the tip goes");

            const string Board = "UI_World/m_PersonalBoardControl(Clone)";
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_RoleBtn");
            FramesUntil(() => ScreenConsole.Find(Board + "/m_AchievementBtn") != null, "the own board");
            Click(Board + "/m_AchievementBtn");
            FramesUntil(() => ScreenShows("Guild Member") && ScreenShows("First Dance"), "the own achievements");
            Transform rows = At(Board + "/m_AchievementInfoView/m_Parent").transform;
            // Only active Text components of the first row are searched, so the check is that the
            // completed achievement sits on top.
            Assert.Contains(rows.GetChild(0).GetComponentsInChildren<UnityEngine.UI.Text>(false), t => t.text == "Guild Member");
        });
    }
}
