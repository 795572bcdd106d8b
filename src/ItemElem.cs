/*
 * Renders one cell of the item bag list from a BasicItem: name, count, VIP, time-limit and no-sell
 * marks, cooldown mask, duration, equipped and in-collocation flags, new-item dot and wardrobe
 * style. IntiItemElem fills all of these and then enables Update. Once per second, Update counts
 * down the item's cooldown and, for equipment, its remaining life, writing the values back into
 * the BasicItem. A click runs the caller's callback and may show the detail layer, whose button
 * hands eggs and wardrobe clothes to the cloth detail control and other items to the base detail
 * view. GetTimeToShow formats second counts for both timers.
 */
using System;
using UnityEngine;
using Protocols;
using UnityEngine.UI;

public class ItemElem : CommonItemBrief
{

    /// <summary>
    /// 名称
    /// </summary>
    [SerializeField]
    Text m_NameText;

    /// <summary>
    /// 装备中状态
    /// </summary>
    [SerializeField]
    GameObject m_InColIcon;

    /// <summary>
    /// 穿戴中状态
    /// </summary>
    [SerializeField]
    GameObject m_EquipedIcon;

    /// <summary>
    /// 物品数量
    /// </summary>
    [SerializeField]
    Text m_ItemCountText;

    /// <summary>
    /// 装备持久性
    /// </summary>
    [SerializeField]
    Text m_DurationText;

    /// <summary>
    /// 操作按钮层
    /// </summary>
    [SerializeField]
    GameObject m_OpBtns;

    /// <summary>
    /// 选中框
    /// </summary>
    [SerializeField]
    GameObject m_SelectedFrame;

    /// <summary>
    /// 冷却时间
    /// </summary>
    [SerializeField]
    Text m_CdTimeText;

    /// <summary>
    /// 冷却遮罩
    /// </summary>
    [SerializeField]
    Image m_CdMask;

    /// <summary>
    /// 新物品标记
    /// </summary>
    [SerializeField]
    GameObject m_RedPoint;

    [SerializeField]
    GameObject m_VipLabel;

    [SerializeField]
    GameObject m_TimeLimited;

    /// <summary>
    /// Shown when a mall entry exists for the item and is marked no-sell.
    /// </summary>
    [SerializeField]
    GameObject m_NoSellObj;

    /// <summary>
    /// Layer holding the detail button; OnItemClick shows it, and deselecting or using the detail
    /// button hides it.
    /// </summary>
    [SerializeField]
    GameObject m_DetailObj;

    /// <summary>
    /// Its parent object is the style badge, hidden unless the item is a wardrobe cloth.
    /// </summary>
    [SerializeField]
    Text m_Style;

    /// <summary>
    /// 物品信息
    /// </summary>
    public BasicItem ItemData { get; private set; }

    /// <summary>
    /// 冷却长度
    /// </summary>
    private int m_CdDuration;

    /// <summary>
    /// 显示时间计数器
    /// </summary>
    private float m_TimeCounter;

    /// <summary>
    /// 是否开始倒计时
    /// </summary>
    private bool m_BeginUpdate;

    /// <summary>
    /// Callback supplied by the list owner, run at the start of every click.
    /// </summary>
    private Action<ItemElem> m_ItemClickAction;

    private bool m_IsSelected;

    /// <summary>
    /// Deselecting also closes the detail layer, so a cell that loses selection never keeps it
    /// open.
    /// </summary>
    public bool IsSelected
    {
        get { return m_IsSelected; }
        set
        {
            m_SelectedFrame.gameObject.SetActive(value);
            m_IsSelected = value;
            if (!value)
            {
                m_DetailObj.SetActive(false);
            }
        }
    }

    private bool m_IsEquiped;

    public bool IsEquiped
    {
        get { return m_IsEquiped; }
        set
        {
            m_EquipedIcon.SetActive(value);
            m_IsEquiped = value;
        }
    }

    private bool m_IsInCol;

    public bool IsInCol
    {
        get { return m_IsInCol; }
        set
        {
            m_InColIcon.SetActive(value);
            m_IsInCol = value;
        }
    }

