/*
 * SetViewVisible asks for an atlas and marks the icon as pending. Update then polls each frame
 * until the loader is ready, applies the named sprite once and marks it done. On each new call the
 * previous loader is released only after the new one has been requested. OnDestroy releases
 * whichever loader is current.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An icon image that loads its sprite from an atlas by path and name; it shows once the atlas is
/// ready and stays hidden if the sprite is missing.
/// </summary>
public class ImageShower : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;

    private AtlasLoader m_AtlasLoader;
    private string m_IconName;
    /// <summary>
    /// True means nothing is pending, so Update does nothing before the first load.
    /// </summary>
    private bool m_IconSet = true;
    private bool m_NativeSize;

    public void SetViewVisible(string iconPath, string iconName, bool visible = true, bool nativeSize = true)
    {
        // The old loader is set aside here and released at the end.
        AtlasLoader atlasLoader = m_AtlasLoader;
        m_AtlasLoader = null;
        m_IconSet = true;
        gameObject.SetActive(visible);
        m_Image.gameObject.SetActive(false);
        if (visible && !string.IsNullOrEmpty(iconPath) && !string.IsNullOrEmpty(iconName))
        {
            m_IconName = iconName;
            m_NativeSize = nativeSize;
            m_AtlasLoader = AtlasLoader.LoadAtlas(iconPath);
            m_IconSet = false;
        }
        if (atlasLoader != null)
            atlasLoader.ReleaseAtlas();
    }

    public void SetSprite(Sprite sprite, bool nativeSize)
    {
        // Empty names release the old loader without starting another, so no pending load can
        // later overwrite this sprite.
        SetViewVisible(string.Empty, string.Empty, true, nativeSize);
        m_Image.sprite = sprite;
        if (nativeSize)
            m_Image.SetNativeSize();
        m_Image.gameObject.SetActive(sprite != null);
    }

    private void Update()
    {
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sprite = m_AtlasLoader.GetSprite(m_IconName);
            if (sprite != null)
            {
                m_Image.sprite = sprite;
                if (m_NativeSize)
                    m_Image.SetNativeSize();
                m_Image.gameObject.SetActive(true);
            }
            else
            {
                GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
            }
            // Set even when the sprite is missing, so that case logs once rather than every frame.
            m_IconSet = true;
        }
    }

    private void OnDestroy()
    {
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }
}
