/*
 * Resolves an accessory name to a lower-cased .drs path, preferring AppDir and falling back to
 * BakDir, and caches one loader per resolved path in a static dictionary. Repeat loads reuse the
 * cached loader, and each reuse must be balanced by ReleaseAccessory; once the count reaches zero,
 * OnLoaderUseless drops the cache entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

//饰品资源加载器
public class AccessoryLoader :AttachLoader 
{
    #region creat

    //不能直接创建AccessoryLoader,必须使用LoadAccessory进行创建
    private AccessoryLoader(string strAccessoryName, string strAccessoryPath, string strAllyPath)
        : base(strAccessoryName, strAccessoryPath, strAllyPath)
	{
	}

    #endregion

    //存储所有创建出来的AccessoryLoader
	static Dictionary<string, AccessoryLoader> s_AllAccessory = new Dictionary<string, AccessoryLoader>();

	//加载出来饰品
	public static AccessoryLoader LoadAccessory(string strAccessoryName)
	{
		AccessoryLoader NewAccessory = null;
		// For example, "Hat" becomes AppDir + s_DressMidDir + "/hat.drs", and the companion path
		// ends in "hat_i".
		string strAppRoot = GlobalDefine.AppDir + GlobalDefine.s_DressMidDir +"/" + strAccessoryName.ToLower() + ".drs";
		string strAllyRoot = GlobalDefine.AppDir + GlobalDefine.s_DressMidDir +"/" + strAccessoryName.ToLower() + "_i";
        
        // The BakDir paths are taken without checking that they exist.
        if (!File.Exists(strAppRoot))
        {
            strAppRoot = GlobalDefine.BakDir + GlobalDefine.s_DressMidDir + "/" + strAccessoryName.ToLower() + ".drs";
            strAllyRoot = GlobalDefine.BakDir + GlobalDefine.s_DressMidDir + "/" + strAccessoryName.ToLower() + "_i";
        }

		//判断该饰品是否已经加载,如果已经加载直接增加引用并返回
        if (s_AllAccessory.ContainsKey(strAppRoot))
        {
			NewAccessory = s_AllAccessory[strAppRoot];
            NewAccessory.AssetInUse();
        }
		else
		{
			// Lower-casing makes "Hat" and "hat" share one cache key and one loader.
			NewAccessory = new AccessoryLoader(strAccessoryName.ToLower(),strAppRoot,strAllyRoot);
			s_AllAccessory.Add(strAppRoot,NewAccessory);
		}
		
		return NewAccessory;
	}

	public void ReleaseAccessory(){
		//如果引用为0的话将会调用OnUseless
		AssetNoUse();
	}

	//克隆自己需要的内容
	public List<GameObject> CloneAccessory()
	{
		//CloneAttach
		List<GameObject>NewAccessory = CloneAttach();

		// The caller receives the list produced by CloneAttach.
		return NewAccessory;
	}

	protected override void OnLoaderUseless(){
		//删除字典中当前加载的饰品记录
		s_AllAccessory.Remove(m_strAssetPath);
	}
}
