/*
 * Builds a clothing part whose skinned meshes can have their exposed skin swapped for the wearer's
 * skin material. CreateBody clones the renderers and records, by node name, the creation-time
 * material of each node whose material name marks it as body skin or leg skin. The Change methods
 * switch those nodes to a given material, and the Revert methods put the recorded one back.
 * DestroyBody restores and forgets each recorded skin before destroying the node. The dynamic-bone
 * prefab clones are made lazily and cached.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData;

public class Body_Cloth : BodyFigure
{
    /// <summary>
    /// 模型资源
    /// </summary>
    ClothesLoader m_ClothBodyLoader = null;
    /// <summary>
    /// 模型体
    /// </summary>
    List<SkinnedMeshRenderer> m_ClothBodyNodes;
    /// <summary>
    /// 各部分皮肤
    /// </summary>
    Dictionary<string, Material> m_ClothBodySkins = new Dictionary<string, Material>();
    /// <summary>
    /// Like the body skin map, this is keyed by renderer name and holds the material the node had
    /// at creation, here for materials whose name ends in "_skin_leg".
    /// </summary>
    Dictionary<string, Material> m_ClothLegSkins = new Dictionary<string, Material>();
    /// <summary>
    /// 物理组件实体
    /// </summary>
    GameObject m_DynamicBoneNode;
    GameObject m_DynamicBoneColliderNode;

    public Body_Cloth(int nFigureID, EItemType eBodyType, string strBodyRes, int nStyle)
        : base(nFigureID, eBodyType, strBodyRes, nStyle)
    {
        m_ClothBodyLoader = ClothesLoader.LoadClothes(strBodyRes);
    }

    /// <summary>
    /// -操作
    /// </summary>
    public override bool BodyReady
    {
        get { return (m_ClothBodyLoader != null && m_ClothBodyLoader.AssetReady); }
    }

    /// <summary>
    /// 资源
    /// </summary>
    public override bool ExistRes
    {
        get { return (m_ClothBodyLoader.ExistRes); }
    }

    public List<SkinnedMeshRenderer> ClothBodyNodes
    {
        get { return m_ClothBodyNodes; }
    }

    /// <summary>
    /// Returns null, not an empty array, for a node with no bind-bone entry.
    /// </summary>
    public string[] GetBindBoneNames(SkinnedMeshRenderer clothBodyNode)
    {
        if (m_ClothBodyLoader.BindBones.ContainsKey(clothBodyNode.name))
        {
            return m_ClothBodyLoader.BindBones[clothBodyNode.name];
        }

        return null;
    }

    public List<string[]> GetColliderInfos()
    {
        return m_ClothBodyLoader.DCColliderInfos;
    }

    public DynamicBone[] GetDynamicBones()
    {
        return m_ClothBodyLoader.DynamicBones;
    }

    public GameObject GetDynamicPreb()
    {
        // Unity's null check also treats a destroyed object as null, so a clone destroyed
        // elsewhere is recreated on the next call. Otherwise the same cached instance is returned
        // every time.
        if (m_DynamicBoneNode == null)
        {
            m_DynamicBoneNode = m_ClothBodyLoader.CloneDynamicBone();
        }

        return m_DynamicBoneNode;
    }

    public GameObject GetDynamicColliderPreb()
    {
        if (m_DynamicBoneColliderNode == null)
        {
            m_DynamicBoneColliderNode = m_ClothBodyLoader.CloneDynamicBoneCollider();
        }

        return m_DynamicBoneColliderNode;
    }
    /// <summary>
    /// 操作
    /// </summary>
    /// <param name="surfaceMaterial"></param>
    public void ChangeBodySurface(Material surfaceMaterial)
    {
        // A null material leaves every node unchanged; otherwise only nodes recorded as body skin
        // are switched.
        if (surfaceMaterial != null)
        {
            for (int i = 0; i < m_ClothBodyNodes.Count; ++i)
            {
                SkinnedMeshRenderer clothBodyNode = m_ClothBodyNodes[i];
                if (m_ClothBodySkins.ContainsKey(clothBodyNode.name))
                {
                    ChangeNodeSkin(clothBodyNode, surfaceMaterial);
                }
            }
        }
    }

    public void ChangeLegSurface(Material surfaceMaterial)
    {
        if (surfaceMaterial != null)
        {
            for (int i = 0; i < m_ClothBodyNodes.Count; ++i)
            {
                SkinnedMeshRenderer clothBodyNode = m_ClothBodyNodes[i];
                if (m_ClothLegSkins.ContainsKey(clothBodyNode.name))
                {
                    ChangeNodeSkin(clothBodyNode, surfaceMaterial);
                }
            }
        }
    }

    public void RevertBodySurface()
    {
        for (int i = 0; i < m_ClothBodyNodes.Count; ++i)
        {
            SkinnedMeshRenderer clothBodyNode = m_ClothBodyNodes[i];
            if (m_ClothBodySkins.ContainsKey(clothBodyNode.name))
            {
                ChangeNodeSkin(clothBodyNode, m_ClothBodySkins[clothBodyNode.name]);
            }
        }
    }

    public void RevertLegSurface()
    {
        for (int i = 0; i < m_ClothBodyNodes.Count; ++i)
        {
            SkinnedMeshRenderer clothBodyNode = m_ClothBodyNodes[i];
            if (m_ClothLegSkins.ContainsKey(clothBodyNode.name))
            {
                ChangeNodeSkin(clothBodyNode, m_ClothLegSkins[clothBodyNode.name]);
            }
        }
    }

    void ChangeNodeSkin(SkinnedMeshRenderer clothBodyNode, Material skinMaterial)
    {
        // Materials are compared by name, so a different instance with the same name is not
        // assigned, and an assignment that would change nothing is skipped.
        if (clothBodyNode.sharedMaterial.name != skinMaterial.name)
        {
            clothBodyNode.sharedMaterial = skinMaterial;
        }
    }

    public override void ChangeLayer(EGameLayer eFigureLayer)
    {
        if (m_ClothBodyNodes != null)
        {
            for (int i = 0; i < m_ClothBodyNodes.Count; ++i)
            {
                GlobalFunc.SetLayer(m_ClothBodyNodes[i].gameObject, eFigureLayer);
            }
        }
    }

    public override void ChangeLight(bool bUseLightProb)
    {
        if (m_ClothBodyNodes != null)
        {
            for (int i = 0; i < m_ClothBodyNodes.Count; ++i)
            {
                m_ClothBodyNodes[i].useLightProbes = bUseLightProb;
            }
        }
    }

    protected override void CreateBody(EGameLayer eFigureLayer, bool bUseLightProb)
    {
        m_ClothBodyNodes = m_ClothBodyLoader.CloneClothes();
        for (int i = 0; i < m_ClothBodyNodes.Count; ++i)
        {
            SkinnedMeshRenderer clothBodyNode = m_ClothBodyNodes[i];
            clothBodyNode.updateWhenOffscreen = true;
            clothBodyNode.useLightProbes = bUseLightProb;
            GlobalFunc.SetLayer(clothBodyNode.gameObject, eFigureLayer);

            Material bodyMaterial = clothBodyNode.sharedMaterial;
            if (bodyMaterial != null)
            {
                // Example: a material named "hero_skin_body" puts the node in the body map,
                // "hero_skin_leg" puts it in the leg map, and any other name puts it in neither.
                // Dictionary.Add throws if two recorded nodes share a name, so the cloned node
                // names must be unique.
                if (bodyMaterial.name.EndsWith("_skin_body"))
                {
                    m_ClothBodySkins.Add(clothBodyNode.name, bodyMaterial);
                }
                else if (bodyMaterial.name.EndsWith("_skin_leg"))
                {
                    m_ClothLegSkins.Add(clothBodyNode.name, bodyMaterial);
                }
            }
        }
    }

    protected override void DestroyBody()
    {
        if (m_ClothBodyNodes != null)
        {
            // Each recorded node gets its creation-time skin back and its entry removed. This
            // empties both maps, so the next CreateBody can add the same names again.
            while (m_ClothBodyNodes.Count > 0)
            {
                SkinnedMeshRenderer clothBodyNode = m_ClothBodyNodes[0];
                m_ClothBodyNodes.RemoveAt(0);

                // - 回退了当前角色皮肤
                if (m_ClothBodySkins.ContainsKey(clothBodyNode.name))
                {
                    ChangeNodeSkin(clothBodyNode, m_ClothBodySkins[clothBodyNode.name]);
                    m_ClothBodySkins.Remove(clothBodyNode.name);
                }
                else if (m_ClothLegSkins.ContainsKey(clothBodyNode.name))
                {
                    ChangeNodeSkin(clothBodyNode, m_ClothLegSkins[clothBodyNode.name]);
                    m_ClothLegSkins.Remove(clothBodyNode.name);
                }

                // - 摧毁角色Node
                Object.Destroy(clothBodyNode.gameObject);
            }
            m_ClothBodyNodes = null;
        }
    }

    protected override void ReleaseBody()
    {
        // Only the loader is released here, since ReleaseFigure has already destroyed the
        // instances through DestroyFigure.
        m_ClothBodyLoader.ReleaseClothes();
        m_ClothBodyLoader = null;
    }
}
