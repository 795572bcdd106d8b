/*
 * Shows the rewards for a claimed chest in a grid, reusing the reward item widgets owned by the
 * activity window. ShowView moves the items into the grid and shows them. OnPointClick announces
 * each granted item as a bubble tip, hides the box and tells the window to take its items back.
 */
using UnityEngine;
using Protocols;
using System.Collections.Generic;
using UnityEngine.UI;

public class DailyRewardBox : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Layout;

    [SerializeField]
    private DailyActivityControl m_Control;
    private int m_ChestId;

    public void ShowView(List<DailyActivityRewardItem> list,List<DailyActivityRewardItem> vipList,int chestId)
    {
        int normalCount = list != null ? list.Count : 0;
        int vipCount = vipList != null ? vipList.Count : 0;
          
        int totalCount = normalCount + vipCount;
        GridLayoutGroup layoutGroup = m_Layout.GetComponent<GridLayoutGroup>();
        // Caps the grid constraint at 4: 3 normal plus 2 VIP items give 4, while 2 items give 2.
        layoutGroup.constraintCount = totalCount < 4 ? totalCount : 4;
        m_ChestId = chestId;
        if (list!=null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].transform.SetParent(m_Layout.transform);
                list[i].transform.localPosition = Vector3.zero;
                list[i].transform.localScale = Vector3.one;
                list[i].gameObject.SetActive(true);
            }
        }

        if (vipList!=null)
        {
            for (int i = 0; i < vipList.Count; i++)
            {
                vipList[i].transform.SetParent(m_Layout.transform);
                vipList[i].transform.localPosition = Vector3.zero;
                vipList[i].transform.localScale = Vector3.one;
                vipList[i].gameObject.SetActive(true);
            }
        }
        this.gameObject.SetActive(true);
    }

    /// <summary>
    /// Rebuilds the granted list from the chest data, adding VIP rewards only for VIP players, so
    /// the tips do not depend on which widgets were shown.
    /// </summary>
    public void OnPointClick()
    {
        DailyActivityData data = ActivityLogic.Instance.GetActivityData().DailyActivityData;
        DailyActivityChest chest = data.Chests[m_ChestId];
        List<ItemAddInfo> items = new List<ItemAddInfo>();
        items.AddRange(chest.rewards);
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip)
            items.AddRange(chest.vipRewards);
        for (int i = 0; i < items.Count; i++)
        {
            StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(items[i].ItemId);
            if (itemData != null)
            {
                // Props get a count message and clothes, accessories and jewelry get a duration
                // message; other regular item kinds get no tip.
                if (itemData.IsProps())
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems1", itemData.Name, items[i].ItemCount.ToString()), false);
                }
                else if (itemData.IsCloth() || itemData.IsAccessory() || itemData.IsJewelry())
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems2", itemData.Name, GlobalFunc.GetItemDurationStr(items[i].ItemDuration)), false);
                }
            }
            else
            {
                StaticData.SpecialItemResStaticData specialItem = GlobalFunc.GetStaticDataById<StaticData.SpecialItemResStaticData>(items[i].ItemId);
                if (specialItem != null)
                {
                    CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Item_ReceiveItems1", specialItem.Res, items[i].ItemCount.ToString()), false);
                }
            }
        }

        this.gameObject.SetActive(false);
        // Hands the shown widgets back to the window's pool and clears its show lists for the next
        // chest.
        m_Control.CollectionRewardItem();
    }
}
