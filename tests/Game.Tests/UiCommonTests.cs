// UI_Common: CommonUI.Instance found by its tag, its tips box showing a text from SystemTips.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("ClientNet")]
public class UiCommonTests
{
    private static string RepoRoot()
    {
        string dir = AppContext.BaseDirectory;
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        return dir;
    }

    [Fact]
    public void TipsBoxShowsSystemTip()
    {
        EngineLoop.Reset();
        Application.dataPath = Path.Combine(RepoRoot(), "Data");
        SystemTipsMgr.LoadSysTip();
        Application.LoadLevelAdditiveAsync("UI_Common");
        EngineHost.RunFrames(1);

        TipsBoxControl tipsBox = CommonUI.Instance.TipsBox;
        tipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Error_ServerDisconnected")));

        Assert.True(tipsBox.gameObject.activeInHierarchy);
        Text label = tipsBox.transform.Find("m_TipsLabel").GetComponent<Text>();
        Assert.Equal("The connection to the server was lost", label.text);
    }
}
