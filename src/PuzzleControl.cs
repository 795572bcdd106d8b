/*
 * Runs the scratch-card puzzle activity window, with one page of cards for each activity page.
 * When the window is ready it asks the server to open the UI, then waits for the open-UI response
 * event, which selects the first page and draws it. Clicking a card or the use-all button sends a
 * scrape request. The action response event redraws the current page and, when the response flags
 * a reward, opens the reward box. Refresh stores the current page data in m_Infor, which the click
 * handlers later read. It also starts loading the large reward icon's atlas, and Update assigns
 * the sprite once the atlas is ready. The card grid is pooled in m_PieceList and laid out again on
 * every refresh.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleControl : UIWindow
{
    [SerializeField]
    private RectTransform m_ParentIcon;
    //标题
    [SerializeField]
    private Text m_Title;
    //unlock button
    [SerializeField]
    private Button m_OpenAllButton;
    //Button _txt
    [SerializeField]
    private Text m_ButtonText;

    //消耗文本的数量
    [SerializeField]
    private Text m_ConsumeGoodsQuantity;
    //消耗文本的名称
    [SerializeField]
    private Text m_ConsumeGoodsName;

    [SerializeField]
    private PuzzleRewardBox m_RewardBox;

    [SerializeField]
    private GameObject m_LeftButton;
    [SerializeField]
    private GameObject m_RightButton;

    [SerializeField]
    private GameObject m_PiecePre;

    [SerializeField]
    private CommonItemBase m_ItemBase;

    [SerializeField]
    private Button m_UseAllButton;

    [SerializeField]
    private GameObject m_SystemDescriptionPre;
    private SystemIntro m_SystemDescription;

    //奖励大图
    [SerializeField]
    private Image m_BigIcon;

    [SerializeField]
    private ActivityItemGetWayView m_GetWayView;

    /// <summary>
    /// Card pool; it only grows, and cards past the current page's count are hidden.
    /// </summary>
    private readonly List<PuzzlePiece> m_PieceList = new List<PuzzlePiece>();
    /// <summary>
    /// Page data from the last successful Refresh; ClickAllButton and OnClickPiece read it, so they
    /// need a page drawn first.
    /// </summary>
    private ScrapePageData m_Infor;

    private int m_CurPage;
    /// <summary>
    /// Index of the card the player last clicked, or -1; the next refresh animates that card away
    /// instead of hiding it at once.
    /// </summary>
    private int m_EraseIconId = -1;
    private string m_ConsumeGoodsString = string.Empty;
    private AtlasLoader m_BigIconLoader;
    /// <summary>
    /// Set by Refresh and cleared by Update once the sprite is applied, so the sprite is assigned
    /// once per load.
    /// </summary>
    private bool m_bIconSet = false;
    private string m_BigIconName = string.Empty;
    private string m_BigIconPath = string.Empty;

    /// <summary>
    /// Creates the help panel the first time it is accessed, as a child of this window with zero
    /// anchored position and zero size delta, and reuses it after that.
    /// </summary>
    private SystemIntro SystemDescription
    {
        get {
            if (m_SystemDescription == null)
            {
                GameObject go = MonoBehaviour.Instantiate(m_SystemDescriptionPre);
                go.transform.SetParent(transform);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                RectTransform rect = go.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;
                m_SystemDescription = go.GetComponent<SystemIntro>();
            }
            return m_SystemDescription;
        }
    }


    private List<BrushesDropConf> m_BrushesDropConfList = new List<BrushesDropConf>();
    /// <summary>
    /// Fills the cache from static data on the first access where it is empty, skipping and logging
    /// entries the list already Contains. An empty table is therefore read again on each access.
    /// </summary>
    private List<BrushesDropConf> BrushesDropConfList
    {
        get
        {
            if (m_BrushesDropConfList.Count == 0)
            {
                var list = StaticDataVisitor.Instance.GetDataEnumerator<BrushesDropConf>();
                var iter = list.GetEnumerator();
                while (iter.MoveNext())
                {
                    var conf = iter.Current;
                    if (conf != null)
                    {
                        if (!m_BrushesDropConfList.Contains(conf))
                        {
                            m_BrushesDropConfList.Add(conf);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two VipPrivilegeConf has same id !");
                        }
                    }
                }
            }

            return m_BrushesDropConfList;
        }
    }

    /// <summary>
    /// Builds a new list on each call with every cached conf whose ItemId matches, in table order;
    /// it is empty when none match.
    /// </summary>
    public List<BrushesDropConf> GetBrushesDropConfListByItemId(int itemId)
    {
        List<BrushesDropConf> idList = new List<BrushesDropConf>();
        for (int i = 0; i < BrushesDropConfList.Count; i++)
        {
            if (BrushesDropConfList[i].ItemId == itemId)
            {
                idList.Add(BrushesDropConfList[i]);
            }
        }
        return idList;
    }

    //点击下一页的响应
    public void OnClickNextPage()
    {
        // The page order comes from PuzzleActivityData, so this method only stores the page it
        // returns and draws that page.
        m_CurPage =  ActivityLogic.Instance.GetActivityData().PuzzleActivityData.NextData(m_CurPage);
        Refresh(ActivityLogic.Instance.GetActivityData().PuzzleActivityData.GetDataByPage(m_CurPage));
    }

    //点击上一页的响应
    public void OnClickPrePage()
    {
       m_CurPage =  ActivityLogic.Instance.GetActivityData().PuzzleActivityData.PreData(m_CurPage);
        Refresh(ActivityLogic.Instance.GetActivityData().PuzzleActivityData.GetDataByPage(m_CurPage));
    }

    //点击关闭按钮
    public void OnCloseBtnClick()
    {
        // Asks UIManager to show the current scene's window, passing this window's id as the third
        // argument.
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_Puzzle);
    }

    //点击帮助按钮的响应
    public void OnManualClick()
    {
        SystemDescription.ShowView(SystemTips.GetIntroContent("Activity_ScrapeLottery"));
    }

    //直接解锁所有的响应
    public void ClickAllButton()
    {
        // Only the item id of this entry is set; it gives the tip box the cost item to display.
        CommonItemInfo itemInfo = default(CommonItemInfo);
        itemInfo.ItemId = m_Infor.CostItemId;

        //道具总数量
        int totalItemCount = 0;
        totalItemCount = ItemBagLogic.Instance.GetItemCount(m_Infor.CostItemId);

        //剩余未刮取的牌数量
        int leftSratchItemcount = 0;
        leftSratchItemcount = m_Infor.RankNum - m_Infor.alreadyScrapeRankeIndex.Count;

        //道具总数量不足的情况下
        if (totalItemCount < m_Infor.CostItemNum)
        {
            int minLackCount = m_Infor.CostItemNum - totalItemCount;
            ItemDetailViewModel viewModel = new ItemDetailViewModel();
            viewModel.ItemId = m_Infor.CostItemId;
            viewModel.ShowModel = false;
            viewModel.CanBuy = false;
            m_GetWayView.ShowUI(viewModel);
        }
        else
        {
            int needItemCount = 0;  //至少需要的道具数量
            int needScratchCount = 0; //可以刮的奖牌的数量
            // Limits the batch to what the player can afford. For example, with a cost of 2, 7
            // items and 5 cards left, 10 > 7, so 7/2 = 3 cards for 6 items. With 3 cards left, 6 ≤
            // 7, so all 3 cards for 6 items.
            if (leftSratchItemcount * m_Infor.CostItemNum > totalItemCount)
            {
                needItemCount = totalItemCount / m_Infor.CostItemNum * m_Infor.CostItemNum;
                needScratchCount = totalItemCount / m_Infor.CostItemNum;
            }
            else
            {
                needItemCount = leftSratchItemcount * m_Infor.CostItemNum;
                needScratchCount = leftSratchItemcount;
            }
            //提示框的显示内容
            string title = SystemTips.GetTipsContent("Activity_PuzzleNotEnoughAllTip", new string[] { needItemCount.ToString(), m_ConsumeGoodsString , needScratchCount.ToString()});
            string description = string.Empty;
            List<CommonItemInfo> itemDataList = new List<CommonItemInfo>();
            itemDataList.Add(itemInfo);

            // The scrape request goes out only if the player confirms; UseAll is the yes callback.
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                new TipsBoxContent(title, description, itemDataList),
            new TipsBoxControl.CallBKNoData(UseAll));
        }
    }

    //使用所有道具解锁
    private void UseAll()
    {
        // Asks for every remaining card on the current page; the result arrives through the action
        // response event.
        PlayerActivityScrapeActionReq req = new PlayerActivityScrapeActionReq();
        req.activityId = ActivityLogic.Instance.GetActivityData().PuzzleActivityData.ActivityId;
        req.pageIndex = m_CurPage;
        req.opKind = EScrapeOp.SCRAPE_OP_ALL;
        ClientNet.SendMessage(req);
    }

    protected override void PrepareToShow(object uiData)
    {
        // The big icon is hidden until Update finds its atlas loaded, so a previous page's sprite
        // is not shown in the meantime.
        base.PrepareToShow(uiData);
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        m_BigIcon.gameObject.SetActive(false);
    }

    protected override void ReadyToShow(object uiData)
    {
        base.ReadyToShow(uiData);
        //请求打开UI
        PlayerActivityScrapeOpenUIReq req = new PlayerActivityScrapeOpenUIReq();
        // The request uses the scrape-lottery activity id. The net-wait overlay stays until the
        // matching open-UI response arrives.
        req.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ACTIVITY_TYPE.ScrapeLottery);
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(
            ProtoID.CMD_PLAYER_ACTIVITY_SCRAPE_OPEN_UI_RSP);
        SystemDescription.HideView();
    }

    protected override void OnDoEnable()
    {
        base.OnDoEnable();
        // Listeners are added on enable and removed on disable, so responses are only handled
        // while the window is active.
        EventManager.AddL2UEventListener("L2U_PlayerActivityScrapeOpenUIRsp",
            OnHandlePlayerActivityScrapeOpenUIRsp);
        EventManager.AddL2UEventListener<int, bool>(
            "L2U_PlayerActivityScrapeActionRsp", OnHandlePlayerActivityScrapeActionRsp);
    }

    protected override void OnDoDisable()
    {
        base.OnDoDisable();
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityScrapeOpenUIRsp",
            OnHandlePlayerActivityScrapeOpenUIRsp);
        EventManager.RemoveL2UEventListener<int, bool>(
            "L2U_PlayerActivityScrapeActionRsp", OnHandlePlayerActivityScrapeActionRsp);
    }

    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        CommonUI.Instance.ItemDetailView.Free();
        // Releases the icon atlas and clears the pending flag, so Update cannot apply a sprite
        // after the window is hidden.
        if (m_BigIconLoader != null)
        {
            m_BigIconLoader.ReleaseAtlas();
            m_BigIconLoader = null;
        }
        m_bIconSet = false;
    }

    //初始化服务器的响应
    private void OnHandlePlayerActivityScrapeOpenUIRsp()
    {
        PuzzleActivityData data = ActivityLogic.Instance.GetActivityData().PuzzleActivityData;
        m_CurPage = data.FirstPage;
        // The page arrows are shown only when there is more than one page.
        m_LeftButton.SetActive(data.GetCount() > 1);
        m_RightButton.SetActive(data.GetCount() > 1);
        Refresh(data.GetDataByPage(m_CurPage));
    }

    //进行刮卡操作的响应
    private void OnHandlePlayerActivityScrapeActionRsp(int page, bool reward)
    {
        // Responses for another page are ignored, so paging during a request does not redraw the
        // wrong page.
        if (page == m_CurPage)
        {
            ScrapePageData infor = ActivityLogic.Instance.GetActivityData().PuzzleActivityData.GetDataByPage(m_CurPage);
            Refresh(infor);
            if (reward)
            {
                GetReward();
            }
        }
    }

    //页面刷新
    private void Refresh(ScrapePageData infor)
    {
        // A null page leaves m_Infor and the view as they were.
        if (infor == null)
        {
            return;
        }
        string rewardItemName = string.Empty;
        m_Infor = infor;

        // The count color is white when every card is scraped, green when the player owns at least
        // one card's cost, and red otherwise.
        if (m_Infor.alreadyScrapeRankeIndex.Count >= m_Infor.RankNum)   //全部刮完了
        {
            m_UseAllButton.interactable = false;
            m_ConsumeGoodsQuantity.color = new Color(1, 1, 1);
        }
        else
        {
            m_UseAllButton.interactable = true;
            if (ItemBagLogic.Instance.GetItemCount(m_Infor.CostItemId) >= m_Infor.CostItemNum)
            {
                m_ConsumeGoodsQuantity.color = new Color(0, 1, 0);
            }
            else
            {
                m_ConsumeGoodsQuantity.color = new Color(1, 0, 0);
            }
        }
        m_ConsumeGoodsQuantity.text = ItemBagLogic.Instance.GetItemCount(infor.CostItemId) + "/" +
            infor.CostItemNum;

        //标题
        ItemStaticData itemdata = GlobalFunc.GetStaticDataById<ItemStaticData>(infor.reward[0].ItemId);
        // Looks up the reward name in item data first and falls back to special resource data.
        // This uses reward[0], so a page needs at least one reward.
        if (itemdata != null)
        {
            rewardItemName = itemdata.Name;
        }
        else
        {
            SpecialItemResStaticData specialData = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(infor.reward[0].ItemId);
            if (specialData == null)
            {
                GlobalFunc.LogError("Cannot find reward Item.Itemid = " + infor.reward[0].ItemId);
                rewardItemName = string.Empty;
            }
            else
            {
                rewardItemName = specialData.Res;
            }
        }

        // The title is the reward label, the page number, a colon and the reward name.
        m_Title.text = SystemTips.GetTipsContent("Activity_PuzzleRewardLable") +
            m_CurPage + ":" + rewardItemName;

        //消费物品的名称
        ItemStaticData costData = GlobalFunc.GetStaticDataById<ItemStaticData>(infor.CostItemId);
        // Uses the same item-then-special lookup as the reward name. The result is kept in
        // m_ConsumeGoodsString for the tip texts in the click handlers.
        if (costData != null)
        {
            m_ConsumeGoodsString = costData.Name;
        }
        else
        {
            SpecialItemResStaticData specialData = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(infor.CostItemId);
            if (specialData == null)
            {
                GlobalFunc.LogError("Cannot find CostItem.CostItemId = " + infor.CostItemId);
                m_ConsumeGoodsString = string.Empty;
            }
            else
            {
                m_ConsumeGoodsString = specialData.Res;
            }
        }
        m_ConsumeGoodsName.text = infor.CostItemNum + SystemTips.GetTipsContent("All_One") + m_ConsumeGoodsString;

        ReFreshPieces(infor.alreadyScrapeRankeIndex, infor.RankNum);

        m_ItemBase.InitItem(infor.CostItemId, true, true);
        m_ItemBase.SetViewVisible(true);
        // Setting the flag here makes Update apply the new sprite once the atlas loaded below
        // reports AssetReady.
        m_bIconSet = true;
        m_BigIconName = infor.BigIconName;
        m_BigIconPath = infor.BigIconPath;
        if (m_BigIconPath != null)
        {
            m_BigIconLoader = AtlasLoader.LoadAtlas(m_BigIconPath);
        }
        else
        {
            GlobalFunc.LogError("m_BigIconPath is null");
        }
        
    }

    void Update()
    {

        // Polls every frame until the loader is ready, then applies the sprite once and shows the
        // icon.
        if (null != m_BigIconLoader && m_bIconSet && m_BigIconLoader.AssetReady)
        {
            m_bIconSet = false;
            m_BigIcon.sprite = m_BigIconLoader.GetSprite(m_BigIconName);
            m_BigIcon.gameObject.SetActive(true);
        }
    }

    //刷新每一张牌的状态
    private void ReFreshPieces(HashSet<int> pieceSet,int totalCount)
    {
        // Works out the grid shape from the card count. For example, 12 cards give 12*2/3 = 8, the
        // square root of 8 rounds up to 3, so row = 12/3 = 4 cards per line. Each card is then a
        // quarter of the parent's width, in 3 lines.
        int count = Mathf.CeilToInt(Mathf.Sqrt(totalCount * 2 / 3));

        int row = totalCount / count;
        float width = m_ParentIcon.sizeDelta.x / row;
        for (int i = 0; i < totalCount; i++)
        {
            PuzzlePiece piece;
            if (i < m_PieceList.Count)
            {
                piece = m_PieceList[i];
            }
            else
            {
                GameObject obj = MonoBehaviour.Instantiate(m_PiecePre);
                obj.transform.SetParent(m_ParentIcon);
                PuzzlePiece p = obj.GetComponent<PuzzlePiece>();
                m_PieceList.Add(p);
                piece = p;
            }

            piece.Init(i, OnClickPiece);
            RectTransform rect = piece.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
            rect.sizeDelta = new Vector2(width, width);
            // a is the column and b the line. Cards go left to right, then downward, using
            // negative y for lower lines.
            int a = i % row;
            float x = width * a;
            int b = i / row;
            float y = -width * b;
            rect.anchoredPosition3D = new Vector3(x, y, 0);
            // Unscraped cards are shown. The card just clicked plays its erase animation, and
            // other scraped cards are hidden at once.
            if (pieceSet.Contains(i))
            {
                if (i == m_EraseIconId)
                {
                    piece.Erase();
                    m_EraseIconId = -1;
                }
                else
                {
                    piece.gameObject.SetActive(false);
                }
            }
            else {
                piece.gameObject.SetActive(true);
            }
        }

        //隐藏其他的牌
        if (m_PieceList.Count > totalCount)
        {
            // Hides pooled cards beyond this page's count, left over from a page with more cards.
            for (int j = totalCount; j < m_PieceList.Count; j++)
            {
                m_PieceList[j].gameObject.SetActive(false);
            }
        }
    }

    private void GetReward()
    {
        ScrapePageData infor = ActivityLogic.Instance.GetActivityData().PuzzleActivityData.GetDataByPage(m_CurPage);
        if (infor == null)
        {
            return;
        }
        m_RewardBox.ShowBox(infor.reward);
    }

    private void OnClickPiece(int id)
    {
        CommonItemInfo itemInfo = default(CommonItemInfo);
        itemInfo.ItemId = m_Infor.CostItemId;

        // Stores the id before the item check, so the refresh after the server response knows
        // which card to animate.
        m_EraseIconId = id;

        // With fewer items than one card's cost, only a tip showing the missing amount appears and
        // no request is sent.
        if (ItemBagLogic.Instance.GetItemCount(m_Infor.CostItemId) < m_Infor.CostItemNum)   //物品不足
        {
            int needItem = m_Infor.CostItemNum - ItemBagLogic.Instance.GetItemCount(m_Infor.CostItemId);

            string title = SystemTips.GetTipsContent("Activity_PuzzleNotEnoughTip", new string[] { needItem.ToString(),
            m_ConsumeGoodsString});
            string description = string.Empty;
            List<CommonItemInfo> itemDataList = new List<CommonItemInfo>();
            itemDataList.Add(itemInfo);

            CommonUI.Instance.TipsBox.ShowOKTipsBox(
                new TipsBoxContent(title, description, itemDataList));
        }
        else
        {
            // Scrapes only the clicked position on the current page.
            PlayerActivityScrapeActionReq req = new PlayerActivityScrapeActionReq();
            req.activityId = ActivityLogic.Instance.GetActivityData().PuzzleActivityData.ActivityId;
            req.pageIndex = m_CurPage;
            req.opKind = EScrapeOp.SCRAPE_OP_ONE;
            req.opPos = id;
            ClientNet.SendMessage(req);
        }
    }
}
