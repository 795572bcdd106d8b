/*
 * Shows one chat emotion icon and broadcasts the emotion's text when it is clicked. RefreshData
 * hides the image and starts LoadIcon on GameMain.maingame. LoadIcon loads the "biaoqing" atlas
 * once per control and waits until it is ready. It then shows the sprite, or logs an error if the
 * sprite is missing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EmotionControl : MonoBehaviour
{
    [SerializeField]
    private Image m_Image;

    private StaticData.ChatEmotionStaticData m_EmotionSD;
    private AtlasLoader m_atlasLoader;

    private void OnDestroy()
    {
        if (m_atlasLoader != null)
        {
            m_atlasLoader.ReleaseAtlas();
            // Setting the loader to null also ends a LoadIcon that is still waiting, so it skips
            // setting the sprite.
            m_atlasLoader = null;
        }
    }

    public void RefreshData(StaticData.ChatEmotionStaticData data)
    {
        m_EmotionSD = data;
        m_Image.gameObject.SetActive(false);

        GameMain.maingame.StartCoroutine(LoadIcon());
    }

    public void OnClickEmotion()
    {
        Messenger<string>.Broadcast("U2U_Chat_ClickEmotion", m_EmotionSD.Text);
    }

    private IEnumerator LoadIcon()
    {
        if (m_atlasLoader == null)
            m_atlasLoader = AtlasLoader.LoadAtlas("biaoqing");
        while (m_atlasLoader != null && !m_atlasLoader.AssetReady)
        {
            yield return null;
        }
        if (m_atlasLoader != null)
        {
            Sprite spr = m_atlasLoader.GetSprite(m_EmotionSD.Icon);
            if (spr != null)
            {
                m_Image.sprite = spr;
                m_Image.gameObject.SetActive(true);
            }
            else
            {
                GlobalFunc.LogError("have not find the atlas:" + m_EmotionSD.Icon + " from biaoqing.ats");
            }
        }
    }
}
