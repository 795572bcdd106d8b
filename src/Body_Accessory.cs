/*
 * Builds an accessory or jewelry part from an accessory resource plus optional idle and special
 * animation sets. The constructor starts loading the resource. BodyReady turns true once the
 * resource and every animation loader are ready. CreateBody then clones the nodes and caches their
 * skinned and plain mesh renderers, so later layer and light-probe changes can reach them. Attach
 * bone, position and rotation lookups are keyed by a cloned node's name. An animation set is
 * replaced as a whole from a '|'-separated name list, and ReleaseBody frees the resource and all
 * animation loaders.
 */
using System.Collections.Generic;
using UnityEngine;
using StaticData;

public class Body_Accessory : BodyFigure
{
    /// <summary>
    /// 模型资源
    /// </summary>
    AccessoryLoader m_AccessoryBodyLoader = null;
    /// <summary>
    /// 模型体
    /// </summary>
    List<GameObject> m_AccessoryBodyNodes = new List<GameObject>();
    /// <summary>
    /// 渲染数组
    /// </summary>
    List<SkinnedMeshRenderer> m_AccessoryBodyRenderers = new List<SkinnedMeshRenderer>();
    List<MeshRenderer> m_AccessoryBodyMeshRenders = new List<MeshRenderer>();
    /// <summary>
    /// 默认动画资源
    /// </summary>
    List<AnimationLoader> m_IdleAniLoaders = new List<AnimationLoader>();
    /// <summary>
    /// 特殊动画资源
    /// </summary>
    List<AnimationLoader> m_SpecAniLoaders = new List<AnimationLoader>();

    public Body_Accessory(int nFigureID, EItemType eBodyType, string strBodyRes, int nStyle)
        : base(nFigureID, eBodyType, strBodyRes, nStyle)
    {
        m_AccessoryBodyLoader = AccessoryLoader.LoadAccessory(strBodyRes);
    }

    /// <summary>
    /// 操作
    /// </summary>
    public override bool BodyReady
    {
        // An empty animation list counts as ready, so an accessory with no animations depends only
        // on its resource.
        get { return (m_AccessoryBodyLoader != null && m_AccessoryBodyLoader.AssetReady && AccessoryAniReady(true) && AccessoryAniReady(false)); }
    }

    /// <summary>
    /// 资源
    /// </summary>
    public override bool ExistRes
    {
        get { return (m_AccessoryBodyLoader.ExistRes); }
    }

    public List<GameObject> AccessoryBodyNodes
    {
        get { return m_AccessoryBodyNodes; }
    }

    public string IdleAniName
    {
        get;
        set;
    }

    public void ChangeIdleAni(string strIdleAni)
    {
        ResetAccessoryAni(strIdleAni, true);
    }

    public void ChangeSpecialAni(string strSpecAni)
    {
        ResetAccessoryAni(strSpecAni, false);
    }

    public List<AnimationClip> GetIdleClips()
    {
        return GetAccessoryAni(true);
    }

    public List<AnimationClip> GetSpecialClips()
    {
        return GetAccessoryAni(false);
    }

    /// <summary>
    /// Looks up by node name; a node with no entry gets an empty string instead of an error.
    /// </summary>
    public string GetAssignBoneName(GameObject accessoryBodyNode)
    {
        string strAssignBone = string.Empty;
        if (m_AccessoryBodyLoader.AttachBones.ContainsKey(accessoryBodyNode.name))
        {
            strAssignBone = m_AccessoryBodyLoader.AttachBones[accessoryBodyNode.name];
        }

        return (strAssignBone);
    }

    /// <summary>
    /// As with the bone lookup, a missing name yields Vector3.zero, and the rotation lookup below
    /// behaves the same way.
    /// </summary>
    public Vector3 GetAssignBonePosition(GameObject accessoryBodyNode)
    {
        Vector3 vecAssignPosition = Vector3.zero;
        if (m_AccessoryBodyLoader.AttachPosition.ContainsKey(accessoryBodyNode.name))
        {
            vecAssignPosition = m_AccessoryBodyLoader.AttachPosition[accessoryBodyNode.name];
        }

        return (vecAssignPosition);
    }

    public Vector3 GetAssignBoneRotation(GameObject accessoryBodyNode)
    {
        Vector3 vecAssignRotation = Vector3.zero;
        if (m_AccessoryBodyLoader.AttachRotation.ContainsKey(accessoryBodyNode.name))
        {
            vecAssignRotation = m_AccessoryBodyLoader.AttachRotation[accessoryBodyNode.name];
        }

        return (vecAssignRotation);
    }

    public override void ChangeLayer(EGameLayer eFigureLayer)
    {
        for (int i = 0; i < m_AccessoryBodyNodes.Count; ++i)
        {
            GlobalFunc.SetLayer(m_AccessoryBodyNodes[i], eFigureLayer);
        }
    }

    /// <summary>
    /// Touches only the renderers cached by CreateBody, so it has no effect before creation or
    /// after destruction.
    /// </summary>
    public override void ChangeLight(bool bUseLightProb)
    {
        for (int i = 0; i < m_AccessoryBodyRenderers.Count; ++i)
        {
            m_AccessoryBodyRenderers[i].useLightProbes = bUseLightProb;
        }

        for (int i = 0; i < m_AccessoryBodyMeshRenders.Count; ++i)
        {
            m_AccessoryBodyMeshRenders[i].useLightProbes = bUseLightProb;
        }
    }

