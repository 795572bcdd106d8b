using UnityEngine;

public class RltExgBoxItem : CommonItemBrief
{
    [SerializeField]
    private GameObject m_VipLabel;

    /// <summary>
    /// Init item views
    /// </summary>
    /// <param name="itemInfo">item info</param>
    public void InitItem(CommonItemInfo itemInfo)
    {
        base.InitItem(itemInfo, true, true);

        // The VIP badge is shown only when item data exists and a VIP level is required.
        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
    }
}
