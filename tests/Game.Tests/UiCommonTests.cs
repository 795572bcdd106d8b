// UI_Common: CommonUI.Instance found by its tag, its tips box showing a text from SystemTips and the labels of its mode's
// buttons alone.
using System;
using System.IO;
using System.Linq;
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

        // an OK box shows OK alone, a yes/no box after it Yes and No alone, and an OK box after that OK alone again
        Assert.Equal(new[] { "OK" }, ButtonLabels(tipsBox));
        tipsBox.OnClickOK();
        tipsBox.ShowYesNoTipsBox(new TipsBoxContent("Leave the room?"), "Leave", () => { });
        Assert.Equal(new[] { "Leave", "Cancel" }, ButtonLabels(tipsBox));
        tipsBox.OnClickNo();
        tipsBox.ShowOKTipsBox(new TipsBoxContent("The room is gone"));
        Assert.Equal(new[] { "OK" }, ButtonLabels(tipsBox));
    }

    /// <summary>The texts the box shows beside its title and tip.</summary>
    private static string[] ButtonLabels(TipsBoxControl tipsBox)
    {
        return tipsBox.GetComponentsInChildren<Text>(false).Where(t => t.text.Length > 0 && t.name != "m_TitleLabel" && t.name != "m_TipsLabel").Select(t => t.text).ToArray();
    }
}
