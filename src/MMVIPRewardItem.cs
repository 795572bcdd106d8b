/*
 * Reward cell built on CommonItemBrief that adds a drawn marker, a VIP badge and a time-limited
 * badge. IsDrawn keeps the flag and its marker in step; the VIP badge needs VIPLevelReq above 0,
 * the time-limited badge a Timeout other than the maximum date.
 */
using UnityEngine;
using StaticData;
using Protocols;

public class MMVIPRewardItem : CommonItemBrief {
    [SerializeField]
    private GameObject m_VipLabel;

    [SerializeField]
    private GameObject m_TimeLimited;

    [SerializeField]
    private GameObject m_IsDrawnObj;
    private bool m_IsDrawn;

    public bool IsDrawn {
        get {
            return m_IsDrawn;
        }
        set {
            m_IsDrawn = value;
            m_IsDrawnObj.SetActive (value);
        }
    }

    public void InitItem (CommonItemInfo itemInfo, bool isDrawn) {
        base.InitItem (itemInfo, true, true);
        IsDrawn = isDrawn;
        m_VipLabel.SetActive (ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
        m_TimeLimited.SetActive (ItemStaticData != null && !GlobalFunc.IsMaxDateTime (ItemStaticData.Timeout));
    }
}
