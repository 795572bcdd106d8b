/*
 * Displays one roulette result cell. The base class shows the item, and this class picks the
 * background by reward type, shows a VIP label for VIP-only items, and shows a not-open overlay
 * for VIP rewards the main player doesn't qualify for.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class RltRewardItem : CommonItemBrief
{
    #region PrivateMemberVariables

    [SerializeField]
    private GameObject m_NotOpenObj;
    [SerializeField]
    private Text m_NotOpenTip;
    [SerializeField]
    private Image m_BkgImg;
    [SerializeField]
    private Sprite m_NormalBkgSprite;
    [SerializeField]
    private Sprite m_VipBkgSprite;
    [SerializeField]
    private Sprite m_SpecialBkgSprite;
    [SerializeField]
    private GameObject m_VipLabel;

    #endregion

    #region MemberProperties

    public int Index { get; private set; }

    #endregion

    #region PublicMethods

    public void InitItem(ItemAddInfo itemInfo, ERltRewardType rewardType, int index)
    {
        // The duration is passed to the base item as LeftTime.
        base.InitItem(new CommonItemInfo
        {
             ItemId = itemInfo.ItemId,
             Count = itemInfo.ItemCount,
             LeftTime = itemInfo.ItemDuration
        });
        // The label shows only when item data exists and its VIP level requirement is above zero.
        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);

        switch (rewardType)
        {
            case ERltRewardType.Normal:
                {
                    m_BkgImg.sprite = m_NormalBkgSprite;
                    m_NotOpenObj.gameObject.SetActive(false);
                }
                break;
            case ERltRewardType.Special:
                {
                    m_BkgImg.sprite = m_SpecialBkgSprite;
                    m_NotOpenObj.gameObject.SetActive(false);
                }
                break;
            case ERltRewardType.Vip1:
                {
                    m_BkgImg.sprite = m_VipBkgSprite;
                    // For Vip1 the overlay shows whenever the player isn't VIP. For Vip3 it also
                    // shows for a VIP below level 3, so a level-2 VIP sees it.
                    m_NotOpenObj.gameObject.SetActive(!GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip);
                    m_NotOpenTip.text = SystemTips.GetTipsContent("Roulette_Vip1Open");
                }
                break;
            case ERltRewardType.Vip3:
                {
                    m_BkgImg.sprite = m_VipBkgSprite;
                    m_NotOpenObj.gameObject.SetActive(!GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip ||
                        GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel < 3);
                    m_NotOpenTip.text = SystemTips.GetTipsContent("Roulette_Vip3Open");
                }
                break;
        }

        // Index is stored last; any other reward type leaves the sprite, overlay and tip
        // unchanged.
        Index = index;
    }

    #endregion
}
