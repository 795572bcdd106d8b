/*
 * Shows a popup listing the entries of ItemBagLogic.Instance.ChestList as item brief widgets. On
 * each show, ReadyToShow destroys the previous widgets, copies the chest list, creates one prefab
 * instance per entry under the item parent, sizes that parent from the entry count, then reveals
 * the content. PrepareToShow attaches the shared item detail view to this window, and AlreadyHide
 * frees it. Disabling also destroys the widgets, and a pointer click hides both the content and
 * the window.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;


public class ChestControl : UIWindow
{
    [SerializeField]
    private GameObject m_Content;
    [SerializeField]
    private GameObject m_ItemParent;
    [SerializeField]
    private GameObject m_ItemPreb;

    /// <summary>
    /// Holds the widgets created by ReadyToShow. They are destroyed and the list cleared both on
    /// the next show and on disable, so no widget outlives a showing.
    /// </summary>
    private readonly List<GameObject> m_ItemList = new List<GameObject>();
    /// <summary>
    /// Snapshot of the chest list taken at show time. It is cleared before refilling so repeated
    /// shows do not pile up entries.
    /// </summary>
    private readonly List<ItemAddInfo> m_RewardDataList = new List<ItemAddInfo>();

    public void OnPointerClick()
    {
        SetViewVisible(false);
        UIManager.HideUI(EWndID.UI_Chest);
    }

    protected override void PrepareToShow(object uiData)
    {
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
    }

    protected override void ReadyToShow(object uiData)
    {
        if (m_ItemList.Count != 0)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                Destroy(m_ItemList[i]);
            }
            m_ItemList.Clear();
        }

        m_RewardDataList.Clear();
        m_RewardDataList.AddRange(ItemBagLogic.Instance.ChestList);
        for (int i = 0; i < m_RewardDataList.Count; i++)
        {
            //AddItem
            GameObject itemObj = Instantiate(m_ItemPreb);
            itemObj.transform.SetParent(m_ItemParent.transform);
            // After reparenting, position and scale are reset so each widget starts at the
            // parent's origin at unit scale.
            itemObj.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            itemObj.transform.localScale = Vector3.one;
            itemObj.GetComponent<CommonItemBrief>().InitItem(new CommonItemInfo{ItemId = m_RewardDataList[i].ItemId, Count = m_RewardDataList[i].ItemCount, LeftTime = m_RewardDataList[i].ItemDuration}, false, false);
            m_ItemList.Add(itemObj);
        }
        // Width is 85 per entry minus 10, fixed at 415 from five entries on. For example, three
        // entries give 85*3-10 = 245, and five give 415, the same as the formula.
        m_ItemParent.GetComponent<RectTransform>().sizeDelta = m_RewardDataList.Count >= 5 ? new Vector2(415, 0) : new Vector2(85 * m_RewardDataList.Count - 10,0);
        SetViewVisible(true);
    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
    }

    protected override void OnDoDisable()
    {
        if (m_ItemList.Count != 0)
        {
            for (int i = 0; i < m_ItemList.Count; i++)
            {
                Destroy(m_ItemList[i]);
            }
            m_ItemList.Clear();
        }
    }

    /// <summary>
    /// 设置界面是否可见
    /// </summary>
    private void SetViewVisible(bool visible)
    {
        m_Content.SetActive(visible);
    }
}
