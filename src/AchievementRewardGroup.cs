/*
 * Shows a row of reward item views, one per entry in the given list, reusing the template item and
 * clones from earlier calls and hiding any extras. After filling the items it sizes its own rect
 * to fit them. Past m_MaxQuantity it caps the width and hands the item row to the ScrollRect so
 * the row scrolls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementRewardGroup : MonoBehaviour
{
    [SerializeField] CommonItemBrief m_TheRewardItem;
    [SerializeField] RectTransform   m_MyRectTransform;
    [SerializeField] Transform       m_ItemParent;
    [SerializeField] int             m_MaxQuantity;

    List<CommonItemBrief> m_RewardItemList = new List<CommonItemBrief>();

    public void ShowGroup(List<CommonItemInfo> idList)
    {
        if(idList == null)
        {
            return;
        }
        // An empty list still counts as one item for the width, so the group is one item wide.
        int quantity = Mathf.Max(1, idList.Count);
        HandleRewardItem(idList);
        CalculateLayoutWidth(quantity);
        gameObject.SetActive(true);
    }

    public void HideGroup()
    {
        ReleaseAtlas();
        gameObject.SetActive(false);
    }

    void ReleaseAtlas()
    {
        for (int i = 0; i < m_RewardItemList.Count; i++)
        {
            m_RewardItemList[i].SetViewVisible(false);
        }
    }

    void Awake()
    {
        // The template itself serves as the first slot, so clones are made only from the second
        // entry on.
        m_RewardItemList.Add(m_TheRewardItem);
    }

    void HandleRewardItem(List<CommonItemInfo> idList)
    {
        CommonItemBrief itemBrief = null;
        for (int i = 0; i < idList.Count; i++)
        {
            if(i < m_RewardItemList.Count)
            {
                itemBrief = m_RewardItemList[i];
            }
            else
            {
                CommonItemBrief obj = Instantiate(m_TheRewardItem);
                obj.transform.SetParent(m_ItemParent);
                RectTransform objRectTransform = obj.GetComponent<RectTransform>();
                if(null != objRectTransform)
                {
                    GlobalFunc.InitialRectTransform(objRectTransform);
                }
                itemBrief = obj;
                m_RewardItemList.Add(itemBrief);
            }
            itemBrief.InitItem(idList[i], true, false);
            itemBrief.SetViewVisible(true);
        }

        // Slots left over from a longer earlier list are hidden, not destroyed, and are reused on
        // the next call.
        if(idList.Count < m_RewardItemList.Count)
        {
            for (int i = idList.Count; i < m_RewardItemList.Count; i++)
            {
                m_RewardItemList[i].SetViewVisible(false);
            }
        }
    }

    void CalculateLayoutWidth(int quantity)
    {
        float itemWidth = m_TheRewardItem.GetComponent<LayoutElement>().preferredWidth;
        HorizontalLayoutGroup itemParentLayout = m_ItemParent.GetComponent<HorizontalLayoutGroup>();
        float spacing = itemParentLayout.spacing;

        Vector2 sizeDelta = m_MyRectTransform.sizeDelta;
        if(quantity > m_MaxQuantity)
        {
            // Example with spacing 10, item width 100 and m_MaxQuantity 3: 2 * 10 + 3 * 100 + 50 =
            // 370, so half of a fourth item shows at the edge.
            sizeDelta.x = (m_MaxQuantity - 1) * spacing + m_MaxQuantity * itemWidth + itemWidth / 2;
            m_MyRectTransform.GetComponent<ScrollRect>().content = m_ItemParent.GetComponent<RectTransform>();
        }
        else
        {
            // With quantity 2 and the same numbers: 1 * 10 + 2 * 100 = 210.
            sizeDelta.x = (quantity - 1) * spacing + quantity * itemWidth;
            // With no content the ScrollRect has nothing to scroll, so a row that fits stays
            // fixed.
            m_MyRectTransform.GetComponent<ScrollRect>().content = null;
        }

        m_MyRectTransform.sizeDelta = sizeDelta;
    }
}
