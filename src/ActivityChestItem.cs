/*
 * Extends CommonItemBrief with an OnClickObserveBtn handler for button binding.
 */
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 限时礼包界面显示
/// </summary>
public class ActivityChestItem : CommonItemBrief
{
    public void OnClickObserveBtn()
    {
    }

}
