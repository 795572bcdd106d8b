/*
 * Shows a timed buff icon whose mask fills from 0 to 1 over the buff duration, then hides itself.
 * ShowBuff resets the timer and starts loading the icon's atlas. Update assigns the sprite once
 * the atlas is ready and advances the fill every frame. HideBuff releases the atlas and hides
 * immediately.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class PlayerTitleBuff : MonoBehaviour
{
    [SerializeField] private Image m_Icon;
    [SerializeField] private Image m_MaskImg;
    [SerializeField] private Sprite[] m_Sprites;
    /// <summary>
    /// False while a sprite still has to be taken from a pending atlas; true once it has been
    /// tried, or when no icon was requested.
    /// </summary>
    protected bool IconSet { get; private set; }
    private float m_Time;//当前时间
    private int m_TotolTime;//总时间
    private AtlasLoader m_AtlasLoader;
    private string m_IconName;
    private string m_IconPath;
    
    public void ShowBuff(string iconName, string iconPath, int duration)
    {
        // Durations of zero or less are rejected, which also keeps the fill division in Update
        // away from zero.
        if (duration <= 0)
        {
            GlobalFunc.LogError("buff time is error: " + duration);
            return;
        }

        m_IconName = iconName;
        m_IconPath = iconPath;

        m_Time = 0;
        m_TotolTime = duration;
        m_MaskImg.fillAmount = 0.0f;

        HandleLoader();

        gameObject.SetActive(true);
    }

    private void HandleLoader()
    {
        // The new atlas is requested before the previous loader is released, and the icon stays
        // hidden until Update finds its sprite.
        var lastAtlasLoader = m_AtlasLoader;

        if (string.IsNullOrEmpty(m_IconPath) == false && string.IsNullOrEmpty(m_IconName) == false)
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas(m_IconPath);
            IconSet = false;
        }
        else
        {
            m_AtlasLoader = null;
            IconSet = true;
        }

        if (lastAtlasLoader != null)
        {
            lastAtlasLoader.ReleaseAtlas();
        }

        m_Icon.gameObject.SetActive(false);
    }

    public void HideBuff()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        
        IconSet = false;

        m_Icon.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (IconSet == false && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            var newSprite = m_AtlasLoader.GetSprite(m_IconName);

            if (newSprite != null)
            {
                m_Icon.sprite = newSprite;
                m_Icon.gameObject.SetActive(true);
            }
            else
            {
                m_Icon.gameObject.SetActive(false);
                GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
            }

            IconSet = true;
        }
        
        m_Time += Time.deltaTime;
        // Example: for a 10 second buff the mask is a quarter filled after 2.5 seconds, and at 10
        // seconds the object deactivates.
        m_MaskImg.fillAmount = m_Time / m_TotolTime;
        if (m_Time >= m_TotolTime)
        {
            gameObject.SetActive(false);
        }
    }
}
