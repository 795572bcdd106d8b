/*
 * Reward slot that adds a VIP label when the item's static data requires a VIP level above zero.
 */
using UnityEngine;

public class VipRewardItem : CommonItemBrief 
{
    [SerializeField]GameObject m_VipLabel;

    public override void InitItem(CommonItemInfo itemInfo, bool showModel = true, bool canBuy = true)
    {
        base.InitItem(itemInfo, showModel, canBuy);

        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
    }
}
