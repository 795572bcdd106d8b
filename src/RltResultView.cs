/*
 * Shows roulette results as freshly created reward entries, one per reward type. Clicking pushes a
 * bubble tip for each reward and then hides the view. Entries are destroyed on each ShowView and
 * on disable, and the reward data is copied so clicks report what was last shown.
 */
using System.Collections.Generic;
using UnityEngine;
using Protocols;
using StaticData;

public class RltResultView : MonoBehaviour
{
    #region PrivateMemberVariables

    [SerializeField]
    private GameObject m_ItemParent;
    [SerializeField]
    private GameObject m_ItemPreb;

    private readonly List<GameObject> m_ItemList = new List<GameObject>();
    private readonly List<ItemAddInfo> m_RewardDataList = new List<ItemAddInfo>(); 

    #endregion

    #region PublicMethods

    /// <summary>
    /// Both lists are paired by index. The loop runs over rewardTypeList, so rewardDataList must be
    /// at least as long.
    /// </summary>
    public void ShowView(List<ERltRewardType> rewardTypeList, List<ItemAddInfo> rewardDataList)
    {
        //隐藏
        if (m_ItemList.Count != 0)
        {
            for (int i = 0; i < m_ItemList.Count; ++i)
            {
                Destroy(m_ItemList[i]);
            }
            m_ItemList.Clear();
        }
        
        m_RewardDataList.Clear();
        // The list is copied so OnPointerClick is not affected if the caller later changes its own
        // list.
        m_RewardDataList.AddRange(rewardDataList);

        //显示
        for (int i = 0; i < rewardTypeList.Count; ++i)
        {
            var go = Instantiate(m_ItemPreb);
            go.transform.SetParent(m_ItemParent.transform);

            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            
            go.transform.localScale = Vector3.one;

            go.GetComponent<RltRewardItem>().InitItem(rewardDataList[i], rewardTypeList[i], i);

            m_ItemList.Add(go);
        }

        // The parent is 75 wide for a single reward and 415 for any other count, including zero.
        if (rewardTypeList.Count == 1)
        {
            m_ItemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(75, 0);
        }
        else
        {
            m_ItemParent.GetComponent<RectTransform>().sizeDelta =new Vector2(415, 0);
        }

        SetViewVisible(true);
    }

    public void OnPointerClick()
    {
        for (int i = 0; i < m_RewardDataList.Count; ++i)
        {
            ItemStaticData itemStatic = GlobalFunc.GetStaticDataById<ItemStaticData>(m_RewardDataList[i].ItemId);
            if (itemStatic != null)
            {
                // Props report their count, while cloth, accessory and jewelry report a duration;
                // other static items get no tip.
                if (itemStatic.IsProps())
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems1",
                                      itemStatic.Name, m_RewardDataList[i].ItemCount.ToString()), false);
                }
                else if (itemStatic.IsCloth() || itemStatic.IsAccessory() || itemStatic.IsJewelry())
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems2",
                       itemStatic.Name, GlobalFunc.GetItemDurationStr(m_RewardDataList[i].ItemDuration)), false);
                }
            }
            else
            {
                // Ids missing from the item data are tried as special resources and reported with
                // their count.
                SpecialItemResStaticData specialItemStatic = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(m_RewardDataList[i].ItemId);
                if (specialItemStatic != null)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems1",
                        specialItemStatic.Res, m_RewardDataList[i].ItemCount.ToString()), false);
                }
            }
        }
        SetViewVisible(false);
    }

    private void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    #endregion

    /// <summary>
    /// Runs on any deactivation, including the one at the end of OnPointerClick, so every ShowView
    /// starts with no entries.
    /// </summary>
    private void OnDisable()
    {
        if (m_ItemList.Count != 0)
        {
            for (int i = 0; i < m_ItemList.Count; ++i)
            {
                Destroy(m_ItemList[i]);
            }
            m_ItemList.Clear();
        }
    }
}
