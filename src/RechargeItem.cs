/*
 * Shows one recharge entry row: amount and price texts, a reward line, an icon, and either a
 * first-recharge tag or a category tag. The choice comes from RechargeData's id set and the
 * first-recharge activity status. InitItem fills everything from one static data record and keeps
 * its product id, which the buy button sends in an order id request on non-Internal platforms.
 */
using UnityEngine;
using System;
using System.Text;
using Protocols;
using StaticData;
using UnityEngine.UI;

public class RechargeItem : MonoBehaviour
{
    #region  member define
    [SerializeField]
    private Image m_TagImg;
    [SerializeField]
    private Text m_MCoinText;
    [SerializeField]
    private Text m_RmbText;
    [SerializeField]
    private Text m_RebateText;
    [SerializeField]
    private Image m_IconImg;
    [SerializeField]
    private Sprite[] m_IconArr;
    [SerializeField]
    private Sprite[] m_TagArr;
    [SerializeField]
    private GameObject m_FirstRechargeTag;

    /// <summary>
    /// Set by InitItem and sent by OnBuyBtnClick.
    /// </summary>
    private string m_ProductId = string.Empty;

    #endregion

    #region properties

    string ProductId
    {
        get
        {
            return m_ProductId;
        }
    }

    #endregion

    /// <summary>
    /// 初始化充值项数据
    /// </summary>
    /// <param name="itemInfo">充值项对应静态数据</param>
    /// <param name="justDoneRecharge">刚刚充值</param>
    public void InitItem(RechargeStaticData itemInfo, bool justDoneRecharge)
    {
        m_MCoinText.text = itemInfo.CurrencyMAmount + SystemTips.GetTipsContent("All_MCoin");
        m_RmbText.text = itemInfo.RealMoneyAmount + SystemTips.GetTipsContent("Recharge_Yuan");

        StringBuilder strBuilder = new StringBuilder(string.Empty);

        // When the activity has no status, the entry is treated as if its id were in the set, so
        // the plain branch is used.
        PlayerActivityStatus ras = ActivityLogic.Instance.GetActivityData().GetActivityStatusByType(StaticData.ACTIVITY_TYPE.FirstRechargeDouble);
        bool isFirst = RechargeData.Instance.stateSet.Contains(itemInfo.Id);
        if(ras == null)
        {
            isFirst = true;
        }
        // Id absent from the set and no recharge just done: the reward line shows both amounts
        // summed, e.g. first-charge 60 plus activity 10 gives the gift label followed by 70, and
        // the first-recharge tag replaces the category tag. A sum of 0 leaves the reward text
        // empty.
        if (isFirst == false && !justDoneRecharge)
        {
            if (itemInfo.FirstChargeRewardAmount + itemInfo.ActivityRewardAmount > 0)
            {
                strBuilder.Append(SystemTips.GetTipsContent("Recharge_FirstRechargeGiftLabel"));
                strBuilder.Append(itemInfo.FirstChargeRewardAmount + itemInfo.ActivityRewardAmount);
            }

            m_FirstRechargeTag.SetActive(true);
            m_TagImg.gameObject.SetActive(false);
        }
        else
        {
            // Otherwise only the activity reward is shown and the category tag comes from Label;
            // SetCategoryImg may hide the tag again.
            if (itemInfo.ActivityRewardAmount > 0)
            {
                strBuilder.Append(SystemTips.GetTipsContent("Recharge_RechargeGiftLabel"));
                strBuilder.Append(itemInfo.ActivityRewardAmount);
            }

            m_FirstRechargeTag.SetActive(false);
            m_TagImg.gameObject.SetActive(true);
            SetCategoryImg((ERechargeLabel)itemInfo.Label);
        }

        m_RebateText.text = strBuilder.ToString();
        m_ProductId = itemInfo.ProductId;

        SetIconImg(itemInfo.Icon);

        // Showing is done last, so a reused row hidden by HideUselessItem becomes visible only
        // once fully filled.
        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    #region callback

    /// <summary>
    /// Sends an order id request for the stored product and starts the net wait keyed on the order
    /// id response command; on Internal it only logs.
    /// </summary>
    public void OnBuyBtnClick()
    {
        if (PCommonLogic.PlatformID != EPID.Internal)
        {
            GetOrderIdReq req = new GetOrderIdReq();
            req.productId = m_ProductId;
            ClientNet.SendMessage(req);

            CommonUI.Instance.NetWaitControl.StartWaiting(Protocols.ProtoID.CMD_PAY_GET_ORDER_ID_RSP);
        }
        else
        {
            GlobalFunc.LogError("Internal cannot pay");
        }
    }


    #endregion

    #region private function

    private void SetIconImg(string spriteName)
    {
        // Takes the first sprite whose name equals spriteName and sizes the image to it; with no
        // match the icon is hidden.
        for (int i = 0; i < m_IconArr.Length; ++i)
        {
            if (m_IconArr[i].name.Equals(spriteName))
            {
                m_IconImg.sprite = m_IconArr[i];
                m_IconImg.SetNativeSize();
                m_IconImg.gameObject.SetActive(true);
                return;
            }
        }

        m_IconImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置类型标签的图片
    /// </summary>
    private void SetCategoryImg(ERechargeLabel category)
    {
        // Only Hot and Recommend map to a sprite name; any other label, or a name not found in
        // m_TagArr, hides the tag.
        string imgName = string.Empty;
        switch (category)
        {
            case ERechargeLabel.Hot:
                imgName = "chongzhi_jiaobiao_1";
                break;
            case ERechargeLabel.Recommend:
                imgName = "chongzhi_jiaobiao_2";
                break;
            default:
                break;
        }

        if (!string.IsNullOrEmpty(imgName))
        {
            for (int i = 0; i < m_TagArr.Length; ++i)
            {
                if (m_TagArr[i].name.Equals(imgName))
                {
                    m_TagImg.sprite = m_TagArr[i];
                    m_TagImg.gameObject.SetActive(true);
                    return;
                }
            }
        }

        m_TagImg.gameObject.SetActive(false);
    }
    #endregion
}
