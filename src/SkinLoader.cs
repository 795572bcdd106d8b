/*
 * Manages one shared loader for the default skin bundle, built and reused like the shader loader,
 * with the app directory tried before the backup directory. Processing the bundle looks up two leg
 * materials by name and stores them. GetDefaultLegSkin returns one of them. Release nulls both,
 * and OnLoaderUseless resets the static so the next LoadDefaultSkin builds a new loader.
 */
using UnityEngine;
using System.IO;

public class SkinLoader : AssetLoader
{
    private static SkinLoader s_SkinLoader = null;

    /// <summary>
    /// Index 0 holds the boy leg material and index 1 the girl leg material.
    /// </summary>
    private UnityEngine.Material[] m_szLegMaterial = new UnityEngine.Material[2];
	
	SkinLoader(string strSkinPath): base(strSkinPath)
	{
	}

    public static SkinLoader LoadDefaultSkin()
    {
        if (s_SkinLoader != null)
        {
            s_SkinLoader.AssetInUse();
        }
        else
        {
            string strSkinPath = GlobalDefine.AppDir + GlobalDefine.s_SkinMidDir + "/skin.res";
            if (File.Exists(strSkinPath) == false)
            {
                strSkinPath = GlobalDefine.BakDir + GlobalDefine.s_SkinMidDir + "/skin.res";
           }
            s_SkinLoader = new SkinLoader(strSkinPath);
        }
        return s_SkinLoader;
    }
	
	public static void RelaeseDefaultSkin()
	{
		if (s_SkinLoader != null)
		{
            s_SkinLoader.AssetNoUse();
		}
	}

    /// <summary>
    /// This reads s_SkinLoader without a null check, so LoadDefaultSkin must have been called
    /// first. It returns null before processing or after release.
    /// </summary>
    public static Material GetDefaultLegSkin(bool bIsBoy)
    {
        Material material = null;
        if (bIsBoy)
        {
            material = s_SkinLoader.m_szLegMaterial[0];
        }
        else
        {
            material = s_SkinLoader.m_szLegMaterial[1];
        }
        return material;
    }
	
	protected override void OnAssetProcess()
	{
		if (m_AssetBundle != null)
		{
            // If a named asset is not a Material, the cast throws; if it is missing, the slot
            // stays null.
            m_szLegMaterial[0] = (UnityEngine.Material)m_AssetBundle.Load("boy_skin_leg");
            m_szLegMaterial[1] = (UnityEngine.Material)m_AssetBundle.Load("girl_skin_leg");
		}
	}
	
	protected override void OnAssetRelease()
	{
        m_szLegMaterial[0] = null;
        m_szLegMaterial[1] = null;
		
		base.OnAssetRelease();
	}
	
	protected override void OnLoaderUseless ()
	{
		s_SkinLoader = null;
	}
}
