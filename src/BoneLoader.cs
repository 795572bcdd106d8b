/*
 * Keeps one shared loader for the skeleton bundle bone.res, using the AppDir-then-BakDir fallback.
 * LoadBone creates the loader on the first call and adds a use on later calls, and RelaeseBone
 * drops a use. When the base reports the loader useless, the static reference is cleared so the
 * next LoadBone builds a new one. Processing keeps the first GameObject in the bundle as the
 * skeleton prefab, and CloneBone instantiates it.
 */
using System;
using System.IO;
using UnityEngine;

public class BoneLoader : AssetLoader
{
    private static BoneLoader s_BoneLoader = null;
    private GameObject m_BonePreb = null;

    private BoneLoader(string strBonePath)
        : base(strBonePath)
    {
    }

    // 创建骨架
    public static BoneLoader LoadBone()
    {
        if (s_BoneLoader != null)
        {
            s_BoneLoader.AssetInUse();
        }
        else
        {
            string path = GlobalDefine.AppDir + GlobalDefine.s_BoneMidDir + "/bone.res";
            if(!File.Exists(path))
            {
                path = GlobalDefine.BakDir + GlobalDefine.s_BoneMidDir + "/bone.res";
            }

            s_BoneLoader = new BoneLoader(path);
        }

        return s_BoneLoader;
    }

    // 删除骨架
    public static void RelaeseBone()
    {
        if (s_BoneLoader != null)
        {
            s_BoneLoader.AssetNoUse();
        }
    }

    // 克隆骨架
    public static GameObject CloneBone()
    {
        GameObject bone = null;
        // s_BoneLoader must be non-null here, meaning LoadBone was called and the loader has not
        // become useless, or this line throws. Until the bundle is processed, the result is null.
        if (s_BoneLoader.m_BonePreb != null)
        {
            bone = GameObject.Instantiate(s_BoneLoader.m_BonePreb);
            bone.name = bone.name.Replace("(Clone)", string.Empty);
        }
        return bone;
    }

    protected override void OnAssetProcess()
    {
        if (m_AssetBundle != null)
        {
            UnityEngine.Object[] objs = m_AssetBundle.LoadAll();
            for (int i = 0; i < objs.Length; i++)
            {
                GameObject bone = objs[i] as GameObject;
                if (bone != null)
                {
                    // Only the first GameObject found is kept; any later ones are ignored.
                    m_BonePreb = bone;
                    break;
                }
            }
        }
    }

    protected override void OnAssetRelease()
    {
        m_BonePreb = null;
        base.OnAssetRelease();
    }

    protected override void OnLoaderUseless()
    {
        // Clearing the static reference makes the next LoadBone construct a new loader instead of
        // reviving this one.
        s_BoneLoader = null;
    }
}
