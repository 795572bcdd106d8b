/*
 * Displays one entry in the love-value exchange list. InitItem stores the exchange config and the
 * owning CoupleExchangeView, parses the item id from the config's item list, fills in the name,
 * price and an optional duration label, and starts with the highlight and buttons hidden. Clicks
 * go to the owner view for selecting and for trying clothes on or off. ChangeHightLightState shows
 * the highlight and buttons only on the entry whose id matches. Exchange checks the player's love
 * value, asks for confirmation, then sends the request.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;

public class CoupleMallItem : CommonItemBase {
	[SerializeField]
	private Text m_TxtName;
	[SerializeField]
	private Text m_TxtPrice;
	[SerializeField]
	private GameObject m_BtnBuy;
	[SerializeField]
	private Image m_SelectImg;
    [SerializeField]
    private Button m_TryOffButton;
    [SerializeField]
    private GameObject m_ButtonGroup;
    [SerializeField]
    private Text m_LeftTime;

    private CoupleExchangeView m_Control;

    private int m_ItemId;
    private ItemStaticData m_ItemStaticData;
    public LoverDateExchangeConf m_Conf;

    public LoverDateExchangeConf Conf
    {
        get { return m_Conf; }
        set { m_Conf = value; }
    }

    public RectTransform BuyBtn {
        get {
            return m_BtnBuy.GetComponent<RectTransform>();
        }
    }

    public void InitItem(LoverDateExchangeConf momoGood, CoupleExchangeView control)
    {
        Conf = momoGood;
        m_Control = control;
        m_SelectImg.gameObject.SetActive(false);
        m_ButtonGroup.SetActive(false);
        // Items is comma-separated. The first field is the item id, and when there are exactly
        // three fields, the third is a duration in seconds. For example, "1001,1,3600" gives id
        // 1001 and a one-hour label. int.Parse throws on a non-numeric field.
        string[] itemArray = Conf.Items.Split(',');
        if (itemArray.Length > 0)
        {
        m_ItemId = int.Parse(itemArray[0]);
        m_ItemStaticData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_ItemId);
        // The try-off button is shown only for equipment items.
        if (!m_ItemStaticData.IsEquip())
        {
            m_TryOffButton.gameObject.SetActive(false);
        }
        else
        {
            m_TryOffButton.gameObject.SetActive(true);
        }
        base.InitItem(m_ItemId, false, false);
        m_TxtName.text = m_ItemStaticData.Name;
        m_TxtPrice.text = Conf.LoveValue.ToString();
            if (itemArray.Length == 3) {
                SetTimeToShow(int.Parse(itemArray[2]), m_LeftTime);
            }
        }
    }

    private void SetTimeToShow(int time, Text uiText) {
        // Non-positive times and times under one minute leave the label empty. Otherwise the
        // largest whole unit is shown, truncated: 90000 s is 1500 minutes, or 25 hours, and shows
        // as 1 day.
        if (time < 0 ) {
            uiText.text = string.Empty;
            return;
        }
        else if (time == 0) {
            uiText.text = string.Empty;
            return;
        }
        int second = time % 60;
        int minute = time / 60;

        if (minute == 0) {
            uiText.text = string.Empty;
        }
        else if (minute < 60) {
            uiText.text = minute + SystemTips.GetTipsContent("All_Minute");
        }
        else {
            int hour = minute / 60;
            if (hour < 24) {
                uiText.text = hour + SystemTips.GetTipsContent("All_Hour");
            }
            else {
                int day = hour / 24;
                uiText.text = day + SystemTips.GetTipsContent("All_Day");
            }
        }
    }

    public void OnShowGoodTips() {
        ShowDetailView();
    }

    public void ChangeHightLightState(int goodId)
    {
        if (Conf.Id == goodId)
        {
            m_SelectImg.gameObject.SetActive(true);
            m_ButtonGroup.SetActive(true);
        }
        else
        {
            m_SelectImg.gameObject.SetActive(false);
            m_ButtonGroup.SetActive(false);
        }
    }
	
	public void OnClickExchangeBtn()
	{
		// The request is sent only from the Yes callback of the confirmation box. With too little
		// love value, nothing is sent.
		if ( GamePlayer.MainPlayer.PlayerAttr.AttrData.LoveValue >= Conf.LoveValue )
		{
			string description = SystemTips.GetTipsContent("Couple_EnsureExchange",m_ItemStaticData.Name);
			CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(description, string.Empty), "确定", OnExchange, "取消", null);
		}
		else 
		{
			CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_LoveValueNotEnough"), true);
		}
	}

	private void OnExchange()
	{
		ActivityLogic.Instance.SendPlayerDateLoveValueExchangeReq(Conf.Id);
	}
    public void OnClickTryOffBtn()
    {
        // Removes the cloth through the owner view before clearing this entry's selection.
        m_Control.OnTryOffCloth(m_ItemStaticData);
        m_Control.UnSelectItem(Conf.Id);
    }

    public void OnClickItem()
    {
        // Selection is reported before the static data check, so an unknown item is still selected
        // but is not tried on.
        m_Control.SelectItem(Conf.Id);
        if (m_ItemStaticData == null)
        {
            CommonUI.Instance.BubbleTips.Push("NotFound:" + m_ItemId);
            return;
        }
        m_Control.OnTryOnCloth(m_ItemStaticData);
    }

    public void OnClickDetailBtn() {
        ShowDetailView();
    }

}
