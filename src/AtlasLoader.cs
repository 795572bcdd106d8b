/*
 * Loads .ats sprite atlas bundles, keeping one loader per resolved path in a static cache and
 * adding a use on each repeat request. When the bundle is processed, every Sprite in it is indexed
 * by name, and GetSprite answers lookups from that index. ReleaseAtlas drops a use, and once the
 * base reports the loader useless it leaves the cache.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public class AtlasLoader : AssetLoader
{
    private static Dictionary<string, AtlasLoader> s_AllAtlas = new Dictionary<string, AtlasLoader>();
    private string m_strAtlasName = string.Empty;
    private Dictionary<string, Sprite> m_AtlasSprite = new Dictionary<string, Sprite>();

    public string AtlasName
    {
        get { return m_strAtlasName; }
    }

    // 私有的构造函数
    private AtlasLoader(string strAtlasName, string strAtlasPath)
        : base(strAtlasPath)
    {
        m_strAtlasName = strAtlasName;
    }

    // 创建图集
    public static AtlasLoader LoadAtlas(string strAtlasName)
    {
        AtlasLoader atlasLoader = null;
        // A null name logs an error and returns null, so callers must check the result. Other
        // names resolve with the same AppDir-then-BakDir fallback as the other loaders, lowercased
        // with an .ats extension.
        if (strAtlasName != null)
        {
            string path = GlobalDefine.AppDir + GlobalDefine.s_AtlasMidDir + "/" + strAtlasName.ToLower() + ".ats";
            
            
            if(!File.Exists(path))
            {
                path = GlobalDefine.BakDir + GlobalDefine.s_AtlasMidDir + "/" + strAtlasName.ToLower() + ".ats";
            }
            
            if (s_AllAtlas.ContainsKey(path))
            {
                atlasLoader = s_AllAtlas[path];
                atlasLoader.AssetInUse();
            }
            else
            {
                atlasLoader = new AtlasLoader(strAtlasName, path);
                s_AllAtlas.Add(path, atlasLoader);
            }
        }
        else
        {
            GlobalFunc.LogError("strAtlasName is null");
        }
        return atlasLoader;
    }

    // 删除图集
    public void ReleaseAtlas()
    {
        AssetNoUse();
    }

    public Sprite GetSprite(string strSpriteName)
    {
        if (string.IsNullOrEmpty(strSpriteName))
            return null;
        // Returns null until OnAssetProcess has filled the index, and for any name not in this
        // atlas.
        if(m_AtlasSprite.ContainsKey(strSpriteName))
            return m_AtlasSprite[strSpriteName];
        return null;
    }

    protected override void OnAssetProcess()
    {
        if (m_AssetBundle != null)
        {
            UnityEngine.Object[] objs = m_AssetBundle.LoadAll();
            for (int i = 0; i < objs.Length; i++)
            {
                Sprite spt = objs[i] as Sprite;
                if (spt != null)
                {
                    // When two sprites share a name, the first one stays and each later one is
                    // logged with the bundle path.
                    if (!m_AtlasSprite.ContainsKey(spt.name))
                    {
                        m_AtlasSprite.Add(spt.name, spt);
                    }
                    else
                    {
                        GlobalFunc.LogError("sprite exist: " + spt.name + " -- " + m_strAssetPath);
                    }
                }
            }
        }
    }

    protected override void OnLoaderUseless()
    {
        s_AllAtlas.Remove(m_strAssetPath);
    }
}
