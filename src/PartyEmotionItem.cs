/*
 * A clickable emotion icon. Init stores the emotion entry and starts loading its atlas, and Update
 * polls each frame until the atlas is ready, then assigns the named sprite once. A click sends an
 * emotion interaction carrying the entry's animation id. IconSet marks that no more polling is
 * needed.
 */
using UnityEngine;
using Protocols;

public class PartyEmotionItem : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image m_Icon;

    private AtlasLoader m_AtlasLoader;
    private StaticData.EmotionAnimationEntry m_Entry;

    protected bool IconSet { get; private set; }

    /// <summary>
    /// Init must have run first, since the request reads m_Entry.
    /// </summary>
    public void OnClick()
    {
        PlayerInteractionReq interactReq = new PlayerInteractionReq();
        interactReq.iArg = m_Entry.AniId;
        interactReq.cmd = EInteractionCmd.Emotion;
        ClientNet.SendMessage(interactReq);
    }

    public void Init(StaticData.EmotionAnimationEntry entry)
    {
        m_Entry = entry;
        HandleLoader();
    }

    /// <summary>
    /// The new atlas is requested before the previous loader is released. With no icon path or
    /// name, IconSet is set true, so Update never polls and the icon keeps its current active
    /// state.
    /// </summary>
    private void HandleLoader()
    {
        AtlasLoader oldLoader = m_AtlasLoader;

        if (!string.IsNullOrEmpty(m_Entry.IconPath) && !string.IsNullOrEmpty(m_Entry.IconName))
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas(m_Entry.IconPath);
            IconSet = false;
        }
        else
        {
            m_AtlasLoader = null;
            IconSet = true; ;
        }

        if (oldLoader != null)
        {
            oldLoader.ReleaseAtlas();
        }
    }

    /// <summary>
    /// Showing again does not restart loading. After a hide, the icon only returns when Init is
    /// called again.
    /// </summary>
    public void SetVisible(bool visible)
    {
        if (!visible)
        {
            if (m_AtlasLoader != null)
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
            }

            IconSet = false;
            m_Icon.gameObject.SetActive(false);
        }

        this.gameObject.SetActive(visible);
    }

    protected virtual void Update()
    {
        if (!IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            var sprite = m_AtlasLoader.GetSprite(m_Entry.IconName);
            if (sprite != null)
            {
                m_Icon.sprite = sprite;
                m_Icon.gameObject.SetActive(true);
            }
            else
            {
                m_Icon.gameObject.SetActive(false);
                GlobalFunc.LogError( m_Entry.IconName + " is not exist in " + m_AtlasLoader.AtlasName );
            }
            IconSet = true;
        }
    }
}
