/*
 * Sets a music difficulty bar sprite and a BPM range text for a boss star count, using that star
 * count's BPM conf. Nothing changes when no conf exists.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class GBossRandomMusic : MonoBehaviour
{
    [SerializeField]
    private Sprite[] m_BarSprites;
    [SerializeField]
    private Image m_BarImg;
    [SerializeField]
    private Text m_BPMText;

    public void SetMusicDifficulty(int bossStar)
    {
        StaticData.BossMusicBpmConf bmConf = GuildBossLogic.Instance.GetBossMusicBpmConf(bossStar);
        if (null != bmConf)
        {
            // Star 1 uses sprite 0. Out-of-range stars clamp, so with 5 sprites, 0 gives index 0
            // and 9 gives index 4.
            int barSpriteIndex = Mathf.Clamp(bossStar - 1, 0, m_BarSprites.Length - 1);
            m_BarImg.sprite = m_BarSprites[barSpriteIndex];
            m_BPMText.text = SystemTips.GetTipsContent("All_BPM") + bmConf.MinBpm + "~" + bmConf.MaxBpm;
        }
    }
}
