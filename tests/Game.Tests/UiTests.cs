// UI framework: windows shown and hidden through UIManager, an event through EventManager.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Records, in order, the show and hide hooks that UIManager calls, with the data passed to each.
/// </summary>
public class UiTestWindow : UIWindow
{
    public List<string> Calls = new List<string>();
    protected override void PrepareToShow(object uiData) { Calls.Add("Prepare:" + uiData); }
    protected override void ReadyToShow(object uiData) { Calls.Add("Ready:" + uiData); }
    protected override void AlreadyHide() { Calls.Add("Hide"); }
}

public class UiTestLoadingWindow : UIWindow
{
    /// <summary>
    /// Stays in Loading after ReadyToShow until the test changes its state, so the related window
    /// can be watched while this one waits.
    /// </summary>
    protected override void ReadyToShow(object uiData) { ChangeUIState(EUIState.Loading); }
}

[Collection("ClientNet")]
public class UiTests
{
    /// <summary>
    /// Walks up from the build output folder to the one holding Game.sln, and returns null if no
    /// folder does.
    /// </summary>
    private static string RepoRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    /// <summary>
    /// Resets EngineLoop and points Application.dataPath at the repository's Data folder; each
    /// window test calls it first.
    /// </summary>
    private static void Start()
    {
        EngineLoop.Reset();
        Application.dataPath = Path.Combine(RepoRoot(), "Data");
    }

    [Fact]
    public void WindowShownWithDataThenHidden()
    {
        Start();
        string dir = Path.Combine(Path.GetTempPath(), "uitest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        // The scene file lists the loaded view's components, one per line; UiTestWindow makes the
        // view record its hooks.
        File.WriteAllText(Path.Combine(dir, "UI_BubbleMode.unity"), "component: UnityEngine.Canvas\ncomponent: UiTestWindow\n");
        // Added so that ViewLoader finds UI_BubbleMode.unity here, and removed in finally so later
        // tests don't load it.
        ViewLoader.SceneDirs.Add(dir);
        try
        {
            UIManager.ShowUISync(EWndID.UI_BubbleMode, "song 7");
            // Frames are run so the show completes before the hooks are checked.
            EngineHost.RunFrames(5);

            var wnd = (UiTestWindow)UIManager.uimanager.GetUIWnd(EWndID.UI_BubbleMode);
            Assert.Equal(new[] { "Prepare:song 7", "Ready:song 7" }, wnd.Calls);
            Assert.Equal(UIWindow.State.Shown, wnd.UIState);
            Assert.True(UIManager.uimanager.IsUIShowing(EWndID.UI_BubbleMode));
            Assert.True(wnd.gameObject.activeSelf);

            UIManager.HideUI(EWndID.UI_BubbleMode);
            // No frames are run after HideUI, so hiding takes effect at once and Hide is the last
            // hook recorded.
            Assert.Equal("Hide", wnd.Calls[wnd.Calls.Count - 1]);
            Assert.False(UIManager.uimanager.IsUIShowing(EWndID.UI_BubbleMode));
            Assert.False(wnd.gameObject.activeSelf);
        }
        finally
        {
            ViewLoader.SceneDirs.Remove(dir);
        }
    }

    [Fact]
    public void RelationWindowHiddenOnlyOnceNewWindowIsReady()
    {
        Start();
        string dir = Path.Combine(Path.GetTempPath(), "uitest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "UI_BubbleMode.unity"), "component: UiTestWindow\n");
        File.WriteAllText(Path.Combine(dir, "UI_KTVMode.unity"), "component: UiTestLoadingWindow\n");
        ViewLoader.SceneDirs.Add(dir);
        try
        {
            UIManager.ShowUISync(EWndID.UI_BubbleMode);
            EngineHost.RunFrames(3);
            // The third argument names UI_BubbleMode, which the asserts below expect to stay shown
            // until UI_KTVMode is ready.
            UIManager.ShowUISync(EWndID.UI_KTVMode, null, EWndID.UI_BubbleMode);
            EngineHost.RunFrames(3);
            UIWindow loading = UIManager.uimanager.GetUIWnd(EWndID.UI_KTVMode);
            Assert.Equal(EUIState.Loading, loading.UIState);
            // UI_KTVMode is still Loading, so UI_BubbleMode stays showing.
            Assert.True(UIManager.uimanager.IsUIShowing(EWndID.UI_BubbleMode));

            // Marking it Ready lets the show finish; after three frames it is Show and
            // UI_BubbleMode is hidden.
            loading.ChangeUIState(EUIState.Ready);
            EngineHost.RunFrames(3);
            Assert.Equal(EUIState.Show, loading.UIState);
            Assert.False(UIManager.uimanager.IsUIShowing(EWndID.UI_BubbleMode));
        }
        finally
        {
            ViewLoader.SceneDirs.Remove(dir);
        }
    }

    [Fact]
    public void BroadcastReachesListenerUntilRemoved()
    {
        int got = 0;
        Callback<int> listener = v => got += v;
        EventManager.AddL2UEventListener("L2U_UiTest_Count", listener);
        EventManager.BroadcastL2UEvent("L2U_UiTest_Count", 2);
        Assert.Equal(2, got);

        EventManager.RemoveL2UEventListener("L2U_UiTest_Count", listener);
        // DONT_REQUIRE_LISTENER is passed because the event has no listener left; got stays 2, so
        // the removed listener wasn't called.
        EventManager.BroadcastL2UEvent("L2U_UiTest_Count", 3, MessengerMode.DONT_REQUIRE_LISTENER);
        Assert.Equal(2, got);
    }
}
