/*
 * Shows one medal icon on m_Obj, which is either a UI Image or a SpriteRenderer as m_ObjType says.
 * Init looks up the medal config and starts an atlas load when both the atlas path and the icon
 * name are set; otherwise it puts the shared default sprite in place at once. Update then polls
 * the loader each frame and, once the asset is ready, takes the named sprite and turns m_Obj on,
 * one time per load as IconSet records. SetViewVisible(false) and OnDestroy release the atlas
 * loader.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using ProtoBuf;
using Protocols;

/// <summary>
/// 奖章
/// </summary>
public class MedalItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Obj;
    [SerializeField]
    private MedalObjType m_ObjType;

    private string m_IconName = string.Empty;           //奖章的图片name
    private AtlasLoader m_AtlasLoader;                  //加载图片
    private int m_Priority;

    /// <summary>
    /// False while an atlas load is pending; Update only works while it is false and sets it back
    /// to true after one attempt.
    /// </summary>
    private bool IconSet = true;                        //是否已经设置了图片

    public int Priority
    {
        get
        {
            return m_Priority;
        }
    }


    /// <summary>
    /// 设置奖章
    /// </summary>
    /// <param name="medalId">奖章id</param>
    public void Init(int medalId)
    {
        // The whole item starts inactive after every Init, and Update does not run on an inactive
        // object, so SetViewVisible must be called afterwards to turn it on.
        this.gameObject.SetActive(false);
        string AtlaPath = string.Empty;
        MedalConf medal = AchievementLogic.Instance.GetMedalConfById(medalId);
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

        // Both values are needed to fetch a sprite; a missing config or either empty value falls
        // back to the default sprite and leaves IconSet true, so Update stays idle.
        if (!string.IsNullOrEmpty(AtlaPath) && !string.IsNullOrEmpty(m_IconName))
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas(AtlaPath);
            IconSet = false;
        }
        else
        {
            IconSet = true;
            if (m_ObjType == MedalObjType.Image)
            {
                Image image = m_Obj.GetComponent<Image>();
                image.sprite = CommonUI.Instance.GetMedalDefaultSprite();
                image.SetNativeSize();
            }
            else if (m_ObjType == MedalObjType.Renderer)
            {
                SpriteRenderer render = m_Obj.GetComponent<SpriteRenderer>();
                render.sprite = CommonUI.Instance.GetMedalDefaultSprite();
            }
        }
        // m_Obj stays hidden here; only Update turns it on, after an atlas sprite is found.
        m_Obj.SetActive(false);
    }

    public void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(true);
        // Hiding drops the loader and sets IconSet false; with no loader Update does nothing, so
        // the icon only comes back after another Init.
        if (!visible)
        {
            if (m_AtlasLoader != null)
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
            }
            IconSet = false;
            m_Obj.SetActive(false);
            //图标隐藏的时候不释放奖章，只做隐藏显示
        }
    }

    void Update()
    {
        if (!IconSet)
        {
            if (m_AtlasLoader != null && m_AtlasLoader.AssetReady)
            {
                Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);
                if (sprite != null)
                {
                    m_Obj.SetActive(true);
                    if (m_ObjType == MedalObjType.Image)
                    {
                        Image image = m_Obj.GetComponent<Image>();
                        image.sprite = sprite;
                        image.SetNativeSize();
                    }
                    else if (m_ObjType == MedalObjType.Renderer)
                    {
                        SpriteRenderer render = m_Obj.GetComponent<SpriteRenderer>();
                        render.sprite = sprite;
                    }
                }
                else
                {
                    m_Obj.SetActive(false);
                    GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
                }
                // Set even when the sprite was missing, so a failed lookup is logged once instead
                // of every frame.
                IconSet = true;
            }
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
        m_Obj.SetActive(false);
    }

    void OnDestroy()
    {
        Release();
    }
}
