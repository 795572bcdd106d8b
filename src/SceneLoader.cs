/*
 * Runs scene loading as coroutines that callers step one frame at a time. PrepareUI reads the UI
 * bundle from AppDir or BakDir and holds it in a static field until ReleaseUIAssetBundle unloads
 * it. Main and UI scenes are added on top of the current scene. LoadStageScene pauses music and
 * voice, switches to an empty scene to free unused assets, and then loads the stage from its own
 * bundle. That bundle is unloaded once the scene is in place.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using System.Collections;


/// <summary>
/// 游戏场景载入逻辑
/// </summary>
public class SceneLoader
{
    /// <summary>
    /// Holds the paths of stage bundles currently loading. A second request for the same path
    /// during a load does nothing and ends at once.
    /// </summary>
    private static List<string> m_CacheScene = new List<string>();

    static AssetBundle s_UIAssetBundle = null;
    public static IEnumerator PrepareUI()
    {
        string scenePath = GlobalDefine.AppDir +
            GlobalDefine.s_UIWndMidDir + "/ui.unity";
        if (!File.Exists(scenePath))
        {
            scenePath = GlobalDefine.BakDir +
                GlobalDefine.s_UIWndMidDir + "/ui.unity";
        }

        string sceneWWWPath = "file://" + scenePath;
        WWW sceneWWW = new WWW(sceneWWWPath);

        while (!sceneWWW.isDone)
        {
            yield return null;
        }

        // On error, s_UIAssetBundle keeps its previous value.
        if (sceneWWW.error != null)
        {
            GlobalFunc.LogError("scene asset load error: " + sceneWWWPath + " -- " + sceneWWW.error);
        }
        else
        {
            s_UIAssetBundle = sceneWWW.assetBundle;
        }
    }

    public static void ReleaseUIAssetBundle()
    {
        if (s_UIAssetBundle != null)
        {
            // Unload(true) also destroys objects loaded from the bundle, so anything still using
            // its assets loses them.
            s_UIAssetBundle.Unload(true);
            s_UIAssetBundle = null;
        }
    }

    public static IEnumerator LoadMainScene()
    {
        AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync ("GameMain");

        if (asyncOp != null)
        {
            while (!asyncOp.isDone)
            {
                yield return null;
            }
        }
        else
        {
            GlobalFunc.LogError("Game main load error");
        }
    }

    public static IEnumerator LoadUIScene(EWndID uiID)
    {
        // The scene name is the enum member's name; for example, a member X loads the scene "X".
        AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync(uiID.ToString());

        if (asyncOp != null)
        {
            while (!asyncOp.isDone)
            {
                yield return null;
            }
        }
        else
        {
            GlobalFunc.LogError("UI scene load error: " + uiID.ToString());
        }
    }

    public static IEnumerator LoadStageScene(string stageName)
    {
        BgMusicManager.Instance.PauseCurMusic();
        
        // 停止正在缘分消息中加载的语音
        ChatLogic.Instance.StopVoice();

        // 释放缘分消息中预加载的语音
        MatchLogic.matchlogic.ReleaseMatchMusic();

        // The inner enumerators are stepped by hand and each step yields null, so each inner step
        // takes one frame and their yielded values are discarded.
        IEnumerator itor = LoadEmpty();
        while (itor.MoveNext())
        {
            yield return null;
        }

        itor = LoadStage(stageName, false);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    public static IEnumerator LoadEmpty()
    {
        AsyncOperation asyncOp = Application.LoadLevelAsync("EmptyScene");

        if (asyncOp != null)
        {
            while (!asyncOp.isDone)
            {
                yield return null;
            }
        }
        else
        {
            GlobalFunc.LogError("Empty scene load error");
        }

        // Runs after the empty scene has replaced the old one, so assets used only by the old
        // scene can be freed before the stage loads.
        Resources.UnloadUnusedAssets();
    }

    private static IEnumerator LoadStage(string stageName, bool bAdditive)
    {
        // The lower-cased name builds the file path, but the original stageName is the level name
        // passed to Unity.
        string strStagePath = GlobalDefine.AppDir +
            GlobalDefine.s_StageMidDir + "/" + stageName.ToLower() + ".stg";
        if (!File.Exists(strStagePath))
        {
            strStagePath = GlobalDefine.BakDir +
                GlobalDefine.s_StageMidDir + "/" + stageName.ToLower() + ".stg";
        }

        if (!m_CacheScene.Contains(strStagePath))
        {
            m_CacheScene.Add(strStagePath);
            WWW stageWWW = new WWW("file://" + strStagePath);

            while (!stageWWW.isDone)
            {
                yield return null;
            }

            if (stageWWW.error == null)
            {
                // The bundle stays loaded while the level loads, so the level named stageName can
                // be read from it.
                AssetBundle assetBundle = stageWWW.assetBundle;
                AsyncOperation asyncOp = null;

                if (bAdditive)
                {
                    asyncOp = Application.LoadLevelAdditiveAsync(stageName);
                }
                else
                {
                    asyncOp = Application.LoadLevelAsync(stageName);
                }

                if (asyncOp != null)
                {
                    while (!asyncOp.isDone)
                    {
                        yield return null;
                    }
                }
                else
                {
                    GlobalFunc.LogError("Stage level load error: " + strStagePath);
                }

                // Unload(false) frees the bundle data but keeps the objects the loaded scene
                // already uses.
                assetBundle.Unload(false);
            }
            else
            {
                GlobalFunc.LogError("Stage asset load error: " + strStagePath + " -- " + stageWWW.error);
            }

            // Removed on both success and error, so a later call with the same path can load
            // again.
            m_CacheScene.Remove(strStagePath);
        }
    }
} 
