/*
 * Shows at most m_NumPerPage message rows. Pooled row objects are reused by index, and new ones
 * are created from the prefab only when the pool is short. New rows are parented under this
 * transform at unit scale and zero local position.
 */
using UnityEngine;
using System.Collections.Generic;


public class CoupleMoreMsgList : MonoBehaviour
{
    [SerializeField]
    private GameObject m_MoreMsgItemPreb;
    [SerializeField]
    private int m_NumPerPage;

    private List<CoupleMoreMsgItem> m_ItemObjList = null;

    public void RefreshList(List<CoupleMsgItem> itemList, CoupleData coupleData)
    {
        // Every pooled row is hidden first, so rows past the new item count stay hidden.
        HideAllItems();
        if (m_ItemObjList == null)
        {
            m_ItemObjList = new List<CoupleMoreMsgItem>();
        }

        int count = itemList.Count;
        for (int i = 0; i < count; i++)
        {
            // Items past the page size are skipped. For example, 25 items with 10 per page show
            // only the first 10.
            if (i < m_NumPerPage)
            {
                if (i < m_ItemObjList.Count)
                {
                    CoupleMoreMsgItem item = m_ItemObjList[i];
                    item.InitItem(itemList[i], coupleData);
                    item.gameObject.SetActive(true);
                }
                else
                {
                    GameObject itemObj = GameObject.Instantiate(m_MoreMsgItemPreb);
                    itemObj.name = "MoreMessageItem" + i;
                    itemObj.transform.SetParent(transform);
                    itemObj.transform.localScale = Vector3.one;
                    itemObj.transform.localPosition = Vector3.zero;
                    CoupleMoreMsgItem item = itemObj.GetComponent<CoupleMoreMsgItem>();
                    item.InitItem(itemList[i], coupleData);
                    m_ItemObjList.Add(item);
                }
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

    /// <summary>
    /// Destroys every pooled row and empties the pool, so the next refresh builds all rows from the
    /// prefab again.
    /// </summary>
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
