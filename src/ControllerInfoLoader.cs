/*
 * Loads a bundle whose main asset is a string table of animation names, and starts one
 * AnimationLoader per entry as soon as the bundle downloads. Loaders are cached per path in s_Dic.
 * IsPreprocDone holds processing until every animation loader it started is ready, and
 * OnAssetRelease releases them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerInfoLoader : AssetLoader
{
    private ControllerInfoLoader(string path)
        : base(path)
    {
    }
    private static Dictionary<string, ControllerInfoLoader> s_Dic = new Dictionary<string, ControllerInfoLoader>();

    private Holder_ArString m_Info = null;
    private List<AnimationLoader> m_AniLoaders = new List<AnimationLoader>();

    public static ControllerInfoLoader LoadControllerInfo(string path)
    {
        ControllerInfoLoader loader = null;

        // A reused loader gets AssetInUse; Release is the matching call.
        if (s_Dic.ContainsKey(path))
        {
            loader = s_Dic[path];
            loader.AssetInUse();
        }
        else
        {
            loader = new ControllerInfoLoader(path);
            s_Dic.Add(path, loader);
        }

        return loader;
    }

    public void Release()
    {
        AssetNoUse();
    }

    protected override bool IsPreprocDone()
    {
        // Returns true when the list is empty, which happens when there are no entries or the main
        // asset is not a Holder_ArString.
        for (int i = 0; i < m_AniLoaders.Count; ++i)
        {
            if (m_AniLoaders[i].AssetReady == false)
            {
                return false;
            }
        }
        return true;
    }

    protected override void OnAssetDownload()
    {
        base.OnAssetDownload();

        if (m_AssetBundle != null)
        {
            Object obj = m_AssetBundle.mainAsset;
            m_Info = obj as Holder_ArString;

            if (m_Info != null)
            {
                for (int i = 0; i < m_Info.m_szStringContent.Length; ++i)
                {
                    AnimationLoader loader = AnimationLoader.LoadAnimation(m_Info.m_szStringContent[i]);
                    m_AniLoaders.Add(loader);
                }
            }
        }
    }

    protected override void OnAssetRelease()
    {
        // Releases each animation loader once and empties the list, so a second release makes no
        // further calls.
        while (m_AniLoaders.Count > 0)
        {
            m_AniLoaders[0].ReleaseAnimation();
            m_AniLoaders.RemoveAt(0);
        }

        base.OnAssetRelease();
    }

    protected override void OnLoaderUseless()
    {
        s_Dic.Remove(m_strAssetPath);
    }
}
