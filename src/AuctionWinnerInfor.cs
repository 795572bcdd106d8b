/*
 * Fills one winner row from an AuctionPlayer: name, price, date and sex icon. For the plain
 * auction type only, it also shows a tag for a bid placed for another role and a tag for a buyout.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class AuctionWinnerInfor : MonoBehaviour
{
    [SerializeField]
    private StaticData.AUCTION_TYPE m_AuctionType;

    [SerializeField]
    private Text m_WinnerName;

    [SerializeField]
    private Text m_Price;

    [SerializeField]
    private Text m_AuctionTime;

    [SerializeField]
    private GameObject m_HelpTag;

    [SerializeField]
    private GameObject m_OncePriceTag;

    [SerializeField]
    private Image m_SexImg;

    public void Init(AuctionPlayer player)
    {
        this.m_WinnerName.text = player.Name;
        this.m_Price.text = player.Price.ToString();
        // Underscores in the pattern are printed literally between year, month and day.
        this.m_AuctionTime.text = player.dt.ToString("yyyy_MM_dd");
        this.m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(player.Sex);
        if (this.m_AuctionType == StaticData.AUCTION_TYPE.AUCTION)
        {
            // The help tag shows when the bidding role differs from the target role.
            this.m_HelpTag.SetActive(player.RoleId != player.TargetRoleId);
            this.m_OncePriceTag.SetActive(player.IsBuyoutPrice);
        }
    }

    public void SetViewVisible(bool visible)
    {
        base.gameObject.SetActive(visible);
    }
}
