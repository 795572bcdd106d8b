/*
 * Shows one purchasable gift package row. SetNeedFactor supplies the content view and activity id,
 * which the click handlers use later. Refresh fills the static details (prices, name, icon, item
 * list) only on its first call, and updates the buy count and button state on every call. The buy
 * button opens a yes/no confirmation that sends a claim request with the stored activity and
 * target ids. The observe button passes the collected equipment ids to the content view.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ActivityChestElem : MonoBehaviour
{
    #region UI绑定成员变量
    [SerializeField]
    Text m_ChestContent = null;
    [SerializeField]
    CommonItemBase m_CommonItem = null;
    [SerializeField]
    Text m_CanBuyTimes = null;
    [SerializeField]
    Text m_HasBuyTimes = null;
    [SerializeField]
    Text m_PackageName = null;
    [SerializeField]
    GameObject m_ObserveBtn = null;
    [SerializeField]
    Text m_CurPrice = null;
    [SerializeField]
    Text m_OriginalPrice = null;
    [SerializeField]
    CommonItemBase m_MoneyTypeImg = null;
    [SerializeField]
    Text m_BtnText = null;
    [SerializeField]
    Button m_ReceiveButton = null;
    #endregion

    /// <summary>
    /// Assigned only by SetNeedFactor and dereferenced in OnClickObserveBtn.
    /// </summary>
    ActivityContent m_ActivityContent = null;

    bool m_HasInit = false;
    int m_ActivityId = 0;
    /// <summary>
    /// Captured on the first Refresh and sent as the claim target.
    /// </summary>
    int m_TargetId = 0;
    /// <summary>
    /// Ids of equipment items in the package, rebuilt on the first Refresh; a non-empty list shows
    /// the observe button.
    /// </summary>
    List<int> m_IdList = new List<int>();
    public void OnClickBuyBtn()
    {
        string itemName = string.Empty;
        string moneyType = string.Empty;
        // Uses the special resource name when the package icon has no regular item data.
        if(m_CommonItem.ItemStaticData != null)
        {
            itemName = m_CommonItem.ItemStaticData.Name;
        }
        else
        {
            itemName = m_CommonItem.SpecialResData.Res;
        }
        if (m_MoneyTypeImg.SpecialResData != null)
            moneyType = m_MoneyTypeImg.SpecialResData.Res;
        // The price text and currency name are joined into one argument; only the yes callback
        // sends the request, and no has no action.
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DiscountGift_BuyYesOrNo", itemName, m_CurPrice.text + moneyType)),
            () =>
            {
                PlayerActivityClaimRewardReq protocol = new PlayerActivityClaimRewardReq();

                protocol.activityId = m_ActivityId;

                protocol.targetId = m_TargetId;

                ClientNet.SendMessage(protocol);
            },
            null);
    }

    public void OnClickObserveBtn()
    {
        m_ActivityContent.ShowClothPackageView(m_IdList);
    }


    public void SetNeedFactor(ActivityContent content, int activityId)
    {
        m_ActivityContent = content;
        m_ActivityId = activityId;
    }

    public void Refresh(DiscountGiftPackageTarget gift)
    {
        // The price format is currency id then amount, e.g. "3,30" gives currency icon item 3 and
        // displayed price "30".
        string[] priceStr = gift.conf.Price.Split(',');
        if(!m_HasInit)
        {
            if (priceStr.Length == 2)
            {
                m_CurPrice.text = priceStr[1];
                m_MoneyTypeImg.InitItem(int.Parse(priceStr[0]), false);
                m_MoneyTypeImg.SetViewVisible(true);
            }
            else
            {
                GlobalFunc.LogError("price is error");
            }

            // The original price uses the same format, and only its amount part is shown.
            m_OriginalPrice.text = gift.conf.OriginPrice.Split(',')[1];
            m_PackageName.text = gift.conf.PackageName;
            m_TargetId = gift.conf.TargetId;
            m_CommonItem.InitItem(gift.conf.PackageId, false);
            m_CommonItem.SetViewVisible(true);
            StringBuilder stringBuilder = new StringBuilder();
            m_IdList.Clear();
            if(gift.items != null)
            {
                for (int i = 0; i < gift.items.Count; i++)
                {
                    ItemStaticData itemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(gift.items[i].ItemId);
                    if (itemStaticData != null)
                    {
                        // Only equipment goes into the observe list and gets a duration suffix;
                        // other items show their name alone.
                        if (itemStaticData.IsEquip())
                        {
                            m_IdList.Add(gift.items[i].ItemId);
                        }
                        stringBuilder.Append(itemStaticData.Name);
                        if (itemStaticData.IsEquip())
                        {
                            stringBuilder.Append('(');
                            stringBuilder.Append(GetTimeStr(gift.items[i].ItemDuration));
                            stringBuilder.Append(')');
                        }
                        // One line per item id with static data; ids without static data are
                        // skipped.
                        stringBuilder.Append('\n');
                    }

                }
            }
            m_ObserveBtn.SetActive(m_IdList.Count != 0);
            m_ChestContent.text = stringBuilder.ToString();
            m_HasInit = true;
        }

        // E.g. max 3 and bought 2 keeps buying enabled; bought 3 shows sold out and disables the
        // button.
        if(gift.conf.MaxBuyTimes > gift.curBuyTimes)
        {
            m_BtnText.text = SystemTips.GetTipsContent("All_BuyNow");
            m_ReceiveButton.interactable = true;
        }
        else
        {
            m_BtnText.text = SystemTips.GetTipsContent("Activity_DiscountBuy_SellOut");
            m_ReceiveButton.interactable = false;
        }
        m_CanBuyTimes.text = gift.conf.MaxBuyTimes.ToString() + SystemTips.GetTipsContent("ALL_Th");
        // E.g. "(2/3)".
        m_HasBuyTimes.text = "(" + gift.curBuyTimes + "/" + gift.conf.MaxBuyTimes + ")";
    }

   string GetTimeStr(int time)
    {
        // A negative duration means permanent, and zero returns an empty string, so the caller's
        // suffix becomes "()".
        if(time < 0)
        {
            return SystemTips.GetTipsContent("All_Forever");
        }
        else if(time == 0)
        {
            return string.Empty;
        }
        else
        {
            // Each unit truncates, e.g. 5400 s is 90 minutes, shown as 1 hour; 200000 s is 55
            // hours, shown as 2 days.
            int seconds = time % 60;
            int minutes = time / 60;
            if(minutes == 0)
            {
                return seconds + SystemTips.GetTipsContent("All_Forever");
            }
            else if(minutes < 60)
            {
                return minutes + SystemTips.GetTipsContent("All_Minute");
            }
            else
            {
                int hours = minutes / 60;
                if(hours < 24)
                {
                    return hours + SystemTips.GetTipsContent("All_Hour");
                }
                else
                {
                    int days = hours / 24;
                    return days + SystemTips.GetTipsContent("All_Day");
                }
            }
        }
    }
}
