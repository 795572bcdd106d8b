/*
 * Each handler reads the settings for this item's key the first time it is called with a matching
 * key, and remembers whether the tweak applies. All four handlers share that one decision for the
 * life of the component. Offsets are drawn fresh on each position event, while rotation, colour
 * and sprite come from LanbetecCheatControl's per-key caches. Sprites load asynchronously:
 * LoadIconResource starts the atlas load and Update assigns the sprite once the atlas is ready.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Applies the LanbetecCheat tweaks named by key to this element. Position changes on an event. Sprite,
/// rotation and colour are applied on enable, and the sprite also on an event.
/// </summary>
public class StrategyItem : MonoBehaviour
{
    /// <summary>
    /// Must match a config row name and the string carried by the events, or every handler returns
    /// early.
    /// </summary>
    [SerializeField]
    private string key = "BallAreaPositionOffset";

    //标记外部设置更新过参数来源
    private bool m_GotSetting = false;

    /// <summary>
    /// Result of the single IsApply check shared by every handler; when false, no handler changes
    /// anything.
    /// </summary>
    private bool m_Change = false;

    /// <summary>
    /// Offset or Euler-angle bounds for the key. Loaded lazily and kept for later events.
    /// </summary>
    private Vector3[] m_Vector3Array;

    //保存原始位置
    private Vector3 m_OrgPosition;

    //变更图片
    [SerializeField]
    private bool m_IsChangeSprite = false;
    //变更旋转

    [SerializeField]
    private bool m_IsRotate = false;

    [SerializeField]
    private bool m_IsChangeColor = false;

    private Image m_Image;

    //图片Icon名字
    private string m_IconName = string.Empty;
    private string m_IconPath = string.Empty;
    /// <summary>
    /// True while no sprite is waiting. LoadIconResource sets it to false and Update sets it back
    /// once the atlas is ready.
    /// </summary>
    private bool IconSet = true;
    //图集
    private AtlasLoader m_AtlasLoader;

    void Awake()
    {
        m_Image = GetComponent<Image>();
    }

    void Start()
    {
        // Runs after Awake and the first OnEnable. ChangePosition adds offsets to this saved
        // position and OnDestroy restores it.
        m_OrgPosition = transform.localPosition;        
    }

    void OnEnable()
    {
        // Listeners are added on each enable and removed in OnDisable. The tweaks flagged below
        // are applied immediately with this item's own key.
        EventManager.AddU2UEventListener<string>("U2U_LanbetecCheat_BallAreaPositionChange", ChangePosition);
        EventManager.AddU2UEventListener<string>("U2U_LanbetecCheat_SpriteChange", ChangeSprite);
        if (m_IsChangeSprite)
        {
            ChangeSprite(key);
        }
        if (m_IsRotate)
        {
            ChangeRotation(key);
        }
        if (m_IsChangeColor)
        {
            ChangeColor(key);
        }
    }

    private void ChangePosition(string k)
    {
        if (k != key)
            return;
        if (!m_GotSetting)
        {
            if (LanbetecCheatControl.Instance.IsApply(key))
            {
                m_Change = true;
                m_Vector3Array = LanbetecCheatControl.Instance.GetVector3Array(key);
            }
            m_GotSetting = true;
        } 
        // The offset is added to the saved original position rather than the current one, so each
        // event replaces the previous offset instead of stacking on it.
        if (m_Change)
        {
            // Covers the case where ChangeSprite or ChangeColor made the apply decision, since
            // neither of them loads the array.
            if (m_Vector3Array == null)
                m_Vector3Array = LanbetecCheatControl.Instance.GetVector3Array(key);
            Vector3 offset = LanbetecCheatControl.Instance.GetRandomVector3(m_Vector3Array);
            transform.localPosition = m_OrgPosition + offset;
        }
    }

    private void ChangeSprite(string k)
    {
        if (k != key)
            return;
        if (!m_GotSetting)
        {
            if (LanbetecCheatControl.Instance.IsApply(key))
            {
                m_Change = true;
            }
            m_GotSetting = true;
        }
        if (m_Change)
        {
            string[] spritePath = LanbetecCheatControl.Instance.GetSpritePath(key);
            if (spritePath != null)
            {
                LoadIconResource(spritePath[0], spritePath[1]);
            }   
        }
    }

    private void ChangeRotation(string k)
    {
        if (k != key)
            return;
        if (!m_GotSetting)
        {
            if (LanbetecCheatControl.Instance.IsApply(key))
            {
                m_Change = true;
                m_Vector3Array = LanbetecCheatControl.Instance.GetVector3Array(key);
            }
            m_GotSetting = true;
        }
        if (m_Change)
        {
            if (m_Vector3Array == null)
                m_Vector3Array = LanbetecCheatControl.Instance.GetVector3Array(key);
            Vector3 v = LanbetecCheatControl.Instance.GetCacheVector3(key, m_Vector3Array);
            transform.localRotation = Quaternion.Euler(v);
            // Children get identity world rotation, so only this element turns and its children
            // stay upright.
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).rotation = Quaternion.identity;
            }
        }
    }

    private void ChangeColor(string k)
    {
        if (m_Image == null)
            return;
        if (k != key)
            return;
        if (!m_GotSetting)
        {
            if (LanbetecCheatControl.Instance.IsApply(key))
            {
                m_Change = true;
            }
            m_GotSetting = true;
        }
        if (m_Change)
        {
            Color col = LanbetecCheatControl.Instance.GetColor(key);
            m_Image.color = col;
        }
    }

    private void LoadIconResource(string iconPath, string iconName)
    {
        // A request for the same path and name is ignored, so a sprite that is already shown or
        // loading is not requested again.
        if (m_IconPath == iconPath && m_IconName == iconName)
        {
            return;
        }
        m_IconPath = iconPath;
        m_IconName = iconName;
        m_AtlasLoader = AtlasLoader.LoadAtlas(iconPath);
        IconSet = false;
    }

    void Update()
    {
        if (!IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {            
            // The atlas is looked up by the lowercased icon name.
            string _iconName = m_IconName.ToLower();
            Sprite sprite = m_AtlasLoader.GetSprite(_iconName);
            if (sprite != null && m_Image != null)
            {
                m_Image.sprite = sprite;
            }
            // Set to true even when the sprite is not found, so a failed lookup is not retried on
            // later frames.
            IconSet = true;
        }
    }

    void Release()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        IconSet = false;
    }

    void OnDisable()
    {
        EventManager.RemoveU2UEventListener<string>("U2U_LanbetecCheat_BallAreaPositionChange", ChangePosition);
        EventManager.RemoveU2UEventListener<string>("U2U_LanbetecCheat_SpriteChange", ChangeSprite);
    }

    void OnDestroy()
    {
        // Puts the element back at its saved local position before the atlas is released.
        transform.localPosition = m_OrgPosition;
        Release();
    }

}
