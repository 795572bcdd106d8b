/*
 * Shows one item in a showcase list. It fills the shared item display through InitItem, puts the
 * item's name in the label, and picks the background sprite by exhibition level.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoutiqueItem : CommonItemBase
{
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private Image m_Bg;
    [SerializeField]
    private Sprite[] m_BgSprites;

    public void Init(int targetId, EExhibitionLevel level)
    {
        InitItem(targetId, false, false);
        // When the item has no static data, the label gets a single space, so the previous name is
        // cleared.
        m_ItemName.text = ItemStaticData == null
            ? " "
            : ItemStaticData.Name;

        // Only Legend (sprite 0) and Epic (sprite 1) have a background. Any other level logs an
        // error and keeps the old sprite.
        if (level == EExhibitionLevel.Legend)
        {
            m_Bg.sprite = m_BgSprites[0];
        }
        else if (level == EExhibitionLevel.Epic)
        {
            m_Bg.sprite = m_BgSprites[1];
        }
        else
        {
            GlobalFunc.LogError("EExhibitionLevel is error");
        }
    }

}
