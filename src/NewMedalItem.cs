/*
 * One medal cell used in several views, chosen by haveType: a list entry (Have), a head slot
 * (Head), or an entry in other panels. The cell holds a medal id, with -1 meaning empty. Init,
 * Equip and UnEquip change the id, and a change starts an atlas load that Update finishes by
 * putting the named sprite into m_Icon. Clicks are passed to the MedalUIControl given through
 * SetCotrol.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;
public class NewMedalItem : MonoBehaviour
{
    [SerializeField]
    private Button m_DetailButton;
    [SerializeField]
    private GameObject m_Selected;

    [SerializeField]
    private Image m_Icon;

    public int m_id = -1;

    public EMedalViewType haveType;

    private MedalUIControl control;

    private string m_IconName = string.Empty;           //奖章的图片name
    private AtlasLoader m_AtlasLoader;                  //加载图片
    private bool m_bNativeSize;

    private bool IconSet = true;                        //是否已经设置了图片

    /// <summary>
    /// All optional parts start hidden; SetViewVisible, Equip and SetIcon turn them on as needed.
    /// </summary>
    void Awake()
    {
        ActiveGameObject(m_Icon, false);
        ActiveGameObject(m_DetailButton, false);
        ActiveGameObject(m_Selected, false);
    }
    public void SetType(EMedalViewType type)
    {
        haveType = type;
    }
    public void SetCotrol(MedalUIControl _control)
    {
        control = _control;
    }
    /// <summary>
    /// Clicks are ignored when the cell is empty or has no control.
    /// </summary>
    public void OnClickItem()
    {
        if (m_id != -1 && control != null)
        {
            control.OnClickItem(this);
        }
    }
    public void OnClickDetailButton()
    {
        if (control != null)
        {
            control.ShowItemInfo(m_id);
        }
    }
    /// <summary>
    /// 初始化Medal
    /// </summary>
    /// <param name="_id">Medal id</param>
    /// <param name="bNativeSize">是否设置成原图大小(有些图片需要变大)</param>
    public void Init(int _id, bool bNativeSize = false)
    {
        m_bNativeSize = bNativeSize;
        // The icon is reloaded only when the id changes; Init with the same id keeps what is
        // shown, though bNativeSize is still stored for the next load.
        if (m_id != _id)
        {
            m_id = _id;
            SetViewVisible(true);
        }
    }


    public void SetViewVisible(bool visible)
    {
        if (visible)
        {
            switch (haveType)
            {
                // List items always show the detail button and load the icon; the other cell types
                // load only when the id is not -1.
                case EMedalViewType.Have:
                    ActiveGameObject(m_DetailButton, true);
                    LoadIconResource();
                    break;
                case EMedalViewType.Head:
                    ActiveGameObject(m_DetailButton, false);
                    if (m_id != -1)
                    {
                        LoadIconResource();
                    }
                    break;
                case EMedalViewType.PersonPanel:
                case EMedalViewType.PlayerTitle:
                    if (m_id != -1)
                    {
                        LoadIconResource();
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Resetting the id to -1 makes the next Init with any real id reload the icon.
            ActiveGameObject(m_Icon, false);
            m_id = -1;
        }
    }
    private void ActiveGameObject(Behaviour b, bool active)
    {
        if (b != null && b.gameObject != null)
        {
            b.gameObject.SetActive(active);
        }
    }

    private void ActiveGameObject(SpriteRenderer render, bool active)
    {
        if (render != null && render.gameObject != null)
        {
            render.gameObject.SetActive(active);
        }
    }
    private void ActiveGameObject(GameObject obj, bool active)
    {
        if (obj != null)
        {
            obj.SetActive(active);
        }
    }

    /// <summary>
    /// 装备头部成就
    /// </summary>
    public void Equip(int id)
    {
        // For a list item, equipping only shows the selection mark; a head slot takes the id and
        // loads its icon when the id differs.
        switch (haveType)
        {
            case EMedalViewType.Have:
                ActiveGameObject(m_Selected, true);
                break;
            case EMedalViewType.Head:
                if (m_id != id)
                {
                    m_id = id;
                    SetViewVisible(true);
                }

                break;
        }
    }
    /// <summary>
    /// 卸下头部成就
    /// </summary>
    public void UnEquip()
    {
        switch (haveType)
        {
            case EMedalViewType.Have:
                ActiveGameObject(m_Selected, false);
                break;
            case EMedalViewType.Head:
                // A head slot becomes empty, while a list item only loses its selection mark.
                m_id = -1;
                ActiveGameObject(m_Icon, false);
                break;
        }
    }
    
    #region 加载图片
    /// <summary>
    /// 读取资源
    /// </summary>
    private void LoadIconResource()
    {
        string AtlaPath = string.Empty;
        MedalConf medal = AchievementLogic.Instance.GetMedalConfById(m_id);
        if (medal == null)
        {
            m_IconName = string.Empty;
            AtlaPath = string.Empty;
        }
        else
        {
            m_IconName = medal.Icon;
            AtlaPath = medal.IconPath;
            
        }
        // A load starts only when both the atlas path and the icon name are set; otherwise IconSet
        // is left as it was and the current icon stays.
        if (!string.IsNullOrEmpty(AtlaPath) && !string.IsNullOrEmpty(m_IconName))
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas(AtlaPath);
            IconSet = false;
        }
    }

    void Update()
    {
        if (!IconSet)
        {
            // Runs once per load: IconSet goes back to true after the sprite lookup, whether or
            // not a sprite was found.
            if (m_AtlasLoader != null && m_AtlasLoader.AssetReady)
            {
                Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);
                SetIcon(sprite);
                IconSet = true;
            }
        }
    }
    private void SetIcon(Sprite sprite)
    {
        // A missing sprite hides the icon instead of leaving the old one, and native size is
        // applied only when Init asked for it.
        if (sprite != null)
        {
            m_Icon.sprite = sprite;
            ActiveGameObject(m_Icon, true);
            if (m_bNativeSize)
            {
                m_Icon.SetNativeSize();
            }
        }
        else
        {
            ActiveGameObject(m_Icon, false);
        }
    }

    private void Release()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        IconSet = false;
    }

    void OnDestroy()
    {
        Release();
    }
    #endregion
}
