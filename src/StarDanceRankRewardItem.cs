/*
 * Reward slot in a ranking row: fills the icon through CommonItemBrief, then toggles the VIP and
 * time-limited markers from the item's static data.
 */
using UnityEngine;

/// <summary>
///  星舞额外星光排行 奖励项
/// </summary>
public class StarDanceRankRewardItem : CommonItemBrief 
{ 
    #region 数据成员定义

    [SerializeField]
    private GameObject m_VipLabel = null;

    [SerializeField]
    private GameObject m_TimeLimited = null;

    [SerializeField]
    private GameObject m_IsDrawnObj = null;

    private bool m_IsDrawn = false;

    #endregion

    #region 属性定义

    /// <summary>
    /// Setting the flag also shows or hides m_IsDrawnObj, so the flag and the marker stay in step.
    /// </summary>
    public bool IsDrawn
    {
        get
        {
            return m_IsDrawn;
        }
        set
        {
            m_IsDrawn = value;
            m_IsDrawnObj.SetActive(value);
        }
    }

    #endregion

    #region 公共方法定义

    public void InitItem(CommonItemInfo itemInfo, bool isDrawn = false)
    {
        base.InitItem(itemInfo, true, true);

        IsDrawn = false;

        // With no static data, both markers stay hidden.
        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
        m_TimeLimited.SetActive(ItemStaticData != null && !GlobalFunc.IsMaxDateTime(ItemStaticData.Timeout));
    }

    #endregion
}
