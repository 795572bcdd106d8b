/*
 * Reward item that adds a drawn marker, a VIP label for items with a VIP level requirement, and a
 * time-limited label for items whose timeout is not the maximum date.
 */
using UnityEngine;

public class ActivityRewardItem : CommonItemBrief {
    [SerializeField]
    private GameObject m_VipLabel;
    [SerializeField]
    private GameObject m_TimeLimited;
    [SerializeField]
    private GameObject m_IsDrawnObj;
    private bool m_IsDrawn;

    public bool IsDrawn
    {
        get { return m_IsDrawn; }
        set
        {
            m_IsDrawn = value;
            m_IsDrawnObj.SetActive(value);
        }
    }

    /// <summary>
    /// Both labels stay hidden when the base InitItem leaves ItemStaticData null.
    /// </summary>
    public void InitItem(CommonItemInfo itemInfo, bool isDrawn)
    {
        base.InitItem(itemInfo, true, true);
        IsDrawn = isDrawn;
        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
        m_TimeLimited.SetActive(ItemStaticData != null && !GlobalFunc.IsMaxDateTime(ItemStaticData.Timeout));
    }
}
