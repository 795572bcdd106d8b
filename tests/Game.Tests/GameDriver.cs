using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Protocols;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Drives the game as the host and a player do: the start scene and GameMain, the frame loop, and
/// the windows clicked and typed into by the paths the screen prints. The server stand-in runs in
/// the test (Serve).
/// </summary>
public static class GameDriver
{
    public static string RepoRoot([System.Runtime.CompilerServices.CallerFilePath] string thisFile = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(thisFile), "..", ".."));
    }

    // The app folder is the repository root, as the host sets it; GlobalDefine reads it once, so before any test runs.
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void SetAppFolder()
    {
        Application.dataPath = Path.Combine(RepoRoot(), "Data");
        // The game's web requests block pool threads while the picture server stand-in answers on the pool; on a machine of few
        // cores the pool then grows too slowly for the next test's connect callback to come within its frames.
        ThreadPool.SetMinThreads(64, 64);
    }

    /// <summary>
    /// Runs the test with the server stand-in listening at the game's port; afterwards the client
    /// is disconnected, the server stopped and the engine reset.
    /// </summary>
    public static void Serve(Action<GameServer.Server> test)
    {
        GameServer.Server server = new GameServer.Server(SystemSetting.GatePort);
        server.Start();
        try
        {
            test(server);
        }
        finally
        {
            ClientNet.DisconnectServerImmediately();
            // the notice of this disconnect is the test's own: left queued, the next test's game would take it for a network failure and stop its clock
            while (ClientNet.GetMessage() != null)
            {
            }
            server.Stop();
            EngineLoop.Reset();
            foreach (KeyValuePair<ProtoID, GameServer.Handlers.Handler> handler in s_Replaced)
            {
                if (handler.Value == null)
                {
                    GameServer.Handlers.Map.Remove(handler.Key);
                }
                else
                {
                    GameServer.Handlers.Map[handler.Key] = handler.Value;
                }
            }
            s_Replaced.Clear();
        }
    }

    private static readonly Dictionary<ProtoID, GameServer.Handlers.Handler> s_Replaced = new Dictionary<ProtoID, GameServer.Handlers.Handler>();

    /// <summary>
    /// The requests of this id that reach the server stand-in from now to the end of Serve; its
    /// handler, if it has one, still answers them.
    /// </summary>
    public static List<ProtoBody> Record(ProtoID id)
    {
        List<ProtoBody> received = new List<ProtoBody>();
        GameServer.Handlers.Handler handler;
        GameServer.Handlers.Map.TryGetValue(id, out handler);
        if (!s_Replaced.ContainsKey(id))
        {
            s_Replaced.Add(id, handler);
        }
        GameServer.Handlers.Map[id] = (server, conn, body) =>
        {
            lock (received)
            {
                received.Add(body);
            }
            if (handler != null)
            {
                handler(server, conn, body);
            }
        };
        return received;
    }

    // The host's part (host/Program.cs): the start scene comes in, GameMain gets the platform's start message.
    // What the device remembers (PlayerPrefs) starts empty for each test.
    public static void StartGame()
    {
        EngineLoop.Reset();
        // a notice left queued by a test that used ClientNet without the game (a disconnect) is no part of this game
        while (ClientNet.GetMessage() != null)
        {
        }
        // The game never destroys its shared panels; the reset does: their event listeners go with them.
        var listeners = (Dictionary<string, List<Delegate>>)typeof(Messenger).GetField("s_EventTable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        foreach (List<Delegate> list in listeners.Values)
        {
            list.RemoveAll(d => d.Target is UnityEngine.Object o && o == null);
        }
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        PlayerPrefs.Reload();
        // UI_Common went with the reset: the game must load it again; the world is entered the first time again.
        LoginLogic.loginLogic.IsUIResPrepared = false;
        GlobalDefine.FirstTimeEnterWorld = true;
        Application.LoadLevel("Start");
        // The last game's logic modules that the new one doesn't hold (cleared as the last logic manager went) still hold their message handlers.
        var modules = (List<LogicModule>)typeof(LogicManager).GetField("m_AllLogicModule", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(LogicManager.logicmanager);
        var processers = (Dictionary<int, NetMsgProcesser>)typeof(NetMsgDispatcher).GetField("s_NetMsgProcesser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
        foreach (int id in processers.Keys.ToList())
        {
            processers[id] = (NetMsgProcesser)Delegate.Combine(processers[id].GetInvocationList().Where(d => !(d.Target is LogicModule m) || modules.Contains(m)).ToArray());
            if (processers[id] == null)
            {
                processers.Remove(id);
            }
        }
        GameObject.Find("GameMain").SendMessage("StartGame", "Internal");
    }

    public static void FramesUntil(Func<bool> done, string what)
    {
        // at least ten seconds of real time too: a busy machine may answer later than the frames last
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; (i < 3000 || clock.Elapsed.TotalSeconds < 10) && !done(); i++)
        {
            EngineLoop.Tick(0.02f);
            Thread.Sleep(1);
        }
        Assert.True(done(), what);
    }

    /// <summary>
    /// Runs frames for the given seconds of game time, letting the server's answers arrive.
    /// </summary>
    public static void Frames(float seconds)
    {
        for (float t = 0; t < seconds; t += 0.02f)
        {
            EngineLoop.Tick(0.02f);
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Runs the given steps and returns the messages logged meanwhile with one of the given types.
    /// </summary>
    public static List<string> Logged(Action steps, params LogType[] types)
    {
        List<string> messages = new List<string>();
        Application.LogCallback onLog = (message, stack, type) => { if (types.Contains(type)) messages.Add(message); };
        Application.logMessageReceived += onLog;
        try
        {
            steps();
        }
        finally
        {
            Application.logMessageReceived -= onLog;
        }
        return messages;
    }

    /// <summary>From a wait room back to the world: the room left, then the dance lobby.</summary>
    public static void LeaveRoomForTheWorld()
    {
        Click("UI_WaitRoom/BtnLeave");
        FramesUntil(() => Showing(EWndID.UI_DanceLobby), "the dance lobby");
        Click("UI_DanceLobby/BtnBack");
        FramesUntil(() => Showing(EWndID.UI_World), "the world");
    }

    public static bool Showing(EWndID id)
    {
        return UIManager.uimanager.IsUIShowing(id) && UIManager.uimanager.GetUIWnd(id).UIState == EUIState.Show;
    }

    /// <summary>The text an input field or a text at the path shows.</summary>
    public static string TextAt(string path)
    {
        GameObject go = At(path);
        return go.GetComponent<InputField>() is InputField field ? field.text : go.GetComponent<Text>().text;
    }

    public static GameObject At(string path)
    {
        GameObject go = ScreenConsole.Find(path);
        Assert.True(go != null, "nothing at " + path);
        return go;
    }

    // What the player types at the host.
    public static void Enter(string line)
    {
        StringWriter output = new StringWriter();
        Assert.True(ScreenConsole.Execute(line, output), line + ": " + output);
        EngineLoop.Tick(0.02f);
    }

    public static void Click(string path)
    {
        Enter("click " + path);
    }

    public static void Write(string path, string text)
    {
        Enter("set " + path + " " + text);
    }

    public static bool ScreenShows(string text)
    {
        return EngineLoop.Roots().Any(r => r.activeInHierarchy
            && r.GetComponentsInChildren<Text>(false).Any(t => t.text != null && t.text.Contains(text)));
    }

    /// <summary>The game started again and the local server chosen in the server list, up to the login window.</summary>
    public static void StartAtLocalServer()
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
    }

    /// <summary>
    /// The first job's path, as the README types it: the local server, a new account, a new role
    /// (random name, the given sex toggle), the world window; the activity centre that opens on the
    /// first entry is closed. Returns the role's name.
    /// </summary>
    public static string EnterWorld(string account, int sexToggle = 1)
    {
        StartAtLocalServer();
        Click("UI_Login/m_LoginUI/BtnRegister");
        Write("UI_Login/m_RegisterUI/m_InputAccount", account);
        Write("UI_Login/m_RegisterUI/m_InputPwd", "abc123");
        Write("UI_Login/m_RegisterUI/m_InputConfirm", "abc123");
        Click("UI_Login/m_RegisterUI/BtnSubmit");
        FramesUntil(() => Showing(EWndID.UI_CreateRole), "create-role window");

        Enter("toggle UI_CreateRole/m_SexToggle[" + sexToggle + "]");
        Click("UI_CreateRole/BtnRandomName");
        string name = At("UI_CreateRole/m_InputName").GetComponent<InputField>().text;
        Click("UI_CreateRole/BtnCreate");
        FramesUntil(() => Showing(EWndID.UI_World), "world window");
        FramesUntil(() => Showing(EWndID.UI_ActivityCenter), "activity centre on the first entry");
        Click("UI_ActivityCenter/m_ActivityContent/m_CloseBtn");
        FramesUntil(() => !Showing(EWndID.UI_ActivityCenter), "activity centre closed");
        // The game takes one message a frame: the rest of what the role login sent (the bag, ...) comes in meanwhile.
        Frames(1);
        return name;
    }
}
