// The host: does the engine's part. Points the app folder at the repository root, makes the start scene with GameMain,
// sends it the platform's start message (internal platform), then runs frames and the typed input loop until quit.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public const string StartScene = "Start";

    public static string FindRoot()
    {
        foreach (string from in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (var d = new DirectoryInfo(Path.GetFullPath(from)); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) return d.FullName;
        return Directory.GetCurrentDirectory();
    }

    public static GameObject Boot(string root)
    {
        EngineHost.SetAppRoot(root);
        if (ViewLoader.FindScene(StartScene) != null) Application.LoadLevel(StartScene);
        GameMain main = UnityEngine.Object.FindObjectOfType<GameMain>();
        GameObject go = main != null ? main.gameObject : new GameObject("GameMain", typeof(GameMain));
        go.SendMessage("StartGame", "Internal");
        return go;
    }

    public static int Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : FindRoot());
        EngineHost.Run(Console.In, Console.Out);
        return 0;
    }
}
