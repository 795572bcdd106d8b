using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game's tab rows are cloned from a template and rely on the group keeping one tab on.
[Collection("ClientNet")]
public class EngineUiTests
{
    [Fact]
    public void ClonedTabRowKeepsOneTabOnAndRaisesOnlyItsOwnListeners()
    {
        var row = new GameObject("Tabs");
        var group = row.AddComponent<ToggleGroup>();
        for (int i = 0; i < 2; i++)
        {
            var tab = new GameObject("Tab" + i).AddComponent<Toggle>();
            tab.transform.SetParent(row.transform, false);
            tab.group = group;
        }
        row.GetComponentsInChildren<Toggle>()[0].isOn = true;

        Toggle[] tabs = Object.Instantiate(row).GetComponentsInChildren<Toggle>();
        var heard = new List<string>();
        foreach (Toggle t in tabs) { Toggle tab = t; tab.onValueChanged.AddListener(on => heard.Add(tab.name + ":" + on)); }
        tabs[1].isOn = true;
        tabs[1].isOn = false;

        Assert.Equal(new[] { "Tab0:False", "Tab1:True", "Tab1:True" }, heard);
        Assert.False(tabs[0].isOn);
        Assert.True(tabs[1].isOn);
        Assert.True(row.GetComponentsInChildren<Toggle>()[0].isOn);
        Object.Destroy(row);
    }
}
