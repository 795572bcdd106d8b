/*
 * Acts as a persistent hub for shared UI. It is a MonoBehaviour found through the static Instance
 * lookup by the UI_Common tag, and it holds inspector-assigned panel references and sprite tables
 * that other code reads through getters. Some panels are used straight from the scene object.
 * Others are prefabs that their getter clones on first access, caches and parents under this
 * transform. Awake must run before those lazy getters, because it caches m_Transform. It also
 * starts a coroutine that waits for the UI camera and then binds each listed canvas to it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class CommonUI : MonoBehaviour
{
    /// <summary>
    /// Cached result of the tag lookup in Instance. It stays null, and the lookup is repeated,
    /// until a tagged object carrying this component is found.
    /// </summary>
    private static CommonUI s_Instance = null;
    /// <summary>
    /// Set in Awake. The lazy panel getters parent their new clones under it, so they must not run
    /// before Awake.
    /// </summary>
    private Transform m_Transform;
    #region common ui element reference

    [SerializeField]
    private AnnounceTipsControl m_AnnounceTips;
    [SerializeField]
    private ApplyFriendTipsBox m_ApplyFriendTipsBox;
    [SerializeField]
    private BeApplyFriendTipsBox m_BeApplyFriendTipsBox;
    [SerializeField]
    private BubbleTipsControl m_BubbleTips;
    [SerializeField]
    private AchievementTipsControl m_AchievementTips;
    [SerializeField]
    private EmotionPopupControl m_EmotionPopupControl;
    [SerializeField]
    private ExpressLoveControl m_ExpressLoveControl;
    [SerializeField]
    private HalfChatControl m_HalfChatControl;
    [SerializeField]
    private MenuBarControl m_MenuBar;
    [SerializeField]
    private RoleBriefInfoUI m_BrifeInfoUI;
    [SerializeField]
    private MiniChatControl m_MiniChatControl;
    [SerializeField]
    private MsgBoxControl m_MsgBox;
    [SerializeField]
    private MsgBoxBtnControl m_MsgBoxBtn;
    [SerializeField]
    private OperatePanel m_OperatePanel;
    [SerializeField]
    private PersonalBoardControl m_PersonalBoardControl;
    [SerializeField]
    private WishView m_WishView;
    [SerializeField]
    private TieshiTipsControl m_TieshiTips;
    [SerializeField]
    private TipsBoxControl m_TipBox;
    [SerializeField]
    private UrgedTipsBoxControl m_UrgedTipsBox;
    [SerializeField]
    private PlayerTitle m_PlayerTitle;
    [SerializeField]
    private NpcPlayerTitle m_NpcPlayerTitle;
    [SerializeField]
    private GameObject m_PlayerEmoji;
    [SerializeField]
    private VipEntry m_VipEntry;
    [SerializeField]
    private VipControl m_VipControl;
    [SerializeField]
    private TipsBoxControl m_QuitTipsBox;
    [SerializeField]
    private GameObject m_ItemDetailView;
    [SerializeField]
    private GameObject m_ClothDetailControl;
    [SerializeField]
    private ChangeRemarkName m_ChangeRemarkName;
    [SerializeField]
    private CommonGuide m_CommonGuide;
    [SerializeField]
    private BeInvitedSceneControl m_BeInvitedSceneView;
    [SerializeField]
    private DanceGroupInviteControl m_DGInviteControl;
    [SerializeField]
    private UpgradeAwardBox m_UpgradeAwardsBox;
    [SerializeField]
    private CommonRecord m_CommonRecord;

    [SerializeField]
    private BuffTips m_BuffTips;
    [SerializeField]
    private QuickBuyControl m_QuickBuyControl;
    [SerializeField]
    private ShareControl m_ShareControl;
    [SerializeField]
    private ClothView m_ClothView;
    #endregion

    #region vip sprites element reference

    #region vip
    /// <summary>
    /// Indexed directly by VIP level in GetVipBigSprite, with element 0 used for levels past the
    /// end of the array.
    /// </summary>
    [SerializeField]
    private Sprite[] m_VipBigSprites;
    [SerializeField]
    private Sprite[] m_VipSmallSprites;
    [SerializeField]
    private Sprite m_VipGraySprite;
    #endregion
    #region gender
    /// <summary>
    /// Element 0 is used for male and element 1 for every other sex value, in both sex arrays.
    /// </summary>
    [SerializeField]
    private Sprite[] m_SexSmallSprites;
    [SerializeField]
    private Sprite[] m_SexBigSprites;
    #endregion

    /// <summary>
    /// GetHeadSprite expects three entries: male, female, and a fallback for any other sex value.
    /// </summary>
    [SerializeField]
    private Sprite[] m_HeadSprites;
    [SerializeField]
    private Sprite[] m_GuildBadgeSprites;
    /// <summary>
    /// Read only through GetGBossTypeSprite, which clamps the index into range.
    /// </summary>
    [SerializeField]
    private Sprite[] m_GuildBossTypeSprites;


    [SerializeField]
    private GameObject m_UIBodyLightPreb;
    /// <summary>
    /// Element 0 is for EMaskSex.Male and element 1 for Female; other values get no sprite.
    /// </summary>
    [SerializeField]
    private Sprite[] m_MaskSexSprites;
    [SerializeField]
    private Sprite m_MedalDefultSprite;
    #endregion

    [SerializeField]
    private SceneLoadingControl m_SceneLoadingControl;
    [SerializeField]
    private NetWaitControl m_NetWaitControl;
    [SerializeField]
    private LoadingControl m_LoadingControl;
    [SerializeField]
    private GameExitControl m_GameExitControl;
    [SerializeField]
    private LoveInviteControl m_LoveInviteControl;
    [SerializeField]
    private LoveTipsControl m_LoveTipsControl;
    /// <summary>
    /// SpawnVipEffect picks from these with a wrapped index, so VIP levels can outnumber prefabs.
    /// </summary>
    [SerializeField]
    private GameObject[] m_VipEffectPreb;

    [SerializeField]
    private GameObject m_QiubitePreb;
    [SerializeField]
    private Transform m_ActivityItemSelected;
    
    [SerializeField]
    private Material m_UIGrayMat;
    
    /// <summary>
    /// Both quality arrays are indexed by quality minus one.
    /// </summary>
    [SerializeField]
    private Sprite[] m_QualityBigSprites;
    [SerializeField]
    private Sprite[] m_QualitySmallSprites;

    [SerializeField]
    private Sprite[] m_DanceModeDefaultIconSprites;

    /// <summary>
    /// These are the instantiated clones created on first access by the matching getters. The
    /// serialized m_ fields above hold the prefabs they are copied from.
    /// </summary>
    private PersonalBoardControl personalBoardControl;
    private VipControl vipControl;
    private OperatePanel operatePanel;
    private WishView wishView;
    private ItemDetailView itemDetailView;
    private ClothDetailControl clothDetailControl;

    /// <summary>
    /// The single shared clone handed out by UIBodyLightPreb.
    /// </summary>
    private GameObject m_UIBodyLight = null;
    /// <summary>
    /// Idle VIP effect objects keyed by VIP level. DespawnVipEffect fills it and SpawnVipEffect
    /// drains each list from the front. There is no size limit.
    /// </summary>
    private Dictionary<int, List<GameObject>> m_VipEffectPool = new Dictionary<int, List<GameObject>>();

    /// <summary>
    /// Indexed by quality minus one in GetQualityColor, so quality 1 maps to the first entry and
    /// quality 5 to the last.
    /// </summary>
    private Color32[] qualityColors = new Color32[] { 
        new Color32(210, 211, 209, 255),    //物品白 仅用于内部配置
        new Color32(170, 255, 70, 255),     //装备绿
        new Color32(57, 229, 255, 255),     //装备蓝
        new Color32(244, 64, 255, 255),     //装备紫
        new Color32(255, 221, 36, 255),     //装备橙 仅用于内部配置
    };

    private CommonUI() { }
    public Material UIGrayMat
    {
        get { return m_UIGrayMat; }
    }

    public GameObject UIBodyLightPreb
    {
        // Returns one shared clone of m_UIBodyLightPreb, created and activated on the first call
        // and reused afterwards. No parent is set here, so its zeroed local position and unit
        // scale apply wherever the clone sits until a caller re-parents it.
        get
        {
            // Unity's overloaded null check also treats a destroyed clone as null, so a fresh
            // clone is made if a caller destroyed the previous one.
            if (m_UIBodyLight == null)
            {
                m_UIBodyLight = Instantiate(m_UIBodyLightPreb.gameObject);
                Transform t = m_UIBodyLight.transform;
                t.localPosition = Vector3.zero;
                t.localScale = Vector3.one;
                m_UIBodyLight.gameObject.SetActive(true);
            }
            return m_UIBodyLight;
        }
    }

    /// <summary>
    /// 生成VIP挂件时，这里会自动顺序添加
    /// </summary>
    public GameObject SpawnVipEffect(int vipLevel)
    {
        // Reuses a pooled object for this exact level when one exists; otherwise it clones a
        // prefab. The caller owns the result and returns it through DespawnVipEffect with the same
        // level. An empty prefab array logs an error and yields null before the pool is checked.
        if (m_VipEffectPreb.Length == 0)
        {
            GlobalFunc.LogError("No Vip Effect");
            return null;
        }
        
        GameObject go = null;
        // The pooled entry is removed before the null check. An entry Unity has already destroyed
        // is therefore dropped and replaced by a new clone.
        if (m_VipEffectPool.ContainsKey(vipLevel) && m_VipEffectPool[vipLevel].Count > 0)
        {
            go = m_VipEffectPool[vipLevel][0];
            m_VipEffectPool[vipLevel].RemoveAt(0);
        }
        if (go == null)
        {
            // Levels 1 to 16 count from level 1, and levels from 17 restart at prefab 0; both wrap
            // by the prefab count. With 4 prefabs, level 5 gives (5-1)%4 = 0, level 16 gives 3,
            // level 17 gives 0 and level 19 gives 2. Levels below 1 give a negative index, because
            // C#'s % keeps the sign of the dividend.
            int index = 0;
            if (vipLevel >= 17)
            {
                index = vipLevel - 17;
                index %= m_VipEffectPreb.Length;
            }
            else
            {
                index = (vipLevel - 1) % m_VipEffectPreb.Length;
            }
            go = Instantiate(m_VipEffectPreb[index]);
        }
        return go;
    }

    /// <summary>
    /// Returns an effect to its level's pool without deactivating or re-parenting it, so callers
    /// handle that. A null object is ignored. An object added twice would be handed out twice.
    /// </summary>
    public void DespawnVipEffect(int vipLevel, GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // The level's list is created on the first return, so later spawns for that level can find
        // it.
        if (!m_VipEffectPool.ContainsKey(vipLevel))
        {
            List<GameObject> newList = new List<GameObject>();
            m_VipEffectPool.Add(vipLevel, newList);
        }
        m_VipEffectPool[vipLevel].Add(obj);
    }

    public BuffTips BuffTips
    {
        get
        {
            return m_BuffTips;
        }
    }
    public CommonRecord CommonRecord
    {
        get
        {
            return m_CommonRecord;
        }
    }
    public Sprite GetMedalDefaultSprite()
    {
        return m_MedalDefultSprite;
    }

    public Sprite GetGBossTypeSprite(int idx)
    {
        // Out-of-range indices are clamped rather than rejected. With 4 sprites, -2 gives element
        // 0 and 9 gives element 3.
        idx = Mathf.Clamp(idx, 0, m_GuildBossTypeSprites.Length - 1);
        return m_GuildBossTypeSprites[idx];
    }

    /// <summary>
    ///  获取小性别图标
    /// </summary>
    public Sprite GetSexSmallSprite(Protocols.ESex sex)
    {
        // Any value other than Male gets the second sprite.
        return sex == Protocols.ESex.Male ? m_SexSmallSprites[0] : m_SexSmallSprites[1];
    }
    public Sprite GetSexBigSprite(Protocols.ESex sex)
    {
        return sex == Protocols.ESex.Male ? m_SexBigSprites[0] : m_SexBigSprites[1];
    }
    /// <summary>
    /// Returns null for mask sex values other than Male and Female, so callers must handle a
    /// missing sprite.
    /// </summary>
    public Sprite GetMaskSexSprite(EMaskSex maskSex)
    {
        Sprite sprite = null;
        if (maskSex == EMaskSex.Male)
        {
            sprite = m_MaskSexSprites[0];
        }
        else if (maskSex == EMaskSex.Female)
        {
            sprite = m_MaskSexSprites[1];
        }

        return sprite;
    }
    /// <summary>
    /// Unlike the other sex getters, this one has a third sprite for values that are neither Male
    /// nor Female.
    /// </summary>
    public Sprite GetHeadSprite(Protocols.ESex sex)
    {
        Sprite sprite = null;
        if (sex == Protocols.ESex.Male)
        {
            sprite = m_HeadSprites[0];
        }
        else if (sex == Protocols.ESex.Female)
        {
            sprite = m_HeadSprites[1];
        }
        else
        {
            sprite = m_HeadSprites[2];
        }

        return sprite;
    }

    public Sprite GetGuildBadge(int badgeIndex)
    {
        // Indices outside the array give null instead of throwing. DanceGroupInviteControl's badge
        // index 0, passed here as -1, therefore yields null.
        if (badgeIndex >= 0 && badgeIndex < m_GuildBadgeSprites.Length)
        {
            return m_GuildBadgeSprites[badgeIndex];
        }

        return null;
    }

    /// <summary>
    /// 获取Vip大图标(都是白色)
    /// </summary>
    public Sprite GetVipBigSprite(bool isVip, int vipLevel)
    {
        // The VIP level is the array index, so level 3 picks element 3. Levels at or past the
        // array length fall back to element 0. Non-VIP players get the gray sprite.
        if (isVip)
        {
            if (vipLevel < m_VipBigSprites.Length)
            {
                return m_VipBigSprites[vipLevel];
            }
            else
            {
                return m_VipBigSprites[0];
            }
        }
        else
        {
            return m_VipGraySprite;
        }
    }
    public Sprite GetVipSmallSprite(bool isVip, int vipLevel)
    {
        if (isVip)
        {
            // Uses the same level-to-index rule as GetVipBigSprite, but non-VIP players get null
            // rather than a gray sprite.
            return vipLevel < m_VipSmallSprites.Length ? m_VipSmallSprites[vipLevel] : m_VipSmallSprites[0];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Quality is 1-based: quality 2 picks element 1 of the chosen array. Values of 0 and below
    /// give null. Values above the array length are not checked here.
    /// </summary>
    public Sprite GetQualitySprite(int quality, bool isBig = false)
    {
        if (quality <= 0)
        {
            return null;
        }
        if (isBig)
        {
            return m_QualityBigSprites[quality - 1];
        }
        else
        {
            return m_QualitySmallSprites[quality - 1];
        }
    }

    public Color32 GetQualityColor(int quality)
    {
        // Quality 1 to 5 picks qualityColors[quality-1], so 4 gives the fourth entry. Anything
        // outside that range, including 0, falls back to the first colour.
        if (quality - 1 >= 0 && quality - 1 < qualityColors.Length)
        {
            return qualityColors[quality - 1];
        }

        return qualityColors[0];
    }

    public CommonGuide CommonGuide
    {
        get
        {
            return m_CommonGuide;
        }
    }
    public ChangeRemarkName ChangeRemarkName
    {
        get
        {
            return m_ChangeRemarkName;
        }
    }
    public VipEntry VipEntry
    {
        get
        {
            return m_VipEntry;
        }
    }
    public QuickBuyControl QuickBuyControl
    {
        get
        {
            return m_QuickBuyControl;
        }
    }
    public ShareControl ShareControl
    {
        get
        {
            return m_ShareControl;
        }
    }

    public VipControl VipControl
    {
        get
        {
            // The clone is created once, hidden, placed under this transform and initialised with
            // InitVipControl before it is returned. Every caller therefore receives an inactive,
            // already initialised panel.
            if (vipControl == null)
            {
                vipControl = Instantiate(m_VipControl.gameObject).GetComponent<VipControl>();
                vipControl.gameObject.SetActive(false);
                vipControl.transform.SetParent(m_Transform);
                vipControl.InitVipControl();
            }
            return vipControl;
        }
    }

    public PlayerTitle PlayerTitle
    {
        get
        {
            return m_PlayerTitle;
        }
    }

    public NpcPlayerTitle NpcPlayerTitle
    {
        get
        {
            return m_NpcPlayerTitle;
        }
    }

    public GameObject PlayerEmoji
    {
        get
        {
            return m_PlayerEmoji;
        }
    }

    /// <summary>
    /// 表情选择界面
    /// </summary>
    public EmotionPopupControl EmotionPopupControl
    {
        get
        {
            return m_EmotionPopupControl;
        }
    }

    /// <summary>
    /// 对话系统
    /// </summary>
    public MiniChatControl MiniChatControl
    {
        get
        {
            return m_MiniChatControl;
        }
    }

    public HalfChatControl HalfChatControl
    {
        get
        {
            return m_HalfChatControl;
        }
    }
    public BeApplyFriendTipsBox BeApplyFriendTipsBox
    {
        get
        {
            return m_BeApplyFriendTipsBox;
        }
    }
    public ApplyFriendTipsBox ApplyFriendTipsBox
    {
        get
        {
            return m_ApplyFriendTipsBox;
        }
    }

    public OperatePanel OperatePanel
    {
        get
        {
            if (operatePanel == null)
            {
                // Unlike ClothDetailControl, ItemDetailView and PersonalBoard, this getter calls
                // no SetParent. The clone is only passed this transform through RegisterAttach.
                operatePanel = Instantiate(m_OperatePanel.gameObject).GetComponent<OperatePanel>();
                operatePanel.RegisterAttach(m_Transform);
            }

            return operatePanel;
        }
    }

    public PersonalBoardControl PersonalBoard
    {
        get
        {
            if (personalBoardControl == null)
            {
                // The clone is both parented under this transform and passed to RegisterAttach.
                personalBoardControl = Instantiate(m_PersonalBoardControl.gameObject).GetComponent<PersonalBoardControl>();
                personalBoardControl.transform.SetParent(m_Transform);
                personalBoardControl.RegisterAttach(m_Transform);
            }

            return personalBoardControl;
        }
    }

    public TipsBoxControl TipsBox
    {
        get { return m_TipBox; }
    }

    public UrgedTipsBoxControl UrgedTipsBox
    {
        get { return m_UrgedTipsBox; }
    }

    public ExpressLoveControl ExpressLoveControl
    {
        get { return m_ExpressLoveControl; }
    }

    public BubbleTipsControl BubbleTips
    {
        get { return m_BubbleTips; }
    }

    public AchievementTipsControl AchievementTips
    {
        get { return m_AchievementTips; }
    }

    public TieshiTipsControl TieshiTips
    {
        get { return m_TieshiTips; }
    }

    public AnnounceTipsControl AnnounceTips
    {
        get { return m_AnnounceTips; }
    }

    public MsgBoxControl MsgBox
    {
        get
        {
            return m_MsgBox;
        }
    }
    public MsgBoxBtnControl MsgBoxBtn
    {
        get
        {
            return m_MsgBoxBtn;
        }
    }

    /// <summary>
    /// 菜单栏
    /// </summary>
    public MenuBarControl MenuBar
    {
        get
        {
            return m_MenuBar;
        }
    }

    /// <summary>
    /// 角色信息栏
    /// </summary>
    public RoleBriefInfoUI RoleBrifeInfoUI
    {
        get
        {
            return m_BrifeInfoUI;
        }
    }

    public TipsBoxControl QuitTipsBox
    {
        get
        {
            return m_QuitTipsBox;
        }
    }

    public ItemDetailView ItemDetailView
    {
        get
        {
            if (itemDetailView == null)
            {
                // Only the parent is set here. The clone keeps whatever active state the prefab
                // has.
                itemDetailView = Instantiate(m_ItemDetailView.gameObject).GetComponent<ItemDetailView>();
                itemDetailView.transform.SetParent(m_Transform);
            }

            return itemDetailView;
        }
    }

    public ClothDetailControl ClothDetailControl
    {
        get
        {
            if (clothDetailControl == null)
            {
				// Follows the same lazy pattern as ItemDetailView: clone once, parent under this
				// transform, then reuse.
				clothDetailControl = Instantiate(m_ClothDetailControl.gameObject).GetComponent<ClothDetailControl>();
                clothDetailControl.transform.SetParent(m_Transform);
            }
			
            return clothDetailControl;
        }
    }
    public BeInvitedSceneControl BeInvitedSceneView
    {
        get { return m_BeInvitedSceneView; }
    }
    public DanceGroupInviteControl DGInviteControl
    {
        get { return m_DGInviteControl; }
    }

    public WishView WishView
    {
        get
        {
            if (wishView == null)
            {
                // The clone is hidden, initialised with InitWishView, given the attach transform
                // and then parented. It stays inactive until a caller shows it.
                wishView = Instantiate(m_WishView.gameObject).GetComponent<WishView>();
                wishView.gameObject.SetActive(false);
                wishView.InitWishView();
                wishView.RegisterAttach(m_Transform);
                wishView.transform.SetParent(m_Transform);
            }

            return wishView;
        }
    }
    public UpgradeAwardBox UpgradeAwardBox
    {
        get { return m_UpgradeAwardsBox; }
    }

    public ClothView ClothView
    {
        get { return m_ClothView; }
    }
    public SceneLoadingControl SceneLoadingControl
    {
        get { return m_SceneLoadingControl; }
    }
    public NetWaitControl NetWaitControl
    {
        get { return m_NetWaitControl; }
    }
    public LoadingControl LoadingControl
    {
        get { return m_LoadingControl; }
    }
    public GameExitControl GameExitControl
    {
        get { return m_GameExitControl; }
    }

    public LoveInviteControl LoveInviteControl
    {
        get { return m_LoveInviteControl; }
    }
    public LoveTipsControl LoveTipsControl
    {
        get { return m_LoveTipsControl; }
    }

    public GameObject QiubitePreb
    {
        get { return m_QiubitePreb; }
    }

    public Sprite[] DanceModeDefaultIconSprites
    {
        get { return m_DanceModeDefaultIconSprites; }
    }

    public Transform ActivityItemSelected
    {
        get { return m_ActivityItemSelected; }
    }

    public void HideActivityItemSelected()
    {
        // Hides the shared selection marker and moves it back under this object. Awake marks this
        // object with DontDestroyOnLoad, so the marker no longer depends on the lifetime of the
        // parent it was last attached to.
        if (m_ActivityItemSelected != null)
        {
            m_ActivityItemSelected.gameObject.SetActive(false);
            m_ActivityItemSelected.SetParent(this.transform);
        }
    }

    public static CommonUI Instance
    {
        get
        {
            // Finds the singleton by the UI_Common tag on first use. If the tag is missing or the
            // object lacks this component, it logs an error and returns null, and the next access
            // searches again.
            if (s_Instance == null)
            {
                GameObject subUIGo = GameObject.FindGameObjectWithTag("UI_Common");
                if (subUIGo != null)
                {
                    s_Instance = subUIGo.GetComponent<CommonUI>();
                    if (s_Instance == null)
                        GlobalFunc.LogError("UI_Common has no script !");
                }
                else
                {
                    GlobalFunc.LogError("UI_Common can not be null !");
                }
            }

            return s_Instance;
        }
    }

    public Transform GetTransform()
    {
        return m_Transform;
    }

    public void AllFree()
    {
        // Resets the shared panels one by one. Going through the VipControl and ItemDetailView
        // properties creates those two panels if they do not exist yet. PersonalBoard,
        // OperatePanel, WishView and ClothDetailControl are not touched.
        CommonRecord.Free();
        CommonGuide.Free();
        ChangeRemarkName.Free();
        EmotionPopupControl.Free();
        MiniChatControl.Free();
        HalfChatControl.Free();
        MsgBox.Free();
        MsgBoxBtn.Free();
        MenuBar.Free();
        ItemDetailView.Free();
        m_ShareControl.Free();
        m_ClothView.Free();
        BuffTips.Free();
        VipEntry.Free();
        RoleBrifeInfoUI.Free();
        VipControl.Free();
        // The remaining panels are reached through their serialized fields directly and are either
        // cleared or hidden.
        m_AnnounceTips.ClearAllTips();
        m_UrgedTipsBox.ClearAllTips();
        m_TipBox.HideAllTipsBox(false);
        m_ApplyFriendTipsBox.gameObject.SetActive(false);
        m_BeApplyFriendTipsBox.HideAll();
        m_ExpressLoveControl.HideAll();
        m_QuitTipsBox.HideAllTipsBox(false);
        m_BeInvitedSceneView.HideAll();
        m_TieshiTips.ClearAllTips();
        m_BubbleTips.ClearAllTips();
        m_AchievementTips.ClearAllTips();
        m_DGInviteControl.SetViewVisible(false);
        m_UpgradeAwardsBox.Hide();
        m_LoveInviteControl.HideBeInvitedView();

    }
    public void ClearUIDatas()
    {
        // Forwards only to the menu bar's ClearUIDatas.
        MenuBar.ClearUIDatas();
    }

    void Awake()
    {
        // Caches the transform that the lazy panel getters depend on, keeps this object across
        // scene loads, and starts the camera-binding coroutine.
        m_Transform = transform;
        MonoBehaviour.DontDestroyOnLoad(this);
        StartCoroutine(SetUiCamera());
    }

    System.Collections.IEnumerator SetUiCamera()
    {
        // Polls UIManager.GetUICamera once per frame until it returns a camera, binds each listed
        // canvas once, and then ends. A camera that is replaced later is not picked up here.
        while (true)
        {
            Camera uiCamera = UIManager.GetUICamera();
            if (uiCamera != null)
            {
                SetupCanvas(ExpressLoveControl.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(TipsBox.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(ApplyFriendTipsBox.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(BeApplyFriendTipsBox.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(BubbleTips.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(AchievementTips.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(TieshiTips.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(AnnounceTips.GetComponent<Canvas>(), uiCamera);
                // These two panels are searched with GetComponentInChildren, which also finds a
                // Canvas on a child. The others look only on the panel's own object.
                SetupCanvas(BeInvitedSceneView.GetComponentInChildren<Canvas>(), uiCamera);
                SetupCanvas(DGInviteControl.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(UpgradeAwardBox.GetComponentInChildren<Canvas>(), uiCamera);
                SetupCanvas(QuickBuyControl.GetComponent<Canvas>(), uiCamera);
                SetupCanvas(ShareControl.GetComponent<Canvas>(), uiCamera);
                // The announce tips also receive the camera as a property, in addition to their
                // canvas setting.
                m_AnnounceTips.UiCamera = uiCamera;
                break;
            }
            yield return null;
        }
    }

    void SetupCanvas(Canvas canvas, Camera uiCamera)
    {
        // Switches the canvas to Screen Space - Camera and assigns the camera. A panel without a
        // Canvas is skipped without any message.
        if (canvas != null)
        {
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = uiCamera;
        }
    }
}
