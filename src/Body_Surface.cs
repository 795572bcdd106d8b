/*
 * Builds a body surface part from a clothes resource and keeps the single skin material it is
 * expected to carry, which SurfaceBodyMaterial exposes. CreateBody walks the cloned renderers
 * once. It takes as the skin the first material found on a node whose name lacks the shirt_
 * prefix. It keeps renderers that have a mesh and destroys those that have none. DestroyBody
 * clears the skin so the next creation chooses it again.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData;

public class Body_Surface : BodyFigure
{
    /// <summary>
    /// 模型资源
    /// </summary>
    ClothesLoader m_SurfaceBodyLoader = null;
    /// <summary>
    /// 模型体
    /// </summary>
    List<SkinnedMeshRenderer> m_SurfaceBodyNodes = new List<SkinnedMeshRenderer>();
    /// <summary>
    /// 皮肤
    /// </summary>
    Material m_SurfaceBodySkin = null;

    public Body_Surface(int nFigureID, EItemType eBodyType, string strBodyRes, int nStyle)
        : base(nFigureID, eBodyType, strBodyRes, nStyle)
    {
        m_SurfaceBodyLoader = ClothesLoader.LoadClothes(strBodyRes);
    }

    /// <summary>
    /// 操作
    /// </summary>
    public override bool BodyReady
    {
        get { return (m_SurfaceBodyLoader != null && m_SurfaceBodyLoader.AssetReady); }
    }

    /// <summary>
    /// 资源
    /// </summary>
    public override bool ExistRes
    {
        get { return (m_SurfaceBodyLoader.ExistRes); }
    }

    public List<SkinnedMeshRenderer> SurfaceBodyNode
    {
        get { return m_SurfaceBodyNodes; }
    }

    public Material SurfaceBodyMaterial
    {
        get { return m_SurfaceBodySkin; }
    }

    /// <summary>
    /// Returns null for a node without a bind-bone entry.
    /// </summary>
    public string[] GetBindBoneNames(SkinnedMeshRenderer surfaceBodyNode)
    {
        if (m_SurfaceBodyLoader.BindBones.ContainsKey(surfaceBodyNode.name))
        {
            return m_SurfaceBodyLoader.BindBones[surfaceBodyNode.name];
        }

        return null;
    }

    public override void ChangeLayer(EGameLayer eFigureLayer)
    {
        for (int i = 0; i < m_SurfaceBodyNodes.Count; ++i)
        {
            GlobalFunc.SetLayer(m_SurfaceBodyNodes[i].gameObject, eFigureLayer);
        }
    }

    public override void ChangeLight(bool bUseLightProb)
    {
        for (int i = 0; i < m_SurfaceBodyNodes.Count; ++i)
        {
            m_SurfaceBodyNodes[i].useLightProbes = bUseLightProb;
        }
    }

    protected override void CreateBody(EGameLayer eFigureLayer, bool bUseLightProb)
    {
        // The skin field is still null from DestroyBody, so skin selection starts fresh on each
        // creation.
        m_SurfaceBodyNodes.Clear();
        List<SkinnedMeshRenderer> bodyList = m_SurfaceBodyLoader.CloneClothes();
        while (bodyList.Count > 0)
        {
            SkinnedMeshRenderer surfaceBodyNode = bodyList[0];
            bodyList.RemoveAt(0);

            if (surfaceBodyNode.sharedMaterial != null)
            {
                // Once a skin is chosen, any later node with a different material logs an error,
                // whether or not it is a shirt. Example: body (mat A) then shirt_top (mat B) logs
                // an error, while shirt_top (B) then body (A) picks A with no error.
                if (m_SurfaceBodySkin != null)
                {
                    if (m_SurfaceBodySkin != surfaceBodyNode.sharedMaterial)
                    {
                        GlobalFunc.LogError("More than one material exist in a surface body: " + BodyRes);
                    }
                }
                else if (!MarkAsShirt(surfaceBodyNode.name))
                {
                    m_SurfaceBodySkin = surfaceBodyNode.sharedMaterial;
                }

                // Only renderers with a mesh are configured and kept; the rest are destroyed at
                // once.
                if (surfaceBodyNode.sharedMesh != null)
                {
                    surfaceBodyNode.updateWhenOffscreen = true;
                    surfaceBodyNode.useLightProbes = bUseLightProb;
                    GlobalFunc.SetLayer(surfaceBodyNode.gameObject, eFigureLayer);
                    m_SurfaceBodyNodes.Add(surfaceBodyNode);
                }
                else
                {
                    GameObject.Destroy(surfaceBodyNode.gameObject);
                }
            }
        }
    }

    protected override void DestroyBody()
    {
        m_SurfaceBodySkin = null;
        while (m_SurfaceBodyNodes.Count > 0)
        {
            SkinnedMeshRenderer surfaceBodyNode = m_SurfaceBodyNodes[0];
            m_SurfaceBodyNodes.RemoveAt(0);
            GameObject.Destroy(surfaceBodyNode.gameObject);
        }
    }

    protected override void ReleaseBody()
    {
        m_SurfaceBodyLoader.ReleaseClothes();
        m_SurfaceBodyLoader = null;
    }

    static bool MarkAsShirt(string strTargetName)
    {
        // Prefix match only: "shirt_top" counts, "my_shirt" does not.
        if (strTargetName.StartsWith("shirt_"))
        {
            return (true);
        }

        return (false);
    }
}