    public void IntiItemElem(BasicItem item, Action<ItemElem> itemClickAction)
    {
        if (item != null)
        {
            Style = item.TradEquipUsedStyleIndex;
        }
        // The base InitItem sets up the shared icon from the id, count and remaining life.
        InitItem(new CommonItemInfo{ ItemId = item.m_nId, Count = item.Count , LeftTime = item.m_nLeftLiveTime});
        // Ticking is paused while the fields are rewritten and resumed near the end.
        m_BeginUpdate = false;

        ItemData = item;

        m_ItemClickAction = itemClickAction;

        m_VipLabel.SetActive(item.ItemInfo.VIPLevelReq > 0);

        m_TimeLimited.SetActive(!GlobalFunc.IsMaxDateTime(item.ItemInfo.Timeout));

        MomoGoods momoGood = MomoMallData.Instance.GetMomoGoodByItemId(item.m_nId);
        m_NoSellObj.SetActive(momoGood != null && momoGood.IsNoSell);

        m_NameText.text = item.ItemInfo.Name;

        // Equipment shows no count; other items show X followed by the count, for example X3.
        m_ItemCountText.text = !ItemTypeFilter.IsEquip((StaticData.EItemType)item.ItemInfo.Type) ? "X" + item.m_nCount : string.Empty;

        if (item.m_nLeftCDTime > 0)
        {
            m_CdDuration = item.ItemInfo.CooldownDuration;
            m_CdTimeText.text = GetTimeToShow(ItemData.m_nLeftCDTime);
            // Fill is remaining time over total cooldown: 30 seconds left of 120 gives 0.25.
            m_CdMask.fillAmount = 1f*ItemData.m_nLeftCDTime/m_CdDuration;
            m_CdMask.gameObject.SetActive(true);
            m_CdTimeText.gameObject.SetActive(true);
        }
        else
        {
            m_CdMask.gameObject.SetActive(false);
            m_CdTimeText.gameObject.SetActive(false);
        }

        if (ItemTypeFilter.IsEquip((StaticData.EItemType)item.ItemInfo.Type))
        {
            // A positive remaining life shows a countdown, exactly zero shows expired in red, and
            // a negative value shows forever.
            if (item.m_nLeftLiveTime > 0)
            {
                m_DurationText.text = "<color=#E3FF00>" + GetTimeToShow(ItemData.m_nLeftLiveTime) + "</color>";
            }
            else if (item.m_nLeftLiveTime == 0)
            {
                m_DurationText.text = "<color=#FF0000>" + SystemTips.GetTipsContent("All_Expire") + "</color>";
            }
            else
            {
                m_DurationText.text = "<color=#E3FF00>" + SystemTips.GetTipsContent("All_Forever") + "</color>";
            }
        }
        else
        {
            // Non-equipment shows only a time-limited or forever label, with no countdown.
            m_DurationText.text = "<color=#E3FF00>" + (!GlobalFunc.IsMaxDateTime(item.ItemInfo.Timeout) ? SystemTips.GetTipsContent("Item_TimeLimit") : SystemTips.GetTipsContent("All_Forever")) + "</color>";
        }

        IsEquiped = item.m_IsEquiped;

        IsInCol = ItemBagLogic.Instance.IsItemInAnyCollocations(item.m_nId);

        IsSelected = false;

        // Searches the scene for the bag control each time a cell is initialised; without one, the
        // new-item dot stays hidden.
        var itemBagControl = FindObjectOfType<ItemBagControl>();
        m_RedPoint.SetActive(itemBagControl != null && itemBagControl.IsNewestItem(item.m_nId));

        // The counter is reset so the first tick comes a full second after init.
        m_TimeCounter = 0;
        m_BeginUpdate = true;

        //设置衣服样式信息
        m_Style.transform.parent.gameObject.SetActive(false);
        if (ItemData.ItemInfo.Type >= (int)StaticData.EItemType.Cloth_Hair && ItemData.ItemInfo.Type <= (int)StaticData.EItemType.Hold_Tail)
        {
            var tpEquip = ClothManagerLogic.Instance.GetTradEquipByClothId(ItemData.ItemInfo.Id);
            if (tpEquip != null)
            {
                m_Style.transform.parent.gameObject.SetActive(true);
                m_Style.text = "<color=#FFFF00>" + (ItemData.TradEquipUsedStyleIndex + 1) + "</color> / " + tpEquip.GetMaxStyleCount();
            }
        }
    }

    public override void OnItemClick()
    {
        if (ItemData.ItemInfo.Id == 5000009)
        {
            ItemBagLogic.Instance.m_OnClickItem = true;
        }
        if (m_ItemClickAction != null)
        {
            m_ItemClickAction.Invoke(this);
        }
        // Any click clears the new-item dot.
        m_RedPoint.SetActive(false);

        // The layer is shown and then hidden again for boxes and for usable, unexpired
        // non-equipment, so it stays open only for equipment, expired items and items with CanUse
        // 0.
        m_DetailObj.SetActive(true);
        if (ItemData.IsItemType(StaticData.EItemType.Props_Box))
        {
            m_DetailObj.SetActive(false);
        }
        if (!ItemTypeFilter.IsEquip((StaticData.EItemType) ItemData.ItemInfo.Type) && !ItemData.m_IsExpired &&
            ItemData.ItemInfo.CanUse != 0 && !ItemData.IsItemType(StaticData.EItemType.Props_Box))
        {
            m_DetailObj.SetActive(false);
        }
        EventManager.BroadcastL2UEvent("U2U_ItemBag_OnItemClick");
    }

