/*
 * Reward entry in the reward popup: fills the item through CommonItemBrief and shows the VIP label
 * only when the item requires a VIP level.
 */
using UnityEngine;

/// <summary>
///  星舞额外星光排行榜 奖励列表
/// </summary>
public class StarDanceRewardItem : CommonItemBrief
{
    #region 数据成员定义

   
    [SerializeField]
    private GameObject m_VipLabel= null;

    #endregion

    #region 公共方法定义
    public void InitItem(CommonItemInfo itemInfo)
    {
        base.InitItem(itemInfo, true, true);

        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
    }

    #endregion
}
