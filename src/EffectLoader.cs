/*
 * Keeps one EffectLoader per resolved ".eff" path, so repeated loads of the same effect share a
 * loader instead of creating new ones. LoadEffect looks in the app directory first and falls back
 * to the backup directory. When the base class reports the loader useless, it drops out of the
 * cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//当前这个类的功能是管理EffectLoader
public class EffectLoader : AttachLoader
{
    private EffectLoader (string strEffectName, string strEffectPath, string strAllyPath)
        : base (strEffectName, strEffectPath, strAllyPath)
    {
    }

    //所有的EffectLoader集合,以特效文件路径为键
    static Dictionary<string, EffectLoader> s_AllEffect = new Dictionary<string, EffectLoader>();

    public static EffectLoader LoadEffect(string strEffectName)
    {
        EffectLoader eloader = null;
        // The name is lowercased, so "Fire" and "fire" map to the same path and cache key.
        string strEffectPath = GlobalDefine.AppDir + GlobalDefine.s_EffectMidDir + "/" + strEffectName.ToLower() + ".eff";
        string strAllyPath = GlobalDefine.AppDir + GlobalDefine.s_EffectMidDir + "/" + strEffectName.ToLower() + "_i";

        // The backup path is taken without checking that it exists.
        if (!File.Exists(strEffectPath))
        {
            strEffectPath = GlobalDefine.BakDir + GlobalDefine.s_EffectMidDir + "/" + strEffectName.ToLower() + ".eff";
            strAllyPath = GlobalDefine.BakDir + GlobalDefine.s_EffectMidDir + "/" + strEffectName.ToLower() + "_i";
        }

        // The cache key is whichever path was chosen above, and only a cache hit calls AssetInUse
        // here.
        if (s_AllEffect.ContainsKey(strEffectPath))
        {
            eloader = s_AllEffect[strEffectPath];
            eloader.AssetInUse();
        }
        else
        {
            eloader = new EffectLoader(strEffectName.ToLower(), strEffectPath, strAllyPath);
            s_AllEffect.Add(strEffectPath, eloader);
        }

        return eloader;
    }

    public void ReleaseEffect()
    {
        this.AssetNoUse();
    }

    public List<GameObject> CloneEffect()
    {
        return this.CloneAttach();
    }

    protected override void OnLoaderUseless()
    {
        // Once removed, the next LoadEffect for this path builds a fresh loader.
        s_AllEffect.Remove(m_strAssetPath);
    }
}
