/*
 * Stacks message rows downward inside a fixed height. Row objects are reused by index across
 * calls, and new ones are created from the prefab only when the pool runs short. Each row's offset
 * is the sum of the heights of the rows above it. GetItemHeight is only valid after InitItem has
 * run for that row.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoupleMessageList : MonoBehaviour
{
    [SerializeField]
    private float m_ListHeight;
    [SerializeField]
    private GameObject m_MsgItemPreb;

    private List<CoupleMessageItem> m_ItemObjList;

    public void InitList(List<CoupleMsgItem> itemList)
    {
        // All pooled rows are hidden first, so rows past the new item count stay hidden.
        HideAllItems();
        if (m_ItemObjList == null)
        {
            m_ItemObjList = new List<CoupleMessageItem>();
        }

        int count = itemList.Count;
        float beginPosY = 0f;
        for (int i = 0; i < count; i++)
        {
            CoupleMessageItem item = null;
            if (i < m_ItemObjList.Count)
            {
                item = m_ItemObjList[i];
            }
            else
            {
                GameObject itemObj = GameObject.Instantiate(m_MsgItemPreb);
                item = itemObj.GetComponent<CoupleMessageItem>();

                m_ItemObjList.Add(item);
            }
            item.InitItem(itemList[i]);
            item.gameObject.SetActive(true);

            item.gameObject.name = "MsgItem" + (i + 1);
            item.transform.SetParent(transform);
            item.transform.localScale = Vector3.one;
            // Y is negative, so each row starts at minus the summed heights of the rows above it.
            item.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -beginPosY, 0f);
            beginPosY += item.GetItemHeight();

            // A row that ends past m_ListHeight is destroyed and removed from the pool, and no
            // later items are shown. Only rows that fit completely stay visible.
            if (beginPosY > m_ListHeight)
            {
                GameObject.Destroy(item.gameObject);
                m_ItemObjList.Remove(item);
                break;
            }
        }
    }

    public void ClearList()
    {
        DestroyAllItems();
    }

    private void HideAllItems()
    {
        if (m_ItemObjList != null)
        {
            int count = m_ItemObjList.Count;
            for (int i = 0; i < count; i++)
            {
                m_ItemObjList[i].gameObject.SetActive(false);
            }
        }
    }

    private void DestroyAllItems()
    {
        if (m_ItemObjList != null)
        {
            int count = m_ItemObjList.Count;
            for (int i = count - 1; i >= 0; i--)
            {
                GameObject.Destroy(m_ItemObjList[i].gameObject);
            }
            m_ItemObjList.Clear();
        }
    }
}
