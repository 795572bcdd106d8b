using System;
using System.IO;
using System.Linq;
using System.Threading;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The first job through GameMain: the start scene, the server stand-in in-process, the frame
/// loop, and the windows clicked and typed into by their paths.
/// </summary>
[Collection("ClientNet")]
public class LoginTests
{
    private static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string thisFile = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
    }

    // The app folder is the repository root, as the host sets it; GlobalDefine reads it once, so before any test runs.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void SetAppFolder()
    {
        Application.dataPath = Path.Combine(RepoRoot(), "Data");
    }

    // The host's part (host/Program.cs): the start scene comes in, GameMain gets the platform's start message.
    // What the device remembers (PlayerPrefs) starts empty for each test.
    private static void StartGame()
    {
        EngineLoop.Reset();
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "login-tests-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.Reload();
        // UI_Common went with the reset: the game must load it again.
        LoginLogic.loginLogic.IsUIResPrepared = false;
        Application.LoadLevel("Start");
        GameObject.Find("GameMain").SendMessage("StartGame", "Internal");
    }

    private static void FramesUntil(Func<bool> done, string what)
    {
        for (int i = 0; i < 3000 && !done(); i++)
        {
            EngineLoop.Tick(0.02f);
            Thread.Sleep(1);
        }
        Assert.True(done(), what);
    }

    private static bool Showing(EWndID id)
    {
        return UIManager.uimanager.IsUIShowing(id) && UIManager.uimanager.GetUIWnd(id).UIState == EUIState.Show;
    }

    private static GameObject At(string path)
    {
        GameObject go = ScreenConsole.Find(path);
        Assert.True(go != null, "nothing at " + path);
        return go;
    }

    // What the player types at the host.
    private static void Enter(string line)
    {
        StringWriter output = new StringWriter();
        Assert.True(ScreenConsole.Execute(line, output), line + ": " + output);
        EngineLoop.Tick(0.02f);
    }

    private static void Click(string path)
    {
        Enter("click " + path);
    }

    private static void Write(string path, string text)
    {
        Enter("set " + path + " " + text);
    }

    private static bool ScreenShows(string text)
    {
        return EngineLoop.Roots().Any(r => r.activeInHierarchy
            && r.GetComponentsInChildren<Text>(false).Any(t => t.text != null && t.text.Contains(text)));
    }

    [Fact]
    public void NewAccountRegistersCreatesARoleAndEntersTheWorld()
    {
        GameServer.Server server = new GameServer.Server(SystemSetting.GatePort);
        server.Start();
        try
        {
            StartGame();
            FramesUntil(() => Showing(EWndID.UI_SelectServer), "server list");

            Click("UI_SelectServer/m_Btns[1]");
            ServerItem local = UnityEngine.Object.FindObjectsOfType<ServerItem>()
                .First(item => item.transform.parent.name == "m_ServerItemParent" && item.gameObject.activeInHierarchy
                    && item.m_ServerInfo != null && item.m_ServerInfo.m_ServerIp == "127.0.0.1");
            Click(ScreenConsole.PathOf(local.transform));
            Click("UI_SelectServer/m_Btns[0]");
            FramesUntil(() => Showing(EWndID.UI_Login), "login window");

            Click("UI_Login/m_LoginUI/BtnRegister");
            Write("UI_Login/m_RegisterUI/m_InputAccount", "dancer1");
            Write("UI_Login/m_RegisterUI/m_InputPwd", "abc123");
            Write("UI_Login/m_RegisterUI/m_InputConfirm", "abc123");
            Click("UI_Login/m_RegisterUI/BtnSubmit");
            FramesUntil(() => Showing(EWndID.UI_CreateRole), "create-role window");

            Click("UI_CreateRole/BtnRandomName");
            string name = At("UI_CreateRole/m_InputName").GetComponent<InputField>().text;
            Assert.False(string.IsNullOrEmpty(name));
            Click("UI_CreateRole/BtnCreate");
            FramesUntil(() => Showing(EWndID.UI_World), "world window");

            Assert.Equal("dancer1", server.World.Roles.Values.Single().Owner.Name);
            Assert.Equal(name, GamePlayer.MainPlayer.PlayerAttr.AttrData.Name);
            Assert.Contains(UIManager.uimanager.GetUIWnd(EWndID.UI_World).GetComponentsInChildren<Text>(false), t => t.text == name);
        }
        finally
        {
            ClientNet.DisconnectServerImmediately();
            server.Stop();
            EngineLoop.Reset();
        }
    }

    [Fact]
    public void EmptyAccountGetsTheTipAndSendsNoLogin()
    {
        GameServer.Server server = new GameServer.Server(SystemSetting.GatePort);
        int logins = 0;
        GameServer.Handlers.Handler login = GameServer.Handlers.Map[ProtoID.CMD_LOGIN_USERLOGIN_REQ];
        GameServer.Handlers.Map[ProtoID.CMD_LOGIN_USERLOGIN_REQ] = (s, c, b) => { logins++; login(s, c, b); };
        server.Start();
        try
        {
            StartGame();
            FramesUntil(() => Showing(EWndID.UI_SelectServer), "server list");
            Click("UI_SelectServer/m_Btns[0]");
            FramesUntil(() => Showing(EWndID.UI_Login), "login window");

            Write("UI_Login/m_InputAccount", string.Empty);
            Write("UI_Login/m_InputPassword", "abc123");
            Click("UI_Login/m_LoginUI/BtnLogin");
            for (int i = 0; i < 50; i++)
            {
                EngineLoop.Tick(0.02f);
                Thread.Sleep(2);
            }

            Assert.True(ScreenShows(SystemTips.GetTipsContent("Login_MainEmptyAcc")), "the empty-account tip is shown");
            Assert.Equal(0, logins);
        }
        finally
        {
            ClientNet.DisconnectServerImmediately();
            server.Stop();
            GameServer.Handlers.Map[ProtoID.CMD_LOGIN_USERLOGIN_REQ] = login;
            EngineLoop.Reset();
        }
    }
}
