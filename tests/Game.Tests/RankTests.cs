using System.Linq;
using System.Threading;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The ranks through the game's own code: the world map's rank hall, the roles of the server's world
/// listed by the value of the type and period toggled, the first row's model, and showing clothes
/// before that model's attributes have come.
/// </summary>
[Collection("ClientNet")]
public class RankTests
{
    [Fact]
    public void RanksListTheRolesInOrderOfTheTypeAndPeriod()
    {
        ManualResetEventSlim modelAnswer = new ManualResetEventSlim();
        Serve(server =>
        {
            try
            {
                string me = EnterWorld("ranker1");
                server.World.Roles.Values.Single().Attrs["Popularity"] = 3;
                GameServer.World.Account account = server.World.AddAccount("ranker2", "abc123", 56);
                GameServer.World.Role other = new GameServer.World.Role { RoleId = 20001, Name = "Bob", Sex = (byte)ESex.Male, Owner = account };
                other.Attrs["Popularity"] = 5;
                account.Roles.Add(other);
                server.World.Roles.Add(other.RoleId, other);
                // the first row's attributes wait until the test lets them go
                Record(ProtoID.CMD_PLAYER_GET_MULTI_ATTR_REQ);
                GameServer.Handlers.Handler answer = GameServer.Handlers.Map[ProtoID.CMD_PLAYER_GET_MULTI_ATTR_REQ];
                GameServer.Handlers.Map[ProtoID.CMD_PLAYER_GET_MULTI_ATTR_REQ] = (s, c, b) => { modelAnswer.Wait(10000); answer(s, c, b); };

                Click("NewWorldMap/RankHall_5");
                FramesUntil(() => Showing(EWndID.UI_Rank), "rank window");
                Enter("toggle UI_Rank/m_Types/Popularity");
                FramesUntil(() => Rows().Length == 2, "two roles listed");
                Assert.Equal(new[] { "Bob 5", me + " 3" }, Rows());

                Click("UI_Rank/m_BtnShowCloth");
                Assert.True(ScreenShows(SystemTips.GetTipsContent("Rank_NoSelect")), "no model yet");
                modelAnswer.Set();
                FramesUntil(() => ScreenConsole.Find("Bob/bone") != null, "the first row's model");
                Click("UI_Rank/m_BtnShowCloth");
                Assert.True(UnityEngine.Object.FindObjectsOfType<ClothView>().Any(v => v.gameObject.activeInHierarchy), "the model's clothes");

                Enter("toggle UI_Rank/m_Periods/LastWeek");
                FramesUntil(() => Rows().All(r => r.EndsWith(" 0")), "nothing gained last week");
                Enter("toggle UI_Rank/m_Types/Level");
                FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("Rank_SlefDes_EXP")), "the experience board");
            }
            finally
            {
                modelAnswer.Set();
            }
        });
    }

    // The rows shown, top first: the role's name and value.
    private static string[] Rows()
    {
        return At("UI_Rank/m_RankListView/m_VLGTrans").GetComponentsInChildren<RankBaseItem>(false)
            .Select(row => row.transform.Find("m_TxtName").GetComponent<Text>().text + " " + row.transform.Find("m_TxtValue").GetComponent<Text>().text)
            .ToArray();
    }
}
