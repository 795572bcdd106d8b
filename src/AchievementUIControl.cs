/*
 * Drives the achievement window. A category toggle picks a catalog, and Refresh turns that catalog
 * into AchievementUnits sorted by priority and fills at most ItemMaxCount pooled rows. A coroutine
 * then scrolls to a requested achievement and sizes the scrollbar. While the list scrolls, rows
 * leaving one end are recycled to the other, with m_TopIndex and m_BottomIndex tracking which
 * units are shown and the container shifted to offset each swap. EventManager notifications
 * rebuild the list, and GoCurAchievement switches toggles with m_ForceRefresh set so toggle
 * callbacks do not override the catalog it picks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class AchievementUIControl : UIWindow
{
    [SerializeField]
    private Transform m_RootNode;
    [SerializeField]
    private Transform m_CacheNode;
    [SerializeField]
    private GameObject[] m_ItemPrebs;
    [SerializeField]
    private List<Toggle> m_Toggles;
    [SerializeField]
    private GameObject m_ToggleParent;
    [SerializeField]
    private CompleteAchievementBox m_CompletedAchievementBox;
    [SerializeField]
    private AchievementRewardBox m_RewardBox;
    [SerializeField]
    private MyProgress m_MyProgress;
    [SerializeField]
    private Text m_ProgressPercent;
    [SerializeField]
    private ScrollRect m_ScrollRect;

    [SerializeField]
    private GameObject m_PanelToggleParent;
    [SerializeField]
    private List<Toggle> m_PanelToggles;
    [SerializeField]
    private GameObject m_AchievementPanel;
    [SerializeField]
    private GameObject m_MedalPanel;

    //for down slide
    [SerializeField]
    private VerticalLayoutGroup m_VerticalLayoutGroup;
    [SerializeField]
    private RectTransform m_RecordContainer;

    [SerializeField]
    private Scrollbar m_ScrollBar;

    private AchievementCatalog m_ToggleType;
    private AchievementItemPool m_ItemPool;
    private List<AchievementUnit> m_UnitList;
    /// <summary>
    /// Achievement id the next Refresh scrolls to; 0 means none, and Refresh clears it once the
    /// matching unit is found.
    /// </summary>
    private int m_ShowId;
    /// <summary>
    /// True only while GoCurAchievement is turning a toggle on, so that OnClickToggle ignores the
    /// callbacks this raises.
    /// </summary>
    private bool m_ForceRefresh;
    /// <summary>
    /// Threshold for the container's y position: RefreshContent recycles rows to keep the amount of
    /// content scrolled above the viewport near this value.
    /// </summary>
    private float m_TopLine = 300;
    /// <summary>
    /// Total content height for all units, computed in SetLayoutPositionBy and read by
    /// UpdateScrollBar.
    /// </summary>
    private float m_ScrollBarSize;
    /// <summary>
    /// Inclusive indices into m_UnitList of the first and last shown rows. Each recycling method
    /// moves both by one, so the window keeps its size.
    /// </summary>
    private int m_TopIndex;
    private int m_BottomIndex;
    /// <summary>
    /// Set between OnBeginDrag and OnEndDrag; RefreshContent does nothing while it is true.
    /// </summary>
    private bool m_InDrag = false;

    //current clicked panel
    private GameObject m_CurrentPanel;

    /// <summary>
    /// Shown rows, in the same order as units m_TopIndex through m_BottomIndex.
    /// </summary>
    private List<AchievementTipItemBase> m_ShowItemList = new List<AchievementTipItemBase>();

    /// <summary>
    /// Number of rows kept alive at once; a list with more units than this is recycled while
    /// scrolling.
    /// </summary>
    public int ItemMaxCount = 8;

    /// <summary>
    /// Created on first use from the root, the cache node and the prefabs, so it exists whenever
    /// any method asks for a row.
    /// </summary>
    private AchievementItemPool ItemPool
    {
        get
        {
            if (null == this.m_ItemPool)
            {
                m_ItemPool = new AchievementItemPool(this.m_RootNode, this.m_CacheNode, this.m_ItemPrebs);
            }
            return m_ItemPool;
        } 
    }

    public AchievementCatalog ToggleType
    {
        get { return m_ToggleType; }
        // Every assignment rebuilds the list, even when the value is unchanged, which is how
        // GoCurAchievement gets m_ShowId applied.
        set
        {
            m_ToggleType = value;
            Refresh();
        }
    }

    public GameObject CurrentPanel
    {
        get { return m_CurrentPanel; }
        set { m_CurrentPanel = value; }
    }

    public void OnBeginDrag(BaseEventData eventData)
    {
        m_InDrag = true;
    }

    /// <summary>
    /// Runs the row swaps that RefreshContent skipped during the drag.
    /// </summary>
    public void OnEndDrag(BaseEventData eventData)
    {
        m_InDrag = false;
        RefreshContent();
    }


    public void OnScrollContentValueChanged(Vector2 vec)
    {
        RefreshContent();
        UpdateScrollBar();
    }


    /// <summary>
    /// Recycles only when there are more units than ItemMaxCount and no drag is active, and relies
    /// on Refresh having built m_UnitList. The first loop moves the top row to the bottom while the
    /// container's y, less spacing and that row's height, exceeds m_TopLine. For example, with
    /// m_TopLine 300, row height 100 and spacing 10, y 450 gives 340 &gt; 300, so one row moves and
    /// y drops to 350, where 240 stops the loop. The second loop moves the bottom row back up while
    /// y is under m_TopLine. Both loops stop at the ends of m_UnitList.
    /// </summary>
    private void RefreshContent()
    {
        if (!m_InDrag && this.m_UnitList.Count > ItemMaxCount)
        {
            while (m_RecordContainer.anchoredPosition3D.y - m_VerticalLayoutGroup.spacing -
                   GetItemHeight(m_ShowItemList[0].gameObject) > m_TopLine)
            {
                if (m_BottomIndex >= this.m_UnitList.Count - 1)
                {
                    break;
                }
                MoveTopItemBottom();
            }

            while (m_RecordContainer.anchoredPosition.y < m_TopLine)
            {
                if (m_TopIndex <= 0)
                {
                    break;
                }
                MoveBottomItemTop();
            }
        }
    }

    /// <summary>
    /// The scrollable range is the total content height minus the viewport height, and topHeight
    /// adds the padding, the container's y and the recycled rows above it. For example, content
    /// 2000 and viewport 500 give a range of 1500; with padding 20+20, y 300 and m_TopIndex 0,
    /// topHeight is 340 and the value is 1160/1500, about 0.77. A topHeight of 0 gives 1, and
    /// anything past the range clamps to 0.
    /// </summary>
    private void UpdateScrollBar()
    {
        if (null != m_ScrollBar)
        {
            float sizeDelta = m_ScrollBarSize - m_ScrollRect.GetComponent<RectTransform>().sizeDelta.y;
            float topHeight = 0;
            topHeight += m_VerticalLayoutGroup.padding.top;
            topHeight += m_VerticalLayoutGroup.padding.bottom;
            topHeight += m_VerticalLayoutGroup.gameObject.GetComponent<RectTransform>().anchoredPosition3D.y;
            if (m_TopIndex > 0)
            {
                topHeight += m_TopIndex * GetItemHeight(m_ShowItemList[0].gameObject) + (m_TopIndex - 1) * m_VerticalLayoutGroup.spacing;
            }

            float value = sizeDelta - topHeight;
            value = Mathf.Clamp(value, 0, sizeDelta);
            m_ScrollBar.value = value / sizeDelta;
        }
    }

    /// <summary>
    /// Prefers the LayoutElement's preferred height and falls back to the RectTransform height.
    /// </summary>
    private float GetItemHeight(GameObject obj)
    {
        LayoutElement element = obj.GetComponent<LayoutElement>();
        if (null != element)
        {
            return element.preferredHeight;
        }

        return obj.GetComponent<RectTransform>().sizeDelta.y;
    }

    /// <summary>
    /// Frees the top row and lowers the container's y by that row's height to offset its removal
    /// from the layout. It then fetches a row for the new bottom unit and appends it.
    /// </summary>
    private void MoveTopItemBottom()
    {
        m_TopIndex++;
        m_BottomIndex++;
        AchievementTipItemBase topItem = m_ShowItemList[0];
        m_ShowItemList.RemoveAt(0);
        ItemPool.FreeAchievementItem(topItem);

        Vector2 vec = m_RecordContainer.anchoredPosition;
        vec.y -= GetItemHeight(topItem.gameObject);
        m_RecordContainer.anchoredPosition = vec;

        //move topItem to last.
        AchievementTipItemBase item = ItemPool.GetAchievementItem(m_UnitList[m_BottomIndex].achievementType, false);
        if (null != item)
        {
            item.ShowView(m_UnitList[m_BottomIndex]);
            m_ShowItemList.Add(item);
        }
    }

    /// <summary>
    /// Mirror of MoveTopItemBottom: frees the bottom row, raises the container's y by its height,
    /// and inserts a row for the new m_TopIndex unit at position 0.
    /// </summary>
    private void MoveBottomItemTop()
    {
        m_TopIndex --;
        m_BottomIndex--;
        AchievementTipItemBase bottomItem = m_ShowItemList[m_ShowItemList.Count - 1];
        m_ShowItemList.RemoveAt(m_ShowItemList.Count - 1);
        ItemPool.FreeAchievementItem(bottomItem);

        Vector2 vec = m_RecordContainer.anchoredPosition;
        vec.y += GetItemHeight(bottomItem.gameObject);
        m_RecordContainer.anchoredPosition = vec;

        //move bottomItem to top.
        AchievementTipItemBase item = ItemPool.GetAchievementItem(m_UnitList[m_TopIndex].achievementType, true);
        if (null != item)
        {
            item.ShowView(m_UnitList[m_TopIndex]);
            m_ShowItemList.Insert(0, item);
        }
    }

    public void OnClickCloseBtn()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_Achievement);
    }

    public void OnClickHistoryBtn()
    {
        this.m_CompletedAchievementBox.ShowView();
    }

    public void OnClickRewardBtn()
    {
        this.m_RewardBox.ShowView(this.GetRewardUnitList());
    }

    //click buttom
    public void OnClickToggle(Toggle toggle)
    {
        // Only the toggle being turned on acts. Toggle positions 0 to 3 map to Person, Guild,
        // Couple and Party. The type is set only when it changes, because each set rebuilds the
        // list.
        if (toggle.isOn)
        {
            int index = this.m_Toggles.IndexOf(toggle);
            if (index < 0)
            {
                return;
            }
            //force refresh
            if (this.m_ForceRefresh)
            {
                // GoCurAchievement sets ToggleType itself after turning a toggle on, so the
                // callback must not also change it.
                return;
            }
            if (index == 0 && this.ToggleType != AchievementCatalog.Person)
            {
                ToggleType = AchievementCatalog.Person;
            }
            else if (index == 1 && this.ToggleType != AchievementCatalog.Guild)
            {
                ToggleType = AchievementCatalog.Guild;
            }
            else if (index == 2 && this.ToggleType != AchievementCatalog.Couple)
            {
                ToggleType = AchievementCatalog.Couple;
            }
            else if (index == 3 && this.ToggleType != AchievementCatalog.Party)
            {
                ToggleType = AchievementCatalog.Party;
            }
        }
    }

    //award box
    public void GoCurAchievement(int achievementId)
    {
        // Hides the reward box, then finds the first achievement in any catalog that shares the
        // id's group key. It stores that achievement's id in m_ShowId and opens its catalog's
        // toggle so that Refresh scrolls to it.
        this.m_RewardBox.HideView();

        // Keeps the thousands and hundreds digits: 123456 % 10000 = 3456, and / 100 = 34. Catalog
        // items are compared by the same key, so the first item with key 34 is shown, which may
        // not be the id that was passed in.
        int id = achievementId % 10000 / 100;

        List<Protocols.AchievementItem>[] catalogLists = AchievementLogic.Instance.AchievementsArray;
        for (int index = 0; index < catalogLists.Length; index++)
        {
            for (int i = 0; i < catalogLists[index].Count; i++)
            {
                int curId = catalogLists[index][i].Id % 10000 / 100;
                if (curId == id)
                {
                    this.m_ShowId = catalogLists[index][i].Id;

                    int type = (int)AchievementLogic.Instance.GetAchievementCatalogById(this.m_ShowId);
                    // The toggle index is the catalog value minus one, which matches the
                    // AchievementsArray index used in GetMainUIUnitList.
                    if (type > 0)
                    {
                        this.m_ForceRefresh = true;
                        // Unity's Toggle raises no onValueChanged when isOn is set to the value it
                        // already has, so for a toggle that is already on the callbacks are
                        // invoked by hand.
                        if (this.m_Toggles[type - 1].isOn)
                        {
                            if (null != this.m_Toggles[type - 1].onValueChanged)
                            {
                                this.m_Toggles[type - 1].onValueChanged.Invoke(true);
                            }
                        }
                        else
                        {
                            this.m_Toggles[type - 1].isOn = true;
                        }
                        // Assigned even though the toggle callback ran, because OnClickToggle
                        // returns early while m_ForceRefresh is set. The setter's Refresh then
                        // applies m_ShowId.
                        ToggleType = (AchievementCatalog)type;
                        this.m_ForceRefresh = false;
                    }
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Runs before the window shows: attaches the shared item detail view to this window's canvas,
    /// resets both toggle rows and refreshes the points display.
    /// </summary>
    protected override void PrepareToShow(object uiData)
    {
        CommonUI.Instance.ItemDetailView.AttachTo(this.UICanvas.transform, true);
        InitPanelToggle();
        InitToggle();
        InitOverViewProgress();
    }

    /// <summary>
    /// Resetting the type to None means OnClickToggle will not treat Person as already selected
    /// when the window opens again. The shown rows are destroyed rather than returned to the pool,
    /// which has just been cleared.
    /// </summary>
    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        this.m_ToggleType = AchievementCatalog.None;
        this.ItemPool.Clear();
        for (int index = 0; index < this.m_ShowItemList.Count; index++ )
        {
            AchievementTipItemBase tipItem = this.m_ShowItemList[index];
            Destroy(tipItem.gameObject);
        }
        m_ShowItemList.Clear();
    }

    /// <summary>
    /// Builds units for every static entry that has any reward text, marking each as completed or
    /// not from AchievementLogic, in the dictionary's enumeration order. An entry is still dropped
    /// if its parsed rewards are empty. For example, an entry with only FemaleReward filled and no
    /// RewardResource is dropped for a male player.
    /// </summary>
    private List<AchievementUnit> GetRewardUnitList()
    {
        List<AchievementUnit> unitList = new List<AchievementUnit>();
        Dictionary<int, StaticData.AchievementEntry> dic = AchievementLogic.Instance.AchievementStaticDic;
        foreach (KeyValuePair<int, StaticData.AchievementEntry> item in dic)
        {
            StaticData.AchievementEntry entry = item.Value;
            if (string.IsNullOrEmpty(entry.FemaleReward) && string.IsNullOrEmpty(entry.MaleReward))
            {
                continue;
            }

            Protocols.AchievementItem achievement = new Protocols.AchievementItem()
            {
                Id = entry.Id,
                complete_date = DateTime.MinValue,
                flag = AchievementLogic.Instance.IsCompleted(entry.Id) ? Protocols.EAchievementFlag.Completed : Protocols.EAchievementFlag.UnCompleted
            };
            AchievementUnit unit = new AchievementUnit(achievement);
            if (unit.rewards.Count == 0)
            {
                continue;
            }
            unitList.Add(unit);
        }
        
        return unitList;
    }

    /// <summary>
    /// Returns an empty list when ToggleType is None, Max or outside that range. Otherwise it
    /// copies and converts that catalog's items and sorts them by ascending priority.
    /// </summary>
    private List<AchievementUnit> GetMainUIUnitList()
    {
        List <Protocols.AchievementItem> achievementList = new List<Protocols.AchievementItem>();
        if (ToggleType > AchievementCatalog.None && ToggleType < AchievementCatalog.Max)
        {
            achievementList.AddRange(AchievementLogic.Instance.AchievementsArray[((int)ToggleType) - 1]);
        }
        List<AchievementUnit> unitList = new List<AchievementUnit>();
        for (int index = 0; index < achievementList.Count; index++)
        {
            AchievementUnit unit = new AchievementUnit(achievementList[index]);
            unitList.Add(unit);
        }
        unitList.Sort((a1, a2) =>
        {
            // Units with equal priority compare as equal; the sort is not stable, so their order is not kept.
            return a1.priority.CompareTo(a2.priority);
        });

        return unitList;
    }

    /// <summary>
    /// Started by Refresh, it defers its work by one frame. For an index of 0 or more, the
    /// container's y is set to that row's offset: with row height 100, spacing 10, top padding 20
    /// and index 3, that is 3*100+3*10+20=350. An index of -1 puts the container at 0. It then
    /// stops scroll inertia, recycles rows for the new position and sizes the scrollbar.
    /// </summary>
    private IEnumerator SetLayoutPositionBy(int index)
    {
        yield return null;

        float moveDistence = 0.0f;
        if (index >= 0)
        {
            VerticalLayoutGroup layout = this.m_RootNode.GetComponent<VerticalLayoutGroup>();
            float curPosition_y = 0f;
            float scrollRectHeight = this.m_ScrollRect.gameObject.GetComponent<RectTransform>().sizeDelta.y;
            float itemHeight = 0f;
            float topOffset = layout.padding.top;
            float space = layout.spacing;
            if (null != this.m_ItemPrebs && 0 < this.m_ItemPrebs.Length)
            {
                // The offset uses the first prefab's height for every row above the index.
                itemHeight = this.m_ItemPrebs[0].GetComponent<LayoutElement>().preferredHeight;
                curPosition_y = index * itemHeight + (index * space) +  topOffset;
                moveDistence = Mathf.Max(0f, curPosition_y);
                RectTransform rootTrans = this.m_RootNode.GetComponent<RectTransform>();
                Vector2 rootSize = rootTrans.sizeDelta;
                rootSize.y = Mathf.Max((scrollRectHeight + moveDistence), rootSize.y);
            }
        }
        RectTransform rectTrans = this.m_RootNode.GetComponent<RectTransform>();
        Vector3 vec = rectTrans.anchoredPosition3D;
        vec.y = moveDistence;
        rectTrans.anchoredPosition3D = vec;
        this.m_ScrollRect.velocity = Vector2.zero;

        RefreshContent();
        if (null != m_ScrollBar && m_ShowItemList.Count > 0)
        {
            float scrollBarSize = 0;
            scrollBarSize += m_VerticalLayoutGroup.padding.top;
            scrollBarSize += m_VerticalLayoutGroup.padding.bottom;
            // Full content height as if every unit had a row: 20 units of height 100 with spacing
            // 10 and padding 20+20 give 40+2000+190=2230. The scrollbar handle size is the
            // viewport height divided by that total.
            scrollBarSize += m_UnitList.Count*GetItemHeight(m_ShowItemList[0].gameObject) +
                             (m_UnitList.Count - 1)*m_VerticalLayoutGroup.spacing;
            m_ScrollBarSize = scrollBarSize;
            m_ScrollBar.size = m_ScrollRect.GetComponent<RectTransform>().sizeDelta.y/scrollBarSize;
            UpdateScrollBar();
        }

    }

    /// <summary>
    /// Rebuilds the window from row 0: frees the current rows, loads the sorted units for
    /// ToggleType and shows the first min(ItemMaxCount, count). For example, it shows 8 of 20 units
    /// or all 5 of 5, leaving m_BottomIndex at 7 or 4, and at -1 when the list is empty. While
    /// scanning it also finds the position of a pending m_ShowId and passes it to the scroll
    /// coroutine.
    /// </summary>
    private void Refresh()
    {
        m_TopIndex = 0;
        m_BottomIndex = ItemMaxCount-1;
        this.FreeShowItes();
        int index = -1;
        bool showIdFound = true;

        if (m_ShowId > 0)
        {
            showIdFound = false;
        }

        m_UnitList = GetMainUIUnitList();
        m_BottomIndex = (ItemMaxCount <= m_UnitList.Count ? ItemMaxCount : m_UnitList.Count) - 1;
        for (int i = 0; i < m_UnitList.Count; i++)
        {
            if (!showIdFound && m_UnitList[i].achievementId == m_ShowId)
            {
                index = i;
                m_ShowId = 0;
                showIdFound = true;
            }

            if (i <= m_BottomIndex)
            {
                AchievementTipItemBase item = ItemPool.GetAchievementItem(m_UnitList[i].achievementType, false);
                if (null != item)
                {
                    item.ShowView(m_UnitList[i]);
                    m_ShowItemList.Add(item);
                }
            }
        }

        GameMain.maingame.StartCoroutine(this.SetLayoutPositionBy(index));
    }

    private void FreeShowItes()
    {
        for (int index = 0; index < this.m_ShowItemList.Count; index++)
        {
            this.ItemPool.FreeAchievementItem(this.m_ShowItemList[index]);
        }
        this.m_ShowItemList.Clear();
    }

    /// <summary>
    /// Hides the parent while every toggle is cleared and the first is turned on, so category 0 is
    /// selected each time the window is prepared.
    /// </summary>
    private void InitToggle()
    {
        this.m_ToggleParent.SetActive(false);
        for (int index = 0; index < this.m_Toggles.Count; index++)
        {
            this.m_Toggles[index].isOn = false;
        }
        this.m_Toggles[0].isOn = true;
        this.m_ToggleParent.SetActive(true);
    }

    /// <summary>
    /// Shows the points both as a bar and as text such as 120/500.
    /// </summary>
    private void InitOverViewProgress()
    {
        int curPoints = AchievementLogic.Instance.CurPoints;
        int totoalPoints = AchievementLogic.Instance.TotalPoints;
        this.m_MyProgress.Init(curPoints, totoalPoints, null);
        this.m_ProgressPercent.text = "" + curPoints + "/" + totoalPoints;
    }

    /// <summary>
    /// Listeners are added on enable and removed on disable with the same handlers, so the window
    /// reacts to notifications only while it is enabled.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_AchievementCompletedNtf", OnHandleAchievementCompletedNtf);
        EventManager.AddL2UEventListener("L2U_AchievementUpdateNtf", OnHandleAchievementUpdateNtf);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_AchievementCompletedNtf", OnHandleAchievementCompletedNtf);
        EventManager.RemoveL2UEventListener("L2U_AchievementUpdateNtf", OnHandleAchievementUpdateNtf);
    }

    /// <summary>
    /// A completion changes the list, the points and both boxes, so each open box is shown again
    /// with fresh data. A plain update only rebuilds the list.
    /// </summary>
    private void OnHandleAchievementCompletedNtf()
    {
        this.Refresh();
        this.InitOverViewProgress();
        if (this.m_CompletedAchievementBox.gameObject.activeInHierarchy)
        {
            this.m_CompletedAchievementBox.ShowView();
        }
        if (this.m_RewardBox.gameObject.activeInHierarchy)
        {
            this.m_RewardBox.ShowView(this.GetRewardUnitList());
        }
    }

    private void OnHandleAchievementUpdateNtf()
    {
        this.Refresh();
    }

    void Start()
    {
        this.m_RewardBox.SetParent(this);
    }

    /// <summary>
    /// Same pattern as InitToggle for the panel toggles, leaving the first panel toggle on.
    /// </summary>
    public void InitPanelToggle()
    {
        this.m_PanelToggleParent.SetActive(false);
        for (int index = 0; index < this.m_PanelToggles.Count; index++)
        {
            this.m_PanelToggles[index].isOn = false;
        }
        this.m_PanelToggles[0].isOn = true;
        this.m_PanelToggleParent.SetActive(true);
    }

    /// <summary>
    /// Panel toggle 0 shows the medal panel and toggle 1 the achievement panel. A toggle whose
    /// panel is already current does nothing.
    /// </summary>
    public void OnClickPanelToggle(Toggle toggle)
    {
        if (toggle.isOn)
        {
            int index = this.m_PanelToggles.IndexOf(toggle);
            if (index < 0)
            {
                return;
            }
                       
            if(index == 0 && this.CurrentPanel != this.m_MedalPanel)
            {
                SwitchPanel(this.m_MedalPanel);
            }
            if (index == 1 && this.CurrentPanel != this.m_AchievementPanel)
            {
                SwitchPanel(this.m_AchievementPanel);
            }
        }
    }

    /// <summary>
    /// Hides the panel this method last showed, if any, before showing obj.
    /// </summary>
    private void SwitchPanel(GameObject obj)
    {
        if(this.CurrentPanel != null)
        {
            this.CurrentPanel.SetActive(false);
        }
        this.CurrentPanel = obj;
        this.CurrentPanel.SetActive(true);
    }
}
