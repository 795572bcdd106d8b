/*
 * Caches one loader per resolved texture path in a static dictionary, so repeated requests for the
 * same file share a loader. LoadTexture resolves the path first, preferring the app directory and
 * falling back to the backup directory. It then reuses and marks in use an existing loader, or
 * creates and stores a new one. The bundle's main asset becomes the texture, and OnLoaderUseless
 * removes the entry keyed by m_strAssetPath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class TextureLoader : AssetLoader
{
	private UnityEngine.Texture m_MainTexture = null;
	
	static Dictionary<string, TextureLoader> s_AllTexture = new Dictionary<string, TextureLoader>();
	
	TextureLoader(string strTexturePath) : base(strTexturePath)
	{
	}
	
	public static TextureLoader LoadTexture(string strTexMidPath)
	{
		TextureLoader textureLoader = null;
		string strTexturePath = GlobalDefine.AppDir + strTexMidPath;
        if (File.Exists(strTexturePath) == false)
        {
            strTexturePath = GlobalDefine.BakDir + strTexMidPath;
        }
		// The cache lookup uses the resolved full path, so the same mid path can map to different
		// entries depending on which file exists.
		if (s_AllTexture.ContainsKey(strTexturePath))
		{
			textureLoader = s_AllTexture[strTexturePath];
			textureLoader.AssetInUse();
		}
		else
		{
			textureLoader = new TextureLoader(strTexturePath);
			s_AllTexture.Add(strTexturePath, textureLoader);
		}
		
		return textureLoader;
	}
	
	public void ReleaseTexture()
	{
		AssetNoUse();
	}
	
	public UnityEngine.Texture GetTexture()
	{
		return m_MainTexture;
	}
	
	protected override void OnAssetProcess()
	{
		// GetTexture stays null if the bundle is null.
		if (m_AssetBundle != null)
		{
			m_MainTexture = (Texture)m_AssetBundle.mainAsset;
		}
	}
	
	protected override void OnLoaderUseless ()
	{
		s_AllTexture.Remove(m_strAssetPath);
	}
}
