/*
 * Runs the dialog for buying codes on one lucky-treasure entry. ShowView fills in the reward item,
 * its name, its duration or count, and the prices from the entry's config and server settings. It
 * then restores the option last stored for that entry in the activity data: status 0 picks the
 * first buy count, 1 the second, and 2 the maximum remaining codes. The two toggle handlers and
 * OnClickMax change m_BuyCount and m_IsVipMax and write the chosen status back, so the next
 * ShowView reopens on it. OnClickBuyBtn may ask for confirmation before OnClickSendMsg sends the
 * request built from those two fields and hides the dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BuyCodeView : MonoBehaviour
{
    [SerializeField]
    private CommonItemBrief m_Item;
    [SerializeField]
    private Text m_NameTxt;
    [SerializeField]
    private Text m_ContentTxt;
    [SerializeField]
    private Toggle[] m_Toggles;
    [SerializeField]
    private ToggleGroup m_ToggleGroup;
    [SerializeField]
    private Text m_CountOne;
    [SerializeField]
    private Text m_CountMore;
    [SerializeField]
    private Text m_CurrencyCountOne;
    [SerializeField]
    private Text m_CurrencyCountMore;
    [SerializeField]
    private Text m_LeftTimeTxt;
    [SerializeField]
    private Text m_DuationTxt;
    [SerializeField]
    private GameObject m_VipObj;
    [SerializeField]
    private Image m_VipImg;
    [SerializeField]
    private Text m_VipMax;
    [SerializeField]
    private Text m_VipMaxCurrency;

    /// <summary>
    /// Number of codes sent as the request count. It is set from BuyCountList or, in max mode, to
    /// the number of codes left.
    /// </summary>
    private int m_BuyCount;
    private int m_EntryId;
    private int m_ItemId;
    private int m_Count;
    /// <summary>
    /// Duration parsed from the third field of the item string; it is only shown for equipment.
    /// </summary>
    private int m_DuationTime;
    /// <summary>
    /// True only while max mode is chosen; sent as isBuyAllLeft.
    /// </summary>
    private bool m_IsVipMax;
    /// <summary>
    /// Last option read from the status dictionary: 0, 1 or 2. It is kept across calls, and
    /// ShowView only overwrites it when the dictionary holds this entry.
    /// </summary>
    private int m_Status;

    /// <summary>
    /// 刷新UI
    /// </summary>
    public void ShowView(int entryId)
    {
        m_EntryId = entryId;
        StaticData.IndianaItemEntry info = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(entryId);

        // The max-mode figures start at zero; only OnClickMax fills them.
        m_VipMax.text = "0";
        m_VipMaxCurrency.text = "*0";
        PlayerAttrData data = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        // The buy-all row appears only for VIP players at or above MinVipLevelBuyAllCodes. Its
        // badge shows that threshold level, not the player's own.
        if (data.IsVip && data.VipLevel >= ServerSetting.IndianaSetting.MinVipLevelBuyAllCodes)
        {
            m_VipImg.sprite = CommonUI.Instance.GetVipSmallSprite(true, ServerSetting.IndianaSetting.MinVipLevelBuyAllCodes);
            m_VipImg.SetNativeSize();
            m_VipObj.gameObject.SetActive(true);
        }
        else
        {
            m_VipObj.gameObject.SetActive(false);
        }
           

        if (info != null)
        {
            // With switch-off disabled the group keeps one toggle on; OnClickMax enables it so
            // both toggles can be off.
            m_ToggleGroup.allowSwitchOff = false;
            m_IsVipMax = false;

            // The reward string differs by gender. InitItemInfo reads it as id, count and
            // duration, and sets m_ItemId before the lookup below.
            string itemInfo = data.IsBoy() ? info.MaleItem : info.FemaleItem;
            InitItemInfo(itemInfo);
            StaticData.ItemStaticData itemdata = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_ItemId);
            m_NameTxt.text = itemdata.Name;
            // Equipment shows its duration text; other items show "X" plus the count, such as
            // "X3".
            m_DuationTxt.text = itemdata.IsEquip() ? SetTimeToShow(m_DuationTime) : "X" + m_Count;
            m_LeftTimeTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_BuyTips);
            m_ContentTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_BuyCodeTxt, itemdata.Name);
            m_CountOne.text = ServerSetting.IndianaSetting.BuyCountList[0].ToString() + SystemTips.GetTipsContent("All_One");
            m_CountMore.text = ServerSetting.IndianaSetting.BuyCountList[1].ToString() + SystemTips.GetTipsContent("All_One");
            // The price per code depends on the entry type: type 1 uses OneIndianaCurrencyCount,
            // and any other type uses TenIndianaCurrencyCount.
            int currencyCount = info.Type == 1 ? ServerSetting.IndianaSetting.OneIndianaCurrencyCount : ServerSetting.IndianaSetting.TenIndianaCurrencyCount;
            m_CurrencyCountOne.text = "*" + currencyCount.ToString();
            // The second option costs the per-code price times its count, so a price of 5 with a
            // BuyCountList[1] of 10 shows "*50".
            m_CurrencyCountMore.text = "*" + (currencyCount * ServerSetting.IndianaSetting.BuyCountList[1]).ToString();

            // Defaults to the first option; the stored status below may override it.
            m_Toggles[0].isOn = true;
            m_Toggles[1].isOn = false;
            m_BuyCount = ServerSetting.IndianaSetting.BuyCountList[0];
        }

        System.Collections.Generic.Dictionary<int, int> dic = ActivityLogic.Instance.GetActivityData().GetIndianaStatusDictionary;
        if (dic != null)
        {
            // If the entry appears in the dictionary, its value becomes m_Status.
            foreach (System.Collections.Generic.KeyValuePair<int, int> item in dic)
            {
                if (item.Key == entryId)
                {
                    m_Status = item.Value;
                }
            }

            if (m_Status == 0)
            {
                m_Toggles[0].isOn = true;
                m_Toggles[1].isOn = false;
                m_BuyCount = ServerSetting.IndianaSetting.BuyCountList[0];
            }

            if (m_Status == 1)
            {
                m_Toggles[0].isOn = false;
                m_Toggles[1].isOn = true;
                m_BuyCount = ServerSetting.IndianaSetting.BuyCountList[1];
            }

            if (m_Status == 2)
            {
                // OnClickMax turns both toggles off and fills in the max figures. It does nothing
                // when the entry has no server item.
                OnClickMax();
            }
        }

        // Activated last. While the object is inactive, the toggle handlers' activeSelf check
        // ignores the isOn changes made above, so they do not rewrite the stored status.
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Fields are 0 id, 1 count and 2 duration, parsed in the order id, duration, count. m_Item is
    /// only set up when all three parse, but any field parsed before a failure keeps its new value.
    /// </summary>
    private void InitItemInfo(string itemInfo)
    {
        string[] strArr = itemInfo.Split(',');
        if (int.TryParse(strArr[0], out m_ItemId) &&
            int.TryParse(strArr[2], out m_DuationTime) &&
           int.TryParse(strArr[1], out m_Count))
        {
            m_Item.InitItem(new CommonItemInfo() { ItemId = m_ItemId, Count = m_Count, LeftTime = m_DuationTime }, true);
            m_Item.SetViewVisible(true);
        }
    }

    /// <summary>
    /// Turns seconds into one whole unit, truncating. A negative value gives the forever text and 0
    /// gives an empty string; 59 gives 59 seconds, 3599 gives 59 minutes, 7200 gives 2 hours, and
    /// 172800 gives 2 days.
    /// </summary>
    private string SetTimeToShow(int time)
    {
        if (time < 0)
        {
            return SystemTips.GetTipsContent("All_Forever");
        }
        else if (time == 0)
        {
            return string.Empty;
        }
        int seconds = time % 60;
        int minutes = time / 60;
        if (minutes == 0)
        {
            return seconds + SystemTips.GetTipsContent("All_Second");
        }
        else if (minutes < 60)
        {
            return minutes + SystemTips.GetTipsContent("All_Minute");
        }
        else
        {
            int hours = minutes / 60;
            if (hours < 24)
            {
                return hours + SystemTips.GetTipsContent("All_Hour");
            }
            else
            {
                int day = hours / 24;
                return day + SystemTips.GetTipsContent("All_Day");
            }
        }
    }

    public void OnClickOneIndiana(Toggle toggle)
    {
        // The activeSelf check ignores toggle changes made while the dialog is hidden, such as
        // ShowView's setup.
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_ToggleGroup.allowSwitchOff = false;
            m_IsVipMax = false;
            m_BuyCount = ServerSetting.IndianaSetting.BuyCountList[0];
            m_VipMax.text = "0";
            m_VipMaxCurrency.text = "*0";
            // Stores option 0 so that the next ShowView for this entry restores it.
            ActivityLogic.Instance.GetActivityData().SetIndianaBuyCodeStatus(m_EntryId, 0);
        }
    }

    public void OnClickTenIndiana(Toggle toggle)
    {
        if (toggle.isOn && gameObject.activeSelf)
        {
            m_ToggleGroup.allowSwitchOff = false;
            m_IsVipMax = false;
            m_BuyCount = ServerSetting.IndianaSetting.BuyCountList[1];
            m_VipMax.text = "0";
            m_VipMaxCurrency.text = "*0";
			// Stores option 1 for the next ShowView of this entry.
			ActivityLogic.Instance.GetActivityData().SetIndianaBuyCodeStatus(m_EntryId, 1);
        }
    }

    public void OnClickBuyBtn()
    {
        BasicItem item = ItemBagLogic.Instance.GetItem(m_ItemId);
        // A left time of -1 is shown as forever by SetTimeToShow. Owning such equipment brings up
        // a yes/no box whose confirm runs OnClickSendMsg; otherwise the request goes out directly.
        if (item != null && item.ItemInfo.IsEquip() && item.m_nLeftLiveTime == -1)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ETipsCode.LuckTreasure_HasThisGood)), OnClickSendMsg);
        }
        else
        {
            OnClickSendMsg();
        }
    }

    private void OnClickSendMsg()
    {
        Protocols.PlayerIndianaReq req = new Protocols.PlayerIndianaReq();
        req.entryId = m_EntryId;
        req.count = m_BuyCount;
        // m_BuyCount and m_IsVipMax reflect whichever option was chosen last.
        req.isBuyAllLeft = m_IsVipMax;
        ClientNet.SendMessage(req);

        gameObject.SetActive(false);
    }

    public void OnClickMax()
    {
        Protocols.IndianaItem item = ActivityLogic.Instance.GetIndianaItemByEntryId(m_EntryId);
        StaticData.IndianaItemEntry data = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(m_EntryId);
        if (item != null)
        {
            // Codes left are the entry's CodeNum minus item.count. For example, 100 and 37 give
            // 63, and at a per-code price of 5 the cost shows "*315".
            m_VipMax.text = (data.CodeNum - item.count).ToString();
            m_BuyCount = data.CodeNum - item.count;
            m_VipMaxCurrency.text = "*" + ((data.CodeNum - item.count) * (data.Type == 1 ? ServerSetting.IndianaSetting.OneIndianaCurrencyCount : ServerSetting.IndianaSetting.TenIndianaCurrencyCount));
            m_IsVipMax = true;
            m_ToggleGroup.allowSwitchOff = true;
            m_Toggles[0].isOn = false;
            m_Toggles[1].isOn = false;
            // Stores option 2 so that ShowView calls this method again next time.
            ActivityLogic.Instance.GetActivityData().SetIndianaBuyCodeStatus(m_EntryId, 2);
        }
    }

    public void OnClickCloseBtn()
    {
        gameObject.SetActive(false);
    }
}
