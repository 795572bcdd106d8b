/*
 * Loads the static tables from the repository's Data folder, found by walking up from this source
 * file to Game.sln, then checks sample rows, table counts and the work done on rows after loading.
 * A second test shows that a missing table logs an error, returns false and leaves rows already
 * loaded in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using StaticData;
using UnityEngine;
using Xunit;

/// <summary>
/// The static data GameMain loads at start: Res/StaticData/*.bytes read by GlobalFunc.LoadStaticBytes
/// into StaticDataVisitor.
/// </summary>
[Collection("ClientNet")]
public class StaticDataTests
{
    private static void UseRepoAsAppFolder([CallerFilePath] string source = "")
    {
        string dir = Path.GetDirectoryName(source);
        // CallerFilePath supplies this file's compile-time path. The loop climbs parent folders
        // until one holds Game.sln; if none does, dir ends null and Path.Combine throws.
        while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln")))
        {
            dir = Path.GetDirectoryName(dir);
        }
        Application.dataPath = Path.Combine(dir, "Data");
    }

    [Fact]
    public void InitMainGameLoadsTheDataFiles()
    {
        UseRepoAsAppFolder();
        // GetUninitializedObject makes a GameMain without running its constructor, and reflection
        // then calls the non-public InitMainGame on that bare instance.
        GameMain main = (GameMain)RuntimeHelpers.GetUninitializedObject(typeof(GameMain));
        typeof(GameMain).GetMethod("InitMainGame", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, null);

        StaticDataVisitor data = StaticDataVisitor.Instance;
        Assert.Equal("Red Shirt", data.GetDataById<ItemStaticData>(100301).Name);
        Assert.Equal((int)EItemType.Cloth_Coat, data.GetDataById<ItemStaticData>(100301).Type);
        Assert.True(data.GetDataEnumerator<ItemStaticData>().Select(i => i.Type).Distinct().Count() > 10);
        Assert.Equal(50, data.GetCount(typeof(FamilyName)));
        Assert.Equal("Song 2", data.GetDataById<MusicStaticData>(2).MusicName);
        Assert.Equal(6, data.GetCount(typeof(VIPStaticData)));
        Assert.Equal(4, data.GetCount(typeof(RechargeStaticData)));
        Assert.Equal("Score Charm", data.GetDataById<Protocols.QuickGoods>(2).ItemName);
        // OnInit ran on the rows: the boss's clothes are keyed by their part names.
        Assert.True(data.GetDataById<DramaBossConf>(1).BossAttr.ContainsKey("Cloth_Coat"));
        Assert.Equal("Hello!", data.GetDataByIndex<NormalChatStaticData>(0).Text);
    }

    [Fact]
    public void MissingFileIsLoggedNotThrown()
    {
        UseRepoAsAppFolder();
        // Loading rolename first fills FamilyName, so the later count of 50 shows that the failed
        // load did not clear the table.
        GlobalFunc.LoadStaticBytes("rolename.bytes", typeof(FamilyName));
        List<string> errors = GameDriver.Logged(() => Assert.False(GlobalFunc.LoadStaticBytes("nosuchtable.bytes", typeof(FamilyName))), LogType.Error);

        Assert.Contains(errors, e => e.Contains("nosuchtable.bytes"));
        Assert.Equal(50, StaticDataVisitor.Instance.GetCount(typeof(FamilyName)));
    }
}
