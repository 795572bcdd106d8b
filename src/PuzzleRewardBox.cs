/*
 * Reward popup with two display modes, both laid out in one grid. ShowBox shows the reward items
 * through a pool of daily reward item prefabs. ShowView destroys the previous result items and
 * builds new ones from the typed-result prefab. Both modes store the reward data in m_InforList.
 * On close, OnClickClose pushes one bubble tip for each stored item that it recognises and hides
 * the box. OnDisable destroys the pooled reward items, so each later ShowBox creates them again.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class PuzzleRewardBox : MonoBehaviour
{

    /// <summary>
    /// Objects made by ShowView, destroyed and rebuilt on every ShowView call.
    /// </summary>
    private readonly List<UnityEngine.GameObject> m_ItemList = new  List<UnityEngine.GameObject>();

    [SerializeField]
    private GridLayoutGroup m_Parent;
    [SerializeField]
    private GameObject m_DailyItemPre;
    [SerializeField]
    private GameObject m_RltRewardPre;

    /// <summary>
    /// Pool used by ShowBox; a null slot in it is filled with a new instance.
    /// </summary>
    private List<DailyActivityRewardItem> m_RewardItemList = new List<DailyActivityRewardItem>();
    private List<ItemAddInfo>m_InforList = new List<ItemAddInfo>();

    public void OnClickClose()
    {
        // Props show their count, while clothes, accessories and jewelry show a duration string.
        // Other item kinds get no tip. Ids with no item data fall back to special resource data
        // and show a count.
        if (m_InforList != null)
        {
            for (int i = 0; i < m_InforList.Count; i++)
            {
                var itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(m_InforList[i].ItemId);
                if (itemData != null)
                {
                    if (itemData.IsProps())
                    {
                        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(
                            "Item_ReceiveItems1", itemData.Name, m_InforList[i].ItemCount.ToString()), false);
                    }
                    else if (itemData.IsCloth() || itemData.IsAccessory() || itemData.IsJewelry())
                    {
                        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(
                            "Item_ReceiveItems2", itemData.Name,
                            GlobalFunc.GetItemDurationStr(m_InforList[i].ItemDuration)), false);
                    }
                }
                else
                {
                    var specialData = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(m_InforList[i].ItemId);
                    if (specialData != null)
                    {
                        CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(
                            "Item_ReceiveItems1", specialData.Res, m_InforList[i].ItemCount.ToString()), false);
                    }
                }
            }
        }
        gameObject.SetActive(false);
    }

    public void ShowBox(List<ItemAddInfo> list)
    {
        // Stores a copy of the list, or an empty list for null, so the close tips use the rewards
        // as they were shown.
        m_InforList = list != null ? new List<ItemAddInfo>(list) : new List<ItemAddInfo>();

        for (int i = 0; i < m_RewardItemList.Count; i++)
        {
            m_RewardItemList[i].gameObject.SetActive(false);
        }
        if (list != null && list.Count > 0)
        {
            // Limits the grid's column constraint to 4; for example, 6 rewards give 4, and 2
            // rewards give 2.
            m_Parent.constraintCount = list.Count > 4 ? 4 : list.Count;
            for (int i = 0; i < list.Count; i++)
            {
                DailyActivityRewardItem item = new DailyActivityRewardItem();
                {
                    if (i < m_RewardItemList.Count)
                    {
                        if (m_RewardItemList[i] != null)
                        {
                            item = m_RewardItemList[i];
                        }
                        else
                        {
                            GameObject go = MonoBehaviour.Instantiate(m_DailyItemPre);
                            var itemTran = go.transform;
                            itemTran.SetParent(m_Parent.transform);
                            itemTran.localPosition = Vector3.zero;
                            itemTran.localScale = Vector3.one;
                            var rewardItem = go.GetComponent<DailyActivityRewardItem>();
                            m_RewardItemList[i] = rewardItem;
                            item = rewardItem;
                        }
                    }
                    else
                    {
                        GameObject go = MonoBehaviour.Instantiate(m_DailyItemPre);
                        var itemTran = go.transform;
                        itemTran.SetParent(m_Parent.transform);
                        itemTran.localPosition = Vector3.zero;
                        itemTran.localScale = Vector3.one;
                        var rewardItem = go.GetComponent<DailyActivityRewardItem>();
                        m_RewardItemList.Add(rewardItem);
                        item = rewardItem;
                    }

                }
                if (item != null)
                {
                    item.InitItem(list[i], false);
                    item.gameObject.SetActive(true);
                }
            }
        }
        gameObject.SetActive(true);
        // Two or more rewards replace ActivityLogic's reward list with an empty one. Any non-null
        // list of zero or one reward removes that list's last entry instead.
        if (list != null && list.Count > 1)
            ActivityLogic.Instance.m_LuckTreasureRewardList = new List<ItemAddInfo>();
        else if (list != null)
            ActivityLogic.Instance.m_LuckTreasureRewardList.RemoveAt(ActivityLogic.Instance.m_LuckTreasureRewardList.Count - 1);
    }

    public void ShowView(List<ERltRewardType> rewardTypeList,List<Protocols.ItemAddInfo> rewardDataList)
    {
        if (m_ItemList.Count != 0)
        {
            for (int i = 0; i < m_ItemList.Count;i++)
            {
                Destroy(m_ItemList[i]);
            }
            m_ItemList.Clear();
        }

        m_InforList.Clear();
        // rewardDataList is read by the same index as rewardTypeList, so it must have at least as
        // many entries.
        m_InforList.AddRange(rewardDataList);
        for (int i = 0; i < rewardTypeList.Count; i++)
        {
            var go = Instantiate(m_RltRewardPre);
            go.transform.SetParent(m_Parent.transform);
            go.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<RltRewardItem>().InitItem(rewardDataList[i],rewardTypeList[i],i);
            m_ItemList.Add(go);
        }
        // The grid is 75 wide for a single result and 415 wide otherwise.
        m_Parent.GetComponent<RectTransform>().sizeDelta = rewardTypeList.Count == 1 ? new Vector2(75f, 0f) : new Vector2(415f, 0f);
        gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Destroys the pooled objects and empties the list when the box is disabled, so the pool
        // does not persist between showings.
        if (m_RewardItemList.Count != 0)
        {
            for (int i = 0; i < m_RewardItemList.Count; i++)
            {
                if (m_RewardItemList[i] != null)
                {
                    Destroy(m_RewardItemList[i].gameObject);
                }
            }
            m_RewardItemList.Clear();
        }
    }
}
