/*
 * Lists the items of one outfit in a layout and shows the show-off group level.
 * CurrentCollocationId 0 shows only the manager button. A nonzero id shows the button group, with
 * the buy button shown only for the next level. ShowView stores the id and items, reuses or
 * creates elements, and hides the extras. While enabled, the panel listens for the level
 * notification and refreshes itself.
 */
using StaticData;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollocationPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Layout;

    [SerializeField]
    private GameObject m_ItemElemPreb;

    [SerializeField]
    private GameObject m_Btns;
    [SerializeField]
    private GameObject m_BuyBtn;
    [SerializeField]
    private GameObject m_ManagerBtn;

    [SerializeField]
    private Text m_ShowOffGroupLevelText;

    [SerializeField]
    private GameObject m_ManagerObj;

    [SerializeField]
    private Text m_BuyText;

    [SerializeField]
    private GameObject m_NewIcon;

    private Action<ItemElem> m_ItemClickAction;

    private List<BasicItem> m_ItemDataList;

    private readonly List<ItemElem> m_ItemElemList = new List<ItemElem>();

    public int CurrentCollocationId { get; set; }

    void OnEnable()
    {
        // Registered on enable and removed on disable, so a hidden panel ignores level
        // notifications.
        EventManager.AddL2UEventListener("L2U_ItemBag_ShowOffGroupLevelExpNtf", OnHandleShowOffGroupLevelExpNtf);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_ItemBag_ShowOffGroupLevelExpNtf", OnHandleShowOffGroupLevelExpNtf);
    }

    /// <summary>
    /// 显示搭配界面
    /// </summary>
    public void ShowView(int colId, List<BasicItem> itemList, Action<ItemElem> itemClickAction)
    {
        CurrentCollocationId = colId;

        m_ItemClickAction = itemClickAction;

        // A null list becomes empty, which hides every existing element.
        itemList = itemList ?? new List<BasicItem>();
        m_ItemDataList = itemList;

        int needCount = itemList.Count;
        // Taken before CreateOrReuseItemElem grows the list. For example, 5 elements and 3 items
        // hide indices 3 and 4, while 2 elements and 4 items create 2 and hide none.
        int allCount = m_ItemElemList.Count;
        CreateOrReuseItemElem(itemList);
        HideUselessItemElem(allCount, needCount);
        // Moves the layout back to its origin each time a new outfit is shown.
        m_Layout.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        m_ShowOffGroupLevelText.text = ItemBagLogic.Instance.m_ShowOffGroupLevel.ToString();
        SetViewVisible(true);
    }

    public void UnSelectAll()
    {
        for (var i = 0; i < m_ItemElemList.Count; i++)
        {
            m_ItemElemList[i].IsSelected = false;
        }
    }

    /// <summary>
    /// Updates both the element flags and the m_IsEquiped of the underlying items from the player's
    /// current fitting. A null player changes nothing.
    /// </summary>
    public void RefreshEquipStatus(GamePlayer player)
    {
        if (player != null)
        {
            foreach (ItemElem itemElem in m_ItemElemList)
            {
                itemElem.IsEquiped = player.RoleFitting.IsOnClothSimple(new ClothData(itemElem.ItemData.ItemInfo));
            }
            foreach (BasicItem item in m_ItemDataList)
            {
                item.m_IsEquiped = player.RoleFitting.IsOnClothSimple(new ClothData(item.ItemInfo));
            }
        }
    }

    /// <summary>
    /// Hides all elements through SetViewVisible(false). A later ShowView makes the needed ones
    /// visible again.
    /// </summary>
    public void ReleaseAtlas()
    {
        for (var i = 0; i < m_ItemElemList.Count; i++)
        {
            m_ItemElemList[i].SetViewVisible(false);
        }
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        m_Btns.SetActive(visible && CurrentCollocationId != 0);
        // The level text key is built from the id. For example, id 3 reads
        // "ItemBag_ShowOffLevel3".
        m_BuyText.text = SystemTips.GetTipsContent("ItemBag_ShowOffActive") + SystemTips.GetTipsContent("ItemBag_ShowOffLevel" + CurrentCollocationId.ToString());
        // The buy button appears only for the next level. For example, at show-off level 2 only id
        // 3 shows it.
        m_BuyBtn.SetActive(visible && CurrentCollocationId != 0 && CurrentCollocationId == ItemBagLogic.Instance.m_ShowOffGroupLevel + 1);
        m_ManagerBtn.SetActive(visible && CurrentCollocationId == 0);
        m_ShowOffGroupLevelText.transform.parent.gameObject.SetActive(visible);
        // Runs last because the new icon reads m_BuyBtn.activeInHierarchy, which must already
        // reflect the new state.
        RefreshNewStatus();
    }

    public void RefreshNewStatus()
    {
        m_NewIcon.gameObject.SetActive(m_BuyBtn.activeInHierarchy && ItemBagLogic.Instance.HasNewestCollocation());
    }

    public bool IsShowing()
    {
        return gameObject.activeSelf;
    }

    /// <summary>
    /// 重用或创建新的列表项
    /// </summary>
    private void CreateOrReuseItemElem(List<BasicItem> itemList)
    {
        // Element i is reused for item i. Only indices past the existing count instantiate the
        // prefab.
        int allCount = m_ItemElemList.Count; ;
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemElem itemElem;
            if (i < allCount)
            {
                itemElem = m_ItemElemList[i];
            }
            else
            {
                GameObject obj = GameObject.Instantiate(m_ItemElemPreb);
                obj.transform.SetParent(m_Layout.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                itemElem = obj.GetComponent<ItemElem>();
                m_ItemElemList.Add(itemElem);
            }
            if (itemElem != null)
            {
                // Names each element after its item id.
                itemElem.name = "ItemElement" + itemList[i].m_nId;
                itemElem.IntiItemElem(itemList[i], m_ItemClickAction);
                itemElem.SetViewVisible(true);
            }
        }
    }

    /// <summary>
    /// 隐藏无效的列表项
    /// </summary>
    private void HideUselessItemElem(int elemCount, int itemCount)
    {
        if (itemCount < elemCount)
        {
            for (int i = itemCount; i < elemCount; i++)
            {
                ItemElem itemElem = m_ItemElemList[i];
                itemElem.SetViewVisible(false);
            }
        }
    }

    /// <summary>
    /// Besides updating the level text, this also makes the panel visible through
    /// SetViewVisible(true).
    /// </summary>
    void OnHandleShowOffGroupLevelExpNtf()
    {
        m_ShowOffGroupLevelText.text = ItemBagLogic.Instance.m_ShowOffGroupLevel.ToString();
        SetViewVisible(true);
    }

    public void OnManagerBtnClick()
    {
        m_ManagerObj.SetActive(true);
    }
}
