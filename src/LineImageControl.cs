/*
 * Drives one inline image in a chat line from an integer id. GetEmotionType sorts the id into a
 * wave icon, an emotion from the biaoqing atlas or a VIP badge, and GetEmotionSize gives the
 * matching fixed size. Setting EmotionId resizes the rect and sets the sprite, loading emotion
 * sprites asynchronously, and the loaded atlas is held until the object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public enum EEmotionType
{
    None,
    Wave,
    Emotion,
    Vip,
}

public class LineImageControl : MonoBehaviour
{
    [SerializeField] private Image m_Image;
    [SerializeField] private Sprite m_WaveSprite;

    private AtlasLoader m_atlasLoader = null;
    private string m_EmotionIcon;
    private int m_EmotionId = -1;
    public int EmotionId
    {
        get
        {
            return m_EmotionId;
        }
        set
        {
            m_EmotionId = value;
            EEmotionType type = GetEmotionType(m_EmotionId);
            
            gameObject.GetComponent<RectTransform>().sizeDelta = GetEmotionSize(m_EmotionId);
            // Resetting to Simple each time keeps a tiled VIP badge from carrying over when the
            // object is given a new id.
            m_Image.type = Image.Type.Simple;
            switch (type)
            {
                case EEmotionType.Wave:
                    m_Image.sprite = m_WaveSprite;
                    break;
                case EEmotionType.Emotion:
                    m_EmotionIcon = ChatLogic.Instance.GetEmotionIconById(m_EmotionId);
                    // The coroutine runs on GameMain.maingame, so it keeps going if this object is
                    // deactivated.
                    GameMain.maingame.StartCoroutine(LoadEmotionIcon());
                    break;
                case EEmotionType.Vip:
                    // VIP ids hold the level above 1000, so 1005 asks for level 5.
                    m_Image.sprite = CommonUI.Instance.GetVipSmallSprite(true,m_EmotionId - 1000);
                    m_Image.type = Image.Type.Tiled;
                    break;
            }
        }
    }

    public static Vector2 GetEmotionSize(int emotionId)
    {
        Vector2 size = Vector2.zero;
        EEmotionType type = GetEmotionType(emotionId);
        switch (type)
        {
            case EEmotionType.Wave:
                size = new Vector2(15f, 18f);
                break;
            case EEmotionType.Emotion:
                size = new Vector2(30f, 30f);
                break;
            case EEmotionType.Vip:
                size = new Vector2(58f, 26f);
                break;
            default:
                break;
        }
        return size;
    }

    /// <summary>
    /// Ids map as 0 wave, 1–1000 emotion and 1001–1020 VIP. Negative ids and ids above 1020 are
    /// None, which gives size zero and leaves the sprite unchanged.
    /// </summary>
    public static EEmotionType GetEmotionType(int emotionId)
    {
        if (emotionId == 0)
        {
            return EEmotionType.Wave;
        }
        else if (emotionId > 0 && emotionId <= 1000)
        {
            return EEmotionType.Emotion;
        }
        else if (emotionId > 1000 && emotionId <= 1020)
        {
            return EEmotionType.Vip;
        }
        else
        {
            return EEmotionType.None;
        }
    }

    void OnDestroy()
    {
        if (m_atlasLoader != null)
        {
            m_atlasLoader.ReleaseAtlas();
            m_atlasLoader = null;
        }
    }

    IEnumerator LoadEmotionIcon()
    {
        AtlasLoader loader = AtlasLoader.LoadAtlas("biaoqing");
        while (!loader.AssetReady)
        {
            yield return null;
        }
        if (loader != null)
        {
            // Storing the loader lets OnDestroy release the atlas.
            m_atlasLoader = loader;
            Sprite spr = loader.GetSprite(m_EmotionIcon);
            if (spr != null && m_Image != null)
            {
                m_Image.sprite = spr;
            }
            else
            {
                GlobalFunc.LogError("have not find the atlas:"+m_EmotionIcon+" from biaoqing.ats");
            }
        }
    }
}
