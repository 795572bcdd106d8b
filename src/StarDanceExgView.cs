/*
 * Shows the exchange panel: a grid of StarDanceExgItem cells, the player's current star light, a
 * countdown to the close time and a 3D preview of the player rendered into a RawImage. ShowView
 * checks that the item and cost lists match, starts a once-per-second countdown, builds the
 * preview role in a coroutine and fills the grid by reusing existing cells and hiding extras.
 * Selecting a wearable item tries it on or off the preview and records it in the jewelry group,
 * while the exchange path checks star light and opens the StarDanceExgBox popup, whose response
 * updates the matching cell. Disabling the panel stops the countdown, destroys the preview player
 * and releases textures.
 */
using Protocols;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StarDanceExgView : MonoBehaviour
{
    [SerializeField]
    private ItemBagJewelryGroup m_JewelryGroup;
    [SerializeField]
    private GameObject m_ExgItemPreb;
    [SerializeField]
    private GameObject m_Grid;
    [SerializeField]
    private GameObject m_ExgBoxPreb;
    [SerializeField]
    private Text m_StarCountText;
    [SerializeField]
    private Text m_LeftTimeText;
    [SerializeField]
    private Transform m_TopLeftShowModel;
    [SerializeField]
    private Transform m_BottomRightShowModel;
    [SerializeField]
    private FittingZoom m_FittingZoom;
    [SerializeField]
    private RawImage m_ModelView;

    /// <summary>
    /// Cells are kept across ShowView calls and matched by position; surplus cells are hidden,
    /// never removed.
    /// </summary>
    private readonly List<StarDanceExgItem> m_ItemList = new List<StarDanceExgItem>();
    private GamePlayer m_Player;
    private StarDanceExgBox m_ExgBox;
    /// <summary>
    /// Seconds left until the close time, decremented by CountDown.
    /// </summary>
    private int m_LeftTime;

    public StarDanceExgBox ExgBox
    {
        get
        {
            if (m_ExgBox == null)
            {
                GameObject go = GameObject.Instantiate(m_ExgBoxPreb);
                go.transform.SetParent(transform);
                go.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                go.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
                go.transform.localScale = Vector3.one;

                m_ExgBox = go.GetComponent<StarDanceExgBox>();
            }

            return m_ExgBox;
        }
    }

    /// <summary>
    /// Both lists are indexed together, so equal lengths are required; otherwise only an error is
    /// logged and nothing is shown.
    /// </summary>
    public void ShowView(List<StarDanceExchangeItem> itemList, List<int> starCountList, DateTime closeTime)
    {
        if (itemList.Count == starCountList.Count)
        {
            SetViewVisible(true);
            m_StarCountText.text = ActivityLogic.Instance.GetActivityData().StarDanceData.CurStarLight.ToString();

            // Truncated to whole seconds; a close time already past gives a negative value, and
            // CountDown cancels at its first tick without writing any text.
            m_LeftTime = (int)closeTime.Subtract(DateTime.Now).TotalSeconds;
            // Cancelling first keeps repeated ShowView calls from stacking several countdowns; the
            // first tick comes with no delay.
            CancelInvoke("CountDown");
            InvokeRepeating("CountDown", 0f, 1f);

            StartCoroutine(CreateRole());

            m_JewelryGroup.OnJewelryItemClickAction = OnClickJewelryBtn;

            // Counts are taken before CreateOrReuseItem because it grows m_ItemList. Example: 8
            // cells from an earlier show and 5 new items reuse cells 0 to 4 and hide 5 to 7.
            int prevCou = itemList.Count;
            int preCreateCou = m_ItemList.Count;

            CreateOrReuseItem(itemList, starCountList);
            HideUselessItem(preCreateCou, prevCou);
        }
        else
        {
            GlobalFunc.LogError("ExchangeView data invalid !");
        }
    }

    public void HideView()
    {
        SetViewVisible(false);
    }

    /// <summary>
    /// Restores the preview to the main player's own outfit: cloth info is reset, each of the four
    /// jewelry slots is cleared in the group when its item is not worn, then every attribute whose
    /// key names an EItemType value is read as an item id and put back into the group before the
    /// body is rebuilt.
    /// </summary>
    public void OnResetBtnClick()
    {
        m_Player.RoleFitting.InitClothInfo();

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(StaticData.EItemType.Jewelry_Ear)))
        {
            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_Ear);
        }

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(StaticData.EItemType.Jewelry_Neck)))
        {
            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_Neck);
        }

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(StaticData.EItemType.Jewelry_LeftFinger)))
        {
            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_LeftFinger);
        }

        if (!m_Player.RoleFitting.IsOnCloth(m_JewelryGroup.GetItemInfoByType(StaticData.EItemType.Jewelry_RightFinger)))
        {
            m_JewelryGroup.ResetJewelryItem(StaticData.EItemType.Jewelry_RightFinger);
        }

        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (Enum.IsDefined(typeof(StaticData.EItemType), keys[i]))
            {
                int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
                StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemId);
                if (itemData != null )
                {
                    m_JewelryGroup.SetJewelry((StaticData.EItemType)(itemData.Type), new ClothData(itemData));
                }
            }
        }

        StartCoroutine(m_Player.RoleFitting.InitClothBody());
    }

    /// <summary>
    /// Cells below the previous count are reused and the rest are instantiated under the grid and
    /// appended. Each cell is renamed after its item id and initialised with its position, which
    /// becomes the index used by exchange requests.
    /// </summary>
    private void CreateOrReuseItem(List<StarDanceExchangeItem> itemInfoList, List<int> pointsList)
    {
        int preCreateCou = m_ItemList.Count;

        for (int i = 0; i < itemInfoList.Count; i++)
        {
            StarDanceExgItem item;
            if (i < preCreateCou)
            {
                item = m_ItemList[i];
            }
            else
            {
                GameObject itemGo = GameObject.Instantiate(m_ExgItemPreb);
                itemGo.transform.SetParent(m_Grid.transform);
                itemGo.transform.localScale = Vector3.one;
                itemGo.transform.localPosition = Vector3.zero;

                item = itemGo.GetComponent<StarDanceExgItem>();
                m_ItemList.Add(item);
            }

            if (item != null)
            {
                item.name = "ExgItem" + itemInfoList[i].itemInfo.ItemId;
                item.InitItem(i, itemInfoList[i], pointsList[i], this);
            }
        }
    }

    /// <summary>
    /// Acts only when the list shrank; elemCount is the cell count before this show, itemCount the
    /// new item count.
    /// </summary>
    private void HideUselessItem(int elemCount, int itemCount)
    {
        if (itemCount < elemCount)
        {
            for (int i = itemCount; i < elemCount; i++)
            {
                StarDanceExgItem item = m_ItemList[i];
                item.SetViewVisible(false);
            }
        }
    }

    /// <summary>
    /// Clicking an already selected cell does nothing. Otherwise exactly the clicked cell becomes
    /// selected, and the preview changes only when its static data has an equip type.
    /// </summary>
    public void OnItemClick(StarDanceExgItem item)
    {
        if (!item.IsSelected)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                m_ItemList[i].IsSelected = m_ItemList[i] == item;
            }

            StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(item.ItemInfo.ItemId);

            if (itemData != null && ItemTypeFilter.IsEquip((StaticData.EItemType)itemData.Type))
            {
                // Types 1 to 9 are always tried on; any other equip type toggles, taken off if the
                // preview already wears it and tried on otherwise.
                if (itemData.Type < 1 || itemData.Type > 9)
                {
                    if (m_Player.RoleFitting.IsOnCloth(itemData))
                    {
                        StartCoroutine(TryOffCloth(itemData));
                    }
                    else
                    {
                        StartCoroutine(TryOnCloth(itemData));
                    }
                }
                else
                {
                    StartCoroutine(TryOnCloth(itemData));
                }
            }
        }
    }

    /// <summary>
    /// starCount is the entry's cost; a cost above the current star light shows a tip instead of
    /// the confirmation popup.
    /// </summary>
    public void OnExgBtnClick(int index, int starCount, ItemAddInfo itemInfo)
    {
        if (starCount > ActivityLogic.Instance.GetActivityData().StarDanceData.CurStarLight)
        {
            string content = SystemTips.GetTipsContent("Activity_StarDanceNotEnoughLight");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content, string.Empty, null), null);

            return;
        }

        ExgBox.ShowView(index, itemInfo.ItemId, itemInfo.ItemCount, itemInfo.ItemDuration, starCount);
    }

    private void OnClickJewelryBtn(ClothData itemInfo)
    {
    }

    /// <summary>
    /// Steps the fitting coroutine by hand, waiting one frame per step whatever the inner step
    /// yields, and records the item in the jewelry group only after the try-on finishes.
    /// </summary>
    private IEnumerator TryOnCloth(StaticData.ItemStaticData itemData)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOnCloth(itemData);
        while (itor.MoveNext())
        {
            yield return null;
        }

        m_JewelryGroup.SetJewelry((StaticData.EItemType)itemData.Type, new ClothData(itemData));
    }

    /// <summary>
    /// Mirror of TryOnCloth; a null ClothData clears the slot in the jewelry group.
    /// </summary>
    private IEnumerator TryOffCloth(StaticData.ItemStaticData itemData)
    {
        IEnumerator itor = m_Player.RoleFitting.TryOffCloth(itemData);
        while (itor.MoveNext())
        {
            yield return null;
        }

        m_JewelryGroup.SetJewelry((StaticData.EItemType)itemData.Type, null);
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Creates the preview player only when m_Player is null, fills the jewelry group from main
    /// player attributes whose keys name EItemType values, then builds the body a frame at a time.
    /// Only once the body exists is a UI camera fitted between the two corner markers at the
    /// RawImage's rect size and its render texture shown.
    /// </summary>
    private IEnumerator CreateRole()
    {
        if (m_Player == null)
        {
            m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }

        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (Enum.IsDefined(typeof(StaticData.EItemType), keys[i]))
            {
                int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
                StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemId);
                if (itemData != null)
                {
                    m_JewelryGroup.SetJewelry((StaticData.EItemType)(itemData.Type), new ClothData(itemData));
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

    /// <summary>
    /// Events are heard only while the panel is active, so a hidden panel ignores star light and
    /// exchange results.
    /// </summary>
    private void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_PlayerActivityStarDanceNtf", OnHandleGetStarDanceNtf);
        EventManager.AddL2UEventListener<PlayerActivityStarDanceExchangeRsp>("L2U_PlayerActivityStarDanceExchangeRsp", OnHandleExgRsp);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityStarDanceNtf", OnHandleGetStarDanceNtf);
        EventManager.RemoveL2UEventListener<PlayerActivityStarDanceExchangeRsp>("L2U_PlayerActivityStarDanceExchangeRsp", OnHandleExgRsp);
        CancelInvoke("CountDown");
        GamePlayer.DestoryPlayer(m_Player);
        m_ModelView.texture = null;
        m_JewelryGroup.ReleaseJewelryAtlas();
    }

    /// <summary>
    /// Formats seconds as hh:mm:ss, with hours padded to two digits and allowed to grow past that.
    /// Example: 3725 gives second 5 and minute 62, then hour 1 and minute 2, so 01:02:05; 36000
    /// gives 10:00:00.
    /// </summary>
    private string FormatTime(int time)
    {
        int hour = 0;
        int minute = 0;
        int second = 0;

        if (time >= 60)
        {
            second = time % 60;
            minute = time / 60;
            if (minute >= 60)
            {
                hour = minute / 60;
                minute %= 60;
            }
        }
        else
        {
            second = time;
        }

        return (hour >= 10 ? hour.ToString() : hour.ToString("D2")) +
                            ":" + minute.ToString("D2") + ":" + second.ToString("D2");
    }

    /// <summary>
    /// Decrements before formatting, so a panel opened 10 seconds before close first shows
    /// 00:00:09; the last text shown is 00:00:00, and the tick after that cancels the repeat.
    /// </summary>
    private void CountDown()
    {
        m_LeftTime--;
        if (m_LeftTime < 0)
        {
            CancelInvoke("CountDown");

            return;
        }

        m_LeftTimeText.text = FormatTime(m_LeftTime);
    }

    /// <summary>
    /// Only the star light text changes; cell costs are not rechecked here.
    /// </summary>
    private void OnHandleGetStarDanceNtf()
    {
        m_StarCountText.text = ActivityLogic.Instance.GetActivityData().StarDanceData.CurStarLight.ToString();
    }

    /// <summary>
    /// Every cell whose Index matches the response gets the new remaining count.
    /// </summary>
    private void OnHandleExgRsp(PlayerActivityStarDanceExchangeRsp rsp)
    {
        for (int i = 0; i < m_ItemList.Count; i++ )
        {
            if (m_ItemList[i].Index == rsp.index)
            {
                m_ItemList[i].RefreshExgState(rsp.leftTimes);
            }
        }
    }
}
