/*
 * A reward icon for the carnival daily list that adds a drawn marker, a VIP badge when the item
 * needs a VIP level above zero, and a time-limited badge when its timeout is not the maximum date.
 */
using UnityEngine;

public class SevenCarnivalRewardItem : CommonItemBrief
{
    bool m_IsDrawn;
    [SerializeField]
    private GameObject m_VipLabel;
    [SerializeField]
    private GameObject m_TimeLimited;
    [SerializeField]
    private GameObject m_IsDrawnObj;
    public bool IsDrawn
    {
        set
        {
            m_IsDrawn = value;
            m_IsDrawnObj.SetActive(value);
        }
        get
        {
            return m_IsDrawn;
        }
    }
    public void InitItem(CommonItemInfo itemInfo,  bool isDrawn)
    {
        InitItem(itemInfo, true, true);
        IsDrawn = isDrawn;
        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
        m_TimeLimited.SetActive(ItemStaticData != null && !GlobalFunc.IsMaxDateTime(ItemStaticData.Timeout));
    }
}
