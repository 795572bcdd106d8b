using System.Collections.Generic;
using System.Linq;
using Protocols;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The activities from the world: the activity centre's tabs and a seven-day target claimed, the monthly sign-in with a
/// mood; through the game's own code and the server stand-in's activity data.
/// </summary>
[Collection("ClientNet")]
public class ActivityTests
{
    private const string Centre = "UI_ActivityCenter/m_ActivityContent/";
    private const string Target = Centre + "Details/SevenDayTarget/m_ElemContainer/m_ElemPrefab(Clone)";

    private static string TextAt(string path)
    {
        return At(path).GetComponent<Text>().text;
    }

    [Fact]
    public void CentreShowsTheTabsOfAGroupAndClaimsACompletedSevenDayTarget()
    {
        Serve(server =>
        {
            EnterWorld("dancer31");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            Click("UI_World/m_MenuBarAttachPoint/m_MenuBar/m_ActivityBtn");
            FramesUntil(() => ScreenShows("Seven-Day Target") && ScreenShows("Enter the world."), "the limited-time tabs open on the seven-day target");
            Assert.Equal(SystemTips.GetTipsContent("All_Complete"), TextAt(Target + "/m_Status"));
            Assert.False(At(Target + "#2/m_ReceiveBtn").GetComponent<Button>().interactable, "a target not yet met can't be claimed");
            Assert.Equal(SystemTips.GetTipsContent("All_NotOpen"), TextAt(Target + "#3/m_Status"));

            Click(Target + "/m_ReceiveBtn");
            FramesUntil(() => TextAt(Target + "/m_Status") == SystemTips.GetTipsContent("All_HaveGet"), "the target is claimed");
            Assert.Equal(500, role.Long("CurrencyG"));
            FramesUntil(() => GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyG == 500, "the role hears of its gold");

            Enter("toggle " + Centre + "m_ActivityGroupToggles[1]");
            FramesUntil(() => ScreenShows("Online Reward"), "the daily tabs");
            Assert.False(ScreenShows("Seven-Day Target"));
        });
    }

    [Fact]
    public void SignInAsksForAMoodThenSignsTodayWithIt()
    {
        Serve(server =>
        {
            EnterWorld("dancer32");
            GameServer.World.Role role = server.World.Roles.Values.Single();
            List<ProtoBody> signIns = Record(ProtoID.CMD_SIGNIN_SIGN_IN_REQ);
            Click("UI_World/m_SignInBtn");
            FramesUntil(() => Showing(EWndID.UI_SignIn) && ScreenShows(SystemTips.GetTipsContent("SignIn_TotalNum", "0")), "the month's rewards");

            Click("UI_SignIn/m_SignInBtn");
            Click("UI_SignIn/m_MoodBoard/m_ConfirmBtn");
            Assert.True(ScreenShows(SystemTips.GetTipsContent("SignIn_SetMood")), "no mood chosen");
            Assert.Empty(signIns);

            Enter("toggle UI_SignIn/m_MoodBoard/m_MoodItemContainer/m_MoodItemPrefab(Clone)#2/m_Toggle");
            Click("UI_SignIn/m_MoodBoard/m_ConfirmBtn");
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("SignIn_SelectMoodTxt", "Calm")), "the mood's buff");
            GameServer.SignInState state = role.Part<GameServer.SignInState>();
            Assert.Equal(2, state.Records.Single().moodId);
            Assert.True(((SignInReq)signIns.Single()).istoday);
            Assert.Equal(200, role.Long("CurrencyG"));
            Assert.Equal(SystemTips.GetTipsContent("SignIn_SignInBtnTextSigned"), At("UI_SignIn/m_SignInBtnText").GetComponent<Text>().text);
        });
    }
}
