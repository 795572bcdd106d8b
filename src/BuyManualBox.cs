/*
 * Shows the player's CurrencyM and coupon balances together with the price for activating the
 * manual, and sends the activation request when the player buys. ShowView reads the pay type and
 * amount from config entry key 1 and opens the box. OnBuy and OnCancel both close it, but only
 * OnBuy sends a message to the server.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class BuyManualBox : MonoBehaviour
{
    #region Serialize Field
    [SerializeField] private Text m_MoneyCount;
    [SerializeField] private CommonItemBase m_MoneyType;
    [SerializeField] private Text m_DescTxt;
    [SerializeField] private Text m_ManualTxt;
    [SerializeField] private Text m_MmoneyTxt;
    [SerializeField] private Text m_CouponTxt;    //抵用券
    #endregion Serialize Field

    #region Public
    public void ShowView()
    {
        m_MmoneyTxt.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM.ToString();
        m_CouponTxt.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Coupon.ToString();
        // Config key 1 supplies the pay type, shown as an item icon, and the amount shown next to
        // it.
        m_MoneyType.InitItem(ManualLogic.Instance.GetMoneyType(ManualLogic.Instance.m_DicManulConf[1].ActivatedManualPayType), true, true);
        m_MoneyCount.text = ManualLogic.Instance.m_DicManulConf[1].ActivatedManualPayNum.ToString();
        m_ManualTxt.text = SystemTips.GetTipsContent("Manual_ActiveManual");
        m_DescTxt.text = SystemTips.GetTipsContent("Manual_ActiveManualDesc");
        gameObject.SetActive(true);
    }

    /// <summary>
    /// 充值
    /// </summary>
    public void OnClickRecharge()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge, null);
    }

    /// <summary>
    /// 购买
    /// </summary>
    public void OnBuy()
    {
        ActivatedManualByMoneyReq req = new ActivatedManualByMoneyReq();
        ClientNet.SendMessage(req);
        // The box closes as soon as the request is sent, without waiting for a reply.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 取消
    /// </summary>
    public void OnCancel()
    {
        gameObject.SetActive(false);
    }
    #endregion Public
}
