/*
 * Shows a list of items that can be bought with roulette points, next to a preview model of the
 * main player that tries items on when they are clicked. ShowView stores the point balance, starts
 * building the preview model, fills the grid by reusing pooled entries and hides the extra ones,
 * and when isOpenChat is set it scrolls to and highlights one configured item. Entries call back
 * into OnItemClick and OnExgBtnClick, and the latter compares the cost with the stored balance. A
 * listener registered while the view is enabled keeps the balance current, and disabling the view
 * destroys the preview player and releases the jewelry atlas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class RltPointsExchangeView : MonoBehaviour
{
    #region PrivateMemberVariables

    [SerializeField]
    private ItemBagJewelryGroup m_JewelryGroup;
    [SerializeField]
    private GameObject m_RltExchangeItemPreb;
    [SerializeField]
    private GameObject m_Grid;
    [SerializeField]
    private GameObject m_ExchangeBoxPreb;
    [SerializeField]
    private Text m_PointsText;
    [SerializeField]
    private Transform m_TopLeftShowModel;
    [SerializeField]
    private Transform m_BottomRightShowModel;
    [SerializeField]
    private FittingZoom m_FittingZoom;
    [SerializeField]
    private RawImage m_ModelView;

    /// <summary>
    /// Created on the first CreateRole call and reused after that, and OnDisable passes it to
    /// GamePlayer.DestoryPlayer.
    /// </summary>
    private GamePlayer m_Player;

    private RltExchangeBox m_RltExchangeBox;

    /// <summary>
    /// Balance checked in OnExgBtnClick, set by ShowView and by the roulette state notification.
    /// </summary>
    private int m_RltPoints;

    /// <summary>
    /// Pool of entries in grid order, where index i matches item i of the latest ShowView call;
    /// surplus entries are hidden rather than destroyed so later calls can reuse them.
    /// </summary>
    private readonly List<RltPointsExchangeItem> m_ItemList = new List<RltPointsExchangeItem>();

    /// <summary>
    /// Selects the chat-specific not-enough-points dialog and controls whether LocateItem runs.
    /// </summary>
    private bool m_IsOpenChat = false;

    #endregion

    #region MemberProperties

    /// <summary>
    /// Instantiates the box prefab under this view on first access, zeroing its anchored position
    /// and size delta and resetting its scale, then caches its component for later calls.
    /// </summary>
    public RltExchangeBox RltExchangeBox
    {
        get
        {
            if (m_RltExchangeBox == null)
            {
                var go = Instantiate(m_ExchangeBoxPreb);
                go.transform.SetParent(transform);
                go.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                go.transform.localScale = Vector3.one;

                m_RltExchangeBox = go.GetComponent<RltExchangeBox>();
            }

            return m_RltExchangeBox;
        }
    }

    #endregion

    #region PublicMethods

    public void ShowView(int rltPoints, List<ItemAddInfo> itemList, List<int> rltPointsList, bool isOpenChat = false)
    {
        // The lists are paired by index, so item i costs rltPointsList[i]; mismatched lengths log
        // an error and show nothing.
        if (itemList.Count != rltPointsList.Count)
        {
            GlobalFunc.LogError("ExchangeView data invalid !");
            return;
        }

        m_IsOpenChat = isOpenChat;

        // Activation comes before StartCoroutine, because Unity cannot start coroutines on an
        // inactive GameObject.
        SetViewVisible(true);
        m_PointsText.text = rltPoints.ToString();

        m_RltPoints = rltPoints;

        StartCoroutine(CreateRole());
        m_JewelryGroup.OnJewelryItemClickAction = OnClickJewelryBtn;

        int itemInfoCount = itemList.Count;

        // The pool size is captured before CreateOrReuseItem grows it. With 5 cached entries and 3
        // items, entries 3 and 4 are hidden; with 3 cached and 5 items, two entries are created
        // and none are hidden.
        int cacheCount = m_ItemList.Count;
        CreateOrReuseItem(itemList, rltPointsList);
        HideUselessItem(cacheCount, itemInfoCount);

        if (m_IsOpenChat)
        {
            StartCoroutine(LocateItem());
        }
    }

    public void HideView()
    {
        SetViewVisible(false);
    }

    #endregion

    #region HandlePlayerUIInput

    public void OnResetBtnClick()
    {
        // Restores the preview's cloth info and clears each jewelry slot whose item the preview no
        // longer wears, then refills the slots from the main player's attributes and rebuilds the
        // body.
        m_Player.RoleFitting.InitClothInfo();
        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_Ear)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_Ear);
        }
        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_Neck)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_Neck);
        }
        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_LeftFinger)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_LeftFinger);
        }
        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(EItemType.Jewelry_RightFinger)))
        {
            m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_RightFinger);
        }
        // Attribute keys that match an EItemType name hold the id of the item worn in that slot.
        var attrList = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < attrList.Count; ++i)
        {
            if (Enum.IsDefined(typeof(EItemType), attrList[i]))
            {
                int attrVal = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(attrList[i]);
                ItemStaticData itemStatic = GlobalFunc.GetStaticDataById<ItemStaticData>(attrVal);
                if (itemStatic != null)
                {
                    m_JewelryGroup.SetJewelry((EItemType)itemStatic.Type, new ClothData(itemStatic));
                }
            }
        }

        StartCoroutine(m_Player.RoleFitting.InitClothBody());
    }

    #endregion

    #region PrivateMethods

    /// <summary>
    /// Entries below the old pool size are reused, and the rest are instantiated under the grid and
    /// appended. Each entry receives its index, data, cost and this view for callbacks.
    /// </summary>
    private void CreateOrReuseItem(List<ItemAddInfo> itemInfoList, List<int> pointsList)
    {
        int cacheCount = m_ItemList.Count;
        for (int i = 0; i < itemInfoList.Count; i++)
        {
            RltPointsExchangeItem rltExchangeItem;
            if (i < cacheCount)
            {
                rltExchangeItem = m_ItemList[i];
            }
            else
            {
                var go = Instantiate(m_RltExchangeItemPreb);
                go.transform.SetParent(m_Grid.transform);
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;
                rltExchangeItem = go.GetComponent<RltPointsExchangeItem>();
                m_ItemList.Add(rltExchangeItem);
            }

            // Configuration is skipped when the instantiated prefab has no RltPointsExchangeItem
            // component.
            if (rltExchangeItem != null)
            {
                rltExchangeItem.name = "ExchangeItem" + itemInfoList[i].ItemId;
                rltExchangeItem.InitItem(i, itemInfoList[i], pointsList[i], this);
            }
        }
    }

    private void HideUselessItem(int elemCount, int itemCount)
    {
        // Runs only when there are fewer items than pooled entries.
        if (itemCount < elemCount)
        {
            for (int i = itemCount; i < elemCount; ++i)
            {
                RltPointsExchangeItem item = m_ItemList[i];
                item.SetViewVisible(false);
            }
        }
    }
    
    /// <summary>
    /// Clicking the entry that is already selected does nothing. Otherwise only the clicked entry
    /// becomes selected, and equipment is put on the preview. For types outside 1..9 that the
    /// preview already wears, the item is taken off instead.
    /// </summary>
    public void OnItemClick(RltPointsExchangeItem item)
    {
        if (!item.IsSelected)
        {
            for (int i = 0; i < m_ItemList.Count; ++i)
            {
                m_ItemList[i].IsSelected = (m_ItemList[i] == item);
            }

            ItemStaticData itemStatic = GlobalFunc.GetStaticDataById<ItemStaticData>(item.ItemInfo.ItemId);
            if (itemStatic != null && ItemTypeFilter.IsEquip((EItemType)itemStatic.Type))
            {
                if (itemStatic.Type < 1 || itemStatic.Type > 9)
                {
                    if (m_Player.RoleFitting.IsOnCloth(itemStatic))
                    {
                        StartCoroutine(TryOffCloth(itemStatic));
                        return;
                    }
                }
                StartCoroutine(TryOnCloth(itemStatic));
            }
        }
    }

    public void OnExgBtnClick(int index, int points, ItemAddInfo itemInfo)
    {
        // A cost above the balance never opens the exchange box. In chat mode, confirming the
        // yes/no box pushes a bubble tip and deactivates this view, which runs the OnDisable
        // cleanup; choosing no does nothing.
        if (points > m_RltPoints)
        {
            if (m_IsOpenChat)
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Roulette_PointsNotEnoughForChat")),
                    () => 
                    {
                        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Roulette_PointsNotEnoughReturnChat"), false);
                        gameObject.SetActive(false);
                    },
                    null);
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Roulette_PointsNotEnough")));
            }
        }
        else
        {
             // The cost is passed along with the entry index and item data; the box is created on
             // first use.
             this.RltExchangeBox.ShowView(index, itemInfo.ItemId, itemInfo.ItemCount, itemInfo.ItemDuration, points);
        }
    }

    private void OnClickJewelryBtn(ClothData itemInfo)
    {

    }

    /// <summary>
    /// Steps the fitting iterator by hand, one step per frame, ignoring the values it yields, so a
    /// nested wait inside it would not delay. The jewelry slot is updated only after the iterator
    /// ends.
    /// </summary>
    private IEnumerator TryOnCloth(ItemStaticData itemData)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOnCloth(itemData);
        while (itor.MoveNext())
        {
            yield return null;
        }
        m_JewelryGroup.SetJewelry((EItemType)itemData.Type, new ClothData(itemData));
    }

    private IEnumerator TryOffCloth(ItemStaticData itemData)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOffCloth(itemData);
        while (itor.MoveNext())
        {
            yield return null;
        }
        // Passing null empties the slot for this item type.
        m_JewelryGroup.SetJewelry((EItemType)itemData.Type, null);
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Fills the jewelry slots from the main player's attributes, then builds the body over several
    /// frames. It then creates a UI camera that frames the area between the two marker transforms
    /// at the raw image's size, and shows the image only once its texture is assigned.
    /// </summary>
    private IEnumerator CreateRole()
    {
        if (m_Player == null)
        {
            m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }

        List<string> attrList = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < attrList.Count; ++i)
        {
            if (Enum.IsDefined(typeof(EItemType), attrList[i]))
            {
                int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(attrList[i]);
                ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(itemId);
                if (itemData != null)
                {
                    m_JewelryGroup.SetJewelry((EItemType)itemData.Type, new ClothData(itemData));
                }
            }
        }

        IEnumerator itor = m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        while (itor.MoveNext())
        {
            yield return null;
        }

        Vector2 sizeDelta = m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera roleCamera = m_Player.CreateUICamera(m_TopLeftShowModel.position, m_BottomRightShowModel.position, sizeDelta);

        m_FittingZoom.TargetPlayer = m_Player;
        m_Player.RoleAni.PlayerJustStand();
        m_ModelView.texture = roleCamera.targetTexture;
        m_ModelView.gameObject.SetActive(true);
    }

    private void OnEnable()
    {
        // Added on enable and removed on disable, so a hidden view ignores balance updates.
        EventManager.AddL2UEventListener<PlayerActivityRouletteStateNtf>("L2U_PlayerActivityRouletteStateNtf", OnHandlePlayerActivityRouletteStateNtf);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerActivityRouletteStateNtf>("L2U_PlayerActivityRouletteStateNtf", OnHandlePlayerActivityRouletteStateNtf);

        // Tears down the preview and texture. CreateRole rebuilds them the next time the view is
        // shown.
        GamePlayer.DestoryPlayer(m_Player);
        m_ModelView.texture = null;

        m_JewelryGroup.ReleaseJewelryAtlas();
    }

    private void OnHandlePlayerActivityRouletteStateNtf(PlayerActivityRouletteStateNtf ntf)
    {
        m_PointsText.text = ntf.roulettePoints.ToString();
        m_RltPoints = ntf.roulettePoints;
    }

    private IEnumerator LocateItem()
    {
        // Waits 0.2 seconds, so the sizes below are read after that delay.
        yield return new WaitForSeconds(0.2f);

        //向下偏移
        RectTransform selfRect = transform as RectTransform;
        RectTransform pRect = m_Grid.transform.parent as RectTransform;
        Vector2 selfSize = selfRect.sizeDelta;

        // Average of the view height and the grid parent height; for example, 600 and 400 give
        // 500.
        float halfY = (selfSize.y + pRect.sizeDelta.y) / 2.0f;

        int idx = -1;
        // Finds the first entry whose item id equals the loudspeaker id from chat settings.
        // Without a match, nothing scrolls or highlights.
        int itemId = ServerSetting.ChatSetting.ColorfulLoudSpeakerItemId;
        for(int i = 0; i < m_ItemList.Count; i++)
        {
            if (m_ItemList[i].ItemInfo.ItemId == itemId)
            {
                idx = i;
                break;
            }
        }
        if (idx != -1)
        {
            RectTransform rect = m_Grid.transform as RectTransform;
            Vector3 pos = rect.anchoredPosition3D;
            // Offsets the grid to halfY + 109, clamped to the grid height minus twice halfY. With
            // halfY 500 and grid height 1800, the result is 609 (maximum 800); with grid height
            // 1000, the maximum is 0, so the result is 0.
            pos.y = halfY + 109;
            float maxY = rect.sizeDelta.y - halfY * 2;
            if (pos.y > maxY)
            {
                pos.y = maxY;
            }
            rect.anchoredPosition3D = pos;

            /*物品选中*/
            CommonUI.Instance.ActivityItemSelected.SetParent(m_ItemList[idx].transform);
            CommonUI.Instance.ActivityItemSelected.localScale = Vector3.one;
            CommonUI.Instance.ActivityItemSelected.localPosition = Vector3.zero;
            (CommonUI.Instance.ActivityItemSelected as RectTransform).anchoredPosition3D = Vector3.zero;
            (CommonUI.Instance.ActivityItemSelected as RectTransform).sizeDelta = new Vector2(153, 153);
            CommonUI.Instance.ActivityItemSelected.gameObject.SetActive(true);
            CommonUI.Instance.ActivityItemSelected.transform.SetAsFirstSibling();
        }
    }

    #endregion
}
