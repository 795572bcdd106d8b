/*
 * Displays one half-price good from the seven-day activity. InitUI looks the good up by id, fills
 * the item and currency icons, and sets a duration label and two price labels. RefreshRewardBtn
 * then decides whether the buy button can be pressed, based on the current day and a bought-flag
 * dictionary. Clicking the button passes the stored good id and day to the shared quick-buy panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HalfDiscountElement : MonoBehaviour
{
    [SerializeField] private CommonItemBase m_Item;
    [SerializeField] private Button m_GetHalfRewardButton;
    [SerializeField] private Text m_HalfBtnText;
    [SerializeField] private Text m_LastpricText;
    [SerializeField] private Text m_HalfpriceText;
    [SerializeField] private Sprite m_DefaultIcon;
    [SerializeField] private Text m_DuraTionText;
    [SerializeField]
    private CommonItemBase m_MoneyType;
    /// <summary>
    /// Filled by InitUI; the later methods use m_GoodId and m_Days instead of reading this record
    /// again.
    /// </summary>
    Protocols.SevenDayCrazyGoods m_QuickGoodItem;
    private int m_Time;
    private int m_GoodId;
    private int m_Days;
    public void InitUI( int goodId , int days)
    {
        m_GoodId = goodId;
        m_QuickGoodItem = ActivityLogic.Instance.GetActivityData().GetSevenDayCrazyGoodsById(m_GoodId);
        m_Days = days;
        m_Item.InitItem(m_QuickGoodItem.ItemId, true, false);
        m_Item.SetViewVisible(true);
        m_MoneyType.InitItem(GlobalFunc.GetResIdByPayType(m_QuickGoodItem.PayType), true, true);
        m_MoneyType.SetViewVisible(true);
        // For clothing, jewelry and accessories this value is read as seconds, where -1 means
        // permanent; for any other item it is shown as a plain count.
        int rawDuration = m_QuickGoodItem.TimeOrCount;
        if (m_Item.ItemStaticData != null)
        {
            if(m_Item.ItemStaticData.IsCloth()||m_Item.ItemStaticData.IsJewelry() || m_Item.ItemStaticData.IsAccessory())
            {
                if(rawDuration!=-1)
                {
                    // Whole days only; for example, 172800 seconds gives GetDay 2 followed by the
                    // day suffix.
                    m_DuraTionText.text = GetDay(rawDuration) + SystemTips.GetTipsContent("All_Day");
                }
                else
                {
                    m_DuraTionText.text = SystemTips.GetTipsContent("All_Forever");
                }
                
            }
            else
            {
                m_DuraTionText.text = rawDuration + SystemTips.GetTipsContent("All_One");
            }
            
            // The full price is not stored; it is shown as twice the discounted price, so a
            // PriceDiscount of 150 shows 300 and 150.
            m_LastpricText.text =  (m_QuickGoodItem.PriceDiscount*2).ToString();
            m_HalfpriceText.text = m_QuickGoodItem.PriceDiscount.ToString();
        }
        else
        {
            // When the item has no static data, the good is still shown, with the duration as a
            // count and the same derived prices.
            GlobalFunc.LogError("do not have this item: " + m_GoodId);
            m_DuraTionText.text = rawDuration + SystemTips.GetTipsContent("All_One");
            m_LastpricText.text = (m_QuickGoodItem.PriceDiscount * 2).ToString();
            m_HalfpriceText.text = m_QuickGoodItem.PriceDiscount.ToString();
        }
       
    }
    public void RefreshRewardBtn(int selectday, int time, Dictionary<int,bool> hasBuyDict)
    {
        m_Time = time;
        // A good counts as bought only when the dictionary holds its id with true; a null
        // dictionary or a missing key leaves it buyable.
        if (null != hasBuyDict&&hasBuyDict.ContainsKey(m_GoodId)&&hasBuyDict[m_GoodId])
        {
            m_HalfBtnText.text = SystemTips.GetTipsContent("Activity_DiscountBuy_Already buy");
            m_GetHalfRewardButton.interactable = false;
            m_GetHalfRewardButton.GetComponent<ButtonScale>().enabled = false;
        }
        else
        {
            // An unbought good is enabled only once the current day has reached selectday; for
            // example, time 3 and selectday 5 leave it disabled. The press-scale effect follows
            // the same flag.
            m_GetHalfRewardButton.interactable = m_Time >= selectday;
            m_HalfBtnText.text = SystemTips.GetTipsContent("Activity_DiscountBuy_Buy");
            m_GetHalfRewardButton.GetComponent<ButtonScale>().enabled = m_Time >= selectday;
        }
    }
    public void OnClickGetHalfRewardBtn()
    {
        // OnQuickBuy receives the good and day before ShowUI opens the panel.
        CommonUI.Instance.QuickBuyControl.OnQuickBuy(m_GoodId, m_Days, EQuickBuyType.SevenDayCrazy);
        CommonUI.Instance.QuickBuyControl.ShowUI();
    }
    private int GetDay(int time)
    {
        // Drops the remainder: 100000 seconds gives (100000 - 13600) / 86400 = 1.
        return (time - time % 86400) / 86400;
    }

}
