/*
 * A reward icon built on CommonItemBrief that adds a background: quality 4 uses the second sprite
 * and any other quality uses the first.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class SecretZoneRewardItem : CommonItemBrief
{
    [SerializeField]
    private Sprite[] m_BkgSprites;

    [SerializeField]
    private Image m_Bkg;

    public void InitItem(CommonItemInfo itemInfo, int quality)
    {
        base.InitItem(itemInfo, true, false);
        m_Bkg.sprite = quality != 4 ? m_BkgSprites[0] : m_BkgSprites[1];
    }

}
