/*
 * A UI icon for one buff. Setting BuffData looks up its static data, hides the icon and keeps or
 * replaces the atlas loader depending on the atlas path. Update then polls until the atlas is
 * ready and sets the sprite once. Clicking shows buff tips under the nearest Canvas ancestor, and
 * the atlas is released on destroy or when the path changes.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class BuffItem : MonoBehaviour {
    [SerializeField]
    Image m_Icon;
    BuffData m_BuffData;
    BuffStaticData m_BuffStaticData;
    AtlasLoader m_AtlasLoader;
    bool m_IconSet;

    void OnDestroy()
    {
        ReleaseAtlas();
    }

    public void ReleaseAtlas()
    {
        if(m_AtlasLoader != null) {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }

    public BuffData BuffData {
        get {
            return m_BuffData;
        }
        set {
            m_BuffData = value;
            m_BuffStaticData = m_BuffData != null ? StaticDataVisitor.Instance.GetDataById<BuffStaticData>(m_BuffData.Id) : null;
            m_Icon.gameObject.SetActive(false);

            if (m_AtlasLoader != null) {
                // A loader whose atlas path matches is kept and reused; a cleared buff or a
                // different path releases it.
                if (m_BuffData == null || m_AtlasLoader.AtlasName != m_BuffStaticData.Path) {
                    ReleaseAtlas();
                }
            }

            if (m_AtlasLoader == null && m_BuffStaticData != null && !string.IsNullOrEmpty(m_BuffStaticData.Path)) {
                m_AtlasLoader = AtlasLoader.LoadAtlas(m_BuffStaticData.Path);
            }

            // Resetting the flag makes Update apply the sprite for the new data once the atlas is
            // ready.
            m_IconSet = false;
        }
    }

    public BuffStaticData BuffStaticData {
        get {
            return m_BuffStaticData;
        }
    }

    public void OnClickShowTips()
    {
        CommonUI.Instance.BuffTips.BuffData = BuffData;
        CommonUI.Instance.BuffTips.ShowUI(GetUiCanvas(), null, true);
    }

    private void Update()
    {
        // Runs once per assignment; if the sprite is missing, the icon stays hidden.
        if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady) {
            var iconSprite = m_AtlasLoader.GetSprite(m_BuffStaticData.Icon);
            if (iconSprite != null) {
                m_Icon.sprite = iconSprite;
                m_Icon.gameObject.SetActive(true);
            } else {
                m_Icon.gameObject.SetActive(false);
            }

            m_IconSet = true;
        }
    }

    /// <summary>
    /// Walks up from the parent and returns the first transform with a Canvas, or null if no
    /// ancestor has one.
    /// </summary>
    Transform GetUiCanvas()
    {
        Transform parent = transform.parent;
        while (true) {
            if (parent == null || parent.GetComponent<Canvas>() != null) {
                return parent;
            }

            parent = parent.parent;
        }
    }
}
