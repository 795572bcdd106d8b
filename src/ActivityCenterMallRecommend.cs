/*
 * Shows pages of recommended clothing on a male or female preview character and dresses that
 * character in each page's items. InitUI picks the starting page, restoring a page and sex cached
 * before the player left for another screen. SectionChange parses the page's item lists, sets the
 * page buttons and time text, and starts the background atlas load that Update applies. It then
 * either refreshes the items at once or sends a lottery reward request whose response replaces the
 * lists. RefreshItems creates the preview players on first use, fills the item slots and
 * re-dresses the shown player.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using StaticData;
using Protocols;

public class ActivityCenterMallRecommend : ActivityDetailBase
{
    [SerializeField]
    private Text m_ActivityDescription = null;
    [SerializeField]
    private Text m_TimeRange = null;

    [SerializeField]
    private Transform m_TopLeftShowModel = null;

    [SerializeField]
    private Transform m_BottomRightShowModel = null;

    [SerializeField]
    private FittingZoom m_FittingZoom = null;

    [SerializeField]
    private RawImage m_ModelView = null;

    [SerializeField]
    private GameObject m_Model = null;

    [SerializeField]
    private Image m_BgImage = null;

    [SerializeField]
    private Button m_BoyButton = null;
    [SerializeField]
    private Button m_GirlButton = null;

    [SerializeField]
    private Transform m_ItemContainer = null;

    [SerializeField]
    private Button m_PrePageBtn = null;
    [SerializeField]
    private Button m_NextPageBtn = null;

    [SerializeField]
    private ActivityContent m_ActivityContent = null;

    [SerializeField]
    private Button m_GoBtn = null;
    [SerializeField]
    private Text m_GoText = null;

    [SerializeField]
    GameObject m_MjGoObj = null;
    [SerializeField]
    GameObject m_ZpGoObj = null;

    /// <summary>
    /// Slot components under m_ItemContainer, collected lazily by Items and released in OnDisable.
    /// </summary>
    private List<MallRecommendItem> m_Items = new List<MallRecommendItem>();

    /// <summary>
    /// Both preview players are created together by CreateRole and destroyed in OnDisable;
    /// CurPlayer chooses between them by m_CurShowSex.
    /// </summary>
    private GamePlayer m_GirlPlayer = null;
    private GamePlayer m_BoyPlayer = null;

    /// <summary>
    /// Selects which item list, which player and which activity id the go button uses.
    /// </summary>
    private ESex m_CurShowSex = ESex.Male;

    /// <summary>
    /// Index into the key list of MallRecommendConfs; the page buttons keep it between 0 and Count
    /// - 1.
    /// </summary>
    private int m_CurSection = 0;

    /// <summary>
    /// Items of the current page for each sex. SectionChange replaces these lists, and so does the
    /// lottery response when the page has reward items.
    /// </summary>
    private List<CustomMallRecommendItem> m_FemaleItems = new List<CustomMallRecommendItem>();
    private List<CustomMallRecommendItem> m_MaleItems = new List<CustomMallRecommendItem>();
    /// <summary>
    /// Sprite name and atlas path of the page background; Update looks the sprite up by the
    /// lowercased name.
    /// </summary>
    private string m_IconName = string.Empty;
    AtlasLoader m_AtlasLoader;
    string m_AltasName = string.Empty;
    /// <summary>
    /// Activity ids from the page config, read by RefreshGoState and OnClickGoActivity for the
    /// shown sex.
    /// </summary>
    private int FemaleItemListActivityId;
    private int MaleItemListActivityId;
    /// <summary>
    /// Sex restored from MallRecommendCache; CreateRole uses it once and then resets it to None.
    /// </summary>
    private ESex m_CacheSex = ESex.None;

    private void OnEnable()
    {
        // Registered here and removed in OnDisable, so responses arrive only while the page is
        // enabled.
        EventManager.AddL2UEventListener<GetLotteryRewardItemListRsp>("L2U_GetLotteryRewardItemListRsp", OnHandleGetLotteryRewardItemListRsp);
        ShowModel();
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GetLotteryRewardItemListRsp>("L2U_GetLotteryRewardItemListRsp", OnHandleGetLotteryRewardItemListRsp);
        HideModel();

        for (int i = 0; i < m_Items.Count; i++)
        {
            m_Items[i].Release();
        }

        // With either player null, the next RefreshItems goes through CreateRole again and
        // rebuilds both.
        if (m_BoyPlayer != null)
        {
            GamePlayer.DestoryPlayer(ref m_BoyPlayer);
        }

        if (m_GirlPlayer != null)
        {
            GamePlayer.DestoryPlayer(ref m_GirlPlayer);
        }

        m_ModelView.texture = null;
        m_ModelView.gameObject.SetActive(false);
        m_BgImage.sprite = null;

        // Clearing m_HasInitUI makes the next InitUI run the full setup again; with the loader
        // gone, Update has nothing to poll.
        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
        IconSet = false;
        m_HasInitUI = false;
    }

    public override void InitUI()
    {
        var activityData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);

        if (!m_HasInitUI)
        {
            m_HasInitUI = true;
            this.gameObject.SetActive(true);
            m_CurSection = 0;
            // The go buttons store the cache before opening another window, so coming back
            // restores the same page and sex. Clearing it means the restore happens only once.
            if (ActivityLogic.Instance.GetActivityData().MallRecommendCache != null)
            {
                m_CurSection = ActivityLogic.Instance.GetActivityData().MallRecommendCache.section;
                m_CacheSex = ActivityLogic.Instance.GetActivityData().MallRecommendCache.sex;
                ActivityLogic.Instance.GetActivityData().MallRecommendCache = null;
            }
            SectionChange();
        }
    }

    void SectionChange()
    {
        var mallRecommend = ActivityLogic.Instance.GetActivityData().MallRecommendConfs;
        // Pages are ordered by the dictionary's key enumeration, and m_CurSection indexes into
        // that order.
        List<int> keyslist = new List<int>(mallRecommend.Keys);

        // With no page configs the method returns before touching any UI.
        if (keyslist.Count == 0)
        {
            return;
        }

        int id = keyslist[m_CurSection];
        var conf = mallRecommend[id];

        FemaleItemListActivityId = conf.FemaleItemListActivityId;
        MaleItemListActivityId = conf.MaleItemListActivityId;
        m_FemaleItems.Clear();
        m_FemaleItems = Parse(conf.FemaleItemList);
        m_MaleItems.Clear();
        m_MaleItems = Parse(conf.MaleItemList);

        // Example: with 3 pages and m_CurSection 2, the previous button is enabled and the next
        // button is disabled.
        m_PrePageBtn.interactable = m_CurSection > 0;
        m_NextPageBtn.interactable = (m_CurSection < mallRecommend.Count - 1);
        List<CustomMallRecommendItem> showItemList = CurShowSex == ESex.Male ? m_MaleItems : m_FemaleItems;
        // Flag 1 or 2 marks secret-zone or roulette reward items, as the response handler sets
        // them. Any such item in the shown list switches to the secret-zone and roulette go
        // objects. It also leaves the slot refresh to the server response.
        bool hasSpecial = false;

        for (int i = 0; i < showItemList.Count; i++)
        {
            if (showItemList[i].flag == 1 || showItemList[i].flag == 2)
            {
                hasSpecial = true;
                break;
            }
        }

        m_GoBtn.gameObject.SetActive(!hasSpecial);
        m_MjGoObj.SetActive(hasSpecial);
        m_ZpGoObj.SetActive(hasSpecial);

        if (hasSpecial)
        {
            GetLotteryRewardItemListReq req = new GetLotteryRewardItemListReq();
            ClientNet.SendMessage(req);
            // Reward pages show the always-effective tip instead of the config's begin and end
            // times.
            m_TimeRange.text = SystemTips.GetTipsContent("Activity_TimeLimit") + SystemTips.GetTipsContent("Activity_AlwaysEffective");
        }
        else
        {
            m_TimeRange.text = SystemTips.GetTipsContent("Activity_TimeLimit") + conf.BeginTime + " - " + conf.EndTime;
        }

        // The image stays hidden until Update puts a sprite from the new atlas on it. A sprite
        // already set stays visible while the new atlas loads.
        if (m_BgImage.sprite == null)
        {
            m_BgImage.gameObject.SetActive(false);
        }
        m_IconName = conf.BackgroundName;
        m_AltasName = conf.BackgroundPath;
        m_AtlasLoader = AtlasLoader.LoadAtlas(m_AltasName);
        // Setting IconSet to false makes Update poll the new loader each frame until its asset is
        // ready.
        IconSet = false;


        // Pages with reward items refresh when OnHandleGetLotteryRewardItemListRsp fills the lists
        // instead.
        if (!hasSpecial)
            StartCoroutine(RefreshItems());
    }

    /// <summary>
    /// Reads entries split by '|', each "itemId,count,leftTime" with an optional fourth field flag.
    /// Example: "1001,1,0|1002,1,7,2" gives two items, the second with flag 2. An empty string
    /// yields one empty entry, which is skipped, so the list is empty.
    /// </summary>
    List<CustomMallRecommendItem> Parse(string conf)
    {
        List<CustomMallRecommendItem> lst = new List<CustomMallRecommendItem>();

        bool status = true;
        int result = 0;

        foreach (string s in conf.Split(new char[]{'|'}))
        {
            string[] temp = s.Split(new char[] { ',' });
            // Entries with fewer than three fields are dropped without a log.
            if (temp.Length < 3)
            {
                continue;
            }

            var customItem = new CustomMallRecommendItem();
            var item = new CommonItemInfo();
            // Reset for each entry; any field that fails to parse logs an error and drops only
            // that entry.
            status = true;

            if (int.TryParse(temp[0], out result))
            {
                item.ItemId = result;
            }
            else
            {
                status = false;
                GlobalFunc.LogError("Parse ItemId Error:" + temp[0]);
            }

            if (int.TryParse(temp[1], out result))
            {
                item.Count = result;
            }
            else
            {
                status = false;
                GlobalFunc.LogError("Parse Count Error:" + temp[1]);
            }

            if (int.TryParse(temp[2], out result))
            {
                item.LeftTime = result;
            }
            else
            {
                status = false;
                GlobalFunc.LogError("Parse LeftTime Error:" + temp[2]);
            }

            // The flag is read only when there are exactly four fields; with five or more, the
            // extra fields are ignored and the flag is not set.
            if (temp.Length == 4)
            {
                if (int.TryParse(temp[3], out result))
                {
                    customItem.flag = result;
                }
                else
                {
                    status = false;
                    GlobalFunc.LogError("Parse LeftTime Error:" + temp[3]);
                }
            }

            if (status)
            {
                customItem.itemInfo = item;
                lst.Add(customItem);
            }
        }
        return lst;
    }

    /// <summary>
    /// The go button is enabled when the activity has a status that is not DELETED. Otherwise it is
    /// disabled and the text turns grey at 178/255, about 0.70 per channel.
    /// </summary>
    void RefreshGoState()
    {
        //比较活动中心的活动状态
        int activityId = (CurShowSex == ESex.Female ? FemaleItemListActivityId : MaleItemListActivityId );
        var status =  ActivityLogic.Instance.GetActivityData().GetActivityStatusById(activityId);
        if (status != null && status.activityStatus != ACTIVITY_STATUS_TYPE.DELETED)
        {
            m_GoBtn.interactable = true;
            m_GoText.color = Color.yellow;
        }
        else
        {
            m_GoBtn.interactable = false;
            float colorvalue = 178 / 255.0f;
            m_GoText.color = new Color(colorvalue, colorvalue, colorvalue, 1.0f);
        }
    }

    /// <summary>
    /// Filled on the first access while the list is empty, one entry per container child in child
    /// order. A child without the component adds a null entry.
    /// </summary>
    List<MallRecommendItem> Items
    {
        get
        {
            if (m_Items.Count == 0)
            {
                for (int i = 0; i < m_ItemContainer.childCount; i++)
                {
                    m_Items.Add(m_ItemContainer.GetChild(i).GetComponent<MallRecommendItem>());
                }
            }

            return m_Items;
        }
    }

    /// <summary>
    /// Nested iterators are stepped by hand, yielding one frame per step, so each stage finishes
    /// before the next begins.
    /// </summary>
    IEnumerator RefreshItems()
    {
        ShowModel();

        IEnumerator itor = null;

        // CreateRole ends by calling a sex button handler, which starts a further RefreshItems of
        // its own.
        if (m_GirlPlayer == null || m_BoyPlayer == null)
        {
            itor = CreateRole();
            while (itor.MoveNext())
            {
                yield return null;
            }
        }

        List<CustomMallRecommendItem> itemIds = CurShowSex == ESex.Male ? m_MaleItems : m_FemaleItems;
        // Example: 8 items and 6 slots show the first 6 items; 3 items and 6 slots show 3 and hide
        // the other 3.
        int cnt = Mathf.Min(itemIds.Count, Items.Count);
        for (int i = 0; i < cnt; i++)
        {
            this.Items[i].gameObject.SetActive(true);
            this.Items[i].Refresh(itemIds[i],this);
        }

        for (int i = cnt; i < this.Items.Count; i++)
        {
            this.Items[i].gameObject.SetActive(false);
        }

        // The preview is hidden while TryOnAll re-dresses the player and shows up again once the
        // outfit is built.
        m_ModelView.gameObject.SetActive(false);

        itor = TryOnAll();
        while (itor.MoveNext())
        {
            yield return null;
        }

        m_ModelView.gameObject.SetActive(true);

        // Run after dressing, because the button states read the clothes the current player now
        // wears.
        RefreshItemsState();
        RefreshGoState();
    }

    private ESex CurShowSex
    {
        get
        {
            return this.m_CurShowSex;
        }
        set
        {
            this.m_CurShowSex = value;
        }
    }

    public GamePlayer CurPlayer
    {
        get
        {
            // Any sex other than Male, None included, selects the girl player.
            return this.m_CurShowSex != ESex.Male ? this.m_GirlPlayer : this.m_BoyPlayer;
        }
    }

    /// <summary>
    /// Starts true so Update stays idle until SectionChange starts an atlas load.
    /// </summary>
    bool IconSet = true;
    /// <summary>
    /// Checks the loader once it is ready and sets IconSet either way, so each load is applied
    /// once. A missing sprite hides the background image.
    /// </summary>
    void Update()
    {
        if (!IconSet)
        {
            if (m_AtlasLoader != null)
            {
                if (m_AtlasLoader.AssetReady)
                {
                    string strKey = m_IconName.ToLower();
                    Sprite bg = m_AtlasLoader.GetSprite(strKey);                    
                    if (bg != null)
                    {
                        m_BgImage.sprite = bg;
                        m_BgImage.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_BgImage.gameObject.SetActive(false);
                    }
                    IconSet = true;
                }
            }
        }
    }

    /// <summary>
    /// Goes over every slot, hidden ones included, and marks whether the current player wears that
    /// slot's item. Slots whose item has no static data keep their button state.
    /// </summary>
    void RefreshItemsState()
    {
        for (int i = 0; i < Items.Count; i++)
        {
            StaticData.ItemStaticData itemSD = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(this.Items[i].m_ItemId);
            if (itemSD != null)
            {
                bool isOn = CurPlayer.RoleFitting.IsOnCloth(new ClothData(itemSD));
                this.Items[i].RefreshButton(isOn);
            }
        }
    }

    /// <summary>
    /// Called by the item slots to ask whether their item is worn by the player now shown.
    /// </summary>
    public bool IsItemTryOn(MallRecommendItem item)
    {
        StaticData.ItemStaticData itemSD = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(item.m_ItemId);
        return CurPlayer.RoleFitting.IsOnCloth(new ClothData(itemSD));
    }

    public void OnClickPrePageBtn()
    {
        // The first page has no previous page, so the click is ignored.
        if (m_CurSection == 0)
        {
            return;
        }
        m_CurSection--;
        SectionChange();
    }

    public void OnClickNextPageBtn()
    {
        var mallRecommend = ActivityLogic.Instance.GetActivityData().MallRecommendConfs;
        // The click is ignored on the last page, so m_CurSection stays a valid index.
        if (m_CurSection >= (mallRecommend.Count - 1))
        {
            return;
        }
        m_CurSection++;
        SectionChange();
    }

    /// <summary>
    /// Strips every slot from None up to, but not including, SharpWing, then puts on the default
    /// clothes for the player's sex. The page items are applied from the last to the first, so the
    /// first list entry is applied last. InitClothBody then builds the visuals. With no current
    /// player, nothing happens.
    /// </summary>
    IEnumerator TryOnAll()
    {
        List<CustomMallRecommendItem> m_OnList = new List<CustomMallRecommendItem>();
        if (CurShowSex == ESex.Female)
        {
            m_OnList.AddRange(m_FemaleItems);
        }
        else
        {
            m_OnList.AddRange(m_MaleItems);
        }

        GamePlayer player = CurPlayer;
        if (player != null)
        {
            for (EItemType partType = EItemType.None; partType < EItemType.SharpWing; ++partType)
            {
                player.RoleFitting.ChangeCloth(partType, null);
            }

            Dictionary<EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(player.PlayerAttr.AttrData.Sex);
            foreach (var curEquip in defaultEquips)
            {
                StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(curEquip.Value);
                player.RoleFitting.ChangeCloth(curEquip.Key, new ClothData(item));

            }
            for (int i = m_OnList.Count - 1; i >= 0; i--)
            {
                StaticData.ItemStaticData isd = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(m_OnList[i].itemInfo.ItemId);
                if (isd != null)
                {
                    player.RoleFitting.TryOnClothLogic(new ClothData(isd));
                }
            }
            IEnumerator itor = player.RoleFitting.InitClothBody();
            while (itor.MoveNext())
                yield return null;
        }
    }

    private void ShowModel()
    {
        m_Model.SetActive(true);
    }

    private void HideModel()
    {
        m_Model.SetActive(false);
    }

    /// <summary>
    /// Creates logic data for both sexes but builds the body of only the chosen one. The other body
    /// is built by BuildPlayer when the sex button switches to it.
    /// </summary>
    private IEnumerator CreateRole()
    {
        IEnumerator itor = null;
        m_GirlPlayer = CreatePlayerLogicData(ESex.Female);
        m_BoyPlayer = CreatePlayerLogicData(ESex.Male);
        // Defaults to the main player's sex; a cached sex from MallRecommendCache overrides it
        // once.
        bool isFemale = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Female;
        if (m_CacheSex != ESex.None)
        {
            isFemale = m_CacheSex == ESex.Female;
            m_CacheSex = ESex.None;
        }
        if ( isFemale)
        {
            itor = m_GirlPlayer.CreateBody(EGameLayer.Player_UIBody, true);
            while (itor.MoveNext())
            {
                yield return null;
            }
            OnClickGirlButton();
        }
        else
        {
            itor = m_BoyPlayer.CreateBody(EGameLayer.Player_UIBody, true);
            while(itor.MoveNext())
            {
                yield return null;
            }
            OnClickBoyButton();
        }
    }

    /// <summary>
    /// For the main player's sex, the preview copies the main player's attribute data. The other
    /// sex gets fresh attribute data dressed in that sex's default clothes.
    /// </summary>
    private GamePlayer CreatePlayerLogicData(ESex sex)
    {
        GamePlayer player = null;
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == sex)
        {
            player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }
        else
        {
            PlayerAttrData attrData = new PlayerAttrData();
            attrData.Sex = sex;
            player = GamePlayer.CreatePlayer(attrData, false);
            Dictionary<EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(sex);
            foreach (var curEquip in defaultEquips)
            {
                StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(curEquip.Value);
                player.RoleFitting.TryOnClothLogic(new ClothData(item));
            }
        }
        return player;
    }

    /// <summary>
    /// Shows the boy button so the view can switch back, and gives the girl the UI layer and a UI
    /// camera. Her body is built under a loading indicator if it is not ready. The boy stops
    /// animating, loses his camera and moves to the scene layer, and then the items refresh for the
    /// female list.
    /// </summary>
    public void OnClickGirlButton()
    {
        m_BoyButton.gameObject.SetActive(true);
        m_GirlButton.gameObject.SetActive(false);
        this.CurShowSex = ESex.Female;

        m_GirlPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
        CreateUICamera(m_GirlPlayer);

        m_FittingZoom.TargetPlayer = m_GirlPlayer;

        if (!m_GirlPlayer.BodyReady)
        {
            CommonUI.Instance.LoadingControl.ShowLoading(true);
            StartCoroutine(BuildPlayer(m_GirlPlayer));
        }

        // disable boy Object；
        m_BoyPlayer.RoleAni.Stop();
        m_BoyPlayer.DestroyUICamera();
        m_BoyPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);
        StartCoroutine(RefreshItems());
    }

    /// <summary>
    /// Mirror of OnClickGirlButton: the boy becomes the shown, UI-layer player, and the girl is
    /// stopped and moved to the scene layer.
    /// </summary>
    public void OnClickBoyButton()
    {
        m_BoyButton.gameObject.SetActive(false);
        m_GirlButton.gameObject.SetActive(true);
        this.CurShowSex = ESex.Male;

        m_BoyPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_UIBody);
        CreateUICamera(m_BoyPlayer);

        m_FittingZoom.TargetPlayer = m_BoyPlayer;

        if (!m_BoyPlayer.BodyReady)
        {
            CommonUI.Instance.LoadingControl.ShowLoading(true);
            StartCoroutine(BuildPlayer(m_BoyPlayer));
        }

        // disable girl 。
        m_GirlPlayer.RoleAni.Stop();
        m_GirlPlayer.DestroyUICamera();
        m_GirlPlayer.RoleBody.ChangeBodyLayer(EGameLayer.Player_SceneBody);

        StartCoroutine(RefreshItems());
    }

    public void OnClickResumeBtn()
    {
        StartCoroutine(Resume_Routine());
    }

    /// <summary>
    /// The page and sex are cached before any navigation. The activity opens inside
    /// m_ActivityContent when it is in the activity center, or in the auction window for the two
    /// auction types. For other types only the cache is written. The auction window gets the login
    /// player's sex, not the sex shown here.
    /// </summary>
    public void OnClickGoActivity()
    {
        int activityid =  CurShowSex == ESex.Female ? FemaleItemListActivityId : MaleItemListActivityId;
        StaticData.ACTIVITY_TYPE type = ActivityLogic.Instance.GetActivityData().GetActivityTypeById(activityid);
        bool bresult = ActivityLogic.Instance.GetActivityData().IsInActivityCenter(activityid);
        ActivityLogic.Instance.GetActivityData().MallRecommendCache = new MallRecommendCache() { section = m_CurSection, sex = CurShowSex };
        if (bresult)
        {
            StartCoroutine(m_ActivityContent.ShowView(activityid));
        }
        else if(type == StaticData.ACTIVITY_TYPE.Auction || type == StaticData.ACTIVITY_TYPE.AuctionDark)//拍卖
        {
            AuctionShowInfo info = new AuctionShowInfo();
            info.toShowActivityId = activityid;
            info.toShowSex = LoginLogic.loginLogic.m_MainPlayerAttr.Sex;
            UIManager.ShowUISync(EWndID.UI_Auction,info,EWndID.UI_ActivityCenter);
        }
    }

    public void OnClickGoSecretZone()
    {
        // Cached for the same reason as in OnClickGoActivity, so returning from the secret zone
        // restores this page.
        ActivityLogic.Instance.GetActivityData().MallRecommendCache = new MallRecommendCache() { section = m_CurSection, sex = CurShowSex };
        UIManager.ShowUISync(EWndID.UI_SecretZone,null,EWndID.UI_ActivityCenter);
    }
    
    public void OnClickGoRoulette()
    {
        ActivityLogic.Instance.GetActivityData().MallRecommendCache = new MallRecommendCache() { section = m_CurSection, sex = CurShowSex };
        UIManager.ShowUISync(EWndID.UI_Roulette, null,EWndID.UI_ActivityCenter);
    }

    /// <summary>
    /// Strips and default-dresses the player the same way as TryOnAll but adds no page items, then
    /// refreshes the slot buttons to match.
    /// </summary>
    private IEnumerator Resume_Routine()
    {
        GamePlayer player = CurPlayer;
        if (player != null)
        {
            for (EItemType partType = EItemType.None; partType < EItemType.SharpWing; ++partType)
            {
                player.RoleFitting.ChangeCloth(partType, null);
            }

            // 默认衣服
            Dictionary<EItemType, int> defaultEquips = ItemBagLogic.Instance.GetAllDefaultClothEquips(player.PlayerAttr.AttrData.Sex);
            foreach (var curEquip in defaultEquips)
            {
                StaticData.ItemStaticData item = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(curEquip.Value);
                player.RoleFitting.ChangeCloth(curEquip.Key, new ClothData(item));
            }
            IEnumerator itor = player.RoleFitting.InitClothBody();
            while (itor.MoveNext())
                yield return null;
        }
        RefreshItemsState();
    }

    /// <summary>
    /// The camera frames the area between the two anchor transforms at the RawImage's rect size,
    /// and its render texture becomes the preview image.
    /// </summary>
    private void CreateUICamera(GamePlayer player)
    {
        m_ModelView.gameObject.SetActive(false);

        Vector2 size = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera cam = player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, size);
        m_FittingZoom.TargetPlayer = player;

        m_ModelView.texture = cam.targetTexture;
        m_ModelView.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the loading indicator that the sex button handlers showed, once the body is built.
    /// </summary>
    private IEnumerator BuildPlayer(GamePlayer player)
    {
        IEnumerator itor = player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }

        CommonUI.Instance.LoadingControl.ShowLoading(false);
    }

    /// <summary>
    /// CurPlayer is read when the coroutine first runs, so a sex switch made before then changes
    /// which player is dressed.
    /// </summary>
    private IEnumerator TryOnCloth(ClothData item)
    {
        IEnumerator itor = CurPlayer.RoleFitting.TryOnCloth(item);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    private IEnumerator TryOffCloth(ClothData item)
    {
        IEnumerator itor = CurPlayer.RoleFitting.TryOffCloth(item);
        while (itor.MoveNext())
        {
            yield return null;
        }
    }

    /// <summary>
    /// Null cloth data is ignored; otherwise the try-on runs as a coroutine on this component.
    /// </summary>
    public void OnTryOnCloth(ClothData item)
    {
        if (item != null)
        {
            StartCoroutine(TryOnCloth(item));
        }
    }
    public void OnTryOffCloth(ClothData item)
    {
        if (item != null)
        {
            StartCoroutine(TryOffCloth(item));
        }
    }

    /// <summary>
    /// Turns the four reward lists into items with count 1 and the reward's duration as the left
    /// time. Secret-zone items get flag 1 and roulette items flag 2, with secret-zone items first
    /// for each sex. Null lists are skipped.
    /// </summary>
    void OnHandleGetLotteryRewardItemListRsp(GetLotteryRewardItemListRsp rsp)
    {
        List<CustomMallRecommendItem> tempFemaleList = new List<CustomMallRecommendItem>();
        List<CustomMallRecommendItem> tempMaleList = new List<CustomMallRecommendItem>();

        if (rsp.SecretZoneFemaleRewardItemList != null)
        {
            for (int i = 0; i < rsp.SecretZoneFemaleRewardItemList.Count; i++)
            {
                CustomMallRecommendItem customItem = new CustomMallRecommendItem();
                Protocols.ActivityRewardItem item = rsp.SecretZoneFemaleRewardItemList[i];
                CommonItemInfo itemInfo = new CommonItemInfo();
                itemInfo.ItemId = item.itemID;
                itemInfo.Count = 1;
                itemInfo.LeftTime = item.duration;
                customItem.flag = 1;
                customItem.itemInfo = itemInfo;
                tempFemaleList.Add(customItem);
            }
        }

        if (rsp.RouletteFemaleRewardItemList != null)
        {
            for (int i = 0; i < rsp.RouletteFemaleRewardItemList.Count; i++)
            {
                CustomMallRecommendItem customItem = new CustomMallRecommendItem();
                Protocols.ActivityRewardItem item = rsp.RouletteFemaleRewardItemList[i];
                CommonItemInfo itemInfo = new CommonItemInfo();
                itemInfo.ItemId = item.itemID;
                itemInfo.Count = 1;
                itemInfo.LeftTime = item.duration;
                customItem.flag = 2;
                customItem.itemInfo = itemInfo;
                tempFemaleList.Add(customItem);
            }
        }

        if (rsp.SecretZoneMaleRewardItemList != null)
        {
            for (int i = 0; i < rsp.SecretZoneMaleRewardItemList.Count; i++)
            {
                CustomMallRecommendItem customItem = new CustomMallRecommendItem();
                Protocols.ActivityRewardItem item = rsp.SecretZoneMaleRewardItemList[i];
                CommonItemInfo itemInfo = new CommonItemInfo();
                itemInfo.ItemId = item.itemID;
                itemInfo.Count = 1;
                itemInfo.LeftTime = item.duration;
                customItem.flag = 1;
                customItem.itemInfo = itemInfo;
                tempMaleList.Add(customItem);
            }
        }

        if (rsp.RouletteMaleRewardItemList != null)
        {
            for (int i = 0; i < rsp.RouletteMaleRewardItemList.Count; i++)
            {
                CustomMallRecommendItem customItem = new CustomMallRecommendItem();
                Protocols.ActivityRewardItem item = rsp.RouletteMaleRewardItemList[i];
                CommonItemInfo itemInfo = new CommonItemInfo();
                itemInfo.ItemId = item.itemID;
                itemInfo.Count = 1;
                itemInfo.LeftTime = item.duration;
                customItem.flag = 2;
                customItem.itemInfo = itemInfo;
                tempMaleList.Add(customItem);
            }
        }


        // The lists are replaced only when both sexes have rewards and the reward go object is
        // active, which SectionChange turns on only for pages with flagged items.
        if (tempFemaleList.Count > 0 && tempMaleList.Count > 0 && m_MjGoObj.activeSelf)
        {
            m_FemaleItems.Clear();
            m_MaleItems.Clear();
            m_FemaleItems = new List<CustomMallRecommendItem>(tempFemaleList);
            m_MaleItems = new List<CustomMallRecommendItem>(tempMaleList);
            StartCoroutine(RefreshItems());
        }
    }    
}