    /// <summary>
    /// The renderer caches are rebuilt from scratch on each creation. The true argument also
    /// collects renderers on inactive children, so ChangeLight still reaches them once they are
    /// enabled.
    /// </summary>
    protected override void CreateBody(EGameLayer eFigureLayer, bool bUseLightProb)
    {
        m_AccessoryBodyNodes = m_AccessoryBodyLoader.CloneAccessory();

        m_AccessoryBodyRenderers.Clear();
        m_AccessoryBodyMeshRenders.Clear();
        for (int i = 0; i < m_AccessoryBodyNodes.Count; ++i)
        {
            GameObject bodyNode = m_AccessoryBodyNodes[i];
            GlobalFunc.SetLayer(bodyNode, eFigureLayer);

            SkinnedMeshRenderer[] bodyRenderers = bodyNode.GetComponentsInChildren<SkinnedMeshRenderer>(true);
            for (int j = 0; j < bodyRenderers.Length; ++j)
            {
                var skinnedMesh = bodyRenderers[j];
                // Keeps skinned meshes updating even when their bounds are off screen.
                skinnedMesh.updateWhenOffscreen = true;
                skinnedMesh.useLightProbes = bUseLightProb;
                m_AccessoryBodyRenderers.Add(bodyRenderers[j]);
            }

            var meshRenders = bodyNode.GetComponentsInChildren<MeshRenderer>(true);
            for (int j = 0; j < meshRenders.Length; ++j)
            {
                var jMeshRender = meshRenders[j];
                jMeshRender.useLightProbes = bUseLightProb;
                m_AccessoryBodyMeshRenders.Add(meshRenders[j]);
            }
        }
    }

    protected override void DestroyBody()
    {
        // The renderer caches are cleared first because they point into the nodes destroyed below.
        m_AccessoryBodyRenderers.Clear();
        m_AccessoryBodyMeshRenders.Clear();
        while (m_AccessoryBodyNodes.Count > 0)
        {
            GameObject bodyNode = m_AccessoryBodyNodes[0];
            m_AccessoryBodyNodes.RemoveAt(0);
            GameObject.Destroy(bodyNode);
        }
    }

    protected override void ReleaseBody()
    {
        // The loader reference is dropped after release, so BodyReady reports false from here on.
        m_AccessoryBodyLoader.ReleaseAccessory();
        m_AccessoryBodyLoader = null;
        while (m_IdleAniLoaders.Count > 0)
        {
            m_IdleAniLoaders[0].ReleaseAnimation();
            m_IdleAniLoaders.RemoveAt(0);
        }

        while (m_SpecAniLoaders.Count > 0)
        {
            m_SpecAniLoaders[0].ReleaseAnimation();
            m_SpecAniLoaders.RemoveAt(0);
        }
    }

    bool AccessoryAniReady(bool bIdle)
    {
        bool bReady = true;
        List<AnimationLoader> rAnimationLoaders = bIdle ? m_IdleAniLoaders : m_SpecAniLoaders;
        for (int i = 0; i < rAnimationLoaders.Count; ++i)
        {
            if (!rAnimationLoaders[i].AssetReady)
            {
                bReady = false;
                break;
            }
        }

        return (bReady);
    }

    /// <summary>
    /// Example: "idle_a|idle_b" replaces the chosen list with two new loaders, while a null or
    /// empty string leaves the list empty.
    /// </summary>
    void ResetAccessoryAni(string strAniInfo, bool bIdle)
    {
        List<AnimationLoader> rAnimationLoaders = bIdle ? m_IdleAniLoaders : m_SpecAniLoaders;
        // The old loaders are kept in a copy so they are released only after the new ones have
        // been requested. A name present in both sets is therefore requested again before its old
        // loader is let go.
        List<AnimationLoader> rTempAniLoaders = new List<AnimationLoader>();
        rTempAniLoaders.AddRange(rAnimationLoaders);

        rAnimationLoaders.Clear();
        if (!string.IsNullOrEmpty(strAniInfo))
        {
            string[] strAniNamesArr = strAniInfo.Split('|');
            for (int i = 0; i < strAniNamesArr.Length; ++i)
            {
                rAnimationLoaders.Add(AnimationLoader.LoadAnimation(strAniNamesArr[i]));
            }
        }

        for (int i = 0; i < rTempAniLoaders.Count; ++i)
        {
            rTempAniLoaders[i].ReleaseAnimation();
        }
    }

    /// <summary>
    /// Clips that come back null are skipped, so the result can be shorter than the loader list and
    /// its indexes need not line up with it.
    /// </summary>
    List<AnimationClip> GetAccessoryAni(bool bIdle)
    {
        List<AnimationClip> aniClips = new List<AnimationClip>();
        List<AnimationLoader> rAnimationLoaders = bIdle ? m_IdleAniLoaders : m_SpecAniLoaders;
        for (int i = 0; i < rAnimationLoaders.Count; ++i)
        {
            AnimationClip aniClip = rAnimationLoaders[i].GetAnimation();
            if (aniClip != null)
            {
                aniClips.Add(aniClip);
            }
        }

        return (aniClips);
    }
}
