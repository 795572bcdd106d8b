/*
 * Runs the pawn-shop window: it lists exchange configs whose returned item type the player has
 * selected, sorts them by how affordable they are, and pages them. On show, ShowView records every
 * return type in ActivityLogic's shared choice map, builds the type buttons once (guarded by a
 * shared flag that OnDoDestroy clears), filters and sorts the list, computes the page count and
 * sets page 1. Setting CurrentPage updates the pager buttons and renders that page by reusing row
 * elements. A hock response re-renders the current page, and RefreshItemGroup re-filters after
 * type choices change.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using StaticData;
using System;
using Protocols;
/// <summary>
/// 典当活动
/// </summary>
public class PawnShopControl : UIWindow {

    [SerializeField]
    private GameObject m_ItemElemPreb;
    /// <summary>
    /// Rows per page, which is also the divisor in the page-count formula.
    /// </summary>
    [SerializeField]
    private int m_ItemCountPerPage = 8;
    [SerializeField]
    private Button m_PreBtn;
    [SerializeField]
    private Button m_NextBtn;
    [SerializeField]
    private Text m_PaginationText;
    [SerializeField]
    private PageScrollRect m_PageScroll;
    [SerializeField]
    private GameObject m_ItemLayout;
    [SerializeField]
    private GameObject m_TypeItemPreb;
    [SerializeField]
    private GameObject m_TypeItemLayout;
    [SerializeField]
    private PawmConfirmWin m_PawnConfirmWin;
    [SerializeField]
    private GameObject m_SystemDescriptionPre;
    [SerializeField]
    private Image m_PreBtnImg;
    [SerializeField]
    private Image m_NextBtnImg;
    [SerializeField]
    private Sprite[] m_Sprites;

    private int m_TotalPage = 0;
    private int m_CurrentPage = 0;

    private List<TypeItem> m_typeList = new List<TypeItem>();
    private List<PawnItemElem> m_ItemList = new List<PawnItemElem>();
    /// <summary>
    /// The filtered, sorted configs currently offered; paging slices this list.
    /// </summary>
    private List<HockShopConf> m_ItemInfo = new List<HockShopConf>();

    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Created on first access as a child of this window with zeroed position and size delta and
    /// unit scale, then reused.
    /// </summary>
    private SystemIntro SystemIntro
    {
        get
        {
            if (m_SystemIntro == null)
            {
                GameObject obj = Instantiate(m_SystemDescriptionPre);
                obj.transform.SetParent(transform);
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                var rect = obj.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;
                m_SystemIntro = obj.GetComponent<SystemIntro>();
            }
            return m_SystemIntro;
        }
    }
    protected override void PrepareToShow(System.Object uiData)
    {
        base.PrepareToShow(uiData);
        // Builds the list before the window shows and attaches the shared item detail view, which
        // AlreadyHide frees.
        ShowView();
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
    }
    protected override void ReadyToShow(System.Object uiData)
    {
        base.ReadyToShow(uiData);
        // Announces that this window is shown; AlreadyHide sends the matching hidden notice.
        EventManager.BroadcastU2UEvent("U2U_UIWindowChanged", WndID, true, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        CommonUI.Instance.ItemDetailView.Free();
        EventManager.BroadcastU2UEvent("U2U_UIWindowChanged", WndID, false, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    //注册
    protected override void OnDoEnable()
    {
        // Registered on enable and detached in OnDoDisable, so hock responses refresh the list
        // only while the window is enabled.
        AttachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_ACTIVITY_ITEM_HOCK_RSP, OnHandleHockItemRsp);
    }
    //消息
    private void OnHandleHockItemRsp(Protocol netmsg)
    {
        // Re-renders the current page so owned counts and colours reflect the exchange result. The
        // sorting and the page count are not recomputed.
        ShowItemsByPage(m_CurrentPage);
    }

    protected override void OnDoDisable()
    {
        DetachUIMsgProcessor((ushort)ProtoID.CMD_PLAYER_ACTIVITY_ITEM_HOCK_RSP);
    }

    protected override void OnDoDestroy()
    {
        // Clears the shared first-init flag so the type buttons are built again the next time this
        // window is created.
        ActivityLogic.Instance.m_PawnFistInit = false;
    }

    /// <summary>
    /// 初始化控件
    /// </summary>
    public void ShowView()
    {
        List<HockShopConf> tmpData = new List<HockShopConf>();
        Dictionary<int, HockShopConf> configsDic = ActivityLogic.Instance.GetActivityData().HockShopConfs;
        // Each config's ReturnItemId gets an entry in the shared choice map, selected by default.
        // Existing entries keep their earlier choice.
        foreach(var item in configsDic)
        {
            tmpData.Add(item.Value);
            if(!ActivityLogic.Instance.m_PawnChoosedTypeList.ContainsKey(item.Value.ReturnItemId))
            {
                ActivityLogic.Instance.m_PawnChoosedTypeList.Add(item.Value.ReturnItemId, true);
            }
        }
        //兑换物筛选
        m_ItemInfo.Clear();
        if (m_ItemInfo != null)
            m_ItemInfo.AddRange(tmpData);
        // The type buttons are built from all known types; InitTypeGroup does nothing once the
        // first-init flag is set.
        InitTypeGroup(new List<int>(ActivityLogic.Instance.m_PawnChoosedTypeList.Keys));
        //排序后的而已
        m_ItemInfo = ItemListSorted(OnSelectTypes());
        // The page count rounds up, and an empty list is still one page. With 8 per page: 0
        // entries give 1, 8 entries give 7/8+1 = 1, and 9 entries give 8/8+1 = 2.
        m_TotalPage = (m_ItemInfo.Count == 0 ? m_ItemInfo.Count : m_ItemInfo.Count - 1) / m_ItemCountPerPage + 1;
        // Setting page 1 updates the buttons and renders the first page.
        CurrentPage = 1;
        // Swipes on the page scroll go through the same guarded handlers as the buttons.
        m_PageScroll.OnGoPrePageAction = OnPreBtnClick;
        m_PageScroll.OnGoNextPageAction = OnNextBtnClick;
        m_PageScroll.ShowScrollBar = false;
        SetViewVisible(true);
    }

    /// <summary>
    /// 兑换物筛选
    /// </summary>
    public void RefreshItemGroup()
    {
        // Re-filters from the choice map and returns to page 1. It is public so that changes to
        // type selection can re-run it.
        m_ItemInfo = ItemListSorted(OnSelectTypes());
        m_TotalPage = (m_ItemInfo.Count == 0 ? m_ItemInfo.Count : m_ItemInfo.Count - 1) / m_ItemCountPerPage + 1;       
        CurrentPage = 1;
    }
    public void OnClickShowDescription()
    {
        SystemIntro.ShowView(SystemTips.GetIntroContent("HockShop_Description"));
    }

    /// <summary>
    /// 关闭面板
    /// </summary>
    public void OnClickCloseView()
    {
        UIManager.ShowUISync(EWndID.UI_World, null, EWndID.UI_HockShop);
    }

    #region 兑换物筛选
    /// <summary>
    /// 初始化控件
    /// </summary>
    private void InitTypeGroup(List<int> infos)
    {
        if (!ActivityLogic.Instance.m_PawnFistInit)
        {
            if (infos != null)
            {
                for (int iter = 0; iter < infos.Count; iter++)
                {
                    // The infos come from the choice map's keys, so each one passes this check.
                    // Each type gets one TypeItem that holds a reference back to this control.
                    if (ActivityLogic.Instance.m_PawnChoosedTypeList.ContainsKey(infos[iter]))
                    {
                        GameObject typeItem = Instantiate(m_TypeItemPreb);
                        typeItem.transform.SetParent(m_TypeItemLayout.transform);
                        typeItem.transform.localScale = Vector3.one;
                        typeItem.transform.localPosition = Vector3.zero;
                        TypeItem typeCtrl = typeItem.GetComponent<TypeItem>();
                        m_typeList.Add(typeCtrl);
                        typeCtrl.IninItem(infos[iter], this);
                    }
                }
                ActivityLogic.Instance.m_PawnFistInit = true;
            }
        }
    }

    /// <summary>
    ///  根据玩家筛选兑换物品的类型对兑换物品列表排序
    ///  玩家有物品完全，兑换数量足够排最前面展示， 
    ///  有兑换物品，但数量不够， 排第二   
    ///  没有兑换物品的兑换所需物品排在最后面
    /// </summary>
    /// <returns></returns>
    private List<HockShopConf> ItemListSorted(List<int> typeList)
    {
        if (typeList != null)
        {
            List<HockShopConf> finishedList = new List<HockShopConf>();
            List<HockShopConf> halfList = new List<HockShopConf>();
            List<HockShopConf> noItemList = new List<HockShopConf>();

            Dictionary<int, HockShopConf> configsDic = ActivityLogic.Instance.GetActivityData().HockShopConfs;
            // Collects every config whose returned item is a selected type. typeList comes from
            // dictionary keys, so no config is added twice.
            foreach (var item in configsDic)
            {
                for (int iter = 0; iter < typeList.Count; iter++)
                {
                    if(item.Value.ReturnItemId == typeList[iter])
                    {
                        noItemList.Add(item.Value);//先都放没有兑换物品的所选兑换物中
                    }
                }
            }

            //先找出所有兑换物品数量足够兑换的
            for (int k = noItemList.Count - 1; k >= 0; k--)
            {
                int count = ItemBagLogic.Instance.GetItemCount(noItemList[k].CostItemId);
                if (noItemList[k].CostCount <= count)
                {
                    finishedList.Add(noItemList[k]);
                    noItemList.RemoveAt(k);
                }
            }

            //找出存在兑换物品，但是兑换数量不够
            for (int k = noItemList.Count - 1; k >= 0; k--)
            {
                int count = ItemBagLogic.Instance.GetItemCount(noItemList[k].CostItemId);
                // An owned count of zero fails this test, so those entries stay in noItemList and
                // go last.
                if (noItemList[k].CostCount > count && count != 0)
                {
                    halfList.Add(noItemList[k]);
                    noItemList.RemoveAt(k);
                }
            }
            //排序
            SortFinishedItems(finishedList);
            SortHalfItems(halfList);

            // Final order is affordable entries, then partly owned ones, then unowned ones in
            // dictionary order. A null typeList gives an empty list.
            List<HockShopConf> tmpList = new List<HockShopConf>();
            tmpList.AddRange(finishedList);
            tmpList.AddRange(halfList);
            tmpList.AddRange(noItemList);

            return tmpList;
        }
        return new List<HockShopConf>();
    }

    /// <summary>
    ///  兑换数量足够 兑换物品根据ID值自小到大排序
    /// </summary>
    private void SortFinishedItems(List<HockShopConf> finishedList)
    {
        finishedList.Sort((item1, item2) => { return item1.Id.CompareTo(item2.Id); });
    }

    /// <summary>
    /// 存在兑换物品，但是兑换数量不够，按缺少数量自小到大进行排序 
    /// </summary>
    private void SortHalfItems(List<HockShopConf> halfList)
    {
        HockShopConf tmpElem = new HockShopConf();
        // Bubble sort on owned minus needed, which is a negative shortfall. Larger values move
        // forward, so smaller shortfalls come first: needing 5 with 3 owned (-2) comes before
        // needing 10 with 2 owned (-8). Equal values are not swapped.
        for (int i = 0; i < halfList.Count - 1; i++)
        {
            for (int j = 0; j < halfList.Count - 1; j++)
            {
                int left_j = ItemBagLogic.Instance.GetItemCount(halfList[j].CostItemId) - halfList[j].CostCount;
                int left_j1 = ItemBagLogic.Instance.GetItemCount(halfList[j + 1].CostItemId) - halfList[j + 1].CostCount;
                if (left_j1 > left_j)
                {

                    tmpElem = halfList[j + 1];
                    halfList[j + 1] = halfList[j];
                    halfList[j] = tmpElem;
                }
            }
        }
    }

    /// <summary>
    /// 获取选中的兑换物品类型
    /// </summary>
    /// <returns></returns>
    private List<int> OnSelectTypes()
    {
        List<int> tmpList = new List<int>();
        Dictionary<int, bool> choosedList = ActivityLogic.Instance.m_PawnChoosedTypeList;
        if(choosedList != null)
        {
            foreach (var item in choosedList)
            {
                // Only types whose value is true are returned; a null map gives an empty list.
                if (item.Value)
                {
                    tmpList.Add(item.Key); 
                }

            }
        }
        return tmpList;
    }
    #endregion

    #region 分页 
    private void SetBtnStatus(Button targetBtn,bool status)
    {
        // Writes interactable only when it differs from the requested state.
        if(targetBtn.interactable!=status)
        targetBtn.interactable = status;
    }

    //显示第几页的数据
    private void ShowItemsByPage(int pageIndex)
    {
        List<StaticData.HockShopConf> itemInfo_pageList = GetItemsOfPage(pageIndex);

        //生成或者重用物品元素，设置数据
        CreateOrReuseItemElem(itemInfo_pageList);

        //隐藏使用不到的几个物品元素
        int itemCount = itemInfo_pageList.Count;
        int elemCount = m_ItemList.Count;
        // Elements beyond this page's count are hidden, not destroyed, so later pages can reuse
        // them.
        HideUselessItemElem(elemCount, itemCount);
    }

    /// <summary>
    /// 隐藏使用不到的几个物品元素
    /// </summary>
    private void HideUselessItemElem(int elemCount, int itemCount)
    {
        if (itemCount < elemCount)
        {
            for (int n = itemCount; n < elemCount; n++)
            {
                PawnItemElem elem = m_ItemList[n];
                elem.SetViewVisible(false);
            }
        }
    }

    //生成或者重用物品元素
    private void CreateOrReuseItemElem(List<StaticData.HockShopConf> iteminfoElems)
    {
        int elemCount = m_ItemList.Count;
        for (int dataIndex = 0; dataIndex < iteminfoElems.Count; dataIndex++)
        {
            PawnItemElem elem = null;
            // Elements are reused by position. New ones are instantiated only when a page has more
            // entries than exist, so the pool grows to the largest page seen.
            if (dataIndex < elemCount)
            {
                elem = m_ItemList[dataIndex];
            }
            else
            {
                GameObject obj = Instantiate(m_ItemElemPreb);
                obj.transform.SetParent(m_ItemLayout.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                elem = obj.GetComponent<PawnItemElem>();
                m_ItemList.Add(elem);
            }
            // InitItem may itself deactivate the element when its icons are not visible.
            if (elem != null)
                elem.InitItem(iteminfoElems[dataIndex],this);
        }
    }

    /// <summary>
    /// 获取当前页物品信息
    /// </summary>
    private List<StaticData.HockShopConf> GetItemsOfPage(int pageIndex)
    {
        List<StaticData.HockShopConf> itemInfoElems = new List<HockShopConf>();
        if (pageIndex > 0)
        {
            // Page numbers start at 1. Page 2 with 8 per page starts at index 8 and takes entries
            // 8..15, or fewer at the end; page 0 or below yields an empty list.
            int startIndex = (pageIndex - 1) * m_ItemCountPerPage;
            int count = 0;
            for (int i = startIndex; i < m_ItemInfo.Count; i++)
            {
                count++;
                if (count <= m_ItemCountPerPage)
                {
                    itemInfoElems.Add(m_ItemInfo[i]);
                }
                else
                {
                    break;
                }
            }
        }
        return itemInfoElems;
    }

    //当前页码
    private int CurrentPage
    {
        get
        {
            return m_CurrentPage;
        }
        set
        {
            // Out-of-range values disable both buttons and return without changing m_CurrentPage
            // or re-rendering.
            if (value < 1 || value > m_TotalPage || m_TotalPage <= 0)
            {
                SetBtnStatus(m_PreBtn,false);
                SetBtnStatus(m_NextBtn,false);
                m_PreBtnImg.sprite = m_Sprites[0];
                m_NextBtnImg.sprite = m_Sprites[0];
                return;
            }

            m_CurrentPage = value;
            // In every branch, m_Sprites[1] goes with an enabled button and m_Sprites[0] with a
            // disabled one. A middle page enables both buttons.
            if (m_CurrentPage > 1 && m_CurrentPage < m_TotalPage)
            {
                SetBtnStatus(m_PreBtn, true);
                SetBtnStatus(m_NextBtn,true);
                m_PreBtnImg.sprite = m_Sprites[1];
                m_NextBtnImg.sprite = m_Sprites[1];
            }
            else if (m_CurrentPage == m_TotalPage&&m_TotalPage == 1)
            {
                SetBtnStatus(m_PreBtn,false);
                SetBtnStatus(m_NextBtn,false);
                m_PreBtnImg.sprite = m_Sprites[0];
                m_NextBtnImg.sprite = m_Sprites[0];
            }
            else if (m_CurrentPage <= 1)
            {
                SetBtnStatus(m_PreBtn,false);
                SetBtnStatus(m_NextBtn,true);
                m_PreBtnImg.sprite = m_Sprites[0];
                m_NextBtnImg.sprite = m_Sprites[1];
            }
            else if(m_CurrentPage >= m_TotalPage)
            {
                SetBtnStatus(m_PreBtn,true);
                SetBtnStatus(m_NextBtn,false);
                m_PreBtnImg.sprite = m_Sprites[1];
                m_NextBtnImg.sprite = m_Sprites[0];
            }
            m_PreBtnImg.SetNativeSize();
            m_NextBtnImg.SetNativeSize();
            m_PaginationText.text = m_CurrentPage + "/" + m_TotalPage;
            // Every valid assignment re-renders the page, even one that keeps the same page.
            ShowItemsByPage(m_CurrentPage);
        }
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// 下一页
    /// </summary>
    public void OnNextBtnClick()
    {
        // The guards keep the value within 1..m_TotalPage, so these handlers never reach the
        // setter's out-of-range branch.
        if (CurrentPage < m_TotalPage)
        {
            CurrentPage += 1;
        }
    }

    /// <summary>
    /// 上一页
    /// </summary>
    public void OnPreBtnClick()
    {
        if (CurrentPage > 1)
        {
            CurrentPage -= 1;
        }
    }
    #endregion

    /// <summary>
    /// 筛查物品
    /// </summary>
    /// <returns></returns>
    public List<BasicItem> FilterItem()
    {
        List<BasicItem> items = new List<BasicItem>();

        return items;
    }

    //显示典当
    public void ShowPawnConfirmWin(int Id)
    {
        m_PawnConfirmWin.ShowView(Id);
    }
}
