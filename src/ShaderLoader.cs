/*
 * Manages one shared loader for the shader bundle. The first LoadShader builds it from the app
 * directory path, falling back to the backup directory if that file is missing. Later calls mark
 * the existing loader in use, and RelaeseShader marks it no longer used. Processing loads every
 * asset and warms up shaders, release drops the array, and OnLoaderUseless resets the static so
 * the next LoadShader builds a new loader.
 */
using UnityEngine;
using System.IO;

public class ShaderLoader : AssetLoader
{
    private static ShaderLoader s_ShaderLoader = null;
    private UnityEngine.Object[] m_szAllShader = null;

    private object[] szAllShader
    {
        get { return m_szAllShader; }
    }

    ShaderLoader(string strShaderPath) : base(strShaderPath)
    {
    }

    public static ShaderLoader LoadShader()
    {
        if(s_ShaderLoader != null)
        {
            s_ShaderLoader.AssetInUse();
        }
        else
        {
            string strShaderPath = GlobalDefine.AppDir + GlobalDefine.s_ShaderMidDir + "/shader.res";
            if (File.Exists(strShaderPath) == false)
            {
                strShaderPath = GlobalDefine.BakDir + GlobalDefine.s_ShaderMidDir + "/shader.res";
            }
            s_ShaderLoader = new ShaderLoader(strShaderPath);
        }
        return s_ShaderLoader;
    }

    public static void RelaeseShader()
    {
        if (s_ShaderLoader != null)
        {
            s_ShaderLoader.AssetNoUse();
        }
    }
		
	/// <summary>
	/// Nothing is loaded or warmed up when the bundle is null.
	/// </summary>
	protected override void OnAssetProcess()
	{
		if (m_AssetBundle != null)
		{
			m_szAllShader = m_AssetBundle.LoadAll();
			Shader.WarmupAllShaders();
		}
	}
	
	protected override void OnAssetRelease()
	{
		m_szAllShader = null;
		
		base.OnAssetRelease();
	}
	
	protected override void OnLoaderUseless ()
	{
		s_ShaderLoader = null;
	}
}
