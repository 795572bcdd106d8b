/*
 * One cell in the exchange grid: InitItem shows the item, its star cost, VIP and time-limited
 * labels and how many of its exchanges are used, and stores the parent StarDanceExgView. Clicking
 * the cell reports to that view, which sets IsSelected so only the selected cell shows its
 * exchange button. Pressing that button checks the remaining times and asks the view to open the
 * confirmation.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

public class StarDanceExgItem : CommonItemBrief
{
    [SerializeField]
    private Text m_CostText;
    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Button m_ExgBtn;
    [SerializeField]
    private Sprite[] m_ExgBtnSprites;
    [SerializeField]
    private Image m_ExgBtnImg;
    [SerializeField]
    private GameObject m_VipLabel;
    [SerializeField]
    private GameObject m_TimeLimited;
    [SerializeField]
    private Text m_MaxTimes;
    [SerializeField]
    private Text m_HasExgTimes;

    private int m_Index;
    private ItemAddInfo m_ItemInfo;
    private int m_StarCount;
    private bool m_IsSelected;
    private int m_MaxExgTime;
    private int m_LeftTimes;
    private StarDanceExgView m_ExchangeView;

    public ItemAddInfo ItemInfo
    {
        get
        {
            return m_ItemInfo;
        }
    }

    public bool IsSelected
    {
        get
        {
            return m_IsSelected;
        }
        // Selection is shown only through the exchange button's visibility.
        set
        {
            m_IsSelected = value;
            m_ExgBtn.gameObject.SetActive(value);
        }
    }

    public int Index
    {
        get
        {
            return m_Index;
        }
    }

    /// <summary>
    /// starCount is this entry's cost in star light; index is its position in the list and is how
    /// exchange requests and responses identify it.
    /// </summary>
    public void InitItem(int index, StarDanceExchangeItem item, int starCount, StarDanceExgView exchangeView)
    {
        ItemAddInfo itemInfo = item.itemInfo;

        base.InitItem(new CommonItemInfo()
        {
            ItemId = itemInfo.ItemId,
            Count = itemInfo.ItemCount,
            LeftTime = itemInfo.ItemDuration
        }, false, true);
        m_Index = index;
        m_ItemInfo = itemInfo;
        m_StarCount = starCount;

        m_NameText.text = ItemStaticData != null ? ItemStaticData.Name : string.Empty;

        // Sprite 1 marks an exhausted entry and sprite 0 an available one, so the array needs at
        // least two sprites.
        m_ExgBtnImg.sprite = item.leftTimes <= 0 ? m_ExgBtnSprites[1] : m_ExgBtnSprites[0];

        IsSelected = false;
        m_ExchangeView = exchangeView;

        m_CostText.text = m_StarCount.ToString();

        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);
        m_TimeLimited.SetActive(ItemStaticData != null && !GlobalFunc.IsMaxDateTime(ItemStaticData.Timeout));

        SetViewVisible(true);

        m_MaxExgTime = item.maxTimes;
        m_MaxTimes.text = item.maxTimes.ToString();
        // Used count is max minus left: maxTimes 5 and leftTimes 2 shows 3.
        m_HasExgTimes.text = (item.maxTimes - item.leftTimes).ToString();
        m_LeftTimes = item.leftTimes;
    }

    /// <summary>
    /// Called after an exchange response; it reuses the max stored by InitItem.
    /// </summary>
    public void RefreshExgState(int leftTimes)
    {
        m_HasExgTimes.text = (m_MaxExgTime - leftTimes).ToString();
        m_ExgBtnImg.sprite = leftTimes <= 0 ? m_ExgBtnSprites[1] : m_ExgBtnSprites[0];
        m_LeftTimes = leftTimes;
    }

    public void OnDetailBtnClick()
    {
        ShowDetailView();
    }

    public void OnExchangeBtnClick()
    {
        // Exhausted entries show a tip instead of reaching the view; the star light check follows
        // in StarDanceExgView.OnExgBtnClick.
        if (m_LeftTimes <= 0)
        {
            string content = SystemTips.GetTipsContent("Activity_StarDanceExchangeNotEnoughTimes");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content, string.Empty, null), null);

            return;
        }

        m_ExchangeView.OnExgBtnClick(m_Index, m_StarCount, m_ItemInfo);
    }

    public override void OnItemClick()
    {
        m_ExchangeView.OnItemClick(this);
    }

    private void OnDisable()
    {
        ReleaseAtlas();
    }
}
