/*
 * Builds and maintains a player's visible body from equipment slots. Each slot's wanted look is
 * kept as FigureInfo, one array for the normal outfit and one for shapeshift, and ProcessBody
 * compares it with the BodyFigure already built in that slot. Changed parts are loaded
 * asynchronously, bound to a cloned skeleton, and the old parts are released only afterwards.
 * Effects named by each item's data are then installed and tracked by name. The public coroutines
 * queue behind two busy flags, one for the body and one for effects, retrying every frame until
 * the flag is free.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Awake reads a GamePlayer component from the same GameObject and its PlayerAttr data, so both
/// must already exist when this component wakes.
/// </summary>
public class PlayerBody : MonoBehaviour
{
    /// <summary>
    /// Busy flag for body work, set by BeginProcBody and cleared by EndProcBody; body coroutines
    /// that find it set wait one frame and try again.
    /// </summary>
    private bool m_bInProcBody = false;
    /// <summary>
    /// Kept separate from the body flag because ProcessBody ends by installing effects while it
    /// still holds the body flag, so effect work needs a lock of its own.
    /// </summary>
    private bool m_bInProcEffect = false;
    /// <summary>
    /// Chooses which info array CollectChange reads: m_szShapeInfo when true, m_szNormalInfo
    /// otherwise.
    /// </summary>
    private bool m_bInShapeshift = false;
    private GamePlayer m_OwnerPlayer = null;
    private Transform m_BodyNode = null;
    private Transform m_BipNode = null;
    /// <summary>
    /// Set by PrepareBody when a loaded figure has no resources and is not the default cloth for
    /// its slot; ProcessBody then runs a second collect and load pass.
    /// </summary>
    private bool m_bNotExistRes = false;
    /// <summary>
    /// Name of the effect currently installed for the Jewelry_Halos slot; an empty or null value
    /// means no halo effect is recorded.
    /// </summary>
    private string m_HalosEffectName;
    /// <summary>
    /// Passed to every CreateFigure call, so figures created later follow the current value;
    /// ChangeBodyLight updates parts that already exist.
    /// </summary>
    private bool m_bUseLightProb = true;
    
    /// <summary>
    /// Layer given to figures when InstallBody creates them; ChangeBodyLayer replaces it and
    /// relayers the figures that are ready.
    /// </summary>
    private EGameLayer m_eBodyLayer = EGameLayer.Player_SceneBody;

    /// <summary>
    /// Uniform scale applied to the bone root for boys in Awake, so every axis becomes 1.086
    /// instead of 1.
    /// </summary>
    public static float s_BoyScale = 1.086f;
    public EGameLayer BodyLayer { get { return m_eBodyLayer; } } 
    public bool UseLightProb { get { return m_bUseLightProb; } }
    public Transform BodyNode { get { return m_BodyNode; } }
    public Transform BipNode { get { return m_BipNode; } }

    /// <summary>
    /// All three arrays are indexed by (int)EItemType and sized MaxType; a null entry means nothing
    /// is wanted, or nothing is built, in that slot.
    /// </summary>
    FigureInfo[] m_szNormalInfo = new FigureInfo[(int)StaticData.EItemType.MaxType];
    FigureInfo[] m_szShapeInfo = new FigureInfo[(int)StaticData.EItemType.MaxType];
    /// <summary>
    /// The built figure for each slot, stored by CollectChange as soon as loading starts, so an
    /// entry may not be ready yet.
    /// </summary>
    BodyFigure[] m_szBodyFigure = new BodyFigure[(int)StaticData.EItemType.MaxType];

    /// <summary>
    /// Figures that CollectChange replaced or removed; they stay alive until ProcessBody or
    /// OnDestroy releases them.
    /// </summary>
    List<BodyFigure> m_szUnInstallFigureList = new List<BodyFigure>();
    /// <summary>
    /// ClothData for items whose resources were missing in the last PrepareBody pass; cleared at
    /// the start of each pass.
    /// </summary>
    List<ClothData> m_NotExistResList = new List<ClothData>();

    /// <summary>
    /// Effects keyed by resource name; a key is present from the moment loading starts, which is
    /// how InstallEffect skips names that are already installed or still loading.
    /// </summary>
    Dictionary<string, EffectFigure> m_EffectFigures = new Dictionary<string, EffectFigure>();
    
    void Awake()
    {
        // Clones the shared bone hierarchy and puts it under this transform with zero local
        // position and rotation; m_BipNode is then looked up by name under that clone.
        m_OwnerPlayer = gameObject.GetComponent<GamePlayer>();
        m_BodyNode = BoneLoader.CloneBone().transform;
        m_BodyNode.SetParent(transform);
        m_BodyNode.localPosition = Vector3.zero;
        m_BodyNode.localRotation = Quaternion.Euler(Vector3.zero);
        // A boy gets a local scale of (1.086, 1.086, 1.086); any other player keeps (1, 1, 1).
        m_BodyNode.localScale = m_OwnerPlayer.PlayerAttr.AttrData.IsBoy() ? s_BoyScale * Vector3.one : Vector3.one;
        m_BipNode = m_BodyNode.Find("Bip01");
    }
    
    void OnDestroy()
    {
        // Releases each slot's figure, then every figure still waiting to be uninstalled, then
        // every effect.
        StaticData.EItemType eBodyType = StaticData.EItemType.None;
        while (eBodyType < StaticData.EItemType.MaxType)
        {
            BodyFigure bodyFigure = m_szBodyFigure[(int)eBodyType];
            // The slot is cleared before its figure is released, so UninstallBody's walk over
            // cloth slots never reaches a figure that has already been released.
            m_szBodyFigure[(int)eBodyType] = null;
            UninstallBody(bodyFigure);
            eBodyType++;
        }
        while (m_szUnInstallFigureList.Count > 0)
        {
            BodyFigure unInstallFigure = m_szUnInstallFigureList[0];
            m_szUnInstallFigureList.RemoveAt(0);
            UninstallBody(unInstallFigure);
        }
        // Effects are released but the dictionary is left as it is, because the component is being
        // destroyed.
        foreach (KeyValuePair<string, EffectFigure> pairs in m_EffectFigures)
        {
            if (pairs.Value != null)
            {
                pairs.Value.ReleaseFigure();
            }
        }
    }

    /// <summary>
    /// 更换常规装备信息
    /// </summary>
    /// <param name="dicFittingInfo"></param>
    /// <returns></returns>
    public IEnumerator ChangeNormalInfo(Dictionary<StaticData.EItemType, ClothData> dicFittingInfo)
    {
        // Only records the new info under the body lock and builds no models; the change appears
        // on the next ProcessBody run, for example through RebuildBody. A null ClothData, or one
        // without static data, empties the slot, and keys outside 1..MaxType-1 are ignored.
        while (!BeginProcBody())
        {
            yield return null;
        }
        foreach (KeyValuePair<StaticData.EItemType, ClothData> curFittingInfo in dicFittingInfo)
        {
            FigureInfo figureInfo = CreateFigureInfo(curFittingInfo.Value);
            ChangeNormalFigure(curFittingInfo.Key, figureInfo);
        }
        EndProcBody();
    }

    /// <summary>
    /// Single-slot form of the overload above, with the same rules: it records the info and does
    /// not rebuild.
    /// </summary>
    public IEnumerator ChangeNormalInfo(StaticData.EItemType eBodyType, ClothData itemInfo)
    {
        while (!BeginProcBody())
        {
            yield return null;
        }
        FigureInfo figureInfo = CreateFigureInfo(itemInfo);
        ChangeNormalFigure(eBodyType, figureInfo);
        EndProcBody();
    }

    /// <summary>
    /// 变身
    /// </summary>
    /// <param name="dicFittingInfo"></param>
    /// <returns></returns>
    public IEnumerator EnterShapeshift(Dictionary<StaticData.EItemType, ClothData> dicFittingInfo)
    {
        // Enters shapeshift by clearing every shape slot and filling only the types in the
        // dictionary, so slots missing from it end up empty while shapeshifted.
        while (!BeginProcBody())
        {
            yield return null;
        }
        m_bInShapeshift = true;
        ClearShapeInfo();
        foreach (KeyValuePair<StaticData.EItemType, ClothData> curFittingInfo in dicFittingInfo)
        {
            FigureInfo figureInfo = CreateFigureInfo(curFittingInfo.Value);
            ChangeShapeInfo(curFittingInfo.Key, figureInfo);
        }
        // The nested coroutine is stepped by hand and this one yields once per step, so the whole
        // rebuild runs inside this coroutine while it holds the body lock.
        IEnumerator itor = ProcessBody();
        while (itor.MoveNext())
        {
            yield return null;
        }
        EndProcBody();
    }

    /// <summary>
    /// 变回原形
    /// </summary>
    /// <returns></returns>
    public IEnumerator ExitShapeshift()
    {
        // Clears the shape info and rebuilds from the normal info, which stayed unchanged during
        // shapeshift.
        while (!BeginProcBody())
        {
            yield return null;
        }
        m_bInShapeshift = false;
        ClearShapeInfo();
        IEnumerator itor = ProcessBody();
        while (itor.MoveNext())
        {
            yield return null;
        }
        EndProcBody();
    }

    /// <summary>
    /// 重新铸造
    /// </summary>
    /// <returns></returns>
    public IEnumerator RebuildBody()
    {
        // Applies whatever info is current, normal or shape, to the built figures. This is the
        // step that makes ChangeNormalInfo visible.
        while (!BeginProcBody())
        {
            yield return null;
        }
        IEnumerator itor = ProcessBody();
        while (itor.MoveNext())
        {
            yield return null;
        }
        EndProcBody();
    }

    /// <summary>
    /// 安装附加特效
    /// </summary>
    /// <param name="strEffectList">要安装特效名列表</param>
    /// <returns></returns>
    public IEnumerator InstallEffect(List<string> strEffectList)
    {
        // Creates an EffectFigure for each name that is not already tracked, waits for each new
        // one to be ready, then creates it and attaches each of its nodes to its assigned bone.
        while (!BeginProcEffect())
        {
            yield return null;
        }
        List<EffectFigure> effectFigureList = new List<EffectFigure>();
        for (int i = 0; i < strEffectList.Count; i++)
        {
            // Because each name is added to the dictionary as soon as it is seen, a name repeated
            // in the list, or one already loading, is created only once.
            if (!m_EffectFigures.ContainsKey(strEffectList[i]))
            {
                EffectFigure effectFigure = new EffectFigure(strEffectList[i], strEffectList[i]);
                m_EffectFigures.Add(effectFigure.EffectRes, effectFigure);
		        effectFigureList.Add(effectFigure);
                if (effectFigure.EffectReady)
                {
                    
                }
            }
        }
	    // Waits for the effects one at a time in list order, so a slow first effect delays the
	    // placement of all later ones.
	    for (int i = 0; i < effectFigureList.Count; i++)
        {
	        EffectFigure effectFigure = effectFigureList[i];
            while (!effectFigure.EffectReady)
            {
                yield return null;
            }
            effectFigure.CreateFigure(m_bUseLightProb);
            List<GameObject> effectPartNodes = effectFigure.EffectNodes;
            for (int j = 0; j < effectPartNodes.Count; j++)
            {
                GameObject curEffectPart = effectPartNodes[j];
                string strBoneName = effectFigure.GetAssignBoneName(curEffectPart);
                Vector3 assignPosition = effectFigure.GetAssignBonePosition(curEffectPart);
                Vector3 assignRotation = effectFigure.GetAssignBoneRotation(curEffectPart);
                AssignExternEffectLocation(curEffectPart, strBoneName, assignPosition, assignRotation);
            }
        }
        EndProcEffect();
    }

    /// <summary>
    /// Takes the text after the last underscore, strips leading zeros and parses it. For example,
    /// "hat_0012" gives "12" and so 12. "hat_000" leaves an empty string, which fails to parse and
    /// gives 0, as does any tail that is not a number.
    /// </summary>
    private int ParseModuleId( string moduleName )
    {
        int nModuleId = 0;
        string[] szName = moduleName.Split( '_' );
        if ( szName.Length > 0 )
        {
            string id = szName[szName.Length - 1].TrimStart( '0' );
            int nId = 0;
            if ( int.TryParse( id, out nId ) )
            {
                nModuleId = nId;
            }
        }
        return nModuleId;
    }

    /// <summary>
    /// Returns null when the item or its static data is missing, which the slot setters store as an
    /// empty slot. The idle animation comes from AccessoryAnimaStaticData looked up by the module
    /// id taken from the resource name, and it is left unset when no record exists.
    /// </summary>
    private FigureInfo CreateFigureInfo(ClothData itemInfo)
    {
        FigureInfo figureInfo = null;
        if (itemInfo != null && itemInfo.ItemStaticData != null)
        {
            figureInfo = new FigureInfo();
            figureInfo.m_nFigureID = itemInfo.ItemStaticData.Id;
            figureInfo.m_strFigureRes = ItemBagLogic.Instance.GetModuleName(itemInfo);
            int ModuleId = ParseModuleId( figureInfo.m_strFigureRes );
            StaticData.AccessoryAnimaStaticData data = GlobalFunc.GetStaticDataById< StaticData.AccessoryAnimaStaticData >( ModuleId );
            if ( null != data )
            {
                figureInfo.m_strIdleAni = data.Animation1;
            }
            figureInfo.m_style = itemInfo.Style;
        }
        return figureInfo;
    }

    /// <summary>
    /// 开始铸造
    /// </summary>
    /// <returns></returns>
    private bool BeginProcBody()
    {
        // Coroutines run on Unity's main thread, so the check and the set cannot interleave with
        // another caller.
        if (m_bInProcBody)
        {
            return false;
        }
        m_bInProcBody = true;
        return true;
    }

    /// <summary>
    /// 结束铸造
    /// </summary>
    private void EndProcBody()
    {
        m_bInProcBody = false;
    }

    /// <summary>
    /// 开始加载特效
    /// </summary>
    /// <returns></returns>
    private bool BeginProcEffect()
    {
        if (m_bInProcEffect)
        {
            return false;
        }
        m_bInProcEffect = true;
        return true;
    }

    /// <summary>
    /// 结束加载特效
    /// </summary>
    private void EndProcEffect()
    {
        m_bInProcEffect = false;
    }

    /// <summary>
    /// 改变常规装备信息
    /// </summary>
    /// <param name="eBodyType"></param>
    /// <param name="figureInfo"></param>
    private void ChangeNormalFigure(StaticData.EItemType eBodyType, FigureInfo figureInfo)
    {
        // Slot 0 and any value at or beyond MaxType are ignored, so callers can pass every enum
        // value without a range check.
        if (eBodyType > 0 && eBodyType < StaticData.EItemType.MaxType)
        {
            m_szNormalInfo[(int)eBodyType] = figureInfo;
        }
    }

    /// <summary>
    /// 改变变身装备信息
    /// </summary>
    /// <param name="eBodyType"></param>
    /// <param name="figureInfo"></param>
    private void ChangeShapeInfo(StaticData.EItemType eBodyType, FigureInfo figureInfo)
    {
        // Same range rule as ChangeNormalFigure, applied to the shapeshift array.
        if (eBodyType > 0 && eBodyType < StaticData.EItemType.MaxType)
        {
            m_szShapeInfo[(int)eBodyType] = figureInfo;
        }
    }

    /// <summary>
    /// 清楚变身装备信息
    /// </summary>
    private void ClearShapeInfo()
    {
        // Called at the start of both EnterShapeshift and ExitShapeshift, so shape info never
        // carries over from one shapeshift to the next.
        for (int i = 0; i < m_szShapeInfo.Length; i++)
        {
            m_szShapeInfo[i] = null;
        }
    }

    /// <summary>
    /// 统计改变的装备
    /// </summary>
    /// <param name="installFigures">所有新安要装的模型列表</param>
    /// <param name="sameParts">原来和新装备ID一样的装备列表</param>
    private void CollectChange(List<BodyFigure> installFigures, List<StaticData.EItemType> sameParts)
    {
        // For each slot, compares the wanted info with the built figure. If nothing is wanted, the
        // figure is queued for release and the slot is emptied. If nothing is built, a new figure
        // is loaded. If the resource or style differs, the old figure is queued and a new one is
        // loaded. Otherwise the slot is reported in sameParts.
        StaticData.EItemType eItemType = StaticData.EItemType.None;
        while (eItemType < StaticData.EItemType.MaxType)
        {
            FigureInfo curFigureInfo = (!m_bInShapeshift) ? m_szNormalInfo[(int)eItemType] : m_szShapeInfo[(int)eItemType];
            BodyFigure curBodyFigure = m_szBodyFigure[(int)eItemType];
            if (curFigureInfo == null)
            {
                if (curBodyFigure != null)
                {
                    m_szUnInstallFigureList.Add(curBodyFigure);
                    m_szBodyFigure[(int)eItemType] = null;
                }
            }
            else
            {
                BodyFigure installFigure = null;
                if (curBodyFigure == null)
                {
                    installFigure = BodyFigure.LoadFigure(curFigureInfo.m_nFigureID, eItemType, curFigureInfo.m_strFigureRes, curFigureInfo.m_style);
                }
                else if (curBodyFigure.BodyRes != curFigureInfo.m_strFigureRes || curBodyFigure.Style != curFigureInfo.m_style)
                {
                    m_szUnInstallFigureList.Add(curBodyFigure);
                    installFigure = BodyFigure.LoadFigure(curFigureInfo.m_nFigureID, eItemType, curFigureInfo.m_strFigureRes, curFigureInfo.m_style);
                }
                else if (curBodyFigure.BodyRes == curFigureInfo.m_strFigureRes)
                {
                    sameParts.Add(curBodyFigure.BodyType);
                }

                if (installFigure != null)
                {
                    // Accessory figures get their idle and special animation names before they are
                    // created; the cast assumes every accessory-part figure is a Body_Accessory.
                    if (GlobalFunc.IsAccessoryPart(installFigure.BodyType))
                    {
                        Body_Accessory accessoryFigure = installFigure as Body_Accessory;
                        accessoryFigure.ChangeIdleAni(curFigureInfo.m_strIdleAni);
                        accessoryFigure.ChangeSpecialAni(curFigureInfo.m_strSpecialAni);
                    }
                    installFigures.Add(installFigure);
                    // The slot points at the new figure while it is still loading; the old one
                    // lives only in m_szUnInstallFigureList until ProcessBody releases it.
                    m_szBodyFigure[(int)eItemType] = installFigure;
                }
            }
            eItemType++;
        }
    }

    /// <summary>
    /// 加载要安装模型
    /// </summary>
    /// <param name="installFigures"></param>
    private IEnumerator PrepareBody(List<BodyFigure> installFigures)
    {
        for (int i = 0; i < installFigures.Count; i++)
        {
            if (installFigures[i] != null)
            {
                if (installFigures[i].BodyReady)
                {
                    
                }
            }
        }
        // The missing-resource state is reset here, so it always describes only the figures passed
        // to this call.
        m_NotExistResList.Clear();
        m_bNotExistRes = false;
        for (int i = 0; i < installFigures.Count; i++)
        {
            if (installFigures[i] != null)
            {
                // Waits for each figure in turn, then checks whether its resources exist.
                while (!installFigures[i].BodyReady)
                {
                    yield return null;
                }
                bool isDefaultCloth = false;
                // An item counts as default cloth only when the player's sex has a default equip
                // for that slot and that equip's id equals the figure's id; default cloth is never
                // reported as missing.
                if ( ItemBagLogic.Instance.GetAllDefaultClothEquips(m_OwnerPlayer.PlayerAttr.AttrData.Sex).ContainsKey(installFigures[i].BodyType))
                {
                    isDefaultCloth = ItemBagLogic.Instance.GetDefaultClothEquip(installFigures[i].BodyType, m_OwnerPlayer.PlayerAttr.AttrData.Sex) == installFigures[i].FigureID;
                }
                else
                {
                    isDefaultCloth = false;
                }
                if (installFigures[i].BodyReady && !installFigures[i].ExistRes && !isDefaultCloth)
                {
                    m_bNotExistRes = true;
                    StaticData.ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(installFigures[i].FigureID);
                    if (itemInfo != null)
                    {
                        // Items with no static data set the missing flag but add nothing to the
                        // list, so ProcessBody has nothing to take off for them.
                        m_NotExistResList.Add(new ClothData(itemInfo));
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// 更换角色装备
    /// </summary>
    /// <param name="bodyFigure">身体部分装备</param>
    private void InstallBody(BodyFigure bodyFigure)
    {
        // Creates the figure's objects with the current layer and light-probe setting, then binds
        // them by category. Jewelry parts are treated as accessories and are cast to
        // Body_Accessory.
        if (bodyFigure != null)
        {
            bodyFigure.CreateFigure(m_eBodyLayer, m_bUseLightProb);
            if (GlobalFunc.IsClothPart(bodyFigure.BodyType))
            {
                InstallClothBody((Body_Cloth)bodyFigure);
            }
            else if (GlobalFunc.IsSurfacePart(bodyFigure.BodyType))
            {
                InstallSurfaceBody((Body_Surface)bodyFigure);
            }
            else if (GlobalFunc.IsAccessoryPart(bodyFigure.BodyType))
            {
                InstallAccessoryBody((Body_Accessory)bodyFigure);
            }
            else if (GlobalFunc.IsJewelryPart(bodyFigure.BodyType))
            {
                InstallAccessoryBody((Body_Accessory)bodyFigure);
            }
        }
    }

    /// <summary>
    /// 卸载角色装备
    /// </summary>
    /// <param name="bodyFigure"></param>
    private void UninstallBody(BodyFigure bodyFigure)
    {
        if (bodyFigure != null)
        {
            // Removing a surface part first reverts the skin material on every cloth slot from
            // Cloth_Hair through Cloth_Shoes, so the cloths stop using the surface's material
            // before it is released.
            if (GlobalFunc.IsSurfacePart(bodyFigure.BodyType))
            {
                for (StaticData.EItemType eBodyType = StaticData.EItemType.Cloth_Hair; eBodyType <= StaticData.EItemType.Cloth_Shoes; eBodyType++)
                {
                    Body_Cloth clothBodyFigure = (Body_Cloth)m_szBodyFigure[(int)eBodyType];
                    RevertClothSurface(clothBodyFigure);
                }
            }
            bodyFigure.ReleaseFigure();
            // Called once for every released figure, so releasing several parts unloads unused
            // assets several times.
            Resources.UnloadUnusedAssets();
        }
    }

    /// <summary>
    /// 安装衣服部件
    /// </summary>
    /// <param name="clothBodyFigure"></param>
    private void InstallClothBody(Body_Cloth clothBodyFigure)
    {
        if (clothBodyFigure != null)
        {
            // For each skinned renderer, the cloth's dynamic-bone prefab and its collider prefab
            // are merged into the skeleton, and then the renderer is bound to the skeleton's bones
            // by name.
            List<SkinnedMeshRenderer> bodyNodes = clothBodyFigure.ClothBodyNodes;
            for (int j = 0; j < bodyNodes.Count; j++)
            {
                GameObject dynamicPreb = clothBodyFigure.GetDynamicPreb();
                if (dynamicPreb != null)
                {
                    BindSkinedBodyDynamicBone(dynamicPreb);
                }

                dynamicPreb = clothBodyFigure.GetDynamicColliderPreb();
                if (dynamicPreb != null)
                {
                    BindSkinedBodyDynamicBoneCollider(dynamicPreb, clothBodyFigure.GetColliderInfos(), clothBodyFigure.GetDynamicBones());
                }                

                SkinnedMeshRenderer bodyNode = bodyNodes[j];
                string[] szBoneNames = clothBodyFigure.GetBindBoneNames(bodyNode);
                BindSkinedBodyBone(bodyNode, szBoneNames);
            }
            // Applies skin materials last, after the renderers are bound to the body node.
            ChangeClothSurface(clothBodyFigure);
        }
    }

    /// <summary>
    /// 安装基础部件
    /// </summary>
    /// <param name="surfaceBodyFigure"></param>
    private void InstallSurfaceBody(Body_Surface surfaceBodyFigure)
    {
        if (surfaceBodyFigure != null)
        {
            // Binds the surface's renderers to the skeleton by bone name.
            List<SkinnedMeshRenderer> bodyNodes = surfaceBodyFigure.SurfaceBodyNode;
            for (int j = 0; j < bodyNodes.Count; j++)
            {
                SkinnedMeshRenderer bodyNode = bodyNodes[j];
                string[] szBoneNames = surfaceBodyFigure.GetBindBoneNames(bodyNode);
                BindSkinedBodyBone(bodyNode, szBoneNames);
            }

            // Cloth parts copy their skin material from the surface parts, so every cloth slot is
            // refreshed whenever a surface is installed.
            for (StaticData.EItemType eBodyType = StaticData.EItemType.Cloth_Hair; eBodyType <= StaticData.EItemType.Cloth_Shoes; eBodyType++)
            {
                Body_Cloth clothBodyFigure = (Body_Cloth)m_szBodyFigure[(int)eBodyType];
                ChangeClothSurface(clothBodyFigure);
            }
        }
    }

    /// <summary>
    /// 安装饰品部件(帽子,头发,眼睛，嘴，翅膀)
    /// </summary>
    /// <param name="accessoryFigure"></param>
    private void InstallAccessoryBody(Body_Accessory accessoryFigure)
    {
        if (accessoryFigure != null)
        {
            // Attaches each node to its named bone at the stored offset. A node with a legacy
            // Animation component gets the first idle clip whose name starts with the node's name;
            // that clip loops on layer 1 at full weight and is recorded as IdleAniName. For
            // example, node "wing" takes "wing_idle" and skips "tail_idle".
            List<GameObject> accessoryBodyNodes = accessoryFigure.AccessoryBodyNodes;
            List<AnimationClip> idleClips = accessoryFigure.GetIdleClips();
            for (int i = 0; i < accessoryBodyNodes.Count; i++)
            {
                GameObject accessoryBodyNode = accessoryBodyNodes[i];
                string strBoneName = accessoryFigure.GetAssignBoneName(accessoryBodyNode);
                Vector3 assignPosition = accessoryFigure.GetAssignBonePosition(accessoryBodyNode);
                Vector3 assignRotation = accessoryFigure.GetAssignBoneRotation(accessoryBodyNode);
                AssignExternBodyLocation(accessoryBodyNode, strBoneName, assignPosition, assignRotation);

                if (accessoryBodyNode.animation != null)
                {
                    for (int j = 0; j < idleClips.Count; j++)
                    {
                        if (idleClips[j].name.StartsWith(accessoryBodyNode.name))
                        {
                            accessoryBodyNode.animation.AddClip(idleClips[j], idleClips[j].name);
                            accessoryBodyNode.animation[idleClips[j].name].wrapMode = WrapMode.Loop;
                            accessoryBodyNode.animation[idleClips[j].name].layer = 1;
                            accessoryBodyNode.animation[idleClips[j].name].weight = 1.0f;
                            accessoryBodyNode.animation.Play(idleClips[j].name);
                            accessoryFigure.IdleAniName = idleClips[j].name;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Re play accessory animations
    /// </summary>
    /// <param name="accessoryFigure"></param>
    private void ReplayAccessoryAni(Body_Accessory accessoryFigure)
    {
        if (accessoryFigure != null)
        {
            List<GameObject> accessoryBodyNodes = accessoryFigure.AccessoryBodyNodes;
            for (int i = 0; i < accessoryBodyNodes.Count; i++)
            {
                GameObject accessoryBodyNode = accessoryBodyNodes[i];
                // Only nodes that have a clip named exactly "Idle" are affected; the Animation
                // component is switched off and back on.
                if (accessoryBodyNode.animation != null && accessoryBodyNode.animation.GetClip("Idle") != null)
                {
                    accessoryBodyNode.animation.enabled = false;
                    accessoryBodyNode.animation.enabled = true;
                }
            }
        }
    }
    /// <summary>
    /// 更换衣服部件的皮肤
    /// </summary>
    /// <param name="clothBodyFigure"></param>
    private void ChangeClothSurface(Body_Cloth clothBodyFigure)
    {
        if (clothBodyFigure != null)
        {
            // Suit, Coat and Hand take the upper-body skin from Surface_BodyUp; Suit, Pant and
            // Shoes take the leg skin from Surface_BodyDown. A suit therefore gets both.
            if (clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Suit
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Coat
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Hand)
            {
                Body_Surface surfaceBodyFigure = (Body_Surface)m_szBodyFigure[(int)StaticData.EItemType.Surface_BodyUp];
                if (surfaceBodyFigure != null && surfaceBodyFigure.SurfaceBodyMaterial != null)
                {
                    clothBodyFigure.ChangeBodySurface(surfaceBodyFigure.SurfaceBodyMaterial);
                }
            }
            if (clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Suit
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Pant
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Shoes)
            {
                Body_Surface surfaceBodyFigure = (Body_Surface)m_szBodyFigure[(int)StaticData.EItemType.Surface_BodyDown];
                if (surfaceBodyFigure != null && surfaceBodyFigure.SurfaceBodyMaterial != null)
                {
                    clothBodyFigure.ChangeLegSurface(surfaceBodyFigure.SurfaceBodyMaterial);
                }
            }
        }
    }
    /// <summary>
    /// 还原衣服部件的皮肤
    /// </summary>
    /// <param name="clothBodyFigure"></param>
    private void RevertClothSurface(Body_Cloth clothBodyFigure)
    {
        // Figures that were never created are skipped. The same type groups as ChangeClothSurface
        // decide which surface is reverted.
        if (clothBodyFigure != null && clothBodyFigure.HasCreated)
        {
            if (clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Suit
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Coat
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Hand)
            {
                clothBodyFigure.RevertBodySurface();
            }
            if (clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Suit
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Pant
                || clothBodyFigure.BodyType == StaticData.EItemType.Cloth_Shoes)
            {
                clothBodyFigure.RevertLegSurface();
            }
        }
    }

    /// <summary>
    /// 为皮肤绑定骨骼
    /// </summary>
    /// <param name="bodyNode"></param>
    /// <param name="szBoneNames"></param>
    private void BindSkinedBodyBone(SkinnedMeshRenderer bodyNode, string[] szBoneNames)
    {
        if (bodyNode != null)
        {
            // The renderer moves under the bone root with zero local position, identity world
            // rotation and unit local scale.
            bodyNode.transform.SetParent(m_BodyNode);
            bodyNode.transform.localPosition = Vector3.zero;
            bodyNode.transform.rotation = Quaternion.Euler(Vector3.zero);
            bodyNode.transform.localScale = Vector3.one;
            if (szBoneNames != null)
            {
                List<Transform> bindBones = new List<Transform>();
                for (int i = 0; i < szBoneNames.Length; i++)
                {
                    string bindBoneName = szBoneNames[i];
                    // Transform.Find searches relative to the bone root and treats '/' as a path
                    // separator, so the names must be paths under that root.
                    Transform bindBone = m_BodyNode.Find(bindBoneName);
                    if (bindBone != m_BodyNode)
                    {
                        bindBones.Add(bindBone);
                    }
                }
                // The bone array is replaced only when the list is not empty; an empty name array
                // keeps the renderer's own bones.
                if (bindBones.Count > 0)
                {
                    bodyNode.bones = bindBones.ToArray();
                }
            }
        }
    }

    private void BindSkinedBodyDynamicBone(GameObject preb)
    {
        // Each top-level child of the prefab names a transform that is searched for anywhere under
        // RoleBody. Each of its children whose name is not already a direct child of the match is
        // moved there with its local pose kept.
        foreach ( Transform child in preb.transform )
        {
            Transform find = FindChildTransformRecursive( m_OwnerPlayer.RoleBody.transform, child.name );
            if ( find != null )
            {
                // The children are copied into a list first, because reparenting them while
                // iterating the transform itself would change the collection being walked.
                foreach ( Transform childTransform in child.transform.Cast<Transform>().ToList() )
                {
                    Vector3 position = childTransform.localPosition;
                    Quaternion rotation = childTransform.localRotation;
                    Vector3 scale = childTransform.localScale;
                    Transform childFind = find.FindChild( childTransform.name );
                    if ( !childFind )
                    {
                        childTransform.SetParent( find );
                        childTransform.localPosition = position;
                        childTransform.localRotation = rotation;
                        childTransform.localScale = scale;
                    }
                }
            }
        }
        // Anything not moved, including children whose names were already present, is destroyed
        // together with the prefab.
        DestroyImmediate( preb );
        preb = null;
    }

    private void BindSkinedBodyDynamicBoneCollider( GameObject preb, List<string[]> colliderInfos, DynamicBone[] dbones )
    {
        // Moves collider objects into the skeleton using the same name-matching rules as
        // BindSkinedBodyDynamicBone.
        foreach ( Transform child in preb.transform )
        {
            Transform find = FindChildTransformRecursive( m_OwnerPlayer.RoleBody.transform, child.name );
            if ( find != null )
            {
                foreach ( Transform childTransform in child.transform.Cast<Transform>().ToList() )
                {
                    DynamicBoneCollider collider = childTransform.GetComponent<DynamicBoneCollider>();
                    Vector3 position = childTransform.localPosition;
                    Quaternion rotation = childTransform.localRotation;
                    Vector3 scale = childTransform.localScale;
                    Transform childFind = find.FindChild( childTransform.name );
                    if ( !childFind )
                    {
                        childTransform.SetParent( find );
                        childTransform.localPosition = position;
                        childTransform.localRotation = rotation;
                        childTransform.localScale = scale;
                    }
                }
            }

        }
        // destory dynamic bone colliders of prefab
        DestroyImmediate( preb );
        preb = null;

        // bind all dynamic bone colliders to dynamic bones
        {
            // colliderInfos[i] lists the collider names for dbones[i]. Every DynamicBoneCollider
            // under RoleBody whose name appears in group i joins that group, and a collider may
            // join several groups. For example, with [["ColA","ColB"],["ColC"]] and two bones,
            // bone 0 gets the ColA and ColB colliders and bone 1 gets ColC.
            List<List<DynamicBoneCollider>> dcolds = new List<List<DynamicBoneCollider>>();
            for ( int i = 0; i < colliderInfos.Count; ++i )
            {
                dcolds.Add( new List<DynamicBoneCollider>() );
            }
            // find all dynamic bone colliders
            DynamicBoneCollider[] dcols = m_OwnerPlayer.RoleBody.transform.GetComponentsInChildren<DynamicBoneCollider>();
            foreach ( DynamicBoneCollider dcol in dcols )
            {
                for ( int i = 0; i < colliderInfos.Count; ++i )
                {
                    for ( int j = 0; j < colliderInfos[i].Length; ++j )
                    {
                        if ( colliderInfos[i][j] == dcol.name )
                        {
                            dcolds[i].Add( dcol );
                            break;
                        }
                    }
                }
            }

            // Bones with no matching group index keep their colliders, and extra groups are
            // ignored.
            for ( int i = 0; i < dbones.Length; ++i )
            {
                if ( dcolds.Count > i )
                {
                    dbones[i].m_Colliders = dcolds[i];
                }
            }
        }
    }

    private Transform FindChildTransformRecursive( Transform parent, string childName )
    {
        // Includes inactive objects and the parent itself, which comes first, and returns the
        // first transform with a matching name in that order.
        Transform[] child = parent.GetComponentsInChildren<Transform>(true);
        if ( child == null )
        {
            return null;
        }

        foreach ( Transform temp in child )
        {
            if ( temp.name == childName )
            {
                return temp;
            }
        }

        return null;
    }

    /// <summary>
    /// 将额外的装备部件绑定到身体骨骼
    /// </summary>
    /// <param name="bodyNode"></param>
    /// <param name="strBoneName"></param>
    /// <param name="assignPosition"></param>
    /// <param name="assignRotation"></param>
    private void AssignExternBodyLocation(GameObject bodyNode, string strBoneName, Vector3 assignPosition, Vector3 assignRotation)
    {
        // When the lookup gives back the bone root itself, the node is attached to
        // RolePivot.PlayerRot. The position and rotation are local offsets from the bone, and the
        // scale is reset to one.
        Transform boneNode = m_BodyNode.Find(strBoneName);
        if (boneNode == m_BodyNode)
        {
            boneNode = m_OwnerPlayer.RolePivot.PlayerRot;
        }
        bodyNode.transform.SetParent(boneNode);
        bodyNode.transform.localPosition = assignPosition;
        bodyNode.transform.localRotation = Quaternion.Euler(assignRotation);
        bodyNode.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// 将额外的特效部件绑定到身体骨骼
    /// </summary>
    /// <param name="effectNode"></param>
    /// <param name="strBoneName"></param>
    /// <param name="assignPosition"></param>
    /// <param name="assignRotation"></param>
    private void AssignExternEffectLocation(GameObject effectNode, string strBoneName, Vector3 assignPosition, Vector3 assignRotation)
    {
        // 关闭然后再打开，防止拖尾从原位置被带过来
        effectNode.SetActive(false);

        // Uses the same bone lookup and fallback as AssignExternBodyLocation.
        Transform boneNode = m_BodyNode.Find(strBoneName);
        if (boneNode == m_BodyNode)
        {
            boneNode = m_OwnerPlayer.RolePivot.PlayerRot;
        }
        effectNode.transform.SetParent(boneNode);
        effectNode.transform.localPosition = assignPosition;
        effectNode.transform.localRotation = Quaternion.Euler(assignRotation);
        effectNode.transform.localScale = Vector3.one;

        effectNode.SetActive(true);
    }

    /// <summary>
    /// 更新装备
    /// </summary>
    /// <returns></returns>
    private IEnumerator ProcessBody()
    {
        // First pass: CollectChange decides which slots need new figures, and PrepareBody loads
        // them.
        List<BodyFigure> installFigures = new List<BodyFigure>();
        List<StaticData.EItemType> sameParts = new List<StaticData.EItemType>();
        CollectChange(installFigures, sameParts);

        IEnumerator itor = PrepareBody(installFigures);
        while (itor.MoveNext())
        {
            yield return null;
        }
        // When resources were missing, each such item is handed to RoleFitting.TryOffClothLogic.
        // The normal info for slots below StartAccessoryType is then rebuilt from the fitting's
        // current clothes, and the loaded figures are collected and loaded again. Accessory slots
        // keep their info.
        if (m_bNotExistRes)
        {
            for (int i = 0; i < m_NotExistResList.Count; i++)
            {
                m_OwnerPlayer.RoleFitting.TryOffClothLogic(m_NotExistResList[i]);
            }

            StaticData.EItemType eBodyType = StaticData.EItemType.None;
            while (eBodyType < StaticData.EItemType.StartAccessoryType)
            {
                FigureInfo figureInfo = CreateFigureInfo(m_OwnerPlayer.RoleFitting.GetCloth(eBodyType));
                ChangeNormalFigure(eBodyType, figureInfo);
                eBodyType++;
            }
            // These figures are taken out of m_szBodyFigure as they are released, so the second
            // CollectChange loads each of those slots again from the current info.
            for (int i = 0; i < installFigures.Count; i++)
            {
                m_szBodyFigure[(int)installFigures[i].BodyType] = null;
                installFigures[i].ReleaseFigure();
            }
            installFigures.Clear();
            sameParts.Clear();
            CollectChange(installFigures, sameParts);
            itor = PrepareBody(installFigures);
            while (itor.MoveNext())
            {
                yield return null;
            }
        }
        // Old figures are released only after the new ones have loaded, so the previous look stays
        // in place while loading. Their effects are removed with them.
        while (m_szUnInstallFigureList.Count > 0)
        {
            BodyFigure uninstallFigure = m_szUnInstallFigureList[0];
            m_szUnInstallFigureList.RemoveAt(0);
            if (uninstallFigure != null)
            {
                UninstallBody(uninstallFigure);
                FigureInfo fi = new FigureInfo();
                fi.m_nFigureID = uninstallFigure.FigureID;
                fi.m_style = uninstallFigure.Style;
                UninstallEffectByFigureID(fi);
            }
        }
        // Gathers the figure id and style of every new and unchanged part. Unchanged parts have
        // their effects removed here, so InstallEffect creates those effects again.
        List<FigureInfo> nFigureIDList = new List<FigureInfo>();
        for (int i = 0; i < installFigures.Count; i++)
        {
            BodyFigure installFigure = installFigures[i];
            InstallBody(installFigure);
            FigureInfo fi = new FigureInfo();
            fi.m_nFigureID = installFigure.FigureID;
            fi.m_style = installFigure.Style;
            nFigureIDList.Add(fi);
        }
        for (int i = 0; i < sameParts.Count; i++)
        {
            StaticData.EItemType eBodyType = sameParts[i];
            BodyFigure bodyFigure = m_szBodyFigure[(int)eBodyType];
            FigureInfo fi = new FigureInfo();
            fi.m_nFigureID = bodyFigure.FigureID;
            fi.m_style = bodyFigure.Style;
            UninstallEffectByFigureID(fi);
            nFigureIDList.Add(fi);
        }

        // The halo always reads the normal info, even while shapeshifted, and only the first
        // semicolon-separated name is tracked. For example, a recorded "fxA" with a new "fxB"
        // uninstalls fxA and records fxB. Equal names add nothing. Any duplicate of a name already
        // queued through a new halo figure is skipped by InstallEffect.
        FigureInfo halosInfo = m_szNormalInfo[(int)StaticData.EItemType.Jewelry_Halos];
        if (halosInfo == null && !string.IsNullOrEmpty(m_HalosEffectName))
        {
            UninstallEffect(m_HalosEffectName);
            m_HalosEffectName = string.Empty;
        }
        if (halosInfo != null)
        {
            StaticData.ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(halosInfo.m_nFigureID);
            if (itemInfo != null)
            {
                string[] effectNames = ItemBagLogic.Instance.GetEffectInfo(new ClothData(itemInfo,halosInfo.m_style)).Split(';');
                string halosEffectName = effectNames[0];
                if (string.IsNullOrEmpty(m_HalosEffectName) && !string.IsNullOrEmpty(halosEffectName))
                {
                    m_HalosEffectName = halosEffectName;
                    nFigureIDList.Add(halosInfo);
                }
                else if (halosEffectName != m_HalosEffectName)
                {
                    UninstallEffect(m_HalosEffectName);
                    m_HalosEffectName = halosEffectName;
                    nFigureIDList.Add(halosInfo);
                }
            }
        }

        // Effect installation takes the effect lock while this coroutine still holds the body
        // lock.
        itor = InstallEffectByFigureID(nFigureIDList);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// 通过FigureID安装特效
    /// </summary>
    /// <param name="nFigureIDList"></param>
    /// <returns></returns>
    private IEnumerator InstallEffectByFigureID(List<FigureInfo> nFigureIDList)
    {
        // Each item's effect string is split on ';' and all the names go into one list. For
        // example, "fxA;fxB" adds two names, and items with no static data or an empty effect
        // string add none.
        List<string> strEffectList = new List<string>();
        for (int j = 0; j < nFigureIDList.Count; j++)
        {
            StaticData.ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(nFigureIDList[j].m_nFigureID);
            if (itemInfo != null)
            {
                string effect = ItemBagLogic.Instance.GetEffectInfo(new ClothData(itemInfo, nFigureIDList[j].m_style));
                if (!string.IsNullOrEmpty(effect))
                {
                    string[] effectNames = effect.Split(';');
                    for (int i = 0; effectNames != null && i < effectNames.Length; ++i)
                    {
                        strEffectList.Add(effectNames[i]);
                    }
                }
            }
        }
        IEnumerator itor = InstallEffect(strEffectList);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// 通过FigureID卸载特效
    /// </summary>
    /// <param name="fi"></param>
    private void UninstallEffectByFigureID(FigureInfo fi)
    {
        // Mirrors InstallEffectByFigureID; UninstallEffect ignores any name that is not tracked.
        StaticData.ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(fi.m_nFigureID);
        if (itemInfo != null)
        {
            string effect = ItemBagLogic.Instance.GetEffectInfo(new ClothData(itemInfo,fi.m_style));
            if (!string.IsNullOrEmpty(effect))
            {
                string[] effectNames = effect.Split(';');
                for (int i = 0; effectNames != null && i < effectNames.Length; ++i)
                {
                    UninstallEffect(effectNames[i]);
                }
            }
        }
    }

    /// <summary>
    /// 卸载特效
    /// </summary>
    /// <param name="strEffectID"></param>
    public void UninstallEffect(string strEffectID)
    {
        // The entry is removed before release, so a later InstallEffect with the same name creates
        // a fresh figure; unknown names do nothing.
        if (m_EffectFigures.ContainsKey(strEffectID))
        {
            EffectFigure effectFigure = m_EffectFigures[strEffectID];
            m_EffectFigures.Remove(strEffectID);
            if (effectFigure != null)
            {
                effectFigure.ReleaseFigure();
            }
        }
    }

    /// <summary>
    /// 亮灭某个特效的拖尾效果
    /// </summary>
    /// <param name="strEffectID"></param>
    public void VisableEffectTail(string strEffectID, bool isVisable)
    {
        // Shows or hides only the trail object of each MeleeWeaponTrail node; the effect itself
        // stays.
        if (m_EffectFigures.ContainsKey(strEffectID))
        {
            EffectFigure effectFigure = m_EffectFigures[strEffectID];
            if (effectFigure != null)
            {
                List<GameObject> curEffect = effectFigure.EffectNodes;
                if (curEffect != null)
                {
                    for (int i = 0; i < curEffect.Count; ++i)
                    {
                        MeleeWeaponTrail trail = curEffect[i].GetComponent<MeleeWeaponTrail>();
                        if (trail != null)
                        {
                            trail._trailObject.SetActive(isVisable);
                        }
                    }
                }
            }   
        }
    }

    /// <summary>
    /// 更换UI模型层
    /// </summary>
    /// <param name="eBodyLayer"></param>
    public void ChangeBodyLayer(EGameLayer eBodyLayer)
    {
        // Figures that are still loading are not changed here, but they pick up the stored layer
        // when InstallBody creates them.
        if (m_eBodyLayer != eBodyLayer)
        {
            m_eBodyLayer = eBodyLayer;
            for (StaticData.EItemType eBodyType = StaticData.EItemType.None; eBodyType < StaticData.EItemType.MaxType; eBodyType++)
            {
                BodyFigure bodyFigure = m_szBodyFigure[(int)eBodyType];
                if (bodyFigure != null && bodyFigure.BodyReady)
                {
                    bodyFigure.ChangeLayer(m_eBodyLayer);
                }
            }
        }
    }

    /// <summary>
    /// 更换特效层
    /// </summary>
    /// <param name="eEffectLayer">Object layer</param>
    public void ChangeEffectLayer(EGameLayer eEffectLayer)
    {
        // The layer is not stored, so effects created afterwards do not get it.
        foreach (EffectFigure ef in m_EffectFigures.Values)
        {
            ef.ChangeEffectLayer(eEffectLayer);
        }
    }

    /// <summary>
    /// Only the trail object of each MeleeWeaponTrail node changes layer; the rest of each effect
    /// is left as it is.
    /// </summary>
    public void ChangeTrailEffectLayer(EGameLayer eEffectLayer)
    {
        foreach (EffectFigure ef in m_EffectFigures.Values)
        {
            for (int i = 0; i < ef.EffectNodes.Count; i++)
            {
                MeleeWeaponTrail trail = ef.EffectNodes[i].GetComponent<MeleeWeaponTrail>();
                if (trail != null)
                {
                    GlobalFunc.SetLayer(trail._trailObject, eEffectLayer, true);                    
                }
            }
        }
    }

    /// <summary>
    /// 启用关闭灯光探针
    /// </summary>
    /// <param name="bUseLightProb"></param>
    public void ChangeBodyLight(bool bUseLightProb)
    {
        // Figures and effects that are not ready are skipped now; they read the stored flag when
        // they are created later.
        if (m_bUseLightProb != bUseLightProb)
        {
            m_bUseLightProb = bUseLightProb;
            for (StaticData.EItemType eBodyType = StaticData.EItemType.None; eBodyType < StaticData.EItemType.MaxType; eBodyType++)
            {
                BodyFigure bodyFigure = m_szBodyFigure[(int)eBodyType];
                if (bodyFigure != null && bodyFigure.BodyReady)
                {
                    bodyFigure.ChangeLight(m_bUseLightProb);
                }
            }
            foreach (EffectFigure effectFigure in m_EffectFigures.Values)
            {
                if (effectFigure.EffectReady)
                {
                    effectFigure.ChangeLight(m_bUseLightProb);
                }
            }
        }
    }

    /// <summary>
    /// 重新播放所有饰品动画
    /// </summary>
    public void ReplayAllAccessoryAnis()
    {
        // Only parts that IsAccessoryPart accepts are replayed, so jewelry figures are left alone.
        for (StaticData.EItemType eBodyType = StaticData.EItemType.None; eBodyType < StaticData.EItemType.MaxType; eBodyType++)
        {
            BodyFigure bodyFigure = m_szBodyFigure[(int)eBodyType];
            if (bodyFigure != null && GlobalFunc.IsAccessoryPart(bodyFigure.BodyType))
            {
                ReplayAccessoryAni((Body_Accessory)bodyFigure);
            }
        }
    }
}
