/*
 * Loads a clothing asset bundle by name and keeps one loader per resolved file path in a static
 * dictionary, so repeated requests share one loader. LoadClothes builds the path under AppDir and
 * falls back to BakDir when the file is missing there. It also derives a companion "_i" path,
 * which OnAssetDownload loads through AllyLoader when that file exists. IsPreprocDone holds
 * processing until that companion is ready. OnAssetProcess then sorts the bundle's objects into
 * prefabs and string tables by their name prefixes. Callers clone from those prefabs, and
 * OnAssetRelease clears all of it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class ClothesLoader : AssetLoader
{
    private ClothesLoader(string strClothesName, string strClothesPath, string strAllyPath) :
        base(strClothesPath)
    {
        m_strAllyPath = strAllyPath;
    }

    /// <summary>
    /// Keyed by the full resolved .drs path, not by the clothes name.
    /// </summary>
    private static Dictionary<string, ClothesLoader> s_AllClothes = new Dictionary<string, ClothesLoader>();

    GameObject m_ClothesPreb = null;
    GameObject m_DynamicPreb = null;
    GameObject m_DynamicColliderPreb = null;

    string m_strAllyPath = string.Empty;
    AllyLoader m_AllyLoader = null;

    /// <summary>
    /// Each CloneClothes call overwrites this with the DynamicBone components of its own clone, so
    /// it only describes the most recent clone.
    /// </summary>
    DynamicBone[] m_DynamicBones = null;
    /// <summary>
    /// Filled from string tables named "bonepath_&lt;bone&gt;". Dictionary.Add throws if two tables
    /// give the same bone name.
    /// </summary>
    Dictionary<string, string[]> m_BindBones = new Dictionary<string, string[]>();
    /// <summary>
    /// One string array per string table whose name starts with "dynamiccollider", kept in bundle
    /// order.
    /// </summary>
    List<string[]> m_DCColliderInfo = new List<string[]>();

    public Dictionary<string, string[]> BindBones
    {
        get
        {
            return m_BindBones;
        }
    }

    public List<string[]> DCColliderInfos
    {
        get
        {
            return m_DCColliderInfo;
        }
    }

    public DynamicBone[] DynamicBones
    {
        get
        {
            return m_DynamicBones;
        }
    }

    public static ClothesLoader LoadClothes(string strClothesName)
    {
        ClothesLoader clothesLoader = null;
        // Both paths use the lower-cased name; for example, "Coat" gives ".../coat.drs" and
        // ".../coat_i" under AppDir + s_DressMidDir.
        string clothesPath = GlobalDefine.AppDir +
            GlobalDefine.s_DressMidDir + "/" +
            strClothesName.ToLower() + ".drs";
        string allyPath = GlobalDefine.AppDir +
            GlobalDefine.s_DressMidDir + "/" +
            strClothesName.ToLower() + "_i";

        // Only the .drs file is checked, but both paths switch to BakDir together, so the
        // companion path always sits beside the chosen .drs path.
        if (!File.Exists(clothesPath))
        {
            clothesPath = GlobalDefine.BakDir +
                GlobalDefine.s_DressMidDir + "/" +
                strClothesName.ToLower() + ".drs";
            allyPath = GlobalDefine.BakDir +
                GlobalDefine.s_DressMidDir + "/" +
                strClothesName.ToLower() + "_i";
        }

        // A cached loader is reused and gets AssetInUse; a new loader is only constructed and
        // stored, without that call.
        if (s_AllClothes.ContainsKey(clothesPath))
        {
            clothesLoader = s_AllClothes[clothesPath];
            clothesLoader.AssetInUse();
        }
        else
        {
            clothesLoader = new ClothesLoader(strClothesName.ToLower(), clothesPath, allyPath);
            s_AllClothes.Add(clothesPath, clothesLoader);
        }
        return clothesLoader;
    }

    public void ReleaseClothes()
    {
        AssetNoUse();
    }

    /// <summary>
    /// Returns null until OnAssetProcess has found a prefab whose name contains "dynamicbonepath_";
    /// otherwise each call creates a new instance.
    /// </summary>
    public GameObject CloneDynamicBone()
    {
        if (m_DynamicPreb == null)
        {
            return null;
        }

        return GameObject.Instantiate(m_DynamicPreb);
    }

    public GameObject CloneDynamicBoneCollider()
    {
        if (m_DynamicColliderPreb == null)
        {
            return null;
        }

        return GameObject.Instantiate(m_DynamicColliderPreb);
    }

    /// <summary>
    /// Returns an empty list when no clothes prefab was loaded.
    /// </summary>
    public List<SkinnedMeshRenderer> CloneClothes()
    {
        List<SkinnedMeshRenderer> res = new List<SkinnedMeshRenderer>();
        if (m_ClothesPreb != null)
        {
            GameObject clone = GameObject.Instantiate(m_ClothesPreb);
            clone.name = clone.name.Replace("(Clone)", string.Empty);

            m_DynamicBones = clone.GetComponentsInChildren<DynamicBone>();
            // Passing true also collects renderers on inactive children.
            SkinnedMeshRenderer[] smrs = clone.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                // The renderers must be unparented before the root is destroyed; otherwise they
                // would be destroyed along with it.
                smr.transform.parent = null;
                res.Add(smr);
            }
            // A root that carries its own SkinnedMeshRenderer is already in the returned list, so
            // it is kept instead of destroyed.
            if (clone.GetComponent<SkinnedMeshRenderer>() == null)//do not delete this object  until its children's parent was set null
            {
                UnityEngine.Object.Destroy(clone);
            }
        }
        return res;
    }

    protected override bool IsPreprocDone()
    {
        bool bIndep = false;
        if (m_AllyLoader != null)
        {
            bIndep = m_AllyLoader.AssetReady;
        }
        else
        {
            bIndep = true;
        }
        return bIndep;
    }

    protected override void OnAssetDownload()
    {
        base.OnAssetDownload();

        // If the companion file is missing, m_AllyLoader stays null and IsPreprocDone does not
        // wait.
        if (File.Exists(m_strAllyPath))
        {
            m_AllyLoader = AllyLoader.LoadAlly(m_strAllyPath);
        }
    }

    protected override void OnAssetProcess()
    {
        if (m_AssetBundle != null)
        {
            Object[] objs = m_AssetBundle.LoadAll();
            for (int i = 0; i < objs.Length; i++)
            {
                GameObject preb = objs[i] as GameObject;
                if (preb != null)
                {
                    // Any GameObject that matches neither dynamic-bone substring becomes the
                    // clothes prefab, so if there are several, the last one in LoadAll order wins.
                    if (preb.name.Contains("dynamicbonepath_"))
                    {
                        m_DynamicPreb = preb;
                    }
                    else if (preb.name.Contains("dynamicbonecolliderpath_"))
                    {
                        m_DynamicColliderPreb = preb;
                    }
                    else
                    {
                        m_ClothesPreb = preb;
                    }
                }
                else
                {
                    Holder_ArString prefix = objs[i] as Holder_ArString;
                    if (prefix != null)
                    {
                        if (prefix.name.StartsWith("bonepath_"))
                        {
                            // Substring(9) drops the "bonepath_" prefix; for example,
                            // "bonepath_Spine1" gives the key "Spine1".
                            string boneName = prefix.name.Substring(9);
                            m_BindBones.Add(boneName, prefix.m_szStringContent);
                        }
                        else if (prefix.name.StartsWith("dynamiccollider"))
                        {
                            m_DCColliderInfo.Add(prefix.m_szStringContent);
                        }
                    }
                }
            }
        }
    }

    protected override void OnAssetRelease()
    {
        m_ClothesPreb = null;
        m_DynamicPreb = null;
        m_DynamicColliderPreb = null;
        m_DCColliderInfo.Clear();

        m_DynamicBones = null;
        m_BindBones.Clear();

        // Releases the companion taken in OnAssetDownload and nulls the field.
        if (m_AllyLoader != null)
        {
            m_AllyLoader.ReleaseAlly();
            m_AllyLoader = null;
        }

        base.OnAssetRelease();
    }

    protected override void OnLoaderUseless()
    {
        // Removing the entry makes the next LoadClothes for this path build a new loader.
        s_AllClothes.Remove(m_strAssetPath);
    }
}
