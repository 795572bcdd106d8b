/*
 * Shows one medal config row. Show sets the description and separator line and starts an atlas
 * load. Update polls that load each frame until the atlas is ready, then applies the icon once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MedalInfoItem : MonoBehaviour
{
    [SerializeField]
    private Image m_Icon;
    [SerializeField]
    private Text m_TextName;
    [SerializeField]
    private Text m_TextDesc;
    [SerializeField]
    private GameObject m_Line;

    private string m_IconName = string.Empty;
    private AtlasLoader m_AtlasLoader;
    /// <summary>
    /// Cleared by each Show that starts a load, and set once Update has applied or hidden the icon,
    /// so later frames do not repeat the lookup.
    /// </summary>
    private bool IconSet;

    public void Show(StaticData.MedalConf conf, bool isLast = false)
    {
        if(conf == null)
        {
            return;
        }
         
        this.m_TextDesc.text = conf.Desc;        
        string atlasName = string.Empty;
        this.m_IconName = conf.Icon;
        atlasName = conf.IconPath;
        if (!string.IsNullOrEmpty(atlasName) && !string.IsNullOrEmpty(this.m_IconName))
        {
            this.m_AtlasLoader = AtlasLoader.LoadAtlas(atlasName);
            this.IconSet = false;
        }
        // The separator line is hidden only for the row marked as last.
        if(isLast)
        {
            this.m_Line.SetActive(false);
        }
        else
        {
            this.m_Line.SetActive(true);
        }
    }
        
    void Update()
    {
        if (!this.IconSet && this.m_AtlasLoader != null && this.m_AtlasLoader.AssetReady)
        {
            Sprite iconSprite = this.m_AtlasLoader.GetSprite(m_IconName);
            // A sprite name missing from the atlas hides the icon object.
            if (iconSprite == null)
            {
                this.m_Icon.gameObject.SetActive(false);
            }
            else
            {
                this.m_Icon.sprite = iconSprite;
                this.m_Icon.gameObject.SetActive(true);
            }
            this.IconSet = true;
        }
    }
}
