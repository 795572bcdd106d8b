/*
 * Shows one purchasable star-light bottle in the StarDance activity and sends its purchase
 * request. InitItem fills in the name, capacity, attraction, price and currency icon from the
 * bottle info. It also remembers the bottle's index and enables buying only while the activity is
 * open. OnBuyBtnClick sends that index with the activity id to the server and starts the network
 * wait for the buy response.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class StarBottleItem : MonoBehaviour
{

    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Image m_IconImg;
    [SerializeField]
    private Text m_CapText;
    [SerializeField]
    private Text m_AttractText;
    [SerializeField]
    private Image m_PriceImg;
    [SerializeField]
    private Text m_PriceText;
    [SerializeField]
    private GameObject m_GuildIcon;
    [SerializeField]
    private Sprite[] m_IconSpriteArr;
    [SerializeField]
    private Sprite[] m_MoneyTypeArr;
    [SerializeField]
    private Button m_BuyButton;

    private int m_BottomIndex;

    /// <summary>
    /// 显示单个瓶子的信息
    /// </summary>
    /// <param name="index"></param>
    /// <param name="bottomInfo"></param>
    /// <param name="type"></param>
    public void InitItem(int index, StarLightBottleInfo bottomInfo, ACTIVITY_STATUS_TYPE type)
    {
        m_NameText.text = bottomInfo.itemName;
        m_CapText.text = bottomInfo.capacity.ToString();
        m_AttractText.text = bottomInfo.gravitation.ToString();
        // A price of 0 shows the free text instead of a number.
        m_PriceText.text = bottomInfo.price != 0 ? bottomInfo.price.ToString() : SystemTips.GetTipsContent("StarDance_BottlePriceFree");
        // SetMoneyIcon returns true when a currency icon is shown; the price text then shifts
        // right by 9 to make room, otherwise it sits at 0.
        m_PriceText.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(SetMoneyIcon((GameResourceTypes) bottomInfo.priceType) ? 9 : 0, 2, 0); //设置金钱类型Icon
        m_BottomIndex = index; //发送给服务器的购买index
        // The same index picks the bottle sprite, so m_IconSpriteArr needs an entry for every
        // index passed in.
        m_IconImg.sprite = m_IconSpriteArr[index];
        m_GuildIcon.SetActive(bottomInfo.isDanceGroup);
        // Both the click and the press-scale effect are disabled for any status other than
        // OPENING.
        m_BuyButton.interactable = type == ACTIVITY_STATUS_TYPE.OPENING; //活动关闭后按钮不可用
        m_BuyButton.GetComponent<ButtonScale>().enabled = type == ACTIVITY_STATUS_TYPE.OPENING; //活动关闭后按钮缩小动画不可用
        SetViewVisible(true);
    }

    /// <summary>
    /// Item隐藏 与 显示
    /// </summary>
    /// <param name="flag"></param>
    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// 购买瓶子
    /// </summary>
    public void OnBuyBtnClick()
    {
        PlayerActivityStarDanceBuyBottleReq sendInfo = new PlayerActivityStarDanceBuyBottleReq();
        sendInfo.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(StaticData.ACTIVITY_TYPE.StarDance);
        sendInfo.bottleIndex = m_BottomIndex; ;

        ClientNet.SendMessage(sendInfo);
        // The wait indicator is tied to the buy response id, so it stays until that response
        // arrives.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_StarDance_BuyBottle_Rsp);
    }

    /// <summary>
    /// 设置金钱类型Icon
    /// </summary>
    /// <param name="resType"></param>
    /// <returns></returns>
    private bool SetMoneyIcon(GameResourceTypes resType)
    {
        // Maps currency to sprite index: Coupon 0, DanceGroupExploit 1, CurrencyM 2. Anything else
        // stays -1, which hides the icon and returns false.
        int index = -1;
        switch (resType)
        {
            case GameResourceTypes.CurrencyM:
                index = 2;
                break;
            case GameResourceTypes.Coupon:
                index = 0;
                break;
            case GameResourceTypes.DanceGroupExploit:
                index = 1;
                break;
            default:
                break;
        }

        if (index >= 0 && index <= 2)
        {
            m_PriceImg.sprite = m_MoneyTypeArr[index];
            m_PriceImg.gameObject.SetActive(true);
            // DanceGroupExploit uses a larger icon, 28 by 32, than the other two currencies, 26 by
            // 25.
            switch (resType)
            {
                case GameResourceTypes.CurrencyM:
                    m_PriceImg.GetComponent<RectTransform>().sizeDelta = new Vector2(26 , 25); //设置Icon的大小
                    break;
                case GameResourceTypes.Coupon:
                    m_PriceImg.GetComponent<RectTransform>().sizeDelta = new Vector2(26 , 25); //设置Icon的大小
                    break;
                case GameResourceTypes.DanceGroupExploit:
                    m_PriceImg.GetComponent<RectTransform>().sizeDelta = new Vector2(28, 32);  //设置Icon的大小
                    break;
                default:
                    break;
            }
            return true;
        }
        m_PriceImg.gameObject.SetActive(false);
        return false;
    }

}