    /// <summary>
    /// 获取当前UI 挂接的UGUI画布对象
    /// </summary>
    /// <returns></returns>
    private Transform GetUiCanvas()
    {
        // Walks up from the parent to the first ancestor with a Canvas, returning null if there is
        // none.
        Transform parent = transform.parent;
        while (parent != null && parent.GetComponent<Canvas>() == null)
        {
            parent = parent.parent;
        }
        return parent;
    }
    /// <summary>
    /// 详情按钮事件
    /// </summary>
    public void OnDetailBtnClick()
    {
        if(ItemData.ItemInfo.Id == 5000009)
        {
            ItemBagLogic.Instance.m_DetailInfo = true;
        }
        bool showItemDetail = true;
        
        // Same hand-off rule as ItemDetailView.ShowUI, but parented to this cell's canvas; the egg
        // path passes the static info, and the cloth path passes the BasicItem in an array.
        if (ItemData.IsItemType(StaticData.EItemType.Props_Box))
        {
            //鸡蛋物品
            var data = ClothManagerLogic.Instance.GetPackageItemPreviewStaticDataById(ItemStaticData.Id);
            if (data != null)
            {
                showItemDetail = false;
                //当前鸡蛋物品已经吗判定为可以打开
                CommonUI.Instance.ClothDetailControl.ShowUI(GetUiCanvas(), EClothDetailType.EggDetail, ItemData.ItemInfo);
            }

        }
        else if (ItemData.ItemInfo.Type >= (int)StaticData.EItemType.Cloth_Hair && ItemData.ItemInfo.Type <= (int)StaticData.EItemType.Hold_Tail)
        {
            //衣服
            if (ClothManagerLogic.Instance.GetTradEquipByClothId(ItemData.ItemInfo.Id) != null)
            {
                showItemDetail = false;
                CommonUI.Instance.ClothDetailControl.ShowUI(GetUiCanvas(), EClothDetailType.ClothDetail, new object[] { this.ItemData});
            }
        }


        if (showItemDetail)
        {
            base.ShowDetailView();
        }
        // The detail layer closes after either path.
        m_DetailObj.SetActive(false);
    }

    protected override void Update()
    {
        // Nothing ticks, not even the base Update, until IntiItemElem has run.
        if (m_BeginUpdate)
        {
            base.Update();

            m_TimeCounter += Time.deltaTime;
            // Counting is in whole seconds and leftover time is dropped by the reset, so a 1.3 s
            // frame still takes off only one second.
            if (m_TimeCounter >= 1)
            {
                if (ItemData.m_nLeftCDTime > 0)
                {
                    // At one second or less, the cooldown ends: the value is set to 0 and the mask
                    // and text are hidden.
                    if (ItemData.m_nLeftCDTime <= 1)
                    {
                        m_CdTimeText.gameObject.SetActive(false);
                        m_CdMask.gameObject.SetActive(false);
                        ItemData.m_nLeftCDTime = 0;
                    }
                    else
                    {
                        ItemData.m_nLeftCDTime -= 1;
                        m_CdTimeText.text = GetTimeToShow(ItemData.m_nLeftCDTime);
                        m_CdMask.fillAmount = 1.0f * ItemData.m_nLeftCDTime / m_CdDuration;
                    }
                }

                // Only equipment life counts down, and only positive values tick, so a negative
                // (forever) value stays unchanged.
                if (ItemTypeFilter.IsEquip((StaticData.EItemType) ItemData.ItemInfo.Type))
                {
                    if (ItemData.m_nLeftLiveTime > 0)
                    {
                        if (ItemData.m_nLeftLiveTime <= 1)
                        {
                            ItemData.m_nLeftLiveTime = 0;
                            m_DurationText.text = "<color=#FF0000>" + SystemTips.GetTipsContent("All_Expire") +
                                                  "</color>";
                        }
                        else
                        {
                            ItemData.m_nLeftLiveTime -= 1;
                            m_DurationText.text = "<color=#E3FF00>" + GetTimeToShow(ItemData.m_nLeftLiveTime) +
                                                  "</color>";
                        }
                    }
                }

                m_TimeCounter = 0;
            }
        }
    }

    private string GetTimeToShow(int time)
    {
        // Shows at most two units: seconds under a minute, whole minutes under an hour, hours and
        // minutes under a day, otherwise days and hours. For example, 3725 gives 1 hour 2 minutes
        // and 90061 gives 1 day 1 hour.
        int seconds = time % 60;
        int minutes = time / 60;
        if (minutes == 0)
        {
            return seconds + SystemTips.GetTipsContent("All_Second");
        }
        if (minutes < 60)
        {
            return minutes + SystemTips.GetTipsContent("All_Minute");
        }

        int hours = minutes / 60;
        minutes = minutes % 60;
        if (hours < 24)
        {
            return hours + SystemTips.GetTipsContent("All_Hour") + minutes + SystemTips.GetTipsContent("All_Minute");
        }

        int days = hours / 24;
        hours = hours % 24;
        return days + SystemTips.GetTipsContent("All_Day") + hours + SystemTips.GetTipsContent("All_Hour");
    }
}
