// Engine stand-in test: a small scene view of the game's own components, run through the host's frame loop.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EngineTestRecorder : MonoBehaviour
{
    public List<string> Calls = new List<string>();
    void Awake() { Calls.Add("Awake"); }
    void OnEnable() { Calls.Add("OnEnable"); }
    void Start() { Calls.Add("Start"); }
    void Update() { if (!Calls.Contains("Update")) Calls.Add("Update"); }
}

[Collection("ClientNet")]
public class EngineTests
{
    const string Scene = @"
object: Lights
component: RltLights
component: EngineTestRecorder
array: m_Lights 2
asset: normal UnityEngine.Sprite
asset: highlight UnityEngine.Sprite
set: . m_Normal normal
set: . m_Highlight highlight
add: Stop UnityEngine.UI.Button
on: Stop . StopAnim
object: Turntable
component: AutoRotator
set: . m_RotateFactor 0,90,0
";

    [Fact]
    public void SceneRunsLifecycleCoroutinesClonesAndClicks()
    {
        string dir = Path.Combine(Path.GetTempPath(), "enginetest-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "EngineTest.unity"), Scene);
        ViewLoader.SceneDirs.Add(dir);
        EngineLoop.Reset();
        Application.LoadLevelAsync("EngineTest");
        EngineHost.RunFrames(1);

        var rec = Object.FindObjectOfType<EngineTestRecorder>();
        Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update" }, rec.Calls);

        var lights = Object.FindObjectOfType<RltLights>();
        Image first = lights.transform.Find("m_Lights[0]").GetComponent<Image>();
        lights.InitLights();
        Assert.Equal("highlight", first.sprite.name);
        lights.StartAnim();
        Assert.Equal("normal", first.sprite.name);
        EngineHost.RunFrames(4);
        Assert.Equal("normal", first.sprite.name);
        EngineHost.RunFrames(1);
        Assert.Equal("highlight", first.sprite.name);

        GameObject copy = Object.Instantiate(lights.gameObject);
        first.sprite = null;
        copy.GetComponent<RltLights>().InitLights();
        Assert.Null(first.sprite);
        Assert.Equal("highlight", copy.transform.Find("m_Lights[0]").GetComponent<Image>().sprite.name);

        Assert.True(ScreenConsole.Execute("click Lights/Stop", TextWriter.Null));
        first.sprite = lights.transform.Find("m_Lights[1]").GetComponent<Image>().sprite;
        Sprite before = first.sprite;
        EngineHost.RunFrames(10);
        Assert.Same(before, first.sprite);

        Transform turntable = GameObject.Find("Turntable").transform;
        Assert.InRange(turntable.localEulerAngles.y, 90f * Time.time - 0.5f, 90f * Time.time + 0.5f);
        EngineLoop.Reset();
        ViewLoader.SceneDirs.Remove(dir);
    }
}
