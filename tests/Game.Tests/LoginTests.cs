/*
 * Checks login against the server that Serve provides: a new account reaching the world, a dropped
 * connection leading back to the server list, and an empty account stopped on the client before
 * any login request goes out.
 */
using System.Linq;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameDriver;

/// <summary>
/// The first job through GameMain: the start scene, the server stand-in in-process, the frame
/// loop, and the windows clicked and typed into by their paths.
/// </summary>
[Collection("ClientNet")]
public class LoginTests
{
    [Fact]
    public void NewAccountRegistersCreatesARoleAndEntersTheWorld()
    {
        Serve(server =>
        {
            string name = EnterWorld("dancer1");

            Assert.False(string.IsNullOrEmpty(name));
            // The name is checked in three places: the server role's owner account, the client's
            // attribute data, and an active Text in the world window.
            // GetComponentsInChildren(false) skips inactive texts.
            Assert.Equal("dancer1", server.World.Roles.Values.Single().Owner.Name);
            Assert.Equal(name, GamePlayer.MainPlayer.PlayerAttr.AttrData.Name);
            Assert.Contains(UIManager.uimanager.GetUIWnd(EWndID.UI_World).GetComponentsInChildren<Text>(false), t => t.text == name);
        });
    }

    /// <summary>The connection lost in the world: the exit dialog says so, its button goes back to the server list.</summary>
    [Fact]
    public void LostConnectionsDialogLeadsBackToTheServerList()
    {
        Serve(server =>
        {
            EnterWorld("dancer2");
            // Stopping the server drops the live connection. The client must notice this on its
            // own and answer with the network-anomaly dialog.
            server.Stop();
            FramesUntil(() => ScreenShows(SystemTips.GetTipsContent("NetworkAnomaly")), "the exit dialog");
            Click("UI_Common/m_GameExitControl/m_YesBtns/BtnSure");
            FramesUntil(() => Showing(EWndID.UI_SelectServer), "the server list again");
            Assert.Null(ScreenConsole.Find("UI_Common/m_GameExitControl/m_YesBtns/BtnSure"));
        });
    }

    [Fact]
    public void EmptyAccountGetsTheTipAndSendsNoLogin()
    {
        int logins = 0;
        GameServer.Handlers.Handler login = GameServer.Handlers.Map[ProtoID.CMD_LOGIN_USERLOGIN_REQ];
        // The login handler is wrapped so it counts calls and still forwards them. Handlers.Map is
        // static, so the finally block puts the original back. The other tests share the ClientNet
        // collection, so xUnit never runs them in parallel with this swap.
        GameServer.Handlers.Map[ProtoID.CMD_LOGIN_USERLOGIN_REQ] = (s, c, b) => { logins++; login(s, c, b); };
        try
        {
            Serve(server =>
            {
                StartGame();
                FramesUntil(() => Showing(EWndID.UI_SelectServer), "server list");
                Click("UI_SelectServer/m_Btns[0]");
                FramesUntil(() => Showing(EWndID.UI_Login), "login window");

                Write("UI_Login/m_InputAccount", string.Empty);
                Write("UI_Login/m_InputPassword", "abc123");
                Click("UI_Login/m_LoginUI/BtnLogin");
                Frames(1);

                Assert.True(ScreenShows(SystemTips.GetTipsContent("Login_MainEmptyAcc")), "the empty-account tip is shown");
                Assert.Equal(0, logins);
            });
        }
        finally
        {
            GameServer.Handlers.Map[ProtoID.CMD_LOGIN_USERLOGIN_REQ] = login;
        }
    }
}
