/*
 * Base for loaders of character attachments. After downloading the attachment bundle, it loads the
 * companion ally file through AllyLoader if that file exists, and holds processing until the ally
 * is ready. Processing sorts the bundle contents into prefabs plus bone-path, position and
 * rotation tables, each keyed by the suffix of a holder's name. Derived classes read these tables
 * and call CloneAttach for fresh instances. Release clears all four collections and drops the ally
 * use before the base release runs.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// 附件(衣服，头发，眼睛，鼻子，嘴巴，脸、饰品)
// 附件加载过程：先根据附件关联文件获取附件需要的资源（附件关联的纹理）、
//              然后获取到附件的Mesh
public abstract class AttachLoader : AssetLoader
{
    private AllyLoader m_AllyLoader = null;     // 附件关联资源分配器
    private string m_strAllyPath = string.Empty;      // 附件关联的路径

    // 附件的基本信息
    private List<GameObject> m_AttachPrebs = new List<GameObject>();
    // 附件的骨架名称
    private Dictionary<string, string> m_AttachBones = new Dictionary<string, string>();
    // 附件的位置偏移
    private Dictionary<string, Vector3> m_AttachPosition = new Dictionary<string, Vector3>();
    // 附件的角度旋转
    private Dictionary<string, Vector3> m_AttachRotation = new Dictionary<string, Vector3>();

    protected AttachLoader(string strAttachName, string strAttachPath, string strAllyPath)
        : base(strAttachPath)
    {
        m_strAllyPath = strAllyPath;
    }

    public Dictionary<string, string> AttachBones
    {
        get { return m_AttachBones; }
    }

    public Dictionary<string, Vector3> AttachPosition
    {
        get { return m_AttachPosition; }
    }

    public Dictionary<string, Vector3> AttachRotation
    {
        get { return m_AttachRotation; }
    }

    /// <summary>
    /// Instantiates each stored prefab in bundle order and strips "(Clone)", so "coat(Clone)"
    /// becomes "coat". The result is empty until OnAssetProcess has run.
    /// </summary>
    protected List<GameObject> CloneAttach()
    {
        // 准备用于附加的附件集合
        List<GameObject> AppendAttachs = new List<GameObject>();

        for (int i = 0; i < m_AttachPrebs.Count; i++)
        {
            GameObject attach = m_AttachPrebs[i];
            GameObject attachClone = GameObject.Instantiate(attach);
            attachClone.name = attachClone.name.Replace("(Clone)", string.Empty);
            // 添加到列表中
            AppendAttachs.Add(attachClone);
        }

        return AppendAttachs;
    }

    /// <summary>
    /// With no ally loader there is nothing to wait for, so preprocessing counts as done at once.
    /// </summary>
    protected override bool IsPreprocDone()
    {
        bool bOk = false;
        // 如果附件关联源不为空，则需要等待附件关联源加载完成
        if (m_AllyLoader != null)
        {
            bOk = m_AllyLoader.AssetReady;
        }
        else
        {
            bOk = true;
        }

        return bOk;
    }

    // 处理下载的数据
    protected override void OnAssetDownload()
    {
        // The base download runs first. An ally loader is created only if a file exists at
        // m_strAllyPath, and otherwise IsPreprocDone reports true.
        base.OnAssetDownload();
        if(File.Exists(m_strAllyPath))
            m_AllyLoader = AllyLoader.LoadAlly(m_strAllyPath);
    }

    protected override void OnAssetProcess()
    {
        if (m_AssetBundle != null)
        {
            UnityEngine.Object[] attachObj = m_AssetBundle.LoadAll();
            for (int i = 0; i < attachObj.Length; i++)
            {
                GameObject lodVarify = attachObj[i] as GameObject;
                if (lodVarify != null)
                {
                    // 附件的基本信息
                    m_AttachPrebs.Add(lodVarify);
                }
                else
                {
                    // 检查附件的骨架绑定
                    Holder_String strHolder = attachObj[i] as Holder_String;
                    // For example, a holder named "bonepath_Hair" stores its string under key
                    // "Hair". Dictionary.Add throws if one bundle holds two holders with the same
                    // key.
                    if (strHolder != null && strHolder.name.StartsWith("bonepath_"))
                    {
                        string strKey = strHolder.name.Substring("bonepath_".Length);
                        m_AttachBones.Add(strKey, strHolder.m_strStringContent);
                    }
                    else 
                    {
                        Holder_Vector3 Vce3Holder = attachObj[i] as Holder_Vector3;
                        if(Vce3Holder != null)
                        {
                            // "locpos_" entries go to positions and "locroa_" entries go to
                            // rotations. Holders with neither prefix, and objects of any other
                            // type, are ignored.
                            if(Vce3Holder.name.StartsWith("locpos_"))
                            {
                                string strKey = Vce3Holder.name.Substring("locpos_".Length);
                                m_AttachPosition.Add(strKey, Vce3Holder.m_VectorContent);
                            }
                            else if(Vce3Holder.name.StartsWith("locroa_"))
                            {
                                string strKey = Vce3Holder.name.Substring("locroa_".Length);
                                m_AttachRotation.Add(strKey, Vce3Holder.m_VectorContent);
                            }
                        }
                    }
                }
            }
        }
    }

    protected override void OnAssetRelease()
    {
        m_AttachPrebs.Clear();
        m_AttachBones.Clear();
        m_AttachPosition.Clear();
        m_AttachRotation.Clear();

        // The ally use is dropped and the reference cleared, so a later download can create it
        // again.
        if (m_AllyLoader != null)
        {
            m_AllyLoader.ReleaseAlly();
            m_AllyLoader = null;
        }
        base.OnAssetRelease();
    }
}
