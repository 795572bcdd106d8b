/*
 * A reward icon that also writes the item's static name into a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class SevenDayLoginRewardItem : CommonItemBrief
{
    [SerializeField]
    private Text m_NameText;
    public void InitItem(CommonItemInfo info)
    {
        InitItem(info, true, true);
        m_NameText.text = ItemStaticData.Name;
    }
}
