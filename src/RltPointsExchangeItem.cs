/*
 * One entry in the points exchange list, built on the shared item brief: InitItem shows the item,
 * its name, point cost and the VIP and time-limited labels. Clicks are forwarded to the owning
 * RltPointsExchangeView along with this entry's index, points and item info. Selection only shows
 * or hides the exchange button.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class RltPointsExchangeItem : CommonItemBrief
{
    /// <summary>
    /// points
    /// </summary>
    [SerializeField]
    private Text m_PointsText;

    /// <summary>
    /// item name
    /// </summary>
    [SerializeField]
    private Text m_NameText;

    /// <summary>
    /// exchange button
    /// </summary>
    [SerializeField]
    private GameObject m_ExchangeBtn;

    /// <summary>
    /// vip label
    /// </summary>
    [SerializeField]
    private GameObject m_VipLabel;

    /// <summary>
    /// time limited label
    /// </summary>
    [SerializeField]
    private GameObject m_TimeLimited;

    int m_Index;
    int m_Points;
    RltPointsExchangeView m_ExchangeView;
    bool m_IsSelected;

    public ItemAddInfo ItemInfo { get; private set; }
    public bool IsSelected
    {
        get
        {
            return m_IsSelected;
        }
        set
        {
            // The exchange button is visible only while selected; InitItem always clears
            // selection.
            m_IsSelected = value;
            m_ExchangeBtn.SetActive(value);
        }
    }


    public void InitItem(int index, ItemAddInfo itemInfo, int points, RltPointsExchangeView exchangeView)
    {
        base.InitItem(new CommonItemInfo { ItemId = itemInfo.ItemId, Count = itemInfo.ItemCount, LeftTime = itemInfo.ItemDuration }, false, true);
        m_Index = index;
        ItemInfo = itemInfo;
        m_Points = points;

        m_NameText.text = ItemStaticData != null ? ItemStaticData.Name : string.Empty;
        IsSelected = false;
        m_ExchangeView = exchangeView;

        m_PointsText.text = m_Points.ToString();

        m_VipLabel.SetActive(ItemStaticData != null && ItemStaticData.VIPLevelReq > 0);

        // Shown when IsMaxDateTime is false for the item's Timeout.
        m_TimeLimited.SetActive(ItemStaticData != null && !GlobalFunc.IsMaxDateTime(ItemStaticData.Timeout));

        SetViewVisible(true);
    }

    public void OnDetailBtnClick()
    {
        base.ShowDetailView();
    }

    public void OnExchangeBtnClick()
    {
        m_ExchangeView.OnExgBtnClick(m_Index, m_Points, ItemInfo);
    }

    /// <summary>
    /// Selection is left to the owning view, which receives this entry.
    /// </summary>
    public override void OnItemClick()
    {
        m_ExchangeView.OnItemClick(this);  
    }

    void OnDisable()
    {
        // The atlas is released each time the entry is disabled.
        ReleaseAtlas();
    }
}
