/*
 * Loads RuntimeAnimatorController bundles by name and caches one loader per resolved ".ctl" path
 * in s_AllControllers. CreateController resolves the path under AppDir, falling back to BakDir,
 * and pairs it with an "_a" info path. On download, an existing info file is loaded through
 * ControllerInfoLoader, and processing waits until that loader is ready. DownloadController is the
 * coroutine that creates or reuses a loader. GetRuntimeControllerByName and
 * ReleaseControllerByName repeat the same path resolution to find the cached loader.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class ControllerLoader : AssetLoader
{
    protected ControllerLoader(string strAssetPath) 
        : base(strAssetPath) { }

    private ControllerLoader(string strControllerPath, string controllerInfoPath) :
        base(strControllerPath)
    {
        m_ControllerInfoPath = controllerInfoPath;
    }

    /// <summary>
    /// Keyed by the resolved .ctl path, so every lookup by name has to rebuild the path the same
    /// way CreateController does.
    /// </summary>
    private static Dictionary<string, ControllerLoader> s_AllControllers = new Dictionary<string, ControllerLoader>();

    private RuntimeAnimatorController controller = null;
    private ControllerInfoLoader m_InfoLoader = null;

    private string m_ControllerInfoPath = string.Empty;

    private static ControllerLoader CreateController(string controllerName)
    {
        ControllerLoader controllerLoader = null;
        // A null name logs an error and returns null instead of throwing on ToLower.
        if (controllerName != null)
        {
            string controllerPath = GlobalDefine.AppDir +
                GlobalDefine.s_ControllerDir + "/" + controllerName.ToLower() + ".ctl";
            string controllerInfoPath = GlobalDefine.AppDir +
                GlobalDefine.s_ControllerDir + "/" + controllerName.ToLower() + "_a";

            if (!File.Exists(controllerPath))
            {
                controllerPath = GlobalDefine.BakDir +
                GlobalDefine.s_ControllerDir + "/" + controllerName.ToLower() + ".ctl";
                controllerInfoPath = GlobalDefine.BakDir +
                    GlobalDefine.s_ControllerDir + "/" + controllerName.ToLower() + "_a";
            }

            if (s_AllControllers.ContainsKey(controllerPath))
            {
                controllerLoader = s_AllControllers[controllerPath];
                controllerLoader.AssetInUse();
            }
            else
            {
                controllerLoader = new ControllerLoader(controllerPath, controllerInfoPath);
                s_AllControllers.Add(controllerPath, controllerLoader);
            }
        }
        else
        {
            GlobalFunc.LogError("controllerName is null");
        }
        return controllerLoader;
    }

    static public RuntimeAnimatorController GetRuntimeControllerByName(string controllerName)
    {
        string controllerPath = GlobalDefine.AppDir +
                        GlobalDefine.s_ControllerDir + "/" + controllerName.ToLower() + ".ctl";
        if (!File.Exists(controllerPath))
        {
            controllerPath = GlobalDefine.BakDir +
                GlobalDefine.s_ControllerDir + "/" + controllerName.ToLower() + ".ctl";
        }

        // Logs the path and returns null if no loader exists for that name; a cached loader whose
        // bundle has not been processed yet returns its still-null controller.
        if (s_AllControllers.ContainsKey(controllerPath))
        {
            return s_AllControllers[controllerPath].GetController();
        }
        else
        {
            GlobalFunc.LogError(controllerPath);
            return null;
        }
    }

    static public IEnumerator DownloadController(string controllerName)
    {
        ControllerLoader controller = CreateController(controllerName);

        // Yields one frame at a time until the loader reports AssetReady.
        while (!controller.AssetReady)
            yield return null;
    }

    static public void ReleaseControllerByName(string controllerName)
    {
        // Null or empty names are ignored, and an unknown name is skipped without logging.
        if (string.IsNullOrEmpty(controllerName))
        {
            return;
        }

        string controllerPath = GlobalDefine.AppDir + GlobalDefine.s_ControllerDir +
                                "/" + controllerName.ToLower() + ".ctl";
        if (!File.Exists(controllerPath))
        {
            controllerPath = GlobalDefine.BakDir + GlobalDefine.s_ControllerDir +
                                "/" + controllerName.ToLower() + ".ctl";
        }

        if (s_AllControllers.ContainsKey(controllerPath))
        {
            s_AllControllers[controllerPath].AssetNoUse();
        }
    }

    protected override bool IsPreprocDone()
    {
        // Nothing to wait for when no info loader was created, for example when the "_a" file did
        // not exist at download time.
        return ((m_ControllerInfoPath == null) || (m_InfoLoader == null) || (m_InfoLoader.AssetReady));
    }

    protected override void OnAssetDownload()
    {
        // Whether the info file exists is checked at download time, not when the loader is
        // created.
        if (File.Exists(m_ControllerInfoPath))
        {
            m_InfoLoader = ControllerInfoLoader.LoadControllerInfo(m_ControllerInfoPath);
        }

        base.OnAssetDownload();
    }

    protected override void OnAssetProcess()
    {
        UnityEngine.Object obj = m_AssetBundle.mainAsset;

        // A main asset of another type leaves controller null instead of throwing.
        controller = obj as RuntimeAnimatorController;
    }

    private RuntimeAnimatorController GetController()
    {
        return controller;
    }

    protected override void OnLoaderUseless()
    {
        s_AllControllers.Remove(m_strAssetPath);
    }

    protected override void OnAssetRelease()
    {
        if (m_InfoLoader != null)
        {
            m_InfoLoader.Release();
            m_InfoLoader = null;
        }

        base.OnAssetRelease();
    }
}
